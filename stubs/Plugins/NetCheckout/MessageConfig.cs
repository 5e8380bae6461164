// Stand-in of NetCheckout's MessageConfig: the texts and picture of the order window.
using UnityEngine;

namespace NetCheckout
{
    public class MessageConfig
    {
        public OrderWindow orderWindow = new OrderWindow();
    }

    public class OrderWindow
    {
        public string header;
        public string buttonTitle;
        public int prefabIndex;
        public Sprite sprite;
    }
}
