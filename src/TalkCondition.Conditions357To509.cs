/*
 * Speaker-and-listener conversation conditions: each static method answers one yes/no question
 * about the pair, their relationship, what they hold, the calendar or world state. Many are thin
 * wrappers. A "You" check often calls the matching "Me" check with the arguments swapped. A "Not"
 * check negates another check, so it turns true whenever the base returns false, including for
 * pairs that are not human. Most checks fetch HumanData through GetHuman and return false when it
 * is null before reading human-only fields. The methods keep no state of their own and read only
 * the pair, WorldData.SaveData and helpers elsewhere in the class.
 */
using System;

public partial class TalkCondition
{

	// 閾値=3
	static bool chkHandWelcome(AnimalData spk, AnimalData lsn)
	{
		HumanData spkM = spk.GetHuman;
		HumanData lsnM = lsn.GetHuman;

		// Passes only when the speaker is a human non-traveler and the listener is a human
		// traveler. Only then is the speaker's hand item read.
		if (spkM != null && lsnM != null && !spkM.IsTraveler && lsnM.IsTraveler) {
			ItemData item = spkM.HandItem;
			// IsExist is tested before Id, so an empty hand slot cannot match on its id alone.
			if (item.IsExist && item.Id == 4400) { // 歓迎の鐘
				return true;
			}
		}
		return false;
	}

	// 閾値=3
	static bool chkDayGamble1_4(AnimalData spk, AnimalData lsn)
	{
		GameDate date = WorldData.SaveData.Today;
		// Both gamble-day checks require a DD cup year, and outside one they return false whatever
		// the day.
		if (date.IsDDCupYear) {
			// This is an inclusive range of four day values, 0 through 3. chkDayGamble22_29 uses
			// 21 through 28 in the same way.
			if (date.ValueDay >= 0 && date.ValueDay <= 3) {
				return true;
			}
		}
		return false;
	}

	// 閾値=3
	static bool chkDayGamble22_29(AnimalData spk, AnimalData lsn)
	{
		GameDate date = WorldData.SaveData.Today;
		if (date.IsDDCupYear) {
			if (date.ValueDay >= 21 && date.ValueDay <= 28) {
				return true;
			}
		}
		return false;
	}

	// 閾値=3
	static bool chkYouHappyLow115(AnimalData spk, AnimalData lsn)
	{
		// The listener's Happy must be strictly below 115: 114 gives true and 115 gives false. The
		// speaker is not read.
		return (lsn.Happy >= 115) ? false : true;
	}

	// 閾値=3
	static bool chkMeNotTraveler(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		// A non-human speaker returns false before the team test matters. A human outside the
		// Traveler group returns true.
		if (src != null && !chkTeam(spk, HumanData.Group.Traveler)) {
			return true;
		}
		return false;
	}

	// 閾値=3
	static bool chkYouNotLover(AnimalData spk, AnimalData lsn)
	{
		// This is a pure negation, so any pair for which chkLover15 is false, including non-human
		// pairs, passes.
		return !chkLover15(spk, lsn);
	}

	// 閾値=3
	static bool chkStudentOr(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData lsnM = lsn.GetHuman;
		if(man != null && lsnM != null) {
			// Either side being a student is enough, but both sides must be human.
			if(man.IsStudent || lsnM.IsStudent) {
				return true;
			}
		}
		return false;
	}

	// 閾値=3
	static bool chkMorning1st326_327(AnimalData spk, AnimalData lsn)
	{
		// This is the exact complement of chkNot364. This one is !A && !B and that one is A || B
		// over the same two time tests, so exactly one of the pair is true at any moment.
		if(!isNormalMorning() && !is1stDayMorningOrAfternoon()) {
			return true;
		}
		return false;
	}

	// 閾値=3
	static bool chkNot364(AnimalData spk, AnimalData lsn)
	{
		if(isNormalMorning() || is1stDayMorningOrAfternoon()) {
			return true;
		}
		return false;
	}

	// 閾値=3
	static bool chkNotYouTodayEnemy(AnimalData spk, AnimalData lsn)
	{
		return !chkYouTodayEnemy(spk, lsn);
	}

	// 閾値=1
	static bool chkYouStanding(AnimalData spk, AnimalData lsn)
	{
		// The standing, sitting and sleeping checks that follow read AnimalData directly without
		// GetHuman, so no human guard applies to them.
		return lsn.IsStanding;
	}

	// 私は座っていますか
	// 閾値=0
	static bool chkMeSitting(AnimalData spk, AnimalData lsn)
	{
		return spk.IsSitting;
	}

	// あなたは座っていますか
	// 閾値=0
	static bool chkYouSitting(AnimalData spk, AnimalData lsn)
	{
		return lsn.IsSitting;
	}

	// 私は寝ていますか
	// 閾値=0
	static bool chkMeSleeping(AnimalData spk, AnimalData lsn)
	{
		return spk.IsSleeping;
	}

	// あなたは寝ていますか
	// 閾値=0
	static bool chkYouSleeping(AnimalData spk, AnimalData lsn)
	{
		return lsn.IsSleeping;
	}

	// 私は立っていません
	// 閾値=0
	static bool chkNotMeStanding(AnimalData spk, AnimalData lsn)
	{
		return !spk.IsStanding;
	}

	// あなたは立っていません
	// 閾値=0
	static bool chkNotYouStanding(AnimalData spk, AnimalData lsn)
	{
		return !lsn.IsStanding;
	}

	// 私は座っていません
	// 閾値=0
	static bool chkNotMeSitting(AnimalData spk, AnimalData lsn)
	{
		return !spk.IsSitting;
	}

