// Stand-in for SmartLocalization.LanguageManager: the current language and its table of texts, read from
// Resources/Localization/<language code>.txt (one "key=value" a line, "\n" in a value for a line break).
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager languageManager);

    public class LanguageManager : MonoBehaviour
    {
        static LanguageManager instance;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null) instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
                return instance;
            }
        }

        public static bool HasInstance { get { return instance != null; } }

        public static void SetDontDestroyOnLoad()
        {
            if (instance != null) DontDestroyOnLoad(instance.gameObject);
        }

        public void ChangeLanguage(string languageCode)
        {
            texts.Clear();
            var table = Resources.Load<TextAsset>("Localization/" + languageCode);
            foreach (string line in table.text.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
            }
            OnChangeLanguage?.Invoke(this);
        }

        // A key the table lacks reads as itself.
        public string GetTextValue(string key) { return texts.TryGetValue(key, out string text) ? text : key; }
    }
}
