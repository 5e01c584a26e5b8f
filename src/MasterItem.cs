/*
 * Holds one item record from the master data. It is built either from a dictionary of parsed JSON
 * whose values are all strings, or from .NET serialization data, and GetObjectData writes it back
 * under the same keys. Fields are set only in the constructors, and properties derive sort masks,
 * UI texts, enchant values, prices and experience from the type, category, attribute, flag bits
 * and effect values. Some properties read global state: User.RenameItem for names,
 * WorldData.IsBoost and Master for event points. For seeds, accessories and traps, EffectValue is
 * truncated to a uint and used as the key of a Master record lookup.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Globalization;

[System.Serializable]
public class MasterItem : ISerializable
{
	/// <summary>
	/// Bits are combined into the int flags field. TestFlag returns true when any bit of the given
	/// mask is set, so a combined mask like Baby | Child | Adult tests for any of them.
	/// </summary>
	[FlagsAttribute]
	public enum Flags
	{
		None		= 0,
		Rename		= 1 << 0,	// 名前変更可能
		Gift			= 1 << 2,	// プレゼント
		Lunch			= 1 << 3,	// 食い物
		SalePriority	= 1 << 4,	// 売却優先
		Ingredient	= 1 << 5,	// 料理の素材
		Baby			= 1 << 6,	// 赤ちゃんプレゼント
		Child			= 1 << 7,	// 子供プレゼント
		Adult			= 1 << 8,	// 大人プレゼント
		HighQuality	= 1 << 9,	// 高級プレゼント
		FaceMask		= 1 << 10,	// 覆面
		Insect			= 1 << 11,	// 虫
		LowQuality		= 1 << 12,  // 初心者プレゼント
		Imu				= 1 << 13,	// イムプレゼント
		Event			= 1 << 14,	// イベントアイテム
		DisableFemale	= 1 << 15,	// 女性専用外し制限
		DisableMale		= 1 << 16,	// 男性専用外し制限
	}

	public enum ItemSize
	{
		S, M, L
	}

	public const int BoostCountUnlimited = -1;

	/// <summary>
	/// These fields are assigned only by the two constructors. A string field is null when its key
	/// was absent, and an enum field is None.
	/// </summary>
	private uint id;                  // アイテムID
	private string name;              // アイテム名称
	private ItemType type;            // アイテムの種類
	private ArticleCategory category; // 販売カテゴリ
	private ItemAttribute attribute;  // アイテムの属性
	private float effectValue;        // 効果値
	private float effectValue2;       // 追加効果値
	private byte rarity;              // レアリティ
	private int price;                // 販売価格
	private ItemPointType pointType;  // ポイントタイプ
	private int point;                // 得られるポイント数
	private int eventPoint;			  // 得られるイベントポイント数
	private string pictName;          // 画像名
	private string size;              // サイズ
	private DictionaryType dictType;  // 自然図鑑登録
	private string description;       // 説明文
	private int flags;                // フラグ
	private string date;              // 追加日時

	/// <summary>
	/// Each key is optional and falls back to 0, null or None. A present value must be a string:
	/// another runtime type throws InvalidCastException, and unparsable text throws
	/// FormatException. Floats are parsed with InvariantCulture, so "1.5" reads the same under any
	/// device locale; the integer parses use the current culture.
	/// </summary>
	public MasterItem(Dictionary<string, object> json)
	{
		id          = (!json.ContainsKey("item_id"))      ? 0           : uint.Parse((string)json["item_id"]);
		name        = (!json.ContainsKey("name"))         ? null        : (string)json["name"];
		type        = (!json.ContainsKey("type"))         ? ItemType.None  : EnumUtility.Parse<ItemType>((string)json["type"]);
		category    = (!json.ContainsKey("category"))     ? ArticleCategory.None  : EnumUtility.Parse<ArticleCategory>((string)json["category"]);
		attribute   = (!json.ContainsKey("attribute"))    ? ItemAttribute.None : EnumUtility.Parse<ItemAttribute>((string)json["attribute"]);
		effectValue   = (!json.ContainsKey("effect_value"))   ? 0           : float.Parse((string)json["effect_value"], CultureInfo.InvariantCulture);
		effectValue2   = (!json.ContainsKey("effect_value2")) ? 0           : float.Parse((string)json["effect_value2"], CultureInfo.InvariantCulture);
		// Rarity is a byte, so text above "255" throws OverflowException instead of wrapping.
		rarity       = (!json.ContainsKey("rarity"))        ? (byte)0       : byte.Parse((string)json["rarity"]);
		price       = (!json.ContainsKey("price"))        ? 0           : int.Parse((string)json["price"]);
		pointType   = (!json.ContainsKey("point_type"))   ? ItemPointType.None : EnumUtility.Parse<ItemPointType>((string)json["point_type"]);
		point       = (!json.ContainsKey("point"))        ? 0           : int.Parse((string)json["point"]);
		eventPoint  = (!json.ContainsKey("event_point"))  ? 0           : int.Parse((string)json["event_point"]);
		pictName    = (!json.ContainsKey("picture"))      ? null        : (string)json["picture"];
		size        = (!json.ContainsKey("size"))         ? null        : (string)json["size"];
		dictType    = (!json.ContainsKey("dict_type"))    ? DictionaryType.None  : EnumUtility.Parse<DictionaryType>((string)json["dict_type"]);
		description = (!json.ContainsKey("description"))  ? null        : (string)json["description"];
		flags       = (!json.ContainsKey("flags"))        ? 0           : int.Parse((string)json["flags"]);
		date        = (!json.ContainsKey("date"))         ? null        : (string)json["date"];
	}

	/// <summary>
	/// Each key is read on its own, and a missing key's SerializationException is caught so that
	/// only that field gets its default. Data written with fewer keys therefore still loads. Any
	/// other exception type thrown while reading or parsing a value propagates out of the
	/// constructor.
	/// </summary>
	public MasterItem(SerializationInfo info, StreamingContext context)
	{
		try{ id = (uint)info.GetValue("item_id", typeof(uint)); } catch(SerializationException){ id = 0; }
		try{ name = (string)info.GetValue("name", typeof(string)); } catch(SerializationException){ name = null; }
		// Enums are read back by name because GetObjectData stores them with ToString().
		try{ type = EnumUtility.Parse<ItemType>(info.GetString("type")); } catch(SerializationException){ type = ItemType.None; }
		try{ category = EnumUtility.Parse<ArticleCategory>(info.GetString("category")); } catch(SerializationException){ category = ArticleCategory.None; }
		try{ attribute = EnumUtility.Parse<ItemAttribute>(info.GetString("attribute")); } catch(SerializationException){ attribute = ItemAttribute.None; }
		try{ effectValue = (float)info.GetValue("effect_value", typeof(float)); } catch(SerializationException){ effectValue = 0; }
		try{ effectValue2 = (float)info.GetValue("effect_value2", typeof(float)); } catch(SerializationException){ effectValue2 = 0; }
		try{ rarity = (byte)info.GetValue("rarity", typeof(byte)); } catch(SerializationException){ rarity = 0; }
		try{ price = (int)info.GetValue("price", typeof(int)); } catch(SerializationException){ price = 0; }
		try{ pointType = EnumUtility.Parse<ItemPointType>(info.GetString("point_type")); } catch(SerializationException){ pointType = ItemPointType.None; }
		try{ point = (int)info.GetValue("point", typeof(int)); } catch(SerializationException){ point = 0; }
		try{ eventPoint = (int)info.GetValue("event_point", typeof(int)); } catch(SerializationException){ eventPoint = 0; }
		try{ pictName = (string)info.GetValue("picture", typeof(string)); } catch(SerializationException){ pictName = null; }
		try{ size = (string)info.GetValue("size", typeof(string)); } catch(SerializationException){ size = null; }
		try{ dictType = EnumUtility.Parse<DictionaryType>(info.GetString("dict_type")); } catch(SerializationException){ dictType = DictionaryType.None; }
		try{ description = (string)info.GetValue("description", typeof(string)); } catch(SerializationException){ description = null; }
		try{ flags = (int)info.GetValue("flags", typeof(int)); } catch(SerializationException){ flags = 0; }
		try{ date = (string)info.GetValue("date", typeof(string)); } catch(SerializationException){ date = null; }
	}

	/// <summary>
	/// Only Charges-category items can be true. Id 3203 and the Powerup, Skip, Summons and Gacha
	/// types are excluded. For example, a Charges item of type Powerup gives false, a Charges item
	/// of any other type gives true, and any non-Charges item gives false.
	/// </summary>
	public bool IsRollbackTarget{
		get{
			if(IsCharges){
				switch(Id){
				case 3203: // 経験値反映は巻き戻しOK
					return false;
				}
				switch(Type){
				case ItemType.Powerup:
				case ItemType.Skip:
				case ItemType.Summons:
				case ItemType.Gacha:
					return false;
				}
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Starts from All and ORs in one bit per matching rule, so one item can carry several bits. A
	/// Gift-flagged Materials item with Ingredient gets Foodstuff and Gift; the same item without
	/// Ingredient gets Material and Gift.
	/// </summary>
	public ItemSortFlags SortFlag{
		get{
			ItemSortFlags flag = ItemSortFlags.All;
			if (Type == ItemType.Seed){
				flag |= ItemSortFlags.Seed;
			}
			if (Type == ItemType.FishingBait){
				flag |= ItemSortFlags.FishingBait;
			}
			if (Type == ItemType.Food || Type == ItemType.StatusUp){
				flag |= ItemSortFlags.Food;
			}
			if (PointType == ItemPointType.Delivery){
				flag |= ItemSortFlags.Deliverables;
			}
			if (DictType == DictionaryType.Plant){
				flag |= ItemSortFlags.Plant;
			}
			if (DictType == DictionaryType.Fish){
				flag |= ItemSortFlags.Fish;
			}
			if (Type == ItemType.Materials && TestFlag(Flags.Ingredient)){
				flag |= ItemSortFlags.Foodstuff;
			}
			// Id 2502 is put in Foppery whatever its type.
			if (Type == ItemType.Perfume || Type == ItemType.Dye || Type == ItemType.Barber || Type == ItemType.ImuDye || Id == 2502){
				flag |= ItemSortFlags.Foppery;
			}
			if (Type == ItemType.Costume){
				flag |= ItemSortFlags.Costume;
			}
			if (Type == ItemType.Accessory || Type == ItemType.MoveSpeed){
				flag |= ItemSortFlags.Fitment;
			}
			if (DictType == DictionaryType.Mineral || DictType == DictionaryType.Relic || DictType == DictionaryType.Fossil){
				flag |= ItemSortFlags.Excavation;
			}
			// A Materials item lands in exactly one of Foodstuff (above) or Material (here),
			// depending only on the Ingredient flag. The jar and essence types always count as
			// Material.
			if ((Type == ItemType.Materials && !TestFlag(Flags.Ingredient)) || (Type == ItemType.Jar1 || Type == ItemType.Jar2 || Type == ItemType.Essence1 || Type == ItemType.Essence2)){
				flag |= ItemSortFlags.Material;
			}
			if (TestFlag(Flags.Gift)){
				flag |= ItemSortFlags.Gift;
			}
			if (Type == ItemType.Interior){
				flag |= ItemSortFlags.Interior;
			}
			if (flag == 0){
				flag |= ItemSortFlags.Etc;
			}
			return flag;
		}
	}

	public bool TestSortFlag(ItemSortFlags f)
	{
		// All matches every item. Any other mask matches when it shares at least one bit with
		// SortFlag.
		if (f == ItemSortFlags.All)
		{
			return true;
		}
		return (SortFlag & f) != 0;
	}

	/// <summary>
	/// The type switch wins over the Lunch flag, so a Costume flagged Lunch still shows PutOn. Eat
	/// appears only for types not listed here.
	/// </summary>
	public string UseButtonText{
		get{
			switch (Type)
			{
			case ItemType.Costume:       return SystemText.PutOn.GetText();
			case ItemType.Accessory:     return SystemText.Wear.GetText();
			case ItemType.FishingBait:
			case ItemType.MoveSpeed:     return SystemText.Equip.GetText();
			case ItemType.Summons:       return SystemText.Summon.GetText();
			case ItemType.StatusUp:      return SystemText.Use.GetText();
			}
			if (TestFlag(Flags.Lunch)){
				return SystemText.Eat.GetText();
			}
			return SystemText.Use.GetText();
		}
	}
	/// <summary>
	/// Follows the same order as UseButtonText, type first and Lunch second; a new type added to
	/// one switch usually needs a matching case in the other. Here FishingBait and MoveSpeed get
	/// separate confirm texts, although they share the Equip button text.
	/// </summary>
	public string UseConfirmText
	{
		get{
			switch (Type)
			{
			case ItemType.Costume:       return SystemText.ItemCostumeConfirm.GetText();
			case ItemType.Accessory:     return SystemText.ItemAccessoryConfirm.GetText();
			case ItemType.FishingBait:   return SystemText.ItemFishingBaitConfirm.GetText();
			case ItemType.MoveSpeed:     return SystemText.ItemEquipConfirm.GetText();
			case ItemType.Summons:       return SystemText.ItemSummonConfirm.GetText();
			case ItemType.StatusUp:      return SystemText.ItemUseConfirm.GetText();
			}
			if (TestFlag(Flags.Lunch)){
				return SystemText.ItemEatConfirm.GetText();
			}
			return SystemText.ItemUseConfirm.GetText();
		}
	}

	public uint Id
	{
		get
		{
			return id;
		}
	}

	/// <summary>
	/// A user rename with the same id overrides the master name, found by a linear search of
	/// User.RenameItem on every read. A null list, no match, or an empty rename name all fall back
	/// to the master name. OrdinalName always returns the master name.
	/// </summary>
	public string Name
	{
		get
		{
			if(User.RenameItem != null){
				UserRename r = User.RenameItem.Find(x => x.ItemId == id);
				if(r != null && !string.IsNullOrEmpty(r.Name)){
					return r.Name;
				}
			}
			return name;
		}
	}

	public string OrdinalName
	{
		get
		{
			return name;
		}
	}

	public ItemType Type
	{
		get
		{
			return type;
		}
	}

	public ArticleCategory Category
	{
		get
		{
			return category;
		}
	}

	public bool IsRightToUse
	{
		get
		{
			return Category == ArticleCategory.RightToUse;
		}
	}

	public bool IsCharges
	{
		get
		{
			return Category == ArticleCategory.Charges;
		}
	}

	public ItemAttribute Attribute
	{
		get
		{
			return attribute;
		}
	}

	public float EffectValue
	{
		get
		{
			return effectValue;
		}
	}

	public float EffectValue2
	{
		get
		{
			return effectValue2;
		}
	}

	/// <summary>
	/// Widened from the stored byte, so the value is always 0 to 255.
	/// </summary>
	public int Rarity
	{
		get
		{
			return rarity;
		}
	}

	public int Price
	{
		get
		{
			return price;
		}
	}

	/// <summary>
	/// A positive price is scaled and truncated toward zero, then kept at least 1 and, for rates
	/// above 1, strictly above Price. For example, Price 10 at rate 0.05 gives 0, raised to 1;
	/// Price 100 at rate 1.005 truncates to 100, which is raised to 101. A price of 0 or below is
	/// returned unchanged whatever the rate.
	/// </summary>
	public int RatePrice(float rate)
	{
		int value = Price;
		if (value > 0)
		{
			value = (int)(value * rate);
			//0になるのは絶対ダメ
			if (value < 1)
			{
				value = 1;
			}
			//極端に低いレートを使うと元と同じ値段になることがあるので、それ防止
			if (value == Price && rate > 1.0f)
			{
				value += 1;
			}
		}
		return value;
	}

	public ItemPointType PointType
	{
		get
		{
			return pointType;
		}
	}

	public int Point
	{
		get
		{
			return point;
		}
	}

	/// <summary>
	/// During a boost the stored points are multiplied by 5, unless the current limited event
	/// record reports IsDungeon. With no event record the boost still applies. For example, 12
	/// stored points become 60 in a non-dungeon boost.
	/// </summary>
	public int EventPoint
	{
		get
		{
			int p = eventPoint;
			if (WorldData.IsBoost)
			{
				bool boostFlag = false;
				MasterLimitedEvent me = Master.GetLimitedEventRecord();
				if (me != null)
				{
					boostFlag = me.IsDungeon;
				}
				if (!boostFlag)
				{
					p *= 5;
				}
			}
			return p;
		}
	}

	public string PictureName
	{
		get
		{
			return pictName;
		}
	}

	/// <summary>
	/// The stored size text is parsed on every read, not at construction.
	/// </summary>
	public ItemSize Size
	{
		get
		{
			return EnumUtility.Parse<ItemSize>(size);
		}
	}

	public DictionaryType DictType
	{
		get
		{
			return dictType;
		}
	}

	public bool IsDictionary
	{
		get
		{
			return DictType != DictionaryType.None;
		}
	}

	public string Description
	{
		get
		{
			return description;
		}
	}

	/// <summary>
	/// True if any bit of f is set in flags, not only when all of them are.
	/// </summary>
	public bool TestFlag(Flags f)
	{
		return (flags & (int)f) != 0;
	}

	public string Date
	{
		get
		{
			return date;
		}
	}

	public bool IsEvent
	{
		get
		{
			return TestFlag(Flags.Event);
		}
	}

	public bool IsGift
	{
		get
		{
			return TestFlag(Flags.Gift);
		}
	}

	public bool IsLunch
	{
		get
		{
			return TestFlag(Flags.Lunch);
		}
	}

	public bool IsAdult
	{
		get
		{
			return TestFlag(Flags.Adult);
		}
	}

	public bool IsChild
	{
		get
		{
			return TestFlag(Flags.Child);
		}
	}

	public bool IsBaby
	{
		get
		{
			return TestFlag(Flags.Baby);
		}
	}

	public bool IsHighQuality
	{
		get
		{
			return TestFlag(Flags.HighQuality);
		}
	}
	
	public bool IsFaceMask
	{
		get
		{
			return TestFlag(Flags.FaceMask);
		}
	}

	public bool IsInsect
	{
		get
		{
			return TestFlag(Flags.Insect);
		}
	}

	public bool IsLowQuality
	{
		get
		{
			return TestFlag(Flags.LowQuality);
		}
	}

	public bool IsTableFood
	{
		get
		{
			return Type == ItemType.Food;
		}
	}

	public bool IsThanksGivingDish
	{
		get
		{
			return TestThanksGivingDish(Id);
		}
	}

	/// <summary>
	/// True only when Imu is set and none of Baby, Child or Adult is. Flags Imu | Child therefore
	/// gives false.
	/// </summary>
	public bool IsImuOnly
	{
		get
		{
			if (TestFlag(Flags.Imu) && !TestFlag(Flags.Baby | Flags.Child | Flags.Adult))
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Sex codes other than Female and Male always return false.
	/// </summary>
	public bool TestDisableSex(ProfileData.SexCode sex)
	{
		switch(sex)
		{
		case ProfileData.SexCode.Female:
			return TestFlag(Flags.DisableFemale);
		case ProfileData.SexCode.Male:
			return TestFlag(Flags.DisableMale);
		}
		return false;
	}

	/// <summary>
	/// For seeds, EffectValue truncated to a uint is the crop key passed to Master.GetCropRecord. A
	/// key of 0, a missing record or a non-seed item all give None. The global:: prefix is needed
	/// because this property's name hides the GardenType type inside the class.
	/// </summary>
	public GardenType GardenType
	{
		get
		{
			if (Type == ItemType.Seed)
			{
				uint index = (uint)EffectValue;
				if (index != 0)
				{
					MasterCrop r = Master.GetCropRecord(index, 1);
					if (r != null)
					{
						return r.GardenType;
					}
				}
			}
			return global::GardenType.None;
		}
	}

	/// <summary>
	/// Static so that callers holding only an id can test it; the instance property
	/// IsThanksGivingDish passes Id.
	/// </summary>
	public static bool TestThanksGivingDish(uint what)
	{
		switch (what)
		{
		case 1900:
		case 1901:
		case 1902:
		case 1903:
			return true;
		}
		return false;
	}

	#region Serialization
	/// <summary>
	/// Keys and value types must match the deserialization constructor, which reads numbers back
	/// with GetValue of the same type and enums by name. Renaming a key here without changing it
	/// there silently loads a default for that field.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("item_id", id);
		info.AddValue("name", name);
		info.AddValue("type", type.ToString());
		info.AddValue("category", category.ToString());
		info.AddValue("attribute", attribute.ToString());
		info.AddValue("effect_value", effectValue);
		info.AddValue("effect_value2", effectValue2);
		info.AddValue("rarity", rarity);
		info.AddValue("price", price);
		info.AddValue("point_type", pointType.ToString());
		info.AddValue("point", point);
		info.AddValue("event_point", eventPoint);
		info.AddValue("picture", pictName);
		info.AddValue("size", size);
		info.AddValue("dict_type", dictType.ToString());
		info.AddValue("description", description);
		info.AddValue("flags", flags);
		info.AddValue("date", date);
	}
	#endregion

	#region 食材
	/// <summary>
	/// Linear scan of ItemLabel.ListBarley for this id on every read.
	/// </summary>
	public bool IsBarley
	{
		get
		{
			foreach(uint i in ItemLabel.ListBarley)
			{
				if (Id == i)
				{
					return true;
				}
			}
			return false;
		}
	}
	#endregion

	#region 道具屋
	/// <summary>
	/// Requires a non-Charges Bag item with a positive raw price; RatePrice is not applied here.
	/// </summary>
	public bool IsStoreBazaar
	{
		get
		{
			return Category != ArticleCategory.Charges
					&& Attribute == ItemAttribute.Bag
					&& price > 0;
		}
	}
	#endregion

	#region 装備アイテム/装備品画面
	public bool IsAmulet
	{
		get
		{
			return Type == ItemType.Amulet;
		}
	}
	
	public bool IsDye
	{
		get
		{
			return Type == ItemType.Dye;
		}
	}

	public bool IsEngage
	{
		get
		{
			return Type == ItemType.Engage;
		}
	}

	public bool IsCostume
	{
		get
		{
			return Type == ItemType.Costume;
		}
	}

	public bool IsAccessory
	{
		get
		{
			return Type == ItemType.Accessory;
		}
	}

	/// <summary>
	/// EffectValue truncated to a uint is the accessory key. Non-accessories and missing records
	/// give None. IsGlass, IsShoulder, IsHead and IsHip each repeat this lookup on every read.
	/// </summary>
	public AccessoryType GetAccessoryType()
	{
		if (IsAccessory)
		{
			MasterAccessory a = Master.GetAccessoryRecord((uint)EffectValue);
			if (a != null)
			{
				return a.Type;
			}
		}
		return AccessoryType.None;
	}

	public bool IsGlass
	{
		get
		{
			return GetAccessoryType() == AccessoryType.Glass;
		}
	}

	public bool IsShoulder
	{
		get
		{
			return GetAccessoryType() == AccessoryType.Shoulder;
		}
	}

	public bool IsHead
	{
		get
		{
			return GetAccessoryType() == AccessoryType.Head;
		}
	}

	public bool IsHip
	{
		get
		{
			return GetAccessoryType() == AccessoryType.Hip;
		}
	}
	#endregion

	#region ダンジョン
	public bool IsDungeonBoost
	{
		get
		{
			switch(Type)
			{
			case ItemType.EnemyAvoid:
			case ItemType.TrapAvoid:
			case ItemType.StatusBoost:
			case ItemType.ExpBoost:
			case ItemType.Regenerate:
				return true;
			}
			return false;
		}
	}

	public bool IsTrap
	{
		get
		{
			return Type == ItemType.Trap;
		}
	}
	#endregion

	#region 装備一覧の「装備品」と「使用」
	/// <summary>
	/// The same four types get their own button texts in UseButtonText.
	/// </summary>
	public bool IsEquipment
	{
		get
		{
			switch (Type)
			{
			case ItemType.Accessory:
			case ItemType.Costume:
			case ItemType.FishingBait:
			case ItemType.MoveSpeed:
				return true;
			}
			return false;
		}
	}
	#endregion

	/// <summary>
	/// True for Charges items, enchant-attribute items, and the Skip and Weapon types.
	/// </summary>
	public bool IsMustNotHaveNPC
	{
		get
		{
			if(Category == ArticleCategory.Charges 
					|| IsEnchant
					|| Type == ItemType.Skip
					|| Type == ItemType.Weapon){
				return true;
			}
			return false;
		}
	}

	// NPCを所有者として捧げられるかどうか
	// ※渡されたポイントタイプで捧げ可能かどうか判断
	public bool IsCanDelivery(ItemPointType pointType = ItemPointType.Delivery)
	{
		// The parameter pointType hides the field of the same name, so the item's own value is
		// read through the PointType property and compared with the argument. Point must be
		// positive as well.
		if(Attribute == ItemAttribute.Bag
				&& PointType == pointType
				&& !IsCharges
				&& Point > 0){
			return true;
		}
		return false;
	}

	// NPCに渡す納品物一覧で必要なリスト
	public bool IsDeliveryNPC
	{
		get
		{
			// Uses the default Delivery point type, then narrows the result to the two jar types
			// plus Delivery and Mature.
			if(IsCanDelivery()){
				switch(Type){
				case ItemType.Jar1:
				case ItemType.Jar2:
				case ItemType.Delivery:
				case ItemType.Mature:
					return true;
				}
			}
			return false;
		}
	}

	// 指定した範囲の回復効果を持っているか
	public bool IsAddHP(TrapRange range)
	{
		// Only traps qualify, with EffectValue truncated to a uint as the trap key. The record
		// must be a heal of type AddHPPer whose range equals the argument exactly; a missing
		// record gives false.
		if(Type == ItemType.Trap){
			MasterTrap trap = Master.GetTrapRecord((uint)effectValue);
			if(trap != null && trap.IsHeal){
				if(trap.Type == TrapType.AddHPPer){
					if(trap.Range == range){
						return true;
					}
				}
			}
		}
		return false;
	}

	public bool IsFishingBait
	{
		get
		{
			return Type == ItemType.FishingBait;
		}
	}

	public bool IsInterior
	{
		get
		{
			return Type == ItemType.Interior;
		}
	}

	public bool IsEnchant
	{
		get
		{
			return Attribute == ItemAttribute.Enchant;
		}
	}

	/// <summary>
	/// Caps returned by GetEnchantEffectMax. SpecializeWeaponStanceValueMax is private, so callers
	/// can reach it only through that method.
	/// </summary>
	public const float EnchantEffectValueMax        = 25;
	public const float FishingRecoveryEffectValueMax = 30;
	public const float BoostJobPointEffectValueMax  = 20;
	public const float BusinessAcumenEffectValueMax = 20;
	private const float SpecializeWeaponStanceValueMax = 50;
	public const float BoostAddSpEffectValueMax     = 0.25f;

	/// <summary>
	/// Each of the three Specialize types shares the 50 cap. Any type not listed falls back to
	/// EnchantEffectValueMax.
	/// </summary>
	public static float GetEnchantEffectMax(ItemType type)
	{
		switch(type)
		{
		case ItemType.BoostJobPoint:   return BoostJobPointEffectValueMax;
		case ItemType.FishingRecovery: return FishingRecoveryEffectValueMax;
		case ItemType.BusinessAcumen:  return BusinessAcumenEffectValueMax;
		case ItemType.SpecializeOneHand:
		case ItemType.SpecializeTwoHand:
		case ItemType.SpecializeDuelWield:
									   return SpecializeWeaponStanceValueMax;
		case ItemType.BoostAddSp:      return BoostAddSpEffectValueMax;
		}
		return MasterItem.EnchantEffectValueMax;
	}

	// 魔法石の効果値
	public float GetEnchantEffectValue(int count = 1)
	{
		// Non-enchant items and counts below 1 give 0.
		if(IsEnchant && count >= 1)
		{
			// The first stone contributes EffectValue and each extra one EffectValue2. For
			// example, EffectValue 5, EffectValue2 2 and count 4 give 5 + 2 × 3 = 11, which is
			// then passed with 0 and the type's cap to UnityUtility.Range.
			float value = UnityUtility.AddFloat(EffectValue, UnityUtility.MultipleFloat(EffectValue2, count - 1));
			return UnityUtility.Range(0f, GetEnchantEffectMax(Type), value);
		}
		return 0;
	}

	// 魔法石の効果表示テキスト
	public string GetEnchantEffectText(int count = 1)
	{
		if (IsEnchant && count >= 1)
		{
			string text;
			// Enchant types without a format fall to default and return null. Each format receives
			// the float from GetEnchantEffectValue as its argument.
			switch(Type)
			{
			case ItemType.BoostAgility:        text = SystemText.BoostAgilityEffectFormat.GetText();        break;
			case ItemType.BoostStrength:       text = SystemText.BoostStrengthEffectFormat.GetText();       break;
			case ItemType.BoostSpirit:         text = SystemText.BoostSpiritEffectFormat.GetText();         break;
			case ItemType.RecoveryCp:          text = SystemText.RecoveryCpEffectFormat.GetText();          break;
			case ItemType.ComboBonus:          text = SystemText.ComboBonusEffectFormat.GetText();          break;
			case ItemType.BoostJobPoint:       text = SystemText.BoostJobPointEffectFormat.GetText();       break;
			case ItemType.BoostCharm:          text = SystemText.BoostCharmEffectFormat.GetText();          break;
			case ItemType.FishingRecovery:     text = SystemText.FishingRecoveryEffectFormat.GetText();     break;
			case ItemType.BoostAddSp:          text = SystemText.BoostAddSpEffectFormat.GetText();          break;
			case ItemType.BusinessAcumen:      text = SystemText.BusinessAcumenEffectFormat.GetText();      break;
			case ItemType.Defense:             text = SystemText.DefenseEffectFormat.GetText();             break;
			case ItemType.SpecializeOneHand:   text = SystemText.SpecializeOneHandFormat.GetText();         break;
			case ItemType.SpecializeTwoHand:   text = SystemText.SpecializeTwoHandFormat.GetText();         break;
			case ItemType.SpecializeDuelWield: text = SystemText.SpecializeDuelWieldFormat.GetText();       break;
			case ItemType.BoostPCAgility:      text = SystemText.BoostPCAgilityEffectFormat.GetText();      break;
			case ItemType.BoostPCStrength:     text = SystemText.BoostPCStrengthEffectFormat.GetText();     break;
			case ItemType.BoostPCSpirit:       text = SystemText.BoostPCSpiritEffectFormat.GetText();       break;
			case ItemType.BattleRewardRetry:   text = SystemText.BattleRewardRetryEffectFormat.GetText();  break;
			default: text = null; break;
			}
			if (text != null)
			{
				return string.Format(text, GetEnchantEffectValue(count));
			}
		}
		return null;
	}

	public bool IsPowerup
	{
		get
		{
			return Type == ItemType.Powerup;
		}
	}

	// パワーアップアイテムの通常経験値
	public int GetPowerupNormalExp(int count)
	{
		// EffectValue is truncated before multiplying: 12.7 with count 3 gives 12 × 3 = 36.
		if(IsPowerup){
			return (int)EffectValue * count;
		}
		return 0;
	}
	// パワーアップアイテムの追加経験値
	public int GetPowerupBonusExp(int count, int weaponRarity)
	{
		// Bonus experience applies only when this item's rarity is at least the weapon's. A
		// rarity-3 item on a rarity-4 weapon gives 0.
		if(IsPowerup && Rarity >= weaponRarity){
			return (int)EffectValue2 * count;
		}
		return 0;
	}
	// パワーアップアイテムの経験値
	public int GetPowerupTotalExp(int count, int weaponRarity)
	{
		// For non-Powerup items both parts are 0, so the total is 0.
		return GetPowerupNormalExp(count) + GetPowerupBonusExp(count, weaponRarity);
	}
}
