/*
 * Holds a character's enchant equipment as a map from item id to stack count, plus a slot limit
 * stored as a byte. Additions go through AddEquip, which checks the item master, caps each stack
 * through limitStackEquip and refuses new ids once the slot limit is reached. Equips caches an
 * ItemData list in tmpEquip, which the mutators clear so it gets rebuilt. The data round-trips
 * either as JSON, with the limit under "limit" and each other key an item id whose count is a
 * string, or as binary through SaveToStream and LoadFromStream.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class EnchantData
{
	/// <summary>
	/// 世代交代による装備数制限
	/// </summary>
	public const byte			LimitEquipGeneration= 3;

	/// <summary>
	/// 装備数の上限突破
	/// </summary>
	public const byte			LimitEquipMax		= 5;

	/// <summary>
	/// 装備
	/// </summary>
	private	Dictionary<uint, int>	equips;

	/// <summary>
	/// 装備枠上限
	/// </summary>
	private byte				limitEquip;

	/// <summary>
	/// 装備情報の一時スクリプト用
	/// </summary>
	[System.NonSerialized]
	private List<ItemData>		tmpEquip		= null;

	/// <summary>
	/// jsonデータ用キー
	/// </summary>
	private const string keyLimit = "limit";

	/// <summary>
	/// 初期化
	/// </summary>
	public EnchantData(int limitEquip)
	{
		// The byte cast keeps only the low eight bits, so values above 255 wrap around.
		this.limitEquip = (byte)limitEquip;
	}

	/// <summary>
	/// コピーコンストラクタ
	/// </summary>
	public EnchantData(EnchantData copy)
	{
		// The new object starts with a null map and a zero limit; if the source already matches
		// that, Copy returns false, but the result is equal to it anyway.
		Copy(copy);
	}

	/// <summary>
	/// JSONデシリアライズ
	/// </summary>
	public EnchantData(string strJson)
	{
		bool isJsonCorrect = false;
		if (!string.IsNullOrEmpty(strJson)) {
			try {
				Dictionary<string, object> json = MiniJSON.Json.Deserialize(strJson) as Dictionary<string, object>;
				if (json != null && json.ContainsKey(keyLimit)) {
					// Values are read back as strings, matching MakeJsonString; any other value
					// type, or an unparsable number, throws into the catch below.
					limitEquip = byte.Parse((string)json[keyLimit]);
					equips = new Dictionary<uint, int>();
					foreach (KeyValuePair<string, object> pair in json) {
						if (pair.Key.Equals(keyLimit)) {
							continue;
						}
						uint itemId = uint.Parse(pair.Key);
						int count = int.Parse((string)pair.Value);
						// Zero ids and counts of zero or less are dropped silently instead of
						// failing the parse.
						if (itemId != 0 && count > 0) {
							equips[itemId] = count;
						}
					}
					isJsonCorrect = true;
				}
			} catch {
				isJsonCorrect = false;
			}
		}
		// Empty input, a missing "limit" key or any parse error all give a zero limit and a null
		// map, so IsLimitEquip is true and AddEquip cannot add a new id.
		if (!isJsonCorrect) {
			limitEquip = 0;
			equips = null;
		}
	}

	/// <summary>
	/// 装備枠上限
	/// </summary>
	public int LimitEquip
	{
		get
		{
			return limitEquip;
		}
	}

	/// <summary>
	/// 装備数
	/// </summary>
	public int CountEquip
	{
		get
		{
			return equips == null ? 0 : equips.Count;
		}
	}

	/// <summary>
	/// 装備数の上限到達しているか
	/// </summary>
	public bool IsLimitEquip
	{
		get
		{
			return CountEquip >= limitEquip;
		}
	}

	/// <summary>
	/// 装備枠の増設
	/// </summary>
	public bool AddLimitEquip(int add = 1)
	{
		if (add > 0 && IsAddLimitEquip) {
			// Clamps the raised limit between the current limit and LimitEquipMax; for example, a
			// limit of 4 plus 3 gives 5.
			limitEquip = (byte)UnityUtility.Range((int)limitEquip, LimitEquipMax, limitEquip + add);
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// 装備枠を広げられるか
	/// </summary>
	public bool IsAddLimitEquip
	{
		get
		{
			if (limitEquip < LimitEquipMax) {
				return true;
			} else {
				return false;
			}
		}
	}

	/// <summary>
	/// 装備を参照
	/// </summary>
	public List<ItemData> Equips
	{
		get
		{
			// The list is built only once and returned as-is until a mutator sets tmpEquip back to
			// null, so a caller that edits the returned list changes what later callers see.
			if(tmpEquip == null)
			{
				List<ItemData> list = new List<ItemData>();
				if(equips != null)
				{
					foreach(uint id in equips.Keys)
					{
						int count = equips[id];
						if(count > 0) { list.Add(new ItemData(id, count)); }
					}
				}
				tmpEquip = list;
			}
			return tmpEquip;
		}
	}

	/// <summary>
	/// 同じ装備データか
	/// </summary>
	public bool IsEqual(EnchantData ed)
	{
		if(ed != null && limitEquip == ed.limitEquip)
		{
			// A null map and an empty map count as equal.
			if(equips == null || equips.Count == 0) { return (ed.equips == null || ed.equips.Count == 0) ? true : false; }
			if(ed.equips == null || ed.equips.Count == 0) { return equips == null || equips.Count == 0 ? true : false; }
			if(equips.Count == ed.equips.Count)
			{
				foreach(uint id in equips.Keys)
				{
					// The counts are already equal, so finding every key with the same value in
					// the other map means the two maps are identical.
					if(ed.equips.ContainsKey(id) && equips.ContainsKey(id) && ed.equips[id] == equips[id]) { continue; }
					return false;
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// コピーする
	/// </summary>
	public bool Copy(EnchantData copy)
	{
		if(copy != null && !IsEqual(copy))
		{
			// A new dictionary is made so later edits don't affect the source, and the cache is
			// cleared so Equips rebuilds.
			equips = copy.equips == null ? null : new Dictionary<uint, int>(copy.equips);
			limitEquip = copy.limitEquip;
			tmpEquip = null;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 装備追加
	/// </summary>
	public int AddEquip(uint itemId, int count)
	{
		MasterItem item = Master.GetItemRecord(itemId);
		if (item != null && item.IsEnchant) {
			tmpEquip = null;
			if (equips == null) {
				// エンチャントオブジェクトの遅延初期化
				equips = new Dictionary<uint, int>();
			}
			if (equips != null) {
				// For an id already held, count is a signed delta and the total is clamped to 0
				// through the stack cap, ignoring the slot limit; if 3 are held with a cap of 11,
				// adding 10 gives 11, and adding -5 gives 0 and removes the entry. The new stored
				// count is returned.
				if (equips.ContainsKey(itemId)) {
					count += equips[itemId];
					count = UnityUtility.Range(0, limitStackEquip(itemId), count);
					if (count == 0) {
						equips.Remove(itemId);
					} else {
						equips[itemId] = count;
					}
					return count;
				} else if (count > 0 && equips.Count < limitEquip) {
					count = UnityUtility.Range(0, limitStackEquip(itemId), count);
					equips[itemId] = count;
					return count;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// 装備されているアイテムであるかどうか
	/// </summary>
	public bool IsEquip(uint ItemId)
	{
		return CountStackEquip(ItemId) > 0;
	}

	/// <summary>
	/// 装備数を調べる
	/// </summary>
	public int CountStackEquip(uint itemId)
	{
		if (itemId > 0) {
			return Equips.Find((ItemData f) => { return f.Id == itemId; }).Count;
		}
		return 0;
	}

	/// <summary>
	/// 装備できる最大数
	/// </summary>
	private int limitStackEquip(uint itemId)
	{
		MasterItem item = Master.GetItemRecord(itemId);
		if (item != null && item.EffectValue2 > 0) {
			// Items with a positive EffectValue2 stack up to 11; all others stack up to 1.
			return 11;
		}
		return 1;
	}

	/// <summary>
	/// 追加数が許可されているかどうか
	/// </summary>
	public bool IsLimitStackEquip(uint itemId, int add = 1)
	{
		// Returns true when the addition would go over the stack cap; for example, holding 1 with
		// a cap of 1 and adding 1 gives 2 > 1, so it returns true.
		return CountStackEquip(itemId) + add > limitStackEquip(itemId);
	}

	/// <summary>
	/// 装備効果量を調べる
	/// </summary>
	public float GetEffectValue(ItemType type)
	{
		float result = 0f;
		foreach(ItemData item in Equips)
		{
			if(item.Type == type) { result += item.EnchantEffectValue; }
		}

		// All equipped items of the given type are summed, and the total is clamped between zero
		// and that type's maximum.
		return UnityUtility.Range(0f, MasterItem.GetEnchantEffectMax(type), result);
	}

	/// <summary>
	/// 自身のインスタンスを元を元にしたjsonの文字列を作る
	/// </summary>
	public string MakeJsonString()
	{
		Dictionary<string, object> json = new Dictionary<string, object>();
		json[keyLimit] = limitEquip.ToString();
		if (equips != null) {
			foreach (KeyValuePair<uint, int> pair in equips) {
				// Uses the same filter as the JSON constructor and writes numbers as strings,
				// because that constructor casts each value to string.
				if (pair.Key != 0 && pair.Value > 0) {
					json[pair.Key.ToString()] = pair.Value.ToString();
				}
			}
		}
		return MiniJSON.Json.Serialize(json);
	}

	/// <summary>
	/// 保存
	/// </summary>
	public void SaveToStream()
	{
		// The limit is written as a byte and then the dictionary; LoadFromStream reads them back in this
		// same order.
		SaveManager.Write(limitEquip);
		SaveManager.Write(equips);
	}

	/// <summary>
	/// 読込
	/// </summary>
	public static EnchantData LoadFromStream()
	{
		// Reads the byte limit and then the dictionary, in the same order SaveToStream writes
		// them; tmpEquip stays null, so Equips builds from the loaded map.
		int limitEquip = SaveManager.ReadByte(false);
		EnchantData ed = new EnchantData(limitEquip);
		ed.equips = SaveManager.ReadDictUintInt();
		return ed;
	}
}
