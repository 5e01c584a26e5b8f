/*
 * Keeps the farmer faction as a RankManager ranking with rank capacities of 3 (A), 10 (B) and 20
 * (C), 33 places in all, plus the shop-counter member chosen in SortFarm. Most queries pass
 * straight to rankData. Every method that changes members or ranks sets the edit flag that
 * CompanyData.IsChanged reads. Saving writes rankData and then shopMan, and the loading
 * constructor reads them back in that order.
 */
using System.Collections.Generic;

/// <summary>農家団</summary>
[System.Serializable]
public class CompanyFarmer
{
	/// <summary>編集フラグ</summary>
	[System.NonSerialized]
	bool changed;

	/// <summary>編集フラグ</summary>
	public bool IsChanged {
		get { return changed; } set { changed = value; }
	}

	/// <summary>シームレス・ハウス更新に伴う派閥追加と圧縮</summary>
	RankManager rankData;
	/// <summary>ショップカウンター担当者</summary>
	ManID shopMan;

	/// <summary>入れ替えある団圧縮人数 3表彰Ａ～ｂ</summary>
	int DropABCount { get { return 3; } }
	/// <summary>入れ替えない団圧縮人数 5表彰Ｃ～ｆ</summary>
	int DropCCount { get { return 5; } }

	/// <summary>所属できる人数</summary>
	int TotalCount { get { return CountArank + CountBrank + CountCrank; } }

	/// <summary>人のハンデを取りつつ派閥の総合人材力を表した順で指定人数准Ａランク准Ｂランクを返す</summary>
	public List<HumanData> AllMembers
	{
		get { return rankData.AllMembers; }
	}

	/// <summary>あるべき派閥の順位計算から外れた人材（次の最大３団員）</summary>
	public List<HumanData> NextMembers
	{
		get {return rankData.NextMembers; }
	}

	/// <summary>照会順位の人物を取得</summary>
	public HumanData GetMember(int index) {
		List<HumanData> list = AllMembers;
		// An out-of-range or negative index, or a missing list, gives null instead of throwing.
		if(list != null && index < list.Count && index >= 0) {
			return list[index];
		}
		return null;
	}

	/// <summary>Ａランク定員（派閥長）</summary>
	public static int CountArank { get { return 3; } }
	/// <summary>Ｂランク定員</summary>
	public static int CountBrank { get { return 10; } }
	/// <summary>Ｃランク定員</summary>
	public static int CountCrank { get { return 20; } }

	/// <summary>実行中派閥リーダー[現状ベビー派閥リーダーではない]</summary>
	public HumanData Leader
	{
		get { return rankData.Leader; }
	}

	/// <summary>実行中派閥リーダーは主体プレイキャラ、健康か</summary>
	public bool IsLeaderPC {
		get {
			HumanData man = Leader;
			if (null != man) {
				return man.IsPlayer && !man.IsCriticalCondition;
			}
			return false;
		}
	}
	/// <summary>イベント時不備が無い限り実行中派閥リーダー</summary>
	public HumanData EventLifeLeader(ScheduleSystem.EventLabel curEvt)
	{
		// おくるみ情報未登録の幽体にする
		bool fetus = curEvt.IsNewYearEvent() || curEvt.IsYearEndEvent();
		return rankData.EventLifeLeader(curEvt, fetus);
	}

	/// <summary>食いはぐれ除くハンデ最小Ａランク人材がDietHack対象者</summary>
	public HumanData DietMember
	{
		// The whole 33-place capacity is passed as the member limit.
		get { return rankData.DietMember(TotalCount); }
	}

	/// <summary>ショップ番</summary>
	public HumanData ShopMan
	{
		get { return null == shopMan ? null : shopMan.Data; }
	}
	/// <summary>ショップ番配下か</summary>
	public bool IsShopMan(uint who)
	{
		return null != shopMan && shopMan.Who == who;
	}

	#region 抹消あるいは引退
	/// <summary>対象者抹消に伴う順位再設定</summary>
	public void Kill(HumanData man)
	{
		changed = true;
		rankData.Kill(man);
		// Clears the shop-counter slot when the removed human was the one holding it.
		if (null != shopMan && shopMan.Who == man.ManId) {
			shopMan = null;
		}
	}
	#endregion

	/// <summary>退職者あるいはスタッフイン</summary>
	public int Add(HumanData man)
	{
		changed = true;
		return rankData.Add(man, TotalCount);
	}

