/*
 * Shows an ad in list or cut-in mode and closes itself when GameSystem's matching flag turns
 * false; Update checks the flag every frame.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdPanel : AbstractPanel {

	public enum Modes {
		ListView,
		CutIn,
	}

	private Modes mode;
	public Modes Mode {get{return mode;}}

	public void Initialize(Modes mode, CloseDelegate closeDelegate = null) {
		initialize();
		this.mode = mode;
		this.closeDelegate = closeDelegate;

		switch (mode) {
		case Modes.ListView:
			GameSystem.Instance.AdListView();
			break;
		case Modes.CutIn:
			GameSystem.Instance.AdCutIn();
			break;
		}
	}

	void Update() {
		bool isClose = false;
		switch (mode) {
		case Modes.ListView:
			// Only the flag for the chosen mode is read.
			isClose = !GameSystem.Instance.IsAdListFlg;
			break;
		case Modes.CutIn:
			isClose = !GameSystem.Instance.IsAdCutInFlg;
			break;
		}
		if (isClose) {
			Close();
		}
	}
}
