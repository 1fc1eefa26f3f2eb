/*
 * Converts Application.systemLanguage into a two-letter upper-case language code with a single
 * switch.
 */
using UnityEngine;

public static class LanguageUtils
{
    /// <summary>
    /// The ISO 639-1 code, upper case, of the device language; "EN" when it has none.
    /// </summary>
    public static string Get2LetterISOCodeFromSystemLanguage()
    {
        // Reads Application.systemLanguage on every call, so the result follows the device setting
        // at that moment.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Afrikaans: return "AF";
            case SystemLanguage.Arabic: return "AR";
            case SystemLanguage.Basque: return "EU";
            case SystemLanguage.Belarusian: return "BE";
            case SystemLanguage.Bulgarian: return "BG";
            case SystemLanguage.Catalan: return "CA";
            // All three Chinese values give ZH, so the code does not distinguish Simplified from
            // Traditional.
            case SystemLanguage.Chinese: return "ZH";
            case SystemLanguage.ChineseSimplified: return "ZH";
            case SystemLanguage.ChineseTraditional: return "ZH";
            case SystemLanguage.Czech: return "CS";
            case SystemLanguage.Danish: return "DA";
            case SystemLanguage.Dutch: return "NL";
            case SystemLanguage.Estonian: return "ET";
            case SystemLanguage.Faroese: return "FO";
            case SystemLanguage.Finnish: return "FI";
            case SystemLanguage.French: return "FR";
            case SystemLanguage.German: return "DE";
            case SystemLanguage.Greek: return "EL";
            case SystemLanguage.Hebrew: return "HE";
            case SystemLanguage.Hungarian: return "HU";
            case SystemLanguage.Icelandic: return "IS";
            case SystemLanguage.Indonesian: return "ID";
            case SystemLanguage.Italian: return "IT";
            case SystemLanguage.Japanese: return "JA";
            case SystemLanguage.Korean: return "KO";
            case SystemLanguage.Latvian: return "LV";
            case SystemLanguage.Lithuanian: return "LT";
            case SystemLanguage.Norwegian: return "NO";
            case SystemLanguage.Polish: return "PL";
            case SystemLanguage.Portuguese: return "PT";
            case SystemLanguage.Romanian: return "RO";
            case SystemLanguage.Russian: return "RU";
            // SerboCroatian gives SH, one code for the whole group.
            case SystemLanguage.SerboCroatian: return "SH";
            case SystemLanguage.Slovak: return "SK";
            case SystemLanguage.Slovenian: return "SL";
            case SystemLanguage.Spanish: return "ES";
            case SystemLanguage.Swedish: return "SV";
            case SystemLanguage.Thai: return "TH";
            case SystemLanguage.Turkish: return "TR";
            // UK is Ukrainian's language code here, not a country.
            case SystemLanguage.Ukrainian: return "UK";
            case SystemLanguage.Vietnamese: return "VI";
            // English, Unknown and any SystemLanguage value without a case here all give EN.
            default: return "EN";
        }
    }
}
