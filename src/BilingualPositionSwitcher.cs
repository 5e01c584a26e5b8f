/*
 * Moves the object on Awake to one of two inspector-set local positions: the Japanese one when the
 * language is Japanese, the English one otherwise.
 */
using UnityEngine;

public class BilingualPositionSwitcher : MonoBehaviour
{
	[SerializeField]
	private Vector3 Japanese;
	[SerializeField]
	private Vector3 English;

	void Awake()
	{
		gameObject.transform.localPosition = LanguageSettings.IsJapanese ? Japanese : English;
	}
}