	#region 初期データセットアップ
	/// <summary>３年目以降も進級を促す</summary>
	public void SetupNewYear()
	{
		changed = true;
		// 三年目以降から自然進級　退職者補充
		rankData.SetupNewYear(HumanData.Group.Farmer);
	}
	#endregion

	#region 農家
	/// <summary>農家団員全員に農家団給付金</summary>
	public int FarmerSupportGold()
	{
		// Pays a flat 5000 per member when the farm is emphasised and 2500 otherwise, never split
		// by the number of members. The amount is returned only if the player is among the
		// members, and 0 otherwise, including when farming is off.
		if (WorldData.SaveData.IsWorkFarm) {
			// 人数で割ってはならない
			int money;
			bool getp = false;
			if (WorldData.SaveData.IsEmphasisFarm) {
				money = 5000;
			} else {
				money = 2500;
			}
			List<HumanData> members = AllMembers;
			if (null != members) {
				foreach (HumanData man in members) {
					man.AddMoney(money);
					if (man.IsPlayer) {
						getp = true;
					}
				}
			}
			if (getp) {
				return money;
			}
		}
		return 0;
	}
	#endregion

	#region 次の団長
	/// <summary>次の団長を割り出す</summary>
	public HumanData NextChief()
	{
		return rankData.NextChief(true);
	}
	#endregion
	#region フードファームソーシング＆派閥上昇降級処理＆派閥長選出
	/// <summary>段階的フードファーム派閥上昇降級処理</summary>
	public void SortFarm(List<ManID> nextKnights)
	{
		changed = true;
		// Sorts by descending yearly job points. The combined A and B band of 13 places swaps 3
		// members, and the C band of 20 swaps 5. A returned MVP becomes the shop man and earns the
		// farmer MVP achievement, and without one the shop slot is cleared.
		HumanData mvp = rankData.SwapRanker(WorldData.SortType.JobPointYearDescendingOrder, CountArank + CountBrank, DropABCount, CountCrank, DropCCount, null, nextKnights);
		if (null != mvp) {
			shopMan = new ManID(mvp);
			mvp.CompleteAchievement(AchievementData.Kind.FarmerMVP);
		} else {
			shopMan = null;
		}
	}

	/// <summary>派閥リーダーの自宅拒否時の代理リーダー抽出</summary>
	public HumanData ScanDeputy(List<HumanData> disables)
	{
		return rankData.ScanDeputy(disables);
	}
	#endregion

	#region 給与計算
	/// <summary>１回</summary>
	public int CalcPayroll(HumanData man)
	{
		float rate;
		int add;
		// With a JobPoint.Local of 1000, rank A or B earns 1000 × 3 + 10000 = 13000, rank C earns
		// 2750 + 5000 = 7750, and any other rank earns 2500 + 2500 = 5000.
		switch(man.RankGroup) {
		case FusionRank.A:
		case FusionRank.B:
			rate = 3;
			add = 10000;
			break;
		case FusionRank.C:
			rate = 2.75f;
			add = 5000;
			break;
		default:
			rate = 2.5f;
			add = 2500;
			break;
		}

		int getMoney = (int)((man.JobPoint.Local) * rate + add);
		if (0 < getMoney) {
			man.AddMoney(getMoney);
		}
		return getMoney;
	}

	/// <summary>現団員数</summary>
	public int CountLifeMember()
	{
		return rankData.CountLifeMember();
	}
	#endregion

	#region IO
	/// <summary>セーブデータ作成処理</summary>
	public void SaveToStream()
	{
		// Must stay in the same order as the loading constructor reads.
		rankData.SaveToStream();
		SaveManager.Write(shopMan);
	}

	/// <summary>セーブデータ読み込み処理</summary>
	public static CompanyFarmer LoadFromStream()
	{
		return new CompanyFarmer(true);
	}
	#endregion

	#region 構築
	public CompanyFarmer()
	{
		changed = true;
		rankData = new RankManager();
	}

	protected CompanyFarmer(bool load)
	{
		// Loaded data starts unedited, while a new instance starts edited with an empty ranking
		// and no shop man.
		changed = false;
		// ランキング
		rankData = RankManager.LoadFromStream();
		shopMan = SaveManager.ReadManID();
	}
	#endregion

}
