/*
 * Looks up a fatigue amount for each action Type from the FatigueData JSON resource, which is
 * parsed once, on the first Value call, into a static dictionary.
 */
using System;
using System.Collections.Generic;

public static class FatigueData {

	public enum Type : int {
		Walk = 0,
		Run,
		Brushing,
		Milking,
		LadaFeed,
	}
	
	private static string fileNameFatigue{
		get { return "FatigueData"; }
	}

	private static Dictionary<Type,int> dicFatigues;
	
	public static int Value(Type fType) {
		
		if (dicFatigues == null) {
			Dictionary<string, object> jd = ResourceLoad.Json (fileNameFatigue);
			dicFatigues = new Dictionary<Type, int> ();
			foreach (KeyValuePair<string,object> kvp in jd) {
				// Entries whose key is not a Type name, or whose value is not an integer string,
				// are skipped; a type with no entry returns 0.
				try{
					dicFatigues[EnumUtility.Parse<Type> (kvp.Key)] = int.Parse ((string)kvp.Value);
				}catch{}
			}
		}
		
		if( dicFatigues != null && dicFatigues.ContainsKey(fType) ){
			return dicFatigues[fType];
		}
		return 0;
	}
}
