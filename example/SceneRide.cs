// Scenes Game and Tutorial: terrains, course and goal, kite and bar rig, rider and board template, camera, meters, overlays.
using System;
using System.Linq;
using Crest;
using DitzelGames.FastIK;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    /// <summary>
    /// The terrain layer is looked up by the project's layer name "Terrain"; the other two are
    /// fixed. Every mask below is built as 1 &lt;&lt; layer.
    /// </summary>
    static readonly int rideTerrainLayer = LayerMask.NameToLayer("Terrain"), rideObstacleLayer = 9, rideSurferLayer = 10;
    /// <summary>
    /// RideSurfer turns each trick into one clip per rider, such as "BackRollMale" and
    /// "BackRollFemale".
    /// </summary>
    static readonly string[] rideTricks = { "BackRoll", "Raley", "HandlePass", "TailGrab", "OneFoot" };

    static void Game()
    {
        Menu();
        CameraControl cam = Ride(false);
        // The kite is found at Center/Kite under the rider, the path Ride builds.
        Scenery(cam.surfer.gameObject, cam.surfer.Find("Center/Kite").gameObject, cam.GetComponent<Camera>());
        // GameObject.Find sees only active objects. This field stays null unless an active object
        // named Seagulls exists once Scenery has run.
        cam.seagulsFlock = GameObject.Find("Seagulls");
        HideForShots(cam);
    }

    static void Tutorial()
    {
        Menu();
        CameraControl cam = Ride(true);
        // The Tutorial gets an empty Seagulls object so the field is not null.
        cam.seagulsFlock = Obj("Seagulls");
        // HideForShots runs last because it only collects interface roots that already exist and
        // are active.
        HideForShots(cam);
    }

    // A screenshot hides every interface root (menu, ride canvas, dials, language toggles).
    static void HideForShots(CameraControl cam)
    {
        // Only RectTransforms with no parent count, so a meter inside RideCanvas goes with its
        // canvas rather than on its own. FindObjectsOfType skips inactive objects.
        cam.GuiElements = Object.FindObjectsOfType<RectTransform>().Where(t => t.parent == null).Select(t => t.gameObject).ToArray();
    }

    // What both rides share; the Tutorial adds TutorialControl and shows no random floats.
    static CameraControl Ride(bool tutorial)
    {
        // Terrain plus obstacle bits. The kite's KiteTerrain and the board's BoardCollission
        // receive this mask as their obstablesLayer.
        LayerMask hits = (1 << rideTerrainLayer) | (1 << rideObstacleLayer);

        Transform terrains = Obj("Terrains").transform;
        LoadTerrain load = Add<LoadTerrain>("LoadTerrain");
        // Ten colliders, Terrain0 to Terrain9, on the terrain layer under Terrains. They are
        // handed to LoadTerrain in index order.
        load.localTerrains = Many(10, i => RideLayer(Obj("Terrain" + i, terrains, typeof(BoxCollider)), rideTerrainLayer));

        // Course: the goal and the floats RandomFloats lays out by wind.
        Transform course = Obj("Course").transform;
        RandomFloats floats = course.gameObject.AddComponent<RandomFloats>();
        floats.goal = Obj("Goal", course, typeof(BoxCollider)).transform;
        floats.floats = Obj("Floats", course);
        // The Floats container starts inactive. showFloats is false only in the Tutorial.
        floats.floats.SetActive(false);
        floats.showFloats = !tutorial;
        // Float0 to Float2, LongBar and LongBarSpiked are built at the scene root and marked as
        // prefabs. The two bars are box colliders on the obstacle layer.
        floats.sampleFloats = Many(3, i => Prefab(RideFloat("Float" + i)));
        floats.longBar = Prefab(RideLayer(Obj("LongBar", null, typeof(BoxCollider)), rideObstacleLayer));
        floats.longBarSpiked = Prefab(RideLayer(Obj("LongBarSpiked", null, typeof(BoxCollider)), rideObstacleLayer));

        // The rig: Rider moves, Center turns with the bar, the kite flies 20 above, the bar hangs from the lines.
        // Turned round so that the kite's pull (toward its local -z) leads to the goal.
        Transform rider = Obj("Rider").transform;
        rider.position = new Vector3(0f, 1f, 0f);
        rider.rotation = Quaternion.Euler(0f, 180f, 0f);
        Transform center = Obj("Center", rider).transform;
        GameObject kite = Obj("Kite", center, typeof(SkinnedMeshRenderer), typeof(WaterProbe), typeof(KiteTerrain));
        kite.transform.localPosition = new Vector3(0f, 20f, 0f);
        kite.GetComponent<KiteTerrain>().obstablesLayer = hits;
        BarControl2 bar = Add<BarControl2>("Bar", center);
        bar.transform.localPosition = new Vector3(0f, 1.5f, 0f);
        bar.center = center;
        bar.kite = kite.transform;
        // Points on the kite: the front is 1 ahead, the tips are 4 to either side, and the three
        // knots are 3 below at x -1, 0 and 1.
        bar.kiteFront = RidePoint("KiteFront", kite.transform, 0f, 0f, 1f);
        // RideTip also gives each tip a Rigidbody and a KiteControl flagged right or left.
        bar.leftTip = RideTip("LeftTip", kite.transform, -4f, false);
        bar.rightTip = RideTip("RightTip", kite.transform, 4f, true);
        bar.leftKnot = RidePoint("LeftKnot", kite.transform, -1f, -3f, 0f);
        bar.centerKnot = RidePoint("CenterKnot", kite.transform, 0f, -3f, 0f);
        bar.rightKnot = RidePoint("RightKnot", kite.transform, 1f, -3f, 0f);
        // The hooks sit 0.25 either side of the bar's centre. RideSurfer aims each hand's IK at
        // one of them.
        bar.leftHook = RidePoint("LeftHook", bar.transform, -0.25f, 0f, 0f);
        bar.rightHook = RidePoint("RightHook", bar.transform, 0.25f, 0f, 0f);
        MeshRenderer barMesh = Add<MeshRenderer>("BarMesh", bar.transform);
        MeshRenderer loop = Add<MeshRenderer>("ChickenLoop", bar.transform);
        loop.transform.localPosition = new Vector3(0f, -0.3f, 0f);
        bar.chickenLoop = loop.transform;
        MeshRenderer depower = Add<MeshRenderer>("Depower", bar.transform);
        depower.transform.localPosition = new Vector3(0f, 0.3f, 0f);
        bar.depower = depower.gameObject;
        MeshRenderer leftFloat = Add<MeshRenderer>("LeftFloat", bar.transform), rightFloat = Add<MeshRenderer>("RightFloat", bar.transform);
        leftFloat.transform.localPosition = new Vector3(-0.25f, 0.5f, 0f);
        rightFloat.transform.localPosition = new Vector3(0.25f, 0.5f, 0f);
        bar.leftFloat = leftFloat.transform;
        bar.rightFloat = rightFloat.transform;
        // All four line renderers hang from Rider, not from the bar or the kite.
        bar.leftLine = Add<LineRenderer>("LeftLine", rider);
        bar.rightLine = Add<LineRenderer>("RightLine", rider);
        bar.centerLine = Add<LineRenderer>("CenterLine", rider);
        bar.bridleLine = Add<LineRenderer>("BridleLine", rider);
        bar.kwp = kite.GetComponent<WaterProbe>();
        // Masks, not layer numbers: 1 << 10 for the surfer layer.
        bar.surferLayer = 1 << rideSurferLayer;
        bar.terrainLayer = 1 << rideTerrainLayer;

        // Camera points follow the rig: behind, beside, above.
        Vector3[] points = { new Vector3(0f, 3f, 10f), new Vector3(10f, 3f, 0f), new Vector3(0f, 15f, 6f) };
        Transform[] cameras = Many(3, i => RidePoint("CameraPoint" + i, rider, points[i].x, points[i].y, points[i].z));
        // Target heights rise with the index: 2, 6 and 10 above the rider.
        Transform[] targets = Many(3, i => RidePoint("CameraTarget" + i, rider, 0f, 2f + 4f * i, 0f));
        // One PositionConstraint per camera point, in the same index order as cam.cameras.
        bar.camPosConstraints = Many(3, i => cameras[i].gameObject.AddComponent<PositionConstraint>());

        // Sounds and game control.
        Transform sounds = Obj("Sounds").transform;
        PlaySplash splash = sounds.gameObject.AddComponent<PlaySplash>();
        // RideSound starts a source on awake only when it loops, so of these four only Wind plays
        // at once. Hit and the splashes wait to be played.
        splash.hitAudio = RideSound("HitAudio", sounds, "Hit", 1f, false);
        splash.kiteSplashAudio = RideSound("KiteSplashAudio", sounds, "KiteSplash", 1f, false);
        splash.surferSplashAudio = RideSound("SurferSplashAudio", sounds, "SurferSplash", 1f, false);
        splash.windAudio = RideSound("WindAudio", sounds, "Wind", 10f, true);
        GameControl game = Add<GameControl>("GameControl");
        game.myAudio = game.gameObject.AddComponent<AudioSource>();
        // GameControl's source stays silent until it is told to play. Koin and Finish are its two
        // clips.
        game.myAudio.playOnAwake = false;
        game.koin = Clip("Koin", 1f);
        game.finish = Clip("Finish", 2f);

        // Interface: overlays, screenshot button, trick name, meters.
        Transform canvas = UI("RideCanvas").transform;
        GameObject overlay = UI("Overlay", canvas);
        GameObject gameOverlay = UI("GameOverlay", canvas);
        GameObject tutOverlay = UI("TutorialOverlay", canvas);
        Text trickName = Label("TrickName", canvas);
        // TrickName starts hidden. Both riders' AnimatedTricks receive it.
        trickName.gameObject.SetActive(false);
        SpeedMeter speed = UI("SpeedMeter", canvas, typeof(SpeedMeter)).GetComponent<SpeedMeter>();
        // Each meter's dial is a RectTransform child of the meter.
        speed.rotatingDial = (RectTransform)UI("SpeedDial", speed.transform).transform;
        HeightMeter height = UI("HeightMeter", canvas, typeof(HeightMeter)).GetComponent<HeightMeter>();
        height.rotatingDial = (RectTransform)UI("HeightDial", height.transform).transform;
        height.rotatingTopDial = (RectTransform)UI("HeightTopDial", height.transform).transform;

        GameObject camGo = Obj("Main Camera", null, typeof(Camera), typeof(AudioSource));
        // The MainCamera tag makes this the camera that Camera.main returns.
        camGo.tag = "MainCamera";
        camGo.GetComponent<AudioSource>().playOnAwake = false;
        CameraControl cam = camGo.AddComponent<CameraControl>();
        cam.cameras = cameras;
        cam.targets = targets;
        cam.surfer = rider;
        cam.overlay = overlay;
        // Overlay stays active. GameOverlay and TutorialOverlay are deactivated once their texts
        // are in place.
        cam.overlayJumpText = Label("OverlayJumpText", overlay.transform);
        cam.gameOverlay = gameOverlay;
        cam.messageText = Label("MessageText", gameOverlay.transform);
        cam.tutoverlay = tutOverlay;
        cam.tutorialText = Label("TutorialText", tutOverlay.transform);
        // CameraButton calls PreSaveScreeshot on CameraControl and starts hidden.
        cam.cameraButton = Button("CameraButton", canvas, cam, "PreSaveScreeshot").gameObject;
        cam.cameraButton.SetActive(false);
        cam.shutterSound = Clip("Shutter", 0.5f);
        gameOverlay.SetActive(false);
        tutOverlay.SetActive(false);

        // Rider and board template; ReloadControl builds the live pair from it.
        ReloadControl reload = Add<ReloadControl>("RiderSpawn", rider);
        // RiderSpawn sits under Rider at local (0, -1, -0.5). It shares the bar, kite and splash
        // sounds with the rig.
        reload.transform.localPosition = new Vector3(0f, -1f, -0.5f);
        reload.bc2 = bar;
        reload.kt = kite.GetComponent<KiteTerrain>();
        reload.playSplash = splash;
        cam.reloadControl = reload;

        GameObject template = Obj("SurferBoard");
        // RideBoard runs before the riders because RideSurfer looks up Board and its FootTarget
        // points inside this template.
        BoardCollission collission = RideBoard(template.transform, hits);
        var male = RideSurfer("SurferMale", false, template.transform, bar, reload, trickName, barMesh);
        var female = RideSurfer("SurferFemale", true, template.transform, bar, reload, trickName, barMesh);
        collission.maleObjects = male.limbs;
        // One CharacterJoint per ragdoll limb, all added on that rider's RagdollJoints child.
        collission.maleJoints = Many(male.limbs.Length, i => male.rider.transform.Find("RagdollJoints").gameObject.AddComponent<CharacterJoint>());
        // These paths follow the chain Limb builds under pelvis: thigh_l, calf_l, foot_l. The IK
        // sits on the foot.
        collission.maleLfootIK = male.rider.transform.Find("pelvis/thigh_l/calf_l/foot_l").GetComponent<FastIKFabric>();
        collission.maleRfootIK = male.rider.transform.Find("pelvis/thigh_r/calf_r/foot_r").GetComponent<FastIKFabric>();
        collission.femaleObjects = female.limbs;
        collission.femaleJoints = Many(female.limbs.Length, i => female.rider.transform.Find("RagdollJoints").gameObject.AddComponent<CharacterJoint>());
        collission.femaleLfootIK = female.rider.transform.Find("pelvis/thigh_l/calf_l/foot_l").GetComponent<FastIKFabric>();
        collission.femaleRfootIK = female.rider.transform.Find("pelvis/thigh_r/calf_r/foot_r").GetComponent<FastIKFabric>();
        // Both riders' sunglasses go to CameraControl. They start inactive.
        cam.sunglasses = new[] { male.rider.transform.Find("pelvis/spine_01/spine_02/spine_03/head/Sunglasses").gameObject, female.rider.transform.Find("pelvis/spine_01/spine_02/spine_03/head/Sunglasses").gameObject };
        // Marked as a prefab only after the board and both riders are inside, so the template
        // carries all of them. The same object is returned, so the lookups below still find its
        // children.
        reload.surfer_board = Prefab(template);

        // Materials: the built-in ones (as many as Settings cycles), applied to the rig and the template.
        SwapMaterials swap = Add<SwapMaterials>("SwapMaterials");
        swap.kite = kite.GetComponent<SkinnedMeshRenderer>();
        swap.bars = new[] { barMesh };
        swap.lfloats = new[] { leftFloat };
        swap.rfloats = new[] { rightFloat };
        swap.loops = new[] { loop };
        swap.depowers = new[] { depower };
        // These paths match the hierarchy RideBoard builds: Board, then kiteboard, then
        // kiteboardDettached.
        swap.board = template.transform.Find("Board/kiteboard").GetComponent<MeshRenderer>();
        swap.boardDetached = template.transform.Find("Board/kiteboard/kiteboardDettached").GetComponent<MeshRenderer>();
        swap.boardAnimatedMale = male.rider.transform.Find("AnimatedBoard").GetComponent<MeshRenderer>();
        swap.boardAnimatedFemale = female.rider.transform.Find("AnimatedBoard").GetComponent<MeshRenderer>();
        swap.harnessMale = male.rider.transform.Find("pelvis/spine_01/Harness").GetComponent<MeshRenderer>();
        swap.harnessFemale = female.rider.transform.Find("pelvis/spine_01/Harness").GetComponent<MeshRenderer>();
        swap.maleSurferMesh = male.rider.GetComponent<SkinnedMeshRenderer>();
        swap.femaleSurferMesh = female.rider.GetComponent<SkinnedMeshRenderer>();
        // Three materials per kind, such as Kite0 to Kite2, the same count Settings cycles.
        swap.kiteMaterials = Gear("Kite");
        swap.barMaterials = Gear("Bar");
        swap.boardMaterials = Gear("Board");
        swap.harnessMaterials = Gear("Harness");
        swap.maleSurferMaterials = Gear("SuitMale");
        swap.femaleSurferMaterials = Gear("SuitFemale");

        // Tutorial parts are added only after the shared rig, course and camera exist.
        if (tutorial) TutorialCourse(course, floats);
        return cam;
    }

    // TutorialControl: five float steps, a voice clip per language for each instruction, the language toggles.
    static void TutorialCourse(Transform course, RandomFloats floats)
    {
        TutorialControl tc = Add<TutorialControl>("TutorialControl");
        tc.voiceAudio = tc.gameObject.AddComponent<AudioSource>();
        // The voice source stays silent until TutorialControl plays a clip.
        tc.voiceAudio.playOnAwake = false;
        tc.floats = Obj("TutorialFloats", course);
        // TutorialFloats starts inactive, and so does each step inside it.
        tc.floats.SetActive(false);
        tc.floatSteps = Many(5, i =>
        {
            GameObject step = Obj("TutorialStep" + i, tc.floats.transform);
            for (int j = 0; j < 4; j++)
            {
                Transform f = RideFloat("StepFloat" + i + "_" + j).transform;
                f.SetParent(step.transform, false);
                // Four floats per step alternate sides 20 apart. j 0 is at (-10, 0, 30), j 1 at
                // (10, 0, 50), j 2 at (-10, 0, 70) and j 3 at (10, 0, 90).
                f.localPosition = new Vector3(j % 2 == 0 ? -10f : 10f, 0f, 30f + 20f * j);
            }
            step.SetActive(false);
            return step;
        });
        // Twelve clips per instruction, named by appending each of the first twelve
        // LanguageManager.langNames entries in order. langNames needs at least twelve entries or
        // the index throws.
        AudioClip[] Voice(string what) { return Many(12, i => Clip(what + LanguageManager.langNames[i], 3f)); }
        tc.TryAgain = Voice("TryAgain");
        tc.LeftRight = Voice("LeftRight");
        tc.BackForth = Voice("BackForth");
        tc.Diagonal = Voice("Diagonal");
        tc.Jumping = Voice("Jumping");
        tc.Tricks = Voice("Tricks");

        // The language toggles share one ToggleGroup, which keeps at most one of them on.
        Transform languages = UI("TutorialLanguages", null, typeof(ToggleGroup)).transform;
        foreach (string lang in LanguageManager.langNames)
        {
            Toggle t = Toggle("Button" + lang, languages, tc, "OnClickButton" + lang);
            // Toggle labels the control with its object name, "Button" plus the language. That
            // text is replaced with the bare language name.
            t.GetComponentInChildren<Text>().text = lang;
            t.group = languages.GetComponent<ToggleGroup>();
            // The toggle is stored through reflection in the public field "button" plus the
            // language. TutorialControl needs such a field for every name, because GetField
            // returns null otherwise and SetValue then throws.
            typeof(TutorialControl).GetField("button" + lang).SetValue(tc, t.gameObject);
        }
    }

    // The board in the template: kiteboard (BoardCollission) and the detached copy that floats after a wipe-out.
    static BoardCollission RideBoard(Transform template, LayerMask hits)
    {
        // The board carries the body, joint, looping BoardWater sound and BoardControl. Its child
        // kiteboard holds the mesh and BoardCollission.
        GameObject board = Obj("Board", template, typeof(Rigidbody), typeof(ConfigurableJoint), typeof(AudioSource), typeof(BoardControl));
        RideLoop(board.GetComponent<AudioSource>(), "BoardWater");
        GameObject kb = Obj("kiteboard", board.transform, typeof(MeshRenderer), typeof(BoardCollission));
        // The detached copy sits under kiteboard and starts inactive. It floats with random
        // rotation and checks the terrain mask.
        GameObject detached = Obj("kiteboardDettached", kb.transform, typeof(MeshRenderer), typeof(Rigidbody), typeof(AudioSource), typeof(WaterFloat));
        RideLoop(detached.GetComponent<AudioSource>(), "BoardOff");
        WaterFloat wf = detached.GetComponent<WaterFloat>();
        wf.dettachedBoard = true;
        wf.randomRotation = true;
        wf.terrainLayer = 1 << rideTerrainLayer;
        detached.SetActive(false);
        // Foot targets sit 0.3 either side and are tagged "IK". RideSurfer aims each foot's IK at
        // one of them.
        RidePoint("FootTarget_l", board.transform, -0.3f, 0f, 0f).tag = "IK";
        RidePoint("FootTarget_r", board.transform, 0.3f, 0f, 0f).tag = "IK";

        BoardControl bc = board.GetComponent<BoardControl>();
        bc.myRigidBody = board.GetComponent<Rigidbody>();
        bc.confJoint = board.GetComponent<ConfigurableJoint>();
        bc.boardVisible = kb.transform;
        bc.foamSphere = Obj("FoamSphere", board.transform, typeof(SphereWaterInteraction));
        // swi is the same SphereWaterInteraction that the foam sphere carries.
        bc.swi = bc.foamSphere.GetComponent<SphereWaterInteraction>();
        bc.wakeSphere = Obj("WakeSphere", board.transform);
        bc.waterSpray = Add<ParticleSystem>("WaterSpray", board.transform);

        // Gets the detached board and the obstacle mask here. Ride fills in its rider fields once
        // both riders exist.
        BoardCollission collission = kb.GetComponent<BoardCollission>();
        collission.dettached = detached.transform;
        collission.obstablesLayer = hits;
        return collission;
    }

    // A rider: skeleton with pelvis Rigidbody, harness hook, hands reaching for the bar hooks, feet on the board,
    // trick clips, animated board and bar for tricks. Gives the rider and its ragdoll limbs.
    static (GameObject rider, GameObject[] limbs) RideSurfer(string name, bool female, Transform template, BarControl2 bar, ReloadControl reload, Text trickName, MeshRenderer barMesh)
    {
        // Built inside the template, so every rider ends up in the prefab.
        GameObject surfer = Obj(name, template, typeof(SkinnedMeshRenderer), typeof(Animation), typeof(AnimatedTricks));
        // Empty child that Ride later fills with one CharacterJoint per limb.
        Obj("RagdollJoints", surfer.transform);
        // The pelvis is the skeleton's root, 1 above the rider. It gets a Rigidbody and a looping
        // SurferWater sound.
        Transform pelvis = RidePoint("pelvis", surfer.transform, 0f, 1f, 0f);
        pelvis.gameObject.AddComponent<Rigidbody>();
        RideLoop(pelvis.gameObject.AddComponent<AudioSource>(), "SurferWater");
        // The harness hook sits just in front of the pelvis. JumpControl and AnimatedTricks both
        // receive it.
        Transform hook = RidePoint("hook", pelvis, 0f, 0.1f, 0.15f);
        Transform spine1 = RidePoint("spine_01", pelvis, 0f, 0.15f, 0f);
        Add<MeshRenderer>("Harness", spine1);
        Transform spine2 = RidePoint("spine_02", spine1, 0f, 0.2f, 0f);
        Transform spine3 = RidePoint("spine_03", spine2, 0f, 0.2f, 0f);
        Transform head = RidePoint("head", spine3, 0f, 0.3f, 0f);
        head.gameObject.AddComponent<LookAt>().target = bar.kite;
        Obj("Sunglasses", head).SetActive(false);

        // Builds the bones as a chain, each the child of the one before, and adds the side suffix
        // to each name. For "_l" x is mirrored, so the left clavicle is at (-0.1, 0.1, 0) where
        // the right is at (0.1, 0.1, 0). The last bone gets a FastIKFabric with chain length 2
        // aimed at target.
        FastIKFabric Limb(Transform from, string side, string[] bones, Vector3[] steps, Transform target)
        {
            Transform t = from;
            for (int i = 0; i < bones.Length; i++) t = RidePoint(bones[i] + side, t, steps[i].x * (side == "_l" ? -1f : 1f), steps[i].y, steps[i].z);
            FastIKFabric ik = t.gameObject.AddComponent<FastIKFabric>();
            ik.Target = target;
            ik.ChainLength = 2;
            return ik;
        }
        // Arms grow from spine_03 and legs from pelvis. The names must match the paths Ride looks
        // up later.
        string[] arm = { "clavicle", "upperarm", "lowerarm", "hand" }, leg = { "thigh", "calf", "foot" };
        Vector3[] armSteps = { new Vector3(0.1f, 0.1f, 0f), new Vector3(0.1f, 0f, 0f), new Vector3(0.05f, 0.3f, 0.2f), new Vector3(0f, 0.3f, 0.2f) };
        Vector3[] legSteps = { new Vector3(0.1f, 0f, 0f), new Vector3(0.1f, -0.5f, 0f), new Vector3(0.05f, -0.45f, 0f) };
        Transform boardT = template.Find("Board");
        FastIKFabric leftHand = Limb(spine3, "_l", arm, armSteps, bar.leftHook), rightHand = Limb(spine3, "_r", arm, armSteps, bar.rightHook);
        // The foot targets must already exist under the template's Board, which RideBoard
        // provides.
        FastIKFabric leftFoot = Limb(pelvis, "_l", leg, legSteps, boardT.Find("FootTarget_l")), rightFoot = Limb(pelvis, "_r", leg, legSteps, boardT.Find("FootTarget_r"));
        // BackBender on spine_02 works with both hand IKs, limited to 20 degrees about x and 15
        // about y.
        BackBender bender = spine2.gameObject.AddComponent<BackBender>();
        bender.leftHandIK = leftHand;
        bender.rightHandIK = rightHand;
        bender.maxXRotation = 20f;
        bender.maxYRotation = 15f;

        // The five ragdoll limbs. Their count decides how many CharacterJoints Ride adds.
        GameObject[] limbs = { spine1.gameObject, pelvis.Find("thigh_l").gameObject, pelvis.Find("thigh_r").gameObject,
            spine3.Find("clavicle_l/upperarm_l").gameObject, spine3.Find("clavicle_r/upperarm_r").gameObject };
        foreach (GameObject limb in limbs) limb.AddComponent<Rigidbody>();

        // JumpControl on the pelvis links the reload control, hook, board, foot IKs and bar.
        JumpControl jump = pelvis.gameObject.AddComponent<JumpControl>();
        jump.reloadControl = reload;
        jump.hook = hook;
        jump.board = boardT.gameObject;
        jump.leftFootIK = leftFoot;
        jump.rightFootIK = rightFoot;
        jump.bc2 = bar;

        Animation clips = surfer.GetComponent<Animation>();
        foreach (string trick in rideTricks)
            clips.AddClip(new AnimationClip { name = trick + (female ? "Female" : "Male"), length = 0.5f }, trick + (female ? "Female" : "Male"));
        AnimatedTricks tricks = surfer.GetComponent<AnimatedTricks>();
        tricks.isFemale = female;
        tricks.jumpControl = jump;
        tricks.barControl = bar;
        tricks.reloadControl = reload;
        tricks.clipTrick = clips;
        tricks.surferMesh = surfer.GetComponent<SkinnedMeshRenderer>();
        tricks.boardMesh = boardT.Find("kiteboard").GetComponent<MeshRenderer>();
        tricks.animatedBoard = Obj("AnimatedBoard", surfer.transform, typeof(MeshRenderer));
        // The animated board and bar start inactive. The bar sits at (0, 1.6, 0.5) on the rider.
        tricks.animatedBoard.SetActive(false);
        tricks.animatedBar = Obj("AnimatedBar", surfer.transform, typeof(MeshRenderer));
        tricks.animatedBar.transform.localPosition = new Vector3(0f, 1.6f, 0.5f);
        tricks.animatedBar.SetActive(false);
        // AnimatedTricks shares the rig's bar mesh, floats, depower and chicken loop rather than
        // copies.
        tricks.barMeshes = new[] { barMesh };
        tricks.leftFloat = bar.leftFloat;
        tricks.rightFloat = bar.rightFloat;
        tricks.depower = bar.depower.transform;
        tricks.chickenLoop = bar.chickenLoop;
        tricks.hook = hook;
        tricks.trickName = trickName;
        return (surfer, limbs);
    }

    static GameObject RideFloat(string name)
    {
        // Built at the scene root, where callers either parent it or mark it as a prefab. It sits
        // on the obstacle layer with random rotation and the terrain mask.
        GameObject f = RideLayer(Obj(name, null, typeof(Rigidbody), typeof(BoxCollider), typeof(WaterFloat)), rideObstacleLayer);
        f.GetComponent<WaterFloat>().randomRotation = true;
        f.GetComponent<WaterFloat>().terrainLayer = 1 << rideTerrainLayer;
        return f;
    }

    static Transform RideTip(string name, Transform kite, float x, bool right)
    {
        Transform tip = RidePoint(name, kite, x, 0f, 0f);
        tip.gameObject.AddComponent<Rigidbody>();
        // The flag tells the KiteControl on each tip which side it is on.
        tip.gameObject.AddComponent<KiteControl>().right = right;
        return tip;
    }

    static Transform RidePoint(string name, Transform parent, float x, float y, float z)
    {
        // An empty object at the given local position under its parent.
        Transform t = Obj(name, parent).transform;
        t.localPosition = new Vector3(x, y, z);
        return t;
    }

    /// <summary>
    /// Returns the same object so a layer can be set inside a builder expression.
    /// </summary>
    static GameObject RideLayer(GameObject go, int layer) { go.layer = layer; return go; }

    static AudioSource RideSound(string name, Transform parent, string clip, float seconds, bool loop)
    {
        AudioSource a = Add<AudioSource>(name, parent);
        a.clip = Clip(clip, seconds);
        a.loop = loop;
        // Only a looping source starts on awake.
        a.playOnAwake = loop;
        return a;
    }

    /// <summary>
    /// A 5-second looping clip. playOnAwake is left as the source already has it.
    /// </summary>
    static void RideLoop(AudioSource a, string clip) { a.clip = Clip(clip, 5f); a.loop = true; }
}
