/*
 * Runs a stepwise tutorial. It shows the current step's object, plays that step's spoken
 * instruction in the chosen language, and when a ride ends either moves to the next step and
 * reloads the scene or plays a try-again clip. The shared statics UISettings.tutorialStep and
 * UISettings.defaultLanguage index floatSteps and every clip array, so each clip array holds one
 * clip per language in button order, 0 English through 11 Hindi. The language toggles set
 * defaultLanguage and replay the instruction.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialControl : MonoBehaviour
{
	public GameObject floats;
	public GameObject[] floatSteps;
	public float range = 100f;

	public Transform goal;

	public GameObject longBar;

	public AudioSource voiceAudio;
	public AudioClip[] TryAgain;
	public AudioClip[] LeftRight;
	public AudioClip[] BackForth;
	public AudioClip[] Diagonal;
	public AudioClip[] Jumping;
	public AudioClip[] Tricks;
	/// <summary>
	/// Stops the try-again clip from restarting on every frame while the game is over.
	/// </summary>
	public static bool tryAgainPlayed;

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
	

    // Start is called before the first frame update
	void Start()
	{
		UpdateInterface();
		// tutorialStep must be below floatSteps.Length.
		floatSteps[UISettings.tutorialStep].SetActive(true);
		PlayInstruction();
	}


    // Update is called once per frame
    void Update()
    {
		// Floats appear once the ride has lasted over 0.1 s on loaded terrain; the activeSelf
		// check limits this to a single SetActive call.
		if(!CameraControl.gameOver && CameraControl.rideTime > 0.1f && LoadTerrain.terrainLoaded && !floats.activeSelf)
		{
			floats.SetActive(true);
		}

		if(CameraControl.gameOver && UISettings.showTutorial)
		{
			if(CameraControl.goalReached)
			{
				// Reloading the scene after the increment makes Start show the next step and play
				// its instruction.
				UISettings.tutorialStep++;
				SceneManager.LoadScene(SceneManager.GetActiveScene().name);
			}

			else
			{
				if(!tryAgainPlayed){
				tryAgainPlayed = true;
				if (voiceAudio.isPlaying)
				{
				voiceAudio.Stop();
				}
				voiceAudio.PlayOneShot(TryAgain[UISettings.defaultLanguage] , UISettings.volumeFX);
				}
			}
		}
    }

	/// <summary>
	/// Turns on the toggle that matches the saved language; any value outside 0 to 11 selects
	/// English.
	/// </summary>
	private void UpdateInterface()
	{
		switch (UISettings.defaultLanguage)
		{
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
	}

	/// <summary>
	/// A handler gets false when its toggle turns off; only the toggle turning on changes the
	/// language and replays the instruction.
	/// </summary>
	public void OnClickButtonEnglish(bool isOn)
	{
		if(isOn)
		{
			UISettings.defaultLanguage = 0;
			PlayInstruction();
		}
	}

	public void OnClickButtonFrench(bool isOn)
	{
		if(isOn)
		{
			UISettings.defaultLanguage = 1;
			PlayInstruction();
		}
	}

	public void OnClickButtonGerman(bool isOn)
	{
		if(isOn)
		{
			UISettings.defaultLanguage = 2;
			PlayInstruction();
		}
	}

	public void OnClickButtonItalian(bool isOn)
	{
		if(isOn)
		{
			UISettings.defaultLanguage = 3;
			PlayInstruction();
		}
	}

	public void OnClickButtonPortuguese(bool isOn)
	{
		if(isOn)
		{
			UISettings.defaultLanguage = 4;
			PlayInstruction();
		}
	}

	public void OnClickButtonSpanish(bool isOn)
	{
		if(isOn)
		{
			UISettings.defaultLanguage = 5;
			PlayInstruction();
		}
	}

	public void OnClickButtonRussian(bool isOn)
	{
		if(isOn)
		{
			UISettings.defaultLanguage = 6;
			PlayInstruction();
		}
	}

	public void OnClickButtonJapanese(bool isOn)
	{
		if(isOn)
		{
			UISettings.defaultLanguage = 7;
			PlayInstruction();
		}
	}

	public void OnClickButtonChinese(bool isOn)
	{
		if(isOn)
		{
			UISettings.defaultLanguage = 8;
			PlayInstruction();
		}
	}

	public void OnClickButtonKorean(bool isOn)
	{
		if(isOn)
		{
			UISettings.defaultLanguage = 9;
			PlayInstruction();
		}
	}

	public void OnClickButtonArabic(bool isOn)
	{
		if(isOn)
		{
			UISettings.defaultLanguage = 10;
			PlayInstruction();
		}
	}

	public void OnClickButtonHindi(bool isOn)
	{
		if(isOn)
		{
			UISettings.defaultLanguage = 11;
			PlayInstruction();
		}
	}

	/// <summary>
	/// Starts loading the chosen language's texts and then, unless the ride is over, replaces any
	/// playing clip with the current step's instruction.
	/// </summary>
	private void PlayInstruction()
	{
		
		try{
			StartCoroutine(LanguageManager.LoadLanguage(UISettings.defaultLanguage));
		}
		catch{Debug.Log("Error loading language");}

		// After game over, Update handles audio through the try-again clip instead.
		if(CameraControl.gameOver)
		return;

	if (voiceAudio.isPlaying)
		{
			voiceAudio.Stop();
		}

		// Steps 0 to 4 map to LeftRight, BackForth, Diagonal, Jumping and Tricks; any other step
		// plays nothing.
		if (UISettings.tutorialStep == 0)
		{
		voiceAudio.PlayOneShot(LeftRight[UISettings.defaultLanguage] , UISettings.volumeFX);
		}

		if (UISettings.tutorialStep == 1)
		{
		voiceAudio.PlayOneShot(BackForth[UISettings.defaultLanguage] , UISettings.volumeFX);
		}

		if (UISettings.tutorialStep == 2)
		{
		voiceAudio.PlayOneShot(Diagonal[UISettings.defaultLanguage] , UISettings.volumeFX);
		}

		if (UISettings.tutorialStep == 3)
		{
		voiceAudio.PlayOneShot(Jumping[UISettings.defaultLanguage] , UISettings.volumeFX);
		}

		if (UISettings.tutorialStep == 4)
		{
		voiceAudio.PlayOneShot(Tricks[UISettings.defaultLanguage] , UISettings.volumeFX);
		// Step 4 is the last one: clearing showTutorial stops Update from advancing the step or
		// playing try-again.
		UISettings.showTutorial = false;
		}
		
	}
}
