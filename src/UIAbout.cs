/*
 * Keeps licence state in static fields that any code may set, and sends purchase clicks to Easy
 * IAP through iapCheckout. Code that writes messageString then raises updateInterface. The next
 * Update here shows that text in dialogAbout once and clears the flag; an empty message only
 * clears it. generatePassword passes the email, the product name and keySalt, joined in that
 * order, to Md5.Md5Sum, so the result changes with each email and product.
 */
using Gley.EasyIAP;
using UnityEngine;

/// <summary>
/// About screen: licence state shared by the game, licence server addresses and in-app purchase buttons.
/// </summary>
public class UIAbout : MonoBehaviour
{
    public static bool unlocked;
    public static int koins;
    public static bool coincharged;
    public static string expiration = "";
    public static string messageString = "";
    public static bool updateInterface;
    public static bool unibill;
    public static AppStore appStore;

    public static string thesaddress = "https://www.kitegame.example/Kiteboarding/licence/subscription.php";
    public static string thepaddress = "https://www.kitegame.example/Kiteboarding/licence/sessions.php";
    public static string theppaddress = "https://www.kitegame.example/Kiteboarding/licence/charge.php";
    public static string themaddress = "https://www.kitegame.example/Kiteboarding/licence/register.php";

    const string keySalt = "KEY_SALT_PLACEHOLDER";

    public DialogAbout dialogAbout;
    public IAPCheckout iapCheckout;

    public static string generatePassword(string email, string product)
    {
        return Md5.Md5Sum(email + product + keySalt);
    }

    void Update()
    {
        if (updateInterface)
        {
            if (!string.IsNullOrEmpty(messageString))
            {
                dialogAbout.SetText(messageString);
                dialogAbout.ShowMe();
            }
            updateInterface = false;
        }
    }

    public void OnClickButtonLicence()
    {
        // The dialog labels go through LanguageManager.GetText, so they follow the loaded
        // language, or show the key itself when it has no text.
        iapCheckout.OpenDialogPurchase(ShopProductNames.KiteboardingGameLicense, LanguageManager.GetText("Game Licence"), LanguageManager.GetText("Purchasing"));
    }

    public void OnClickButtonSessions()
    {
        iapCheckout.OpenDialogPurchase(ShopProductNames.KiteboardingGameSessions, LanguageManager.GetText("Ten Sessions"), LanguageManager.GetText("Purchasing"));
    }

    public void OnClickButtonRestore()
    {
        API.RestorePurchases(IAPCheckout.ProductRestored);
    }
}
