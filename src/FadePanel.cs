/*
 * Sets up the fade overlay with its mask collider colour.
 */
using UnityEngine;

public class FadePanel : AbstractPanel
{
	public void Initialize(Color color)
	{
		IsInitializedDepth = true;
		initialize();
		SetMaskColliderColor(color);
	}
}
