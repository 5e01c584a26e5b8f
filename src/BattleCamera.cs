/*
 * Drives the battle camera through five framing modes held in currentState: a command view that
 * can swing toward a locked-on enemy, two orbiting attack views that hand over to each other, and
 * win and lose views framed around the player. Initialize must run first, since it stores the
 * BattlePanel and main camera that the lock-on properties and the field-of-view copy read. Each
 * Update then either re-copies the main camera (while disabled) or runs the per-state update,
 * which feeds targets into shared SmoothDamp helpers, and finally applies screen shake on top.
 * SetCommandState, SetAttackState, SetWin and SetLose switch modes; SetWin and SetLose also snap
 * to a start pose.
 */
using UnityEngine;

public class BattleCamera : MonoBehaviour
{
	public enum State
	{
		Command,
		Attack1,
		Attack2,
		Win,
		Lose,
	}

	[Header ("Common")]
	[SerializeField, Tooltip ("共通：スムーズなアニメを有効化するなら真")]
	bool isSmooth = true;
	/// <summary>
	/// Selects both the per-frame update and which smooth time the damping helpers use; only
	/// changeState writes it.
	/// </summary>
	State currentState;
	BattlePanel battlePanel;
	Camera camera;
	Camera mainCamera;
	/// <summary>
	/// SmoothDamp carries velocity between frames through these fields, so they must live on the
	/// object; every state shares them, so a state change keeps the current momentum instead of
	/// starting from rest.
	/// </summary>
	Vector3 cameraMoveVelocity = Vector3.zero;
	Vector3 cameraLookVelocity = Vector3.zero;
	bool cameraEnabled;
	/// <summary>
	/// World offset added to the command and attack framings; set by SetCameraTargetPosition and
	/// set back to zero on Initialize and whenever CameraEnabled is turned off.
	/// </summary>
	Vector3 cameraTargetPosition;
	/// <summary>
	/// Current orbit angle in degrees for the attack states, stepped each frame by
	/// getAttackRotationAngle.
	/// </summary>
	float angle;
	/// <summary>
	/// Point the camera faces, kept between frames so smooth looking damps from the last target.
	/// </summary>
	Vector3 cameraLookPosition;
	float cameraFieldOfViewVelocity;
	GameObject player;
	GameObject monster;
	GameObject character;

	//ゾーンカメラ
	Transform zoneCamera;
	/// <summary>
	/// Cached tag search results; once assigned (Unity returns an empty array when nothing is
	/// tagged), the zone scan in initCameraTransform is not repeated.
	/// </summary>
	GameObject[] zoneMine;
	GameObject[] zoneHerb;
	float viewValue;

	[Header ("Command State")]
	[SerializeField, Tooltip ("コマンド状態：画角")]
	float commandFieldView = 60f;
	[SerializeField, Tooltip ("コマンド状態：カメラ位置")]
	Vector3 commandCameraPosition = new Vector3 (0f, 3f, -6.5f);
	[SerializeField, Tooltip ("コマンド状態：ターゲット位置")]
	Vector3 commandTargetPosition = new Vector3 (0f, 1f, 0f);
	[SerializeField, Tooltip ("コマンド状態：カメラが指定位置まで移動する時間")]
	float commandSmoothTime = 0.12f;

	[SerializeField, Tooltip ("コマンド状態：左列の敵をロックオン時のカメラ位置")]
	Vector3 lockOnLeftCameraPosition = new Vector3 (-3.5f, 4f, -5f);
	[SerializeField, Tooltip ("コマンド状態：右列の敵をロックオン時のカメラ位置")]
	Vector3 lockOnRightCameraPosition = new Vector3 (0f, 4f, -5f);
	[SerializeField, Tooltip ("コマンド状態：中央の敵をロックオン時のカメラ位置")]
	Vector3 lockOnCenterCameraPosition = new Vector3 (3.5f, 4f, -5f);
	[SerializeField, Tooltip ("コマンド状態：ロックオンしたときのカメラの寄り度合い(ウェイト値)")]
	float lockOnValue = 1f;

