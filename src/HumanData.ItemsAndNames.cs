/*
 * Keeps a human character's bag, equip slots and item use, and derives its name, family,
 * royal-title and pregnancy state. Items enter through AddItem, which routes by kind:
 * character-slot and charged items go to User.Item via updateChargesItem, premium items to
 * PremiumData, arena tickets to UserArenaData, and ordinary items to the bagItems dictionary,
 * which can evict entries for NPCs when full. UseItem checks IsUseItem, applies the effect for the
 * item's type, then takes one unit back through AddItem(-1) for non-equipment. Equip slots are a
 * three-entry uint array read and written only through getEquipItem and setEquipItem, and clearing
 * a bag entry also clears any slot holding it. SwapBagPC moves these holdings between two PCs and
 * clears both bag caches afterwards.
 */
using System;
using System.Collections.Generic;

public partial class HumanData : AnimalData
{	// パーティPCと主人公PCの交代
	/// <summary>
	/// Hands the player role from oldPC to this PC and does nothing when oldPC is null. It swaps
	/// equip slots, bags, money and quest data. When maxParam is set it also swaps each parameter's
	/// Max, and otherwise it records the Generation achievement instead. Weapon and skills move one
	/// way only.
	/// </summary>
	public void SwapBagPC( HumanData oldPC, bool maxParam, bool isCollectOld, bool isCollectNew )
	{
		if ( oldPC != null )
		{	// アバター付け替え前にIDを変更しておかないと装備変更イベントで変ったアバターの方が外されてしまう
			WorldData.SaveData.PlayerId = oldPC.ManId;
			{	if ( isCollectOld  ) oldPC.RemoveAccessoryAll();	// 装着具の削除
				// oldPC's costume is cancelled even without isCollectOld when it is a charged or
				// licensed costume.
				if ( isCollectOld || oldPC.isCostumeChargesOrLicence )
				{
					oldPC.cancelCostume();	// 衣装の解除(種別不問)
				}

				// PlayerId has to point at this PC before its own accessory and costume removals
				// run, so that those events act on the new player.
				WorldData.SaveData.PlayerId = ManId;
				if ( isCollectNew ) RemoveAccessoryAll();	// 装着具の削除
				if ( isCollectNew ) cancelCostume();	// 衣装の解除(種別不問)
			}

			{	uint[] t = oldPC.equipItem;
				oldPC.equipItem = equipItem;
				equipItem = t;
			}
			{	Dictionary<uint,int> t = oldPC.bagItems;
				oldPC.bagItems = bagItems;
				bagItems = t;
			}
			// Both caches are cleared because the dictionaries they were built from have just been
			// exchanged.
			RefreshBagCache();
			oldPC.RefreshBagCache();

			{	int t = oldPC.Money;
				oldPC.Money = Money;
				Money = t;
			}

			if ( IsChild ) WorldData.Companys.Rivals.InitialyzeRivals();	// 子供のPCに交代した場合はライバルリストを再計算する

			if ( maxParam )
			{	for ( int i = 0; i < param.Length; i++ )
				{
					ushort t = param[i].Max;
					param[i].Max = oldPC.param[i].Max;
					oldPC.param[i].Max = t;
				}
			}
			else
			{
				WorldData.Achievement.SetComplete( AchievementData.Kind.Generation );	// 転生したので条件満たす
			}

			{	QuestData t = questData;
				questData = oldPC.questData;
				oldPC.questData = t;
			}
			if ( IsTraveler ) this.QuestData.RestartQuest();

			// The receiving PC takes the weapon and skills, and oldPC is left with WeaponData.None
			// and null skills rather than a swap.
			equipWeapon = oldPC.equipWeapon;
			oldPC.equipWeapon = WeaponData.None;
			equipSkills = oldPC.equipSkills;
			oldPC.equipSkills = null;

			// 入学済みなら学生の配布を行う(成人なら成人の配布も)
			if ( oldPC.profData.IsAdmission )
			{
				WorldData.Companys.Distribution( oldPC, MasterDistribution.CategoryIDs.Student );
				if ( oldPC.IsAdult )
				{
					WorldData.Companys.Distribution( oldPC, MasterDistribution.CategoryIDs.Adult );
				}
			}

			if ( profData.IsAdmission )
			{
				WorldData.Companys.Distribution( this, MasterDistribution.CategoryIDs.Student );
				if ( IsAdult )
				{
					WorldData.Companys.Distribution( this, MasterDistribution.CategoryIDs.Adult );
				}
			}
			WorldData.Companys.DistributionByNewJob( oldPC );

		}
	}

	public SaveInfo.SlotPC CreateSlotPC()
	{
		var isTournamentWinner = false;
		// The flag is set only when a tournament winner exists and shares this PC's ManId.
		if( WorldData.Companys.DDCup.TournamentWinner != null && WorldData.Companys.DDCup.TournamentWinner.ManId == ManId )
		{
			//武闘会覇者
			isTournamentWinner = true;
		}
		return new SaveInfo.SlotPC( jobTitle, Profile, costumeData, accessoryData, param, Personality, TalentsData, Enchant, isTournamentWinner );
	}
	/// <summary>
	/// Inserts the snapshot at slot index 0 and then advances the players' generation counter.
	/// </summary>
	public void AppendSlotPC()
	{	SaveInfo.SlotPC newPC = CreateSlotPC();
		WorldData.SaveData.AddSlotPC( 0, newPC );
		WorldData.SaveData.IncPlayersGeneration();
	}

