/*
 * Turns this object toward a camera each frame, using Camera.main for as long as no camera has
 * been set.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
	Transform target;
	public bool FreezeY = true;

	void Update ()
	{
		if (target == null)
		{
			SetTarget (Camera.main);
		}

		if (target != null)
		{
			// FreezeY aims at the camera's point at this object's own height, so only the yaw
			// changes.
			if (FreezeY)
			{
				transform.LookAt (new Vector3 (target.position.x, transform.position.y, target.position.z));
			}
			else
			{
				transform.LookAt (target.position);
			}
		}
	}

	public void SetTarget (Camera camera)
	{
		if (camera != null)
		{
			target = camera.transform;
		}
	}
}
