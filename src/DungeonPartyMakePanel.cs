/*
 * Builds the dungeon party of up to four slots: slot 0 is the player, slots 1 and 2 take humans,
 * and slot 3 takes an IMU-type animal. getWaitList builds the candidate list once and caches it in
 * waits. createCellList copies that list, drops current members, fills the scroll cells and
 * redraws the party cells. Invitations run through InvitationMember, then addMember, then
 * RefleshCellList. Removals run through RemoveMember. StartButtonClick hands the live partyMembers
 * array to the parent panel's confirm step, and the parent later calls StartDungeon to register
 * the party. When the player arrived with a dungeon leader, Update invites at most one of that
 * leader's team per second while autoAddEnable is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//=============================================================================
/// <summary>
/// ダンジョンパーティー編成パネル
/// </summary>
//=============================================================================
public class DungeonPartyMakePanel : AbstractListPanel
{
	#region Define
	#endregion

	#region SerializeField
	#endregion

	#region Variables
	// 親
	public DungeonPartyPanel ParentPanel;
	// パーティーメンバー
	private AnimalData[] partyMembers = new AnimalData[4];
	// パーティーメンバーセル
	public DungeonPartyMakeListCell[] PartyCells = new DungeonPartyMakeListCell[4];
	// 外部出力
	public AnimalData[] PartyMembers
	{
		// Returns the backing array itself, so the confirm panel sees any later change to the
		// slots.
		get { return partyMembers; }
	}
	/// <summary>
	/// Matches by AnimalId across all four slots, so a different object for the same animal still
	/// counts; a null ad gives false.
	/// </summary>
	public bool IsPartyMember( AnimalData ad )
	{
		if( ad != null )
		{
			for( int i = 0 ; i < partyMembers.Length ; i++ )
			{
				if( isEqualMember( ad, i ) )
				{
					return true;
				}
			}
		}
		return false;
	}
	//--------------------------------------------------
	private float waitTimer;
	/// <summary>
	/// Cleared when the start button or a profile is opened, and set again by OnEnable or by Update
	/// once the parent has no confirm panel.
	/// </summary>
	private bool autoAddEnable = true;
	/// <summary>
	/// Read from the player in OnEnable; while false, Update returns at once and no auto invitation
	/// happens.
	/// </summary>
	private bool isArrivedWith;
	// 自動追加で断られたキャラ（有効化ごとにリセット）
	private List<HumanData> refusedMembers = new List<HumanData>();
	// プロフィール表示
	private GameObject profilePanel;
	#endregion

	#region Mono
	//------------------------------------------------------------------
	/// @brief	OnEnable
	/// @param	なし
	/// @retval	なし
	//------------------------------------------------------------------
	private void OnEnable(){
		// With no DungeonController instance the panel skips all setup. The first enable builds
		// the screen, and later enables only rebuild the cells.
		if( controller != null )
		{
			// 初期化されてなければ画面を作る
			if( !isInitialize ){ initialize(); createCellList(); refleshScrollView(); }
			else { RefleshCellList(); }
			// 初期化
			autoAddEnable = true;
			waitTimer = 0f;
			// Characters refused earlier are asked again after each re-enable.
			refusedMembers.Clear();
			isArrivedWith = WorldData.PlayerData.IsArrivedWithDungeon;
			// 説明文
			setNoCellLabelText( SystemTextExt.GetText( SystemText.DungeonPartyMakeNoCell ) );
		}
	}
	//------------------------------------------------------------------
	/// @brief	Update
	/// @param	なし
	/// @retval	なし
	//------------------------------------------------------------------
	private void Update()
	{
		if( !isArrivedWith ){ return; }
		// 自動追加
		if( autoAddEnable )
		{
			// 一定時間ごとにすすめる
			waitTimer += Time.deltaTime;
			// At 60 fps, deltaTime is about 0.0167, so this passes after about 61 frames; the
			// timer is then reset to zero and the overshoot is dropped.
			if( waitTimer > 1.0f )
			{
				waitTimer = 0f;

				HumanData pd = WorldData.PlayerData;
				// The leader is the player when the player leads, or the player's leader when the
				// player is a member; otherwise nothing is invited.
				HumanData leader = null;
				// 自らリーダーなら
				if( pd.IsDungeonLeader ){ leader = pd; }
				// 他者のリーダーに属しているなら
				else if( pd.IsDungeonMember && ( pd.DungeonLeader != null ) ){ leader = pd.DungeonLeader; }

				if( leader != null )
				{
					List<HumanData> members = leader.TeamDungeons;
					if( ( members != null ) && ( members.Count > 0 ) )
					{
						// パーティリーダーもリストに突っ込む
						members.Insert( 0, leader );
						// パーティーメンバーじゃないなら「お誘い」
						foreach( HumanData chara in members )
						{
							// Skips the player, current members and anyone already refused, then
							// tries the first remaining character and stops, so each tick invites
							// one character at most.
							if( chara.IsPlayer ){ continue; }
							if( IsPartyMember( chara ) ){ continue; }
							if( refusedMembers.Contains( chara ) ){ continue; }
	
							// A character is marked refused only when the invitation failed even
							// though a free slot for them exists; a failure caused by full slots
							// is retried on a later tick.
							if( !InvitationMember( chara ) && IsAddMember( chara ) ){ refusedMembers.Add( chara ); }
							break; // 一人だけ
						}
					}
				}
			}
		}
		// 確認パネルが閉じていたら自動追加を再開する
		else{ if( ParentPanel.IsShowConfirmPanel == false ){ autoAddEnable = true; } }
	}
	#endregion

	#region Controller
	/// <summary>
	/// The singleton is read on every access, so a null result in OnEnable skips setup.
	/// </summary>
	protected DungeonController controller{ get { return DungeonController.Instance; } }
	#endregion

	#region public
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void initialize()
	{
		MasterDungeon record = Master.GetDungeonRecord( playerData.NowArea );
		// True only when the area has a dungeon record with the Invittes license. This flag
		// chooses the candidate source in getWaitList and the extra refusals in InvitationMember,
		// so it must be set before createCellList runs.
		InvittesMode = ( record != null ) && ( record.License == DungeonLicense.Invittes );
		// リーダー
		setMember( playerData, 0 );
		// In this class, only this line writes slot 0; addMember and RemoveMember touch slots 1 to
		// 3 only.
		PartyCells[0].Initialize( this, playerData, 0 );
		// 説明文
		setNoCellLabelText( SystemTextExt.GetText( SystemText.DungeonPartyMakeNoCell ) );
		// 初期化状態
		IsInitializedDepth = true;
		base.initialize();
	}
	protected override void addMaskCollider(){}
	//------------------------------

	//--------------------------------------------------
	// 待機間引き
	//--------------------------------------------------
	private bool InvittesMode;
	/// <summary>
	/// Filled once by getWaitList and never cleared here, so the candidates stay fixed for the life
	/// of the panel.
	/// </summary>
	protected List<AnimalData> waits;
	protected virtual List<AnimalData> getWaitList()
	{
		if( waits == null )
		{
			// エリア別の対象リスト〜フィルタリング
			MasterDungeon masterDungeon = Master.GetDungeonRecord( playerData.NowArea );
			// In Invittes mode, the candidates are family who can enter dungeons and friends who
			// are human, can enter, and pass IsOverGoodFriend. Contains checks keep duplicates
			// out.
			if( InvittesMode )
			{
				// フィルタリング対象は家族と仲良しの友達
				waits = new List<AnimalData>();
				List<HumanData> family = playerData.ListFamily;
				if( family != null )
				{
					foreach( HumanData info in family )
					{
						if( info != null ){ if( info.IsCanDungeon ){ if( !waits.Contains( info ) ){ waits.Add( info ); } } }
					}
				}
				if( playerData.ListFriends != null )
				{
					for( int i = 0 ; i < playerData.ListFriends.Length ; i++ )
					{
						AnimalData info = playerData.ListFriends[i].Data;
						if( info != null ){ if( info.IsCanDungeon && info.IsHuman ){ if( playerData.ListFriends[i].IsOverGoodFriend ){ if( !waits.Contains( info ) ){ waits.Add( info ); } } } }
					}
				}
			}
			else
			{
				// 通常フィルタリング
				waits = WorldData.GetDungeonWaitFreeAnimals( controller.CurrentArea );
			}
			// 自分以外
			waits.Remove( playerData );

			//--------------------------------------------------
			// 追加（自分のIMSも選択できるように）
			//--------------------------------------------------
			List<AnimalData> imuInfos = new List<AnimalData>();
			// Every dungeon-capable IMU the player owns is added in both modes, skipping any
			// already listed.
			foreach( AnimalData cd in WorldData.DictAnimals.Values ){ if( cd.IsCanDungeon && cd.IsImu && ( cd.GetImu.IsOwner( playerData ) ) ){ imuInfos.Add( cd ); } }
			if( imuInfos != null )
			{
				foreach( AnimalData ai in imuInfos )
				{
					if( !waits.Contains( ai ) ) { waits.Add( ai ); }
				}
			}
		}
		return waits;
	}
	/// <summary>
	/// リスト
	/// </summary>
	protected override void createCellList()
	{
		// Works on a copy, so removing members below leaves the cached list unchanged.
		List<AnimalData> waits = new List<AnimalData>( getWaitList() );
		//--------------------------------------------------
		// 編成済みは除外
		//--------------------------------------------------
		if( ( waits != null ) && ( waits.Count > 0 ) )
		{
			// Slot 0 is skipped because the player was already taken out of the list in
			// getWaitList.
			for( int i = 1 ; i < 4 ; i++ )
			{
				AnimalData ad = getMember( i );
				if( ad != null ){ waits.Remove( ad ); }
			}
			// セル生成
			for( int i = 0 ; i < waits.Count ; i++ )
			{
				AnimalData ai = waits[i];
				if( ai != null )
				{
					if( !IsPartyMember( ai ) )
					{
						// Cells are reused by list index and created only when none exists at that
						// index; the count is then passed to removeOverCells.
						GameObject go = getCell( i );
						if( go == null ) { go = createCell(); }
						if( go != null )
						{
							DungeonPartyMakeListCell cell = go.GetComponent<DungeonPartyMakeListCell>();
							if( cell != null ){ cell.Initialize( this, ai, i ); }
						}
					}
				}
			}
			removeOverCells( waits.Count );
		}
		else{ destroyCellList(); }
		//--------------------------------------------------
		updateNoCellLabel();
		//--------------------------------------------------
		// メンバーセル表示
		for( int i = 1 ; i < 4 ; i++ )
		{
			// Guards against a PartyCells array shorter than four; empty slots are initialized
			// with a null member.
			DungeonPartyMakeListCell cell = PartyCells.Length <= i ? null : PartyCells[i];
			if( cell != null ){ cell.Initialize( this, getMember( i ), i ); }
		}
	}
	/// <summary>
	/// 外部からのリフレッシュ
	/// </summary>
	public override void RefleshCellList()
	{
		createCellList();
		refleshScrollView();
	}
	/// <summary>
	/// 武器リフレッシュ
	/// </summary>
	public void RefleshWeaponIcon()
	{
		// Refreshes the list cells and all four party cells, including the player's cell 0.
		if( cellList != null )
		{
			foreach( GameObject go in cellList )
			{
				if( go != null )
				{
					DungeonPartyMakeListCell cell = go.GetComponent<DungeonPartyMakeListCell>();
					if( cell != null ){ cell.RefleshWeaponIcon(); }
				}
			}
		}
		for( int i = 0 ; i < 4 ; i++ )
		{
			DungeonPartyMakeListCell cell = PartyCells.Length <= i ? null : PartyCells[i];
			if( cell != null ){ cell.RefleshWeaponIcon(); }
		}
	}
	/// <summary>
	/// ProfilePanelを表示する
	/// </summary>
	/// <param name="data">Data.</param>
	public void OpenProfilePanel( AnimalData data )
	{
		// データが無い時と出ている時は出さない
		if( ( data != null ) && ( profilePanel == null ) )
		{
			// Opening a profile pauses auto invitation; Update resumes it on a later frame when
			// the parent shows no confirm panel.
			autoAddEnable = false;
			HumanData human = data.GetHuman;
			// 人間ならプロフィールを出す
			if( human != null )
			{
				// スロットキャラ用のプロフィールを表示する
				if( human.IsWrapSlotPC )
				{
					// The player's slot character opens in Normal mode. Current members open
					// without a decision callback. Other characters get slotProfileDesision so the
					// profile can invite them, and closing refreshes the weapon icons.
					if( human.IsPlayer ){ profilePanel = Root.AddCharacterSlotProfilePanel( CharacterSlotProfilePanel.Modes.Normal, human.WrapSlotPC, human.WrapSlotNo, null, null, null ); }
					// この状況でスロットキャラをクリックした場合は、招待系ボタン無しで出す
					else if( IsPartyMember( data ) ){ profilePanel = Root.AddCharacterSlotProfilePanel( CharacterSlotProfilePanel.Modes.LimitedEvent, human.WrapSlotPC, human.WrapSlotNo, null, null, slotProfileClosed ); }
					else{ profilePanel = Root.AddCharacterSlotProfilePanel( CharacterSlotProfilePanel.Modes.LimitedEvent, human.WrapSlotPC, human.WrapSlotNo, null, slotProfileDesision, slotProfileClosed ); }
				}
				// 通常プロフィール
				else{ profilePanel = Root.AddProfilePanel( human, null, null ); }
			}
			// IMU
			else if( data.IsImu ){ profilePanel = Root.AddProfilePanel( data, null, null ); }
		}
	}
	private void slotProfileDesision( int slotNo )
	{
		// Slot numbers of zero or below are ignored; the invitation result is discarded.
		if( 0 < slotNo )
		{
			HumanData human = WorldData.SaveData.GetSlotWrapHuman( slotNo );
			if( human != null ){ InvitationMember( human ); }
		}
	}
	private void slotProfileClosed()
	{
		// 武器出しなおし
		RefleshWeaponIcon();
	}
	//------------------------------

	//--------------------------------------------------
	// 出かける
	//--------------------------------------------------
	/// <summary>
	/// 出かける
	/// </summary>
	public void StartButtonClick()
	{
		playSE( "se_ok" );
		// Auto invitation stops so no member is added while the confirm panel is open.
		autoAddEnable = false;
		ParentPanel.OpenConfirmPanel( partyMembers );
	}
	//------------------------------

	//--------------------------------------------------
	// メンバー
	//--------------------------------------------------
	private AnimalData getMember( int offset )
	{
		// An out-of-range offset reads as null; setMember ignores it in the same way.
		if( ( partyMembers != null ) && ( partyMembers.Length > offset ) ){ return partyMembers[offset]; }
		return null;
	}
	private void setMember( AnimalData ad, int offset )
	{
		if( ( partyMembers != null ) && ( partyMembers.Length > offset ) ){ partyMembers[offset] = ad; }
	}
	private bool isEqualMember( AnimalData chk, int offset )
	{
		AnimalData ad = getMember( offset );
		// An empty slot never matches. chk is dereferenced only when the slot is filled, and
		// callers pass non-null values.
		return ( ad != null ) && ( ad.AnimalId == chk.AnimalId );
	}
	//------------------------------
	public virtual bool InvitationMember( AnimalData ad )
	{
		// In Invittes mode, a character already in a dungeon, or a human with a schedule
		// reservation or home restraint, is refused with an alert and false. An IMU without
		// premium opens the premium panel and gives false. Otherwise the result depends on finding
		// a free slot.
		if( InvittesMode )
		{		
			string msg = null;
			if( ad.IsDungeon )
			{
				msg = string.Format( SystemTextExt.GetText( SystemText.LimitedEventDungeonCannotInvite ), ad.FullName );
			}
			else
			{
				HumanData human = ad.GetHuman;
				if( human != null ){ if( GameSystem.Instance.ScheduleManager.TestReserve( human, AreaName.unknown ) || human.IsHomeRestraint ) { msg = string.Format( SystemTextExt.GetText( SystemText.LimitedEventDungeonCannotInvite ), ad.FullName ); } }
			}
			if( msg != null )
			{
				Root.AddAlertPanel( AbstractRoot.AlertType.Normal, msg,
					new AlertPanel.ButtonParam( SystemTextExt.GetText( SystemText.OK ), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green ),
					null, true );
				return false;
			}
		}
		if( ad.IsImu && !PremiumData.IsPremium )
		{
			Root.AddPremiumPanel( PremiumPanel.Mode.Induction, null );
			return false;
		}
		if( addMember( ad, false ) )
		{
			RefleshCellList();
			return true;
		}
		return false;
	}
	/// <summary>
	/// Dry run of addMember: reports whether a slot is free without changing the party.
	/// </summary>
	public bool IsAddMember( AnimalData ad ){ return addMember( ad, true ); }
	/// <summary>
	/// Humans take the first empty slot of 1 and 2, and IMUs take only slot 3. For example, with
	/// slot 1 filled and slot 2 empty, a human lands in slot 2; with both filled it returns false.
	/// A null ad, or one that is neither human nor IMU, is rejected.
	/// </summary>
	private bool addMember( AnimalData ad, bool test )
	{
		if( ad != null )
		{
			if( ad.IsHuman )
			{
				// プレイヤーが0番目、3番目は後々IMS用なので、１番目と２番目を
				for (int i = 1; i < 3; i++) {
					if (getMember (i) == null) {
						if (!test) {
							setMember (ad, i);
						}
						return true;
					}
				}
			}
			else if( ad.IsImu )
			{
				// IMSは3番目
				if( getMember( 3 ) == null ){ if( !test ){ setMember( ad, 3 ); } return true; }
			}
		}
		return false;
	}
	/// <summary>
	/// Clears the slot whose AnimalId matches and rebuilds the list; it returns false when the
	/// animal is not in a slot it could occupy.
	/// </summary>
	public bool RemoveMember( AnimalData ad )
	{
		if( ad != null )
		{
			if( ad.IsHuman )
			{
				// プレイヤーが0番目、3番目は後々IMS用なので、１番目と２番目を
				for( int i = 1 ; i < 3 ; i++ )
				{
					if( isEqualMember( ad, i ) ){ setMember( null, i ); RefleshCellList(); return true; }
				}
			}
			else if( ad.IsImu )
			{
				// IMSは3番目
				if( isEqualMember( ad, 3 ) ){ setMember( null, 3 ); RefleshCellList(); return true; }
			}
		}
		return false;
	}
	//------------------------------
	public virtual bool StartDungeon()
	{
		// partyMembers always has four entries, so this passes. A null CreateParty result returns
		// false and starts nothing.
		if( ( partyMembers != null ) && ( 0 < partyMembers.Length ) )
		{
			PartyManager.PartyData data = WorldData.DungeonPartys.CreateParty( controller.CurrentArea, WorldData.PlayerData );
			if( data != null )
			{
				// エントリーした人たちを登録
				for( int i = 1 ; i < 4 ; i++ )
				{
					AnimalData ad = getMember( i );
					// Slots 1 to 3 join the party led by the player; empty slots are skipped.
					if( ad != null ){ WorldData.DungeonPartys.AddParty( WorldData.PlayerData, ad ); }
				}
				data.StartExplore();
				WorldData.DungeonPartys.IsChanged = true;
				WorldData.SetDisableSimleSavePC();
				WorldData.SavePC( true, false );
				// After the explore starts and the party is saved, the controller receives the
				// created party.
				controller.StartDungeon( data );
				return true;
			}
		}
		return false;
	}
	//------------------------------
	#endregion
}
