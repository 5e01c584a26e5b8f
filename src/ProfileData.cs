/*
 * Holds one person's persistent record: identity, birth and death dates, sex, age, appearance,
 * school and role flags, and the ids of the household they live in and the one they left. Life
 * state, age stage and family relations are derived on demand from these fields, from today's date
 * in WorldData and from FamilyData lookups, which are cached in non-serialized fields. Every
 * mutating member sets one static changeFlag shared by all instances; callers read it through
 * IsChanged and clear it with ChangeCancel. IncDay recomputes age from the birth day and applies
 * hair and beard changes on birthdays. SaveToStream and LoadFromStream move the fields in one
 * fixed order, led by the family id as a presence marker.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ProfileData
{
	/// <summary>
	/// Raw storage for the profFlags bits, read and written through profileFlags; it is the first
	/// field saved after the family id.
	/// </summary>
	private byte flgP;
	/// <summary>
	/// Static, so one flag covers every profile: any change to any instance sets it, and loading
	/// any profile through the stream constructor clears it again.
	/// </summary>
	[NonSerialized] private static bool changeFlag;
	
	protected uint			profileId;
	protected string		name;
	protected GameDate		birthDay;
	protected GameDate		deathDay;
	protected AppearanceData appearanceData;
	[NonSerialized] protected HumanData	lifeData;
	protected uint			currentFamilyId;
	[NonSerialized] protected FamilyData	curFamilyData;
	/// <summary>
	/// Household this person came from; 0 means none. SetMarriage fills it and SetBackPerson moves
	/// it back into currentFamilyId.
	/// </summary>
	protected uint			oldFamilyId;
	[NonSerialized] protected FamilyData	oldFamilyData;
	protected byte			sex;
	protected byte			age;
	/// <summary>
	/// 0 means not resolved yet, so a person with no spouse repeats the family lookup on every
	/// HusbandID read.
	/// </summary>
	[NonSerialized] protected uint			cacheHusband;
	/// <summary>
	/// Stays null when no leader is found, so Parents retries the lookup on later calls.
	/// </summary>
	[NonSerialized] protected List<uint>	cacheParents;
	[NonSerialized] private ProfileData		cacheMother = null;
	[NonSerialized] private ProfileData		cacheFather = null;
	
	public enum SexCode{
		Unknown,
		Female,
		Male,
	}
	[Flags]
	private enum profFlags{
		None	= 0,
		Admission	= 1,
		Graduation	= 2,
		King		= 4,
		
		HeroSlot	= 0x08,
	}
	private profFlags profileFlags{
		get { return (profFlags)flgP; }
		set { flgP = (byte)value; }
	}
	public bool IsHeroSlot{
		get { return (profileFlags & profFlags.HeroSlot) == profFlags.HeroSlot; }
		set{
			bool oldValue = (profileFlags & profFlags.HeroSlot) == profFlags.HeroSlot;
			// Only ever sets the bit; assigning false leaves the flag as it was.
			if(value && oldValue!=value) profileFlags |= profFlags.HeroSlot;
		}
	}
/////////////////////////////////////////////////////////////////////////////////
// コンストラクタ
/////////////////////////////////////////////////////////////////////////////////
	// 赤ん坊を生む
	public ProfileData( uint _babyId, uint _familyId, string _name
					  , GameDate _born, SexCode _sex, AppearanceData appear )
	{
		// Flags start at None and the appearance is copied, so later edits to appear do not reach
		// this profile.
		profileId	= _babyId;
		name		= _name;
		
		birthDay = _born;
		currentFamilyId = _familyId;
		sex = (byte)_sex;
		deathDay = null;
		oldFamilyId = 0;
		age = 0;
		appearanceData = new AppearanceData(appear);

		changeFlag = true;
	}

	// 新規作成用
	public ProfileData( uint _manId, string _name, GameDate _born, int _age, SexCode _sex, AppearanceData appear )
	{
		profileId = _manId;
		name = _name;
		birthDay = _born;
		age = (byte)_age;
		sex = (byte)_sex;
		// With family id 0, SaveToStream writes only the 0 marker until SetNewPerson or
		// SetMarriage assigns a household.
		currentFamilyId = 0;
		deathDay = null;
		oldFamilyId = 0;
		if(appear == null) appear = AppearanceData.CreateRandom();
		// This changes the caller's appear object (or the random one) before it is copied in.
		if(_sex == SexCode.Female) appear.CurrentBeard = AppearanceData.BeardType.None;
		appearanceData = new AppearanceData(appear);
		changeFlag = true;
	}
	
	// コピー
	public ProfileData( ProfileData copy )
	{
		changeFlag = true;
		profileId = copy.profileId;
		name = copy.name;
		// Requires copy.birthDay to be non-null; dates and appearance are rebuilt so the copy does
		// not share them with the source.
		birthDay = new GameDate(copy.birthDay.Value);
		age = copy.age;
		sex = copy.sex;
		currentFamilyId = copy.currentFamilyId;
		if(copy.deathDay != null)
			deathDay = new GameDate(copy.deathDay.Value);
		else deathDay = null;
		oldFamilyId = copy.oldFamilyId;
		appearanceData = new AppearanceData(copy.appearanceData);
		profileFlags = copy.profileFlags;
	}

	/// <summary>
	/// The lazily filled caches keep their defaults here and are looked up on first use.
	/// </summary>
	protected ProfileData( uint _id )	// 隠れ蓑
	{
		currentFamilyId = _id;
		// Read order must match SaveToStream field for field: flags, id, name, birth, death,
		// appearance marker, old family, sex, age. The leading family id has already been read by
		// LoadFromStream and is passed in as _id.
		flgP = SaveManager.ReadByte();
		profileId = SaveManager.ReadUInt();
		name = SaveManager.ReadString();
		birthDay = SaveManager.ReadGameDate();
		deathDay = SaveManager.ReadGameDate();
		if(SaveManager.ReadBool()){
			appearanceData = AppearanceData.LoadFromStream();
		}
		oldFamilyId = SaveManager.ReadUInt();
		sex = SaveManager.ReadByte();
		age = SaveManager.ReadByte();
		// Loading does not count as a change.
		changeFlag = false;
	}
	
/////////////////////////////////////////////////////////////////////////////////
// 様々な情報
/////////////////////////////////////////////////////////////////////////////////
	public bool IsAdmission{
		get{
			// Reading has a side effect: any age above AgeStudent (4 or more) sets the Admission
			// bit and marks a change, even if entry was skipped.
			if(Age>AgeStudent) IsAdmission = true;	// 飛び級救済
			return (profileFlags & profFlags.Admission) == profFlags.Admission;
		}
		set{
			bool oldValue = (profileFlags & profFlags.Admission) == profFlags.Admission;
			// Admission can be set but never cleared through this setter.
			if(value && oldValue!=value){
				changeFlag = true;
				profileFlags |= profFlags.Admission;
			}
		}
	}
	public bool IsGraduation{
		get{
			// Likewise any age above AgeAdult (7 or more) turns on Graduation on read; unlike
			// Admission, Graduation can also be cleared by assigning false.
			if(Age>AgeAdult) IsGraduation = true;	// 飛び級救済
			return (profileFlags & profFlags.Graduation) == profFlags.Graduation;
		}
		set{
			bool oldValue = (profileFlags & profFlags.Graduation) == profFlags.Graduation;
			if(oldValue!=value){
				changeFlag = true;
				if(value) profileFlags |= profFlags.Graduation;
				else profileFlags &= ~profFlags.Graduation;
			}
		}
	}
	public bool IsKing{
		get{
			return (profileFlags & profFlags.King) == profFlags.King;
		}
		set{
			bool oldValue = (profileFlags & profFlags.King) == profFlags.King;
			// King is set-only; assigning false does nothing.
			if(value && !oldValue){
				changeFlag = true;
				profileFlags |= profFlags.King;
			}
		}
	}
	public bool IsAdult{get{ return IsGraduation;}}
	public bool IsChild{get{ return Age!=0 && IsAdult==false; }}	// 大人と赤ん坊ではない
	/// <summary>
	/// Reads the raw bits, so the age-based auto-set in IsAdmission and IsGraduation shows up here
	/// only after one of those getters has run.
	/// </summary>
	public bool IsStudent{ get{ return (profileFlags & (profFlags.Admission | profFlags.Graduation)) == profFlags.Admission; }}	// 入学しているが卒業していない
	/// <summary>
	/// Stage bounds in years: baby 0, toddler 1 to 2, student from 3, graduation forced above 6,
	/// prime 11 to 17, old from 18.
	/// </summary>
	public static int AgeOld{get{ return 18; }}
	public static int AgePrime{get{ return 11; }}
	public static int AgeAdult{get{ return 6; }}
	public static int AgeStudent{get{ return 3; }}
	public static int AgeTodder{get{ return 1; }}
	
	public static bool IsChanged{get{ return changeFlag; }}
	public static void ChangeCancel(){ changeFlag=false; }
	public uint ProfileId{get{ return profileId; }}
	public bool IsPlayer {get{ return HumanData.PlayerId==profileId; }}
	public string Name{get{ return name; }}
	public string FamilyName{
		get{
			FamilyData fd = CurFamilyData;
			if(fd!=null) return fd.Name;
			return string.Empty;
		}
	}
	public string FullName{
		// The localized format receives the personal name as argument 0 and the family name as
		// argument 1; a missing family gives an empty family name.
		get{return string.Format(SystemTextExt.GetText(SystemText.FullNameFormat),Name,FamilyName); }
	}
	public bool Rename(string newName){	// true:名前が変わった／false:名前は変わっていない
		// Null or empty names are ignored and leave changeFlag untouched.
		if(string.IsNullOrEmpty(newName)==false){
			name = newName;
			changeFlag = true;
			return true;
		}
		return false;
	}
	public bool BabyRename(string newName){	// 赤ん坊もしくは卒業前の時だけ改名できる。
		// Allowed while age is 0 and alive, or while Graduation is not set.
		if(IsBaby || IsGraduation==false) return Rename(newName);
		return false;
	}
	public GameDate BirthDay{get{ return birthDay; }}
	public GameDate DeathDay{get{ return deathDay; }}
	#region 外観
	public AppearanceData Appearance{get{ return appearanceData; }}
	public AppearanceData.SkinColors SkinColor{get{ return appearanceData.SkinColor; }}
	public int Eyes{get{ return appearanceData.Eyes; }}
	public int Eyebrow{get{ return appearanceData.EyeBrow; }}
	public int Mouth{get{ return appearanceData.Mouth; }}
	public int OriginalHairColor{get{ return appearanceData.OriginalHairColor; }}
	public int CustomHairColor{get{ return appearanceData.CustomHairColor; }}
	public AppearanceData.HairType HairStyle{get{ return appearanceData.HairStyle; }}		// 現在の髪型
	public AppearanceData.BeardType CurrentBeard{get{ return appearanceData.CurrentBeard; }}	// 現在の髭
	/// <summary>
	/// Each Change method writes and marks a change only when the value differs, and returns
	/// whether it wrote.
	/// </summary>
	public bool ChangeSkinColor(AppearanceData.SkinColors skinColor){ if(appearanceData.SkinColor != skinColor){ appearanceData.SkinColor = skinColor; changeFlag = true; return true; } return false; }
	public bool ChangeEyes(int eyes){ if(appearanceData.Eyes != eyes){ appearanceData.Eyes = eyes; changeFlag = true; return true; } return false; }
	public bool ChangeEyebrow(int eyebrow){ if(appearanceData.EyeBrow != eyebrow){ appearanceData.EyeBrow = eyebrow; changeFlag = true; return true; } return false; }
	public bool ChangeMouth(int mouth){ if(appearanceData.Mouth != mouth){ appearanceData.Mouth = mouth; changeFlag = true; return true; } return false; }
	public bool ChangeHairColor(int hColor){ if(appearanceData.CustomHairColor != hColor){ appearanceData.CustomHairColor = hColor; changeFlag = true; return true; } return false; }
	public bool ChangeHairStyle(AppearanceData.HairType hType){ if(appearanceData.HairStyle != hType){ appearanceData.HairStyle = hType; changeFlag = true; return true; } return false; }
	public bool ChangeBeard(AppearanceData.BeardType newBeard){ if(appearanceData.CurrentBeard != newBeard){ appearanceData.CurrentBeard = newBeard; changeFlag = true; return true; } return false; }
	#endregion
	public HumanData LifeData{	// 人生設計書
		get{
			// A failed lookup is not remembered, so a null result is looked up again on the next
			// read.
			if(lifeData==null) lifeData = WorldData.FindHuman(ProfileId);
			return lifeData; 
		}
	}
	public int CurrentCondition{get{ HumanData man=LifeData; return man==null ? 0 : man.NowFatigue; }}	// 現在の疲労度
	public int CurrentHunger{get{ HumanData man=LifeData; return man==null ? 0 : man.Hungry; }}	// 現在の空腹値
	public bool IsLiving{	// 生きてます   true:生きてる／false:死んでる
		get{
			// Alive means born on or before today and either no death day or today strictly before
			// it; on the death day itself this returns false.
			if(BirthDay!=null && BirthDay.Value <= WorldData.SaveData.Today.Value){
				if(DeathDay==null) return true;
				if(WorldData.SaveData.Today.Value < DeathDay.Value) return true;
			}
			return false;
		}
	}
	public uint CurrentFamilyId{get{ return currentFamilyId; }}
	public FamilyData CurFamilyData{	// 家族情報
		get{
			if(curFamilyData==null){
				curFamilyData = WorldData.FindFamily(CurrentFamilyId);
				// The null result is logged but not cached, so each later read repeats the search
				// and the log.
				if(curFamilyData==null) Debug.LogError("FamilyData is not found: id=" + currentFamilyId + ",name=" + Name);
			}
			return curFamilyData;
		}
	}
	public uint OldFamilyId {get{ return oldFamilyId; }}
	public FamilyData OldFamilyData{	// 旧家族情報	oldFamilyId==0 の時はカレント
		get{
			if(oldFamilyData==null) oldFamilyData = WorldData.FindFamily(OldFamilyId);
			return oldFamilyData;
		}
	}
	public SexCode Sex {get{ return (SexCode)sex; }}
	/// <summary>
	/// Unknown is rejected, so a set sex cannot be cleared through this method.
	/// </summary>
	public bool ChangeSex(SexCode sex){ if(sex!=SexCode.Unknown && Sex!=sex){ this.sex=(byte)sex; changeFlag=true; return true; } return false; }
	public bool IsFemale{ get{ return Sex == SexCode.Female; }}
	public bool IsMale{ get{ return Sex == SexCode.Male; }}
	public int Age { get{ return age; }}
	
	public string AgeLevelText{		// 表示用の年齢の段階情報
		get{
			// Checks run in this order and the first match wins; a person matching no stage gets
			// null.
			string str = null;
			if(IsBaby){						// 赤ん坊
				str = SystemTextExt.GetText(SystemText.AgeBaby);
			}else if(IsStudent)		// 子供
				str = SystemTextExt.GetText(SystemText.AgeStudent);
			else if(IsToddler || ( Age==AgeStudent && IsAdmission==false) ){		// 幼児
				// Age 3 without Admission still reads as a toddler, so the student text needs the
				// Admission bit.
				str = SystemTextExt.GetText(SystemText.AgeTodder);
			}else if(IsYoung){		// 若者
				str = SystemTextExt.GetText(SystemText.AgeYoung);
			}else if(IsPrime){	// 盛年
				str = SystemTextExt.GetText(SystemText.AgePrime);
			}else if(IsOld){		// 老人
				str = SystemTextExt.GetText(SystemText.AgeOld);
			}
			return str;
		}
	}
	public bool IsOld {get{ return AgeOld <= Age; } }	// 歳を取り過ぎ
	public bool IsPrime {get{ return AgePrime <= Age && Age < AgeOld; } }		// 所帯は盛を過ぎた
	public bool IsOverPrime {get{ return AgePrime <= Age; }}	// 盛年期以上
	/// <summary>
	/// Needs Graduation, so an age-6 person who has not graduated is neither young nor student by
	/// these tests.
	/// </summary>
	public bool IsYoung {get{ return IsGraduation && Age < AgePrime; } }	// まだ若輩
	public bool IsAdultAge {get{ return Age >= AgeAdult; } }	// 成人年齢
	public bool IsStudentAge {get{ return !IsAdultAge && Age >= AgeStudent; } }	// 学生年齢
	public bool IsToddler {get{ return AgeTodder <= Age && Age < AgeStudent; } }		// 幼児
	/// <summary>
	/// A future birth day with a death day already set is not treated as a fetus.
	/// </summary>
	public bool IsFetus{get{ return BirthDay!=null && BirthDay.Value > WorldData.SaveData.Today.Value && DeathDay==null; }}		// 胎児。ダミーの胎児は除外する。
	public bool IsBaby{get{ return IsLiving && age==0; } }	// オムツか？
	/// <summary>
	/// True when a spouse is found or this person heads a household with children.
	/// </summary>
	public bool IsMarriaged {get{ return (HusbandID!=0 || CountChild!=0);  } }
	#region 家族関連
	public uint HusbandID{
		get{
			if(cacheHusband==0){
				FamilyData fd = CurFamilyData;
				if(fd!=null){
					// The spouse is whichever of Leader and Husband this person is not; a child in
					// the family matches neither and gets 0.
					if(fd.Leader==ProfileId) cacheHusband = fd.Husband;
					else
					if(fd.Husband==ProfileId) cacheHusband = fd.Leader;
				}
			}
			return cacheHusband;
		}
	}
	public List<uint> Parents{
		get{
			if(cacheParents==null){
				// After marriage oldFamilyId points to the birth household, so parents and
				// siblings are searched there; otherwise the current household is used.
				FamilyData fd = OldFamilyId==0 ? CurFamilyData : OldFamilyData;
				if(fd!=null){
				FamilyData.FamilyIndex index = fd.Find(ProfileId);
					// Indices 2 to 7 are the range this class treats as child positions; parent
					// slots sit below 2 in accessFamily.
					if((int)index < 8 && 2 <= (int)index){
						uint id = fd.Who(FamilyData.FamilyIndex.Leader);
						if(id!=0){
							// The leader comes first and the partner is added only when present,
							// so the list has one or two ids.
							List<uint> list = new List<uint>();
							list.Add(id);
							id = fd.Who(FamilyData.FamilyIndex.Partner);
							if(id!=0) list.Add(id);
							cacheParents = list;
						}
					}
				}
			}
			return cacheParents;
		}
	}
	public ProfileData Mother{			// 母親
		get{
			if(cacheMother==null){
				List<uint> parents = Parents;
				if(parents!=null){
					// The first female among the parents becomes the mother; the first male
					// becomes the father below.
					foreach(uint id in parents){
						ProfileData pd = WorldData.FindProfile(id);
						if(pd != null && pd.IsFemale){
							cacheMother = pd;
							break;
						}
					}
				}
			}
			return cacheMother;
		}
	}
	public ProfileData Father{			// 父親
		get{
			if(cacheFather==null){
				List<uint> parents = Parents;
				if(parents!=null){
					foreach(uint id in parents){
						ProfileData pd = WorldData.FindProfile(id);
						if(pd != null && pd.IsMale){
							cacheFather = pd;
							break;
						}
					}
				}
			}
			return cacheFather;
		}
	}

	public List<uint> AllBrothers{		// 兄弟姉妹の一覧
		get{
			FamilyData fd = OldFamilyId==0 ? CurFamilyData : OldFamilyData;
			if(fd!=null){
			FamilyData.FamilyIndex index = fd.Find(ProfileId);
				if((int)index < 8 && 2 <= (int)index){
					// The returned list includes this person; Brothers removes it.
					return fd.GetChildrenID;
				}
			}
			return null;
		}
	}
	public List<uint> Brothers{		// 兄弟姉妹の一覧（自身を除く）
		get{
			List<uint> list = AllBrothers;
			// Remove acts on the list the family returned, with this person's id taken out.
			if(list!=null) list.Remove(ProfileId);
			return list;
		}
	}
	/// <summary>
	/// Finds the household in which this person is at a parent position (index below 2), used by
	/// the children members below.
	/// </summary>
	private FamilyData accessFamily {
		get {
			FamilyData fd = CurFamilyData;
			if (fd != null) {
				FamilyData.FamilyIndex index = fd.Find (ProfileId);
				if ((int)index < 8) {
					// A person sitting at a child index in the current family who also has an old
					// family is searched for again in that old family.
					if (2 <= (int)index && 0 != OldFamilyId) {
						fd = OldFamilyData;
						if (fd != null) {
							index = fd.Find (ProfileId);
						}
					}
					// If the old family is missing, index keeps the child value from the current
					// family and the result is null.
					if ((int)index < 2) {
						return fd;
					}
				}
			}
			return null;
		}
	}
	public List<uint> Children{		// 子供の一覧
		get{
			FamilyData fd = accessFamily;
			if(fd!=null){
				return fd.GetChildrenID;
			}
			return null;
		}
	}
	public uint LastChild{		// 最後の子供のID
		get{
			FamilyData fd = accessFamily;
			if(fd!=null){
				return fd.GetLastChildID;
			}
			return 0;
		}
	}
	public uint FirstChild{		// 第一子のID
		get{
			FamilyData fd = accessFamily;
			if(fd!=null){
				// The Successor slot is taken as the first child.
				return fd.Who(FamilyData.FamilyIndex.Successor);
			}
			return 0u;
		}
	}
	public int CountChild{		// 子供の数
		get{
			FamilyData fd = accessFamily;
			if(fd!=null){
				return fd.CountChildren;
			}
			return 0;
		}
	}
	#endregion
/////////////////////////////////////////////////////////////////////////////////
// 情報の組み換え
/////////////////////////////////////////////////////////////////////////////////
	public void TravelerRecycle( GameDate _born, int _age, SexCode _sex, AreaName home, string name1st
			, AppearanceData appear ) {
		birthDay = _born;
		sex = (byte)_sex;
		deathDay = null;
		oldFamilyId = 0;
		// Without a given first name one is generated for the sex; otherwise age is zeroed first
		// so BabyRename accepts the name and does not auto-set Graduation, then the real age is
		// stored.
		if(string.IsNullOrEmpty(name1st)){
			name = NameData.Name(_sex);
		}else{
			age = 0;
			BabyRename(name1st);
		}
		age = (byte)_age;
		if(appear == null) appear = AppearanceData.CreateRandom();
		if(_sex == SexCode.Female) appear.CurrentBeard = AppearanceData.BeardType.None;
		appearanceData = new AppearanceData(appear);
		changeFlag = true;
		// Requires the current family to be found, because its name is replaced and its home moved
		// to the given area.
		CurFamilyData.Name = NameData.Family;
		CurFamilyData.ChangeHome(home);
	}
	// 新しく家族を作った
	public void SetNewPerson(uint newFamilyId){
		changeFlag = true;
		// Clearing the cached family makes CurFamilyData look up the new id; oldFamilyId is left
		// as is.
		currentFamilyId = newFamilyId;
		curFamilyData = null;
	}
	// 別の家族に入る
	public uint SetBackPerson(){	// 今までいた家族IDを返す
		// With no old family, nothing changes and 0 is returned.
		if(0!=oldFamilyId){
			uint family = currentFamilyId;
			currentFamilyId = oldFamilyId;
			oldFamilyId = 0;
			curFamilyData = null;
			changeFlag = true;
			return family;
		}
		return 0u;
	}
	public void SetMarriage(uint newFamilyId){
		changeFlag = true;
		// Calling this twice puts the intermediate household, not the first one, into oldFamilyId.
		oldFamilyId = currentFamilyId;
		currentFamilyId = newFamilyId;
		curFamilyData = null;
	}
	// 年上か否か
	public bool IsElder( ProfileData prof ){
		if(null!=prof){
			// Larger date values are later dates, as the Today checks in IsLiving show, so this is
			// true when this person was born after prof; equal birth days fall back to the larger
			// profile id. A null prof gives false.
			if( BirthDay.Value > prof.BirthDay.Value ) return true;
			if(	BirthDay.Value==prof.BirthDay.Value && ProfileId > prof.ProfileId){
				return true;
			}
		}
		return false;
	}
	// 死ぬ
	public void Kill( GameDate killedDay ){
		// The date is copied so later changes to killedDay do not move the death day.
		deathDay = new GameDate(killedDay.Value);
		changeFlag = true;
		HouseLeader.Cleanup();
	}
	public void ImpersonationBirthdayForNewWorld( int years, bool rndDay ){	// 過去を創造して生年月日を調整する
		// Age grows only if already born; a fetus keeps its age but still gets its birth day moved
		// back.
		if(BirthDay.Value <= WorldData.SaveData.Today.Value)
			age = (byte)(age + years);
		// LimitDay is the year length used by IncDay, so years of 2 moves the birth day back 2 *
		// LimitDay days, plus up to a year more when rndDay is set.
		int days = GameDate.LimitDay * years;
		if(rndDay) days += UnityUtility.RangeRandom(0, GameDate.LimitDay);
		birthDay = new GameDate(BirthDay.AddDay(-days));
		changeFlag = true;
	}
	public bool UpdateBeard() {	// 髭の状態を更新する
		if(appearanceData.OnChangeAdultBeard()){
			if(LifeData!=null){
				Human hm = (Human)LifeData.ViewObject;
				if(hm!=null) hm.UpdateBeard();
			}
			return true;
		}
		return false;
	}
	public void BackInitAge(int backAge){	// 初期成年時に何年戻るか（年齢加算）
		// Works only while the initial world is being built and for positive counts.
		if(WorldData.IsMakingInitialData && backAge>0){
			// The byte cast wraps if the sum goes above 255.
			age = (byte)(Age + backAge);
			birthDay = new GameDate(birthDay.AddDay(-GameDate.YearToDay(backAge)));
			changeFlag = true;
		}
	}
	// 一日の経過
	public bool IncDay(){
		if(IsLiving){
			bool oldPrime = IsPrime;
			// Age is whole years since birth: 3 * LimitDay + 5 days gives year 3.
			int days = GameDate.DiffDay( BirthDay, WorldData.SaveData.Today );	// 誕生日からの日数
			int year = days / GameDate.LimitDay;		// 年齢
			// Any mismatch is corrected, including jumps of more than one year, but effects below
			// run only when today's day-of-year equals the birth day's.
			if(Age != year){
				changeFlag = true;
				age = (byte)year;
				if(BirthDay.ValueDay == WorldData.SaveData.Today.ValueDay){	// 誕生日・・・一年に一度
					// oldPrime was taken before the age update, so this fires only on the birthday
					// that moves someone from prime to old; custom hair colors are kept.
					if(oldPrime && IsOld && appearanceData.IsCustomHairColor==false){		// 髪の毛が白くなる
						ChangeHairColor(0);	// ID=0は白髪
						if(LifeData!=null){
							Human hm = (Human)LifeData.ViewObject;
							if(hm!=null) hm.UpdateHairColor();
						}
					}
					if(IsMale){
						// Men get a beard update when entering prime or old.
						if(( oldPrime && IsOld) || (oldPrime==false && IsPrime) ){	// 誕生日で髭の生え具合変更
							UpdateBeard();
						}
					}
					// A corrected age on a day other than the birthday still returns false.
					return true;	// 誕生日
				}
			}
		}
		return false;
	} // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -  - - -
	public enum FaceBaseType{
		Normal,		// 通常の顔
		Baby,			// 赤ちゃん顔
		Elder,		// 年寄り顔
	}
	public enum FacePartsType{
		AdultMale,
		AdultFemale,
		ChildMale,
		ChildFemale,
		Baby,
	}
	
	public FaceBaseType GetFaceBaseType{
		get{
			// Baby takes precedence over Elder, which takes precedence over Normal.
			return
				IsBaby ? FaceBaseType.Baby
				: IsOld ? FaceBaseType.Elder
				: FaceBaseType.Normal
				;
		}
	}
	public FacePartsType GetFacePartsType{
		get{
			// A dead person of age 0 is neither baby nor child here, so falls to the adult parts;
			// any sex other than Male gets the female parts.
			return
				IsBaby ? FacePartsType.Baby
				: IsChild ? (IsMale ? FacePartsType.ChildMale : FacePartsType.ChildFemale)
				: (IsMale ? FacePartsType.AdultMale : FacePartsType.AdultFemale)
				;
		}
	}
	public string ModelBaseName{
		get{
			// For example, a graduated woman gives "HumanAdultFemale".
			return 
				IsFetus ? null
				: IsBaby ? "HumanBaby"
				: "Human" + (IsAdult ? "Adult" : "Child") + (IsMale ? "Male" : "Female")
				;
		}
	}
	public bool IsCanEquipCostume(uint itemId, SexCode sex) {	// その服装が着られるか
		// Item id 0 is accepted without a costume lookup.
		if(itemId==0) return true;
		return IsCanEquipCostume(MasterCostume.CvtItem2Costume(itemId, sex));
	}
	public bool IsCanEquipCostume(MasterCostume costume) {	// その服装が着られるか
		if(costume!=null){
			// A null costume or a target not listed here is refused.
			switch(costume.Target){
			case CostumeTarget.AdultMale:  return IsMale && IsAdult;
			case CostumeTarget.AdultFemale:  return IsFemale && IsAdult;
			case CostumeTarget.ChildMale:  return IsMale && IsChild;
			case CostumeTarget.ChildFemale:  return IsFemale && IsChild;
			case CostumeTarget.Baby:  return IsBaby;
			}
		}
		return false;
	}
/////////////////////////////////////////////////////////////////////////////////
// セーブ／ロード
/////////////////////////////////////////////////////////////////////////////////
	public void SaveToStream() {
		// The family id is written first and doubles as a presence marker. When it is 0 nothing
		// else is written, and LoadFromStream returns null without reading further.
		SaveManager.Write( currentFamilyId );	// 隠れ蓑
		if(currentFamilyId!=0){		// とりあえず余白
			SaveManager.Write( flgP );
			SaveManager.Write( profileId );
			SaveManager.Write( name );
			SaveManager.Write( birthDay );
			SaveManager.Write( deathDay );
			if(appearanceData!=null){
				SaveManager.Write( true );
				appearanceData.SaveToStream();
			}else SaveManager.Write( false );
			SaveManager.Write( oldFamilyId );
			SaveManager.Write( sex );
			SaveManager.Write( age );
		}
	}
	public static ProfileData LoadFromStream() {
		// A nonzero value becomes currentFamilyId in the stream constructor, which reads the
		// remaining fields.
		uint rentalId = SaveManager.ReadUInt();
		if(rentalId!=0) return new ProfileData(rentalId);
		return null;
	}
}
