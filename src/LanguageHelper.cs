/*
 * Maps the device's system language, as reported by Unity, to an upper-case two-letter code
 * through a fixed switch table. EN is returned both for Unknown and for any language the switch
 * does not name.
 */
using UnityEngine;

public class LanguageHelper
{
	public static string Get2LetterISOCodeFromSystemLanguage()
	{
		SystemLanguage lang = UnityEngine.Application.systemLanguage;
		
		// Default stands for every SystemLanguage value without a case, so the method never
		// returns null or an empty string.
		string langCode = "EN";
		
		switch (lang)
		{
			case SystemLanguage.Afrikaans:
				langCode = "AF";
				break;
				
			case SystemLanguage.Arabic:
				langCode = "AR";
				break;
				
			case SystemLanguage.Basque:
				langCode = "EU";
				break;

			// Belarusian yields BY, not BE.
			case SystemLanguage.Belarusian:
				langCode = "BY";
				break;
				
			case SystemLanguage.Bulgarian:
				langCode = "BG";
				break;
				
			case SystemLanguage.Catalan:
				langCode = "CA";
				break;
				
			// Chinese gets a single ZH with no script distinction.
			case SystemLanguage.Chinese:
				langCode = "ZH";
				break;
				
			case SystemLanguage.Czech:
				langCode = "CS";
				break;
				
			case SystemLanguage.Danish:
				langCode = "DA";
				break;
				
			case SystemLanguage.Dutch:
				langCode = "NL";
				break;
				
			case SystemLanguage.English:
				langCode = "EN";
				break;
				
			case SystemLanguage.Estonian:
				langCode = "ET";
				break;
				
			case SystemLanguage.Faroese:
				langCode = "FO";
				break;
				
			case SystemLanguage.Finnish:
				langCode = "FI";
				break;
				
			case SystemLanguage.French:
				langCode = "FR";
				break;
				
			case SystemLanguage.German:
				langCode = "DE";
				break;
				
			case SystemLanguage.Greek:
				langCode = "EL";
				break;
				
			// Hebrew yields IW and Indonesian yields IN, not HE and ID; anything matched against
			// these codes must use the same spellings.
			case SystemLanguage.Hebrew:
				langCode = "IW";
				break;
				
			case SystemLanguage.Hungarian:
				langCode = "HU";
				break;
				
			case SystemLanguage.Icelandic:
				langCode = "IS";
				break;
				
			case SystemLanguage.Indonesian:
				langCode = "IN";
				break;
				
			case SystemLanguage.Italian:
				langCode = "IT";
				break;
				
			case SystemLanguage.Japanese:
				langCode = "JA";
				break;
				
			case SystemLanguage.Korean:
				langCode = "KO";
				break;
				
			case SystemLanguage.Latvian:
				langCode = "LV";
				break;
				
			case SystemLanguage.Lithuanian:
				langCode = "LT";
				break;
				
			case SystemLanguage.Norwegian:
				langCode = "NO";
				break;
				
			case SystemLanguage.Polish:
				langCode = "PL";
				break;
				
			case SystemLanguage.Portuguese:
				langCode = "PT";
				break;
				
			case SystemLanguage.Romanian:
				langCode = "RO";
				break;
				
			case SystemLanguage.Russian:
				langCode = "RU";
				break;
				
			// SerboCroatian gets one shared SH code.
			case SystemLanguage.SerboCroatian:
				langCode = "SH";
				break;
				
			case SystemLanguage.Slovak:
				langCode = "SK";
				break;
				
			case SystemLanguage.Slovenian:
				langCode = "SL";
				break;
				
			case SystemLanguage.Spanish:
				langCode = "ES";
				break;
				
			case SystemLanguage.Swedish:
				langCode = "SV";
				break;
				
			case SystemLanguage.Thai:
				langCode = "TH";
				break;
				
			case SystemLanguage.Turkish:
				langCode = "TR";
				break;
				
			case SystemLanguage.Ukrainian:
				langCode = "UK";
				break;

			// Unknown is named explicitly but gives the same EN as the default.
			case SystemLanguage.Unknown:
				langCode = "EN";
				break;
				
			case SystemLanguage.Vietnamese:
				langCode = "VI";
				break;
		}
		
		return langCode;
	}
}
