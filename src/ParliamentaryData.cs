/*
 * Keeps the state of a recurring council whose meeting days are listed in allParliamentaryDays.
 * Each day has a Discussion holding the policy in force and its candidates, which are read from a
 * localized JSON resource cached in a static field shared by all instances. A meeting runs in this
 * order: InitDiscussion targets the Discussion for ValueDay + 1 and resets the votes, the
 * SelectPolicy, KingSelectPolicy and approval methods fill targetCount, and FinalizeDiscussion
 * tallies it through TestResolution. When ValueDay is 29 the meeting instead picks a chair from
 * ListMembers, and a vote value holds the backed member's id. SaveToStream and LoadFromStream must
 * keep the same field order.
 */
using System.Collections.Generic;

[System.Serializable]
public class ParliamentaryData
{
	/// <summary>
	/// Not serialized. Every mutating method sets it, LoadFromStream clears it, and
	/// FinalizeDiscussion only writes targetDiscussion back to discussionData when it is set.
	/// </summary>
	[System.NonSerialized]
	private bool changedFlag;

	public bool IsChanged { 
		get { return changedFlag; }
		set { changedFlag = value;}
	}

	public enum Policy{
		Unknown,

		//軍事重視
		EmphasisMartial,
		//農政重視
		EmphasisFarm,
		//生活重視
		EmphasisLife,

		//即戦力
		EducationQuick,
		//パワー
		EducationPower,
		//理系
		EducationMind,

		//軍事優遇
		PromoteMartial,
		//加工優遇
		PromoteProcessed,
		//ドラゴン優遇
		PromoteDragon,

		//共に汗を流す
		WorkFarm,
		//食糧増産
		WorkHarvest,
		//国家予算
		WorkBudget,

		//ガンナー選択
		Gunner1,
		//ガンナー選択
		Gunner2,
		//ガンナー選択
		Gunner3,
		//ガンナー選択
		Gunner4,

		//騎兵選択
		KnightMember,
		//歩兵選択
		StrikerMember,

		//ガンナー選択
		GunnerMember,

		//農耕選択
		FarmerMember
	}

	/// <summary>
	/// Meeting day numbers, matched against ValueDay + 1. They double as the resource's top-level
	/// keys through ToString. The constructor builds one Discussion per entry, and GetBoardMessage
	/// walks all but the last.
	/// </summary>
	private static readonly int[] allParliamentaryDays = new int[]{ 3, 11, 19, 27, 30 };

	/// <summary>
	/// Static, so it is loaded once for all instances. Its top-level keys are day strings, each
	/// mapping to a dictionary with "Title" plus one entry per policy name holding "Policy",
	/// "Option1" and "Option2". Only LoadFromStream sets it back to null.
	/// </summary>
	[System.NonSerialized]
	static private Dictionary<string, object> parliamentaryData = null;

	/// <summary>
	/// 報酬
	/// </summary>
	int dragonDropPrize;
	/// <summary>
	/// Increased in FinalizeDiscussion whenever PromoteDragon is in force on the meeting being
	/// finalized.
	/// </summary>
	public int DragonDropPrize { get { return dragonDropPrize; } }

	/// <summary>
	/// Keyed by meeting day. Read by the Is* properties and boardBlock, and written back in
	/// FinalizeDiscussion.
	/// </summary>
	Dictionary<int, Discussion>	discussionData;

	/// <summary>
	/// LoadFromStream also calls this, so the resource is loaded and random starting policies are
	/// picked before the saved data replaces discussionData.
	/// </summary>
	public ParliamentaryData ()
	{
		IsChanged = true;
		dragonDropPrize = 0;
		discussionData = new Dictionary<int, Discussion>();
		foreach (int day in allParliamentaryDays) {
			var policys = getPolicys(day);
			discussionData[day] = new Discussion (day, policys);
		}
	}

