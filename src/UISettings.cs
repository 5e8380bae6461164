/*
 * Runs the settings menu: it holds the chosen location, spot, wind, time of day, gear, audio and
 * language in static fields so they outlive this component, and draws them onto the menu. On start
 * it downloads every purchased package one at a time. Each package adds a real location or a gear
 * material to the arrays the menu cycles through. Button, slider and toggle handlers change one
 * static value and, where it is shown on screen, call UpdateInterface to rebuild the view. Update
 * polls the language index and the updateInterface flag so that other code can ask for a redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class UISettings : MonoBehaviour {

    public static int level = 1;
    /// <summary>
    /// Values 0 to 9 select a built-in entry of localTerrains. Values from 10 select
    /// realLocations[terrain - 10].
    /// </summary>
    public static int terrain = 0;
    /// <summary>
    /// For built-in terrains the range is 0 to 3. For real locations it is 0 up to the location's
    /// child count minus one. UpdateInterface and OnClickButtonSpot wrap it back to 0 when it goes
    /// past the end.
    /// </summary>
    public static int spot = 0;
    /// <summary>
    /// Degrees, taken straight from the wind slider. Its sign picks which way spotImage is mirrored
    /// in UpdateInterface.
    /// </summary>
    public static float windDirection = 0f;

    public static int surfer = 0;       // 0=Male   1=Female
    public static int outfitmale = 0;
    public static int outfitfemale = 0;

    public static int kite = 0;

    public static int bar = 0;

    public static int board = 0;

    public static int harness = 0;

    /// <summary>
    /// Taken unchanged from the waves slider.
    /// </summary>
    public static float oceanWaves = 0.5f;

    /// <summary>
    /// Hours with a fractional part. UpdateInterface turns the fraction into minutes for the label.
    /// </summary>
    public static float timeOfDay = 15f;

    public static float volumeFX = 1f;

    public static float volumeBG = 0f;

    public static int selectionLevel = 0;


    public static int widthLimit = 1280;

    public static int tutorialStep = 0;

    public static bool showTutorial = true;


    public static bool showInstructions = true;

    public static bool relaxMode = false;

    public static string username = "";

    public static bool alignHelp = false;

    /// <summary>
    /// Index 0 to 11, in the same order as the cases of the language switch in UpdateInterface. Any
    /// other value switches on the English toggle.
    /// </summary>
    public static int defaultLanguage = 0;

    /// <summary>
    /// Update sets this to true when it sees a new language index. Nothing in this class clears it.
    /// </summary>
    public static bool changeMenuLanguage = false;

    /// <summary>
    /// When set to true from anywhere, the next Update rebuilds the interface and clears the flag.
    /// </summary>
    public static bool updateInterface = false;

    public static string langsVersions;


    [Header("Surfer & Quiver Materials")]

    public SkinnedMeshRenderer maleSurferMesh;
    public SkinnedMeshRenderer femaleSurferMesh;
    public Material[] maleSurferMaterials;             // Main Materials - Clothes Set
    public Material[] femaleSurferMaterials;           // Main Materials - Clothes Set

    public SkinnedMeshRenderer kiteMesh;
    public Material[] kiteMaterials;                   // Kites Materials

    public MeshRenderer barMesh;
    public MeshRenderer barFloatR;
    public MeshRenderer barFloatL;
    public MeshRenderer barLoop;
    public MeshRenderer barDepower;
    public Material[] barMaterials;                    // Bars Materials Set

    public MeshRenderer boardMesh;
    public Material[] boardMaterials;                  // Boards Materials Set

    public MeshRenderer harnessMesh;
    public Material[] harnessMaterials;                // Harnesses Materials Set

    public Text textKite;
    public Text textBar;
    public Text textSurfer;
    public Text textOutfit;
    public Text textHarness;
    public Text textBoard;


    [Header("Terrains & Spots")]

    public GameObject[] localTerrains;

    /// <summary>
    /// Entries are addressed as terrain - 10. GetAssetBundle grows this array by one for each
    /// terrain bundle it loads.
    /// </summary>
    public GameObject[] realLocations;

    public Text textTerrainName;

    public Text textLocationName;

    public RectTransform startSpotImage;
    public RectTransform spotImage;
    public RectTransform windImage;

    public GameObject slideWindDirection;           // From -180 to 180

    public GameObject buttonTerrain;                // Terrain 
    public GameObject buttonSpot;                   // spot   

    public Text textWindDirection;

    [Header("Toggle Menu Options")]

    public GameObject optionShowInstructions;
    public GameObject optionRelaxMode;
    public GameObject optionAlignmentSound;
    public GameObject optionFasterRender;



    public GameObject buttonDownload;

    [Header("Control Sliders")]

    public Text textTimeOfDay;                   // Text time display

    public GameObject slideTimeOfDay;              // From 0 to 23:59     UISettings.timeOfDay   0-23.59

    public Text textOceanWaves;
    public GameObject slideOceanWaves;             // From 0 to 1         UISettings.oceanWaves

    public Text textSoundsVolume;
    public GameObject slideSoundsVolume;
    public Text textMusicVolume;
    public GameObject SlideMusicVolume;

    [Header("Toggle Menu Language")]

    public GameObject buttonEnglish;
    public GameObject buttonFrench;
    public GameObject buttonGerman;
    public GameObject buttonItalian;
    public GameObject buttonPortuguese;
    public GameObject buttonSpanish;
    public GameObject buttonRussian;
    public GameObject buttonJapanese;
    public GameObject buttonChinese;
    public GameObject buttonKorean;
    public GameObject buttonArabic;
    public GameObject buttonHindi;

    [Header("Others")]

    public Text settingsInfo;


    /// <summary>
    /// Language index seen on the previous frame. Update compares it with defaultLanguage to detect
    /// a change.
    /// </summary>
    int prevLang;

    /// <summary>
    /// Packages returned by UIStore.GetPurchasedItems. LoadAllBundles walks them in list order.
    /// </summary>
    List<UIStore.StoreItem> purchasedPackages;

    /// <summary>
    /// Counts only the terrains downloaded in this session. OnClickButtonTerrain uses it to set the
    /// upper bound of the terrain cycle.
    /// </summary>
    int loadedRealLocations;

    void Start() {                // Always with 4 SPOTS! NOT COMPATIBLE WITH 5 or MORE SPOTS PER TERRAIN

        // UpdateInterface runs before any bundle arrives. While loadingAllBundles is still true,
        // it returns early for real-location terrains; the full refresh happens at the end of
        // LoadAllBundles.
        UpdateInterface();

        prevLang = defaultLanguage;

        // Once all four spots are passed, the next location is unlocked and the flags are cleared,
        // so progress starts over on the new location.
        if (GameControl.spot0Passed && GameControl.spot1Passed && GameControl.spot2Passed && GameControl.spot3Passed) {
            GameControl.maxPlayableLocation++;
            GameControl.spot0Passed = false;
            GameControl.spot1Passed = false;
            GameControl.spot2Passed = false;
            GameControl.spot3Passed = false;
        }

        StartCoroutine(LoadAllBundles());

    }

    /// <summary>
    /// Downloads packages strictly one after another. The shared loadingBundle flag is what
    /// serialises them.
    /// </summary>
    IEnumerator LoadAllBundles() {

        loadingAllBundles = true;

        purchasedPackages = UIStore.GetPurchasedItems();

        for (int i = 0; i < purchasedPackages.Count; i++) {
            // StartCoroutine runs GetAssetBundle up to its first yield straight away, so
            // loadingBundle is already true when the wait loop below first checks it.
            StartCoroutine(GetAssetBundle(purchasedPackages[i].type, purchasedPackages[i].package, purchasedPackages[i].title, purchasedPackages[i].version, purchasedPackages[i].crc));
            while (loadingBundle) {
                yield return null;
            }
        }

        // Only after the last package has loaded can real locations be shown, so the interface is
        // redrawn here.
        loadingAllBundles = false;
        UpdateInterface();
    }

    /// <summary>
    /// The language toggles only write defaultLanguage. This per-frame check is what actually
    /// starts loading the new language text.
    /// </summary>
    void Update() {

        if (defaultLanguage != prevLang) {
            changeMenuLanguage = true;
            // LoadLanguage is started once per change, because prevLang is brought up to date on
            // this same frame.
            StartCoroutine(LanguageManager.LoadLanguage(defaultLanguage));
        }

        prevLang = defaultLanguage;

        if (updateInterface == true) {
            UpdateInterface();
            updateInterface = false;
        }

    }

    /// <summary>
    /// Rebuilds every label, image rotation, toggle and slider from the static fields. Handlers
    /// call it after each change.
    /// </summary>
    public void UpdateInterface() {             // Used to update terrains settings at wind direction, and spots on canvas settings ui 

        // Every location is hidden first, so only the selected one ends up active.
        foreach (GameObject t in localTerrains) t.SetActive(false);

        foreach (GameObject rl in realLocations) {              // No spot number   
            if (rl) rl.SetActive(false);
        }

        // The 10 built-in terrains each have four spots, and the spot index is also the start
        // direction.
        if (terrain < 10) {                 // Local terrains - FIXED 10

            if (spot > 3) spot = 0;

            localTerrains[terrain].SetActive(true);
            textTerrainName.text = localTerrains[terrain].name;

            string[] spotNames = new string[] { "South Spot", "West Spot", "North Spot", "East Spot" };

            // Terrains below maxPlayableLocation are fully done and always get a check mark. On
            // the current terrain, only spots whose passed flag is set get one. Terrains above it
            // show Locked.
            if (terrain <= GameControl.maxPlayableLocation) {

                textLocationName.text = LanguageManager.GetText(spotNames[spot]);

                if (terrain == GameControl.maxPlayableLocation) {
                    if (GameControl.spot0Passed && spot == 0) textLocationName.text = textLocationName.text + "  ✓";
                    if (GameControl.spot1Passed && spot == 1) textLocationName.text = textLocationName.text + "  ✓";
                    if (GameControl.spot2Passed && spot == 2) textLocationName.text = textLocationName.text + "  ✓";
                    if (GameControl.spot3Passed && spot == 3) textLocationName.text = textLocationName.text + "  ✓";
                } else {
                    textLocationName.text = textLocationName.text + "  ✓";
                }

            } else textLocationName.text = LanguageManager.GetText("Locked");

            // Each spot turns the start marker by -90 degrees. For example, spot 2 (North) gives
            // -180.
            startSpotImage.eulerAngles = new Vector3(0, 0, (-90 * spot));                               // 90 shift  00 South - 01 West - 02 North - 03 East from a 04 positions terrains
            localTerrains[terrain].GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, 0);    // Reset Rotation to 0

            // The wind arrow is the wind value plus 90 degrees per spot. For example, wind 30 at
            // spot 1 gives 30 - (-90) = 120.
            windImage.eulerAngles = new Vector3(0, 0, windDirection - (-90 * spot));                    // Update wind strength + visual wind

        } else {

            // Real locations exist only once their bundles have loaded. Until then the method
            // stops here, and the labels and controls below are left as they were.
            if (loadingAllBundles || loadingBundle) return;           // From 10 to n

            realLocations[terrain - 10].SetActive(true);
            textTerrainName.text = realLocations[terrain - 10].name;

            // Each child of a real location is one spot. Its name holds a one-digit start position
            // followed by the display name.
            int instantiatedSpots = realLocations[terrain - 10].transform.childCount;
            string[] loadSpots = new string[instantiatedSpots];

            for (int i = 0; i < instantiatedSpots; i++) {
                loadSpots[i] = realLocations[terrain - 10].transform.GetChild(i).name;              // Load REAL TERRAIN SPOT NAMES
                realLocations[terrain - 10].transform.GetChild(i).gameObject.SetActive(false);      // Hide REAL TERRAIN SPOTS
            }

            // Wraps the spot index when the chosen real location has fewer spots than the previous
            // one.
            if (spot > instantiatedSpots - 1) spot = 0;

            // A child named "2Bay" would show the name "Bay" here.
            textLocationName.text = loadSpots[spot].Substring(1);                                     // Update spot name

            realLocations[terrain - 10].transform.GetChild(spot).gameObject.SetActive(true);          // Show spot

            // The same child name gives start position 2. That turns the start marker to -180
            // degrees and the wind arrow to wind + 180. A name whose first character is not a
            // digit makes int.Parse throw.
            int startPosn = int.Parse(loadSpots[spot].Substring(0, 1));                                     // Start position from Active unity spot name -- 
            startSpotImage.eulerAngles = new Vector3(0, 0, (-90 * startPosn));                              // 90 shift START  00 South - 01 West - 02 North - 03 East from a 04 positions terrains
            realLocations[terrain - 10].GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, 0);      // Reset Rotation to 0

            windImage.eulerAngles = new Vector3(0, 0, windDirection - (-90 * startPosn));                   // Update wind strength + visual wind
        }

        // Negative wind rotates the image directly. Zero or positive wind flips it 180 degrees
        // around Y and uses the negated angle, so the image is mirrored rather than turned past
        // the other side.
        if (windDirection < 0) {
            spotImage.localEulerAngles = new Vector3(0, 0, windDirection);           // South Swell
        } else {
            spotImage.localEulerAngles = new Vector3(0, 180, -windDirection);        // North Swell
        }

        spotImage.localPosition = new Vector3(0, -115, 0);


        // The labels are fetched again from LanguageManager on every call, which is how a language
        // change reaches them.
        textKite.text = LanguageManager.GetText("Kite");
        textBar.text = LanguageManager.GetText("Bar");
        textSurfer.text = LanguageManager.GetText("Surfer");
        textOutfit.text = LanguageManager.GetText("Outfit");
        textHarness.text = LanguageManager.GetText("Harness");
        textBoard.text = LanguageManager.GetText("Board");

        buttonTerrain.GetComponentInChildren<Text>().text = LanguageManager.GetText("Location");
        buttonSpot.GetComponentInChildren<Text>().text = LanguageManager.GetText("Spot");

        textWindDirection.text = LanguageManager.GetText("Wind Direction");

        textOceanWaves.text = LanguageManager.GetText("Waves Size");

        // For example, timeOfDay 15.5 shows as 15:30. The minutes are truncated, not rounded, and
        // always padded to two digits.
        textTimeOfDay.text = LanguageManager.GetText("Time of Day") + " " + (int)(timeOfDay) + ":" + ((int)((timeOfDay % 1) * 60f)).ToString("00");

        optionShowInstructions.GetComponentInChildren<Text>().text = LanguageManager.GetText("Show Instructions");

        optionRelaxMode.GetComponentInChildren<Text>().text = LanguageManager.GetText("Relax Mode");

        optionAlignmentSound.GetComponentInChildren<Text>().text = LanguageManager.GetText("Alignment Sound");

        optionFasterRender.GetComponentInChildren<Text>().text = LanguageManager.GetText("Faster Render");

        textSoundsVolume.text = LanguageManager.GetText("Sounds Volume");
        textMusicVolume.text = LanguageManager.GetText("Music Volume");

        settingsInfo.text = LanguageManager.GetText("SettingsInfo");

        // Only one surfer body is active at a time. Both bodies still get their outfit material
        // below.
        if (surfer == 0) {
            maleSurferMesh.gameObject.SetActive(true);
            femaleSurferMesh.gameObject.SetActive(false);
        } else {
            maleSurferMesh.gameObject.SetActive(false);
            femaleSurferMesh.gameObject.SetActive(true);
        }

        // An index past the end of a material array throws here. The catch swallows it, so that
        // renderer and every one assigned after it keep their old material until a later call
        // succeeds.
        try {                                                               // High / Low Lod Unavailables
            maleSurferMesh.material = maleSurferMaterials[outfitmale];      // Suit         
            femaleSurferMesh.material = femaleSurferMaterials[outfitfemale]; // Suit

            kiteMesh.material = kiteMaterials[kite];                        // Kite

            barMesh.material = barMaterials[bar];                           // Bar
            barFloatR.material = barMaterials[bar];
            barFloatL.material = barMaterials[bar];
            barLoop.material = barMaterials[bar];
            barDepower.material = barMaterials[bar];

            boardMesh.material = boardMaterials[board];                     // Board

            harnessMesh.material = harnessMaterials[harness];               // Harness
        } catch {}                                                        // Avoid Bundles not yet load


        // Switches on the toggle that matches the stored language, so the menu shows the choice
        // made earlier.
        switch (defaultLanguage) {                 // INTERFACE UPDATE LANGUAGES HERE
            case 0:
                buttonEnglish.GetComponent<Toggle>().isOn = true;
                break;
            case 1:
                buttonFrench.GetComponent<Toggle>().isOn = true;
                break;
            case 2:
                buttonGerman.GetComponent<Toggle>().isOn = true;
                break;
            case 3:
                buttonItalian.GetComponent<Toggle>().isOn = true;
                break;
            case 4:
                buttonPortuguese.GetComponent<Toggle>().isOn = true;
                break;
            case 5:
                buttonSpanish.GetComponent<Toggle>().isOn = true;
                break;
            case 6:
                buttonRussian.GetComponent<Toggle>().isOn = true;
                break;
            case 7:
                buttonJapanese.GetComponent<Toggle>().isOn = true;
                break;
            case 8:
                buttonChinese.GetComponent<Toggle>().isOn = true;
                break;
            case 9:
                buttonKorean.GetComponent<Toggle>().isOn = true;
                break;
            case 10:
                buttonArabic.GetComponent<Toggle>().isOn = true;
                break;
            case 11:
                buttonHindi.GetComponent<Toggle>().isOn = true;
                break;
            default:
                buttonEnglish.GetComponent<Toggle>().isOn = true;
                break;
        }


        // Update Toggles menu
        if (showInstructions) optionShowInstructions.GetComponent<Toggle>().isOn = true;

        if (relaxMode) optionRelaxMode.GetComponent<Toggle>().isOn = true;

        if (alignHelp) optionAlignmentSound.GetComponent<Toggle>().isOn = true;


        // Update Sliders
        slideWindDirection.GetComponent<Slider>().value = windDirection; // Update slider to current value
        // The sliders are set from the static values, so they show the stored settings whenever
        // this menu opens.
        slideOceanWaves.GetComponent<Slider>().value = oceanWaves;
        slideTimeOfDay.GetComponent<Slider>().value = timeOfDay;
        slideSoundsVolume.GetComponent<Slider>().value = volumeFX;
        SlideMusicVolume.GetComponent<Slider>().value = volumeBG;



        // The download button appears only on non-mobile players and only when the two version
        // values from PlayIntroSound differ.
        if (PlayIntroSound.publmayorversion != PlayIntroSound.mayorversion && PlayIntroSound.mobile == false) {           // Load publm variable from public checks and compare - SEE INTRO MENU **
            buttonDownload.GetComponentInChildren<Text>().text = LanguageManager.GetText("Download New Version");
            buttonDownload.SetActive(true);
        } else {
            buttonDownload.SetActive(false);
        }

    }


    // Wind Direction & Ocean Waves   

    public void OnChangeValueSlideWindDirection(Slider slider) {        // -180 + 180

        // The wind value changes the arrow and the spot image, so the view is redrawn.
        windDirection = slider.value;
        UpdateInterface();
    }

    public void OnChangeValueSlideOceanWaves(Slider slider) {      // 0 to 1

        // Wave size appears nowhere in the redrawn view, so no redraw is needed.
        oceanWaves = slider.value;
    }

    // TimeOfDay

    public void OnChangeValueSlideTimeOfDay(Slider slider) {

        // The time label includes hours and minutes, so it is rebuilt.
        timeOfDay = slider.value;
        UpdateInterface();
    }

    // Sounds & Music

    public void OnChangeValueSlideSoundsVolume(float value) {

        // Only stored here. Volume is applied wherever volumeFX is read.
        volumeFX = value;
    }

    public void OnChangeValueSlideMusicVolume(float value) {

        volumeBG = value;
    }

    // Toggle Menus

    public void OnClickOptionShowInstructions(bool isOn) {

        if (isOn == true) {
            showInstructions = true;
        } else {
            showInstructions = false;
        }
    }

    public void OnClickOptionRelaxMode(bool isOn) {

        if (isOn == true) {
            relaxMode = true;
        } else {
            relaxMode = false;
        }
    }

    public void OnClickOptionAlignmentSound(bool isOn) {

        if (isOn == true) {
            alignHelp = true;
        } else {
            alignHelp = false;
        }
    }

    // Change terrain & spot

    public void OnClickButtonTerrain() {

        // Cycles through every built-in terrain, then every downloaded location. For example, with
        // 2 downloaded locations the sequence is 0 to 11, then back to 0.
        terrain++;

        if (terrain > 9 + loadedRealLocations) terrain = 0;

        UpdateInterface();
    }

    public void OnClickButtonSpot() {

        // The upper bound depends on the current terrain: 3 for built-in terrains, and the child
        // count minus one for a real location.
        spot++;

        if (terrain < 10) {
            if (spot > 3) spot = 0;                 // Local   
        } else {
            int instantiatedSpots = realLocations[terrain - 10].transform.childCount;

            if (spot > instantiatedSpots - 1) spot = 0;  // Real
        }

        UpdateInterface();
    }


    // Surfer 

    public void OnClickButtonSurfer() {

        // Toggles between 0 and 1, which selects which body UpdateInterface shows.
        surfer++;

        if (surfer > 1) surfer = 0;

        UpdateInterface();
    }

    public void OnClickButtonOutfit() {

        // Each body keeps its own outfit index, so switching surfer does not lose the other body's
        // choice.
        if (surfer == 0) {
            outfitmale++;

            if (outfitmale > maleSurferMaterials.Length - 1) outfitmale = 0;
        } else {
            outfitfemale++;

            if (outfitfemale > femaleSurferMaterials.Length - 1) outfitfemale = 0;
        }

        UpdateInterface();
    }

    // Kite + Bar

    public void OnClickButtonKite() {

        // Wraps against the current array length, so materials downloaded later join the cycle.
        // For example, with 5 kites the index goes 0 to 4, then back to 0.
        kite++;

        if (kite > kiteMaterials.Length - 1) kite = 0;

        UpdateInterface();
    }

    public void OnClickButtonBar() {

        bar++;

        if (bar > barMaterials.Length - 1) bar = 0;

        UpdateInterface();
    }

    // Board & Harness

    public void OnClickButtonBoard() {

        board++;

        if (board > boardMaterials.Length - 1) board = 0;

        UpdateInterface();
    }

    public void OnClickButtonHarness() {

        harness++;

        if (harness > harnessMaterials.Length - 1) harness = 0;

        UpdateInterface();
    }

    public void OnClickButtonDownload() {

        // Each desktop platform opens its own archive. Linux goes through the Shell helper with
        // xdg-open. Other platforms do nothing.
        if (Application.platform == RuntimePlatform.OSXPlayer) {
            Application.OpenURL("https://www.kitegame.example/Kiteboarding/downloads/MacOSX/Kiteboarding.zip");
        }

        if (Application.platform == RuntimePlatform.WindowsPlayer) {
            Application.OpenURL("https://www.kitegame.example/Kiteboarding/downloads/Windows/Kiteboarding.zip");
        }

        if (Application.platform == RuntimePlatform.LinuxPlayer) {
            Shell.shell("xdg-open", "https://www.kitegame.example/Kiteboarding/downloads/Linux/Kiteboarding.zip");
        }
    }
    // Toggle Language

    public void OnClickButtonEnglish(bool isOn) {

        // A toggle switching off leaves the language unchanged. The change is picked up by Update
        // on the next frame.
        if (isOn == true)
            defaultLanguage = 0;
    }

    public void OnClickButtonFrench(bool isOn) {

        if (isOn == true)
            defaultLanguage = 1;
    }

    public void OnClickButtonGerman(bool isOn) {

        if (isOn == true)
            defaultLanguage = 2;
    }

    public void OnClickButtonItalian(bool isOn) {

        if (isOn == true)
            defaultLanguage = 3;
    }

    public void OnClickButtonPortuguese(bool isOn) {

        if (isOn == true)
            defaultLanguage = 4;
    }

    public void OnClickButtonSpanish(bool isOn) {

        if (isOn == true)
            defaultLanguage = 5;
    }

    public void OnClickButtonRussian(bool isOn) {

        if (isOn == true)
            defaultLanguage = 6;
    }

    public void OnClickButtonJapanese(bool isOn) {

        if (isOn == true)
            defaultLanguage = 7;
    }

    public void OnClickButtonChinese(bool isOn) {

        if (isOn == true)
            defaultLanguage = 8;
    }

    public void OnClickButtonKorean(bool isOn) {

        if (isOn == true)
            defaultLanguage = 9;
    }

    public void OnClickButtonArabic(bool isOn) {

        if (isOn == true)
            defaultLanguage = 10;
    }

    public void OnClickButtonHindi(bool isOn) {

        if (isOn == true)
            defaultLanguage = 11;
    }


    /// <summary>
    /// Downloads one package, then adds its location or material to the matching array. It always
    /// clears loadingBundle when it finishes, except when it hands over to a retry.
    /// </summary>
    IEnumerator GetAssetBundle(string type, string packageName, string name, uint version, uint crc, bool retry = false) {

        print("GetAssetBundle " + packageName + " crc" + crc);

        // Set before the first yield, so the waiting caller in LoadAllBundles sees it at once.
        loadingBundle = true;

        // Waits until the asset bundle cache is ready, since the request below uses the cache.
        while (!Caching.ready)
            yield return null;

        // Passing version and crc lets UnityWebRequest reuse a cached copy of the bundle and check
        // it on load.
        UnityWebRequest www = UnityWebRequestAssetBundle.GetAssetBundle("https://www.kitegame.example/Kiteboarding/AssetBundles/" + packageName, version, crc);
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success) {
            Debug.Log("ERROR" + www.error);
            // This one write error is retried a single time in a fresh coroutine. That coroutine
            // sets loadingBundle again and clears it when done, so the caller keeps waiting.
            if (www.error == "Unable to write data" && retry == false) {
                www.Dispose();
                StartCoroutine(GetAssetBundle(type, packageName, name, version, crc, true));  //  Unable to write data if cache eraser overlapping    
                yield break;
            }

            // A gear package that failed keeps its place, empty, so the packages after it keep
            // the indexes SwapMaterials gives them.
            if (type == "Kite") System.Array.Resize(ref kiteMaterials, kiteMaterials.Length + 1);
            if (type == "Bar") System.Array.Resize(ref barMaterials, barMaterials.Length + 1);
            if (type == "Board") System.Array.Resize(ref boardMaterials, boardMaterials.Length + 1);
            if (type == "Harness") System.Array.Resize(ref harnessMaterials, harnessMaterials.Length + 1);
            if (type == "SuitMale") System.Array.Resize(ref maleSurferMaterials, maleSurferMaterials.Length + 1);
            if (type == "SuitFemale") System.Array.Resize(ref femaleSurferMaterials, femaleSurferMaterials.Length + 1);

        } else {

            // GetContent returns the loaded AssetBundle. Each branch below looks up its asset by
            // the package name with its type prefix removed.
            AssetBundle myLoadedAssetBundle = DownloadHandlerAssetBundle.GetContent(www);

            if (type == "Terrain") {

                loadedRealLocations++;

                // The prefab inside the bundle is named after the package name without its prefix,
                // with "spots" added.
                packageName = packageName.Replace("terrains.", "");

                // The location is created under the same parent as the built-in terrains, so it
                // shares their place in the menu.
                GameObject thisLocation = Instantiate(myLoadedAssetBundle.LoadAsset(packageName + "spots"), localTerrains[0].transform.parent) as GameObject;
                // Unload(false) frees the bundle but keeps the objects already loaded from it.
                myLoadedAssetBundle.Unload(false);
                thisLocation.name = name;
                // Places the new location so that exactly two siblings follow it. For example,
                // with 15 children it goes to index 12.
                thisLocation.transform.SetSiblingIndex(localTerrains[0].transform.parent.childCount - 3);


                // REALLOCATIONS(terrain)= thislocation 

                GameObject[] tempArray = new GameObject[realLocations.Length];
                // Copies the array into a new one that is one longer. The new location goes in the
                // last slot, which becomes terrain 10 + index.
                for (int i = 0; i < realLocations.Length; i++) {
                    tempArray[i] = realLocations[i];
                }
                realLocations = new GameObject[realLocations.Length + 1];
                for (int i = 0; i < tempArray.Length; i++) {
                    realLocations[i] = tempArray[i];
                }

                realLocations[realLocations.Length - 1] = thisLocation;
            }

            if (type == "Kite") {

                print("Kite " + packageName);

                // For example, a package "kites.x" loads the material asset "x.mat".
                packageName = packageName.Replace("kites.", "");
                string currentName = packageName + ".mat";

                Material kiteNewMaterial = myLoadedAssetBundle.LoadAsset(currentName, typeof(Material)) as Material;
                myLoadedAssetBundle.Unload(false);

                // KITEMATERIALS << kiteNewMaterial

                Material[] tempArray = new Material[kiteMaterials.Length];
                for (int i = 0; i < kiteMaterials.Length; i++) {
                    tempArray[i] = kiteMaterials[i];
                }
                kiteMaterials = new Material[tempArray.Length + 1];
                for (int i = 0; i < tempArray.Length; i++) {
                    kiteMaterials[i] = tempArray[i];
                }
                // The material is appended, so its index equals the array length before the
                // download, and the kite cycle reaches it next.
                kiteMaterials[kiteMaterials.Length - 1] = kiteNewMaterial;

            }

            if (type == "Bar") {

                print("Bar " + packageName);

                packageName = packageName.Replace("bars.", "");
                string currentName = packageName + ".mat";

                Material barNewMaterial = myLoadedAssetBundle.LoadAsset(currentName, typeof(Material)) as Material;
                myLoadedAssetBundle.Unload(false);

                // BARMATERIALS << barNewMaterial

                Material[] tempArray = new Material[barMaterials.Length];
                for (int i = 0; i < barMaterials.Length; i++) {
                    tempArray[i] = barMaterials[i];
                }
                barMaterials = new Material[tempArray.Length + 1];
                for (int i = 0; i < tempArray.Length; i++) {
                    barMaterials[i] = tempArray[i];
                }
                barMaterials[barMaterials.Length - 1] = barNewMaterial;

            }

            if (type == "Board") {

                print("Board " + packageName);

                packageName = packageName.Replace("boards.", "");
                string currentName = packageName + ".mat";

                Material boardNewMaterial = myLoadedAssetBundle.LoadAsset(currentName, typeof(Material)) as Material;
                myLoadedAssetBundle.Unload(false);

                // BOARDMATERIALS << boardNewMaterial

                Material[] tempArray = new Material[boardMaterials.Length];
                for (int i = 0; i < boardMaterials.Length; i++) {
                    tempArray[i] = boardMaterials[i];
                }
                boardMaterials = new Material[tempArray.Length + 1];
                for (int i = 0; i < tempArray.Length; i++) {
                    boardMaterials[i] = tempArray[i];
                }
                boardMaterials[boardMaterials.Length - 1] = boardNewMaterial;

            }

            if (type == "Harness") {

                print("Harness " + packageName);

                packageName = packageName.Replace("harness.", "");
                string currentName = packageName + ".mat";

                Material harnessNewMaterial = myLoadedAssetBundle.LoadAsset(currentName, typeof(Material)) as Material;
                myLoadedAssetBundle.Unload(false);

                // HARNESSMATERIALS << harnessNewMaterial

                Material[] tempArray = new Material[harnessMaterials.Length];
                for (int i = 0; i < harnessMaterials.Length; i++) {
                    tempArray[i] = harnessMaterials[i];
                }
                harnessMaterials = new Material[tempArray.Length + 1];
                for (int i = 0; i < tempArray.Length; i++) {
                    harnessMaterials[i] = tempArray[i];
                }
                harnessMaterials[harnessMaterials.Length - 1] = harnessNewMaterial;

            }

            if (type == "SuitMale") {

                print("Suit Male " + packageName);

                packageName = packageName.Replace("suitsmale.", "");
                string currentName = packageName + ".mat";

                Material suitmaleNewMaterial = myLoadedAssetBundle.LoadAsset(currentName, typeof(Material)) as Material;
                myLoadedAssetBundle.Unload(false);

                // suitmaleMATERIALS << suitmaleNewMaterial

                Material[] tempArray = new Material[maleSurferMaterials.Length];
                for (int i = 0; i < maleSurferMaterials.Length; i++) {
                    tempArray[i] = maleSurferMaterials[i];
                }
                maleSurferMaterials = new Material[tempArray.Length + 1];
                for (int i = 0; i < tempArray.Length; i++) {
                    maleSurferMaterials[i] = tempArray[i];
                }
                maleSurferMaterials[maleSurferMaterials.Length - 1] = suitmaleNewMaterial;
            }

            if (type == "SuitFemale") {

                print("Suit Female " + packageName);

                packageName = packageName.Replace("suitsfemale.", "");
                string currentName = packageName + ".mat";

                Material suitfemaleNewMaterial = myLoadedAssetBundle.LoadAsset(currentName, typeof(Material)) as Material;
                myLoadedAssetBundle.Unload(false);

                // SUITSMATERIALS << suitsNewMaterial

                Material[] tempArray = new Material[femaleSurferMaterials.Length];
                for (int i = 0; i < femaleSurferMaterials.Length; i++) {
                    tempArray[i] = femaleSurferMaterials[i];
                }
                femaleSurferMaterials = new Material[tempArray.Length + 1];
                for (int i = 0; i < tempArray.Length; i++) {
                    femaleSurferMaterials[i] = tempArray[i];
                }
                femaleSurferMaterials[femaleSurferMaterials.Length - 1] = suitfemaleNewMaterial;
            }

            // The terrain branch unloads the bundle before this point, and so does each gear
            // branch. This check only unloads whatever is still loaded.
            if (myLoadedAssetBundle) myLoadedAssetBundle.Unload(false);
        }

        // Both the failed path and the successful path end here. Clearing loadingBundle lets
        // LoadAllBundles start the next package.
        www.Dispose();
        loadingBundle = false;
    }

    #region Check

    /// <summary>
    /// Starts as true, so real locations are skipped until LoadAllBundles finishes.
    /// </summary>
    bool loadingAllBundles = true;    // Check if we need to update the interface when all bundles loaded
    /// <summary>
    /// Starts as true and is cleared only at the end of GetAssetBundle. Until a package finishes,
    /// UpdateInterface keeps skipping real locations.
    /// </summary>
    bool loadingBundle = true;

    #endregion
}
