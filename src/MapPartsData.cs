/*
 * Decides whether a named map object should be shown, using rules read once from the MapPartsData
 * JSON resource, one entry per object name. IsActive requires every rule the entry sets to pass:
 * dungeon cup year, boost, country level range, weekday, finished quest and current limited event.
 * A name with no entry is never shown. refBoost is set only when a boost-only object passes while
 * boost is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapPartsData : MonoBehaviour
{
	//------------------------------------------------------
	// 条件付きで表示物を表示する
	//------------------------------------------------------

	//----------------------
	public class Data
	{
		private string name;					// 表示オブジェクト(Hierarchy上の名前そのまま)
		private int countryLevelMin;			// その国発展度合いの最小値(Hierachyに表示されている番号を繰り上げた値)
		private int countryLevelMax;			// その国発展度合いの最大値
		private List<int> days;						// 曜日限定(1period = 1weak)
		private uint finishedQuestId;			// 指定したクエストを終了
		private bool whiteNight;				// ダンジョン大会
		private bool boost;						// ブーストの間
		private uint eventId;					// 限定イベント

		//----------------------
		public Data(string name, Dictionary<string,object> json)
		{	this.name = name;

			// Each missing key turns its rule off: 0 for the levels, quest and event, and false
			// for the flags.
			string key= "country_level_min";
			countryLevelMin		= json.ContainsKey(key) ? UnityUtility.ParseInt((string)json[key]) : 0;
			key				= "country_level_max";
			countryLevelMax		= json.ContainsKey(key) ? UnityUtility.ParseInt((string)json[key]) : 0;
			key				= "finished_quest_id";
			finishedQuestId		= json.ContainsKey(key) ? UnityUtility.ParseUInt((string)json[key]) : 0;
			key				= "white_night";	whiteNight	= json.ContainsKey(key) && UnityUtility.ParseBool((string)json[key]);
			key				= "boost";			boost		= json.ContainsKey(key) && UnityUtility.ParseBool((string)json[key]);
			key				= "event_id";
			eventId				= json.ContainsKey(key) ? UnityUtility.ParseUInt((string)json[key]) : 0U;

			days	= null;
			// Days comes from a comma list in which empty pieces are skipped and repeats are
			// dropped. With no key it stays null, meaning every day.
			key			= "days";
			string src	= !json.ContainsKey(key) ? null : (string)json[key];
			if (src != null)
			{	string[] sp = src.Split(',');
				if (sp != null)
				{	foreach(string n in sp)
					{	if (!string.IsNullOrEmpty(n))
						{	int	val = UnityUtility.ParseInt(n);
							if(days == null)
							{	days = new List<int>();
							}
							if (!days.Contains(val))
							{	days.Add(val);
							}
						}
					}
				}
			}
		}

		public string Name
		{	get { return name; }
		}
		public int CountryLevelMin
		{	get { return countryLevelMin; }
		}
		public int CountryLevelMax
		{	get { return countryLevelMax; }
		}
		public List<int> Days
		{	get { return days; }
		}
		public uint FinishedQuestId
		{	get { return finishedQuestId; }
		}
		public bool IsWhiteNight
		{	get { return whiteNight; }
		}
		public bool IsBoost
		{	get { return boost; }
		}
		public uint EventId
		{	get { return eventId; }
		}
	}

	private static List<Data> datas;

	//----------------------
	public static bool IsActive(string name, int countryLevel, int day, out bool refBoost)
	{
		refBoost = false;
		// Loaded on the first call only. A missing resource leaves the list empty, so every name
		// then returns false.
		if (datas == null)
		{	datas = new List<Data>();

			Dictionary<string, object>	jobj = ResourceLoad.Json("MapPartsData");
			if (jobj != null)
			{	foreach (string key in jobj.Keys)
				{	datas.Add(new Data(key, (Dictionary<string,object>)jobj[key]));
				}
			}
		}
		// Names are compared exactly as they are written in the JSON keys.
		Data data = datas.Find( (Data f) => { return f.Name.Equals(name); } );
		if (data != null)
		{
			// The event rule needs a current limited event record whose EventId equals the stored
			// one.
			MasterLimitedEvent	masterLimited = Master.GetLimitedEventRecord();
			// A CountryLevelMax of 0 skips the level check, minimum included, while min 2 with max
			// 4 lets levels 2 to 4 pass. Stored days are compared with day+1, so day 0 matches an
			// entry of 1.
			if (!data.IsWhiteNight || WorldData.SaveData.Today.IsDDCupYear)
			{	if (!data.IsBoost || WorldData.IsBoost)
				{	if (data.CountryLevelMax == 0 || (countryLevel >= data.CountryLevelMin && countryLevel <= data.CountryLevelMax))
					{	if (data.Days == null || data.Days.FindIndex((int f) => { return f == day+1; } ) >= 0)
						{	if (data.FinishedQuestId == 0 || WorldData.PlayerData.IsCompletedQuest(data.FinishedQuestId, false))
							{	if (data.EventId == 0 || (masterLimited != null && data.EventId == masterLimited.EventId))
								{	if (data.IsBoost && WorldData.IsBoost)
									{	refBoost = true;	// 特別なブーストだったらフラグを立てる
									}
									return true;
								}
							}
						}
					}
				}
			}
		}
		return false;
	}
}
