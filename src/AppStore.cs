/*
 * Enumerates the app stores and distribution channels a build can target.
 */
using UnityEngine.Purchasing;

public enum AppStore
{
    quabetix,
    MacAppStore,
    iOSAppStore,
    Google,
    Amazon,
    WindowsStore,
    Oculus,
    Steam,
    Unlocked,
    Download,

}
