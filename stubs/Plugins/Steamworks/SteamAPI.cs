// Stand-in of Steamworks.NET's SteamAPI: no Steam client here, so Init refuses.
namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init()
        {
            return false;
        }
    }
}
