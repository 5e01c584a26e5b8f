using UnityEngine;

/// <summary>
/// タイミングごとに、設定されてるオブジェクトをアクティブにしたりします 
/// 設定された時間がすぎると、次のオブジェクトをアクティブにします
/// </summary>
public class ActiveSetter : MonoBehaviour {
	/// <summary>
	/// Each Times entry is how long the Objects entry at the same index stays active.
	/// </summary>
	public GameObject[] Objects;		// オブジェクトの配列
	public float[] Times;				// オブジェクトの時間

	private float timerNow;			// 現在の時間　
	private float timerMax;			// 現在のオブジェクトの時間
	private int currentOffset;		// 現在のタイムのオフセット　

	// Use this for initialization
	void Start() {
		// Shows the first object as soon as it starts.
		this.changeActiveObject(0);
	}

	// Update is called once per frame
	void Update() {
		// Any time left over past timerMax is dropped, because switching objects resets the timer
		// to 0.
		this.timerNow += Time.deltaTime;

		// 設定時間までたったら、次のオブジェクトにする
		if (this.timerNow >= this.timerMax) {
			this.changeNextObject();
		}
	}

	// 次のオブジェクトにする  
	private void changeNextObject() {
		this.currentOffset++;

		// Wraps back to the first object after the last one, so the cycle repeats.
		if (this.currentOffset >= this.Objects.Length) {
			this.currentOffset = 0;
		}

		// 指定したオブジェクトをアクティブに
		this.changeActiveObject(this.currentOffset);
	}

	// 指定したオブジェクトをアクティブに 
	private void changeActiveObject(int offset) {
		for (int i = 0; i < this.Objects.Length; i++) {
			// オブジェクトを取る
			GameObject child = (i >= this.Objects.Length) ? null : this.Objects[i];
			if (child != null) {
				// アクティブの切り替え
				child.gameObject.SetActive(i == offset);
			}

			// タイマーセット
			if (i == offset) {
				// An object with no time entry gets 0, so it is skipped on the next frame.
				this.timerMax = (i >= this.Times.Length) ? 0 : this.Times[i];
			}
		}

		// 時間を初期化
		this.timerNow = 0;
		this.currentOffset = offset;
	}
}