	// あなたは座っていません
	// 閾値=0
	static bool chkNotYouSitting(AnimalData spk, AnimalData lsn)
	{
		return !lsn.IsSitting;
	}

	// 私は寝ていません
	// 閾値=0
	static bool chkNotMeSleeping(AnimalData spk, AnimalData lsn)
	{
		return !spk.IsSleeping;
	}

	// あなたは寝ていません
	// 閾値=0
	static bool chkNotYouSleeping(AnimalData spk, AnimalData lsn)
	{
		return !lsn.IsSleeping;
	}

	// 私はボーン準備中
	// 閾値=2
	static bool chkMeBoneToday(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		// The null test short-circuits, so a non-human speaker yields false.
		return (src != null && src.IsHaveBaby);
	}

	// 私はキトクです
	// 閾値=2
	static bool chkMeKitokuToday(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		return (src != null && src.IsCriticalCondition);
	}

	// あなたはボーン準備中です
	// 閾値=2
	static bool chkYouBoneToday(AnimalData spk, AnimalData lsn)
	{
		// Swaps the arguments so that the speaker-side check tests the listener. Several other You
		// checks in this class reuse a Me check the same way.
		return chkMeBoneToday(lsn, spk);
	}

	// あなたはキトクです
	// 閾値=2
	static bool chkYouKitokuToday(AnimalData spk, AnimalData lsn)
	{
		return chkMeKitokuToday(lsn, spk);
	}

	// あなたは近所の方ではありません
	// あなたとは友達です
	// 閾値=1
	static bool chkNotYouOthers(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData lsnM = lsn.GetHuman;
		if (man != null && lsnM != null) {
			// True when the listener is a near friend, or when the speaker holds any friend record
			// for the listener's ManId at any rank. A non-human pair returns false.
			if (chkYouNearFriend(man, lsnM) || man.FindFriend(lsnM.ManId).IsExist) {
				return true;
			}
		}
		return false;
	}

	// 新しい本のクエストがない
	// 閾値=1
	static bool chkNotNewBookQuest(AnimalData spk, AnimalData lsn)
	{
		return !chkNewBookQuest(spk, lsn);
	}

	// 新しいバーのクエストがない
	// 閾値=1
	static bool chkNotNewBarQuest(AnimalData spk, AnimalData lsn)
	{
		return !chkNewBarQuest(spk, lsn);
	}

	// 今買いたいものがある
	// 閾値=3
	static bool chkYouPurposeNow(AnimalData spk, AnimalData lsn)
	{
		// This is a double negation of chkNotYouPurposeNow, so it inherits that method's handling
		// of every pair.
		return !chkNotYouPurposeNow(spk, lsn);
	}

	// 私の手花でない
	// 閾値=12
	static bool chkNotMyHandFlower(AnimalData spk, AnimalData lsn)
	{
		// Both sides must be human. The flower check is negated only inside that guard, so a
		// non-human pair returns false rather than true.
		return (spk.IsHuman && lsn.IsHuman && !chkMyHandFlower(spk, lsn));
	}

	// 閾値=10
	static bool chkOkMakeChild(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		HumanData dst = lsn.GetHuman;
		// Only a married pair, as seen by IsHusband from the speaker side, goes further. The
		// speaker is picked as the female first, then the listener.
		if(src != null && dst != null && src.IsHusband(dst)) {
			HumanData female = null;
			if(src.IsFemale) {
				female = src;
			}
			else if(dst.IsFemale) {
				female = dst;
			}

			// TestLastChild must approve the chosen female before any pregnancy state is looked
			// at.
			if(TalkEffect.TestLastChild(female)) {
				// Because && binds tighter than ||, this reads as (neither is pregnant) ||
				// (neither has reported a pregnancy to the other). For example, a pregnant speaker
				// with both IsAlreadyReportPregnancy calls false still passes through the second
				// group.
				if(!src.IsPregnancy && !dst.IsPregnancy ||
					(!src.IsAlreadyReportPregnancy(dst, true) && !dst.IsAlreadyReportPregnancy(src, true))) {
					return true;
				}
			}
		}
		return false;
	}

	// 私は寿命が2年以下
	// 閾値=1
	static bool chkMeLifeLow2Year(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		// For humans this is the complement of chkMyLeftLifeUpper2. Both return false for a
		// non-human speaker.
		return (src != null && !src.IsLifeOver2Year);
	}

	// あなたは臭くない
	// 閾値=1
	static bool chkYouNotBadSmell(AnimalData spk, AnimalData lsn)
	{
		HumanData dst = lsn.GetHuman;
		// A non-human listener gives false, not true.
		return (dst != null && !dst.IsStinking);
	}

	/// <summary>
	/// Helper shared by chkMyHand4401 and chkMyNoHand4401. It returns false for a null human, so
	/// the "No" variant is true for a non-human speaker.
	/// </summary>
	static bool isHandByeByeItem(HumanData man)
	{
		if (man != null) {
			ItemData it = man.HandItem;
			if (it.IsExist && man.HandItem.Id == 4401) { // さよならの手付鐘
				return true;
			}
		}
		return false;
	}

	// 私さよなうならの手持ち鐘がある
	// 閾値=0
	static bool chkMyHand4401(AnimalData spk, AnimalData lsn)
	{
		return isHandByeByeItem(spk.GetHuman);
	}

	// 私さよなうならの手持ち鐘がない
	// 閾値=0
	static bool chkMyNoHand4401(AnimalData spk, AnimalData lsn)
	{
		return !isHandByeByeItem(spk.GetHuman);
	}

