/*
 * Keeps a line of rulers and picks successors. GenerationData holds the ManIds of past and present
 * holders, newest last, with a generation counter, and searches the family tree for the next
 * living heir. KingData wraps one GenerationData for the king. KillKing advances the line,
 * CreateNewKing brings in a new adult when the line is empty, and setupNewKing moves the new king
 * into the Royal group and home area. CompleteCoronation and RecoverPrince then adjust the titles
 * and groups of the spouse, children and grandchildren. Only the counters, history and coronation
 * flag are saved; cached HumanData is looked up again on demand.
 */
using System.Collections.Generic;					// List


[System.Serializable]								// ここから下は外部出力可能とする記述
public class GenerationData
{
	//-------------------------------
	[System.NonSerialized]								// セーブ対象から除外する設定
	HumanData			currentHuman = null;
 	int					currentGeneration = 0;			// 何代目か
	/// <summary>
	/// Holders in order of succession. The last entry is the current holder, and backGeneration
	/// counts back from it.
	/// </summary>
	List<uint>			listHistorys;					// 歴史

	//-------------------------------
	// コンストラクタ
	public GenerationData(int initGen, uint initWho)	// 代目、最初の人のID、はじめる人
	{
		currentGeneration = initGen;
		listHistorys = new List<uint>();
	    if(initWho!=0) {
			listHistorys.Add(initWho);
			currentHuman = WorldData.FindHuman(initWho);
		}
	}

	/// <summary>
	/// Load constructor that reads the counter and then the id list, in SaveToStream's order.
	/// currentHuman stays null until CurrentHuman looks it up.
	/// </summary>
	protected GenerationData()
	{
		currentGeneration = SaveManager.ReadInt();
		listHistorys = SaveManager.ReadListUInt();
		if(listHistorys==null)  listHistorys = new List<uint>();
	}

	//-------------------------
	public uint CurrentId
	{
		get
		{
			HumanData human = CurrentHuman;
			if(human!=null) {
				return human.ManId;
			}
			return 0;
		}
	}

	public HumanData CurrentHuman
	{
		get {
			// A cached holder who has died is dropped, and then the newest history id is looked up
			// among living humans. If that person is dead too, the result is null; no successor is
			// chosen here.
			if(currentHuman!=null && !currentHuman.IsLiving) {
				currentHuman = null;
			}

			if(currentHuman==null) {
				uint cur = backGeneration(0);
				if(cur!=0) {
					currentHuman = WorldData.FindLifeHuman(cur);
				}
			}

			if(currentHuman!=null) {
				return currentHuman;
			}
			return null;
		}
	}

	public uint BeforeHumanId
	{
		get {
			return backGeneration(1);
		}
	}

	public int CurrentIndex
	{
		get { return currentGeneration; }
	}

	//--------------------
	uint backGeneration(int step)
	{
		// Step 0 is the newest entry. For example, with history [7, 12, 30], step 1 gives 12, and
		// an out-of-range step gives 0.
		if(0<=step && step<listHistorys.Count) {
			return listHistorys[listHistorys.Count-1-step];
		}
		return 0;
	}

	public uint NextGeneration(bool onlyScan)
	{
		// Tries the lines of the last three holders, newest first, until one yields a living heir.
		// With onlyScan the history is left unchanged, which lets SuccessorId preview the heir.
		for(int num=0; num<3; num++)
		{
			uint cur = backGeneration(num);
			if(cur!=0) 
			{
				cur = scanGeneration(cur, onlyScan);
				if(cur!=0) {
					return cur;
				}
			}
		}
		return 0;
	}

	//--------------------
	uint scanGeneration(uint cur, bool onlyScan)
	{
		if(cur!=0) 
		{
			// Descendants come first. Only if none is alive are siblings tried in list order, each
			// sibling itself if living, otherwise that sibling's descendants.
			uint who = findNext(cur);
			if(who==0) {
				List<uint> brothers = WorldData.FindProfile(cur).Brothers;
				if(brothers!=null && brothers.Count>0) 
				{
					foreach(uint br in brothers) {
						HumanData lives = WorldData.FindLifeHuman(br);
						if(lives!=null) {
							who = br;
							break;
						}
						who = findNext(br);
						if(who!=0) {
							break;
						}
					}
				}
			}

			if(who!=0) {
				if(!onlyScan) {
					currentHuman = WorldData.FindHuman(who);
					currentGeneration ++;
					listHistorys.Add(who);
				}
				return who;
			}
		}
		return 0;
	}


