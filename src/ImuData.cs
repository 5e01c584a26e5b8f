using UnityEngine;

/// <summary>
/// Imu個別情報
/// </summary>
[System.Serializable]
public class ImuData : AnimalData
{
	/// <summary> イムちゃん色のデフォルト値 </summary>
	public const byte DefaultBodyColor = 1;

	/// <summary> 名前・本体色・家情報・獲得カテゴリ </summary>
	byte bodyColor;
	ushort homeArea;
	string name;
	int countFood;

	/// <summary> 名前の初期化番号 </summary>
	[System.NonSerialized] static int initCount = 0;

	/// <summary>
	/// 衣装データ・アクセサリデータ
	/// </summary>
	CostumeData costumeData = null;
	AccessoryData accessoryData = null;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="today">日付情報</param>
	/// <param name="home">町情報</param>
	public ImuData(GameDate today, AreaName home) : base(today)
	{
		Tribe = TribeCode.Imu;
		bodyColor = 0;
		countFood = 0;
		homeArea = (ushort)home;
		// initCount is static, so every Imu draws from one shared sequence. When it runs past the
		// last initial name (null), it wraps to 0 and retries once.
		name = getInitialName(initCount++);
		if(name == null) {
			initCount = 0;
			name = getInitialName(initCount++);
		}
	}

	/// <summary>
	/// セーブデータ読み込みコンストラクタ
	/// </summary>
	protected ImuData() : base(TribeCode.Imu)
	{
		// The read order must match the write order in SaveToStream: bodyColor, homeArea, name,
		// countFood, costume, accessory. Changing one side without the other shifts every later
		// field.
		bodyColor = SaveManager.ReadByte(false);
		homeArea = SaveManager.ReadUShort();
		name = SaveManager.ReadString();
		countFood = SaveManager.ReadInt();

		costumeData = SaveManager.ReadCostumeData();
		accessoryData = SaveManager.ReadAccessoryData();
	}

	/// <summary>
	/// ID取得
	/// </summary>
	public uint ImuId { get { return AnimalId; } }

	public override bool IsLiving { get { return true; } }     ///< 死亡判定
	public override bool IsFemale { get { return false; } }      ///< 女性判定
	public override bool IsMale { get { return false; } }      ///< 男判定
	public ProfileData.SexCode Isei { get { return ProfileData.SexCode.Unknown; } }	///< 性指定なし

	/// <summary> 友人数の上限 </summary>
	protected override int limitFriendCount { get { return 4; } }

	public Imu ImuObject { get { return (Imu)ViewObject; } }

	/// <summary>
	/// デフォルト名
	/// </summary>
	public override string BaseName { get { return "Imu"; } }

	/// <summary>
	/// モデル名取得
	/// </summary>
	public override string ModelName { get { return Costume.ModelName(this); } }

	/// <summary>
	/// テクスチャ名取得
	/// </summary>
	public override string TextureName { get { return Costume.TextureName(this); } }

	/// <summary>
	/// 拡縮率取得
	/// </summary>
	public override ScaleSize GetScaleSize { get { return ScaleSize.S; } }

	/// <summary>
	/// イムちゃん色取得
	/// </summary>
	public override byte BodyColor {
		get {
			// A stored 0 means the colour was never set. Reading it replaces 0 with
			// DefaultBodyColor and raises changeFlag, so this getter has a side effect.
			if(bodyColor == 0) { ChangeBodyColor(DefaultBodyColor); }
			return bodyColor;
		}
	}

	/// <summary>
	/// イムちゃん色変更
	/// </summary>
	/// <param name="bColor">変更先色</param>
	public bool ChangeBodyColor(byte bColor)
	{
		// Setting the same colour again does nothing and returns false, so no save flag is raised
		// and the model is not refreshed.
		if(bodyColor != bColor) {
			bodyColor = bColor;
			changeFlag = true;
			if(IsView) { ViewObject.AnimalModel.SetBodyColor(bColor); }

			return true;
		}

		return false;
	}

