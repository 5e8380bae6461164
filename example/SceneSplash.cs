// Splash scene: intro sound and checks (a Download build), language, bouncing logo, camera flight over the logo cubes, analytics, radio.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Splash()
    {
        GameObject intro = Obj("IntroSound", null, typeof(AudioSource));
        intro.GetComponent<AudioSource>().clip = Clip("Intro", 6f);
        PlayIntroSound play = intro.AddComponent<PlayIntroSound>();
        play.appStore = AppStore.Download;

        Transform canvas = UI("Canvas").transform;
        play.textMessage = Label("TextMessage", canvas);
        play.buttonDownload = Button("ButtonDownload", canvas, play, "OnClickButtonDownload").gameObject;

        Add<LanguageManager>("LanguageManager");
        Add<Analytiks>("Analytiks");

        GameObject radio = Obj("RadioStation", null, typeof(AudioSource));
        radio.GetComponent<AudioSource>().playOnAwake = false;
        radio.AddComponent<RadioStation>();

        // All the logo parts are children of quabetix, which RandomCamera receives along with each
        // part.
        Transform quabetix = Obj("quabetix").transform;
        Transform quabetixLogo = Obj("quabetixLogo", quabetix).transform;
        // The quabetix logo sits 1.48 up, exactly 1 above the bouncing game logo at 0.48.
        quabetixLogo.position = new Vector3(0f, 1.48f, 0f);
        Transform cubes = Obj("cubes", quabetix).transform;
        Transform games = Obj("games", quabetix).transform;
        for (int i = 0; i < 4; i++)
        {
            // There are four cubes and four game blocks. Being kinematic, physics leaves them
            // still until something clears isKinematic.
            Obj("Cube" + i, cubes, typeof(Rigidbody)).GetComponent<Rigidbody>().isKinematic = true;
            Obj("Game" + i, games, typeof(Rigidbody)).GetComponent<Rigidbody>().isKinematic = true;
        }
        Transform gameLogo = Add<BounceLogo>("GameLogo").transform;
        gameLogo.position = new Vector3(0f, 0.48f, 0f);

        GameObject camera = Obj("Main Camera", null, typeof(Camera));
        // The MainCamera tag is what makes Camera.main return this camera.
        camera.tag = "MainCamera";
        RandomCamera flight = camera.AddComponent<RandomCamera>();
        flight._target = Obj("CameraTarget").transform;
        flight.quabetixLogo = quabetixLogo;
        flight.gameLogo = gameLogo;
        flight.quabetix = quabetix;
        flight.cubes = cubes;
        flight.games = games;
    }
}
