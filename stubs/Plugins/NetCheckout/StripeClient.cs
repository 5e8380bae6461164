// Stand-in of NetCheckout's Stripe client: a billing stand-in that answers unpaid (see StandInClient).
namespace NetCheckout
{
    public class StripeClient : StandInClient
    {
    }
}