	/// <summary>
	/// 法案の会議日を取得
	/// </summary>
	/// <returns>The policy day.</returns>
	/// <param name="policy">Policy.</param>
	public static int GetPolicyDay(Policy policy)
	{
		// Maps a policy to its meeting day; for example PromoteDragon gives 19. Unknown, and any
		// value not listed, falls through to 0. The resource is then looked up under that day's
		// key.
		switch (policy) {
		case Policy.EmphasisMartial:
		case Policy.EmphasisFarm:
		case Policy.EmphasisLife:
			return 3;

		case Policy.EducationQuick:
		case Policy.EducationPower:
		case Policy.EducationMind:
			return 11;

		case Policy.PromoteMartial:
		case Policy.PromoteProcessed:
		case Policy.PromoteDragon:
			return 19;

		case Policy.WorkFarm:
		case Policy.WorkHarvest:
		case Policy.WorkBudget:
			return 27;

		case Policy.Gunner1:
		case Policy.Gunner2:
		case Policy.Gunner3:
		case Policy.Gunner4:
			return 29;

		case Policy.KnightMember:
		case Policy.StrikerMember:
		case Policy.GunnerMember:
		case Policy.FarmerMember:
			return 30;
		}
		return 0;
	}

	/// <summary>
	/// The resource name gets the language footer appended. The result is null when the load yields
	/// nothing or the day key is absent.
	/// </summary>
	static private Dictionary<string, object> getParliamentaryData(int day)
	{
		if (parliamentaryData == null) {
			parliamentaryData = ResourceLoad.Json ("ParliamentaryData" + LanguageSettings.ResourceFooter);
		}

		if (parliamentaryData != null) {
			string key = day.ToString ();
			if (parliamentaryData != null && parliamentaryData.ContainsKey (key)) {
				return (Dictionary<string, object>)parliamentaryData [key];
			}
		}
		return null;
	}

	string getTitle(int day)
	{
		var pal = getParliamentaryData (day);
		if (pal != null && pal.ContainsKey ("Title")) {
			return (string)pal ["Title"];
		}
		return null;
	}


	/// <summary>
	/// Collects every key except "Title", parsed as a Policy, in the dictionary's enumeration
	/// order. For example, a day holding Title, EmphasisMartial, EmphasisFarm and EmphasisLife
	/// gives three policies. Returns null when the day is missing.
	/// </summary>
	List<Policy> getPolicys(int day)
	{
		var pal = getParliamentaryData (day);
		if (pal != null) {
			var lst = new List<Policy> ();
			foreach (var work in pal) {
				if (work.Key != "Title") {
					Policy pol = EnumUtility.Parse<Policy> (work.Key);
					lst.Add (pol);
				}
			}
			return lst;
		}
		return null;
	}

