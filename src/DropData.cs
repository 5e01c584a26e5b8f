/*
 * Keeps every item placed in the world as a DropInfo entry in one list, and offers store, pick-up,
 * eat, buy and cleanup operations on that list. Store methods check capacity through
 * isStoreEnable, take the item out of the character's inventory and append an entry. Removal
 * methods find an entry by point and usually kind, give the item or its effect to a character,
 * then delete the entry. Methods that edit the list set changed, and most call Save at once when
 * the item's category is 2 or above. Search criteria reach the List predicates through instance
 * fields such as findArea, findKind and findPoint, which each caller sets just before calling
 * Find, FindAll or RemoveAll. Save and Load handle the drop list followed by the incubator data in
 * one file.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class DropData
{

	//--【Public】enum型 ---------------------------------
	public enum Kind {	// ドロップ種類
		/// <summary>
		/// The numeric values are persisted as one byte per entry by DropInfo.SaveToStream, so
		/// reordering or inserting members changes how existing saves decode.
		/// </summary>
		Normal = 0, 	// 通常
		Poo, 			// 探索用
		Feed, 			// ラダ用
		Food, 			// 食べ物
		Bazaar, 		// 市場売場
		Seed, 			// 種
		Delivery, 		// 麦
		Interior, 		// インテリア
	}


	//--【Public】クラス ---------------------------------
	[Serializable]
	public class DropInfo
	{
		/// <summary>
		/// An itemId of 0 marks an empty entry: SaveToStream then writes only that 0, and LoadFromStream
		/// returns null for it.
		/// </summary>
		private	uint	itemId = 0;		// 対象アイテム
		/// <summary>
		/// Not serialized, so after the object-format load in DropData.Load this starts unset, and
		/// the Item getter rebuilds it from itemId on first use.
		/// </summary>
		[NonSerialized]
		private	ItemData item;	// アイテム
		private	uint	owner = 0;		// 出現者
		private	GamePoint	point = null;	// 出現ポイント
		private	GameDate	date = null;	// 出現日
		/// <summary>
		/// Kept as a byte so the stream format writes one byte; the Kind property casts it back to
		/// the enum.
		/// </summary>
		private	byte	kind = 0;		// ドロップ種類

		/// <summary>
		/// The stored point is a new GamePoint built from where. When where is flagged as a random
		/// point, only that new point is randomized, so the stored position can differ from the
		/// caller's. The date is rebuilt from when.Value.
		/// </summary>
		public DropInfo(uint what, uint who, GamePoint where, GameDate when, Kind iniKind = Kind.Normal)
		{ 
			itemId = what;
			owner = who;
			point = new GamePoint(where);
			if (where.IsRandomPoint) {
				point.Random();
			}
			date = new GameDate(when.Value);
			kind = (byte)iniKind;
		}

		public uint ItemId
		{
			get { return itemId; }
		}
		
		public ItemData Item // アイテム情報
		{
			get {
				// Lazily builds an ItemData for itemId with a quantity of 1 whenever the cached
				// one does not exist. This covers entries restored by the object-format load,
				// where the field was not serialized.
				if (item.IsExist == false) {
					item = new ItemData(itemId, 1);
				}
				return item;
			}
		}
		
		public uint	Owner
		{
			get { return owner; }
		}

		public GamePoint Point
		{
			get { return point; }
		}

		public void ChangePoint(GamePoint pos)
		{
			point = new GamePoint(pos);
		}
		
		public GameDate Date 
		{
			get { return date; }
		}

		public Kind Kind 
		{
			get { return (Kind)kind; }
		}

		public bool IsGibble
		{
			get {
				// Linear scan: true as soon as itemId appears in ItemLabel.Gibbles, false for an
				// empty table.
				foreach (uint it in ItemLabel.Gibbles) {
					if (it == itemId) {
						return true;
					}
				}
				return false;
			}
		}

		public bool IsInterior
		{
			get { return (Kind == Kind.Interior); }
		}
		
		public bool IsEat(AnimalData mob)
		{
			// Each tribe eats exactly one kind: Imu eats Normal drops, Lada eats Feed, Human eats
			// Food. Any other tribe or kind gives false.
			switch (mob.Tribe) {
			case AnimalData.TribeCode.Imu:
				if (Kind == Kind.Normal) {
					return true;
				}
				break;
			case AnimalData.TribeCode.Lada:
				if (Kind == Kind.Feed) {
					return true;
				}
				break;
			case AnimalData.TribeCode.Human:
				if (Kind == Kind.Food) {
					return true;
				}
				break;
			}
			return false;
		}

		public bool IsBuy(AnimalData mob, Kind need, bool buy)
		{
			// Buyable only when the entry's kind equals need and the mob is of the Human tribe.
			// Bazaar needs the harvest day and an existing shop man. Seed needs the wheat-plant
			// day. Delivery needs the wheat-crop day and a farmer costume.
			if (Kind == need) {
				switch (mob.Tribe) {
				case AnimalData.TribeCode.Human:
					switch (Kind) {
					case Kind.Bazaar:
						if (WorldData.SaveData.Today.IsHarvestDay) {	// 麦収穫日
							HumanData shop = WorldData.Companys.Farmers.ShopMan;
							if (shop != null) {
								// The money check runs only when buy is true and the buyer is a
								// human other than the shop man, so the shop man and price queries
								// always pass.
								if (buy) {
									if (mob.IsHuman && mob.GetHuman.ManId != shop.ManId) {
										// Compares against the base Item.Price; BuyBazaar checks
										// money again against the marked-up value from GetPrice.
										if (mob.GetHuman.Money < Item.Price) {	// 購入金が無い
											return false;
										}
									}
								}
								return true;
							}
						}
						break;
					case Kind.Seed:
						if (WorldData.SaveData.Today.IsWheatPlantDay) {	// 麦まき日
							return true;
						}
						break;
					case Kind.Delivery:
						if (WorldData.SaveData.Today.IsWheatCropDay) {	// 麦出荷日
							if (mob.GetHuman.IsFarmerCostume) {	// 農夫
								return true;
							}
						}
						break;
					}
					break;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the price, 0, or -1 when the item does not exist or the kind and day do not
		/// match. On the harvest day a Bazaar item is free for the shop man and costs 1.5 times the
		/// base price for others. A Seed on the plant day costs 1.5 times the base price. Example:
		/// base 7 gives 10.5, truncated by the int cast to 10; base 10 gives 15.
		/// </summary>
		public int GetPrice(HumanData man)
		{
			ItemData item = Item;
			if (item.IsExist) {
				switch (Kind) {
				case Kind.Bazaar:
					if (WorldData.SaveData.Today.IsHarvestDay) {
						if (WorldData.Companys.Farmers.IsShopMan(man.AnimalId)) {	// 売り側
							return 0;
						} else {
							return (int)((float)item.Price * 1.5f);
						}
					}
					break;
				case Kind.Seed:
					if (WorldData.SaveData.Today.IsWheatPlantDay) {	// 麦まき日
						return (int)((float)item.Price * 1.5f);
					}
					break;
				}
			}
			return -1;
		}

		public bool TestTableFood(HumanData man)
		{
			// The area test uses == on the area values, unlike the IsEqual calls elsewhere in this
			// file.
			if (man != null && Point.Area == man.NowArea) {
				if (Kind == Kind.Food) {
					ItemData item = Item;
					// Adults need the Adult flag and children the Child flag on the master item. A
					// human who is neither gets false.
					if (man.IsAdult) {
						if (item.Item.TestFlag(MasterItem.Flags.Adult)) {
							return true;
						}
					} else if (man.IsChild) {
						if (item.Item.TestFlag(MasterItem.Flags.Child)) {
							return true;
						}
					}
				}
			}
			return false;
		}

		//--------------------------------------------------------
		public void SaveToStream()
		{
			// The record layout is itemId, kind byte, owner, a bool saying whether a point
			// follows, the point, then the date. An empty entry writes only a single 0, which
			// LoadFromStream reads as its item id.
			if (itemId != 0) {
				SaveManager.Write(itemId);				// ドロップしているアイテムＩＤ
				SaveManager.Write(kind);				// ドロップしている種類
				SaveManager.Write(owner);				// ドロップした人のＩＤ
				if (point != null) {
					SaveManager.Write(true);
					point.SaveToStream();						// 座標
				} else {
					SaveManager.Write(false);
				}
				SaveManager.Write(date);				// ドロップした日
			} else {
				SaveManager.Write((uint)0);
			}
		}

		/// <summary>
		/// Reads the fields in the same order SaveToStream writes them, so the two must be changed
		/// together.
		/// </summary>
		public static DropInfo LoadFromStream()
		{
			uint what = SaveManager.ReadUInt();
			if (what != 0) {
				uint itemId = what;
				Kind iniKind = (Kind)SaveManager.ReadByte();
				uint who = SaveManager.ReadUInt();
				GamePoint where;
				// The bool written before the point decides whether GamePoint.LoadFromStream is
				// called, which keeps the stream aligned when no point was saved.
				if (SaveManager.ReadBool()) {
					where = GamePoint.LoadFromStream();
				} else {
					where = null;
				}
				GameDate when = SaveManager.ReadGameDate();

				return new DropInfo(what, who, where, when, iniKind);
			}
			return null;
		}
	}


	//--【Private】変数 ---------------------------------
	private		List<DropData.DropInfo>	listDrops = null; // ドロップ情報一覧
	/// <summary>
	/// Dirty flag read by IsChanged. A new instance starts true, so the first Save(false) writes
	/// even an empty list.
	/// </summary>
	[NonSerialized]
	private		bool	changed = false;


	//--【コンストラクタ】 ---------------------------------
	public DropData()
	{ 
		listDrops = new List<DropData.DropInfo>();
		changed = true;
	}

	//--【プロパティ】 ---------------------------------
	public List<DropInfo> ListDrops
	{
		get { return listDrops; }
	}

	/// <summary>
	/// Counts drops of every kind in the area named by WorldData.LoadCurrentAreaName, not only in
	/// the player's area.
	/// </summary>
	public int DropCount
	{
		get {
			if (listDrops != null) {
				List<DropInfo> list = List(WorldData.LoadCurrentAreaName, false);
				if (list != null) {
					return list.Count;
				}
			}
			return 0;
		}
	}

	public bool IsChanged
	{
		// Incubator data is written into the same file by Save, so an incubator change alone also
		// makes the drop file dirty.
		get { return (changed || WorldData.IncubatorDatas.IsChange); }
	}

	private static string fileNameDrop
	{
		get {
			return WorldData.GetSaveFileName(WorldData.SaveFileName.Drops);
		}
	}

	/// <summary>
	/// The cap on all drops. isStoreEnable counts interior and non-interior drops separately
	/// against it.
	/// </summary>
	private int limitTotalDrop
	{
		get { return 300; }
	}

	/// <summary>
	/// The per-area cap. isStoreEnable rejects a store once the area list holds this many entries.
	/// </summary>
	private int limitAreaDrop
	{
		get { return 100; }
	}


	//==============================================================
	//--【Public】メソッド 
	//==============================================================

	//--------------------------------------------------------
	//--【Public】データセーブ/ロード
	//--------------------------------------------------------
	public bool	Save(bool save)
	{
		// Writes when forced by save or when drops or incubators changed. Returns true only when
		// the file was opened and written.
		if (save || IsChanged) {
			changed = false;
			bool rv = false;
			if (SaveManager.CreateOpen(fileNameDrop)) {
				// Drops are written first and incubators second; Load reads them back in the same
				// order from the same open file.
				SaveToStream();
				WorldData.IncubatorDataSave();
				SaveManager.CloseSave();
				rv = true;
			}

			if (rv) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// streamFormat selects the SaveToStream layout; otherwise the file is read as a compressed
	/// serialized object and cast to the list. Returns the number of entries loaded, or -1 when the
	/// file could not be opened or read.
	/// </summary>
	public int Load(bool streamFormat)
	{
		if (streamFormat) {
			if (SaveManager.LoadOpen(fileNameDrop, true)) {
				loadFromStream();
				WorldData.IncubatorDataLoad();
				SaveManager.Dispose();
				changed = false;
				return listDrops.Count;
			}
		} else {
			// In this format the whole List<DropInfo> is deserialized, and incubator data is not
			// read.
			System.Object cls = GameSystem.Instance.FileManager.ReadCompressObj(fileNameDrop);
			if (cls != null) {
				listDrops = (List<DropInfo>)cls;
				changed = false;
				return listDrops.Count;
			}
		}
		return -1;
	}

	//--------------------------------------------------------
	//--【Public】落とし物関連
	//--------------------------------------------------------
	public void	RemoveAll(DropData.Kind kind)
	{
		// Removes every entry of that kind from every area, not just the current one.
		findKind = kind;
		listDrops.RemoveAll(_removeAll5KindList);
		changed = true;
	}
	
	private	bool	_removeAll5KindList(DropInfo d)
	{
		return d.Kind == findKind;
	}
	
	/// <summary>
	/// Returns the first entry of the given kind at exactly that point, or null.
	/// </summary>
	public DropInfo Find(GamePoint point, DropData.Kind kind)
	{
		findKind = kind;
		pointFind = point;
		return listDrops.Find(_find5PointKind);
	}

	private	GamePoint	pointFind;
	private	bool	_find5PointKind(DropInfo d)
	{
		return d.Kind == findKind && d.Point.SamePoint(pointFind);
	}


	/// <summary>
	/// Like ListPoo, ListSeed and ListDelivery below, returns the entries of one kind in one area
	/// as a new list, which is empty rather than null when nothing matches.
	/// </summary>
	public List<DropInfo>	ListNormal(AreaName area)
	{
		findArea = area;
		return listDrops.FindAll(_find_noraml);
	}

	private	AreaName	findArea;
	private	bool	_find_noraml(DropInfo d)
	{
		return d.Point.Area.IsEqual(findArea) && d.Kind == DropData.Kind.Normal;
	}
	

	public List<DropInfo>	ListPoo(AreaName area)
	{
		findArea = area;
		return listDrops.FindAll(_find_poo);
	}

	private	bool	_find_poo(DropInfo d)
	{
		return d.Point.Area.IsEqual(findArea) && d.Kind == DropData.Kind.Poo;
	}


	public List<DropInfo>	ListSeed(AreaName area)
	{
		findArea = area;
		return listDrops.FindAll(_find_seed);
	}
	
	private	bool	_find_seed(DropInfo d)
	{
		return d.Point.Area.IsEqual(findArea) && d.Kind == DropData.Kind.Seed;
	}


	public List<DropInfo>	ListDelivery(AreaName area)
	{
		findArea = area;
		return listDrops.FindAll(_find_delivery);
	}

	private	bool	_find_delivery(DropInfo d)
	{
		return d.Point.Area.IsEqual(findArea) && d.Kind == DropData.Kind.Delivery;
	}


	/// <summary>
	/// Returns one area per Normal drop, so an area holding three drops appears three times.
	/// Returns null rather than an empty list when there are no Normal drops.
	/// </summary>
	public List<AreaName>	ListAreaNormal()
	{
		List<DropInfo>	list = listDrops.FindAll(_find_areaNormal);
		if (list != null && list.Count > 0) {
			List<AreaName>	nameList = new List<AreaName>();
			foreach (DropInfo it in list) {
				nameList.Add(it.Point.Area);
			}
			return nameList;
		}
		return null;
	}

	private	bool	_find_areaNormal(DropInfo d)
	{
		return d.Kind == DropData.Kind.Normal;
	}


	/// <summary>
	/// Same as ListAreaNormal but for Poo drops: one area per drop, and null when there are none.
	/// </summary>
	public List<AreaName>	ListAreaPoo()
	{
		List<DropInfo>	list = listDrops.FindAll(_find_areaPoo);
		if (list != null && list.Count > 0) {
			List<AreaName>	nameList = new List<AreaName>();
			foreach (DropInfo it in list) {
				nameList.Add(it.Point.Area);
			}
			return nameList;
		}
		return null;
	}

	private	bool	_find_areaPoo(DropInfo d)
	{
		return d.Kind == DropData.Kind.Poo;
	}


	/// <summary>
	/// With isInteriorOnly, only Interior entries in the area are returned; otherwise entries of
	/// every kind are returned. isStoreEnable relies on this split.
	/// </summary>
	public List<DropInfo> List(AreaName area, bool isInteriorOnly)
	{
		findArea = area;
		if (isInteriorOnly) {
			return listDrops.FindAll(_find_list_i);
		} else {
			return listDrops.FindAll(_find_list_f);
		}
	}

	private	bool	_find_list_i(DropInfo d)
	{
		return d.Point.Area.IsEqual(findArea) && d.IsInterior;
	}

	private	bool	_find_list_f(DropInfo d)
	{
		return d.Point.Area.IsEqual(findArea);
	}


	/// <summary>
	/// Selects the same entries as ListNormal, since Imu eat Normal drops according to IsEat.
	/// </summary>
	public List<DropInfo> FindImuFood(AreaName area)
	{
		findArea = area;
		return listDrops.FindAll(_find_imu);
	}

	private	bool	_find_imu(DropInfo d)
	{
		return d.Point.Area.IsEqual(findArea) && d.Kind == DropData.Kind.Normal;
	}


	public List<DropInfo> FindFeeds(AreaName area)
	{
		findArea = area;
		return listDrops.FindAll(_find_feed);
	}
	
	private	bool	_find_feed(DropInfo d)
	{
		return d.Point.Area.IsEqual(findArea) && d.Kind == DropData.Kind.Feed;
	}


	private	HumanData findFoodMan;
	/// <summary>
	/// Scans all drops, but TestTableFood keeps only Food entries in man's current area that suit
	/// his age.
	/// </summary>
	public List<DropInfo> FindFoods(HumanData man)
	{
		findFoodMan = man;
		return listDrops.FindAll(_find_food);
	}

	private	bool	_find_food(DropInfo d)
	{
		return d.TestTableFood(findFoodMan);
	}


	/// <summary>
	/// True if any entry of any kind sits at pos.
	/// </summary>
	public bool IsDropped(GamePoint pos)
	{
		if (listDrops != null && listDrops.Count > 0) {
			findPoint = pos;
			int index = listDrops.FindIndex(_find_dropped);
			if (index >= 0) {
				return true;
			}
		}
		return false;
	}

	private	GamePoint	findPoint;
	private	bool	_find_dropped(DropInfo d)
	{
		return d.Point.SamePoint(findPoint);
	}
	

	/// <summary>
	/// Returns null, not an empty list, when there are no drops at all.
	/// </summary>
	public List<DropInfo> GetListFeed()
	{
		if (listDrops != null && listDrops.Count > 0) {
			findKind = Kind.Feed;
			return listDrops.FindAll(_find_kind);
		}
		return null;
	}


	private	bool flagFind5Interior;
	/// <summary>
	/// Counts either the interior drops or all other drops, depending on the flag. Interior
	/// furniture and ordinary drops therefore each have their own total cap.
	/// </summary>
	private int countDropList(bool interior = false)
	{
		List<DropInfo> list;

		if (interior) {
			flagFind5Interior = true;
		} else {
			flagFind5Interior = false;
		}
		list = listDrops.FindAll(_find_interior);

		return list.Count;
	}

	private	bool	_find_interior(DropInfo d)
	{
		return d.IsInterior == flagFind5Interior;
	}
	

	/// <summary>
	/// Requires a nonzero item and room at a point not already occupied. With a null mob the owner
	/// is stored as 0 and no inventory changes. For a human, one unit is taken from the inventory.
	/// </summary>
	public DropInfo Drop(AnimalData mob, GamePoint point, uint what, DropData.Kind dropKind)
	{
		if (what != 0 && isStoreEnable(point, false, false)) {
			uint who = 0;
			if (mob != null) {
				who = mob.AnimalId;
				if (mob.GetHuman != null) {
					mob.GetHuman.AddItem(what, -1, false);
				}
			}
			DropInfo drop = new DropInfo(what, who, point, WorldData.SaveData.Today, dropKind);
			listDrops.Add(drop);
			changed = true;

			// Only the player dropping Feed advances the Lada-feed achievement count.
			if (mob != null && mob.IsPlayer && dropKind == Kind.Feed) {
				WorldData.Achievement.UpdateCount(AchievementData.Condition.LadaFeed, 1);
			}
			MasterItem item = Master.GetItemRecord(what);
			// Items of category 2 or above are saved to disk immediately instead of waiting for
			// the next forced save.
			if (item != null && (int)item.Category >= 2) {	// 技リンク用ＩＴＥＭ
				Save(false);
			}
			return drop;
		}
		return null;
	}


	public DropInfo Add(HumanData man, GamePoint point, uint what)
	{
		if (man != null && what != 0) {
			// Item id 960 is never added by this method.
			if (what == 960) {
				return null;
			}
			// Same-point stacking is refused. The item is removed from man's inventory only after
			// the store succeeds.
			if (isStoreEnable(point, false, false)) {
				DropInfo drop = new DropInfo(what, man.ManId, point, WorldData.SaveData.Today, Kind.Normal);
				listDrops.Add(drop);
				changed = true;
				man.AddItem(what, -1, false);
				MasterItem item = Master.GetItemRecord(what);
				if (item != null && (int)item.Category >= 2) {	// 技リンク用ＩＴＥＭ
					Save(false);
				}
				return drop;
			}
		}
		return null;
	}


	/// <summary>
	/// Picks up the first entry at the point whatever its kind. When man's stack for that item is
	/// full, the entry stays on the ground and false is returned.
	/// </summary>
	public bool	Pickup(HumanData man, GamePoint point)
	{
		if (man != null) {
			findPoint = point;
			DropInfo drop = listDrops.Find(_find_pickup);
			if (drop != null) {
				if (man.IsLimitStackItem(drop.ItemId, 1) == false) {
					man.AddItem(drop.ItemId, 1, false);
					listDrops.Remove(drop);
					changed = true;
					MasterItem item = Master.GetItemRecord(drop.ItemId);
					if (item != null && (int)item.Category >= 2) {	// 技リンク用ＩＴＥＭ
						Save(false);
					}
					return true;
				}
			}
		}
		return false;
	}

	private	bool	_find_pickup(DropInfo d)
	{
		return d.Point.SamePoint(findPoint);
	}


	/// <summary>
	/// Looks only at the first entry at the point. It succeeds only if that entry is item 961 and
	/// man is an adult in farmer costume. The entry is removed without adding it to the inventory,
	/// and man earns a job point instead.
	/// </summary>
	public bool Sweeping(HumanData man, GamePoint point)
	{
		if (man != null) {
			findPoint = point;
			DropInfo drop = listDrops.Find(_find_sweeping);
			if (drop != null) {
				ItemData item = drop.Item;
				if (item.Id == 961 && man.IsAdult && man.IsFarmerCostume) {	// フレンズの掃除
					man.AddJobPoint(JobPointData.Type.LadaPooh);
					listDrops.Remove(drop);
					changed = true;
					if (man.IsPlayer) {
						WorldData.Achievement.UpdateCount(AchievementData.Condition.LadaPoo, 1);
					}
					if ((int)item.Category >= 2) {	// 技リンク用ＩＴＥＭ
						Save(false);
					}
					return true;
				}
			}
		}
		return false;
	}

	private	bool _find_sweeping(DropInfo d)
	{
		return d.Point.SamePoint(findPoint);
	}

	
	private	AnimalData	findMob;
	/// <summary>
	/// Needs an entry at the point that this mob's tribe eats, per IsEat. The entry is removed and
	/// true returned even when the master record is missing, in which case nothing is eaten.
	/// </summary>
	public bool	Eat(AnimalData mob, GamePoint point)
	{
		if (mob != null) {
			findMob = mob;
			findPoint = point;
			DropInfo drop = listDrops.Find(_find_eat);
			if (drop != null) {
				listDrops.Remove(drop);
				changed = true;
				MasterItem item = Master.GetItemRecord(drop.ItemId);
				if (item != null) {
					mob.EatItem(item);
					if ((int)item.Category >= 2) {	// 技リンク用ＩＴＥＭ
						Save(false);
					}
				}
				return true;
			}
		}
		return false;
	}

	private	bool	_find_eat(DropInfo d)
	{
		return d.IsEat(findMob) && d.Point.SamePoint(findPoint);
	}
 

	/// <summary>
	/// True if a Food entry sits at the point.
	/// </summary>
	public bool IsPutFood(GamePoint point)
	{
		findPoint = point;
		DropInfo drop = listDrops.Find(_find_put);
		if (drop != null) {
			return true;
		}
		return false;
	}

	private	bool	_find_put(DropInfo d)
	{
		return d.Kind == Kind.Food && d.Point.SamePoint(findPoint);
	}
 

	public bool FoodEat(List<HumanData> list, GamePoint point)
	{
		// One Food entry at the point is shared by the whole list: every living human eats it,
		// then each listed human has CurrentFortune cleared.
		if (list != null && list.Count > 0) {
			findPoint = point;
			DropInfo drop = listDrops.Find(_find_FoodEat);
			if (drop != null) {
				listDrops.Remove(drop);
				changed = true;
				MasterItem item = Master.GetItemRecord(drop.ItemId);
				if (item != null) {
					foreach (HumanData man in list) {
						if (man.IsLiving) {
							man.EatItem(item);
						}
						man.CurrentFortune = null;
					}
					if ((int)item.Category >= 2) {	// 技リンク用ＩＴＥＭ
						Save(false);
					}
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Wraps a single living human in a list. A dead or null man returns false before any search.
	/// </summary>
	public bool FoodEat(HumanData man, GamePoint point)
	{
		if (man != null && man.IsLiving) {
			List<HumanData> list = new List<HumanData>();
			list.Add(man);
			return FoodEat(list, point);
		}
		return false;
	}

	private	bool	_find_FoodEat(DropInfo d)
	{
		return d.Kind == Kind.Food && d.Point.SamePoint(findPoint);
	}


	//--------------------------------------------------------
	public List<DropInfo> GetListBazaar()
	{
		if (listDrops != null && listDrops.Count > 0) {
			findKind = Kind.Bazaar;
			return listDrops.FindAll(_find_kind);
		}
		return null;
	}

	/// <summary>
	/// If the shop man is the player, each Bazaar item goes back to his inventory. Otherwise the
	/// items are discarded. In both cases all Bazaar entries are removed, and the scene stalls in
	/// the fountain park are cleared when the player is there.
	/// </summary>
	public void RecalledBazaar()
	{
		if (listDrops != null && listDrops.Count > 0) {

			// 返却
			HumanData shop = WorldData.Companys.Farmers.ShopMan;
			if (shop != null && shop.IsPlayer) {
				List<DropInfo> list = GetListBazaar();
				if (list != null && list.Count > 0) {
					foreach (DropInfo it in list) {
						shop.AddItem(it.Item);
					}
				}
			}

			// 削除
			findKind = Kind.Bazaar;
			listDrops.RemoveAll(_find_kind);
			changed = true;

			// 仮想の売り場 削除
			if (WorldData.PlayerData.NowArea.IsEqual(AreaName.area_fountainpark)) {
				GameObject[] objs = GameObject.FindGameObjectsWithTag(WorldData.Tag.Bazaar.ToString());
				if (objs != null && objs.Length > 0) {
					foreach (GameObject obj in objs) {
						ZoneBazaar bazaar = obj.GetComponent<ZoneBazaar>();
						if (bazaar != null) {
							bazaar.Info = null;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Only the shop man can stock on the harvest day. isSameEnable is true, so several items may
	/// share one stall point; the area and total caps still apply.
	/// </summary>
	public DropInfo StoreBazaar(HumanData man, GamePoint point, uint what)
	{
		if (what != 0 && man != null) {
			if (WorldData.SaveData.Today.IsHarvestDay) {
				HumanData shop = WorldData.Companys.Farmers.ShopMan;
				if (shop != null && shop.ManId == man.ManId) {
					if (isStoreEnable(point, true, false)) {
						uint who = man.ManId;
						man.AddItem(what, -1, false);
						DropInfo drop = new DropInfo(what, who, point, WorldData.SaveData.Today, Kind.Bazaar);
						listDrops.Add(drop);
						changed = true;
						MasterItem item = Master.GetItemRecord(what);
						if (item != null && (int)item.Category >= 2) {	// 技リンク用ＩＴＥＭ
							Save(false);
						}
						return drop;
					}
				}
			}
		}
		return null;
	}


	/// <summary>
	/// Picks from entries that man can buy now, including the money check. With food true it first
	/// picks a random table food; if there is none, it picks a random Lunch item flagged Adult for
	/// adults or Child for everyone else. With food false it picks any buyable entry. Returns null
	/// when nothing qualifies.
	/// </summary>
	public DropInfo	FindBazaar(HumanData man, bool food)
	{
		if (man != null) {
			// 収穫祭
			if (WorldData.SaveData.Today.IsHarvestDay) {
				findMan = man;
				List<DropData.DropInfo> list = listDrops.FindAll(_find_BazaarSelect);
				if (list != null && list.Count > 0) {
					if (food) {
						find5table = true;
						List<DropInfo> tableList = list.FindAll(_find_BazaarFood);
						if (tableList != null && tableList.Count > 0) {
							return tableList[UnityUtility.RangeRandom(0, tableList.Count)];
						} else {
							MasterItem.Flags useFlag;
							if (man.IsAdult) {
								useFlag = MasterItem.Flags.Adult;
							} else {
								useFlag = MasterItem.Flags.Child;
							}
							find5table = false;
							find5flag = useFlag;
							List<DropInfo> foodList = list.FindAll(_find_BazaarFood);
							if (foodList != null && foodList.Count > 0) {
								return foodList[UnityUtility.RangeRandom(0, foodList.Count)];
							}
						}
					} else {
						return list[UnityUtility.RangeRandom(0, list.Count)];
					}
				}
			}
		}
		return null;
	}

	private	HumanData	findMan;

	private	bool	_find_BazaarSelect(DropInfo d)
	{
		return d.IsBuy(findMan, Kind.Bazaar, true);
	}
	
	/// <summary>
	/// When true, _find_BazaarFood keeps table foods; when false, it keeps Lunch items that also
	/// carry find5flag. FindBazaar sets both fields before each FindAll.
	/// </summary>
	private	bool	find5table = false;
	private	MasterItem.Flags	find5flag;

	private	bool	_find_BazaarFood(DropInfo d)
	{
		ItemData item = d.Item;
		if (find5table) {
			if (item.IsTableFood) {
				return true;
			}
		} else {
			if (item.TestFlag(MasterItem.Flags.Lunch) && item.TestFlag(find5flag)) {
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// With buy false this only quotes the price of the stall item at the point and changes
	/// nothing. With buy true it charges man, pays the shop man unless man is the shop man, moves
	/// the item to man and removes the entry. It returns the price, or -1 for no item, the wrong
	/// day or too little money.
	/// </summary>
	public int BuyBazaar(HumanData man, GamePoint point, bool buy)
	{
		if (man != null) {
			// 収穫祭
			if (WorldData.SaveData.Today.IsHarvestDay) {
				findBuy = buy;
				findMan = man;
				findPoint = point;
				DropInfo drop = listDrops.Find(_find_Buy);
				if (drop != null) {
					int price = drop.GetPrice(man);
					if (price >= 0) {
						if (buy) {
							// A price of 0, as the shop man gets, skips all money handling.
							if (price > 0) {
								if (man.Money < price) {	// 購入金が無い
									return -1;
								}
								man.AddMoney(-price);
								if (!WorldData.Companys.Farmers.IsShopMan(man.AnimalId)) {
									HumanData shop = WorldData.Companys.Farmers.ShopMan;
									if (shop != null) {
										shop.AddMoney(price);
									}
								}
							}
							man.AddItem(drop.ItemId, 1, false);
							listDrops.Remove(drop);
							changed = true;
							MasterItem item = Master.GetItemRecord(drop.ItemId);
							if (item != null && (int)item.Category >= 2) {	// 技リンク用ＩＴＥＭ
								Save(false);
							}
							// 仮想の売り場 削除
							if (WorldData.PlayerData.NowArea.IsEqual(AreaName.area_fountainpark) && !man.IsView) {
								GameObject[] objs = GameObject.FindGameObjectsWithTag(WorldData.Tag.Bazaar.ToString());
								if (objs != null && objs.Length > 0) {
									foreach (GameObject obj in objs) {
										ZoneBazaar bazaar = obj.GetComponent<ZoneBazaar>();
										if (bazaar != null) {
											if (bazaar.Info != null) {
												if (bazaar.Info.Point.SamePoint(drop.Point)) {
													bazaar.Info = null;
												}
											}
										}
									}
								}
							}
						}
						return price;
					}
				}
			}
		}
		return -1;
	}
	private	bool	findBuy;

	private	bool	_find_Buy(DropInfo d)
	{
		return d.IsBuy(findMan, Kind.Bazaar, findBuy) && d.Point.SamePoint(findPoint);
	}


	//--------------------------------------------------------
	public DropInfo StoreWheatSeed(HumanData man, GamePoint point)
	{
		// Only a farmer-costumed man holding at least one item 100 can place seed, and only on the
		// plant day. Same-point stacking is allowed. Each call moves one unit and awards a
		// StoreWheatSeed job point.
		if (man != null && WorldData.SaveData.Today.IsWheatPlantDay && man.IsFarmerCostume && man.CountItem(100) > 0) {
			if (isStoreEnable(point, true, false)) {
				uint who = man.ManId;
				uint what = 100;
				DropInfo drop = new DropInfo(what, who, point, WorldData.SaveData.Today, Kind.Seed);
				if (drop != null) {
					man.AddItem(what, -1, false);
					man.AddJobPoint(JobPointData.Type.StoreWheatSeed);
					listDrops.Add(drop);
					changed = true;
					MasterItem item = Master.GetItemRecord(what);
					if (item != null && (int)item.Category >= 2) {	// 技リンク用ＩＴＥＭ
						Save(false);
					}
					return drop;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// With buy false it only returns the price from GetPrice. With buy true it deducts that price,
	/// gives man the seed, removes the entry and pays every other farmer in the area the item's
	/// Point value as job points.
	/// </summary>
	public int BuyWheatSeed(HumanData man, GamePoint point, bool buy)
	{
		if (man != null && WorldData.SaveData.Today.IsWheatPlantDay) {
			findMan = man;
			findPoint = point;
			DropInfo drop = listDrops.Find(_find_Seed);
			if (drop != null) {
				int price = drop.GetPrice(man);
				if (price >= 0) {
					if (buy) {
						if (price > 0) {
							man.AddMoney(-price);
						}
						man.AddItem(drop.ItemId, 1, false);
						listDrops.Remove(drop);
						changed = true;
						MasterItem item = Master.GetItemRecord(drop.ItemId);
						if (item != null) {
							buySeedJobPoint(man, item.Point);
							if ((int)item.Category >= 2) {	// 技リンク用ＩＴＥＭ
								Save(false);
							}
						}
					}
					return price;
				}
			}
		}
		return -1;
	}

	private	bool	_find_Seed(DropInfo d)
	{
		return d.IsBuy(findMan, Kind.Seed, false) && d.Point.SamePoint(findPoint);
	}

	/// <summary>
	/// Skips the buyer, compared by ManId, and any mob without human data or not a farmer.
	/// </summary>
	private void	buySeedJobPoint(HumanData buy, int add)
	{
		List<AnimalData> list = WorldData.GetAreaAnimals(buy.NowArea);
		if (list != null && list.Count > 0) {
			foreach (AnimalData mob in list) {
				HumanData man = mob.GetHuman;
				if (man != null && man.ManId != buy.ManId) {
					if (man.IsFarmer) {
						man.AddJobPoint(add);
					}
				}
			}
		}
	}


	//--------------------------------------------------------
	public DropInfo StoreBarley(HumanData man, GamePoint point)
	{
		// The reverse of GetBarley: on the crop day only someone not in farmer costume can deliver
		// the barley in hand, and stacking at one point is allowed.
		if (man != null && WorldData.SaveData.Today.IsWheatCropDay && !man.IsFarmerCostume) {	// 出荷日 && 農民以外
			if (isStoreEnable(point, true, false)) {
				ItemData item = man.HandItem;
				if (item.IsExist && item.IsBarley) {	// 小麦
					uint who = man.ManId;
					uint what = item.Id;
					DropInfo drop = new DropInfo(what, who, point, WorldData.SaveData.Today, Kind.Delivery);
					if (drop != null) {
						man.AddItem(what, -1, false);
						// Item 200 and item 201 each award their own job point type; any other
						// barley id awards none.
						if (item.Id == 200) {
							man.AddJobPoint(JobPointData.Type.StoreBarleyA);
						} else if (item.Id == 201) {
							man.AddJobPoint(JobPointData.Type.StoreBarleyB);
						}
						listDrops.Add(drop);
						changed = true;
						if ((int)item.Category >= 2) {	// 技リンク用ＩＴＥＭ
							Save(false);
						}
						return drop;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// On the crop day, a farmer-costumed man collects the first Delivery entry at the point, with
	/// no price or money involved.
	/// </summary>
	public DropInfo GetBarley(HumanData man, GamePoint point)
	{
		if (man != null && WorldData.SaveData.Today.IsWheatCropDay && man.IsFarmerCostume) {
			findMan = man;
			findPoint = point;
			DropInfo drop = listDrops.Find(_find_Barley);
			if (drop != null) {
				man.AddItem(drop.ItemId, 1, false);
				listDrops.Remove(drop);
				changed = true;
				MasterItem item = Master.GetItemRecord(drop.ItemId);
				if (item != null && (int)item.Category >= 2) {	// 技リンク用ＩＴＥＭ
					Save(false);
				}
				return drop;
			}
		}
		return null;
	}

	private	bool	_find_Barley(DropInfo d)
	{
		return d.IsBuy(findMan, Kind.Delivery, false) && d.Point.SamePoint(findPoint);
	}

	/// <summary>
	/// Only the current area decides whether the scene tables are reset, but the RemoveAll in
	/// cleanupWheats clears Seed entries in every area.
	/// </summary>
	public void CleanupSeed()
	{
		if (listDrops != null && listDrops.Count > 0) {
			List<DropData.DropInfo> delList = ListSeed(WorldData.PlayerData.NowArea);
			cleanupWheats(Kind.Seed, delList);
		}
	}

	/// <summary>
	/// Same as CleanupSeed, for Delivery entries.
	/// </summary>
	public void CleanupDelivery()
	{
		if (listDrops != null && listDrops.Count > 0) {
			List<DropData.DropInfo> delList = ListDelivery(WorldData.PlayerData.NowArea);
			cleanupWheats(Kind.Delivery, delList);
		}
	}

	private	void	cleanupWheats(DropData.Kind kind, List<DropData.DropInfo> list)
	{
		// The scene reset runs only when the given area list is non-empty, while RemoveAll below
		// runs unconditionally.
		if (list != null && list.Count > 0) {

			// オブジェクト 削除
			GameObject[] objs = GameObject.FindGameObjectsWithTag(WorldData.Tag.FarmTable.ToString());
			if (objs != null && objs.Length > 0) {
				foreach (GameObject obj in objs) {
					// Each FarmTable's child named "1" is destroyed and replaced by an empty
					// object with the same name under the same parent, so lookups by that name
					// still find a child.
					Transform tra = obj.transform.Find("1");
					if (tra != null) {
						GameObject.Destroy(tra.gameObject);
						GameObject nullObj = new GameObject("1");
						nullObj.transform.parent = obj.transform;
					}
				}
			}
		}
		
		// クリア
		RemoveAll(kind);
	}

	/// <summary>
	/// Removes every gibble entry and its scene object. It then strips all gibble items from the
	/// inventory of every living human who is not a PvP enemy, whether or not any drops were found.
	/// </summary>
	public void CleanupGibble()
	{
		if (listDrops != null && listDrops.Count > 0) {
			if (listDrops.FindIndex(_find_gibble) >= 0) {	// ゴミ取得
				listDrops.RemoveAll(_find_gibble);
				changed = true;

				// オブジェクト 削除
				GameObject[] objs = GameObject.FindGameObjectsWithTag(WorldData.Tag.DropItem.ToString());
				if (objs != null && objs.Length > 0) {
					List<GameObject> delList = new List<GameObject>();
					foreach (GameObject obj in objs) {
						ZoneDropItem dropItem = obj.GetComponent<ZoneDropItem>();
						if (dropItem != null) {
							foreach (uint it in ItemLabel.Gibbles) {
								if (dropItem.ItemId == it) {
									delList.Add(obj);
									break;
								}
							}
						}
					}
					if (delList.Count > 0) {
						foreach (GameObject obj in delList) {
							GameObject.Destroy(obj);
						}
					}
				}
			}
		}

		// 所持
		foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
			// Removes the full counted amount of each gibble id in one call.
			if (man.IsLiving && !man.IsEnemyPvP) {
				foreach (uint it in ItemLabel.Gibbles) {
					int count = man.CountItem(it);
					if (count > 0) {
						man.AddItem(it, -count);
					}
				}
			}
		}
	}

	private	bool	_find_gibble(DropInfo d)
	{
		return d.IsGibble;
	}

	/// <summary>
	/// Runs only while the player is manually controlled. Food in the player's area that is not on
	/// a table is picked up into the player's inventory. An item whose stack is full stays where it
	/// is, because Pickup then returns false and removes nothing.
	/// </summary>
	public void CleanupDustFood()
	{
		HumanData pc = WorldData.PlayerData;
		if (pc != null && pc.IsManual) {

			// 座標ポイント取得
			findArea = pc.NowArea;
			List<DropInfo> list = listDrops.FindAll(_find5area);
			if (list != null && list.Count > 0) {

				// テーブルの食べ物削除
				GameObject[] objs = GameObject.FindGameObjectsWithTag(WorldData.Tag.Table.ToString());
				if (objs != null && objs.Length > 0) {
					foreach (GameObject obj in objs) {
						ZoneTable tzone = obj.GetComponent<ZoneTable>();
						if (tzone != null && tzone.Info != null) {
							findPoint = tzone.Info.Point;
							// Drops any Food entry located at this table's point from the cleanup
							// list, so food on tables survives.
							list.RemoveAll(_remove_zone);
						}
					}
				}

				// 食べ物削除
				foreach (DropInfo it in list) {
					// Pickup resets findPoint, which is safe here because list was built before
					// the loop.
					if (Pickup(pc, it.Point)) {
					}
				}
			}
		}
	}

	private	bool	_find5area(DropInfo d)
	{
		return d.Kind == Kind.Food && d.Point.Area.IsEqual(findArea);
	}

	private	bool	_remove_zone(DropInfo d)
	{
		return d.Point.SamePoint(findPoint);
	}


	//--------------------------------------------------------
	private	Kind	findKind;

	/// <summary>
	/// Shared by GetListFeed, GetListBazaar and RecalledBazaar, each of which sets findKind just
	/// before the call.
	/// </summary>
	private	bool	_find_kind(DropInfo d)
	{
		return d.Kind == findKind;
	}

	//--------------------------------------------------------
	private	bool	isStoreEnable(GamePoint point, bool isSameEnable, bool isInterior)
	{
		// Checks the total cap first, counting only interior or only other drops. In the area
		// list, a point already in use is rejected unless isSameEnable, then an area holding 100
		// or more entries is rejected. Example: a non-interior store into an area with 99 entries
		// and a free point succeeds; at 100 entries it fails.
		if (countDropList(isInterior) < limitTotalDrop) {
			List<DropInfo> list = List(point.Area, isInterior);
			if (list != null && list.Count > 0) {
				if (!isSameEnable) {
					pointIsse = point;
					if (list.FindIndex(_isse_list) >= 0) {	// 同じ位置
						return false;
					}
				}
				if (list.Count >= limitAreaDrop) {	// 多すぎる場所
					return false;
				}
			}
			return true;
		}
		return false;
	}

	private	GamePoint	pointIsse;
	private	bool	_isse_list(DropInfo a)
	{
		return a.Point.SamePoint(pointIsse);
	}

	//--------------------------------------------------------
	public DropInfo StoreInterior(HumanData man, GamePoint point)
	{
		// Only the player can place furniture, and only an item in hand that has an interior
		// master record. The caps count interior entries only, and a used point is refused. The
		// FirstInterior achievement is marked on each success.
		if (man != null && man.IsPlayer) {
			ItemData item = man.HandItem;
			if (item.IsExist) {
				uint who = man.ManId;
				uint what = item.Id;
				MasterInterior interior = Master.GetInteriorRecord(what);
				if (interior != null) {
					if (isStoreEnable(point, false, true)) {
						DropInfo drop = new DropInfo(what, who, point, WorldData.SaveData.Today, Kind.Interior);
						if (drop != null) {
							man.AddItem(what, -1, false);
							listDrops.Add(drop);
							changed = true;
							// 実績
							WorldData.Achievement.SetComplete(AchievementData.Kind.FirstInterior);
							MasterItem mitem = Master.GetItemRecord(what);
							if (mitem != null && (int)mitem.Category >= 2) {	// 技リンク用ＩＴＥＭ
								Save(false);
							}
							return drop;
						}
					}
				}
			}
		}
		return null;
	}

	public DropInfo PickupInterior(HumanData man, GamePoint point)
	{
		// Player only. Takes back the interior entry at the point into the inventory and returns
		// the removed entry, or null.
		if (man != null && man.IsPlayer) {
			findPoint = point;
			DropInfo drop = listDrops.Find(_find5Interior);
			if (drop != null) {
				man.AddItem(drop.ItemId, 1, false);
				listDrops.Remove(drop);
				changed = true;
				MasterItem item = Master.GetItemRecord(drop.ItemId);
				if (item != null && (int)item.Category >= 2) {	// 技リンク用ＩＴＥＭ
					Save(false);
				}
				return drop;
			}
		}
		return null;
	}
	
	public bool RescuePointInterior(uint what, GamePoint old, GamePoint now)
	{
		// The entry is found by old point alone; what is only tested for being nonzero. Moving it
		// to the same point returns false without searching.
		if (what != 0 && old != null && now != null && !old.SamePoint(now)) {
			findPoint = old;
			DropInfo drop = listDrops.Find(_find5Interior);
			if (drop != null) {
				drop.ChangePoint(now);
				changed = true;
				return true;
			}
		}
		return false;
	}

	private	bool	_find5Interior(DropInfo d)
	{
		return d.IsInterior && d.Point.SamePoint(findPoint);
	}


	//--------------------------------------------------------
	public void SaveToStream()
	{
		// Writes the entry count, then each entry's record; an empty list is written as a single
		// 0.
		if (listDrops != null && listDrops.Count > 0) {
			SaveManager.Write(listDrops.Count);
			for (int i = 0; i < listDrops.Count; i++) {
				listDrops[i].SaveToStream();
			}
		} else {
			SaveManager.Write(0);
		}
	}

	private void loadFromStream()
	{
		// Replaces the list with a new one and reads the count followed by that many entries,
		// mirroring SaveToStream.
		listDrops = new List<DropData.DropInfo>();
		int size = SaveManager.ReadInt();
		for (int i = 0; i < size; i++) {
			listDrops.Add(DropInfo.LoadFromStream());
		}
	}
}
