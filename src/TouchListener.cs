/*
 * Turns touch or left-mouse input into per-frame touch events. Each event first drives the area's
 * virtual joystick and the player's movement. Unless the point lies over the UI layer, it is then
 * raycast into the world and sent as a TouchData message to the object hit. On touch devices only
 * the first finger is read, and a finished double tap triggers the main panel's action button
 * instead.
 */
using UnityEngine;

public struct TouchData
{
	private Vector2 touchPosition;
	private TouchPhase touchPhase;
	private Vector3 hitPosition;
	
	public TouchData( Vector2 touchPosition, TouchPhase touchPhase, Vector3 hitPosition )
	{
		this.touchPosition = touchPosition;
		this.touchPhase = touchPhase;
		this.hitPosition = hitPosition;
	}
	
	public Vector2 TouchPosition { get { return this.touchPosition; } }
	public TouchPhase TouchPhase { get { return this.touchPhase; } }
	public Vector3 HitPosition { get { return this.hitPosition; } }
}

public class TouchListener : MonoBehaviour
{
	private Camera _camera = null;
	private VirtualJoyStick _joyStick = null;

	private AbstractRoot root { get { return AbstractRoot.Find(); } }
	public Camera Camera
	{
		get
		{
			if (this._camera == null)
			{
				this._camera = this.GetComponent<Camera>();
			}
			return this._camera;
		}
	}
	
	private void Update()
	{
		if( !UnityUtility.IsPlatformPC )
		{
            if( Input.touchCount >= 1 )
            {
                var touch = Input.GetTouch(0);
                // A tap count of two on an Ended phase is handled only as a double tap and is not
                // also passed on as a normal touch end.
                if( touch.tapCount >= 2 && touch.phase == TouchPhase.Ended )
                {
                    procDoubleTap();
                }
                else
                {
                    touchEvent( touch.position, touch.phase );
                }
            }
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				// A mouse press becomes Began and a release becomes Ended. Holding the left button
				// becomes Moved, which repeats every frame even while the mouse is still.
				this.touchEvent( (Vector2)Input.mousePosition, TouchPhase.Began );
			}
			else if (Input.GetMouseButtonUp(0))
			{
				this.touchEvent( (Vector2)Input.mousePosition, TouchPhase.Ended );
			}
			else if(Input.GetMouseButton (0))
			{
				this.touchEvent((Vector2)Input.mousePosition, TouchPhase.Moved);
			}
			else if( Input.GetMouseButton(1) )
			{
			}
		}
	}

	private void procDoubleTap()
	{
		AreaRoot area = AreaRoot.FindAreaRoot();
		if( area != null && area.MainPanel != null )
		{
			if( !WorldData.IsPauseWorld && WorldData.PlayerData.IsManual )
			{
				area.MainPanel.ActionButtonClick();
			}
			// The joystick is hidden whenever the area and its panel exist, even when the action
			// was skipped because the world is paused or the player is not manual.
			this.hideJoyStick();
		}
	}

	private bool isTouchUI( Vector2 position )
	{
		if( root != null && root.Camera != null )
		{
			const int LAYER_UI = 1 << (int)LAYER.DefaultUI;
			Ray ray = root.Camera.ScreenPointToRay(position);
			RaycastHit hit;
			if( Physics.Raycast(ray, out hit, Mathf.Infinity, LAYER_UI ) )
			{
                return true;
			}
		}
		return false;
	}

	private void touchEvent(Vector2 position, TouchPhase phase)
	{
		bool isUI = this.isTouchUI( position );
		// The joystick sees every touch, including touches over the UI, before the UI check stops
		// the world raycast.
		this.joyStickTouchEvent(position, phase, isUI);
		if( isUI )
		{
			return;
		}
		// Sets the Floor, Point and Water bits and then inverts the mask, so the ray hits every
		// layer except those three.
		int layerMask = 0;
		layerMask += 1 << (int)LAYER.Floor;
		layerMask += 1 << (int)LAYER.Point;
		layerMask += 1 << (int)LAYER.Water;
		layerMask = ~layerMask;
		Ray ray = this.Camera.ScreenPointToRay(position);
		RaycastHit hit;
		if( Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask ) )
		{
			GameObject obj = hit.transform.gameObject;
			obj.SendMessage("touchEvent", new TouchData(position, phase, hit.point), SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private VirtualJoyStick joyStick
	{
		get
		{
			if( _joyStick == null )
			{
				AreaRoot area = AreaRoot.FindAreaRoot();
				if( area != null && area.MainPanel != null )
				{
					_joyStick = area.MainPanel.JoyStick;
				}
			}
			return _joyStick;
		}
	}

	private bool isEnableVirtualJoystick()
	{
		if( !WorldData.IsPauseWorld && WorldData.PlayerData.IsManual )
		{
			AreaRoot area = AreaRoot.FindAreaRoot();
			if( area != null )
			{
				return area.IsEnableVirtualJoystick;
			}
		}
		return false;
	}

	private const float playerMoveAccuracy = 1.0f;
	
	private void joyStickTouchEvent(Vector2 position, TouchPhase phase, bool isUI)
	{
		HumanData data = WorldData.PlayerData;
		if( data.IsDungeon || data.IsBattle )
		{
			return;
		}
		Human human = data.HumanObject;
		if( joyStick != null )
		{
			// While the stick is inactive, a drag starts it only after moving past the threshold
			// from oldPos: 40 units, or the UI camera's drag threshold if that is larger. The
			// phase is then rewritten to Began so the stick starts at the current point. For
			// example, a move 30 units from the press point is ignored, and one 50 units away
			// starts the stick.
			if( !joyStick.IsActive )
			{
				if( this.isEnableVirtualJoystick() && phase == TouchPhase.Moved )
				{
					float threshold = 40.0f;
					if( UICamera.first != null && UICamera.first.touchDragThreshold > threshold )
					{
						threshold = UICamera.first.touchDragThreshold;
					}
					if( Mathf.Abs(Vector3.Distance(this.oldPos, position)) > threshold )
					{
						phase = TouchPhase.Began;
					}
					else
					{
						return;
					}
				}
				else
				{
					this.oldPos = position;
					if( isUI )
					{
						return;
					}
				}
			}
			if( human != null )
			{
				joyStick.TouchEvent (position, phase);
			}
			else
			{
				// Without a player object the stick is hidden and the movement code below, which
				// uses human, is skipped.
				joyStick.Hide();
				return;
			}
		}
		else
		{
			return;
		}

		if( phase == TouchPhase.Moved || phase == TouchPhase.Stationary )
		{
			if( joyStick.IsMoving )
			{
				if( human.IsPlayerMoveOK )
				{
					Vector3 move = (Camera.transform.right * joyStick.Position.x + Camera.transform.forward * joyStick.Position.y) * playerMoveAccuracy;
					human.PlayerMove( human.transform.position + move );
				}
			}
		}
		else if( phase == TouchPhase.Ended )
		{
			// Releasing stops the player even when the stick never moved, because an Ended touch
			// off the UI always reaches this point.
			human.PlayerMoveEnd();
		}
	}
	
	private void hideJoyStick()
	{
		if( joyStick != null )
		{
			joyStick.Hide();
		}
	}
	
	private Vector3 oldPos;
}
