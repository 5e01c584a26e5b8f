/*
 * Fills placeholders written as $(key)$ in dinner dialogue for a given speaker. Convert pulls out
 * the first placeholder again and again. Actor keys and the birthday, funeral and marriage name
 * keys resolve to a person, whose name is rendered through ConvertMessage and TalkMessage. Any
 * other key is looked up in one dinner entry from a language-specific JSON resource;
 * findJsonDinner filters the entries by day or event condition, keeps the top priority tier and
 * picks one at random. A missing value rejects the whole message with null.
 */
using System.Collections.Generic;
using UnityEngine;

public class DinnerMessage
{
	public enum Condition
	{
		None = 0,
		Funeral = 1,
		BirthDay = 2,
		Marriage = 3,
		WhiteNight = 4
	}

	/// <summary>
	/// Cached entries sorted by ascending numeric id; this stays null while the resource is
	/// missing, so each access retries the load.
	/// </summary>
	private List<Dictionary<string, object>> listJsonDinner;

	private EventData evtData;

	/// <summary>
	/// Each top-level JSON key becomes the entry's "id", so every key must parse as an integer or
	/// the sort throws; keys "10" and "2" sort as 2, 10.
	/// </summary>
	private List<Dictionary<string, object>> loadJsonDinner
	{
		get
		{
			if (listJsonDinner == null)
			{
				Dictionary<string, object> dictionary = ResourceLoad.Json("DinnerMessage" + LanguageSettings.ResourceFooter);
				if (dictionary != null)
				{
					listJsonDinner = new List<Dictionary<string, object>>();
					foreach (KeyValuePair<string, object> item in dictionary)
					{
						Dictionary<string, object> dictionary2 = (Dictionary<string, object>)item.Value;
						dictionary2["id"] = item.Key;
						listJsonDinner.Add(dictionary2);
					}
					listJsonDinner.Sort(delegate(Dictionary<string, object> x, Dictionary<string, object> y)
					{
						int num = int.Parse((string)x["id"]);
						int num2 = int.Parse((string)y["id"]);
						return num - num2;
					});
				}
			}
			return listJsonDinner;
		}
	}