	// 指定アイテム保有数
	public int CountItem( uint what )
	{
		// Id 0 returns 0 without a bag lookup.
		return (what>0) ? FindBagItem(what).Count : 0;
	}
	// アイテム個数限界を超えるか
	public bool IsLimitStackItem( uint what, int add=1 )
	{
		// This id is capped by the friend registration count against LimitFriendCountMaxPC, not by
		// how many are held.
		if ( what == 4021 )
		{	return ( limitFriendCount >= LimitFriendCountMaxPC );	// 友達登録は主人公PC優遇なので
		}
		else
		if ( Master.IsPremium ( what ) )
		{
			// For a premium item the limit counts as reached whenever the premium has not been
			// bought, whatever the amount.
			return ( !PremiumData.IsBuyPremium );
		}
		else
		{
			// Example with a limit of 99: holding 98, adding 1 gives 99 and is allowed, while
			// adding 2 gives 100 and is over.
			return ( CountItem( what ) + add > LimitStackItem );
		}
	}
	public int RemainingStackItem( uint what, int count )
	{
		// Premium items always report 1. Other items report LimitStackItem minus count, passed
		// through UnityUtility.Range with bounds 0 and LimitStackItem.
		return Master.IsPremium( what ) ? 1 : UnityUtility.Range( 0, LimitStackItem, LimitStackItem - count );
	}
	public int RemainingStackItem( uint what )
	{
		return RemainingStackItem( what, CountItem ( what ) );
	}

	// 指定アイテムの所持判定
	public bool IsHaveItem( uint what )
	{
		return ( CountItem( what ) > 0 );
	}

	// 鞄の中キャッシュ情報を維持
	public void RefreshBagCache( bool equipItemClear=false )
	{	// キャッシュ情報をクリア
		tmpBagItems = null;
		tmpBagItemArray = null;
		if ( equipItemClear )
		{
			// With equipItemClear set, every slot is dropped as well, so getEquipItem then returns
			// 0 for all of them.
			equipItem = null;
		}
	}

	// 課金アイテムの個数更新
	private int updateChargesItem( MasterItem item, int count, bool chargesHttpBlockMode )
	{
		UserItem tmpItem;
		if ( User.Item != null )
		{
			tmpItem = User.Item.Find( f => f.ItemId == item.Id );
		}
		else
		{
			// A missing list is created here so that the add branch below can append to it.
			User.Item = new List<UserItem>();
			tmpItem = null;
		}

		if ( tmpItem != null )
		{
			var removeCount = count;
			// Example: holding 5 with count -2 stores 3. Holding 1 with count -3 gives -2, which
			// is bounded to 0, so the entry stays in the list with Count 0 and is unequipped.
			count += tmpItem.Count;
			count = UnityUtility.Range( 0, LimitStackItem, count );
			tmpItem.Count = count;
			UserItemWriteRequest.SaveChages( chargesHttpBlockMode );
			if ( count == 0 )
			{
				removeEquipItem( item.Id );
			}
			changeBagChecker++;
			// Usage is reported only for the player and only when the delta was negative.
			if ( IsPlayer && removeCount < 0 )
			{
				ValbenixKPI.SendUse( ArticleType.Item, item.Id );
			}
			return count;
		}
		else
		if ( count > 0 )
		{
			count = UnityUtility.Range( 0, LimitStackItem, count );
			tmpItem = new UserItem( item.Id, count );
			User.Item.Add( tmpItem );
			UserItemWriteRequest.SaveChages( chargesHttpBlockMode );
			User.DiscoverItem( this, item.Id );
			changeBagChecker++;
			return count;
		}
		return 0;
	}

