// Stand-in of NetCheckout's PayPal client: a billing stand-in that answers unpaid (see StandInClient).
namespace NetCheckout
{
    public class PayPalClient : StandInClient
    {
    }
}