	[Header ("Attack1 State")]
	[SerializeField, Tooltip ("攻撃1状態：画角")]
	float attack1FieldOfView = 60f;
	[SerializeField, Tooltip ("攻撃1状態：カメラ位置")]
	Vector3 attack1CameraPosition = new Vector3 (0f, 5.5f, 0f);
	[SerializeField, Tooltip ("攻撃1状態：ターゲット位置")]
	Vector3 attack1TargetPosition = new Vector3 (0f, 1f, 0f);
	[SerializeField, Tooltip ("攻撃1状態：開始角度")]
	float attack1RotationStartAngle = 280f;
	[SerializeField, Tooltip ("攻撃1状態：終了角度")]
	float attack1RotationEndAngle = 230f;
	[SerializeField, Tooltip ("攻撃1状態：円移動の半径")]
	float attack1RotationRadius = 7f;
	[SerializeField, Tooltip ("攻撃1状態：持続時間")]
	float attack1Duration = 10f;
	[SerializeField, Tooltip ("攻撃1状態：カメラが指定位置まで移動する時間")]
	float attack1SmoothTime = 0.12f;

	[Header ("Attack2 State")]
	[SerializeField, Tooltip ("攻撃2状態：画角")]
	float attack2FieldOfView = 60f;
	[SerializeField, Tooltip ("攻撃2状態：カメラ位置")]
	Vector3 attack2CameraPosition = new Vector3 (0f, 0f, -4.5f);
	[SerializeField, Tooltip ("攻撃2状態：ターゲット位置")]
	Vector3 attack2TargetPosition = new Vector3 (0f, 1f, 0f);
	[SerializeField, Tooltip ("攻撃2状態：開始角度")]
	float attack2RotationStartAngle = 290f;
	[SerializeField, Tooltip ("攻撃2状態：終了角度")]
	float attack2RotationEndAngle = 330f;
	[SerializeField, Tooltip ("攻撃2状態：円移動の半径")]
	float attack2RotationRadius = 5f;
	[SerializeField, Tooltip ("攻撃2状態：持続時間")]
	float attack2Duration = 10f;
	[SerializeField, Tooltip ("攻撃2状態：カメラが指定位置まで移動する時間")]
	float attack2SmoothTime = 0.12f;

	[Header ("Win State")]
	[SerializeField, Tooltip ("リザルト状態：勝利時の画角")]
	float resultWinFieldView = 60f;
	[SerializeField, Tooltip ("リザルト状態：勝利時のカメラ開始位置")]
	Vector3 resultWinCameraStartPosition = new Vector3 (0f, 0.5f, 5f);
	[SerializeField, Tooltip ("リザルト状態：勝利時のターゲット開始位置")]
	Vector3 resultWinTargetStartPosition = new Vector3 (0f, 1f, 0f);
	[SerializeField, Tooltip ("リザルト状態：勝利時のカメラ位置")]
	Vector3 resultWinCameraPosition = new Vector3 (0f, 0.5f, 5f);
	[SerializeField, Tooltip ("リザルト状態：勝利時のターゲット位置")]
	Vector3 resultWinTargetPosition = new Vector3 (0f, 1f, 0f);
	[SerializeField, Tooltip ("リザルト状態：勝利時のカメラが指定位置まで移動する時間")]
	float resultWinSmoothTime = 0.12f;

	[Header ("Lose State")]
	[SerializeField, Tooltip ("リザルト状態：敗北時の画角")]
	float resultLoseFieldView = 60f;
	[SerializeField, Tooltip ("リザルト状態：敗北時のカメラ開始位置")]
	Vector3 resultLoseCameraStartPosition = new Vector3 (0f, 0.5f, 5f);
	[SerializeField, Tooltip ("リザルト状態：敗北時のターゲット開始位置")]
	Vector3 resultLoseTargetStartPosition = new Vector3 (0f, 1f, 0f);
	[SerializeField, Tooltip ("リザルト状態：敗北時のカメラ位置")]
	Vector3 resultLoseCameraPosition = new Vector3 (0f, 0.5f, 5f);
	[SerializeField, Tooltip ("リザルト状態：敗北時のターゲット位置")]
	Vector3 resultLoseTargetPosition = new Vector3 (0f, 1f, 0f);
	[SerializeField, Tooltip ("リザルト状態：敗北時のカメラが指定位置まで移動する時間")]
	float resultLoseSmoothTime = 0.12f;

