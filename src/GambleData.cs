/*
 * Runs a betting pool on fighters. Each fighter takes a slot in listInfo, and the slot index also
 * picks that fighter's Gibble item in ItemLabel.Gibbles, so slot order must not change between
 * betting and payout. Every bet adds to the slot's count and to totalCount. Odds are totalCount
 * divided by a slot's count, and GetCash pays a patron by those odds, then takes away all their
 * Gibbles.
 */
using System.Collections.Generic;


[System.Serializable]								// ここから下は外部出力可能とする記述
public class GambleData
{
	//-------------------------------------
	[System.NonSerialized]								// セーブ対象から除外する設定
	static readonly int[] initialCounts = new int[]{100, 16,384, 100, 16,384, 100, 16,384, 140,140,220};

	//-------------------------------------------------
	// ジャンブル情報クラス ////////////
	[System.Serializable]
	public class GambleInfo
	{
		ManID	 fighter = null;									// Index Of WorldData.DictHumans
		int		 count = 0;

		public GambleInfo(HumanData man)
		{
			if(man!=null) {
				fighter = new ManID(man);
			} else {
				fighter = null;
			}
			count = 0;
		}

		/// <summary>
		/// Reads the ManID and then the count, the order SaveToStream writes them.
		/// </summary>
		protected GambleInfo(bool load)
        {
			fighter = SaveManager.ReadManID();						/// ManIDの読み込みに置き換えた
			count = SaveManager.ReadInt();
		}


        public uint Owner
		{
			get { return fighter==null ? 0 : fighter.Who; }
		}

		public HumanData Fighter
		{
			get { return fighter==null ? null : fighter.Data; }
		}

		public int Count
		{
			get { return count;}
		}

		public int Add(int add)
		{
			count += add;
			return count;
		}

		public void SaveToStream()
		{
			SaveManager.Write(fighter);							// ManIDの記録
			SaveManager.Write(count);
		}

		public static GambleInfo LoadFromStream()
		{
			return new GambleInfo(true);
		}
	}


	//-------------------------------------
	// Price(お菓子の値段)の読み込み
	static int price;
	/// <summary>
	/// Cached from the first Gibble's master record. 0 means not loaded, so a missing record or a
	/// zero price is looked up again on every read.
	/// </summary>
	public static int Price
	{
		get
		{
			if(price==0) {
				uint itemId = ItemLabel.Gibbles[0];
				MasterItem mi = Master.GetItemRecord(itemId);
				if(mi!=null) {
					price = mi.Price;
				}
			}
			return price;
		}
	}

	//-------------------------------------

	List<GambleInfo>	listInfo;
	int					totalCount;

	public GambleData()
	{
		listInfo = new List<GambleInfo>();
		totalCount = 0;
	}

	//-------------------------------------
	GambleInfo findFighter(HumanData man)
	{
		if(man!=null) {
			return listInfo.Find(delegate(GambleInfo f) {
				return f!=null && f.Owner==man.ManId;
			});
		}
		return null;
	}

	//-------------------------------------
	int option3S(HumanData fighter)
	{
		// Only the part above 100 counts: 130 gives 30, and 90 gives 0.
		int res = fighter.AverageValue3S;
		if(res>100) {
			return res-100;
		}
		return 0;
	}

	public bool AddFighter(HumanData man)
	{
		// A fighter already in the list is refused. A null man is always accepted and takes a null
		// slot, which keeps later slots aligned with Gibbles.
		if(man!=null && findFighter(man)!=null) {
			return false;
		}

		int index = listInfo.Count;
		if(man!=null) {
			listInfo.Add(new GambleInfo(man));
			// The first initialCounts.Length slots are seeded with their base value plus
			// RangeRandom(0,10) plus option3S. This is booked without a patron, so no money or
			// items move.
			if(index<initialCounts.Length) {
				int pool = initialCounts[index] + UnityUtility.RangeRandom(0,10);
				pool += option3S(man);
				AddSupport(null, man, pool);
			}
		} else {
			listInfo.Add(null);
		}

		return true;
	}

	public uint Fighter2Gibble(HumanData fighter)
	{
		if(fighter!=null && listInfo!=null && listInfo.Count>0)
		{
			// The slot index is also the Gibbles index. 0 means no fighter, no slot or no item.
			int index = listInfo.FindIndex(delegate(GambleInfo f) {
				return f!=null && f.Owner==fighter.ManId;
			});
			if(index>=0)
			{
				uint[] Gibbles = ItemLabel.Gibbles;
				if(Gibbles!=null && 0<=index && index<Gibbles.Length) {
					return Gibbles[index];
				}
			}
		}

		return 0;
	}

