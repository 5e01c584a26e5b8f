/*
 * Represents one choice button in a dialogue screen: it holds a choice number, a displayed title
 * and a message, and on click passes the number and message to its TalkPanel. Initialize must be
 * called before a click, and ChangeInfo fills the button, falling back to the message as title.
 */
using UnityEngine;

/*
 * セリフ画面の選択肢ボタン
 */
[RequireComponent(typeof(UIButton))]
public class TalkButtonChoice : AbstractWidget {
	private int choice;
	private UILabel label;
	private string message;

	private TalkPanel talkPanel;

	void Awake() {
		// Requires a child named "Label" with a UILabel; title reads and writes go through it.
		label = transform.Find("Label").GetComponent<UILabel>();
	}

	public void Initialize(TalkPanel talkPanel) {
		this.talkPanel = talkPanel;
	}

	public int Choice {
		get { return choice; }
	}
	private string title {
		get { return label.text; }
		set { label.text = value; }
	}
	public string Message {
        get { return message; }
	}

	public void SetEnabled(bool isEnable) {
		NGUIUtility.UIButtonSetEnabled(GetComponent<UIButton>(), isEnable);
	}

	public void OnClick() {
		talkPanel.SelectChoice(choice, message);
	}

	public void ChangeInfo(int choice, string title, string message) {
		this.choice = choice;
		this.title = title;
		this.message = message;

		// An empty title shows the message text instead.
		if (string.IsNullOrEmpty(this.title)) {
			this.title = this.message;
		}

		// Active only if the label text reads back non-null; shown buttons are always re-enabled.
		gameObject.SetActive(this.title != null);
		if (gameObject.activeSelf) {
			SetEnabled(true);
		}
	}
}