	void changeState (State state)
	{
		currentState = state;
	}

	public Camera Camera { get { return camera; } }
	public Camera MainCamera { get { return mainCamera; } }
	/// <summary>
	/// Turning the camera off also zeroes cameraTargetPosition, and Update then keeps copying the
	/// main camera until it is turned back on.
	/// </summary>
	public bool CameraEnabled
	{
		get { return cameraEnabled; }
		set
		{
			cameraEnabled = value;
			if (!cameraEnabled)
			{
				resetCameraTargetPosition ();
			}
		}
	}

	public void SetCameraTargetPosition (Vector3 position)
	{
		cameraTargetPosition = position;
	}

	void resetCameraTargetPosition ()
	{
		SetCameraTargetPosition (Vector3.zero);
	}

	/// <summary>
	/// Damping time for the active state; the fallback return is reached only for a value outside
	/// the five enum members.
	/// </summary>
	float smoothTime
	{
		get
		{
			switch (currentState)
			{
			case State.Command:
				return commandSmoothTime;
			case State.Attack1:
				return attack1SmoothTime;
			case State.Attack2:
				return attack2SmoothTime;
			case State.Win:
				return resultWinSmoothTime;
			case State.Lose:
				return resultLoseSmoothTime;
			}
			return commandSmoothTime;
		}
	}

	/// <summary>
	/// Unlike setCameraLookPosition, this moves the camera even while CameraEnabled is false.
	/// </summary>
	void setCameraPosition (Vector3 value, bool isSmooth)
	{
		if (isSmooth)
		{
			// 指定した時間ごとに線形補間を使用して滑らかに移動
			transform.position = Vector3.SmoothDamp (transform.position, value, ref cameraMoveVelocity, smoothTime);
		}
		else
		{
			transform.position = value;
		}
	}

	void setCameraLookPosition (Vector3 value, bool isSmooth)
	{
		// While disabled, the look point is left as it is and the camera is not turned.
		if (!CameraEnabled)
		{
			return;
		}

		// 見る位置
		if (isSmooth)
		{
			// 指定した時間ごとに線形補間を使用して滑らかに移動
			cameraLookPosition = Vector3.SmoothDamp (cameraLookPosition, value, ref cameraLookVelocity, smoothTime);
		}
		else
		{
			cameraLookPosition = value;
		}
		// LookAt runs on every call so the orientation follows the damped point; it is what sets
		// the camera's rotation in every state.
		transform.LookAt (cameraLookPosition);
	}

	void setFieldOfView (float value, bool isSmooth)
	{
		if (isSmooth)
		{
			// 画角を滑らかに変更
			camera.fieldOfView = Mathf.SmoothDamp (camera.fieldOfView, value, ref cameraFieldOfViewVelocity, smoothTime);
		}
		else
		{
			camera.fieldOfView = value;
		}
	}

	//画面振動用の変数
	float shakeIntensity;
	/// <summary>
	/// Amount removed from shakeIntensity each frame; shaking stops once the intensity is no longer
	/// positive.
	/// </summary>
	float shakeDecay;

	//見下ろしカメラ位置
	const float lookDownCameraPositionSubY = 1f;

	/// <summary>
	/// Update, the lock-on properties and the field-of-view copy all use the fields set here. Clip
	/// planes are copied once, while position, rotation and field of view come from
	/// initCameraTransform.
	/// </summary>
	public void Initialize (BattlePanel battlePanel, Camera mainCamera)
	{
		this.battlePanel = battlePanel;
		this.mainCamera = mainCamera;

		// Needs a Camera on this same object; every fieldOfView write goes through this field.
		camera = GetComponent<Camera> ();
		camera.nearClipPlane = mainCamera.nearClipPlane;
		camera.farClipPlane = mainCamera.farClipPlane;

		resetCameraTargetPosition ();
		// Starts in Command with the camera enabled, so the first Update frames the command view.
		changeState (State.Command);
		cameraEnabled = true;

		// Snaps to the main camera's pose so the first damped frame starts from there rather than
		// from the object's earlier position.
		initCameraTransform ();
	}

