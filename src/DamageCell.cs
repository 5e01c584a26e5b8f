/*
 * Floating damage or heal number that follows a world Transform. Initialize parents the cell,
 * snaps it to the target's screen position, adds a delay to every UITweener and plays it. It then
 * styles the number by its sign and shows the optional background, miss and effect sprites. Update
 * advances timer and re-projects the position each frame, and Finished destroys the object.
 */
using System;
using UnityEngine;

public class DamageCell : AbstractWidget
{
	public UILabel ValueLabel;

	public UISprite BackGround;

	public UISprite MissImage;

	public UISprite EffectImage;

	/// <summary>
	/// Vertical offset added in root space after the target is projected.
	/// </summary>
	public float CorrectY;

	private Transform target;

	private float timer;

	public Transform Target
	{
		get
		{
			return this.target;
		}
	}

	public float Timer
	{
		get
		{
			return this.timer;
		}
	}

	public bool IsBeginning
	{
		get
		{
			// True for the first 0.8 seconds of accumulated deltaTime.
			return this.timer < 0.8f;
		}
	}

	private void Update()
	{
		this.timer += Time.deltaTime;
		this.updatePosition();
	}

	private void updatePosition()
	{
		// Without a target, the cell keeps its last position.
		if (this.target != null)
		{
			Vector3 vector = base.Root.WorldToRootPosition(this.target.position, base.Root.MainCamera);
			vector.y += this.CorrectY;
			base.transform.localPosition = vector;
		}
	}

	public void Initialize(Transform target, int value, Transform parent, AtlasImage backGround, AtlasImage missImage, float delay, AtlasImage effectImage = AtlasImage.None)
	{
		// A null target leaves the cell unparented and its tweeners unplayed.
		if (target != null)
		{
			base.transform.parent = parent;
			base.transform.localScale = Vector3.zero;
			this.target = target;
			this.updatePosition();
			UITweener[] components = base.GetComponents<UITweener>();
			foreach (UITweener uitweener in components)
			{
				// The delay adds to each tweener's existing delay: a delay of 0.2 plus 0.5 gives
				// 0.7.
				uitweener.delay += delay;
				uitweener.PlayForward();
			}
			if (this.ValueLabel != null)
			{
				// Positive values use one palette. Negative values show their absolute value in
				// another, so -35 shows "35". Zero clears the label.
				if (value > 0)
				{
					this.ValueLabel.text = value.ToString();
					this.ValueLabel.effectColor = UnityUtility.MakeColor(0xe, 0x58, 0x53, 0xff);
					this.ValueLabel.gradientTop = UnityUtility.MakeColor(0xa5, 0xe8, 0xc2, 0xff);
					this.ValueLabel.gradientBottom = UnityUtility.MakeColor(0, 0xa9, 0x9d, 0xff);
				}
				else if (value < 0)
				{
					this.ValueLabel.text = (-value).ToString();
					this.ValueLabel.effectColor = UnityUtility.MakeColor(0x68, 0x1a, 0xf, 0xff);
					this.ValueLabel.gradientTop = UnityUtility.MakeColor(0xaf, 0, 0xe, 0xff);
					this.ValueLabel.gradientBottom = UnityUtility.MakeColor(0xff, 0x24, 0x43, 0xff);
				}
				else
				{
					this.ValueLabel.text = null;
				}
			}
			if (this.BackGround != null)
			{
				bool active = AtlasImage.None != backGround;
				this.BackGround.gameObject.SetActive(active);
				if (active)
				{
					this.BackGround.spriteName = backGround.GetName();
					this.BackGround.width = backGround.GetWidth();
					this.BackGround.height = backGround.GetHeight();
				}
			}
			if (this.MissImage != null)
			{
				// The miss image shows only for exactly 0 and only when a miss sprite is given.
				bool active2 = AtlasImage.None != missImage && value == 0;
				this.MissImage.gameObject.SetActive(active2);
				if (active2)
				{
					this.MissImage.spriteName = missImage.GetName();
					this.MissImage.width = missImage.GetWidth();
					this.MissImage.height = missImage.GetHeight();
				}
			}
			if (this.EffectImage != null)
			{
				bool active3 = AtlasImage.None != effectImage;
				this.EffectImage.gameObject.SetActive(active3);
				if (active3)
				{
					this.EffectImage.spriteName = effectImage.GetName();
					this.EffectImage.width = effectImage.GetWidth();
					this.EffectImage.height = effectImage.GetHeight();
				}
			}
		}
	}

	/// <summary>
	/// Destroys the whole GameObject, not only this component.
	/// </summary>
	public void Finished()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
