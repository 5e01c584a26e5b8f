/*
 * Sacred beast variant of AnimalData with fixed traits: it counts as living, is neither female nor
 * male, has no friend slots, and refuses every engagement, lover or marriage request. Its home
 * area is kept as a ushort and saved after the base record. Its name is derived on demand and
 * never saved.
 */
using System;
using UnityEngine;

[Serializable]
public class BeastData : AnimalData {
	private ushort homeArea;

	[NonSerialized]
	private string name;

	public BeastData(GameDate today,AreaName home) : base(today) {
		this.Tribe = AnimalData.TribeCode.SacredBeast;
		this.homeArea = (ushort)home;
	}

	/// <summary>
	/// Load path: the base reads its fields from the save first, then the home area is read,
	/// matching the write order in SaveToStream.
	/// </summary>
	protected BeastData() : base(AnimalData.TribeCode.SacredBeast) {
		this.homeArea = SaveManager.ReadUShort();
	}

	public uint BeastId {
		get {
			return base.AnimalId;
		}
	}

	public override bool IsLiving {
		get {
			return true;
		}
	}

	public override bool IsFemale {
		get {
			return false;
		}
	}

	public override bool IsMale {
		get {
			return false;
		}
	}

	public ProfileData.SexCode Isei {
		get {
			return ProfileData.SexCode.Unknown;
		}
	}

	protected override int limitFriendCount {
		get {
			return 0;
		}
	}

	public override string BaseName {
		get {
			return "SacredBeast";
		}
	}

	public override string ModelName {
		get {
			return "sacred_beast";
		}
	}

	public override AnimalData.ScaleSize GetScaleSize {
		get {
			return AnimalData.ScaleSize.M;
		}
	}

	public override float ArrivedGoalDistance {
		get {
			return 0.6f;
		}
	}

	public override AreaName HomeArea {
		get {
			return (AreaName)this.homeArea;
		}
	}

	public override string FullName {
		get {
			return this.Name;
		}
	}

	public override string Name {
		get {
			// The name is built from getInitialName(0) on first read and cached; Clean clears it
			// so it is rebuilt.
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

	/// <summary>
	/// Registers the beast in WorldData if it is absent, moves it to AreaData.BegBeastArea and
	/// unhides it. When it is active, its view and current-area entry are removed while NowArea
	/// still names the old area, and re-appended after NowArea names the new one. OldArea is set to
	/// the same area.
	/// </summary>
	public void ResetStartArea() {
		if (WorldData.IsExistAnimal(this.BeastId) == false) {
			WorldData.AddAnimal(this);
		}
		if (base.IsActive) {
			WorldData.EraseAnimalView(this);
			WorldData.DeleteCurrentAreaAnimals(this);
		}
		this.NowArea = AreaData.BegBeastArea;
		this.OldArea = this.NowArea;
		if (base.IsActive) {
			WorldData.AppendCurrentAreaAnimals(this);
		}
		this.IsHide = false;
	}

	/// <summary>
	/// homeArea is written only when the base record was written, and the base write's result is
	/// returned.
	/// </summary>
	public override bool SaveToStream() {
		if(base.SaveToStream() == true){
			SaveManager.Write(this.homeArea);
			return true;
		}
		return false;
	}

	public static BeastData LoadBeastFromStream() {
		return new BeastData();
	}
}