	void Update ()
	{
		// While disabled, the camera mirrors the main camera every frame and skips shake.
		if (!cameraEnabled)
		{
			// カメラの位置と角度を設定し、見下ろすように調整
			// メインカメラの情報を元にインゲームカメラをコピー
			initCameraTransform ();
			return;
		}

		// カメラアニメーション
		switch (currentState)
		{
		// カメラ操作可能状態の場合
		case State.Command:
			updateCameraCommand (isSmooth);
			break;

		// 攻撃1状態の場合
		case State.Attack1:
		// 攻撃2状態の場合
		case State.Attack2:
			updateCameraAttack (isSmooth);
			break;

		// リザルト勝利状態の場合
		case State.Win:
			updateCameraWin (isSmooth);
			break;

		// リザルト敗北状態の場合
		case State.Lose:
			updateCameraLose (isSmooth);
			break;
		}

		// control screen shake
		updateShake ();
	}

	void OnDestroy ()
	{
	}

	/*
	 * カメラの位置と角度を設定し、見下ろすように調整
	 * メインカメラの情報を元にインゲームカメラをコピー
	 */
	void initCameraTransform ()
	{
		// The pose copy and all object searches run only when a main camera was given.
		if (MainCamera != null)
		{
			// メインカメラの位置と角度をコピー
			transform.position = mainCamera.transform.position;
			// The copy sits lookDownCameraPositionSubY (1 unit) below the main camera and keeps
			// its rotation.
			transform.position -= new Vector3 (0f, lookDownCameraPositionSubY, 0f);
			transform.eulerAngles = mainCamera.transform.eulerAngles;

			// プレイヤーを探す
			if (player == null)
			{
				// The player lookup is retried on each call until an object tagged PC exists.
				player = GameObject.FindWithTag ("PC");
			}

			// ゾーンMineを探す
			if (zoneMine == null)
			{
				// Picks the zone whose AllyCenter child sits on the player's position (Unity's
				// Vector3 equality allows a tiny tolerance) and uses that zone's CameraPosition
				// child as the camera spot.
				zoneMine = GameObject.FindGameObjectsWithTag ("Mine");
				if (player != null && zoneMine != null)
				{
					foreach (var field in zoneMine)
					{
						foreach (Transform item in field.transform)
						{
							// AllyCenterを探す
							if (item.name.Contains ("AllyCenter"))
							{
								if (player.transform.position == item.transform.position)
								{
									// プレイヤーの位置とAllyCenterの位置が同じになれば
									zoneCamera = item.transform.parent.Find ("CameraPosition");
									// Leaves only the inner loop; the check after it ends the
									// outer loop once a camera is found.
									break;
								}
							}
						}
						if (zoneCamera != null)
						{
							break;
						}
					}
				}
			}

			// ゾーンHerbを探す
			if (zoneCamera == null && zoneHerb == null)
			{
				// Herb zones are scanned only when no Mine zone matched, and only on the first
				// such call.
				zoneHerb = GameObject.FindGameObjectsWithTag ("Herb");
				if (player != null && zoneHerb != null)
				{
					foreach (var field in zoneHerb)
					{
						foreach (Transform item in field.transform)
						{
							// AllyCenterを探す
							if (item.name.Contains ("AllyCenter"))
							{
								if (player.transform.position == item.transform.position)
								{
									// プレイヤーの位置とAllyCenterの位置が同じになれば
									zoneCamera = item.transform.parent.Find ("CameraPosition");
									break;
								}
							}
						}
						if (zoneCamera != null)
						{
							break;
						}
					}
				}
			}

			// キャラクターズを探す
			if (character == null)
			{
				character = GameObject.Find ("Characters");
			}

			// The default look point is the player; it is replaced by the midpoint when a monster
			// is found below.
			if (cameraEnabled && player != null)
			{
				// プレイヤーを見るように
				cameraLookPosition = player.transform.position;
			}

			// A child whose name contains Monster_ ends the scan; a Mofu_ child counts only when
			// one of its active descendants is named mofu:mofu_monster.
			if (character != null && monster == null)
			{
				foreach (Transform item in character.transform)
				{
					if (item.name.Contains ("Monster_"))
					{
						monster = item.gameObject;
						break;
					}
					if (item.name.Contains ("Mofu_"))
					{
						Transform[] transforms = item.GetComponentsInChildren<Transform> (false);

						foreach (Transform child in transforms)
						{
							if (child.name == "mofu:mofu_monster")
							{
								monster = item.gameObject;
								break;
							}
						}
					}
				}
				if (player != null && monster != null)
				{
					// プレイヤーとモンスターの中間
					cameraLookPosition = (player.transform.position + monster.transform.position) * 0.5f;
				}
			}

			if (zoneCamera != null)
			{
				// A zone camera spot overrides the copied main-camera position, but the facing
				// still comes from cameraLookPosition.
				transform.position = zoneCamera.transform.position;
			}
			transform.LookAt (cameraLookPosition);
		}

		// カメラズームイン（ゾーン）
		if (zoneCamera == null || zoneCamera.localScale.y == 1)
		{
			camera.fieldOfView = mainCamera.fieldOfView;
		}
		else
		{
			viewValue = zoneCamera.localScale.y;
			viewValue = UnityUtility.Range (1f, 179f, viewValue);
			camera.fieldOfView = viewValue;
		}
	}

