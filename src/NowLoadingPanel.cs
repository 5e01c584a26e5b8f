/*
 * Sets up a loading overlay with its mask color and icon position, setting IsInitializedDepth
 * before base initialization runs.
 */
using UnityEngine;

public class NowLoadingPanel : AbstractPanel
{
	public UISprite Icon;

	public void Initialize(UnityEngine.Color color, Vector3 iconPosition)
	{
		IsInitializedDepth = true;

		base.initialize();
		this.SetMaskColliderColor(color);
		if (Icon != null) { Icon.transform.localPosition = iconPosition; }
	}
}
