using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's text tables: Resources/Localization/&lt;language code&gt;.txt holds "key=text" lines
/// ("\n" in a text is a line break, '#' starts a comment line) and GetLocalized puts its arguments
/// in for {0}, {1}, ... A key a table lacks falls back to English, then to the key itself; a
/// language without a table reads English. The language follows SmartLocalization's
/// LanguageManager: on each OnChangeLanguage it becomes the one the game's settings chose
/// (LocalizationLanguageSelector.GetLanguageCode(), the code both callers of ChangeLanguage pass).
/// </summary>
public class LocalizationManager
{
    public const string DefaultLanguage = "en-US";

    static LocalizationManager instance;
    readonly Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>();

    public static LocalizationManager Instance
    {
        get
        {
            if (instance == null) instance = new LocalizationManager();
            return instance;
        }
    }

    LocalizationManager()
    {
        // A LanguageManager that already exists may have been switched before this table was first asked for.
        if (SmartLocalization.LanguageManager.HasInstance) Language = LocalizationLanguageSelector.GetLanguageCode();
        SmartLocalization.LanguageManager.Instance.OnChangeLanguage += manager => Language = LocalizationLanguageSelector.GetLanguageCode();
    }

    public string Language { get; set; } = DefaultLanguage;

    public string GetLocalized(string key, params string[] args)
    {
        string text;
        if (!Table(Language).TryGetValue(key, out text) && !Table(DefaultLanguage).TryGetValue(key, out text)) text = key;
        for (int i = 0; args != null && i < args.Length; i++) text = text.Replace("{" + i + "}", args[i]);
        return text;
    }

    Dictionary<string, string> Table(string language)
    {
        if (tables.TryGetValue(language, out Dictionary<string, string> table)) return table;
        table = new Dictionary<string, string>();
        var asset = Resources.Load<TextAsset>("Localization/" + language);
        if (asset != null)
            foreach (string line in asset.text.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0 && l[0] != '#'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) table[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
        return tables[language] = table;
    }
}
