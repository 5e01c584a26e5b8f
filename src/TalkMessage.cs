/*
 * Expands "$(Key)$" tokens in a conversation line into text drawn from the speaker and listener.
 * Convert scans the enum values in order and replaces the first token it finds through a
 * key-specific helper. It then restarts the scan, for up to 30 passes, while its flag is set.
 * Tokens still left go to ConvertMessage.Convert, and Convert calls itself again if that result
 * still holds tokens and differs from the input. A helper that cannot produce a value returns
 * null, which makes Convert return null for the whole message.
 */
using UnityEngine;
using System.Text;

////////////////////////////////////////////////////////
//
// 会話メッセージ変換
//
public static class TalkMessage
{
	////////////////////////////////////////////////////////
	//
	// 変換キー
	//
	enum msgKeys
	{
		/// <summary>
		/// Each member name, wrapped by key2str, is the literal token text matched in messages, so
		/// renaming a member changes which token it replaces. GetValues yields these in declaration
		/// order here, and that order decides which token a pass handles first.
		/// </summary>
		MyName,
		YourName,
		Library,
		Tavern,
		dungeon1,
		dungeon2,
		dungeon3,
		dungeon4,
		SpeakGoal,
		TravelGift1,
		TravelGift2,
		TravelGift3,
		PriceHigh1,
		PriceHigh2,
		PriceHigh3,
		PriceRegular1,
		PriceRegular2,
		PriceRegular3,
		PriceLow1,
		PriceLow2,
		PriceLow3,
		Introduce0me,
		Introduce1me,
		Introduce2me,
		Introduce0you,
		Introduce1you,
		Introduce2you,
		HavingItem,
		YourFamilyName,
		decided_dungeon,
		ListenerGlass,
		ListenerShoulder,
		Activity,
		ListenerHead,
		PreLibrary,
		PreTavern,
		PreHuman,
		Human,

		Library1,
		Library2,
		Library3,
		Tavern1,
		Tavern2,
		Tavern3,
		PreLibrary1,
		PreLibrary2,
		PreLibrary3,
		PreTavern1,
		PreTavern2,
		PreTavern3,
		PreHuman1,
		PreHuman2,
		PreHuman3,
		Human1,
		Human2,
		Human3,
		Title1,
		Title2,
		Title3,
		LibTitle1,
		LibTitle2,
		LibTitle3,
		TavTitle1,
		TavTitle2,
		TavTitle3,
		FinTitle1,
		FinTitle2,
		FinTitle3,
		FinLibTitle1,
		FinLibTitle2,
		FinLibTitle3,
		FinTavTitle1,
		FinTavTitle2,
		FinTavTitle3,

		ListenerHip,
		Library4,
		PreLibrary4,
		LibTitle4,
		FinLibTitle4,
		Tavern4,
		PreTavern4,
		TavTitle4,
		FinTavTitle4,

		GiftFood1,
		GiftFood2,
		GiftFood3,

		GiftLunch1,
		GiftLunch2,
		GiftLunch3,

		Treat1,
		Treat2,
		Treat3,
	}

	////////////////////////////////////////////////////////

	static private string headKey { get { return "$(";}}
	static private string footKey { get { return ")$";}}

	/// <summary>
	/// The closing ")$" keeps short keys from matching inside longer ones: "$(Library)$" is not
	/// found in "$(Library1)$".
	/// </summary>
	static private string	key2str(msgKeys key) {return string.Format("{0}{1}{2}", headKey, key.ToString(), footKey);}

