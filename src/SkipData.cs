/*
 * Resolves a skipped time period for the player: one random action is chosen, applied to the
 * player's HumanData using fixed reward amounts, and described by the formatted system text that
 * is returned. At night no action is taken. Friends holds the people met during the most recent
 * call and stays null unless that call chose Talk.
 */
using System.Collections.Generic;

public static class SkipData
{
	public enum SkipAction { None, /*夜以外*/ Gold, /*平日日中*/ Working, /*休日日中*/ Explore, /*日中全般*/ Talk }
	static List<HumanData> friends;

	//お金拾えるやつ
	static public int Gold { get { return 200; } }

	//納品数
	static public int Delivery { get { return 50; } }

	//学校勉強量
	static public int School{ get { return 1; } }

	//探索回数
	static public int Explore { get { return 12; } }

	static public int Exp10 { get { return 10; } }
	static public int Exp20 { get { return 20; } }
	static public int ExpMini { get { return 100; } }
	static public int ExpBig { get { return 1040; } }
	static public int Imp { get { return 200; } }

	static public List<HumanData> Friends { get { return friends; } }

	public static string ExecutePlayersSkipAction()
	{
		SkipAction action;

		if (WorldData.SaveData.Today.IsNight)
		{
			action = SkipAction.None;
		}
		else
		{
			// During the day a None draw is redrawn once, so None can still result.
			action = EnumUtility.Random<SkipAction>();
			//昼間はNoneが出たら一度だけ引き直す
			if (action == SkipAction.None)
				action = EnumUtility.Random<SkipAction>();
		}

		HumanData pc = WorldData.PlayerData;
		// Cleared on every call so a previous call's list never outlives it.
		friends = null;

		string str = null;
		switch (action)
		{
			case SkipAction.Gold:
				pc.AddMoney(Gold);
				pc.AddAllParamExp(ExpMini);

				if (pc.IsAdult)
					str = string.Format(SystemText.SkipActionGold.GetText(), Gold, ExpMini);
				else
					str = string.Format(SystemText.SkipActionChildGold.GetText(), Gold, ExpMini);
				break;

			case SkipAction.Working:
				// Rewards only adults, or students on a non-holiday who earn school points; anyone
				// else gets the no-action text.
				if (pc.IsAdult)
				{
					pc.AddAllParamExp(ExpMini);
					pc.AddJobPoint(Delivery, false);
					str = string.Format(SystemText.SkipActionWorking.GetText(), Delivery, ExpMini);
				}
				else if (pc.IsStudent && !WorldData.SaveData.Today.IsHoliday)
				{
					pc.AddAllParamExp(ExpMini);
					pc.AddSchoolPoint(School);
					str = string.Format(SystemText.SkipActionChildWorking.GetText(), School, ExpMini);
				}
				else
				{
					str = SystemText.SkipActionNone.GetText();
				}
				break;

			case SkipAction.Explore:
				pc.AddExplorePoint(Explore, true);
				pc.AddAllParamExp(ExpBig);
				if (pc.IsAdult)
					str = string.Format(SystemText.SkipActionExplore.GetText(), Explore, ExpBig);
				else
					str = string.Format(SystemText.SkipActionChildExplore.GetText(), Explore, ExpBig);
				break;

			case SkipAction.Talk:
				talk(pc);
				if (pc.IsAdult)
					str = SystemText.SkipActionTalk.GetText();
				else
					str = SystemText.SkipActionChildTalk.GetText();
				break;

			default:
				str = SystemText.SkipActionNone.GetText();
				break;
		}

		return str;
	}

	/// <summary>
	/// Meets up to three random company members who pass the filters, then up to four picks from
	/// the player's friend list; each accepted person gains Imp impression and joins friends. Picks
	/// are independent, so one person can be counted and added more than once.
	/// </summary>
	static void talk(HumanData pc)
	{
		friends = new List<HumanData>();

		for (int i = 0; i < 3; i++)
		{
			HumanData talker = WorldData.Companys.RandomHuman();
			if (
				   talker != null
				&& pc.ManId != talker.ManId
				&& talker.IsLiving
				&& !talker.IsBaby
				&& !talker.IsEnemyPvP
			)
			{
				pc.AddImpression(talker, Imp);
				friends.Add(talker);
			}
		}

		int friendsCount = pc.ListFriendsCount;
		if (friendsCount > 0)
		{
			// Draws min(friendsCount, 4) times: 2 friends give 2 draws, 9 give 4.
			int count = (friendsCount <= 4) ? friendsCount : 4;
			while (count-- > 0)
			{
				int index = UnityUtility.RangeRandom(0, friendsCount);
				AnimalData talker = pc.ListFriends[index].Data;
				if (
					   talker != null
					&& pc.ManId != talker.AnimalId
					&& talker.IsLiving
					&& talker.GetHuman != null
					&& !talker.GetHuman.IsBaby
				)
				{
					pc.AddImpression(talker, Imp);
					friends.Add(talker.GetHuman);
				}
			}
		}
	}
}