	// 鞄へアイテム追加
	// 戻り値は出来高
	public int AddItem( uint what, int count, bool chargesHttpBlockMode=false )
	{
		var item = Master.GetItemRecord( what );

		if ( item != null )
		{
			// Character-slot items for the player or a dead PC are routed before the NPC checks,
			// so those checks never refuse them.
			if ( item.Type == ItemType.CharacterSlot && IsCharacterSlotPlayer )
			{
				RefreshBagCache();
				return updateChargesItem( item, count, chargesHttpBlockMode );
			}

			if ( !IsPlayer )
			{
				// NPCs that are not living, or items flagged IsMustNotHaveNPC, are refused with 0.
				if ( !IsLiving || item.IsMustNotHaveNPC ) return 0;
			}

			RefreshBagCache();

			if ( what == 962 || what == 961 )
			{	// 悪臭が付くアイテム
				SetBadSmell();
			}

			if ( IsPlayer && count > 0 ) testItemBlink( what );
			// Premium items return count unchanged. Nothing is bought when count is zero or
			// negative.
			if ( IsPlayer && !IsDeadViewPC && Master.IsPremium( item.Id ) )
			{
				if ( count > 0 )
				{
					PremiumData.Buy( item.Id, count );
					ValbenixKPI.SendBuyPremium( item.Id, count );
				}
				return count;
			}
			// Charged and ticket items never enter an NPC bag; for an NPC or a dead-view PC
			// this branch falls through and returns 0.
			if ( (int)item.Category >= (int)ArticleCategory.Charges )
			{
				if ( IsPlayer && !IsDeadViewPC )
				{
					if ( item.Category == ArticleCategory.Ticket )
					{
						if( count > 0 )
						{
							// Each arena ticket is capped to the room left. Example with a limit
							// of 99, holding 95 and count 10: only 4 are added and 4 is returned.
							if( item.Id == 4700 )
							{
								count = Math.Min( count, LimitStackItem - UserArenaData.CountTickets );
								if( count > 0 )
								{
									UserArenaData.AddTicket( count );
									ValbenixKPI.SendTicket( item.Id, count, UserArenaData.CountTickets );
								}
							}
							else if( item.Id == 4702 )
							{
								count = Math.Min( count, LimitStackItem - UserArenaData.CountComplimentary );
								if( count > 0 )
								{
									UserArenaData.AddComplimentary( count );
									ValbenixKPI.SendTicket( item.Id, count, UserArenaData.CountComplimentary );
								}
							}
							else if( item.Id == 4701 )
							{
								count = Math.Min( count, LimitStackItem - UserArenaData.CountPreferential );
								if( count > 0 )
								{
									UserArenaData.AddPreferential( count );
									ValbenixKPI.SendTicket( item.Id, count, UserArenaData.CountPreferential );
								}
							}
							else if( item.Id == 4703 )
							{
								count = Math.Min( count, LimitStackItem - UserArenaData.CountExperience );
								if( count > 0 )
								{
									UserArenaData.AddFreeExperienceTicket( count );
									ValbenixKPI.SendTicket( item.Id, count, UserArenaData.CountExperience );
								}
							}
						}

						// This id handles both gaining and spending. Example: holding 2 with count
						// -5 applies -2, so the count never goes below 0.
						if( item.Id == 4603 )
						{
							if( count > 0 )
							{
								// 獲得
								count = Math.Min( count, LimitStackItem - UserArenaData.CountAnnihilation );
								if( count < 0 )
								{
									count = 0;
								}
							}
							else if( count < 0 )
							{
								// 消耗
								count = -Math.Min( -count, UserArenaData.CountAnnihilation );
							}
							if( 0 != count )
							{
								UserArenaData.AddAnnihilation( count );
								ValbenixKPI.SendTicket( item.Id, count, UserArenaData.CountAnnihilation );
							}
						}
						// For the other ticket ids, a non-positive count changes nothing but is
						// still returned as given.
						return count;
					}
					else
					{
						return updateChargesItem( item, count, chargesHttpBlockMode );
					}
				}
			}
			else
			{
				// Ordinary items live in bagItems keyed by id, with the count as the value.
				if ( bagItems == null ) bagItems = new Dictionary<uint,int>();
				if ( bagItems != null )
				{
					if ( bagItems.ContainsKey ( what ) )
					{

						// For an existing key the delta is added and bounded. Example: holding 3
						// with count -3 reaches 0, which removes the key and unequips the item
						// instead of storing 0.
						count += bagItems[ what ];
						count = UnityUtility.Range( 0, LimitStackItem, count );
						if ( count == 0 )
						{
							bagItems.Remove( what );
							removeEquipItem( what );
						}
						else
						{
							bagItems[ what ] = count;
						}

						AnimalData.changeFlag = true;
						changeBagChecker++;
						return count;
					}
					else
					if ( count > 0 )
					{
						// A new key in a full bag is refused for the player. For an NPC, existing
						// items are evicted to make room.
						if ( bagItems.Count >= limitBag )
						{
							if ( IsPlayer ) return 0;
							
							// Collects the records of items with a positive count. Ids that have
							// no master record are never evicted.
							List<MasterItem> list1 = new List<MasterItem>();
							foreach ( var node in bagItems )
							{
								if ( node.Value > 0 )
								{
									MasterItem item2 = Master.GetItemRecord( node.Key );
									if ( item2 != null ) list1.Add( item2 );
								}
							}

							// First choice: evict every item the NPC must not hold.
							List<MasterItem> list = new List<MasterItem>();
							foreach ( var node in list1 )
							{	if ( node.IsMustNotHaveNPC ) list.Add( node );
							}
							
							if ( list.Count <= 0 )
							{
								// Second choice: for each listed type held more than once, evict
								// all but one item of that type.
								ItemType[] typeList = { ItemType.Amulet, ItemType.Trap, ItemType.EnemyAvoid, ItemType.TrapAvoid, ItemType.StatusBoost, ItemType.ExpBoost };
								foreach ( var type in typeList )
								{
									Predicate<MasterItem> match = f => { return f.Type == type; };
									List<MasterItem> sameList = list1.FindAll( match );
									if ( sameList != null && sameList.Count > 1 )
									{
										// Sorting by descending Id keeps the highest Id at index
										// 0. Example: ids 30, 20 and 10 of one type evict 20 and
										// 10.
										sameList.Sort( (x,y) => {	return (int) (y.Id-x.Id); } );	// 0番目以外を降順で抜く
										for ( int i = 1; i < sameList.Count; i++ )
										{
											list.Add( sameList[ i ] );
										}
									}
								}
							}
							if ( list.Count <= 0 && list1.Count > 0 )
							{
								// Last choice: one randomly picked held item.
								list.Add( list1[ UnityUtility.RangeRandom( 0, list1.Count ) ] );
							}
							if ( list.Count > 0 )
							{
								foreach ( var node in list )
								{	bagItems.Remove( node.Id );
									removeEquipItem( node.Id );
									AnimalData.changeFlag = true;
									changeBagChecker++;
								}
							}
						}
						// The item is added only if there is room after eviction. Otherwise
						// control falls through and the method returns 0.
						if ( bagItems.Count < limitBag )
						{
							count = UnityUtility.Range( 0, LimitStackItem, count );
							bagItems[ what ] = count;
							AnimalData.changeFlag = true;
							changeBagChecker++;
							// The discovery record is made only for the player.
							if ( IsPlayer && what != 0 ) User.DiscoverItem( this, what );
							return count;
						}
					}
				}
			}
		}
		return 0;
	}

