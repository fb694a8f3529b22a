/*
 * Maps the language enum to short culture codes and to the language codes SmartLocalization takes,
 * and reloads the menu when the saved language changes. LanguageToUse mirrors
 * Settings.Instance.CurrentLanguage; Update compares the two each frame, and a difference triggers
 * the switch. CommandLineLanguage writes both at once, so it saves the choice without making
 * Update switch or reload.
 */
using Assets.Scripts.Utilities;
using InputSystem;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class LocalizationLanguageSelector : MonoBehaviour {

    public static AvailableLanguage LanguageToUse;




    /// <summary>
    /// Has one entry for each of the 15 enum values, so the lookups in GetCultureCode,
    /// GetLanguageCode and Update always find a record.
    /// </summary>
    private static Dictionary<AvailableLanguage, LanguageRecord> _cultureCode = new Dictionary<AvailableLanguage, LanguageRecord>
    {
            {AvailableLanguage.ENG,new LanguageRecord{ CultureCode = "EN",LanguageCode= "en-US"} },
            {AvailableLanguage.POL,new LanguageRecord{ CultureCode = "PL",LanguageCode= "pl-PL"} },
            {AvailableLanguage.FRA,new LanguageRecord{ CultureCode = "FR",LanguageCode= "fr-FR"} },
            {AvailableLanguage.DEU,new LanguageRecord{ CultureCode = "DE",LanguageCode= "de-DE"} },
            {AvailableLanguage.RUS,new LanguageRecord{ CultureCode = "RU",LanguageCode= "ru-RU"} },
            {AvailableLanguage.PRT,new LanguageRecord{ CultureCode = "PT",LanguageCode= "pt-BR"} },
            {AvailableLanguage.ITA,new LanguageRecord{ CultureCode = "IT",LanguageCode= "it-IT"} },
            {AvailableLanguage.CZE,new LanguageRecord{ CultureCode = "CZ",LanguageCode= "cs-CZ"} },
            {AvailableLanguage.HUN,new LanguageRecord{ CultureCode = "HU",LanguageCode= "hu-HU"} },
            {AvailableLanguage.SPA,new LanguageRecord{ CultureCode = "SP",LanguageCode= "es-ES"} },
            {AvailableLanguage.SVK,new LanguageRecord{ CultureCode = "SK",LanguageCode= "sk-SK"} },
            {AvailableLanguage.JPN,new LanguageRecord{ CultureCode = "JP",LanguageCode= "ja-JP"} },
            {AvailableLanguage.CHS,new LanguageRecord{ CultureCode = "ZHS",LanguageCode= "zh-CHS"} },
            {AvailableLanguage.CHT,new LanguageRecord{ CultureCode = "ZHT",LanguageCode= "zh-CHT"} },
            {AvailableLanguage.KRN,new LanguageRecord{ CultureCode = "KR",LanguageCode= "ko-KR"} },
    };

    /// <summary>
    /// Reverse of the culture codes above; a language added to one table must be added to the
    /// other.
    /// </summary>
    private static Dictionary<string, AvailableLanguage> culturecodeToLangEnum = new Dictionary<string, AvailableLanguage>
    {
            {"EN" ,AvailableLanguage.ENG},
            {"PL" ,AvailableLanguage.POL},
            {"FR" ,AvailableLanguage.FRA},
            {"DE" ,AvailableLanguage.DEU},
            {"RU" ,AvailableLanguage.RUS},
            {"PT" ,AvailableLanguage.PRT},
            {"IT" ,AvailableLanguage.ITA},
            {"CZ" ,AvailableLanguage.CZE},
            {"HU" ,AvailableLanguage.HUN},
            {"SP" ,AvailableLanguage.SPA},
            {"SK" ,AvailableLanguage.SVK},
            {"JP" ,AvailableLanguage.JPN},
           {"ZHS" ,AvailableLanguage.CHS},
            {"ZHT" ,AvailableLanguage.CHT},
            {"KR" ,AvailableLanguage.KRN},
    };
    public static AvailableLanguage convertCultureCodeToEnum(string cc)
    {
        // Case-sensitive, and the dictionary indexer throws KeyNotFoundException for a code not
        // listed.
        return culturecodeToLangEnum[cc];
    }
    public static void CommandLineLanguage(string cultureCode)
    {
        foreach (var av in _cultureCode)
        {
            // Compared without case, so "pl" matches "PL"; an unknown code changes and saves
            // nothing.
            if (av.Value.CultureCode.ToLower() == cultureCode.ToLower())
            {
                LanguageToUse = av.Key;
                Settings.Instance.CurrentLanguage = av.Key;
                Settings.Instance.TempLanguage = av.Key;
                Settings.Instance.SaveSettigs();
                return;
            }
        }
    }

    public static string GetCultureCode()
    {
        return _cultureCode[Settings.Instance.CurrentLanguage].CultureCode;
    }
    public static string GetLanguageCode()
    {
        return _cultureCode[Settings.Instance.CurrentLanguage].LanguageCode;
    }
    void Start()
    {
        // Syncing here keeps the first Update from reloading the menu.
        LanguageToUse = Settings.Instance.CurrentLanguage;
    }
    void Update()
    {
        if (LanguageToUse != Settings.Instance.CurrentLanguage)
        {
            // Updated first so the switch runs once per change, not every frame.
            LanguageToUse = Settings.Instance.CurrentLanguage;
            SmartLocalization.LanguageManager.Instance.ChangeLanguage(_cultureCode[LanguageToUse].LanguageCode);
            Settings.Instance.SaveSettigs();     
            // Reloads the menu scene so the new language is used.
            SceneManager.LoadScene("SHMenu");
        }
    }
    public class LanguageRecord {
        public string CultureCode { get; set; }
        public string LanguageCode { get; set; }
    }
    public enum AvailableLanguage {
        ENG, POL, FRA, DEU, RUS, PRT, ITA, CZE, HUN, SPA, SVK, JPN, CHS, CHT,KRN
    }
}
