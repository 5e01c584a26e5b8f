/*
 * Dragon variant of AnimalData: always male and living, at home in area_arena2, with up to four
 * friends and no romance. InitialyzeDragon sets its parameters, weapon and skills from one of
 * three enemy master records, chosen by a challenger's average. PushDragon saves the current
 * dragon to a compressed file and sets IsEnemyPvP; PopDragon later copies that stored dragon's
 * parameters, weapon and skills back. Its name is saved after the base record.
 */
using System;
using UnityEngine;

[Serializable]
public class DragonData : AnimalData {
	private string name;
	private const string dragonsFilename = "ps_dragon";

	public DragonData(GameDate today) : base(today) {
		this.Tribe = AnimalData.TribeCode.Dragon;
	}

	/// <summary>
	/// Load path: the base reads first, then the saved name, matching the order in SaveToStream.
	/// </summary>
	protected DragonData() : base(AnimalData.TribeCode.Dragon) {
		this.name = SaveManager.ReadString();
	}

	public uint DragonId {
		get {
			return base.AnimalId;
		}
	}

	public override bool IsLiving {
		get {
			return true;
		}
	}

	public override ProfileData.SexCode Sex {
		get {
			return ProfileData.SexCode.Male;
		}
	}

	public override bool IsFemale {
		get {
			return false;
		}
	}

	public override bool IsMale {
		get {
			return true;
		}
	}

	public ProfileData.SexCode Isei {
		get {
			return ProfileData.SexCode.Unknown;
		}
	}

	protected override int limitFriendCount {
		get {
			return 4;
		}
	}

	public override string BaseName {
		get {
			return "dragon";
		}
	}

	public override string ModelName {
		get {
			return "dragon";
		}
	}

	public override AnimalData.ScaleSize GetScaleSize {
		get {
			return AnimalData.ScaleSize.M;
		}
	}

	public override AreaName HomeArea {
		get {
			return AreaName.area_arena2;
		}
	}

	public override string FullName {
		get {
			return this.Name;
		}
	}

	public override string Name {
		get {
			if (string.IsNullOrEmpty(this.name)) {
				this.name = base.getInitialName(0);
			}
			return this.name;
		}
	}

	public override bool IsCanEngagement {
		get {
			return false;
		}
	}

	public override bool IsCanLover {
		get {
			return false;
		}
	}

	public override bool SetLover(HumanData man) {
		return false;
	}

	public override bool SetFiance(HumanData man) {
		return false;
	}

	public override bool SetHusband(HumanData man,bool isCanCheck) {
		return false;
	}

	public override void Clean() {
		base.Clean();
		this.name = null;
	}

	public void InitialyzeDragon(HumanData challenger) {
		if(challenger != null){
			int average3 = challenger.AverageValue3S;
			this.InitialyzeDragon(average3);
		}
	}

	/// <summary>
	/// Tier by average: below 165 uses enemy 10000, 165 to 199 uses 10100, and 200 or more uses
	/// 10200; e.g. 180 gives 10100. If the record is missing, nothing changes.
	/// </summary>
	public void InitialyzeDragon(int average) {
		uint enemyId;
		if (average < 165) {
			enemyId = 10000u;
		} else if (average < 200) {
			enemyId = 10100u;
		} else {
			enemyId = 10200u;
		}
		
		MasterEnemy enemyRecord = Master.GetEnemyRecord(enemyId);
		if (enemyRecord != null) {
			// The Agility slot takes the record's Agility, the Strength slot takes its Strength,
			// and every other slot takes its Spirit.
			for (int idx = 0; idx < this.param.Length; idx++) {
				int value;
				
				switch ((ParamCode)idx) {
				case ParamCode.Agility:
					value = (int)enemyRecord.Agility;
					break;
				case ParamCode.Strength:
					value = (int)enemyRecord.Strength;
					break;
				default:
					value = (int)enemyRecord.Spirit;
					break;
				}
				this.param[idx] = new AnimalData.Param(value, 0, 0, 0, 0);
			}
			
			AnimalData.changeFlag = true;
			
			// The existing weapon is removed before the record's weapon is added. Skills for each
			// slot except None with a nonzero id are then added without clearing the current
			// skills.
			this.RemoveWeaponAll();
			this.AddWeapon(enemyRecord.WeaponId);
			
			foreach(object obj in Enum.GetValues(typeof(SkillSlot))) {
				SkillSlot slot = (SkillSlot)obj;

				if (slot == SkillSlot.None) {
					continue;
				}
				
				uint skillId = enemyRecord.GetSkillId(slot);
				
				if (skillId > 0u) {
					this.AddSkill(skillId, slot, 0);
				}
			}
		}
	}

	/// <summary>
	/// While visible during an event or battle pause, the dragon stays shown and true is returned.
	/// Otherwise its view is erased, it is hidden, and false is returned.
	/// </summary>
	public override bool UpdateActionNPC(bool hide) {
		if (base.IsView == true) {
			if (base.IsEvent == true || WorldData.IsBattlePause == true) {
				return true;
			}
			WorldData.EraseAnimalView(this);
			this.IsHide = true;
		}
		if (this.IsHide == false) {
			this.IsHide = true;
		}
		return false;
	}

	/// <summary>
	/// Writes the current dragon to the ps_dragon file and sets IsEnemyPvP; if the flag is already
	/// set, it returns true without writing again. It returns false when there is no dragon or the
	/// write fails, leaving the flag clear.
	/// </summary>
	public static bool PushDragon() {
		DragonData dragonData = WorldData.SaveData.DragonData;
		if (dragonData != null) {
			if (dragonData.IsEnemyPvP == false) {
				if(GameSystem.Instance.FileManager.WriteCompressObj(dragonsFilename, dragonData) == true){
					dragonData.IsEnemyPvP = true;
					return true;
				}
			} else {
				return true;
			}
		}
		return false;
	}

	public static bool PopDragon() {
		DragonData dragonData = WorldData.SaveData.DragonData;
		if (dragonData != null && dragonData.IsEnemyPvP == true) {
			// The flag is cleared before reading, so a failed read still leaves it false and
			// returns false.
			dragonData.IsEnemyPvP = false;
			object obj = GameSystem.Instance.FileManager.ReadCompressObj(dragonsFilename, false);
			if(obj != null)
			{
				DragonData dragonData2 = (DragonData)obj;
				// Parameters are copied index by index, so the stored dragon must have at least as
				// many entries as the current one.
				for (int i = 0; i < dragonData.param.Length; i++) {
					dragonData.param[i] = new AnimalData.Param(dragonData2.param[i]);
				}
				AnimalData.changeFlag = true;
				// Current weapons are cleared before the stored dragon's weapon is added; its
				// active skills are added on top of the current ones.
				dragonData.RemoveWeaponAll();
				dragonData.AddWeapon(dragonData2.Weapon.WeaponId);
				foreach (object obj2 in Enum.GetValues(typeof(SkillSlot))) {
					SkillSlot slot = (SkillSlot)obj2;
					if (slot == SkillSlot.None) {
						continue;
					}
					SkillData activeSkill = dragonData2.GetActiveSkill(slot);
					if (activeSkill.IsExist) {
						uint skillId = activeSkill.SkillId;
						if (skillId > 0u) {
							dragonData.AddSkill(skillId, slot, 0);
						}
					}
				}
				return true;
			}
		}
		return false;
	}

	public override bool SaveToStream() {
		if(base.SaveToStream() == true){
			SaveManager.Write(this.name);
			return true;
		}
		return false;
	}

	public static DragonData LoadDragonFromStream() {
		return new DragonData();
	}
}