	// あなたは決闘が間近
	// 閾値=2
	static bool chkYouBeforeBattle(AnimalData spk, AnimalData lsn)
	{
		HumanData dst = lsn.GetHuman;
		if (dst != null) {
			// A fight tomorrow qualifies at any time of day. A fight today qualifies only in the
			// morning or afternoon, so the check drops out later that day.
			if (dst.IsTomorrowFight) {
				return true;
			}
			if (dst.IsTodayFight &&
				(WorldData.SaveData.Today.IsMorning || WorldData.SaveData.Today.IsAfternoon)) {
				return true;
			}
		}
		return false;
	}

	// 私は自由恋愛
	// 閾値=2
	static bool chkMyFreeLove(AnimalData spk, AnimalData lsn)
	{
		// This is a negation, so any pair where chkMeLoverAndFamily is false counts as free.
		return !chkMeLoverAndFamily(spk, lsn);
	}

	// 私は本日決闘者でない
	// 閾値=2
	static bool chkMeNotBattleToday(AnimalData spk, AnimalData lsn)
	{
		return !chkTodayFighter(spk, lsn);
	}

	// あなたは本日決闘者
	// 閾値=2
	static bool chkYouBattleToday(AnimalData spk, AnimalData lsn)
	{
		// The swapped arguments make chkTodayFighter test the listener. chkYouNotBattleToday
		// negates this result in turn.
		return chkTodayFighter(lsn, spk);
	}
	
	// あなたは本日決闘者でない
	// 閾値=2
	static bool chkYouNotBattleToday(AnimalData spk, AnimalData lsn)
	{
		return !chkYouBattleToday(spk, lsn);
	}

	// 私はさよなうなら手持ち鐘がある
	// 閾値=2
	static bool chkMyHandByeByeItem(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		if (src != null) {
			ItemData it = src.HandItem;
			// This matches item id 4402, which differs from the 4401 used by isHandByeByeItem, so
			// the two groups of bell checks match different items.
			if (it.IsExist && it.Id == 4402) { // 別れの手付鐘
				return true;
			}
		}
		return false;
	}

	// 私はさよなうなら手持ち鐘がない
	// 閾値=2
	static bool chkMyNotHandByeByeItem(AnimalData spk, AnimalData lsn)
	{
		return !chkMyHandByeByeItem(spk, lsn);
	}

	// 自分の知り合い人数が最大
	// 閾値=1
	static bool chkMyLimitFriends(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		// The limit and not-limit pairs for friends, good friends and best friends are not
		// complements, because both return false for a non-human speaker.
		return (src != null && src.IsOverLimitFriends);
	}

	// 自分の知り合い人数最大でない
	// 閾値=1
	static bool chkMyNotLimitFriends(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		return (src != null && !src.IsOverLimitFriends);
	}

	// 知り合いを上書きする
	// 閾値=1
	static bool chkOverriteFriend(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		HumanData dst = lsn.GetHuman;
		// TestChangeFriendByCharm is asked from the speaker's side about the listener. Any
		// non-human side gives false, so chkNotOverriteFriend returns true for that pair.
		return (src != null && dst != null && src.TestChangeFriendByCharm(dst));
	}

	// 知り合いを上書きしない
	// 閾値=1
	static bool chkNotOverriteFriend(AnimalData spk, AnimalData lsn)
	{
		return !chkOverriteFriend(spk, lsn);
	}

	// 自分の仲良し人数最大
	// 閾値= 2
	static bool chkMyLimitGoodFriend(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		return (src != null && src.IsOverLimitGoodFriends);
	}

	// 自分の仲良し人数最大でない
	// 閾値=2
	static bool chkMyNotLimitGoodFriend(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		return (src != null && !src.IsOverLimitGoodFriends);
	}

	// 仲良しを上書きする
	// 閾値= 2
	static bool chkOverriteGoodFriend(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		HumanData dst = lsn.GetHuman;
		// Same shape as chkOverriteFriend, for the good-friend tier. chkOverriteBestFriend repeats
		// it for best friends.
		return (src != null && dst != null && src.TestChangeGoodFriendByCharm(dst));
	}

	// 仲良しを上書きしない
	// 閾値= 2
	static bool chkNotOverriteGoodFriend(AnimalData spk, AnimalData lsn)
	{
		return !chkOverriteGoodFriend(spk, lsn);
	}

	// 自分の親友人数最大
	// 閾値= 2
	static bool chkMyLimitBestFriend(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		return (src != null && src.IsOverLimitBestFriends);
	}

	// 自分の親友人数最大でない
	// 閾値=2
	static bool chkMyNotLimitBestFriend(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		return (src != null && !src.IsOverLimitBestFriends);
	}

	// 親友を上書きする
	// 閾値= 2
	static bool chkOverriteBestFriend(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		HumanData dst = lsn.GetHuman;
		return (src != null && dst != null && src.TestChangeBestFriendByCharm(dst));
	}

	// 親友を上書きしない
	// 閾値= 2
	static bool chkNotOverriteBestFriend(AnimalData spk, AnimalData lsn)
	{
		return !chkOverriteBestFriend(spk, lsn);
	}

	// あなたは近所の方
	// あなたとは友達
	// 閾値=2
	static bool chkYouOthers2(AnimalData spk, AnimalData lsn)
	{
		// This negates chkNotYouOthers, so a non-human pair returns true here.
		return !chkNotYouOthers(spk, lsn);
	}

	// あなたと関係深くない
	static bool chkYouLowFriend(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		HumanData dst = lsn.GetHuman;
		// Non-human pairs return false. A human pair with no friend record returns true, because
		// only being a near friend or having a rank above Friends blocks it.
		if(src != null && dst != null) {
			if(chkYouNearFriend(src, dst)) {
				return false;
			}
			FriendInfo friend = src.FindFriend(dst.ManId);
			// Strictly above Friends. A friend sitting exactly at Friends still counts as
			// low.
			if(friend.IsExist && friend.Rank > FriendRank.Friends) {
				return false;
			}
			return true;
		}
		return false;
	}

