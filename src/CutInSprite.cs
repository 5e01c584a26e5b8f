/*
 * Slides a UISprite in from the left or right by moving its anchor offsets over a set duration.
 * StartAnimation places the sprite one width outside its final spot, and Update moves both anchors
 * each frame until the time fraction reaches 1.
 */
using UnityEngine;

public class CutInSprite : MonoBehaviour
{
	public enum Type
	{
		Left,
		Right,
	}

	public UISprite Target;

	private Type type;
	private float timer;
	private float duration;
	private bool isAnimation;

	void Update()
	{
		if (isAnimation)
		{
			timer += Time.deltaTime;

			// Movement continues only while the sprite is still offset toward its starting side.
			if (((Type.Left == type && Target.leftAnchor.absolute < 0) ||
			     (Type.Right == type && Target.rightAnchor.absolute > 0)))
			{
				float val = UnityUtility.Range(0f, 1f, timer/duration);

				int width = (int)(Target.width*val);

				if (Type.Left == type)
				{
					// From the left with width 200, a val of 0.5 gives offsets -100 and 100, and a
					// val of 1 gives 0 and 200.
					Target.leftAnchor.absolute = width - Target.width;
					Target.rightAnchor.absolute = width;
				}
				else
				{
					Target.leftAnchor.absolute = -width;
					Target.rightAnchor.absolute = Target.width - width;
				}

				if (val == 1f)
				{
					isAnimation = false;
				}
			}
		}
	}

	/// <summary>
	/// アニメーションを開始する
	/// </summary>
	public void StartAnimation(Type type, float duration)
	{
		if (Target != null)
		{
			this.type = type;
			if (Type.Left == type)
			{
				Target.leftAnchor.absolute = -Target.width;
				Target.rightAnchor.absolute = 0;
			}
			else
			{
				Target.leftAnchor.absolute = 0;
				Target.rightAnchor.absolute = Target.width;
			}
			isAnimation = true;
			timer = 0f;
			// A duration of zero or less falls back to half a second, which also keeps Update from
			// dividing by zero.
			this.duration = duration > 0f ? duration : 0.5f;
		}
	}
}