	// 会話文章を変換
	static public string	Convert(string msg, AnimalData speaker, AnimalData listener)
	{
		string	cvtStr = msg;

		// A message with no "$(" skips the key loop and goes straight to the trim step.
		if (cvtStr.Contains(headKey))
		{
			// Most cases set flag and nothing clears it. After the first such replacement, passes
			// continue until retry runs out, and a pass that finds no token changes nothing. If no
			// pass has set it, a case that leaves it false (MyName, prices, names) ends the loop
			// after that pass. Later tokens are then left for the re-conversion below.
			bool	flag = false;
			// Because retry is decremented before the test, the loop makes at most 30 passes.
			int		retry = 30;

			// 全キー
			do
			{
				foreach (msgKeys key in System.Enum.GetValues(typeof(msgKeys)))
				{
					string old = key2str(key);

					if (cvtStr.Contains(old))
					{
						// name receives each helper's result, and a null there drops the whole
						// message.
						string	name;

						switch (key)
						{
						// 自分名
						case msgKeys.MyName:
							cvtStr = cvtStr.Replace(old, speaker.Name);
							break;

						// 相手名
						case msgKeys.YourName:
							string	lisn = listener.Name;

							cvtStr = cvtStr.Replace(old, lisn);
							flag = true;
							break;

						// 図書館
						case msgKeys.Library:		// 図書館 → 司書
						case msgKeys.Tavern:		// タヴァン → 店主
						case msgKeys.Library1:
						case msgKeys.Library2:
						case msgKeys.Library3:
						case msgKeys.Library4:
						case msgKeys.Tavern1:
						case msgKeys.Tavern2:
						case msgKeys.Tavern3:
						case msgKeys.Tavern4:
							// replaceBarTalk never yields null; missing text becomes "...".
							// str2index gives index 0 for both "$(Library)$" and "$(Library1)$".
							cvtStr = replaceBarTalk(speaker, listener, cvtStr, old, str2index(old));
							flag = true;
							break;

						// 前置き依頼文
						case msgKeys.PreLibrary:		// 図書館
						case msgKeys.PreTavern:			// タヴァン
						case msgKeys.PreLibrary1:
						case msgKeys.PreLibrary2:
						case msgKeys.PreLibrary3:
						case msgKeys.PreLibrary4:
						case msgKeys.PreTavern1:
						case msgKeys.PreTavern2:
						case msgKeys.PreTavern3:
						case msgKeys.PreTavern4:
							cvtStr = replaceBarPre(speaker, listener, cvtStr, old, str2index(old));
							flag = true;
							break;

						// 依頼文
						case msgKeys.PreHuman:
						case msgKeys.PreHuman1:
						case msgKeys.PreHuman2:
						case msgKeys.PreHuman3:
							// Both sides are passed as HumanData, and the helper works from
							// whichever side is the player.
							cvtStr = replaceHumanPre(speaker.GetHuman, listener.GetHuman, cvtStr, old, str2index(old));
							flag = true;
							break;

						// 人からの会話
						case msgKeys.Human:
						case msgKeys.Human1:
						case msgKeys.Human2:
						case msgKeys.Human3:
							cvtStr = replaceHumanTalk(speaker.GetHuman, listener.GetHuman, cvtStr, old, str2index(old));
							flag = true;
							break;

						// 人タイトル
						case msgKeys.Title1:
						case msgKeys.Title2:
						case msgKeys.Title3:
							// A null result means no quest title exists for that index, and
							// Convert returns null at once.
							cvtStr = replaceHumanQuestTitle(false, speaker.GetHuman, listener.GetHuman, cvtStr, old);
							if (cvtStr == null)	return null;
							flag = true;
							break;

						// 司書タイトル
						case msgKeys.LibTitle1:
						case msgKeys.LibTitle2:
						case msgKeys.LibTitle3:
						case msgKeys.LibTitle4:
							cvtStr = replaceStewardNew(false, StewardData.Group.Library, speaker, listener, cvtStr, old);
							if (cvtStr == null)	return null;
							flag = true;
							break;

						// 店主タイトル
						case msgKeys.TavTitle1:
						case msgKeys.TavTitle2:
						case msgKeys.TavTitle3:
						case msgKeys.TavTitle4:
							cvtStr = replaceStewardNew(false, StewardData.Group.Tavern, speaker, listener, cvtStr, old);
							if (cvtStr == null)	return null;
							flag = true;
							break;

						// 完了人タイトル
						case msgKeys.FinTitle1:
						case msgKeys.FinTitle2:
						case msgKeys.FinTitle3:
							cvtStr = replaceHumanQuestTitle(true, speaker.GetHuman, listener.GetHuman, cvtStr, old);
							if (cvtStr == null)	return null;
							flag = true;
							break;

						// 完了司書タイトル
						case msgKeys.FinLibTitle1:
						case msgKeys.FinLibTitle2:
						case msgKeys.FinLibTitle3:
						case msgKeys.FinLibTitle4:
							cvtStr = replaceStewardNew(true, StewardData.Group.Library, speaker, listener, cvtStr, old);
							if (cvtStr == null)	return null;
							flag = true;
							break;

						// 完了店主タイトル
						case msgKeys.FinTavTitle1:
						case msgKeys.FinTavTitle2:
						case msgKeys.FinTavTitle3:
						case msgKeys.FinTavTitle4:
							cvtStr = replaceStewardNew(true, StewardData.Group.Tavern, speaker, listener, cvtStr, old);
							if (cvtStr == null)	return null;
							flag = true;
							break;

						// 地名
						case msgKeys.dungeon1:	case msgKeys.dungeon2:	case msgKeys.dungeon3:	case msgKeys.dungeon4:
							flag = true;
							// cvtDungeon returns null when TalkEffect.GetDungeonList yields an
							// area that is not enabled.
							if ((cvtStr = cvtDungeon(speaker.GetHuman, listener.GetHuman, str2index(old), cvtStr, old)) == null)
								return null;
							break;

						// 目的
						case msgKeys.SpeakGoal:
							flag = true;
							// Uses the SpeakGoalNone text when the goal area has no name. It uses
							// the SpeakGoalHome text when the goal is the speaker's home.
							string	text = AreaData.GetAreaName(speaker.GoalArea);
							if (text == null)	text = SystemText.SpeakGoalNone.GetText();
							else if (speaker.GetHuman.TestHome(speaker.GoalArea))	text = SystemText.SpeakGoalHome.GetText();
							cvtStr = cvtStr.Replace(old, text);
							break;

						// 特産品
						case msgKeys.TravelGift1:	case msgKeys.TravelGift2:	case msgKeys.TravelGift3:
							// Names the speaker's travel gift at the token's index; no gift at
							// that index drops the message.
							if ((name = nameTravelGift(speaker.GetHuman, str2index(old))) == null)
								return null;
							cvtStr = cvtStr.Replace(old, name);
							break;

						// 高値
						case msgKeys.PriceHigh1:	case msgKeys.PriceHigh2:	case msgKeys.PriceHigh3:
							// The rates 1.3, 1.0 and 0.7 scale the same travel gift's price
							// through RatePrice for the high, regular and low keys.
							if ((name = priceTravelGift(speaker.GetHuman, str2index(old), 1.3f)) == null)
								return null;
							cvtStr = cvtStr.Replace(old, name);
							break;

						// 定価
						case msgKeys.PriceRegular1:	case msgKeys.PriceRegular2:	case msgKeys.PriceRegular3:
							if ((name = priceTravelGift(speaker.GetHuman, str2index(old), 1.0f)) == null)
								return null;
							cvtStr = cvtStr.Replace(old, name);
							break;

						// 安値
						case msgKeys.PriceLow1:	case msgKeys.PriceLow2:	case msgKeys.PriceLow3:
							if ((name = priceTravelGift(speaker.GetHuman, str2index(old), 0.7f)) == null)
								return null;
							cvtStr = cvtStr.Replace(old, name);
							break;

						// 紹介依頼 → 紹介者
						case msgKeys.Introduce0me:
							// The "me" keys ask the speaker about the listener with index 0, 1 or
							// 2. The "you" keys below swap the two roles.
							if ((name = introduceName(speaker.GetHuman, listener.GetHuman, 0)) == null)
								return null;
							cvtStr = cvtStr.Replace(old, name);
							break;

						// 紹介依頼 → 紹介される
						case msgKeys.Introduce1me:
							if ((name = introduceName(speaker.GetHuman, listener.GetHuman, 1)) == null)
								return null;
							cvtStr = cvtStr.Replace(old, name);
							break;

						// 紹介依頼 → さらに紹介してくれる
						case msgKeys.Introduce2me:
							if ((name = introduceName(speaker.GetHuman, listener.GetHuman, 2)) == null)
								return null;
							cvtStr = cvtStr.Replace(old, name);
							break;

						// 紹介依頼 → 紹介者
						case msgKeys.Introduce0you:
							if ((name = introduceName(listener.GetHuman, speaker.GetHuman, 0)) == null)
								return null;
							cvtStr = cvtStr.Replace(old, name);
							break;

						// 紹介依頼 → 紹介される
						case msgKeys.Introduce1you:
							if ((name = introduceName(listener.GetHuman, speaker.GetHuman, 1)) == null)
								return null;
							cvtStr = cvtStr.Replace(old, name);
							break;

						// 紹介依頼 → さらに紹介してくれる
						case msgKeys.Introduce2you:
							if ((name = introduceName(listener.GetHuman, speaker.GetHuman, 2)) == null)
								return null;
							cvtStr = cvtStr.Replace(old, name);
							break;

						// 持ち物
						case msgKeys.HavingItem:
							// Uses the speaker's hand item; no item, or a zero count, drops the
							// message.
							if ((name = handItemName(speaker.GetHuman)) == null)
								return null;
							cvtStr = cvtStr.Replace(old, name);
							break;

						// 相手の家名
						case msgKeys.YourFamilyName:
							// When the listener is not human, the token stays in place for the
							// re-conversion step.
							if (listener.IsHuman)
								cvtStr = cvtStr.Replace(old, listener.GetHuman.FamilyName);
							break;

						// 決行場所
						case msgKeys.decided_dungeon:
							if (speaker.IsHuman)
							{
								// Needs a human speaker whose TogetherDungeon is enabled and has a
								// name; otherwise the message is dropped.
								AreaName		area = speaker.GetHuman.TogetherDungeon;
								if (area.IsEnable() && (name = AreaData.GetAreaName(area)) != null)
								{
									cvtStr = cvtStr.Replace(old, name);
								}
								else
									return null;
							}
							else
								return null;
							break;

						// 相手の眼鏡
						case msgKeys.ListenerGlass:
							// Listener accessory keys need a human speaker and an item in that
							// slot of the listener. equipName returns null for an empty slot or an
							// unknown item ID.
							if (speaker.IsHuman)
							{
								if ((name = equipName(listener, AccessoryType.Glass)) != null)
									cvtStr = cvtStr.Replace(old, name);
								else
									return null;
							}
							else
								return null;
							break;

						// 相手の肩アイテム
						case msgKeys.ListenerShoulder:
							if (speaker.IsHuman)
							{
								if ((name = equipName(listener, AccessoryType.Shoulder)) != null)
									cvtStr = cvtStr.Replace(old, name);
								else
									return null;
							}
							else
								return null;
							break;

						// 行動中
						case msgKeys.Activity:
							if (speaker.IsHuman)
							{
								// The argument tells WhatDoingAnswer whether the whole message is
								// just the Activity token. A null or empty answer drops the
								// message.
								if (!string.IsNullOrEmpty(name = speaker.GetHuman.WhatDoingAnswer(cvtStr.Length == key2str(msgKeys.Activity).Length)))
									cvtStr = cvtStr.Replace(old, name);
								else
									return null;
							}
							else
								return null;
							break;

						// 相手の頭アイテム
						case msgKeys.ListenerHead:
							if (speaker.IsHuman)
							{
								if ((name = equipName(listener, AccessoryType.Head)) != null)
									cvtStr = cvtStr.Replace(old, name);
								else
									return null;
							}
							else
								return null;
							break;

						// 相手の尻アイテム
						case msgKeys.ListenerHip:
							if (speaker.IsHuman)
							{
								if ((name = equipName(listener, AccessoryType.Hip)) != null)
									cvtStr = cvtStr.Replace(old, name);
								else
									return null;
							}
							else
								return null;
							break;

						case msgKeys.GiftFood1:
						case msgKeys.GiftFood2:
						case msgKeys.GiftFood3:
							// GiftFood, GiftLunch and Treat keys name the speaker's picked-up item
							// at the token's index.
							if ((name = namePickupFood(speaker.GetHuman, str2index(old))) == null)
								return null;
							cvtStr = cvtStr.Replace(old, name);
							break;

						case msgKeys.GiftLunch1:
						case msgKeys.GiftLunch2:
						case msgKeys.GiftLunch3:
							if ((name = namePickupLunch(speaker.GetHuman, str2index(old))) == null)
								return null;
							cvtStr = cvtStr.Replace(old, name);
							break;

						case msgKeys.Treat1:
						case msgKeys.Treat2:
						case msgKeys.Treat3:
							if ((name = namePickupSweets(speaker.GetHuman, str2index(old))) == null)
								return null;
							cvtStr = cvtStr.Replace(old, name);
							break;
						}
						// Leaving the foreach after one replacement makes the next pass start from
						// the first key on the changed text, which may now contain newly inserted
						// tokens.
						break;	// 変換したらひとまず抜け

					}
				}

			} while(--retry > 0 && flag);
		}

		// 再変換
		if (!string.IsNullOrEmpty(cvtStr) && cvtStr.Contains(headKey))
		{
			// Hands leftover tokens to ConvertMessage. The recursive call below runs only while
			// tokens remain and the text differs from the original msg, so text that comes back
			// unchanged is not converted again.
			cvtStr = ConvertMessage.Convert(cvtStr, speaker, listener, false, false);
			if (!string.IsNullOrEmpty(cvtStr) && cvtStr.Contains(headKey) && !msg.Equals(cvtStr))
			{
				cvtStr = Convert(cvtStr, speaker, listener);
			}
		}

		// 末尾の改行を削除
		if (!string.IsNullOrEmpty(cvtStr))
			cvtStr = cvtStr.TrimEnd(' ', '\r', '\n');

		// The trailing spaces, CR and LF trimmed just above include any that were in the original
		// message.
		return	cvtStr;
	}


