/*
 * Keeps two lists of the player's rivals, one for fighting and one for work, each stored as ManID
 * entries that are resolved back to a person through Data. InitialyzeRivals clears both lists and,
 * for an eligible player, rebuilds them: it calls scanRivals once per company member list, and
 * each call picks at most one candidate. HoseiDaily then gives these rivals job points, explore
 * points and parameter experience while the player is ahead of them. UpdateWeapon and UpdateSkill
 * give one NPC a weapon or skill scaled against the player's own. SaveToStream and LoadFromStream
 * persist the two lists in a fixed order.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RivalData
{
	//==================================================
	// TypeDefine

	// User Member
	private List<ManID> listFightRivals = null;
	/// <summary>
	/// Like the fight list above, this list is null until InitialyzeRivals builds it for an
	/// eligible player and stays null otherwise. The query methods below treat a null list as
	/// having no rivals.
	/// </summary>
	private List<ManID> listWorkRivals = null;

	//==================================================
	// MethodPublic
	public RivalData()
	{
		this.listFightRivals = null;
		this.listWorkRivals = null;
	}

	public bool IsFightRival( HumanData man )
	{		 
		// Matches by ManId only. A null man, a null list or an empty list all give false.
		if ( man != null && this.listFightRivals != null && this.listFightRivals.Count > 0  &&
			this.listFightRivals.FindIndex( f => f.Who == man.ManId ) >= 0 ) {
			return true;
		}
		return false;
	}

	public bool IsWorkRival( HumanData man )
	{
		if ( man != null && this.listWorkRivals != null && this.listWorkRivals.Count > 0  &&
			this.listWorkRivals.FindIndex( f => f.Who == man.ManId ) >= 0 ) {
			return true;
		}
		return false;
	}
	
	public bool IsRival( HumanData man )
	{
		// scanRivals also uses this as its duplicate check, so anyone already in either list can't
		// be picked again.
		if ( this.IsFightRival( man ) == true || this.IsWorkRival( man ) == true ) {
			return true;
		}		
		return false;
	}	
		
	public void InitialyzeRivals()
	{
		// The early return leaves whatever lists were loaded or built earlier untouched.
		if ( WorldData.SaveData.Today.IsBeforeStart == true ) {			// ストーリーの開始前は何もしない
			return;
		}

		// 初期化
		this.listFightRivals = null;
		// Clearing first matters because scanRivals skips anyone IsRival reports, so stale entries
		// would block candidates. It also means an ineligible player ends with both lists null.
		this.listWorkRivals = null;

		HumanData pc = WorldData.PlayerData;
		if ( this.testRivalEnablePC(pc) == true )
		{
			// Fight rivals are built first. The work list is still null while they are scanned,
			// and the later work scan then excludes everyone already chosen to fight.
			this.setupFightRivals(pc);
			this.setupWorkRivals(pc);
		}
	}

	//==================================================
	// MethodPrivate
	private bool testRivalEnablePC(HumanData pc) 
	{
		if( pc != null ){
			// A null player, a child, a traveler, a king or a temple member gets no rivals at all.
			if ( pc.IsChild == false && pc.IsTraveler == false && pc.IsKing == false && pc.IsTemple == false ) {
				return true;
			}
		}
		return false;
	}	

	//==================================================
	private void setupFightRivals(HumanData pc)
	{
		if ( pc != null ) {
			// Each company adds at most one rival, so the list holds up to three entries, or four
			// for a Farmer player, who is also scanned against the Farmers list. Gunners are drawn
			// from CurrentMembers rather than AllMembers.
			this.listFightRivals = new List<ManID>();

			HumanData rival = null;				

			// 騎士団
			rival = this.scanRivals(pc, WorldData.Companys.Knights.AllMembers);
			if ( rival != null )
			{
				this.listFightRivals.Add( new ManID(rival) );
			}

			// 軽騎士団
			rival = this.scanRivals(pc, WorldData.Companys.Strikers.AllMembers);
			if ( rival != null )
			{
				this.listFightRivals.Add( new ManID(rival) );
			}

			// 砲兵団					
			rival = this.scanRivals(pc, WorldData.Companys.Gunners.CurrentMembers);
			if ( rival != null )
			{
				this.listFightRivals.Add( new ManID(rival) );
			}

			// 自警団
			if ( pc.Company == HumanData.Group.Farmer ) {
				rival = this.scanRivals(pc, this.getPcMember(pc) );
				if ( rival != null )
				{
					this.listFightRivals.Add( new ManID(rival) );
				}
			}
		}
	}

	//==================================================
	private void setupWorkRivals(HumanData pc)
	{
		if ( pc != null ) {
			// Farmers are always scanned. The player's own company is scanned as well unless it is
			// Farmer, which would repeat the same list. A Knight player therefore scans Knights
			// twice, and IsRival keeps the fight rival from being chosen again.
			this.listWorkRivals = new List<ManID>();

			HumanData rival = null;
			
			// 駐屯村内ライバル
			rival = this.scanRivals(pc, WorldData.Companys.Farmers.AllMembers );				
			if ( rival != null )
			{
				this.listWorkRivals.Add( new ManID(rival) );
			}			

			// 兵士ライバル
			if ( pc.Company != HumanData.Group.Farmer  ) {
				rival = this.scanRivals(pc, this.getPcMember(pc) );
				if ( rival != null )
				{
					this.listWorkRivals.Add( new ManID(rival) );
				}	
			}
		}
	}

	//==================================================
	private List<HumanData> getPcMember( HumanData pc )
	{
		// Any other company returns null, and scanRivals returns null for a null list, so no rival
		// is added.
		switch ( pc.Company )
		{
		case HumanData.Group.Knight:   return WorldData.Companys.Knights.AllMembers;
		case HumanData.Group.Striker:  return WorldData.Companys.Strikers.AllMembers;
		case HumanData.Group.Gunner:   return WorldData.Companys.Gunners.CurrentMembers;
		case HumanData.Group.Farmer:   return WorldData.Companys.Farmers.AllMembers;
		}
		return null;
	}

	//==================================================
	private RivalData.ageRank testAgeRank( HumanData man )
	{
		if ( man != null ) {
			int age = man.Age;
			// Thresholds are tested from the oldest down and the first one reached wins. A null
			// man, or an age below AgeAdult, ranks as child.
			if ( age >= ProfileData.AgeOld ) {
				return RivalData.ageRank.old;
			}
			else if ( age >= ProfileData.AgePrime ) {
				return RivalData.ageRank.prime;
			}
			else if ( age >= ProfileData.AgeAdult ) {
				return RivalData.ageRank.young;
			}
		}
		return RivalData.ageRank.child;
	}
	
	//==================================================
	private HumanData scanRivals(HumanData pc, List<HumanData> list)
	{
		if ( list != null && list.Count > 0 && pc != null ) {
			HumanData result = null;
			// ar and sv describe the player. ar2 and sv2 describe the current best result and only
			// matter once result is non-null.
			RivalData.ageRank ar = this.testAgeRank(pc);
			int sv = pc.TotalValue3S;
			RivalData.ageRank ar2 = RivalData.ageRank.child;
			int sv2 = 0;
			
			foreach ( HumanData m in list )
			{
				if ( this.IsRival(m) ) {		// 既に登録されているキャラクターはNG
					continue;
				}
				
				if ( m.IsLiving == false || m.IsCriticalCondition || m.IsPlayer || m.IsEnemyPvP ||
					pc.IsHusband(m) || pc.IsLover(m) || pc.IsFiance(m) ) {
					continue;
				}

				// Any relation not listed below falls to default and skips the candidate.
				BloodData.Relation br = BloodData.GetRelation(pc.Profile,m.Profile);				
				switch( br ) {									
				case BloodData.Relation.Unknown:						// 無関係
				case BloodData.Relation.BestFriend: case BloodData.Relation.Rival: case BloodData.Relation.GoodFriend: case BloodData.Relation.Friends: case BloodData.Relation.Acquaintance: case BloodData.Relation.Others:
				case BloodData.Relation.ElderUncle:			// おじ
				case BloodData.Relation.LittleUncle:
				case BloodData.Relation.ElderAunt:			// おば
				case BloodData.Relation.LittleAunt:
				case BloodData.Relation.Nephew:				// 甥
				case BloodData.Relation.Relatives:		// 血族
				case BloodData.Relation.Ancestor:			// 祖先
				case BloodData.Relation.GreatUncle:
				case BloodData.Relation.GreatAunt:				
				case BloodData.Relation.Niece:					// 姪（姪女はNG）
				case BloodData.Relation.MaleCousin:						// 従兄弟（従姉妹はNG）
					break;
				default:
					continue;
				}
				
				// The first eligible candidate is always taken. A later one that shares the
				// player's age rank replaces a result of a different rank without comparison,
				// because pri stays false and the loop reaches the final assignment. Once a
				// same-rank result is held, differently ranked candidates are skipped. When both
				// candidates are in the same tier, pri routes them to the comparison below.
				bool pri = false;
				RivalData.ageRank ar3 = this.testAgeRank(m);
				if ( ar3 == RivalData.ageRank.child ) {
					continue;
				}			
				else if ( ar == ar3 ) {
					if ( ( result != null ) ) {
						if ( ar == ar2 ) {						// 候補者と自分の年代が一致するため、優先して自分と同年代にする
							pri = true;
						}
					}
				}
				else {
					if ( result != null ) {
						if ( ar == ar2 ) {						// 候補者と自分の年代が異なるが、既に一致しているためNG
							continue;
						}
						else {
							pri = true;							// 候補者と自分の年代が異なり、かつ候補者が年代不一致のため優先する
						}
					}
				}
				
				if ( pri == true ) {							// 優先度がある場合のみ
					bool e1 = false;
					// A named candidate (IsRivalCharacter) replaces an unnamed result directly: e1
					// stays false and the loop falls through to the final assignment. An unnamed
					// candidate can never displace a named result.
					if ( result.IsRivalCharacter ) {			// 名前付きキャラクターを優先する
						if ( m.IsRivalCharacter == true ) {
							e1 = true;
						} else {
							continue;
						}
					}
					else {
						if ( m.IsRivalCharacter == false ) {
							e1 = true;
						}
					}

					// 戦闘力の値を比較する
					if ( e1 == true ) {
						// Example: the player's 3S is 500, the result has 450 (gap 50) and m has
						// 530 (gap 30). Since 50 > 30, m replaces the result. On equal gaps the
						// earlier result is kept.
						int sv1 = Mathf.Abs( m.TotalValue3S-sv );
						int sv3 = Mathf.Abs( sv2-sv );
						if ( sv3 > sv1 ) {
							result = m;
							ar2 = this.testAgeRank(m);
							sv2 = m.TotalValue3S;
						} else {					
							continue;
						}
					}
				}
				// Reached when no comparison was needed. After a successful comparison this
				// repeats the same assignment.
				result = m;
				ar2 = this.testAgeRank(m);
				sv2 = m.TotalValue3S;
			}
			return result;
		}
		return null;
	}
	
	//==================================================
	private int getHoseiJobPoint(int npc, int pc)
	{
		// diff is how far the player leads the NPC. For example, 1500 gives (int)(1500*0.2) = 300
		// and 500 gives 50. From 2000 up the bonus is fixed at 416, and a lead of zero or less
		// gives 0.
		int diff = pc-npc;
		if ( diff >= 2000 ) {
			return 416;
		}
		else if ( diff >= 1000 ) {
			return (int)(diff*0.2f);
		}
		else if ( diff > 0 ) {
			return (int)(diff*0.1f);
		}
		return 0;
	}
	
	//==================================================
	private void hoseiJobPoint()
	{
		if ( this.listWorkRivals != null && this.listWorkRivals.Count > 0 ) {
			HumanData pc = WorldData.PlayerData;

			foreach ( ManID mid in this.listWorkRivals ) {
				// Only rivals whose IsView is false are boosted. Entries whose person no longer
				// resolves are skipped here, and RemoveMissingRivals removes them.
				if ( mid.Data != null && mid.Data.IsView == false ) {
					// The rival's local job points are compared against the player's, so a rival
					// who has caught up gets nothing.
					int hp = this.getHoseiJobPoint(mid.Data.JobPointLocal, pc.JobPointLocal);
					if ( hp > 0 ) {						
						mid.Data.AddJobPoint(hp,false);						
					}					
				}
			}
		}
	}
	
	//==================================================
	private int getHoseiExplorePoint(int npc, int pc)
	{
		// Example: a lead of 1500 gives (int)22.5 = 22, a lead of 150 gives (int)1.5 = 1, and
		// anything under 100 gives 0. Leads of 2000 or more are capped at 30.
		int diff = pc-npc;
		if ( diff >= 2000 ) {
			return 30;
		}
		else if ( diff >= 1000 ) {
			return (int)(diff*0.015f);
		}
		else if ( diff > 0 ) {
			return (int)(diff*0.01f);
		}
		return 0;
	}
	
	//==================================================
	private void hoseiExplorePoint()
	{
		if ( this.listFightRivals != null && this.listFightRivals.Count > 0 ) {
			HumanData pc = WorldData.PlayerData;

			foreach ( ManID mid in this.listFightRivals ) {
				if ( mid.Data != null && mid.Data.IsView == false ) {
					int hp = this.getHoseiExplorePoint(mid.Data.ExplorePointLocal, pc.ExplorePointLocal);
					if ( hp > 0 ) {						
						mid.Data.AddExplorePoint(hp,true);
					}					
				}
			}
		}
	}

	//==================================================
	public void RemoveMissingRivals()
	{
		if ( this.listFightRivals != null && this.listFightRivals.Count > 0 ) {
			// Drops entries whose ManID no longer resolves to a person. Lists that are null or
			// empty are left as they are.
			this.listFightRivals.RemoveAll( f => f.Data == null );
		}
		if ( this.listWorkRivals != null && this.listWorkRivals.Count > 0 ) {
			this.listWorkRivals.RemoveAll( w => w.Data == null );
		}
	}

	//==================================================
	private void hosei3S()
	{
		if ( this.listFightRivals != null && this.listFightRivals.Count > 0 ) {
			HumanData pc = WorldData.PlayerData;

			foreach ( ManID mid in this.listFightRivals ) {
				// Requires the player's 3S total to be strictly greater. Each such rival gains
				// 5000 experience in one randomly chosen parameter.
				if ( mid.Data != null && mid.Data.IsView == false && pc.TotalValue3S > mid.Data.TotalValue3S ) {
					AnimalData.ParamCode pcode = (AnimalData.ParamCode)UnityUtility.RangeRandom( 0, EnumUtility.Length<AnimalData.ParamCode>() );
					mid.Data.AddParamExp(pcode,5000);
				}
			}
		}
	}

	//==================================================
	public bool UpdateWeapon(HumanData man)
	{
		// 武器所持数調整
		HumanData pc = WorldData.PlayerData;
		// This checks the player's eligibility, not whether man is actually in either rival list.
		if ( pc != null && man != null && man.IsPlayer == false && this.testRivalEnablePC(pc) == true ) {
			WeaponData pcw = pc.Weapon;
			if ( pcw.IsExist ) {
				WeaponData npcw = man.Weapon;
				int rare = 0;
				if ( npcw.IsExist ) {
					if ( pcw.Rarity <= npcw.Rarity ) {
						return false;
					}
					rare = npcw.Rarity;
				}
				// The target is one rarity above the NPC's weapon, or rarity 1 if it has none.
				// Example: player rarity 3 and NPC rarity 1 give a target of 2. Because the NPC
				// must be below the player, the target never exceeds the player's rarity.
				rare++;

				// 武器リストを取得して、該当する武器を探す
				List<MasterShop> ws = Master.GetShopRecords(2);
				if ( ws != null && ws.Count > 0 ) {
					List<MasterShop> lm1 = ws.FindAll( s=>s.ArticleType == ArticleType.Weapon );
					if ( lm1 != null && lm1.Count > 0 ) {
						List<MasterWeapon> lm2 = new List<MasterWeapon>();
						foreach ( MasterShop m in lm1 ) {
							MasterWeapon w = Master.GetWeaponRecord(m.ArticleId);
							// If no shop weapon matches both the player's attribute and the target
							// rarity, nothing is given and the method returns false.
							if ( w != null && w.Attribute == pcw.Attribute && w.Rarity == rare ) {					// 属性、レア度ともに一致する
								lm2.Add(w);
							}
						}			
						if ( lm2.Count > 0 ) {					
							MasterWeapon rw = lm2[ UnityUtility.RangeRandom(0,lm2.Count) ];
							man.AddWeapon( rw.Id );
							return true;			// カードを交換したことを伝える
						}
					}
				}
			}
		}
		return false;
	}

	public bool UpdateSkill(HumanData man)
	{
		// プレイヤーの得意カードを取得
		HumanData pc = WorldData.PlayerData;
		if ( pc != null && man != null && man.IsPlayer == false && this.testRivalEnablePC(pc) == true ) {
			// Sums the rarity of each attribute's non-SP skills. For example, two player skills in
			// one attribute with rarities 2 and 3 give 5.
			Dictionary<SkillAttribute,int> pcd = new Dictionary<SkillAttribute,int>();
			
			SkillData[] pcsd = pc.Skills;
			if ( pcsd != null ) {
				foreach ( SkillData sd in pcsd ) {
					if ( sd.IsSpSkill == true ) {
						continue;
					}
					if ( pcd.ContainsKey(sd.Attribute) == true ) {
						pcd[sd.Attribute] = pcd[sd.Attribute] + sd.Rarity;
					}
					else {
						pcd[sd.Attribute] = sd.Rarity;
					}
				}
			}
			
			// NPCの得意カードを取得
			Dictionary<SkillAttribute,int> ncd = new Dictionary<SkillAttribute,int>();
				
			SkillData[] ncsd = man.Skills;
			Dictionary<SkillAttribute, SkillData> snsd = new Dictionary<SkillAttribute, SkillData>();
			if ( ncsd != null ) {
				foreach ( SkillData sd in ncsd ) {
					if ( sd.IsSpSkill == true ) {
						continue;
					}
					if ( ncd.ContainsKey(sd.Attribute) == true ) {
						ncd[sd.Attribute] = ncd[sd.Attribute] + sd.Rarity;
					}
					else {
						ncd[sd.Attribute] = sd.Rarity;
					}
					// For each attribute this keeps the NPC's lowest-rarity skill, which sets the
					// rarity of the skill it can receive.
					if ( snsd.ContainsKey(sd.Attribute) == false || snsd[sd.Attribute].Rarity > sd.Rarity ) {
						snsd[sd.Attribute] = sd;
					}
				}
			}
			
			// カードを所有率から交換する
			if ( pcd != null ) {
				List<SkillAttribute> enables = new List<SkillAttribute>();				// 交換対象となる属性一覧
				foreach ( SkillAttribute dst in System.Enum.GetValues(typeof(SkillAttribute)) ) {
					if ( pcd.ContainsKey(dst) == false ) {							// プレイヤーが所有していない属性はOK
						continue;
					}
					if ( ncd != null && ncd.ContainsKey(dst) == true ) {
						// An attribute qualifies only if the player's sum is strictly higher.
						// Example: a player sum of 5 against an NPC sum of 2 qualifies, but 5
						// against 5 does not.
						if ( pcd[dst] <= ncd[dst] ) {								// NPCが数がプレイヤーと同数か多い場合
							continue;
						}
					}					
					enables.Add( dst );
				}

				if ( enables.Count > 0 ) {
					SkillAttribute one = enables[UnityUtility.RangeRandom(0,enables.Count)];
					List<uint> disables = WorldData.Companys.PickupAllInitSkillList();
					// If the NPC has no skill in the chosen attribute, it receives rarity 1.
					byte rare = snsd.ContainsKey(one)?snsd[one].Rarity:(byte)1;
					List<MasterSkill> lm = Master.Skill.FindAll( m =>
						m.IsSpSkill == false &&
						m.Attribute == one &&
						rare == m.Rarity &&
						m.ExpId != 0 &&
						disables.FindIndex(d=>d==m.Id) < 0
                    );
					if ( lm != null && lm.Count > 0 ) {
						List<uint> lr = new List<uint>();						
						lr.Add(lm[UnityUtility.RangeRandom(0,lm.Count)].Id);
						man.AddSkills(lr);																
					}
				}
			}		
		}
		return false;
	}

	//==================================================
	public void HoseiDaily()
	{
		// Each step is independent: job points go to work rivals, while explore points and
		// parameter experience go to fight rivals.
		this.hoseiJobPoint();
		this.hoseiExplorePoint();
        this.hosei3S();
    }

	//==================================================
	public void SaveToStream()
	{
		// The write order, fight list then work list, must match the read order in LoadFromStream.
		SaveManager.Write( this.listFightRivals );
		SaveManager.Write( this.listWorkRivals );
	}

	public static RivalData LoadFromStream()
	{
		RivalData result = new RivalData();

		// The two reads replace the null lists set by the constructor, in the same order that
		// SaveToStream writes them.
		result.listFightRivals = SaveManager.ReadListManID();
		result.listWorkRivals = SaveManager.ReadListManID();

		return result;
	}

	//==================================================
	private enum ageRank
	{
		/// <summary>
		/// Ordered youngest to oldest. scanRivals only compares ranks for equality, and child marks
		/// a candidate who is never picked.
		/// </summary>
		child,
		young,
		prime,
		old
	}
}
