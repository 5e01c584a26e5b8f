/*
 * Drives a gauge toward a target fraction. SetValue stores a current and maximum value, and the
 * private gaugeValue turns them into a fraction from 0 to GaugeValueLimit. Subclasses display that
 * fraction through setGaugeValue and report what is shown through getGaugeValue. When animation is
 * requested, Update steps the shown value toward the target each frame until the two are equal,
 * which is also the test IsAnimation uses.
 */
using UnityEngine;

public abstract class AbstractGauge : AbstractWidget
{
	private UISprite sprite;

	// 値の上限(0~1)
	public float GaugeValueLimit = 1f;

	// アニメーションのタイマー
	private float timer;

	// 値のタイマーによる補正値
	private const float animationAddValue = 0.5f;

	//----------------------------------------------------------------
	// 値
	private float gaugeValue
	{
		get
		{
			// Reading the fraction also writes GaugeValueLimit back into 0..1 as a side effect.
			if (GaugeValueLimit > 1f) {
				GaugeValueLimit = 1f;
			}
			if (GaugeValueLimit < 0f) {
				GaugeValueLimit = 0f;
			}
			// Example: nowValue 30, maxValue 60 and limit 0.8 give 0.4. A nowValue of 0 or the -1
			// start value returns 0 without dividing, so Empty's 0-of-0 pair shows 0 and Full's
			// 1-of-1 shows the whole limit.
			return nowValue > 0f ? GaugeValueLimit * (nowValue / maxValue) : 0f;
		}
	}

	//----------------------------------------------------------------
	// 現在の値
	private float nowValue = -1f;

	// 最大値
	private float maxValue = -1f;

	// タイマーの上限
	private float timerLimit = 0.01f;

	//----------------------------------------------------------------
	// 現在の値
	public float NowValue
	{
		get {
			return nowValue;
		}
	}

	//----------------------------------------------------------------
	// アニメーション中か
	public bool IsAnimation
	{
		get {
			return getGaugeValue() != gaugeValue;
		}
	}

	//----------------------------------------------------------------
	// スプライト
	public UISprite Sprite
	{
		get {
			if (sprite == null) {
				sprite = GetComponent<UISprite>();
			}
			return sprite;
		}
	}

	// スプライトの色を変える
	public void SetSpriteColor(Color color)
	{
		if (Sprite != null) {
			Sprite.color = color;
		}
	}

	//----------------------------------------------------------------
	// アニメーション用
	private void Update()
	{
		// The step is timer times 0.5, so the shown value moves 0.5 per second whatever the frame
		// rate. At 60 fps each frame passes the 0.01 timerLimit and moves about 0.008, so going
		// from 0 to 1 takes about two seconds.
		if (IsAnimation) {
			timer += Time.deltaTime;
			if (timer >= timerLimit) {
				float oldValue = getGaugeValue();
				float newValue = gaugeValue;
				float timerAddValue = timer * animationAddValue;
				if (oldValue < newValue) {
					oldValue += timerAddValue;
					// Clamping onto the target makes the two values exactly equal, which is what
					// ends IsAnimation's float comparison.
					if (oldValue > newValue) {
						oldValue = newValue;
					}
				}
				else if (oldValue > newValue) {
					oldValue -= timerAddValue;
					if (oldValue < newValue) {
						oldValue = newValue;
					}
				}
				setGaugeValue(oldValue);
				timer = 0f;
			}
		}
	}

	//----------------------------------------------------------------
	// 値を設定
	public void SetValue(float nowValue, float maxValue, bool isAnimation)
	{
		nowValue = UnityUtility.Range(0f, maxValue, nowValue);
		// The change check uses the value returned by UnityUtility.Range. The -1 start values let
		// the first call pass whenever maxValue isn't -1. An unchanged pair does nothing, not even
		// a snap when isAnimation is false.
		if (nowValue != this.nowValue || maxValue != this.maxValue) {
			this.nowValue = nowValue;
			this.maxValue = maxValue;
			// Without animation the display jumps straight to the target, so Update has nothing
			// left to do.
			if (!isAnimation) {
				// アニメーションしない
				setGaugeValue(gaugeValue);
			}
		}
	}

	// 値を設定
	public void SetValue(float nowValue, float maxValue)
	{
		SetValue(nowValue, maxValue, true);
	}

	//----------------------------------------------------------------
	// 満タン
	public void Full(bool isAnimation)
	{
		SetValue(1, 1, isAnimation);
	}

	// 空
	public void Empty(bool isAnimation)
	{
		SetValue(0, 0, isAnimation);
	}

	//----------------------------------------------------------------
	// 拡大アニメーション
	public void ScaleAnimation(bool isReverse)
	{
		TweenScale tweenScale = GetComponent<TweenScale>();
		if (tweenScale != null) {
			if (!isReverse) {
				tweenScale.PlayForward();
			}
			else {
				tweenScale.PlayReverse();
			}
		}
	}

	//----------------------------------------------------------------
	protected abstract void setGaugeValue(float value);

	//----------------------------------------------------------------
	protected abstract float getGaugeValue();
}
