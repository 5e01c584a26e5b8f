/*
 * Holds a character's three personality ranks (positive, diligence, gentle, each 0 to 3) plus a
 * byte of randomly rolled trait flags, and uses them for weighted random decisions and derived
 * numbers. Building from ranks, another instance or a save string sets the ranks and then calls
 * Reset to roll fresh flags. The protected stream constructor instead restores ranks and flags
 * exactly, so it and SaveToStream must keep the same four-byte order. Many members use a rank as
 * an index into the four-entry tables, so ranks must stay within 0..3.
 */
using System.Collections.Generic;

[System.Serializable]
public class PersonalityData
{
	/// <summary>
	/// Raw rank bytes for positive, diligence and gentle, cast to and from Rank by the properties
	/// below.
	/// </summary>
	protected byte vp;
	protected byte vd;
	protected byte vg;

	/// <summary>
	/// Bits of personalFlags, written only by Reset, cancelFlags and the stream constructor.
	/// </summary>
	private byte vf;

	/// <summary>
	/// Each value doubles as an index into the four-entry rate tables, so adding a rank would mean
	/// extending every table.
	/// </summary>
	public enum Rank
	{
		VeryLow = 0,
		Low = 1,
		High = 2,
		VeryHigh = 3,
	}

	/// <summary>
	/// The last three bits oppose the first three, pairing as their trailing comments show;
	/// conflictMeasures keeps at most one bit of each pair.
	/// </summary>
	[System.Flags]
	private enum personalFlags
	{
		None = 0,
		Positive = 0x01,
		Diligence = 0x02,
		Gentle = 0x04,
		Passive = 0x08,	// positive
		Inactive = 0x10,	// diligence
		Cruel = 0x20,	// gentle
	}

	/// <summary>
	/// Rows are indexed by the gentle rank. Column 0 is a per-mille threshold for the self or
	/// top-scorer branch, and column 1 is the per-mille share of the friend branch, which follows
	/// column 0. Both are checked against the same roll.
	/// </summary>
	[System.NonSerialized]
	protected static readonly int[][] leaderRate = 
	new int[][] {
		new int[] { 800, 100, 100 },
		new int[] { 500, 200, 300 },
		new int[] { 200, 500, 300 },
		new int[] { 100, 800, 100 }
		};

	/// <summary>
	/// Indexed by positive rank: the per-mille threshold below which TestChangeDiscussion returns
	/// false.
	/// </summary>
	[System.NonSerialized]
	static private readonly int[] discussRate = new int[] { 800, 650, 350, 200 };
	[System.NonSerialized]
	static private readonly int[] approvalRate = new int[] { 800, 600, 400, 200 };
	/// <summary>
	/// Per-mille chance of a flag for each rank, used by isRandom; VeryHigh succeeds on rolls below
	/// 800.
	/// </summary>
	[System.NonSerialized]
	static private readonly int[] rate = new int[] { 100, 250, 500, 800 };
	/// <summary>
	/// Mirrors a rank so the opposing flag is rolled with the inverted chance; positive VeryLow
	/// rolls Passive against rate[3], which is 800.
	/// </summary>
	[System.NonSerialized]
	static private readonly Rank[] reverse = new Rank[] {
		Rank.VeryHigh, Rank.High, Rank.Low, Rank.VeryLow
	};


	/// <summary>
	/// Ranks are cast without range checks, and Reset rolls new flags, so two objects built with
	/// the same ranks can end up with different flags.
	/// </summary>
	public PersonalityData(Rank positive, Rank diligence, Rank gentle)
	{
		vp = (byte)positive;
		vd = (byte)diligence;
		vg = (byte)gentle;
		Reset();
	}
	/// <summary>
	/// Only the ranks are copied; the flags are rolled again.
	/// </summary>
	public PersonalityData(PersonalityData copy)
	{
		vp = (byte)copy.positive;
		vd = (byte)copy.diligence;
		vg = (byte)copy.gentle;
		Reset();
	}

	/// <summary>
	/// Expects at least three comma-separated byte values, as ToSaveString writes them; fewer parts
	/// or bad numbers make the indexing or byte.Parse throw. Flags are not part of the string, so
	/// Reset rolls them again.
	/// </summary>
	public PersonalityData(string strSave)
	{
		string[] vStrR = strSave.Split(',');
		vp = byte.Parse(vStrR[0]);
		vd = byte.Parse(vStrR[1]);
		vg = byte.Parse(vStrR[2]);
		Reset();
	}

