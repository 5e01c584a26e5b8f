/*
 * Holds an inspector-set ambient color and intensity; SwitchWeatherTest copies the color into the
 * scene's ambient light.
 */
using UnityEngine;

public class AmbientLightDefine : MonoBehaviour {
	[SerializeField]
	private Color _lightColor = Color.white;

	public Color LightColor {
		get {
			return _lightColor;
		}
	}

	[SerializeField]
	private float _intensity = 1f;

	public float Intensity {
		get {
			return _intensity;
		}
	}
}
