// Stand-in of Easy IAP's StoreProduct: a product name, its type and whether it is owned.
namespace Gley.EasyIAP
{
    public class StoreProduct
    {
        public string productName;
        public ProductType productType;
        public bool active;

        public StoreProduct(string productName, ProductType productType, bool active)
        {
            this.productName = productName;
            this.productType = productType;
            this.active = active;
        }
    }
}