	/// <summary>
	/// Reads four bytes in the same order that SaveToStream writes them. Reset is not called, so the
	/// saved flags are restored as they were.
	/// </summary>
	protected PersonalityData()
	{
		vp = SaveManager.ReadByte(false);
		vd = SaveManager.ReadByte(false);
		vg = SaveManager.ReadByte(false);
		vf = SaveManager.ReadByte(false);
	}

	protected Rank positive			{ get { return (Rank)vp; } }
	protected Rank diligence	{ get { return (Rank)vd; } }
	protected Rank gentle		{ get { return (Rank)vg; } }

	private personalFlags flags	{ get { return (personalFlags)vf; } }

	/// <summary>
	/// ANDs with the complement, so only the given bits are cleared and all others are kept.
	/// </summary>
	private void cancelFlags(personalFlags off)
	{
		vf &= (byte)~off;
	}

	public int PositiveValue	{ get { return (int)vp; } }
	public bool IsPositive		{ get { return ((flags & personalFlags.Positive) != 0); } }
	public bool IsPositive3		{ get { return (vp == (byte)Rank.VeryHigh); } }
	public bool IsPositive2		{ get { return (vp == (byte)Rank.High); } }
	public bool IsPositive1		{ get { return (vp == (byte)Rank.Low); } }
	public bool IsPositive0		{ get { return (vp == (byte)Rank.VeryLow); } }

	public int DiligenceValue	{ get { return (int)vd; } }
	public bool IsDiligence		{ get { return ((flags & personalFlags.Diligence) != 0); } }
	public bool IsDiligent3		{ get { return (vd == (byte)Rank.VeryHigh); } }
	public bool IsDiligent2		{ get { return (vd == (byte)Rank.High); } }
	public bool IsDiligent1		{ get { return (vd == (byte)Rank.Low); } }
	public bool IsDiligent0		{ get { return (vd == (byte)Rank.VeryLow); } }

	public int GentleValue		{ get { return (int)vg; } }
	public bool IsGentle		{ get { return ((flags & personalFlags.Gentle) != 0); } }

	public bool IsPassive		{ get { return ((flags & personalFlags.Passive) != 0); } }
	public bool IsInactive		{ get { return ((flags & personalFlags.Inactive) != 0); } }
	public bool IsCruel			{ get { return ((flags & personalFlags.Cruel) != 0); } }


	/// <summary>
	/// For example, p and g both 0 give 100 - 72 = 28, and both 3 give 100 - ((6 + 3) * 2 + 72) =
	/// 10, so the result runs from 28 down to 10 as the ranks rise.
	/// </summary>
	public int GetRetireRateDungeon {
		get {
			int p = (int)positive;
			int g = (int)gentle;
			return 100 - ((p * 2 + g) * 2 + 72);
		}
	}

	static public PersonalityData CreateRandom()
	{
		var values = System.Enum.GetValues(typeof(Rank));
		// UnityEngine.Random.Range with ints excludes the upper bound, so each rank is drawn
		// evenly from every Rank value.
		Rank pos = (Rank)values.GetValue(UnityEngine.Random.Range(0, values.Length));
		Rank dil = (Rank)values.GetValue(UnityEngine.Random.Range(0, values.Length));
		Rank gen = (Rank)values.GetValue(UnityEngine.Random.Range(0, values.Length));
		return new PersonalityData(pos, dil, gen);
	}

	public string ToSaveString()
	{
		// For example, ranks 2, 0, 3 give "2,0,3". The flags are left out.
		return string.Format("{0:D},{1:D},{2:D}", (int)vp, (int)vd, (int)vg);
	}

	/// <summary>
	/// Each main flag is rolled against its own rank and each opposing flag against the mirrored
	/// rank, so a high rank favours the main flag. For example, positive High sets Positive on
	/// rolls below 500 and Passive on rolls below 250. Both bits of a pair can be set at once, and
	/// the conflictMeasures calls must run after vf is assigned to resolve that.
	/// </summary>
	public void Reset()
	{
		personalFlags new_flags = personalFlags.None;
		if (isRandom(positive)) {
			new_flags |= personalFlags.Positive;
		}
		if (isRandom(diligence)) {
			new_flags |= personalFlags.Diligence;
		}
		if (isRandom(gentle)) {
			new_flags |= personalFlags.Gentle;
		}
		if (isRandom(reverse[(int)positive])) {
			new_flags |= personalFlags.Passive;
		}
		if (isRandom(reverse[(int)diligence])) {
			new_flags |= personalFlags.Inactive;
		}
		if (isRandom(reverse[(int)gentle])) {
			new_flags |= personalFlags.Cruel;
		}
		vf = (byte)new_flags;
		conflictMeasures(personalFlags.Positive, personalFlags.Passive, positive);
		conflictMeasures(personalFlags.Diligence, personalFlags.Inactive, diligence);
		conflictMeasures(personalFlags.Gentle, personalFlags.Cruel, gentle);
	}

