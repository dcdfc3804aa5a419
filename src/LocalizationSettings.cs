/*
 * Stores localization asset settings. GetLanguageEnum upper-cases a code and compares it with each
 * LanguageCode name, logging an error and returning EN when none matches.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationSettings : ScriptableObject
{
	public string[] sheetTitles;
	
	public bool useSystemLanguagePerDefault = true;
	public string defaultLangCode = "EN";

	public static LanguageCode GetLanguageEnum(string langCode)	{
		langCode = langCode.ToUpper();
		
		foreach(LanguageCode lcode in System.Enum.GetValues(typeof(LanguageCode))) {
			if(lcode+""==langCode)
				return lcode;
		}
		Debug.LogError("ERORR: There is no language: ["+langCode+"]");
		return LanguageCode.EN;	
	}
}
