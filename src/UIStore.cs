/*
 * Downloads the store's item list, falling back to the copy saved in PlayerPrefs when offline,
 * then applies per-language descriptions and builds the item grid in rows of four. Clicking an
 * item does one of three things: it re-downloads an outdated asset bundle, grants a free item at
 * once, or hands a paid item to the checkout. The checkout callback records the purchase, fetches
 * the buyer's email and posts a registration form. Owned ids live in a static string mirrored to
 * PlayerPrefs, and the shared www field lets Update drive the progress bar during bundle
 * downloads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;



public class UIStore : MonoBehaviour {

	/// <summary>
	/// Owned item ids, each appended with a leading '|' (for example "|k1|k2"); ownership checks
	/// use string Contains against this value.
	/// </summary>
	static public string purchased = "";
	/// <summary>
	/// Cleared when the item list download fails, after which CallShowConfirmation refuses every
	/// click and shows the internet message instead.
	/// </summary>
	private bool online = true;

	/// <summary>
	/// When set, priced items show no price and their buttons are made non-interactable, while free
	/// items stay usable.
	/// </summary>
	public bool disablePaidItems;
	[System.Serializable]
	public class StoreItem{
		public string id;
		public string type;
		public string title;
		public string price;
		public string text;
		public string package;
		public uint version;
		public uint crc;
	}

	/// <summary>
	/// Shared by all instances and rebuilt wholesale by PopulateStoreItems; stays null if no list
	/// text was ever obtained.
	/// </summary>
	static public StoreItem [] storeItems;
	public GameObject storeItemSample;
	public GameObject horizontalPanelSample;
	private GameObject horizontalPanel;
	public quabeTixCheckout checkout;
	private StoreItem buyingItem;
	/// <summary>
	/// Holds only the in-progress asset-bundle download for Update's progress bar; the list and
	/// translation coroutines use their own local requests.
	/// </summary>
	private UnityWebRequest www;
	public Image downloading;
	public DialogsStore dialogsStore;
	public string orderID;
	public Text storeInfo;

	/// <summary>
	/// Owned ids are loaded before GetItems starts because the built grid reads purchased to set
	/// each Status label.
	/// </summary>
	void Start(){
		//Checkout.
		purchased = PlayerPrefs.GetString("ChickenLoop", "");
		print("Purchased "+purchased);

		StartCoroutine(GetItems());
		ToggleProcessors.paypalProcessor = false;

		storeInfo.text = LanguageManager.GetText("StoreInfo");
	}

	/// <summary>
	/// On network failure the last successful list saved in PlayerPrefs is used, so a device that
	/// was once online still shows its store. A fresh offline install gets an empty list and the
	/// internet message. Translation is awaited by polling the translated flag once per frame
	/// before the grid is built.
	/// </summary>
	IEnumerator GetItems(){
		string listText = "";
		UnityWebRequest www = UnityWebRequest.Get("https://www.kiteshop.example/Kiteboarding/Store/items.txt");
		yield return www.SendWebRequest();

		if(www.result != UnityWebRequest.Result.Success) {
			Debug.Log(www.error);
			online = false;
			listText = PlayerPrefs.GetString("StoreItems","");
			if(listText ==""){
				//Show msg, empty inventory
				dialogsStore.ShowInternetMsg();
			}
		}else{
			listText = www.downloadHandler.text;
			PlayerPrefs.SetString("StoreItems", listText);
		}
		www.Dispose();

		PopulateStoreItems(listText);

		StartCoroutine(GetItemsTranslation());

		while(!translated) yield return 0;

		GenerateVisibleItems();
	}

	/// <summary>
	/// Set at the end of GetItemsTranslation whether or not its request succeeded, so GetItems is
	/// released either way.
	/// </summary>
	private bool translated = false;
	/// <summary>
	/// Each line of the language file is id|text and replaces the description of the item with that
	/// id; items with no line keep the text from the main list.
	/// </summary>
	IEnumerator GetItemsTranslation(){
		string itemTranslation = "items"+LanguageManager.langNames[LanguageManager.loadedLang]+".txt";
		UnityWebRequest www = UnityWebRequest.Get("https://www.kiteshop.example/Kiteboarding/Store/"+itemTranslation);
		yield return www.SendWebRequest();

		if(www.result != UnityWebRequest.Result.Success) {
			Debug.Log(www.error);
		}else{
			string [] itemsArray = www.downloadHandler.text.Split('\n');
			foreach(string itemEntry in itemsArray){	
				string [] valuesbyitem = itemEntry.Split('|');
				for (int i=0; i<storeItems.Length; i++){
					if(storeItems[i].id == valuesbyitem[0]){
						storeItems[i].text = valuesbyitem[1];
					}	
				}
			}
		}
		www.Dispose();

		translated = true;

	}

	/// <summary>
	/// Each non-empty line holds eight '|' fields: id, type, title, price, text, package, version,
	/// crc. For example "a|Kite|Kite A|9.99|desc|kitea|3|123" gives price "9.99", version 3 and crc
	/// 123. Empty input returns early and leaves any earlier storeItems untouched.
	/// </summary>
	static public void PopulateStoreItems(string itemlist){
		if(itemlist == "") return;
		string [] itemsArray = itemlist.Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
		storeItems = new StoreItem[itemsArray.Length];
		int counter = 0;
		foreach(string itemEntry in itemsArray){	
			string [] valuesbyitem = itemEntry.Split('|');
			storeItems[counter] = new StoreItem();
			storeItems[counter].id = valuesbyitem[0];
			storeItems[counter].type = valuesbyitem[1];
			storeItems[counter].title = valuesbyitem[2];
			storeItems[counter].price = valuesbyitem[3];
			storeItems[counter].text = valuesbyitem[4];
			storeItems[counter].package = valuesbyitem[5];
			storeItems[counter].version = uint.Parse(valuesbyitem[6]);
			storeItems[counter].crc = uint.Parse(valuesbyitem[7]);
			counter++;
		}
	}

	/// <summary>
	/// Rereads both PlayerPrefs keys, so it needs no running store; returns an empty list when
	/// nothing is owned, else every cached item whose id appears in purchased.
	/// </summary>
	static public List<StoreItem> GetPurchasedItems(){
		purchased = PlayerPrefs.GetString("ChickenLoop", "");
		if(purchased == "") return new List<StoreItem>();
		PopulateStoreItems(PlayerPrefs.GetString("StoreItems",""));

		List<StoreItem> items = new List<StoreItem>();
		foreach(StoreItem item in storeItems){
			if (purchased.Contains(item.id)){
				items.Add(item);
			}
		}
		return items;
	}

	/// <summary>
	/// First destroys every active sibling of the inactive row template, so rebuilding after each
	/// download doesn't duplicate items. The counter opens a new row on items 1, 5, 9 and so on:
	/// with six items, row one gets four and row two gets two.
	/// </summary>
	private void GenerateVisibleItems(){
		foreach (Transform child in horizontalPanelSample.transform.parent) {
			if(child.gameObject.activeSelf)
			 GameObject.Destroy(child.gameObject);
		}

		if(storeItems == null) return;

		int counter = 1;
		foreach(StoreItem item in storeItems) {
			if(counter == 1){
				horizontalPanel = Instantiate(horizontalPanelSample, horizontalPanelSample.transform.parent);
				horizontalPanel.SetActive(true);
			}

			GameObject itemCopy = Instantiate(storeItemSample, horizontalPanel.transform);
			itemCopy.SetActive(true);
			itemCopy.transform.Find("Title").GetComponent<Text>().text = item.title;
			itemCopy.transform.Find("Description").GetComponent<Text>().text = item.text;
			if(item.type == "Terrain") itemCopy.transform.Find("IconTerrain").gameObject.SetActive(true);
			if(item.type == "Kite") itemCopy.transform.Find("IconKite").gameObject.SetActive(true);
			if(item.type == "Board") itemCopy.transform.Find("IconBoard").gameObject.SetActive(true);
			if(item.type == "Bar") itemCopy.transform.Find("IconBar").gameObject.SetActive(true);
			if(item.type == "Harness") itemCopy.transform.Find("IconHarness").gameObject.SetActive(true);
			if(item.type == "SuitFemale") itemCopy.transform.Find("IconSuitFemale").gameObject.SetActive(true);
			if(item.type == "SuitMale") itemCopy.transform.Find("IconSuitMale").gameObject.SetActive(true);
			if(item.type == "Trick") itemCopy.transform.Find("IconTrick").gameObject.SetActive(true);

			if(item.price == "0.00"){
				itemCopy.transform.Find("Price").GetComponent<Text>().text = LanguageManager.GetText("Free");
			}else{
				itemCopy.transform.Find("Price").GetComponent<Text>().text = "US $"+item.price;
				if(disablePaidItems){
					itemCopy.GetComponent<Button>().interactable = false;
					itemCopy.transform.Find("Price").GetComponent<Text>().text = "";
				}
			}
			// The price takes the color of the child named Icon plus the item type, so every type
			// in the list needs a matching icon on the item template.
			itemCopy.transform.Find("Price").GetComponent<Text>().color = itemCopy.transform.Find("Icon"+item.type).GetComponent<Image>().color;
			if (purchased.Contains(item.id)){
				itemCopy.transform.Find("Status").gameObject.SetActive(true);
				print(item.package + " version " + (int)item.version);
				//Display "Update" if the version cached is not this one.
				if (!Caching.IsVersionCached(item.package, (int)item.version)){
					itemCopy.transform.Find("Status").GetComponent<Text>().text = "Update";
				}else{
					itemCopy.transform.Find("Status").GetComponent<Text>().text = "Installed";
				}
			}

			counter++;
			if(counter>4){
				counter = 1;
			}
		}
	}

	/// <summary>
	/// Items are looked up by their displayed title, so titles must be unique. Owned items
	/// re-download only when the current version isn't cached; free items download and are recorded
	/// without checkout; paid items go to checkout with OnUnlock as the callback.
	/// </summary>
	public void CallShowConfirmation(Text title){
		print("CallShowConfirmation " + title.text);
		if(!online){
			dialogsStore.ShowInternetMsg();
			return;
		}

		buyingItem = FindItemByName(title.text);
		if (purchased.Contains(buyingItem.id)){
			if (!Caching.IsVersionCached(buyingItem.package, (int)buyingItem.version)){
				StartCoroutine(GetAssetBundle(buyingItem.package, buyingItem.version, buyingItem.crc));
				title.transform.parent.Find("Status").GetComponent<Text>().text = "Updating...";
			}
		}else{
			if(buyingItem.price == "0.00"){
				StartCoroutine(GetAssetBundle(buyingItem.package, buyingItem.version, buyingItem.crc));
				purchased += "|"+buyingItem.id;
				// Saving right away writes the grant to disk before the download finishes.
				PlayerPrefs.SetString("ChickenLoop", purchased);
				PlayerPrefs.Save();
			}else{
				string itemText = string.Format("You are about to buy {0} for ${1}. Please select the payment processor above and click the Buy button below.", title.text, buyingItem.price);
				checkout.BuyItem(itemText, "Buy", title.text, buyingItem.price, 1, OnUnlock);
			}
		}
	}

	/// <summary>
	/// On success, data is the order id; it is prefixed with the active processor and kept in
	/// orderID for PurchaseRegistration, which runs only after the email lookup answers. On failure
	/// the processor just used is flagged for deactivation and the active choice flips to the other
	/// one.
	/// </summary>
	void OnUnlock(bool success, object data){
		Debug.Log("OnUnlock " + success);
		if (success){
			orderID = data.ToString();
			if (ToggleProcessors.paypalProcessor)
				orderID = "PayPal " + orderID;
			else
				orderID = "Stripe " + orderID;
			checkout.GetOrderEmail(data.ToString(), OnRetrieveEmail);
			purchased += "|"+buyingItem.id;
			PlayerPrefs.SetString("ChickenLoop", purchased);
			PlayerPrefs.Save();

			StartCoroutine(GetAssetBundle(buyingItem.package, buyingItem.version, buyingItem.crc));
		}else{
			Debug.LogError(data.ToString());
			if(ToggleProcessors.paypalProcessor){
				print("There was an error with PayPal. Please try again with Stripe.");
				ToggleProcessors.deactivatePaypal=true;
			}else{
				print("There was an error with Stripe. Please try again with PayPal.");
				ToggleProcessors.deactivateStripe=true;
			}
			ToggleProcessors.paypalProcessor = !ToggleProcessors.paypalProcessor;
		}
	}

	void OnRetrieveEmail(bool success, object data){
		Debug.Log("OnRetrieveEmail " + success);
		if (success){
			string email = data.ToString();
			StartCoroutine(PurchaseRegistration(email));
		}else{
			Debug.LogError(data.ToString());
		}
	}

	/// <summary>
	/// Sends the order with a hash of email, item id and a fixed suffix, plus platform and device
	/// id; the reply is only logged, so the local purchase stands either way.
	/// </summary>
	IEnumerator PurchaseRegistration(string email){

		Debug.Log("purchaseRegistration "+email);
		WWWForm form = new WWWForm();
		string hash = Md5.Md5Sum(email + buyingItem.id + "HASH_SALT_PLACEHOLDER");
		form.AddField("hash", hash);
		form.AddField("order", orderID);
		form.AddField("item", buyingItem.id);
		form.AddField("title", buyingItem.title);
		form.AddField("email", email);
		form.AddField("os", Application.platform.ToString());
		form.AddField("mac", SystemInfo.deviceUniqueIdentifier);
		
		UnityWebRequest purchase_post = UnityWebRequest.Post("https://www.kiteshop.example/Kiteboarding/Store/registerItem.php", form);
		yield return purchase_post.SendWebRequest();

		if(purchase_post.result != UnityWebRequest.Result.Success) {
			Debug.Log(purchase_post.error);
		}else{
			Debug.Log("Response: " + purchase_post.downloadHandler.text);
		}
		purchase_post.Dispose();
	}

	/// <summary>
	/// Linear search returning the first item whose title matches, or null if none does.
	/// </summary>
	public StoreItem FindItemByName(string name){

		foreach(StoreItem item in storeItems){
			if (item.title == name){
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Copies download progress (0 to 1) into the fill image while a bundle request exists; www is
	/// nulled after each download to stop this.
	/// </summary>
	void Update(){
		if(www != null){
			float progress = www.downloadProgress;
			downloading.fillAmount = progress;
		}
	}

	/// <summary>
	/// Waits for Unity's cache, then downloads the bundle by version and crc so it lands in the
	/// cache, showing the progress panel meanwhile. A write failure is retried once through a fresh
	/// coroutine with retry set; other failures fall through. Unload(false) frees the loaded bundle
	/// but keeps the cached file, and the grid is rebuilt so Status labels match the cache.
	/// </summary>
	IEnumerator GetAssetBundle(string packageName, uint version, uint crc, bool retry = false){
		print("GetAssetBundle " + packageName + " CRC " + crc);

		while (!Caching.ready){
			//Wait until Caching is ready
			yield return null;
		}

		www = UnityWebRequestAssetBundle.GetAssetBundle("https://www.kiteshop.example/Kiteboarding/AssetBundles/"+packageName, version, crc);
		downloading.transform.parent.gameObject.SetActive(true);

		yield return www.SendWebRequest();

		downloading.transform.parent.gameObject.SetActive(false);

		if(www.result != UnityWebRequest.Result.Success) {
			Debug.Log("ERROR"+www.error);
			if (www.error == "Unable to write data" && !retry){
				www.Dispose();
				StartCoroutine(GetAssetBundle(packageName, version, crc, true));
				yield break;
			}
		}else{
			AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(www);
			bundle.Unload(false);
		}
		
		www.Dispose();
		www = null;
		GenerateVisibleItems();

	}

}