	/// <summary>
	/// 陽陰のコンフリクト対策
	/// </summary>
	private void conflictMeasures(personalFlags bit1, personalFlags bit2, Rank org)
	{
		personalFlags all_bits = bit1 | bit2;
		if ((flags & all_bits) == all_bits) {
			if ((org) >= Rank.High) {
				cancelFlags(bit2);
			} else {
				cancelFlags(bit1);
			}
		}
	}
	/// <summary>
	/// 一つ出力
	/// </summary>
	/// <returns>出力したものはTrue</returns>
	private bool isRandom(Rank r)
	{
		// Each call makes a new roll against the rank's entry in rate.
		return (UnityUtility.RangeRandom(0, 1000) < rate[(int)r]);
	}

	/// <summary>
	/// Shared by all instances and filled on the first ToString read, in the table order that the
	/// index formula expects.
	/// </summary>
	[System.NonSerialized]
	private static string[] strPersonality;

	public string ToString
	{
		get {
			if (strPersonality == null) {
				// 並びはゲームシートのPersonality
				strPersonality = new string[]{
					SystemText.Personality_0_0_0.GetText(),
					SystemText.Personality_0_0_1.GetText(),
					SystemText.Personality_0_0_2.GetText(),
					SystemText.Personality_0_0_3.GetText(),
					SystemText.Personality_0_1_0.GetText(),
					SystemText.Personality_0_1_1.GetText(),
					SystemText.Personality_0_1_2.GetText(),
					SystemText.Personality_0_1_3.GetText(),
					SystemText.Personality_0_2_0.GetText(),
					SystemText.Personality_0_2_1.GetText(),
					SystemText.Personality_0_2_2.GetText(),
					SystemText.Personality_0_2_3.GetText(),
					SystemText.Personality_0_3_0.GetText(),
					SystemText.Personality_0_3_1.GetText(),
					SystemText.Personality_0_3_2.GetText(),
					SystemText.Personality_0_3_3.GetText(),
					SystemText.Personality_1_0_0.GetText(),
					SystemText.Personality_1_0_1.GetText(),
					SystemText.Personality_1_0_2.GetText(),
					SystemText.Personality_1_0_3.GetText(),
					SystemText.Personality_1_1_0.GetText(),
					SystemText.Personality_1_1_1.GetText(),
					SystemText.Personality_1_1_2.GetText(),
					SystemText.Personality_1_1_3.GetText(),
					SystemText.Personality_1_2_0.GetText(),
					SystemText.Personality_1_2_1.GetText(),
					SystemText.Personality_1_2_2.GetText(),
					SystemText.Personality_1_2_3.GetText(),
					SystemText.Personality_1_3_0.GetText(),
					SystemText.Personality_1_3_1.GetText(),
					SystemText.Personality_1_3_2.GetText(),
					SystemText.Personality_1_3_3.GetText(),
					SystemText.Personality_2_0_0.GetText(),
					SystemText.Personality_2_0_1.GetText(),
					SystemText.Personality_2_0_2.GetText(),
					SystemText.Personality_2_0_3.GetText(),
					SystemText.Personality_2_1_0.GetText(),
					SystemText.Personality_2_1_1.GetText(),
					SystemText.Personality_2_1_2.GetText(),
					SystemText.Personality_2_1_3.GetText(),
					SystemText.Personality_2_2_0.GetText(),
					SystemText.Personality_2_2_1.GetText(),
					SystemText.Personality_2_2_2.GetText(),
					SystemText.Personality_2_2_3.GetText(),
					SystemText.Personality_2_3_0.GetText(),
					SystemText.Personality_2_3_1.GetText(),
					SystemText.Personality_2_3_2.GetText(),
					SystemText.Personality_2_3_3.GetText(),
					SystemText.Personality_3_0_0.GetText(),
					SystemText.Personality_3_0_1.GetText(),
					SystemText.Personality_3_0_2.GetText(),
					SystemText.Personality_3_0_3.GetText(),
					SystemText.Personality_3_1_0.GetText(),
					SystemText.Personality_3_1_1.GetText(),
					SystemText.Personality_3_1_2.GetText(),
					SystemText.Personality_3_1_3.GetText(),
					SystemText.Personality_3_2_0.GetText(),
					SystemText.Personality_3_2_1.GetText(),
					SystemText.Personality_3_2_2.GetText(),
					SystemText.Personality_3_2_3.GetText(),
					SystemText.Personality_3_3_0.GetText(),
					SystemText.Personality_3_3_1.GetText(),
					SystemText.Personality_3_3_2.GetText(),
					SystemText.Personality_3_3_3.GetText()
				};
			}
			if (strPersonality != null) {
				int p = (int)positive;
				int d = (int)diligence;
				int g = (int)gentle;
				int len = EnumUtility.Length<Rank>();
				// Gentle is the outer index, then diligence, then positive. With len 4, g=1, d=2,
				// p=3 gives (4 + 2) * 4 + 3 = 27. An index out of range falls through to
				// "unknown".
				int idx = (g * len + d) * len + p;
				if (idx >= 0 && idx < strPersonality.Length) {
					return (strPersonality[idx]);
				}
			}
			return ("unknown");
		}
	}

