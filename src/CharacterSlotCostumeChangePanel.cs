/*
 * Lets the player choose a costume, one of four accessory slots or a hair dye for a saved
 * character, and previews each choice on a 3D model before it is committed. Initialize copies the
 * character's costume item, accessories and appearance into working fields, filters the bag by
 * mode, marks the cell the character already wears and starts the model load. SelectCell changes
 * only those working fields and then reloads either the whole model or just the accessories,
 * showing a loading panel that Update removes once the drawer reports the model loaded. The
 * decision button is enabled only while the selection differs from what the slot actually wears.
 * Confirming hands the chosen item to the use callback and closes the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// キャラクタースロットの衣類・アクセサリ変更パネル.
/// </summary>
[RequireComponent(typeof(HumanModelDrawer))]
public class CharacterSlotCostumeChangePanel : ItemListPanel
{
	/// <summary>
	/// Receives the confirmed item once. This panel does not write the choice back to the slot
	/// itself; applying it is left to the callback.
	/// </summary>
	public delegate void	UseDelegate( ItemData item );
	
	
	/// <summary>
	/// この遷移先.
	/// </summary>
	public enum Modes
	{
		Costume,	//!< コスチューム
		Glass,		//!< メガネ
		Shoulder,	//!< 肩アクセサリ
		Head,		//!< 頭アクセサリ
		Hip,		//!< 腰アクセサリ
		HairColor,	//!< 髪染め
	}
	/// <summary>
	/// Chooses the bag filter and title in Initialize, the field that SelectCell edits, and the
	/// comparison made in isEquip.
	/// </summary>
	private Modes			mode;
	
	
	private UseDelegate	useDelegate			= null;
	
	
	private SaveInfo.SlotPC			slotPC		= null;				//!< 対象キャラ

	/// <summary>
	/// Working copy for the preview. Zero selects no costume item, and costumeId then falls back to
	/// the character's default costume.
	/// </summary>
	private uint		costumeItemId;							//!< 衣類アイテムID（0は下着）
	
	/// <summary>
	/// Built as a new object from the slot's accessory data, so that preview edits go here while
	/// isEquip keeps comparing against the slot.
	/// </summary>
	private AccessoryData	accessory;							//!< アクセサリ
	
	/// <summary>
	/// Same arrangement as accessory. Only CustomHairColor is edited, and only in HairColor mode.
	/// </summary>
	private AppearanceData	appearance;							//!< 見た目
	
	
	/// <summary>
	/// 現在の衣類Id.
	/// </summary>
	private uint		costumeId
	{
		// Resolves the costume id that the model drawer needs. An item id is mapped through
		// CostumeData together with the character's sex, so the same item can yield different
		// costumes. An id of 0 (the None cell) yields slotPC.DefaultCostumeId instead.
		get
		{
			if( costumeItemId != 0 )
			{
				return CostumeData.GetItemCostumeId( costumeItemId, slotPC.Sex );
			}else
			{
				return slotPC.DefaultCostumeId;
			}
		}
	}
	
	
	public UIButton				DecisionButton;				//!< 決定ボタン
	private HumanModelDrawer	_modelDrawer	= null;		//!< モデル描画ハンドラ
	
	
	/// <summary>
	/// Polls every frame while the loading panel is up. The model stays disabled until the drawer
	/// reports it loaded, and is then shown and the panel removed; reloadModel and reloadAccessory
	/// are the callers that start this cycle.
	/// </summary>
	void Update()
	{
		if( isNowLoading )
		{
			if( modelDrawer != null )
			{
				if( modelDrawer.IsLoadedModel )
				{
					setEnabledModel( true );
					
					removeNowLoadingPanel();
				}
			}
		}
	}
	
	
	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize( Modes mode, SaveInfo.SlotPC slotPC, ItemData defaultItem, UseDelegate useDelegate = null, CloseDelegate closeDelegate = null )
	{
		this.mode			= mode;

		this.useDelegate	= useDelegate;
		
		this.slotPC			= slotPC;
		
		// Working copies start from what the slot wears now, so an untouched panel counts as
		// unchanged.
		this.costumeItemId	= slotPC.CostumeItemId;
		
		this.accessory		= new AccessoryData( slotPC.Accessory );
		
		this.appearance		= new AppearanceData( slotPC.Appearance );
		
		Predicate<ItemData>	pred;
		string				title;
		// Every filter drops the Charges category. Costume also drops licence items and needs
		// IsCanEquipCostume. The four accessory modes need IsCanEquipAccessory. HairColor accepts
		// any dye. An unknown mode falls through to Costume.
		switch( mode )
		{
		default:
		case Modes.Costume:
			title	= SystemTextExt.GetText( SystemText.CostumeChange );
			pred	= delegate( ItemData f )
			{
				return f.Category != ArticleCategory.Charges &&
					!ItemLabel.IsCostumeLicences( f.Id ) &&
					( f.IsCostume && slotPC.IsCanEquipCostume( f.Id ) );
			};
			break;
		case Modes.Glass:
			title	= SystemTextExt.GetText( SystemText.FitmentChange );
			pred	= delegate( ItemData f )
			{
				return f.Category != ArticleCategory.Charges &&	( f.IsGlass && slotPC.IsCanEquipAccessory( f.Id ) );
			};
			break;
		case Modes.Shoulder:
			title	= SystemTextExt.GetText( SystemText.FitmentChange );
			pred	= delegate( ItemData f )
			{
				return f.Category != ArticleCategory.Charges && ( f.IsShoulder && slotPC.IsCanEquipAccessory( f.Id ) );
			};
			break;
		case Modes.Head:
			title	= SystemTextExt.GetText( SystemText.FitmentChange );
			pred	= delegate( ItemData f )
			{
				return f.Category != ArticleCategory.Charges && ( f.IsHead && slotPC.IsCanEquipAccessory( f.Id ) );
			};
			break;
		case Modes.Hip:
			title	= SystemTextExt.GetText( SystemText.FitmentChange );
			pred	= delegate( ItemData f )
			{
				return f.Category != ArticleCategory.Charges && ( f.IsHip && slotPC.IsCanEquipAccessory( f.Id ) );
			};
			break;
		case Modes.HairColor:
			title	= SystemTextExt.GetText( SystemText.HairColorChange );
			pred	= delegate( ItemData f )
			{
				return f.Category != ArticleCategory.Charges && f.IsDye;
			};
			break;
		}
		
		// The overridden getItemList below puts a None entry in front of this list in every mode
		// except HairColor.
		Initialize( playerData.FindBagItemList( pred ), title, null, closeDelegate );
		
		setNoCellLabelText( SystemTextExt.GetText( SystemText.ItemSelectListNoCell ) );
		
		// Nothing is selected yet, so isChanged is false and the button starts disabled.
		refleshDecisionButton();
		
		
		// 初期選択
		if( cellList != null )
		{
			foreach( GameObject cellObj in cellList )
			{
				ItemListCell	cell	= cellObj.GetComponent<ItemListCell>();
				if( cell != null )
				{
					if( mode == Modes.HairColor )
					{
						cell.SetSelectedMarkLabel( SystemTextExt.GetText( SystemText.NowUse ) );
					}else
					{
						cell.SetSelectedMarkLabel( SystemTextExt.GetText( SystemText.Equipped ) );
					}
					
					
					// Only the first cell that matches the slot's current equipment becomes
					// selected. It is assigned directly rather than through SelectCell, so no
					// working field changes and no reload happens.
					if( selectCell == null )
					{
						if( isEquip( cell.Item ) == true )
						{
							selectCell		= cell;
							cell.UpdateSelectedMark();
						}
					}
				}
			}
		}
		
		
		// モデルロード
		loadModel();
	}
	
	
	/// <summary>
	/// セルに表示するアイテムリストを取得します。
	/// </summary>
	protected override List<ItemData>	getItemList()
	{
		// The None entry lets the player unequip; as the comment below says, hair colour gets no
		// such entry.
		List<ItemData>	ret	= new List<ItemData>();
		
		// カスタムヘアカラーは無しにできない
		if( mode != Modes.HairColor )
		{
			ret.Add( ItemData.None );
		}
		
		ret.AddRange( base.getItemList() );
		
		return	ret;
	}
	
	
	/// <summary>
	/// セルを選択します。
	/// </summary>
	public override void	SelectCell( ItemListCell selectCell )
	{
		// Tapping the already selected cell does nothing, which avoids a needless reload.
		if( selectCell == this.selectCell ){	return;	}
		
		base.SelectCell( selectCell );

		ItemData	data	= selectCell.Item;

		switch( mode )
		{
		case Modes.Costume:
			// Choosing None sets the item id to 0, the no-item value from the field comment. The
			// whole model reloads on every costume pick, even when the id is unchanged.
			if( data.IsExist == true )
			{
				if( data.IsCostume == true && data.Id != costumeItemId )
				{
					costumeItemId	= data.Id;
				}
			}else
			{
				costumeItemId = 0u;
			}
			
			// 再描画
			reloadModel();
			break;
		// In the four accessory modes, a picked item of the matching type replaces that one slot
		// and None clears it to 0. After that, only the accessories are reloaded and the body is
		// left as it is.
		case Modes.Glass:
			if( data.IsExist == true )
			{
				if( data.IsGlass == true && data.Id != accessory.GetCurrentEquip( AccessoryType.Glass ) )
				{
					accessory.SetEquip( AccessoryType.Glass, data.Id );
				}
			}else
			{
				accessory.SetEquip( AccessoryType.Glass, 0u );
			}
			
			// 再描画
			reloadAccessory();
			break;
		case Modes.Shoulder:
			if( data.IsExist == true )
			{
				if( data.IsShoulder == true && data.Id != accessory.GetCurrentEquip( AccessoryType.Shoulder ) )
				{
					accessory.SetEquip( AccessoryType.Shoulder, data.Id );
				}
			}else
			{
				accessory.SetEquip( AccessoryType.Shoulder, 0u );
			}
			
			// 再描画
			reloadAccessory();
			break;
		case Modes.Head:
			if( data.IsExist == true )
			{
				if( data.IsHead == true && data.Id != accessory.GetCurrentEquip( AccessoryType.Head ) )
				{
					accessory.SetEquip( AccessoryType.Head, data.Id );
				}
			}else
			{
				accessory.SetEquip( AccessoryType.Head, 0u );
			}
			
			// 再描画
			reloadAccessory();
			break;
		case Modes.Hip:
			if( data.IsExist == true )
			{
				if( data.IsHip == true && data.Id != accessory.GetCurrentEquip( AccessoryType.Hip ) )
				{
					accessory.SetEquip( AccessoryType.Hip, data.Id );
				}
			}else
			{
				accessory.SetEquip( AccessoryType.Hip, 0u );
			}
			
			// 再描画
			reloadAccessory();
			break;
		// With no None cell in this mode, the missing-item branch never occurs, and the model
		// reloads only when the dye differs from the previewed colour.
		case Modes.HairColor:
			if( data.IsExist == true )
			{
				// EffectValue carries the dye's colour value, and it is compared as a uint with
				// the previewed colour.
				if( data.EffectValue != ( uint )( appearance.CustomHairColor ) )
				{
					appearance.CustomHairColor	= ( int )( data.EffectValue );
				
					reloadModel();
				}
			}
			break;
		}
	
		
		// The list is refreshed before the button, so the selected mark and the button's enabled
		// state both reflect the new selection.
		RefleshCellList();
		
		refleshDecisionButton();
	}
	
	
	/// <summary>
	/// 今装備中のアイテムか
	/// </summary>
	private bool	isEquip( ItemData item )
	{
		// Compares against slotPC, the saved state, and never against the working copies. A
		// non-existent item passes the type test, so the None cell can match an empty slot. For
		// dyes, the comparison is between colour values rather than item ids.
		switch( mode )
		{
		case Modes.Costume:
			if( item.IsExist == false || item.IsCostume == true )
			{
				if( item.Id == slotPC.CostumeItemId )	{	return	true;	}
			}
			break;
		case Modes.Glass:
			if( item.IsExist == false || item.IsGlass == true )
			{
				if( item.Id == slotPC.GetCurrentAccessory( AccessoryType.Glass ) )	{	return	true;	}
			}
			break;
		case Modes.Shoulder:
			if( item.IsExist == false || item.IsShoulder == true )
			{
				if( item.Id == slotPC.GetCurrentAccessory( AccessoryType.Shoulder ) )	{	return	true;	}
			}
			break;
		case Modes.Head:
			if( item.IsExist == false || item.IsHead == true )
			{
				if( item.Id == slotPC.GetCurrentAccessory( AccessoryType.Head ) )	{	return	true;	}
			}
			break;
		case Modes.Hip:
			if( item.IsExist == false || item.IsHip == true )
			{
				if( item.Id == slotPC.GetCurrentAccessory( AccessoryType.Hip ) )	{	return	true;	}
			}
			break;
		case Modes.HairColor:
			if( item.IsExist == false || item.IsDye == true )
			{
				if( item.EffectValue == ( uint )( slotPC.Appearance.CustomHairColor ) )	{	return	true;	}
			}
			break;
		}
		
		return	false;
	}
	
	
	/// <summary>
	/// 変更されたか
	/// </summary>
	private bool isChanged
	{
		get
		{
			// For example, picking a different pair of glasses enables the button, and going back
			// to the pair the slot wears disables it again.
			return selectCell != null && isEquip( selectCell.Item ) == false;
		}
	}
	
	private void refleshDecisionButton()
	{
		if( DecisionButton != null )
		{
			DecisionButton.isEnabled	= isChanged;
		}
	}

	
	/// <summary>
	/// 決定ボタンを押してConfirmパネルを出します
	/// </summary>
	public void DecisionButtonClick()
	{
		// The sound plays even when nothing changed. The confirmation text uses the "use" wording
		// for dyes and the "equip" wording for other items, and a removal message when the None
		// cell is selected.
		playSE( "se_ok" );
		
		if( isChanged == true )
		{
			string	detail;
			ItemData	item	= SelectItem;
			if( item.IsExist == true )
			{
				detail	= string.Format( SystemTextExt.GetText( SystemText.CharacterSlotCostumeChangeConfirm ), item.IsDye == true ? SystemTextExt.GetText( SystemText.Use2 ) : SystemTextExt.GetText( SystemText.Equip ) );
			}else
			{
				detail	= SystemTextExt.GetText( SystemText.RemoveEquipmentConfirm );
			}
			
			// These buttons refer to the handlers below by method name on this gameObject, so
			// renaming those methods means changing these strings as well.
			Root.AddAlertPanel( AbstractRoot.AlertType.Normal, detail, new AlertPanel.ButtonParam[]{
				new AlertPanel.ButtonParam( SystemTextExt.GetText( SystemText.No ), this.gameObject, "decisionConfirmNoButtonClick", true, AtlasImage.button_foot_green ),
				new AlertPanel.ButtonParam( SystemTextExt.GetText( SystemText.Yes ), this.gameObject, "decisionConfirmYesButtonClick", true, AtlasImage.button_foot_green ),
			}, null, true );
			
			// The model stays hidden while the alert is open. No shows it again, and Yes closes
			// the panel.
			setEnabledModel( false );
		}
	}
	
	
	/// <summary>
	/// 使用確認節でYESが押されたとき
	/// </summary>
	private void decisionConfirmYesButtonClick()
	{
		playSE( "se_ok" );
		
		if( useDelegate != null )
		{
			useDelegate( selectCell.Item );
			// Cleared after the call so that a second Yes cannot apply the item twice.
			useDelegate	= null;
		}

		Close();
	}


	/// <summary>
	/// 使用確認でNOが押されたとき
	/// </summary>
	private void decisionConfirmNoButtonClick()
	{
		playSE( "se_cancel" );
		
		setEnabledModel( true );
	}
	
	
	/// <summary>
	/// モデル描画ハンドラ.
	/// </summary>
	private HumanModelDrawer	modelDrawer
	{
		get
		{
			if( _modelDrawer == null )
			{
				// Fetched once and cached. RequireComponent on the class ensures that the
				// component is present.
				_modelDrawer	= GetComponent<HumanModelDrawer>();
			}
			
			return	_modelDrawer;
		}
	}
	
	
	/// <summary>
	/// モデルをロードします.
	/// </summary>
	private void	loadModel()
	{
		if( modelDrawer != null )
		{
			// Builds the model from the working appearance, costume and accessory data. The
			// completion callback is empty; completion is detected instead by Update polling
			// IsLoadedModel.
			modelDrawer.Initialize( appearance, costumeId, accessory, slotPC.Prof.GetFaceBaseType, slotPC.Prof.GetFacePartsType, modelLoaded );
		}
	}
	
	
	/// <summary>
	/// モデルがロードされたとき.
	/// </summary>
	private void	modelLoaded( AnimalModelDrawer amd )
	{
		
	}
	
	
	/// <summary>
	/// モデルを再読み込みします.
	/// </summary>
	private void	reloadModel()
	{
		// Disable, load, then show the loading panel; Update re-enables the model when loading
		// finishes.
		setEnabledModel( false );
		
		loadModel();
		
		addNowLoadingPanel();
	}
	
	
	/// <summary>
	/// アクセサリー部分のみモデルを読み込みます.
	/// </summary>
	private void	reloadAccessory()
	{
		if( modelDrawer != null )
		{
			// Accessory placement depends on the current costume's master record. If no record
			// exists for costumeId, nothing is loaded and no loading panel is added.
			MasterCostume	costume	= Master.GetCostumeRecord( costumeId );
			if( costume != null )
			{
				modelDrawer.LoadAccessoryModel( costume, accessory );
				
				addNowLoadingPanel();
			}
		}
	}
	
	
	/// <summary>
	/// モデルの有効/無効
	/// </summary>
	private void	setEnabledModel( bool enabled )
	{
		if( modelDrawer != null )
		{
			modelDrawer.enabled	= enabled;
		}
	}
}
