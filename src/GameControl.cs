/*
 * Acts once when CameraControl.rideTime crosses timeLimit (60 s); prevTime holds last frame's
 * value so the crossing is seen on a single frame. With no unlock and no koins, it plays the
 * finish sound and loads the About scene. With koins and no charge yet, checkPPPRegister posts the
 * stored KeyCode to UIAbout.thepaddress and reads back an identifier and a count. If the
 * identifier matches this machine, it posts PlayIntroSound.thecode to UIAbout.theppaddress and
 * sets koins to the count minus one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class GameControl : MonoBehaviour
{
    float timeLimit = 1.0f * 60.0f;

    public AudioClip koin;
    public AudioClip finish;
    public AudioSource myAudio;

    float prevTime;

    public static int maxPlayableLocation;
    public static bool spot0Passed;
    public static bool spot1Passed;
    public static bool spot2Passed;
    public static bool spot3Passed;

    // Update is called once per frame
    void Update()
    {
        // When the game is unlocked but koins is zero, neither branch starts anything.
        if (UIAbout.unlocked || UIAbout.koins > 0)
        {
            if (!UIAbout.coincharged && UIAbout.koins > 0 && CameraControl.rideTime >= timeLimit && prevTime < timeLimit)
            {
                StartCoroutine(checkPPPRegister());
            }
        }
        else
        {
            if (CameraControl.rideTime >= timeLimit && prevTime < timeLimit)
                StartCoroutine(GameOver());
        }

        prevTime = CameraControl.rideTime;
    }

    IEnumerator GameOver()
    {
        CameraControl.gameOver = true;

        myAudio.PlayOneShot(finish, UISettings.volumeFX);

        yield return new WaitForSeconds(2f);

        // The condition is checked again after the wait, so the scene load is skipped if unlocked
        // or koins changed meanwhile.
        if (!UIAbout.unlocked && UIAbout.koins <= 0)
            SceneManager.LoadScene("About");
    }

    IEnumerator checkPPPRegister()
    {
        Debug.Log("checkPPPRegister");
        int getCode = 0;
        string returnString = "";
        WWWForm forma = new WWWForm();
        forma.AddField("id", "null");
        forma.AddField("Key", PlayerPrefs.GetString("KeyCode", ""));
        UnityWebRequest www = UnityWebRequest.Post(UIAbout.thepaddress, forma);

        yield return www.SendWebRequest();

        if (www.result == UnityWebRequest.Result.ConnectionError)
        {
            returnString = "Error";
        }
        else
        {
            returnString = www.downloadHandler.text;
            Debug.Log(returnString);
            // The reply is split on '>' after "<br" is removed. For example, "a<br>ID<br>3"
            // becomes "a>ID>3", so words[1] is "ID" and words[2] parses to 3.
            if (returnString != null && returnString != "")
            {
                returnString = returnString.Replace("<br", "");
                string[] words = returnString.Split(">"[0]);
                returnString = words[1];
                getCode = int.Parse(words[2]);
            }
        }

        www.Dispose();

        if (returnString == null)
        {
            yield return new WaitForSeconds(2f);

            www = UnityWebRequest.Post(UIAbout.thepaddress, forma);

            yield return www.SendWebRequest();

            if (www.result == UnityWebRequest.Result.ConnectionError)
            {
                returnString = "Error";
            }
            else
            {
                returnString = www.downloadHandler.text;

                if (returnString != null && returnString != "")
                {
                    returnString = returnString.Replace("<br", "");
                    string[] words = returnString.Split(">"[0]);
                    returnString = words[1];
                    getCode = int.Parse(words[2]);
                }
            }
            www.Dispose();
        }

        // A connection error clears all koins.
        if (returnString == "Error")
            UIAbout.koins = 0;

        string[] pc;
        // On mobile the array holds one null entry, so only the deviceUniqueIdentifier comparison
        // can match.
        if (PlayIntroSound.mobile) pc = new string[1]; else pc = MacFinder.GetMacAddress();
        if (Containss(pc, returnString.ToUpper()) || returnString == SystemInfo.deviceUniqueIdentifier)
        {
            // A count below 1 clears koins. Otherwise a second request is sent, and only its
            // success applies the count.
            if (getCode < 1)
            {
                UIAbout.koins = 0;
            }
            else
            {
                WWWForm form = new WWWForm();
                form.AddField("id", "null");
                form.AddField("Key", PlayIntroSound.thecode);
                www = UnityWebRequest.Post(UIAbout.theppaddress, form);

                yield return www.SendWebRequest();

                if (www.result == UnityWebRequest.Result.ConnectionError)
                {

                }
                else
                {
                    UIAbout.koins = getCode - 1;
                    // Setting coincharged keeps Update from starting this check again.
                    UIAbout.coincharged = true;

                    GetComponent<AudioSource>().clip = koin;
                    GetComponent<AudioSource>().volume = UISettings.volumeFX;
                    GetComponent<AudioSource>().Play();
                }
                www.Dispose();
            }
        }
    }

    /// <summary>
    /// Linear scan that returns true if any element equals palabra; an empty array gives false.
    /// </summary>
    bool Containss(string[] arreglo, string palabra)
    {
        bool c = false;
        for (int i = 0; i < arreglo.Length; i++)
        {
            if (arreglo[i] == palabra)
                c = true;
        }
        return c;
    }
}
