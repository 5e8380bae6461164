/*
 * Toggles this dialog and chooses between its info content and its internet-error content.
 * infoButton and internetMsg may be left unassigned, so they are checked first.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogsStore : MonoBehaviour
{
    public GameObject internetMsg;
    public Text internetText;

    public GameObject infoMsg;
    public GameObject infoButton;

    void Start()
    {
        internetText.text = LanguageManager.GetText("InternetError");
    }

    public void ShowHideMe()
    {

        // Closing brings back the info button and info message and hides the internet message.
        // This way the next ShowHideMe opening shows the info content.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);

            if (infoButton)
                infoButton.SetActive(true);

            infoMsg.SetActive(true);

            if (internetMsg)
                internetMsg.SetActive(false);


        }
        else
        {
            gameObject.SetActive(true);

            if (infoButton)
                infoButton.SetActive(false);
        }


    }

    public void ShowInternetMsg()
    {

        // Opens the dialog with only the internet-error message visible.
        gameObject.SetActive(true);

        if (infoButton)
            infoButton.SetActive(false);

        infoMsg.SetActive(false);

        if (internetMsg)
            internetMsg.SetActive(true);

    }



}
