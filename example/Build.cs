// What every scene builder uses: objects, UI controls wired to their handlers, and blank placeholders for art and clips.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    /// <summary>
    /// Binds each scene name to its builder in this class. Host.Start calls this before loading
    /// Splash, so "Splash" is already a registered name by then.
    /// </summary>
    public static void Register()
    {
        StandInPlayer.RegisterScene("Splash", Splash);
        StandInPlayer.RegisterScene("Settings", Settings);
        StandInPlayer.RegisterScene("Store", Store);
        StandInPlayer.RegisterScene("About", About);
        StandInPlayer.RegisterScene("Game", Game);
        StandInPlayer.RegisterScene("Tutorial", Tutorial);
    }

    /// <summary>
    /// All components are added when the object is created. SetParent with worldPositionStays false
    /// leaves the local position, rotation and scale at their defaults under the parent. A null
    /// parent leaves the object at the scene root.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }
    public static T Add<T>(string name, Transform parent = null) where T : Component { return Obj(name, parent, typeof(T)).GetComponent<T>(); }
    /// <summary>
    /// RectTransform goes ahead of the requested components, so every interface object built here
    /// is laid out by a RectTransform.
    /// </summary>
    public static GameObject UI(string name, Transform parent = null, params Type[] components) { return Obj(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray()); }
    public static Text Label(string name, Transform parent, string text = "")
    {
        Text t = UI(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }
    public static Button Button(string name, Transform parent, Object target, string method, Object argument = null)
    {
        Button b = UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        // The child label shows the control's own name, so Host.Find can reach it by object name
        // or by the text it shows.
        Label(name + "Label", b.transform, name);
        b.onClick.AddPersistentCall(target, method, argument);
        return b;
    }
    public static Toggle Toggle(string name, Transform parent, Object target, string method, bool isOn = false)
    {
        Toggle t = UI(name, parent, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
        Label(name + "Label", t.transform, name);
        // isOn is set before the handler is wired, so the start value never reaches the handler. A
        // null target gives a toggle with no handler.
        t.isOn = isOn;
        if (target != null) t.onValueChanged.AddPersistentCall(target, method);
        return t;
    }
    public static Slider Slider(string name, Transform parent, Object target, string method, float min = 0f, float max = 1f, float value = 0f)
    {
        Slider s = UI(name, parent, typeof(Slider)).GetComponent<Slider>();
        // The range is set before the value. With min 0, max 10 and value 5, setting the value
        // first would clamp it to the default maximum of 1. The handler is added afterwards, so
        // none of this calls it.
        s.minValue = min; s.maxValue = max; s.value = value;
        if (target != null) s.onValueChanged.AddPersistentCall(target, method);
        return s;
    }
    public static AudioClip Clip(string name, float length = 1f) { return new AudioClip(name, length); }
    public static Material Mat(string name) { return new Material(name); }
    // The built-in materials of one kind of gear, the same in Settings and the rides: Kite0..Kite2 and so on.
    public static Material[] Gear(string name) { return Many(3, i => Mat(name + i)); }
    /// <summary>
    /// Calls make with 0 through count - 1 in order and collects the results. A count of 0 gives an
    /// empty array.
    /// </summary>
    public static T[] Many<T>(int count, Func<int, T> make) { return Enumerable.Range(0, count).Select(make).ToArray(); }
    /// <summary>
    /// Returns the same object it marked, so the call can wrap a builder expression such as
    /// Prefab(RideFloat(...)).
    /// </summary>
    public static GameObject Prefab(GameObject go) { StandInPlayer.MakePrefab(go); return go; }
}
