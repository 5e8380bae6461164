// Scene Game's scenery and time-of-day dial: fish, seagulls, floats, spike, windmill, hut door, crate, explosion, the older kite rig, the test rider switch.
using Crest;
using SylaVo;
using UnityEngine;
using UnityEngine.AzureSky;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    /// <summary>
    /// Positions are offsets from the surfer's position, read once here. Moving the surfer later
    /// moves only the objects created with surfer.transform as their parent, the fish spawner and
    /// Player.
    /// </summary>
    public static void Scenery(GameObject surfer, GameObject kite, Camera camera)
    {
        Vector3 at = surfer.transform.position;

        FishSpawner spawner = Add<FishSpawner>("FishSpawner", surfer.transform);
        spawner.terrainLayer = LayerMask.GetMask("Terrain");
        // Each depth band gets one fish prototype, with offsets of 0.5, 1.5 and 3. Only the
        // shallow one has shallowFish set.
        spawner.shallowFish = new[] { Fish("ShallowFish", 0.5f, true) };
        spawner.midFish = new[] { Fish("MidFish", 1.5f, false) };
        spawner.deepFish = new[] { Fish("DeepFish", 3f, false) };

        GameObject flock = Obj("Seagulls");
        // The flock's height is an absolute 12, not relative to the surfer. Only x and z follow
        // the surfer, with z 40 ahead.
        flock.transform.position = new Vector3(at.x, 12f, at.z + 40f);
        for (int i = 0; i < 3; i++)
        {
            RotateAround gull = Add<RotateAround>("Seagull" + (i + 1), flock.transform);
            // The gulls sit at local x 8, 12 and 16 and heights 0, 1 and 2, with speeds 10, 15 and
            // 20 for i = 0 to 2. Each circles the flock transform, which ChangeTimeline also
            // receives as seagulsFlock.
            gull.transform.localPosition = new Vector3(8f + 4f * i, i, 0f);
            gull.target = flock.transform;
            gull.speed = 10f + 5f * i;
        }

        for (int i = 0; i < 3; i++)
        {
            GameObject buoy = Obj("Buoy" + (i + 1), null, typeof(Rigidbody), typeof(ColliderFix), typeof(WaterFloat));
            // Three buoys at relative x -10, 0 and 10, 2 units up and 25 ahead, each with a
            // Rigidbody and WaterFloat.
            buoy.transform.position = at + new Vector3(-10f + 10f * i, 2f, 25f);
            buoy.GetComponent<WaterFloat>().randomRotation = true;
            buoy.GetComponent<WaterFloat>().offset = 0.3f;
            buoy.GetComponent<WaterFloat>().terrainLayer = LayerMask.GetMask("Terrain");
        }

        RotateSpike spike = Add<RotateSpike>("Spike");
        spike.transform.position = at + new Vector3(15f, 0f, 30f);
        // The spike's two floats sit 2 units either side of it. The left one has offset 0.2 and
        // the right one 0, so the two ends float at different heights.
        spike.leftT = Float("SpikeLeft", spike.transform, -2f, 0.2f);
        spike.rightT = Float("SpikeRight", spike.transform, 2f, 0f);
        spike.centerT = Obj("SpikeCenter", spike.transform).transform;

        Add<Rotate>("Windmill").transform.position = at + new Vector3(-30f, 5f, 0f);

        Transform hut = Obj("Hut").transform;
        hut.position = at + new Vector3(-25f, 0f, -10f);
        // The door is a child of the hut, which stands 25 left of and 10 behind the surfer.
        Add<DoorBahaviour>("Door", hut);
        GameObject player = Obj("Player", surfer.transform, typeof(BoxCollider));
        player.tag = "Player";

        Add<DragObject>("Crate").transform.position = at + new Vector3(3f, 0.5f, 10f);

        GameObject explosion = Obj("Explosion", null, typeof(ParticleSystem), typeof(AudioSource), typeof(AutoDestroy));
        explosion.transform.position = at + new Vector3(20f, 0f, 60f);
        explosion.GetComponent<ParticleSystem>().duration = 1f;
        explosion.GetComponent<AutoDestroy>().explosions = new[] { Clip("Explosion1", 5f), Clip("Explosion2", 5f) };

        Add<ForceRenderRate>("RenderRate");
        OldKiteRig(at + new Vector3(-20f, 0f, 10f));

        Transform canvas = UI("DialCanvas", null, typeof(GraphicRaycaster)).transform;
        // An EventSystem is made only when no StandaloneInputModule exists yet, so a scene that
        // already has one does not get a second. Unity UI needs it to send pointer input to the
        // dial.
        if (Object.FindObjectOfType<StandaloneInputModule>() == null) Obj("EventSystem", null, typeof(EventSystem), typeof(StandaloneInputModule));
        RadialSlider dial = UI("Dial", canvas, typeof(Image), typeof(RadialSlider)).GetComponent<RadialSlider>();
        dial.transform.localPosition = new Vector3(1180f, 620f, 0f);
        dial.doubleRound = true;
        dial.rotatingDial = (RectTransform)UI("DialKnob", dial.transform, typeof(Image)).transform;
        ColorLoop glow = UI("DialGlow", dial.transform, typeof(Image), typeof(ColorLoop)).GetComponent<ColorLoop>();
        // The glow tints only its own Image. It gets an empty Text array, not null.
        glow.myImages = new[] { glow.GetComponent<Image>() };
        glow.myTexts = new Text[0];
        glow.startColor = new Color(1f, 1f, 1f, 0.2f);
        glow.endColor = new Color(1f, 0.8f, 0.2f, 0.8f);

        ChangeTimeline timeline = Add<ChangeTimeline>("TimeOfDay");
        timeline.mySlider = dial;
        timeline.azureSky = Add<AzureTimeController>("AzureSky");
        timeline.shapeWaves = Add<ShapeWaves>("Ocean");
        timeline.seagulsFlock = flock;
        // The hour and minute hands are children of the dial, so they move with its position at
        // 1180, 620 in the canvas.
        timeline.hours = UI("HourHand", dial.transform, typeof(Image)).transform;
        timeline.minutes = UI("MinuteHand", dial.transform, typeof(Image)).transform;
        // uimages holds the dial's four images in order: base, knob, hour hand, minute hand.
        timeline.uimages = new[] { dial.GetComponent<Image>(), dial.rotatingDial.GetComponent<Image>(), timeline.hours.GetComponent<Image>(), timeline.minutes.GetComponent<Image>() };
        timeline.dayColor = Color.white;
        timeline.nightColor = new Color(0.4f, 0.45f, 0.7f);

        GameObject gameTest = Obj("GameTest", null, typeof(GameTest));
        // GameTest starts inactive. The toggle names GameObject.SetActive on it, so switching the
        // toggle sets whether GameTest is active.
        gameTest.SetActive(false);
        Toggle("Test Rider", canvas, gameTest, "SetActive");
    }

    /// <summary>
    /// Configures one FishController and returns what Prefab makes of its game object, for the
    /// spawner's arrays.
    /// </summary>
    static GameObject Fish(string name, float offset, bool shallow)
    {
        FishController fish = Add<FishController>(name);
        fish.offset = offset;
        fish.shallowFish = shallow;
        return Prefab(fish.gameObject);
    }

    /// <summary>
    /// Places a WaterFloat child on the spike's local x axis and returns its Transform for
    /// RotateSpike's leftT or rightT.
    /// </summary>
    static Transform Float(string name, Transform parent, float x, float offset)
    {
        WaterFloat f = Add<WaterFloat>(name, parent);
        f.transform.localPosition = new Vector3(x, 0f, 0f);
        f.offset = offset;
        return f.transform;
    }

    // The older keyboard kite model: a pilot's bar (BarControl) flying its own kite on the beach.
    static void OldKiteRig(Vector3 position)
    {
        Transform rig = Obj("OldKiteRig").transform;
        rig.position = position;
        // A local helper: makes a child of parent at a local offset and returns its Transform.
        Transform T(string name, Transform parent, float x, float y, float z)
        {
            Transform t = Obj(name, parent).transform;
            t.localPosition = new Vector3(x, y, z);
            return t;
        }
        BarControl bar = Add<BarControl>("OldBar", rig);
        bar.transform.localPosition = new Vector3(0f, 0.6f, 0f);
        // The arrow is one unit along +z from the wind pivot, so the pivot-to-arrow direction
        // starts as the pivot's forward.
        bar.wind = T("OldWindArrow", T("OldWind", rig, 0f, 0f, 0f), 0f, 0f, 1f);
        bar.center = T("OldCenter", rig, 0f, 0f, 0f);
        // The kite sits 12 up and 12 forward of the center. Its right, up and front markers are
        // unit offsets on its own axes.
        bar.kite = T("OldKite", bar.center, 0f, 12f, 12f);
        bar.kiteRight = T("OldKiteRight", bar.kite, 1f, 0f, 0f);
        bar.kiteUp = T("OldKiteUp", bar.kite, 0f, 1f, 0f);
        bar.kiteFront = T("OldKiteFront", bar.kite, 0f, 0f, 1f);
        // The tips are 6 apart, and the three knots hang 1 below the kite, 1 apart.
        bar.leftTip = T("OldLeftTip", bar.kite, -3f, 0f, 0f);
        bar.rightTip = T("OldRightTip", bar.kite, 3f, 0f, 0f);
        bar.leftKnot = T("OldLeftKnot", bar.kite, -1f, -1f, 0f);
        bar.centerKnot = T("OldCenterKnot", bar.kite, 0f, -1f, 0f);
        bar.rightKnot = T("OldRightKnot", bar.kite, 1f, -1f, 0f);
        // The hooks are 0.5 apart on the bar. The depower markers span ±0.3 vertically, and the
        // floats sit 0.3 above the hooks.
        bar.leftHook = T("OldLeftHook", bar.transform, -0.25f, 0f, 0f);
        bar.rightHook = T("OldRightHook", bar.transform, 0.25f, 0f, 0f);
        bar.depowerLow = T("OldDepowerLow", bar.transform, 0f, -0.3f, 0f);
        bar.depowerHigh = T("OldDepowerHigh", bar.transform, 0f, 0.3f, 0f);
        bar.leftFloat = T("OldLeftFloat", bar.transform, -0.25f, 0.3f, 0f);
        bar.rightFloat = T("OldRightFloat", bar.transform, 0.25f, 0.3f, 0f);
        bar.tanglePoint = T("OldTanglePoint", rig, 0f, 5f, 5f);
        bar.chickenLoop = T("OldChickenLoop", rig, 0f, 0.3f, 0f);
        bar.leftLine = Add<LineRenderer>("OldLeftLine", rig);
        bar.rightLine = Add<LineRenderer>("OldRightLine", rig);
        bar.centerLineHigh = Add<LineRenderer>("OldCenterLineHigh", rig);
        bar.centerLineLow = Add<LineRenderer>("OldCenterLineLow", rig);
        bar.bridleLine = Add<LineRenderer>("OldBridleLine", rig);
    }
}
