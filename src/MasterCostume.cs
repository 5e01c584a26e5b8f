/*
 * Holds one costume record from master data. It stores the target body type, model and texture
 * names, sixteen per-style hair numbers, an accessory permission mask, a licence group, a period,
 * bit flags and a date. It is built either from a JSON row, where most keys are optional, or from
 * a cache written by GetObjectData, where any missing entry falls back to a default. Accessors
 * turn the stored strings and numbers into enum values, hair asset names and flag tests. Static
 * helpers map costume targets to face types and convert an item id into its costume.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine;

//============================================================
// MasterCostume
//============================================================
[Serializable]
public class MasterCostume : System.Runtime.Serialization.ISerializable
{
	/// <summary>
	/// Bit values combined in the flags field. For example, flags 5 sets OverwriteBlack and
	/// OverwriteThermae but not OverwriteWhite.
	/// </summary>
	[Flags]
	public enum Flags : int
	{
		None = 0,
		OverwriteBlack = (1 << 0),
		OverwriteWhite = (1 << 1),
		OverwriteThermae = (1 << 2),
	}
	
	//----------------------------
	//private	
	//----------------------------
	private uint 			id = 0;
	/// <summary>
	/// Kept as the raw string and parsed into CostumeTarget on each read of Target.
	/// </summary>
	private string			target = null;
	/// <summary>
	/// Model and texture names are returned unchanged by ModelName and TextureName, and are null
	/// when the source lacked them.
	/// </summary>
	private string 			modelName = null;
	private string 			textureName = null;
	private string			hairModelPrefix = null;
	private string			hairTexturePrefix = null;
	/// <summary>
	/// Per-style hair numbers chosen by getHairNo. A value of 0 makes the hair name builders return
	/// null for that style.
	/// </summary>
	private byte			hair_1 = 0;
	private byte			hair_2 = 0;
	private byte			hair_3 = 0;
	private byte			hair_4 = 0;
	private byte			hair_5 = 0;
	private byte			hair_6 = 0;
	private byte			hair_7 = 0;
	private byte			hair_8 = 0;
	private byte			hair_9 = 0;
	private byte			hair_10 = 0;
	private byte			hair_11 = 0;
	private byte			hair_12 = 0;
	private byte			hair_13 = 0;
	private byte			hair_14 = 0;
	private byte			hair_15 = 0;
	private byte			hair_16 = 0;
	/// <summary>
	/// Bit mask tested by IsShowAccessory, where a set bit hides the matching accessory type.
	/// </summary>
	private uint			permission = 0;
	private HumanData.Group	licence = HumanData.Group.Unknown;
	private uint			period = 0;
	private int				flags = 0;
	/// <summary>
	/// Date string from the source row, kept as given and written back unchanged.
	/// </summary>
	private string 			date = null;

	public const uint		MaleTravelerCostumeID = 62;
	public const uint		FemaleTravelerCostumeID = 63;
	public const uint		MalePeopleCostumeID = 1;
	public const uint		FemalePeopleCostumeID = 2;
	public const uint		ImuDefaultCostumeID = 266;
	
	
	//----------------------------
	//public	
	//----------------------------
	public MasterCostume(Dictionary<string, object> json)
	{
		// Every key except licence is optional and falls back to 0 or null. Numeric values arrive
		// as strings, so Parse throws on bad text, and byte.Parse also throws for hair values
		// above 255.
		id = !json.ContainsKey("id") ? 0 : uint.Parse((string)json["id"]);
		target = !json.ContainsKey("target") ? null : (string)json["target"];
		modelName = !json.ContainsKey("model_name") ? null : (string)json["model_name"];
		textureName = !json.ContainsKey("texture_name") ? null : (string)json["texture_name"];
		hairModelPrefix = !json.ContainsKey("hair_model_prefix") ? null : (string)json["hair_model_prefix"];
		hairTexturePrefix = !json.ContainsKey("hair_texture_prefix") ? null : (string)json["hair_texture_prefix"];
		hair_1 = !json.ContainsKey("hair_1") ? (byte)0 : byte.Parse((string)json["hair_1"]);
		hair_2 = !json.ContainsKey("hair_2") ? (byte)0 : byte.Parse((string)json["hair_2"]);
		hair_3 = !json.ContainsKey("hair_3") ? (byte)0 : byte.Parse((string)json["hair_3"]);
		hair_4 = !json.ContainsKey("hair_4") ? (byte)0 : byte.Parse((string)json["hair_4"]);
		hair_5 = !json.ContainsKey("hair_5") ? (byte)0 : byte.Parse((string)json["hair_5"]);
		hair_6 = !json.ContainsKey("hair_6") ? (byte)0 : byte.Parse((string)json["hair_6"]);
		hair_7 = !json.ContainsKey("hair_7") ? (byte)0 : byte.Parse((string)json["hair_7"]);
		hair_8 = !json.ContainsKey("hair_8") ? (byte)0 : byte.Parse((string)json["hair_8"]);
		hair_9 = !json.ContainsKey("hair_9") ? (byte)0 : byte.Parse((string)json["hair_9"]);
		hair_10 = !json.ContainsKey("hair_10") ? (byte)0 : byte.Parse((string)json["hair_10"]);
		hair_11 = !json.ContainsKey("hair_11") ? (byte)0 : byte.Parse((string)json["hair_11"]);
		hair_12 = !json.ContainsKey("hair_12") ? (byte)0 : byte.Parse((string)json["hair_12"]);
		hair_13 = !json.ContainsKey("hair_13") ? (byte)0 : byte.Parse((string)json["hair_13"]);
		hair_14 = !json.ContainsKey("hair_14") ? (byte)0 : byte.Parse((string)json["hair_14"]);
		hair_15 = !json.ContainsKey("hair_15") ? (byte)0 : byte.Parse((string)json["hair_15"]);
		hair_16 = !json.ContainsKey("hair_16") ? (byte)0 : byte.Parse((string)json["hair_16"]);
		permission = !json.ContainsKey("permission") ? 0 : uint.Parse((string)json["permission"]);
		// licence is read with the dictionary indexer, so a row without it throws
		// KeyNotFoundException. An empty string becomes Unknown in initLicence.
		initLicence((string)json["licence"]);
		period = !json.ContainsKey("period") ? 0 : uint.Parse((string)json["period"]);
		flags = !json.ContainsKey("flags") ? 0 : int.Parse((string)json["flags"]);
		date = !json.ContainsKey("date") ? null : (string)json["date"];
	}

	public MasterCostume(SerializationInfo info, StreamingContext context)
	{
		// Each entry is read in its own try block, so a cache written without a given name still
		// loads with that field at its default. GetValue throws SerializationException when the
		// name is missing.
		try {
			id = (uint)info.GetValue("id", typeof(uint));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			id = 0;
		}
		try {
			target = (string)info.GetValue("target", typeof(string));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			target = null;
		}
		try {
			modelName = (string)info.GetValue("model_name", typeof(string));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			modelName = null;
		}
		try {
			textureName = (string)info.GetValue("texture_name", typeof(string));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			textureName = null;
		}
		try {
			hairModelPrefix = (string)info.GetValue("hair_model_prefix", typeof(string));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hairModelPrefix = null;
		}
		try {
			hairTexturePrefix = (string)info.GetValue("hair_texture_prefix", typeof(string));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hairTexturePrefix = null;
		}
		try {
			hair_1 = (byte)info.GetValue("hair_1", typeof(byte));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hair_1 = 0;
		}
		try {
			hair_2 = (byte)info.GetValue("hair_2", typeof(byte));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hair_2 = 0;
		}
		try {
			hair_3 = (byte)info.GetValue("hair_3", typeof(byte));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hair_3 = 0;
		}
		try {
			hair_4 = (byte)info.GetValue("hair_4", typeof(byte));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hair_4 = 0;
		}
		try {
			hair_5 = (byte)info.GetValue("hair_5", typeof(byte));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hair_5 = 0;
		}
		try {
			hair_6 = (byte)info.GetValue("hair_6", typeof(byte));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hair_6 = 0;
		}
		try {
			hair_7 = (byte)info.GetValue("hair_7", typeof(byte));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hair_7 = 0;
		}
		try {
			hair_8 = (byte)info.GetValue("hair_8", typeof(byte));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hair_8 = 0;
		}
		try {
			hair_9 = (byte)info.GetValue("hair_9", typeof(byte));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hair_9 = 0;
		}
		try {
			hair_10 = (byte)info.GetValue("hair_10", typeof(byte));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hair_10 = 0;
		}
		try {
			hair_11 = (byte)info.GetValue("hair_11", typeof(byte));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hair_11 = 0;
		}
		try {
			hair_12 = (byte)info.GetValue("hair_12", typeof(byte));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hair_12 = 0;
		}
		try {
			hair_13 = (byte)info.GetValue("hair_13", typeof(byte));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hair_13 = 0;
		}
		try {
			hair_14 = (byte)info.GetValue("hair_14", typeof(byte));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hair_14 = 0;
		}
		try {
			hair_15 = (byte)info.GetValue("hair_15", typeof(byte));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hair_15 = 0;
		}
		try {
			hair_16 = (byte)info.GetValue("hair_16", typeof(byte));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			hair_16 = 0;
		}
		try {
			permission = (uint)info.GetValue("permission", typeof(uint));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			permission = 0;
		}
		try {
			// GetString returns the enum name written by GetObjectData, and a missing entry leaves
			// the licence Unknown.
			initLicence(info.GetString("licence"));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			initLicence(null);
		}
		try {
			period = (uint)info.GetValue("period", typeof(uint));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			period = 0;
		}
		try {
			flags = (int)info.GetValue("flags", typeof(int));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			flags = 0;
		}
		try {
			date = (string)info.GetValue("date", typeof(string));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			date = null;
		}
	}


	//----------------------------
	//変換
	//----------------------------
	//キャラクタの対象部位をフェイスパーツタイプに変換します
	public static ProfileData.FaceBaseType CostumeTargetToFaceBaseType( CostumeTarget target )
	{
		// Adult and child targets share the normal face base. Baby and any target not listed, Imu
		// included, fall through to Baby.
		switch (target) {
			case CostumeTarget.AdultMale:
			case CostumeTarget.AdultFemale:
			case CostumeTarget.ChildMale:
			case CostumeTarget.ChildFemale: {
				return ProfileData.FaceBaseType.Normal;
			}
			case CostumeTarget.Baby: {
				return ProfileData.FaceBaseType.Baby;
			}
		}
		return ProfileData.FaceBaseType.Baby;
	}
	//キャラクタの対象部位をフェイスパーツタイプに変換します
	public static ProfileData.FacePartsType CostumeTargetToFacePartsType( CostumeTarget target )
	{
		// Each human target maps to its own face parts type, and any target not listed, Imu
		// included, falls back to Baby.
		switch (target) {
			case CostumeTarget.AdultMale: {
				return ProfileData.FacePartsType.AdultMale;
			}
			case CostumeTarget.AdultFemale: {
				return ProfileData.FacePartsType.AdultFemale;
			}
			case CostumeTarget.ChildMale: {
				return ProfileData.FacePartsType.ChildMale;
			}
			case CostumeTarget.ChildFemale: {
				return ProfileData.FacePartsType.ChildFemale;
			}
			case CostumeTarget.Baby: {
				return ProfileData.FacePartsType.Baby;
			}
		}
		return ProfileData.FacePartsType.Baby;
	}

	//----------------------------
	//accessor
	//----------------------------
	public uint Id { get { return id; } }
	/// <summary>
	/// Parses the stored string on every read, so IsAdult, IsChild, IsBaby, IsHuman and IsImu each
	/// parse again.
	/// </summary>
	public CostumeTarget Target { get { return EnumUtility.Parse<CostumeTarget>(target); } }
	/// <summary>
	/// Only AdultMale and AdultFemale count as adult, and IsChild applies the same test to the two
	/// child targets.
	/// </summary>
	public bool IsAdult { get { switch ( Target ) { case CostumeTarget.AdultMale : return true; case CostumeTarget.AdultFemale : return true; } return false; } }
	public bool IsChild { get { switch ( Target ) { case CostumeTarget.ChildMale : return true; case CostumeTarget.ChildFemale : return true; } return false; } }
	public bool IsBaby { get { return Target == CostumeTarget.Baby; } }
	/// <summary>
	/// IsHuman is simply the negation of IsImu.
	/// </summary>
	public bool IsHuman { get { return (Target != CostumeTarget.Imu); } }
	public bool IsImu { get { return (Target == CostumeTarget.Imu); } }
	public string ModelName { get { return modelName; } }
	public string TextureName { get { return textureName; } }
	//髪の番号を取得
	private byte getHairNo(AppearanceData.HairType hairType)
	{
		// HairStyle01 to HairStyle16 map to hair_1 to hair_16, and any other hair type falls back
		// to hair_1.
		switch ( hairType ) {
			case AppearanceData.HairType.HairStyle01 : return hair_1;
			case AppearanceData.HairType.HairStyle02 : return hair_2;
			case AppearanceData.HairType.HairStyle03 : return hair_3;
			case AppearanceData.HairType.HairStyle04 : return hair_4;
			case AppearanceData.HairType.HairStyle05 : return hair_5;
			case AppearanceData.HairType.HairStyle06 : return hair_6;
			case AppearanceData.HairType.HairStyle07 : return hair_7;
			case AppearanceData.HairType.HairStyle08 : return hair_8;
			case AppearanceData.HairType.HairStyle09 : return hair_9;
			case AppearanceData.HairType.HairStyle10 : return hair_10;
			case AppearanceData.HairType.HairStyle11 : return hair_11;
			case AppearanceData.HairType.HairStyle12 : return hair_12;
			case AppearanceData.HairType.HairStyle13 : return hair_13;
			case AppearanceData.HairType.HairStyle14 : return hair_14;
			case AppearanceData.HairType.HairStyle15 : return hair_15;
			case AppearanceData.HairType.HairStyle16 : return hair_16;
		}
		return hair_1;
	}
	public static string GetHairModelName( string baseName, byte hairType)
	{
		// Joins the prefix with the number padded to at least two digits. Prefix hm with number 3
		// gives hm03, and with 120 gives hm120. An empty prefix or number 0 yields null.
		if ( ! string.IsNullOrEmpty(baseName) && hairType > 0 ) {
			return string.Format ("{0}{1}", baseName, hairType.ToString("D2"));
		}
		return null;
	}
	public string GetHairModelName( AppearanceData.HairType hairType )
	{
		// Looks up this costume's number for the style and builds the name from hairModelPrefix,
		// so a style whose number is 0 has no hair model.
		return GetHairModelName(hairModelPrefix, getHairNo(hairType));
	}
	public static string GetHairTextureName( string baseName, byte hairType)
	{
		// Same naming rule as the model helper, but fed from the texture prefix, so a style can
		// have a model name without a texture name or the reverse.
		if ( ! string.IsNullOrEmpty(baseName) && hairType > 0 ) {
			return string.Format ("{0}{1}", baseName, hairType.ToString("D2"));
		}
		return null;
	}
	public string GetHairTextureName( AppearanceData.HairType hairType )
	{
		return GetHairTextureName(hairTexturePrefix, getHairNo(hairType));
	}
	public uint Permission { get { return permission; } }
	/// <summary>
	/// Returns true when the type's bits are clear in permission. With permission 6, a type whose
	/// value is 2 gives 6 &amp; 2 = 2 and is hidden, while a value of 1 gives 0 and is shown.
	/// </summary>
	public bool IsShowAccessory( AccessoryType type ) { return ((permission&(uint)type)==0) ? true : false; }
	public HumanData.Group Licence { get { return licence; } }
	/// <summary>
	/// A costume counts as licensed whenever its group is anything but Unknown.
	/// </summary>
	public bool IsLicence { get { return (licence != HumanData.Group.Unknown) ? true : false; } }
	private void initLicence( string str )
	{
		// Null or empty input means no licence, and any other text is parsed as a HumanData.Group
		// name.
		if ( string.IsNullOrEmpty(str) ) {
			licence = HumanData.Group.Unknown;
		} else {
			licence = EnumUtility.Parse<HumanData.Group>(str);
		}
	}
	public uint Period { get { return period; } }
	
	//フラグテスト
	public bool TestFlag( Flags f ) { return ((flags & (int)f) == 0) ? false : true; }
	
	//色上書きモード	
	public bool IsOverwriteBlack { get { return TestFlag(Flags.OverwriteBlack); } }
	public bool IsOverwriteWhite { get { return TestFlag(Flags.OverwriteWhite); } }
	public bool IsOverwriteThermae { get { return TestFlag(Flags.OverwriteThermae); } }

	public string Date { get { return date; } }
	
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// Writes every field under the names the serialization constructor reads. Target is stored
		// as the raw string and licence as its enum name, so a round trip restores the same
		// values.
		info.AddValue("id", id, typeof(uint));
		info.AddValue("target", target, typeof(string));
		info.AddValue("model_name", modelName, typeof(string));
		info.AddValue("texture_name", textureName, typeof(string));
		info.AddValue("hair_model_prefix", hairModelPrefix, typeof(string));
		info.AddValue("hair_texture_prefix", hairTexturePrefix, typeof(string));
		info.AddValue("hair_1", hair_1, typeof(byte));
		info.AddValue("hair_2", hair_2, typeof(byte));
		info.AddValue("hair_3", hair_3, typeof(byte));
		info.AddValue("hair_4", hair_4, typeof(byte));
		info.AddValue("hair_5", hair_5, typeof(byte));
		info.AddValue("hair_6", hair_6, typeof(byte));
		info.AddValue("hair_7", hair_7, typeof(byte));
		info.AddValue("hair_8", hair_8, typeof(byte));
		info.AddValue("hair_9", hair_9, typeof(byte));
		info.AddValue("hair_10", hair_10, typeof(byte));
		info.AddValue("hair_11", hair_11, typeof(byte));
		info.AddValue("hair_12", hair_12, typeof(byte));
		info.AddValue("hair_13", hair_13, typeof(byte));
		info.AddValue("hair_14", hair_14, typeof(byte));
		info.AddValue("hair_15", hair_15, typeof(byte));
		info.AddValue("hair_16", hair_16, typeof(byte));
		info.AddValue("permission", permission, typeof(uint));
		info.AddValue("licence", licence.ToString(), typeof(string));
		info.AddValue("period", period, typeof(uint));
		info.AddValue("flags", flags, typeof(int));
		info.AddValue("date", date, typeof(string));
	}

	/// <summary>
	/// Returns null in four cases: for item id 0, for an unknown item, for a costume or accessory
	/// item that disables the given sex, and for an item that is not a bag costume or has no
	/// costume id for that sex.
	/// </summary>
	public static MasterCostume CvtItem2Costume( uint itemId, ProfileData.SexCode sex )
	{
		if ( itemId != 0 ) {
			MasterItem item = Master.GetItemRecord(itemId);
			if ( item != null ) {
				//衣装アイテムの場合は性別き禁止フラグをチェックする
				switch ( item.Type ) {
					case ItemType.Accessory :
					case ItemType.Costume : {
						// An Unknown sex skips the sex restriction check.
						if ( sex != ProfileData.SexCode.Unknown ) {
							//きない
							if ( item.TestDisableSex(sex) ) {
								return null;
							}
						}
						break;
					}
				}
				
				//カバンの背中衣装へ変換できるか
				if ( item.Attribute == ItemAttribute.Bag && item.Type == ItemType.Costume ) {
					// Female uses EffectValue2, and every other sex, Unknown included, uses
					// EffectValue. The value is cast to uint as a costume id, and 0 means no
					// mapped costume.
					uint id = (uint)(sex == ProfileData.SexCode.Female ? item.EffectValue2 : item.EffectValue);
					if ( id != 0 ) {
						return Master.GetCostumeRecord(id);
					}
				}
			}
		}
		return null;
	}
}
