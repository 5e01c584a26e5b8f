/*
 * Tracks which item id is equipped in each accessory slot, keyed by the slot's AccessoryType cast
 * to a byte, with 0 or an absent key meaning the slot is empty. SetEquip checks and stores ids.
 * ModelName lazily builds a non-serialized cache of accessory master records from those ids, and
 * SetEquip keeps that cache in step once it exists. SaveToStream and LoadFromStream persist only
 * the slot-to-id map, so the cache is rebuilt after loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AccessoryData {

	protected Dictionary<byte,uint> dicCurrent;
	[NonSerialized]
	private Dictionary<AccessoryType,MasterAccessory> dicMasterAccessory;

	public AccessoryData() {
		this.dicCurrent = null;
		this.dicMasterAccessory = null;
	}

	public AccessoryData(AccessoryData copy) {
		if( copy != null && copy.dicCurrent != null ){
			this.dicCurrent = new Dictionary<byte, uint>(copy.dicCurrent);
		}else{
			this.dicCurrent = null;
		}
		this.dicMasterAccessory = null;
	}

	public uint GetCurrentEquip(AccessoryType aType) {
		if (this.dicCurrent != null) {
			byte key = (byte)aType;
			if (this.dicCurrent.ContainsKey (key)) {
				return this.dicCurrent[key];
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Returns the id that was previously in the slot. A 0 result means either the slot was empty
	/// or the request was rejected, because the item is not an accessory or no accessory record
	/// exists for its effect value. Equipping the same id again changes nothing.
	/// </summary>
	public uint SetEquip(AccessoryType aType,uint what) {
		MasterItem mi;
		if (what != 0) {
			mi = Master.GetItemRecord (what);
			if (mi != null && mi.Type != ItemType.Accessory) {
				return 0;
			}
		} else {
			mi = null;
		}
		uint prev = this.GetCurrentEquip (aType);
		if(prev != what){
			if(this.dicCurrent == null){
				this.dicCurrent = new Dictionary<byte, uint>();
			}
			if(what == 0){
				this.dicCurrent.Remove((byte)aType);
				if(this.dicMasterAccessory != null){
					this.dicMasterAccessory.Remove(aType);
				}
			}else{
				this.dicCurrent[(byte)aType] = what;
				if(this.dicMasterAccessory != null){
					// The accessory record is found through the item's EffectValue; if it is
					// missing, dicCurrent already holds the new id when 0 is returned.
					uint eid = (uint)mi.EffectValue;
					MasterAccessory ma = Master.GetAccessoryRecord( eid );
					if(ma != null ){
						this.dicMasterAccessory[aType] = ma;
					}else{
						return 0;
					}
				}
			}
		}
		return prev;
	}
	
	/// <summary>
	/// The slot comes from the first matching flag in the order glass, shoulder, head, hip; an item
	/// with none of them is ignored and 0 is returned.
	/// </summary>
	public uint SetEquip(MasterItem item) {
		if (item != null) {
			AccessoryType aType;
			if( item.IsGlass ){
				aType = AccessoryType.Glass;
			}else if( item.IsShoulder ){
				aType = AccessoryType.Shoulder;
			}else if( item.IsHead ){
				aType = AccessoryType.Head;
			}else if( item.IsHip ){
				aType = AccessoryType.Hip;
			}else{
				aType = AccessoryType.None;
			}
			if(aType != AccessoryType.None){
				return this.SetEquip (aType, item.Id);
			}
		}
		return 0;
	}

	public string ModelName(AccessoryType aType) {
		if (this.dicCurrent != null) {
			// The cache is built from every stored id on the first call; ids with no item record,
			// or whose item is not an accessory, get no entry.
			if(this.dicMasterAccessory == null){
				this.dicMasterAccessory = new Dictionary<AccessoryType, MasterAccessory>();
				foreach(KeyValuePair<byte,uint> kvp in this.dicCurrent){
					MasterItem mi = Master.GetItemRecord( kvp.Value );
					if(mi != null && mi.Type == ItemType.Accessory){
						this.dicMasterAccessory[(AccessoryType)kvp.Key] = Master.GetAccessoryRecord( (uint)mi.EffectValue );
					}
				}
			}
			if( this.dicMasterAccessory != null && this.dicMasterAccessory.ContainsKey(aType) ){
				return this.dicMasterAccessory[aType].ModelName;
			}
		}
		return null;
	}
	
	public void SaveToStream() {
		if (this.dicCurrent != null && this.dicCurrent.Count > 0) {
			SaveManager.Write ((byte)this.dicCurrent.Count);
			foreach (KeyValuePair<byte,uint> kvp in this.dicCurrent) {
				SaveManager.Write (kvp.Key);
				SaveManager.Write (kvp.Value);
			}
		} else {
			SaveManager.Write ((byte)0);
		}
	}

	/// <summary>
	/// Reads the format written by SaveToStream. A count of 0 leaves dicCurrent null, which counts as
	/// nothing equipped.
	/// </summary>
	public static AccessoryData LoadFromStream() {
		AccessoryData ad = new AccessoryData ();
		int count = SaveManager.ReadByte (false);
		if (count > 0) {
			ad.dicCurrent = new Dictionary<byte, uint> ();
			for (int i = 0; i < count; i++) {
				byte key = SaveManager.ReadByte (false);
				uint value = SaveManager.ReadUInt ();
				ad.dicCurrent [key] = value;
			}
		}
		return ad;
	}
}
