/*
 * Turns about local y by _rotateSpeed degrees per physics tick.
 */
using UnityEngine;

public class objectRotator : MonoBehaviour {
	[SerializeField]
	private float _rotateSpeed = 0.01f;

	private void FixedUpdate() {
		transform.Rotate(new Vector3(0, _rotateSpeed, 0));
	}
}
