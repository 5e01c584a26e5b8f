/*
 * Displays one past line of a conversation history in a TalkPanel list. Initialize sets the
 * wrapped message, resizes the listed widgets and fits the BoxCollider to them; Reflesh runs every
 * frame to show the tap icon only on the current entry.
 */
using UnityEngine;

public class TalkListCell : AbstractListCell {
	public UILabel MessageLabel;
	public GameObject TapIcon;

	private TalkPanel parentPanel;
	private TalkPanel.TalkHistory history;
	public int Index {
		get { return history.Index; }
	}

	private bool isCurrentHistory;
	public bool IsCurrentHistory {
		get { return isCurrentHistory; }
	}

	public UIWidget[] VariableSizeWidget;

	void Update() {
		this.Reflesh();
	}
	
	public void Initialize(TalkPanel parentPanel, TalkPanel.TalkHistory history) {
		this.parentPanel = parentPanel;
		this.history = history;

		if (MessageLabel != null) {
			// Resizing happens only when the label exists and VariableSizeWidget is assigned,
			// because widget anchors depend on the new text size.
			MessageLabel.text = AbstractWidget.GetKinsokuText(MessageLabel, history.Message);

			if (VariableSizeWidget != null) {
				MessageLabel.ResizeCollider();
				int len = VariableSizeWidget.Length;
				for (int i = 0; i < len; ++i) {
					VariableSizeWidget [i].ResetAndUpdateAnchors ();
					VariableSizeWidget [i].ResizeCollider ();
				}

				// Collider bounds are taken from all child widgets after resizing, so the tap area
				// matches the grown cell.
				var col = this.gameObject.GetComponent<BoxCollider>();
				if (col != null) {
					var bounds = NGUIMath.CalculateRelativeWidgetBounds(this.gameObject.transform);
					col.size = bounds.size;
					col.center = bounds.center;
				}
			}
		}

		Reflesh();
	}

	public void Reflesh() {
		isCurrentHistory = parentPanel.IsCurrentHistory(history);

		if (TapIcon != null) {
			// The tap icon is hidden while the panel waits for a choice, even on the current
			// entry.
			if (isCurrentHistory &&
				!parentPanel.IsWaitChoice) {
				TapIcon.SetActive(true);
			}
			else {
				TapIcon.SetActive(false);
			}
		}
	}

	public override void OnClick() {
		parentPanel.SelectCell(this);
	}
}