	//----------
	uint findNext(uint who)
	{
		// Depth-first over Children in list order. For example, if child A is dead but A's child
		// is alive, that grandchild is chosen before a living second child B.
		ProfileData profile = WorldData.FindProfile(who);
		if(profile!=null) {
			List<uint> kids = profile.Children;
			if(kids!=null && kids.Count>0) {
				foreach(uint kid in kids) 
				{
					HumanData lives = WorldData.FindLifeHuman(kid);
					if(lives!=null) {
						return lives.ManId;
					}

					uint ss = findNext(kid);
					if(ss!=0) {
						return ss;
					}
				}
			}
		}

		return 0;
	}


	//歴史に新しく追加
	public bool NewGeneration(uint initWho)	// 代目、次の人のID : 
	{
		// Only a living person is added. When the lookup finds no one, currentHuman is cleared,
		// and the counter and history stay the same.
		if(initWho==0)  return false;

		currentHuman = WorldData.FindLifeHuman(initWho);
		if(currentHuman!=null) {
			currentGeneration ++;
			listHistorys.Add(initWho);
			return true;
		}
		return false;
	}

	//...後半のセーブデータ
	public void SaveToStream()
	{
		SaveManager.Write(currentGeneration);
		SaveManager.Write(listHistorys);
	}


	public static GenerationData LoadFromStream()
    {
		return new GenerationData();
	}
}

[System.Serializable]								// ここから下は外部出力可能とする記述
public class KingData
{
	//---------------------------
	bool				 coronation = false;			// 戴冠式が終わったか否か
	[System.NonSerialized]								// セーブ対象から除外する設定
	static readonly int	 initGeneration = 6;
	/// <summary>
	/// Starts with generation -1 and an empty history. A negative CurrentIndex marks that no king
	/// line has been founded.
	/// </summary>
	GenerationData		 kingData = null;
	[System.NonSerialized]								// セーブ対象から除外する設定
	HumanData			 cachePrince;

	//----------------------------
	public KingData()
	{
		cachePrince = null;
		kingData = new GenerationData(-1, 0);
	}

	//-------------------------------
	public bool IsCoronation
	{
		get { return coronation; }
	}

	public uint KingId
	{
		get { return kingData.CurrentId; }
	}

	public bool IsKingPC
	{
		get
		{
			HumanData data = Data;
			return (data!=null && data.IsPlayer);
		}
	}

	public HumanData Data
	{
		get { return kingData.CurrentHuman; }
	}

	public int Generation
	{
		get { return kingData.CurrentIndex; }
	}

	//--------------
	public uint SuccessorId
	{
		get { return kingData.NextGeneration(true); }
	}

	public uint BeforeId
	{
		get { return kingData.BeforeHumanId; }
	}

	//--------------
	public HumanData PrinceData
	{
		get {
			// A cached heir who has died is dropped here; the cache is also cleared on succession in
			// KillKing and setupNewKing.
			if(cachePrince!=null && !cachePrince.IsLiving) {
				cachePrince = null;
			}
			if(cachePrince==null) {
				uint next = SuccessorId;
				if(next!=0) {
					HumanData heir = WorldData.FindLifeHuman(next);
					if(heir!=null) {
						cachePrince = heir;
					}
				}
			}
			return cachePrince;
		}
	}

	//----------------------------
	public bool KillKing(HumanData dead)
	{
		// Only someone holding the King job triggers succession. The husband gets the old-husband
		// title before an heir is chosen.
		if(dead!=null && dead.CurrentJob==JobTitle.Index.King) {
			HumanData hus = dead.GetHusband;
			if(hus!=null) {
				hus.CurrentJob = JobTitle.Index.KingHusbandOld;
			}
			cachePrince = null;
			
			// Commits the heir to the history. The death is recorded even with no heir, in which
			// case the throne stays empty and false is returned.
			uint next = kingData.NextGeneration(false);

			WorldData.History.KingDead(dead);

			// 継承者がいればKgingに仕立てる
			if(next!=0) {
				setupNewKing();
				return true;
			}
		}
		return false;
	}

