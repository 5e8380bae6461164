// Stand-in of NetCheckout's Checkout: runs an order through its client; every answer comes within the call.
namespace NetCheckout
{
    public class Checkout
    {
        readonly ICheckoutClient client;

        public Checkout(ICheckoutClient client)
        {
            this.client = client;
            client.MessageConfig = new MessageConfig();
        }

        public MessageConfig MessageConfig
        {
            get { return client.MessageConfig; }
            set { client.MessageConfig = value; }
        }

        public void Buy(string itemName, string price, int amount, action onComplete)
        {
            UnityEngine.Debug.Log("Order window: " + MessageConfig.orderWindow.header + " [" + MessageConfig.orderWindow.buttonTitle + "]");
            client.CreateOrder(itemName, price, amount, (created, orderId) =>
            {
                if (!created)
                {
                    onComplete?.Invoke(false, orderId);
                    return;
                }
                client.WaitForApproval(orderId.ToString(), (approved, approval) =>
                {
                    if (!approved)
                    {
                        onComplete?.Invoke(false, approval);
                        return;
                    }
                    client.ConfirmPurchase(orderId.ToString(), (confirmed, confirmation) =>
                    {
                        onComplete?.Invoke(confirmed, confirmed ? orderId : confirmation);
                    });
                });
            });
        }

        public void GetOrderData(string orderId, action onComplete)
        {
            client.GetOrderDetails(orderId, onComplete);
        }

        public void GetOrderEmail(string orderId, action onComplete)
        {
            client.GetOrderDetails(orderId, (success, data) =>
            {
                OrderDetails order = data as OrderDetails;
                if (success && order != null && order.email != null)
                    onComplete?.Invoke(true, order.email);
                else
                    onComplete?.Invoke(false, success ? "The order has no payer email" : data);
            });
        }
    }
}
