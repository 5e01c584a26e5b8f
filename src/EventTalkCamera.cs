/*
 * Places one of a pair of side-by-side talk cameras beside a target and keeps it aimed there. Init
 * sets the target and gives the camera the left or right half of the main camera's viewport;
 * Update then places the camera from the target's facing.
 */
using UnityEngine;

public class EventTalkCamera : MonoBehaviour
{
	public enum Type
	{
		Left,
		Right,
	}

	public Type type;
	GameObject target;
	/// <summary>
	/// Offset direction in the target's local space, mirrored on x for the right camera by
	/// getDirection.
	/// </summary>
	readonly Vector3 direction = new Vector3 (0.3f, 0f, 1f);
	readonly Vector3 distance = new Vector3 (1.5f, 0f, 1.5f);

	public void Init (GameObject target, Type type)
	{
		this.target = target;
		this.type = type;

		GetComponent<Camera> ().rect = getViewportRect (this.type);
	}

	void Update ()
	{
		if (target != null)
		{
			// ターゲットの向きを元に方向を求める
			Vector3 d = target.transform.TransformDirection (getDirection (type));

			// ターゲット座標を元に位置を移動
			transform.position = target.transform.position;

			// xとzを距離分離す
			transform.position += new Vector3 (d.x * distance.x, 0, d.z * distance.z);

			// ターゲットを見る
			transform.LookAt (target.transform.position);
		}
	}

	Rect getViewportRect (Type type)
	{
		Camera mainCamera = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<Camera> ();
		Rect viewport = new Rect ();

		viewport.x = mainCamera.rect.x;
		// メッセージウィンドウの高さの分動かしただけ
		viewport.y = 0.225f;
		// With a full-width main camera, the left view covers x from 0 to 0.5 and the right view
		// from 0.5 to 1.
		viewport.width = mainCamera.rect.width * 0.5f;
		// 上と下にメッセージウィンドウが入る分狭くする
		viewport.height = 0.8f;

		// 左右カメラ
		if (type == Type.Right)
		{
			viewport.x += viewport.width;
		}

		return viewport;
	}

	Vector3 getDirection (Type type)
	{
		// Left0.3fを右モードは-0.3fにする
		switch (type)
		{
		case Type.Left:
			return new Vector3 (direction.x, direction.y, direction.z);
		}
		return new Vector3 (-direction.x, direction.y, direction.z);
	}
}
