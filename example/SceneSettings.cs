// Settings scene: UISettings with its map (10 local terrains, spot and wind marks), rider preview, sliders, toggles and buttons.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Ten names, in index order, one for each local terrain. This matches LoadTerrain, which
    /// treats UISettings.terrain below 10 as local and 10 up as a purchased location.
    /// </summary>
    static readonly string[] localTerrainNames = { "Home Beach", "Flat Lagoon", "Sand Island", "Rock Point", "Old Harbour", "Red Cliffs", "River Delta", "Blue Atoll", "Deep Fjord", "Long Peninsula" };

    static void Settings()
    {
        Menu();
        Transform canvas = UI("Canvas").transform;
        UISettings ui = Add<UISettings>("UISettings", canvas);

        Transform rider = Obj("RiderPreview").transform;
        ui.maleSurferMesh = Add<SkinnedMeshRenderer>("PreviewMaleSurfer", rider);
        ui.femaleSurferMesh = Add<SkinnedMeshRenderer>("PreviewFemaleSurfer", rider);
        ui.kiteMesh = Add<SkinnedMeshRenderer>("PreviewKite", rider);
        ui.barMesh = Add<MeshRenderer>("PreviewBar", rider);
        ui.barFloatR = Add<MeshRenderer>("PreviewFloatR", ui.barMesh.transform);
        ui.barFloatL = Add<MeshRenderer>("PreviewFloatL", ui.barMesh.transform);
        ui.barLoop = Add<MeshRenderer>("PreviewLoop", ui.barMesh.transform);
        ui.barDepower = Add<MeshRenderer>("PreviewDepower", ui.barMesh.transform);
        ui.boardMesh = Add<MeshRenderer>("PreviewBoard", rider);
        ui.harnessMesh = Add<MeshRenderer>("PreviewHarness", rider);
        ui.maleSurferMaterials = Gear("SuitMale");
        ui.femaleSurferMaterials = Gear("SuitFemale");
        ui.kiteMaterials = Gear("Kite");
        ui.barMaterials = Gear("Bar");
        ui.boardMaterials = Gear("Board");
        ui.harnessMaterials = Gear("Harness");

        // Downloaded locations go under the map just before its last two children (start spot and wind marks).
        Transform map = UI("Map", canvas).transform;
        ui.localTerrains = Many(10, i => UI(localTerrainNames[i], map));
        ui.realLocations = new GameObject[0];
        ui.startSpotImage = UI("StartSpotImage", map).GetComponent<RectTransform>();
        ui.windImage = UI("WindImage", map).GetComponent<RectTransform>();
        // Unlike the two marks above, this image sits on the canvas, not the map, so it does not
        // count among the map's last children.
        ui.spotImage = UI("SwellImage", canvas).GetComponent<RectTransform>();
        ui.textTerrainName = Label("TextTerrainName", canvas);
        ui.textLocationName = Label("TextLocationName", canvas);
        ui.buttonTerrain = Button("ButtonTerrain", canvas, ui, "OnClickButtonTerrain").gameObject;
        ui.buttonSpot = Button("ButtonSpot", canvas, ui, "OnClickButtonSpot").gameObject;

        // Each field holds the Text inside its button, so UISettings can relabel the button that
        // opens that choice.
        ui.textSurfer = Button("ButtonSurfer", canvas, ui, "OnClickButtonSurfer").GetComponentInChildren<Text>();
        ui.textOutfit = Button("ButtonOutfit", canvas, ui, "OnClickButtonOutfit").GetComponentInChildren<Text>();
        ui.textKite = Button("ButtonKite", canvas, ui, "OnClickButtonKite").GetComponentInChildren<Text>();
        ui.textBar = Button("ButtonBar", canvas, ui, "OnClickButtonBar").GetComponentInChildren<Text>();
        ui.textBoard = Button("ButtonBoard", canvas, ui, "OnClickButtonBoard").GetComponentInChildren<Text>();
        ui.textHarness = Button("ButtonHarness", canvas, ui, "OnClickButtonHarness").GetComponentInChildren<Text>();

        ui.textWindDirection = Label("TextWindDirection", canvas);
        // The wind direction slider ranges from -180 to 180, and its handler receives the Slider
        // itself.
        ui.slideWindDirection = SettingsSlider("SlideWindDirection", canvas, ui, "OnChangeValueSlideWindDirection", -180f, 180f, true);
        ui.textTimeOfDay = Label("TextTimeOfDay", canvas);
        // The upper bound of 23.99 keeps the time of day below 24.
        ui.slideTimeOfDay = SettingsSlider("SlideTimeOfDay", canvas, ui, "OnChangeValueSlideTimeOfDay", 0f, 23.99f, true);
        ui.textOceanWaves = Label("TextOceanWaves", canvas);
        ui.slideOceanWaves = SettingsSlider("SlideOceanWaves", canvas, ui, "OnChangeValueSlideOceanWaves", 0f, 1f, true);
        ui.textSoundsVolume = Label("TextSoundsVolume", canvas);
        ui.slideSoundsVolume = SettingsSlider("SlideSoundsVolume", canvas, ui, "OnChangeValueSlideSoundsVolume", 0f, 1f, false);
        ui.textMusicVolume = Label("TextMusicVolume", canvas);
        ui.SlideMusicVolume = SettingsSlider("SlideMusicVolume", canvas, ui, "OnChangeValueSlideMusicVolume", 0f, 1f, false);

        ui.optionShowInstructions = Toggle("OptionShowInstructions", canvas, ui, "OnClickOptionShowInstructions").gameObject;
        ui.optionRelaxMode = Toggle("OptionRelaxMode", canvas, ui, "OnClickOptionRelaxMode").gameObject;
        ui.optionAlignmentSound = Toggle("OptionAlignmentSound", canvas, ui, "OnClickOptionAlignmentSound").gameObject;
        ui.optionFasterRender = Toggle("OptionFasterRender", canvas, null, null).gameObject;

        ToggleGroup languages = Add<ToggleGroup>("LanguageToggles", canvas);
        // Each language in LanguageManager.langNames gets a toggle in one ToggleGroup, so only one
        // language stays on. Adding a language needs a handler "OnClickButton"+name and a public
        // field "button"+name on UISettings, for example buttonFrench. Without the field, GetField
        // gives null and SetValue throws.
        foreach (string lang in LanguageManager.langNames)
        {
            Toggle t = Toggle("Button" + lang, languages.transform, ui, "OnClickButton" + lang);
            t.group = languages;
            t.GetComponentInChildren<Text>().text = lang;
            typeof(UISettings).GetField("button" + lang).SetValue(ui, t.gameObject);
        }

        ui.settingsInfo = Label("SettingsInfo", canvas);
        ui.buttonDownload = Button("ButtonDownload", canvas, ui, "OnClickButtonDownload").gameObject;
    }

    // A slider whose handler takes the Slider itself (passed as the call's argument) or the new value.
    static GameObject SettingsSlider(string name, Transform parent, UISettings ui, string method, float min, float max, bool passSlider)
    {
        // The slider is made with no handler, so the persistent call added next can choose its
        // argument.
        Slider s = Slider(name, parent, null, null, min, max);
        s.onValueChanged.AddPersistentCall(ui, method, passSlider ? s : null);
        return s.gameObject;
    }
}
