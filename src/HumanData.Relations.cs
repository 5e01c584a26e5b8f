/*
 * Holds the relationship and life-stage logic of a human. It answers questions over its friend
 * list and blood ties, and it moves a bond from friend to lover to fiancé to spouse. It computes
 * the charm score that gates those steps, handles house moves, and resets a human when it is
 * recycled, grows up or enters school. Many mutators change entries of ListFriends through
 * FriendInfo methods, then set the shared static AnimalData.changeFlag and call
 * changeMarkFriendList and setDisableSimleSavePC. SetFiance and SetHusband edit both humans'
 * lists, while SetLover, StepupLove and RecoverFiance edit only this human's list.
 * TestLoveNextStep and TestLowImpression turn impression plus CalcCharmYou into threshold answers.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class HumanData : AnimalData {
	/// <summary>
	/// True only for adults. An adult qualifies when the friend list is null or empty, or when its
	/// first entry has a rank value below 8. Non-adults always get false.
	/// </summary>
	public override bool IsCanLover {
		get {
                          if(this.IsAdult == true) {
                              // The empty branch is the rejecting case. A first entry with rank
                              // value 8 or higher falls through to the final false, so only the
                              // else branch returns true.
                              if(this.ListFriends != null && this.ListFriends.Length > 0 && ((int) this.ListFriends[0].Rank) >= 8) {
                              }
                              else {
                                  return true;
                              }
                          }
                          return false;
                      }
	}

	/// <summary>
	/// A lover flag still set on an entry is ignored while this human has a husband, when the list
	/// is null, or when you's sex differs from Isei; each of those gives false. Otherwise the
	/// result is the lover flag of you's entry, or false when you isn't in the list.
	/// </summary>
	public bool IsLover(HumanData you) {
                         if(you != null) {
                             HumanData husband = this.GetHusband;
                             if(husband == null && this.ListFriends != null && this.Isei == you.Sex) {
                                 int num = this.FindFriendIndex(you.ManId);
                                 if(num >= 0) {
                                     return this.ListFriends[num].IsLover;
                                 }
                             }
                         }
                         return false;
                     }

	/// <summary>
	/// Scans from index 0 and returns the human of the first entry flagged as an old lover. It
	/// returns null when the list is null or no entry is flagged.
	/// </summary>
	public HumanData GetOldLover {
		get {
                          if(this.ListFriends != null) {
                              for(int i = 0; i < this.ListFriends.Length; i++) {
                                  if(this.ListFriends[i].IsOldLover == true) {
                                      return this.ListFriends[i].Data.GetHuman;
                                  }
                              }
                          }
                          return null;
                      }
	}

	/// <summary>
	/// Returns the human of the first entry that exists, is a fiancé and has data attached, or
	/// null. RecoverFiance with a null argument uses this to find the entry it cancels.
	/// </summary>
	public HumanData GetFiance {
		get {
                          if(this.ListFriends != null) {
                              for(int i = 0; i < this.ListFriends.Length; i++) {
                                  if(this.ListFriends[i].IsExist == true && this.ListFriends[i].IsFiance == true && this.ListFriends[i].Data != null) {
                                      return this.ListFriends[i].Data.GetHuman;
                                  }
                              }
                          }
                          return null;
                      }
	}

	/// <summary>
	/// Uses the same gating as IsLover: no husband, a list present, and you's sex equal to Isei.
	/// you must be non-null whenever there is no husband and a list exists, because its Sex is read
	/// in that case.
	/// </summary>
	public bool IsFiance(HumanData you) {
                          HumanData husband = this.GetHusband;
                          if(husband == null && this.ListFriends != null && this.Isei == you.Sex) {
                              FriendInfo friendInfo = this.FindFriend(you.ManId);
                              // FindFriend gives an entry whose IsExist is false when you isn't
                              // listed, and that case returns false.
                              if(friendInfo.IsExist == true) {
                                  return friendInfo.IsFiance;
                              }
                          }
                          return false;
                      }

	/// <summary>
	/// Compares by ManId rather than by reference, so any HumanData carrying the husband's id
	/// matches. you must be non-null whenever a husband exists.
	/// </summary>
	public bool IsHusband(HumanData you) {
                          HumanData husband = this.GetHusband;
                          if(husband != null && husband.ManId == you.ManId) {
                              return true;
                          }
                          return false;
                      }

	/// <summary>
	/// Id 0 stands for no one and always gives false. Any other id gives true when it appears
	/// anywhere in the profile's children list. Duplicate ids don't change the result.
	/// </summary>
	public bool IsChildren(uint you) {
                          if(you != 0u) {
                              List<uint> children = this.Profile.Children;
                              if(children != null && children.Count > 0 && children.FindIndex((uint p) => 
                              {
                                  return p == you;
                              }) >= 0) {
                                  return true;
                              }
                          }
                          return false;
                      }

	/// <summary>
	/// Same membership test as IsChildren, run against the profile's parents list. It is true when
	/// you's id is listed as one of this human's parents.
	/// </summary>
	public bool IsParentID(uint you) {
                          if(you != 0u) {
                              List<uint> parents = this.Profile.Parents;
                              if(parents != null && parents.Count > 0 && parents.FindIndex((uint p) => 
                              {
                                  return p == you;
                              }) >= 0) {
                                  return true;
                              }
                          }
                          return false;
                      }

	/// <summary>
	/// A null human never counts as a parent, so this wrapper can take a null argument.
	/// </summary>
	public bool IsParent(HumanData you) {
                          return you != null && this.IsParentID(you.ManId);
                      }

	public bool IsBestFriend(HumanData you) {
                          if(you != null) {
                              // Looked up by ManId. An absent entry (IsExist false) gives false
                              // instead of reading a flag from an empty entry.
                              FriendInfo friendInfo = this.FindFriend(you.ManId);
                              if(friendInfo.IsExist == true) {
                                  return friendInfo.IsBestFriend;
                              }
                          }
                          return false;
                      }

	public bool IsRival(HumanData you) {
                          if(you != null) {
                              // Same lookup pattern as IsBestFriend. The rival flag is read only
                              // from an existing entry.
                              FriendInfo friendInfo = this.FindFriend(you.ManId);
                              if(friendInfo.IsExist == true) {
                                  return friendInfo.IsRival;
                              }
                          }
                          return false;
                      }

	/// <summary>
	/// Scans in list order and returns the first existing entry whose rank is exactly GoodFriend,
	/// whose human is living, and whose sex equals Isei. Entries at any other rank are skipped even
	/// if they rank higher. FriendInfo.None is returned when nothing qualifies or the list is null.
	/// </summary>
	public FriendInfo GetTopGoodFriendIsei() {
                                 if(this.ListFriends != null) {
                                     ProfileData.SexCode isei = this.Isei;
                                     FriendInfo[] listFriends = this.ListFriends;
                                     int i = 0;
                                     while(i < listFriends.Length) {
                                         FriendInfo friendInfo = listFriends[i];
                                         if(friendInfo.IsExist == true && friendInfo.Data != null && friendInfo.Rank == FriendRank.GoodFriend) {
                                             HumanData human = friendInfo.Data.GetHuman;
                                             if(human != null && human.IsLiving == true) {
                                                 if(human.Sex == isei) {
                                                     return friendInfo;
                                                 }
                                             }
                                         }
                                         i++;
                                         continue;
                                     }
                                 }
                                 return FriendInfo.None;
                             }

	public bool IsGoodFriend(HumanData you) {
                                 if(you != null) {
                                     // Reads the entry's own IsGoodFriend flag, not the rank
                                     // comparison that GetTopGoodFriendIsei uses.
                                     FriendInfo friendInfo = this.FindFriend(you.ManId);
                                     if(friendInfo.IsExist == true) {
                                         return friendInfo.IsGoodFriend;
                                     }
                                 }
                                 return false;
                             }

	public bool IsFriend(HumanData you) {
                          if(you != null) {
                              // A null human or an absent entry gives false. Otherwise the answer
                              // is whatever the entry's IsFriend property reports.
                              FriendInfo friendInfo = this.FindFriend(you.ManId);
                              if(friendInfo.IsExist == true) {
                                  return friendInfo.IsFriend;
                              }
                          }
                          return false;
                      }

	/// <summary>
	/// Relies on the ordering of FriendRank. It is true when an entry exists and its rank compares
	/// at or above the requested rank, so any rank ordered after the argument also satisfies it.
	/// </summary>
	public bool TestOverFriend(HumanData you, FriendRank rank) {
                              if(you != null) {
                                  FriendInfo friendInfo = this.FindFriend(you.ManId);
                                  if(friendInfo.IsExist == true && friendInfo.Rank >= rank) {
                                      return true;
                                  }
                              }
                              return false;
                          }

	public bool IsAcquaintance(HumanData you) {
                              if(you != null) {
                                  // Same lookup-then-flag pattern. Being absent from the list is
                                  // not the same as being an acquaintance here.
                                  FriendInfo friendInfo = this.FindFriend(you.ManId);
                                  if(friendInfo.IsExist == true) {
                                      return friendInfo.IsAcquaintance;
                                  }
                              }
                              return false;
                          }

	public bool IsOldLover(HumanData you) {
                              if(you != null) {
                                  // Reads the old-lover flag of you's own entry. GetOldLover
                                  // instead returns whichever entry is flagged first.
                                  FriendInfo friendInfo = this.FindFriend(you.ManId);
                                  if(friendInfo.IsExist == true) {
                                      return friendInfo.IsOldLover;
                                  }
                              }
                              return false;
                          }

	/// <summary>
	/// Removes today's and tomorrow's date bookings that name you, then lets you do the same
	/// towards this human. The mutual call ends by itself. Trace: A clears a date with B and calls
	/// B; B clears its date with A and calls A; A now finds nothing, its flag stays false, and the
	/// chain stops. If B had nothing to clear, it stops at B.
	/// </summary>
	protected void cleanDateReserve(HumanData you) {
                                if(you != null) {
                                    bool flag = false;
                                    if(this.TodayDate != null && this.TodayDate.Who == you.ManId) {
                                        this.TodayDate = null;
                                        flag = true;
                                    }
                                    if(this.TomorrowDate != null && this.TomorrowDate.Who == you.ManId) {
                                        this.TomorrowDate = null;
                                        flag = true;
                                    }
                                    // The reverse call happens only when something was cleared
                                    // here. This keeps the recursion to at most a few steps.
                                    if(flag == true) {
                                        you.cleanDateReserve(this);
                                    }
                                }
                            }

	/// <summary>
	/// Demotes man from lover on this human's side only; man's list is left unchanged. The
	/// broken-heart count goes up before the lookup, so it rises whenever the flag is set, even if
	/// man isn't listed or wasn't a lover. man must be non-null.
	/// </summary>
	public bool Lover2Friend(HumanData man, bool brokenHeartFlag) {
                                if(brokenHeartFlag == true) {
                                    this.incBrokenHeart();
                                }
                                int num = this.FindFriendIndex(man.ManId);
                                // A true result from ClearLover marks a real demotion. Only then
                                // are date bookings between the two cleared on both sides, the
                                // list marked changed, and DownFriend happiness applied.
                                if(num >= 0 && this.ListFriends[num].ClearLover() == true) {
                                    HumanData human = this.ListFriends[num].Data.GetHuman;
                                    if(human != null) {
                                        this.cleanDateReserve(human);
                                        human.cleanDateReserve(this);
                                    }
                                    this.changeMarkFriendList();
                                    this.AddHappy(HappyData.Type.DownFriend);
                                    return true;
                                }
                                return false;
                            }

	/// <summary>
	/// Matches by AnimalId, so the other side may be any AnimalData, not only a human. Only the
	/// first existing entry for man is tried. If that entry refuses the change from now to next,
	/// the loop breaks and false is returned without searching further. ListFriends must be
	/// non-null.
	/// </summary>
	public bool ChangeFriendRank(AnimalData man, FriendRank now, FriendRank next) {
                                        int i = 0;
                                        while(i < this.ListFriends.Length) {
                                            if(this.ListFriends[i].IsExist == true && this.ListFriends[i].Who == man.AnimalId) {
                                                if(this.ListFriends[i].ChangeFriendRank(now, next) == true) {
                                                    int type;
                                                    // The direction comes from enum order. A next that
                                                    // orders below now is a drop and adds DownFriend
                                                    // happiness; otherwise it adds UpFriend. The
                                                    // happiness is passed as the number from
                                                    // HappyData.Value rather than as the type.
                                                    if(now > next) {
                                                        type = HappyData.Value(HappyData.Type.DownFriend);
                                                    }
                                                    else {
                                                        type = HappyData.Value(HappyData.Type.UpFriend);
                                                    }
                                                    this.AddHappy(type);
                                                    this.changeMarkFriendList();
                                                    // Achievements and the sortFriends call with the
                                                    // entry's Who run only when the other side is the
                                                    // player and the rank rose. Rises to other ranks run
                                                    // neither the switch nor any achievement.
                                                    if(man.IsPlayer == true && now < next) {
                                                        switch(next) {
                                                        case FriendRank.Friends:
                                                            WorldData.Achievement.UpdateCount(AchievementData.Condition.Friend, 1);
                                                            break;
                                                        case FriendRank.GoodFriend:
                                                            WorldData.Achievement.SetComplete(AchievementData.Kind.CloseFriend);
                                                            break;
                                                        case FriendRank.BestFriend:
                                                            WorldData.Achievement.SetComplete(AchievementData.Kind.BestFriend);
                                                            break;
                                                        }
                                                        this.sortFriends(this.ListFriends[i].Who);
                                                    }
                                                    return true;
                                                }
                                                break;
                                            }
                                            else {
                                                i++;
                                            }
                                        }
                                        return false;
                                    }

	/// <summary>
	/// Makes man this human's lover. It first displaces every other lover in this list, each of
	/// whom gets a broken heart. Only this human's list changes; man's entry for this human is not
	/// touched here.
	/// </summary>
	public override bool SetLover(HumanData man) {
                                     HumanData husband = this.GetHusband;
                                     // Refused while this human has a husband, when the list is
                                     // empty or missing, or when man's sex differs from Isei. Only
                                     // the first entry is checked against Fiance; if it is already
                                     // at Fiance or above, no new lover can be set.
                                     if(husband == null && this.ListFriends != null && this.ListFriends.Length > 0 && this.Isei == man.Sex) {
                                         if(this.ListFriends[0].Rank < FriendRank.Fiance) {
                                             FriendInfo friendInfo = this.FindFriend(man.ManId);
                                             // man must already be listed, and below FreshLover.
                                             // An existing lover, fiancé or higher bond can't be
                                             // set again through this path.
                                             if(friendInfo.IsExist == true && friendInfo.Rank < FriendRank.FreshLover) {
                                                 // BloodData.IsCanLover is the last gate, checked
                                                 // before any entry changes. A refusal leaves the
                                                 // list untouched.
                                                 if(BloodData.IsCanLover(this, man) == true) {
                                                     // Walks every entry. The matching Who gets SetLover.
                                                     // Every other entry whose ClearLover reports a
                                                     // change was a lover; it is marked and that human's
                                                     // broken-heart count rises.
                                                     for(int i = 0; i < this.ListFriends.Length; i++) {
                                                         if(friendInfo.Who == this.ListFriends[i].Who) {
                                                             this.ListFriends[i].SetLover();
                                                         }
                                                         else if(this.ListFriends[i].ClearLover() == true) {
                                                             this.changeMarkFriendList();
                                                             HumanData human = this.ListFriends[i].Data.GetHuman;
                                                             if(human != null) {
                                                                 human.incBrokenHeart();
                                                             }
                                                         }
                                                     }
                                                     // Sorting by man's id happens after all flags are
                                                     // settled, so the sort sees the new lover state.
                                                     this.sortFriends(man.ManId);
                                                     AnimalData.changeFlag = true;
                                                     this.changeMarkFriendList();
                                                     // The FirstLover achievement fires when either side
                                                     // is the player.
                                                     if(this.IsPlayer == true || man.IsPlayer == true) {
                                                         WorldData.Achievement.SetComplete(AchievementData.Kind.FirstLover);
                                                     }
                                                     // The save-disabling flag is set on both humans,
                                                     // even though only this human's list changed.
                                                     this.setDisableSimleSavePC();
                                                     man.setDisableSimleSavePC();
                                                     return true;
                                                 }
                                             }
                                         }
                                     }
                                     return false;
                                 }

	/// <summary>
	/// Clears this person's first lover entry, then clears the matching lover entry in that
	/// partner's list. Returns true once a lover entry has been cleared.
	/// </summary>
	public bool ClearLover() {
                              if(this.ListFriends != null) {
                                  for(int i = 0; i < this.ListFriends.Length; i++) {
                                      // Only existing entries with the lover flag are candidates.
                                      // The loop returns from inside, so entries after the first
                                      // match are never examined.
                                      if(this.ListFriends[i].IsExist == true && this.ListFriends[i].IsLover == true) {
                                          this.ListFriends[i].ClearLover();
                                          HumanData partner = this.ListFriends[i].Data.GetHuman;
                                          if(partner != null && partner.ListFriends != null) {
                                              for(int j = 0; j < partner.ListFriends.Length; j++) {
                                                  // On the partner's side the match uses this human's
                                                  // AnimalId together with a still-set lover flag.
                                                  // Only the first such entry is cleared. No dates,
                                                  // happiness or change marks are touched, unlike
                                                  // Lover2Friend.
                                                  if(partner.ListFriends[j].Who == this.AnimalId && partner.ListFriends[j].IsLover == true) {
                                                      partner.ListFriends[j].ClearLover();
                                                      break;
                                                  }
                                              }
                                          }
                                          return true;
                                      }
                                  }
                              }
                              return false;
                          }

	/// <summary>
	/// Called on both humans by SetFiance, RecoverFiance and SetHusband. Every entry whose
	/// ChangeLoverToBestFriend reports a change counts as a displaced lover, and that human's
	/// broken-heart count rises. It covers the whole list but only this human's side.
	/// </summary>
	protected void lover2friend() {
                                if(this.ListFriends != null) {
                                    for(int i = 0; i < this.ListFriends.Length; i++) {
                                        if(this.ListFriends[i].ChangeLoverToBestFriend() == true) {
                                            this.changeMarkFriendList();
                                            HumanData human = this.ListFriends[i].Data.GetHuman;
                                            if(human != null) {
                                                human.incBrokenHeart();
                                            }
                                        }
                                    }
                                }
                            }

	/// <summary>
	/// Cancels the first fiancé entry found and returns true. Change flags, list marks and save
	/// flags are not set here, whereas RecoverFiance's null-argument path does set them.
	/// </summary>
	public bool CancelFiance() {
                              if(this.ListFriends != null) {
                                  for(int i = 0; i < this.ListFriends.Length; i++) {
                                      if(this.ListFriends[i].IsFiance == true) {
                                          this.ListFriends[i].CancelFiance();
                                          return true;
                                      }
                                  }
                              }
                              return false;
                          }

	/// <summary>
	/// Works in two modes. With a human, it re-engages this side's entry to you. With null, it
	/// cancels whichever fiancé GetFiance finds.
	/// </summary>
	public bool RecoverFiance(HumanData you) {
                                if(you != null) {
                                    // The impression gain of 1 is applied before any check, so it
                                    // is kept even when the engagement is refused.
                                    this.AddImpression(you, 1);
                                    int num = this.FindFriendIndex(you.ManId);
                                    // The entry must exist and be below Fiance, both humans must
                                    // pass IsCanEngagement, and BloodData.IsCanMarriage must allow
                                    // the pair. Only this side's entry becomes fiancé, but
                                    // lover2friend and the save flag run on both humans.
                                    if(num >= 0 && this.ListFriends[num].Rank < FriendRank.Fiance && this.IsCanEngagement == true && you.IsCanEngagement == true && BloodData.IsCanMarriage(true, this, you) == true) {
                                        this.ListFriends[num].SetFiance();
                                        AnimalData.changeFlag = true;
                                        this.changeMarkFriendList();
                                        this.lover2friend();
                                        you.lover2friend();
                                        this.setDisableSimleSavePC();
                                        you.setDisableSimleSavePC();
                                        return true;
                                    }
                                }
                                else {
                                    // The null path cancels only the first fiancé. Nothing happens
                                    // when GetFiance finds no entry or the fiancé's index can't be
                                    // found.
                                    HumanData fiance = this.GetFiance;
                                    if(fiance != null) {
                                        int num2 = this.FindFriendIndex(fiance.ManId);
                                        if(num2 >= 0) {
                                            AnimalData.changeFlag = true;
                                            this.ListFriends[num2].CancelFiance();
                                            this.changeMarkFriendList();
                                            this.setDisableSimleSavePC();
                                            return true;
                                        }
                                    }
                                }
                                return false;
                            }

	/// <summary>
	/// Engages both sides at once. Both humans must be single, with non-empty lists whose first
	/// entries are below Fiance. Each must be listed in the other's list at FreshLover or above. If
	/// man's entry for this human is still below FreshLover, nothing changes, even when this side
	/// already holds a lover.
	/// </summary>
	public override bool SetFiance(HumanData man) {
                                      if(this.IsSingle == true && man.IsSingle == true) {
                                          if(this.ListFriends != null && this.ListFriends.Length > 0 && man.ListFriends != null && man.ListFriends.Length > 0) {
                                              if(this.ListFriends[0].Rank < FriendRank.Fiance && man.ListFriends[0].Rank < FriendRank.Fiance) {
                                                  int num = this.FindFriendIndex(man.ManId);
                                                  int num2 = man.FindFriendIndex(this.ManId);
                                                  if(num >= 0 && num2 >= 0) {
                                                      FriendRank rank = this.ListFriends[num].Rank;
                                                      FriendRank rank2 = man.ListFriends[num2].Rank;
                                                      if(rank >= FriendRank.FreshLover && rank2 >= FriendRank.FreshLover) {
                                                          // Engagement eligibility on both sides plus
                                                          // BloodData.IsCanMarriage is checked last, before
                                                          // either entry is changed. A refusal therefore
                                                          // leaves both lists as they were.
                                                          if(this.IsCanEngagement == true && man.IsCanEngagement == true && BloodData.IsCanMarriage(true, this, man) == true) {
                                                              this.ListFriends[num].SetFiance();
                                                              man.ListFriends[num2].SetFiance();
                                                              AnimalData.changeFlag = true;
                                                              this.changeMarkFriendList();
                                                              // Other lovers on both sides become best friends
                                                              // after the fiancé entries are set, so the new
                                                              // fiancé entries are in place before this runs.
                                                              this.lover2friend();
                                                              man.lover2friend();
                                                              this.setDisableSimleSavePC();
                                                              man.setDisableSimleSavePC();
                                                              // The FirstFiance achievement fires when either side
                                                              // is the player.
                                                              if(this.IsPlayer == true || man.IsPlayer == true) {
                                                                  WorldData.Achievement.SetComplete(AchievementData.Kind.FirstFiance);
                                                              }
                                                              return true;
                                                          }
                                                      }
                                                  }
                                              }
                                          }
                                      }
                                      return false;
                                  }

	/// <summary>
	/// Marries two humans who are each other's top fiancé. Both must be single and have lists. Each
	/// first entry must be at rank Fiance and name the other, so index 0 is where the partner must
	/// sit.
	/// </summary>
	public override bool SetHusband(HumanData man, bool isCanCheck) {
                                       if(this.IsSingle == true && man.IsSingle == true && this.ListFriends != null && man.ListFriends != null && this.ListFriends[0].Rank == FriendRank.Fiance && man.ListFriends[0].Rank == FriendRank.Fiance && this.ListFriends[0].Who == man.ManId && man.ListFriends[0].Who == this.ManId) {
                                           // isCanCheck false skips the blood check entirely. True
                                           // re-runs BloodData.IsCanMarriage and can still refuse
                                           // at this late stage.
                                           if(isCanCheck == true && BloodData.IsCanMarriage(true, this, man) == false) {
                                               return false;
                                           }
                                           // Both index-0 entries become husband entries.
                                           // Remaining lovers on both sides then become best
                                           // friends, and both humans gain Marry happiness.
                                           this.ListFriends[0].SetHusband();
                                           man.ListFriends[0].SetHusband();
                                           this.changeMarkFriendList();
                                           AnimalData.changeFlag = true;
                                           this.lover2friend();
                                           man.lover2friend();
                                           this.AddHappy(HappyData.Type.Marry);
                                           man.AddHappy(HappyData.Type.Marry);
                                           if(WorldData.TelopMessages != null) {
                                               // Each first entry's data is the other human, so the
                                               // report receives man and then this human.
                                               WorldData.TelopMessages.MarriageReport(this.ListFriends[0].Data.GetHuman, man.ListFriends[0].Data.GetHuman);
                                           }
                                           this.setDisableSimleSavePC();
                                           man.setDisableSimleSavePC();
                                           // Pregnancy reports between the pair are cleaned on
                                           // both sides after the marriage is recorded.
                                           this.cleanReportPregnancy(man);
                                           man.cleanReportPregnancy(this);
                                           return true;
                                       }
                                       return false;
                                   }

	/// <summary>
	/// Advances a love rank on this side only. Both humans must be single with lists, and neither
	/// first entry may be at Fiance or above.
	/// </summary>
	public bool StepupLove(HumanData man, FriendRank newRank) {
                              if(this.IsSingle == true && man.IsSingle == true && this.ListFriends != null && man.ListFriends != null && this.ListFriends[0].Rank < FriendRank.Fiance && man.ListFriends[0].Rank < FriendRank.Fiance) {
                                  int num = this.FindFriendIndex(man.ManId);
                                  if(num >= 0) {
                                      FriendRank rank = this.ListFriends[num].Rank;
                                      // Moves by exactly one numeric step. A current value of 5
                                      // with newRank 6 passes, while 5 to 7 or 6 to 6 is refused.
                                      if((int) rank == (int) newRank - 1) {
                                          this.ListFriends[num].StepupLove(newRank);
                                          AnimalData.changeFlag = true;
                                          this.changeMarkFriendList();
                                          return true;
                                      }
                                  }
                              }
                              return false;
                          }

	/// <summary>
	/// Tells whether the impression of you is below a bar. NPCs compare against 150 plus their
	/// charm score for you. A player compares against a flat 100 with no charm added. Example: an
	/// NPC whose charm for you is 40 reports low impression up to 189. An absent entry gives false.
	/// </summary>
	public bool TestLowImpression(HumanData you) {
                              int num = this.FindFriendIndex(you.ManId);
                              if(num >= 0) {
                                  int num2;
                                  int num3;
                                  if(this.IsPlayer == false) {
                                      num2 = 150;
                                      num3 = this.CalcCharmYou(you);
                                  }
                                  else {
                                      num2 = 100;
                                      num3 = 0;
                                  }
                                  // Strictly less than: an NPC impression of exactly 190 with
                                  // charm 40 is not low.
                                  if(this.ListFriends[num].Impression < num2 + num3) {
                                      return true;
                                  }
                              }
                              return false;
                          }

	/// <summary>
	/// Tells whether impression plus charm has reached the threshold for the entry's current rank.
	/// Positive thresholds need the sum at or above them; negative thresholds need it at or below
	/// them, marking a downward move. Ranks without a case keep threshold 0 and always give false.
	/// An absent entry gives false too.
	/// </summary>
	public bool TestLoveNextStep(HumanData lover, bool up = true) {
                                        int num = this.FindFriendIndex(lover.ManId);
                                        if(num >= 0) {
                                            int num2 = 0;
                                            switch(this.ListFriends[num].Rank) {
                                            case FriendRank.Acquaintance:
                                                // up matters only for Acquaintance, where it picks
                                                // the rising threshold (NPC 300, player 200) over
                                                // the falling one (NPC -100, player -200).
                                                if(up == true) {
                                                    num2 = ((!this.IsPlayer) ? 300 : 200);
                                                }
                                                else {
                                                    num2 = ((!this.IsPlayer) ? -100 : -200);
                                                }
                                                break;
                                            case FriendRank.DontLike:
                                                num2 = ((!this.IsPlayer) ? -100 : -200);
                                                break;
                                            case FriendRank.Friends:
                                                num2 = ((!this.IsPlayer) ? 300 : 200);
                                                break;
                                            case FriendRank.Disagreeable:
                                                // The player's drop bar from Disagreeable is -300.
                                                // Example: impression -320 with no charm added gives
                                                // -320, which is at or below -300, so true.
                                                num2 = ((!this.IsPlayer) ? -100 : -300);
                                                break;
                                            case FriendRank.GoodFriend:
                                                // GoodFriend needs the highest non-old-lover bar.
                                                // Example: an NPC with impression 550 and charm 60
                                                // sums to 610, which reaches 600, so true; with
                                                // charm 40 it sums to 590, so false.
                                                num2 = ((!this.IsPlayer) ? 600 : 500);
                                                break;
                                            case FriendRank.FreshLover:
                                                num2 = ((!this.IsPlayer) ? 300 : 200);
                                                break;
                                            case FriendRank.HandLover:
                                                num2 = ((!this.IsPlayer) ? 500 : 400);
                                                break;
                                            case FriendRank.KissLover:
                                                num2 = ((!this.IsPlayer) ? 400 : 300);
                                                break;
                                            case FriendRank.OldLover:
                                                num2 = ((!this.IsPlayer) ? 700 : 600);
                                                break;
                                            }
                                            if(num2 != 0) {
                                                int num3 = this.ListFriends[num].Impression;
                                                // The player's own charm is never added; the player
                                                // relies on impression alone against lower bars.
                                                int num4 = (!this.IsPlayer) ? this.CalcCharmYou(lover) : 0;
                                                if(num2 < 0) {
                                                    if(num3 + num4 <= num2) {
                                                        return true;
                                                    }
                                                }
                                                else if(num3 + num4 >= num2) {
                                                    return true;
                                                }
                                            }
                                        }
                                        return false;
                                    }

	/// <summary>
	/// Sums how attractive you is to this human from personality fit, stats, age gap, income,
	/// wealth, status flags, home area, boosts and smell. The result is an unbounded integer and
	/// can be negative. Each double term is truncated toward zero by its cast to int.
	/// </summary>
	public int CalcCharmYou(HumanData you) {
                                    int num = 0;
                                    num += this.personality.CalcCharm(you.personality);
                                    // Integer division truncates, so a TotalValue3S of 310 adds
                                    // 15.
                                    num += you.TotalValue3S / 20;
                                    // An age gap of 0 adds 40, a gap of 6 adds 32, a gap of 30
                                    // adds 0, and a gap of 45 gives (30 - 45) * 4 / 3 = -20.
                                    num += (int) ((30.0 - (double) Mathf.Abs(you.Age - this.Age)) * 4.0 / 3.0);
                                    if(you.IsAdult) {
                                        int num2;
                                        // Average earnings per year, counted only for adults. A
                                        // missing record or zero years counts as 0, which also
                                        // avoids dividing by zero.
                                        if(you.jobPoint == null || you.jobPoint.Year <= 0) {
                                            num2 = 0;
                                        }
                                        else {
                                            num2 = you.JobPoint.Total / you.JobPoint.Year;
                                        }
                                        // The factor approaches 13 as income grows and is scaled
                                        // by this human's DiligenceValue. Average 0 gives 13 - 8 =
                                        // 5, 10000 gives 9, and 70000 gives 12 per diligence
                                        // point.
                                        num += (int) (((13.0 - 80000.0 / ((double) num2 + 10000.0)) * (double) this.personality.DiligenceValue));
                                    }
                                    // Wealth is weighted by 3 minus you's own GentleValue. Money 0
                                    // gives 13 - 8 = 5 per point, and money 15000 gives 13 - 2 =
                                    // 11 per point.
                                    num += (int) ((13.0 - 40000.0 / ((double) you.Money + 5000.0)) * (double) (3 - you.personality.GentleValue));
                                    if(you.IsEnaChild == true) {
                                        num += 20;
                                    }
                                    if(you.IsDragonSlayer == true) {
                                        // The dragon-slayer bonus scales with this human's
                                        // PositiveValue.
                                        num += this.personality.PositiveValue * 3;
                                    }
                                    // A charisma bonus is counted only when the talent is enabled,
                                    // giving 20 in total.
                                    if(you.IsEnableTalent == true) {
                                        num += 10;
                                        if(you.IsCharisma == true) {
                                            num += 10;
                                        }
                                    }
                                    // Home-area bonuses are weighted by this human's own
                                    // gentleness, not by you's. With GentleValue 1 the weight is
                                    // 2, so area_residence1 adds 20 and area_residence2 adds 12.
                                    int num3 = 3 - this.personality.GentleValue;
                                    if(AreaNameExt.IsEqual(you.HomeArea, AreaName.area_residence1)) {
                                        num += 10 * num3;
                                    }
                                    else if(AreaNameExt.IsEqual(you.HomeArea, AreaName.area_residence2)) {
                                        num += 6 * num3;
                                    }
                                    else if(AreaNameExt.IsEqual(you.HomeArea, AreaName.area_residence3)) {
                                        num += 8 * num3;
                                    }
                                    else if(AreaNameExt.IsEqual(you.HomeArea, AreaName.area_residence4)) {
                                        num += 5 * num3;
                                    }
                                    if(you.IsPlayer == true) {
                                        num += WorldData.SaveData.LeftBoostCharmPC;
                                    }
                                    if(you.IsEquipEnchant == true) {
                                        // The enchant effect value is cast to int, dropping any
                                        // fraction.
                                        num += (int) you.GetEnchantEffectValue(global::ItemType.BoostCharm);
                                    }
                                    // Bad smell subtracts 20 and Hell subtracts 50. Other smells
                                    // add nothing.
                                    switch(you.MySmell) {
                                    case HumanData.Smell.Bad:
                                        num -= 20;
                                        break;
                                    case HumanData.Smell.Hell:
                                        num -= 50;
                                        break;
                                    }
                                    return num;
                                }

	/// <summary>
	/// The change flag is raised before base cleanup. The profile reference is then dropped, so
	/// profile reads on this object need it to be set again.
	/// </summary>
	public override void Clean() {
                              AnimalData.changeFlag = true;
                              base.Clean();
                              this.profData = null;
                          }

	/// <summary>
	/// Subtracts the age, converted to days, from Life but never goes below GameDate.LimitDay. A
	/// result under the limit is raised to the limit.
	/// </summary>
	public void DecLifeYear(int age) {
                           int num = this.Life - GameDate.YearToDay(age);
                           if(num >= GameDate.LimitDay) {
                               this.Life = num;
                           }
                           else {
                               this.Life = GameDate.LimitDay;
                           }
                       }

	/// <summary>
	/// Reuses this object as a freshly arrived traveler. It places the traveler at the new port
	/// area, counts the area traffic, resets life, profile, equipment, earnings, records,
	/// personality, dates, quests and appearance data, and finally converts it with
	/// ChangeToTraveler.
	/// </summary>
	public void RecycleTraveler(ProfileData.SexCode sex, int age, AreaName home) {
                AnimalData.changeFlag = true;
                GameDate today = WorldData.SaveData.Today;
                this.lastActionDate = ((today == null) ? null : new GameDate(today.Value));
                this.OldArea = AreaName.unknown;
                this.nowPoint = new GamePoint(WorldData.NewPortArea);
                WorldData.AppendAreaTraffic(this.nowPoint.Area);
                this.Tribe = AnimalData.TribeCode.Human;
                this.ResetAction();
                this.ResetGaveFlag();
                this.initHumanFlags();
                this.IsHide = false;
                // Life is reset to the initial value before DecLifeYear, so the age is subtracted
                // from a known start rather than from the old remaining life.
                this.Life = GameDate.InitialLifeDay;
                this.DecLifeYear(age);
                // The birth date lies before today by the age in days plus a random offset from
                // RangeRandom(0, LimitDay), which spreads birthdays. today is dereferenced here.
                int num = GameDate.YearToDay(age) + UnityUtility.RangeRandom(0, GameDate.LimitDay);
                GameDate birth = new GameDate(today.AddDay(-num));
                // A null first name and appearance are passed, whereas RecycleEnemyPvP supplies
                // its own.
                this.profData.TravelerRecycle(birth, age, sex, home, null, null);
                this.RemoveWeaponAll();
                this.RemoveSkillAll();
                this.profData.IsAdmission = true;
                this.profData.IsGraduation = true;
                this.money = 0;
                this.jobTitle = new JobTitle(global::JobTitle.Index.People);
                this.Company = HumanData.Group.People;
                this.jobPoint = new EarnedPoints();
                this.explorePoint = new EarnedPoints();
                this.schoolPoint = new EarnedPoints();
                this.matchPointLocal = new WinLossRecord();
                this.matchPointTotal = new WinLossRecord();
                this.talentsData = new NativeAbility(false);
                this.personality = PersonalityData.CreateRandom();
                this.tomorrowDate = null;
                this.todayDate = null;
                this.questData = new QuestData();
                this.costumeData = new CostumeData(0u);
                this.accessoryData = new AccessoryData();
                this.countLover = 0;
                this.ResetSmell();
                // The traveler conversion comes after every field reset, so it works on the
                // cleared state.
                this.ChangeToTraveler(true, null);
                this.Marker = 0;
            }

	/// <summary>
	/// Follows the same reset sequence as RecycleTraveler but takes a first name and appearance for
	/// the profile. It skips ResetGaveFlag and doesn't call ChangeToTraveler.
	/// </summary>
	public void RecycleEnemyPvP(ProfileData.SexCode sex, int age, AreaName home, string name1st, AppearanceData face) {
                AnimalData.changeFlag = true;
                GameDate today = WorldData.SaveData.Today;
                this.lastActionDate = ((today == null) ? null : new GameDate(today.Value));
                this.OldArea = AreaName.unknown;
                this.nowPoint = new GamePoint(WorldData.NewPortArea);
                WorldData.AppendAreaTraffic(this.nowPoint.Area);
                this.Tribe = AnimalData.TribeCode.Human;
                this.ResetAction();
                this.initHumanFlags();
                this.IsHide = false;
                this.Life = GameDate.InitialLifeDay;
                this.DecLifeYear(age);
                int num = GameDate.YearToDay(age) + UnityUtility.RangeRandom(0, GameDate.LimitDay);
                GameDate birth = new GameDate(today.AddDay(-num));
                this.profData.TravelerRecycle(birth, age, sex, home, name1st, face);
                this.RemoveWeaponAll();
                this.RemoveSkillAll();
                this.profData.IsAdmission = true;
                this.profData.IsGraduation = true;
                this.money = 0;
                this.jobTitle = new JobTitle(global::JobTitle.Index.People);
                this.Company = HumanData.Group.People;
                this.jobPoint = new EarnedPoints();
                this.explorePoint = new EarnedPoints();
                this.schoolPoint = new EarnedPoints();
                this.matchPointLocal = new WinLossRecord();
                this.matchPointTotal = new WinLossRecord();
                this.talentsData = new NativeAbility(false);
                this.personality = PersonalityData.CreateRandom();
                this.tomorrowDate = null;
                this.todayDate = null;
                this.questData = new QuestData();
                this.costumeData = new CostumeData(0u);
                this.accessoryData = new AccessoryData();
                this.countLover = 0;
                this.ResetSmell();
                this.Marker = 0;
            }

	/// <summary>
	/// Moves this human into the family with id newFamilyId through the profile. It may first queue
	/// an emptied parental family for deletion.
	/// </summary>
	public void Marriage(uint newFamilyId) {
                                AnimalData.changeFlag = true;
                                FamilyData.FamilyIndex famIdx = this.Familys.Find(this.ManId);
                                // Applies only when Find returns Limit for this human, a parents'
                                // home id is set, and the current family is empty. SetBackPerson
                                // then returns a family id, or 0 for none.
                                if(famIdx == FamilyData.FamilyIndex.Limit && this.ParentsHomeId != 0u && this.Familys.IsEmpty) {
                                    uint num = this.Profile.SetBackPerson();
                                    if(num != 0u) {
                                        FamilyData familyData = WorldData.FindFamily(num);
                                        if(familyData != null) {
                                            // The family is added to the deletion list rather than
                                            // removed at once.
                                            WorldData.ListDelFamilys.Add(familyData);
                                        }
                                    }
                                }
                                this.Profile.SetMarriage(newFamilyId);
                                this.setDisableSimleSavePC();
                            }

	/// <summary>
	/// Applies to homes of King, Knight or Magic area type. It is true when neither this human nor
	/// the husband holds the matching top position: the king, the knights' leader, or the gunners'
	/// leader. Other area types give false.
	/// </summary>
	private bool testOutRoyal() {
                        HumanData husband = this.GetHusband;
                        switch(AreaData.GetAreaType(this.HomeArea)) {
                        case AreaData.AreaType.King:
                            if(this.IsKing == false && (husband == null || husband.IsKing == false)) {
                                return true;
                            }
                            break;
                        case AreaData.AreaType.Knight:
                            if(this.checkPairOut(husband, WorldData.Companys.Knights.Leader) == false) {
                                return true;
                            }
                            break;
                        case AreaData.AreaType.Magic:
                            if(this.checkPairOut(husband, WorldData.Companys.Gunners.Leader) == false) {
                                return true;
                            }
                            break;
                        }
                        return false;
                    }

	/// <summary>
	/// True when top exists and is this human or the given husband, compared by ManId. A null top
	/// gives false, and a null husband matches only through this human.
	/// </summary>
	private bool checkPairOut(HumanData hus, HumanData top) {
                           if(top != null) {
                               if(top.ManId == this.ManId || hus != null && top.ManId == hus.ManId) {
                                   return true;
                               }
                           }
                           return false;
                       }

	/// <summary>
	/// Decides whether this adult, non-traveler human may move house. A negative home price blocks
	/// the move. A price of 0 is allowed only for a royal-type home where testOutRoyal is true.
	/// After that, family leaders and the player pass.
	/// </summary>
	public bool TestHouseMovingPrivilege() {
                              if(this.IsAdult == true && this.IsTraveler == false) {
                                  int num = AreaData.HomePrice(this.HomeArea, this);
                                  if(num < 0) {
                                      return false;
                                  }
                                  if(num == 0 && this.testOutRoyal() == false) {
                                      return false;
                                  }
                                  if(this.Familys.Leader == this.ManId) {
                                      return true;
                                  }
                                  if(this.IsPlayer == true) {
                                      return true;
                                  }
                                  // A striker who is not a family leader passes only as a listed
                                  // relative of the strikers' leader: a sibling, aunt, uncle,
                                  // niece, nephew, cousin, grand-niece, great-aunt or great-uncle.
                                  // Any other relation, or no leader, gives false.
                                  if(this.Company == HumanData.Group.Striker) {
                                      HumanData humanData = WorldData.Companys.Strikers.ScanMyLeader(this);
                                      if(humanData != null) {
                                          switch(BloodData.GetRelation(humanData.Profile, this.Profile)) {
                                          case BloodData.Relation.OldestSister:
                                          case BloodData.Relation.OldestBrother:
                                          case BloodData.Relation.LittleSister:
                                          case BloodData.Relation.LittleBrother:
                                          case BloodData.Relation.ElderAunt:
                                          case BloodData.Relation.ElderUncle:
                                          case BloodData.Relation.LittleAunt:
                                          case BloodData.Relation.LittleUncle:
                                          case BloodData.Relation.Niece:
                                          case BloodData.Relation.Nephew:
                                          case BloodData.Relation.FemaleCousin:
                                          case BloodData.Relation.MaleCousin:
                                          case BloodData.Relation.GrandNiece:
                                          case BloodData.Relation.GreatAunt:
                                          case BloodData.Relation.GreatUncle:
                                              return true;
                                          }
                                      }
                                  }
                              }
                              return false;
                          }

	/// <summary>
	/// True when the two humans share any nonzero parent id; one shared parent is enough. Example:
	/// parents [10, 11] and [11, 12] share 11, so true. Either list being null or empty gives
	/// false.
	/// </summary>
	private bool isBrother(HumanData you) {
                              if(you != null) {
                                  List<uint> parents = you.Profile.Parents;
                                  if(parents != null && parents.Count > 0) {
                                      List<uint> parents2 = this.Profile.Parents;
                                      if(parents2 != null && parents2.Count > 0) {
                                          using(List<uint>.Enumerator enumerator = parents.GetEnumerator()) {
                                              while(enumerator.MoveNext()) {
                                                  uint tgt = enumerator.Current;
                                                  if(tgt != 0u && parents2.FindIndex((uint p) => 
                                                  {
                                                      return p == tgt;
                                                  }) >= 0) {
                                                      return true;
                                                  }
                                              }
                                          }
                                      }
                                  }
                              }
                              return false;
                          }

	/// <summary>
	/// Moves without paying are filtered first: the king and partner stay in the king's home,
	/// and residence moves involving the player are sent to the player's job-house queue instead.
	/// </summary>
	public void ChangeNewHouse(AreaName newHome, bool independence, bool pay = false) {
                                        // Paid moves and moves into area_kinghome skip every
                                        // filter below and go straight to
                                        // ChangeNewHouseBySelectPanel.
                                        if(pay == false && AreaNameExt.IsEqual(newHome, AreaName.area_kinghome) == false) {
                                            if(AreaNameExt.IsEqual(this.HomeArea, AreaName.area_kinghome) == true) {
                                                KingData kingData = WorldData.SaveData.KingData;
                                                if(kingData != null) {
                                                    HumanData data = kingData.Data;
                                                    // Applies to the king's own family: a member whose
                                                    // family slot orders before Successor returns
                                                    // without moving.
                                                    if(data != null && data.FamilyId == this.FamilyId && this.Familys.Find(this.ManId) < FamilyData.FamilyIndex.Successor) {
                                                        return;
                                                    }
                                                }
                                            }
                                            if(AreaData.GetHomeKeyword(this.HomeArea) == AreaData.HomeCategory.Residence) {
                                                HumanData husband = this.GetHusband;
                                                if(this.IsPlayer == true || husband != null && husband.IsPlayer == true) {
                                                    WorldData.PushJobHousePC(newHome);
                                                    return;
                                                }
                                                // Handles NPC moves within the player's home area.
                                                // The move is dropped when this human is the
                                                // player's parent. It is forced to independence when
                                                // the player is this human's parent or shares a
                                                // parent with it, or, failing that, when the same
                                                // holds for its husband.
                                                HumanData human = WorldData.PlayerData;
                                                if(human != null && AreaNameExt.IsEqual(human.HomeArea, this.HomeArea) == true) {
                                                    if(human.IsParent(this) == true) {
                                                        return;
                                                    }
                                                    if(this.IsParent(human) == true || this.isBrother(human) == true) {
                                                        independence = true;
                                                    }
                                                    else if(husband != null) {
                                                        if(husband.IsParent(human) == true || husband.isBrother(human) == true) {
                                                            independence = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        this.ChangeNewHouseBySelectPanel(newHome, independence, pay);
                                    }

	/// <summary>
	/// Performs the move. A member in a child slot who moves out independently starts a new family
	/// at the new home before that family's home and leader are changed.
	/// </summary>
	public void ChangeNewHouseBySelectPanel(AreaName newHome, bool independence, bool pay = false) {
                AnimalData.changeFlag = true;
                // The family slot and the old home are captured before anything changes. The old
                // home is needed later to free the house and for the report.
                FamilyData.FamilyIndex familyIndex = this.Familys.Find(this.ManId);
                AreaName homeArea = this.HomeArea;
                // Independence splits off a family only for slots from Successor up to but not
                // including Limit. Other slots, and the non-independent case, move the existing
                // family instead.
                if(independence == true && familyIndex >= FamilyData.FamilyIndex.Successor && familyIndex < FamilyData.FamilyIndex.Limit) {
                    FamilyData familyData = new FamilyData(this.AnimalId, this.FamilyName, newHome);
                    this.profData.SetMarriage(familyData.FamilyId);
                    WorldData.ListFamilys.Add(familyData);
                    WorldData.FarmDatas.HaveOwn(this, true);
                }
                this.Familys.ChangeHome(newHome);
                this.Familys.ChangeLeader(this.ManId);
                // The old house is pushed as free only when the home actually changed.
                if(AreaNameExt.IsEqual(homeArea, newHome) == false) {
                    WorldData.PushFreeHouse(homeArea, null);
                }
                if(pay == true) {
                    // The price is looked up from HomeArea after the family's home has been
                    // changed, and it is charged only when positive.
                    int num = AreaData.HomePrice(this.HomeArea, this);
                    if(num > 0) {
                        this.AddMoney(-num);
                    }
                }
                else {
                    // Unpaid moves update the jobs of family members instead of charging money.
                    List<uint> children = this.Profile.Children;
                    HumanData humanData = this.GetHusband;
                    switch(this.Company) {
                    case HumanData.Group.Royal:
                        // Applies when the king moves. The husband's job is updated, then children
                        // are walked in list order. The first slot goes to KingSuccessor and the
                        // rest to KingChild, and commoners in the family join Royal.
                        if(this.IsKing == true) {
                            if(humanData != null) {
                                KingData.UpdateKingsHusbandJob(humanData);
                            }
                            if(children != null && children.Count > 0) {
                                int num2 = 0;
                                using(List<uint>.Enumerator enumerator = children.GetEnumerator()) {
                                    while(enumerator.MoveNext()) {
                                        uint human = enumerator.Current;
                                        HumanData humanData2;
                                        if((humanData2 = WorldData.FindHuman(human)) != null) {
                                            if(humanData2.FamilyId == this.FamilyId) {
                                                if(humanData2.IsAdult == true) {
                                                    // The counter counts every same-family child, adult
                                                    // or not, so a minor in the first slot leaves the
                                                    // next adult as KingChild. Example: children [A
                                                    // minor, B adult] makes B KingChild.
                                                    if(num2 == 0) {
                                                        humanData2.CurrentJob = global::JobTitle.Index.KingSuccessor;
                                                    }
                                                    else {
                                                        humanData2.CurrentJob = global::JobTitle.Index.KingChild;
                                                    }
                                                }
                                                num2++;
                                                if(humanData2.Company == HumanData.Group.People) {
                                                    humanData2.Company = HumanData.Group.Royal;
                                                }
                                            }
                                            else if(num2 == 0 && humanData2.IsLiving == true) {
                                                num2++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case HumanData.Group.Striker:
                        // The husband is processed together with the children by adding his id to
                        // the list the loop walks.
                        if(humanData != null) {
                            if(children == null) {
                                children = new List<uint>();
                            }
                            children.Add(humanData.ManId);
                        }
                        if(children != null && children.Count > 0) {
                            foreach(uint human2 in children) {
                                HumanData humanData2 = WorldData.FindHuman(human2);
                                humanData = humanData2;
                                // Only adult members of this family are changed. They are removed
                                // from their farmer, gunner or knight company, then given this
                                // human's job and company.
                                if(humanData2 != null && humanData.FamilyId == this.FamilyId && humanData.IsAdult == true) {
                                    switch(humanData.Company) {
                                    case HumanData.Group.Farmer:
                                        WorldData.Companys.Farmers.Kill(humanData);
                                        break;
                                    case HumanData.Group.Gunner:
                                        WorldData.Companys.Gunners.Kill(humanData);
                                        break;
                                    case HumanData.Group.Knight:
                                        WorldData.Companys.Knights.Kill(humanData);
                                        break;
                                    }
                                    humanData.CurrentJob = this.CurrentJob;
                                    humanData.Company = this.Company;
                                }
                            }
                        }
                        break;
                    }
                }
                if(WorldData.TelopMessages != null) {
                    // The report receives the home captured before the move and the new home.
                    WorldData.TelopMessages.NewHouseReport(homeArea, newHome, this);
                }
                if(this.IsPlayer == true) {
                    WorldData.Achievement.SetComplete(AchievementData.Kind.FirstMoving);
                    // FirstMoving completes for any player move. BuyMansion completes as well when
                    // the new home is in the Residence category.
                    if(AreaData.GetHomeKeyword(newHome) == AreaData.HomeCategory.Residence) {
                        WorldData.Achievement.SetComplete(AchievementData.Kind.BuyMansion);
                    }
                }
                this.setDisableSimleSavePC();
            }

	/// <summary>
	/// Reuses an existing record by clearing it and creates one only when none exists.
	/// </summary>
	private void createLocalMatchPoint() {
                                      if(this.matchPointLocal == null) {
                                          this.matchPointLocal = new WinLossRecord();
                                      }
                                      else {
                                          this.matchPointLocal.Clear();
                                      }
                                  }

	/// <summary>
	/// Same create-or-clear rule for the total record.
	/// </summary>
	private void createTotalMatchPoint() {
                                      if(this.matchPointTotal == null) {
                                          this.matchPointTotal = new WinLossRecord();
                                      }
                                      else {
                                          this.matchPointTotal.Clear();
                                      }
                                  }

	/// <summary>
	/// Turns a graduate into an adult commoner. It then inherits a striker or royal role from the
	/// first parent that can be found, restores commoner royal status where it applies, and
	/// redistributes companies.
	/// </summary>
	public void ChangeToAdult() {
                                        AnimalData.changeFlag = true;
                                        this.Profile.IsGraduation = true;
                                        this.IsHide = false;
                                        this.CurrentJob = global::JobTitle.Index.People;
                                        // A costume this human can no longer wear is replaced with
                                        // item 0.
                                        if(this.IsCanEquipCostume(this.CurrentCostumeItemId) == false) {
                                            this.SetCostume(0u);
                                        }
                                        this.Company = HumanData.Group.People;
                                        this.createJobPoint();
                                        this.createLocalMatchPoint();
                                        this.createTotalMatchPoint();
                                        if(this.IsMale == true) {
                                            this.Profile.UpdateBeard();
                                        }
                                        List<uint> parents = this.profData.Parents;
                                        if(parents != null && parents.Count > 0) {
                                            // Only the first parent that resolves to a human
                                            // decides. The loop breaks after it whether or not
                                            // that parent was a striker or king.
                                            foreach(uint human in parents) {
                                                HumanData humanData = WorldData.FindHuman(human);
                                                if(humanData != null) {
                                                    if(humanData.Company == HumanData.Group.Striker) {
                                                        this.CurrentJob = global::JobTitle.Index.Striker;
                                                        this.Company = HumanData.Group.Striker;
                                                        this.SetTitles(HumanData.Titles.Warrior);
                                                        // A new striker who is the strikers' leader is given
                                                        // the leader job instead.
                                                        if(WorldData.Companys.Strikers.IsLeader(this) == true) {
                                                            this.CurrentJob = global::JobTitle.Index.StrikerLeader;
                                                        }
                                                    }
                                                    else if(humanData.IsKing == true) {
                                                        global::JobTitle.Index currentJob = global::JobTitle.Index.KingSuccessor;
                                                        List<uint> brothers = this.Profile.Brothers;
                                                        // A king's child starts as KingSuccessor and is
                                                        // lowered to KingChild as soon as any resolvable
                                                        // brother passes the profile's IsElder test.
                                                        if(brothers != null && brothers.Count >= 1) {
                                                            using(List<uint>.Enumerator enumerator2 = brothers.GetEnumerator()) {
                                                                while(enumerator2.MoveNext()) {
                                                                    uint id = enumerator2.Current;
                                                                    HumanData humanData2 = WorldData.FindHuman(id);
                                                                    if(humanData2 != null && this.Profile.IsElder(humanData2.Profile) == true) {
                                                                        currentJob = global::JobTitle.Index.KingChild;
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        this.CurrentJob = currentJob;
                                                        this.Company = HumanData.Group.Royal;
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                        // Only humans still in People after parent inheritance go
                                        // through royal recovery.
                                        if(this.Company == HumanData.Group.People) {
                                            this.RecoverCommonerRoyalStatus();
                                        }
                                        // Company distribution runs after job and company are
                                        // final.
                                        WorldData.Companys.DistributionByNewJob(this, false, false, true);
                                        WorldData.CleanInchikiList();
                                        this.CompleteAchievement(AchievementData.Kind.GrowUp);
                                        this.setDisableSimleSavePC();
                                    }

	/// <summary>
	/// Applies only to commoners. When recoverRoyal reports true, the company becomes Royal.
	/// Otherwise a KingSuccessor who is not the successor recorded in KingData is lowered to
	/// KingChildOld.
	/// </summary>
	public void RecoverCommonerRoyalStatus() {
                                        if(this.Company == HumanData.Group.People) {
                                            if(this.recoverRoyal() == true) {
                                                this.Company = HumanData.Group.Royal;
                                            }
                                            else if(this.CurrentJob == global::JobTitle.Index.KingSuccessor && WorldData.SaveData.KingData.SuccessorId != this.ManId) {
                                                this.CurrentJob = global::JobTitle.Index.KingChildOld;
                                            }
                                        }
                                    }

	/// <summary>
	/// Existing school points get ResetYear instead of being replaced; a new record is made only
	/// when none exists.
	/// </summary>
	private void createScoolpoint() {
                                        if(this.schoolPoint == null) {
                                            this.schoolPoint = new EarnedPoints();
                                        }
                                        else {
                                            this.schoolPoint.ResetYear();
                                        }
                                    }

	/// <summary>
	/// Enrols this human as a student in the School company with school points prepared.
	/// Distribution then runs with arguments that differ from ChangeToAdult's.
	/// </summary>
	public void ChangeToStudent() {
                                          AnimalData.changeFlag = true;
                                          this.IsHide = false;
                                          this.profData.IsAdmission = true;
                                          this.CurrentJob = global::JobTitle.Index.Student;
                                          this.Company = HumanData.Group.School;
                                          this.createScoolpoint();
                                          WorldData.Companys.DistributionByNewJob(this, false, true, false);
                                          this.setDisableSimleSavePC();
                                      }
}
