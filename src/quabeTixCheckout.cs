/*
 * Wraps a NetCheckout Checkout for in-game purchases. It starts with a StripeClient and rebuilds
 * the checkout with a PayPalClient or StripeClient whenever ToggleProcessors.paypalProcessor
 * changes. BuyItem stores the last order's header, button, item and callback so Update can reapply
 * the window text and repeat that purchase on the new processor. The other methods pass order
 * lookups through or edit the checkout's MessageConfig.
 */
using UnityEngine;
using NetCheckout;

public class quabeTixCheckout : MonoBehaviour
{
    private Checkout checkout;
    /// <summary>
    /// prevPaypalProcessor starts false, matching the StripeClient made in Awake, so a toggle that
    /// is already true switches processors on the first Update.
    /// </summary>
    private bool prevPaypalProcessor;

    private string theader;
    private string tname;
    private string tprice;
    private int tquantity;
    private string tbuttonTitle;
    private action tonComplete;

    void Awake()
    {
        ICheckoutClient client = new StripeClient();
        checkout = new Checkout(client);
    }

    void Update()
    {
        if (ToggleProcessors.paypalProcessor != prevPaypalProcessor)
        {
            ICheckoutClient client;
            if (ToggleProcessors.paypalProcessor)
            {
                client = new PayPalClient();
            }
            else
            {
                client = new StripeClient();
            }
            checkout = new Checkout(client);

            // re-open the pending order with the new processor
            SetOrderWindowHeader(theader);
            SetOrderWindowButton(tbuttonTitle);
            // tname stays null until BuyItem runs, so a switch before any purchase only rebuilds
            // the client and reapplies the stored, possibly null, header and button.
            if (tname != null)
                checkout.Buy(tname, tprice, tquantity, tonComplete);
        }
        prevPaypalProcessor = ToggleProcessors.paypalProcessor;
    }

    public void BuyItem(string header, string buttonTitle, string name, string price, int quantity, action onComplete)
    {
        theader = header;
        tname = name;
        tprice = price;
        tquantity = quantity;
        tonComplete = onComplete;
        tbuttonTitle = buttonTitle;

        SetOrderWindowHeader(header);
        SetOrderWindowButton(tbuttonTitle);
        checkout.Buy(name, price, quantity, onComplete);
    }

    /// <summary>
    /// The callback is wrapped so a null onComplete is skipped rather than invoked.
    /// </summary>
    public void GetOrderData(string orderId, action onComplete)
    {
        checkout.GetOrderData(orderId, (success, data) =>
        {
            onComplete?.Invoke(success, data);
        });
    }

    public void GetOrderEmail(string orderId, action onComplete)
    {
        checkout.GetOrderEmail(orderId, (success, data) =>
        {
            onComplete?.Invoke(success, data);
        });
    }

    public void SetOrderWindowHeader(string text)
    {
        MessageConfig config = checkout.MessageConfig;
        config.orderWindow.header = text;
        checkout.MessageConfig = config;
    }

    /// <summary>
    /// The button title is looked up through LanguageManager.GetText, while the header text is used
    /// as given.
    /// </summary>
    public void SetOrderWindowButton(string text)
    {
        MessageConfig config = checkout.MessageConfig;
        config.orderWindow.buttonTitle = LanguageManager.GetText(text);
        checkout.MessageConfig = config;
    }

    public void SetOrderWindowImage(int windowIndex, Sprite sprite)
    {
        MessageConfig config = checkout.MessageConfig;
        config.orderWindow.prefabIndex = windowIndex;
        config.orderWindow.sprite = sprite;
    }

    public void SetOrderWindow(int windowIndex)
    {
        checkout.MessageConfig.orderWindow.prefabIndex = windowIndex;
    }
}
