// Stand-in of Easy IAP's API: a billing stand-in that answers unpaid; only a test's own call marks a product paid.
using System;
using System.Collections.Generic;

namespace Gley.EasyIAP
{
    public static class API
    {
        static readonly HashSet<ShopProductNames> paid = new HashSet<ShopProductNames>();

        public static void MarkPaidForTest(ShopProductNames product)
        {
            paid.Add(product);
        }

        static StoreProduct Product(ShopProductNames product)
        {
            ProductType type = product == ShopProductNames.KiteboardingGameSessions ? ProductType.Consumable : ProductType.NonConsumable;
            return new StoreProduct(product.ToString(), type, paid.Contains(product));
        }

        public static void Initialize(Action<IAPOperationStatus, string, List<StoreProduct>> completeMethod)
        {
            List<StoreProduct> products = new List<StoreProduct>();
            foreach (ShopProductNames product in Enum.GetValues(typeof(ShopProductNames)))
                products.Add(Product(product));
            // Easy IAP reports the result after the store answers; this stub calls back at once
            // with Success.
            completeMethod(IAPOperationStatus.Success, "Store initialized", products);
        }

        public static string GetLocalizedPriceString(ShopProductNames product)
        {
            // Easy IAP gives the store's localized price; this stub always gives "-".
            return "-";
        }

        public static void BuyProduct(ShopProductNames product, Action<IAPOperationStatus, string, StoreProduct> completeMethod)
        {
            if (paid.Contains(product))
                completeMethod(IAPOperationStatus.Success, product.ToString(), Product(product));
            else
                completeMethod(IAPOperationStatus.Fail, "Purchase failed: payment was not completed", Product(product));
        }

        public static void RestorePurchases(Action<IAPOperationStatus, string, StoreProduct> completeMethod)
        {
            bool found = false;
            foreach (ShopProductNames product in paid)
            {
                if (Product(product).productType != ProductType.NonConsumable)
                    continue;
                found = true;
                completeMethod(IAPOperationStatus.Success, product.ToString(), Product(product));
            }
            if (!found)
                completeMethod(IAPOperationStatus.Fail, "No purchases to restore", null);
        }
    }
}
