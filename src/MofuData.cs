using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// モーフ個別情報
/// </summary>
[System.Serializable]
public class MofuData : AnimalData
{
	/// <summary> 名前・家情報・獲得カテゴリ </summary>
	ushort homeArea;
	string name;
	byte flgM;

	/// <summary>
	/// モーフの初期装備ID
	/// </summary>
	[System.NonSerialized] const uint mofuWeaponId = 2000;
	[System.NonSerialized] const uint mofuSkillId = 2000;
	[System.NonSerialized] public const uint MofuRewardLotteryId = 800;

	/// <summary> 名前の初期化番号 </summary>
	[System.NonSerialized] static int initCount = 0;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="today">日付情報</param>
	/// <param name="home">町情報</param>
	public MofuData(GameDate today, AreaName home) : base(today)
	{
		Tribe = TribeCode.Mofu;
		homeArea = (ushort)home;
		name = getInitialName(initCount++);
		if(name == null) {
			initCount = 0;
			name = getInitialName(initCount++);
		}
		// The flags are drawn before equipment is set. A Mofu is created either as a monster or as
		// None, never naked.
		initFlag();

		RemoveWeaponAll();
		AddWeapon(mofuWeaponId);
		AddSkill(mofuSkillId, SkillSlot.Skill_1);
	}

	/// <summary>
	/// セーブデータ読み込みコンストラクタ
	/// </summary>
	protected MofuData() : base(TribeCode.Mofu)
	{
		homeArea = SaveManager.ReadUShort();
		name = SaveManager.ReadString();
		// This must follow the write order in SaveToStream: homeArea, name, flgM.
		flgM = SaveManager.ReadByte(false);
	}

	/// <summary>
	/// ID取得
	/// </summary>
	public uint MofuId { get { return AnimalId; } }

	public override bool IsLiving { get { return true; } }     ///< 死亡判定
	public override bool IsFemale { get { return false; } }      ///< 女性判定
	public override bool IsMale { get { return false; } }      ///< 男判定
	public ProfileData.SexCode Isei { get { return ProfileData.SexCode.Unknown; } }	///< 性指定なし

	/// <summary> 友人数の上限 </summary>
	protected override int limitFriendCount { get { return 4; } }

	/// <summary>
	/// デフォルト名
	/// </summary>
	public override string BaseName { get { return "Mofu"; } }

	/// <summary>
	/// モデル名取得
	/// </summary>
	public override string ModelName { get { return "mofu"; } }

	/// <summary>
	/// 拡縮率取得
	/// </summary>
	public override ScaleSize GetScaleSize { get { return ScaleSize.S; } }

	public Mofu MofuObject { get { return (Mofu)ViewObject; } }

	/// <summary>
	/// 待ち時間の最小
	/// </summary>
	/// <returns></returns>
	public override int ActionWaitMin { get { return 3; } }

	/// <summary>
	/// 待ち時間の最大
	/// </summary>
	/// <returns></returns>
	public override int ActionWaitMax { get { return 6; } }

	/// <summary>
	/// 家のエリア取得取得
	/// </summary>
	public override AreaName HomeArea { get { return (AreaName)homeArea; } }

	/// <summary> 全名取得 </summary>
	public override string FullName { get { return Name; } }

	/// <summary> 名前文字列取得 </summary>
	public override string Name { get { return name; } }


	flagMofu flags { get { return (flagMofu)flgM; } }

	/// <summary>
	/// モーフの生成状態判定
	/// </summary>
	public bool IsNaked { get { return (flags & flagMofu.Naked) != 0; } }

	/// <summary>
	/// モンスター出現状態かを判別する。
	/// </summary>
	public bool IsInMonster { get { return (flags & flagMofu.Monster) != 0; } }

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
	/// モーフの生成状態変更
	/// </summary>
	public void SetNaked()
	{
		// This adds Naked to the current flags. Any later initFlag call overwrites flgM completely
		// and drops Naked.
		flgM |= (byte)(flagMofu.Naked);
		changeFlag = true;

		// 今いるところじゃない場所に移動させる
		List<AreaName> areaList = new List<AreaName>(AreaData.MofuAreas);
		// The current area is removed from the candidates so the shorn Mofu walks off elsewhere.
		if(areaList.FindIndex((AreaName m) => { return AreaNameExt.IsEqual(m, NowArea);  }) >= 0) { areaList.Remove(NowArea); }

		actionData = new ActionData(areaList[UnityUtility.RangeRandom(0, areaList.Count)]);
	}

	private void initFlag()
	{
		uint enemyLotteyId = 6000;														// モーフの出現率
		MasterEnemyLottery enemyGroup = Master.GetEnemyLotteryResult(enemyLotteyId, GetHuman);		// モーフが出現するかどうか

		// A non-zero enemy group from the lottery marks this Mofu as a monster. Otherwise all
		// flags are cleared.
		if(enemyGroup.EnemyGroupId != 0) {
			flgM = (byte)(flagMofu.Monster);
		}
		else {
			flgM = (byte)(flagMofu.None); ;
		}
	}