	// アイテムデータ渡して鞄へアイテム追加
	// 戻り値は出来高
	public int AddItem( ItemData item )
	{
		// Items that do not exist add nothing and return 0.
		return ( item.IsExist ) ? AddItem( item.Id, item.Count ) : 0;
	}

	// 装着具や衣装のアビリティ
	public override bool TestItemFlag( MasterItem what )
	{
		// When any age flag is set, the item passes only if a matching Adult, Child or Baby check
		// holds. Imu is in the mask but grants no pass, so an item flagged only Imu fails.
		if ( what.TestFlag( MasterItem.Flags.Baby | MasterItem.Flags.Child | MasterItem.Flags.Adult | MasterItem.Flags.Imu ) )
		{
			if ( what.TestFlag( MasterItem.Flags.Adult ) && IsAdult ) return true;
			if ( what.TestFlag( MasterItem.Flags.Child ) && IsChild ) return true;
			if ( what.TestFlag( MasterItem.Flags.Baby ) && IsBaby ) return true;
			return false;
		}
		return true;
	}
	// 使用既定判定
	public bool IsUseItem( MasterItem what, bool checkHave=true )
	{
		// With checkHave false the possession test is skipped, so a null record is the only thing
		// that fails here.
		if ( what != null && ( !checkHave || CountItem( what.Id ) > 0 ) )
		{
			if ( !TestItemFlag( what ) ) return false;
			// NPCs cannot use items whose category is Ticket or higher.
			if ( !IsPlayer && (int)what.Category >= (int)ArticleCategory.Ticket ) return false;

			switch ( what.Type )
			{
			 case ItemType.Costume:	return IsCanEquipCostume( what.Id );
			 case ItemType.Accessory:
				if ( what.TestDisableSex( Sex ) ) return false;
				return true;
			 // Dye is usable only when it would actually change the hair color.
			 case ItemType.Dye:	return CustomHairColor != getDyeColor( what );
			 case ItemType.Barber:
			 case ItemType.FishingBait:
			 case ItemType.Perfume:
			 case ItemType.Toy:
			 case ItemType.Personality:
			 case ItemType.FatigueRecovery:
				return true;
			 case ItemType.MoveSpeed:
			 case ItemType.Skip:
			 case ItemType.Summons:
				return IsPlayer;
			case ItemType.CharacterSlot:
				return IsCharacterSlotPlayer;
			 default:
				// Lunch items need a baby or a standing character. Other ids not listed fall to
				// break and return false.
				if ( what.IsLunch )	// お食事券
				{
					if ( IsBaby || IsStanding ) return true;
				}
				else
				{
					switch ( what.Id )
					{
						case 2501:
							return IsPlayer;
						case 2210:	// 臭い消し
							return IsStinking;
						case 2502:
							return IsPlayer;
					}
				}
				break;
			}
		}
		return false;
	}
	// 使用既定判定
	public bool IsUseItem( uint what, bool checkHave=true )
	{
		return IsUseItem( Master.GetItemRecord( what ), checkHave );
	}

