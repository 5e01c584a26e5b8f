/*
 * Plays an effect overlay that pauses all animals in Effect mode from Initialize until Close.
 * Update runs a 2-second animation phase, then calls the finished delegate once. After that, an
 * auto-closing panel closes after 1 more second; otherwise a screen tap closes it. A separate fade
 * loads the particle and tweens FadeSprite in, then back out.
 */
using UnityEngine;

public class SlideInParticleEffectPanel : AbstractPanel {

	public Color MaskColor;

	public delegate void AnimationFinishedDelegate();

	private const float animationTime = 2f;
	private const float waitTime = 1f;
	private bool isAnimation = false;
	private float timer = 0;
	public bool IsAutoClose = false;
	private GameObject particle;
	protected AnimationFinishedDelegate animationFinishedDelegate = null;
	
	public UISprite FadeSprite;

	void Update() {

		if(isAnimation) {
			timer += Time.deltaTime;
			if (timer >= animationTime) {
				isAnimation = false;
				// The timer restarts so the auto-close wait counts from the end of the animation,
				// closing about 3 seconds after Initialize.
				timer = 0;
				if (animationFinishedDelegate != null) {
					animationFinishedDelegate();
					animationFinishedDelegate = null;
				}
			}
		}
		else if (IsAutoClose) {
			timer += Time.deltaTime;
			if (timer >= waitTime) {
				Close();
				timer = 0;
			}
		}
	}
	public void Initialize(AnimationFinishedDelegate animationFinishedDelegate = null, AbstractPanel.CloseDelegate closeDelegate = null) {
		initialize();
		this.animationFinishedDelegate = animationFinishedDelegate;
		this.closeDelegate = closeDelegate;
		WorldData.PauseAllAnimals(WorldData.PauseMode.Effect);
		isAnimation = true;
		timer = 0;
		initializeFade();
	}
	protected override void addMaskCollider() {
		addMaskCollider(MaskColor, new EventDelegate.Callback(ScreenButtonClick));
	}
	public override void Close() {
		// The isClosed guard resumes animals only on the first close.
		if (!isClosed) {
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Effect);
			base.Close();
		}
	}
	public void ScreenButtonClick() {
		// Taps during the animation phase are ignored.
		if(!isAnimation) {
			if (particle != null) {
				Destroy(particle);
				particle = null;
			}
			Close();
		}
	}

	public void OrnamentAnimationFinished(){
		StartFade();
	}

	private void initializeFade(){
		if (FadeSprite != null) {
			FadeSprite.alpha = 0;
		}
	}
	private void StartFade(){
		if (FadeSprite != null) {
			if (particle == null) {
				particle = ResourceLoad.Particle("ItemGetParticle");
			}
			TweenAlpha tween = FadeSprite.GetComponent<TweenAlpha> ();
			if (tween != null) {
				tween.ResetToBeginning();
				tween.PlayForward();
			}
		}
	}
	
	public void FadeAnimationFinished(){
		// Only a finished fade-in, with alpha at 1, plays the tween back with no delay, so the
		// sprite fades out again.
		if (FadeSprite != null && FadeSprite.alpha == 1) {
			TweenAlpha tween = FadeSprite.GetComponent<TweenAlpha> ();
			if (tween != null) {
				tween.delay = 0.0f;
				tween.PlayReverse();
			}
		}
	}
}
