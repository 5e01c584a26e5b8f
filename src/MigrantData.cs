/*
 * Copies characters from a live player or a save slot, turns them into string dictionaries for the
 * server, and parses server records back into them. MigrantCharacter is the value type: its three
 * constructors build it from a HumanData, a SaveInfo.SlotPC or a parsed JSON dictionary, and
 * ToJson writes the keys that the JSON constructor reads. Append, ViewList and ViewOne each create
 * a MigrantData, give it a MigrantRequest carrying a query, and return it. When the request
 * finishes, onFinishedLoad merges the returned records into listMigrant, calls the success or
 * failure callback, and then clears both callbacks.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class MigrantData
{
	public delegate void CallbackSuccess();
	public delegate void CallbackFailed();

	public class MigrantCharacter
	{
		private uint migId;
		private string code;
		private uint owner;
		private string nameFirst;
		private string nameFamily;
		private int speed;
		private int stamina;
		private int spirit;
		private uint costumeId;
		private CostumeData cacheCostumeData;
		private int age;
		private ProfileData.SexCode sex;
		private uint accessoryGlass;
		private uint accessoryShoulder;
		private uint accessoryHead;
		private uint accessoryHip;
		private WeaponData equipWeapon;
		private System.Collections.Generic.Dictionary<SkillSlot, SkillData> equipSkill;
		private JobTitle job;
		private AppearanceData face;
		/// <summary>
		/// Maps JSON field names to skill slots. The player and save-slot constructors go through
		/// its values to fill equipSkill, while the JSON constructor and ToJson go through its
		/// pairs, so the same keys are read and written.
		/// </summary>
		private static System.Collections.Generic.Dictionary<string, SkillSlot> keySkills = new System.Collections.Generic.Dictionary<string, SkillSlot>
        {
            {
                "skill1",
                SkillSlot.Skill_1
            },
            {
                "skill2",
                SkillSlot.Skill_2
            },
            {
                "skill3",
                SkillSlot.Skill_3
            },
            {
                "skill4",
                SkillSlot.Skill_4
            },
            {
                "skill5",
                SkillSlot.Skill_5
            },
            {
                "skillsp",
                SkillSlot.SpSkill
            }
        };
		private PersonalityData personality;
		private NativeAbility talentData;
		private EnchantData enchantData;



		// 作成
		public MigrantCharacter( HumanData pc )
		{
			// Characters built from local data take the current account as owner and have a null
			// code, and a null code changes how Age is clamped and which costume group is picked.
			owner = WorldData.MyAccountNumber;
			code = null;
			if( pc != null )
			{
				nameFirst = pc.Name;
				nameFamily = pc.FamilyName;
				speed = pc.GetParam( AnimalData.ParamCode.Agility ).Now;
				stamina = pc.GetParam( AnimalData.ParamCode.Strength ).Now;
				spirit = pc.GetParam( AnimalData.ParamCode.Spirit ).Now;
				setCostumeItemId( pc.CurrentCostumeItemId );
				age = pc.Age;
				sex = pc.Sex;

				accessoryGlass = pc.GetCurrentAccessory( AccessoryType.Glass );
				accessoryShoulder = pc.GetCurrentAccessory( AccessoryType.Shoulder );
				accessoryHead = pc.GetCurrentAccessory( AccessoryType.Head );
				accessoryHip = pc.GetCurrentAccessory( AccessoryType.Hip );

				WeaponData wData = pc.Weapon;
				// equipWeapon is assigned only when a weapon exists; otherwise it keeps the
				// field's default.
				if( wData.IsExist )
				{
					// Building a new WeaponData from JsonValue gives the character its own
					// instance instead of the player's object.
					equipWeapon = new WeaponData( wData.JsonValue );
				}

				// Every slot in keySkills gets an entry, even when GetActiveSkill returns one that
				// does not exist; ToJson later skips those because they fail IsExist.
				equipSkill = new System.Collections.Generic.Dictionary<SkillSlot, SkillData>();
				foreach( var slot in keySkills.Values )
				{
					equipSkill[slot] = pc.GetActiveSkill( slot );
				}

				job = new JobTitle( pc.JobTitle );
				face = new AppearanceData( pc.Appearance );
				personality = new PersonalityData( pc.Personality );
				talentData = new NativeAbility( pc.TalentsData );
				enchantData = new EnchantData( pc.Enchant );
			}
		}
		public MigrantCharacter( SaveInfo.SlotPC slot )
		{
			owner = WorldData.MyAccountNumber;
			code = null;
			if( slot != null )
			{
				nameFirst = slot.Prof.Name;
				nameFamily = slot.Prof.FamilyName;
				speed = slot.GetParam( AnimalData.ParamCode.Agility ).Now;
				stamina = slot.GetParam( AnimalData.ParamCode.Strength ).Now;
				spirit = slot.GetParam( AnimalData.ParamCode.Spirit ).Now;
				setCostumeItemId( slot.CostumeItemId );
				age = slot.Prof.Age;
				sex = slot.Prof.Sex;

				accessoryGlass = slot.Accessory.GetCurrentEquip( AccessoryType.Glass );
				accessoryShoulder = slot.Accessory.GetCurrentEquip( AccessoryType.Shoulder );
				accessoryHead = slot.Accessory.GetCurrentEquip( AccessoryType.Head );
				accessoryHip = slot.Accessory.GetCurrentEquip( AccessoryType.Hip );

				// A save slot supplies no weapon or skills, so they come from the live player.
				// With no player, the weapon is WeaponData.None and equipSkill is null, and
				// GetSkill and ToJson both accept that.
				HumanData player = WorldData.PlayerData;
				if( player != null )
				{
					WeaponData wData = player.Weapon;
					if( wData.IsExist )
					{
						equipWeapon = new WeaponData( wData.JsonValue );
					}

					equipSkill = new System.Collections.Generic.Dictionary<SkillSlot, SkillData>();
					foreach( var slot_ in keySkills.Values )
					{
                        equipSkill[slot_] = player.GetActiveSkill( slot_ );
					}
				}
				else
				{
					equipWeapon = WeaponData.None;
					equipSkill = null;
				}
				
				job = new JobTitle( slot.Job );
				face = new AppearanceData( slot.Appearance );
				personality = new PersonalityData( slot.Personality );
				talentData = new NativeAbility( slot.TalentData );
				enchantData = new EnchantData( slot.Enchant );
			}
		}

		// データパース
		public MigrantCharacter( System.Collections.Generic.Dictionary<string, object> json )
		{
			// Every value is read as a string and parsed. The migrant_id, user_id, names, stats,
			// costume, age, sex, glass, shoulder, job and face keys are read with the indexer, so
			// a missing key or a non-numeric value throws; the other keys fall back below.
			migId = uint.Parse( (string)json["migrant_id"] );
			owner = uint.Parse( (string)json["user_id"] );
			if( json.ContainsKey( "migrant_code" ) )
			{
				code = (string)json["migrant_code"];
			}
			nameFirst = (string)json["name_first"];
			nameFamily = (string)json["name_family"];
			speed = int.Parse( (string)json["speed"] );
			stamina = int.Parse( (string)json["stamina"] );
			spirit = int.Parse( (string)json["spirit"] );
			setCostumeItemId( uint.Parse( (string)json["costume"] ) );
			age = int.Parse( (string)json["age"] );
			// The sex name written by sex.ToString() in ToJson is turned back into the enum here.
			sex = EnumUtility.Parse<ProfileData.SexCode>( (string)json["sex"] );

			accessoryGlass = uint.Parse( (string)json["glass"] );
			accessoryShoulder = uint.Parse( (string)json["shoulder"] );
			// head and hip are optional, and a missing key or an empty string leaves them at 0.
			accessoryHead = 0;
			if( json.ContainsKey( "head" ) )
			{
				string str = (string)json["head"];
				if( !string.IsNullOrEmpty( str ) )
				{
					accessoryHead = uint.Parse( str );
				}
			}

			accessoryHip = 0;
			if( json.ContainsKey( "hip" ) )
			{
				string str = (string)json["hip"];
				if( !string.IsNullOrEmpty( str ) )
				{
					accessoryHip = uint.Parse( str );
				}
			}

			equipWeapon = WeaponData.None;
			if( json.ContainsKey( "weapon" ) )
			{
				string str = (string)json["weapon"];
				if( !string.IsNullOrEmpty( str ) )
				{
					var weaponInfo = Json.Deserialize( str ) as Dictionary<string, object>;
					// The weapon is used only when the nested JSON decodes to a dictionary with
					// more than two entries. For example, "{}" decodes to zero entries, so the
					// weapon stays WeaponData.None.
					if( weaponInfo != null && weaponInfo.Count > 2 )
					{
						equipWeapon = new WeaponData( weaponInfo );
					}
				}
			}

			equipSkill = new System.Collections.Generic.Dictionary<SkillSlot, SkillData>();
			foreach( var k in keySkills )
			{
				if( json.ContainsKey( k.Key ) )
				{
					string str = (string)json[k.Key];
					// Skill strings of two characters or fewer, such as "{}", are skipped, so that
					// slot gets no entry and GetSkill returns SkillData.None for it.
					if( !string.IsNullOrEmpty( str ) && str.Length > 2 )
					{
						var skillInfo = Json.Deserialize( str ) as Dictionary<string, object>;
						equipSkill[k.Value] = new SkillData( skillInfo );
					}
				}
			}

			// job starts as a default JobTitle and is filled only from a non-empty string. face
			// stays null when its string is empty.
			job = new JobTitle();
			{
				string works_job = (string)json["job"];
				if( !string.IsNullOrEmpty( works_job ) )
				{
					job.FromStringForLoadPVP( works_job );
				}

				string str = (string)json["face"];
				if( !string.IsNullOrEmpty( str ) )
				{
					face = new AppearanceData( str );
				}

				str = (json.ContainsKey( "personality" ) ? (string)json["personality"] : null);
				if( !string.IsNullOrEmpty( str ) )
				{
					personality = new PersonalityData( str );
				}
				else
				{
					// A missing or empty personality gets CreateRandom, so loading the same record
					// twice can give different personalities.
					personality = PersonalityData.CreateRandom();
				}

				str = (json.ContainsKey( "talent" ) ? (string)json["talent"] : null);
				if( !string.IsNullOrEmpty( str ) )
				{
					talentData = new NativeAbility( str );
				}
				else
				{
					// A missing or empty talent string builds NativeAbility(true) instead of
					// parsing one.
					talentData = new NativeAbility( true );
				}

				str = (json.ContainsKey( "enchant" ) ? (string)json["enchant"] : null);
				// Enchant strings shorter than three characters leave enchantData null, and
				// LimitEquipEnchant, GetEquipEnchant and ToJson all check for that.
				if( !string.IsNullOrEmpty( str ) && str.Length > 2 )
				{
					enchantData = new EnchantData( str );
				}
				else
				{
					enchantData = null;
				}
			}
		}

		public uint MigrantId
		{
			get { return migId; }
		}
		public string Code
		{
			get { return code; }
		}

		public uint Owner
		{
			get { return owner; }
		}
		public string NameFirst
		{
			get { return nameFirst; }
		}
		public string NameFamily
		{
			get { return nameFamily; }
		}
		public string FullName
		{
			// The localized format string decides the name order; the first name is argument 0 and
			// the family name is argument 1.
			get { return string.Format( SystemTextExt.GetText( SystemText.FullNameFormat ), nameFirst, nameFamily ); }
		}
		/// <summary>
		/// Only three stats are stored: Agility returns speed, Strength returns stamina and Spirit
		/// returns spirit. Any other code returns 0.
		/// </summary>
		public int GetParam( AnimalData.ParamCode code )
		{
			switch( code )
			{
			case AnimalData.ParamCode.Agility:
				return speed;
			case AnimalData.ParamCode.Strength:
				return stamina;
			case AnimalData.ParamCode.Spirit:
				return spirit;
			}
			return 0;
		}
		public uint CostumeItemId
		{
			get { return costumeId; }
		}
		public uint CostumeId
		{
			get
			{
				// The sex-specific id from the costume is tried first. If it is 0, the code falls
				// back to GetCostumeID with a group. Student and Toddler use School. Other jobs
				// use the job's own group only when code is null; characters with a code stay
				// Traveler. The adult flag uses the clamped Age.
				var costume = GetCostumeData();
				uint id = 0;
				if( costume != null && Sex != ProfileData.SexCode.Unknown )
				{
					id = costume.ItemCostumeId( Sex );
				}
				if( id == 0 && costume != null )
				{
					HumanData.Group group = HumanData.Group.Traveler;
					JobTitle job = Job();
					if( job != null )
					{
						switch( job.Value )
						{
						case JobTitle.Index.Student:
						case JobTitle.Index.Toddler:
							group = HumanData.Group.School;
							break;
						default:
							if( code == null )
							{
								group = job.Group;
							}
							break;
						}
					}
					bool isAdult = (Age >= ProfileData.AgePrime);
					return costume.GetCostumeID( group, false, Sex, isAdult, false, false );
				}
				return id;
			}
		}
		private void setCostumeItemId( uint cId )
		{
			// An item id of zero and a costume-licence id both store 0, so both serialize as "0"
			// and build their CostumeData from 0.
			if( cId == 0 || ItemLabel.IsCostumeLicences( cId ) )
			{
				costumeId = 0;
			}
			else
			{
				costumeId = cId;
			}
		}
		public CostumeData GetCostumeData()
		{
			// The CostumeData is built once from costumeId. setCostumeItemId is called only from
			// the constructors, before any cache exists, so the cache matches costumeId.
			if( cacheCostumeData == null )
			{
				cacheCostumeData = new CostumeData( costumeId );
			}
			return cacheCostumeData;
		}
		public int OriginalAge
		{
			get { return age; }
		}
		public int Age
		{
			get
			{
				// For characters with a code, age is passed through UnityUtility.Range with the
				// bounds AgeAdult and AgeOld - 1. IsOld, IsPrime, AgeLevelText and CostumeId all
				// see that value, while OriginalAge and ToJson keep the stored age.
				if( code != null )
				{
					return UnityUtility.Range( ProfileData.AgeAdult, (ProfileData.AgeOld - 1), age );
				}
				return age;
			}
		}
		public string AgeLevelText
		{
			get
			{
				string t = null;
				// Prime is checked first, and any age below AgePrime falls through to the young
				// text.
				if( IsPrime )
				{
					t = SystemTextExt.GetText( SystemText.AgePrime );
				}
				else if( IsOld )
				{
					t = SystemTextExt.GetText( SystemText.AgeOld );
				}
				else
				{
					t = SystemTextExt.GetText( SystemText.AgeYoung );
				}
				return t;
			}
		}
		public ProfileData.SexCode Sex
		{
			get { return sex; }
		}
		public bool IsFemale
		{
			get { return (Sex == ProfileData.SexCode.Female); }
		}
		public bool IsMale
		{
			get { return (Sex == ProfileData.SexCode.Male); }
		}

		public AccessoryData GetAccessoryData()
		{
			AccessoryData acc = new AccessoryData();
			acc.SetEquip( AccessoryType.Glass, accessoryGlass );
			acc.SetEquip( AccessoryType.Shoulder, accessoryShoulder );
			acc.SetEquip( AccessoryType.Head, accessoryHead );
			acc.SetEquip( AccessoryType.Hip, accessoryHip );
			return acc;
		}
		public uint GetCurrentAccessory( AccessoryType aType )
		{
			switch( aType )
			{
			case AccessoryType.Glass:
				return accessoryGlass;
			case AccessoryType.Shoulder:
				return accessoryShoulder;
			case AccessoryType.Head:
				return accessoryHead;
			case AccessoryType.Hip:
				return accessoryHip;
			}
			return 0;
		}

		public WeaponData GetWeapon()
		{
			return equipWeapon;
		}
		public SkillData GetSkill( SkillSlot slot )
		{
			// equipSkill can be null (a save slot with no player) or lack a slot (skipped while
			// parsing JSON); both cases return SkillData.None.
			if( equipSkill != null && equipSkill.ContainsKey( slot ) )
			{
				return equipSkill[slot];
			}
			return SkillData.None;
		}

		public JobTitle Job()
		{
			return job;
		}
		public AppearanceData GetAppearanceData()
		{
			return face;
		}
		public bool IsOld
		{
			get { return (Age >= ProfileData.AgeOld); }
		}
		public bool IsPrime
		{
			get { return (ProfileData.AgePrime <= Age && Age < ProfileData.AgeOld); }
		}
		public ProfileData.FaceBaseType GetFaceBaseType
		{
			get
			{
				if( IsOld )
				{
					return ProfileData.FaceBaseType.Elder;
				}
				return ProfileData.FaceBaseType.Normal;
			}
		}
		public ProfileData.FacePartsType GetFacePartsType
		{
			get
			{
				// Male maps to face-parts value 0; female and any other sex map to 1.
				int ptype = (IsMale ? 0 : 1);
				return (ProfileData.FacePartsType)ptype;
			}
		}

		public PersonalityData Personality
		{
			get { return personality; }
		}
		public NativeAbility TalentData
		{
			get { return talentData; }
		}
		public EnchantData GetEnchantData()
		{
			return enchantData;
		}
		public int LimitEquipEnchant
		{
			get
			{
				if( enchantData != null )
				{
					return enchantData.LimitEquip;
				}
				return 0;
			}
		}
		public ItemData GetEquipEnchant( int ofs )
		{
			// With no enchant data, or an offset outside 0 to CountEquip - 1, the result is
			// ItemData.None.
			if( enchantData != null
			 && ofs >= 0 && ofs < enchantData.CountEquip )
			{
				return enchantData.Equips[ofs];
			}
			return ItemData.None;
		}

		public Dictionary<string, string> ToJson()
		{
			var json = new System.Collections.Generic.Dictionary<string, string>();

			// The keys match the JSON constructor, except that migrant_id is never written. An
			// empty or null code is left out, so reading the record back gives a null code.
			json["user_id"] = owner.ToString();
			if( !string.IsNullOrEmpty( code ) )
			{
				json["migrant_code"] = code;
			}
			json["name_first"] = nameFirst;
			json["name_family"] = nameFamily;
			json["speed"] = speed.ToString();
			json["stamina"] = stamina.ToString();
			json["spirit"] = spirit.ToString();
			json["costume"] = costumeId.ToString();
			json["age"] = age.ToString();
			json["sex"] = sex.ToString();

			json["glass"] = accessoryGlass.ToString();
			json["shoulder"] = accessoryShoulder.ToString();
			json["head"] = accessoryHead.ToString();
			json["hip"] = accessoryHip.ToString();

			WeaponData weapon = equipWeapon;
			// The weapon and skills are written only when they exist, so reading the record back
			// gives WeaponData.None or a missing skill slot.
			if( weapon.IsExist )
			{
				string str = Json.Serialize( weapon.JsonValue );
				if( !string.IsNullOrEmpty( str ) )
				{
					json["weapon"] = str;
				}
			}

			if( equipSkill != null && equipSkill.Count > 0 )
			{
				foreach( var k in keySkills )
				{
					SkillData skill = GetSkill( k.Value );
					if( skill.IsExist )
					{
						json[k.Key] = Json.Serialize( skill.JsonValue );
					}
				}
			}

			json["job"] = job.ToStringForSavePVP();
			json["face"] = face.ToJsonString();
			json["personality"] = personality.ToSaveString();
			json["talent"] = talentData.ToSaveString();
			{
				string str = (enchantData != null ? enchantData.MakeJsonString() : null);
				if( !string.IsNullOrEmpty( str ) )
				{
					json["enchant"] = str;
				}
			}

			return json;
		}
	};


	private List<MigrantCharacter> listMigrant;
	public List<MigrantCharacter> ListMigrants
	{
		get { return listMigrant; }
	}

	// 以下内部処理と更新系
	// ----------------------------------------
	protected MigrantRequest reqHttp;

	// コールバック
	private CallbackSuccess userCBok;
	private CallbackFailed userCBng;

	/// <summary>
	/// The server response holds one record under one_migrant, or a dictionary of records or a
	/// string under list_migrant. add_migrant and get_migrant are request keys.
	/// </summary>
	private const string keyOne = "one_migrant";
	private const string keyAll = "list_migrant";
	private const string keyAdd = "add_migrant";
	private const string keyGet = "get_migrant";


	/// <summary>
	/// Instances are made only through beginCom, which attaches the request.
	/// </summary>
	protected MigrantData( CallbackSuccess cbOK = null, CallbackFailed cbNG = null )
	{
		userCBok = cbOK;
		userCBng = cbNG;
		reqHttp = null;
	}

	// 仲間アイテムデータの追加
	public static MigrantData Append( MigrantCharacter migPc, CallbackSuccess cbOK = null, CallbackFailed cbNG = null )
	{
		var query = new Dictionary<string, string>();
		query[keyAdd] = Json.Serialize( migPc.ToJson() );
		return beginCom( cbOK, cbNG, query );
	}

	// 仲間アイテムデータの一覧要求  ( listMigrant を更新する )
	public static MigrantData ViewList( CallbackSuccess cbOK, CallbackFailed cbNG )
	{
		// A full list is a ViewOne request whose code is "all".
		return ViewOne( "all", cbOK, cbNG );
	}

	// 仲間アイテムデータの1件要求  ( listMigrant を更新する )
	public static MigrantData ViewOne( string code, CallbackSuccess cbOK, CallbackFailed cbNG )
	{
		var query = new Dictionary<string, string>();
		query[keyGet] = code;
		return beginCom( cbOK, cbNG, query );
	}

	// query のデータで事前準備された MigrantRequest を起動する
	private static MigrantData beginCom( CallbackSuccess cbOK, CallbackFailed cbNG, Dictionary<string, string> arg )
	{
		MigrantData migReq = new MigrantData( cbOK, cbNG );
		// The request's handlers are bound to this instance, so callers must read ListMigrants
		// from the returned object after the success callback.
		migReq.reqHttp = new MigrantRequest( arg, migReq.onFinishedLoad, migReq.onErrorLoad, 10 );
		return migReq;
	}

	private void updateListMigrantJson( Dictionary<string, object> json )
	{
		// Records are merged by code: any entries with the same code are removed and the new one
		// is appended, so an updated record moves to the end of the list. The first merge creates
		// the list.
		MigrantCharacter newMe = new MigrantCharacter( json );
		if( listMigrant != null && listMigrant.Count > 0 )
		{
			int ofs = listMigrant.FindIndex( m => m.Code.Equals( newMe.Code ) );
			if( ofs >= 0 )
			{
				listMigrant.RemoveAll(
					delegate( MigrantCharacter d )
					{
				return ( d.Code.Equals( newMe.Code ) );
					} );
			}
		}
		else
		{
			listMigrant = new List<MigrantCharacter>();
		}
		listMigrant.Add( newMe );
	}

	// データ取得直後の処理
	protected void onFinishedLoad( HttpRequest req )
	{
		// A null response still counts as success; the callback runs and the list is unchanged. A
		// string under list_migrant also leaves the list as it was, which is null if nothing was
		// loaded before.
		if( req.Response != null )
		{
			if( req.Response.ContainsKey( keyOne ) )
			{
				updateListMigrantJson( (Dictionary<string, object>)req.Response[keyOne] );
			}
			else if( req.Response.ContainsKey( keyAll ) )
			{
				if( req.Response[keyAll] is string )
				{
					string strempty = (string)req.Response[keyAll];
					if( strempty.Equals( "empty" ) )
					{
					}
				}
				else
				{
					// Each value is one record; the dictionary keys are not used.
					Dictionary<string, object> all = (Dictionary<string, object>)req.Response[keyAll];
					foreach( var one in all )
					{
						updateListMigrantJson( (Dictionary<string, object>)one.Value );
					}
				}
			}
		}

		if( userCBok != null )
		{
			userCBok();
		}
		// The callbacks are cleared after use, so each fires at most once for each MigrantData.
		cleanCB();
	}

	// データ取得失敗時の処理
	protected void onErrorLoad( HttpRequest req )
	{
		// On failure, listMigrant is left untouched.
		if( userCBng != null )
		{
			userCBng();
		}
		cleanCB();
	}

	private void cleanCB()
	{
		userCBok = null;
		userCBng = null;
	}
};
