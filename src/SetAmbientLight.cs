using UnityEngine;

/// <summary>
/// Stores a colour only; nothing shown applies it to the scene.
/// </summary>
[ExecuteInEditMode]
public class SetAmbientLight : MonoBehaviour {
	[SerializeField]
	private Color _lightColor = Color.white;

	public Color LightColor {
		get {
			return _lightColor;
		}
	}

	// Update is called once per frame
	void Update () {
	}
}
