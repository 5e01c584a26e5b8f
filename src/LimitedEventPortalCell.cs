/*
 * One selectable character row on the event portal. Slot 0 stands for the player's own character,
 * built from live player data, and other slots come from save data. Both buttons end in
 * decisionDelegate.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterSlotInfoDrawer))]
public class LimitedEventPortalCell : AbstractListCell
{

	private LimitedEventPortalPanel parentPanel;

	private byte slotNo;
	public byte SlotNo { get { return slotNo; } }

	private SaveInfo.SlotPC slotPC;

	private bool isPlayerSlot { get { return this.slotNo == 0; } }

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(LimitedEventPortalPanel parentPanel, byte slotNo)
	{
		this.parentPanel = parentPanel;
		this.slotNo = slotNo;

		if (slotNo == 0)
		{
			slotPC = playerData.CreateSlotPC();
		}
		else
		{
			slotPC = WorldData.SaveData.GetSlotPC(slotNo);
		}

		CharacterSlotInfoDrawer drawer = GetComponent<CharacterSlotInfoDrawer>();
		if(drawer != null)
		{
			drawer.Initialize(slotPC);
		}
	}

	/// <summary>
	/// 詳細ボタンクリック
	/// </summary>
	public void DetailButtonClick()
	{
		playSE("se_ok");

		// decisionDelegate is passed so that picking from the profile takes the same path as the
		// select button.
		Root.AddCharacterSlotProfilePanel(CharacterSlotProfilePanel.Modes.Normal, slotPC, slotNo, SystemTextExt.GetText(SystemText.EventPortalProfileMessage), decisionDelegate, null);
	}

	/// <summary>
	/// 選択ボタンクリック
	/// </summary>
	public void DecisionButtonClick()
	{
		playSE("se_ok");
		decisionDelegate(this.slotNo);
	}

	/// <summary>
	/// 選択時
	/// </summary>
	private void decisionDelegate(int slotNo)
	{
		// Slot 0 keeps the current character. Either way the portal finishes without quitting.
		if(slotNo > 0)
		{
			playerData.SetWrapSlotPC((byte)slotNo);
		}

		parentPanel.Finish(false);
	}
}
