/*
 * Keeps the state of a human character on top of AnimalData: packed profile flags, lifespan, date
 * plans, friend and heartbreak counts, quest access, and the money, equipment, item and dungeon
 * fields. Each property setter sets the shared static changeFlag, and several also call
 * setDisableSimleSavePC so a save picks up the change. Quest members forward to the questData
 * instance and add change marking, player-only button blinking and area lookup. The
 * mission-complete flow runs through three callbacks that share effectCompleteQuest. Instances
 * come from one of three constructors: a new adult, a baby created from its mother, or a protected
 * constructor that reads every field from SaveManager in a fixed order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ヒト【人データ】.
[Serializable]
public partial class HumanData : AnimalData
{
	//==========================================================================================
	// 性質.
	//==========================================================================================
	/// プレイヤーチェック用.
	public static uint PlayerId {
		get {
			return WorldData.SaveData.PlayerId;
		}

		// Stores the id in the save data. Outside initial data creation, it also makes the current
		// player's data skip the simple save. The first constructor calls this setter when no
		// player exists yet.
		set {
			changeFlag = true;	// AnimalData.static
			WorldData.SaveData.PlayerId = value;
			if (!WorldData.IsMakingInitialData && WorldData.PlayerData != null) {
				WorldData.PlayerData.setDisableSimleSavePC();
			}
		}
	}

	/// プレイヤーが有効か.
	public static bool IsEnablePlayer {
		// The player counts as unusable when no id is set (0), when there is no player data, when
		// the ending flag is set, or when the player is a traveler in critical condition.
		get {
			if (PlayerId == 0u) {
				return false;
			}
			HumanData data = WorldData.PlayerData;
			if ((data == null) || data.IsDeadEndPcFlag || (data.IsTraveler && data.IsCriticalCondition)) {
				return false;
			}
			return true;
		}
	}

	//------------------------------------------------------------------------------------------
	/// <summary>ManId = ANID.</summary>
	public uint ManId {
		get {
			return AnimalId;
		}
	}

	//------------------------------------------------------------------------------------------
	/// <summary>王チェック.</summary>
	public bool IsKing {
		get {
			return ManId == WorldData.SaveData.KingData.KingId;
		}
	}

	/// <summary>
	/// True only when a husband exists and that husband's id matches the king id in the save data.
	/// </summary>
	public bool IsKingHusband {
		get {
			HumanData data = GetHusband;
			return ((data != null) && data.IsKing);
		}
	}

	//==========================================================================================
	/// プロフィール系!.
	[NonSerialized]
	protected ProfileData profData;

	/// <summary>
	/// Every humanFlags bit is stored in this one uint. The helpers below cast it to and from the
	/// enum, so the enum values must fit in 32 bits.
	/// </summary>
	private uint phFlags;

	private humanFlags profileFlags {
		get {
			return (humanFlags)phFlags;
		}
	}

	/// <summary>
	/// Returns true if any bit of the given mask is set. If the mask has several bits, one
	/// overlapping bit is enough.
	/// </summary>
	private bool chkHumanFlags(humanFlags on) {
		return ((profileFlags & on) != 0);
	}

	private void setHumanFlags(humanFlags on) {
		phFlags = (uint)(profileFlags | on);
	}

	private void clrHumanFlags(humanFlags off) {
		phFlags = (uint)(profileFlags & ~off);
	}

	private void initHumanFlags() {
		phFlags = 0;
	}

	//------------------------------------------------------------------------------------------
	/// <summary>配偶者種別、マイチャレンジの対象チェック.</summary>
	public bool IsMarryStriker {	// onのみ.
		get {
			return chkHumanFlags(humanFlags.NewMarryStriker);
		}
		// Only sets the flag. Assigning false leaves an existing flag in place, so this property
		// cannot clear it.
		set {
			changeFlag = true;	// AnimalData.static
			if (value) {
				setHumanFlags(humanFlags.NewMarryStriker);
			}
		}
	}

	//------------------------------------------------------------------------------------------
	/// <summary>流れ人チェック.</summary>
	public bool IsMigrantFlag {
		get {
			return chkHumanFlags(humanFlags.Migrant);
		}
		// Like IsMarryStriker, false does nothing here. Once set, the migrant flag stays on
		// through this property.
		set {
			changeFlag = true;	// AnimalData.static
			if (value) {
				setHumanFlags(humanFlags.Migrant);
			}
		}
	}

	//------------------------------------------------------------------------------------------
	/// <summary>愛情表現で抱っこされている赤ちゃんかチェック.</summary>
	public bool IsHugBabyActionFlag {
		get {
			return chkHumanFlags(humanFlags.HugBaby);
		}
		set {
			changeFlag = true;	// AnimalData.static
			if (value) {
				setHumanFlags(humanFlags.HugBaby);
			}
			else {
				clrHumanFlags(humanFlags.HugBaby);
			}
		}
	}

	//------------------------------------------------------------------------------------------
	/// <summary>終了フラグのチェック.</summary>
	public bool IsDeadEndPcFlag {
		get {
			return chkHumanFlags(humanFlags.Ending);
		}
		set {
			changeFlag = true;	// AnimalData.static
			if (value) {
				setHumanFlags(humanFlags.Ending);
			}
			else {
				clrHumanFlags(humanFlags.Ending);
			}
		}
	}

	/// 結婚希望登録のチェック.
	public bool IsWantMarryFlag {
		get {
			return chkHumanFlags(humanFlags.WantMarry);
		}
		set {
			changeFlag = true;	// AnimalData.static
			if (value) {
				setHumanFlags(humanFlags.WantMarry);
			}
			else {
				clrHumanFlags(humanFlags.WantMarry);
			}
		}
	}

	//------------------------------------------------------------------------------------------
	/// <summary>新キャラチェック.</summary>
	public bool IsNewPeople {
		get {
			return chkHumanFlags(humanFlags.NewPeople);
		}
		set {
			changeFlag = true;	// AnimalData.static
			if (value) {
				setHumanFlags(humanFlags.NewPeople);
			}
			else {
				clrHumanFlags(humanFlags.NewPeople);
			}
		}
	}
	/// 新キャラ日数の上限.
	private const byte limitPeopleDays = 2;
	/// 新キャラ開始日からの日数.
	private byte peopleDays;

	//------------------------------------------------------------------------------------------
	private short life;

	/// <summary>寿命日数[日].</summary>
	public int Life {
		get {
			return life;
		}
		set {
			life = (short)value;
			changeFlag = true;	// AnimalData.static
		}
	}

	/// 寿命年齢[年].
	public int LifeYear {
		get {
			return GameDate.DayToYear(life);
		}
	}

	/// 寿命年齢判定6年以上か？.
	public bool IsLifeOver6Year {
		// The check is "at least 7", not "at least 6". A LifeYear of 6 gives false and 7 gives
		// true. IsLifeOver2Year follows the same pattern and needs at least 3.
		get {
			return LifeYear >= 6 + 1;
		}
	}

	/// 寿命年齢判定2年以上か？.
	public bool IsLifeOver2Year {
		get {
			return LifeYear >= 2 + 1;
		}
	}

	/// 寿命年齢2歳以上6歳以下の範囲かどうか.
	public bool IsLifeRange2and6 {
		// True for LifeYear 3 through 6. For example, 2 gives false, 3 gives true, 6 gives true
		// and 7 gives false.
		get {
			int year = LifeYear;
			return ((year >= 2 + 1) && (year < 6 + 1));
		}
	}

	/// NPCが空腹か？.
	public override bool IsHungry {
		get {
			return IsTalkHungry;
		}
	}

	//------------------------------------------------------------------------------------------
	/// <summary>新キャラ期間中かチェック.</summary>
	public bool TestNewPeople3Days {
		get {
			return peopleDays != 0;
		}
	}

	/// 新キャラ日数が上限値かチェック.
	public bool TestNewPeopleToday {
		get {
			return peopleDays == limitPeopleDays;
		}
	}

	//------------------------------------------------------------------------------------------
	/// <summary>キスした！.</summary>
	public void IncCountKiss() {
		if (IsPlayer) {
			WorldData.Achievement.UpdateCount(AchievementData.Condition.Kiss, 1);
		}
	}

	//------------------------------------------------------------------------------------------
	private CoupleDate tomorrowDate;
	private CoupleDate todayDate;

	/// <summary>デート情報.</summary>
	public CoupleDate TomorrowDate {
		get {
			return tomorrowDate;
		}

		// Stores a new CoupleDate built from the value's fields instead of keeping the caller's
		// instance. Clearing only disables the simple save when a date was actually set, so
		// clearing an already empty slot changes nothing but changeFlag.
		set {
			changeFlag = true;	// AnimalData.static
			if (value != null) {
				tomorrowDate = new CoupleDate(value.Data, value.When, value.Rendezvous);
				setDisableSimleSavePC();
			}
			else {
				if (tomorrowDate != null) {
					setDisableSimleSavePC();
				}
				tomorrowDate = null;
			}
		}
	}

	/// デート情報.
	public CoupleDate TodayDate {
		get {
			return todayDate;
		}

		// Follows the same copy and clear rules as TomorrowDate. TodayDateWho, TodayDateRendezvous
		// and GetActiveCouple all read the field this setter writes.
		set {
			changeFlag = true;	// AnimalData.static
			if (value != null) {
				todayDate = new CoupleDate(value.Data, value.When, value.Rendezvous);
				setDisableSimleSavePC();
			}
			else {
				if (todayDate != null) {
					setDisableSimleSavePC();
				}
				todayDate = null;
			}
		}
	}

	/// 現在のデート相手(異性).
	public uint TodayDateWho {
		// Returns 0 when there is no date today, so 0 must never be a valid partner id for callers
		// that test it.
		get {
			return todayDate == null ? 0 : todayDate.Who;
		}
	}

	/// 現在のデート待ち(異性)用エリア名.
	public AreaName TodayDateRendezvous {
		get {
			return todayDate == null ? AreaName.unknown : todayDate.Rendezvous;
		}
	}

	//------------------------------------------------------------------------------------------
	/// <summary>ポイント投票完了.</summary>
	public bool IsFinishedVoteM {
		get {
			return chkHumanFlags(humanFlags.EndVoteM);
		}
		set {
			changeFlag = true;	// AnimalData.static
			if (value) {
				setHumanFlags(humanFlags.EndVoteM);
			}
			else {
				clrHumanFlags(humanFlags.EndVoteM);
			}
		}
	}

	/// ポイント投票完了.
	public bool IsFinishedVoteF {
		get {
			return chkHumanFlags(humanFlags.EndVoteF);
		}
		set {
			changeFlag = true;	// AnimalData.static
			if (value) {
				setHumanFlags(humanFlags.EndVoteF);
			}
			else {
				clrHumanFlags(humanFlags.EndVoteF);
			}
		}
	}

	//------------------------------------------------------------------------------------------
	/// デート中チェック.
	public bool IsDate {
		get {
			return (IsDateLeader || IsDateChaser);
		}
	}

	/// リーダ（追われる側）かチェック.
	public bool IsDateLeader {
		get {
			return chkHumanFlags(humanFlags.DateLeader);
		}
	}

	/// チェイサー（追う側）かチェック.
	public bool IsDateChaser {
		get {
			return chkHumanFlags(humanFlags.DateChaser);
		}
	}

	/// デート終了時の相手.
	private uint afterDateMan;

	/// リーダ（追われる側）になる.
	public void BeginDateMarkLeader() {
		// Sets only the leader flag and does not set an action. The chaser side also sets a
		// DateChase action.
		changeFlag = true;	// AnimalData.static
		setHumanFlags(humanFlags.DateLeader);
	}

	/// リーダ（追われる側）を終了にする.
	public void EndDateMarkLeader(uint you) {
		// Clearing the flag and resetting the action come before the partner id is recorded.
		// afterDateMan keeps the partner after the date flags are gone, so later checks can still
		// judge how the date went.
		changeFlag = true;	// AnimalData.static
		clrHumanFlags(humanFlags.DateLeader);
		// アクション解除
		ResetAction();
		// 内容判定のためにクリアする前の情報を保存する.
		afterDateMan = you;
	}

	/// チェイサー（追う側）になる.
	public void BeginDateMarkChaser() {
		changeFlag = true;	// AnimalData.static
		setHumanFlags(humanFlags.DateChaser);
		// The chase action is given this object as its target and an unknown area. The actual
		// partner is not passed here.
		setActionData(ActionData.ActionCode.DateChase, this, AreaName.unknown);
	}

	/// チェイサー（追う側）を終了にする.
	public void EndDateMarkChaser(uint you) {
		changeFlag = true;	// AnimalData.static
		clrHumanFlags(humanFlags.DateChaser);
		// アクション解除
		ResetAction();
		// 内容判定のためにクリアする前の情報を保存する.
		afterDateMan = you;
	}

	//------------------------------------------------------------------------------------------
	/// <summary>本日のデート相手.</summary>
	public HumanData GetActiveCouple {
		get {
			if (todayDate != null) {
				return todayDate.Data;
			}
			return null;
		}
	}

	//------------------------------------------------------------------------------------------
	private short countLover;

	/// <summary>現在親友数.</summary>
	public int CountLover {
		get {
			return countLover;
		}
	}

	/// <summary>
	/// Recounts only when countLover is negative. Both creation constructors set it to 0, so a
	/// recount happens only after some other code marks the count negative. The count takes living
	/// humans, other than this one, who are not PvP enemies and who rank this human at GoodFriend
	/// or above.
	/// </summary>
	public void UpdateCountGoodFriends() {
		if (countLover < 0) {
			List<HumanData> li = new List<HumanData>();
			foreach (HumanData data in WorldData.Companys.DictHumans.Values) {
				if (data.IsLiving && (data.ManId != ManId) && !data.IsEnemyPvP && data.TestOverFriend(this, FriendRank.GoodFriend)) {
					li.Add(data);
				}
			}
			// When no one qualifies, the list is empty and the count becomes 0. Otherwise it
			// becomes the list size, stored as a short.
			if ((li != null) && (li.Count > 0)) {
				countLover = (short)li.Count;
			}
			else {
				countLover = 0;
			}
		}
	}

	//------------------------------------------------------------------------------------------
	private byte brokenHeart;

	/// <summary>別れを経験した回数.</summary>
	public int CountBrokenHeart {
		get {
			return brokenHeart;
		}
	}

	/// <summary>
	/// The counter stops at 255 because it is a byte. Past that point the count and changeFlag stay
	/// unchanged, but the happiness entry and the emotion effect are still added on every call.
	/// </summary>
	protected void incBrokenHeart() {
		if (brokenHeart < 255) {
			brokenHeart++;
			changeFlag = true;	// AnimalData.static
		}
		AddHappy(HappyData.Type.BrokenHeart);

		TalkData.AddEmotionEffect(this, 11, WorldData.IsTalk);
	}

	/// <summary>
	/// TalkWho and TalkYou read the current actionData. They reflect whichever talk action is
	/// active at the moment of the call.
	/// </summary>
	public uint TalkWho {
		get {
			return actionData.TalkWho;
		}
	}

	public AnimalData TalkYou {
		get {
			return actionData.TalkTarget;
		}
	}

	public bool IsTalkYou(uint you) {
		return (TalkWho == you);
	}

	/// <summary>
	/// 会話相手を見失ったり、移動が間に合わなくなった時に、
	/// 会話をキャンセルするまでの時間.
	/// </summary>
	public override float TalkMoveTimeoutTime {
		// Starts from the base timeout and shifts it by 5 seconds for each of two trait pairs. For
		// a base T, positive plus gentle gives T+10, passive plus cruel gives T-10, and positive
		// plus cruel gives T. A human with none of these traits keeps T.
		get {
			float time = base.TalkMoveTimeoutTime;
			if (IsHuman) {
				HumanData me = GetHuman;
				if (me.IsPositive) {
					time += 5.0f; // 5秒長く待つ
				}
				else if (me.IsPassive) {
					time -= 5.0f; // 5秒短く待つ
				}

				if (me.IsGentle) {
					time += 5.0f; // 5秒長く待つ
				}
				else if (me.IsCruel) {
					time -= 5.0f; // 5秒短く待つ
				}
			}
			return time;
		}
	}

	//==========================================================================================
	// ミッション、クエスト、達成.
	//==========================================================================================
	protected QuestData questData;

	//------------------------------------------------------------------------------------------
	/// <summary>クエスト処理管理.</summary>
	public QuestData QuestData {
		get {
			return questData;
		}
	}

	/// 現在ミッションリスト.
	public List<QuestData.Current> ListCurrentQuest {
		get {
			// ListCurrentQuest and ListCompletedQuest return questData's own lists, so callers
			// that change them change this human's quest state.
			return questData.ListCurrent;
		}
	}

	/// 達成ミッションリスト.
	public List<QuestData.Finished> ListCompletedQuest {
		get {
			return questData.ListCompleted;
		}
	}

	/// ミッション達成フィルタ判定.
	public bool IsCompletedQuest(uint qID, bool retry = false) {
		return (questData.IsCompleted(qID, retry));
	}

	/// 全ての達成条件項目をチェック.
	public bool TestAchievementQuest(uint qID, bool talk) {
		return (questData.IsAchievement(this, qID, talk));
	}

	private void blinkAchievementButton() {
		AreaRoot root = AreaRoot.FindAreaRoot();
		if (root != null) {
			root.StartMisisonProgressAnimation();
		}
	}

	/// <summary>
	/// The three blink helpers run only for the player. Each one plays the mission progress
	/// animation when QuestData reports a matching gold, item or point change, and returns whether
	/// it blinked.
	/// </summary>
	private bool testGoldBlink() {
		if (IsPlayer && questData.TestBlinkGold()) {
			blinkAchievementButton();
			return true;
		}
		return false;
	}

	private bool testItemBlink(uint what) {
		if (IsPlayer && questData.TestBlinkItem(what)) {
			blinkAchievementButton();
			return true;
		}
		return false;
	}

	private bool testPointBlink(MasterQuest.RewardType nType) {
		if (IsPlayer && questData.TestBlinkPoint(nType)) {
			blinkAchievementButton();
			return true;
		}
		return false;
	}

	/// クエスト完了処理.
	public string ExecCompleteQuest(uint qID) {
		// A null result means nothing was completed, and then no change is marked. A non-null
		// result marks the change and reloads map parts when an area controller exists, so the map
		// shows the effects of completion.
		string done = questData.Complete(this, qID);
		if (done != null) {
			changeFlag = true;	// AnimalData.static
			AbstractController conBase = AreaController.Instance;
			if (conBase != null) {
				// マップパーツを再読込する.
				conBase.ReloadMapParts();
			}
		}
		return done;
	}

	// ミッション完了を知らせる
	[NonSerialized]
	private QuestData.Current effectCompleteQuest;
	/// <summary>
	/// First step of a callback chain. It remembers the current quest that matches mq and queues a
	/// slide-in effect. When the effect ends, questEffectFinished completes that quest. If no
	/// current quest matches, nothing is queued.
	/// </summary>
	public void TalkMissionComplete(MasterQuest mq)
	{
		effectCompleteQuest = questData.ListCurrent.Find(q =>
		{
			return q.QuestID == mq.QuestId;
		});

		if (effectCompleteQuest != null)
		{
			AbstractRoot root = AbstractRoot.Find();
			if (root != null) root.AddSlideInEffectPanel(AbstractRoot.SlideInEffectType.MissionComplete, questEffectFinished);
		}
	}

	/// <summary>
	/// Runs after the slide-in and uses effectCompleteQuest, which TalkMissionComplete set. The
	/// quest is completed before the report panel opens, and closing that panel calls
	/// questEffectReportFinished.
	/// </summary>
	private void questEffectFinished()
	{
		ExecCompleteQuest(effectCompleteQuest.QuestID);

		AbstractRoot root = AbstractRoot.Find();
		if (root != null)
		{
			// 報酬を表示	
			GameObject go = root.AddMissionReportPanel(effectCompleteQuest, questEffectReportFinished);
			if (go != null)
			{
				go.GetComponent<MissionReportPanel>().AdjustTalk();
			}
		}
	}

	private void questEffectReportFinished()
	{
		AbstractRoot root = AbstractRoot.Find();
		if (root != null) root.CloseEffectPanel();
	}

	/// クエスト見出し.
	public string TitleQuest(uint qID) {
		return QuestData.Title(qID);
	}

	/// クエストグループ.
	public MasterQuest.ViewGroup GroupQuest(uint qID) {
		return questData.Group(qID);
	}

	/// クエスト参照フラグ.
	public bool SetReadedQuest(uint qID) {
		// SetReaded returns whether anything changed. changeFlag is only set in that case, so
		// re-reading a quest already marked as read does not dirty the data.
		if (questData.SetReaded(qID)) {	// 変化があったか？.
			changeFlag = true;	// AnimalData.static
			return true;
		}
		return false;
	}

	/// クエストの詳細.
	public string MessageQuest(uint qID) {
		return (questData.Message(qID));
	}

	/// クエスト残り日数.
	public int LeftDayQuest(uint qID) {
		return questData.Left(qID);
	}

	/// クエスト残り日数が終了しているか.
	public bool IsLeftDayOverQuest(uint qID) {
		// Counts a quest as expired when it has 0 or fewer days left. Open-ended quests, whose
		// Days value is 0, should be checked with IsIndefiniteQuest first.
		return LeftDayQuest(qID) <= 0;
	}

	/// 期限なしのクエストか.
	public bool IsIndefiniteQuest(uint qID) {
		return (questData.Days(qID) == 0);
	}

	/// クエストを依頼者.
	public MasterQuest.OwnerType OwnerQuest(uint qID) {
		return (questData.Owner(qID));
	}

	/// クエストエリア.
	public AreaName AreaQuest(uint qID) {
		// A quest whose conditions are already met points back to its owner: Library gives the
		// library area, Tavern gives tavern1, and any other owner gives unknown. Otherwise the
		// quest's area code is used. The placeholders "$MyHome$" and "$MyFarm$" map to this
		// human's own home and farm, and any other non-empty code is parsed as an AreaName.
		AreaName area = AreaName.unknown;
		if (TestAchievementQuest(qID, false)) {	// 図書館と酒場.
			switch (OwnerQuest(qID)) {
			case MasterQuest.OwnerType.Library:
				area = AreaName.area_library;
				break;
			case MasterQuest.OwnerType.Tavern:
				area = AreaName.area_tavern1;
				break;
			}
		}
		else {
			string code = questData.Area(qID);
			if (!String.IsNullOrEmpty(code)) {
				if (code.Equals("$MyHome$")) {
					area = HomeArea;
				}
				else if (code.Equals("$MyFarm$")) {
					area = FarmArea;
				}
				else {
					area = EnumUtility.Parse<AreaName>(code);
				}
			}
		}
		return area;
	}

	//------------------------------------------------------------------------------------------
	/// クエスト(旧ミッション.

	/// クエスト開始.
	public bool BeginQuest(uint qID, AnimalData owner) {
		// changeFlag is marked only when the quest actually begins. The begin event is reported
		// only for the player, and only when an owner is given.
		if (questData.Begin(this, qID, false, owner)) {
			changeFlag = true;	// AnimalData.static
			if (IsPlayer && (owner != null)) {
				// ミッション開始
				ValbenixKPI.SendBegMission(qID);
			}
			return true;
		}
		return false;
	}

	/// ショップに依頼.
	public List<uint> ScanShopQuest(MasterQuest.OwnerType type) {
		return (questData.ScanShopNewer(this, type));
	}

	/// ショップに依頼.
	public bool ShopBeginQuest(uint qID, MasterQuest.OwnerType owner) {
		if (questData.ShopBegin(this, qID, false, owner)) {
			changeFlag = true;	// AnimalData.static
			return true;
		}
		return false;
	}

	/// 新キャラからのクエスト start_day に到達するものを返す.
	public List<uint> ScanNewQuest(HumanData own) {
		return (questData.ScanNewer(this, own));
	}

	/// ステワからの１つクエスト start_day が本日で受注可能なものを index を使って返す.
	public uint ScanNewStewardQuest(StewardData own, int index = 0) {
		// Returns 0 for a negative index, an empty or null scan result, or an index past the end
		// of the list. For example, index 2 with two candidates gives 0.
		if (index >= 0) {
			List<uint> list = questData.ScanNewSteward(this, own);
			if ((list != null) && (list.Count > 0) && (index < list.Count)) {
				return list[index];
			}
		}
		return 0;
	}

	/// 図書館の受注中のクエスト index を使って.
	public MasterQuest GetCurrentLibraryQuest(int index = 0) {
		return questData.GetCurrentLibrary(this, index);
	}

	/// 酒場の受注中のクエスト index を使って.
	public MasterQuest GetCurrentTavernQuest(int index = 0) {
		return questData.GetCurrentTavern(this, index);
	}

	/// 新キャラの受注中のクエスト index を使って.
	public MasterQuest GetCurrentHumanQuest(HumanData you, int index = 0) {
		return questData.GetCurrentHuman(this, you, index);
	}

	/// ステワとの話題振られ会話の台詞を返す.
	public string GetQuestTalk(StewardData stwd, int index = 0) {
		if (stwd != null) {
			MasterQuest mq = getStewardQuestData(stwd, false, index);
			if (mq != null) {
				return questData.GetTalkQuestMessage(mq);
			}
		}
		return null;
	}

	/// クエスト本体を返す req なしは index を使って.
	private MasterQuest getStewardQuestData(StewardData stwd, bool req, int index = 0) {
		MasterQuest mq = null;
		if (stwd != null) {
			uint qid;
			if (req) {
				qid = ScanNewStewardQuest(stwd, index);
				if (qid != 0) {
					if ((mq = Master.GetQuestRecord(qid)) != null) {
						return mq;
					}
				}
			}
			switch (stwd.Company) {
			case StewardData.Group.Library: mq = GetCurrentLibraryQuest(index); break;
			case StewardData.Group.Tavern: mq = GetCurrentTavernQuest(index); break;
			default: mq = null; break;
			}
			if (mq == null) {
				qid = ScanNewStewardQuest(stwd, index);
				if (qid != 0) {
					mq = Master.GetQuestRecord(qid);
				}
			}
		}
		return mq;
	}

	//------------------------------------------------------------------------------------------
	// 流れ人生成.
	//------------------------------------------------------------------------------------------
	/// 新人生成.
	public HumanData(string pname, string fname, GameDate today, ProfileData.SexCode sex, int age, AppearanceData appear, PersonalityData personality, AreaName home, NativeAbility tal)
		: base(today)
	{
		// When no player id is set yet, the first human built becomes the player. That goes
		// through the PlayerId setter and its save side effects.
		changeFlag = true;	// AnimalData.static
		// 最初の人
		if (PlayerId == 0u) {
			PlayerId = AnimalId;
		}

		Tribe = TribeCode.Human;
		IsHide = false;

		initHumanFlags();

		Life = GameDate.InitialLifeDay;

		// The age is clamped into AgeAdult through AgeOld-1 before it reduces the lifespan. For
		// example, an age above AgeOld-1 counts as AgeOld-1 both here and in the birth date.
		age = UnityUtility.Range(ProfileData.AgeAdult, ProfileData.AgeOld - 1, age);
		// 年齢分の寿命を減らす.
		DecLifeYear(age);

		// The birth date is the age in days plus a random offset from 0 to LimitDay, taken back
		// from today. Two people of the same age therefore get different birthdays.
		int idays = GameDate.YearToDay(age) + UnityUtility.RangeRandom(0, GameDate.LimitDay);

		GameDate birth = new GameDate(today.AddDay(-idays));
		profData = new ProfileData(AnimalId, pname, birth, age, sex, appear);
		profData.IsAdmission = true;
		profData.IsGraduation = true;

		money = 0;
		FamilyData family = new FamilyData(AnimalId, fname, home);
		// The new family is created first so its id can be stored on the profile. Both are then
		// registered in the world lists under this AnimalId.
		profData.SetNewPerson(family.FamilyId);

		WorldData.ListFamilys.Add(family);
		WorldData.DicProfiles[AnimalId] = profData;

		jobTitle = new JobTitle(global::JobTitle.Index.People);
		Company = HumanData.Group.People;
		jobPoint = new EarnedPoints();
		explorePoint = new EarnedPoints();
		schoolPoint = new EarnedPoints();
		matchPointLocal = new WinLossRecord();
		matchPointTotal = new WinLossRecord();
		if (tal != null) {
			talentsData = new NativeAbility(tal);
		}
		else {
			talentsData = new NativeAbility(false);
		}
		this.personality = (personality == null) ? PersonalityData.CreateRandom() : personality;
		tomorrowDate = null;
		todayDate = null;
		questData = new QuestData();
		costumeData = new CostumeData(0);
		accessoryData = new AccessoryData();
		countLover = 0;	// 無効.
		ResetSmell();

		// Each parameter gets a random 150000 to 450000 experience plus 12000 per year above
		// AgeAdult. At AgeAdult+5, for example, the bonus is 60000.
		foreach (ParamCode code in Enum.GetValues(typeof(ParamCode))) {
			int exp = UnityUtility.RangeRandom(150000, 450000) + (age - ProfileData.AgeAdult) * 12000;	// 遺伝は考慮しない.
			// パラメータの経験値.
			AddParamExp(code, exp);
		}
		setDisableSimleSavePC();
	}
	/// ママを指定するバージョン.
	public HumanData(HumanData mama, string pname, GameDate today, ProfileData.SexCode sex, bool yesterday)
		: base (today)
	{
		changeFlag = true;	// AnimalData.static
		// Records the mother as today's pregnancy before anything else. Her Pregnant flag is set
		// on her flags, and initHumanFlags then clears only the baby's flags.
		WorldData.SaveData.PregnancyTodayID = mama.ManId;

		Tribe = TribeCode.Human;

		// 母親を妊娠中にする.
		mama.setHumanFlags(humanFlags.Pregnant);

		initHumanFlags();

		IsHide = true;
		Life = GameDate.InitialLifeDay;

		GameDate pregTime = new GameDate(today.ValueYear, today.ValueDay, GameDate.Hour.Morning, GameDate.Koku.First);
		// The multiplication comes before the division, so truncation happens once. If
		// YearToDay(1) returned 60, idays would be 50, or 49 when yesterday is set. The date is
		// counted from the morning, first koku of today.
		int idays = GameDate.YearToDay(1) * 10 / 12;
		if (yesterday) {
			--idays;
		}
		pregTime = new GameDate(pregTime.AddDay(idays));

		// 赤ちゃんのパラメータ(母旦那から継承を計算する)

		HumanData papa = mama.GetHusband;
		// Each parameter slot is inherited by index from the mother's and husband's parameters, so
		// both arrays must line up with this one. The husband must exist here.
		for (int i = 0; i < param.Length; ++i) {
			param[i].InheritParents(mama.param[i], papa.param[i]);
		}

		profData = new ProfileData(AnimalId, mama.FamilyId, pname, pregTime, sex, new AppearanceData(mama, papa));

		money = 0;

		FamilyData family = WorldData.FindFamily(mama.FamilyId);
		// The unborn child is added to the mother's family at conception. If no family is found,
		// the child is left out of any family list.
		if (family != null) {
			family.AddChild(AnimalId);	// 妊娠時を子供に.
		}

		WorldData.DicProfiles[AnimalId] = profData;

		jobTitle = new JobTitle(global::JobTitle.Index.Baby);
		Company = HumanData.Group.Unknown;
		jobPoint = new EarnedPoints();
		explorePoint = new EarnedPoints();
		matchPointLocal = new WinLossRecord();
		matchPointTotal = new WinLossRecord();
		tomorrowDate = null;
		todayDate = null;
		talentsData = new NativeAbility(mama.randomTalent, papa.randomTalent);
		personality = PersonalityData.CreateRandom();
		questData = new QuestData();
		costumeData = new CostumeData(0);
		accessoryData = new AccessoryData();
		countLover = 0;	// 無効.
		ResetSmell();
		setDisableSimleSavePC();
	}

	//------------------------------------------------------------------------------------------
	// データ補完.
	//------------------------------------------------------------------------------------------
	private int sum;

	/// <summary>
	/// Hides the AnimalData version with new. Calls made through an AnimalData reference still
	/// reach the base method. The sum adds money, age, lifespan and, for each parameter, its Now,
	/// Max and Exp values.
	/// </summary>
	new public void UpdateSum() {
		sum = Money + Age + Life;
		if ((param != null) && param.Length > 0) {
			foreach (Param p in param) {
				sum += p.Now + p.Max + p.Exp;
			}
		}
	}

	/// <summary>
	/// Compares the stored sum with a freshly computed one and keeps the new value. A second call
	/// right after a mismatch therefore returns true.
	/// </summary>
	new public bool TestSum() {
		int old = sum;
		UpdateSum();
		return (sum == old);
	}

	//------------------------------------------------------------------------------------------
	// データ復元.
	//------------------------------------------------------------------------------------------
	protected HumanData()
		: base(TribeCode.Human)
	{
		// Every field is read in the exact order the save stream was written. Inserting, removing
		// or moving one read shifts every read after it onto the wrong data.
		sum				= SaveManager.ReadInt();
		phFlags			= SaveManager.ReadUInt();

		life			= SaveManager.ReadShort();

		peopleDays		= SaveManager.ReadByte();
		afterDateMan	= SaveManager.ReadUInt();
		countLover		= SaveManager.ReadShort();
		brokenHeart		= SaveManager.ReadByte();

		money			= SaveManager.ReadInt();
		// xorMoney is set only here, as the money read from the stream XORed with keyMoney.
		xorMoney		= money ^ keyMoney;
		hcg				= SaveManager.ReadByte();
		companyRank		= SaveManager.ReadSByte();
		flgT			= SaveManager.ReadUInt();
		dateMode		= SaveManager.ReadByte();

		mySmell			= SaveManager.ReadByte();
		wantDungeon		= SaveManager.ReadUShort();

		leftMotyuDays	= SaveManager.ReadByte();
		wrapSlotNo		= SaveManager.ReadByte();

		bagItems		= SaveManager.ReadDictUintInt();
		equipItem		= SaveManager.ReadArrayUInt();
		dungeonMember	= SaveManager.ReadListManID();

		// Each optional object is preceded by a bool. When it is false, nothing more is read for
		// that object and the field keeps its default.
		if (SaveManager.ReadBool()) {	// Load.
			tomorrowDate = CoupleDate.LoadFromStream();
		}
		if (SaveManager.ReadBool()) {	// Load.
			todayDate = CoupleDate.LoadFromStream();
		}
		if (SaveManager.ReadBool()) {	// Load.
			questData = QuestData.LoadFromStream();
		}
		deadPlayer		= SaveManager.ReadManID();

		if (SaveManager.ReadBool()) {	// Load.
			jobPoint = EarnedPoints.LoadFromStream();
		}
		if (SaveManager.ReadBool()) {	// Load.
			explorePoint = EarnedPoints.LoadFromStream();
		}
		if (SaveManager.ReadBool()) {	// Load.
			schoolPoint = EarnedPoints.LoadFromStream();
		}
		if (SaveManager.ReadBool()) {	// Load.
			matchPointLocal = WinLossRecord.LoadFromStream();
		}
		if (SaveManager.ReadBool()) {	// Load.
			matchPointTotal = WinLossRecord.LoadFromStream();
		}
		talentsData		= SaveManager.ReadNativeAbility();
		personality		= SaveManager.ReadPersonalityData();
		jobTitle		= SaveManager.ReadJobTitle();
		accessoryData	= SaveManager.ReadAccessoryData();
		costumeData		= SaveManager.ReadCostumeData();
		endLicenceCostume = SaveManager.ReadGameDate();
		dungeonLeader	= SaveManager.ReadManID();
	}

	//==========================================================================================
	// お金.
	//==========================================================================================
	private const int keyMoney = 20170607;
	/// <summary>
	/// Both constructors that create new humans start money at 0. The loading constructor reads it
	/// from the stream.
	/// </summary>
	private int money;

	[NonSerialized]
	private int xorMoney;

	//==========================================================================================
	// キャラクター作成.
	//==========================================================================================
	/// 中の人が死んだプレイヤー.
	private ManID deadPlayer;

	//==========================================================================================
	// フレンドリスト.
	//==========================================================================================
	private const int limitFriendCountDefaultPC = 52;
	/// <summary>
	/// Friend limits come in two defaults, one for players and one for NPCs, with
	/// LimitFriendCountMaxPC as the player ceiling. Each local point limit works out to 99999.
	/// </summary>
	private const int limitFriendCountDefaultNPC = 32;
	public const int LimitFriendCountMaxPC = 102;
	public const int LimitJobPointLocal = 99999 * 1;
	public const int LimitExplorePointLocal = 99999 * 1;
	public const int LimitSchoolPointLocal = 99999 * 1;
	private EarnedPoints jobPoint;	/// 仕事ポイント.
	private EarnedPoints explorePoint;	/// 探索ポイント.
	private EarnedPoints schoolPoint; // 学校ポイント.
	private WinLossRecord matchPointLocal;	/// 勝敗記録.
	private WinLossRecord matchPointTotal;	/// 勝敗記録.
	/// <summary>
	/// Exposes AnimalData's static friend-list update counter. Callers can compare two readings to
	/// tell whether any friend list changed in between.
	/// </summary>
	public static int GetChangedCountFriendPC { get { return AnimalData.friendListUpdateCount; } }

	//==========================================================================================
	// 体の状態.
	//==========================================================================================
	protected NativeAbility talentsData;	// HumanData.
	protected PersonalityData personality;	// 性格レア.

	private byte hcg;


	public ActionData.ActionCode ViewAction {
		get {
			return actionData.Action;
		}
	}

	//==========================================================================================
	// パーティ処理.
	//==========================================================================================
	private sbyte companyRank;	// 認定関連プレイヤー用.
	private JobTitle jobTitle;	/// 仕事用.

	//==========================================================================================
	// 装備品用.
	//==========================================================================================
	private AccessoryData accessoryData;	/// アクセサリです.
	private CostumeData costumeData;	/// アバター事情です.
	private GameDate endLicenceCostume;	/// レンタル終了日.

	[NonSerialized]
	private MasterCostume cacheCostume;

	private uint flgT;

	// 持ち物.
	public const int LimitStackItem = 999;	// 制限をかけてもできること.

	/// <summary>
	/// Maps an item id to how many are held. The list and array below are runtime caches that are
	/// not serialized.
	/// </summary>
	protected Dictionary<uint, int> bagItems;	// 個数まで入っている.
	[NonSerialized]
	protected List<ItemData> tmpBagItems;	/// 可変長.
	[NonSerialized]
	protected ItemData[] tmpBagItemArray;	/// キャッシュ.

	/// 装備品(装備部コード毎.
	public const int EquipItemTypeHand = 0;
	/// <summary>
	/// The slot indexes for equipItem are hand 0, fishing bait 1 and move speed 2. EquipItemTypeMax
	/// is one past the last index.
	/// </summary>
	public const int EquipItemTypeFishingBait = 1;
	public const int EquipItemTypeMoveSpeed = 2;
	public const int EquipItemTypeMax = 3;
	protected uint[] equipItem;
	[NonSerialized]
	private ItemData cacheMoveSpeedItem;	/// 移動速度.

	//==========================================================================================
	// プレイヤー専用かな？ (イベントに置き換えたい).
	//==========================================================================================
	private byte dateMode;
	[NonSerialized]
	private List<HumanData> listIntroduce;
	private byte mySmell;	/// 自分の体臭.

	protected ushort wantDungeon;
	protected List<ManID> dungeonMember;	// ダンジョンメンバー.
	protected ManID dungeonLeader;	// ダンジョンリーダー.

	[NonSerialized]
	private List<MasterItem> listTravelGift;	/// お土産用.
	[NonSerialized]
	private TravelPrice saleTravelGift;	/// お土産用.

	[NonSerialized]
	private List<MasterItem> listPickupFoods;
	[NonSerialized]
	private List<MasterItem> listPickupSweets;
	[NonSerialized]
	private List<MasterItem> listPickupLunches;

	private byte leftMotyuDays;

	[NonSerialized]
	private static Dictionary<string, object> jsonDoing;

	private byte wrapSlotNo;

	[NonSerialized]
	private MasterFortune curFortune;
}
