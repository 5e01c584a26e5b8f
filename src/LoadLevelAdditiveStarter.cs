/*
 * In Awake, loads the named scene additively when the name is non-empty, then destroys either the
 * whole game object or only this component, depending on IsDestroyGameObject.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// シーンを追加ロードするだけのクラス
// SceneName: 追加ロードするシーン名
// IsDestroyGameObject: ゲームオブジェクトのみ削除するか(AwakeでするのでStartは通らない)
public class LoadLevelAdditiveStarter : MonoBehaviour {
	public string SceneName;
	public bool IsDestroyGameObject;

	void Awake() {
		if (!string.IsNullOrEmpty(SceneName)) {
			SceneManager.LoadScene(SceneName, LoadSceneMode.Additive);
		}
		if (this.IsDestroyGameObject) {
			Destroy(gameObject);
		} else {
			Destroy(this);
		}
	}
}
