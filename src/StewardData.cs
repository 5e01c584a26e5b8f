/*
 * Holds the saved state of a steward NPC: home area, appearance, costume and accessories, with a
 * fixed female identity and no romance. The public constructor builds a random appearance and
 * dresses it according to the company, which is derived lazily from the home area. The protected
 * constructor rebuilds the same fields from SaveManager in the order SaveToStream writes them. The
 * name and company are not serialized and are recomputed on demand after a load or Clean. Costume
 * and accessory changes set changeFlag when they take effect.
 */
using UnityEngine;
using System;

[Serializable]
public class StewardData : AnimalData
{
    public enum Group
    {
        Unknown = 0,
        Tavern,
        Library,
    }

    /// <summary>
    /// Stored as a ushort and cast back to AreaName in HomeArea; it is the only input Company uses
    /// to pick a group.
    /// </summary>
    ushort homeArea = 0;

    [NonSerialized]
    string name;

    [NonSerialized]
    StewardData.Group stewardGroup = Group.Unknown;

    AppearanceData appearanceData = null;
    CostumeData costumeData = null;
    AccessoryData accessoryData = null;

    public StewardData(GameDate today, AreaName home)
        : base(today)
    {
        {
            Tribe = TribeCode.Steward;
            homeArea = (ushort)home;
            // Resetting the group to Unknown makes the Company reads below resolve it from the
            // home area set just above.
            stewardGroup = Group.Unknown;
            costumeData = new CostumeData(0);
            accessoryData = new AccessoryData();
            
            // The random appearance is then overridden with fixed hair; tavern and library
            // stewards also get a fixed skin color and setup, while other home areas keep the
            // random skin.
            appearanceData = AppearanceData.CreateRandom();
            appearanceData.OriginalHairColor = 2;
            appearanceData.HairStyle = AppearanceData.HairType.HairStyle01;
            if (Company == Group.Tavern)
            {
                appearanceData.SkinColor = AppearanceData.SkinColors.Brown;
                appearanceData.SetupTavern();
            }
            if (Company == Group.Library)
            {
                appearanceData.SkinColor = AppearanceData.SkinColors.Caucasian;
                appearanceData.SetupLibrary();
            }
        }
    }

    /// <summary>
    /// Reads fields in exactly the order SaveToStream writes them: home area, appearance flag plus
    /// optional appearance, costume, accessories. Changing either side alone corrupts the following
    /// reads.
    /// </summary>
    protected StewardData()
        : base(TribeCode.Steward) // load only
    {
        {
            homeArea = SaveManager.ReadUShort();
            // The flag mirrors the null check in SaveToStream, so a steward saved without appearance
            // loads with a null appearanceData.
            if (SaveManager.ReadBool())
            {
                appearanceData = AppearanceData.LoadFromStream();
            }
            costumeData = SaveManager.ReadCostumeData();
            accessoryData = SaveManager.ReadAccessoryData();
        }
    }

    public uint StewardId
    {
        get
        {
            return AnimalId;
        }
    }
    public override bool IsLiving
    {
        get
        {
            return true;
        }
    }
    public override ProfileData.SexCode Sex
    {
        get
        {
            return ProfileData.SexCode.Female;
        }
    }
    public override bool IsFemale
    {
        get
        {
            return true;
        }
    }
    public override bool IsMale
    {
        get
        {
            return false;
        }
    }
    public ProfileData.SexCode Isei
    {
        get
        {
            return ProfileData.SexCode.Unknown;
        }
    }

    protected override int limitFriendCount
    {
        get
        {
            return 4;
        }
    }

    public Steward StewardObject
    {
        get
        {
            return (Steward)ViewObject;
        }
    }

    public override string BaseName
    {
        get
        {
            // IsMale is always false here, so this always yields the female base.
            return IsMale ? "HumanAdultMale" : "HumanAdultFemale";
        }
    }
    public override string ModelName
    {
        get
        {
            return costumeData.ModelName(this);
        }
    }

    public override string TextureName
    {
        get
        {
            return costumeData.TextureName(this);
        }
    }
    public override AnimalData.ScaleSize GetScaleSize
    {
        get
        {
            return AnimalData.ScaleSize.S;
        }
    }

    public override AreaName HomeArea
    {
        get
        {
            return (AreaName)homeArea;
        }
    }

    public override string FullName
    {
        get
        {
            return Name;
        }
    }

    public override string Name
    {
        get
        {
            // The name is cached after the first read, and Clean clears it so the next read calls
            // getInitialName again.
            if (string.IsNullOrEmpty(name))
            {
                name = getInitialName(0);
            }
            return name;
        }
    }

    public override bool IsCanEngagement
    {
        get
        {
            return false;
        }
    }
    public override bool IsCanLover
    {
        get
        {
            return false;
        }
    }

    public override bool SetLover(HumanData man)
    {
        return false;
    }

    public override bool SetFiance(HumanData man)
    {
        return false;
    }

