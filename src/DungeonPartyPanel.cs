/*
 * Hosts the two party tabs, Make and Join, and owns the step before departure. The make panel
 * calls OpenConfirmPanel with its member array, and the confirm panel's start button leads to
 * ConfirmStartButtonClick and then startDungeon. startDungeon checks and charges StartDungeonCost
 * in skip counts, which is zero here unless a subclass overrides it. It then starts through the
 * current tab's panel, falls back to the make panel when joining fails, and closes. Closing
 * without starting sends the player back to the dungeon entrance.
 */
using UnityEngine;

/// <summary>
/// DungeonParty panel.
/// </summary>
[RequireComponent( typeof(ToggleController) )]
public class DungeonPartyPanel : AbstractPanel
{
	#region Define
	/// <summary>
	/// Chosen by the tab buttons; it decides which child panel starts the dungeon.
	/// </summary>
	protected enum Mode
	{
		Make,	// なかまをさそう
		Join,	// つれていってもらう
	}
	#endregion

	#region SerializeField
	//--------------------------------------------------
	// ダンジョンパーティー作りパネル
	//--------------------------------------------------
	public DungeonPartyMakePanel MakePanel;
	//--------------------------------------------------
	// ダンジョンパーティーjoinパネル
	//--------------------------------------------------
	public DungeonPartyJoinPanel JoinPanel;
	#endregion

	#region Variables
	//------------------------------------------------------------------
	protected DungeonPartyPanel.Mode currentMode;
	//------------------------------------------------------------------
	private DungeonPartyConfirmPanel confirmPanel; // 出発前の確認
	private GameObject profilePanel; // プロフィール表示
	/// <summary>
	/// MakePanel polls this to know when to resume auto invitation.
	/// </summary>
	public bool IsShowConfirmPanel { get { return confirmPanel != null; } }
	//------------------------------------------------------------------
	protected AnimalData[] selectedMembers; // 一時確定用
	#endregion

	#region Controller
	protected DungeonController controller { get { return DungeonController.Instance; } }
	#endregion

	#region Main
	//
	public virtual void Initialize()
	{
		// Common parts are added before base initialization; the panel always opens on the Make
		// tab.
		addCommonParts( SystemTextExt.GetText( SystemText.TitleDungeonPartyMake ), true, true );
		base.initialize();
		// 現在モード
		currentMode = Mode.Make;
		//--------------------------------------------------
		// チュートリアル
		var area = playerData.NowArea;
		// Only the second and third dungeon areas show a first-visit tutorial; other areas show
		// none.
		switch( area )
		{
		case AreaName.dungeon_2_k:
		case AreaName.dungeon_2_m:
		case AreaName.dungeon_2_s:
			WorldData.TutorialInfo.Panel( playerData, TutorialData.ID.FirstDungeon2, null, true );
			break;
		case AreaName.dungeon_3_k:
		case AreaName.dungeon_3_m:
		case AreaName.dungeon_3_s:
			WorldData.TutorialInfo.Panel( playerData, TutorialData.ID.FirstDungeon3, null, true );
			break;
		}
	}
	public override void CloseButtonClick()
	{
		// ダンジョン前にもどす
		controller.ReturnEntranceArea( true );
		base.CloseButtonClick();
	}
	//------------------------------------------------------------------
	public void Tab1ButtonClick()
	{
		currentMode = Mode.Make;
		playSE( "se_tab" );
	}
	public void Tab2ButtonClick()
	{
		currentMode = Mode.Join;
		playSE( "se_tab" );
	}
	//------------------------------------------------------------------
	public void OpenProfilePanel( AnimalData data )
	{
		// データが無い時と出ている時は出さない
		if( ( data != null ) && ( profilePanel == null ) )
		{
			HumanData human = data.GetHuman;
			// 人間ならプロフィールを出す
			if( human != null )
			{
				// スロットキャラ
				if( human.IsWrapSlotPC )
				{
					// The player's own slot character gets Normal mode and other slot characters
					// get LimitedEvent; closing either refreshes the confirm panel's weapon info.
					CharacterSlotProfilePanel.Modes mode;
					if( human.IsPlayer ){ mode = CharacterSlotProfilePanel.Modes.Normal; }
					else { mode = CharacterSlotProfilePanel.Modes.LimitedEvent; }
					profilePanel = Root.AddCharacterSlotProfilePanel( mode, human.WrapSlotPC, human.WrapSlotNo, null, null, slotProfileClosed );
				}
				// 通常プロフィール
				else{ profilePanel = Root.AddProfilePanel( human, null, null ); }
			}
			// IMU
			else if( data.IsImu ){ profilePanel = Root.AddProfilePanel( data, null, null ); }
		}
	}
	private void slotProfileClosed()
	{
		// 確認パネルがあったら更新する
		if( confirmPanel != null ){ confirmPanel.RefleshWeaponInfo(); }
	}
	//------------------------------------------------------------------
	/// <summary>
	/// 編成完了
	/// </summary>
	public void OpenConfirmPanel( AnimalData[] members )
	{
		// Calls made while a confirm panel exists are ignored, so repeated start clicks do not
		// stack panels. The stored array is the make panel's live array.
		if( confirmPanel == null )
		{
			selectedMembers = members;
			// The last argument tells the confirm panel whether a cost will be charged.
			GameObject go = Root.AddDungeonPartyConfirmPanel( this, members, StartDungeonCost > 0 );
			if( go != null ){ confirmPanel = go.GetComponent<DungeonPartyConfirmPanel>(); }
		}
	}
	/// <summary>
	/// 出発
	/// </summary>
	public virtual void ConfirmStartButtonClick()
	{
		// The isClosed check stops a second start once the panel has closed.
		if( !isClosed ){ startDungeon(); }
	}

	//
	public virtual int StartDungeonCost{ get { return 0; } }
	//
	public bool IsCanStartDungeon{ get { return ( StartDungeonCost <= WorldData.GetLeftSkipCount ); } }

	protected void startDungeon()
	{
		// When the cost cannot be paid, nothing happens and the panel stays open.
		if( IsCanStartDungeon )
		{
			int cost = StartDungeonCost;
			// The cost is deducted before either child panel tries to start.
			if( cost > 0 ){ WorldData.DecSkipCount( cost ); }
			switch( currentMode )
			{
			case Mode.Make:
				if( MakePanel != null ){ MakePanel.StartDungeon(); }
				break;
			case Mode.Join:
				if( JoinPanel != null )
				{
					// A failed join falls back to starting the party built on the Make tab.
					if( !JoinPanel.StartDungeon() )
					{
						// JOINができなかった、編成モードで起動してみる
						if( MakePanel != null ){ MakePanel.StartDungeon(); }
					}
				}
				break;
			}
			// The held item is removed and the panel closed after any start attempt in either
			// mode.
			playerData.RemoveHandItem( true );// 手持ち廃止
			Close();
		}
	}
	//
	protected int npcWrapMemberCount
	{
		get
		{
			// Counts slot characters among the selected members other than the player; for
			// example, [player, slot character, plain human, null] gives 1.
			int num = 0;
			if( selectedMembers != null )
			{
				for( int i = 0 ; i < selectedMembers.Length ; i++ )
				{
					AnimalData member = selectedMembers[i];
					if( member != null ){ if( !member.IsPlayer ) { if( member.IsWrapSlotPC ) { num++; } } }
				}
			}
			return num;
		}
	}
	#endregion
}