	// 私とあなたの関係
	// 閾値=2
	static bool chkMyNotYourFriend(AnimalData spk, AnimalData lsn)
	{
		// Passes the listener first to checkFriendRankEqu, then negates the result.
		return !checkFriendRankEqu(lsn, spk, FriendRank.Friends);
	}

	// あなたとは関係深くない
	// 閾値=2
	static bool chkYouNotMyFriend(AnimalData spk, AnimalData lsn)
	{
		// Swaps the pair, so chkYouLowFriend looks up the speaker in the listener's friend list.
		return chkYouLowFriend(lsn, spk);
	}

	// あなたは友達も同然
	// 閾値=2
	static bool chkYouFriendRel3(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		HumanData dst = lsn.GetHuman;
		if(src != null && dst != null) {
			// A family match returns before any friend record is read.
			if(isFamily(src, dst)) {
				return true;
			}
			FriendInfo friend = src.FindFriend(dst.ManId);
			// Family, a rank of Friends or higher, or a blood relation each suffice on their
			// own. chkYouGoodFriendRel3 uses the same shape with the stricter GoodFriend rank.
			if(friend.IsExist && friend.Rank >= FriendRank.Friends) {
				return true;
			}
			if(BloodData.TestSpeakRelation3(spk.GetHuman, lsn.GetHuman)) {
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Public entry point that rejects a null speaker or listener before calling the private check,
    /// which dereferences both.
    /// </summary>
    public static bool ChkYouFriendRel3(AnimalData spk, AnimalData lsn)
    {
        return ((spk != null && lsn != null) && chkYouFriendRel3(spk, lsn));
    }
	
	// あなたは仲良しも同然
	// 閾値=2
	static bool chkYouGoodFriendRel3(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		HumanData dst = lsn.GetHuman;
		if(src != null && dst != null) {
			if(isFamily(src, dst)) {
				return true;
			}
			FriendInfo friend = src.FindFriend(dst.ManId);
			// Same as chkYouFriendRel3, except the rank must reach GoodFriend.
			if(friend.IsExist && friend.Rank >= FriendRank.GoodFriend) {
				return true;
			}
			if(BloodData.TestSpeakRelation3(spk.GetHuman, lsn.GetHuman)) {
				return true;
			}
		}
		return false;
	}

	// あなたの家族です
	// あなたのブラッドです
	// 閾値 = 1
	static bool chkYouRel3(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		HumanData dst = lsn.GetHuman;
		// Family is tested first. Otherwise the result comes from BloodData.TestSpeakRelation3 on
		// the same pair.
		if(isFamily(src, dst)) {
			return true;
		}
		return BloodData.TestSpeakRelation3(src, dst);
	}

	// あなたは好きな人
	// 閾値=2
	static bool chkLoverYou(AnimalData spk, AnimalData lsn)
	{
		// Reads the listener's friend record for the speaker, keyed by AnimalId rather than ManId,
		// so no HumanData is fetched.
		FriendInfo friend = lsn.FindFriend(spk.AnimalId);
		return (friend.IsExist && friend.IsLover);
	}

	// 私は改名の鐘
	// 閾値= 3
	static bool chkHandRenameChild(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		if (src != null) {
			ItemData it = src.HandItem;
			if (it.IsExist && it.Id == 4403) { // 改名の鐘子
				return true;
			}
		}
		return false;
	}

	// あなたは所持金500万ゴールド超
	// 閾値=3
	static bool chkHandYouMoney120(AnimalData spk, AnimalData lsn)
	{
		// Swaps the pair, so the gold test is applied to the listener.
		return chkGoldOver500(lsn, spk);
	}

	// あなたは所持金300万ゴールド非満
	// 閾値=3
	static bool chkHandYouMoney060(AnimalData spk, AnimalData lsn)
	{
		return chkGolcLow300(lsn, spk);
	}

	// 私は不妊です
	// 閾値=2
	static bool chkInfertility(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		HumanData dst = lsn.GetHuman;
		if(src != null && dst != null) {
			// どちらかが女性ならチェックできる仕様になっている
			HumanData female = null;
			if(src.IsFemale) {
				female = src;
			}
			else if(dst.IsFemale) {
				female = dst;
			}
			// With no female in the pair the check returns false, and chkNotInfertility then
			// returns true.
			if(female != null) {
				return TalkEffect.TestInfertility(female, true);
			}
		}
		return false;
	}

	// 私は不妊でない
	// 閾値=2
	static bool chkNotInfertility(AnimalData spk, AnimalData lsn)
	{
		return !chkInfertility(spk, lsn);
	}

	// 旅NPCいない
	// 閾値=5
	static bool chkFreeTravelerNPC(AnimalData spk, AnimalData lsn)
	{
		// True at 16 or more free normal houses, and 15 gives false. Neither argument is read.
		return (WorldData.CountFreeHouseNormal >= 16);
	}

	// 私は厄除け持ち物がない
	// 閾値=2
	static bool chkNotMeHandAmulet(AnimalData spk, AnimalData lsn)
	{
		return !chkMeHandAmulet(spk, lsn);
	}

	// 私は泥団子を持っている
	// 閾値=2
	static bool chkMeHandMudDumpling(AnimalData spk, AnimalData lsn)
	{
		return testHandItemId(spk.GetHuman, 585);
	}

	// 私は装備中の顔アイテム
	// 閾値=1
	static bool chkMeEquipFaceMask(AnimalData spk, AnimalData lsn)
	{
		return testEquipFaceMask(spk.GetHuman);
	}

	// 私は装備中の顔アイテムでない
	// 閾値=1
	static bool chkNotMeEquipFaceMask(AnimalData spk, AnimalData lsn)
	{
		return !chkMeEquipFaceMask(spk, lsn);
	}
		
    // 私は老人ではない
	// 閾値=2
	static bool chkMeNotOldman(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		// A non-human speaker returns false, so chkYouNotOldman is false for a non-human listener.
		if(src != null && !src.IsOld) {
			return true;
		}
		return false;
	}
	// あなたは老人ではない
	// 閾値=2
	static bool chkYouNotOldman(AnimalData spk, AnimalData lsn)
	{
		return chkMeNotOldman(lsn, spk);
	}

	// 私は子供がいる
	// 閾値=1
	static bool chkMeNotEmptyChild(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		// This check and chkMeEmptyChild split humans by CountChild above zero versus at or below
		// zero. A non-human speaker fails both.
		if(src != null && src.Profile.CountChild > 0) {
			return true;
		}
		return false;
	}

	// 私は子供がいない
	// 閾値=1
	static bool chkMeEmptyChild(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		if (src != null && src.Profile.CountChild <= 0) {
			return true;
		}
		return false;
	}

	static bool testHandEgg(HumanData man)
	{
		if(man != null) {
			// Searches the bag with a predicate for id 4407; the hand slot is not read.
			if (man.FindBagItem((ItemData b) => b.Id == 4407).IsExist) { // 月見鳥の卵
				return true;
			}
		}
		return false;
	}

	// 私とあなたは月見鳥の卵を持っている
	// 閾値=2
	static bool chkHandEgg(AnimalData spk, AnimalData lsn)
	{
		// Either side carrying the egg is enough. A hit on the speaker skips the listener search.
		if (testHandEgg(spk.GetHuman) || testHandEgg(lsn.GetHuman)) {
			return true;
		}
		return false;
	}
	
	// 私とあなたは月見鳥の卵を持っていない
	// 閾値=2
	static bool chkNotHandEgg(AnimalData spk, AnimalData lsn)
	{
		return !chkHandEgg(spk, lsn);
	}

	// あなたと私は寿命があと2年から6年
	// 閾値=2
	static bool chkLifeLeft2to6(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		HumanData dst = lsn.GetHuman;
		// Both sides must be human, and both must report IsLifeRange2and6.
		if (src != null && dst != null && src.IsLifeRange2and6 && dst.IsLifeRange2and6) {
			return true;
		}
		return false;
	}

	// あなたは寿命が2年以内
	// 閾値=2
	static bool chkYouLowLeft2Year(AnimalData spk, AnimalData lsn)
	{
		return chkMeLifeLow2Year(lsn, spk);
	}

	// 私とあなたは25歳以上
	// 閾値=2
	static bool chkAgeUpper25(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		HumanData dst = lsn.GetHuman;
		// For a human pair this check and chkAgeLower25 are complements: ages 30 and 24 give false
		// here and true there. A non-human pair fails both.
		if (src != null && dst != null && src.Age >= 25 && dst.Age >= 25) {
			return true;
		}
		return false;
	}

	// 私とあなたは25未満
	// 閾値=2
	static bool chkAgeLower25(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		HumanData dst = lsn.GetHuman;
		if (src != null && dst != null) {
			if (src.Age < 25 || dst.Age < 25) {
				return true;
			}
		}
		return false;
	}

	// 私は飴を持っている
	// 閾値=2
	static bool chkHandCandy(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		if(src != null) {
			ItemData it = src.HandItem;
			if(it.IsExist) {
				// Candy status comes from ItemLabel.IsCandy on the hand item's id. An empty slot
				// gives false.
				return ItemLabel.IsCandy(it.Id);
			}
		}
		return false;
	}

	// 私は飴を持っていない
	// 閾値=2
	static bool chkNotHandCandy(AnimalData spk, AnimalData lsn)
	{
		return !chkHandCandy(spk, lsn);
	}
		
	// 私は寿命があと2年以上
	// 閾値=1
	static bool chkMyLeftLifeUpper2(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		return (src != null && src.IsLifeOver2Year);
	}

	// あなたは寿命があと2年以上
	// 閾値=1
	static bool chkYouLeftLifeUpper2(AnimalData spk, AnimalData lsn)
	{
		return chkMyLeftLifeUpper2(lsn, spk);
	}

	// あなたはエリートです
	// 閾値=2
	static bool chkYouElite(AnimalData spk, AnimalData lsn)
	{
		return chkMeElite(lsn, spk);
	}

	// あなたはエリートでない
	// 閾値=2
	static bool chkYouNotElite(AnimalData spk, AnimalData lsn)
	{
		return chkNotElite(lsn, spk);
	}
	
	// あなたは農夫でない
	// 閾値=1
	static bool chkYouNotFarmer(AnimalData spk, AnimalData lsn)
	{
		return !chkTeam(lsn, HumanData.Group.Farmer);
	}

	// あなたはイムでない
	// 閾値=2
	static bool chkYouNotImu(AnimalData spk, AnimalData lsn)
	{
		return !lsn.IsImu;
	}

	// 私はイムでない
	// 閾値=2
	static bool chkMeNotImu(AnimalData spk, AnimalData lsn)
	{
		return !spk.IsImu;
	}

	// 私は今日結婚式です
	// 閾値=1
	static bool chkMeWeddingToday(AnimalData spk, AnimalData lsn)
	{
		// IsHuman short-circuits before GetHuman is dereferenced. The other three wedding checks
		// use the same guard.
		return (spk.IsHuman && spk.GetHuman.IsTodayWedding);
	}

	// あなたは今日結婚式です
	// 閾値=1
	static bool chkYouWeddingToday(AnimalData spk, AnimalData lsn)
	{
		return (lsn.IsHuman && lsn.GetHuman.IsTodayWedding);
	}

	// 私は明日結婚式です
	// 閾値=1
	static bool chkMeWeddingTomorrow(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsHuman && spk.GetHuman.IsTomorrowWedding);
	}

	// あなたは明日結婚式です
	// 閾値=1
	static bool chkYouWeddingTomorrow(AnimalData spk, AnimalData lsn)
	{
		return (lsn.IsHuman && lsn.GetHuman.IsTomorrowWedding);
	}

	// 私は改名の鐘（イム）
	// 閾値=3
	static bool chkHandRenameImu(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		if (src != null) {
			ItemData it = src.HandItem;
			if (it.IsExist && it.Id == 4408) { // 改名の鐘（イム）
				return true;
			}
		}
		return false;
	}

	// 私は手持ち物に高品質がある
	// 閾値=2
	static bool chkMeHandHighQuality(AnimalData spk, AnimalData lsn)
	{
		return testHandItemFlag(spk.GetHuman, MasterItem.Flags.HighQuality);
	}

	// あなたは手持ち物に高品質がある
	// 閾値=2
	static bool chkYouHandHighQuality(AnimalData spk, AnimalData lsn)
	{
		return testHandItemFlag(lsn.GetHuman, MasterItem.Flags.HighQuality);
	}

	// 私は手持ち物に低品質がある
	// 閾値=2
	static bool chkMeHandLowQuality(AnimalData spk, AnimalData lsn)
	{
		return testHandItemFlag(spk.GetHuman, MasterItem.Flags.LowQuality);
	}

	// あなたは手持ち物に低品質がある
	// 閾値=2
	static bool chkYouHandLowQuality(AnimalData spk, AnimalData lsn)
	{
		return testHandItemFlag(lsn.GetHuman, MasterItem.Flags.LowQuality);
	}

	// 私は手持ち物にイム用の食料がある
	// 閾値=2
	static bool chkHandImuFood(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		if (src != null) {
			ItemData it = src.HandItem;
			// Matches by item type rather than by id, so any hand item of type ImuFood qualifies.
			if (it.IsExist && it.Type == ItemType.ImuFood)
				return true;
		}
		return false;
	}

	// 私は遊びの鐘/友情の鈴を持っている
	// 閾値=3
	static bool chkHandImuFriend(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		if (src != null) {
			ItemData it = src.HandItem;
			if (it.IsExist && it.Id == 4410)  // 遊びの呼び鐘
				return true;
		}
		return false;
	}

	// 私はオーナー（家族にイム）
	// 閾値=2
	static bool chkOwnerMan(AnimalData spk, AnimalData lsn)
	{
		// The speaker must be human and the listener Imu. chkOwnerImu reverses the species test
		// but still passes the speaker first to checkFriendRankEqu.
		return (spk.IsHuman && lsn.IsImu && checkFriendRankEqu(spk, lsn, FriendRank.Friends));
	}

	// 私はオーナー（家族にオームマン）
	// 閾値=2
	static bool chkOwnerImu(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsImu && lsn.IsHuman && checkFriendRankEqu(spk, lsn, FriendRank.Friends));
	}

	// 私はオーナー（家族にイム）で
	// 閾値=2
	static bool chkNotOwnerMan(AnimalData spk, AnimalData lsn)
	{
		return !chkOwnerMan(spk, lsn);
	}

	// 私はオーナー（家族にオームマン）で
	// 閾値=2
	static bool chkNotOwnerImu(AnimalData spk, AnimalData lsn)
	{
		return !chkOwnerImu(spk, lsn);
	}

	// あなたはオーナー
	// 閾値=2
	static bool chkYouOwnerMan(AnimalData spk, AnimalData lsn)
	{
		// Equivalent to chkOwnerImu with the pair swapped: the Imu listener is passed first to
		// checkFriendRankEqu.
		return (lsn.IsImu && spk.IsHuman && checkFriendRankEqu(lsn, spk, FriendRank.Friends));
	}

	// あなたはオーナーでない
	// 閾値=2
	static bool chkNotYouOwnerMan(AnimalData spk, AnimalData lsn)
	{
		return !chkYouOwnerMan(spk, lsn);
	}

	// 私は移民
	// 閾値=1
	static bool chkMeMigrant(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		return (src != null && src.IsMigrantFlag);
	}

	// あなたは移民
	// 閾値=1
	static bool chkYouMigrant(AnimalData spk, AnimalData lsn)
	{
		HumanData dst = lsn.GetHuman;
		return (dst != null && dst.IsMigrantFlag);
	}

	// 私に合う移民
	// 閾値=1
	static bool chkTodayMigrant(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		// Both the migrant flag and TestNewPeopleToday must hold for the speaker.
		return (src != null && src.IsMigrantFlag && src.TestNewPeopleToday);
	}

	// あなたはご主人様ではない
	// 閾値=2
	static bool chkNotYouHusband(AnimalData spk, AnimalData lsn)
	{
		return !chkHusband(spk, lsn);
	}
	
	// あなたは頭のイメチェン中
	// 閾値=1
	static bool chkYouChangeHead(AnimalData spk, AnimalData lsn)
	{
		return false;
	}

	// あなたは眼鏡のイメチェン中
	// 閾値=1
	static bool chkYouChangeGlass(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		HumanData dst = lsn.GetHuman;
		if(src != null && dst != null) {
			// Reads the speaker's friend record for the listener. With no record the answer is
			// false.
			FriendInfo friend = src.FindFriend(dst.ManId);
			if(friend.IsExist) {
				return friend.IsChangeGlass;
			}
		}
		return false;
	}

	// あなたは背中のイメチェン中
	// 閾値=1
	static bool chkYouChangeBack(AnimalData spk, AnimalData lsn)
	{
		return false;
	}

	// 私は頭アイテム持ち物
	// 閾値=2
	static bool chkMeHandHead(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		if (src != null) {
			ItemData it = src.HandItem;
			// The hand item must exist, must not be a charges item, must be an Accessory and must
			// map to the Head slot. chkMeHandHip repeats this for Hip.
			if (it.IsExist && !it.IsCharges && it.Type == ItemType.Accessory && it.Item.GetAccessoryType() == AccessoryType.Head) {
				return true;
			}
		}
		return false;
	}

	// あなたは頭アイテム装備している
	// 閾値=2
	static bool chkYouEquipHead(AnimalData spk, AnimalData lsn)
	{
		// Any nonzero value in the listener's Head accessory slot counts as equipped. The value is
		// read from AnimalData, so no human guard applies.
		if (lsn.GetCurrentAccessory(AccessoryType.Head) != 0) {
			return true;
		}
		return false;
	}

	// 私は染色の遊びの鐘
	// 閾値=3
	static bool chkMeHandImuDye(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsHuman && testHandItemType(spk.GetHuman, ItemType.ImuDye, true));
	}

