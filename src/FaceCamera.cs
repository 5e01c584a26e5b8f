/*
 * Renders a close-up of one object by moving it onto its own layer and following a face transform.
 * Initialize parents the camera to that transform, culls everything but the chosen layer and moves
 * every child of the target onto it. LateUpdate keeps the camera at a fixed offset from the face,
 * and OnDestroy puts the target's children back on the layer the target root had.
 */
using UnityEngine;

[RequireComponent (typeof (Camera))]
public class FaceCamera : MonoBehaviour
{
	new Camera camera;
	GameObject target;
	Transform faceTarget;
	Vector3 direction;
	float distance;
	/// <summary>
	/// Layer of the target root only; OnDestroy applies it to every child.
	/// </summary>
	int originalLayer;

	public Camera Camera { get { return camera; } }

	// direction: ターゲットからの方向
	// distance: ターゲットからの距離
	public void Initialize (GameObject target, Transform faceTarget, Vector3 direction, float distance, WorldData.Layer layer = WorldData.Layer.FaceCamera, CameraClearFlags clearFlag = CameraClearFlags.SolidColor)
	{
		if (target != null)
		{
			camera = GetComponent<Camera> ();
			this.target = target;
			originalLayer = target.layer;

			// 親を設定
			transform.parent = faceTarget.transform;
			this.faceTarget = faceTarget;

			this.direction = direction;
			this.distance = distance;

			updatePosition ();


			// ターゲットに対象のレイヤを当てる
			int lay = WorldData.GetLayer (layer);
			camera.cullingMask = 1 << lay;
			foreach (Transform item in this.target.GetComponentsInChildren<Transform> ())
			{
				item.gameObject.layer = lay;
			}

			// クリアフラグ
			if (clearFlag != CameraClearFlags.SolidColor)
			{
				camera.clearFlags = clearFlag;
			}
		}
		else
		{
			// Without a target, the component removes itself.
			Destroy (this);
		}
	}

	void LateUpdate ()
	{
		updatePosition ();
	}

	void updatePosition ()
	{
		// カメラ位置更新
		if (camera.enabled)
		{
			transform.position = faceTarget.transform.position;
			// Resetting rotation makes Translate move along world axes, so the offset is the face
			// rotation applied to direction, scaled by distance; direction (0,0,1) with distance
			// 0.5 puts the camera half a unit along the face's forward.
			transform.rotation = Quaternion.identity;
			transform.Translate (faceTarget.transform.rotation * direction * distance);
			transform.LookAt (faceTarget.transform.position);
		}
	}

	void OnDestroy ()
	{
		// 元のレイヤを戻す
		if (target != null)
		{
			foreach (Transform item in target.GetComponentsInChildren<Transform> ())
			{
				item.gameObject.layer = originalLayer;
			}
		}
	}
}
