/*
 * Hosts the shop's buy and sale lists, holding the ShopData they read and the money label they
 * refresh. Initialize pauses animals in shop mode and records a bag-change counter. Close resumes
 * the animals and saves the player only when that counter has changed while the shop was open.
 */
using UnityEngine;

[RequireComponent(typeof(ToggleController))]
public class ShopPanel : AbstractPanel
{
	public UILabel MoneyLabel;
	public ShopBuyListPanel BuyPanel;
	public ShopSaleListPanel SalePanel;
	public GameObject MissionTabObject;
	
	ShopData shopData;
	
	int changeBag;
	
	public ShopData ShopData
	{
		get { return this.shopData; }
	}
	
	void Start()
	{
		playSE("se_winopen");
	}
	
	public void Initialize(ShopData shop, CloseDelegate closeDelegate = null)
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Shop);
		
		this.closeDelegate = closeDelegate;
		this.shopData = shop;
		
		ShopMissionList compMissionList = gameObject.GetComponent<ShopMissionList>();
		if(compMissionList != null)
		{
			compMissionList.Initialized(Root, this, shop, null);
		}
		
		addCommonParts(shopData.ShopName, true, true);
		
		base.initialize ();
		
		RefleshMoneyLabel();
		
		changeBag = WorldData.PlayerData.GetChangeBagChecker;
		
		// Once quest 99 is completed, a guide panel opens; shop ids 1 to 5 select their own
		// category and any other id passes Unknown.
		if(playerData.IsCompletedQuest(99, false))
		{
			MasterLocalNotice.CategoryType guideType = MasterLocalNotice.CategoryType.Unknown;
			switch(shop.ShopId)
			{
			case 1:
				guideType = MasterLocalNotice.CategoryType.Shop1;
				break;
			case 2:
				guideType = MasterLocalNotice.CategoryType.Shop2;
				break;
			case 3:
				guideType = MasterLocalNotice.CategoryType.Shop3;
				break;
			case 4:
				guideType = MasterLocalNotice.CategoryType.Shop4;
				break;
			case 5:
				guideType = MasterLocalNotice.CategoryType.Shop5;
				break;
			}
			Root.AddShopGuidePanel(guideType);
		}
		
		if(MissionTabObject != null)
		{
			// The mission tab shows only for shops whose id maps to a quest owner type.
			MissionTabObject.SetActive (UiUtility.ShopIdToQuestOwnerType(shop.ShopId) != MasterQuest.OwnerType.Unknown);
		}
	}
	
	public void Tab1ButtonClick()
	{
		playSE("se_tab");
	}
	
	public void Tab2ButtonClick()
	{
		playSE("se_tab");
	}
	
	public override void Close ()
	{
		// Saves only if the bag changed since Initialize took the snapshot.
		if(changeBag != WorldData.PlayerData.GetChangeBagChecker)
		{
			WorldData.SavePC (false, true);
		}
		
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Shop);
		
		base.Close();
	}
	
	public void RefleshMoneyLabel()
	{
		MoneyLabel.text = string.Format(SystemTextExt.GetText(SystemText.HaveMoneyFormat), playerData.Money);
	}
}