	public bool IsCharacterSlotPlayer{
		get
		{
			// True for the player or a dead PC, which lets both handle character-slot items.
			if ( IsPlayer || IsDeadPC )
			{
				return true;
			}
			return false;
		}
	}
	// アイテムの使用
	public bool UseItem( MasterItem what )
	{
		bool ret = false;

		if ( IsUseItem( what ) )
		{
			// Using a bag-attribute item while in view also registers it as the hand item.
			if ( IsView && HandItemId != what.Id && what.Attribute == ItemAttribute.Bag )
			{
				SetHandItem( what.Id, true );	// 装備アイテムとして登録
			}

			// This id and Lunch-flagged items are eaten, which takes them ahead of the type
			// switch.
			if ( what.Id == 4300 )
			{
				ret = EatItem( what );
			}
			else
			if ( what.Id == 2210 )	// 臭い消し
			{
				ResetSmell();
				ret = true;
			}
			else
			if ( what.TestFlag( MasterItem.Flags.Lunch ) )
			{
				ret = EatItem( what );
			}
			else
			switch ( what.Type )
			{
			 case ItemType.Costume:	ret = SetCostume( what.Id ); break;
			 case ItemType.Accessory:	ret = SetAccessory( what.Id ); break;
			 case ItemType.Barber:
				// A player using Barber leaves ret false, so nothing is consumed and no sound
				// plays.
				if ( !IsPlayer )
				{
					// The NPC gets a hair style from UnityUtility.RangeRandom(0, 8), cast to
					// HairType.
					AppearanceData.HairType type = (AppearanceData.HairType) UnityUtility.RangeRandom( 0, 8 );
					ret = ChangeHairStyle( type );
				}
				break;
			 case ItemType.Dye:	ret = ChangeHairColor( getDyeColor( what ) ); break;
			 case ItemType.FishingBait:
				SetFishingBaitItem( what.Id );
				ret = true;
				break;
			 case ItemType.Summons:
				ret = WorldData.SaveData.ResetBoost( what.EffectValue * 60.0f, IsView );
				if ( ret ) CompleteAchievement( AchievementData.Kind.Summon );
				break;
			 case ItemType.Skip:
				if ( IsPlayer ) ret = WorldData.AddSkipCount( (int)what.EffectValue );
				break;
			 // Amulets always report failure here, so they are never consumed by use.
			 case ItemType.Amulet: ret = false; break;
			 case ItemType.CharacterSlot:
				if ( IsCharacterSlotPlayer ) ret = WorldData.SaveData.AddLimitSlot( (int)what.EffectValue );
				break;
			 case ItemType.MoveSpeed: 
					SetMoveSpeedItem( what.Id );
					ret = true;
			 		break;
			 case ItemType.Perfume: IncPerfume(); if ( IsPlayer ) WorldData.SaveData.AddBoostCharmPC( (int)what.EffectValue ); ret = true; break;
			 case ItemType.Toy: useToy( what ); ret = true; break;
			 case ItemType.FatigueRecovery:
				AddFatigue( (int) what.EffectValue * -1 );
				ret = true;
			 	break;
			 default:
				break;
			}

			// Only a successful effect consumes an item or plays view feedback.
			if ( ret )
			{
				// One unit of a non-equipment item is consumed through AddItem, which can also
				// clear slots holding it when the count reaches 0.
				if ( !what.IsEquipment ) AddItem( what.Id, -1 );

				if ( IsView )
				{
					switch ( what.Type )
					{
					 case ItemType.Costume:
						ViewObject.ReloadModel();
						GameSystem.Instance.AudioManager.PlaySE( "se_dressdo" );
						break;
					 case ItemType.Barber:
						GameSystem.Instance.AudioManager.PlaySE( "se_hairdo" );
						break;
					 case ItemType.Dye:
					 	HumanObject.UpdateHairColor();
						break;
					 case ItemType.Perfume:
						GameSystem.Instance.AudioManager.PlaySE( "se_perfumedo" );
						break;
					 case ItemType.Skip:
						GameSystem.Instance.AudioManager.PlaySE( "se_skipcharge" );
						break;
					 case ItemType.FatigueRecovery:
						Effect fatigueRecoeryLock = Effect.Create("trap_2", 10, null);
						if (fatigueRecoeryLock != null)
						{
							fatigueRecoeryLock.transform.parent = ViewObject.transform;
							fatigueRecoeryLock.transform.position = ViewObject.transform.position;
						}
						break;
					}
					// The hand display is refreshed after any successful use while in view.
					HumanObject.UpdateHandItem();
				}
			}
		}

		return ret;
	}
	// アイテムの使用
	public bool UseItem( uint what )
	{
		return UseItem( Master.GetItemRecord( what ) );
	}

	public bool UseHandItem()
	{
		return UseItem( HandItemId );
	}

	private void useToy( MasterItem toy )
	{
		// Ids other than these four have no effect, but UseItem still reports success and consumes
		// one unit.
		if ( toy.Id == 4301 ) UseToyA();
		else
		if ( toy.Id == 4302 ) UseToyB();
		else
		if ( toy.Id == 4303 ) UseToyC();
		else
		if ( toy.Id == 4304 ) UseToyD();
	}

	public void AddInitialItem()
	{
		MasterDistribution.CategoryIDs categoryID;
		if( IsPlayer )
		{
			categoryID = MasterDistribution.CategoryIDs.InitializePC_1;
		}
		else
		{
			// NPCs get a distribution category picked by UnityUtility.RangeRandom(1, 17) and cast
			// to the enum.
			categoryID = (MasterDistribution.CategoryIDs) UnityUtility.RangeRandom( 1, 17 );
		}
		WorldData.Companys.Distribution( this, categoryID );
	}


	//////////////////////////////////////////////////////////////
	//////////////////////	取得・設定系
	//////////////////////////////////////////////////////////////

	// 装備を返却
	private uint getEquipItem( int type )
	{
		// An out-of-range or missing slot reads as 0.
		if ( equipItem != null && type >= 0 && type < equipItem.Length )
		{
			uint itemId = equipItem[ type ];

			// NPCは消費アイテムを装備できない
			if ( itemId != 0 && !IsPlayer )
			{
				var item = Master.GetItemRecord( itemId );
				// A Ticket-or-higher item stored in an NPC's slot reads as 0 but stays in the
				// array.
				if ( item != null && (int)item.Category >= (int)ArticleCategory.Ticket )
				{
					return 0;
				}
			}
			return itemId;
		}
		return 0;
	}

	// 装備を設定
	private void setEquipItem( int type, uint what )
	{
		// Writes only when the value differs, and only for 0 (clear) or an item the character
		// holds.
		if ( getEquipItem( type ) != what )	// 指定装備itemIDと内容が異なる場合のみ
		{
			if ( what == 0 || IsHaveItem( what ) )
			{
				int count = 3;

				// The array is created or grown to three slots, and existing entries are kept.
				if ( equipItem == null )
				{
					equipItem = new uint[count];
				}
				else
				if ( equipItem.Length < count )
				{
					var tmp = new uint[count];
					for ( int i = 0; i < count; i++ )
					{
						tmp[i] = ( i >= equipItem.Length ) ? 0 : equipItem[i];
					}
					equipItem = tmp;
				}

				equipItem[ type ] = what;
				changeFlag = true;
			}
		}
	}

	// 指定アイテムの装備を全て外す
	private void removeEquipItem( uint what )
	{
		if ( equipItem != null && what != 0 )
		{
			// Clears each of the three slots that currently read as this id.
			for ( int i = 0; i < 3; i++ )
			{
				if ( getEquipItem( i ) == what )
				{
					setEquipItem( i, 0 );
				}
			}
		}
	}

