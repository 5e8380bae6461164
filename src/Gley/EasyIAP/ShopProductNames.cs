/*
 * Names the two shop products the purchase code can look up.
 */
namespace Gley.EasyIAP
{
    public enum ShopProductNames
    {
        KiteboardingGameLicense,
        KiteboardingGameSessions,
    }

}
