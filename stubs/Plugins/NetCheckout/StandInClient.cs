// Stand-in of NetCheckout's payment clients: orders are created, but none is approved unless a test's own call approved it.
using System.Collections.Generic;

namespace NetCheckout
{
    public class OrderDetails
    {
        public string id;
        public string itemName;
        public string price;
        public int amount;
        public bool approved;
        public string email;

        public override string ToString()
        {
            return id + " " + itemName + " x" + amount + " at " + price + (approved ? " approved" : " unpaid");
        }
    }

    public abstract class StandInClient : ICheckoutClient
    {
        static int orderCount;
        static readonly Dictionary<string, OrderDetails> orders = new Dictionary<string, OrderDetails>();
        static readonly Dictionary<string, string> approvals = new Dictionary<string, string>();

        public MessageConfig MessageConfig { get; set; }

        public static string NextOrderIdForTest
        {
            get { return "ORDER-" + (orderCount + 1); }
        }

        public static void ApproveForTest(string orderId, string payerEmail = "buyer@example.com")
        {
            approvals[orderId] = payerEmail;
        }

        public void CreateOrder(string itemName, string price, int amount, action onComplete)
        {
            OrderDetails order = new OrderDetails { id = "ORDER-" + (++orderCount), itemName = itemName, price = price, amount = amount };
            orders[order.id] = order;
            onComplete?.Invoke(true, order.id);
        }

        public void WaitForApproval(string orderId, action onComplete)
        {
            OrderDetails order;
            string email;
            if (orders.TryGetValue(orderId, out order) && approvals.TryGetValue(orderId, out email))
            {
                order.approved = true;
                order.email = email;
                onComplete?.Invoke(true, orderId);
            }
            else
                onComplete?.Invoke(false, "The payment for order " + orderId + " was not approved");
        }

        public void ConfirmPurchase(string orderId, action onComplete)
        {
            OrderDetails order;
            if (orders.TryGetValue(orderId, out order) && order.approved)
                onComplete?.Invoke(true, orderId);
            else
                onComplete?.Invoke(false, "Order " + orderId + " is not paid");
        }

        public void GetOrderDetails(string orderId, action onComplete)
        {
            OrderDetails order;
            if (orderId != null && orders.TryGetValue(orderId, out order))
                onComplete?.Invoke(true, order);
            else
                onComplete?.Invoke(false, "Unknown order " + orderId);
        }

        public void CreateSubscription(string itemName, string price, PaymentPeriod period, int intervals, action onComplete)
        {
            onComplete?.Invoke(false, "Subscriptions are not available");
        }

        public void ActivateSubscription(string planId, action onComplete)
        {
            onComplete?.Invoke(false, "Subscriptions are not available");
        }

        public void DeactivateSubscription(string planId, action onComplete)
        {
            onComplete?.Invoke(false, "Subscriptions are not available");
        }

        public void UpdateSubscriptionPricing(string planId, string price, action onComplete)
        {
            onComplete?.Invoke(false, "Subscriptions are not available");
        }

        public void GetSubscriptionDetails(string subscriptionId, action onComplete)
        {
            onComplete?.Invoke(false, "Subscriptions are not available");
        }
    }
}
