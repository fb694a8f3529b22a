using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {	
        public string localizedKey = "INSERT_KEY_HERE";
		Text textObject;
	
		void Start ()
		{
            textObject = GetComponent<Text>();
			
			// First add a callback 
			//  - [NOTE: having it in Start ensures that OnDestroy will be called properly, e.g. when you restart the same scene]
			LanguageManager languageManager = LanguageManager.Instance;			
			languageManager.OnChangeLanguage += OnChangeLanguage;
			
			// Call the language change function so inititial values will be loaded correctly
			OnChangeLanguage(languageManager);
		}
		
		void OnDestroy()
		{
			// Unsubscribes so a destroyed component isn't called on later language changes. This
			// is skipped when no manager exists.
			if(LanguageManager.HasInstance)
			{
				LanguageManager languageManager = LanguageManager.Instance;			
				languageManager.OnChangeLanguage -= OnChangeLanguage;			
			}
		}
		
		void OnChangeLanguage(LanguageManager languageManager)
		{
			// Reads through the global instance rather than the argument. The key's text replaces
			// whatever the Text shows.
			textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
		}
    }
}