	// キーワード中の数字をインデックスに変換
	// なければ０を返す
	static private int		str2index(string str)
	{
		// Reads the first run of digits and stops at the next non-digit, then shifts the result to
		// zero-based. For example, "$(PreTavern3)$" reads 3 and returns 2, while "$(Tavern)$" has
		// no digit and returns 0.
		int	ret = 0;

		foreach(var ch in str)
		{
			if (char.IsNumber(ch))
				ret = ret * 10 + (ch - '0');
			else if (ret > 0)
				break;
		}

		// 0始まりに補正
		if (ret > 0) --ret;

		return	ret;
	}


	// スチュワードからのタイトル
	static private string	replaceStewardNew(bool fin, StewardData.Group group, AnimalData spk, AnimalData lsn, string cvtStr, string strKey)
	{
		// One side must be the steward and the other the player, in either order. Any other
		// pairing leaves both null, and null is returned.
		StewardData		stwd = null;
		HumanData		human = null;

		if (spk.IsSteward && lsn.IsPlayer)
		{
			stwd = spk.GetSteward;
			human = lsn.GetHuman;
		}
		else if (spk.IsPlayer && lsn.IsSteward)
		{
			stwd = lsn.GetSteward;
			human = spk.GetHuman;
		}

		// The steward's Company must also match the requested group, or no title is produced.
		if (stwd != null && human != null && stwd.Company == group && human.IsPlayer)
		{
			uint	questID = 0;
			int		idx = str2index(strKey);

			if (fin)
			{
				// 完了したクエストを参照
				MasterQuest	quest;

				if (group == StewardData.Group.Library)			quest = human.GetCurrentLibraryQuest(idx);
				else if (group == StewardData.Group.Tavern)		quest = human.GetCurrentTavernQuest(idx);
				else															quest = null;

				// A finished key needs the current quest at the index to pass
				// TestAchievementQuest; otherwise questID stays 0 and the result is null.
				if (quest != null && human.TestAchievementQuest(quest.QuestId, true))
					questID = quest.QuestId;
			}
			else
			{
				// 新規クエストを参照
				questID = human.ScanNewStewardQuest(stwd, idx);
			}

			if (questID != 0)
			{
				// タイトルに置き換える
				string title = QuestData.Title(questID);
				// A quest with an empty title still yields "???", so the message is not dropped.
				if (string.IsNullOrEmpty(title))	title = "???";

				return	cvtStr.Replace(strKey, title);
			}
		}

		return null;
	}


