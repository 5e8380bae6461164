// Stand-in of Steamworks.NET's SteamApps: no Steam client, so no app is subscribed.
namespace Steamworks
{
    public static class SteamApps
    {
        public static bool BIsSubscribedApp(AppId_t appID)
        {
            return false;
        }
    }
}