	// 私は押しかけパワーのイム用アイテムを持っている
	// 閾値=3
	static bool chkHandHeartDrop(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsHuman && testHandItemType(spk.GetHuman, ItemType.Personality, true));
	}

	// 私は手にエンチャント変化アイテムを持っている
	static bool chkHandEnchantChange(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		// Needs hand item 4901, plus an enchanted bag item whose master item passes the listener's
		// TestItemFlag.
		if (src != null && testHandItemId(src, 4901)) { // 変化の術
			if (src.FindBagItem((ItemData f) => f.IsEnchant && lsn.TestItemFlag(f.Item)).IsExist) {
				return true;
			}
		}
		return false;
	}

	// 私は手にイム温め性転換アイテムをもっている
	// 閾値=3
	static bool chkHandForImu(AnimalData spk, AnimalData lsn)
	{
		return testHandItemFlag(spk.GetHuman, MasterItem.Flags.Imu);
	}

	// 私は手にチェンジベイビーを持っている
	// 閾値=3
	static bool chkHandFetusSexChange(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		return (src != null && testHandItemId(src, 4412));
	}

	// 閾値=1
	static bool chkNewBarQuest2(AnimalData spk, AnimalData lsn)
	{
		// A name suffix of 2 passes index 1 and a suffix of 3 passes index 2 to the shared quest
		// helpers. This applies to Tavern here, to Library below, and to the Now and
		// ActiveQuestNPC checks.
		return chkNewStewardQuest(spk, lsn, StewardData.Group.Tavern, 1);
	}
	
	// 閾値=1
	static bool chkNewBarQuest3(AnimalData spk, AnimalData lsn)
	{
		return chkNewStewardQuest(spk, lsn, StewardData.Group.Tavern, 2);
	}
	
	// 閾値=1
	static bool chkNewBookQuest2(AnimalData spk, AnimalData lsn)
	{
		return chkNewStewardQuest(spk, lsn, StewardData.Group.Library, 1);
	}
	
	// 閾値=1
	static bool chkNewBookQuest3(AnimalData spk, AnimalData lsn)
	{
		return chkNewStewardQuest(spk, lsn, StewardData.Group.Library, 2);
	}
	
	// 閾値=1
	static bool chkQuestOwnMe2(AnimalData spk, AnimalData lsn)
	{
		// The "Me" variants pass the listener first and the speaker second. The "You" variants
		// reverse that order.
		return testQuestOwnHumanIndex(lsn.GetHuman, spk.GetHuman, 1);
	}
	
	// 閾値=1
	static bool chkQuestOwnMe3(AnimalData spk, AnimalData lsn)
	{
		return testQuestOwnHumanIndex(lsn.GetHuman, spk.GetHuman, 2);
	}
	
	// 閾値=1
	static bool chkQuestOwnYou2(AnimalData spk, AnimalData lsn)
	{
		return testQuestOwnHumanIndex(spk.GetHuman, lsn.GetHuman, 1);
	}
	
	// 閾値=1
	static bool chkQuestOwnYou3(AnimalData spk, AnimalData lsn)
	{
		return testQuestOwnHumanIndex(spk.GetHuman, lsn.GetHuman, 2);
	}
	
	// 閾値=1
	static bool chkNowBookQuest2(AnimalData spk, AnimalData lsn)
	{
		return chkNowBookQuestIndex(spk, lsn, 1);
	}
	
	// 閾値=1
	static bool chkNowBookQuest3(AnimalData spk, AnimalData lsn)
	{
		return chkNowBookQuestIndex(spk, lsn, 2);
	}
	
	// 閾値=1
	static bool chkNowBarQuest2(AnimalData spk, AnimalData lsn)
	{
		return chkNowBarQuestIndex(spk, lsn, 1);
	}
	
	// 閾値=1
	static bool chkNowBarQuest3(AnimalData spk, AnimalData lsn)
	{
		return chkNowBarQuestIndex(spk, lsn, 2);
	}
	
	// 閾値=1
	static bool chkActiveQuestNPC2(AnimalData spk, AnimalData lsn)
	{
		return chkActiveQuestNPCIndex(spk, lsn, 1);
	}
	
	// 閾値=1
	static bool chkActiveQuestNPC3(AnimalData spk, AnimalData lsn)
	{
		return chkActiveQuestNPCIndex(spk, lsn, 2);
	}

	// 私はPCでない
	// 閾値=2
	static bool chkMeNotPC(AnimalData spk, AnimalData lsn)
	{
		// Only the player flag is read, so a non-human speaker returns true.
		return (!spk.IsPlayer);
	}

	// 私は手に主人公の顔アイテムを持っている
	// 閾値=3
	static bool chkHandFaceChange(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		return (src != null && testHandItemId(src, 2501));
	}

	// 私は手に脇の下汗が出にくい薬を持っている
	// 閾値=3
	static bool chkMeHandDeodorant(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		return (src != null && testHandItemId(src, 2210));
	}

	// 私は手持ち物に腰アイテムがある
	// 閾値=2
	static bool chkMeHandHip(AnimalData spk, AnimalData lsn)
	{
		HumanData src = spk.GetHuman;
		if(src != null) {
			ItemData it = src.HandItem;
			if (it.IsExist && !it.IsCharges && it.Type == ItemType.Accessory && it.Item.GetAccessoryType() == AccessoryType.Hip) {
				return true;
			}
		}
		return false;
	}

	// あなたは腰アイテム装備中
	// 閾値=2
	static bool chkYouEquipHip(AnimalData spk, AnimalData lsn)
	{
		if (lsn.GetCurrentAccessory(AccessoryType.Hip) != 0) {
			return true;
		}
		return false;
	}

	// 記念日は（釣り）
	// 閾値=1
	static bool chkArrivalDateFishing(AnimalData spk, AnimalData lsn)
	{
		// Each arrival-date check first needs chkArrivalDateSpot, then matches the speaker's date
		// type.
		return (chkArrivalDateSpot(spk, lsn) && testDateType(spk.GetHuman, HumanData.DateType.DateFishing));
	}

	// 記念日は（キノコ）
	// 閾値=1
	static bool chkArrivalDatePlant(AnimalData spk, AnimalData lsn)
	{
		return (chkArrivalDateSpot(spk, lsn) && testDateType(spk.GetHuman, HumanData.DateType.DatePlant));
	}

	// 記念日は（鉱山）
	// 閾値=1
	static bool chkArrivalDateMine(AnimalData spk, AnimalData lsn)
	{
		return (chkArrivalDateSpot(spk, lsn) && testDateType(spk.GetHuman, HumanData.DateType.DateMine));
	}

	// 記念日は（薬草）
	// 閾値=1
	static bool chkArrivalDateHerb(AnimalData spk, AnimalData lsn)
	{
		return (chkArrivalDateSpot(spk, lsn) && testDateType(spk.GetHuman, HumanData.DateType.DateHerb));
	}

	// 記念日は（恋人）
	// 閾値=1
	static bool chkArrivalDateLover(AnimalData spk, AnimalData lsn)
	{
		// Any of Lover, Fiance or Husband counts. testDateType is called for each type in turn
		// until one matches.
		return (chkArrivalDateSpot(spk, lsn) &&
			(testDateType(spk.GetHuman, HumanData.DateType.Lover) ||
				testDateType(spk.GetHuman, HumanData.DateType.Fiance) ||
				testDateType(spk.GetHuman, HumanData.DateType.Husband)));
	}

	// 記念日は（友人）
	// 閾値=1
	static bool chkArrivalDateFriend(AnimalData spk, AnimalData lsn)
	{
		// Friend, BestFriend and Child date types are grouped together under this one check.
		return (chkArrivalDateSpot(spk, lsn) &&
			(testDateType(spk.GetHuman, HumanData.DateType.Friend) ||
				testDateType(spk.GetHuman, HumanData.DateType.BestFriend) ||
				testDateType(spk.GetHuman, HumanData.DateType.Child)));
	}

	// 記念日は（神官マスター）
	// 閾値=1
	static bool chkArrivalDateMaster(AnimalData spk, AnimalData lsn)
	{
		return (chkArrivalDateSpot(spk, lsn) &&
			(testDateType(spk.GetHuman, HumanData.DateType.PriestMaster) ||
				testDateType(spk.GetHuman, HumanData.DateType.MikoMaster)));
	}

	// 記念日は（神官スレーブ）
	// 閾値=1
	static bool chkArrivalDateSlave(AnimalData spk, AnimalData lsn)
	{
		// Priest and Miko slave types are treated alike, as chkArrivalDateMaster does for the
		// master types.
		return (chkArrivalDateSpot(spk, lsn) &&
			(testDateType(spk.GetHuman, HumanData.DateType.PriestSlave) ||
				testDateType(spk.GetHuman, HumanData.DateType.MikoSlave)));
	}

	// 記念日は（滝に落ちた）
	// 閾値=1
	static bool chkArrivalDateWaterfall(AnimalData spk, AnimalData lsn)
	{
		return (chkArrivalDateSpot(spk, lsn) && testDateType(spk.GetHuman, HumanData.DateType.Waterfall));
	}

	// 記念日は（酒場）
	// 閾値=1
	static bool chkArrivalDateBar(AnimalData spk, AnimalData lsn)
	{
		return (chkArrivalDateSpot(spk, lsn) && testDateType(spk.GetHuman, HumanData.DateType.Bar));
	}

	// 記念日は（牧場）
	// 閾値=1
	static bool chkArrivalDateRanch(AnimalData spk, AnimalData lsn)
	{
		return (chkArrivalDateSpot(spk, lsn) && testDateType(spk.GetHuman, HumanData.DateType.Ranch));
	}

	// 記念日は（下界の岩）
	// 閾値=1
	static bool chkArrivalDateNiveRock(AnimalData spk, AnimalData lsn)
	{
		return (chkArrivalDateSpot(spk, lsn) && testDateType(spk.GetHuman, HumanData.DateType.NiveRock));
	}
			
}
