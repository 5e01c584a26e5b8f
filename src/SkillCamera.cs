/*
 * Follows a target each frame, matching its position and rotation, then turning 90 degrees to the
 * left about its own up axis.
 */
using UnityEngine;

public class SkillCamera : MonoBehaviour
{
	public enum Types
	{
		None,
		Normal,
	}

	Camera camera;
	Types type;
	Transform target;

	public Camera Camera { get { return camera; } }

	void Update ()
	{
		updateTraceTarget ();
	}

	public void Initialize (Types type, Transform target)
	{
		camera = GetComponent<Camera> ();
		this.type = type;
		this.target = target;

		// Places the camera at once, so it is correct before the first Update; target must not be
		// null.
		updateTraceTarget ();
	}

	void updateTraceTarget ()
	{
		// ターゲットを追跡
		transform.position = target.transform.position;
		transform.eulerAngles = target.transform.eulerAngles;
		transform.Rotate (new Vector3 (0f, 1f, 0f), -90f);
	}
}
