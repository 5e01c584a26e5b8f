/*
 * Picks up to four male and four female contest entrants from humans who are living, adult and
 * single and are not travelers, temple members or PvP enemies, counts a point per vote for each
 * entrant, and hands out champion and participation rewards. Initialyze builds both lists through
 * makeMember; the IncMember methods then add points, and Congraturations reads the top scorers. A
 * static changed flag on EnaInfo is shared by every entrant and folded into IsChanged.
 * SaveToStream writes a byte count and then each entry for males and then females, and
 * LoadFromStream reads them back in that order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class EnaConData
{
	[System.NonSerialized]
	private bool changed;

	/// <summary>
	/// 保存必要か
	/// </summary>
	public bool IsChanged
	{
		get
		{
			// The data needs saving if either this instance's flag or the shared EnaInfo flag is
			// set; the setter writes both, so assigning false after a save clears every entrant's
			// flag at once.
			return changed || EnaInfo.IsChanged;
		}
		set
		{
			changed = value;
			EnaInfo.IsChanged = changed;
		}
	}

	private List<EnaInfo> listMale;
	private List<EnaInfo> listFemale;

	/// <summary>
	/// リストを得る
	/// </summary>
	public List<HumanData> ListMale
	{
		get
		{
			List<HumanData> list = new List<HumanData>();
			// A null or empty list yields an empty list rather than null, and entrants whose Human
			// resolves to null are skipped, so positions in this list may not match the indexes
			// used by GetMemberMale.
			if(listMale != null && listMale.Count > 0)
			{
				foreach(EnaInfo ei in listMale)
				{
					if(ei.Human != null) { list.Add(ei.Human); }
				}
			}
			return list;
		}
	}
	public List<HumanData> ListFemale
	{
		get
		{
			List<HumanData> list = new List<HumanData>();
			if(listFemale != null && listFemale.Count > 0)
			{
				foreach(EnaInfo ei in listFemale)
				{
					if(ei.Human != null) { list.Add(ei.Human); }
				}
			}
			return list;
		}
	}
	private List<EnaInfo> listAll
	{
		get
		{
			// Builds a new combined list with the males first, so callers can walk it without
			// touching the stored lists.
			List<EnaInfo> list = new List<EnaInfo>();
			list.AddRange(listMale);
			list.AddRange(listFemale);
			return list;
		}
	}

	
	/// <summary>
	/// 初期化
	/// </summary>
	public bool Initialyze()
	{
		// The data is marked dirty even when the build below fails.
		changed = true;

		// 生存しており大人で独身者
		List<HumanData> list = new List<HumanData>();
		foreach(HumanData h in WorldData.Companys.DictHumans.Values)
		{
			if(h.IsLiving && h.IsAdult && h.IsSingle && !h.IsTraveler && !h.IsTemple && !h.IsEnemyPvP)
			{
				list.Add(h);
			}
		}

		// リスト作成
		if(list != null)
		{
			// Females are only gathered once at least one male was picked; if either side ends up
			// empty, both lists are reset to null and false is returned, so the contest has
			// entrants of both sexes or none.
			listMale = makeMember(list.FindAll((HumanData h) => { return h.IsMale; }));
			if(listMale != null && listMale.Count > 0)
			{
				listFemale = makeMember(list.FindAll((HumanData h) => { return h.IsFemale; }));
				if(listFemale != null && listFemale.Count > 0)
				{
					return true;
				}
			}
		}

		// ここに来たら失敗
		listMale = listFemale = null;		
		return false;
	}

	/// <summary>
	/// 3Sレート計算
	/// </summary>
	private int calcEntry3S(HumanData man)
	{
		// Young entrants get a bonus of 1000 so they sort ahead of adults unless an adult leads by
		// 1000 or more; for example, a young entrant with 50 scores 1050 and beats an adult with
		// 900.
		if(man.Profile.IsYoung) { return 1000 + man.TotalValue3S; }
		else { return man.TotalValue3S; }
	}

	/// <summary>
	/// 職歴計算
	/// </summary>
	private int calcEntryJob(HumanData man)
	{
		// The same bonus scheme as calcEntry3S, with 1000000 added for young entrants.
		if(man.Profile.IsYoung) { return 1000000 + man.JobPoint.Total; }
		else { return man.JobPoint.Total; }
	}

	/// <summary>
	/// 攻略歴計算
	/// </summary>
	private int calcEntryExplore(HumanData man)
	{
		if(man.Profile.IsYoung) { return 1000000 + man.ExplorePoint.Total; }
		else { return man.ExplorePoint.Total; }
	}

	/// <summary>
	/// 所持金計算
	/// </summary>
	private int calcEntryGold(HumanData man)
	{
		if(man.Profile.IsYoung) { return 1000000 + man.Money; }
		else { return man.Money; }
	}

	/// <summary>
	/// 最大4件のリストに切り分け
	/// </summary>
	private List<EnaInfo> makeMember(List<HumanData> list)
	{
		if(list != null && list.Count > 0)
		{
			List<EnaInfo> ret = new List<EnaInfo>();

			// Each comparator returns y minus x, so the sort is descending, and each winner is
			// removed before the next ranking, so one person fills at most one slot; six
			// candidates give four entries, while two candidates give two (the 3S pick and the job
			// pick).
			list.Sort((HumanData x, HumanData y) => { return calcEntry3S(y) - calcEntry3S(x); });
			ret.Add(new EnaInfo(list[0]));
			list.RemoveAt(0);
			if(list.Count > 0)
			{
				list.Sort((HumanData x, HumanData y) => { return calcEntryJob(y) - calcEntryJob(x); });
				ret.Add(new EnaInfo(list[0]));
				list.RemoveAt(0);
				if(list.Count > 0)
				{
					list.Sort((HumanData x, HumanData y) => { return calcEntryExplore(y) - calcEntryExplore(x); });
					ret.Add(new EnaInfo(list[0]));
					list.RemoveAt(0);
					if(list.Count > 0)
					{
						list.Sort((HumanData x, HumanData y) => { return calcEntryGold(y) - calcEntryGold(x); });
						ret.Add(new EnaInfo(list[0]));
						list.RemoveAt(0);
					}
				}
			}

			return ret;
		}
		return null;
	}

	/// <summary>
	/// メンバー取得
	/// </summary>
	public HumanData GetMemberMale(int index)
	{
		// An index at or past the count returns null instead of throwing.
		if(listMale != null && index < listMale.Count) { return listMale[index].Human; }
		return null;
	}

	public HumanData GetMemberFemale(int index)
	{
		if(listFemale != null && index < listFemale.Count) { return listFemale[index].Human; }
		return null;
	}

	/// <summary>
	/// メンバーに点数追加
	/// </summary>
	public void IncMemberMale(int index)
	{
		if(listMale != null && index < listMale.Count) { listMale[index].IncPoint(); }
	}

	public void IncMemberFemale(int index)
	{
		if(listFemale != null && index < listFemale.Count) { listFemale[index].IncPoint(); }
	}

	/// <summary>
	/// メンバー中のトップを探す
	/// </summary>
	private EnaInfo scanTopMember(List<EnaInfo> list)
	{
		if(list != null && list.Count > 0)
		{
			// Sorts the list it is given in place; the TopMember properties pass a FindAll copy,
			// so the stored order is left unchanged. List.Sort is not stable, so which of several
			// tied entrants comes first is not fixed.
			list.Sort((EnaInfo x, EnaInfo y) => { return y.Point - x.Point; });
			return list[0];
		}
		return null;
	}

	public EnaInfo TopMemberMale
	{
		get
		{
			// Entrants with zero points are filtered out, so if nobody got a vote the result is
			// null and no male champion is awarded.
			if(listMale != null) { return scanTopMember(listMale.FindAll((EnaInfo m) => { return m.Point != 0; })); }
			return null;
		}
	}

	public EnaInfo TopMemberFemale
	{
		get
		{
			if(listFemale != null) { return scanTopMember(listFemale.FindAll((EnaInfo m) => { return m.Point != 0; })); }
			return null;
		}
	}

	/// <summary>
	/// 表彰と参加報酬の配布
	/// </summary>
	public void Congraturations()
	{
		EnaInfo em = TopMemberMale;
		EnaInfo ef = TopMemberFemale;

		// 表彰
		congraturation(em);
		congraturation(ef);

		// 結果
		foreach(EnaInfo en in listAll)
		{
			// The champions are matched by reference and skipped, so they get only the champion
			// distribution and not the member reward as well.
			if(en == em || en == ef) { continue; }
			memberReward(en);
		}
	}

	/// <summary>
	/// 優勝者への表彰
	/// </summary>
	private void congraturation(EnaInfo ena)
	{
		if(ena != null)
		{
			HumanData h = ena.Human;
			// Entrants who are dead or whose record no longer resolves are passed over without a
			// reward.
			if(h != null && h.IsLiving)
			{
				h.SetEnaChild();
				WorldData.Companys.Distribution(h, MasterDistribution.CategoryIDs.EnaConChamp, false);
			}
		}
	}

	/// <summary>
	/// 参加報酬
	/// </summary>
	private void memberReward(EnaInfo ena)
	{
		if(ena != null)
		{
			HumanData h = ena.Human;
			if(h != null && h.IsLiving)
			{
				WorldData.Companys.Distribution(h, MasterDistribution.CategoryIDs.EnaConMember, false);
			}
		}
	}

	/// <summary>
	/// 保存
	/// </summary>
	public void SaveToStream()
	{
		if(listMale != null && listMale.Count > 0)
		{
			// The count fits in a byte because makeMember returns at most four entries.
			SaveManager.Write((byte)listMale.Count);
			for(int i=0; i<listMale.Count; i++) { listMale[i].SaveToStream(); }
		}
		else { SaveManager.Write((byte)0); }

		if(listFemale != null && listFemale.Count > 0)
		{
			SaveManager.Write((byte)listFemale.Count);
			for(int i=0; i<listFemale.Count; i++) { listFemale[i].SaveToStream(); }
		}
		else { SaveManager.Write((byte)0); }
	}

	/// <summary>
	/// 読込
	/// </summary>
	public static EnaConData LoadFromStream()
	{
		EnaConData ed = new EnaConData();
		int cnt;

		// A zero count leaves the list null, the same state a failed Initialyze leaves.
		cnt = SaveManager.ReadByte(false);
		if(cnt > 0)
		{
			ed.listMale = new List<EnaInfo>();
			for(int i=0; i<cnt; i++) { ed.listMale.Add(EnaInfo.LoadFromStream()); }
		}

		cnt = SaveManager.ReadByte(false);
		if(cnt > 0)
		{
			ed.listFemale = new List<EnaInfo>();
			for(int i=0; i<cnt; i++) { ed.listFemale.Add(EnaInfo.LoadFromStream()); }
		}

		return ed;
	}


	[System.Serializable]
	public class EnaInfo
	{
		/// <summary>
		/// Static, so one flag is shared by every EnaInfo in the program.
		/// </summary>
		[System.NonSerialized]
		private static bool changed;

		/// <summary>
		/// 保存必要か
		/// </summary>
		public static bool IsChanged
		{
			get
			{
				return changed;
			}
			set
			{
				changed = value;
			}
		}

		// 候補者
		private ManID man;

		// 得票数
		private int point;


		public EnaInfo(HumanData who)
		{
			// Creating any entrant marks the whole contest as needing a save.
			changed = true;
			man = new ManID(who);
			point = 0;
		}


		/// <summary>
		/// The flag parameter is there only to separate this from the public constructor; it reads
		/// a ManID and then an int, in the same order SaveToStream writes them.
		/// </summary>
		protected EnaInfo(bool load)
		{
			// Loading an entry clears the shared flag, so data that was just read is not reported
			// as changed.
			changed = false;
			man = SaveManager.ReadManID();
			point = SaveManager.ReadInt();
		}


		// 人物へのアクセス
		public HumanData Human { get { return man.Data; } }

		// 点数へのアクセス
		public int Point { get { return point; } }

		/// <summary>
		/// 点数を上げる
		/// </summary>
		public void IncPoint() { point++; changed = true; }

		/// <summary>
		/// 保存
		/// </summary>
		public void SaveToStream()
		{
			SaveManager.Write(man);
			SaveManager.Write(point);
		}

		/// <summary>
		/// ロード
		/// </summary>
		public static EnaInfo LoadFromStream()
		{
			// The argument only selects the loading constructor.
			return new EnaInfo(true);
		}
	}
}