	// 人からのタイトル
	static private string		replaceHumanQuestTitle(bool fin, HumanData spk, HumanData lsn, string cvtStr, string strKey)
	{
		// Finished titles read the speaker's current quest with the listener. New titles come from
		// whichever side is the player scanning the other, and an index past the end of the list
		// gives null.
		if (spk != null && lsn != null)
		{
			// 置換文字列を検索
			uint	questID = 0;
			int		idx = str2index(strKey);

			if (fin)
			{
				// 完了ずみクエストから取得
				MasterQuest		quest = spk.GetCurrentHumanQuest(lsn, idx);
				if (quest != null)
					questID = quest.QuestId;
			}
			else
			{
				// 新規クエストIDを取得
				System.Collections.Generic.List<uint>	listNewQuest = null;

				if (spk.IsPlayer)	listNewQuest = spk.ScanNewQuest(lsn);
				else if (lsn.IsPlayer)	listNewQuest = lsn.ScanNewQuest(spk);

				if (listNewQuest != null && listNewQuest.Count > 0)
				{
					if (idx >= 0 && idx < listNewQuest.Count)
						questID = listNewQuest[idx];
				}
			}

			if (questID != 0)
			{
				// タイトルに置き換える
				string title = QuestData.Title(questID);
				if (string.IsNullOrEmpty(title))	title = "???";

				return	cvtStr.Replace(strKey, title);
			}
		}

		return null;
	}


