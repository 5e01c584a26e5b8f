/*
 * Extends the purchase confirmation with a 3D preview of a costume or accessory, shown on a human
 * or animal model drawer. Initialize picks the previewed sex and a random appearance, then
 * loadModel starts the drawer that matches the resolved costume. The drawer's callback enables the
 * models and removes the loading panel. The sex button flips the sex, drops the cached costume and
 * reloads, and buying disables both drawers.
 */
using UnityEngine;

public class ShopBuyPreviewConfirmPanel : ShopBuyConfirmPanel
{
	public UIButton SexChangeButton;
	public HumanModelDrawer HumanModelDrawer;
	public AnimalModelDrawer AnimalModelDrawer;
	
	AppearanceData appearance = null;
	
	/// <summary>
	/// The new modifier hides the base member only for code in this class; base-class code keeps
	/// using its own member. The costume is resolved once and cached until cacheCostume is cleared.
	/// </summary>
	new MasterCostume costume
	{
		get
		{
			if(cacheCostume == null)
			{
				MasterItem item = shop.Item;
				if(item != null)
				{
					if(item.IsCostume)
						cacheCostume = CostumeData.GetItemCostume(shop.Item, sex);
					else if(item.IsAccessory)
					{
						// Accessories are shown on a fixed costume record: 266 for Imu-only items,
						// otherwise 1 for male and 2 for any other sex.
						uint id = item.IsImuOnly ? 266u : (uint)(sex == ProfileData.SexCode.Male ? 1 : 2);
						cacheCostume = Master.GetCostumeRecord(id);
					}
				}
			}
			return cacheCostume;
		}
	}
	
	MasterCostume cacheCostume = null;
	AccessoryData accessory;
	ProfileData.SexCode sex;
	
	ProfileData.SexCode getSexCode(MasterItem item)
	{
		if(item.IsImuOnly)
			return ProfileData.SexCode.Unknown;
		else if(item.TestFlag(MasterItem.Flags.DisableFemale))
			return ProfileData.SexCode.Male;
		else if(item.TestFlag(MasterItem.Flags.DisableMale))
			return ProfileData.SexCode.Female;
		else
			return playerData.Sex;
	}
	
	bool isEnableSexChange
	{
		get
		{
			if(shop != null && shop.Item != null && shop.IsItem)
			{
				// Sex can be switched only for adult human costumes whose item allows both sexes.
				if(costume != null && costume.IsHuman && !costume.IsBaby)
					return !shop.Item.TestFlag(MasterItem.Flags.DisableFemale) && !shop.Item.TestFlag(MasterItem.Flags.DisableMale);
				return false;
			}
			return costume != null && costume.IsHuman && !costume.IsBaby;
		}
	}
	
	public override void Initialize (MasterShop shop, CloseDelegate closeDelegate = null, BuyDelegate buyDelegate = null)
	{
		base.Initialize (shop, closeDelegate, buyDelegate);
		
		if(shop.Item.IsImuOnly)
			appearance = null;
		else
			appearance = AppearanceData.CreateRandom();
		// sex must be set before isEnableSexChange and loadModel run, since both read costume,
		// which resolves and caches using it.
		sex = getSexCode(shop.Item);
		
		accessory = new AccessoryData();
		accessory.SetEquip(shop.Item);
		
		if(SexChangeButton != null)
		{
			bool enable = isEnableSexChange;
			SexChangeButton.gameObject.SetActive(enable);
		}
		
		loadModel();
	}
	
	public void SexChangeButtonClick()
	{
		playSE ("se_ok");
		
		// Toggling from Unknown gives Male; the cache is cleared so costume resolves again for the
		// new sex.
		sex = sex == ProfileData.SexCode.Male ? ProfileData.SexCode.Female : ProfileData.SexCode.Male;
		cacheCostume = null;
		reloadModel ();
	}
	
	public override void BuyButtonClick ()
	{
		base.BuyButtonClick ();
		
		setEnabledModel (false);
	}
	
	void loadModel()
	{
		if(costume != null)
		{
			if(AnimalModelDrawer != null)
			{
				if(costume.IsImu)
				{
					AnimalModelDrawer.Initialize(costume.Id, accessory, 1, modelLoaded);
					AnimalModelDrawer.RotationButtonSetActive(true);
				}
				else
				{
					AnimalModelDrawer.RemoveModel();
					AnimalModelDrawer.RotationButtonSetActive(false);
				}
			}
			if(HumanModelDrawer != null)
			{
				if(costume.IsHuman)
				{
					var faceBaseType = MasterCostume.CostumeTargetToFaceBaseType(costume.Target);
					var facePartsType = MasterCostume.CostumeTargetToFacePartsType(costume.Target);
					HumanModelDrawer.Initialize(appearance, costume.Id, accessory, faceBaseType, facePartsType, modelLoaded);
					HumanModelDrawer.RotationButtonSetActive(true);
				}
				else
				{
					HumanModelDrawer.RemoveModel();
					HumanModelDrawer.RotationButtonSetActive(false);
				}
			}
			addNowLoadingPanel();
		}
	}
	
	void modelLoaded(AnimalModelDrawer amd)
	{
		setEnabledModel(true);
		removeNowLoadingPanel ();
	}
	
	void reloadModel()
	{
		setEnabledModel (false);
		loadModel ();
	}
	
	void setEnabledModel(bool enabled)
	{
		if(HumanModelDrawer != null)
			HumanModelDrawer.enabled = enabled;
		if(AnimalModelDrawer != null)
			AnimalModelDrawer.enabled = enabled;
	}
}