	// 装備片手アイテム
	public uint HandItemId { get { return getEquipItem( EquipItemTypeHand ); } }
	public ItemData HandItem
	{
		get
		{
			// Reading this property has a side effect: a slot id that no longer passes
			// IsCanHandItem is cleared and ItemData.None is returned.
			uint itemId = HandItemId;
			if ( itemId > 0 )
			{
				var item = new ItemData( itemId, CountItem( itemId ) );
				if ( IsCanHandItem( item ) ) return item;

				RemoveHandItem();
			}
			return ItemData.None;
		}
	}
	public ItemType HandItemType { get { return HandItem.Type; } }
	public bool IsCanHandItem( ItemData item )
	{	// 所持している鞄属性のアイテムのみ片手アイテムに登録できる
		return ( item.IsExist && IsHaveItem( item.Id ) && item.Attribute == ItemAttribute.Bag );
	}
	public bool SetHandItem( uint itemId, bool isUpdateObject=true  )
	{
		// A nonzero id is looked up in the bag, so an item that is not held fails IsCanHandItem in
		// the overload below.
		ItemData item = ( itemId == 0 ) ? ItemData.None : FindBagItem( itemId );
		return SetHandItem( item, isUpdateObject );
	}
	public bool SetHandItem( ItemData item, bool isUpdateObject=true )
	{
		// Id 0 is always accepted and clears the slot.
		if ( item.Id == 0 || IsCanHandItem( item ) )
		{
			setEquipItem( EquipItemTypeHand, item.Id );
			if ( isUpdateObject && HumanObject != null ) HumanObject.UpdateHandItem();
			return true;
		}
		return false;
	}
	public void RemoveHandItem( bool isUpdateObject=true  )
	{
		SetHandItem( 0, isUpdateObject );
	}

	// 餌(無し＝0)
	public ItemData FishingBaitItem
	{
		get
		{
			uint itemId = getEquipItem( EquipItemTypeFishingBait );
			// The count is read fresh on each call.
			return ( itemId <= 0 ) ? ItemData.None : new ItemData( itemId, CountItem( itemId ) );
		}
	}
	public uint FishingBaitItemId { get { return getEquipItem( EquipItemTypeFishingBait ); } }
	public void SetFishingBaitItem( uint itemId )
	{
		setEquipItem( EquipItemTypeFishingBait, itemId );
	}
	// 移動速度アイテム
	public ItemData MoveSpeedItem
	{
		get
		{
			uint itemId = getEquipItem( EquipItemTypeMoveSpeed );
			// The cache is keyed only by id, so the stored count is refreshed only when the slot's
			// id changes.
			if ( cacheMoveSpeedItem.Id != itemId )
			{
				cacheMoveSpeedItem = ( itemId <= 0 ) ? ItemData.None : new ItemData( itemId, CountItem( itemId ) );
			}
			return cacheMoveSpeedItem;
		}
	}
	public uint MoveSpeedItemId { get { return getEquipItem( EquipItemTypeMoveSpeed ); } }
	public void SetMoveSpeedItem( uint itemId )
	{
		setEquipItem( EquipItemTypeMoveSpeed, itemId );
	}


	// 自宅
	public override AreaName HomeArea
	{
		get
		{
			var family = Familys;
			// Without a family the home is AreaName.unknown.
			return (family != null) ? family.HomeArea : AreaName.unknown;
		}
	}
	// 作業場
	public AreaName FarmArea
	{
		get { return WorldData.FarmDatas.Find( this, GardenType.Wheat ); }
	}
	
	// 寝室
	public override AreaName BedArea
	{
		get
		{
			// A home name ending in 1F is mapped to the same name ending in 2F and parsed back to
			// AreaName. Any other name, or one too short, returns HomeArea itself.
			string str = HomeArea.ToString();
			if ( !string.IsNullOrEmpty( str ) )
			{
				const string sleeping = "2F";
				const string waking = "1F";
				int strLen = str.Length;
				int waking_pos = strLen - sleeping.Length;
				if ( strLen > waking.Length )
				{
					var substr = str.Substring( waking_pos );
					if ( substr == waking )
					{
						string tempstr = str.Substring( 0, waking_pos );

						str = tempstr + sleeping;
						return EnumUtility.Parse<AreaName>( str );
					}
				}
			}
			return HomeArea;
		}
	}

	public HumanData GetAllLover{
		get
		{
			HumanData data;
			
			// Priority order is husband, then fiance, then lover.
			if (GetHusband != null) {
				data = GetHusband;
			} else if (GetFiance != null) {
				data = GetFiance;
			} else {
				data = GetLover;
			}
			
			return data;
		}
	}
	
	// 配偶者の相手PC
	public HumanData GetHusband
	{
		get
		{
			var PC = WorldData.FindHuman( Profile.HusbandID );
			if ( PC != null )
			{
				return PC;
			}
			
			return null;
		}
	}
	
	// 恋人の相手PC
	public HumanData GetLover
	{
		get
		{
			// A married character has no lover here. Otherwise the first existing human friend
			// marked as lover is returned.
			var husband = GetHusband;
			if ( husband == null && ListFriends != null )
			{
				foreach ( var node in ListFriends )
				{
					if ( node.IsExist && node.Data != null && node.Data.IsHuman && node.IsLover )
					{
						return node.Data.GetHuman;
					}
				}
			}
			return null;
		}
	}
	