	/// <summary>
	/// 法案名称を取得
	/// </summary>
	/// <returns>The policy text.</returns>
	/// <param name="pol">Pol.</param>
	public string GetPolicyText(Policy pol)
	{
		// Finds the meeting day with GetPolicyDay, then scans that day's entries for the enum name
		// and stops at the first match. Returns null when the entry has no "Policy" key. The two
		// Option methods below follow the same pattern.
		var dt = getParliamentaryData (GetPolicyDay (pol));
		if (dt != null) {
			foreach (var v in dt) {
				if (v.Key.Equals (pol.ToString ())) {
					var pal = (Dictionary<string, object>)v.Value;
					if (pal != null && pal.ContainsKey ("Policy")) {
						return (string)pal ["Policy"];
					}
					break;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 法案選択肢１の名称を取得
	/// </summary>
	/// <returns>The policy text.</returns>
	/// <param name="pol">Pol.</param>
	public string GetPolicyOption1Text(Policy pol)
	{
		var dt = getParliamentaryData (GetPolicyDay (pol));
		if (dt != null) {
			foreach (var v in dt) {
				if (v.Key.Equals (pol.ToString ())) {
					var pal = (Dictionary<string, object>)v.Value;
					if (pal != null && pal.ContainsKey ("Option1")) {
						return (string)pal ["Option1"];
					}
					break;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 法案選択肢２の名称を取得
	/// </summary>
	/// <returns>The policy text.</returns>
	/// <param name="pol">Pol.</param>
	public string GetPolicyOption2Text(Policy pol)
	{
		var dt = getParliamentaryData (GetPolicyDay (pol));
		if (dt != null) {
			foreach (var v in dt) {
				if (v.Key.Equals (pol.ToString ())) {
					var pal = (Dictionary<string, object>)v.Value;
					if (pal != null && pal.ContainsKey ("Option2")) {
						return (string)pal ["Option2"];
					}
					break;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 30th朝、議会メンバーの呼び直しを行う。
	/// </summary>
	public void Init30thMorning()
	{
		// Dropping the cache makes the next ListMembers call rebuild the list from the current
		// company chiefs.
		if (discussionData != null && discussionData.ContainsKey (30)) {
			// 議会リスト再取得
			discussionData[30].CleanList();
		}
	}

	/// <summary>
	/// 現在の方針
	/// </summary>
	/// <returns>The policy name.</returns>
	/// <param name="pol">Pol.</param>
	public string Policy2String(Policy pol)
	{
		// Returns the name of the given policy, not the current one; it only requires a targeted
		// discussion.
		if (targetDiscussion != null) {
			return GetPolicyText (pol);
		}
		return null;
	}

	/// <summary>
	/// Reads targetDiscussion.Day directly, so it is meaningful only while InitDiscussion has found
	/// a meeting for today.
	/// </summary>
	public string Title { get { return getTitle (targetDiscussion.Day); } }

	/// <summary>
	/// 現在の方針
	/// </summary>
	/// <returns>The policy.</returns>
	public Policy CurrentPolicy { 
		get {
			return targetDiscussion == null ? Policy.Unknown : targetDiscussion.CurrentPolicy;
		}
	}

	/// <summary>
	/// 対象の方針
	/// </summary>
	/// <returns>The policy.</returns>
	Policy targetPolicy;
	public Policy TargetPolicy { get { return targetPolicy; } }

	/// <summary>
	/// 議題の候補
	/// </summary>
	public List<Policy> OtherPolicys { get { 
			return targetDiscussion == null ? null : targetDiscussion.OtherPolicys; 
	} }

	/// <summary>
	/// 議場に立つ人
	/// </summary>
	public List<HumanData> ListMembers { get {
			return targetDiscussion == null ? null : targetDiscussion.ListMembers;
	} } 

	/// <summary>
	/// One notice-board entry. Title is the formatted heading, Body is the policy name followed by
	/// its options, TitleStr is the raw title, and OptionStr is both options joined by a newline.
	/// </summary>
	public class BoardMessage
	{
		public string Title;
		public string Body;
		public string DateStr;
		public string TitleStr;
		public string PolicyStr;
		public string OptionStr;
		public BoardMessage(string title, string body, string dateStr, string titleStr, string policyStr, string optionStr)
		{
			Title = title;
			Body = body;
			DateStr = dateStr;
			TitleStr = titleStr;
			PolicyStr = policyStr;
			OptionStr = optionStr;
		}
	}

	/// <summary>
	/// Works out which year's decision the board shows. td is today's day number. Earlier meetings
	/// keep the current year. A meeting today counts as last year while it is still morning, and
	/// later meetings show last year's result. Example: on day 15, the day-11 meeting shows this
	/// year and the day-19 meeting shows year - 1.
	/// </summary>
	BoardMessage boardBlock(int day)
	{
		string head = null;
		string body = null;
		if (discussionData.ContainsKey (day)) {
			int year = WorldData.SaveData.Today.ValueYear;
			int td = WorldData.SaveData.Today.ValueDay + 1;
			if (day < td) {
			} else if (day == td) {
				if (WorldData.SaveData.Today.IsMorning) {
					--year;
				}
			} else {
				--year;
			}
			Discussion dis = discussionData [day];
			head = string.Format (SystemTextExt.GetText (SystemText.ResolutionContentFormat), getTitle (day), year);
			string pol = GetPolicyText (dis.CurrentPolicy);
			body = string.Empty;
			string p1 = GetPolicyOption1Text(dis.CurrentPolicy);
			// English option text is wrapped with SetBreakLine(p, 35, 3). Each option is prefixed
			// by a newline and a full-width space.
			if (p1 != null) {
				if (LanguageSettings.IsEnglish) {
					p1 = UnityUtility.SetBreakLine (p1, 35, 3);
				}
				body += "\n　" + p1;
			}
			string p2 = GetPolicyOption2Text(dis.CurrentPolicy);
			if (p2 != null) {
				if (LanguageSettings.IsEnglish) {
					p2 = UnityUtility.SetBreakLine (p2, 35, 3);
				}
				body += "\n　" + p2;
			}

			string dat = string.Format (SystemTextExt.GetText (SystemText.YearFormat), year) + " " + string.Format (SystemTextExt.GetText (SystemText.DayFormat), day);
			// A null option concatenates as an empty string, so OptionStr is just "\n" when both
			// are missing.
			return new BoardMessage(head, pol + body, dat, getTitle (day), pol, p1 + "\n" + p2);
		}
		return null;
	}

	public List<BoardMessage> GetBoardMessage {
		get {
			var result = new List<BoardMessage>();
			// Stops at Length - 1, so the last entry, day 30, never produces a board message. Days
			// absent from discussionData are skipped.
			for (int i = 0, no = allParliamentaryDays.Length - 1; i < no; ++i) {
				var r = boardBlock (allParliamentaryDays [i]);
				if (r != null) {
					result.Add (r);
				}
			}
			return result;
		}
	}

	/// <summary>
	/// 目標の議題
	/// </summary>
	/// <returns>The discussion.</returns>
	Discussion	targetDiscussion;

	/// <summary>
	/// Votes for the targeted meeting, keyed by the voter's ManId, and a repeated voter overwrites
	/// the earlier entry. A value of 0 is a rejection, and any other value counts as approval. On
	/// ValueDay 29 the value is the ManId of the member the voter backs, which countVote tallies.
	/// </summary>
	Dictionary<uint,uint> targetCount;

	/// <summary>
	/// Must run before the voting methods, because it creates targetCount. The discussion is null
	/// on non-meeting days, which makes SelectPolicy and KingSelectPolicy return Unknown and leaves
	/// the vote setters doing nothing.
	/// </summary>
	public void InitDiscussion()
	{
		IsChanged = true;
		targetPolicy = Policy.Unknown;
		int day = WorldData.SaveData.Today.ValueDay + 1;
		if (discussionData.ContainsKey (day)) {
			targetDiscussion = discussionData [day];
		} else {
			targetDiscussion = null;
		}
		targetCount = new Dictionary<uint,uint> ();
	}

	/// <summary>
	/// 方針の選択
	/// </summary>
	/// <returns>The policy.</returns>
	/// <param name="man">Man.</param>
	/// <param name="selPol">Sel pol.</param>

	public Policy SelectPolicy(HumanData man, Policy selPol)
	{
		// Records the proposer as approving. On ValueDay 29 the vote is then redirected to the
		// first listed member whose group matches the chosen option; if no member matches, the
		// self-vote stays.
		IsChanged = true;
		if (targetDiscussion != null) {
			targetPolicy = selPol;
			targetCount [man.ManId] = man.ManId;
			if (WorldData.SaveData.Today.ValueDay == 29) {
				// 30日議長変更インスタンスのみ対象。王様は変更しない。
				List<HumanData> members = targetDiscussion.ListMembers;
				if (members != null) {
					HumanData candidato;
					switch (selPol) {
					case Policy.KnightMember:
						candidato = members.Find (k => k.Company == HumanData.Group.Knight);
						break;
					case Policy.StrikerMember:
						candidato = members.Find (k => k.Company == HumanData.Group.Striker);
						break;
					case Policy.GunnerMember:
						candidato = members.Find (k => k.Company == HumanData.Group.Gunner);
						break;
					case Policy.FarmerMember:
						candidato = members.Find (k => k.Company == HumanData.Group.Farmer);
						break;
					default:
						candidato = null;
						break;
					}
					if (candidato != null) {
						targetCount [man.ManId] = candidato.ManId;
					}
				}
			}
		} else {
			targetPolicy = Policy.Unknown;
		}
		return targetPolicy;
	}

	/// <summary>
	/// 30日朝限定法案選出ランダム処理
	/// </summary>
	/// <param name="man">目的値適用のメンバー</param>
	/// <param name="last30">ランダム制御</param>
	public Policy SelectPolicy(HumanData man, bool last30)
	{
		IsChanged = true;
		if (man != null && targetDiscussion != null) {
			if (WorldData.SaveData.Today.ValueDay == 29) {
				var members = new List<HumanData> (targetDiscussion.ListMembers);
				if (members != null && members.Count > 0) {
					int result = -1;
					// When last30 is set, it finds the voter keys receiving the most votes.
					// Example: targetCount {A:A, B:C, C:C} gives counts A=1, B=0, C=2, so C alone
					// leads. Because max starts at 0, all keys tie when nobody has a vote.
					if (last30 && targetCount != null) {
						int max = 0;
						var tempList = new List<uint> ();
						foreach (var item in targetCount) {
							int total = countVote (item.Key);
							if (max > total) {
								continue;
							} else {
								if (max < total) {
									tempList.Clear ();
									max = total;
								}
								tempList.Add (item.Key);
							}
						}
						// 複数の人が同数でいた場合。
						if (tempList.Count > 0) {
							// 候補が複数名いると、場所が異なる。
							if (tempList.Count > 1) {
								uint rndWho = tempList [UnityUtility.RangeRandom (0, tempList.Count)];
								result = members.FindIndex (m => m.ManId == rndWho);
							} else {
								// With a single leader, that leader's position in members.
								result = members.FindIndex (m => m.ManId == tempList [0]);
							}
						}
					}
					// Falls back to PickupChairpersonCandidate when no leader was found or the
					// leader is not in the copied member list.
					if (result < 0 || members.Count <= result) {
						result = PersonalityData.PickupChairpersonCandidate (man, members);
					}
					if (result >= 0) {
						HumanData who = members [result];
						// There is no default case, so a member outside these four groups leaves
						// targetPolicy as it was, while the vote is still recorded.
						switch (who.Company) {
						case HumanData.Group.Knight:
							targetPolicy = Policy.KnightMember;
							break;
						case HumanData.Group.Striker:
							targetPolicy = Policy.StrikerMember;
							break;
						case HumanData.Group.Gunner:
							targetPolicy = Policy.GunnerMember;
							break;
						case HumanData.Group.Farmer:
							targetPolicy = Policy.FarmerMember;
							break;
						}
						targetCount [man.ManId] = who.ManId;
					} else {
						targetPolicy = Policy.Unknown;
					}
				} else {
					targetPolicy = Policy.Unknown;
				}
			} else {
				if (man.TestChangeDiscussion) {
					var others = targetDiscussion.OtherPolicys;
					targetPolicy = others [UnityUtility.RangeRandom (0, others.Count)];
				} else {
					targetPolicy = targetDiscussion.CurrentPolicy;
				}
				targetCount [man.ManId] = man.ManId;
			}
		} else {
			targetPolicy = Policy.Unknown;
		}
		return targetPolicy;
	}

	//目標の方針を採用/破棄
	/// <param name="pc">プレイヤー不要な気がする。</param>
	/// <param name="approval">決定票</param>
	public void SetApprovalOrDisapproval(HumanData pc, bool approval)
	{
		if (targetDiscussion != null) {
			IsChanged = true;
			// Approval stores the voter's own id and rejection stores 0, which is what
			// TestResolution tells apart.
			targetCount [pc.ManId] = approval ? pc.ManId : 0; // ←賛成権限なしの場合は除外する
		}
	}

	//目標の方針を採用/破棄を外的要因で決定。
	public bool TestApprovalOrDisapproval(HumanData man)
	{
		// The man's inclination is taken as support for the policy in force. When the target
		// differs from it, the vote is inverted so that it keeps the same stance. This method
		// always returns false.
		if (targetDiscussion != null) {
			IsChanged = true;
			bool isAdoption = man.TestApprovalOrDisapproval;
			if (targetPolicy != targetDiscussion.CurrentPolicy) {
				isAdoption = !isAdoption;
			}
			targetCount [man.ManId] = isAdoption ? man.ManId : 0;
		}
		return false;
	}

	public enum Resolution {
		//採択
		Approval,

		//不採択
		Disapproval,

		//王様提案
		KingResolution,
	}

	//法案採用テスト
	public Resolution TestResolution
	{
		// Counts non-zero against zero votes. Example: 3 to 2 gives Approval, and 2 to 2 gives
		// KingResolution. An empty targetCount also ties at 0 to 0, while a null one gives
		// Disapproval.
		get { 
			if (targetCount != null) {
				int c1 = 0, c2 = 0;
				foreach (var who in targetCount.Values) {
					if (who != 0) {
						c1++;
					} else {
						c2++;
					}
				}
				if (c1 == c2) {
					return Resolution.KingResolution;
				} else if (c1 > c2) {
					return Resolution.Approval;
				}
			}
			return Resolution.Disapproval;
		}
	}

	/// <summary>
	/// Counts the entries whose value equals who, so passing 0 counts rejections. targetCount must
	/// not be null.
	/// </summary>
	int countVote(uint who)
	{
		int count = 0;
		foreach (var one in targetCount) {
			if (one.Value == who) {
				count++;
			}
		}
		return count;
	}

	// 次期議長を求める。
	public HumanData TestNewPredident
	{
		// While max is still 0, every key replaces who; after that, only a strictly higher count
		// does. Example: {A:C, B:C, C:C} gives counts 0, 0 and 3, so C is chosen. An empty table
		// passes 0 to FindLifeHuman.
		get {
			if (targetCount != null) {
				uint who = 0;
				int max = 0;
				foreach (var one in targetCount) {
					int item = countVote (one.Key);
					if (max != 0 && item <= max) {
						continue;
					}
					max = item;
					who = one.Key;
				}
				return WorldData.FindLifeHuman (who);
			}
			return null;
		}
	}

	/// <summary>
	/// 王様権限
	/// </summary>
	/// <returns>The select policy.</returns>
	/// <param name="man">Man.</param>
	public Policy KingSelectPolicy(HumanData man)
	{
		// Toggles the proposal. If the target differs from the current policy it reverts to the
		// current one, otherwise it picks a random other candidate. The king's own id is recorded
		// as approval.
		IsChanged = true;
		if (targetDiscussion != null) {
			if (targetPolicy != targetDiscussion.CurrentPolicy) {
				targetPolicy = targetDiscussion.CurrentPolicy;
			} else {
				var others = targetDiscussion.OtherPolicys;
				targetPolicy = others [UnityUtility.RangeRandom (0, others.Count)];
			}
			targetCount [man.ManId] = man.ManId;
		} else {
			targetPolicy = Policy.Unknown;
		}
		return targetPolicy;
	}

	/// <summary>
	/// 最終的な決定
	/// </summary>
	public void FinalizeDiscussion()
	{
		// Approval and a tie both adopt targetPolicy.
		switch (TestResolution) {
		case Resolution.Approval:
		case Resolution.KingResolution:
			IsChanged = true;

			// 法案採用
			if (targetDiscussion != null) {
				targetDiscussion.ChangeCurrentPolicy (targetPolicy);
			}
			break;
		}
		if (targetDiscussion != null) {
			// Applies whenever PromoteDragon is in force after the vote, whether just adopted or
			// already current. The bonus is 200000 when EmphasisMartial rules day 3, otherwise
			// 100000.
			if (targetDiscussion.CurrentPolicy == ParliamentaryData.Policy.PromoteDragon) {
				if (IsEmphasisMartial) {
					dragonDropPrize += (int)(2000000 / 10.0f);
				} else {
					dragonDropPrize += (int)(1000000 / 10.0f);
				}
			}

			//変更が入っていれば最後に定期データを更新する
			if (IsChanged) {
				// Uses the same key InitDiscussion read from, provided the day has not advanced.
				// After a load, targetDiscussion and this entry are separate objects, so this
				// assignment is what lets the Is* properties see the result.
				discussionData [WorldData.SaveData.Today.ValueDay + 1] = targetDiscussion;
			}
		}
	}

	/// <summary>
	/// Each property reports whether the given policy is in force for its meeting day.
	/// </summary>
	public bool IsEmphasisMartial {  get { return testDiscusstion (3, Policy.EmphasisMartial); } }
	public bool IsEmphasisFarm {  get { return testDiscusstion (3, Policy.EmphasisFarm); } }
	public bool IsEmphasisLife {  get { return testDiscusstion (3, Policy.EmphasisLife); } }
	public bool IsEducationQuick {  get { return testDiscusstion (11, Policy.EducationQuick); } }
	public bool IsEducationPower {  get { return testDiscusstion (11, Policy.EducationPower); } }
	public bool IsEducationMind {  get { return testDiscusstion (11, Policy.EducationMind); } }
	public bool IsPromoteMartial {  get { return testDiscusstion (19, Policy.PromoteMartial); } }
	public bool IsPromoteProcessed {  get { return testDiscusstion (19, Policy.PromoteProcessed); } }
	public bool IsPromoteDragon {  get { return testDiscusstion (19, Policy.PromoteDragon); } }
	public bool IsWorkFarm {  get { return testDiscusstion (27, Policy.WorkFarm); } }
	public bool IsWorkHarvest {  get { return testDiscusstion (27, Policy.WorkHarvest); } }
	public bool IsWorkBudget {  get { return testDiscusstion (27, Policy.WorkBudget); } }

	/// <summary>
	/// Returns false when the day has no discussion.
	/// </summary>
	bool testDiscusstion(int day, Policy pol)
	{
		if (discussionData != null && discussionData.ContainsKey (day)) {
			if (discussionData [day].CurrentPolicy == pol) {
				return true;
			}
		}
		return false;
	}



	/// <summary>
	/// True once the man has any entry in targetCount, whether a proposal, an approval or a
	/// rejection.
	/// </summary>
	public bool IsSelected(HumanData man)
	{
		if (man != null && targetCount != null && targetCount.ContainsKey (man.ManId)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Layout: int prize; a byte count of (int day, Discussion) pairs; a byte targetPolicy; a bool
	/// followed by the target Discussion; a byte count of (uint voter, uint value) pairs. Counts
	/// are written as single bytes.
	/// </summary>
	public void SaveToStream()
	{
		SaveManager.Write (dragonDropPrize);
		if (discussionData != null && discussionData.Count > 0) {
			SaveManager.Write ((byte)discussionData.Count);
			foreach (var one in discussionData) {
				SaveManager.Write (one.Key); // 日にち
				one.Value.SaveToStream ();
			}
		} else {
			SaveManager.Write ((byte)0);
		}
		SaveManager.Write ((byte)targetPolicy);
		if (targetDiscussion != null) {
			SaveManager.Write (true);
			targetDiscussion.SaveToStream ();
		} else {
			SaveManager.Write (false);
		}
		if (targetCount != null && targetCount.Count > 0) {
			SaveManager.Write ((byte)targetCount.Count);
			foreach (var one in targetCount) {
				SaveManager.Write (one.Key);
				SaveManager.Write (one.Value);
			}
		} else {
			SaveManager.Write ((byte)0);
		}
	}

	/// <summary>
	/// Reads fields in exactly the order SaveToStream writes them; any change to one must be mirrored
	/// in the other or every later field is misread.
	/// </summary>
	public static ParliamentaryData LoadFromStream()
	{
		// Clearing the cache makes the constructor reload the resource with the current language
		// footer.
		parliamentaryData = null;
		var result = new ParliamentaryData ();
		result.dragonDropPrize = SaveManager.ReadInt ();
		result.discussionData = new Dictionary<int, Discussion> ();
		int count = SaveManager.ReadByte ();
		if (count > 0) {
			for (int i = 0; i < count; ++i) {
				int day = SaveManager.ReadInt ();
				result.discussionData [day] = Discussion.LoadFromStream ();
			}
		}
		result.targetPolicy = (Policy)SaveManager.ReadByte ();
		if (SaveManager.ReadBool ()) {
			result.targetDiscussion = Discussion.LoadFromStream ();
		}
		result.targetCount = new Dictionary<uint, uint> ();
		count = SaveManager.ReadByte ();
		if (count > 0) {
			for (int i = 0; i < count; ++i) {
				uint key = SaveManager.ReadUInt ();
				uint val = SaveManager.ReadUInt ();
				result.targetCount [key] = val;
			}
		}
		// The freshly built object counts as unchanged until the next mutation.
		result.IsChanged = false;
		return result;
	}

	/// <summary>
	/// State of one meeting day: the policy in force, its candidates, and the cached council
	/// members.
	/// </summary>
	[System.Serializable]
	public class Discussion
	{
		/// <summary>
		/// 日決定
		/// </summary>
		int day;

		/// <summary>
		/// 現在施行している方針。
		/// </summary>
		Policy	curPolicy;

		/// <summary>
		/// 候補になっている方針。表示上は現状を排除したリストである。じゃないと同じ議題になっちゃう。
		/// </summary>
		List<Policy> listPolicys;

		/// <summary>
		/// キャッシュ式。IDを保管し、アクセスがあった場合に値を入れる。
		/// </summary>
		List<HumanData>	cacheListMembers;

		/// <summary>
		/// Member ids read from a save. They are resolved into HumanData on the first ListMembers
		/// access and then discarded.
		/// </summary>
		[System.NonSerialized]
		List<uint> tmpListCache;

		/// <summary>
		/// Initializes a new instance of the <see cref="ParliamentaryData+Discussion"/> class.
		/// </summary>
		/// <param name="day">Day.</param>
		/// <param name="listPolicys">List policys.</param>
		public Discussion(int day, List<Policy> listPolicys)
		{
			this.day = day;
			this.listPolicys = listPolicys;
			this.cacheListMembers = null;
			// The starting policy is a random candidate, so listPolicys must not be empty.
			curPolicy = listPolicys [UnityUtility.RangeRandom (0, listPolicys.Count)];
		}

		/// <summary>
		/// Reads a discussion in the order SaveToStream writes it. Member ids are kept as raw ids and
		/// resolved only on first access, since members may not be loaded yet.
		/// </summary>
		protected Discussion()
		{
			day = SaveManager.ReadInt ();
			curPolicy = (Policy)SaveManager.ReadByte ();
			// listPolicys stays null when the saved count is zero.
			int count = SaveManager.ReadByte ();
			if (count > 0) {
				listPolicys = new List<Policy> ();
				for (int i = 0; i < count; ++i) {
					listPolicys.Add ((Policy)SaveManager.ReadByte ());
				}
			}
			cacheListMembers = null;
			tmpListCache = SaveManager.ReadListHumanData2 ();
		}

		public int Day { get { return day; } }

		public Policy CurrentPolicy { get { return curPolicy; } }

		public List<HumanData> ListMembers
		{ 
			get {
				// Resolves the saved ids once, dropping any that FindHuman cannot find.
				if (cacheListMembers == null && tmpListCache != null && tmpListCache.Count > 0) {
					cacheListMembers = new List<HumanData> ();
					foreach (var one in tmpListCache) {
						HumanData dat = WorldData.FindHuman (one);
						if (dat != null) {
							cacheListMembers.Add (dat);
						}
					}
					tmpListCache = null;
				}
				if (cacheListMembers != null && cacheListMembers.Count > 0) {
					// A member who is not living, is in critical condition, or has a baby
					// invalidates the whole cache, which is then rebuilt.
					if (cacheListMembers.FindIndex (d => !d.IsLiving || d.IsCriticalCondition || d.IsHaveBaby) >= 0) {
						cacheListMembers = null;
					} else {
						return cacheListMembers;
					}
				}
				{
					// Rebuilt from the next chief of each group in the order Knight, Striker,
					// Gunner, Farmer. This order is the member order SelectPolicy searches with
					// Find and FindIndex. Returns null when no group has a chief.
					var lst = new List<HumanData> ();
					HumanData man;
					if ((man = WorldData.Companys.NextChief (HumanData.Group.Knight)) != null) {
						lst.Add (man); //世話係
					}
					if ((man = WorldData.Companys.NextChief (HumanData.Group.Striker)) != null) {
						lst.Add (man); //世話係
					}
					if ((man = WorldData.Companys.NextChief (HumanData.Group.Gunner)) != null) {
						lst.Add (man); //世話係
					}
					if ((man = WorldData.Companys.NextChief (HumanData.Group.Farmer)) != null) {
						lst.Add (man); //世話係
					}
					if (lst.Count > 0) {
						cacheListMembers = lst;
						return lst;
					}
					return null;
				}
			}
		}

		/// <summary>
		/// その他の候補
		/// </summary>
		/// <returns>The policys.</returns>
		public List<Policy> OtherPolicys {
			get {
				// Builds a new list without the current policy; it is empty when there is only one
				// candidate.
				return listPolicys.FindAll (p => p != curPolicy);
			}
		}

		public void ChangeCurrentPolicy(Policy pol)
		{
			curPolicy = pol; // もしかして、法案を変更した時に施行しちゃう可能性がある←それって変なんだけどまぁ・・・問題は議会中は議会日程になってるから法案選択できない。。
		}

		/// <summary>
		/// リストキャッシュをクリアして再取得を促す。
		/// </summary>
		public void CleanList()
		{
			cacheListMembers = null;
		}

		/// <summary>
		/// Save this instance.
		/// </summary>
		public void SaveToStream()
		{
			SaveManager.Write (day);
			SaveManager.Write ((byte)curPolicy);
			if (listPolicys != null && listPolicys.Count > 0) {
				SaveManager.Write ((byte)listPolicys.Count);
				for (int i = 0; i < listPolicys.Count; ++i) {
					SaveManager.Write ((byte)listPolicys [i]);
				}
			} else {
				SaveManager.Write ((byte)0);
			}
			// Writes the resolved member list; the reading constructor gets it back as ids in
			// tmpListCache.
			SaveManager.Write (cacheListMembers);
		}

		public static Discussion LoadFromStream()
		{
			return new Discussion ();
		}
	}
}
