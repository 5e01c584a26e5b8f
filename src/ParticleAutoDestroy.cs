/*
 * Destroys its GameObject once a non-looping particle system has emitted at least once and all of
 * its particles are gone.
 */
using System;
using UnityEngine;

public class ParticleAutoDestroy : MonoBehaviour
{
	/// <summary>
	/// Stops the object from being destroyed in the frames before the first particle appears.
	/// </summary>
	private bool hasEmitted;

	private void Update()
	{
		ParticleSystem component = base.GetComponent<ParticleSystem>();
		if (component != null && component.particleCount > 0)
		{
			hasEmitted = true;
		}
		if (component != null && hasEmitted && !component.loop && component.particleCount == 0)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
