/*
 * Starts the store through the EasyIAP API and shows a purchase dialog. Store results arrive
 * through static callbacks. They set UIAbout.unlocked or add koins and write error text to
 * UIAbout.messageString. They hide the dialog through the static window copy assigned in Start.
 * They raise UIAbout.updateInterface so the menu refreshes.
 */
using Gley.EasyIAP;
using UnityEngine;
using UnityEngine.UI;

public class IAPCheckout : MonoBehaviour
{
    public GameObject iapDialogWindow;
    public static GameObject iapDialogWindowStatic;
    public Text iapDialogBody;
    public Button iapDialogBuyButton;
    public Text iapDialogBuyButtonText;
    public Text iapDialogCancelButtonText;
    public static bool iapReady;

    // Start is called before the first frame update
    void Start()
    {
        iapDialogWindow.SetActive(false);
        API.Initialize(InitializationComplete);

        iapDialogWindowStatic = iapDialogWindow;

        iapDialogBuyButtonText.text = LanguageManager.GetText("Buy Now");
        iapDialogCancelButtonText.text = LanguageManager.GetText("Cancel");
    }

    /// <summary>
    /// iapReady is set only on success. An active license product marks the game unlocked, so an
    /// owned license is picked up at start.
    /// </summary>
    public static void InitializationComplete(IAPOperationStatus status, string message, System.Collections.Generic.List<StoreProduct> shopProducts)
    {
        if (status == IAPOperationStatus.Success)
        {
            iapReady = true;
            for (int i = 0; i < shopProducts.Count; i++)
            {
                Debug.Log("Product: " + shopProducts[i].productName);
                if (shopProducts[i].productName == "KiteboardingGameLicense" && shopProducts[i].active)
                    UIAbout.unlocked = true;
            }

        }
        else
        {
            Debug.Log("Error occurred: " + message);

            
        }

        // The refresh flag is raised on failure as well as success.
        UIAbout.updateInterface = true;
    }

    public void OpenDialogPurchase(ShopProductNames productID, string localizedName, string localizedMessage)
    {
        iapDialogWindow.SetActive(true);

        // The format string receives the localized name as {0} and the price as {1}.
        string descriptionMessageFormat = LanguageManager.GetText("PayInitialPromptIAP");
        string localizedPrice = API.GetLocalizedPriceString(productID);
        iapDialogBody.text = string.Format(descriptionMessageFormat, localizedName, localizedPrice);
        // Old listeners are removed so repeated openings do not stack purchases. A click shows
        // localizedMessage and then starts the purchase.
        iapDialogBuyButton.onClick.RemoveAllListeners();
        iapDialogBuyButton.onClick.AddListener(delegate { iapDialogBody.text = localizedMessage; API.BuyProduct(productID, ProductBought); });
    }

    public static void ProductBought(IAPOperationStatus status, string message, StoreProduct product)
    {
        if (status == IAPOperationStatus.Success)
        {
            if (product.productName == "KiteboardingGameLicense")
                UIAbout.unlocked = true;

            if (product.productName == "KiteboardingGameSessions")
                UIAbout.koins += 10;

            Debug.Log("Product Bought: " + message);
            UIAbout.messageString = "";
        }
        else
        {
            Debug.Log("Error Occurred: " + message);
            UIAbout.messageString = message;
        }
        iapDialogWindowStatic.SetActive(false);
        UIAbout.updateInterface = true;
    }

    /// <summary>
    /// Only the license product is handled on restore; session koins are not restored here.
    /// </summary>
    public static void ProductRestored(IAPOperationStatus status, string message, StoreProduct product)
    {
        if (status == IAPOperationStatus.Success)
        {
            if (product.productName == "KiteboardingGameLicense")
                UIAbout.unlocked = true;

            Debug.Log("Product Restored: " + message);
            UIAbout.messageString = "";
        }
        else
        {
            Debug.Log("Error Occurred: " + message);
            UIAbout.messageString = message;
        }
        iapDialogWindowStatic.SetActive(false);
        UIAbout.updateInterface = true;
    }

    public void OnButtonCancel()
    {
        iapDialogWindow.SetActive(false);
        UIAbout.updateInterface = true;
    }
}
