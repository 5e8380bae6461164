/*
 * Fetches a store banner image and a link from a web server, then opens that link when the player
 * clicks. Start launches two independent coroutines: one puts the downloaded image on
 * imageToUpdate as a sprite, and the other replaces myURL with the downloaded text. Each logs the
 * error on failure, and they may finish in either order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;


public class StoreBanner : MonoBehaviour
{
    Texture myTexture;

    /// <summary>
    /// Default link, kept if the text download fails or has not finished when GoToURL runs.
    /// </summary>
    string myURL = "https://www.quabetix.com";

    public Image imageToUpdate;

    void Start(){

        StartCoroutine(GetURL());
        StartCoroutine(GetTexture());
    }
    
    IEnumerator GetTexture() {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture("https://www.quabetix.com/Kiteboarding/Store/banner.png");
        yield return www.SendWebRequest();
     
        if(www.result != UnityWebRequest.Result.Success) {
            Debug.Log(www.error);
        }
        else {
            myTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;
            // The rect covers the whole texture, and the pivot (0,0) is its bottom-left corner.
            imageToUpdate.sprite = Sprite.Create(myTexture as Texture2D, new Rect(0, 0, myTexture.width, myTexture.height), new Vector2(0, 0));
        }
        www.Dispose();
    }


    IEnumerator GetURL() {
        UnityWebRequest www = UnityWebRequest.Get("https://www.quabetix.com/Kiteboarding/Store/bannerurl.txt");
        yield return www.SendWebRequest();
     
        if(www.result != UnityWebRequest.Result.Success) {
            Debug.Log(www.error);
        }
        else {
            // The whole response body becomes the link as it is, with no trimming.
            myURL = www.downloadHandler.text;
        }
        www.Dispose();
    }

    public void GoToURL()
    {
		if (myURL != null) {
		Application.OpenURL(myURL);
		}
    }
}