	public void SetCommandState ()
	{
		changeState (State.Command);
		// Applied without smoothing, so the command pose is reached in this same call.
		updateCameraCommand (false);
	}

	void updateCameraCommand (bool isSmooth)
	{
		// カメラアニメーション
		// 移動量
		Vector3 cameraMove = cameraTargetPosition + commandCorrectPosition;

		// 注視
		Vector3 cameraLook;
		if (isLockOnTarget)
		{
			// ロックオンしている場合
			cameraLook = player.transform.position * (1f - lockOnValue) + lockOnTargetPosition * lockOnValue;
		}
		else
		{
			cameraLook = cameraTargetPosition + commandTargetPosition;
		}

		// カメラ位置などを設定
		setCameraPosition (cameraMove, isSmooth);
		setCameraLookPosition (cameraLook, isSmooth);
		setFieldOfView (commandFieldView, isSmooth);
	}

	// カメラ位置補正を取る
	Vector3 commandCorrectPosition
	{
		// Chooses the camera offset from the lock-on location's column; any location not listed
		// falls back to commandCameraPosition. The location is read whether or not lock-on is
		// active.
		get
		{
			switch (lockOnTargetLocation)
			{
			case BattleData.Location.EnemyFrontLeft:
			case BattleData.Location.EnemyMiddleLeft:
			case BattleData.Location.EnemyBackLeft:
				return lockOnLeftCameraPosition;

			case BattleData.Location.EnemyFrontCenter:
			case BattleData.Location.EnemyMiddleCenter:
			case BattleData.Location.EnemyBackCenter:
				return lockOnCenterCameraPosition;

			case BattleData.Location.EnemyFrontRight:
			case BattleData.Location.EnemyMiddleRight:
			case BattleData.Location.EnemyBackRight:
				return lockOnRightCameraPosition;
			}
			return commandCameraPosition;
		}
	}
	/// <summary>
	/// Lock-on data is read live from the BattlePanel each frame, so Initialize must have supplied
	/// one.
	/// </summary>
	bool isLockOnTarget { get { return battlePanel.IsLockOnTarget; } }
	BattleData.Location lockOnTargetLocation { get { return battlePanel.LockOnTargetLocation; } }
	Vector3 lockOnTargetPosition { get { return battlePanel.LockOnTargetPosition; } }

