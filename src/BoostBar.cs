using UnityEngine;

/// <summary>
/// ゲージ・バーの更新
/// </summary>
public class BoostBar : MonoBehaviour {
 
	public UISlider slider;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The slider is written only when the value differs, which avoids redundant NGUI updates
		// every frame.
		float value = WorldData.SaveData.LeftBoost;
		if (slider.value != value)
		{
			slider.value = value;
		}
	}
}