	//---事故や寿命で空位になった場合-----------------
	//--------------------------
	// 空位のKingを作り出すのではなく、国の歴史で代替わりの歴史をつくるべきか
	// 適当に代役・傭兵か生まれた王子をKingにする
	public HumanData CreateNewKing()
	{
		HumanData newKing = null;

		// いなければ
		if(KingId==0)
		{
			// First tries a living child or grandchild of the previous king; recoverBeforeKing
			// crowns that person itself.
			if(recoverBeforeKing(null)) {
				return Data;
			}

			// 王位を含めて何かしらのJobをTitlesから解除していて残っていたら
			// 継承する子供も残っていない、新たに代替わり。。
			cachePrince = null;

			// Kingになる元を国外から呼ぶ
			ProfileData.SexCode sex = WorldData.SaveData.NextSex;
			string name = NameData.Name(sex);
			string family = NameData.Family;
			newKing = WorldData.CreateAdult(name, family, sex);
			if(newKing!=null) 
			{
				// A new line starts at initGeneration with the newcomer as its first entry. An
				// existing line just appends the newcomer as the next generation.
				if(kingData.CurrentIndex<0) {
					kingData = new GenerationData(initGeneration, newKing.ManId);
				} else {
					kingData.NewGeneration(newKing.ManId);
				}

				setupNewKing();
			}
		}
		return newKing;
	}

	private void newRoyal(HumanData man)
	{
		// Removes the person from the gunner candidates. Anyone not yet Royal also leaves their
		// own company, School and Leaders before joining Royal.
		WorldData.Companys.Gunners.DelCandidate(man);
		
		if(man.Company!=HumanData.Group.Royal)
		{
			switch(man.Company) {
			case HumanData.Group.Farmer:	WorldData.Companys.Farmers.Kill(man);	break;
			case HumanData.Group.Gunner:	WorldData.Companys.Gunners.Kill(man);	break;
			case HumanData.Group.Knight:	WorldData.Companys.Knights.Kill(man);	break;
			case HumanData.Group.Striker:	WorldData.Companys.Strikers.Kill(man);	break;
			case HumanData.Group.Temple:	WorldData.Companys.Temples.Kill(man);	break;
			}

			WorldData.Companys.School.Kill(man);	// 全firocesコンパニーから抜ける
			WorldData.Companys.Leaders.Kill(man);
			man.Company = HumanData.Group.Royal;	
		}
	}

	//----------------------
	// 新しく王位に就いた時の調整
	private void setupNewKing()
	{
		cachePrince = null;				// もういらないので消して．．
		coronation = false;
		newRoyal(Data);					// 国の外から来た人なら．．
		Data.CurrentJob = JobTitle.Index.King;

		// 王と王妃のHomeAreaに引越しさせる
		AreaName homes = AreaData.KingHomes;
		AreaName orgname = homes;
		// The moves below run only when the king lives outside the royal home area.
		if(Data.HomeArea.IsEqual(orgname)) 
		{
		} else {
			Data.ChangeNewHouse(homes, false, false);

			

			// 王様兄弟も引っ越させる
			// ・子供達
			List<uint> brothers = Data.Profile.Brothers;
			// When the king's profile has no sibling list, the previous king's children stand in
			// for it.
			if(brothers==null) {
				uint id = kingData.BeforeHumanId;
				if(id != 0) {
					ProfileData backking = WorldData.FindProfile(id);
					if(backking!=null) {
						brothers = backking.Children;
					}
				}
			}

			if(brothers!=null)
			{
				// 自分を除外
					brothers = new List<uint>(brothers);
					brothers.RemoveAll(delegate(uint b) {
						return b==Data.ManId;
					});
				foreach(uint bro in brothers) 
				{
					HumanData child = WorldData.FindHuman(bro);
					if(child!=null) {
						// Every sibling found gets the former king's child title, alive or not.
						// Only living adults in the royal home area move, and only if a free house
						// is found.
						child.CurrentJob = JobTitle.Index.KingChildOld;

						// ２重転居にならないように、王様と同じ町に住んでいる人だけをひっこさせる
						if(child.IsLiving && child.IsAdult && child.HomeArea.IsEqual(homes)) {
							AreaName free = WorldData.FreeHouse;					// 家の空きを検索
							if(free.IsEnable()) {
								child.ChangeNewHouse(free, true, false);			// やとった
							}
						}
					}
				}
			}
		}

		WorldData.Companys.Gunners.DelCandidate(Data);

		// 国王の旦那にもJobをセットする
		UpdateKingsHusbandJob(null);

			// 国に仕事を配給する
			WorldData.Companys.DistributionByNewJob(Data);

		WorldData.Companys.School.InitSchoolEnv();
	}

