/*
 * Returns localized text for a SystemText enum value, caching the loaded language file in static
 * fields and reloading it whenever the current language differs from the cached one.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SystemTextExt
{
	private static Dictionary<string,string> dicTexts = null;
	private static Languages dicLanguage;

	public static string GetText(this SystemText self)
	{
		if (dicTexts == null || dicLanguage != LanguageSettings.CurrentLanguage)
		{
			// If loading fails, the previous dictionary and dicLanguage stay as they were, so the
			// load is tried again on the next call.
			Dictionary<string,object> dicLoad = ResourceLoad.Json("SystemText" + LanguageSettings.ResourceFooter );
			if( dicLoad != null )
			{
				dicTexts = new Dictionary<string, string>();
				foreach(var data in dicLoad )
				{
					string text = (string)data.Value;
					if (text != null)
					{
						dicTexts[data.Key] = UnityUtility.ReplaceLineCode(text);
					}
				}
				dicLanguage = LanguageSettings.CurrentLanguage;
			}
		}
		if( dicTexts != null )
		{
			// Keys are the enum member names; an unknown key or a language file that was never
			// loaded gives null.
			string key = self.ToString();
			if( dicTexts.ContainsKey(key) )
			{
				return dicTexts[key];
			}
		}
		return null;
	}
}
