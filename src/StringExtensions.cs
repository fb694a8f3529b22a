/*
 * Lets a string key be localized as key.Localize(), returning LanguageManager's text for it.
 */
using SmartLocalization;

public static class StringExtensions {

    public static string Localize(this string key)
    {
        return LanguageManager.Instance.GetTextValue(key);
    }

}