	public static void UpdateKingsHusbandJob(HumanData hus=null)
	{
		if(hus==null) {
			if(WorldData.SaveData.KingData.Data!=null) {
				hus = WorldData.SaveData.KingData.Data.GetHusband;
			}
		}

		if(hus!=null) {
			JobTitle.Index org = hus.CurrentJob;
			hus.CurrentJob = JobTitle.Index.KingHusband;		// まずとりあえずセット

			// やといれる
			if(hus.Company == HumanData.Group.People) {
				hus.Company = HumanData.Group.Royal;
			} else {
				hus.CurrentJob = org;			// Royal以外の人には追加でのJobTitleはセットしない
			}
		}
	}

	//-----------------------
	// 戴冠式完了なのでKingになった．．周りの人間関係で問題があったら是正する
	// 戴冠式完了時に時間切れで戴冠できないケースなら不要かもしれない
	public void CompleteCoronation()
	{
		// The flag is set before any check, so it becomes true even when there is no living king.
		coronation = true;
		HumanData king = Data;
		if(king!=null) {

			// 初代王はいない
			uint id = kingData.BeforeHumanId;
			// A new-king history entry is added only when a previous king's profile exists, so the
			// first king of a line gets none.
			if(id != 0) {
				ProfileData backking = WorldData.FindProfile(id);
				if(backking!=null) {
					WorldData.History.AddHistoryString(HistoryData.Kind.NewKing, king.FullName);
				}
			}
			if(king.IsView) {
				king.ViewObject.ReloadModel();
			}

			RecoverPrince();

			king.CompleteAchievement(AchievementData.Kind.Monarch);
		}
	}

