/*
 * Holds one household: an id, a name, a marriage date, a home area, a map from fixed slots
 * (leader, partner, then six child slots starting at Successor) to profile ids, and a last-access
 * date. The public constructors draw an id from the save data, register the home through
 * WorldData.UseHouse, and clear HouseLeader's cached heads so they are recomputed. Every mutating
 * member sets one static changeFlag that all instances share; callers poll it through IsChanged
 * and reset it with ChangeCancel. SaveToStream and the protected constructor, reached through
 * LoadFromStream, write and read the same field sequence, and a cleaned family is stored as a
 * four-byte zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



[System.Serializable]
///////////////////////////////////////////////////////////////////////////////
public class FamilyData
{
    /// <summary>
    /// One dirty flag shared by every FamilyData: any mutation sets it, and loading a record clears
    /// it, including a change made earlier by another family.
    /// </summary>
    [NonSerialized]
	static    bool		changeFlag  = false;

    /// <summary>
    /// Slot keys of dicPersons. Range checks such as &lt; Successor depend on this numeric order: 0
    /// and 1 are the parents and 2 to 7 are children. Limit (8) is both the slot count and the
    /// not-found result of Find.
    /// </summary>
    public enum FamilyIndex
    {
        Leader = 0,
        Partner,
        Successor,
        Child2nd,
        Child3rd,
        Child4th,
        Child5th,
        Child6th,

        Limit
    }

    uint                            familyId;
    string                          name;
    GameDate                        marriageDay;
    ushort                          homeArea;
    /// <summary>
    /// Slots may be missing, and a stored 0 counts as empty in ListFamilys and the child counters;
    /// the map is null only after Clean or for a record loaded from a zero placeholder.
    /// </summary>
    Dictionary<FamilyIndex,uint>    dicPersons;
    GameDate                        lastAccess;

    /// <summary>
    /// Starts with only a leader and no marriage date; with a single entry, IsEmpty reports true
    /// even while the leader lives.
    /// </summary>
    public FamilyData(uint profId, string fname, AreaName home)
    {
        familyId    = this.NewSerialID;
        name        = fname;
        marriageDay = null;
        homeArea    = (ushort)home;
        dicPersons  = new Dictionary<FamilyIndex, uint>();
        dicPersons[FamilyIndex.Leader] = profId;
        lastAccess  = new GameDate(WorldData.SaveData.Today.Value);

        changeFlag = true;

        //住居IDに初期化
        WorldData.UseHouse(home);
        // Drops the cached heads so the next HouseLeader lookup rebuilds them.
        HouseLeader.Cleanup();
    }

    public FamilyData(string fname, AreaName home, HumanData leader, HumanData partner, GameDate marryDay)
    {
        if (WorldData.ListFamilys != null && WorldData.ListFamilys.Count > 0)
        {
            // Draws up to eight ids and stops at the first one that is zero or unused by an
            // existing family; after eight draws, the last drawn id is kept.
            for (int i = 0; i < 8; i++)
            {
                familyId = this.NewSerialID;

                if (this.familyId != 0 && WorldData.ListFamilys.FindIndex(f => f.FamilyId == familyId) >= 0)
                {
                    continue;
                }
                break;
            }
        }
        else
        {
            familyId = this.NewSerialID;
        }

        name        = fname;
        marriageDay = new GameDate(WorldData.SaveData.Today.Value);
        homeArea    = (ushort)home;
        dicPersons  = new Dictionary<FamilyIndex, uint>();
        dicPersons[FamilyIndex.Leader] = leader.ManId;
        dicPersons[FamilyIndex.Partner] = partner.ManId;
        lastAccess  = new GameDate(WorldData.SaveData.Today.Value);

        changeFlag = true;

        //住居IDに初期化
        WorldData.UseHouse(home);
        HouseLeader.Cleanup();
    }


    //セーブの復活時のコンストラクタ
    protected FamilyData()
    {
        // Reads in exactly the order SaveToStream writes. A zero id is a placeholder and nothing
        // more is read, so name, dates and dictionary stay null.
        familyId = SaveManager.ReadUInt();
        if (familyId != 0)
        {
            name        = SaveManager.ReadString();
            if (name == null) name = string.Empty;
            marriageDay = SaveManager.ReadGameDate();
            homeArea    = SaveManager.ReadUShort();
            dicPersons  = new Dictionary<FamilyIndex, uint>();
            // One count byte, then that many pairs of a byte slot key and a uint profile id; a
            // repeated key keeps the later id.
            int nely    = (int)SaveManager.ReadByte(false);
	        if (nely > 0)
	        {
        		for (int c = 0; c < nely; c++)
        		{
		            FamilyIndex idx    = (FamilyIndex)SaveManager.ReadByte(false);
                    uint        profid = SaveManager.ReadUInt();
                    dicPersons[idx] = profid;
	        	}
	        }
            lastAccess  = SaveManager.ReadGameDate();

            changeFlag = false;
        }

        // A record stored as zero is only the four-byte placeholder that SaveToStream writes. Writing
        // a zero here keeps the same layout.
        if (this.familyId == 0 || dicPersons == null)
        {
            SaveManager.Write((uint)0);
        }
    }

    public static bool IsChanged
    {
        get { return changeFlag; }
    }
	public static void ChangeCancel()
    {
		changeFlag = false;
	}

    /// <summary>
    /// Each read fetches NextFamilyId from the save data again; a nonzero result also marks the
    /// data changed.
    /// </summary>
    public uint NewSerialID
    {
        get
        {
            uint num = WorldData.SaveData.NextFamilyId;
            if (num != 0)
            {
                changeFlag = true;
            }
            return num;
        }
    }
    public uint FamilyId
    {
        get { return familyId; }
    }
    public string Name
    {
        get { return name; }
        set { changeFlag = true; name = value; }
    }
    public GameDate MarriageDay
    {
        get { return marriageDay; }
    }
    public AreaName HomeArea
    {
        get { return (AreaName)homeArea; }
    }
    // 指定した子供を削除し、後ろの子供を繰り上げる
    public bool RemoveChildAndShift(uint del)
    {
        bool ret = false;
        if (dicPersons != null)
        {
	        // Only Child2nd to Child6th are scanned, from the top down, so an id held in the
	        // Successor slot is not removed and the result stays false.
	        for (FamilyIndex i = FamilyIndex.Child6th; i >= FamilyIndex.Child2nd; i--)
	        {
	        	// 削除した子供以降の子供を繰り上げ
	        	if (dicPersons.ContainsKey(i) && dicPersons[i] == del) 
	        	{
	        		ret = true;
	        		// Each later slot moves down one place, and a slot whose successor is empty is
	        		// removed. Example: Child2nd=A, Child3rd=B, Child4th=C, delete B; Child3rd
	        		// becomes C, Child4th and Child5th are removed, and A, C remain.
	        		for (FamilyIndex n = i; n < FamilyIndex.Child6th; n++)
	        		{
	        			FamilyIndex n2 = (FamilyIndex)n + 1;
	        			if (dicPersons.ContainsKey(n2))
	        			{
	        				dicPersons[n] = dicPersons[n2];
	        			}
	        			else
	        			{
	        				dicPersons.Remove(n);
	        			}
		        	}
		        	if (dicPersons.ContainsKey(FamilyIndex.Child6th))
				     {
			        	dicPersons.Remove(FamilyIndex.Child6th);
			        }
			   }
		 }
        }
        return ret;
    }
    

    /*
     * 家族全員のIDリスト
     */
    public List<uint> ListFamilys
    {
        get
        {
            List<uint> list = new List<uint>();
            if (this.dicPersons != null)
            {
                // Walks the slots in enum order, so ids come out as leader, partner, then
                // children; zero ids are skipped.
                for (FamilyIndex i = FamilyIndex.Leader; i < FamilyIndex.Limit; i++)
                {
                    if (this.dicPersons.ContainsKey(i))
                    {
                        uint personId = this.dicPersons[i];
                        if (personId != 0) list.Add(personId);
                    }
                }
            }
            return list;
        }
    }
    public GameDate LastAccess { get { return this.lastAccess; } }

    /// 家族が居ないかどうか確かめる
    public bool IsEmpty
    {
        get
        {
            // Needs at least two entries, so a leader-only family counts as empty. Reading this
            // always sets the change flag, and it refreshes lastAccess when it finds a member
            // whose profile exists with no DeathDay.
            if (dicPersons != null && dicPersons.Count > 1)
            {   //複数人リストに乗っているか
                ICollection<uint> valcol = this.dicPersons.Values;
                foreach (uint profid in valcol)
                {   //リストから一人取り出す
                    var prof = WorldData.FindProfile(profid);
                    if (prof != null && prof.DeathDay == null)
                    {	//プロフィールの実在確認
                        changeFlag = true;
                        lastAccess = new GameDate(WorldData.SaveData.Today.Value);
                        return false;	//一人でも生きていれば空ではない
                    }
                }
            }
            changeFlag = true;
            return true;
        }
    }


    /// 家族構成員データを全部クリアにする
    public void Clean()
    {
        // A zero id and a null map make SaveToStream write only the placeholder; members that read
        // dicPersons, such as AddChild, Find and Who, expect a map and are not for cleaned
        // families.
        this.familyId       = 0;
        this.name           = null;
        this.marriageDay    = null;
        this.homeArea       = 0;
        this.dicPersons     = null;
        this.lastAccess     = null;

        changeFlag = true;
    }


    /// 家族に子供を追加する。親や他の子供を後から追加することは出来ない
    public bool AddChild(uint child)
    {
        // The next slot is the current entry count, so this relies on slots 0 to Count-1 being
        // filled. Example: leader and partner (Count 2) puts the child in Successor, Count 7 fills
        // Child6th, and Count 8 refuses. A leader-only family cannot take children.
        if (child != 0 && dicPersons.Count >= 2 && dicPersons.Count < 8)
        {   //辞書自体は作られていて親は二人追加されていて、子供は６人まで追加できる状態
            var idx = (FamilyIndex)dicPersons.Count;
            dicPersons[idx] = child;
            lastAccess = new GameDate(WorldData.SaveData.Today.Value);
            changeFlag = true;
            return true;        //追加出来れば成功
        }
        return false;
    }
    /// 住居を変更する
    public bool ChangeHome(AreaName newHome)
    {
        // Always succeeds; like the constructors, it re-registers the house and drops
        // HouseLeader's cache.
        homeArea = (ushort)newHome;
        lastAccess = new GameDate(WorldData.SaveData.Today.Value);
        changeFlag = true;
        WorldData.UseHouse(newHome);
        HouseLeader.Cleanup();
        return true;
    }

    /// 家族を探す、見つかればFamilyIndex、見つからなければFamilyIndex.Limit; 
    public FamilyIndex Find(uint who)
    {
        // Returns the first slot holding the id. Limit signals absence, so callers can test slot
        // ranges directly.
        foreach (var pair in this.dicPersons)
        {
            if (pair.Value == who) return pair.Key;
        }
        return FamilyIndex.Limit;
    }
    //親（世帯主）のエリアに入っているか
    public bool IsParentZone(uint who)
    {
        // True for Leader or Partner; an absent id yields Limit and fails the test.
        if (who != 0 && this.Find(who) < FamilyIndex.Successor) return true;
        return false;
    }
    //子供のエリアに入っているか
    public bool IsChildZone(uint who)
    {
        if (who != 0)
        {
            FamilyIndex fi = Find(who);
            // True for Successor through Child6th.
            if (fi < FamilyIndex.Limit && fi >= FamilyIndex.Successor) return true;
        }
        return false;
    }



    /// 家族構成員指定
    public uint Who(FamilyIndex index)
    {
        // Returns 0 for Limit or a missing slot.
        if (index < FamilyIndex.Limit && this.dicPersons.ContainsKey(index))
        {
            return this.dicPersons[index];
        }
        return 0U;
    }
    public uint Leader { get { return this.Who(FamilyIndex.Leader); } }
    public uint Husband { get { return this.Who(FamilyIndex.Partner); } }
    // 子供の人数をカウントする
    public int CountChildren
    {
        get
        {
            int count = 0;
            foreach (KeyValuePair<FamilyIndex, uint> pair in dicPersons)
            {
                // Counts nonzero ids in the Successor slot and every later slot.
                if (pair.Key < FamilyIndex.Successor)
                {   //親はスルー
                    continue;
                }
                if (pair.Value != 0U)
                {   //IDが入っているデータ
                    count++;
                }
            }
            return count;
        }
    }
    public uint GetLastChildID
    {
        get
        {
	        // Keeps the highest child slot holding a nonzero id. Example: Successor=5 and
	        // Child3rd=9 gives Child3rd and returns 9; with no such child, last stays Leader and 0
	        // is returned.
	        FamilyIndex last = FamilyIndex.Leader;
	        foreach (KeyValuePair<FamilyIndex, uint> pair in dicPersons)
	        {
	           
	            if (pair.Key < FamilyIndex.Successor || pair.Key >= FamilyIndex.Limit)
	            {   //親はスルー
	                continue;
	            }
	            if (pair.Value != 0U)
	            {   //IDが入っているデータ
	                if (last < pair.Key)
	                {
	                   last = pair.Key;
	                }
	            }
	        }	
	        if (last >= FamilyIndex.Successor && last < FamilyIndex.Limit)
	        {
	        	return dicPersons[last];
	        }
	        return 0U;
        }
    }
    public List<uint> GetChildrenID
    {
        get
        {
            List<uint> list = new List<uint>();
            foreach (KeyValuePair<FamilyIndex, uint> pair in dicPersons)
            {
                // Collects nonzero ids from the Successor slot onward, in the map's enumeration
                // order.
                if (pair.Key < FamilyIndex.Successor)
                {   //親はスルー
                    continue;
                }
                if (pair.Value != 0U)
                {   //IDが入っているデータ
                	list.Add(pair.Value);
                }
            }
            return list;
        }
    }
    
    public bool ChangeLeader(uint leader)
    {
        // Returns true with no change when the id already leads. Leader and partner are swapped
        // only when the id is the partner and the current leader holds none of the posts checked
        // below. Any other id, including 0, gives false.
        if (leader != 0)
        {   
            if (dicPersons.ContainsKey(FamilyIndex.Leader) && dicPersons[FamilyIndex.Leader] == leader)
            {
            	return true;
            }
            else if (dicPersons.ContainsKey(FamilyIndex.Partner) && dicPersons[FamilyIndex.Partner] == leader)
            {
            	uint anOldLeader = dicPersons[FamilyIndex.Leader];	// 現リーダー
            	
            	// 王だったら変更不可
            	if (WorldData.SaveData.KingData.KingId == anOldLeader)
            	{
            		return false;
            	}
            	if (WorldData.SaveData.KingData.SuccessorId == anOldLeader)
            	{
            		return false;
            	}
            	// 組合のトップだったら変更不可
            	if (WorldData.Companys.Strikers.IsPatriarch(anOldLeader))
            	{
            		return false;
            	}
            	if (WorldData.Companys.Strikers.IsSuccessor(anOldLeader))
            	{
            		return false;
            	}
            	if (WorldData.Companys.Strikers.IsNextSuccessor(anOldLeader))
            	{
            		return false;
            	}
            	// Reached only after every check passes, so a refused swap leaves both the slots
            	// and the flag untouched.
            	changeFlag = true;
            	dicPersons[FamilyIndex.Partner] = dicPersons[FamilyIndex.Leader];	// 妻に交換
            	dicPersons[FamilyIndex.Leader] = leader;
            	return true;
            }
        }
        return false;
    }
    
    // 子供削除
    public bool RemoveMissingBabies()
    {
        bool ret = false;
        if (dicPersons != null)
        {
            // Scans from Child6th downward and removes living age-0 children that have no
            // AnimalData record. The first child that has a profile and is kept stops the scan;
            // slots with id 0 or no profile are passed over, and Successor is never examined.
            for (FamilyIndex i = FamilyIndex.Child6th; i >= FamilyIndex.Child2nd; i--)
            {
				if (dicPersons.ContainsKey(i))
				{
					uint id = dicPersons[i];
					if (id != 0)
					{
						ProfileData prof = WorldData.FindProfile(id);
						if (prof != null)
						{
							if (prof.IsLiving && prof.Age == 0)
							{
								AnimalData anim = WorldData.FindAnimal(id);
								if (anim == null)
								{
									dicPersons.Remove(i);
									changeFlag = true;
									ret = true;
									continue;
								}
							}
							break;//if(i)を始めの子供としてbreak;
						}
					}
				}
            }
        }
        return ret;
    }

    public void SaveToStream()
    {
        // Layout: uint id, name, marriage date, ushort home, a byte entry count, a byte slot key
        // and uint id for each entry, then the last-access date. The protected constructor reads
        // the same sequence, so both must change together; eight slots fit in the count byte.
        if (this.familyId != 0 && dicPersons != null)
        {
            SaveManager.Write(this.familyId);
            SaveManager.Write(this.name);
            SaveManager.Write(this.marriageDay);
            SaveManager.Write(this.homeArea);
            if (dicPersons != null)
            {
                SaveManager.Write((byte)dicPersons.Count);
                if (dicPersons.Count > 0)
                {
                    foreach (var pair in dicPersons)
                    {
                        SaveManager.Write((byte)pair.Key);
                        SaveManager.Write((uint)(pair.Value));
                    }
                }
            }
            else
            {
                SaveManager.Write((byte)0);
            }
            SaveManager.Write(this.lastAccess);
        }
        else
        {   //データサイズのアラインを調整するために未フォーマット時も 4Byte分は書き出しておく
            SaveManager.Write((uint)0);
        }
    }
    public static FamilyData LoadFromStream()
    {
        // A zero record yields an instance with FamilyId 0 and a null map, which callers must tell
        // apart from a real family.
        return new FamilyData();
    }
}