	public void SetAttackState ()
	{
		// 攻撃状態
		// 攻撃1, 攻撃2を乱数でどちらかに
		changeState (UnityUtility.Random () % 2 == 0 ? State.Attack1 : State.Attack2);
		if (currentState == State.Attack1)
		{
			angle = Random.Range (attack1RotationStartAngle, attack1RotationEndAngle);
		}
		else
		{
			angle = Random.Range (attack2RotationStartAngle, attack2RotationEndAngle);
		}
	}

	/// <summary>
	/// Called once an orbit reaches its end angle; it switches to the other attack state and
	/// restarts that orbit at its start angle, so Attack1 ending at 230 resumes as Attack2 at 290.
	/// </summary>
	void toggleAttackState ()
	{
		// トグルする
		switch (currentState)
		{
		case State.Attack1:
			// 攻撃状態2へ切替
			changeState (State.Attack2);
			angle = attack2RotationStartAngle;
			break;

		case State.Attack2:
			// 攻撃状態1へ切替
			changeState (State.Attack1);
			angle = attack1RotationStartAngle;
			break;
		}
	}

	/// <summary>
	/// Moves this.angle toward endAngle by the span divided by duration times the frame time, then
	/// passes the result with the span's lower and upper bounds to UnityUtility.Range. At 60 fps,
	/// Attack1 subtracts 50 / 10 / 60 ≈ 0.083 degrees per frame. Equal start and end angles return
	/// 0.
	/// </summary>
	float getAttackRotationAngle (float startAngle, float endAngle, float duration)
	{
		float angle = 0f;
		if (startAngle != endAngle)
		{
			// 開始角度から終了角度の方向に進める
			float addAngle = Mathf.Abs (startAngle - endAngle) / duration * Time.deltaTime;
			if (startAngle < endAngle)
			{
				angle = UnityUtility.Range (startAngle, endAngle, this.angle + addAngle);
			}
			else if (startAngle > endAngle)
			{
				angle = UnityUtility.Range (endAngle, startAngle, this.angle - addAngle);
			}
			else
			{
				// 回転しない
				angle = startAngle;
			}
		}
		return angle;
	}

	Vector3 getAttackCameraTargetPosition (Vector3 targetPositionCorrect)
	{
		// カメラターゲット位置の取得
		Vector3 targetPosition = cameraTargetPosition;
		// Adds the correction along world axes only, so the result equals cameraTargetPosition
		// plus targetPositionCorrect.
		targetPosition += Vector3.forward * targetPositionCorrect.z;
		targetPosition += Vector3.right * targetPositionCorrect.x;
		targetPosition += Vector3.up * targetPositionCorrect.y;
		return targetPosition;
	}

	/// <summary>
	/// Places the camera on a horizontal circle around targetPos at the current angle, with x from
	/// the cosine and z from the sine. Angle 270 with radius 7 around (0,1,0) gives (0,1,-7),
	/// directly behind on -Z.
	/// </summary>
	Vector3 getAttackCameraPosition (Vector3 targetPos, float radius)
	{
		// カメラ位置の取得
		float ang = angle * Mathf.Deg2Rad;
		Vector3 pos = new Vector3 (targetPos.x + Mathf.Cos (ang) * radius, targetPos.y, targetPos.z + Mathf.Sin (ang) * radius);
		return pos;
	}

