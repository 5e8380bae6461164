/*
 * Runs the startup scene. It plays the intro audio, copies saved settings and progress from
 * PlayerPrefs into static fields of other classes, decides whether the game is unlocked, and then
 * loads the next scene. Start sets the platform and version values and launches InitializeGame.
 * Depending on appStore, that coroutine checks a Steam subscription or posts a stored key code to
 * a server and parses the reply, then may fetch published version numbers. Update waits for the
 * audio, allchecks and the language data before loading Tutorial or Game, with a 15-second
 * fallback, and UpdatetInterface shows any message the coroutine set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using System.Linq;
using UnityEngine.SceneManagement;
using System.Collections;
using Steamworks;

///
/// Plays the intro sound when first run.
///
public class PlayIntroSound : MonoBehaviour
{
	[Header("Controls interface")]
	public Text textMessage;
	/// <summary>
	/// Set by InitializeGame when a check fails; when several checks write it, the last assignment
	/// is the one UpdatetInterface shows.
	/// </summary>
	private string messageString = "";

	public GameObject buttonDownload;

	[Header("Parameters")]
	public AppStore appStore;        

	/// <summary>
	/// Filled from PlayerPrefs in InitializeGame and read again by Update's 15-second fallback
	/// unlock.
	/// </summary>
	public static string theemail = "";
	public static string thecode = "";

	/// <summary>
	/// Copied into publishedversion before any remote fetch, so it stays the value whenever that
	/// fetch fails.
	/// </summary>
	public static string gameversion = "1.0.7";
	public static string publishedversion;

	/// <summary>
	/// Local major version, set in Start; UpdatetInterface compares it with publmayorversion to
	/// decide whether to show the download button.
	/// </summary>
	public static string mayorversion;
	public static string publmayorversion;

	public static bool mobile = false;

	/// <summary>
	/// Becomes true once the unlock checks finish; apart from the 15-second fallback, Update won't
	/// load the next scene before then.
	/// </summary>
	public static bool allchecks;

	/// <summary>
	/// Passed to UIAbout.generatePassword as the key kind for the plain licence check and sent as
	/// the Game form field.
	/// </summary>
	public static string gameNameKEY = "Kiteboarding";
	public static string gameNameURL = "Kiteboarding";
	public static string gameNameZIP = "Kiteboarding"; 

	/// <summary>
	/// Identifier or error text from the last server reply; it stays null if no reply text arrived.
	/// </summary>
	string theresult;

	/// <summary>
	/// Raised at the end of InitializeGame so UpdatetInterface evaluates the download button
	/// exactly once, then cleared there.
	/// </summary>
	bool checkDownload;

	void Awake()
	{
		// Done in Awake so UIAbout has the store type before any Start method runs.
		UIAbout.appStore = appStore;
	}

	// Start function: called by Unity when game starts.
	void Start()
	{	

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			mobile = true;

		// Must be set before InitializeGame starts, because the coroutine copies it into
		// publmayorversion as the fallback for a failed version fetch.
		mayorversion = "7";

		allchecks = false;

		// The coroutine runs synchronously up to its first yield, so all settings are loaded
		// before InitInterface runs.
		StartCoroutine(InitializeGame());

		InitInterface();
	}

	/// <summary>
	/// Loads settings, runs the unlock checks for the chosen store, optionally fetches the
	/// published versions, and finally raises allchecks and checkDownload for Update and
	/// UpdatetInterface.
	/// </summary>
	IEnumerator InitializeGame()
	{
		if (!GetComponent<AudioSource>().isPlaying)
			GetComponent<AudioSource>().Play();

		publishedversion = gameversion;
		publmayorversion = mayorversion;


		//Residual purchases

		UIAbout.coincharged = false;

		// Cleared first and only read from PlayerPrefs after the store checks, further below.
		theemail = "";
		thecode = "";

		// Each value falls back to its default when the key was never saved; boolean settings are
		// stored as the ints 1 and 0.
		UISettings.volumeFX = PlayerPrefs.GetFloat("VolumeFX", 1f);
		UISettings.volumeBG = PlayerPrefs.GetFloat("VolumeBG", 0f);
		UISettings.selectionLevel = PlayerPrefs.GetInt("Level", 0);
		UISettings.showInstructions = PlayerPrefs.GetInt("ShowInstructions", 1) == 1 ? true : false;
		UISettings.relaxMode = (PlayerPrefs.GetInt("RelaxMode", 0) == 1) ? true : false;
		UISettings.username = PlayerPrefs.GetString("Username", "");
		UISettings.alignHelp = PlayerPrefs.GetInt("AlignHelp", 0) == 1 ? true : false;
		UISettings.surfer = PlayerPrefs.GetInt("Surfer", 0);
		UISettings.outfitmale = PlayerPrefs.GetInt("OutfitMale", 0);
		UISettings.outfitfemale = PlayerPrefs.GetInt("OutfitFemale", 0);
		UISettings.kite = PlayerPrefs.GetInt("Kite", 0);
		UISettings.bar = PlayerPrefs.GetInt("Bar", 0);
		UISettings.board = PlayerPrefs.GetInt("Board", 0);
		UISettings.harness = PlayerPrefs.GetInt("Harness", 0);
		UISettings.terrain = PlayerPrefs.GetInt("Terrain", 0);
		UISettings.spot = PlayerPrefs.GetInt("Spot", 0);
		UISettings.windDirection = PlayerPrefs.GetFloat("WindDirection", 0);

		UISettings.timeOfDay = PlayerPrefs.GetFloat("TimeOfDay", 15);
		UISettings.oceanWaves = PlayerPrefs.GetFloat("OceanWaves", 0.5f);

		GameControl.maxPlayableLocation = PlayerPrefs.GetInt("maxPlayableLocation",0);
		GameControl.spot0Passed = PlayerPrefs.GetInt("spot0Passed", 0) == 1 ? true : false;
		GameControl.spot1Passed = PlayerPrefs.GetInt("spot1Passed", 0) == 1 ? true : false;
		GameControl.spot2Passed = PlayerPrefs.GetInt("spot2Passed", 0) == 1 ? true : false;
		GameControl.spot3Passed = PlayerPrefs.GetInt("spot3Passed", 0) == 1 ? true : false;

		UIStore.purchased = PlayerPrefs.GetString("ChickenLoop", "");

		UISettings.showTutorial = PlayerPrefs.GetInt("ShowTutorial", 1) == 1 ? true : false;
		UISettings.tutorialStep = PlayerPrefs.GetInt("TutorialStep", 0);

		Analytiks.runs = PlayerPrefs.GetInt("Runs", 0);
		// The run counter is incremented and saved on every launch.
		Analytiks.runs++;
		PlayerPrefs.SetInt("Runs", Analytiks.runs);
		Analytiks.totalsessions = PlayerPrefs.GetInt("TotalSessions", 0);

		//SELECT THE DEFAULT LANGUAGE ACCORDING TO THE OPERATING SYSTEM
		int lanselected = 0;
		// Keeps the last index in LanguageManager.langNames equal to the system language name, 0
		// when none matches; a saved Language preference overrides it.
		string stlanguage = Application.systemLanguage.ToString();
		for (int i = 0; i < LanguageManager.langNames.Length; i++)
		{
			if (LanguageManager.langNames[i] == stlanguage)
				lanselected = i;
		}

		UISettings.defaultLanguage = PlayerPrefs.GetInt("Language", lanselected);

		//Define language versions
		string version = "Arabic,1\nChinese,1\nEnglish,1\nFrench,1\nGerman,1\nHindi,1\nItalian,1\nJapanese,1\nKorean,1\nPortuguese,1\nRussian,1\nSpanish,1";
		// A saved list shorter than 50 characters is replaced by the built-in list.
		UISettings.langsVersions = PlayerPrefs.GetString("LangVersions", version);
		if (UISettings.langsVersions.Length < 50) { UISettings.langsVersions = version; }
		if (UISettings.langsVersions == null) { UISettings.langsVersions = version; }

		if (appStore == AppStore.Unlocked)
		{
			UIAbout.unlocked = true;
			allchecks = true;

			// This yield only defers one frame; the coroutine still goes on to read the stored
			// email and key below.
			yield return null;
		}

		//Check via Steam if the user has subscription

		if (appStore == AppStore.Steam)
		{
			// After initialising, it waits two frames, then the subscription result alone decides
			// unlocked.
			bool isSteamRunning = SteamAPI.Init();

			yield return null;
			yield return null;

			if (isSteamRunning)
			{
				Debug.Log("Steam API Initialized");

				uint appID = Convert.ToUInt32(0); // placeholder for the Steam app id
				UIAbout.unlocked = SteamApps.BIsSubscribedApp(new AppId_t(appID));
			}
			else
			{
				Debug.Log("Steam API not Initialized");

				UIAbout.unlocked = false;
			}

			allchecks = true;

			yield return null;
		}


		theemail = PlayerPrefs.GetString("Email", "");
		thecode = PlayerPrefs.GetString("KeyCode", "");

		// One time-scaled second passes before the key checks.
		yield return new WaitForSeconds(1 * Time.timeScale);

		// Only an email longer than six characters starts a key check; otherwise unlocked keeps
		// whatever the store branch set.
		if (theemail.Length > 6)
		{

			// Three key kinds are tried in order: Subscription, then PayPerPlay, then gameNameKEY,
			// each compared with the stored code.
			string thepass = UIAbout.generatePassword(theemail, "Subscription");
			string date = "";
			string state = "";

			string[] macAddress;

			// On mobile, and on desktops whose parsed version number exceeds 11, the list is a
			// single null entry that Containss never matches, so only
			// SystemInfo.deviceUniqueIdentifier can match the reply.
			if (mobile)
			{
				macAddress = new string[1];
			}
			else
			{
				int position = 9;
				if (Application.platform == RuntimePlatform.WindowsPlayer)
					position = 8;
				// Reads two characters of SystemInfo.operatingSystem, starting at index 8 on the
				// Windows player and 9 elsewhere, as an integer.
				if ((int.Parse(SystemInfo.operatingSystem.Substring(position, 2))) > 11)
				{
					macAddress = new string[1];
				}
				else
					macAddress = MacFinder.GetMacAddress();
			}

			if (thepass == thecode)
			{
				//Post email and request info
				WWWForm form = new WWWForm();
				form.AddField("id", "null");
				form.AddField("Key", thecode);
				UnityWebRequest www = UnityWebRequest.Post(UIAbout.thesaddress, form);
				yield return www.SendWebRequest();
				if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
				{
					theresult = "Error";
				}
				else
				{
					theresult = www.downloadHandler.text;

					if (theresult != null)
						if (theresult != "")
						{
							theresult = theresult.Replace("<br", "");
							// After removing "<br", the reply is split on '>'; for example
							// a<br>ID<br>D<br>VALID becomes a>ID>D>VALID, giving words[1] = ID,
							// words[2] = D (kept as date) and words[3] = VALID.
							string[] words = theresult.Split(">"[0]);
							theresult = words[1];
							date = words[2];
							state = words[3];
						}
				}
				www.Dispose();
				// The request is retried once, after a two-second time-scaled wait, only when the
				// first request succeeded but left theresult null.
				if (theresult == null)
				{
					www = UnityWebRequest.Post(UIAbout.thesaddress, form);
					yield return new WaitForSeconds(2 * Time.timeScale);
					yield return www.SendWebRequest();
					if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
					{
						theresult = "Error";
					}
					else
					{
						theresult = www.downloadHandler.text;

						if (theresult != null)
							if (theresult != "")
							{
								theresult = theresult.Replace("<br", "");
								string[] words = theresult.Split(">"[0]);
								theresult = words[1];
								date = words[2];
								state = words[3];
							}
					}
					www.Dispose();
				}

				if (theresult == "")
					messageString = LanguageManager.GetText("IntroNotRegistered");

				if (theresult == "Error")
					messageString = LanguageManager.GetText("IntroValidate");

				//Make sure this code is valid
				if (Containss(macAddress, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier)
				{
					//Make sure this code is expired
					if (state == "EXPIRED")
						messageString = LanguageManager.GetText("IntroExpired");

				}

				// Unlocks only when the reply identifier matches this device and the state is
				// VALID, and stores date in UIAbout.expiration; a matching EXPIRED state only sets
				// the expired message above.
				if (Containss(macAddress, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier)
				{
					//Unlock Game
					if (state == "VALID")
					{
						UIAbout.unlocked = true;
						UIAbout.expiration = date;
					}

				}

				// A readable reply naming another identifier shows IntroComputer and leaves
				// unlocked unchanged; an empty reply and "Unassigned" are excluded from this.
				if (theresult != null)
					if (theresult != "Error")
						if (!Containss(macAddress, theresult.ToUpper()) && theresult != SystemInfo.deviceUniqueIdentifier)
						{
							if (theresult != "" && theresult != "Unassigned")
							{
								messageString = LanguageManager.GetText("IntroComputer");
							}
						}
				Debug.Log("Subscription Unlocked: " + UIAbout.unlocked.ToString());

				//Dispose Everything:
				form = null;
				www = null;
			
			}
			else
			{
				//Post email and request pay per play info

				UIAbout.koins = 0;

				// UIAbout.koins was zeroed just above, so any failure in this branch leaves no
				// coins.
				string thepasspp = UIAbout.generatePassword(theemail, "PayPerPlay");

				int koins = 0;

				if (thepasspp == thecode)
				{
					//Post email and request info
					WWWForm form = new WWWForm();
					form.AddField("id", "null");
					form.AddField("Key", thecode);
					UnityWebRequest www = UnityWebRequest.Post(UIAbout.thepaddress, form);
					yield return www.SendWebRequest();
					if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
					{
						theresult = "Error";
					}
					else
					{
						theresult = www.downloadHandler.text;

						if (theresult != null)
							if (theresult != "")
							{
								Debug.Log(theresult);
								theresult = theresult.Replace("<br", "");
								string[] words = theresult.Split(">"[0]);
								theresult = words[1];
								Debug.Log(words[1] + "  " + words[2]);
								// The coin count is words[2]; for a reply x<br>ID<br>12 it is 12.
								koins = int.Parse(words[2]);
							}
					}
					www.Dispose();
					if (theresult == null)
					{
						www = UnityWebRequest.Post(UIAbout.thepaddress, form);
						yield return new WaitForSeconds(2 * Time.timeScale);
						yield return www.SendWebRequest();
						if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
						{
							theresult = "Error";
						}
						else
						{
							theresult = www.downloadHandler.text;

							if (theresult != null)
								if (theresult != "")
								{
									theresult = theresult.Replace("<br", "");
									string[] words = theresult.Split(">"[0]);
									theresult = words[1];
									koins = int.Parse(words[2]);
								}
						}
						www.Dispose();
					}

					if (theresult == "")
						messageString = LanguageManager.GetText("IntroNotRegistered");

					if (theresult == "Error")
						messageString = LanguageManager.GetText("IntroValidate");

					if (Containss(macAddress, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier)
					{
						Debug.Log("3");
						UIAbout.koins = koins;
						// With a matching identifier, a count below 1 shows IntroCoinsFinished and
						// clamps the coins to 0.
						if (koins < 1)
						{
							messageString = LanguageManager.GetText("IntroCoinsFinished");
							UIAbout.koins = 0;
						}
					}

					if (theresult != null)
						if (theresult != "Error")
							if (!Containss(macAddress, theresult.ToUpper()) && theresult != SystemInfo.deviceUniqueIdentifier)
							{
								if (theresult != "" && theresult != "Unassigned")
								{
									messageString = LanguageManager.GetText("IntroComputer");
								}
							}

					Debug.Log("Koins Unlocked: " + UIAbout.koins.ToString());


					//Dispose Everything:
					form = null;
					www = null;
				}
				else
				{
					//Post email and request normal info

					if (UIAbout.generatePassword(theemail, gameNameKEY) != thecode)
					{
						// When none of the three key kinds matches, the game stays locked, and the
						// key message is shown only when UIAbout.unibill is false.
						UIAbout.unlocked = false;

						if (!UIAbout.unibill)
							messageString = LanguageManager.GetText("IntroEmailKeyCode");
					}
					else
					{
						// For the plain key the whole reply text is compared as the identifier,
						// without splitting.
						WWWForm form = new WWWForm();
						form.AddField("id", "null");
						form.AddField("Game", gameNameKEY);
						form.AddField("Key", thecode);

						UnityWebRequest www = UnityWebRequest.Post(UIAbout.themaddress, form);
						yield return www.SendWebRequest();
						if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
						{
							theresult = "Error";
						}
						else
						{
							theresult = www.downloadHandler.text;
						}
						www.Dispose();
						if (theresult == null)
						{
							www = UnityWebRequest.Post(UIAbout.themaddress, form);
							yield return www.SendWebRequest();
							if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
							{
								theresult = "Error";
							}
							else
							{
								theresult = www.downloadHandler.text;
							}
							www.Dispose();
						}

						if (theresult == "")
						{
							messageString = LanguageManager.GetText("IntroNotRegistered");
							UIAbout.unlocked = false;
						}

						if (theresult == "Error")
						{
							// Here a connection or protocol error unlocks, because the key already
							// matched locally; the other two branches only show a message on
							// error.
							UIAbout.unlocked = true;
						}

						if (Containss(macAddress, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier)
						{
							UIAbout.unlocked = true;
						}

						if (theresult != null)
							if (theresult != "Error")
								if (!Containss(macAddress, theresult.ToUpper()) && theresult != SystemInfo.deviceUniqueIdentifier)
								{
									if (theresult != "" && theresult != "Unassigned")
									{
										messageString = LanguageManager.GetText("IntroComputer");
										// A reply naming another identifier relocks the game even
										// after the error case above.
										UIAbout.unlocked = false;
									}
								}

						//Dispose Everything:
						form = null;
						www = null;

					}
				}


			}

			//Erase the data from memory
			date = null;
			state = null;
			macAddress = null;

		}

		//Check mayor version:
		if (appStore == AppStore.Download)
		{
			// Each fetch that fails leaves the local versions copied earlier, so no download
			// button appears.
			UnityWebRequest www2 = UnityWebRequest.Get("https://www.game-downloads.example/" + gameNameURL + "/downloads/version.txt");
			yield return www2.SendWebRequest();

			if (www2.result != UnityWebRequest.Result.ConnectionError && www2.result != UnityWebRequest.Result.ProtocolError)
				publishedversion = www2.downloadHandler.text;

			www2.Dispose();
			www2 = null;

			www2 = UnityWebRequest.Get("https://www.game-downloads.example/" + gameNameURL + "/downloads/mayorversion.txt");
			yield return www2.SendWebRequest();

			if (www2.result != UnityWebRequest.Result.ConnectionError && www2.result != UnityWebRequest.Result.ProtocolError)
				publmayorversion = www2.downloadHandler.text;

			www2.Dispose();
			www2 = null;
		}

		// Reached on every path, so Update and UpdatetInterface always get their signal.
		allchecks = true;
		checkDownload = true;
	}


	// Update function: called by Unity for each frame, per second usually 60
	void Update()
	{
		//If an audioclip is playing or wait T seconds
		if (!GetComponent<AudioSource>().isPlaying)
		{
			//If the intro sounds ends
			if ((Time.time > 7.0f * Time.timeScale) && allchecks && LanguageManager.allDone)
			{
				//Wait to the sinus function returns value 0 (to prevent a rotation at the begining of the scene)
				while (Mathf.Abs(Mathf.Sin(Time.time * BounceLogo.speed)) > 0.01f) return;
				//Load the main scenes
				if (UISettings.showTutorial)
					SceneManager.LoadScene("Tutorial");
				else
					SceneManager.LoadScene("Game");
			}
		}

		//Load without selecting the buttom
		if (Time.time > 15.0f * Time.timeScale)
		{

			//Auto unlock:
			if (!UIAbout.unlocked)
				if (theemail.Length > 6)
					if (UIAbout.generatePassword(theemail, gameNameKEY) == thecode)
						UIAbout.unlocked = true;


			//Wait to the sinus function returns value 0 (to prevent a rotation at the begining of the scene)
			while (Mathf.Abs(Mathf.Sin(Time.time * BounceLogo.speed)) > 0.01f) return;

			//Load the main scenes
			if (UISettings.showTutorial)
				SceneManager.LoadScene("Tutorial");
			else
				SceneManager.LoadScene("Game");
		}

		// This runs only when neither load path above fired. Loading happens once the audio has
		// stopped, more than 7 time-scaled seconds have passed and allchecks and
		// LanguageManager.allDone are true, or after 15 seconds in any case. Both paths return
		// early each frame until |sin(Time.time × BounceLogo.speed)| is at most 0.01.
		UpdatetInterface();

	}

	/// <summary>
	/// Hides both controls until UpdatetInterface decides otherwise.
	/// </summary>
	public void InitInterface()
	{
		textMessage.gameObject.SetActive(false);

		buttonDownload.gameObject.SetActive(false);

	}

	/// <summary>
	/// Runs every frame: it mirrors messageString into the text box and evaluates the download
	/// button only on the frame after checkDownload is raised.
	/// </summary>
	public void UpdatetInterface()
	{
		//textMessage:
		if (!string.IsNullOrEmpty(messageString))
		{
			textMessage.text = messageString;
			textMessage.gameObject.SetActive(true);
		}
		else
			textMessage.gameObject.SetActive(false);


		//buttonDownload:

		if (checkDownload)
		{
			// For example, a fetched "8" against the local "7" shows the button; a failed fetch
			// leaves both at "7" and hides it.
			if (appStore == AppStore.Download && publmayorversion != mayorversion)
			{
				//Change text of download button :
				buttonDownload.GetComponentInChildren<Text>(true).text = LanguageManager.GetText("Download New Version");

				buttonDownload.gameObject.SetActive(true);
			}
			else
				buttonDownload.gameObject.SetActive(false);

			checkDownload = false;
		}

	}

	/// <summary>
	/// Opens the archive for the running desktop platform, going through Shell.shell with xdg-open
	/// on Linux; on other platforms it does nothing.
	/// </summary>
	public void OnClickButtonDownload()
	{
		//Call the current save version of the game. based on curvalue variable
		if (Application.platform == RuntimePlatform.OSXPlayer)
			Application.OpenURL("https://www.game-downloads.example/Kiteboarding/downloads/MacOSX/Kiteboarding.zip");

		if (Application.platform == RuntimePlatform.WindowsPlayer)
			Application.OpenURL("https://www.game-downloads.example/Kiteboarding/downloads/Windows/Kiteboarding.zip");

		if (Application.platform == RuntimePlatform.WindowsEditor)
			Application.OpenURL("https://www.game-downloads.example/Kiteboarding/downloads/Windows/Kiteboarding.zip");

		if (Application.platform == RuntimePlatform.LinuxPlayer)
			Shell.shell("xdg-open", "https://www.game-downloads.example/Kiteboarding/downloads/Linux/Kiteboarding.zip");
	}

	/// <summary>
	/// Linear scan with exact string equality that reports whether any element equals palabra; an
	/// empty array gives false, and null elements never equal a non-null string.
	/// </summary>
	bool Containss(string[] arreglo, string palabra)
	{
		bool contenido = false;

		for (int i = 0; i < arreglo.Length; i++)
		{

			if (arreglo[i] == palabra)
			{
				contenido = true;
			}
		}

		return contenido;

	}
}
