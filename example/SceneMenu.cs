// The menu every scene but Splash shows: UINavigation, its four scene toggles, the sliding menu bar and two scrollbars.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Returns the root object. The four toggles live under the Menu RectTransform that
    /// UINavigation moves, and each calls the UINavigation handler named beside it.
    /// </summary>
    public static GameObject Menu()
    {
        GameObject root = UI("MenuCanvas");
        UINavigation nav = root.AddComponent<UINavigation>();
        nav.menu = UI("Menu", root.transform).GetComponent<RectTransform>();
        nav.buttonGame = Toggle("buttonGame", nav.menu, nav, "OnClickButtonGame").gameObject;
        nav.buttonSetting = Toggle("buttonSetting", nav.menu, nav, "OnClickButtonSettings").gameObject;
        nav.buttonStore = Toggle("buttonStore", nav.menu, nav, "OnClickButtonStore").gameObject;
        nav.buttonAbout = Toggle("buttonAbout", nav.menu, nav, "OnClickButtonAbout").gameObject;
        nav.scrollbarVertical = MenuScrollbar("scrollbarVertical", root.transform, nav, "OnValueChangeSizeScrollbarVertical");
        nav.scrollbarHorizontal = MenuScrollbar("scrollbarHorizontal", root.transform, nav, "OnValueChangeSizeScrollbarHorizontal");
        return root;
    }

    static GameObject MenuScrollbar(string name, Transform parent, UINavigation nav, string method)
    {
        Scrollbar bar = UI(name, parent, typeof(Image), typeof(Scrollbar)).GetComponent<Scrollbar>();
        // Size 1 is set before the handler is added, so the start size does not call UINavigation.
        // Host.Show prints these sizes.
        bar.size = 1f;
        bar.onValueChanged.AddPersistentCall(nav, method);
        return bar.gameObject;
    }
}
