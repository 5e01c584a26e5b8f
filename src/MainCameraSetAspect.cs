/*
 * Removes itself from its object as soon as it wakes, so it has no lasting effect.
 */
using UnityEngine;

public class MainCameraSetAspect : MonoBehaviour
{
	void Awake ()
	{
		Destroy (this);
	}
}
