/*
 * Sets the text of a Text control, or of a button's label, and activates it. Alignment is
 * MiddleRight when the loaded language is Arabic and defaultAlignArabic is true; otherwise
 * alignDefault is used.
 */
using UnityEngine;
using UnityEngine.UI;

public static class HelperUI
{
    public static void TextControl(Text textControl, string text, TextAnchor alignDefault = TextAnchor.MiddleLeft, bool defaultAlignArabic = true)
    {
        textControl.text = text;
        textControl.alignment = defaultAlignArabic && LanguageManager.langNames[LanguageManager.loadedLang] == "Arabic" ? TextAnchor.MiddleRight : alignDefault;

        textControl.gameObject.SetActive(true);
    }

    public static void ButtonControl(Button buttonControl, string text, TextAnchor alignDefault = TextAnchor.MiddleLeft, bool defaultAlignArabic = true)
    {
        // Expects the button's label Text on its first child.
        var labelButton = buttonControl.transform.GetChild(0).GetComponent<Text>();

        labelButton.text = text;
        labelButton.alignment = defaultAlignArabic && LanguageManager.langNames[LanguageManager.loadedLang] == "Arabic" ? TextAnchor.MiddleRight : alignDefault;

        labelButton.gameObject.SetActive(true);
    }
}
