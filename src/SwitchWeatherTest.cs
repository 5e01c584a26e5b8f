/*
 * Each frame, also in edit mode, shows only the object for the chosen weather, hides the other
 * two, and copies the first AmbientLightDefine color found under the shown object into
 * RenderSettings.ambientLight. All three object fields must be assigned.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SwitchWeatherTest : MonoBehaviour {
	private enum Weather {
		Fine, Cloudy, Night
	}


	[SerializeField]
	private Weather _weather;
	[SerializeField]
	private GameObject _fineObj;
	[SerializeField]
	private GameObject _cloudyObj;
	[SerializeField]
	private GameObject _nightObj;


	void Update () {
		switch (_weather) {
		case Weather.Fine:
			_fineObj.SetActive(true);
			_cloudyObj.SetActive(false);
			_nightObj.SetActive(false);

			SetAmbientLightColor(_fineObj);
			break;
		case Weather.Cloudy:
			_fineObj.SetActive(false);
			_cloudyObj.SetActive(true);
			_nightObj.SetActive(false);

			SetAmbientLightColor(_cloudyObj);
			break;
		case Weather.Night:
			_fineObj.SetActive(false);
			_cloudyObj.SetActive(false);
			_nightObj.SetActive(true);
			SetAmbientLightColor(_nightObj);
			break;
		}
	}

	private void SetAmbientLightColor(GameObject root) {
		AmbientLightDefine[] setters = root.GetComponentsInChildren<AmbientLightDefine>();
		// With no AmbientLightDefine under the root, the previous ambient color stays.
		if (setters.Length > 0) {
			RenderSettings.ambientLight = setters[0].LightColor;
		}
	}
}
