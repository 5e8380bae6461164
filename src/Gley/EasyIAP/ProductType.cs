namespace Gley.EasyIAP
{
    /// <summary>
    /// Specifies the type of product in a store.
    /// </summary>
    public enum ProductType
    {
        /// <summary>
        /// Consumable product, can be re-purchased.
        /// </summary>
        Consumable,

        /// <summary>
        /// Non-consumable, restorable product type.
        /// </summary>
        NonConsumable,

        /// <summary>
        /// Auto-renewable subscription.
        /// </summary>
        Subscription
    }
}