	/// <summary>
	/// Returns an index into candidate, or -1. One roll against the leaderRate row for me's gentle
	/// rank picks a branch. Below column 0, it picks me if listed, otherwise the top scorer. Below
	/// column 0 plus column 1, it picks a rank-3 friend. A branch that finds no one falls through
	/// to a random pick. With gentle VeryLow, rolls below 800 take the first branch and rolls from
	/// 800 to 899 take the friend branch.
	/// </summary>
	static public int PickupChairpersonCandidate(HumanData me, List<HumanData> candidate)
	{
		if (me != null && candidate != null) {
			int[] rate = leaderRate[me.Personality.GentleValue];
			int rnd = UnityUtility.RangeRandom(0, 1000);
			if (rnd < rate[0]) {
				// 自分を候補にいれるなら
				int idx = candidate.FindIndex((HumanData m) => { return (m.ManId == me.ManId); });
				if (idx >= 0) {
					return idx;
				}
				// TotalValue3Sの高い順に並び替え
				var tmp = new List<HumanData>(candidate);
				tmp.Sort((HumanData x, HumanData y) => { return y.TotalValue3S - x.TotalValue3S; });
				// Walks backwards so that RemoveAt does not shift entries not yet visited. Only
				// entries tied with the top score remain.
				for (idx = tmp.Count - 1; idx > 0; --idx) {
					if (tmp[0].TotalValue3S > tmp[idx].TotalValue3S) {
						tmp.RemoveAt(idx);
					}
				}
				if (tmp.Count > 1) {
					// Sorts by descending BirthDay.Value, so the tie with the largest value comes
					// first.
					tmp.Sort((HumanData x, HumanData y) => { return y.BirthDay.Value - x.BirthDay.Value; });
				}
				if (tmp.Count > 0) {
					// tmp is a reordered copy, so the pick is mapped back to its position in
					// candidate by ManId.
					idx = candidate.FindIndex((HumanData m) => { return (m.ManId == tmp[0].ManId); });
					if (idx >= 0) {
						return idx;
					}
				}
			} else if (rnd < rate[0] + rate[1]) {
				// 自分が信頼ランク３なら
				if (me.ListFriends != null) {
					// Friends that don't exist are skipped. The scan stops at the first existing
					// friend whose rank is below 3, so only the friends before that one are
					// considered.
					for (int n = 0; n < me.ListFriendsCount; ++n) {
						if (me.ListFriends[n].IsExist) {
							if ((int)me.ListFriends[n].Rank < 3) {
								break;
							}
							int idx = candidate.FindIndex((HumanData m) => { return (m.ManId == me.ListFriends[n].Who); });
							if (idx >= 0) {
								return idx;
							}
						}
					}
				}
			}
			// ランダム
			if (candidate.Count > 0) {
				var tmp = new List<HumanData>(candidate);
				if (tmp.Count > 0) {
					rnd = UnityUtility.RangeRandom(0, tmp.Count);
					{
						int idx = candidate.FindIndex((HumanData m) => { return (m.ManId == tmp[rnd].ManId); });
						if (idx >= 0) {
							return idx;
						}
					}
				}
			}
		}
		// Reached when me or candidate is null, when candidate is empty, or when no lookup
		// matched.
		return (-1);
	}