	/// <summary>
	/// 家のエリア取得（持ち主がいればそちらの家）
	/// </summary>
	public override AreaName HomeArea {
		get {
			HumanData owner = GetOwner();
			if(owner != null) { return owner.HomeArea; }
			return NoraHomeArea;
		}
	}

	/// <summary>
	/// ベットのエリア取得（持ち主がいればそちらのベット）
	/// </summary>
	public override AreaName BedArea {
		get {
			HumanData owner = GetOwner();
			if(owner != null) { return owner.BedArea; }
			return HomeArea;
		}
	}

	/// <summary>
	/// ノラちゃんが持つ家のエリア
	/// </summary>
	public AreaName NoraHomeArea { get { return (AreaName)homeArea; } set { homeArea = (ushort)value; } }

	/// <summary>
	/// 全名取得
	/// </summary>
	public override string FullName { get { return Name; } }

	/// <summary>
	/// 名前文字列取得
	/// </summary>
	public override string Name { get { return name; } }

	/// <summary>
	/// 名前変更
	/// </summary>
	/// <param name="newName">新名前文字列</param>
	public bool Rename(string newName)
	{
		if(!string.IsNullOrEmpty(newName)) {
			name = newName;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 汚れ中判定
	/// </summary>
	public bool IsFeces { get { return (countFood < 3) ? false : true; } }

	/// <summary>
	/// エンゲージ可能判定
	/// </summary>
	public override bool IsCanEngagement { get { return false; } }

	/// <summary>
	/// 恋人になれる人判定
	/// </summary>
	public override bool IsCanLover { get { return false; } }

	/// <summary>
	/// 恋人変更
	/// </summary>
	/// <param name="man">相手</param>
	/// <returns>true/false = 成功/失敗</returns>
	public override bool SetLover(HumanData man)
	{
		return false;
	}

	public override bool SetFiance(HumanData man)
	{
		return false;
	}

	/// <summary>
	/// 夫婦になる
	/// </summary>
	/// <param name="man">相手</param>
	/// <returns>true/false = 成功/失敗</returns>
	public override bool SetHusband(HumanData man, bool isCanCheck)
	{
		return false;
	}

	/// <summary>
	/// 参照情報クリア
	/// </summary>
	public override void Clean()
	{
		base.Clean();
		name = null;
	}


	/// <summary>
	/// アイテムを渡す
	/// </summary>
	/// <param name="what">渡すアイテム</param>
	/// <returns>取りに行けるか</returns>
	public override bool EatItem(MasterItem what)
	{
		// Any non-null item counts toward IsFeces, whatever its type.
		if(what != null)
		{
			changeFlag = true;

			countFood++;
			actionData.SetFinish();

			return true;
		}
		return false;
	}

	/// <summary>
	/// 汚れフラグクリア
	/// </summary>
	public void OnFeces()
	{
		countFood = 0;
	}


	public ItemData EatImuFood(MasterItem food)
	{
		// Only ImuFood items yield anything. Their EffectValue is read as a lottery table id. This
		// method does not touch countFood.
		if(food != null && food.Type == ItemType.ImuFood)
		{
			uint lotteryId = (uint)food.EffectValue;
			MasterItemLottery mil = Master.GetItemLotteryResult(lotteryId, false);

			// It returns ItemData.None when the lottery gives no record or a zero count.
			if(mil != null && mil.Num > 0)
			{
				return new ItemData(mil.ItemId, mil.Num);
			}
		}

		return ItemData.None;
	}

	public override bool IsCanDungeon	{ get { return IsLiving; } }

	public override void SetDungeonFlag(bool value)
	{
		if(value) {
			setBasicFlags(animalFlags.Dungeon);
			setBasicFlags(animalFlags.NeedSaveBattle);
		}
		else {
			// IsDungeon is read before the flag is cleared, so the action is reset only when the
			// Imu really was in a dungeon.
			bool isUse = IsDungeon;
			clrBasicFlags(animalFlags.Dungeon);
			if(isUse) { ResetAction(); }
		}
		changeFlag = true;

		setDisableSimleSavePC();
	}

	/// <summary>
	/// 管理者を変更
	/// </summary>
	/// <param name="own"></param>
	public void SetOwner(HumanData own)
	{
		// Ownership is stored as the single friend entry. Any earlier friends are dropped. A null,
		// non-player or dead human leaves the Imu with no owner.
		removeAllFriends();

		if(own != null && own.IsPlayer && own.IsLiving) {
			FriendInfo info = new FriendInfo(own);
			info.ChangeFriendRank(FriendRank.Acquaintance, FriendRank.Friends);
			addFriend(info);
		}
	}

	/// <summary>
	/// 管理者情報取得
	/// </summary>
	/// <returns></returns>
	public HumanData GetOwner()
	{
		// This returns the first friend that passes IsOwner. SetOwner keeps at most one entry, so
		// there is only one candidate.
		if(ListFriends != null) {
			foreach(FriendInfo info in ListFriends) {
				if(info.IsExist && info.Data != null) {
					HumanData human = info.Data.GetHuman;
					if(IsOwner(human)) { return human; }
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 管理者であるか検索
	/// </summary>
	/// <param name="own"></param>
	/// <returns></returns>
	public bool IsOwner(HumanData own)
	{
		if(own != null && own.IsPlayer && own.IsLiving) {
			FriendInfo info = FindFriend(own.ManId);
			// The owner test needs both an existing entry and the Friends rank. An entry at
			// Acquaintance does not count.
			if(info.IsExist) { return info.IsFriend; }
		}

		return false;
	}

	/// <summary>
	/// Import : NPCのシステム的行動
	/// </summary>
	/// <returns></returns>
	protected override bool npcSystemThink()
	{
		// At night the Imu sleeps, or heads for BedArea, which follows the owner's bed. In the
		// afternoon or evening it goes to talk to its owner, with a 90% chance when they share an
		// area and 40% otherwise.
		if(WorldData.SaveData.Today.IsNight) {
			if(IsSleeping) {
				return true;
			}
			else if(AreaNameExt.IsEqual(BedArea, NowArea)) {
				if(StartSleep()) {
					return true;
				}
			}
			else {
				if(setActionData(BedArea)) {
					return true;
				}
			}
		}
		else if(WorldData.SaveData.Today.IsAfternoon || WorldData.SaveData.Today.IsEvening) {
			HumanData owner = GetOwner();
			if(owner != null) {
				if(owner.IsLiving && !IsAlreadyTalk(owner)) {
					int prob = owner.NowArea != NowArea ? 40 : 90;
					if((UnityUtility.Random() % 100) < prob && StartTalkMove(owner)) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// イムちゃんが身に着ける装備などを着けられるかどうか判定
	/// </summary>
	/// <param name="what">装備名</param>
	public override bool TestItemFlag(MasterItem what)
	{
		// An item with any age or Imu flag is allowed only if it carries the Imu flag. An item
		// with none of these flags is allowed for everyone.
		if(what.TestFlag(MasterItem.Flags.Baby | MasterItem.Flags.Child | MasterItem.Flags.Adult | MasterItem.Flags.Imu)) {
			if(what.TestFlag(MasterItem.Flags.Imu)) { return true; }
			else { return false; }
		}

		return true;
	}




	/// <summary>
	/// コスチューム参照先取得
	/// </summary>
	public CostumeData Costume
	{
		get
		{
			if(costumeData == null) costumeData = new CostumeData(0);
			return costumeData;
		}
	}

	/// <summary>
	/// コスチューム変更
	/// </summary>
	/// <param name="itemId">コスチュームID</param>
	/// <returns>true/false = 成功/失敗</returns>
	public override bool SetCostume(uint itemId)
	{
		// Choosing the costume already worn is a no-op. A null costumeData always goes through the
		// check, so the first choice is applied even for id 0.
		if(costumeData == null || costumeData.Current != itemId) {
			if(TestEquipCostume(itemId)) {
				changeFlag = true;
				costumeData = new CostumeData(itemId);

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// コスチューム取得可能判定
	/// </summary>
	/// <param name="itemId">コスチュームアイテムID</param>
	/// <returns>true/false = 取得できる/取得できない</returns>
	public bool TestEquipCostume(uint itemId)
	{
		// Item id 0 means no costume and is always accepted.
		if(itemId == 0) { return true; }

		MasterCostume mc = MasterCostume.CvtItem2Costume(itemId, ProfileData.SexCode.Unknown);
		if(mc != null && mc.IsImu) { return true; }

		return false;
	}

	/// <summary>
	/// 現在選択しているコスチューム
	/// </summary>
	public override uint CurrentCostumeItemId { get { return Costume.Current; } }

	/// <summary>
	/// 今表示している装備ID取得
	/// </summary>
	public override uint ViewCostumeId { get { return Costume.GetCostumeID(this, false); } }



	/// <summary>
	/// アクセサリ参照先取得
	/// </summary>
	public override AccessoryData Accessory
	{
		get
		{
			if(accessoryData == null) accessoryData = new AccessoryData();
			return accessoryData;
		}
	}

	/// <summary>
	/// アクセサリ変更
	/// </summary>
	/// <param name="aType">アクセサリ種類</param>
	/// <param name="what">指定アクセサリ</param>
	public bool SetAccessory(AccessoryType aType, uint what)
	{
		// The equip is attempted first. Success is judged by reading it back, so changeFlag is
		// raised only when the accessory actually took. The model is reloaded either way.
		Accessory.SetEquip(aType, what);

		if(IsView) { ImuObject.ReloadAccessoryModel(); }

		if(GetCurrentAccessory(aType) == what) {
			changeFlag = true;
			return true;
		}
		return false;
	}
	public bool SetAccessory(uint what)
	{
		MasterItem iRec = Master.GetItemRecord(what);
		if(iRec != null && iRec.IsAccessory) {
			// An accessory item's EffectValue is used as the accessory record id. A record of type
			// none is rejected.
			MasterAccessory aRec = Master.GetAccessoryRecord((uint)iRec.EffectValue);
			if(aRec != null && aRec.Type != AccessoryType.None) {
				return SetAccessory(aRec.Type, what);
			}
		}
		return false;
	}

	/// <summary>
	/// アクセサリ変更解除
	/// </summary>
	/// <param name="aType">アクセサリ種類</param>
	public override void RemoveAccessory(AccessoryType aType)
	{
		SetAccessory(aType, 0);
	}
	/// <summary>
	/// アクセサリ全解除
	/// </summary>
	public void RemoveAccessoryAll()
	{
		foreach(AccessoryType aType in AccessoryTypeExt.Types) {
			RemoveAccessory(aType);
		}
	}

	/// <summary>
	/// アクセサリモデル名生成
	/// </summary>
	/// <param name="aType"></param>
	/// <returns></returns>
	public string AccessoryModelName(AccessoryType aType)
	{
		return Accessory.ModelName(aType);
	}

	/// <summary>
	/// アクセサリ表示可能判定
	/// </summary>
	public override bool IsShowAccessory(AccessoryType aType)
	{
		return Costume.IsShowAccessory(this, aType);
	}





	/// <summary>
	/// セーブ
	/// </summary>
	public override bool SaveToStream()
	{
		// Fields are written only after the base data succeeds. The order must match the load
		// constructor.
		if(base.SaveToStream()) {
			SaveManager.Write(bodyColor);
			SaveManager.Write(homeArea);
			SaveManager.Write(name);
			SaveManager.Write(countFood);

			SaveManager.Write(costumeData);
			SaveManager.Write(accessoryData);

			return true;
		}
		return false;
	}
	/// <summary>
	/// ロード専用コンストラクタ
	/// </summary>
	public static ImuData LoadImuFromStream() { return new ImuData(); }
}
