/*
 * Shows the terrain chosen in the static UISettings.terrain when the scene starts. Start first
 * hides every local terrain, so only one terrain or location is visible at the end. Below 10 it
 * turns on that local terrain at once. From 10 up a coroutine picks the purchased location, shows
 * only the chosen spot, and falls back to local terrain 0 on failure. terrainLoaded is false from
 * Awake until a terrain is active, so other code can wait on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Shows the chosen terrain: a local one (0 to 9) or, from 10 up, the purchased location from its cached bundle with only the chosen spot.
/// </summary>
public class LoadTerrain : MonoBehaviour
{
    public static bool terrainLoaded;

    public GameObject[] localTerrains;

    void Awake()
    {
        terrainLoaded = false;
    }

    void Start()
    {
        foreach (GameObject t in localTerrains) t.SetActive(false);

        if (UISettings.terrain < 10)
        {
            localTerrains[UISettings.terrain].SetActive(true);
            terrainLoaded = true;
        }
        else
            StartCoroutine(LoadLocation(UISettings.terrain - 10));
    }

    // Purchased locations take indexes 10 and up in purchase order, as in UISettings.
    IEnumerator LoadLocation(int index)
    {
        List<UIStore.StoreItem> locations = new List<UIStore.StoreItem>();
        foreach (UIStore.StoreItem item in UIStore.GetPurchasedItems())
            if (item.type == "Terrain") locations.Add(item);

        GameObject location = null;

        if (index < locations.Count)
        {
            while (!Caching.ready)
                yield return null;

            UIStore.StoreItem item = locations[index];
            // GetAssetBundle with a version and crc goes through Unity's cache, which is why the
            // loop above waits for Caching.ready.
            UnityWebRequest www = UnityWebRequestAssetBundle.GetAssetBundle("https://www.kitegame.example/Kiteboarding/AssetBundles/" + item.package, item.version, item.crc);
            yield return www.SendWebRequest();

            if (www.result == UnityWebRequest.Result.Success)
            {
                AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(www);
                // The asset name is the package name without "terrains." plus "spots", so
                // "terrains.beach" loads "beachspots". The copy goes under the local terrains'
                // parent, so localTerrains must not be empty.
                location = Instantiate(bundle.LoadAsset(item.package.Replace("terrains.", "") + "spots"), localTerrains[0].transform.parent) as GameObject;
                bundle.Unload(false);
                location.name = item.title;
            }
            else
                Debug.Log("ERROR" + www.error);

            www.Dispose();
        }

        // Location stays null when the index is past the purchased list or the request fails, and
        // then local terrain 0 is shown.
        if (location)
        {
            int spots = location.transform.childCount;
            // A spot index past the last child falls back to 0: with 3 spots and UISettings.spot
            // 5, only child 0 stays active.
            int spot = UISettings.spot > spots - 1 ? 0 : UISettings.spot;
            for (int i = 0; i < spots; i++)
                location.transform.GetChild(i).gameObject.SetActive(i == spot);
        }
        else
            localTerrains[0].SetActive(true);

        terrainLoaded = true;
    }
}
