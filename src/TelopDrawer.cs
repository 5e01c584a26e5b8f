/*
 * Plays queued ticker messages from WorldData.TelopMessages. While idle, it polls the queue once
 * per second of unpaused time, then scrolls each message across the screen over a fading-in
 * background. When the scroll tween finishes, OnFinishedMessageAnimation removes that message and
 * either shows the next one or fades the background out and returns to idle.
 * OnFinishedBackGroundAnimation hides the background only after that fade-out. While a message is
 * showing, a world pause stops both tweens.
 */
using UnityEngine;

public class TelopDrawer : AbstractWidget {
	
	private enum state{
		Idle,
		Showing,
	}
	
	private state	currentState = state.Idle;

	public UISprite	BackGround;
	public UILabel	MessageLabel;
	
	private float	timer = 0.0f;
	private const float timerLimit = 1.0f;

	private TweenAlpha tweenBackGround{
		get{ return BackGround.gameObject.GetComponent<TweenAlpha>(); }
	}

	private TweenPosition tweenMessageLabel{
		get{ return MessageLabel.gameObject.GetComponent<TweenPosition>(); }
	}

	private void Start(){
		if( BackGround != null ){
			BackGround.gameObject.SetActive( false );
		}
	
		if( MessageLabel != null ){
			MessageLabel.gameObject.SetActive( false );
			MessageLabel.width = Root.ScreenWidth;
		}
	}

	private void Update(){

		bool isPauseWorld

			= WorldData.IsPauseWorld
			;

		switch( currentState ){
		case state.Idle:
			if( !isPauseWorld ){
				// The timer does not advance while the world is paused, and it resets every second
				// whether or not a message is waiting.
				timer += Time.deltaTime;
			
				if( timer >= timerLimit ){
					timer = 0.0f;
				
					if( WorldData.TelopMessages.Count > 0 ){
						currentState = state.Showing;
						showMessage( WorldData.TelopMessages.GetMessage );
					}
				}
			}
			break;
			
		case state.Showing:
			// Mirrors the pause flag onto both tweens so scrolling freezes and resumes with the
			// world.
			if( tweenBackGround.enabled != !isPauseWorld ){
				tweenBackGround.enabled = !isPauseWorld;
			}
			
			if( tweenMessageLabel.enabled != !isPauseWorld ){
				tweenMessageLabel.enabled = !isPauseWorld;
			}
			break;
		}
	}
	
	public void OnFinishedBackGroundAnimation(){
		// Alpha below 0.01 means the reverse fade has just ended; after the forward fade-in, the
		// background stays active.
		if( BackGround.color.a < 0.01f ){
			BackGround.gameObject.SetActive( false );
		}
	}

	public void OnFinishedMessageAnimation(){
		// Removes the message that just finished scrolling, so the head of the queue is always the
		// one on screen.
		WorldData.TelopMessages.Delete();
		
		if( WorldData.TelopMessages.Count > 0 ){
			showMessage( WorldData.TelopMessages.GetMessage );
		}else{
			if( BackGround.gameObject.activeSelf ){
				tweenBackGround.PlayReverse();
			}
			
			if( MessageLabel.gameObject.activeSelf ){
				MessageLabel.gameObject.SetActive( false );
				MessageLabel.text = null;
			}
			
			currentState = state.Idle;
		}
	}

	private void showMessage( string msg ){
		if( !BackGround.gameObject.activeSelf ){
			BackGround.gameObject.SetActive( true );
		}
		
		tweenBackGround.PlayForward();
		if( !MessageLabel.gameObject.activeSelf ){
			MessageLabel.gameObject.SetActive( true );
		}
		
		MessageLabel.text = msg;
		MessageLabel.AssumeNaturalSize();

		int width = Root.ScreenWidth;
		
		TweenPosition tw = tweenMessageLabel;
		// Travels from one screen width right to one width left, a distance of two widths. The
		// duration is width times 0.01, so a width of 1080 gives a 10.8-second tween over 2160
		// units.
		tw.from = new Vector3( width, 0.0f, 0.0f );
		tw.to = new Vector3( -width, 0.0f, 0.0f );
		tw.duration = width * 0.01f;
		// ResetToBeginning restarts from the start position for every message, including one shown
		// right after the previous message finished.
		tw.ResetToBeginning();
		tw.PlayForward();

		GameSystem.Instance.AudioManager.PlaySE( "se_telop" );
	}
}
