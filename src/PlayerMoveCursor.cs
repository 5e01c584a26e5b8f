/*
 * Short-lived cursor marker: Initialize places it and starts its child particle effect, and Update
 * destroys the object once DestroyTime seconds have passed.
 */
using UnityEngine;

public class PlayerMoveCursor : MonoBehaviour {
	
	float timer;
	public float DestroyTime = 1.0f;
	
	void Update () {
		timer += Time.deltaTime;
		if (timer >= DestroyTime) {
			GameObject.Destroy(gameObject);
		}
	}
	
	public void Initialize(Vector3 position)
	{
		transform.position = position;
		// Resetting the timer here means a second Initialize call restarts the full DestroyTime
		// countdown.
		timer = 0.0f;
		GetComponentInChildren<ParticleSystem>().Play();
	}
}
