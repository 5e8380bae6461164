/*
 * Downloads the player's purchased cosmetic packages as asset bundles, appends each package's
 * material to the array for its type, and then applies the saved selections to the kite, bar
 * parts, boards, harnesses and surfer outfits. Awake starts LoadAllBundles, which gets the
 * purchase list from UIStore and runs GetAssetBundle one package at a time. Between downloads it
 * waits on the shared loadingBundle flag, which GetAssetBundle sets on entry and clears when it
 * ends. Because of this, purchased materials land in their arrays in purchase-list order. The
 * static materialsLoaded stays false from the start of loading until SwapMats has applied every
 * material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Unity.Services.Core;

public class SwapMaterials : MonoBehaviour
{
	public SkinnedMeshRenderer kite;
	/// <summary>
	/// Handshake flag between LoadAllBundles and GetAssetBundle; on the retry path it stays true
	/// until the restarted download finishes.
	/// </summary>
	private bool loadingBundle = true;

	public Material[] kiteMaterials;

	public MeshRenderer[] bars; //colors bars, floats and loops (same material)

	public MeshRenderer[] rfloats;
	public MeshRenderer[] lfloats;
	public MeshRenderer[] loops;
	public MeshRenderer[] depowers;

	public Material[] barMaterials;

	public MeshRenderer board;
	public MeshRenderer boardAnimatedMale;
	public MeshRenderer boardAnimatedFemale;
	public MeshRenderer boardDetached;

	public Material[] boardMaterials;

	public MeshRenderer harnessMale;
	public MeshRenderer harnessFemale;

	public Material[] harnessMaterials;

	public SkinnedMeshRenderer maleSurferMesh;
	public SkinnedMeshRenderer femaleSurferMesh;

	public Material[] maleSurferMaterials;
	public Material[] femaleSurferMaterials;

	/// <summary>
	/// Filled from UIStore when loading starts; the value it is initialized with is replaced.
	/// </summary>
	private List<UIStore.StoreItem> purchasedPackages = new List<UIStore.StoreItem>();

	/// <summary>
	/// Static values outlive a scene reload, so LoadAllBundles resets this at the start of each
	/// load.
	/// </summary>
	public static bool materialsLoaded = false;

	void Awake(){

		StartCoroutine(LoadAllBundles());
	}

    IEnumerator LoadAllBundles() {

		materialsLoaded = false;

		purchasedPackages = UIStore.GetPurchasedItems();

		for (int j = 0; j < purchasedPackages.Count; j++)
			{
				// Terrain and Trick packages are skipped; every other type goes through
				// GetAssetBundle.
				if(purchasedPackages[j].type != "Terrain" && purchasedPackages[j].type != "Trick")
				{
					StartCoroutine(GetAssetBundle(purchasedPackages[j].type, purchasedPackages[j].package, purchasedPackages[j].title, purchasedPackages[j].version, purchasedPackages[j].crc));
					// StartCoroutine runs GetAssetBundle up to its first yield, which has already
					// set loadingBundle to true, so this loop waits for that download before
					// starting the next one.
					while (loadingBundle)
					{
						yield return null;
					}
				}

			}

		// Runs only after every bundle has been handled, so selections can point at downloaded
		// materials.
		SwapMats();
    }

	void SwapMats()
	{

			// Each UISettings index must be below its array's length: for example, 3 built-in kite
			// materials plus 2 purchased kites allow indexes 0 to 4.
			kite.material = kiteMaterials[UISettings.kite];

			// Bars, both float sets, loops and depowers all take the same bar material.
			for (int i = 0; i<bars.Length; i++) 
			{
				bars[i].material = barMaterials[UISettings.bar];	
			}

			for (int i = 0; i<lfloats.Length; i++)
			{
				lfloats[i].material = barMaterials[UISettings.bar];	
			}

			for (int i = 0; i<rfloats.Length; i++)
			{
				rfloats[i].material = barMaterials[UISettings.bar];	
			}

			for (int i = 0; i<loops.Length; i++)
			{
				loops[i].material = barMaterials[UISettings.bar];	
			}

			for (int i = 0; i<depowers.Length; i++)
			{
				depowers[i].material = barMaterials[UISettings.bar];	
			}


			// All four board renderers share one selection, and so do both harnesses.
			board.material = boardMaterials[UISettings.board];
			boardAnimatedMale.material = boardMaterials[UISettings.board];
			boardAnimatedFemale.material = boardMaterials[UISettings.board];
			boardDetached.material = boardMaterials[UISettings.board];

			harnessMale.material = harnessMaterials[UISettings.harness];
			harnessFemale.material = harnessMaterials[UISettings.harness];

			maleSurferMesh.material = maleSurferMaterials[UISettings.outfitmale];
			femaleSurferMesh.material = femaleSurferMaterials[UISettings.outfitfemale];

			materialsLoaded = true;
	}

	/// <summary>
	/// Downloads one package and appends its material, or a null placeholder on failure, to the
	/// array for its type; retry is true only on the single restarted attempt.
	/// </summary>
	IEnumerator GetAssetBundle(string type, string packageName, string name, uint version, uint crc, bool retry = false) 
	{
		loadingBundle = true;

		// The versioned request below relies on the asset bundle cache, so it waits until Caching
		// is ready.
		while(!Caching.ready)
        	yield return null;

		// With a version and CRC, Unity can reuse a cached bundle of the same version and rejects
		// content whose CRC does not match.
		UnityWebRequest www = UnityWebRequestAssetBundle.GetAssetBundle("https://www.quabetix.com/Kiteboarding/AssetBundles/" + packageName, version, crc);

		yield return www.SendWebRequest();

        if(www.result != UnityWebRequest.Result.Success) {
            Debug.Log("ERROR"+ www.error);

			// Only a write failure on the first attempt is retried; the restarted call passes
			// retry as true, so a second failure falls through to the placeholder.
			if(www.error == "Unable to write data" & !retry){
				www.Dispose();
				// loadingBundle is left true here, so LoadAllBundles keeps waiting until the
				// restarted coroutine clears it.
				StartCoroutine(GetAssetBundle(type, packageName, name, version, crc, true));
				yield break;
				}

			// A package that failed keeps its place, empty, so the packages after it keep their
			// indexes and the saved selections stay inside the arrays.
			if(type == "Kite") System.Array.Resize(ref kiteMaterials, kiteMaterials.Length + 1);
			if(type == "Bar") System.Array.Resize(ref barMaterials, barMaterials.Length + 1);
			if(type == "Board") System.Array.Resize(ref boardMaterials, boardMaterials.Length + 1);
			if(type == "Harness") System.Array.Resize(ref harnessMaterials, harnessMaterials.Length + 1);
			if(type == "SuitMale") System.Array.Resize(ref maleSurferMaterials, maleSurferMaterials.Length + 1);
			if(type == "SuitFemale") System.Array.Resize(ref femaleSurferMaterials, femaleSurferMaterials.Length + 1);
        }
        else {
            // Every type branch below follows the same steps and differs only in the prefix it
            // strips and the array it grows.
            AssetBundle myLoadedAssetBundle = DownloadHandlerAssetBundle.GetContent(www);

			if(type == "Kite"){
				// For example, package "kites.blue" loads the asset "blue.mat" from the bundle.
				string materialName = packageName.Replace("kites.","") + ".mat"; //convert package name to asset bundle name
				Material myMat = myLoadedAssetBundle.LoadAsset(materialName, typeof(Material)) as Material;
				// Unloading with false frees the bundle but keeps the loaded material usable.
				myLoadedAssetBundle.Unload(false);
				

				// Copying into a temporary array and then into one slot longer keeps the old
				// indexes: a length of 3 becomes 4, and the new material lands at index 3.
				Material[] newArray1 = new Material[kiteMaterials.Length];

				for (int i = 0; i < kiteMaterials.Length; i++)
				{
					newArray1[i] = kiteMaterials[i];
				}

				kiteMaterials = new Material[newArray1.Length+1];

				for (int i = 0; i < newArray1.Length; i++)
					{
						kiteMaterials[i] = newArray1[i];
					}

				kiteMaterials[kiteMaterials.Length-1] = myMat;
				}

			// Same steps as the kite branch, stripping "bars." and growing barMaterials.
			if(type == "Bar"){

				string materialName = packageName.Replace("bars.","") + ".mat"; //convert package name to asset bundle name
				Material myMat = myLoadedAssetBundle.LoadAsset(materialName, typeof(Material)) as Material;
				
				
				myLoadedAssetBundle.Unload(false);				

				Material[] newArray2 = new Material [barMaterials.Length];

				for (int i = 0; i < barMaterials.Length; i++)
				{
					newArray2[i] = barMaterials[i];
				}

				barMaterials = new Material[newArray2.Length+1];

				for (int i = 0; i < newArray2.Length; i++)
					{
						barMaterials[i] = newArray2[i];
					}

				barMaterials[barMaterials.Length-1] = myMat;
				}

			// Same steps, stripping "boards." and growing boardMaterials.
			if(type == "Board"){

				string materialName = packageName.Replace("boards.","") + ".mat"; //convert package name to asset bundle name
				Material myMat = myLoadedAssetBundle.LoadAsset(materialName, typeof(Material)) as Material;
				
				myLoadedAssetBundle.Unload(false);				

				Material[] newArray3 = new Material [boardMaterials.Length];

				for (int i = 0; i < boardMaterials.Length; i++)
				{
					newArray3[i] = boardMaterials[i];
				}

				boardMaterials = new Material[newArray3.Length+1];

				for (int i = 0; i < newArray3.Length; i++)
					{
						boardMaterials[i] = newArray3[i];
					}

				boardMaterials[boardMaterials.Length-1] = myMat;
				}

			// Same steps, stripping "harness." and growing harnessMaterials.
			if(type == "Harness"){

				string materialName = packageName.Replace("harness.","") + ".mat"; //convert package name to asset bundle name
				Material myMat = myLoadedAssetBundle.LoadAsset(materialName, typeof(Material)) as Material;
				
				
				myLoadedAssetBundle.Unload(false);				

				Material[] newArray4 = new Material [harnessMaterials.Length];

				for (int i = 0; i < harnessMaterials.Length; i++)
				{
					newArray4[i] = harnessMaterials[i];
				}

				harnessMaterials = new Material[newArray4.Length+1];

				for (int i = 0; i < newArray4.Length; i++)
					{
						harnessMaterials[i] = newArray4[i];
					}

				harnessMaterials[harnessMaterials.Length-1] = myMat;
				}

			// Same steps, stripping "suitsmale." and growing maleSurferMaterials.
			if(type == "SuitMale"){

				string materialName = packageName.Replace("suitsmale.","") + ".mat"; //convert package name to asset bundle name
				Material myMat = myLoadedAssetBundle.LoadAsset(materialName, typeof(Material)) as Material;
				
				
				myLoadedAssetBundle.Unload(false);				

				Material[] newArray5 = new Material [maleSurferMaterials.Length];

				for (int i = 0; i < maleSurferMaterials.Length; i++)
				{
					newArray5[i] = maleSurferMaterials[i];
				}

				maleSurferMaterials = new Material[newArray5.Length+1];

				for (int i = 0; i < newArray5.Length; i++)
					{
						maleSurferMaterials[i] = newArray5[i];
					}

				maleSurferMaterials[maleSurferMaterials.Length-1] = myMat;
				}

			// Same steps, stripping "suitsfemale."; this branch also logs the package name.
			if(type == "SuitFemale"){
				print("Suit Female " + packageName);
				string materialName = packageName.Replace("suitsfemale.","") + ".mat"; //convert package name to asset bundle name
				Material myMat = myLoadedAssetBundle.LoadAsset(materialName, typeof(Material)) as Material;
				
				
				myLoadedAssetBundle.Unload(false);				

				Material[] newArray6 = new Material [femaleSurferMaterials.Length];

				for (int i = 0; i < femaleSurferMaterials.Length; i++)
				{
					newArray6[i] = femaleSurferMaterials[i];
				}

				femaleSurferMaterials = new Material[newArray6.Length+1];

				for (int i = 0; i < newArray6.Length; i++)
					{
						femaleSurferMaterials[i] = newArray6[i];
					}

				femaleSurferMaterials[femaleSurferMaterials.Length-1] = myMat;
				}
		}
		
	www.Dispose();
	// Cleared last, after both success and failure, which releases the wait loop in
	// LoadAllBundles.
	loadingBundle = false;
		
	}
}
