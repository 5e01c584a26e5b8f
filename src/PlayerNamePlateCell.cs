/*
 * Name plate for the manually controlled human that rebuilds an event menu every frame while its
 * view is shown. showEventMenu fills up to four zone action buttons. It makes one button per
 * distinct tag among the zones the human stays in that pass isActiveZoneAction. It then switches
 * the near action buttons on from the targets reported by the PlayerNearCollider under the human.
 * Each zone button slot records its zone offset in zoneIndex, and the click handlers use it to
 * fetch the zone again and either act on it or show its description.
 */
using UnityEngine;

using System.Collections.Generic;

public class PlayerNamePlateCell : NamePlateCell
{
	public UIGrid EventMenuGrid;

	private HumanData humanData { get { return data == null ? null : data.GetHuman; } }
	protected Human human { get { HumanData hd = humanData; return hd == null ? null : hd.HumanObject; } }

	private const float			ActiveTargetMenuDistance	= 4.0f;

	private const int			zoneActionButtonMax	= 4;

	public UIButton[]			ZoneActionButtons	= new UIButton[zoneActionButtonMax];
	private UILabel[]			zoneActionLabels	= new UILabel[zoneActionButtonMax];
	private WorldData.Tag[]		zoneActionTags		= new WorldData.Tag[zoneActionButtonMax];
	/// <summary>
	/// Maps each zone button slot to the stay-zone offset later passed to GetStayZone.
	/// </summary>
	private int[]				zoneIndex			= new int[zoneActionButtonMax];

	public enum NearActionType : int
	{
		Milking = 0,
		Brushing,
		Shearing,
		Talk,
	}
	/// <summary>
	/// Indexed by NearActionType value, so slot 0 is Milking through slot 3 Talk.
	/// </summary>
	public UIButton[]			NearActionButtons = new UIButton[EnumUtility.Length<NearActionType>()];

	private PlayerNearCollider	_nearCollider;

	void Update()
	{
		if( data.ViewObject == null || !data.IsView )
			return;

		updateNamePlate( false );
		showEventMenu();
	}

	public override void Initialize( AnimalData data )
	{
		base.Initialize( data );

		NGUIUtility.UIGridCustomSortByNameDesc( EventMenuGrid );

		for( int i = 0; i < zoneActionButtonMax; i++ )
		{
			UIButton btn = ZoneActionButtons[i];
			if( btn != null )
				zoneActionLabels[i] = btn.GetComponentInChildren<UILabel>();
		}

		hideEventMenu();
	}

	protected override bool isEnableButtons { get { return ( base.isEnableButtons && !WorldData.IsPauseWorld ); } }