	//-------------
	// 王の周りの人の関係で「子」にJobが無かったり、「孫」があったらJobを調整する
	public void RecoverPrince()
	{
		HumanData king = Data;
		if(king!=null) {
			HumanData hus = king.GetHusband;
			if(hus!=null) {
				if(hus.Company == HumanData.Group.People || hus.CurrentJob == JobTitle.Index.People) {
					hus.CurrentJob = JobTitle.Index.KingHusband;
					hus.Company = HumanData.Group.Royal;
				}
			}

			// 王位継承者or子供
			List<uint> kids = king.Profile.Children;
			if(kids!=null && kids.Count>0) {
				// The title starts as successor and switches to child after the first living
				// child, whether or not that child's job was one of the eligible ones that get
				// changed.
				JobTitle.Index parents = JobTitle.Index.KingSuccessor;

				foreach(uint kid in kids) {
					HumanData child = WorldData.FindLifeHuman(kid);
					if(child!=null) {
						JobTitle.Index jt = child.CurrentJob;
						if(   jt==JobTitle.Index.People
						   || jt==JobTitle.Index.Toddler || jt==JobTitle.Index.Baby
						   || jt==JobTitle.Index.KingSuccessor || jt==JobTitle.Index.KingChild) {
							child.CurrentJob = parents;
						}
						parents = JobTitle.Index.KingChild;

						// 子供達
						bool royal = false;
						// A child counts as royal when living in the king's home area or holding
						// the successor title. Royal children in People join Royal, while
						// non-royal adults in Royal go back to People. The child's husband follows
						// the same rule.
						if(child.HomeArea.IsEqual(king.HomeArea)) {
							royal = true;
						} else if(child.CurrentJob == JobTitle.Index.KingSuccessor) {
							royal = true;
						}

						if(royal) {
							if(child.Company == HumanData.Group.People) {
								child.Company = HumanData.Group.Royal;
							}
						} else {
							if(child.IsAdult && child.Company == HumanData.Group.Royal) {
								child.Company = HumanData.Group.People;
							}
						}

						// その子供の夫
						hus = child.GetHusband;
						if(hus!=null && hus.IsLiving) {
							if(royal) {
								if(hus.Company == HumanData.Group.People) {
									hus.Company = HumanData.Group.Royal;
								}
							} else {
								if(hus.Company == HumanData.Group.Royal) {
									hus.Company = HumanData.Group.People;
								}
							}
						}


						// 継承者の子供(孫)
						if(child.CurrentJob == JobTitle.Index.KingSuccessor) {
							List<uint> childKids = child.Profile.Children;
							if(childKids!=null && childKids.Count>0) {
								foreach(uint kidkid in childKids) {
									HumanData grandSon = WorldData.FindLifeHuman(kidkid);
									if(grandSon!=null) {
										if(grandSon.Company == HumanData.Group.People) {
											grandSon.Company = HumanData.Group.Royal;
										}

										hus = grandSon.GetHusband;
										if(hus!=null && hus.Company == HumanData.Group.People) {
											hus.Company = HumanData.Group.Royal;
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	//-------------------------
	//-------------------------
	//-------------------------
	//-------------------------

	void replaceKing(HumanData now, HumanData next)
	{
		// Demotes the old king if there is one, records next as the new generation, and runs the
		// full setup and coronation. next must not be null.
		if(now!=null) {
			now.DemoteFromKing();
		}

		kingData.NewGeneration(next.ManId);
		setupNewKing();
		CompleteCoronation();
	}

	//--------------------
	private bool recoverBeforeKing(HumanData now)
	{
		// Checks the previous king's children in order: each living child is taken first,
		// otherwise that child's living children. The first match is crowned.
		uint beforeId = WorldData.SaveData.KingData.BeforeId;
		if(beforeId != 0)
		{
			ProfileData backking = WorldData.FindProfile(beforeId);
			if(backking!=null)
			{
				List<uint> brothers = backking.Children;
				if(brothers!=null && brothers.Count>0) 
				{					// 王子を
					foreach(uint bro in brothers) {
						ProfileData p = WorldData.FindProfile(bro);
						if(p != null) {
							HumanData brolife = p.LifeData;
							if(brolife != null && brolife.IsLiving) {
								replaceKing(now, brolife);
								return true;
							}
							
							List<uint> kids = p.Children;
							if(kids != null && kids.Count>0) {
								foreach(uint kid in kids) {
									ProfileData kp = WorldData.FindProfile(kid);
									if(kp != null) {
										HumanData kidlife = kp.LifeData;
										if(kidlife != null && kidlife.IsLiving) {
											replaceKing(now, kidlife);
											return true;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		return false;
	}

	public void ReplaceOrphanKing()
	{
		HumanData king = Data;
		if(king!=null) {
			// Only a king with no recorded parents and no spouse is replaced. The first choice is
			// a descendant of the previous king, and the second is any living human holding the
			// successor title.
			if(king.Profile.Parents!=null && king.Profile.Parents.Count>0) {
				return;
			}

			if(king.IsMarriaged) {
				return;
			}

			if(recoverBeforeKing(king)) {
				return;
			}

			// 任意のHumanの中に王位継承者かあるかどうか
			foreach(AnimalData animal in WorldData.DictAnimals.Values) {
				if(animal.IsHuman && animal.IsLiving) {
					HumanData human = animal.GetHuman;
					if(human != null) {
						if(human.IsHandTitle(JobTitle.Index.KingSuccessor)) {
							replaceKing(king, human);
							return;
						}
					}
				}
			}
		} else {
			recoverBeforeKing(null);
		}
	}

 	//---------------------
	//...後半のセーブデータ
	public void SaveToStream()
	{
		// Writes the coronation flag, then a presence flag ahead of the generation data.
		// LoadFromStream reads them back in the same order.
		SaveManager.Write(coronation);

		if(kingData!=null) {
			SaveManager.Write(true);
			kingData.SaveToStream();
		} else {
			SaveManager.Write(false);
		}
	}


	//---------------------
	public static KingData LoadFromStream()
	{
		KingData data = new KingData();
		data.coronation = SaveManager.ReadBool();
		// The flag written by SaveToStream tells whether the generation data follows; if it is false,
		// the default created by the constructor is kept.
		if(SaveManager.ReadBool()) {
			data.kingData = GenerationData.LoadFromStream();
		}
		return data;
	}

}
