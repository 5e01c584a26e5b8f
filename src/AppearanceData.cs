/*
 * Holds a character's face and hair choices as small byte indices: inherited hair colour, skin
 * tone, eyes, eyebrows, mouth, hair style, current hair colour and beard. Values come from
 * explicit arguments, random draws, two parents, a JSON string from ToJsonString, or the save
 * stream, and go out through ToJsonString or SaveToStream. The current hair colour starts equal to
 * the inherited one, and IsCustomHairColor reports when they differ. Static helpers map indices to
 * display text, costume-based model and texture names, and hair colour data loaded once from a
 * resource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

[Serializable]
public class AppearanceData {

	public const int HairColorWhite = 0;
	public const int HairColorBrown = 1;
	public const int HairColorBlack = 2;
	public const int HairColorRed = 3;
	public const int HairColorGold = 4;
	public const int HairColorAsh = 5;
	public const int HairColorOrange = 6;
	public const int HairColorBlue = 7;
	public const int HairColorGreen = 8;
	public const int CountOriginalHairColor = 9;
	public const int CountCustomHairColor = 24;

	public enum SkinColors : int {
		Caucasian = 0,
		Asia,
		Latin,
		Brown,
	}
	
	public enum HairType : int {
		HairStyle01 = 0,
		HairStyle02,
		HairStyle03,
		HairStyle04,
		HairStyle05,
		HairStyle06,
		HairStyle07,
		HairStyle08,
		HairStyle09,
		HairStyle10,
		HairStyle11,
		HairStyle12,
		HairStyle13,
		HairStyle14,
		HairStyle15,
		HairStyle16,
	}

	public enum BeardType : int {
		None = 0,
		Mustache,
		Chin,
		Full,
	}

	[NonSerialized]
	public static readonly int CountSkinColor = EnumUtility.Length<AppearanceData.SkinColors>();
	[NonSerialized]
	public static readonly int CountBeard = EnumUtility.Length<BeardType>();

	public const int CountInheritedParts = 6;
	public const int CountParts = 5;
	public const int CountEyes = 30;
	public const int CountEyeBrow = 30;
	public const int CountMouth = 30;
	private byte orgHairCol;
	private byte skinCol;
	private byte eyes;
	private byte eyeBrow;
	private byte mouth;
	public const int CountHairStyle = 8;
	public const int CountCustomHairStyle = 12;
	
	public AppearanceData(byte hairCol,byte skinCol,byte eyes,byte eyeBrow,byte mouth,byte hair) {
		this.orgHairCol = hairCol;
		this.skinCol = skinCol;
		this.eyes = eyes;
		this.eyeBrow = eyeBrow;
		this.mouth = mouth;
		
		this.hairCol = this.orgHairCol;
		this.hair = hair;
		this.beard = 0;
	}

	/// <summary>
	/// Child appearance: hair colour comes from one parent at random, and skin tone is drawn
	/// between the two parents' tones. Eyes, eyebrows and mouth inherit one parent's group of five
	/// variants, with a random variant inside it. The hair style is always random and there is no
	/// beard.
	/// </summary>
	public AppearanceData(HumanData mama,HumanData papa) {
		this.OriginalHairColor = AppearanceData.rndParentInt (mama.OriginalHairColor, papa.OriginalHairColor, 9);
		this.skinCol = (byte)AppearanceData.rndParentSkin (mama.SkinColor, papa.SkinColor);
		this.eyes = AppearanceData.rndParentInheritedParts (mama.Eyes, papa.Eyes, CountEyes);
		this.eyeBrow = AppearanceData.rndParentInheritedParts (mama.Eyebrow, papa.Eyebrow, CountEyeBrow);
		this.mouth = AppearanceData.rndParentInheritedParts (mama.Mouth, papa.Mouth, CountMouth);

		this.hairCol = this.orgHairCol;
		this.hair = (byte)UnityUtility.RangeRandom(0,8);
		this.beard = 0;
	}

	public AppearanceData(AppearanceData copy) {
		this.orgHairCol = copy.orgHairCol;
		this.skinCol = copy.skinCol;
		this.eyes = copy.eyes;
		this.eyeBrow = copy.eyeBrow;
		this.mouth = copy.mouth;
		this.hairCol = copy.hairCol;
		this.hair = copy.hair;
		this.beard = copy.beard;
	}

	/// <summary>
	/// Rebuilds from ToJsonString output, where every value is a decimal string. Each missing key
	/// is filled randomly, except hairCol, which falls back to the inherited colour, and beard,
	/// which becomes none. A null, empty or non-object string gives a fully random appearance.
	/// </summary>
	public AppearanceData(string str) {
		
		if (string.IsNullOrEmpty (str) == false) {
			Dictionary<string,object> d = Json.Deserialize (str) as Dictionary<string,object>;
			if(d != null){

				if( d.ContainsKey("orgHairCol") ){
					this.orgHairCol = byte.Parse ((string)d["orgHairCol"]);
				}else{
					// The random draw starts at 1 rather than at HairColorWhite (0).
					this.orgHairCol = (byte)UnityUtility.RangeRandom (1, CountOriginalHairColor);
				}
				
				if( d.ContainsKey("skinCol") ){
					this.skinCol = byte.Parse ((string)d["skinCol"]);
				}else{
					this.skinCol = (byte)UnityUtility.RangeRandom (0, CountSkinColor);
				}
				
				if( d.ContainsKey("eyes") ){
					this.eyes = byte.Parse ((string)d["eyes"]);
				}else{
					this.eyes = (byte)UnityUtility.RangeRandom (0, CountEyes);
				}

				if( d.ContainsKey("eyeBrow") ){
					this.eyeBrow = byte.Parse ((string)d["eyeBrow"]);
				}else{
					this.eyeBrow = (byte)UnityUtility.RangeRandom (0, CountEyeBrow);
				}
				
				if( d.ContainsKey("mouth") ){
					this.mouth = byte.Parse ((string)d["mouth"]);
				}else{
					this.mouth = (byte)UnityUtility.RangeRandom (0, CountMouth);
				}

				if( d.ContainsKey("hairCol") ){
					this.hairCol = byte.Parse ((string)d["hairCol"]);
				}else{
					this.hairCol = this.orgHairCol;
				}
				
				if( d.ContainsKey("hair") ){
					this.hair = byte.Parse ((string)d["hair"]);
				}else{
					this.hair = (byte)UnityUtility.RangeRandom (0, CountHairStyle);
				}
				
				if( d.ContainsKey("beard") ){
					this.beard = byte.Parse ((string)d["beard"]);
				}else{
					this.beard = 0;
				}
				
				return;
			}
		}
		
		this.orgHairCol = (byte)UnityUtility.RangeRandom (1, CountOriginalHairColor);
		this.skinCol = (byte)UnityUtility.RangeRandom (0, CountSkinColor);
		this.eyes = (byte)UnityUtility.RangeRandom (0, CountEyes);
		this.eyeBrow = (byte)UnityUtility.RangeRandom (0, CountEyeBrow);
		this.mouth = (byte)UnityUtility.RangeRandom (0, CountMouth);
		this.hairCol = this.orgHairCol;
		this.hair = (byte)UnityUtility.RangeRandom (0, CountHairStyle);
		this.beard = 0;
	}
	
	/// <summary>
	/// Load path. Hair is read before hairCol, and SaveToStream must keep the same order.
	/// </summary>
	protected AppearanceData() {
		this.orgHairCol = SaveManager.ReadByte(false);
		this.skinCol = SaveManager.ReadByte(false);
		this.eyes = SaveManager.ReadByte(false);
		this.eyeBrow = SaveManager.ReadByte(false);
		this.mouth = SaveManager.ReadByte(false);
		this.hair = SaveManager.ReadByte(false);
		this.hairCol = SaveManager.ReadByte(false);
		this.beard = SaveManager.ReadByte(false);
	}

	public static string GetHairColorText(int hairColor) {
		switch(hairColor) {
		case HairColorWhite:	return SystemText.HairColorWhite.GetText();
		case HairColorBrown:	return SystemText.HairColorBrown.GetText();
		case HairColorBlack:	return SystemText.HairColorBlack.GetText();
		case HairColorRed:		return SystemText.HairColorRed.GetText();
		case HairColorGold:		return SystemText.HairColorGold.GetText();
		case HairColorAsh:		return SystemText.HairColorAsh.GetText();
		case HairColorOrange:	return SystemText.HairColorOrange.GetText();
		case HairColorBlue:		return SystemText.HairColorBlue.GetText();
		case HairColorGreen:	return SystemText.HairColorGreen.GetText();
		}
		return null;
	}

	public static string GetSkinColorText(SkinColors skinColor) {
		// The text is the one-based position, e.g. Latin (2) gives "3".
		return ((int)(skinColor + 1)).ToString();
	}
	
	public int OriginalHairColor{
		set{
			// Setting the inherited colour also resets the current colour, so any custom colour is
			// dropped; the value passes through UnityUtility.Range with HairColorBrown and
			// HairColorGreen as its bounds.
			this.orgHairCol = (byte)UnityUtility.Range( HairColorBrown, HairColorGreen, value );
			this.hairCol = this.orgHairCol;
		}
		get{
			return this.orgHairCol;
		}
	}

	public SkinColors SkinColor {
		set{
			this.skinCol = (byte)UnityUtility.Range(0,CountSkinColor - 1,(int)value);
		}
		get{
			return (SkinColors)this.skinCol;
		}
	}

	public int Eyes {
		set{
			this.eyes = (byte)UnityUtility.Range(0,CountEyes - 1,value);
		}
		get{
			return (int)this.eyes;
		}
	}
	
	public int EyeBrow {
		set{
			this.eyeBrow = (byte)UnityUtility.Range(0,CountEyeBrow - 1,value);
		}
		get{
			return (int)this.eyeBrow;
		}
	}
	
	public int Mouth {
		set{
			this.mouth = (byte)UnityUtility.Range(0,CountMouth - 1,value);
		}
		get{
			return (int)this.mouth;
		}
	}
	
	public void SetupTavern() {
		// Writes the fields directly, bypassing the Eyes, EyeBrow and Mouth setters and their 0 to
		// 29 bounds.
		this.eyes = this.eyeBrow = this.mouth = 30;
	}
	
	public void SetupLibrary() {
		this.eyes = this.eyeBrow = this.mouth = 31;
	}
	
	public static string GetHairStyleText(HairType hairType){
		// One-based like the skin text, e.g. HairStyle03 (2) gives "3".
		return ((int)(hairType + 1)).ToString ();
	}
	
	public static string GetHairModelName(uint cosId,HairType hairType){
		MasterCostume record = Master.GetCostumeRecord (cosId);
		if (record != null) {
			return record.GetHairModelName (hairType);
		}
		return null;
	}
	
	public static HairColorData GetHairColorData(int hairColor) {
		// The colour table is read from the HairColor resource on first use, one entry for each of
		// the 24 custom colour indices. If the resource is missing, the cache stays null and the
		// load is tried again on the next call.
		if (hairColorDatas == null) {
			Dictionary<string, object> jd = ResourceLoad.Json ("HairColor");
			if (jd != null) {
				hairColorDatas = new List<HairColorData>();
				for (int idx = 0; idx < CountCustomHairColor; idx++) {
					hairColorDatas.Add (new HairColorData (jd, idx));
				}
			}
		}
		if (hairColorDatas != null) {
			// Returns null when no entry has the requested ColorNo.
			return hairColorDatas.Find(f => f.ColorNo == hairColor);
		}
		return null;
	}

	public static string GetHairTextureName(uint cosId,HairType hairType){
		MasterCostume record = Master.GetCostumeRecord (cosId);
		if (record != null) {
			return record.GetHairTextureName (hairType);
		}
		return null;
	}
	
	public static string GetBeardTextureName(BeardType beardType,int hairColor){
		return string.Format ("beard_{0}", (int)beardType);
	}
	
	[NonSerialized]
	private static List<HairColorData> hairColorDatas;
	private byte hair;
	private byte hairCol;
	private byte beard;

	public HairType HairStyle {
		set{
			// Bounds 0 to 11 match CountCustomHairStyle, while random styles only use the first
			// CountHairStyle (8).
			hair = (byte)UnityUtility.Range(0,11,(int)value);
		}
		get{
			return (HairType)hair; 
		}
	}

	public int CustomHairColor {
		set{
			// Bounds 0 to 23 match CountCustomHairColor.
			hairCol = (byte)UnityUtility.Range(0,23,value);
		}
		get{
			return (int)hairCol; 
		}
	}

	/// <summary>
	/// True once a current colour differing from the inherited one has been set; setting
	/// OriginalHairColor makes it false again.
	/// </summary>
	public bool IsCustomHairColor {
		get{
			return (orgHairCol != hairCol);
		}
	}

	public static string GetBeardText(BeardType beardType) {
		switch(beardType) {
		case BeardType.None:		return SystemText.BeardNone.GetText();
		case BeardType.Mustache:	return SystemText.BeardMustache.GetText();
		case BeardType.Chin:		return SystemText.BeardChin.GetText();
		case BeardType.Full:		return SystemText.BeardFull.GetText();
		}
		return null;
	}

	public BeardType CurrentBeard {
		set {
			beard = (byte)UnityUtility.Range (0, (int)CountBeard - 1, (int)value);
		}
		get {
			return (BeardType)beard;
		}
	}

	public static AppearanceData CreateRandom() {
		// UnityEngine.Random.Range excludes its upper bound, so hair colour is 1 to 8, skin 0 to
		// 3, eyes, eyebrows and mouth 0 to 29, and hair style 0 to 7. The constructor copies the
		// hair colour into the current colour and sets no beard.
		return new AppearanceData ((byte)UnityEngine.Random.Range (1, CountOriginalHairColor),
		                           (byte)UnityEngine.Random.Range (0, CountSkinColor),
		                           (byte)UnityEngine.Random.Range (0, CountEyes),
		                           (byte)UnityEngine.Random.Range (0, CountEyeBrow),
		                           (byte)UnityEngine.Random.Range (0, CountMouth),
		                           (byte)UnityEngine.Random.Range (0, CountHairStyle));
	}
	
	/// <summary>
	/// Returns mama when the draw from RangeRandom(0, 1000) is below 500, otherwise papa.
	/// </summary>
	private static int rndParentInt(int mama,int papa,int count) {
		int rr = UnityUtility.RangeRandom (0, 1000);
		if (rr < 500) {
			return mama;
		} else {
			return papa;
		}
	}
	
	/// <summary>
	/// Orders the two tones and draws from the lower one up to the higher plus one, e.g. Asia (1)
	/// and Brown (3) give RangeRandom(1, 4).
	/// </summary>
	private static SkinColors rndParentSkin(SkinColors mama,SkinColors papa) {
		int minV, maxV;
		if (mama <= papa) {
			minV = (int)mama;
			maxV = (int)papa;
		} else {
			minV = (int)papa;
			maxV = (int)mama;
		}
		return (SkinColors)UnityUtility.RangeRandom(minV, maxV + 1);
	}

	public bool OnChangeAdultBeard() {
		if (CurrentBeard == BeardType.None) {
			// Only a character without a beard can gain one, and only when UnityUtility.Random()
			// is a multiple of 16. The new beard is drawn from 1 up to CountBeard, so it is never
			// None.
			if (UnityUtility.Random () % 16 == 0) {
				beard = (byte)UnityUtility.RangeRandom (1, CountBeard);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Parts are grouped in fives: each parent's index divided by CountParts gives its group, one
	/// parent's group is kept, and a random offset within the group is added. Example: mama eyes 12
	/// (group 2), papa eyes 27 (group 5); if papa is picked and the offset is 3, val is 5 * 5 + 3 =
	/// 28, then limited to 0..count - 1.
	/// </summary>
	private static byte rndParentInheritedParts(int mama,int papa,int count) {
		int mp = mama / CountParts;
		int pp = papa / CountParts;
		int level = rndParentInt (mp, pp, CountInheritedParts);
		int val = level * CountParts + UnityUtility.RangeRandom (0, CountParts);
		return (byte)UnityUtility.Range (0, count - 1, val);
	}

	/// <summary>
	/// Values are stored as strings because the string constructor reads them back with byte.Parse
	/// on a string cast.
	/// </summary>
	public string ToJsonString() {
		Dictionary<string,object> d = new Dictionary<string, object>();
		d["orgHairCol"] = this.orgHairCol.ToString ();
		d["skinCol"] = this.skinCol.ToString ();
		d["eyes"] = this.eyes.ToString ();
		d["eyeBrow"] = this.eyeBrow.ToString ();
		d["mouth"] = this.mouth.ToString ();
		d["hair"] = this.hair.ToString ();
		d["hairCol"] = this.hairCol.ToString ();
		d["beard"] = this.beard.ToString ();
		return Json.Serialize (d);
	}

	public void SaveToStream() {
		SaveManager.Write (this.orgHairCol);
		SaveManager.Write (this.skinCol);
		SaveManager.Write (this.eyes);
		SaveManager.Write (this.eyeBrow);
		SaveManager.Write (this.mouth);
		SaveManager.Write (this.hair);
		SaveManager.Write (this.hairCol);
		SaveManager.Write (this.beard);
	}

	/// <summary>
	/// All eight bytes are read by the protected constructor.
	/// </summary>
	public static AppearanceData LoadFromStream() {
		return new AppearanceData ();
	}
}
