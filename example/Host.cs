// The host's commands: wait, hold, release, press, mouse, click, set, send, show, where (see README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    public static void Start()
    {
        // KITE_WEB is kept when it is already set. Otherwise it takes whatever WebStandIn.Start
        // returns for WebStandIn.DefaultRoot.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("KITE_WEB")))
            Environment.SetEnvironmentVariable("KITE_WEB", WebStandIn.Start(WebStandIn.DefaultRoot));
        // CameraControl saves shots under SpecialFolder.Personal, which Unity's runtime maps to HOME (.NET: ~/Documents).
        Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Environment.GetEnvironmentVariable("HOME"));
        // Registration comes before the first LoadScene, so "Splash" is a known scene name when it
        // is loaded.
        Scenes.Register();
        StandInPlayer.LoadScene("Splash");
    }

    public static void Quit() { StandInPlayer.Quit(); }

    public static void Wait(float seconds)
    {
        // Runs round(seconds × 60) frames of 1/60 s each, but never fewer than one. "wait 0.5"
        // runs 30 frames, while Wait(0) runs a single frame. Click, Set, Send and press use that
        // single frame to let the scene react.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds * 60)); i++)
        {
            StandInPlayer.Frame(1f / 60f);
            System.Threading.Thread.Sleep(1);
        }
    }

    // An active object by name, or the Button/Toggle whose label shows that text.
    public static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go != null) return go;
        // Fallback lookup. FindObjectsOfType sees only active objects, and the first Text whose
        // whole text equals the name is taken. The nearest Selectable above it (Button, Toggle,
        // Slider, Scrollbar) is preferred; failing that, the label itself is returned.
        Text label = Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.text == name);
        return label == null ? null : (label.GetComponentInParent<Selectable>()?.gameObject ?? label.gameObject);
    }

    public static void Command(string line)
    {
        // Splits only at the first run of spaces. "set Music Volume 0.8" gives command "set" and
        // rest "Music Volume 0.8". A blank line does nothing.
        string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        string rest = w.Length > 1 ? w[1] : "";
        // A handler reached through reflection throws TargetInvocationException, so its inner
        // exception is logged instead of the wrapper.
        try { Run(w[0], rest); }
        catch (Exception e) { Debug.LogException(e is TargetInvocationException ? e.InnerException : e); }
    }

    // A failing command is logged, as Unity's event system logs a failing handler, and the session goes on.
    static void Run(string command, string rest)
    {
        switch (command)
        {
            case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
            case "hold": Input.Hold(rest); break;
            case "release": Input.Release(rest); break;
            // The key is held for one frame and released for one frame, so the scene sees it down
            // and then up.
            case "press": Input.Hold(rest); Wait(0); Input.Release(rest); Wait(0); break;
            case "mouse":
                string[] xy = rest.Split(' ');
                // Only the stored position changes. Send reads it later for pointer messages.
                Input.mousePosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
                break;
            case "click": Click(rest); break;
            // Splits at the last space, so the name may contain spaces. A rest with no space makes
            // Substring throw, and Command logs that.
            case "set": Set(rest.Substring(0, rest.LastIndexOf(' ')), rest.Substring(rest.LastIndexOf(' ') + 1)); break;
            case "send": Send(rest.Split(' ')); break;
            case "show": Console.WriteLine(Show()); break;
            case "where":
                GameObject go = Need(rest);
                Console.WriteLine(rest + " at " + go.transform.position + " angles " + go.transform.eulerAngles);
                break;
            default: Console.WriteLine("Unknown command: " + command); break;
        }
    }

    /// <summary>
    /// Throws instead of returning null, so any command given a missing name ends in one logged
    /// ArgumentException.
    /// </summary>
    static GameObject Need(string name)
    {
        GameObject go = Find(name);
        if (go == null) throw new ArgumentException("No active object or label '" + name + "'");
        return go;
    }

    public static void Click(string name)
    {
        GameObject go = Need(name);
        // A Toggle raises onValueChanged only when its value changes, so clicking a toggle that is
        // already on runs no handler. An object with neither Toggle nor Button throws here, and
        // the error is logged.
        if (go.GetComponent<Toggle>() != null) go.GetComponent<Toggle>().isOn = true;
        else go.GetComponent<Button>().onClick.Invoke();
        Wait(0);
    }

    public static void Set(string name, string value)
    {
        GameObject go = Need(name);
        // Tries Slider, then Scrollbar, then Toggle. Floats parse with the invariant culture
        // ("0.5"), and toggles take "true" or "false".
        if (go.GetComponent<Slider>() != null) go.GetComponent<Slider>().value = float.Parse(value, CultureInfo.InvariantCulture);
        else if (go.GetComponent<Scrollbar>() != null) go.GetComponent<Scrollbar>().value = float.Parse(value, CultureInfo.InvariantCulture);
        else go.GetComponent<Toggle>().isOn = bool.Parse(value);
        Wait(0);
    }

    // send NAME MESSAGE [OTHER]: OTHER's collider for trigger messages, the mouse position for pointer messages.
    public static void Send(params string[] w)
    {
        object arg = null;
        // "send Rider OnTriggerEnter Goal" passes Goal's Collider as the argument. A line with
        // only a name has no w[1] and throws.
        if (w.Length > 2) arg = Need(w[2]).GetComponent<Collider>();
        else if (w[1].StartsWith("OnPointer")) arg = new PointerEventData(null) { position = Input.mousePosition };
        Need(w[0]).SendMessage(w[1], arg);
        Wait(0);
    }

    public static string Show()
    {
        // Prints "Scene Game", then one "Name: text" line per enabled Text with non-empty text.
        // Each Scrollbar's size follows on its own line, written with the invariant culture, e.g.
        // "scrollbarVertical: size 1".
        return "Scene " + SceneManager.GetActiveScene().name + "\n"
            + string.Join("\n", Object.FindObjectsOfType<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => t.name + ": " + t.text))
            + string.Concat(Object.FindObjectsOfType<Scrollbar>().Select(b => "\n" + b.name + ": size " + b.size.ToString(CultureInfo.InvariantCulture)));
    }
}
