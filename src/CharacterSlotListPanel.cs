/*
 * Lists the saved character slots and works in one of two modes. Without a swap callback it is
 * read-only and shows profiles. With one, choosing a slot overwrites it with the current player
 * and then runs the callback. The add-slot row either uses a slot-expansion item from the bag or
 * opens the shop. Animals are paused when the panel opens and resumed in the Close override that
 * every exit path reaches.
 */
using UnityEngine;
using System;

/// <summary>
/// キャラモード設定パネル
/// </summary>
public class CharacterSlotListPanel : AbstractListPanel
{
	/// <summary>
	/// 決定ボタン押下ディスパッチャ
	/// </summary>
	public delegate void	SwapPlayerDelegate();
	
	
	private SwapPlayerDelegate	swapPlayerDelegate	= null;			//!< 決定ボタン押下ディスパッチャ
	
	
	/// <summary>
	/// Derived from the callback. Because finishedButtonClick clears the callback, the panel also
	/// counts as read-only after finishing.
	/// </summary>
	private bool				isReadOnly			{ get{ return swapPlayerDelegate == null;							} }		//!< 参照状態か
	private string				currentGeneration	{ get{ return WorldData.SaveData.GetCurrentSlotGenerationText();	} }		//!< 今の世代の情報
	private string				currentName			{ get{ return WorldData.SaveData.GetCurrentSlotFullName();			} }		//!< 今の名称の情報
	

	public UILabel		MessageLabel;					//!< 吹き出し表記（名前替わった）
	public UILabel		CloseButtonLabel;				//!< 閉じるボタン表記
	
	
	private CharacterSlotListCell	selectCell		= null;		//!< 現在選択中のセル
	
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( SwapPlayerDelegate swapPlayerDelegate = null )
	{
		// Paired with the resume in Close.
		WorldData.PauseAllAnimals( WorldData.PauseMode.Etc );
		
		this.swapPlayerDelegate	= swapPlayerDelegate;
		
		// 吹き出しラベル
		if( MessageLabel != null )
		{
			if( isReadOnly == false )
			{
				MessageLabel.text	= string.Format( SystemTextExt.GetText( SystemText.CharacterSlotSelectMessage ), currentGeneration, currentName );
			}else
			{
				MessageLabel.text	= SystemTextExt.GetText( SystemText.CharacterSlotStatus );
			}
		}
		
		
		// 閉じるボタン表記
		if( CloseButtonLabel != null )
		{
			CloseButtonLabel.text	= isReadOnly == true ? SystemTextExt.GetText( SystemText.Back ) : SystemTextExt.GetText( SystemText.ButtonNotSave );
		}
		
		
		// ヘッダ
		addCommonParts( SystemTextExt.GetText( SystemText.CharacterSlot ), true, true );
		
		
		base.initialize();
		
		
		// セル作成
		createCellList();
	}

	
	/// <summary>
	/// セルを作成します。
	/// </summary>
	protected override	void createCellList()
	{
		// Saved slots are numbered from 1. Index 0, the player, has no row here. For example, a
		// LimitSlot of 3 gives rows 1 to 3, plus the add row when one more slot may be added.
		for( int i=1; i<=WorldData.SaveData.LimitSlot; i++ )
		{
			createCell( i );
		}
		
		// 拡張セルの作成
		if( WorldData.SaveData.IsAddLimitSlot( 1 ) == true )
		{
			createCell( CharacterSlotListCell.AddSlotIndex );
		}
	}
	
	
	/// <summary>
	/// セルを作成
	/// </summary>
	/// <param name="index">セルに設定するスロットインデックス</param>
	private void	createCell( int index )
	{
		GameObject	cellObj	= createCell();
		
		if( cellObj != null )
		{
			CharacterSlotListCell	cell	= cellObj.GetComponent<CharacterSlotListCell>();
			if( cell != null )
			{
				cell.Initialize( this, index );
			}
		}
	}
	
	
	public override	void CloseButtonClick()
	{
		playSE( "se_cancel" );
		
		// In swap mode, closing shows a warning first. Its "don't save" button goes through
		// finishedButtonClick, which still invokes the swap callback before closing.
		if( isReadOnly == false )
		{
			Root.AddAlertPanel( AbstractRoot.AlertType.Normal, SystemTextExt.GetText( SystemText.CharacterSlotNotSaveWarning ), new AlertPanel.ButtonParam[]{
				new AlertPanel.ButtonParam( SystemTextExt.GetText( SystemText.Back ), this.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green ),
				new AlertPanel.ButtonParam( SystemTextExt.GetText( SystemText.ButtonNotSave ), this.gameObject, "finishedButtonClick", true, AtlasImage.button_foot_green ),
			}, null, true );
		}else
		{
			Close();
		}
	}
	
	

	public override	void Close()
	{
		WorldData.ResumeAllAnimals( WorldData.PauseMode.Etc );
		
		base.Close();
	}