	private void showEventMenu()
	{
		// Since && binds tighter than ||, the first clause hides the menu only when the human is
		// neither in a zone nor near a target.
		if( !human.IsStayZone() && !isNearTarget || human.IsStandingAnimation || !humanData.IsManual || WorldData.IsPauseWorld )
		{
			hideEventMenu();
			return;
		}

		initActionTag();

		int stayZoneCount = human.GetZoneCount();

		List<WorldData.Tag>	tags = new List<WorldData.Tag>();

		for( int zoneOffset = 0; zoneOffset < stayZoneCount; zoneOffset++ )
		{
			Zone zone = human.GetStayZone( zoneOffset );
			if( zone != null )
			{
				if( !isActiveZoneAction( zone ) )
					continue;

				// One button per tag: when two zones share a tag, only the first gets a button.
				if( tags.Contains( zone.Tag ) )
					continue;

				// The next free slot equals the number of buttons filled so far, so slots fill 0,
				// 1, 2, 3 in order.
				int			buttonIndex	= tags.Count;
				UIButton	button		= ZoneActionButtons[buttonIndex];

				// A possible action shows its action name on the action_1 sprite; otherwise the
				// zone name appears on action_2.
				if( human.IsCanZoneAction( zone ) )
				{
					zoneActionLabels[buttonIndex].text	= zone.GetActionName( humanData );
					button.normalSprite					= AtlasImage.action_1.ToString();
				}
				else
				{
					zoneActionLabels[buttonIndex].text	= zone.ZoneName;
					button.normalSprite					= AtlasImage.action_2.ToString();
				}

				zoneIndex[buttonIndex]					= zoneOffset;

				// The grid sorts by name descending, so these names set the buttons' order.
				button.name = buttonIndex.ToString();
				if( !button.gameObject.activeSelf )
					button.gameObject.SetActive( true );

				tags.Add( zone.Tag );

				if( tags.Count >= zoneActionButtonMax )
					break;
			}
		}

		int buttonSum = tags.Count;

		// Hides the slots past the last one filled.
		for( int buttonIndex = tags.Count; buttonIndex < zoneActionButtonMax; buttonIndex++ )
		{
			UIButton	button		= ZoneActionButtons[buttonIndex];
			if( button != null )
			{
				if( button.gameObject.activeSelf )
					button.gameObject.SetActive( false );
			}
		}

		for( int i = 0; i < NearActionButtons.Length; i++ )
		{
			UIButton	button = NearActionButtons[i];
			if( button != null )
			{
				bool	active = false;

				if( isNearTarget )
				{
					switch( (NearActionType)i )
					{
					case NearActionType.Talk:		active = ( TalkTarget		!= null );	break;
					case NearActionType.Shearing:	active = ( nearCollider.ShearingTarget	!= null );	break;
					case NearActionType.Brushing:	active = ( nearCollider.BrushingTarget	!= null );	break;
					case NearActionType.Milking:	active = ( nearCollider.MilkingTarget	!= null );	break;
					}
				}

				button.gameObject.SetActive( active );

				if( active )
				{
					// Near buttons are numbered after the zone buttons; with two zone buttons,
					// buttonSum starts at 2, so the first active near button is named 3.
					++buttonSum;

					button.name = buttonSum.ToString();
				}
			}
		}

		if( buttonSum > 0 )
		{
			// Toggling the grid object and calling Reposition lays out the buttons shown this
			// frame; with none shown, the grid is left as is.
			EventMenuGrid.gameObject.SetActive( false );
			EventMenuGrid.gameObject.SetActive( true );
			EventMenuGrid.Reposition();
		}
	}

	private void hideEventMenu()
	{
		for( int buttonIndex = 0; buttonIndex < ZoneActionButtons.Length; buttonIndex++ )
		{
			UIButton	button = ZoneActionButtons[buttonIndex];
			if( button != null )
			{
				button.gameObject.SetActive( false );
			}
		}

		for( int i = 0; i < NearActionButtons.Length; i++ )
		{
			UIButton	button = NearActionButtons[i];
			if( button != null )
			{
				button.gameObject.SetActive( false );
			}
		}
	}

	private void initActionTag()
	{
		for( int i = 0; i < zoneActionTags.Length; i++ )
		{
			zoneActionTags[i] = WorldData.Tag.Untagged;
		}
	}

	private bool containsActionTag( WorldData.Tag tag )
	{
		for( int i = 0; i < zoneActionTags.Length; i++ )
		{
			if( zoneActionTags[i] == tag )
				return true;
		}
		return false;
	}

	private bool isActiveZoneAction( Zone zone )
	{
		if( zone != null )
		{
			WorldData.Tag	zoneTag	= zone.Tag;

			// Exit and entrance zones never get a button, and tags that are not zone tags fall
			// through to false.
			if( WorldData.IsExitTag( zoneTag ) || WorldData.IsEntranceTag( zoneTag ) )
			{
				return false;
			}
			else if( WorldData.IsZoneTag( zoneTag ) )
			{
				switch( zoneTag )
				{
				case WorldData.Tag.DropItem:
					// Dropped items are offered only while the human is standing.
					return humanData.IsStanding;

				case WorldData.Tag.Farm:
				case WorldData.Tag.Counter:
				case WorldData.Tag.Cabinet:
				case WorldData.Tag.DateSpot:

				case WorldData.Tag.ImuBed:
				case WorldData.Tag.TavernKitchen:
					return false;

				case WorldData.Tag.Chair:
					// Chair and bed need the human not already sitting or sleeping, and no
					// character staying in the zone.
					return ( !humanData.IsSitting && !zone.IsStayCharacter );

				case WorldData.Tag.Bed:
					return ( !humanData.IsSleeping && !zone.IsStayCharacter );

				case WorldData.Tag.Table:
					// A table is offered only when it yields an action name for this human.
					return ( zone.GetActionName( humanData ) != null );

				case WorldData.Tag.FightGacha:
					// Offered only when master item record 4810 exists.
					MasterItem record4810 = Master.GetItemRecord( 4810 );
					return record4810 != null;
				case WorldData.Tag.InteriorWall:
				case WorldData.Tag.InteriorPlant:
				case WorldData.Tag.InteriorWindow:
				case WorldData.Tag.InteriorMantlepiece:
				case WorldData.Tag.InteriorTabletop:
					return humanData.IsStanding;
				}
				return true;
			}
		}

		return false;
	}