	/// <summary>
	/// モーフのモデルの初期化
	/// </summary>
	public void InitialyzeMofuObject()
	{
		initFlag();

		if(actionData.TargetArea != NowArea) {
			if(IsActive) { WorldData.EraseAnimalView(this); }
			ViewObject = null;
		}
	}

	/// <summary>
	/// エリアを元に戻す
	/// </summary>
	/// <param name="name"></param>
	/// <returns></returns>
	public AreaName RecoverMofuArea(AreaName name)
	{
		List<AreaName> areaList = new List<AreaName>();
		// This returns name as soon as NowArea is found in the list, unless name is unknown.
		// Otherwise it returns a random Mofu area other than NowArea.
		foreach(AreaName mofu in AreaData.MofuAreas) {
			if(!AreaNameExt.IsEqual(mofu, NowArea)) {
				areaList.Add(mofu);
			}
			else if(name != AreaName.unknown) {			//　毛刈りされた場所はNowAreaと同じなのでスルーする。
				return name;
			}
		}
		return areaList[Random.Range(0, areaList.Count)];
	}

	/// <summary>
	/// モーフの行動目標位置を指定のエリアにする。
	/// 指定のエリアがNowAreaと同じだった場合はそれ以外の場所に移動させる。
	/// </summary>
	public void RecoverMofuTargetArea()
	{
		AreaName area = RecoverMofuArea(actionData.TargetArea);
		if(AreaNameExt.IsEqual(actionData.TargetArea, area) == false) {
			actionData = new ActionData(area);
		}
	}

	/// <summary>
	/// モーフの出現位置を指定のエリアにする。
	/// 指定のエリアがNowAreaと同じだった場合はそれ以外の場所に出現させる。
	/// </summary>
	public void RecoverMofuNowArea()
	{
		RecoverMofuTargetArea();
		AreaName area = RecoverMofuArea(NowArea);

		if(AreaNameExt.IsEqual(NowArea, area) == false) {
			// The move uses the target set just above, not the area returned by RecoverMofuArea.
			ChangeCurrentArea(actionData.TargetArea, true);
		}
	}

	/// <summary>
	/// 毛刈りを行われたときに呼ばれる。
	/// NowAreaと同じであれば、モーフの生成状態を強制に変更する。
	/// </summary>
	/// <param name="cutter">切った人</param>
	public void Reset(HumanData cutter)
	{
		// 出現状態に変更して、位置を変更させる
		if(cutter != null) {
			AddImpression(cutter, 2);
			cutter.GetMofuFur();
		}

		// モーフの出現先をここだけではない場所に移動させる
		// 生成判定
		initFlag();
		if(actionData.TargetArea == NowArea) { SetNaked(); }

		// エリアの異なるオブジェクトは取り除く
		if(actionData.TargetArea != NowArea) {
			if(IsActive) { WorldData.EraseAnimalView(this); }
			ChangeCurrentArea(actionData.TargetArea, true);
			ViewObject = null;
		}
	}



	/// <summary>
	/// 敵データを基にパラメータを更新する
	/// </summary>
	/// <param name="initId">敵ID</param>
	public void ChangeParam(uint initId)
	{
		MasterEnemy nRec = Master.GetEnemyRecord(initId);
		if(nRec != null)
		{
			// Only Agility and Strength map directly. Every other parameter slot takes Spirit.
			for(int i = 0; i < param.Length; i++) {
				int value;

				switch((ParamCode)i) {
					case ParamCode.Agility:		value = (int)nRec.Agility;		break;
					case ParamCode.Strength:	value = (int)nRec.Strength;		break;
					case ParamCode.Spirit:
					default:					value = (int)nRec.Spirit;		break;
				}

				param[i] = new Param(value, 0, 0, 0, 0);
			}

			// The old weapons and skills are not removed first, so this adds to what the Mofu
			// already has.
			AddWeapon(nRec.WeaponId);
			foreach(SkillSlot slot in System.Enum.GetValues(typeof(SkillSlot))) {
				if(slot == SkillSlot.None) { continue; }

				uint skillId = nRec.GetSkillId(slot);
				if(skillId > 0) { AddSkill(skillId, slot); }
			}
		}
	}


	/// <summary>
	/// セーブ
	/// </summary>
	public override bool SaveToStream()
	{
		if(base.SaveToStream())
		{
			SaveManager.Write(homeArea);
			SaveManager.Write(name);
			SaveManager.Write(flgM);
			return true;
		}

		return false;
	}

	/// <summary>
	/// ロード専用コンストラクタ
	/// </summary>
	public static MofuData LoadMofuFromStream() { return new MofuData(); }

	/// <summary>
	/// モーフの状態フラグ
	/// </summary>
	[System.Flags]
	enum flagMofu : int
	{
		None = 0,
		Naked = 1,
		Monster = 2,
	}
}
