/*
 * Runs the gameplay camera, the ride overlays and most of the input. Until the static gameOver is
 * set, it accumulates rideTime. After that it writes the result message each frame and records
 * spot completion in GameControl. P or the gamepad Y button toggles pause through Time.timeScale.
 * While paused, the camera orbits and zooms around the surfer in unscaled time. Otherwise it lerps
 * toward the selected entry of cameras while looking toward the matching entry of targets. After
 * the board comes off, a raycast keeps the camera above ground, and a coroutine captures
 * screenshots to PNG files.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using HinputClasses;

public class CameraControl : MonoBehaviour
{
    public float followSpeed = 2f;
    public float camPausedSpeed = 60f;

    /// <summary>
    /// tobeat is the position being approached, and tolookat is the smoothed point the camera
    /// faces.
    /// </summary>
    Vector3 tobeat;
    Vector3 tolookat;

    /// <summary>
    /// cameras and targets are paired by index, and index selects from both.
    /// </summary>
    public Transform[] cameras;
    public Transform[] targets;

    int index;

    public GameObject overlay;
    public Text overlayJumpText;
    public GameObject gameOverlay;
    public GameObject tutoverlay;
    public GameObject cameraButton;
    public GameObject[] GuiElements;
    public Text messageText;
    public Text tutorialText;
    public Text timeText;
    public ReloadControl reloadControl;

    bool showOverlay = true;

    public static float rideTime;

    public static bool gameOver;
    public static bool goalReached;
    public static bool paused;

    public Transform surfer;
    public GameObject seagulsFlock;

    /// <summary>
    /// The next screenshot number. It is advanced past existing files before each save.
    /// </summary>
    int count;

    HinputClasses.Gamepad gamepad;

    public AudioClip shutterSound;

    private AudioSource audioSource;

    public GameObject[] sunglasses;

    void Awake()
    {

        transform.localPosition = cameras[0].position;
        transform.LookAt(targets[0].position, Vector3.up);

        rideTime = 0;
        gameOver = false;
        goalReached = false;
        // Time scale and audio pause are engine-wide settings that persist across scene loads, so
        // they are reset here together with the static ride flags.
        Time.timeScale = 1;
        paused = false;
        AudioListener.pause = false;

        audioSource = gameObject.GetComponent<AudioSource>();

        // The sunglasses appear only when timeOfDay is strictly between 6 and 18. For example, 12
        // shows them and 6 does not.
        if (UISettings.timeOfDay > 6 && UISettings.timeOfDay < 18) {

            foreach (var item in sunglasses)
            {
                item.SetActive(true);
            }
           
        }

    }


    void Start()
    {

        gamepad = Hinput.gamepad[0];

        showOverlay = true;
        index = 0;
        tolookat = targets[index].position;
        gameOver = false;

        Physics.defaultSolverIterations = 6;
        Physics.defaultSolverVelocityIterations = 6;

        overlayJumpText.text = LanguageManager.GetText("Jump");

        // During a tutorial past step 0, the start overlay is replaced by progress text. For
        // example, step 2 gives "2 / 4 " followed by the Completed text.
        if (UISettings.showTutorial && UISettings.tutorialStep > 0)
        {
            showOverlay = false;
            overlay.SetActive(false);
            tutoverlay.SetActive(true);

            tutorialText.text = UISettings.tutorialStep.ToString() + " / 4 " + LanguageManager.GetText("Completed");

        }
    }

    void Update()
    {
        if (!gameOver)
        {
            // Scaled time, so it stops while paused. BoardCollission reads it for its 4-second
            // grace period.
            rideTime += Time.deltaTime;

            if (LoadTerrain.terrainLoaded) {
                Camera.main.clearFlags = CameraClearFlags.Skybox;
                Camera.main.nearClipPlane = 0.3f;
            }

        }
        else { 
        
            // For example, 125.7 seconds gives minutes 2 and seconds 5, which displays as "2:05".
            float minutes = Mathf.Floor(rideTime / 60);
            int seconds = Mathf.FloorToInt(rideTime % 60);

            string strSeconds = seconds.ToString();
            if (seconds < 10)
                strSeconds = "0" + seconds.ToString();

            // This runs on every frame after game over, so the overlays and message are rewritten
            // each frame.
            showOverlay = false;
            overlay.SetActive(false);
            tutoverlay.SetActive(false);
            gameOverlay.SetActive(true);

            if (goalReached)
            {
                messageText.text = LanguageManager.GetText("Goal Reached") + "\n";

                // Times and spot flags apply only outside the tutorial. Spots 0 to 3 set their own
                // flag, and any other value sets none.
                if (UISettings.showTutorial == false)
                {
                    messageText.text += LanguageManager.GetText("Time") + " " + minutes.ToString() + ":" + strSeconds;

                    if (UISettings.spot == 0)
                        GameControl.spot0Passed = true;

                    if (UISettings.spot == 1)
                        GameControl.spot1Passed = true;

                    if (UISettings.spot == 2)
                        GameControl.spot2Passed = true;

                    if (UISettings.spot == 3)
                        GameControl.spot3Passed = true;

                    // When all four spots are passed and maxPlayableLocation is below 9, the whole
                    // message is replaced and the time line disappears.
                    if (GameControl.maxPlayableLocation < 9 &&
                       GameControl.spot0Passed && GameControl.spot1Passed &&
                       GameControl.spot2Passed && GameControl.spot3Passed)
                            messageText.text = LanguageManager.GetText("Next Unlocked");

                }

            }else
                if (UISettings.showTutorial == true)
                messageText.text = LanguageManager.GetText("Try Again");
                else
                    messageText.text = LanguageManager.GetText("Game Over");
        }

        if ((Input.GetKeyDown("p") || gamepad.Y.justPressed)){

            // Pause toggles on whether timeScale is exactly 1. Resuming restarts the audio
            // source's clip.
            if (Time.timeScale == 1)
            {
                Time.timeScale = 0;
                paused = true;
                AudioListener.pause = true;
                cameraButton.SetActive(true);
            }
            else {
                Time.timeScale = 1; 
                paused = false; 
                AudioListener.pause = false;
                cameraButton.SetActive(false);

                audioSource.Play();
            }


        }
            
        // The Q, R and F keys only work in the editor. F forces a goal win.
        if (Input.GetKeyDown("q") && Application.isEditor) {
            reloadControl.RefreshSurferBoard(true);
        }

        if (Input.GetKeyDown("c") || gamepad.rightBumper.justPressed){

            // Switching views is blocked while paused, because paused mode moves the transform
            // directly.
            if (!paused)
                ToggleCamera();
        }
            

        if (Input.GetKeyDown("x") || gamepad.leftBumper.justPressed){

            if(!paused)
                ToggleCamerBack();
        }
        

        if (Input.GetKeyDown("r") && Application.isEditor)
        {
            Time.timeScale = 1;
            paused = false;
            AudioListener.pause = false;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        if (Input.GetKeyDown("f") && Application.isEditor)
        {
            Time.timeScale = 1;
            paused = false;
            AudioListener.pause = false;
            gameOver = true;
            goalReached = true;
        }

        if (Input.GetKeyDown("m") || gamepad.start.justPressed)
        {
            // Toggles the menu's auto-hide and resets its timer to 5.
            UINavigation.menuTimer = 5f;
            UINavigation.autoHideMenu = !UINavigation.autoHideMenu;
        }


        if (showOverlay)
        {
            // The first key press hides the start overlay. After that, showOverlay stays false.
            if ( Input.anyKey || gamepad.anyInput.justPressed)
            {
                showOverlay = false;
                overlay.SetActive(false);
            }

        }


        if(UISettings.showTutorial)
        {

            if (Input.anyKey || gamepad.anyInput.justPressed)
            {
                tutoverlay.SetActive(false);
            }

        }


        // Unscaled time is used because deltaTime is 0 while timeScale is 0.
        if (paused) {

            if (Input.GetKey("left") || gamepad.leftStick.horizontal < -0.5f || gamepad.dPad.left)
            {
                transform.RotateAround(surfer.position, Vector3.up, camPausedSpeed * Time.unscaledDeltaTime); // look at target orbit horizontal 
            }

            if (Input.GetKey("right") || gamepad.leftStick.horizontal > 0.5f || gamepad.dPad.right)
            {
                transform.RotateAround(surfer.position, Vector3.up, -camPausedSpeed * Time.unscaledDeltaTime);
            }

            // This is false when the camera is almost straight above or below the surfer, with a
            // horizontal part of the unit offset of 0.1 or less. In that zone, "up" works only
            // when the camera is below the surfer and "down" only when it is above.
            bool lookUpLimit = Vector3.ProjectOnPlane(Vector3.Normalize(transform.position - surfer.position), Vector3.up).magnitude > 0.1f;

            if (Input.GetKey("up") || gamepad.leftStick.vertical > 0.5f || gamepad.dPad.up)
            {
                if(lookUpLimit || transform.position.y - surfer.position.y < 0)
                    transform.RotateAround(surfer.position, transform.right, camPausedSpeed * Time.unscaledDeltaTime); // look at target orbit vertical
            }

            if (Input.GetKey("down") || gamepad.leftStick.vertical < -0.5f || gamepad.dPad.down)
            {
                if(lookUpLimit || transform.position.y - surfer.position.y > 0)
                    transform.RotateAround(surfer.position, transform.right, -camPausedSpeed * Time.unscaledDeltaTime);
            }

            // Zoom moves at 6 units per second, that is 60 × 0.1. It goes in only beyond 2 units
            // and out only within 15 units.
            if (Input.GetKey("a") || gamepad.rightStick.vertical > 0.5f) // camera Zoom Down
            {
                if((transform.position - surfer.position).magnitude > 2f)
                    transform.Translate(Vector3.forward * camPausedSpeed * 0.1f * Time.unscaledDeltaTime);
            }


            if (Input.GetKey("z") || gamepad.rightStick.vertical < -0.5f) // camera Zoom Up
            {
                if ((transform.position - surfer.position).magnitude < 15f)
                    transform.Translate(Vector3.back * camPausedSpeed * 0.1f * Time.unscaledDeltaTime);
            }

            tobeat = transform.position;
            tolookat = Vector3.Lerp(tolookat, surfer.position, Time.unscaledDeltaTime * followSpeed);

            transform.LookAt(tolookat, Vector3.up);
        }
        else {
            tobeat = cameras[index].position;

            // With followSpeed 2 at 60 fps, each frame closes about 3% of the remaining distance
            // to the preset.
            transform.localPosition = Vector3.Lerp(transform.localPosition, tobeat, Time.deltaTime * followSpeed);
            tolookat = Vector3.Lerp(tolookat, targets[index].position, Time.deltaTime * followSpeed);
            transform.LookAt(tolookat, Vector3.up);

            
        }

        // After a fall on land, a ray is cast down from 10 above the camera. If the hit point is
        // above the camera, the target Y is y + 11 - distance, which equals the hit point plus 1.
        // For example, camera Y 0 and ground at 2 give a distance of 8 and a target of 3.
        if(BoardCollission.boardoff && BarControl2.onwater == false)
        {
            RaycastHit hit;

            if (Physics.Raycast(transform.position + Vector3.up * 10, -Vector3.up, out hit, 100) ){

                    if(transform.position.y < hit.point.y)
                        transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, transform.position.y + 11 - hit.distance, transform.position.z), Time.deltaTime * 2);
                }


            // The flock drifts to 12 above the surfer, but only while the surfer is above a height
            // of 2.
            if (surfer.position.y > 2)
                seagulsFlock.transform.position = Vector3.Lerp(seagulsFlock.transform.position, new Vector3(seagulsFlock.transform.position.x, surfer.position.y + 12, seagulsFlock.transform.position.z), Time.deltaTime * 0.5f);

        }

    }

    public void ToggleCamera()
    {
        index++;

        // Wraps around. With 3 cameras, index 2 goes to 0, and below ToggleCamerBack sends 0 to 2.
        if (index > cameras.Length - 1)
            index = 0;

        tobeat = cameras[index].position;
    }

    public void ToggleCamerBack()
    {
        index--;

        if (index < 0)
            index = cameras.Length - 1;

        tobeat = cameras[index].position;
    }




    public void PreSaveScreeshot() {
        StartCoroutine(SaveScreenshot());
    }


    /// <summary>
    /// Hides the GUI and waits for the end of the frame so the capture has no GUI. It then reads
    /// the screen into an RGB texture. The shutter sound ignores listener pause, so it plays while
    /// paused, and the GUI returns only after the sound ends. The file goes to a KiteboarderShots
    /// folder under the Personal special folder's Desktop, and count skips existing numbers so no
    /// shot is overwritten.
    /// </summary>
    IEnumerator SaveScreenshot()
    {

        audioSource.Stop();
		audioSource.ignoreListenerPause = true;
        audioSource.PlayOneShot(shutterSound, UISettings.volumeFX);

		foreach (GameObject item in GuiElements)
        {
            item.SetActive(false);
        }

        yield return new WaitForEndOfFrame();

        var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();

        yield return 0;

        while (audioSource.isPlaying)
        {
            yield return 0;
        }
            
        audioSource.ignoreListenerPause = false;

        foreach (GameObject item in GuiElements)
        {
            item.SetActive(true);
        }

        byte[] bytes = texture.EncodeToPNG();

        if (!Directory.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Desktop/KiteboarderShots")) {
            Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Desktop/KiteboarderShots");
        }

        while (File.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Desktop/KiteboarderShots/shot-" + count.ToString() + ".png")){
            count++;
        }


        File.WriteAllBytes(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Desktop/KiteboarderShots/shot-" + count.ToString() + ".png", bytes);
        Object.Destroy(texture);
        count++;

    }
  
}
