/*
 * Holds the current language as static state and maps it to a resource suffix and a folder name;
 * every value other than Japanese falls back to the English strings.
 */
using UnityEngine;

/// <summary>
/// Language settings.
/// </summary>
public static class LanguageSettings{

	public static Languages CurrentLanguage = Languages.English;

	public static string ResourceFooter{
		get{
			switch (CurrentLanguage){
				case Languages.Japanese: return "_jp";
				case Languages.English: default: return "_en";
			}
		}
	}

	public static string ResourceFolder{
		get{
			switch (CurrentLanguage){
				case Languages.Japanese: return "jp/";
				case Languages.English: default: return "en/";
			}
		}
	}

	public static bool IsJapanese{ get { return (CurrentLanguage == global::Languages.Japanese); } }
	public static bool IsEnglish{ get { return (CurrentLanguage == global::Languages.English); } }
}