	// 司書・店主の文章から
	static private string	replaceBarTalk(AnimalData speaker, AnimalData listener, string cvtStr, string strKey, int index)
	{
		// Gets the text from the player's side against the other side's steward. If neither side
		// is the player, or no text exists, "..." is used. replaceHumanTalk, replaceBarPre and
		// replaceHumanPre follow the same shape.
		string		text = null;

		if (speaker.IsPlayer)	text = speaker.GetHuman.GetQuestTalk(listener.GetSteward, index);
		else if (listener.IsPlayer)	text = listener.GetHuman.GetQuestTalk(speaker.GetSteward, index);

		if (text == null)	text = "...";

		return	cvtStr.Replace(strKey, text);
	}

	static private string	replaceHumanTalk(HumanData speaker, HumanData listener, string cvtStr, string strKey, int index)
	{
		string		text = null;

		if (speaker.IsPlayer)	text = speaker.GetQuestTalk(listener, index);
		else if (listener.IsPlayer)	text = listener.GetQuestTalk(speaker, index);

		if (text == null)	text = "...";

		return	cvtStr.Replace(strKey, text);
	}


	// 司書・店主からの依頼前置き
	static private string	replaceBarPre(AnimalData speaker, AnimalData listener, string cvtStr, string strKey, int index)
	{
		string		text = null;

		if (speaker.IsPlayer)	text = speaker.GetHuman.GetQuestRequest(listener.GetSteward, index);
		else if (listener.IsPlayer)	text = listener.GetHuman.GetQuestRequest(speaker.GetSteward, index);

		if (text == null)	text = "...";

		return	cvtStr.Replace(strKey, text);
	}

