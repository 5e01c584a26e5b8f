/*
 * One row in the character-slot list. It shows the character being played now (index 0), a saved
 * or empty slot, or the add-slot row (index -1). Initialize resolves the SlotPC for the index and
 * draws the row through the CharacterSlotInfoDrawer on the same object. Clicks are forwarded to
 * the parent panel's SelectCell.
 */
using UnityEngine;

/// <summary>
/// キャラクタースロットのセル
/// </summary>
[RequireComponent(typeof(CharacterSlotInfoDrawer))]
public class CharacterSlotListCell : AbstractListCell
{
	public const int		PlayerSlotIndex		= 0;	//!< このスロットインデックスであれば、PlayerDataを使用する
	public const int		AddSlotIndex		= -1;	//!< このスロットインデックスであれば、キャラクター数拡張セルである
	
	
	private CharacterSlotInfoDrawer	infoDrawer		= null;		//!< 情報描画ハンドラ
	
	private CharacterSlotListPanel	parentPanel		= null;		//!< 親のパネル
	
	private int				index					= 0;		//!< 自身のスロットインデックス
 	
	private SaveInfo.SlotPC		slotPC	= null;					//!< 描画対象のスロットPC

	
	public int				Index							{ get{ return (index);					} }		//!< スロットインデックス
	/// <summary>
	/// Queries the save data on every read, so it reflects the slot's current state.
	/// </summary>
	public bool				IsEmptySlot						{ get{ return (WorldData.SaveData.IsEmptySlot( index ));		} }		//!< 空スロットフラグ
	public bool				IsPlayerSlot					{ get{ return (index == PlayerSlotIndex);			} }		//!< 今遊んでいるスロットフラグ
	public bool				IsAddSlot						{ get{ return (index == AddSlotIndex);				} }
	public SaveInfo.SlotPC	SlotPC							{ get{ return slotPC;					} }
	
	private string			fullName						{ get{ return slotPC == null ? null : slotPC.FullName;		} }		//!< フルネーム

	private UILabel			generationLabel					{ get{ return infoDrawer.GenerationLabel;		} }		//!< 世代
	private UILabel			fullNameLabel					{ get{ return infoDrawer.FullNameLabel;			} }		//!< フルネーム

	
	/// <summary>
	/// 初期化
	/// </summary>
	void		Awake()
	{
		// RequireComponent guarantees the drawer, and Awake caches it before Initialize uses it.
		infoDrawer	= GetComponent<CharacterSlotInfoDrawer>();
	}
	
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void	Initialize( CharacterSlotListPanel parentPanel, int index )
	{
		this.parentPanel	= parentPanel;
		
		this.index			= index;
		
		
		// PCの取得
		if( IsPlayerSlot == true )
		{
			// The row for the character being played builds its data from the live player instead
			// of reading the save.
			slotPC	= playerData.CreateSlotPC();
		}else if( IsEmptySlot == false && IsAddSlot == false )
		{
			slotPC	= WorldData.SaveData.GetSlotPC( index );
		}else
		{
			slotPC	= null;
		}
		
	
		
		// Empty and add rows skip the info drawer. They clear the generation and show a
		// placeholder name, "empty slot" or "add slot" respectively.
		if( IsAddSlot == false )
		{
			if( IsEmptySlot == false )
			{
				// 情報表示
				infoDrawer.Initialize( slotPC );
			}else
			{
				if( generationLabel != null )
				{
					generationLabel.text	= null;
				}
				
				if( fullNameLabel != null )
				{
					fullNameLabel.text	= SystemTextExt.GetText( SystemText.CharacterSlotEmpty );
				}
			}
		}else
		{
			if( generationLabel != null )
			{
				generationLabel.text	= null;
			}
			
			if( fullNameLabel != null )
			{
				fullNameLabel.text		= SystemTextExt.GetText( SystemText.CharacterSlotAdd );
			}
		}
	}
	
	
	public override void OnClick()
	{
		base.OnClick();
		
		// The parent panel decides what a click does from this cell's Index and flags.
		parentPanel.SelectCell( this );
	}
}