	/// <summary>
	/// 表示用PlayerDataを取得します
	/// </summary>
	private HumanData	getPlayerData
	{
		get
		{
			// When the dead-view flag is set, the dead player's data is used, with a fallback to
			// the live player if there is none.
			HumanData	data	= playerData;
			if( data.IsDeadViewPC == true )
			{
				data	= data.GetDeadPlayer;
				
				// もし死体じゃなかったら
				if( data == null )
				{
					data	= playerData;
				}
			}
			
			return	data;
		}
	}
	
	
	/// <summary>
	/// キャラクターを選択します
	/// </summary>
	public void	SelectCell( CharacterSlotListCell cell )
	{
		this.selectCell	= cell;
		
		// The add row refreshes the bag cache and then looks for a slot-expansion item: if one
		// exists it is offered for use, otherwise the shop opens. In read-only mode, the player
		// row opens the Normal profile, other saved slots open Customize, and empty slots do
		// nothing. In swap mode, an empty slot is overwritten at once, and an occupied slot first
		// shows its profile with an overwrite button.
		if( cell.IsAddSlot == true )
		{
			// キャラクタースロットを使用する
			getPlayerData.RefreshBagCache( false );
			ItemData carft_d = getPlayerData.FindBagItem( ItemType.CharacterSlot );
			if( carft_d.IsExist == true )
			{			
				Root.AddItemUseConfirmPanel( carft_d, useDelegate, carft_d.UseConfirmText, carft_d.UseButtonText, null, null, null );
			}else
			{
				Root.AddShopPanel( 112, null );
			}
		}else if( isReadOnly == true )
		{
			
			if( cell.IsPlayerSlot == true )
			{
				Root.AddCharacterSlotProfilePanel( CharacterSlotProfilePanel.Modes.Normal, cell.SlotPC, cell.Index, null, null, null);
			}else if( cell.IsEmptySlot == false )
			{
				Root.AddCharacterSlotProfilePanel( CharacterSlotProfilePanel.Modes.Customize,cell.SlotPC, cell.Index, null, null, null);
			}
		}else if( cell.IsEmptySlot == true )
		{
			// 空スロットなので問答無用で上書きする
			overwriteSlot();
		}else
		{

			Root.AddCharacterSlotProfilePanel( CharacterSlotProfilePanel.Modes.Normal, cell.SlotPC, cell.Index, SystemTextExt.GetText( SystemText.CharacterSlotOverwrite ), overwriteConfirmButtonClick, null );
		}
	}
	
	
	/// <summary>
	/// 拡張カードを使用します
	/// </summary>
	private void useDelegate( ItemData item )
	{
		// Consumes the item and refreshes the rows so that the new slot appears.
		getPlayerData.UseItem( item.Id );
		
		RefleshCellList();
	}
	
	
	/// <summary>
	/// 上書き確認ボタン押下
	/// </summary>
	private void overwriteConfirmButtonClick( int slotNo )
	{
		playSE( "se_ok" );
		
		// This second confirmation has to be accepted before overwriteButtonClick writes the slot.
		Root.AddAlertPanel( AbstractRoot.AlertType.Normal, SystemTextExt.GetText( SystemText.CharacterSlotOverwriteConfirm ), new AlertPanel.ButtonParam[]{
			new AlertPanel.ButtonParam( SystemTextExt.GetText( SystemText.Quit ), this.gameObject, "overwriteCancelButtonClick", true, AtlasImage.button_foot_green ),
			new AlertPanel.ButtonParam( SystemTextExt.GetText( SystemText.ButtonOverwrite ), this.gameObject, "overwriteButtonClick", true, AtlasImage.button_foot_green ),
		}, null, true );
	}
	
	
	/// <summary>
	/// 上書き取り消し
	/// </summary>
	private void overwriteCancelButtonClick()
	{
		playSE( "se_cancel" );
	}
	
	
	/// <summary>
	/// 完了通知
	/// </summary>
	private void finishedButtonClick()
	{
		playSE( "se_ok" );
		
		if( swapPlayerDelegate != null )
		{
			swapPlayerDelegate();
			swapPlayerDelegate	= null;
		}
		
		Close();
	}
	
	
	/// <summary>
	/// 上書き実行
	/// </summary>
	private void overwriteButtonClick()
	{
		playSE( "se_ok" );
		
		overwriteSlot();
	}
	
	
	/// <summary>
	/// スロットを上書きする
	/// </summary>
	private void overwriteSlot()
	{
		// Writes the current player into the selected slot. The completion message reads the
		// generation and name after this write, and its Close button leads to finishedButtonClick,
		// which runs the swap callback and closes the panel.
		WorldData.SaveData.SetPlayerCharacterSlot( selectCell.Index );
		
		// 完了通知
		string	detail	= string.Format( SystemTextExt.GetText( SystemText.CharacterSlotOverwriteFinished ), currentGeneration, currentName );
		Root.AddAlertPanel( AbstractRoot.AlertType.Normal, detail, new AlertPanel.ButtonParam( SystemTextExt.GetText( SystemText.Close ), this.gameObject, "finishedButtonClick", true, AtlasImage.button_foot_green ), null, true );
	}
}
