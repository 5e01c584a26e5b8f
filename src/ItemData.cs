/*
 * A value type that pairs an item id with a count. Its descriptive members forward to the
 * MasterItem record for the id, which is looked up on demand and cached in a field that is not
 * serialized. When there is no record they return null, zero, false or a None-style value. Because
 * ItemData is a struct, the cache fills only in the copy whose getter ran, so copies made earlier
 * look the record up again. Id 0 together with count 0 is the empty item given by None.
 */
using System;

/// <summary>
/// アイテムを１セット分の情報をパックした構造体
/// </summary>
[Serializable]
public struct ItemData {
    /// <summary>
    /// Both cache fields are excluded from serialization, so only id and count are persisted.
    /// </summary>
    [NonSerialized]
    MasterItem masterItem;
    [NonSerialized]
    MasterInterior.Category interiorType;

    uint id;
	int count;

    public ItemData( uint itemId, int count ) {
        this.id = itemId;
        this.count = count;
        // A struct constructor must assign every field, so the caches start as unset.
        masterItem = null;
        interiorType = MasterInterior.Category.None;
    }

    public uint Id { get { return id; } }
    public int Count { get { return count; } set { count = value; } }

    public MasterItem Item {
        get {
            // An id of 0 clears the cache and yields null. The record is fetched again whenever
            // the cached record's Id differs from id.
            if( id > 0 ) {
                if( masterItem == null || masterItem.Id != id ) {
                    masterItem = Master.GetItemRecord( id );
                }
                return masterItem;
            }
            masterItem = null;
            return null;
        }
    }

    /// <summary>
    /// 空のアイテムデータを返す
    /// </summary>
    public static ItemData None { get { return new ItemData( 0, 0 ); } }

    /// <summary>
    /// True only for a nonzero id that also has a master record.
    /// </summary>
    public bool IsExist { get { return Item != null && id != 0; } }

    public string Name { get { return Item == null ? null : Item.Name; } }
    public string OrdinalName { get { return Item == null ? null : Item.OrdinalName; } }
    public ItemType Type { get { return Item == null ? ItemType.None : Item.Type; } }

    public bool IsInterior { get { return Type == ItemType.Interior ? true : false; } }

    public ArticleCategory Category { get { return Item == null ? ArticleCategory.None : Item.Category; } }

    public bool IsRightToUse { get { return Category == ArticleCategory.RightToUse; } }
    public bool IsCharges { get { return Category == ArticleCategory.Charges; } }

    public ItemAttribute Attribute { get { return Item == null ? ItemAttribute.None : Item.Attribute; } }
   
    public float EffectValue { get { return Item == null ? 0 : Item.EffectValue; } }
    public float EffectValue2 { get { return Item == null ? 0 : Item.EffectValue2; } }

    public int Rarity { get { return Item == null ? 0 : Item.Rarity; } }
    public int Price { get { return Item == null ? 0 : Item.Price; } }

    public ItemPointType PointType { get { return Item == null ? ItemPointType.None : Item.PointType; } }
    public int Point { get { return Item == null ? 0 : Item.Point; } }
    public int EventPoint { get { return Item == null ? 0 : Item.EventPoint; } }

    public string PictureName { get { return Item == null ? null : Item.PictureName; } }
    /// <summary>
    /// With no record the size defaults to S.
    /// </summary>
    public MasterItem.ItemSize Size { get { return Item == null ? MasterItem.ItemSize.S : Item.Size; } }
    public string Description { get { return Item == null ? null : Item.Description; } }

    public bool TestFlag( MasterItem.Flags flag ) { return Item == null ? false : Item.TestFlag( flag ); }
    public bool IsGift { get { return Item == null ? false : Item.IsGift; } }
    public bool IsLunch { get { return Item == null ? false : Item.IsLunch; } }
    public bool IsAdult { get { return Item == null ? false : Item.IsAdult; } }
    public bool IsChild { get { return Item == null ? false : Item.IsChild; } }
    public bool IsBaby { get { return Item == null ? false : Item.IsBaby; } }
    public bool IsHighQuality { get { return Item == null ? false : Item.IsHighQuality; } }
    public bool IsFaceMask { get { return Item == null ? false : Item.IsFaceMask; } }
    public bool IsInsect { get { return Item == null ? false : Item.IsInsect; } }
    public bool IsLowQuality { get { return Item == null ? false : Item.IsLowQuality; } }
    public bool IsImuOnly { get { return Item == null ? false : Item.IsImuOnly; } }
    public bool IsTableFood { get { return Item == null ? false : Item.IsTableFood; } }
    public bool IsThanksGivingDish { get { return Item == null ? false : Item.IsThanksGivingDish; } }
    public bool IsStoreBazaar { get { return Item == null ? false : Item.IsStoreBazaar; } }
	/// <summary>
	/// Decided by the id range 1600 to 1699 rather than by a master field. For example, 1650 is
	/// true when its record exists, and 1700 is false.
	/// </summary>
	public bool IsSweets { get { return IsExist && 1600 <= Id && Id < 1700; } }

