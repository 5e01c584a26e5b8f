/*
 * Holds HumanData's nested types and several of its methods. These cover the saved form of a
 * scheduled date, a delivery transaction that trades bag items for job points and produced items,
 * enums for relationships, titles and flags, and methods that reconcile relationship and title
 * state. Many members read the static WorldData for humans, profiles, weddings and save slots, so
 * that data must already be loaded. The Wrap properties redirect appearance, name and stats to a
 * saved player slot while wrapSlotNo is non-zero, and use this human's own data otherwise.
 * SaveToStream writes the human's fields after the base class, and nested objects such as
 * CoupleDate write their own data after a presence flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class HumanData : AnimalData
{
	/// <summary>
	/// Serialized form of one scheduled date with another human. The partner is stored by id, and
	/// the HumanData reference is rebuilt on demand, so it never goes into the stream.
	/// </summary>
	[Serializable]
	public class CoupleDate
	{
		/// <summary>
		/// Partner's ManId. A zero id is written alone, without hour or rendezvous.
		/// </summary>
		private uint you;
		[NonSerialized]
		private HumanData hData;
		/// <summary>
		/// hour and rendezvous are stored narrowed to byte and ushort, so GameDate.Hour and
		/// AreaName values must fit those ranges to survive a save and load.
		/// </summary>
		private byte hour;
		private ushort rendezvous;

		/// <summary>
		/// Caches the partner reference directly, so Data needs no lookup for a date built here.
		/// who must be non-null, since its ManId is read.
		/// </summary>
		public CoupleDate(HumanData who, GameDate.Hour when, AreaName rend)
		{
			hData		= who;
			you			= who.ManId;
			hour		= (byte)when;
			rendezvous	= (ushort)rend;
		}

		protected CoupleDate()
		{
			// The save stream is read in the same order SaveToStream writes it: the id first, then
			// hour and rendezvous only when the id is non-zero.
			you = SaveManager.ReadUInt();
			if (you != 0u)
			{
				hour		= SaveManager.ReadByte(false);
				rendezvous	= SaveManager.ReadUShort();
			}
		}

		public uint					Who			{ get { return you; } }
		/// <summary>
		/// Resolves the partner lazily through WorldData.FindHuman on first use after a load. A
		/// null result is not cached, so later reads retry the lookup.
		/// </summary>
		public HumanData			Data		{ get { if (hData == null) { hData = WorldData.FindHuman(Who); }   return hData; } }
		public GameDate.Hour		When        { get { return (GameDate.Hour)hour; } }
		public AreaName				Rendezvous  { get { return (AreaName)rendezvous; } }

		/// <summary>
		/// Writes the id, then hour and rendezvous only for a non-zero id. The protected
		/// constructor reads the same layout, so the two must change together.
		/// </summary>
		public void SaveToStream()
		{
			SaveManager.Write(you);
			if (you != 0u)
			{
				SaveManager.Write(hour);
				SaveManager.Write(rendezvous);
			}
		}

		/// <summary>
		/// Reads the next record from the current SaveManager position. In HumanData's stream that
		/// position comes right after the true presence flag that SaveToStream writes.
		/// </summary>
		public static HumanData.CoupleDate LoadFromStream()
		{
			return new HumanData.CoupleDate();
		}
	}

	public enum DateType
	{
		Unknown,
		Friend,
		Lover,
		Fiance,
		Husband,
		BestFriend,
		Child,
		PriestMaster,
		MikoMaster,
		PriestSlave,
		MikoSlave,
		Bar,
		Alter,
		Home,
		AtriumGarden,
		NiveRock,
		Waterfall,
		LuckTower,
		PublicSpa,
		Ranch,
		Arena1,
		Arena3,
		MyHome,
		InheritStriker,
		DateFishing,
		DatePlant,
		DateMine,
		DateHerb,
	}

	public enum Expression
	{
		Normal,
		Positive,
		Negative,
	}

	public enum Group
	{
		Unknown,
		Royal,
		Temple,
		Knight,
		Striker,
		Gunner,
		Farmer,
		People,
		Traveler,
		School,
	}

	/// <summary>
	/// Carries out a delivery the moment it is constructed. It checks the bag, removes the
	/// delivered items, awards job points and adds any produced items to the bag, then exposes what
	/// went in, what came out and the points gained.
	/// </summary>
	public class ResultDelivery
	{
		private ItemData[] input;
		private List<ItemData> output;
		private int point;

		public ResultDelivery(HumanData man, ItemData[] delivery, WorldData.Tag tag = WorldData.Tag.Delivery)
		{
			bool deficiency = false;

			output = null;
			input = delivery;
			point = 0;

			// All-or-nothing precheck. If the bag holds fewer of any listed item than requested,
			// nothing is removed, ListOutput stays null and Point stays 0.
			foreach (ItemData item in delivery)
			{
				if (man.CountItem(item.Id) < item.Count)
				{
					deficiency = true;	// 足りない！
					break;
				}
			}

			if (deficiency == false)
			{
				output = new List<ItemData>();

				int blastCount = 0, cheeseCount = 0;

				foreach (ItemData item in delivery)
				{
					MasterItem mItem = item.Item;
					// Items with no master record, or whose PointType is not Delivery, are skipped
					// entirely. They pass the precheck but stay in the bag and earn nothing.
					if (mItem != null && mItem.PointType == ItemPointType.Delivery)
					{
						man.AddItem(item.Id, -(item.Count), false);

						// point sums what AddJobPoint returns rather than the raw Point × Count,
						// so any adjustment AddJobPoint applies is reflected in the total.
						if (mItem.Point != 0)
							point += man.AddJobPoint(mItem.Point * item.Count, false);

						// With the default Delivery tag no items are produced. Any other tag turns
						// jars into perfume and counts ids 700 and 701 for the pairing below.
						if (tag != WorldData.Tag.Delivery)
						{
							switch (item.Type)
							{
								// Each jar yields two of one perfume id, chosen by RangeRandom
								// over the array. For example, 3 Jar1 items add 6 of a single
								// normal perfume id.
								case ItemType.Jar1: addOut(man, ItemLabel.NormalPerfumeOut[UnityUtility.RangeRandom(0, ItemLabel.NormalPerfumeOut.Length)], item.Count * 2); break;
								case ItemType.Jar2: addOut(man, ItemLabel.GoodPerfumeOut[UnityUtility.RangeRandom(0, ItemLabel.GoodPerfumeOut.Length)], item.Count * 2); break;
							}

							if (item.Id == 700u)
								blastCount += item.Count;
							else if (item.Id == 701u)
								cheeseCount += item.Count;
						}
					}
				}

				// Items 700 and 701 are paired. The smaller count becomes item 721, and the
				// leftover of the larger becomes item 720. For example, 3 of 700 and 5 of 701 give
				// 3 of 721, leaving 2 of 701 and so 2 of 720. A 4 and 4 split gives 4 of 721 and
				// no 720, and 0 and 5 give only 5 of 720.
				if (blastCount < cheeseCount)
				{
					if (blastCount != 0)
					{
						addOut(man, 721u, blastCount);
						cheeseCount -= blastCount;
						blastCount = 0;
					}
				}
				else if (blastCount > cheeseCount)
				{
					if (cheeseCount != 0)
					{
						addOut(man, 721u, cheeseCount);
						blastCount -= cheeseCount;
						cheeseCount = 0;
					}
				}
				else if (blastCount != 0)
				{
					addOut(man, 721u, blastCount);
					blastCount = cheeseCount = 0;
				}

				// After pairing, at most one of the two counts is non-zero, so the remainder is
				// added once.
				if (blastCount != 0)
				{
					addOut(man, 720u, blastCount);
				}
				else if (cheeseCount != 0)
				{
					addOut(man, 720u, cheeseCount);
				}
			}
		}

		/// <summary>
		/// Collects bag entries of type Jar1 or Jar2 with a positive count. It returns null rather
		/// than an empty array when there are none.
		/// </summary>
		public static ItemData[] GetPefumeIn(HumanData man)
		{
			List<ItemData> list = null;
			foreach (var it in man.bagItemArray)
			{
				if (it.Count > 0 && (it.Type == ItemType.Jar1 || it.Type == ItemType.Jar2))
				{
					if (list == null)
						list = new List<ItemData>();
					list.Add(it);
				}
			}
			return (list == null || list.Count <= 0) ? null : list.ToArray();
		}

		public ItemData[] ListInput { get { return input; } }
		public List<ItemData> ListOutput { get { return output; } }
		public int Point { get { return point; } }

		/// <summary>
		/// Records the produced item and adds it to the bag in one step, so ListOutput matches what
		/// was granted. output must already exist, and the constructor creates it before any call.
		/// </summary>
		private void addOut(HumanData man, uint what, int count)
		{
			ItemData data = new ItemData(what, count);
			output.Add(data);
			man.AddItem(data.Id, data.Count, false);
		}
	}

	/// <summary>
	/// Bit flags combined in one mask and read through TestTitles and SetTitles. A new title needs
	/// an unused power of two.
	/// </summary>
	[Flags]
	public enum Titles
	{
		None			= 0,
		DragonSlayer	= 0x1,
		Hero			= 0x2,
		EnaChild		= 0x4,
		MasterSword		= 0x8,
		MasterAxe		= 0x10,
		MasterGun		= 0x20,
		Leaders			= 0x40,
		SwordMan		= 0x80,
		Warrior			= 0x100,
		Gunner			= 0x200,
		NextSword		= 0x400,
		NextGunner		= 0x800,
		MasterFarmer	= 0x1000,
		BestWorker		= 0x2000,
		MVP				= 0x4000,
		Worker			= 0x8000,
		MasterBishop	= 0x10000,
		Bishop			= 0x20000,
		TopStudent		= 0x40000,
		FishMaster		= 0x80000,
	}

	public enum TitleGroup
	{
		Unknown,
		Fight,
		Job,
		Temple,
		Other,
	}

	public enum Smell
	{
		None,
		Good,
		Bad,
		Hell
	}

	public enum TravelPrice
	{
		Unknown,
		Low,
		Regular,
		High
	}

	/// <summary>
	/// Values are combined bitwise under [Flags], so each must remain a distinct bit.
	/// </summary>
	[Flags]
	private enum humanFlags
	{
		None			= 0,
		HugBaby			= 0x00000001,
		Pregnant		= 0x00000004,
		OutDungeon		= 0x00000008,
		EndVoteM		= 0x00000010,
		WantMarry		= 0x00000020,
		NewPeople		= 0x00000040,
		Dangerously		= 0x00000080,
		DateLeader		= 0x00000200,
		DateChaser		= 0x00000400,
		HaveBaby		= 0x00000800,
		EndVoteF		= 0x00001000,
		Ending			= 0x00002000,
		Migrant			= 0x00004000,
		NewMarryStriker	= 0x00008000,
	}

	[NonSerialized]
	private static Dictionary<DateType, List<AreaName>> datePurpose = null;
	[NonSerialized]
	private static uint[] listBlastFurmaceIn	= new uint[] { 700u, 701u };
	[NonSerialized]
	private static uint[] listMatureCheeseIn	= new uint[] { 920u, 921u };
	[NonSerialized]
	private static uint[] listStockAppleIn		= new uint[] { 940u, 941u };

	private static readonly uint[] starFaces	= new uint[] { 2424u, 2425u, 2426u };

	[NonSerialized]
	private static ScheduleSystem.EventLabel[] gayaChild = new ScheduleSystem.EventLabel[] { ScheduleSystem.EventLabel.Graduation, ScheduleSystem.EventLabel.Admission, ScheduleSystem.EventLabel.School };
	[NonSerialized]
	private static ScheduleSystem.EventLabel[] gayaAdult = new ScheduleSystem.EventLabel[] {	ScheduleSystem.EventLabel.MarriagePartA,
																								ScheduleSystem.EventLabel.FarmerFestival,
																								ScheduleSystem.EventLabel.StarDay,
																								ScheduleSystem.EventLabel.NewYear,
																								ScheduleSystem.EventLabel.OpenDDCup,
																								ScheduleSystem.EventLabel.DragonDropCup1,
																								ScheduleSystem.EventLabel.DragonBattle1,
																								ScheduleSystem.EventLabel.OpenKnight,
																								ScheduleSystem.EventLabel.KnightCup1,
																								ScheduleSystem.EventLabel.OpenChoose,
																								ScheduleSystem.EventLabel.ChooseCup1,
																								ScheduleSystem.EventLabel.Contest,
																								ScheduleSystem.EventLabel.DragonSlayer,
																								ScheduleSystem.EventLabel.OpenStrikersLeague,
																								ScheduleSystem.EventLabel.StrikersLeague1,
																								ScheduleSystem.EventLabel.Festival1 };

	/// <summary>
	/// Reconciles an adult's spouse and fiance records with each other and with the wedding
	/// schedule. With a husband present, only the friend-rank promotion runs. Without one, the
	/// scheduled partner from WorldData.WeddingSchedules is compared with this human's fiance and
	/// that fiance's own fiance. A mismatch cancels the affected weddings, and a consistent pair
	/// returns unchanged.
	/// </summary>
	public void RecoverSpouseFriendRank()
	{
		if (IsAdult)
		{
			// まだ既婚者じゃなかった
			HumanData hData = GetHusband;

			if (hData != null)
			{
				// コイツの親友一覧に結婚相手がいた！
				if (ListFriends != null)
				{
					// When an existing friend record ranks below Husband, it is promoted to
					// Husband, and both sides' date reservations are cleared so no stale dates
					// remain.
					int index = FindFriendIndex(hData.ManId);

					// A negative index means the spouse is not in the friend list, and nothing
					// changes.
					if (index >= 0)
					{
						FriendRank rank = ListFriends[index].Rank;
						if (rank < FriendRank.Husband)
						{
							ListFriends[index].ChangeFriendRank(rank, FriendRank.Husband);
							cleanDateReserve(hData);
							hData.cleanDateReserve(this);
						}
					}
				}
			}
			else
			{
				// もしかして婚約者がいるんじゃないか？
				WeddingData.Info info = WorldData.WeddingSchedules.Find(this);
				// Both sides of the schedule entry must be known, otherwise no recovery is
				// attempted.
				if (info != null && info.Female != null && info.Male != null)
				{
					HumanData bItem = null;
					
					// bItem is the other party in the scheduled wedding, found by matching this
					// human's sex and id. If neither side matches, nothing is done.
					if (IsFemale && info.Female.ManId == ManId)
						bItem = info.Male;
					else if (IsMale && info.Male.ManId == ManId)
						bItem = info.Female;

					if (bItem != null)
					{
						HumanData fData = GetFiance;
						if (fData != null)
						{
							// 婚約者がいた！ふつうに結婚してましたよみたいなフラグ復帰な

							HumanData gData = fData.GetFiance;
							// Both sides have a fiance. Records that match in both directions keep
							// the engagement, and anything else cancels the scheduled wedding and
							// both fiance links.
							if (gData != null)
							{
								if (fData.ManId == bItem.ManId && gData.ManId == ManId)
								{
									return;	// それでも恋人記録が一致してたので婚約中は保持！
								}
								else
								{
									// やべ、、恋人記録が変です、、、どこでバグったんやコレ、、、一旦、、全部まっさらにするしかねえ、、
									WorldData.WeddingSchedules.CancelWedding(info.Male, info.Female);
									WorldData.WeddingSchedules.CancelWedding(this, fData);
									WorldData.WeddingSchedules.CancelWedding(gData, gData.GetFiance);
								}
							}
							else
							{
								// The fiance has no fiance link back. If that fiance is already
								// married, only the scheduled wedding is cancelled.
								HumanData hHusbend = fData.GetHusband;
								if (hHusbend != null)
								{
									WorldData.WeddingSchedules.CancelWedding(info.Male, info.Female);
								}
								else
								{
									// A fiance other than the scheduled partner cancels both the
									// schedule entry and this engagement.
									if (fData.ManId != bItem.ManId)
									{
										WorldData.WeddingSchedules.CancelWedding(info.Male, info.Female);
										WorldData.WeddingSchedules.CancelWedding(this, fData);
									}
									else
									{
										// 家庭内別居です
										if (ListFriends[0].Rank == FriendRank.Fiance)
										{
											// The first friend entry is demoted to OldLover, then
											// SetFiance is called again. On success both sides'
											// date reservations are cleared, and on failure the
											// scheduled wedding is cancelled.
											ListFriends[0].ChangeFriendRank(FriendRank.Fiance, FriendRank.OldLover);
											if (SetFiance(fData))
											{
												cleanDateReserve(fData);
												fData.cleanDateReserve(this);
											}
											else
											{
												WorldData.WeddingSchedules.CancelWedding(info.Male, info.Female);
											}
										}
										else
										{
											WorldData.WeddingSchedules.CancelWedding(info.Male, info.Female);
										}
									}
								}
							}
						}
						else
						{
							// 破局したけど一応婚約状態にしておく
							if (SetFiance(bItem))
							{
								cleanDateReserve(bItem);
								bItem.cleanDateReserve(this);
							}
							else
							{
								// どうしても婚約でけへんので終わり！
								WorldData.WeddingSchedules.CancelWedding(info.Male, info.Female);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Grants the Warrior title to a living, non-traveller adult who lacks it. The title is given
	/// when they are a striker, when IsStrikerHome holds, or when a parent or brother is a striker
	/// and patriarch of the Strikers company. It returns at the first match and otherwise leaves
	/// titles unchanged.
	/// </summary>
	public void RecoverWarriorTitle()
	{
		if (IsAdult && IsLiving && IsTraveler == false && TestTitles(Titles.Warrior) == false)
		{
			// インしててならしてない可能性があるのを調べる
			if (IsStriker)
			{
				// 現役
				SetTitles(Titles.Warrior);
			}
			else if (IsStrikerHome)
			{
				// 本部開催中
				SetTitles(Titles.Warrior);
			}
			else if (Profile.Parents != null && Profile.Parents.Count > 0)
			{
				// アウトしてて継承したかも知れない状態と思われ
				ProfileData data;
				foreach (uint pId in Profile.Parents)
				{
					// Profiles without a LifeData human are skipped.
					if ((data = WorldData.FindProfile(pId)) != null)
					{
						HumanData pData = data.LifeData;
						if (pData != null && pData.IsStriker && WorldData.Companys.Strikers.IsPatriarch(pData))
						{
							SetTitles(Titles.Warrior);
							return;
						}
					}
				}

				// Brothers are checked only when the profile lists at least one parent, since this
				// block sits inside the parents branch.
				if (Profile.Brothers != null && Profile.Brothers.Count > 0)
				{
					foreach (uint bId in Profile.Brothers)
					{
						if ((data = WorldData.FindProfile(bId)) != null)
						{
							HumanData bData = data.LifeData;
							if (bData != null && bData.IsStriker && WorldData.Companys.Strikers.IsPatriarch(bData))
							{
								SetTitles(Titles.Warrior);
								return;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the dye's EffectValue as a colour. A zero value on a human who is not old falls back
	/// to OriginalHairColor, an old human keeps 0, and a null item gives 0.
	/// </summary>
	private int getDyeColor(MasterItem what)
	{
		if (what != null)
		{
			int color = (int)what.EffectValue;
			if (color == 0 && IsOld == false)
				color = OriginalHairColor;
			return color;
		}
		return 0;
	}

	public override byte					WrapSlotNo		{ get { return wrapSlotNo; } }
	/// <summary>
	/// Fetches the slot from WorldData.SaveData on every read. Each Wrap property below uses this
	/// human's own value when the result is null.
	/// </summary>
	public SaveInfo.SlotPC					wrapSlotPC		{ get { return (wrapSlotNo > 0) ? WorldData.SaveData.GetSlotPC(wrapSlotNo) : null; } }
	public SaveInfo.SlotPC					WrapSlotPC		{ get { return wrapSlotPC; } }
	public void SetWrapSlotPC(byte slotNo)
	{
		// Only a non-zero slot that is not empty is kept. Any other input stores 0, which turns
		// wrapping off.
		wrapSlotNo = (slotNo > 0 && WorldData.SaveData.IsEmptySlot(slotNo) == false) ? slotNo : (byte)0;
	}
	public void ResetWrapSlotPC() { SetWrapSlotPC(0); }
	public override bool					IsWrapSlotPC	{ get { return wrapSlotNo > 0; } }
	public override string					WrapName		{ get { return (wrapSlotPC != null) ? wrapSlotPC.Prof.Name : Name; } }
	public override string					WrapFullName
	{
		get
		{
			return (wrapSlotPC != null) ? string.Format(SystemTextExt.GetText(SystemText.FullNameFormat), wrapSlotPC.Prof.Name, wrapSlotPC.Prof.CurFamilyData.Name) : FullName;
		}
	}

	/// <summary>
	/// A wrapped slot with no job reports Group.Unknown rather than this human's Company.
	/// </summary>
	public Group							WrapCompany		{ get { return (wrapSlotPC != null) ? ((wrapSlotPC.Job == null) ? Group.Unknown : wrapSlotPC.Job.Group) : Company; } }

	public bool								WrapIsAdult		{ get { return (wrapSlotPC != null) ? wrapSlotPC.Prof.IsAdult : IsAdult; } }
	public bool								WrapIsMale		{ get { return (wrapSlotPC != null) ? wrapSlotPC.Prof.IsMale : IsMale; } }

	public AccessoryData					WrapAccessory	{ get { return (wrapSlotPC != null) ? wrapSlotPC.Accessory : accessoryData; } }
	public AppearanceData					WrapAppearance	{ get { return (wrapSlotPC != null) ? wrapSlotPC.Appearance : Appearance; } }

	public ProfileData.FaceBaseType			WrapFaceBaseType { get { return (wrapSlotPC != null) ? wrapSlotPC.Prof.GetFaceBaseType : GetFaceBaseType; } }
	public ProfileData.FacePartsType		WrapFacePartsType { get { return (wrapSlotPC != null) ? wrapSlotPC.Prof.GetFacePartsType : GetFacePartsType; } }

	public override AnimalData.Param		WrapParam(AnimalData.ParamCode code) { return (wrapSlotPC != null) ? wrapSlotPC.GetParam(code) : GetParam(code); }
	public override int						WrapAgilityNow { get { return WrapParam(AnimalData.ParamCode.Agility).Now; } }
	public override int						WrapStrengthNow { get { return WrapParam(AnimalData.ParamCode.Strength).Now; } }
	public override int						WrapSpiritNow { get { return WrapParam(AnimalData.ParamCode.Spirit).Now; } }

	public string							WrapBaseName	{ get { return (wrapSlotPC != null) ? wrapSlotPC.Prof.ModelBaseName : Profile.ModelBaseName; } }
	public uint								WrapCostumeId	{ get { return (wrapSlotPC != null) ? wrapSlotPC.CostumeId : ViewCostumeId; } }
	/// <summary>
	/// Model and texture fall back to this human's own names when the slot has no costume, even
	/// while wrapped.
	/// </summary>
	public string							WrapModelName	{ get { return (wrapSlotPC != null && wrapSlotPC.Costume != null) ? wrapSlotPC.Costume.ModelName(this) : ModelName; } }
	public string							WrapTextureName	{ get { return (wrapSlotPC != null && wrapSlotPC.Costume != null) ? wrapSlotPC.Costume.TextureName(this) : TextureName; } }

	public PersonalityData					WrapPersonality	{ get { return (wrapSlotPC != null) ? wrapSlotPC.Personality : Personality; } }
	public override EnchantData				WrapEnchant		{ get { return (wrapSlotPC != null) ? wrapSlotPC.Enchant : Enchant; } }

	/// <summary>
	/// Encodes weapon stance and attribute as a layer from 1 to 9: one-hand 1–3, two-hand 4–6 and
	/// dual wield 7–9, ordered Slash, Blow, Shoot within each. A two-hand Blow weapon gives 5. No
	/// weapon, or any other stance or attribute, gives 0.
	/// </summary>
	public override int						WeaponLayer
	{
		get
		{
			WeaponData weapon = Weapon;

			if (weapon.IsExist)
			{
				switch (weapon.Stance)
				{
					case WeaponStance.OneHand:
						switch (weapon.Attribute)
						{
							case WeaponAttribute.Slash:	return 1;
							case WeaponAttribute.Blow:	return 2;
							case WeaponAttribute.Shoot:	return 3;
						}
						break;
					case WeaponStance.TwoHand:
						switch (weapon.Attribute)
						{
							case WeaponAttribute.Slash:	return 4;
							case WeaponAttribute.Blow:	return 5;
							case WeaponAttribute.Shoot:	return 6;
						}
						break;
					case WeaponStance.DuelWield:
						switch (weapon.Attribute)
						{
							case WeaponAttribute.Slash:	return 7;
							case WeaponAttribute.Blow:	return 8;
							case WeaponAttribute.Shoot:	return 9;
						}
						break;
				}
			}

			return 0;
		}
	}

	/// <summary>
	/// Applies to non-players only. When the hand is not already holding an amulet, it puts the
	/// best bag amulet in hand and returns true. False means nothing changed.
	/// </summary>
	public bool SelectAmulet()
	{
		if (IsPlayer == false)
		{
			ItemData item = HandItem;
			if (item.IsAmulet == true)
				return false;

			List<ItemData> amuletList = FindBagItemList(f => f.IsAmulet);
			if (amuletList != null && amuletList.Count > 0)
			{
				amuletList.Sort(amuletSelectSortFunc);
				SetHandItem(amuletList[0], true);
				return true;
			}
		}
		return false;
	}
	public bool RemoveHandAmulet()
	{
		if (IsPlayer == false && HandItem.IsAmulet)
		{
			RemoveHandItem(true);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Orders amulets by higher EffectValue first, then larger Count, then the id difference.
	/// SelectAmulet takes the first entry.
	/// </summary>
	private static int amuletSelectSortFunc(ItemData x, ItemData y)
	{
		float a = y.EffectValue - x.EffectValue;
		if (a != 0f)
			return (a > 0) ? 1 : -1;
		int b = y.Count - x.Count;
		return (b != 0) ? b : (int)(y.Id - x.Id);
	}

	/// <summary>
	/// Performs one gather action for a gather tag. Fatigue is charged before the lottery, so a
	/// lottery id of 0 or a missing record still spends it and returns ItemData.None. Only the
	/// TestFatigueByGather check avoids the cost.
	/// </summary>
	public ItemData Gather(WorldData.Tag tag)
	{
		if (WorldData.IsGatherTag(tag))
		{
			if (TestFatigueByGather)
				return ItemData.None;

			// Costs 5% of MaxFatigue with integer division, never less than 1. MaxFatigue 100
			// costs 5, 30 costs 1, and 10 gives 0, which is raised to 1.
			int addValue = MaxFatigue * 5 / 100;
			if (addValue <= 0)
				addValue = 1;
			AddFatigue(addValue);

			uint itemLotteryId = 0;
			// HitOrMiss(0) is rolled once and used both to pick the lottery table and to show the
			// light-bulb emotion below.
			bool HitOrMiss = this.HitOrMiss(0);

			switch (tag)
			{
				// Wearing the striker costume for mining, or the gunner costume for herbs, selects
				// a different lottery.
				case WorldData.Tag.Mine:
					if (IsStrikerCostume)
						itemLotteryId = ZoneData.GetMineItemLotteryId(NowArea, HitOrMiss, IsAdult, true);
					else
						itemLotteryId = ZoneData.GetMineItemLotteryId(NowArea, HitOrMiss, IsAdult, false);
					break;

				case WorldData.Tag.Herb:
					if (IsGunnerCostume)
						itemLotteryId = ZoneData.GetHerbItemLotteryId(NowArea, HitOrMiss, IsAdult, true);
					else
						itemLotteryId = ZoneData.GetHerbItemLotteryId(NowArea, HitOrMiss, IsAdult, false);
					break;

				case WorldData.Tag.StarFlower:
					itemLotteryId = ZoneData.GetStarFlowerItemLotteryId();
					break;

				// Kitchen, Loom, MakePerfume, Plant and any other gather tag all draw from the
				// plant lottery.
				case WorldData.Tag.Kitchen:
				case WorldData.Tag.Loom:
				case WorldData.Tag.MakePerfume:
				case WorldData.Tag.Plant:
				default:
					itemLotteryId = ZoneData.GetPlantItemLotteryId(NowArea, HitOrMiss, IsAdult);
					break;
			}

			if (itemLotteryId > 0u)
			{
				MasterItemLottery record = Master.GetItemLotteryResult(itemLotteryId);
				if (record != null)
				{
					ItemData result = new ItemData(record.ItemId, record.Num);

					if (IsPlayer)
					{
						if (result.Id == 560u)
							WorldData.Achievement.UpdateCount(AchievementData.Condition.Dada, 1);
						else if (result.IsInsect)
							WorldData.Achievement.UpdateCount(AchievementData.Condition.Insect, 1);
					}

					// The result is both added to the bag and placed in hand.
					AddItem(result);
					SetHandItem(result, true);

					// A Striker mining or a Gunner picking herbs earns the company-specific job
					// point type. Tags not listed here award no job point.
					switch (tag)
					{
						case WorldData.Tag.Mine:
							if (Company == HumanData.Group.Striker)
								AddJobPoint(JobPointData.Type.MineStriker);
							else
								AddJobPoint(JobPointData.Type.Mine);
							if (IsPlayer)
								WorldData.Achievement.UpdateCount(AchievementData.Condition.Mine, 1);
							break;
						case WorldData.Tag.Herb:
							if (Company == HumanData.Group.Gunner)
								AddJobPoint(JobPointData.Type.HerbGunner);
							else
								AddJobPoint(JobPointData.Type.Herb);
							if (IsPlayer)
								WorldData.Achievement.UpdateCount(AchievementData.Condition.PickHerb, 1);
							break;
						case WorldData.Tag.Plant:
							AddJobPoint(JobPointData.Type.Plant);
							if (IsPlayer)
								WorldData.Achievement.UpdateCount(AchievementData.Condition.PickGrass, 1);
							break;
						case WorldData.Tag.StarFlower:
							AddJobPoint(JobPointData.Type.StarFlower);
							break;
					}

					if (IsView && HitOrMiss)
						TalkData.AddEmotionEffect(this, TalkData.EmotionCode.LightBulb, false);

					// Event points scale with the gathered count: 3 items worth 2 each add 6.
					if (IsPlayer && result.Count > 0 && result.EventPoint > 0)
					{
						AddEventPoint(result.Count * result.EventPoint);
					}

					return result;
				}
			}
		}

		return ItemData.None;
	}

	/// <summary>
	/// Banks event points only for the player, only for a positive amount, and only while the
	/// current limited event is a job event in its holding period. It then stores the points
	/// locally, starts AreaController's point request and saves the player. The return value tells
	/// whether all of this happened.
	/// </summary>
	public bool AddEventPoint(int point)
	{
		if (point > 0 && IsPlayer)
		{
			MasterLimitedEvent record = Master.GetLimitedEventRecord();
			if (record != null && record.IsJob && record.IsHoldingPeriod)
			{
				GameSystem.Instance.SaveLocalEventPoint(point);
				AreaController.Instance.StartEnablePointRequest();
				WorldData.SavePC(true, false);
				return true;
			}
		}
		return false;
	}

	public bool StartInterior()
	{
		return setActionData(ActionData.ActionCode.Interior, this, AreaName.unknown);
	}

	/// <summary>
	/// IsGaveCostume set here is the flag RetrieveEquips checks before clearing a non-player's
	/// costume.
	/// </summary>
	public void MarkEquippedAsGiven()
	{
		if (IsEquipCostume)		IsGaveCostume	= true;
		if (IsEquipGlass)		IsGaveGlass		= true;
		if (IsEquipShoulder)	IsGaveShoulder	= true;
		if (IsEquipHead)		IsGaveHead		= true;
		if (IsEquipHip)			IsGaveHip		= true;
	}

	/// <summary>
	/// True only for a non-player whose ManId matches the player's recorded dead player while
	/// IsDeadViewPC is set.
	/// </summary>
	public bool IsDeadPC
	{
		get
		{
			if (IsPlayer == false)
			{
				HumanData playerData = WorldData.PlayerData;
				if (playerData != null && playerData.IsDeadViewPC)
				{
					HumanData deadHuman = playerData.GetDeadPlayer;
					if (deadHuman != null && deadHuman.ManId == ManId)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
	
	public override bool SaveToStream()
	{
		// The write order here must match the read order in the constructor used by LoadHumanFromStream.
		// Each optional block is preceded by a bool presence flag.
		if (base.SaveToStream())
		{
			SaveManager.Write(sum);
			SaveManager.Write(phFlags);
			SaveManager.Write(life);
			SaveManager.Write(peopleDays);
			SaveManager.Write(afterDateMan);
			SaveManager.Write(countLover);
			SaveManager.Write(brokenHeart);
			SaveManager.Write(Money);
			SaveManager.Write(hcg);
			SaveManager.Write(companyRank);
			SaveManager.Write(flgT);
			SaveManager.Write(dateMode);
			SaveManager.Write(mySmell);
			SaveManager.Write(wantDungeon);
			SaveManager.Write(leftMotyuDays);
			SaveManager.Write(wrapSlotNo);

			SaveManager.Write(bagItems);
			SaveManager.Write(equipItem);

			SaveManager.Write(dungeonMember);

			if (tomorrowDate != null)
			{
				SaveManager.Write(true);
				tomorrowDate.SaveToStream();
			}
			else
			{
				SaveManager.Write(false);
			}

			if (todayDate != null)
			{
				SaveManager.Write(true);
				todayDate.SaveToStream();
			}
			else
			{
				SaveManager.Write(false);
			}

			if (questData != null)
			{
				SaveManager.Write(true);
				questData.SaveToStream();
			}
			else
			{
				SaveManager.Write(false);
			}

			SaveManager.Write(deadPlayer);

			if (jobPoint != null)
			{
				SaveManager.Write(true);
				jobPoint.SaveToStream();
			}
			else
			{
				SaveManager.Write(false);
			}

			if (explorePoint != null)
			{
				SaveManager.Write(true);
				explorePoint.SaveToStream();
			}
			else
			{
				SaveManager.Write(false);
			}

			if (schoolPoint != null)
			{
				SaveManager.Write(true);
				schoolPoint.SaveToStream();
			}
			else
			{
				SaveManager.Write(false);
			}

			if (matchPointLocal != null)
			{
				SaveManager.Write(true);
				matchPointLocal.SaveToStream();
			}
			else
			{
				SaveManager.Write(false);
			}

			if (matchPointTotal != null)
			{
				SaveManager.Write(true);
				matchPointTotal.SaveToStream();
			}
			else
			{
				SaveManager.Write(false);
			}

			SaveManager.Write(talentsData);
			SaveManager.Write(personality);
			SaveManager.Write(jobTitle);
			SaveManager.Write(accessoryData);
			SaveManager.Write(costumeData);
			SaveManager.Write(endLicenceCostume);

			SaveManager.Write(dungeonLeader);
			return true;
		}

		// When the base class save fails, no HumanData fields are written and false is returned.
		return false;
	}

	/// <summary>
	/// Builds a human through the parameterless constructor, in the same way
	/// CoupleDate.LoadFromStream does.
	/// </summary>
	public static HumanData LoadHumanFromStream()
	{
		return new HumanData();
	}

	public MasterFortune		CurrentFortune	{ get { return curFortune; } set { curFortune = value; } }
	/// <summary>
	/// True only while a fishing action is running and not yet finished.
	/// </summary>
	public bool					IsActionFishing	{ get { return actionData != null && actionData.IsFinished == false && actionData.Action == ActionData.ActionCode.Fishing; } }

	/// <summary>
	/// Applies to non-players only. It removes each accessory for which IsGiveAccessoryPC holds,
	/// and resets the costume to id 0 when IsGaveCostume is set.
	/// </summary>
	public void RetrieveEquips()
	{
		if (IsPlayer == false)
		{
			retrieveAccessory(AccessoryType.Glass);
			retrieveAccessory(AccessoryType.Head);
			retrieveAccessory(AccessoryType.Hip);
			retrieveAccessory(AccessoryType.Shoulder);
			
			if (IsGaveCostume)
				SetCostume(0u);
		}
	}

	private void retrieveAccessory(AccessoryType aType)
	{
		if (IsGiveAccessoryPC(aType))
			RemoveAccessory(aType);
	}
}
