/*
 * Keeps one chairperson and one deputy for each of four roles, stored as ManID references whose
 * Data is resolved on each read. Reading Members, Leader or GetMember checks the stored people
 * and, when one is dead or no longer fits the role, asks WorldData.Companys.ScanDeputy for a
 * replacement and writes it back, so these getters change state. Every change sets the
 * non-serialized changed flag, and LoadFromStream clears it. SaveToStream and LoadFromStream must
 * handle fields in the same order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class CompanyLeaders {
	/// <summary>
	/// Limit is both the role count, which sizes the members array, and the "no role" value that
	/// ConvertGroup returns for unmapped groups.
	/// </summary>
	public enum Groups { Knight, Striker, Gunner, Farmer, Limit }
	[NonSerialized]
	private bool changed;
	private ManID leader;
	/// <summary>
	/// Indexed by (int)Groups, and a null entry is a vacant role; a null array means no chairperson
	/// has been set or loaded yet.
	/// </summary>
	private ManID[] members;

	public CompanyLeaders() {
		changed = true;
		leader = null;
		members = null;
	}

	public static Groups ConvertGroup(HumanData.Group group) {
		switch (group) {
		case HumanData.Group.Knight:	return Groups.Knight;
		case HumanData.Group.Striker:	return Groups.Striker;
		case HumanData.Group.Gunner:	return Groups.Gunner;
		case HumanData.Group.Farmer:	return Groups.Farmer;
		default:						return Groups.Limit;
		}
	}

	public bool IsChanged {
		get { return changed; }
		set { changed = value; }
	}

	private ManID getMember(Groups group) {
		// The length check covers arrays loaded with fewer slots, for example length 2 with Gunner
		// at index 2 gives null.
		if (members != null && members.Length > (int)group) {
			return members[(int)group];
		}
		return null;
	}

	/// <summary>
	/// A deputy is invalid if dead, a king, or no longer fit for their role; for Striker that means
	/// no longer patriarch. Entries whose Data is null are skipped instead of revised.
	/// </summary>
	public List<HumanData> Members {
		get {
			var result = new List<HumanData>();
			if (members != null && members.Length > 0) {
				List<Groups> reviseList = null;
				for (int i = 0; i < (int)Groups.Limit; ++i) {
					Groups role = (Groups)i;
					ManID leaderID = getMember(role);
					if (leaderID != null && leaderID.Data != null) {
						HumanData leader = leaderID.Data;
						if (!leader.IsLiving || leader.IsKing ||
							(role == Groups.Knight && !leader.IsKnight) ||
							(role == Groups.Striker && !WorldData.Companys.Strikers.IsPatriarch(leader)) ||
							(role == Groups.Gunner && !leader.IsGunner) ||
							(role == Groups.Farmer && !leader.IsFarmer)) {
							if (reviseList == null) {
								reviseList = new List<Groups>();
							}
							reviseList.Add(role);
						} else {
							result.Add(leader);
						}
					}
				}
				// 無効な者がいたら新しい責任者を探して入れ替える、いなかったらクリア
				if (reviseList != null && reviseList.Count > 0) {
					// Valid deputies, the chairperson and each new pick are excluded, so one
					// person cannot fill two slots.
					List<HumanData> selectList = new List<HumanData>(result);
					if (leader != null && leader.Data != null) {
						selectList.Add(leader.Data);
					}
					foreach (Groups role in reviseList) {
						HumanData deputy = WorldData.Companys.ScanDeputy(role, selectList);
						if (deputy != null) {
							setMember(role, deputy);
							result.Add(deputy);
							selectList.Add(deputy);
						} else {
							resetMember(role);
						}
					}
					changed = true;
				}
			}
			return result;
		}
	}

	public List<HumanData> EventMembers {
		get { return WorldData.SaveData.LeaderMembers; }
	}

	/// <summary>
	/// Goes through Leader, so it can promote a deputy; IsLeader only compares the raw stored ID.
	/// </summary>
	public bool TestPresident(HumanData man) {
		if (man != null) {
			var president = Leader;
			if (president != null && man.ManId == president.ManId) {
				return true;
			}
		}
		return false;
	}

    public HumanData.Group GetLeaderCompany() {
        var president = Leader;
        if (president != null) {
            return president.Company;
        }
        return HumanData.Group.Unknown;
    }

	public bool IsLeader(HumanData man) {
		if (man != null && leader != null && leader.Data != null && leader.Data.ManId == man.ManId) {
			return true;
		}
		return false;
	}

	public HumanData Leader {
		get {
			// On day value 29, a morning read gives null, and an afternoon read gives null only
			// when no leader is stored.
			if (WorldData.SaveData.Today.ValueDay == 29) {
				if (WorldData.SaveData.Today.IsMorning) {
					return null;
				} else if (WorldData.SaveData.Today.IsAfternoon) {
					if (leader == null || leader.Data == null)
						return null;
				}
			}

			if (leader != null && leader.Data != null) {
				// A stored leader is kept unless they are a king, dead, or from the Striker group
				// but not the patriarch.
				if (!leader.Data.IsKing && leader.Data.IsLiving && 
					!(leader.Data.LeadersGroup == Groups.Striker && !WorldData.Companys.Strikers.IsPatriarch(leader.Data))) {
					return leader.Data;
				}
			}
			// もし首席が無いなら部下の誰かを新たな首席とする
			if (members != null) {
				// Promotion tries only one role: the old leader's group, or a random role if there
				// is none. If that slot is empty or dead, the result is null.
				Groups preferences = Groups.Limit;
				if (leader != null && leader.Data != null) {
					preferences = leader.Data.LeadersGroup;
				}
				if (preferences == Groups.Limit) {
					preferences = (Groups)UnityUtility.RangeRandom(0, (int)Groups.Limit);
				}
				ManID member = getMember(preferences);
				if (member != null && member.Data != null && member.Data.IsLiving) {
					changed = true;
					var selectList = new List<HumanData>();
					if (leader != null && leader.Data != null) {
						selectList.Add(leader.Data);
					}
					selectList.Add(member.Data);
					setNewLeader(member);
					// The promoted member's old slot is refilled, excluding both the old and the
					// new chairperson.
					HumanData deputy = WorldData.Companys.ScanDeputy(preferences, selectList);
					if (deputy != null) {
						setMember(preferences, deputy);
					} else {
						resetMember(preferences);
					}
					return member.Data;
				}
			}
			return null;
		}
		set {
			HumanData man = value;
			// Setting null only marks the instance changed, and the stored leader stays in place.
			changed = true;
			if (man != null) {
				setNewLeader(new ManID(man));
				man.CurrentJob = JobTitle.Index.Chairperson;
				// A non-null chairperson always gets a fresh array, which drops every previous
				// deputy before the slots are filled again.
				members = new ManID[(int)Groups.Limit];
				var selectList = new List<HumanData>();
				selectList.Add(man);
				for (int i = 0; i < (int)Groups.Limit; ++i) {
					Groups role = (Groups)i;
					HumanData deputy = WorldData.Companys.ScanDeputy(role, selectList);
					if (deputy != null) {
						setMember(role, deputy);
					}
				}
				if (man.IsPlayer) {
					WorldData.SaveData.PlayersLog.AddJob();
					WorldData.Achievement.SetComplete(AchievementData.Kind.Chairman);
				}
			}
		}
	}

	/// <summary>
	/// The previous holder becomes ChairpersonOld unless the new ID has the same Who, so
	/// reappointing the same person keeps their job.
	/// </summary>
	private void setNewLeader(ManID man) {
		if (leader != null && leader.Data != null) {
			bool job = true;
			if (man != null) {
				if (man.Who == leader.Who) {
					job = false;
				}
			}
			if (job) {
				leader.Data.CurrentJob = JobTitle.Index.ChairpersonOld;
			}
		}
		leader = man;
	}

	public HumanData GetMember(Groups group) {
		// With a chairperson, a dead or empty slot is refilled, excluding the chairperson only
		// when their group is this role. Without one, only a living stored deputy is returned.
		if (Leader != null) {
			if (members != null) {
				ManID memberID = getMember(group);
				if (memberID != null && memberID.Data != null && memberID.Data.IsLiving) {
					return memberID.Data;
				} else {
					List<HumanData> exceptions = new List<HumanData>();
					if (Leader.LeadersGroup == group) {
						exceptions.Add(Leader);
					}
					HumanData deputy = WorldData.Companys.ScanDeputy(group, exceptions);
					if (deputy != null) {
						setMember(group, deputy);
						return deputy;
					} else {
						resetMember(group);
					}
				}
			}
		} else {
			if (members != null) {
				ManID memberID = getMember(group);
				if (memberID != null && memberID.Data != null && memberID.Data.IsLiving) {
					return memberID.Data;
				}
			}
		}
		return null;
	}

	private void setMember(Groups group, HumanData man) {
		// Null or dead candidates are ignored, so a slot that NextChief or ScanDeputy cannot fill
		// stays as it was.
		if (man != null && man.IsLiving) {
			changed = true;
			members[(int)group] = new ManID(man);
			man.SetTitles(HumanData.Titles.Leaders);
		}
	}

	private void resetMember(Groups group) {
		changed = true;
		members[(int)group] = null;
	}

	/// <summary>
	/// Demotes the current chairperson, leaves the post empty, and fills each role with the next
	/// chief of the matching group.
	/// </summary>
	public void ResetLeaders30th() {
		changed = true;
		setNewLeader(null);
		members = new ManID[(int)Groups.Limit];
		setMember(Groups.Knight,	WorldData.Companys.NextChief(HumanData.Group.Knight));
		setMember(Groups.Striker,	WorldData.Companys.NextChief(HumanData.Group.Striker));
		setMember(Groups.Gunner,	WorldData.Companys.NextChief(HumanData.Group.Gunner));
		setMember(Groups.Farmer,	WorldData.Companys.NextChief(HumanData.Group.Farmer));
		WorldData.SaveData.Init30thMember();
	}

	public bool IsMember(HumanData man) {
		if (man != null) {
			var president = Leader;
			if (president != null) {
				if (man.ManId == president.ManId) {
					return true;
				}
			}
			// Each role is checked through GetMember, so this check can also refill vacant slots.
			for (int i = 0; i < (int)Groups.Limit; ++i) {
				Groups role = (Groups)i;
				HumanData memberID = GetMember(role);
				var member = memberID;
				if (memberID != null && man.ManId == member.ManId) {
					return true;
				}
			}
		}
		return false;
	}

	public void Kill(HumanData dead) {
		if (dead != null) {
			// Members never returns null, so changed is always set for a non-null dead person;
			// both reads run here to trigger their replacement logic.
			if (Members != null) {
				changed = true;
			}
			if (Leader != null) {
				changed = true;
			}
		}
	}

	public void SaveToStream() {
		// Only the ManID is written here; the member count and each slot follow, so LoadFromStream must
		// read in this same order.
		SaveManager.Write(leader);
		if (members != null && members.Length > 0) {
			SaveManager.Write((byte)members.Length);
			for (int i = 0; i < members.Length; ++i) {
				// An empty slot is written as an int zero, so ManID.LoadFromStream is expected to read
				// that back as an empty slot and keep later fields aligned.
				if (members[i] == null) {
					SaveManager.Write((int)0);
				} else {
					members[i].SaveToStream();
				}
			}
		} else {
			SaveManager.Write((byte)0);
		}
	}

	public static CompanyLeaders LoadFromStream() {
		var result = new CompanyLeaders();
		result.leader = SaveManager.ReadManID();
		int num = SaveManager.ReadByte(false);
		if (num > 0) {
			result.members = new ManID[(int)num];
			for (int i = 0; i < (int)num; ++i) {
				ManID member = ManID.LoadFromStream();
				// A Who of zero, matching the int zero written for empty slots, becomes null.
				result.members[i] = (member.Who != 0) ? member : null;
			}
		}
		result.changed = false;
		return result;
	}
}
