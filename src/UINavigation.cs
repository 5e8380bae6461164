/*
 * Drives the top menu bar shared by the game's scenes. Start caches the scene name, sets the
 * localized labels and turns on the toggle for the current scene. In Game and Tutorial, Update
 * slides the bar in when the pointer goes above the window and slides it out on auto-hide changes,
 * through the ShowMenu coroutine. The coroutine field holds the one slide that is running, and
 * each new slide stops it first. The toggle handlers load the chosen scene, and the first quit
 * request is cancelled so preferences can be saved before quitting again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
///
/// UINavigation controls the UI at the main menu.
///
/// It's responsible of show/hide the main menu and procces the actions when the
/// user click over a button.
/// </summary>
public class UINavigation : MonoBehaviour
{
    public GameObject buttonGame;
    public GameObject buttonSetting;
    public GameObject buttonStore;
    public GameObject buttonAbout;

    public GameObject scrollbarVertical;
    public GameObject scrollbarHorizontal;
    /// <summary>
    /// Set only on iPhone and Android, where it turns auto-hide off for good.
    /// </summary>
    private bool isMobile;
    /// <summary>
    /// Static, so it keeps its value across scene loads; it is set when a slide starts, not when it
    /// ends.
    /// </summary>
    public static bool menuShown = true;
    public static float menuTimer = 3f;
    public static bool autoHideMenu = true;
    private string sceneName;
    /// <summary>
    /// Set at the end of Start so that OnClickButtonGame ignores any value-changed event raised
    /// while InitializeInterfaz sets isOn.
    /// </summary>
    private bool loadedScene = false;
    public RectTransform menu;
    /// <summary>
    /// Last frame's autoHideMenu, used to detect a change. It starts false, so in Game with
    /// auto-hide on and the menu shown, the first frame hides the menu.
    /// </summary>
    private bool prevAutoHideMenu = false;
    /// <summary>
    /// Knob size that the scrollbar handlers force back on each value change.
    /// </summary>
    private float sizeScroll = 0.3f;
    /// <summary>
    /// The running slide coroutine, kept so a new slide can stop it and the two never pull the bar
    /// in opposite directions.
    /// </summary>
    private IEnumerator coroutine;
    /// <summary>
    /// Marks that one quit has already been cancelled.
    /// </summary>
    private bool quitCancelled = false;

    // Use this for initialization
    void Start()
    {
        // Read once here; every later branch compares against this cached name.
        sceneName = SceneManager.GetActiveScene().name;
        if (sceneName != "Game" && sceneName != "Tutorial")
            Cursor.visible = true;
        StartCoroutine(Analytiks.LogEvent("Load Scene"));
        if (sceneName == "Game")
        {
            // Only Game counts sessions; Tutorial loads do not.
            Analytiks.session++;
            Analytiks.totalsessions++;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        isMobile = true;

        // autoHideMenu is static, so once this is false on mobile it stays false in every later
        // scene.
        autoHideMenu = autoHideMenu && !isMobile;
        SetLanguageButtons();
        InitializeInterfaz();

        loadedScene = true;
    }

    // Update is called once per frame
    private void Update()
    {
        // SetLanguageButtons clears the flag, so a language change relabels the buttons only once.
        if ((sceneName == "Settings") || (sceneName == "Tutorial"))
        {
            if (UISettings.changeMenuLanguage)
                SetLanguageButtons();
        }

        if ((sceneName == "Game") || (sceneName == "Tutorial"))
        {
            // Above the top edge of the window: the menu is shown on every such frame.
            if (Input.mousePosition.y > Screen.height)
                PreShowMenu(true);

            // Auto-hide just switched from off to on while the menu is up, so slide it out.
            if (autoHideMenu && menuShown && !prevAutoHideMenu)
            {
                if (coroutine != null)
                    StopCoroutine(coroutine);
                coroutine = ShowMenu(false);
                StartCoroutine(coroutine);
            }
            //blocked by auto show option in settings scene
            if (!autoHideMenu && !menuShown && prevAutoHideMenu)
            {
                if (coroutine != null)
                    StopCoroutine(coroutine);
                coroutine = ShowMenu(true);
                StartCoroutine(coroutine);
            }

            // Must run after both checks so that each change is acted on in one frame only.
            prevAutoHideMenu = autoHideMenu;
        }
    }

    /// <summary>
    /// Show the main menu in screen.
    /// </summary>
    /// <param name="show">True: show the menu; false: hide the menu.</param>
    public void PreShowMenu(bool show)
    {
        // Show requests always go through. Hide requests are dropped unless auto-hide is on.
        if (show || autoHideMenu)
        {
            if (coroutine != null)
                StopCoroutine(coroutine);
            coroutine = ShowMenu(show);
            // If starting the coroutine throws, the error is printed and ignored.
            try { StartCoroutine(coroutine); }
            catch (System.Exception error) { print("Error: " + error); }
        }
    }

    IEnumerator ShowMenu(bool show)
    {
        // While the camera is paused nothing moves and menuShown is left unchanged.
        if (CameraControl.paused)
            yield break;
        if (show)
        {
            menuShown = true;
            // The bar moves 2 units per step with at least 0.01 s between steps. From the hidden
            // 48 to 0 that is 24 steps, about a quarter second or longer at low frame rates.
            while (menu.anchoredPosition3D.y > 0)
            {
                menu.anchoredPosition3D = new Vector3(menu.anchoredPosition3D.x,
                    menu.anchoredPosition3D.y - 2f, menu.anchoredPosition3D.z);
                yield return new WaitForSeconds(0.01f);
            }
            // Snaps to exactly 0 in case the start position was not a multiple of 2.
            menu.anchoredPosition3D = new Vector3(menu.anchoredPosition3D.x, 0f, menu.anchoredPosition3D.z);
        }
        else
        {
            menuShown = false;
            // 48 is the hidden offset; the loop mirrors the show branch.
            while (menu.anchoredPosition3D.y < 48f)
            {
                menu.anchoredPosition3D = new Vector3(menu.anchoredPosition3D.x,
                    menu.anchoredPosition3D.y + 2f, menu.anchoredPosition3D.z);
                yield return new WaitForSeconds(0.01f);
            }
            menu.anchoredPosition3D = new Vector3(menu.anchoredPosition3D.x, 48f, menu.anchoredPosition3D.z);
        }
    }

    /// <summary>
    /// Initialize user interface color for the current scene screen.
    /// </summary>
    private void InitializeInterfaz()
    {
        // Tutorial highlights the Game button too, since both are game scenes.
        buttonGame.GetComponent<Toggle>().isOn = (sceneName == "Game" || sceneName == "Tutorial");
        buttonSetting.GetComponent<Toggle>().isOn = (sceneName == "Settings");
        buttonStore.GetComponent<Toggle>().isOn = (sceneName == "Store");
        buttonAbout.GetComponent<Toggle>().isOn = (sceneName == "About");

        // The selected button gets black text and the others white.
        buttonGame.GetComponentInChildren<Text>().color = (sceneName == "Game" || sceneName == "Tutorial") ? Color.black : Color.white;
        buttonSetting.GetComponentInChildren<Text>().color = (sceneName == "Settings") ? Color.black : Color.white;
        buttonStore.GetComponentInChildren<Text>().color = (sceneName == "Store") ? Color.black : Color.white;
        buttonAbout.GetComponentInChildren<Text>().color = (sceneName == "About") ? Color.black : Color.white;
    }

    /// <summary>
    /// Set the text in the correct language.
    /// </summary>
    private void SetLanguageButtons()
    {
        // While the tutorial is pending, the Game button is labeled Tutorial in every scene.
        if (UISettings.showTutorial)
            buttonGame.GetComponentInChildren<Text>().text = LanguageManager.GetText("Tutorial");
        else
            buttonGame.GetComponentInChildren<Text>().text = (sceneName == "Game") ? LanguageManager.GetText("New Game") : LanguageManager.GetText("Game");
        buttonSetting.GetComponentInChildren<Text>().text = LanguageManager.GetText("Settings");
        buttonStore.GetComponentInChildren<Text>().text = LanguageManager.GetText("Store");
        buttonAbout.GetComponentInChildren<Text>().text = LanguageManager.GetText("About");

        UISettings.changeMenuLanguage = false;
    }

    /// <summary>
    /// If user click the Game menu, start a new game.
    /// </summary>
    public void OnClickButtonGame(bool isOn)
    {
        // Clamps terrain only in the range above maxPlayableLocation and below 10, and does so
        // even when isOn is false. For example, with a maximum of 2, terrain 5 becomes 2, while 12
        // is left alone.
        if (UISettings.terrain > GameControl.maxPlayableLocation && UISettings.terrain < 10)
        {
            UISettings.terrain = GameControl.maxPlayableLocation;
            UISettings.updateInterface = true;
        }

        // Only a toggle turning on after Start has finished loads a scene.
        if (loadedScene && isOn)
        {
            if (UISettings.showTutorial)
            {
                SceneManager.LoadScene("Tutorial");
                return;
            }
            // Game is reloaded even from the Game scene, which is why its label reads New Game
            // there.
            SceneManager.LoadScene("Game");
        }
    }

    /// <summary>
    /// If user click the Setting menu, go to Settings screen.
    /// </summary>
    public void OnClickButtonSettings(bool isOn)
    {
        // Time scale is reset even if no scene is loaded afterwards.
        Time.timeScale = 1.0f;

        // Does not reload the scene already shown, and does nothing before Start has set the name.
        if (!string.IsNullOrEmpty(sceneName) && sceneName != "Settings" && isOn)
            SceneManager.LoadScene("Settings");
    }

    /// <summary>
    /// If user click the Store menu, go to Store screen.
    /// </summary>
    public void OnClickButtonStore(bool isOn)
    {
        Time.timeScale = 1.0f;

        if (!string.IsNullOrEmpty(sceneName) && sceneName != "Store" && isOn)
            SceneManager.LoadScene("Store");
    }

    /// <summary>
    /// If user click the About menu, go to About screen.
    /// </summary>
    public void OnClickButtonAbout(bool isOn)
    {
        Time.timeScale = 1.0f;

        if (!string.IsNullOrEmpty(sceneName) && sceneName != "About" && isOn)
            SceneManager.LoadScene("About");
    }

    /// <summary>
    /// If user moves the vertical scrollbar, change the knob size.
    /// </summary>
    public void OnValueChangeSizeScrollbarVertical()
    {
        // Changing the value resets the knob to sizeScroll, so it always stays 0.3.
        scrollbarVertical.GetComponent<Scrollbar>().size = sizeScroll;
    }

    /// <summary>
    /// If user moves the horizontal scrollbar, change the knob size.
    /// </summary>
    public void OnValueChangeSizeScrollbarHorizontal()
    {
        scrollbarHorizontal.GetComponent<Scrollbar>().size = sizeScroll;
    }

    void OnApplicationQuit()
    {
        // Cancels the first quit so the log coroutine can start and prefs can be written.
        // SavePrefs(true) then calls Quit again, which is let through.
        if (quitCancelled)
            return;
        quitCancelled = true;
        Application.CancelQuit();
        StartCoroutine(Analytiks.LogEvent("Quit Game"));
        SavePrefs(true);

    }

    /// <summary>
    /// Writes every setting and progress flag to PlayerPrefs. Booleans are stored as 1 or 0.
    /// </summary>
    void SavePrefs(bool quitting)
    {
        PlayerPrefs.SetFloat("VolumeFX", UISettings.volumeFX);
        PlayerPrefs.SetFloat("VolumeBG", UISettings.volumeBG);
        PlayerPrefs.SetInt("Level", UISettings.selectionLevel);
        PlayerPrefs.SetInt("ShowInstructions", (UISettings.showInstructions == true) ? 1 : 0);
        PlayerPrefs.SetInt("RelaxMode", (UISettings.relaxMode == true) ? 1 : 0);
        PlayerPrefs.SetInt("AlignHelp", (UISettings.alignHelp == true) ? 1 : 0);
        PlayerPrefs.SetInt("Language", UISettings.defaultLanguage);
        PlayerPrefs.SetString("LangVersions", UISettings.langsVersions);

        PlayerPrefs.SetInt("Surfer", UISettings.surfer);
        PlayerPrefs.SetInt("OutfitMale", UISettings.outfitmale);
        PlayerPrefs.SetInt("OutfitFemale", UISettings.outfitfemale);
        PlayerPrefs.SetInt("Kite", UISettings.kite);
        PlayerPrefs.SetInt("Bar", UISettings.bar);
        PlayerPrefs.SetInt("Board", UISettings.board);
        PlayerPrefs.SetInt("Harness", UISettings.harness);

        PlayerPrefs.SetFloat("TimeOfDay", UISettings.timeOfDay);
        PlayerPrefs.SetFloat("OceanWaves", UISettings.oceanWaves);
        PlayerPrefs.SetInt("Terrain", UISettings.terrain);
        PlayerPrefs.SetInt("Spot", UISettings.spot);
        PlayerPrefs.SetFloat("WindDirection", UISettings.windDirection);

        // Saving maxPlayableLocation and the spotNPassed flags keeps the unlocked locations for
        // the next run.
        PlayerPrefs.SetInt("maxPlayableLocation", GameControl.maxPlayableLocation);
        PlayerPrefs.SetInt("spot0Passed", (GameControl.spot0Passed == true) ? 1 : 0);
        PlayerPrefs.SetInt("spot1Passed", (GameControl.spot1Passed == true) ? 1 : 0);
        PlayerPrefs.SetInt("spot2Passed", (GameControl.spot2Passed == true) ? 1 : 0);
        PlayerPrefs.SetInt("spot3Passed", (GameControl.spot3Passed == true) ? 1 : 0);

        PlayerPrefs.SetInt("ShowTutorial", (UISettings.showTutorial == true) ? 1 : 0);
        PlayerPrefs.SetInt("TutorialStep", UISettings.tutorialStep);


        // Written to disk before any quit so the values are not lost.
        PlayerPrefs.Save();

        // This second Quit reaches OnApplicationQuit again, where quitCancelled lets it through.
        if (quitting)
            Application.Quit();

    }
}
