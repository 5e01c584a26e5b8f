/*
 * Runs a serial-code entry dialog. The decision button reads the typed code, or the field's
 * default text, checks it locally, and starts one SerialCodeRequest. That request's success and
 * error callbacks move the panel through its title, message and button states. While the request
 * is pending, further decision clicks are ignored and Close does nothing, so the panel stays open
 * until a callback clears the field. One exact command string is handled before validation and
 * closes the panel instead of sending a request.
 */
using UnityEngine;
using System.Collections.Generic;

public class SerialCodeInputPanel : AbstractPanel {

	/// <summary>
	/// Non-null only while a server request is in flight; both callbacks reset it to null, which
	/// unlocks clicking and closing.
	/// </summary>
	private SerialCodeRequest	request = null;

	public UIButton		CloseButton;
	public UIButton		FinishButton;
	public UIButton		DecisionButton;
	public UILabel		MessageLabel;
	public UILabel		TitleLabel;
	public UIInput		InputField;

	public enum State{
		First,
		LocalError,
		ServerError,
		Success,
	}
	
	private string getTitle( State state ){
		switch( state ){
		case State.First:		return SystemTextExt.GetText( SystemText.SerialFirstTitle );
		case State.LocalError:	return SystemTextExt.GetText( SystemText.SerialLocalErrorTitle );
		case State.ServerError:	return SystemTextExt.GetText( SystemText.SerialServerErrorTitle );
		case State.Success:		return SystemTextExt.GetText( SystemText.SerialSuccessTitle );
		}
		
		return null;
	}

	private string getMessage( State state ){
		switch( state ){
		case State.First:		return SystemTextExt.GetText( SystemText.SerialFirstMessage );
		case State.LocalError:	return SystemTextExt.GetText( SystemText.SerialLocalErrorMessage );
		case State.ServerError:	return SystemTextExt.GetText( SystemText.SerialServerErrorMessage );
		case State.Success:		return SystemTextExt.GetText( SystemText.SerialSuccessMessage );
		}

		return null;
	}
	
	public string InputValue{
		get{
			// An empty field falls back to defaultText, so submitting untouched input sends the
			// placeholder text.
			if( string.IsNullOrEmpty( InputField.value ) ){
				return InputField.defaultText;
			}
			
			return InputField.value;
		}
	}

	public void Initialize(){
		initialize();
		changeState( State.First );
	}

	/// <summary>
	/// Success hides the close and decision buttons and shows only the finish button; every other
	/// state shows close and decision and hides finish. Each widget is optional and is skipped when
	/// unassigned.
	/// </summary>
	private void changeState( State state ){
		if( TitleLabel != null ){
			TitleLabel.text = getTitle( state );
		}
		
		if( MessageLabel != null ){
			MessageLabel.text = getMessage( state );
		}

		if( CloseButton != null ){
			CloseButton.gameObject.SetActive( state != State.Success );
		}

		if( DecisionButton != null ){
			DecisionButton.gameObject.SetActive( state != State.Success );
		}

		if( FinishButton != null ){
			FinishButton.gameObject.SetActive( state == State.Success );
		}
	}

	public void DecisionButtonClick(){
		if( request == null ){
			string value = InputValue;

			// This is true only when the command matched and at least one interior was picked up;
			// otherwise the same text continues into normal serial validation.
			if( isSecretCommand( value ) ){
				// コマンド処理
				Close();
				return;
			}
			
			if( SerialCodeRequest.TestSafeSerial( value ) ){
				request = new SerialCodeRequest( value, success, error );
			}else{
				changeState( State.LocalError );
			}

			// The sound plays both when a request starts and when local validation fails.
			playSE( "se_ok" );
		}
	}

	public override void Close(){
		if( request == null ){
			base.Close();
		}
	}

	private void success( HttpRequest request ){
		SerialCodeRequest serial = request as SerialCodeRequest;
		// A completed response still counts as a server error when the SerialCodeRequest reports
		// IsDone as false.
		changeState( ( serial != null && !serial.IsDone ) ? State.ServerError : State.Success );
		this.request = null;
	}
	
	private void error( HttpRequest request ){
		changeState( State.ServerError );
		this.request = null;
	}

	private bool isSecretCommand( string cmd ){
		// Picks up every interior drop lying in an area other than the player's current one.
		// Returns false when the string differs or when no such drop exists.
		if( cmd.Equals( "/cmd recover interior" ) ){
			List<DropData.DropInfo> ls = WorldData.DropData.ListDrops;
			
			if( ls != null && ls.Count > 0 ){
				HumanData pc = WorldData.PlayerData;
				List<DropData.DropInfo> nears = ls.FindAll( ( DropData.DropInfo d ) => { return d.IsInterior && !d.Point.Area.IsEqual( pc.NowArea ); } );
				if( nears != null && nears.Count > 0 ){
					foreach( DropData.DropInfo d in nears ){
						WorldData.DropData.PickupInterior( pc, d.Point );
					}
					return true;
				}
			}
		}
		
		return false;
	}
}
