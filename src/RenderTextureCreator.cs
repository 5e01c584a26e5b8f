/*
 * Makes the camera on this object draw into a new 256 by 256 texture, exposed through Texture,
 * then destroys the whole object after its first render.
 */
using UnityEngine;

// RenderTextureを生成し、そのRenderTextureをGetComponentしたCameraの出力先にする
[RequireComponent (typeof (Camera))]
public class RenderTextureCreator : MonoBehaviour
{
	RenderTexture texture;

	public RenderTexture Texture { get { return texture; } }

	void Awake ()
	{
		// RenderTexture を作る
		texture = new RenderTexture (256, 256, 24);
		texture.enableRandomWrite = false;
		texture.filterMode = FilterMode.Bilinear;
		texture.antiAliasing = 1;

		// レンダリング先はテクスチャ
		GetComponent<Camera> ().targetTexture = texture;
	}

	void OnPostRender ()
	{
		// The texture created with new is not released by this destroy.
		Destroy (gameObject);
	}
}