    /// <summary>
    /// With no record this returns All, not None.
    /// </summary>
    public ItemSortFlags SortFlag { get { return Item == null ? ItemSortFlags.All : Item.SortFlag; } }
    public bool TestSortFlag( ItemSortFlags f ) { return Item == null ? false : Item.TestSortFlag( f ); }

    public string UseButtonText { get { return Item == null ? null : Item.UseButtonText; } }
    public string UseConfirmText { get { return Item == null ? null : Item.UseConfirmText; } }
    public bool IsAmulet { get { return Item == null ? false : Item.IsAmulet; } }
    public bool IsDye { get { return Item == null ? false : Item.IsDye; } }
    public bool IsEngage { get { return Item == null ? false : Item.IsEngage; } }
    public bool IsCostume { get { return Item == null ? false : Item.IsCostume; } }
    public bool IsAccessory { get { return Item == null ? false : Item.IsAccessory; } }
    public AccessoryType GetAccessoryType() { return Item == null ? AccessoryType.None : Item.GetAccessoryType(); }
    public bool IsGlass { get { return Item == null ? false : Item.IsGlass; } }
    public bool IsShoulder { get { return Item == null ? false : Item.IsShoulder; } }
    public bool IsHead { get { return Item == null ? false : Item.IsHead; } }
    public bool IsHip { get { return Item == null ? false : Item.IsHip; } }
    public bool IsDungeonBoost { get { return Item == null ? false : Item.IsDungeonBoost; } }
    public bool IsTrap { get { return Item == null ? false : Item.IsTrap; } }

    public bool IsEquipment { get { return Item == null ? false : Item.IsEquipment; } }
    public bool IsCanDelivery( ItemPointType pointType = ItemPointType.Delivery ) { return Item == null ? false : Item.IsCanDelivery( pointType ); }
    public bool IsDeliveryNPC { get { return Item == null ? false : Item.IsDeliveryNPC; } }
    public bool IsBarley { get { return Item == null ? false : Item.IsBarley; } }
    public bool IsAddHP( TrapRange range ) { return Item == null ? false : Item.IsAddHP( range ); }

    public bool IsEnchant { get { return Item == null ? false : Item.IsEnchant; } }
    /// <summary>
    /// Count is passed on, so the stack size affects the enchant value and the text.
    /// </summary>
    public float EnchantEffectValue { get { return Item == null ? 0 : Item.GetEnchantEffectValue( Count ); } }
    public string EnchantEffectText { get { return Item == null ? null : Item.GetEnchantEffectText( Count ); } }

    public bool IsPowerup { get { return Item == null ? false : Item.IsPowerup; } }
    /// <summary>
    /// 通常の強化素材としてのエクスペリエンスを返す
    /// </summary>
    public int GetPowerupNormalExp() { return Item == null ? 0 : Item.GetPowerupNormalExp( Count ); }
    /// <summary>
    /// ボーナス指定の強化素材としてのエクスペリエンスを返す
    /// </summary>
    /// <param name="weaponRarity">レアリティ・ボーナス参照用データ</param>
    public int GetPowerupBonusExp( int weaponRarity ) { return Item == null ? 0 : Item.GetPowerupBonusExp( Count, weaponRarity ); }
    /// <summary>
    /// 通常の強化素材にボーナスがつかないアイテムの場合に、最大のエクスペリエンスを返す
    /// </summary>
    public int GetPowerupTotalExp( int weaponRarity ) { return Item == null ? 0 : Item.GetPowerupTotalExp( Count, weaponRarity ); }

    public bool TestInterior(MasterInterior.Category mc)
    {
        // None means the category has not been looked up yet. An item with no interior record, or
        // whose category is None, repeats the lookup on every call.
        if (interiorType == MasterInterior.Category.None)
        {
            MasterInterior mi = Master.GetInteriorRecord(Id);
            if (mi != null)
            {
                interiorType = mi.InteriorType;
            }
        }
        // Compares the cached category with the requested one.
        if (interiorType == mc) return true;
        return false;
    }
	
	//------------------------------------------------------------------------------
}
