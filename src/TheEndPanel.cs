/*
 * Ending sequence driven by clicks on a full-screen black mask. The first click replaces the
 * generation-and-years summary with "the End", the second shows a character-slot alert, and later
 * clicks are ignored. Confirming that alert stores the dead player in slot 0 and opens the slot
 * list. Finishing the list shows a last alert whose OK starts a save, and the panel closes whether
 * the save succeeds or fails.
 */
using System.Collections.Generic;
using UnityEngine;

public class TheEndPanel : AbstractPanel {
	
	public UILabel MessageLabel;

	private enum states{
		Info,
		TheEnd,
		Finished,
	}
	private states		state;

	public void Initialize( AbstractPanel.CloseDelegate closeDelegate = null ){
		initialize();
		this.closeDelegate = closeDelegate;

		if( MessageLabel != null ){
			PlayersLogData.LogInfo info = null;
			
			// The last entry in the log supplies the death year; with no log, the label is
			// cleared.
			List<PlayersLogData.LogInfo> logs = WorldData.SaveData.PlayersLog.ListPlayersLog;
			if( logs != null && logs.Count > 0 ){
				info = logs[ logs.Count - 1 ];
			}

			if( info != null ){
				// Years are counted from GameDate.BeginYear; for example, a death year of 1250
				// with a begin year of 1200 shows 50.
				MessageLabel.text = string.Format(
					SystemTextExt.GetText( SystemText.EndingInfoMessage ),
					WorldData.SaveData.PlayersGeneration,
					info.DeathYear - GameDate.BeginYear
				);
			}else{
				MessageLabel.text = null;
			}
		}
		
		state = states.Info;
	}

	/// <summary>
	/// Routes a click anywhere on the black mask to ScreenButtonClick, which drives the state
	/// sequence.
	/// </summary>
	protected override void addMaskCollider(){
		addMaskCollider( Color.black, new EventDelegate.Callback( ScreenButtonClick ) );
	}

	protected override bool isDestroy{ get{ return false; } }

	public void ScreenButtonClick () {
		switch( state ){
		case states.Info:
			playSE( "se_ok" );

			if( MessageLabel != null ){
				MessageLabel.text = "the End";
			}
			
			state = states.TheEnd;
			break;

		case states.TheEnd:
			playSE( "se_ok" );

			if( MessageLabel != null ){
				MessageLabel.text = null;
			}

			Root.AddAlertPanel(
				AbstractRoot.AlertType.Normal,
				SystemTextExt.GetText( SystemText.CharacterSlotInfoMessage ),
				new AlertPanel.ButtonParam(
					SystemTextExt.GetText( SystemText.OK ),
					gameObject,
					"slotInfoOKButtonClick",
					isClose:true,
					image:AtlasImage.button_foot_green
				),
				SystemTextExt.GetText( SystemText.CharacterSlotInfoTitle )
			);

			state = states.Finished;
			break;

		case states.Finished:
			break;
		}
	}

	/// <summary>
	/// Called by name from the alert button; nothing happens unless the player is in the dead-view
	/// state.
	/// </summary>
	private void slotInfoOKButtonClick(){
		playSE( "se_ok" );

		if( playerData.IsDeadViewPC ){
			SaveInfo.SlotPC slotPC = playerData.GetDeadPlayer.CreateSlotPC();
			WorldData.SaveData.AddSlotPC( 0, slotPC );
			
			Root.AddCharacterSlotListPanel( characterSlotFinished );
		}
	}

	private void characterSlotFinished(){
		Root.AddAlertPanel(
			AbstractRoot.AlertType.Normal,
			SystemTextExt.GetText( SystemText.EndingCharacterSlotFinished ),
			new AlertPanel.ButtonParam(
				SystemTextExt.GetText( SystemText.OK ),
				gameObject,
				"alertOKButtonClick",
				isClose:true,
				image:AtlasImage.button_foot_green
			)
		);
	}

	/// <summary>
	/// Runs the base handler first, then starts the save; saveOK and saveNG both just close the
	/// panel.
	/// </summary>
	protected override void alertOKButtonClick(){
		base.alertOKButtonClick();
		GameSystem.Instance.StartSaveProc( saveOK, saveNG, true, true );
	}

	private void saveOK(){
		Close();
	}

	private void saveNG(){
		Close();
	}
}
