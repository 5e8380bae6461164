// Scene Store: the item list (UIStore), its dialogs, the banner, and the checkout with its processor toggles.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// StoreItemSample builds one hidden image per entry, named Icon plus the type, for example
    /// IconKite.
    /// </summary>
    static readonly string[] storeIconTypes = { "Terrain", "Kite", "Board", "Bar", "Harness", "SuitFemale", "SuitMale", "Trick" };

    static void Store()
    {
        Menu();
        Transform canvas = UI("StoreCanvas").transform;
        UIStore store = UI("StoreControl", canvas, typeof(UIStore)).GetComponent<UIStore>();

        store.checkout = Add<quabeTixCheckout>("Checkout", canvas);
        ToggleGroup processors = UI("Processors", canvas, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        // Stripe starts on and PayPal off. Once both are in the group, only one stays on at a
        // time.
        Toggle stripe = Toggle("Stripe", processors.transform, null, null, true);
        Toggle paypal = Toggle("PayPal", processors.transform, null, null, false);
        foreach (Toggle t in new[] { stripe, paypal })
        {
            t.group = processors;
            ToggleProcessors processor = t.gameObject.AddComponent<ToggleProcessors>();
            // paypalFlag is true only on the PayPal toggle's component.
            processor.paypalFlag = t == paypal;
            // OnUpdate runs on every value change, including when the group turns a toggle off.
            t.onValueChanged.AddPersistentCall(processor, "OnUpdate");
        }

        GameObject banner = UI("Banner", canvas, typeof(Image), typeof(Button), typeof(StoreBanner));
        banner.GetComponent<StoreBanner>().imageToUpdate = banner.GetComponent<Image>();
        banner.GetComponent<Button>().onClick.AddPersistentCall(banner.GetComponent<StoreBanner>(), "GoToURL");

        GameObject progress = UI("DownloadPanel", canvas);
        // The progress image lives in DownloadPanel, which is hidden until something shows it.
        store.downloading = UI("Downloading", progress.transform, typeof(Image)).GetComponent<Image>();
        progress.SetActive(false);

        GameObject dialog = UI("StoreDialog", canvas, typeof(DialogsStore));
        DialogsStore dialogs = dialog.GetComponent<DialogsStore>();
        dialogs.infoMsg = UI("InfoMsg", dialog.transform);
        // The store's info label lives inside the dialog's info message, so it is seen only while
        // that message is.
        store.storeInfo = Label("StoreInfo", dialogs.infoMsg.transform);
        dialogs.internetMsg = UI("InternetMsg", dialog.transform);
        dialogs.internetText = Label("InternetText", dialogs.internetMsg.transform);
        dialogs.internetMsg.SetActive(false);
        // The close button inside the dialog and the info button on the canvas both call the same
        // ShowHideMe.
        Button("CloseInfo", dialog.transform, dialogs, "ShowHideMe");
        dialogs.infoButton = Button("InfoButton", canvas, dialogs, "ShowHideMe").gameObject;
        // The dialog is hidden only after all its children are built.
        dialog.SetActive(false);
        store.dialogsStore = dialogs;

        // The panel sample's Items container is made inline. The sample stays inactive, as a
        // template.
        store.horizontalPanelSample = UI("HorizontalPanel", UI("Items", canvas).transform);
        store.horizontalPanelSample.SetActive(false);
        store.storeItemSample = StoreItemSample(store);
    }

    // An item: its button calls CallShowConfirmation with the item's own Title (remapped in every copy).
    static GameObject StoreItemSample(UIStore store)
    {
        GameObject item = UI("StoreItem", null, typeof(Image), typeof(Button));
        Text title = Label("Title", item.transform);
        Label("Description", item.transform);
        Label("Price", item.transform);
        Label("Status", item.transform).gameObject.SetActive(false);
        foreach (string type in storeIconTypes)
            UI("Icon" + type, item.transform, typeof(Image)).SetActive(false);
        item.GetComponent<Button>().onClick.AddPersistentCall(store, "CallShowConfirmation", title);
        // The item is deactivated before Prefab receives it, so copies start inactive too.
        item.SetActive(false);
        return Prefab(item);
    }
}
