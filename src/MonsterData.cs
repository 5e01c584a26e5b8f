/*
 * Represents a monster whose stats, name, model and look all come from a master enemy record
 * chosen by enemyId. Instances are pooled: GetNewMonster takes one from the stock in
 * WorldData.SaveData and re-initializes it, or builds a new one, and EndOfUseMonster hands it
 * back. Only enemyId is saved beyond the base data, so the record is looked up again after
 * loading.
 */
using UnityEngine;

// モンスター個別情報
[System.Serializable]
public class MonsterData : AnimalData
{
	uint enemyId = 0;


	/// <summary>
	/// Not saved; MasterEnemy fills it from enemyId on first access.
	/// </summary>
	[System.NonSerialized] MasterEnemy masterEnemy = null;


	public MonsterData(uint enemyId, GameDate today, GamePoint point) : base(today)
	{
		initialyzeMonster(enemyId, today, point);
	}

	/// <summary>
	/// セーブデータ読み込みコンストラクタ
	/// </summary>
	protected MonsterData() : base(TribeCode.Monster)
	{
		enemyId = SaveManager.ReadUInt();
	}

	public MasterEnemy MasterEnemy { get { if(masterEnemy == null) { masterEnemy = Master.GetEnemyRecord(enemyId); } return masterEnemy; } }

	// 名前
	public override string Name	{ get { return MasterEnemy.Name; } }

	// HPの最大値
	public int MaxHP	{ get { return MasterEnemy.Hp; } }

	// SPの最大値
	public int MaxSP	{ get { return MasterEnemy.Sp; } }

	public override string ModelName { get { return MasterEnemy.ModelName; } }

	public override string TextureName {
		get {
			string rtn = ModelName;

			uint tId = MasterEnemy.TextureId;
			if(tId != 0 && !string.IsNullOrEmpty(rtn)) {
				// For ModelName "abc" and TextureId 3 this gives "abc_3"; a zero id or empty model
				// name gives null.
				rtn = string.Format("{0}_{1}", rtn, tId);
			}
			else {
				rtn = null;
			}

			return rtn;
		}
	}

	public override byte BodyColor { get { return MasterEnemy.Color; } }

	public override ScaleSize GetScaleSize { get { return MasterEnemy.Size; } }

	/// <summary>
	/// モンスター種族
	/// （シート種別判定時に利用）
	/// </summary>
	public EnemyType EnemyType { get { return MasterEnemy.Type; } }


	// NOTE：外から呼び出す専用メソッド
	public static MonsterData GetNewMonster(uint enemyId, GameDate today, GamePoint point)
	{
		MonsterData rtn = WorldData.SaveData.GetStockMonster();

		if(rtn != null) {
			rtn.IsStockSave = false;
			rtn.initialyzeMonster(enemyId, today, point);
			// changeFlag is reachable from this static method, so it is one flag shared by all
			// instances.
			changeFlag = true;
			return rtn;
		}
		else {
			return new MonsterData(enemyId, today, point);
		}
	}

	public void EndOfUseMonster()
	{
		if(WorldData.SaveData.AddStockMonster(this)) { changeFlag = true; }
	}

	private void initialyzeMonster(uint enemyId, GameDate today, GamePoint point)
	{
		// A null date leaves lastActionDate null; otherwise a new GameDate is built from today's
		// value.
		lastActionDate = (today != null) ? new GameDate(today.Value) : null;
		OldArea = AreaName.unknown;
		nowPoint = point;
		WorldData.AppendAreaTraffic(nowPoint.Area);

		Tribe = TribeCode.Monster;

		ResetAction();

		MasterEnemy mRec = Master.GetEnemyRecord(enemyId);
		// With no record, the previous enemyId, stats, weapons and skills stay as they were.
		if(mRec != null)
		{
			this.enemyId = enemyId;
			this.masterEnemy = mRec;

			// Agility and Strength come from the record; every other stat index takes Spirit.
			for(int i = 0; i < param.Length; i++) {
				int value;

				switch((ParamCode)i) {
					case ParamCode.Agility:	value = (int)mRec.Agility;		break;
					case ParamCode.Strength:	value = (int)mRec.Strength;		break;
					case ParamCode.Spirit:
					default:							value = (int)mRec.Spirit;		break;
				}

				param[i] = new Param(value, 0, 0, 0, 0);
			}

			RemoveWeaponAll();
			AddWeapon(mRec.WeaponId);

			RemoveSkillAll();
			foreach(SkillSlot slot in System.Enum.GetValues(typeof(SkillSlot))) {
				if(slot == SkillSlot.None) { continue; }

				uint skillId = mRec.GetSkillId(slot);
				if(skillId > 0) { AddSkill(skillId, slot); }
			}

			changeFlag = true;
		}
	}


	/// <summary>
	/// NPCの更新
	/// </summary>
	public override bool UpdateActionNPC(bool hide)
	{
		// Monsters do not act as NPCs: each update removes this monster from the view and the
		// world and reports false.
		if(IsView) { WorldData.EraseAnimalView(this); }
		WorldData.RemoveAnimal(this);
		return false;
	}

	public override bool IsCanDungeon	{ get { return IsLiving; } }

	public override void SetDungeonFlag(bool value)
	{
		if(value) {
			setBasicFlags(animalFlags.Dungeon);
			setBasicFlags(animalFlags.NeedSaveBattle);
		}
		else {
			// Clearing only drops the Dungeon flag; NeedSaveBattle stays set.
			clrBasicFlags(animalFlags.Dungeon);
		}
		changeFlag = true;

		setDisableSimleSavePC();
	}


	/// <summary>
	/// セーブ
	/// </summary>
	public override bool SaveToStream()
	{
		if(base.SaveToStream()) {
			SaveManager.Write(enemyId);
			return true;
		}
		return false;
	}


	/// <summary>
	/// ロード専用コンストラクタ
	/// </summary>
	public static MonsterData LoadMonsterFromStream() { return new MonsterData(); }
}