	private void zoneAction( Zone zone )
	{
		if( zone != null )
		{
			// When the action cannot run, the zone's description is shown in an alert instead;
			// nothing is shown if the description is empty.
			if( human.IsCanZoneAction( zone ) )
			{
				human.ZoneAction( zone );
				return;
			}

			string description = zone.Description;
			string option = zone.Option;

			if( !string.IsNullOrEmpty( description ) )
			{
				List<AlertPanel.ButtonParam> buttonParams = new List<AlertPanel.ButtonParam>();
				buttonParams.Add( new AlertPanel.ButtonParam( SystemText.Close.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green ) );
				// A zone whose option is exactly Charges also gets a shop button, handled by
				// helpChargesButtonClick.
				if( option != null && option.Equals( "Charges" ) )
				{
					buttonParams.Add( new AlertPanel.ButtonParam( SystemText.Shop.GetText(), gameObject, "helpChargesButtonClick", true, AtlasImage.button_foot_red ) );
				}

				Root.AddAlertPanel( AbstractRoot.AlertType.Normal, description, buttonParams.ToArray(), zone.ZoneName, true );

				playSE( "se_help" );
			}
		}
	}

	private void helpChargesButtonClick()
	{
		playSE( "se_ok" );
		Root.AddShopPanel( 100, null );
	}

	public void ZoneActionButton1Click()
	{
		if( isEnableButtons )
		{
			// Slot 0's zone offset; the zone is looked up again at click time rather than stored.
			int	index = zoneIndex[0];

			if( index >= 0 )
			{
				zoneAction( human.GetStayZone( index ) );
			}
		}
	}
	public void ZoneActionButton2Click()
	{
		if( isEnableButtons )
		{
			int	index = zoneIndex[1];

			if( index >= 0 )
			{
				zoneAction( human.GetStayZone( index ) );
			}
		}
	}
	public void ZoneActionButton3Click()
	{
		if( isEnableButtons )
		{
			int	index = zoneIndex[2];

			if( index >= 0 )
			{
				zoneAction( human.GetStayZone( index ) );
			}
		}
	}
	public void ZoneActionButton4Click()
	{
		if( isEnableButtons )
		{
			int	index = zoneIndex[3];

			if( index >= 0 )
			{
				zoneAction( human.GetStayZone( index ) );
			}
		}
	}

	private PlayerNearCollider nearCollider
	{
		get
		{
			// Found lazily among the human's children and cached once found.
			if( _nearCollider == null && human != null )
				_nearCollider = human.gameObject.GetComponentInChildren<PlayerNearCollider>();
			return _nearCollider;
		}
	}
	private bool isNearTarget { get { return ( nearCollider != null && nearCollider.IsTarget ); } }

	public Animal TalkTarget	{ get { return ( nearCollider != null ) ? ( nearCollider.TalkTarget ) : ( null ); } }

	public void TalkButtonClick()
	{
		if( isEnableButtons )
		{
			Animal	target = TalkTarget;
			if( target != null )
			{
				// Opens a talk panel between the player's data and the target's data.
				areaRoot.AddTalkPanel( WorldData.PlayerData, target.Data );
			}
		}
	}

	public void ShearingButtonClick()
	{
		if( isEnableButtons )
		{
			Mofu	target = nearCollider.ShearingTarget;
			if( target != null )
			{
				human.StartShearing( target );
			}
		}
	}

	public void BrushingButtonClick()
	{
		if( isEnableButtons )
		{
			Lada target = nearCollider.BrushingTarget;
			if( target != null )
			{
				human.StartBrushing( target );
			}
		}
	}

	public void MilkingButtonClick()
	{
		if( isEnableButtons )
		{
			Lada target = nearCollider.MilkingTarget;
			if( target != null )
			{
				human.StartMilking( target );
			}
		}
	}
}