	/// <summary>
	/// 会話の発展を判定
	/// </summary>
	public bool TestChangeDiscussion	{ get {
			// A higher positive rank lowers the threshold (800 for VeryLow, 200 for VeryHigh),
			// which makes a true result more likely.
			if (UnityUtility.RangeRandom(0, 1000) < discussRate[vp]) {
				return false;
			}
			return (true);
		} }

	/// <summary>
	/// 体験格付けの可否判定
	/// </summary>
	public bool TestApprovalOrDisapproval		{ get {
			// Follows the same pattern as discussion, using approvalRate indexed by positive rank.
			if (UnityUtility.RangeRandom(0, 1000) < approvalRate[vp]) {
				return (false);
			}
			return (true);
		} }

	/// <summary>
	/// 魅力値計算
	/// </summary>
	public int CalcCharm(PersonalityData you)
	{
		// Differences in positive and gentle add charm, while diligence counts inversely through 3
		// - d. Equal ranks give (0 + 3 + 0) * 9 = 27, and the result spans 0 to 81.
		int p = UnityEngine.Mathf.Abs((int)you.positive - vp);
		int d = UnityEngine.Mathf.Abs((int)you.diligence - vd);
		int g = UnityEngine.Mathf.Abs((int)you.gentle - vg);
		return (p + (3 - d) + g) * 9;
	}

	/// <summary>
	/// Each read makes a new roll, passing on rolls below 20 per mille.
	/// </summary>
	private bool sideEffectByToy		{ get { return ( UnityUtility.RangeRandom(0, 1000) < 20 ); } }

	/// <summary>
	/// On a passing roll, raises positive and lowers diligence, each clamped to the rank bounds.
	/// The flags are not rolled again.
	/// </summary>
	public void UseToyA()
	{
		if (sideEffectByToy) {
			if (vp < (byte)Rank.VeryHigh) {
				++vp;
			}
			if (vd > (byte)Rank.VeryLow) {
				--vd;
			}
		}
	}
	/// <summary>
	/// Same as UseToyA, but raises diligence and lowers gentle.
	/// </summary>
	public void UseToyB()
	{
		if (sideEffectByToy) {
			if (vd < (byte)Rank.VeryHigh) {
				++vd;
			}
			if (vg > (byte)Rank.VeryLow) {
				--vg;
			}
		}
	}
	/// <summary>
	/// Same as UseToyA, but raises gentle and lowers positive.
	/// </summary>
	public void UseToyC()
	{
		if (sideEffectByToy) {
			if (vg < (byte)Rank.VeryHigh) {
				++vg;
			}
			if (vp > (byte)Rank.VeryLow) {
				--vp;
			}
		}
	}

	public void UseToyD()
	{
	}

	/// <summary>
	/// Stops at VeryLow and leaves the rolled flags unchanged.
	/// </summary>
	public void DecGentle()
	{
		if (vg != (byte)Rank.VeryLow) {
			--vg;
		}
	}

	public bool Copy(PersonalityData copy)
	{
		// Returns false and changes nothing when copy is null or has the same ranks. Otherwise it
		// copies the ranks and rolls new flags.
		if (copy != null && !IsEqual(copy)) {
			vp = (byte)copy.positive;
			vd = (byte)copy.diligence;
			vg = (byte)copy.gentle;
			Reset();
			return (true);

		}
		return (false);
	}

	public bool IsEqual(PersonalityData pd)
	{
		// Only the ranks are compared and the flags are ignored. A null pd throws.
		if (   positive  == pd.positive
			&& diligence == pd.diligence
			&& gentle    == pd.gentle
		) {
			return (true);
		}
		return (false);
	}

	public void SaveToStream()
	{
		// Unlike ToSaveString, this writes the flags too. The order must match the protected
		// constructor.
		SaveManager.Write(vp);
		SaveManager.Write(vd);
		SaveManager.Write(vg);
		SaveManager.Write(vf);
	}

	public static PersonalityData LoadFromStream()
	{
		// Reads from wherever SaveManager's read position currently is.
		var ret = new PersonalityData();
		return (ret);
	}


}
