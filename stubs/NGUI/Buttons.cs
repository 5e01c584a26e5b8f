// Stand-in for NGUI: UIWidgetContainer, UIButtonColor, UIButton, UIToggle, UIToggledObjects, UIInput, UIPopupList, UIProgressBar, UISlider, UICamera (held values, change callbacks, clicks).
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	[SerializeField] protected Color mDefaultColor;
	[SerializeField] protected bool mDefaultSet;

	UIWidget targetWidget
	{
		get
		{
			GameObject go = (tweenTarget != null) ? tweenTarget : gameObject;
			return (go != null) ? go.GetComponent<UIWidget>() : null;
		}
	}

	/// <summary>Colour of the target widget in the normal state (taken from the widget the first time it is needed).</summary>
	public Color defaultColor
	{
		get
		{
			if (!mDefaultSet)
			{
				UIWidget w = targetWidget;
				mDefaultColor = (w != null) ? w.color : Color.white;
				mDefaultSet = true;
			}
			return mDefaultColor;
		}
		set { mDefaultColor = value; mDefaultSet = true; }
	}

	// Normal or disabled colour on the target widget (NGUI tweens it; here it is set at once).
	protected void SetEnabledColor(bool isEnabled)
	{
		UIWidget w = targetWidget;
		if (w == null) return;
		Color c = defaultColor;
		w.color = isEnabled ? c : disabledColor;
	}
}

public class UIButton : UIButtonColor
{
	/// <summary>The button whose onClick runs at the moment.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] bool mIsEnabled = true;
	[SerializeField] string mNormalSprite;

	/// <summary>Whether the button takes clicks; also switches its collider and colour.</summary>
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			if (isEnabled == value) return;
			mIsEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			SetEnabledColor(value);
		}
	}

	/// <summary>Sprite shown in the normal state; set on the target UISprite at once.</summary>
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			GameObject go = (tweenTarget != null) ? tweenTarget : gameObject;
			UISprite sp = (go != null) ? go.GetComponent<UISprite>() : null;
			if (sp != null && !string.IsNullOrEmpty(value)) sp.spriteName = value;
		}
	}

	// Sent by UICamera on a tap.
	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try { EventDelegate.Execute(onClick); }
			finally { current = null; }
		}
	}
}

public class UIToggle : UIWidgetContainer
{
	/// <summary>Every enabled toggle (for groups).</summary>
	public static List<UIToggle> list = new List<UIToggle>();
	/// <summary>The toggle whose onChange runs at the moment.</summary>
	public static UIToggle current;

	/// <summary>Toggles sharing a non-zero group behave as radio buttons.</summary>
	public int group = 0;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mIsActive = true;
	[System.NonSerialized] bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	public void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	// Sent by UICamera on a tap.
	protected virtual void OnClick()
	{
		if (enabled) value = !value;
	}

	public void Set(bool state, bool notify = true)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
		}
		else if (mIsActive != state)
		{
			// switch the others of the group off
			if (group != 0 && state)
			{
				for (int i = 0, imax = list.Count; i < imax; )
				{
					UIToggle cb = list[i];
					if (cb != this && cb != null && cb.group == group) cb.Set(false);
					if (list.Count != imax) { imax = list.Count; i = 0; }
					else ++i;
				}
			}
			mIsActive = state;

			if (notify && current == null)
			{
				UIToggle tog = current;
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = tog; }
			}
		}
	}
}

public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();
	public List<GameObject> deactivate = new List<GameObject>();

	void Awake()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
	}

	public void Toggle()
	{
		if (UIToggle.current == null || !enabled) return;
		bool val = UIToggle.current.value;
		foreach (GameObject go in activate) if (go != null) NGUITools.SetActive(go, val);
		foreach (GameObject go in deactivate) if (go != null) NGUITools.SetActive(go, !val);
	}
}

public class UIInput : MonoBehaviour
{
	/// <summary>The input whose onChange runs at the moment.</summary>
	public static UIInput current;

	public int characterLimit = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";

	/// <summary>Text shown while the input is empty.</summary>
	public string defaultText { get { return mDefaultText; } set { mDefaultText = value; } }

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (v == mValue) return;
			mValue = v;
			if (onChange.Count > 0 && current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}
}

public class UIPopupList : UIWidgetContainer
{
	/// <summary>The popup list whose onChange runs at the moment.</summary>
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<object> itemData = new List<object>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelectedItem;
	[System.NonSerialized] bool mExecuting = false;

	/// <summary>The selected item; setting a new one runs onChange.</summary>
	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (mSelectedItem == null || mExecuting) return;
			mExecuting = true;
			UIPopupList old = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = old; mExecuting = false; }
		}
	}

	/// <summary>Data added with the selected item.</summary>
	public object data
	{
		get
		{
			int index = items.IndexOf(mSelectedItem);
			return (index > -1 && index < itemData.Count) ? itemData[index] : null;
		}
	}

	public void Clear()
	{
		items.Clear();
		itemData.Clear();
	}

	public void AddItem(string text)
	{
		items.Add(text);
		itemData.Add(null);
	}

	public void AddItem(string text, object data)
	{
		items.Add(text);
		itemData.Add(data);
	}

	/// <summary>Opens the drop-down; nothing is drawn here, a choice arrives only through value.</summary>
	public void Show()
	{
	}
}

public class UIProgressBar : UIWidgetContainer
{
	/// <summary>The bar whose onChange runs at the moment.</summary>
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;

	/// <summary>Value from 0 to 1; a change runs onChange.</summary>
	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			if (current == null && onChange.Count > 0)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UICamera : MonoBehaviour
{
	/// <summary>Every UI camera, in the order they woke.</summary>
	public static List<UICamera> list = new List<UICamera>();

	public float touchDragThreshold = 40f;

	/// <summary>The first UI camera, or null.</summary>
	public static UICamera first { get { return (list.Count > 0) ? list[0] : null; } }

	void Awake() { if (!list.Contains(this)) list.Add(this); }
	void OnDestroy() { list.Remove(this); }

	/// <summary>
	/// What a tap on the object does: sends "OnClick" to its components, which makes an enabled
	/// UIButton run onClick and a UIToggle flip its value. A tap does not reach an inactive object
	/// or one whose collider is switched off.
	/// </summary>
	public static void Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return;
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return;
		Collider2D col2d = go.GetComponent<Collider2D>();
		if (col2d != null && !col2d.enabled) return;
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}