	//--------------------------------
	public bool AddSupport(HumanData patron, HumanData fighter, int count)
	{
		if(fighter!=null) {
			int index = listInfo.FindIndex(delegate(GambleInfo f) {
				return f!=null && f.Owner==fighter.ManId;
			});
			if(index>=0) {
				GambleInfo info = listInfo[index];
				// A patron pays Price times count and receives count Gibbles; for example, price 5
				// and count 3 costs 15. A non-positive cost or too little money refuses the bet
				// and changes nothing.
				if(patron!=null) {
					uint Gibble = ItemLabel.Gibbles[index];
					MasterItem mi = Master.GetItemRecord(Gibble);
					if(mi!=null) {
						int all = mi.Price * count;
						if(all<=0 || patron.Money<all)	{
							return false;
						}
						patron.AddMoney(-all);
						patron.AddItem(Gibble, count, false);
					} else {
						return false;
					}
				}

				totalCount += count;
				info.Add(count);
				return true;
			}
		}
		return false;
	}

	public float Competitive(HumanData fighter)
	{
		if(totalCount!=0 && fighter!=null) {
			GambleInfo info = findFighter(fighter);
			if(info!=null) {
				// With 50 of 200 in the pool, the odds are 4.0.
				return 1.0f / ((float)info.Count / (float)totalCount);
			}
		}
		return 0.0f;
	}

	//----------------------------------
	public class GibbleCash
	{
		uint	itemId;
		float	competitive;
		int		count;
		int		gold;

		public GibbleCash(GambleInfo winInfo, uint winGibble, int winCount, bool winDragon, int total)
		{
			this.itemId = winGibble;
			// Payout is count times price times odds, truncated, then doubled for winDragon. For
			// example, 3 Gibbles at price 10 and odds 4.0 pay 120, or 240.
			this.competitive = 1.0f / ((float)winInfo.Count / (float)total);
			this.count = winCount;
			
			this.gold = 0;
			MasterItem mi = Master.GetItemRecord(winGibble);
			if(mi!=null) {
				this.gold = (int)((float)winCount * (float)mi.Price * this.competitive);
				if(winDragon) {
					this.gold *= 2;
				}
			}
		}

		//--------
		public uint	WinGibble	{ get { return itemId; } }
		public float	Competitive	{ get { return competitive; } }
		public int 		WinCount	{ get { return count; } }
		public int 		WinGold		{ get { return gold; } }
	}

	public GibbleCash GetCash(HumanData patron, HumanData winner, bool winDragon)
	{
		GibbleCash res = null;
		if(patron != null) {
			if(winner != null) {
				int index = listInfo.FindIndex(delegate(GambleInfo f) {
					return f!=null && f.Owner==winner.ManId;
				});
				if(index>=0) {
					GambleInfo winInfo = listInfo[index];
					uint winGibble = ItemLabel.Gibbles[index];
					// Only Gibbles of the winner's slot pay. A payout of zero gold gives a null
					// result.
					int winCount = patron.CountItem(winGibble);
					if(winCount>0) {
						res = new GibbleCash(winInfo, winGibble, winCount, winDragon, this.totalCount);
						if(res.WinGold>0) {
							patron.AddMoney(res.WinGold);
						} else {
							res = null;
						}
					}
				}
			}

			// patronの所持Gibbleをすべて捨てる
			foreach(uint Gibble in ItemLabel.Gibbles) {
				// This runs whether or not anything was paid, so bets on losing fighters are
				// cleared as well.
				int num = patron.CountItem(Gibble);
				if(num>0) {
					patron.AddItem(Gibble, -num, false);
				}
			}
		}
		return res;
	}

	//------------------------------------
	public List<HumanData> AlLFighter
	{
		// Returns null instead of an empty list when no slot holds a fighter.
		get {
			if(listInfo!=null && listInfo.Count>0) {
				List<HumanData> fight = new List<HumanData>();
				foreach(GambleData.GambleInfo info in listInfo) {
					HumanData human = info!=null ? info.Fighter : null;
					if(human!=null) {
						fight.Add(human);
					}
				}
				if(fight.Count>0) {
					return fight;
				}
			}
			return null;
		}
	}

	//--------------------------------------

	//...後半のセーブデータ
	public void SaveToStream()
	{
		if(listInfo!=null && listInfo.Count>0) {
			// Writes the slot count as one byte, then each slot in order, then totalCount.
			// LoadFromStream reads them back in the same order.
			SaveManager.Write((byte)listInfo.Count);
			for(int i=0; i<listInfo.Count; i++) {
				listInfo[i].SaveToStream();
			}
		} else {
			SaveManager.Write((byte)0);
		}
		SaveManager.Write(totalCount);
	}


	public static GambleData LoadFromStream()
	{
		GambleData data = new GambleData();
		int num = SaveManager.ReadByte();
		if(num>0) {
			data.listInfo = new List<GambleInfo>();
			for(int i=0; i<num; i++) {
				GambleInfo info = GambleInfo.LoadFromStream();
				data.listInfo.Add(info);
			}
		}
		data.totalCount = SaveManager.ReadInt();
		return data;
	}
}
