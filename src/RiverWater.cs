/*
 * Each frame, also in the editor, scrolls the river material's wave offset: four per-channel
 * offsets grow with level time and are wrapped into -0.5 to 0.5 by IEEERemainder, then _testSpeed
 * is added to the middle two before the vector is written to _WaveOffset.
 */
using UnityEngine;

/**
 * 川のマテリアルプロパティを制御するクラス
 */
[ExecuteInEditMode]
public class RiverWater : MonoBehaviour {

	// マテリアルプロパティ
	[SerializeField]
	private Vector4 _waveSpeed;
	[SerializeField]
	private float
		_waveScale = 0.03f,
		_testSpeed = 0;
	// キャッシュ
	private Renderer cacheRenderer;


	Renderer getRenderer()
	{
		if (cacheRenderer == null) {
			cacheRenderer = GetComponent<Renderer>();
		}
		return cacheRenderer;
	}

	/**
	 * 実行開始時
	 */
	void Start () {
	}

	void Update () {
		Renderer r = getRenderer ();
		if (r == null) {
			return;
		}
		// sharedMaterial is the material asset itself, so every renderer using it scrolls
		// together.
		Material material = r.sharedMaterial;
		if (material == null) {
			return;
		}

		// 波のスケール
		Vector4 scale = new Vector4 (_waveScale, _waveScale, _waveScale * 0.4f, _waveScale * 0.45f);
		// 流れのスピード
		
		double time = Time.timeSinceLevelLoad / 20.0;
		Vector4 speed = new Vector4(
			(float)System.Math.IEEERemainder(_waveSpeed.x * scale.x * time, 1f), 
			(float)System.Math.IEEERemainder(_waveSpeed.y * scale.y * time, 1f), 
			(float)System.Math.IEEERemainder(_waveSpeed.z * scale.z * time, 1f), 
			(float)System.Math.IEEERemainder(_waveSpeed.w * scale.w * time, 1f));

		speed.y += _testSpeed;
		speed.z += _testSpeed;

		material.SetVector ("_WaveOffset", speed);
	}
}