	// 恋人ラベルの文字列
	public string LoversLabel
	{
		get
		{
			if (ListFriends == null) return null;
			// Returns the label of the first friend in list order that is a husband, fiance or
			// lover. A fiance listed earlier wins over a husband listed later.
			foreach (var node in ListFriends) {
				if( node.IsHusband ) return node.MyLabel;
				if( node.IsFiance ) return node.MyLabel;
				if( node.IsLover ) return node.MyLabel;
			}
			return null;
		}
	}
	// 表示設定に応じた名前を返却
	public string AutoName
	{
		get
		{
			// The two full-name settings pass given and family names to the format in opposite
			// orders. The default is the given name only.
			switch ( GameSystem.Instance.SaveDataInfo.NamePlate )
			{
			 case GameSystem.LocalSaveData.NameType.OldFullName: return string.Format( SystemText.FullNameFormat.GetText(), Name, FamilyName );
			 case GameSystem.LocalSaveData.NameType.JapFullName: return string.Format( SystemText.FullNameFormat.GetText(), FamilyName, Name );
			 case GameSystem.LocalSaveData.NameType.FamilyName: return FamilyName;
			 default:
				break;
			}
			return Name;
		}
	}

	// 表示設定に応じた姓名を返却
	public string AutoNameLong
	{
		get
		{
			// Both listed settings put the family name first. Every other setting, including
			// OldFullName, puts the given name first.
			switch ( GameSystem.Instance.SaveDataInfo.NamePlate )
			{
			 case GameSystem.LocalSaveData.NameType.JapFullName: return string.Format( SystemText.FullNameFormat.GetText(), FamilyName, Profile.Name );
			 case GameSystem.LocalSaveData.NameType.FamilyName: return string.Format( SystemText.FullNameFormat.GetText(), FamilyName, Profile.Name );
			 default:
				break;
			}
			return string.Format( SystemText.FullNameFormat.GetText(), Profile.Name, FamilyName );
		}
	}

	public override string PlateName { get { return AutoName; } }

	// 姓を返却
	public string FamilyName
	{
		get { return Profile.FamilyName; }
	}

	// 本名を返さなければならない場合の姓名
	public override string FullName
	{
		get
		{
			return Profile.FullName;
		}
	}


	// 陛下
	private bool isMajesty { get
	{
		// A crowned king, or the spouse of a king once crowned, qualifies, and so does the holder
		// of the former-consort title.
		if ( IsKing && WorldData.SaveData.KingData.IsCoronation ) return true;

		// A spouse of a king who is not yet crowned returns false here, before the title check
		// below.
		var husband = GetHusband;
		if ( husband != null && husband.IsKing )
		{
			if ( WorldData.SaveData.KingData.IsCoronation )
			{	return true;
			}
			return false;
		}

		if ( IsHandTitle( global::JobTitle.Index.KingHusbandOld ) ) return true;			// 旧王配

		return false;
	} }

	// 殿下の称号を持ってるか
	private bool isHighness { get
	{
		// The king, the successor, or the holder of the former-prince title qualifies directly.
		if ( IsKing || WorldData.SaveData.KingData.SuccessorId == ManId || IsHandTitle( global::JobTitle.Index.KingChildOld ) ) return true;	// 旧王子
		// A royal qualifies when unmarried, or when married to the king or the successor.
		if ( IsRoyal )
		{
			var husband = GetHusband;
			if ( husband != null )
			{
				if ( husband.IsKing || WorldData.SaveData.KingData.SuccessorId == husband.ManId ) return true;	// 王族配偶者

			}
			else
			{	// 配偶者がいない王族
				return true;
			}
		}
		return false;
	} }

	// 閣下
	private bool isExcellency { get
	{
		// True only for the current leader, matched by ManId.
		if ( WorldData.Companys.Leaders.Leader != null && WorldData.Companys.Leaders.Leader.ManId == ManId ) return true;

		return false;
	} }

	// 名前を返却
	public override string Name
	{
		get {return Profile.Name;}
	}
	// 赤ん坊の名前を変更
	public bool RenameBaby( string newName )
	{
		return Profile.BabyRename( newName );
	}

	// 婚約フラグ
	public bool IsEngaged
	{
		get { return (GetFiance == null) ? false : true; }
	}

	// 妊娠中フラグ
	public bool IsPregnancy
	{
		get { return chkHumanFlags( humanFlags.Pregnant ); }
	}

	// 乳児保有フラグ
	public bool IsHaveBaby
	{
		get { return chkHumanFlags( humanFlags.HaveBaby ); }
	}


	// 乳児有りに設定
	public void SetHaveBaby()
	{	changeFlag = true;
		setHumanFlags( humanFlags.HaveBaby );

		// Records this character as today's birth.
		WorldData.SaveData.TodayBorn = new ManID( this );	// 今日の分娩者

		updatePermanencyEffect();
		setDisableSimleSavePC();
	}

	// 乳児有りを解除
	public void ClrHaveBaby()
	{	changeFlag = true;
		clrHumanFlags( humanFlags.HaveBaby );

		updatePermanencyEffect();
	}


	// 絶対安静フラグ
	public bool IsCriticalCondition
	{
		get { return chkHumanFlags( humanFlags.Dangerously ); }
	}

	// 絶対安静に設定
	public void SetCriticalCondition()
	{
		setHumanFlags( humanFlags.Dangerously );
		changeFlag = true;
		updatePermanencyEffect();
	}

	// 疲労度と空腹値を指定値に戻す (ProfileData.CurrentCondition / CurrentHunger の値)
	public void ResetCondition( short fatigue, short hunger )
	{
		// Passes the difference to AddFatigue, so the fatigue becomes the target value. Example:
		// now 30, target 10, gives AddFatigue(-20).
		AddFatigue( fatigue - NowFatigue );
		Hungry = hunger;
	}