    public override bool SetHusband(HumanData man, bool isCanCheck)
    {
        return false;
    }


    public Group Company
    {
        get
        {
            // Areas other than area_tavern1 and area_library leave the group Unknown, so the
            // switch runs again on every read.
            if (stewardGroup == Group.Unknown)
            {
                switch (HomeArea)
                {
                    case AreaName.area_tavern1:
                        stewardGroup = Group.Tavern;
                        break;
                    case AreaName.area_library:
                        stewardGroup = Group.Library;
                        break;
                }
            }
            return stewardGroup;
        }
    }
    public override void Clean()
    {
        base.Clean();
        name = null;
    }
    public override AppearanceData Appearance
    {
        get
        {
            return appearanceData;
        }
    }

    public CostumeData CostumeData
    {
        get
        {
            return costumeData;
        }
    }

    public override bool SetCostume(uint itemId)
    {
        // Skips work when the same item is already worn; a null costume always allows a change.
        if (costumeData == null || costumeData.Current != itemId)
        {
            if (TestEquipCostume(itemId))
            {
                changeFlag = true;
                // A new CostumeData replaces the old one rather than updating it.
                costumeData = new CostumeData(itemId);
                return true;
            }
        }
        return false;
    }

    public bool TestEquipCostume(uint itemId)
    {
        // Item 0 is always accepted without a master lookup.
        if (itemId == 0)
        {
            return true;
        }
        // Only costumes whose master target is AdultFemale pass; an item that maps to an AdultMale
        // costume, or to no costume, returns false.
        MasterCostume mClothes = MasterCostume.CvtItem2Costume(itemId, ProfileData.SexCode.Unknown);
        if (mClothes != null)
        {
            CostumeTarget target = mClothes.Target;
            if (target == CostumeTarget.AdultFemale)
            {
                return true;
            }
        }
        return false;
    }

    public override uint CurrentCostumeItemId
    {
        get
        {
            return costumeData.Current;
        }
    }

    public override uint ViewCostumeId
    {
        get
        {
            return costumeData.GetCostumeID(this, false);
        }
    }


    public bool SetAccessory(AccessoryType aType, uint what)
    {
        uint old = accessoryData.SetEquip(aType, what);

        // Success is judged by reading back the equipped item, so a SetEquip that declines the
        // change returns false without setting changeFlag.
        if (GetCurrentAccessory(aType) == what)
        {
            changeFlag = true;
            return true;
        }
        return false;
    }

    public string AccessoryModelName(AccessoryType aType)
    {
        return accessoryData.ModelName(aType);
    }
    public override bool IsShowAccessory(AccessoryType aType)
    {
        return this.costumeData.IsShowAccessory(this, aType);
    }



    public ProfileData.FaceBaseType GetFaceBaseType
    {
        get { return ProfileData.FaceBaseType.Normal; }
    }


    public ProfileData.FacePartsType GetFacePartsType
    {
        get { return IsMale ? ProfileData.FacePartsType.AdultMale : ProfileData.FacePartsType.AdultFemale; }
    }


    public void ChangeHairColor(int hColor)
    {
        // The hair and beard setters require appearanceData to be present; a steward loaded with
        // the appearance flag set to false has none.
        AnimalData.changeFlag = true;
        appearanceData.CustomHairColor = hColor;
    }

    public void ChangeHairStyle(AppearanceData.HairType hType)
    {
        AnimalData.changeFlag = true;
        appearanceData.HairStyle = hType;
    }

    public void ChangeBeard(AppearanceData.BeardType newBeard)
    {
        AnimalData.changeFlag = true;
        appearanceData.CurrentBeard = newBeard;
    }

    public override void ChangeFace(int face)
    {
        // A face value of 0 leaves the face unchanged.
        if (face != 0)
        {
            TalkData.ChangeFaceParts(this, face);
        }
    }

    public override bool UpdateActionNPC(bool hide)
    {
        // A steward that stopped walking outside its home area is sent back home before the base
        // update runs.
        if (IsStoppedWalk && !AreaNameExt.IsEqual(NowArea, HomeArea))
        {
            ResumeWalk();
            setActionData(HomeArea);
        }
        return base.UpdateActionNPC(hide);
    }

    public override bool SaveToStream()
    {
        // Nothing steward-specific is written when the base save fails, and false is passed up.
        if (base.SaveToStream())
        {
            SaveManager.Write(homeArea);
            // The bool written first tells the load constructor whether an appearance block
            // follows.
            if (appearanceData != null)
            {
                SaveManager.Write(true);
                appearanceData.SaveToStream();
            }
            else
            {
                SaveManager.Write(false);
            }
            SaveManager.Write(costumeData);
            SaveManager.Write(accessoryData);
            return true;
        }
        return false;
    }
    public static StewardData LoadStewardFromStream()
    {
        // Goes through the protected constructor, which reads this steward's fields straight from
        // SaveManager.
        return new StewardData();
    }
}
