/*
 * In Awake, spawns a copy of the prefab if one is set, then destroys either the whole game object
 * or only this component.
 */
using UnityEngine;

// 動的生成するだけのクラス
// prefab: 動的生成するプレハブ
// IsDestroyGameObject: ゲームオブジェクトのみ削除するか(AwakeでするのでStartは通らない)
public class InstantiatePrefabStarter : MonoBehaviour {
	public GameObject prefab;
	public bool IsDestroyGameObject;

	void Awake() {
		if (prefab != null) {
			Instantiate(prefab);
		}
		if (this.IsDestroyGameObject) {
			Destroy(gameObject);
		} else {
			Destroy(this);
		}
	}
}
