/*
 * Keeps one language's texts in a static dictionary that every caller shares. LoadLanguage reads
 * the Resources text asset for an index into langNames and keeps each line that has a key before
 * its first '|'. It then sets the static flags that tell UISettings to redraw. Awake clears
 * allDone, and Start waits one frame before loading UISettings.defaultLanguage. GetText falls back
 * to the key itself when it has no entry, so a missing translation shows its key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the texts of a language from Resources/Languages/<Name>.txt (key|text lines) and gives them by key.
/// </summary>
public class LanguageManager : MonoBehaviour
{
    public static string[] langNames = new string[] { "English", "French", "German", "Italian", "Portuguese", "Spanish", "Russian", "Japanese", "Chinese", "Korean", "Arabic", "Hindi" };
    public static int loadedLang;
    public static bool allDone;

    static Dictionary<string, string> texts = new Dictionary<string, string>();

    void Awake()
    {
        allDone = false;
    }

    void Start()
    {
        StartCoroutine(LoadPickedLanguage());
    }

    // One frame later PlayIntroSound has picked UISettings.defaultLanguage.
    IEnumerator LoadPickedLanguage()
    {
        yield return null;
        yield return StartCoroutine(LoadLanguage(UISettings.defaultLanguage));
    }

    public static IEnumerator LoadLanguage(int lang)
    {
        TextAsset asset = Resources.Load<TextAsset>("Languages/" + langNames[lang]);

        texts.Clear();
        // Texts are cleared first, so keys from the previous language never linger. A line whose
        // '|' is missing or comes first is skipped, and a repeated key keeps its last text. The
        // '\r' left by Windows line ends is trimmed off the text.
        foreach (string line in asset.text.Split('\n'))
        {
            int bar = line.IndexOf('|');
            if (bar > 0)
                texts[line.Substring(0, bar)] = line.Substring(bar + 1).TrimEnd('\r');
        }

        loadedLang = lang;
        allDone = true;
        UISettings.changeMenuLanguage = true;
        UISettings.updateInterface = true;
        yield break;
    }

    public static string GetText(string key)
    {
        string text;
        if (key != null && texts.TryGetValue(key, out text))
            return text;
        return key;
    }
}
