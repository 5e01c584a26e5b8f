/*
 * A one-shot lottery flower. When idle, Lottery removes the sphere collider and draws a hit with a
 * 5 in 100 chance; a miss starts its animation at once, while a hit waits for StartAnimation.
 * Update watches for the ending animation state and then destroys the object, and disabling it
 * also destroys it.
 */
using UnityEngine;

public class ZoneStarFlower : Zone
{
	enum states
	{
		Idle,
		Miss,
		Hit,
	}

	states		state;
	BoxCollider	boxCollider;
	SphereCollider sphereCollider;
	Animator	animator;
	/// <summary>
	/// Set once the trigger fires; Update checks for the end state only while it is set.
	/// </summary>
	bool		isAnimation;

	public bool IsIdle
	{
		get { return this.state == states.Idle; }
	}
	public bool IsHit
	{
		get { return this.state == states.Hit; }
	}

	void Update ()
	{
		if (this.isAnimation)
		{
			switch (this.state)
			{
				case states.Hit:
					// Reaching the "_end" state of the chosen animation counts as finished.
					if (UnityUtility.IsPlayingAnimation(this.animator, "flower_light_hit_end"))
					{
						this.animationFinished();
					}
					break;
				case states.Miss:
					if (UnityUtility.IsPlayingAnimation(this.animator, "flower_light_miss_end"))
					{
						this.animationFinished();
					}
					break;
			}
		}
	}

	protected override void initialize()
	{
		base.initialize();

		this.state	= states.Idle;
		this.boxCollider	= this.GetComponent<BoxCollider>();
		this.sphereCollider	= this.GetComponent<SphereCollider>();
		this.animator	= this.GetComponentInChildren<Animator>();
	}

	// 抽選.
	public void Lottery()
	{
		if (this.state == states.Idle)
		{
			GameObject.Destroy(this.sphereCollider);

			// Unity's integer Random.Range excludes the maximum, so values 0–99 are drawn and 0–4
			// hit, which is 5 in 100.
			bool	bingo	= (Random.Range(0, 100) < 5) ? true : false;
			if (bingo)
			{	// 当たり.
				this.state	= states.Hit;
			}
			else
			{	// ハズレ.
				this.state	= states.Miss;
				// Only a miss starts its animation here; a hit stays in Hit until StartAnimation
				// is called.
				this.StartAnimation();
			}
		}
	}

	// アニメーションを開始.
	public void StartAnimation()
	{
		// The flag keeps repeated calls from firing the trigger again; the box collider is removed
		// as the animation begins.
		if (!this.isAnimation)
		{
			if (this.boxCollider != null)
			{
				GameObject.Destroy(this.boxCollider);
			}
	
			if (this.state == states.Hit)
			{
				this.animator.SetTrigger("hit");
			}
			else
			{
				this.animator.SetTrigger("miss");
			}
			this.isAnimation	= true;
		}
	}

	// アニメーションが終了.
	void animationFinished()
	{
		this.isAnimation	= false;
		GameObject.Destroy(this.gameObject);
	}

	void OnDisable()
	{
		// Any disable, including scene teardown, destroys the flower object.
		GameObject.Destroy(this.gameObject);
	}
}