	// 今日の妊娠フラグ更新
	public static void ResetDailyPregnancy()
	{
		WorldData.SaveData.PregnancyTodayID = 0;
	}


	// 強制帰宅
	public bool IsHomeRestraint
	{
		get
		{
			// In Fomos work areas this always returns false.
			if ( AreaData.IsFomosArea( NowArea ) )
			{	// 仕事場では強制帰宅しない
			}
			else
			if ( IsCriticalCondition || ( IsHaveBaby && (int)WorldData.SaveData.Today.ValueHour >= 2 ) )
			{	// 絶対安静または乳児持ち
				return true;
			}
			return false;
		}
	}

	// 妊娠可能?
	public bool IsEnablePregnancy
	{
		get
		{	
			// Only one pregnancy is allowed per day, and both partners must be free of pregnancy,
			// baby and critical state.
			if ( WorldData.SaveData.PregnancyTodayID != 0 ) return false;
			if ( IsPregnancy || IsHaveBaby || IsCriticalCondition ) return false;
			var husband = GetHusband;
			if ( husband == null ) return false;
			if ( husband.IsPregnancy || husband.IsHaveBaby || husband.IsCriticalCondition ) return false;

			HumanData lady, man;
			if ( IsMale ) { man = this; lady = husband; }
			else { lady = this; man = husband; }

			// When either partner is king, only the woman's two-year check applies. Otherwise the
			// man needs the two-year check and the woman the six-year check.
			if ( IsKing || husband.IsKing ) {
				if ( !lady.IsLifeOver2Year ) return false;
			} else {
				if ( !man.IsLifeOver2Year ) return false;
				if ( !lady.IsLifeOver6Year ) return false;
			}

			return true;
		}
	}


	// エナチャイルド称号保有フラグ
	public bool IsEnaChild
	{
		get { return TestTitles( Titles.EnaChild ); }
	}

	// エナチャイルド称号付与
	public void SetEnaChild()
	{
		// Granting is idempotent: the achievement fires only on the first grant.
		if ( !TestTitles( Titles.EnaChild ) )
		{
			changeFlag = true;
			SetTitles( Titles.EnaChild );

			CompleteAchievement( AchievementData.Kind.EnaChild );
		}
	}


	// ドラゴンスレイヤー称号保有フラグ
	public bool IsDragonSlayer
	{
		get { return TestTitles( Titles.DragonSlayer ); }
	}

	// ドラゴンスレイヤー称号付与
	public void SetDragonSlayer()
	{
		// Unlike SetEnaChild this is unguarded, so each call repeats the history entry, the
		// distribution and the achievement.
		WorldData.SetDisableSimleSavePC() ;	// セーブ不可
		changeFlag = true;
		SetTitles( Titles.DragonSlayer );
		WorldData.History.AddHistoryString( HistoryData.Kind.LoseDragon, FullName, null );
		WorldData.Companys.DistributionByDragonSlayer( this );
		CompleteAchievement( AchievementData.Kind.DragonSlayer );
	}

	// 生年月日で比較
	public static int SortAgeAscendingOrder( HumanData x, HumanData y ){ return y.BirthDay.Value - x.BirthDay.Value; }
	public static int SortAgeDescendingOrder( HumanData x, HumanData y ){ return x.BirthDay.Value - y.BirthDay.Value; }

	// 年配順昇順比較
	public static int SortOlderAscendingOrder( HumanData x, HumanData y ){ return (int)(x.ManId - y.ManId); }
	public static int SortOlderDescendingOrder( HumanData x, HumanData y ){ return (int)(y.ManId - x.ManId); }

	// 素早さ昇順比較
	public static int SortAgilityAscendingOrder( HumanData x, HumanData y ){ return x.AgilityNow - y.AgilityNow; }
	public static int SortAgilityDescendingOrder( HumanData x, HumanData y ){ return y.AgilityNow - x.AgilityNow; }

	// 強さ昇順比較
	public static int SortStrengthAscendingOrder( HumanData x, HumanData y ){ return x.StrengthNow - y.StrengthNow; }
	public static int SortStrengthDescendingOrder( HumanData x, HumanData y ){ return y.StrengthNow - x.StrengthNow; }

	// 精神昇順比較
	public static int SortSpiritAscendingOrder( HumanData x, HumanData y ){ return x.SpiritNow - y.SpiritNow; }
	public static int SortSpiritDescendingOrder( HumanData x, HumanData y ){ return y.SpiritNow - x.SpiritNow; }

	// 今年獲得ジョブポイント昇順比較
	public static int SortJobPointYearAscendingOrder( HumanData x, HumanData y ){ return x.jobPoint.Local - y.jobPoint.Local; }
	public static int SortJobPointYearDescendingOrder( HumanData x, HumanData y ){ return y.jobPoint.Local - x.jobPoint.Local; }

	// 今年ダンジョンポイント昇順比較
	public static int SortExplorePointYearAscendingOrder( HumanData x, HumanData y ){ return x.ExplorePoint.Local - y.ExplorePoint.Local; }
	public static int SortExplorePointYearDescendingOrder( HumanData x, HumanData y ){ return y.ExplorePoint.Local - x.ExplorePoint.Local; }


	/// <summary>
	/// Engagement needs an adult who is single, not a traveler and not in the temple.
	/// </summary>
	public override bool IsCanEngagement { get{ return IsAdult && !IsTraveler && !IsTemple && IsSingle; } }

}