	static private string	replaceHumanPre(HumanData speaker, HumanData listener, string cvtStr, string strKey, int index)
	{
		string		text = null;

		if (speaker.IsPlayer)	text = speaker.GetQuestRequest(listener, index);
		else if (listener.IsPlayer)	text = listener.GetQuestRequest(speaker, index);

		if (text == null)	text = "...";

		return	cvtStr.Replace(strKey, text);
	}


	// 装備品の名称
	static private string	equipName(AnimalData who, AccessoryType aType)
	{
		if (who != null)
		{
			uint	itemID = who.GetCurrentAccessory(aType);
			// A zero item ID means nothing is worn in that slot.
			if (itemID != 0)
			{
				MasterItem		item = Master.GetItemRecord(itemID);

				if (item != null)
					return	item.Name;
			}
		}
		return null;
	}


	// 手荷物の名称
	static private string	handItemName(HumanData man)
	{
		if (man != null)
		{
			ItemData		item = man.HandItem;

			if (item.IsExist && item.Count > 0)
				return	item.Name;
		}
		return	null;
	}


	static private string	introduceName(HumanData spk, HumanData lsn, int index)
	{
		if (spk != null && lsn != null)
		{
			HumanData	human = spk.GetIntroduceIndex(lsn, index);
			if (human != null)
				return	human.FullName;
		}
		return null;
	}


	static private string	nameTravelGift(HumanData man, int index)
	{
		if (man != null)
		{
			MasterItem	item = man.PickupTravelGift(index);

			if (item != null)
				return	item.Name;
		}
		return null;
	}

	static private string	priceTravelGift(HumanData man, int index, float rate)
	{
		if (man != null)
		{
			MasterItem	item = man.PickupTravelGift(index);

			if (item != null)
			{
				// A price of zero or below yields null. Otherwise "{0:D}" writes the price as
				// plain integer digits.
				int	price = item.RatePrice(rate);
				if (price > 0)
					return	string.Format("{0:D}", price);
			}
		}
		return null;
	}

	// ダンジョン
	static private string	cvtDungeon(HumanData spk, HumanData lsn, int index, string cvtStr, string strKey)
	{
		// The area name replaces every copy of this token in the text.
		AreaName  area = TalkEffect.GetDungeonList(spk, lsn, index);
		if (area.IsEnable())
		{
			return	cvtStr.Replace(strKey, AreaData.GetAreaName(area));
		}

		return	null;
	}

	// おやつの名前
	static private string	namePickupFood(HumanData man, int index)
	{
		if (man != null)
		{
			MasterItem	item = man.GetPickupFood(index);

			if (item != null)
				return	item.Name;
		}
		return null;
	}

	// 昼御飯の名前
	static private string	namePickupLunch(HumanData man, int index)
	{
		if (man != null)
		{
			MasterItem	item = man.GetPickupLunch(index);

			if (item != null)
				return	item.Name;
		}
		return null;
	}

	// お菓子の名前
	static private string	namePickupSweets(HumanData man, int index)
	{
		if (man != null)
		{
			MasterItem	item = man.GetPickupSweets(index);

			if (item != null)
				return	item.Name;
		}
		return null;
	}
}
