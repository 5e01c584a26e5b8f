using UnityEngine;

public class Fish : MonoBehaviour {
	private Vector3 position;
	private Vector3 prevPos;
	private Vector3 startPos;
	private Animator animator;
	public bool Swiming;
	
	private void Awake () {
		position = this.transform.position;
		prevPos = position;
		startPos = position;
		animator = transform.GetComponent<Animator>();
		animator.SetFloat("speed", 1);
	}

	/// <summary>
	/// Picks a new target only once the previous iTween move has landed exactly on it, so each swim
	/// leg finishes before the next starts.
	/// </summary>
	private void Update () {
			float aniSpeed = 0f;
			if(Swiming && this.transform.position == position){
				// The sphere sample is truncated to x and y, which become the x and z offsets,
				// giving a point within 3 units horizontally of the start at its original height.
				Vector2 rnd = Random.insideUnitSphere * 3.0f;
				position = new Vector3(rnd.x + startPos.x, startPos.y, rnd.y + startPos.z);
				float time = Random.Range (4f,8f);
				iTween.MoveTo (this.gameObject, iTween.Hash("x", position.x, "y", position.y, "z", position.z, "time", time, "easetype", iTween.EaseType.easeInOutQuad));				
				iTween.LookTo (this.gameObject, position, 3.5f);
			}			
				// Distance moved this frame divided by the frame time drives the animation rate,
				// so the swim cycle slows as the ease curve slows the fish.
				aniSpeed = Time.deltaTime > 0f ? Vector3.Distance ( this.transform.position, prevPos ) / Time.deltaTime : 0f;
				animator.speed = aniSpeed;
				prevPos = this.transform.position;
	}

}
