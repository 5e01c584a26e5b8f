/*
 * Shows the amulet the player holds and lets them open a selection list parented under this panel.
 * While the list is open the open button is hidden, and the list's close callback refreshes the
 * shown amulet from the player's hand item.
 */
using UnityEngine;

public class AmuletChangePanel : AbstractPanel {

	public ItemInfoDrawer SelectedAmuletInfo;

	private EquipItemSelectListPanel listPanel;
	public UIButton OpenListButton;
	
	public void Initialize()
	{
		base.initialize();
		updateInfo();
	}

	protected override void addMaskCollider()
	{
		// マスクコライダーを作成しない
	}

	private void updateInfo()
	{
		ItemData equipItemData = playerData.HandItem;
		// A held item that is not an amulet shows as an empty slot, with the "not set" text
		// replacing the name.
		if(equipItemData.IsExist && equipItemData.Type == ItemType.Amulet) {
			SelectedAmuletInfo.Initialize( equipItemData );
		} else {
			SelectedAmuletInfo.Initialize( ItemData.None );
			SelectedAmuletInfo.NameLabel.text = SystemText.AmuletNotSetting.GetText();
		}
	}

	public bool IsOpenList
	{
		get
		{
			return listPanel != null;
		}
	}

	public void OpenListButtonClick()
	{
		if( ! IsOpenList ) {
			openList();
			playSE( "se_ok" );
		}
	}

	private void openList()
	{
		if( ! IsOpenList ) {
			GameObject go = Root.AddAmuletChangeListPanel( this.CloseList );
			if( go != null ) {
				go.transform.parent = this.transform;
				listPanel = go.GetComponent<EquipItemSelectListPanel>();
				toggleOpenListButton();
			}
		}
	}
	
	public void CloseList()
	{
		if(IsOpenList) {
			// Clearing the reference first makes IsOpenList false, so the toggle shows the button
			// again.
			listPanel = null;
			toggleOpenListButton();
			updateInfo();
		}
	}

	private void toggleOpenListButton()
	{
		if(OpenListButton != null) {
			OpenListButton.gameObject.SetActive( ! IsOpenList );
		}
	}
}
