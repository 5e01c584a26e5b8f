/*
 * Drives a separate camera that renders a target object into the UI rectangle marked by the
 * TopLeft and BottomRight transforms. Initialize picks or loads the camera and links it through a
 * UIViewport to the root's UI camera. Assigning CurrentTarget then places the camera at an offset
 * from the target, or parks it at GameSystem.SubspacePosition2 when there is none. The camera's
 * GameObject follows this component's enable state and is destroyed along with it.
 */
using UnityEngine;

public class WidgetViewport : MonoBehaviour {
	public Transform TopLeft = null;

	public Transform BottomRight = null;

	// カメラの方向
	public Vector3 CameraDirection = new Vector3(0.0f, 1.3f, 7.6f);

	// カメラの向き
	public Vector3 CameraAngle = new Vector3(3.5f, 180.0f, 0.0f);

	// カメラのビュー幅
	public float CameraFieldOfView = 15.5f;

	// カメラ対象のトランスフォーム
	Transform currentTarget = null;

	// 使用するカメラ
	Camera currentCamera = null;

	#region プロパティ

	/// <summary>
	/// カメラ対象のトランスフォームを取得.
	/// </summary>
	public Transform CurrentTarget {
		get { return currentTarget; }
		set {
			currentTarget = value;
			// Assigning a target immediately repositions and enables or disables the camera.
			UpdateCamera();
		}
	}

	/// <summary>
	/// 使用するカメラを取得.
	/// </summary>
	public Camera CurrentCamera {
		get { return currentCamera; }
	}

	#endregion

	#region 関数

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize(Camera camera = null, int layer = 15)
	{
		// Nothing is set up unless both corner transforms are assigned.
		if (TopLeft != null && BottomRight != null) {
			if (camera != null) {
				currentCamera = camera;
			}
			else {
				// The camera is loaded only when none is held yet; later calls reuse it.
				if (currentCamera == null) {
					GameObject cameraObj = ResourceLoad.Camera("UIViewportCamera");
					if (cameraObj != null) {
						currentCamera = cameraObj.GetComponent<Camera>();
					}
				}

				if (currentCamera == null) {
					return;
				}

				// A loaded or reused camera gets a culling mask for the single given layer, so the
				// default 15 gives 1 << 15 = 32768. Layer 0 leaves the mask unchanged, and a
				// camera passed in is never altered.
				if (layer != 0) {
					currentCamera.cullingMask = 1 << layer;
				}
			}

			InitializeViewport(TopLeft, BottomRight);
			UpdateCamera();
		}
	}

	/// <summary>
	/// ウィジェットビューポートの初期化.
	/// </summary>
	public void InitializeViewport(Transform topLeft, Transform bottomRight)
	{
		TopLeft = topLeft;
		BottomRight = bottomRight;

		// ルートのカメラに合わせる
		UIViewport viewport = currentCamera.GetComponent<UIViewport>();
		if (viewport == null) {
			viewport = currentCamera.gameObject.AddComponent<UIViewport>();
		}
		viewport.sourceCamera = AbstractRoot.Find().Camera;
		viewport.topLeft = TopLeft;
		viewport.bottomRight = BottomRight;
	}

	/// <summary>
	/// 更新.
	/// </summary>
	void Update()
	{
	}

	/// <summary>
	/// カメラの更新.
	/// </summary>
	public void UpdateCamera()
	{
		if (currentCamera != null) {
			// カメラの有効無効
			currentCamera.enabled = (currentTarget != null && enabled && gameObject.activeInHierarchy);

			if (currentTarget != null) {
				// 位置
				if (currentCamera.transform.localPosition != CameraDirection) {
					currentCamera.transform.localPosition = currentTarget.position + CameraDirection;
				}

				// 向き
				if (currentCamera.transform.eulerAngles != CameraAngle) {
					currentCamera.transform.eulerAngles = CameraAngle;
				}

				// ビュー幅
				if (currentCamera.fieldOfView != CameraFieldOfView) {
					currentCamera.fieldOfView = CameraFieldOfView;
				}
			}
			else {
				currentCamera.transform.localPosition = GameSystem.SubspacePosition2;
			}
		}
	}

	/// <summary>
	/// 有効になったとき.
	/// </summary>
	void OnEnable()
	{
		if (currentCamera != null) {
			currentCamera.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 無効になったとき.
	/// </summary>
	void OnDisable()
	{
		if (currentCamera != null) {
			currentCamera.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 破棄されたとき.
	/// </summary>
	void OnDestroy()
	{
		if (currentCamera != null) {
			// This also destroys a camera that was passed into Initialize.
			Destroy(currentCamera.gameObject);
		}
	}

	#endregion
}
