// About scene: UIAbout's licence, sessions and restore buttons, its message dialog, and IAPCheckout's purchase window.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void About()
    {
        // Menu comes first, so this scene also gets the navigation bar.
        Menu();
        Transform canvas = UI("Canvas").transform;
        UIAbout about = Add<UIAbout>("UIAbout", canvas);
        IAPCheckout iap = Add<IAPCheckout>("IAPCheckout", canvas);
        // UIAbout reaches the purchase window through this field.
        about.iapCheckout = iap;
        Button("ButtonLicence", canvas, about, "OnClickButtonLicence");
        Button("ButtonSessions", canvas, about, "OnClickButtonSessions");
        Button("ButtonRestore", canvas, about, "OnClickButtonRestore");

        // The title, message and close button are built as children of the dialog.
        DialogAbout dialog = Add<DialogAbout>("DialogAbout", canvas);
        dialog.title = Label("DialogTitle", dialog.transform, "About");
        dialog.message = Label("DialogMessage", dialog.transform);
        Button("ButtonClose", dialog.transform, dialog, "HideMe");
        // The dialog is deactivated only after its children exist, so it starts hidden with its
        // close button already calling HideMe.
        dialog.gameObject.SetActive(false);
        about.dialogAbout = dialog;

        iap.iapDialogWindow = UI("IAPDialog", canvas);
        iap.iapDialogBody = Label("IAPDialogBody", iap.iapDialogWindow.transform);
        // The buy button gets no handler here. Its empty label is kept in iapDialogBuyButtonText.
        iap.iapDialogBuyButton = UI("ButtonBuy", iap.iapDialogWindow.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
        iap.iapDialogBuyButtonText = Label("ButtonBuyLabel", iap.iapDialogBuyButton.transform);
        // The cancel text is the label that Button adds, which starts as "ButtonCancel".
        iap.iapDialogCancelButtonText = Button("ButtonCancel", iap.iapDialogWindow.transform, iap, "OnButtonCancel").GetComponentInChildren<Text>();
    }
}
