/*
 * One row of the warp list. Index -1 is the add-slot row, and any other index is a saved warp slot
 * read from WorldData.SaveData. Initialize sets the row layout and which buttons appear. The Go
 * button warps through the parent panel's StartAutoMove: premium players warp for free, while
 * others must confirm spending one skip. Register and add-slot clicks are passed back to the
 * parent panel with this cell.
 */
using System;
using UnityEngine;

public class WarpMoveListCell : AbstractListCell {
	
	public UILabel		AreaNameLabel;
	public UIButton		GoButton;
	public UIButton		RegisterButton;	// 現在地を登録
	public UIButton		AddSlotButton;	// 空スロット
	public GameObject	NormalCell;		// 登録済みセルのGameObject（空スロットセルの場合は非表示になる）
	public UISprite		BackGround;

	public Color32		BackGroundNormalColor;
	public Color32		BackGroundAddSlotColor;

	public Color32		AreaNameColor1;
	public Color32		AreaNameColor2;
	
	private WarpMoveListPanel parentPanel;
	
	private int index;
	public int Index{ get{ return index; } }

	public const int AddSlotIndex = -1;
	
	private AreaName warpArea{ get{ return WorldData.SaveData.GetWarpArea( index ); } }

	public bool IsEmpty{ get{ return WorldData.SaveData.IsEmptyWarpArea( index ); } }

	public AreaName WarpArea{ get{ return warpArea; } }

	private string warpAreaName{
		get{
			AreaName area = warpArea;

			// Unknown areas yield null, which Initialize shows as the not-registered text.
			return area != AreaName.unknown ? AreaData.GetAreaName( area ) : null;
		}
	}

	public bool IsEmptySlot{ get{ return WorldData.SaveData.IsEmptyWarpArea( index ); } }

	public void Initialize( WarpMoveListPanel parentPanel, int index ){
		this.parentPanel = parentPanel;
		this.index = index;
		
		// Switching between the add-slot and normal layouts happens only when AreaNameLabel is
		// assigned.
		if( AreaNameLabel != null ){
			if( index != AddSlotIndex ){
				string name = warpAreaName;

				if( name != null ){
					AreaNameLabel.text = name;
					AreaNameLabel.color = AreaNameColor1;
				}else{
					AreaNameLabel.text = SystemTextExt.GetText( SystemText.NotRegistration );
					AreaNameLabel.color = AreaNameColor2;
				}
				
				AddSlotButton.gameObject.SetActive( false );
				NormalCell.SetActive( true );
				BackGround.color = BackGroundNormalColor;
			}else{
				AddSlotButton.gameObject.SetActive( true );
				NormalCell.SetActive( false );
				BackGround.color = BackGroundAddSlotColor;
			}
		}

		if( GoButton != null ){
			// Go is shown only for a saved, registered slot that is not the panel's current area.
			bool isDraw = true;
			
			if( index == AddSlotIndex ){
				isDraw = false;
			}
			
			if( this.parentPanel.NowArea == WarpArea ){
				isDraw = false;
			}
			
			if( IsEmpty == true ){
				isDraw = false;
			}
			
			GoButton.gameObject.SetActive( isDraw );
			
			HumanData player = WorldData.PlayerData;
			// The button stays visible but disabled while the player is home-restrained or in dead
			// view.
			bool useButton = !( WorldData.PlayerData.IsHomeRestraint || WorldData.PlayerData.IsDeadViewPC );
			NGUIUtility.UIButtonSetEnabled( GoButton, useButton );
		}
		
		if( RegisterButton != null ){
			bool isDraw = true;
			
			if( index == AddSlotIndex ){
				isDraw = false;
			}
			
			// Registering is hidden while the player stands in a Fomos or PvP area.
			if( AreaData.IsFomosArea( playerData.NowArea ) || AreaData.IsPvpArea( playerData.NowArea ) ){
				isDraw = false;
			}
			
			RegisterButton.gameObject.SetActive( isDraw );
		}
	}
	
	public void GoButtonClick(){
		playSE( "se_ok" );

		// Premium players warp without spending skips or seeing a confirmation.
		if( PremiumData.IsPremium ){
			parentPanel.StartAutoMove( warpArea );
		}
		else{
			// The confirmation text shows the current count, and the skip is spent only in
			// goYesButtonClick. With no skips left, the alert offers the charge screen instead.
			if( WorldData.GetLeftSkipCount >= 1 ){
				string helpStr = string.Format(
					SystemTextExt.GetText( SystemText.WarpMoveSkipConfirm ),
					WorldData.GetLeftSkipCount
				);
				Root.AddAlertPanel(
					AbstractRoot.AlertType.Normal,
					helpStr,
					new AlertPanel.ButtonParam[]{
						new AlertPanel.ButtonParam(
							SystemTextExt.GetText( SystemText.Yes ),
							gameObject,
							"goYesButtonClick",
							isClose:true,
							image:AtlasImage.button_foot_green
						),
						new AlertPanel.ButtonParam(
							SystemTextExt.GetText( SystemText.Close ),
							gameObject,
							"alertCloseButtonClick",
							isClose:true,
							image:AtlasImage.button_foot_green
						)
					},
					SystemTextExt.GetText( SystemText.WarpMoveTitle )
				);
			}else{
				string helpStr = SystemTextExt.GetText( SystemText.WarpMoveSkipShortageConfirm );
				Root.AddAlertPanel(
					AbstractRoot.AlertType.Normal,
					helpStr,
					new AlertPanel.ButtonParam[]{
						new AlertPanel.ButtonParam(
							SystemTextExt.GetText( SystemText.Charge ),
							gameObject,
							"chargeButtonClick",
							isClose:true,
							image:AtlasImage.button_foot_green
						),
						new AlertPanel.ButtonParam(
							SystemTextExt.GetText( SystemText.Close ),
							gameObject,
							"alertCloseButtonClick",
							isClose:true,
							image:AtlasImage.button_foot_green
						)
					}
				);
			}
		}
	}
	
	private void goYesButtonClick(){
		playSE( "se_ok" );
		
		// Moves only if DecSkipCount reports that the skip was taken.
		if( WorldData.DecSkipCount( 1 ) ){
			parentPanel.StartAutoMove( warpArea );
		}
	}
	
	private void shopButtonClick(){
		playSE( "se_ok" );
		Root.AddShopPanel( 101u );
	}
	
	private void chargeButtonClick(){
		playSE( "se_ok" );
		Root.AddSkipItemListPanel();
	}

	public void AddSlotButtonClick(){
		// The base cell click runs before the parent handles the add-slot selection.
		OnClick();
		parentPanel.SelectCell( this );
	}
	
	public void RegisterButtonClick(){
		playSE( "se_ok" );
		parentPanel.RegisterButtonClick( this );
	}
}
