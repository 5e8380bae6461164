/*
 * Shows or hides a dialog and fills in its title and message. Hiding it also clears
 * UIAbout.messageString.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogAbout : MonoBehaviour
{

    public Text title;
    public Text message;

    public void ShowMe() {

        gameObject.SetActive(true);
    }
    public void HideMe() {
        UIAbout.messageString = "";
        gameObject.SetActive(false);
    }

    public void SetTitle(string text)
    {
        // The title object is activated here as well, in case it is hidden.
        title.gameObject.SetActive(true);
        title.text = text;
    }

    public void SetText(string text)
    {
        message.text = text;
    }


}
