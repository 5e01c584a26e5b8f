/*
 * Fades an effect out. On Start it swaps the first child MeshRenderer's material for a gray
 * vertex-color transparent one that keeps the texture. It then uses iTween to tween the color to
 * white with zero alpha over Time, after waiting Delay.
 */
using UnityEngine;


/// <summary>
/// エフェクトのフェードアウト演出 旧来の Effect コンポーネント
/// </summary>
public class FadeoutEffect : MonoBehaviour
{
	public float Time;
	public float Delay;


	private void Start()
	{
		MeshRenderer mesh = this.gameObject.GetComponentInChildren<MeshRenderer>();
		if (mesh != null)
		{
			// If there is no mesh or the shader is not found, nothing is changed and the effect
			// stays opaque.
			Shader trans = Shader.Find("Mobile/Transparent/Vertex Color");
			if (trans != null)
			{
				Material mat = new Material(trans);
				if (mat != null)
				{
					mat.color = Color.gray;
					mat.mainTexture = mesh.material.mainTexture;
					mesh.material = mat;

					iTween.ColorTo(mesh.gameObject, iTween.Hash(
						"r", 1.0f,
						"g", 1.0f,
						"b", 1.0f,
						"a", 0.0f,

						"time", Time,
						"delay", Delay
					));
				}
			}
		}
	}
}
