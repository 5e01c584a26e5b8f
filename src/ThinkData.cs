/*
 * Chooses and starts the next activity for each human or animal from a table of weighted rules
 * read once from the JSON resource "ThinkData". Each rule is a string-keyed dictionary of
 * conditions, an action, an optional goal and a "choice" weight. Selection narrows in three
 * stages. First, rules whose day or year does not fit today are dropped for everyone. Next, rules
 * failing a creature's tribe or personal tests are dropped and the rest are cached per id.
 * Finally, at each decision the local tests (hour, area, condition and so on) run before a
 * weighted random draw whose action is started on the creature, and ChoiceAndExecute falls back to
 * a free move when nothing starts; InitialyzeDaily must be called when the day changes, since the
 * daily lists are otherwise kept.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class ThinkData
{
	/// <summary>
	/// Condition keys tested once per day per human while building that human's cached rule list; a
	/// rule lacking a key simply skips that test.
	/// </summary>
	private static readonly string[] personalKeys =
	{
		"sex",
		"age",
		"day",
		"year",
		"job",
		"rank",
	};

	/// <summary>
	/// Condition keys tested at every decision against the human's cached rules, because hour,
	/// place, money, items, temperament and condition change during the day.
	/// </summary>
	private static readonly string[] localKeys =
	{
		"hour",
		"area",
		"gold",
		"item",
		"character",
		"condition",
	};

	/// <summary>
	/// Resource name passed to ResourceLoad.Json; the loaded table is shared by every instance.
	/// </summary>
	private const string fileThink = "ThinkData";
	/// <summary>
	/// Rule table keyed by rule id and shared by every instance. It stays null if the resource
	/// could not be loaded; each new instance then tries to load it again, and no rule is chosen
	/// while it is null.
	/// </summary>
	private static Dictionary<ushort, Dictionary<string, object>> dicOriginals = null;
	/// <summary>
	/// Ids of rules whose day and year fit today, built lazily by makeAllTodaysList; null means it
	/// has to be rebuilt.
	/// </summary>
	private List<ushort> listTodaysTable;
	/// <summary>
	/// Per-creature cache of rule ids that passed the daily tribe or personal tests, keyed by
	/// AnimalId for animals and by ManId for humans.
	/// </summary>
	private Dictionary<uint, ushort[]> eachTables;

	/// <summary>
	/// Values of a rule's "action" entry. Free, move, eat and clear are acted on for animals in
	/// randomChoice; all but eat and clear are acted on for humans in the action switch.
	/// </summary>
	private const string actionFree			= "free";
	private const string actionMove			= "move";
	private const string actionTalk			= "talk";
	private const string actionFishing		= "fishing";
	private const string actionFarm			= "farm";
	private const string actionEat			= "eat";
	private const string actionClear		= "clear";
	private const string actionGiveup		= "giveup";
	private const string actionEngage		= "engage";
	private const string actionHerb			= "herb";
	private const string actionDelivery		= "delivery";
	private const string actionMine			= "mine";
	private const string actionPickfree		= "pickfree";
	private const string actionMakeMedicine	= "makeMedicine";
	private const string actionMakeCraft	= "makeCraft";
	private const string actionMakePerfume	= "makePerfume";
	private const string actionLoom			= "loom";
	private const string actionPickupItem	= "pickupItem";
	private const string actionSmith		= "smith";
	private const string actionShearing		= "shearing";
	private const string actionShop			= "shop";

	/// <summary>
	/// Rule keys. The first twelve name conditions built by getCheckerInstance or the animal
	/// checkers; not, goal, action, talk and option modify or describe the rule's action.
	/// </summary>
	private const string checkerAge			= "age";
	private const string checkerDay			= "day";
	private const string checkerYear		= "year";
	private const string checkerHour		= "hour";
	private const string checkerArea		= "area";
	private const string checkerSex			= "sex";
	private const string checkerJob			= "job";
	private const string checkerRank		= "rank";
	private const string checkerGold		= "gold";
	private const string checkerItem		= "item";
	private const string checkerCharacter	= "character";
	private const string checkerCondition	= "condition";
	private const string checkerNot			= "not";
	private const string checkerGoal		= "goal";
	private const string checkerAction		= "action";
	private const string checkerTalk		= "talk";
	private const string checkerOption		= "option";

	/// <summary>
	/// Person a matching condition pointed at, left by testPersonal and testLocal. choiceThinkHuman
	/// reads it right after each testLocal call, so nothing may run between the two.
	/// </summary>
	private HumanData tmpTarget = null;

	public ThinkData()
	{
		// The table is loaded only by the first instance that finds it empty.
		if(dicOriginals == null) {
			Dictionary<string,object> json = ResourceLoad.Json(fileThink);
			if(json != null) {
				dicOriginals = new Dictionary<ushort, Dictionary<string, object>>();
				
				foreach(string strValue in json.Keys) {
					ushort value;
					// Keys that fail to parse, or that parse to 0, are dropped. For example,
					// "70000" overflows ushort and is dropped. As a result, no rule has id 0, the
					// value the choice methods return for nothing chosen.
					try {
						value = ushort.Parse(strValue);
					} catch {
						value = 0;
					}
					if(value != 0) {
						dicOriginals.Add(value, (Dictionary<string,object>)json[strValue]);
					}
				}
			}
		}

		// Each new instance starts with empty daily caches, even though the rule table is shared.
		InitialyzeDaily();
	}

	private string keyChoiceName { get{ return "choice";} }
	private string keyTribeName { get{ return "tribe";} }

	/// <summary>
	/// Picks one normal drop in the mob's current area at random. Returns null when the list is
	/// null or empty.
	/// </summary>
	public static DropData.DropInfo FindDropItem(AnimalData mob)
	{
		List<DropData.DropInfo> list = WorldData.DropData.ListNormal(mob.NowArea);
		if(list != null && list.Count > 0)
		{
			return list[UnityUtility.RangeRandom(0, list.Count)];
		}
		
		return null;
	}

	/// <summary>
	/// Returns a random food item in an Imu's area that is owned by some creature other than this
	/// one (Owner nonzero and not its AnimalId). Non-Imu mobs and areas without such food give
	/// null. randomChoice and keyConditionA use it to decide whether eating is possible.
	/// </summary>
	public static DropData.DropInfo FindImuFoods(AnimalData mob)
	{
		if(mob.Tribe != AnimalData.TribeCode.Imu)
		{
			return null;
		}

		List<DropData.DropInfo> imuFoods = WorldData.DropData.FindImuFood(mob.NowArea);
		if(imuFoods.Count <= 0)
		{
			return null;
		}
		
		List<DropData.DropInfo> list = imuFoods.FindAll( delegate(DropData.DropInfo a) {
			if(a.Owner != 0 && a.Owner != mob.AnimalId)
			{
				return true;
			}
			return false;
		});
		
		if(list != null && list.Count > 0)
		{
			return list[UnityUtility.RangeRandom(0, list.Count)];
		}
		
		return null;
	}

	/// <summary>
	/// Maps a personal or local condition key to its checker, passing the raw value string for the
	/// checker to split into header, command and footer; unknown keys give null.
	/// </summary>
	private sepKeyword getCheckerInstance(string checker, string val, bool notFlag = false)
	{
		if(checker != null)
		{
			switch(checker)
			{
			case checkerAge:		return new keyAge(val, notFlag);
			case checkerDay:		return new keyDay(val, notFlag);
			case checkerYear:		return new keyYear(val, notFlag);
			case checkerHour:		return new keyHourH(val, notFlag);
			case checkerArea:		return new keyAreaH(val, notFlag);
			case checkerSex:		return new keySex(val, notFlag);
			case checkerJob:		return new keyJob(val, notFlag);
			case checkerRank:		return new keyRank(val, notFlag);
			case checkerGold:		return new keyGold(val, notFlag);
			case checkerItem:		return new keyItem(val, notFlag);
			case checkerCharacter:	return new keyCharacter(val, notFlag);
			case checkerCondition:	return new keyConditionH(val, notFlag);
			}
		}
		return null;
	}

	/// <summary>
	/// Daily personal test for a human. A rule naming a tribe other than Human is rejected; then
	/// each personal key present must pass. The rule's "not" entry applies to every key in it.
	/// Rules without any personal key pass.
	/// </summary>
	private bool testPersonal(manMng mng, Dictionary<string,object> json)
	{
		if(json.ContainsKey(keyTribeName))
		{
			string valTribe = (string)json[keyTribeName];
			if(valTribe != AnimalData.TribeCode.Human.ToString())
			{
				return false;
			}
		}

		// Reset to the human, so tmpTarget only names someone else when a checker matched another
		// person, such as a child.
		tmpTarget = mng.Me;
		for(int i=0; i<personalKeys.Length; i++)
		{
			string key = personalKeys[i];
			if(json.ContainsKey(key))
			{
				string val = (string)json[key];
				bool notFlag = false;
				// bool.Parse throws on anything other than true or false text, so "not" must hold
				// one of those.
				if(json.ContainsKey(checkerNot) && bool.Parse((string)json[checkerNot]))
				{
					notFlag = true;
				}
				
				// Every personal key has a checker in getCheckerInstance, so checker is never null
				// here.
				sepKeyword checker = getCheckerInstance(key, val, notFlag);
				if(! checker.IsTrue(mng))
				{
					return false;
				}
				
				// Only a match on someone other than the human moves tmpTarget; when several keys
				// match others, the last one wins.
				if(checker.CurrentHuman.ManId != mng.Me.ManId)
				{
					tmpTarget = checker.CurrentHuman;
				}
			}
		}
		
		return true;
	}

	/// <summary>
	/// Per-decision test of the local keys, with the same rules as testPersonal but without the
	/// tribe check. It leaves in tmpTarget the last other person a checker matched.
	/// </summary>
	private bool testLocal(manMng mng, Dictionary<string,object> json)
	{
		tmpTarget = mng.Me;
		for(int i=0; i<localKeys.Length; i++)
		{
			string key = localKeys[i];
			if(json.ContainsKey(key))
			{
				string val = (string)json[key];
				bool notFlag = false;
				if(json.ContainsKey(checkerNot) && bool.Parse((string)json[checkerNot]))
				{
					notFlag = true;
				}
				
				sepKeyword checker = getCheckerInstance(key, val, notFlag);
				
				if(! checker.IsTrue(mng))
				{
					return false;
				}

				if(checker.CurrentHuman.ManId != mng.Me.ManId)
				{
					tmpTarget = checker.CurrentHuman;
				}
			}
		}
		
		return true;
	}

	private bool testImuThink(ImuData imu, Dictionary<string, object> json)
	{
		return true;
	}

	/// <summary>
	/// Tribe test, plus the area, hour and condition tests when daily is false. Animal rules must
	/// name a tribe equal to the mob's tribe name, and a rule without "tribe" never applies to
	/// animals. With daily true only the tribe is checked; makeMyTodaysListAnimal uses that mode to
	/// build the per-animal cache.
	/// </summary>
	private bool testAnimalThink(AnimalData mob, Dictionary<string,object> json, bool daily)
	{
		if(json.ContainsKey(keyTribeName))
		{
			string valTribe = (string)json[keyTribeName];
			if(valTribe != mob.Tribe.ToString())
			{
				return false;
			}
		}
		else
		{
			return false;
		}

		if(daily == false)
		{
			// Here "not" is parsed once and shared by the area, hour and condition tests.
			bool notFlag = false;
			if(json.ContainsKey(checkerNot))
			{
				notFlag = bool.Parse((string)json[checkerNot]);
			}
			
			if(json.ContainsKey(checkerArea))
			{
				string val = (string)json[checkerArea];
				keyAreaA area = new keyAreaA(mob, val, notFlag);
				if(! area.IsTrue())
				{
					return false;
				}
			}
			
			if(json.ContainsKey(checkerHour))
			{
				string val = (string)json[checkerHour];
				keyHourA hour = new keyHourA(val, notFlag);
				if(! hour.IsTrue())
				{
					return false;
				}
			}

			if(json.ContainsKey(checkerCondition))
			{
				string val = (string)json[checkerCondition];
				keyConditionA condition = new keyConditionA(val, notFlag);
				if(! condition.IsTrue(mob))
				{
					return false;
				}
			}
			
			// For an Imu, the result of testImuThink is returned once the shared tests pass.
			if(mob.Tribe == AnimalData.TribeCode.Imu)
			{
				return testImuThink(mob.GetImu, json);
			}
		}

		return true;
	}
					
	/// <summary>
	/// Builds the day's rule list and a fresh per-creature cache, and returns true only when it did
	/// so; it returns false when the table is missing or the list already exists. A "day" entry is
	/// a bitmask over ValueDay: "6" has bits 1 and 2 set, so the rule survives only on days 1 and
	/// 2. "day" takes precedence, and "year" is only looked at when "day" is absent.
	/// </summary>
	private bool makeAllTodaysList()
	{
		if(dicOriginals != null && listTodaysTable == null)
		{
			listTodaysTable = new List<ushort>();
			eachTables = new Dictionary<uint, ushort[]>();

			foreach(KeyValuePair<ushort, Dictionary<string,object>> line in dicOriginals)
			{
				Dictionary<string,object> json = line.Value;
				
				if( json.ContainsKey(checkerDay) )
				{
					// A day value that does not parse counts as BitAllDays (bits 0 to 29), so the
					// rule is kept on any day in that range.
					uint bitDay = obj2uint(json[checkerDay], keyDay.BitAllDays);
					if( (bitDay & (1 << WorldData.SaveData.Today.ValueDay)) == 0 )
					{
						continue;
					}
				}
				else if( json.ContainsKey(checkerYear) )
				{
					// Compares against the raw string, so "DD" here must be the whole value, with
					// no header or footer.
					if( (string)json[checkerYear] == keyYear.ValueDD )
					{
						if(WorldData.SaveData.Today.IsDDCupYear == false)
						{
							continue;
						}
					}
					else
					{
						// Passing today's year as the fallback makes an unparsable year value
						// match. For example, "my-2" with today's year 5 gives 5 and keeps the
						// rule, while a plain "3" keeps the rule only in year 3.
						uint val = (uint)WorldData.SaveData.Today.ValueYear;
						uint bitYear = obj2uint(json[checkerYear], val);
						if(bitYear != val)
						{
							continue;
						}
					}
				}
				
				listTodaysTable.Add(line.Key);
			}
			
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Casts the JSON value to string and parses it as uint, returning err when parsing throws;
	/// "12" gives 12 and "x" gives err.
	/// </summary>
	private uint obj2uint(object obj, uint err)
	{
		string str = (string)obj;
		uint val = 0;
		try
		{
			val = uint.Parse(str);
		}
		catch
		{
			val = err;
		}

		return val;
	}

	/// <summary>
	/// Fills eachTables for this animal with today's rules whose tribe matches. It returns false
	/// only when it has just built today's list and that list is empty or could not be built. An
	/// empty per-animal result is still cached and returns true.
	/// </summary>
	private bool makeMyTodaysListAnimal(AnimalData mob)
	{
		if(listTodaysTable == null)
		{
			if(makeAllTodaysList() == false)
			{
				return false;
			}
			
			if(listTodaysTable == null || listTodaysTable.Count == 0)
			{
				return false;
			}
		}

		List<ushort> tmpList = new List<ushort>();
		foreach(ushort eid in listTodaysTable)
		{
			Dictionary<string, object> json = dicOriginals[eid];
			if( testAnimalThink(mob, json, true) )
			{
				tmpList.Add(eid);
			}
		}
		
		// Caching even an empty array stops this animal's list from being rebuilt until
		// InitialyzeDaily.
		eachTables[mob.AnimalId] = tmpList.ToArray();
		return true;
	}

	/// <summary>
	/// Human counterpart of makeMyTodaysListAnimal; it filters today's rules with testPersonal and
	/// caches the surviving ids under ManId.
	/// </summary>
	private bool makeMyTodaysListHuman(manMng mng)
	{
		if(listTodaysTable == null)
		{
			if(makeAllTodaysList() == false)
			{
				return false;
			}
				
			if(listTodaysTable == null || listTodaysTable.Count == 0)
			{
				return false;
			}
		}
		
		List<ushort> tmpList = new List<ushort>();
		foreach(ushort eid in listTodaysTable)
		{
			Dictionary<string, object> json = dicOriginals[eid];
			if( testPersonal(mng, json) )
			{
				tmpList.Add(eid);
			}
		}
		
		eachTables[mng.Me.ManId] = tmpList.ToArray();
		return true;
	}
	
	/// <summary>
	/// Runs the full tests on this animal's cached rules, collects the weights of those that pass,
	/// and hands them to randomChoice, which also starts the action. Returns the started rule id or
	/// 0.
	/// </summary>
	private ushort choiceThinkAnimal(AnimalData mob)
	{
		// eachTables is null after InitialyzeDaily. It is made here so the ContainsKey check
		// works; makeAllTodaysList may then replace it with a fresh one.
		if(eachTables == null)
		{
			eachTables = new Dictionary<uint, ushort[]>();
		}

		if( ! eachTables.ContainsKey(mob.AnimalId) )
		{
			if(makeMyTodaysListAnimal(mob) == false)
			{
				return 0;
			}
		}
		
		ushort[] actionTables = eachTables[mob.AnimalId];
		List<int> choiceRate = new List<int>();
		List<ushort> choiceIds = new List<ushort>();
		int total = 0;

		foreach(ushort eid in actionTables)
		{
			Dictionary<string, object> json = dicOriginals[eid];
			if( ! testAnimalThink(mob, json, false) )
			{
				continue;
			}
			// Weight from "choice", 1 when absent; int.Parse throws on a non-numeric weight.
			int choice = !json.ContainsKey(keyChoiceName) ? 1 : int.Parse((string)json[keyChoiceName]);
			choiceRate.Add(choice);
			total += choice;
			choiceIds.Add(eid);
		}

		return randomChoice(mob, total, choiceRate, choiceIds);
	}

	/// <summary>
	/// Weighted draw: count is taken from RangeRandom(0, total), and each rate is subtracted in
	/// order until count drops to zero or below. With rates 2 and 3, count 1 picks the first
	/// (1-2=-1) and count 4 picks the second (4-2=2, 2-3=-1). If the picked action cannot start,
	/// the loop goes on with count still at or below zero, so for non-negative rates each later
	/// entry is tried in turn. Returns the started id or 0.
	/// </summary>
	private ushort randomChoice(AnimalData mob, int total, List<int> choiceRate, List<ushort> choiceId)
	{
		if(total > 0)
		{
			int count = UnityUtility.RangeRandom(0, total);
			int list = 0;
			foreach(int rate in choiceRate)
			{
				count -= rate;
				if(count <= 0)
				{
					ushort eid = choiceId[list];
					Dictionary<string, object> json = dicOriginals[eid];
					
					// The goal, when given, is resolved before the action; the area stays unknown
					// when the rule has no goal.
					AreaName area = AreaName.unknown;
					if(json.ContainsKey(checkerGoal))
					{
						string goal = (string)json[checkerGoal];
						area = keyGoal.Choice(goal, mob);
					}
					
					if(json.ContainsKey(checkerAction))
					{
						string action = (string)json[checkerAction];
						// Free passes the goal, possibly unknown, straight to StartFreeMove; move
						// needs a goal that AreaNameExt.IsEnable accepts.
						if(action == actionFree)
						{
							if(mob.StartFreeMove(area))
							{
								return eid;
							}
						}
						else if(action == actionMove)
						{
							if(AreaNameExt.IsEnable(area))
							{
								if(mob.StartFreeMove(area))
								{
									return eid;
								}
							}
						}
						else if(action == actionEat)
						{
							// Eating is only for an Imu and only when FindImuFoods finds food. The
							// found item just decides whether to start, since StartPickupItem
							// takes no argument.
							if(mob.IsImu)
							{
								DropData.DropInfo imuFood = FindImuFoods(mob);
								if(imuFood != null)
								{
									if(mob.StartPickupItem())
									{
										return eid;
									}
								}
							}
						}
						else if(action == actionClear)
						{
							// Clear is only for the sacred beast: in the orchard it starts
							// clearing, and elsewhere it first moves to the orchard.
							if(mob.Tribe == AnimalData.TribeCode.SacredBeast)
							{
								if(AreaNameExt.IsEqual(mob.NowArea, AreaName.area_orchard))
								{
									if(mob.StartClearMove())
									{
										return eid;
									}
								}
								else
								{
									if(mob.StartFreeMove(AreaName.area_orchard))
									{
										return eid;
									}
								}
							}
						}
					}
				}
				list++;
			}
		}

		return 0;
	}

	/// <summary>
	/// Human decision. Special states come first and return fixed codes without running any rule: 1
	/// for a dead player view, 2 for critical condition, 3 for a baby. Otherwise it builds or
	/// reuses the human's cached rules and runs testLocal on each. It records weight, id and
	/// tmpTarget per candidate, then draws by weight and executes the pick.
	/// </summary>
	private ushort choiceThinkHuman(HumanData man)
	{
		HumanData deadMan;
		if(man.IsDeadViewPC)
		{
			deadMan = man.GetDeadPlayer;
			if(deadMan != null)
			{
				// At the dead player's home area the human wanders freely; elsewhere it heads for
				// the dead player's bed area. Code 1 is returned in every case, even when no dead
				// player is found.
				if(deadMan.TestHome(man.NowArea))
				{
					man.StartFreeMove(AreaName.unknown);
				}
				else
				{
					man.StartFreeMove(deadMan.BedArea);
				}
			}
			
			return 0x0001;
		}
		
		if(man.IsCriticalCondition)
		{
			man.GoHome();
			return 0x0002;
		}
		
		if(man.IsHaveBaby)
		{
			man.GoHome();
			return 0x0003;
		}


		// A new manMng is made per decision, so its cached relative lists last only for this call.
		manMng mng = new manMng(man);
		if(eachTables == null)
		{
			eachTables = new Dictionary<uint, ushort[]>();
		}
		
		if( ! eachTables.ContainsKey(man.ManId) )
		{
			if(makeMyTodaysListHuman(mng) == false)
			{
				return 0;
			}
		}
		
		ushort[] actionTables = eachTables[man.ManId];
		List<int> choiceRate = new List<int>();
		List<ushort> choiceIds = new List<ushort>();
		List<HumanData> choiceMen = new List<HumanData>();
		int total = 0;

		foreach(ushort eid in actionTables)
		{
			Dictionary<string, object> json = dicOriginals[eid];
			if( ! testLocal(mng, json) )
			{
				continue;
			}
			int choice = !json.ContainsKey(keyChoiceName) ? 1 : int.Parse((string)json[keyChoiceName]);
			choiceRate.Add(choice);
			total += choice;
			// tmpTarget is read here because testLocal has just set it for this rule.
			choiceMen.Add(tmpTarget);
			choiceIds.Add(eid);
		}
		
		if(total > 0)
		{
			// count is drawn from RangeRandom(0, total+1). With rates 2 and 3 (total 5), a count
			// of 0, 1 or 2 selects the first and 3, 4 or 5 the second.
			int count = UnityUtility.RangeRandom(0, total+1);
			for(int i=0; i<choiceRate.Count; i++)
			{
				int rate = choiceRate[i];
				count -= rate;
				if(count <= 0)
				{
					ushort actId = choiceIds[i];
					HumanData actMan = choiceMen[i];

					if( choiceThinkHuman(man, actId, actMan) )
					{
						return actId;
					}

					// When the chosen action cannot start, that candidate is removed, its weight
					// taken off total, count redrawn, and the scan restarted from index 0 (i = -1
					// before i++). The loop ends when a pass finishes without a pick or no entries
					// remain, and 0 is returned.
					choiceRate.RemoveAt(i);
					choiceIds.RemoveAt(i);
					choiceMen.RemoveAt(i);
					total -= rate;
					
					count = UnityUtility.RangeRandom(0, total+1);
					i = -1;
				}
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Starts the chosen rule's action for man and reports whether it started. selectedMan arrives
	/// as the person the rule's conditions matched and is used as the talk partner unless the
	/// "talk" entry names another.
	/// </summary>
	private bool choiceThinkHuman(HumanData man, ushort selectedId, HumanData selectedMan)
	{
		Dictionary<string, object> json = dicOriginals[selectedId];
		
		if(json.ContainsKey(checkerAction))
		{
			string action = (string)json[checkerAction];

			switch(action)
			{
			case actionTalk:
				// A "talk" value of pc always switches to the player; date and lover replace the
				// partner only when that person is found. Any other value, or a miss, keeps the
				// matched person.
				if(json.ContainsKey(actionTalk))
				{
					string selected = (string)json[actionTalk];
					if(selected == "pc")
					{
						selectedMan = WorldData.PlayerData;
					}
					else if(selected == "date")
					{
						if(man.TodayDate != null)
						{
							selectedMan = man.TodayDate.Data;
						}
					}
					else if(selected == "lover")
					{
						// Falls back to NewLoverInFriends when GetAllLover gives none, and skips a
						// lover for whom IsAlreadyTalk is true.
						HumanData lover = man.GetAllLover;
						if(lover == null)
						{
							lover = man.NewLoverInFriends;
						}
						
						if(lover != null)
						{
							if(! man.IsAlreadyTalk(lover))
							{
								selectedMan = lover;
							}
						}
					}
				}
				else
				{
					selectedMan = man.SelectTalkFriend();
				}
				return man.StartTalkMove(selectedMan);
			case actionFishing:		return man.StartFishingMove(AreaName.unknown);
			case actionFree:		return man.StartFreeMove(AreaName.unknown);
			case actionMove:
				{
					// Move needs the goal to resolve to a known area; a missing goal, or one
					// resolving to unknown, fails the rule.
					AreaName area = AreaName.unknown;
					if(json.ContainsKey(checkerGoal))
					{
						string goal = (string)json[checkerGoal];
						area = keyGoal.Choice(goal, man);
					}
					if(area != AreaName.unknown)
					{
						if(man.StartFreeMove(area))
						{
							return true;
						}
					}
					return false;
				}
			case actionFarm:
				{
					// The "option" string goes to StartFarmMove as is, or null when absent.
					string fade = null;
					if(json.ContainsKey(checkerOption))
					{
						fade = (string)json[checkerOption];
					}
					return man.StartFarmMove(fade);
				}
			case actionGiveup:
				{
					// The partner is replaced. A holder of one of the four temple posts talks to
					// the candidate from the matching Scan property; anyone else, or a post with
					// no candidate, fails.
					selectedMan = null;
					if(WorldData.Companys.Temples.WhoPriestMaster == man.ManId)
					{
						selectedMan = WorldData.Companys.Temples.ScanNewPriestMasterCandidate;
					}
					else if(WorldData.Companys.Temples.WhoMikoMaster == man.ManId)
					{
						selectedMan = WorldData.Companys.Temples.ScanNewMikoMasterCandidate;
					}
					else if(WorldData.Companys.Temples.WhoPriestSlave == man.ManId)
					{
						selectedMan = WorldData.Companys.Temples.ScanNewPriestSlaveCandidate;
					}
					else if(WorldData.Companys.Temples.WhoMikoSlave == man.ManId)
					{
						selectedMan = WorldData.Companys.Temples.ScanNewMikoSlaveCandidate;
					}

					if(selectedMan != null)
					{
						if(man.StartTalkMove(selectedMan))
						{
							return true;
						}
					}
					return false;
				}
			case actionEngage:
				// Engage works only for someone who wants to marry or has an old lover, and only
				// from the two slave posts, each talking to its candidate successor.
				if(man.IsWantMarryFlag || man.GetOldLover != null)
				{
					selectedMan = null;
					if(WorldData.Companys.Temples.WhoPriestSlave == man.ManId)
					{
						selectedMan = WorldData.Companys.Temples.ScanNewPriestSlaveCandidate;
					}
					else if(WorldData.Companys.Temples.WhoMikoSlave == man.ManId)
					{
						selectedMan = WorldData.Companys.Temples.ScanNewMikoSlaveCandidate;
					}

					if(selectedMan != null)
					{
						if(man.StartTalkMove(selectedMan))
						{
							return true;
						}
					}
				}
				return false;
			case actionHerb:			return man.StartGetHerb(AreaName.unknown);
			case actionMine:			return man.StartGetMine(AreaName.unknown);
			case actionPickfree:		return man.StartPickupFree(AreaName.unknown);
			case actionDelivery:
				// Without a goal the switch breaks and the method returns false.
				if(json.ContainsKey(checkerGoal))
				{
					string goal = (string)json[checkerGoal];
					return man.StartDelivery(keyGoal.Choice(goal,man));
				}
				break;
			case actionMakeMedicine:	return man.StartMakeMedicine();
			case actionMakeCraft:		return man.StartMakeCraft();
			case actionMakePerfume:		return man.StartMakePerfume();
			case actionLoom:			return man.StartLoom();
			case actionPickupItem:
				{
					// Only starts when ListAreaNormal reports at least one area with normal drops.
					List<AreaName> list = WorldData.DropData.ListAreaNormal();
					if(list != null && list.Count > 0)
					{
						if(man.StartPickupItem())
						{
							return true;
						}
					}
					return false;
				}
			case actionSmith:
				// While WorldData.IsSkipping, the weapon powerup is applied at once and false is
				// returned, so the caller removes this rule and draws another.
				if(WorldData.IsSkipping)
				{
					man.PowerupWeaponNPC();
				}
				else
				{
					if(man.StartSmith())
					{
						return true;
					}
				}
				return false;
				
			case actionShearing:		return man.StartShearing(AreaName.unknown);
			case actionShop:
				{
					// The option is parsed with UnityUtility.ParseInt as a store number, 0 when
					// absent.
					int store = 0;
					if(json.ContainsKey(checkerOption))
					{
                        store = UnityUtility.ParseInt((string)json[checkerOption]);
					}
					return man.StartShop(store);
				}
			}
		}
		
		return false;
	}
							
	/// <summary>
	/// Entry point: humans go through the human rule path and every other tribe through the animal
	/// path. If nothing started (id 0), a free move to no set area is tried, and 0xffff is returned
	/// on success; otherwise 0 is returned.
	/// </summary>
	public ushort ChoiceAndExecute(AnimalData mob)
	{
		ushort eventId;
		switch(mob.Tribe)
		{
		case AnimalData.TribeCode.Human:
			eventId = choiceThinkHuman(mob.GetHuman);
			break;
		default:
			eventId = choiceThinkAnimal(mob);
			break;
		}

		if(eventId == 0)
		{
			if(mob.StartFreeMove(AreaName.unknown))
			{
				return 0xffff;
			}
		}

		return eventId;
	}

	/// <summary>
	/// Returns the rule dictionary for a chosen id, or null for 0 or an id not in the table.
	/// </summary>
	private Dictionary<string,object> pickupOriginalJson(ushort actId)
	{
		if(actId != 0 && dicOriginals.ContainsKey(actId))
		{
			Dictionary<string,object> oriJson = (Dictionary<string,object>)dicOriginals[actId];
			return oriJson;
		}

		return null;
	}

	/// <summary>
	/// Clears the day's rule list and every per-creature cache, so the next decision rebuilds them
	/// against the current date.
	/// </summary>
	public void InitialyzeDaily()
	{
		listTodaysTable = null;
		eachTables = null;
	}

	/// <summary>
	/// Resolves the people a condition may refer to, relative to one human, caching each relation
	/// on first use for the life of the instance.
	/// </summary>
	protected class manMng
	{
		public const string HeaderMy = "my";
		public const string HeaderChild = "child";
		public const string HeaderSon = "son";
		public const string HeaderDaughter = "daughter";
		public const string HeaderHusband = "husband";
		public const string HeaderParents = "parents";
		public const string HeaderMama = "mama";
		public const string HeaderPapa = "papa";
		public const string HeaderFamily = "family";
		public const string HeaderLover = "lover";
		HumanData baseMan = null;
		HumanData husband = null;
		List<HumanData> listChildren = null;
		List<HumanData> listSon = null;
		List<HumanData> listDaughter = null;
		List<HumanData> listParents = null;
		HumanData mother = null;
		HumanData father = null;
		List<HumanData> listFamily = null;
		HumanData lover = null;
		
		/// <summary>
		/// Marks single-person relations already looked up, so a null result (no husband, lover,
		/// mother or father) is not looked up again; "my" is set from the start.
		/// </summary>
		Dictionary<string, bool> usedFlags = null;

		public manMng(HumanData man)
		{
			baseMan = man;
			usedFlags = new Dictionary<string, bool>();
			usedFlags[HeaderMy] = true;
		}

		public HumanData Me { get {return baseMan;} }

		/// <summary>
		/// Returns the people for a header; "child", "parents", "family" and the rest resolve
		/// through the scan methods. "my", null or any unknown header give a new list holding only
		/// the base human. Cached lists are returned as is, so callers must not change them.
		/// </summary>
		public List<HumanData> List(string key)
		{
			if(key != null)
			{
				switch(key)
				{
				case HeaderChild:	return scanChildren();
				case HeaderSon:		return scanSon();
				case HeaderDaughter:	return scanDaughter();
				case HeaderHusband:	return scanHusband();
				case HeaderParents:	return scanParents();
				case HeaderMama:		return scanMother();
				case HeaderPapa:		return scanFather();
				case HeaderFamily:	return scanFamilies();
				case HeaderLover:	return scanLover();
				}
			}
			List<HumanData> list = new List<HumanData>();
			list.Add(baseMan);
			return list;
		}

		/// <summary>
		/// Sons and daughters are children filtered by IsMale and IsFemale, so they reuse the
		/// cached children list.
		/// </summary>
		private List<HumanData> scanSon()
		{
			if(listSon == null)
			{
				listSon = new List<HumanData>();
				List<HumanData> list = scanChildren();
				foreach(HumanData man in list)
				{
					if(man.IsMale)
					{
						listSon.Add(man);
					}
				}
			}
			return listSon;
		}
		
		private List<HumanData> scanDaughter()
		{
			if(listDaughter == null)
			{
				listDaughter = new List<HumanData>();
				List<HumanData> list = scanChildren();
				foreach(HumanData man in list)
				{
					if(man.IsFemale)
					{
						listDaughter.Add(man);
					}
				}
			}
			return listDaughter;
		}
		
		/// <summary>
		/// Looks up each child id with WorldData.FindLifeHuman and leaves out ids that give null.
		/// </summary>
		private List<HumanData> scanChildren()
		{
			if(listChildren == null)
			{
				listChildren = new List<HumanData>();
				List<uint> childrenIds = baseMan.Profile.Children;
				if(childrenIds != null)
				{
					foreach(uint childId in childrenIds)
					{
						HumanData child = WorldData.FindLifeHuman(childId);
						if(child != null)
						{
							listChildren.Add(child);
						}
					}
				}
			}
			return listChildren;
		}
		
		/// <summary>
		/// The lookup runs once per instance, and a husband for whom IsLiving is false is treated
		/// as none. A new one-element or empty list is returned on each call.
		/// </summary>
		private List<HumanData> scanHusband()
		{
			List<HumanData> listHusband = new List<HumanData>();
			
			if(! usedFlags.ContainsKey(HeaderHusband))
			{
				usedFlags[HeaderHusband] = true;
				husband = baseMan.GetHusband;
				if(husband != null && ! husband.IsLiving)
				{
					husband = null;
				}
			}
			
			if(husband != null)
			{
				listHusband.Add(husband);
			}
			return listHusband;
		}
		
		private List<HumanData> scanLover()
		{
			List<HumanData> listLover = new List<HumanData>();
			if(! usedFlags.ContainsKey(HeaderLover))
			{
				usedFlags[HeaderLover] = true;
				lover = baseMan.GetLover;
				if(lover != null && ! lover.IsLiving)
				{
					lover = null;
				}
			}
			if(lover != null)
			{
				listLover.Add(lover);
			}
			return listLover;
		}

		private List<HumanData> scanParents()
		{
			if(listParents == null)
			{
				listParents = new List<HumanData>();
				List<uint> parentsIds = baseMan.Profile.Parents;
				if(parentsIds != null)
				{
					foreach(uint parentId in parentsIds)
					{
						HumanData parent = WorldData.FindLifeHuman(parentId);
						if(parent != null)
						{
							listParents.Add(parent);
						}
					}
				}
			}
			return listParents;
		}

		/// <summary>
		/// The mother is the first parent with IsFemale; scanFather picks the first with IsMale in
		/// the same way.
		/// </summary>
		private List<HumanData> scanMother()
		{
			List<HumanData> listMother = new List<HumanData>();
			if(mother == null && ! usedFlags.ContainsKey(HeaderMama))
			{
				usedFlags[HeaderMama] = true;
				List<HumanData> list = scanParents();
				foreach(HumanData man in list)
				{
					if(man.IsFemale)
					{
						mother = man;
						break;
					}
				}
			}
			
			if(mother != null)
			{
				listMother.Add(mother);
			}
			return listMother;
		}
		
		private List<HumanData> scanFather()
		{
			List<HumanData> listFather = new List<HumanData>();
			if(father == null && ! usedFlags.ContainsKey(HeaderPapa))
			{
				usedFlags[HeaderPapa] = true;
				List<HumanData> list = scanParents();
				foreach(HumanData man in list)
				{
					if(man.IsMale)
					{
						father = man;
						break;
					}
				}
			}
			
			if(father != null)
			{
				listFather.Add(father);
			}
			return listFather;
		}

		/// <summary>
		/// Brothers are resolved afresh on each call; only scanFamilies uses them, and it caches
		/// its own result.
		/// </summary>
		private List<HumanData> scanBrothers()
		{
			List<HumanData> list = new List<HumanData>();
			List<uint> brothersIds = baseMan.Profile.Brothers;
			if(brothersIds != null)
			{
				foreach(uint brotherId in brothersIds)
				{
					HumanData brother = WorldData.FindLifeHuman(brotherId);
					if(brother != null)
					{
						list.Add(brother);
					}
				}
			}
			
			return list;
		}

		/// <summary>
		/// Family is husband, then children, parents and brothers, in that order, built once per
		/// instance.
		/// </summary>
		private List<HumanData> scanFamilies()
		{
			if(listFamily == null)
			{
				listFamily = new List<HumanData>();

				List<HumanData> listSpouse = scanHusband();
				foreach(HumanData man in listSpouse)
				{
					listFamily.Add(man);
				}

				List<HumanData> listChild = scanChildren();
				foreach(HumanData man in listChild)
				{
					listFamily.Add(man);
				}

				List<HumanData> listParent = scanParents();
				foreach(HumanData man in listParent)
				{
					listFamily.Add(man);
				}

				List<HumanData> listBrother = scanBrothers();
				foreach(HumanData man in listBrother)
				{
					listFamily.Add(man);
				}
			}

			return listFamily;
		}
	}

	/// <summary>
	/// Base of the human checkers. The value string is split on '-' into header, command and
	/// footer. "child-adult" gives header child and command adult; "my-birthday-before" gives
	/// header my, command birthday and footer before. Two parts with no known header, such as
	/// "a-b", keep the whole string as the command. The header picks the people tested, the footer
	/// sets Offset, and subclasses set CurrentHuman to the person who matched.
	/// </summary>
	protected class sepKeyword
	{
		protected bool notFlag;
		protected string keyHeader;
		protected string keyCommand;
		public const string FooterCurrent = "current";
		public const string FooterBefore = "before";
		public const string FooterAfter = "after";
		protected string keyFooter;
		public HumanData CurrentHuman;
		
		public sepKeyword(string key, bool notFlag = false)
		{
			this.notFlag = notFlag;
			string[] splits = key.Split('-');
			keyHeader = manMng.HeaderMy;
			keyFooter = FooterCurrent;
			keyCommand = key;
			CurrentHuman = null;
			
			if(splits != null)
			{
				if(splits.Length > 1)
				{
					switch(splits[0])
					{
					case manMng.HeaderMy:
					case manMng.HeaderChild:
					case manMng.HeaderSon:
					case manMng.HeaderDaughter:
					case manMng.HeaderHusband:
					case manMng.HeaderParents:
					case manMng.HeaderMama:
					case manMng.HeaderPapa:
					case manMng.HeaderFamily:
					case manMng.HeaderLover:
						{
							keyHeader = splits[0];
							keyCommand = splits[1];
						}
						break;
					}
				}

				// With three or more parts, the command is the part just before a recognised
				// footer, so "my-x-y-after" yields command "y".
				if(splits.Length > 2)
				{
					switch(splits[splits.Length-1])
					{
					case FooterCurrent:
					case FooterBefore:
					case FooterAfter:
						{
							keyFooter = splits[splits.Length-1];
							keyCommand = splits[splits.Length-2];
						}
						break;
					}
				}
			}
		}

		public string Keyword { get { return keyCommand;} }

		/// <summary>
		/// Before gives -1, after +1, and current or no footer 0. Date tests move by -Offset, so
		/// "before" looks one day ahead.
		/// </summary>
		public int Offset { get {
			switch(keyFooter)
			{
			case FooterBefore:		return -1;
			case FooterAfter:		return +1;
			}
			return 0;
		}}

		public List<HumanData> ListMan(manMng man) { return man.List(keyHeader); }
		/// <summary>
		/// The base IsTrue never matches; each subclass overrides it.
		/// </summary>
		public virtual bool IsTrue(manMng man) { return false; }
	}

	/// <summary>
	/// Age condition. adult, child and left2year match the first listed person with IsAdult,
	/// without IsAdult, or without IsLifeOver2Year. Any other command is read as a bitmask over
	/// Age: "12" has bits 2 and 3 set, so it matches someone aged 2 or 3. A non-number fails.
	/// </summary>
	protected class keyAge : sepKeyword
	{
		private const int keyAdult = 0;
		private const int keyChild = 1;
		private const int keyLeft2year	= 2;
		private const int keyLimit = 3;

		private static readonly string[] values = {"adult", "child", "left2year"};
		private static string getValue(int key)
		{
			if(key >= 0 && key < keyLimit)
			{
				return values[key];
			}
			return null;
		}

		public static uint BitAllAges { get {
			return uint.MaxValue;
		}}

		public keyAge(string val, bool notFlag = false) : base(val, notFlag)
		{
		}
		public override bool IsTrue(manMng man)
		{
			List<HumanData> list = ListMan(man);
			// A named command ends the check whether or not a person matched; only unnamed
			// commands reach the bitmask.
			for(int i=0; i<keyLimit; i++)
			{
				if(keyCommand == getValue(i))
				{
					switch(i)
					{
					case keyAdult:
						{
							foreach(HumanData h in list)
							{
								if(h.IsAdult)
								{
									CurrentHuman = h;
									return true;
								}
							}
						}
						return false;
					case keyChild:
						{
							foreach(HumanData h in list)
							{
								if(! h.IsAdult)
								{
									CurrentHuman = h;
									return true;
								}
							}
						}
						return false;
					case keyLeft2year:
						{
							foreach(HumanData h in list)
							{
								if(! h.IsLifeOver2Year)
								{
									CurrentHuman = h;
									return true;
								}
							}
						}
						return false;
					}
					return false;
				}
			}
			try
			{
				uint age = uint.Parse(keyCommand);
				foreach(HumanData h in list)
				{
					if( (age & (1<<h.Age)) != 0)
					{
						CurrentHuman = h;
						return true;
					}
				}
			}
			catch
			{
			}
			return false;
		}
	}
	
	/// <summary>
	/// Day condition for humans. Named commands test events on the date shifted by Offset. Any
	/// other command is a bitmask tested at today's ValueDay less Offset, and a match sets
	/// CurrentHuman to the base human.
	/// </summary>
	protected class keyDay : sepKeyword
	{
		private const int keyBirthday = 0;
		private const int keyAdmission = 1;
		private const int keyGraduation = 2;
		private const int keyBattle = 3;
		private const int keyDate = 4;
		private const int keyFishing = 5;
		private const int keyLimit = 6;

		private static readonly string[] values = {"birthday", "admission", "graduation", "battle", "date", "fishing"};
		private static string getValue(int key)
		{
			if(key >= 0 && key < keyLimit)
			{
				return values[key];
			}
			return null;
		}

		public static uint BitAllDays { get {
			return (1u<<30)-1;
		}}

		public keyDay(string val, bool notFlag = false) : base(val, notFlag)
		{
		}
		public override bool IsTrue(manMng man)
		{
			for(int i=0; i<keyLimit; i++)
			{
				if(keyCommand == getValue(i))
				{
					List<HumanData> list = ListMan(man);
					int offset = Offset;
					switch(i)
					{
					case keyBirthday:
						{
							foreach(HumanData h in list)
							{
								// Adding LimitDay before the modulo keeps the sum non-negative. A
								// birthday on day 0 with offset -1 gives (0 + LimitDay - 1) %
								// LimitDay, the last day, so "before" fires on the day ahead of
								// the birthday.
								if( ((h.BirthDay.ValueDay + GameDate.LimitDay) + offset) % GameDate.LimitDay == WorldData.SaveData.Today.ValueDay)
								{
									CurrentHuman = h;
									return true;
								}
							}
						}
						return false;
					case keyAdmission:
						{
							// The sample date is today moved by -offset, so "before" tests
							// tomorrow, and it must be AdmissionDay. A person matches when the
							// whole years since birth equal AgeStudent and the birthday falls on
							// AdmissionDay, or when they are one year short and the birthday falls
							// on another day.
							GameDate sample = new GameDate(WorldData.SaveData.Today.AddDay(- offset));
							if(sample.ValueDay == GameDate.AdmissionDay)
							{
								foreach(HumanData h in list)
								{
									int subDay = GameDate.DiffDay(h.BirthDay, sample);
									int subYear = subDay / GameDate.LimitDay;
									if(subYear == ProfileData.AgeStudent)
									{
										if(h.BirthDay.ValueDay == GameDate.AdmissionDay)
										{
											CurrentHuman = h;
											return true;
										}
									}
									else if(subYear + 1 == ProfileData.AgeStudent)
									{
										if(h.BirthDay.ValueDay != GameDate.AdmissionDay)
										{
											CurrentHuman = h;
											return true;
										}
									}
								}
							}
						}
						return false;
					case keyGraduation:
						{
							GameDate sample = new GameDate(WorldData.SaveData.Today.AddDay(- offset));
							if(sample.ValueDay == GameDate.GraduationDay)
							{
								foreach(HumanData h in list)
								{
									int subDay = GameDate.DiffDay(h.BirthDay, sample);
									int subYear = subDay / GameDate.LimitDay;
									if(subYear == ProfileData.AgeAdult)
									{
										if(h.BirthDay.ValueDay == GameDate.GraduationDay)
										{
											CurrentHuman = h;
											return true;
										}
									}
									else if(subYear + 1 == ProfileData.AgeAdult)
									{
										if(h.BirthDay.ValueDay != GameDate.GraduationDay)
										{
											CurrentHuman = h;
											return true;
										}
									}
								}
							}
						}
						return false;
					case keyBattle:
						// Only today (offset 0) and tomorrow (offset -1) are looked at for battles
						// and dates, so "after" never matches.
						if(offset <= 0)
						{
							foreach(HumanData h in list)
							{
								if(offset == 0)
								{
									if(h.IsTodayFight)
									{
										CurrentHuman = h;
										return true;
									}
								}
								else if(offset == -1)
								{
									if(h.IsTomorrowFight)
									{
										CurrentHuman = h;
										return true;
									}
								}
							}
						}
						break;
					case keyDate:
						if(offset <= 0)
						{
							foreach(HumanData h in list)
							{
								if(offset == 0)
								{
									if(h.TodayDate != null)
									{
										CurrentHuman = h;
										return true;
									}
								}
								else if(offset == -1)
								{
									if(h.TomorrowDate != null)
									{
										CurrentHuman = h;
										return true;
									}
								}
							}
						}
						break;
					case keyFishing:
						if(offset == 0 && WorldData.SaveData.Today.IsFishingCompetition && list[0].IsAdult)
						{
							CurrentHuman = list[0];
							return true;
						}
						break;
					}
					return false;
				}
			}
			// Numeric command: tests bit (today - offset) of the mask. With today 4 and "before"
			// (offset -1), bit 5 is tested.
			try
			{
				uint bit = uint.Parse(keyCommand);
				int Today = WorldData.SaveData.Today.ValueDay;
				int offset = this.Offset;
				Today -= offset;

				if( (bit & (1<<Today)) != 0)
				{
					CurrentHuman = man.Me;
					return true;
				}
			}
			catch
			{
			}
			return false;
		}
	}
	
	/// <summary>
	/// Year condition. all always matches, and DD and noDD test the DD cup year of the date moved
	/// by -offset days. admission and graduation move the sample by whole years (offset times
	/// LimitDay), while marriaged and pregnant only match with no footer. A number matches when it
	/// plus Offset equals today's ValueYear.
	/// </summary>
	protected class keyYear : sepKeyword
	{
		private const int keyAll = 0;
		private const int keyDD = 1;
		private const int keyAdmission = 2;
		private const int keyGraduation = 3;
		private const int keyMarriaged = 4;
		private const int keyPregnant = 5;
		private const int keyNoDD = 6;
		private const int keyLimit = 7;

		private static readonly string[] values = {"all", "DD", "admission", "graduation", "marriaged", "pregnant", "noDD"};
		private static string getValue(int key)
		{
			if(key >= 0 && key < keyLimit)
			{
				return values[key];
			}
			return null;
		}

		/// <summary>
		/// Raw "DD" text, which makeAllTodaysList compares with a rule's year value.
		/// </summary>
		public static string ValueDD { get { return getValue(keyDD);} }

		public keyYear(string val, bool notFlag = false) : base(val, notFlag)
		{
		}
		public override bool IsTrue(manMng man)
		{
			for(int i=0; i<keyLimit; i++)
			{
				if(keyCommand == getValue(i))
				{
					List<HumanData> list = ListMan(man);
					int offset = this.Offset;
					switch(i)
					{
					case keyAll:
						CurrentHuman = man.Me;
						return true;
					case keyDD:
						{
							GameDate sample = new GameDate(WorldData.SaveData.Today.AddDay(- offset));
							if(sample.IsDDCupYear)
							{
								CurrentHuman = man.Me;
								return true;
							}
						}
						return false;
					case keyNoDD:
						{
							GameDate sample = new GameDate(WorldData.SaveData.Today.AddDay(- offset));
							if(sample.IsDDCupYear == false)
							{
								CurrentHuman = man.Me;
								return true;
							}
						}
						return false;
					case keyAdmission:
						{
							// A person matches with exactly AgeStudent whole years and a birthday
							// on or before the sample's day, or one year fewer and a birthday
							// after it.
							GameDate sample = new GameDate(WorldData.SaveData.Today.AddDay(- (offset * GameDate.LimitDay)));
							foreach(HumanData h in list)
							{
								int subDay = GameDate.DiffDay(h.BirthDay, sample);
								int subYear = subDay / GameDate.LimitDay;
								if(subYear == ProfileData.AgeStudent)
								{
									if(h.BirthDay.ValueDay <= sample.ValueDay)
									{
										CurrentHuman = h;
										return true;
									}
								}
								else if(subYear + 1 == ProfileData.AgeStudent)
								{
									if(h.BirthDay.ValueDay > sample.ValueDay)
									{
										CurrentHuman = h;
										return true;
									}
								}
							}
						}
						return false;
					case keyGraduation:
						{
							GameDate sample = new GameDate(WorldData.SaveData.Today.AddDay(- (offset * GameDate.LimitDay)));
							if(sample.ValueDay == GameDate.GraduationDay)
							{
								foreach(HumanData h in list)
								{
									int subDay = GameDate.DiffDay(h.BirthDay, sample);
									int subYear = subDay / GameDate.LimitDay;
									if(subYear == ProfileData.AgeAdult)
									{
										if(h.BirthDay.ValueDay <= sample.ValueDay)
										{
											CurrentHuman = h;
											return true;
										}
									}
									else if(subYear + 1 == ProfileData.AgeAdult)
									{
										if(h.BirthDay.ValueDay > sample.ValueDay)
										{
											CurrentHuman = h;
											return true;
										}
									}
								}
							}
						}
						return false;
					case keyMarriaged:
						if(offset == 0)
						{
							foreach(HumanData h in list)
							{
								if(h.IsNewMarriage)
								{
									CurrentHuman = h;
									return true;
								}
							}
						}
						return false;
					case keyPregnant:
						if(offset == 0)
						{
							foreach(HumanData h in list)
							{
								if(h.IsFemale && h.IsPregnancy)
								{
									CurrentHuman = h;
									return true;
								}
							}
						}
						break;
					}
					return false;
				}
			}
			try
			{
				// For example, "my-3-after" gives year 3 and Offset +1, which matches year 4.
				uint year = uint.Parse(keyCommand);
				if(year + Offset == WorldData.SaveData.Today.ValueYear)
				{
					CurrentHuman = man.Me;
					return true;
				}
			}
			catch
			{
			}
			return false;
		}
	}

	/// <summary>
	/// Hour condition for humans. "date" checks whether a listed person has a date today. With no
	/// footer it matches once the date hour has come, except at night; with "before" it matches in
	/// the hour just before the date. "not" turns each into an inequality test. Other commands are
	/// bitmasks over the hour index.
	/// </summary>
	protected class keyHourH : sepKeyword
	{
		private const int keyDate = 0;
		private const int keyLimit = 1;

		private static readonly string[] values = {"date"};
		private static string getValue(int key)
		{
			if(key >= 0 && key < keyLimit)
			{
				return values[key];
			}
			return null;
		}

		public keyHourH(string val, bool notFlag = false) : base(val, notFlag)
		{
		}
		public override bool IsTrue(manMng man)
		{
			bool result = false;

			for(int i=0; i<keyLimit; i++)
			{
				if(keyCommand == getValue(i))
				{
					List<HumanData> list = ListMan(man);
					switch(i)
					{
					case keyDate:
						foreach(HumanData h in list)
						{
							if(h.TodayDate != null)
							{
								int Offset = this.Offset;
								if(Offset == 0)
								{
									if(notFlag)
									{
										if(h.TodayDate.When != WorldData.SaveData.Today.ValueHour)
										{
											CurrentHuman = h;
											return true;
										}
									}
									else
									{
										if(WorldData.SaveData.Today.ValueHour != GameDate.Hour.Night
										   && h.TodayDate.When <= WorldData.SaveData.Today.ValueHour)
										{
											CurrentHuman = h;
											return true;
										}
									}
								}
								else if(Offset == -1)
								{
									if(notFlag)
									{
										if(h.TodayDate.When - 1 != WorldData.SaveData.Today.ValueHour)
										{
											CurrentHuman = h;
											return true;
										}

									}
									else
									{
										if(h.TodayDate.When - 1 == WorldData.SaveData.Today.ValueHour)
										{
											CurrentHuman = h;
											return true;
										}
									}
								}
							}
						}
						break;
					}
				}
			}
			
			try
			{
				
				int hour = int.Parse(keyCommand);
				// Tests bit (int)ValueHour of the mask, so "6" matches hours 1 and 2. A mask of 0
				// never sets result, and result != notFlag then applies the "not" inversion.
				if(hour != 0 && (hour & (1<<(int)WorldData.SaveData.Today.ValueHour)) != 0)
				{
					result = true;
				}				
			}
			catch
			{
			}
			
			if(result != notFlag)
			{
				CurrentHuman = man.Me;
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Hour condition for animals, using the same bitmask as keyHourH with no header or footer. A
	/// value that does not parse counts as 0, which never matches unless "not" inverts it.
	/// </summary>
	protected class keyHourA
	{
		int valHour;
		bool notFlag;
		
		public keyHourA(string val, bool notFlag = false)
		{
			try
			{
				this.notFlag = notFlag;
				valHour = int.Parse(val);
			}
			catch
			{
				valHour = 0;
			}
		}

		public bool IsTrue()
		{
			bool result = false;
			
			if(valHour != 0 && (valHour & (1<<(int)WorldData.SaveData.Today.ValueHour)) != 0)
			{
				result = true;
			}				
			
			if(notFlag)
			{
				return ! result;
			}
			
			return result;
		}
	}

	/// <summary>
	/// Area condition for humans: all, home, mofu, rendezvous, or an AreaName compared with each
	/// listed person's NowArea.
	/// </summary>
	protected class keyAreaH : sepKeyword
	{
		private const int keyAll = 0;
		private const int keyHome = 1;
		private const int keyMofu = 2;
		private const int keyRendezvous		= 3;
		private const int keyLimit			= 4;
		
		private static readonly string[] values = {"all", "home", "mofu", "rendezvous"};
		private static string getValue(int key)
		{
			if(key >= 0 && key < keyLimit)
			{
				return values[key];
			}
			return null;
		}

		public keyAreaH(string val, bool notFlag = false) : base(val, notFlag)
		{
		}
		public override bool IsTrue(manMng man)
		{
			List<HumanData> list = ListMan(man);
			for(int i=0; i<keyLimit; i++)
			{
				if(keyCommand == getValue(i))
				{
					switch(i)
					{
					case keyAll:
						if(notFlag)
						{
							return false;
						}
						
						CurrentHuman  = man.Me;
						return true;
					case keyHome:
						foreach(HumanData h in list)
						{
							if(notFlag)
							{
								if(! h.IsArrivedHome)
								{
									CurrentHuman = h;
									return false;
								}
							}
							else
							{
								if(h.IsArrivedHome)
								{
									CurrentHuman = h;
									return true;
								}
							}
						}
						return false;
					case keyMofu:
						{
							AreaName[] areas = AreaData.MofuAreas;
							foreach(HumanData h in list)
							{
								foreach(AreaName a in areas)
								{
									if(notFlag)
									{
										if(! AreaNameExt.IsEqual(h.NowArea, a))
										{
											CurrentHuman = h;
											return true;
										}
									}
									else
									{
										if(AreaNameExt.IsEqual(h.NowArea, a))
										{
											CurrentHuman = h;
											return true;
										}
									}
								}
							}
						}
						return false;
					case keyRendezvous:
						foreach(HumanData h in list)
						{
							if(h.TodayDate != null)
							{
								if(notFlag)
								{
									if(! AreaNameExt.IsEqual(h.TodayDate.Rendezvous, h.NowArea))
									{
										CurrentHuman = h;
										return false;
									}
								}
								else
								{
									if(AreaNameExt.IsEqual(h.TodayDate.Rendezvous, h.NowArea))
									{
										CurrentHuman = h;
										return true;
									}
								}
							}
						}
						return false;
					}
					return false;
				}
			}
			// Any other command is parsed as an AreaName. A value that fails to parse becomes
			// unknown, and an area AreaNameExt.IsEnable rejects matches nobody.
			AreaName val;
			try
			{
				val = EnumUtility.Parse<AreaName>(this.keyCommand);
			}
			catch
			{
				val = AreaName.unknown;
			}
			if(AreaNameExt.IsEnable(val))
			{
				foreach(HumanData h in list)
				{
					if(notFlag)
					{
						if(! AreaNameExt.IsEqual(val, h.NowArea))
						{
							CurrentHuman = h;
							return true;
						}
					}
					else
					{
						if(AreaNameExt.IsEqual(val, h.NowArea))
						{
							CurrentHuman = h;
							return true;
						}
					}
				}
			}

			return false;
		}
	}
	
	/// <summary>
	/// Area condition for animals, which have no header. The value is all, home, mofu, or an area's
	/// enum name compared as text with NowArea. Each branch returns the plain result, or its
	/// opposite when "not" is set.
	/// </summary>
	protected class keyAreaA
	{
		private const int keyAll		= 0;
		private const int keyHome		= 1;
		private const int keyMofu		= 2;
		private const int keyLimit		= 3;

		private static readonly string[] values = {"all", "home", "mofu"};
		private static string getValue(int key)
		{
			if(key >= 0 && key < keyLimit)
			{
				return values[key];
			}
			return null;
		}
		
		AnimalData mobKey;
		string areaKey;
		bool notFlag;


		public keyAreaA(AnimalData mob, string val, bool notFlag = false)
		{
			this.mobKey = mob;
			this.areaKey = val;
			this.notFlag = notFlag;
		}

		/// <summary>
		/// The home area comes from the tribe-specific data. Tribes not listed get unknown and
		/// count as away from home.
		/// </summary>
		bool isHome { get {
			AreaName val;
			switch(mobKey.Tribe)
			{
			case AnimalData.TribeCode.Imu:		val = mobKey.GetImu.HomeArea; break;
			case AnimalData.TribeCode.Lada:		val = mobKey.GetLada.HomeArea; break;
			case AnimalData.TribeCode.Mofu:		val = mobKey.GetMofu.HomeArea; break;
			case AnimalData.TribeCode.SacredBeast:	val = mobKey.GetBeast.HomeArea; break;
			case AnimalData.TribeCode.Dragon:	val = mobKey.GetDragon.HomeArea; break;
			default:							val = AreaName.unknown; break;
			}

			if(AreaNameExt.IsEnable(val))
			{
				if(AreaNameExt.IsEqual(mobKey.NowArea, val))
				{
					return ! notFlag;
				}
			}
			return notFlag;
		}}
		
		public bool IsTrue()
		{
			for(int i=0; i<keyLimit; i++)
			{
				if(areaKey == getValue(i))
				{
					switch(i)
					{
					case keyAll:
						return ! notFlag;
					case keyHome:
						return isHome;
					case keyMofu:
						{
							AreaName[] areas = AreaData.MofuAreas;
							foreach(AreaName a in areas)
							{
								if(AreaNameExt.IsEqual(mobKey.NowArea, a))
								{
									return ! notFlag;
								}
							}
						}
						return notFlag;
					}
					return notFlag;
				}
			}

			if(mobKey.NowArea.ToString().Equals(areaKey))
			{
				return ! notFlag;
			}
			return notFlag;
		}
	}


	/// <summary>
	/// Sex condition: all matches the base human, and male or female match the first listed person
	/// of that sex.
	/// </summary>
	protected class keySex : sepKeyword
	{
		private const int keyAll = 0;
		private const int keyMale = 1;
		private const int keyFemale = 2;
		private const int keyLimit = 3;
		
		private static readonly string[] values = {"all", "male", "female"};
		private static string getValue(int key)
		{
			if(key >= 0 && key < keyLimit)
			{
				return values[key];
			}
			return null;
		}

		public keySex(string val, bool notFlag = false) : base(val, notFlag)
		{
		}
		public override bool IsTrue(manMng man)
		{
			List<HumanData> list = ListMan(man);
			for(int i=0; i<keyLimit; i++)
			{
				if(keyCommand == getValue(i))
				{
					switch(i)
					{
					case keyAll:
						CurrentHuman = man.Me;
						return true;
					case keyMale:
						foreach(HumanData h in list)
						{
							if(h.IsMale)
							{
								CurrentHuman = h;
								return true;
							}
						}
						return false;
					case keyFemale:
						foreach(HumanData h in list)
						{
							if(h.IsFemale)
							{
								CurrentHuman = h;
								return true;
							}
						}
						return false;
					}
					return false;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Job condition: a comma list that matches when any entry fits, such as "knight,farmer". king
	/// and prince test only the base human (IsKing, or being the king's SuccessorId), and all
	/// matches the base human. The rest compare each listed person's Company with the mapped group,
	/// and unknown maps to Group.Unknown.
	/// </summary>
	protected class keyJob : sepKeyword
	{
		private const int keyAll = 0;
		private const int keyUnknown = 1;
		private const int keyRoyal = 2;
		private const int keyTemple = 3;
		private const int keyKnight = 4;
		private const int keyStriker = 5;
		private const int keyGunner = 6;
		private const int keyFarmer = 7;
		private const int keyPeople = 8;
		private const int keyTraveler = 9;
		private const int keySchool = 10;
		private const int keyKing = 11;
		private const int keyPrince = 12;
		private const int keyLimit = 13;

		private static readonly string[] values = {"all", "unknown", "royal", "temple", "knight", "striker", "gunner", "farmer", "people", "traveler", "school", "king", "prince"};
		private static string getValue(int key)
		{
			if(key >= 0 && key < keyLimit)
			{
				return values[key];
			}
			return null;
		}
		private static HumanData.Group cvtJobs(int key)
		{
			switch(key)
			{
			case keyRoyal:		return HumanData.Group.Royal;
			case keyTemple:		return HumanData.Group.Temple;
			case keyKnight:		return HumanData.Group.Knight;
			case keyStriker:	return HumanData.Group.Striker;
			case keyGunner:		return HumanData.Group.Gunner;
			case keyFarmer:		return HumanData.Group.Farmer;
			case keyPeople:		return HumanData.Group.People;
			case keyTraveler:	return HumanData.Group.Traveler;
			case keySchool:		return HumanData.Group.School;
			}
			return HumanData.Group.Unknown;
		}

		public keyJob(string val, bool notFlag = false) : base(val, notFlag)
		{
		}
		public override bool IsTrue(manMng man)
		{
			List<HumanData> list = ListMan(man);
			string[] keys = keyCommand.Split(',');
			if(keys != null && keys.Length > 0)
			{
				for(int i=0; i<keys.Length; i++)
				{
					string k = keys[i];
					for(int j=0; j<keyLimit; j++)
					{
						if(k == getValue(j))
						{
							switch(j)
							{
							case keyKing:
								{
									if(man.Me.IsKing)
									{
										CurrentHuman = man.Me;
										return true;
									}
								}
								// continue moves on to the next j; no other name equals this
								// entry, so the next comma entry is reached as usual.
								continue;
							case keyPrince:
								{
									if(man.Me.ManId == WorldData.SaveData.KingData.SuccessorId)
									{
										CurrentHuman = man.Me;
										return true;
									}
								}
								continue;
							}

							if(j == keyAll)
							{
								CurrentHuman = man.Me;
								return true;
							}

							HumanData.Group group = cvtJobs(j);
							foreach(HumanData h in list)
							{
								if(h.Company == group)
								{
									CurrentHuman = h;
									return true;
								}
							}
						}
					}
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Rank condition: a comma list of FusionRank names, matching the first listed person whose
	/// RankGroup equals any of them. If parsing an entry throws, the catch ends the whole check
	/// with false, even when later entries would match.
	/// </summary>
	protected class keyRank : sepKeyword
	{
		public keyRank(string val, bool notFlag = false) : base(val, notFlag)
		{
		}
		public override bool IsTrue(manMng man)
		{
			try
			{
				List<HumanData> list = ListMan(man);
				string[] keys = keyCommand.Split(',');
				if(keys != null && keys.Length > 0)
				{
					for(int i=0; i<keys.Length; i++)
					{
						FusionRank rank = EnumUtility.Parse<FusionRank>(keys[i]);
						foreach(HumanData h in list)
						{
							if(h.RankGroup == rank)
							{
								CurrentHuman = h;
								return true;
							}
						}
					}
				}
			}
			catch
			{
			}
			return false;
		}
	}

	/// <summary>
	/// Gold condition: the command is a threshold. A listed person with Money at or above it
	/// matches, or below it with "not"; for example, "100" with "not" matches someone holding 99. A
	/// non-number fails.
	/// </summary>
	protected class keyGold : sepKeyword
	{
		public keyGold(string val, bool notFlag = false) : base(val, notFlag)
		{
		}
		public override bool IsTrue(manMng man)
		{
			try
			{
				int gold = int.Parse(keyCommand);
				List<HumanData> list = ListMan(man);
				foreach(HumanData hm in list)
				{
					if(notFlag)
					{
						if(hm.Money < gold)
						{
							CurrentHuman = hm;
							return true;
						}
					}
					else
					{
						if(hm.Money >= gold)
						{
							CurrentHuman = hm;
							return true;
						}
					}
				}
			} catch {}
			return false;
		}
	}

	/// <summary>
	/// Item condition: "label,count", with count 1 when absent. ItemLabel.Label2Value turns the
	/// label into an id, and a 0 id or a count below 1 fails. A person matches when CountItem
	/// reports at least count, or fewer with "not".
	/// </summary>
	protected class keyItem : sepKeyword
	{
		public keyItem(string val, bool notFlag = false) : base(val, notFlag)
		{
		}
		public override bool IsTrue(manMng man)
		{
			try
			{
				string[] splits = this.keyCommand.Split(',');
				uint label = ItemLabel.Label2Value(splits[0]);
				int count = 1;
				if(splits.Length >= 2)
				{
					count = int.Parse(splits[1]);
				}
				
				if(label != 0 && count > 0)
				{
					List<HumanData> list = ListMan(man);
					foreach(HumanData hm in list)
					{
						int item = hm.CountItem(label);
						bool result;
						if(notFlag)
						{
							result = item < count ? true : false;
						}
						else
						{
							result = item >= count ? true : false;
						}
						if(result)
						{
							CurrentHuman = hm;
							return true;
						}
					}
				}
			} catch {}
			return false;
		}
	}

	/// <summary>
	/// Character condition: each name maps to a bool property of the person's runtime type, read by
	/// reflection; "gentle" reads IsGentle, and "not" matches a false value. all matches the base
	/// human. Renaming those properties makes the lookup fail at run time.
	/// </summary>
	protected class keyCharacter : sepKeyword
	{
		private const int keyAll = 0;
		private const int keyPositive = 1;
		private const int keyDilligence = 2;
		private const int keyGentle = 3;
		private const int keyPassive = 4;
		private const int keyInactive = 5;
		private const int keyCruel = 6;
		private const int keyLimit = 7;
		
		private static readonly string[] values = {"all", "positive", "dilligence", "gentle", "passive", "inactive", "cruel"};
		private static string getValue(int key)
		{
			if(key >= 0 && key < keyLimit)
			{
				return values[key];
			}
			return null;
		}
		
		private static readonly string[] cvtPropertys = {null, "IsPositive", "IsDiligence", "IsGentle", "IsPassive", "IsInactive", "IsCruel"};
		private static string cvtProperty(int key)
		{
			if(key >= 0 && key < keyLimit)
			{
				return cvtPropertys[key];
			}
			return null;
		}

		public keyCharacter(string val, bool notFlag = false) : base(val, notFlag)
		{
		}
		public override bool IsTrue(manMng man)
		{
			List<HumanData> list = ListMan(man);
			for(int i=0; i<keyLimit; i++)
			{
				if(keyCommand == getValue(i))
				{
					if(i == keyAll)
					{
						CurrentHuman = man.Me;
						return true;
					}

					string prp = cvtProperty(i);
					if(prp != null)
					{
						foreach(HumanData h in list)
						{
							Type ctp = h.GetType();
							PropertyInfo info = ctp.GetProperty(prp);
							bool val = (bool)info.GetValue(h, null);
							
							if(notFlag)
							{
								if(val == false)
								{
									CurrentHuman = h;
									return true;
								}
							}
							else
							{
								if(val)
								{
									CurrentHuman = h;
									return true;
								}
							}
						}
					}
					return false;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Condition for humans: each name maps by reflection to one of the public methods below,
	/// called with the listed person, and "not" matches a false result. The method name strings
	/// must stay in step with those methods, or GetMethod finds none.
	/// </summary>
	protected class keyConditionH : sepKeyword
	{
		private const int keyAll			= 0;
		private const int keyTired			= 1;
		private const int keyHappy			= 2;
		private const int keyUnhappy		= 3;
		private const int keyHungry			= 4;
		private const int keyStuffed		= 5;
		private const int keyBorn			= 6;
		private const int keyKitoku			= 7;
		private const int keyLimit			= 8;
		
		private static readonly string[] values = {"all", "tired", "happy", "unhappy", "hungry", "stuffed", "born", "kitoku"};
		private static string getValue(int key)
		{
			if(key >= 0 && key < keyLimit)
			{
				return values[key];
			}
			return null;
		}
		
		private static readonly string[] cvtMethods = {null, "isFatigue", "isHappy", "isUnhappy", "isHungry", "isStuffed", "isHaveBaby", "isKitoku"};
		private static string cvtMethod(int key)
		{
			if(key >= 0 && key < keyLimit)
			{
				return cvtMethods[key];
			}
			return null;
		}

		public bool isFatigue(HumanData man)
		{
			return man.IsFatigueNPC;
		}

		/// <summary>
		/// Happy people pass outright; others pass on a roll when RangeRandom(0, 255) minus 127
		/// does not exceed Happy. A roll of 200 gives 73, so someone with Happy 73 or more passes.
		/// </summary>
		public bool isHappy(HumanData man)
		{
			if(man.IsHappy)
			{
				return true;
			}

			const int dic = byte.MaxValue;
			int rand = UnityUtility.RangeRandom(0, dic) - (dic / 2);
			if(rand <= man.Happy)
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Unhappy people pass outright. Others use the same roll as isHappy with the outcome
		/// reversed, so they pass when the shifted roll exceeds Happy.
		/// </summary>
		public bool isUnhappy(HumanData man)
		{
			if(man.IsUnHappy)
			{
				return true;
			}
			
			const int dic = byte.MaxValue;
			int rand = UnityUtility.RangeRandom(0, dic) - (dic / 2);
			if(rand <= man.Happy)
			{
				return false;
			}

			return true;
		}
		
		public bool isHungry(HumanData man)
		{
			return man.IsHungry;
		}
		
		public bool isStuffed(HumanData man)
		{
			return ! man.IsHungry;
		}
		
		public bool isHaveBaby(HumanData man)
		{
			return man.IsHaveBaby;
		}
		
		public bool isKitoku(HumanData man)
		{
			return man.IsCriticalCondition;
		}

		public keyConditionH(string val, bool notFlag = false) : base(val, notFlag)
		{
		}
		public override bool IsTrue(manMng man)
		{
			List<HumanData> list = ListMan(man);
			for(int i=0; i<keyLimit; i++)
			{
				if(keyCommand == getValue(i))
				{
					if(i == keyAll)
					{
						CurrentHuman = man.Me;
						return true;
					}
					
					string mtd = cvtMethod(i);
					if(mtd != null)
					{
						foreach(HumanData h in list)
						{
							Type ctp = this.GetType();
							MethodInfo method = ctp.GetMethod(mtd);
							bool val = (bool)method.Invoke(this, new object[] {h});
							
							if(notFlag)
							{
								if(val == false)
								{
									CurrentHuman = h;
									return true;
								}
							}
							else
							{
								if(val)
								{
									CurrentHuman = h;
									return true;
								}
							}
						}
					}
					return false;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Condition for animals with all, naked and hungry, dispatched by reflection like
	/// keyConditionH; "not" matches a false method result.
	/// </summary>
	protected class keyConditionA
	{
		private const int keyAll = 0;
		private const int keyNaked = 1;
		private const int keyHungry = 2;
		private const int keyLimit = 3;
		
		private bool notFlag;
		private string strValue;

		private static readonly string[] values = {"all", "naked", "hungry"};
		private static string getValue(int key)
		{
			if(key >= 0 && key < keyLimit)
			{
				return values[key];
			}
			return null;
		}
		
		private static readonly string[] cvtMethods = {null, "isNaked", "isHungry"};
		private static string cvtMethod(int key)
		{
			if(key >= 0 && key < keyLimit)
			{
				return cvtMethods[key];
			}
			return null;
		}

		/// <summary>
		/// Only a Mofu can be naked; when GetMofu gives null the result is false.
		/// </summary>
		public bool isNaked(AnimalData mob)
		{
			MofuData mofu = mob.GetMofu;
			if(mofu != null)
			{
				return mofu.IsNaked;
			}
			return false;
		}

		/// <summary>
		/// An Imu counts as hungry when FindImuFoods finds food for it; other tribes never do.
		/// </summary>
		public bool isHungry(AnimalData mob)
		{
			if(mob.Tribe == AnimalData.TribeCode.Imu)
			{
				DropData.DropInfo imuFood = FindImuFoods(mob);
				if(imuFood != null)
				{
					return true;
				}
			}
			return false;
		}

		public keyConditionA(string val, bool notFlag = false)
		{
			this.notFlag = notFlag;
			this.strValue = val;
		}
		public bool IsTrue(AnimalData mob)
		{
			for(int i=0; i<keyLimit; i++)
			{
				if(strValue == getValue(i))
				{
					if(i == keyAll)
					{
						return true;
					}
					
					string mtd = cvtMethod(i);
					if(mtd != null)
					{
						Type ctp = this.GetType();
						MethodInfo method = ctp.GetMethod(mtd);
						bool val = (bool)method.Invoke(this, new object[] {mob});
						
						if(notFlag)
						{
							if(val == false)
							{
								return true;
							}
						}
						else
						{
							if(val)
							{
								return true;
							}
						}
					}
					return false;
				}
			}
			return false;
		}
	}
	/// <summary>
	/// Turns a rule's "goal" text into an area for a mob. all draws from FreeRandomAreas and mofu
	/// from MofuAreas, while now and home are the mob's own areas. rendezvous is the date place of
	/// a human with a date today, or else the current area. Any other text is read as a comma list
	/// of AreaName values.
	/// </summary>
	private static class keyGoal
	{
		private const int keyAll		= 0;
		private const int keyNow		= 1;
		private const int keyHome		= 2;
		private const int keyMofu		= 3;
		private const int keyRendezvous	= 4;
		private const int keyLimit		= 5;

		private static readonly string[] values = {"all", "now", "home", "mofu", "rendezvous"};
		private static string getValue(int key)
		{
			if(key >= 0 && key < keyLimit)
			{
				return values[key];
			}
			return null;
		}

		public static AreaName Choice(string val, AnimalData mob)
		{
			for(int i=0; i<keyLimit; i++)
			{
				if(val == getValue(i))
				{
					switch(i)
					{
					case keyAll:
						return AreaData.LotteryRandomArea(AreaData.FreeRandomAreas(mob));
					case keyNow:
						{
							return mob.NowArea;
						}
					case keyHome:
						return mob.HomeArea;
					case keyMofu:
						return AreaData.LotteryRandomArea(AreaData.MofuAreas);
					case keyRendezvous:
						{
							HumanData respondent = mob.GetHuman;
							if(respondent != null && respondent.TodayDate != null)
							{
								return respondent.TodayDate.Rendezvous;
							}
						}
						return mob.NowArea;
					}
					return mob.NowArea;
				}
			}

			// Entries failing TestDungeonLicense are removed. A Lada already in a listed area
			// stays there; otherwise one entry is picked at random. If none survive, unknown is
			// returned, which the move action rejects. With two listed areas of which only the
			// second passes the licence test, the second is always returned.
			string[] elements = val.Split(',');
			if(elements != null && elements.Length > 0)
			{
				AreaName area = AreaName.unknown;

				List<AreaName> listTmp = new List<AreaName>();
				foreach(string id in elements)
				{
					if(! string.IsNullOrEmpty(id))
					{
						listTmp.Add(EnumUtility.Parse<AreaName>(id));
					}
				}

				listTmp.RemoveAll( (a) => {return ! AreaData.TestDungeonLicense(mob, a, true, false);});
				if(listTmp.Count > 0)
				{
					if(mob.IsLada)
					{
						foreach(AreaName a in listTmp)
						{
							if(mob.NowArea.Equals(a))
							{
								return mob.NowArea;
							}
						}
					}

					{
						int random = UnityUtility.RangeRandom(0, listTmp.Count);
						area = listTmp[random];
					}
				}

				return area;
			}
			
			return EnumUtility.Parse<AreaName>(val);
		}
	}
}