	/// <summary>
	/// Returns null when there is no event data or when no entry qualifies.
	/// </summary>
	private Dictionary<string, object> findJsonDinner
	{
		get
		{
			if (evtData != null)
			{
				string text = "condition";
				List<HumanData> list = null;
				List<Dictionary<string, object>> list2 = new List<Dictionary<string, object>>();
				foreach (Dictionary<string, object> item in loadJsonDinner)
				{
					// Entries without a condition always qualify.
					if (!item.ContainsKey(text))
					{
						list2.Add(item);
						continue;
					}
					string text2 = (string)item[text];
					try
					{
						// A numeric condition N matches when today's day value equals N-1, so "3"
						// matches ValueDay 2; non-numeric text throws here and falls through to
						// the enum parse.
						int num = int.Parse(text2);
						if (num - 1 == WorldData.SaveData.Today.ValueDay)
						{
							list2.Add(item);
						}
						continue;
					}
					catch
					{
					}
					Condition condition = Condition.None;
					try
					{
						condition = EnumUtility.Parse<Condition>(text2);
					}
					catch
					{
						// Condition text that is not a known enum name is treated like None, so
						// the entry qualifies.
						condition = Condition.None;
					}
					switch (condition)
					{
					case Condition.None:
						list2.Add(item);
						break;
					case Condition.Funeral:
						if (evtData.IsTodayFuneralFamily())
						{
							list2.Add(item);
						}
						break;
					case Condition.BirthDay:
						// Qualifies if any person found at the current area's family home has a
						// birthday today.
						list = evtData.ScanFamilyHome(evtData.CurrentArea);
						if (list != null && list.Count > 0)
						{
							foreach (HumanData item2 in list)
							{
								if (evtData.IsTodayBirthday(item2))
								{
									list2.Add(item);
									break;
								}
							}
						}
						break;
					case Condition.Marriage:
					{
						// Needs both partners in today's wedding schedule and one of them among
						// the scanned home members.
						WeddingData.Info today = WorldData.WeddingSchedules.Today;
						if (today != null && today.Male != null && today.Female != null)
						{
							list = evtData.ScanFamilyHome(evtData.CurrentArea);
							if (list != null && list.Count > 0)
							{
								foreach (HumanData item3 in list)
								{
									if (today.Male.ManId == item3.ManId || today.Female.ManId == item3.ManId)
									{
										list2.Add(item);
										break;
									}
								}
							}
						}
						break;
					}
					case Condition.WhiteNight:
						if (WorldData.SaveData.Today.IsWhiteNight)
						{
							list2.Add(item);
						}
						break;
					}
				}
				if (list2 != null && list2.Count > 0)
				{
					string keyPriority = "priority";
					// Sorts by descending priority, so every candidate needs a "priority" string
					// that parses as an int.
					list2.Sort((Dictionary<string, object> x, Dictionary<string, object> y) => int.Parse((string)y[keyPriority]) - int.Parse((string)x[keyPriority]));
					int num2 = 0;
					int num3 = int.Parse((string)list2[0][keyPriority]);
					// Counts the leading entries that share the top priority; with priorities 5,
					// 5, 3 this gives 2, and the random pick is bounded by that count.
					foreach (Dictionary<string, object> item4 in list2)
					{
						if (num2 != 0 && num3 != int.Parse((string)item4[keyPriority]))
						{
							break;
						}
						num2++;
					}
					if (num2 > 0)
					{
						return list2[UnityUtility.RangeRandom(0, num2)];
					}
					return list2[UnityUtility.RangeRandom(0, list2.Count)];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Maps placeholder keys to the actor names that evtData resolves to people.
	/// </summary>
	private static Dictionary<string, string> birthdayNames = new Dictionary<string, string>
	{
		{
			"Act00Name",
			"Actor00"
		},
		{
			"Act01Name",
			"Actor01"
		},
		{
			"Act02Name",
			"Actor02"
		},
		{
			"Act03Name",
			"Actor03"
		},
		{
			"Act04Name",
			"Actor04"
		},
		{
			"Act05Name",
			"Actor05"
		},
		{
			"Act06Name",
			"Actor06"
		},
		{
			"Act07Name",
			"Actor07"
		},
		{
			"Act08Name",
			"Actor08"
		},
		{
			"Act09Name",
			"Actor09"
		}
	};

	private static string headKey
	{
		get
		{
			return "$(";
		}
	}

	private static string footKey
	{
		get
		{
			return ")$";
		}
	}

	public DinnerMessage(EventData eDat)
	{
		evtData = eDat;
	}

	/// <summary>
	/// Returns the text between the first "$(" and the next ")$"; "Hi $(BDName)$!" gives "BDName",
	/// while "$()$" or an unclosed head gives null.
	/// </summary>
	private string getKeyword(string msg)
	{
		if (!string.IsNullOrEmpty(msg))
		{
			int num = msg.IndexOf(headKey);
			if (num >= 0)
			{
				int num2 = msg.IndexOf(footKey, num);
				num += 2;
				if (num2 > num)
				{
					return msg.Substring(num, num2 - num);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Children use "boy" or "girl" when the entry has it and fall back to "man" or "woman"; a null
	/// speaker, or one neither male nor female, gets null.
	/// </summary>
	private string getSpeakMsg(HumanData speaker, Dictionary<string, object> json)
	{
		if (speaker != null)
		{
			if (speaker.IsMale)
			{
				string key;
				if (speaker.IsChild)
				{
					key = "boy";
					if (json.ContainsKey(key))
					{
						return (string)json[key];
					}
				}
				string key2 = "man";
				if (json.ContainsKey(key2))
				{
					return (string)json[key2];
				}
			}
			else if (speaker.IsFemale)
			{
				string key3 = "girl";
				if (speaker.IsChild && json.ContainsKey(key3))
				{
					return (string)json[key3];
				}
				string key4 = "woman";
				if (json.ContainsKey(key4))
				{
					return (string)json[key4];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Only a living actor counts; a dead or missing actor lets the key fall through to the later
	/// checks and finally to the JSON lookup.
	/// </summary>
	private HumanData scanBirthdayNamesKey(string key)
	{
		if (!string.IsNullOrEmpty(key) && birthdayNames.ContainsKey(key))
		{
			HumanData actorHuman = evtData.GetActorHuman(birthdayNames[key]);
			if (actorHuman != null && actorHuman.IsLiving)
			{
				return actorHuman;
			}
		}
		return null;
	}

	public string Convert(HumanData speaker, string msg)
	{
		if (!string.IsNullOrEmpty(msg))
		{
			Dictionary<string, object> dictionary = null;
			string keyword;
			// Each pass replaces every occurrence of the found placeholder, so the loop ends once
			// none remain; a replacement that itself contains a placeholder is handled on a later
			// pass.
			while ((keyword = getKeyword(msg)) != null)
			{
				HumanData humanData = null;
				if ((humanData = scanBirthdayNamesKey(keyword)) != null)
				{
				}
				else if (keyword == "BDName")
				{
					// A birthday name needs a home member whose birthday is today, otherwise the
					// whole message is rejected.
					List<HumanData> homeMember = evtData.GetHomeMember();
					if (homeMember != null && homeMember.Count > 0)
					{
						humanData = homeMember.Find((HumanData member) => evtData.IsTodayBirthday(member));
					}
					if (humanData == null)
					{
						return null;
					}
				}
				else if (keyword == "FuneralName")
				{
					if (WorldData.SaveData.TodayDead != null && WorldData.SaveData.TodayDead.Data != null)
					{
						humanData = WorldData.SaveData.TodayDead.Data;
					}
					if (humanData == null)
					{
						return null;
					}
				}
				else if (keyword == "MarryName")
				{
					WeddingData.Info wed = WorldData.WeddingSchedules.Today;
					if (wed != null && wed.Male != null && wed.Female != null)
					{
						List<HumanData> homeMember2 = evtData.GetHomeMember();
						if (homeMember2 != null && homeMember2.Count > 0)
						{
							humanData = homeMember2.Find((HumanData m) => m.ManId == wed.Male.ManId || m.ManId == wed.Female.ManId);
						}
					}
					if (humanData == null)
					{
						return null;
					}
				}
				string oldValue = headKey + keyword + footKey;
				if (humanData != null)
				{
					// Renders the person's name as the speaker would say it via a "$(You)$"
					// template, then through TalkMessage, keeping the first result if the second
					// comes back empty.
					string text = ConvertMessage.Convert("$(You)$", speaker, humanData, false, false);
					if (string.IsNullOrEmpty(text))
					{
						return null;
					}
					string text2 = TalkMessage.Convert(text, speaker, humanData);
					if (string.IsNullOrEmpty(text2))
					{
						text2 = text;
					}
					msg = msg.Replace(oldValue, text2);
				}
				else
				{
					// The entry is chosen at most once per call, so all JSON keys in one message
					// come from the same entry; if none is found, the loop stops and msg is
					// returned with placeholders still in it.
					if (dictionary == null && (dictionary = findJsonDinner) == null)
					{
						break;
					}
					if (dictionary != null)
					{
						string key = keyword;
						if (dictionary.ContainsKey(key))
						{
							// Each key holds a sub-dictionary of speaker variants; a missing key
							// or variant rejects the message.
							string speakMsg = getSpeakMsg(speaker, (Dictionary<string, object>)dictionary[key]);
							if (string.IsNullOrEmpty(speakMsg))
							{
								return null;
							}
							msg = msg.Replace(oldValue, speakMsg);
						}
						else
						{
							return null;
						}
					}
				}
			}
		}
		return msg;
	}
}