	void updateCameraAttack (bool isSmooth)
	{
		// カメラアニメーション
		// 目標位置, 注視位置
		Vector3 cameraMove, cameraLook;
		if (currentState == State.Attack1)
		{
			angle = getAttackRotationAngle (attack1RotationStartAngle, attack1RotationEndAngle, attack1Duration);

			// カメラターゲット位置
			Vector3 targetPos = getAttackCameraTargetPosition (attack1TargetPosition);
			// The orbit circles the look point itself; attack1CameraPosition is added afterwards
			// as a height offset, so the 270-degree example becomes (0,6.5,-7).
			cameraLook = targetPos;

			// カメラ位置
			cameraMove = getAttackCameraPosition (targetPos, attack1RotationRadius) + attack1CameraPosition;

			// カメラ位置などを設定
			setCameraPosition (cameraMove, isSmooth);
			setCameraLookPosition (cameraLook, isSmooth);
			setFieldOfView (attack1FieldOfView, isSmooth);
		}
		else
		{
			angle = getAttackRotationAngle (attack2RotationStartAngle, attack2RotationEndAngle, attack2Duration);

			// カメラターゲット位置
			Vector3 targetPos = getAttackCameraTargetPosition (attack2TargetPosition);
			cameraLook = targetPos;

			// カメラ位置
			cameraMove = getAttackCameraPosition (targetPos, attack2RotationRadius) + attack2CameraPosition;

			// カメラ位置などを設定
			setCameraPosition (cameraMove, isSmooth);
			setCameraLookPosition (cameraLook, isSmooth);
			setFieldOfView (attack2FieldOfView, isSmooth);
		}

		// 回転モードへ切り替え
		if (currentState == State.Attack1)
		{
			// Switches once the orbit has reached its end angle; the comparison is exact.
			if (angle == attack1RotationEndAngle)
			{
				toggleAttackState ();
			}
		}
		else
		{
			if (angle == attack2RotationEndAngle)
			{
				toggleAttackState ();
			}
		}
	}

	/// <summary>
	/// Snaps to the start pose without damping and leaves the damped move to updateCameraWin in
	/// Update. The player must already have been found by initCameraTransform.
	/// </summary>
	public void SetWin ()
	{
		changeState (State.Win);

		// カメラ位置
		setCameraPosition (player.transform.position + resultWinCameraStartPosition, false);
		// 注視位置
		setCameraLookPosition (player.transform.position + resultWinTargetStartPosition, false);
	}

	/// <summary>
	/// Offsets are re-added to the player's position every frame, so the framing follows the player
	/// as it moves.
	/// </summary>
	public void updateCameraWin (bool isSmooth)
	{
		// カメラアニメーション
		// カメラ位置
		setCameraPosition (player.transform.position + resultWinCameraPosition, isSmooth);
		// 注視位置
		setCameraLookPosition (player.transform.position + resultWinTargetPosition, isSmooth);
		setFieldOfView (resultWinFieldView, isSmooth);
	}

	/// <summary>
	/// Same pattern as SetWin, using the lose offsets.
	/// </summary>
	public void SetLose ()
	{
		changeState (State.Lose);

		// カメラ位置
		setCameraPosition (player.transform.position + resultLoseCameraStartPosition, false);
		// 注視位置
		setCameraLookPosition (player.transform.position + resultLoseTargetStartPosition, false);
	}

	public void updateCameraLose (bool isSmooth)
	{
		// カメラアニメーション
		// カメラ位置
		setCameraPosition (player.transform.position + resultLoseCameraPosition, isSmooth);
		// 注視位置
		setCameraLookPosition (player.transform.position + resultLoseTargetPosition, isSmooth);
		setFieldOfView (resultLoseFieldView, isSmooth);
	}

	/// <summary>
	/// A new call replaces any running shake. The defaults of 0.1 and 0.004 last 25 frames, since
	/// the intensity falls by the decay once per frame.
	/// </summary>
	public void StartShake (float intensity = 0.1f, float decay = 0.004f)
	{
		this.shakeIntensity = intensity;
		this.shakeDecay = decay;
	}

	void updateShake ()
	{
		if (shakeIntensity > 0)
		{
			// Position jitters by up to shakeIntensity in any direction, and each rotation
			// component is nudged by up to ±0.2 × intensity.
			transform.position = transform.position + Random.insideUnitSphere * shakeIntensity;
			transform.rotation = new Quaternion (transform.rotation.x + Random.Range (-shakeIntensity, shakeIntensity) * 0.2f,
				transform.rotation.y + Random.Range (-shakeIntensity, shakeIntensity) * 0.2f,
				transform.rotation.z + Random.Range (-shakeIntensity, shakeIntensity) * 0.2f,
				transform.rotation.w + Random.Range (-shakeIntensity, shakeIntensity) * 0.2f);
			// Decay is counted per frame, not per second, so how long a shake lasts depends on the
			// frame rate.
			shakeIntensity -= shakeDecay;
		}
	}
}
