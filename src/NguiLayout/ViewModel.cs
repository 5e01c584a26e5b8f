using UnityEngine;

namespace NguiLayout
{
	// 子オブジェクトを名前で引くレイアウト
	/// <summary>
	/// Looks up the widgets of a prefab by child name. A name may be a path of names joined by
	/// dots ("Footer.Center.Label"): each part is searched for below the previous one, at any depth,
	/// inactive children included. onEnable holds handlers called with true when the object is
	/// enabled and false when it is disabled; a handler added later is called at once with the
	/// current state.
	/// </summary>
	public class ViewModel : MonoBehaviour
	{
		// 有効・無効が変わったときの処理
		public ActionPropaty<bool> onEnable = new ActionPropaty<bool>(false);

		private void OnEnable()
		{
			onEnable.Value = true;
		}

		private void OnDisable()
		{
			onEnable.Value = false;
		}

		//----------------------------------------------------------------
		// 子オブジェクトを探す
		public Transform FindChild(string name)
		{
			if (string.IsNullOrEmpty(name)) {
				return null;
			}
			Transform current = transform;
			foreach (string part in name.Split('.')) {
				current = current.Find(part) ?? findDescendant(current, part);
				if (current == null) {
					return null;
				}
			}
			return current;
		}

		// Breadth first, so the nearest child of that name wins.
		private static Transform findDescendant(Transform parent, string name)
		{
			for (int i = 0; i < parent.childCount; i++) {
				Transform child = parent.GetChild(i);
				if (child.name == name) {
					return child;
				}
			}
			for (int i = 0; i < parent.childCount; i++) {
				Transform found = findDescendant(parent.GetChild(i), name);
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		private T get<T>(string name) where T : Component
		{
			Transform child = FindChild(name);
			return (child != null) ? child.GetComponent<T>() : null;
		}

		//----------------------------------------------------------------
		public UILabel GetLabel(string name)
		{
			return get<UILabel>(name);
		}

		public UISprite GetSprite(string name)
		{
			return get<UISprite>(name);
		}

		public UITexture GetTexture(string name)
		{
			return get<UITexture>(name);
		}

		public UIButton GetButton(string name)
		{
			return get<UIButton>(name);
		}

		public UISlider GetSlider(string name)
		{
			return get<UISlider>(name);
		}

		public UIPopupList GetPopupList(string name)
		{
			return get<UIPopupList>(name);
		}

		public ViewModel GetViewModel(string name)
		{
			return get<ViewModel>(name);
		}

		//----------------------------------------------------------------
		// ボタンの処理を設定(null なら外す)
		// objectName renames the button's object, for handlers that read an id back from the
		// clicked button's name.
		public void SetButton(string name, EventDelegate.Callback callback, string objectName = null)
		{
			UIButton button = GetButton(name);
			if (button != null) {
				if (callback != null) {
					EventDelegate.Set(button.onClick, callback);
				}
				else {
					button.onClick.Clear();
				}
				if (objectName != null) {
					button.gameObject.name = objectName;
				}
			}
		}

		// プルダウンの選択が変わったときの処理を設定
		public void SetPopupList(string name, EventDelegate.Callback callback)
		{
			UIPopupList popupList = GetPopupList(name);
			if (popupList != null) {
				if (callback != null) {
					EventDelegate.Set(popupList.onChange, callback);
				}
				else {
					popupList.onChange.Clear();
				}
			}
		}
	}
}
