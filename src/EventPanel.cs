/*
 * Runs an event overlay. Initialize hides every other active panel except those whose names
 * contain an entry of skipHideList, and OnDestroy restores them. SetMessage shows or clears the
 * text. Taps on the mask collider set a flag that IsTap reports once. Fades run through FadePanel.
 * isFadeFlag and isShot block taps while a tracked fade or a screenshot is in progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventPanel : AbstractPanel
{
	public UIPanel MessagePanel;

	public UILabel TitleLabel;

	public UILabel MessageLabel;

	public FadePanel FadePanel;

	public GameObject TapIcon;

	/// <summary>
	/// Panels this overlay turned off; recoverOtherPanel turns them back on.
	/// </summary>
	private List<GameObject> hidePanels;

	private static List<string> skipHideList = new List<string>
	{
		"EventPanel",
		"SaveGaugePanel"
	};

	private bool isTap;

	private bool isFadeFlag;

	public UIButton PhotoButton;

	private bool isShot;

	private void hideOtherPanel()
	{
		if (hidePanels == null)
		{
			hidePanels = new List<GameObject>();
		}
		List<AbstractPanel> list = Root.FindPanels<AbstractPanel>();
		// The loop walks from the last panel down to index 1, so the panel at index 0 is left as
		// it is.
		for (int num = list.Count - 1; num > 0; num--)
		{
			AbstractPanel panel = list[num];
			if (!(null != panel))
			{
				continue;
			}
			if (skipHideList.FindIndex((string s) => panel.name.Contains(s)) >= 0)
			{
				continue;
			}
			GameObject gameObject = panel.gameObject;
			// Only active panels are recorded, so restoring them never shows a panel that was
			// already hidden.
			if (null != gameObject && gameObject.activeSelf)
			{
				gameObject.SetActive(value: false);
				hidePanels.Add(gameObject);
			}
		}
	}

	private void recoverOtherPanel()
	{
		if (hidePanels != null && hidePanels.Count > 0)
		{
			foreach (GameObject hidePanel in hidePanels)
			{
				if (null != hidePanel)
				{
					hidePanel.SetActive(value: true);
				}
			}
			hidePanels.Clear();
			hidePanels = null;
		}
	}

	private void OnDestroy()
	{
		recoverOtherPanel();
	}

	public void Initialize()
	{
		initialize();
		RemoveMessage();
		if (null != FadePanel)
		{
			FadePanel.Initialize(Color.clear);
			FadePanel.SetMaskColliderEnabled(false);
			FadePanel.gameObject.SetActive(value: false);
			// Other panels are hidden only when FadePanel is assigned.
			hideOtherPanel();
		}
	}

	protected override void addMaskCollider()
	{
		addMaskColliderClear(ScreenButtonClick);
	}

	/// <summary>
	/// Reading consumes the tap: after one tap the first read returns true and the next returns
	/// false.
	/// </summary>
	public bool IsTap
	{
		get
		{
			bool result = isTap;
			isTap = false;
			return result;
		}
	}

	public void ScreenButtonClick()
	{
		if (!isFadeFlag && !isShot)
		{
			isTap = true;
		}
	}

	public void SetMessage(string title, string message)
	{
		if (null != MessagePanel)
		{
			// A null message hides the message panel through alpha 0 and also hides the tap icon.
			MessagePanel.alpha = ((message == null) ? 0f : 1f);
		}
		if (null != TitleLabel)
		{
			TitleLabel.text = title;
		}
		if (null != MessageLabel)
		{
			MessageLabel.text = ((message == null) ? null : GetKinsokuText(MessageLabel, message));
		}
		if (null != TapIcon)
		{
			TapIcon.SetActive(message != null);
		}
		if (null != PhotoButton)
		{
			bool active = message != null;
			active = false;
			PhotoButton.gameObject.SetActive(active);
		}
	}

	public void RemoveMessage()
	{
		SetMessage(null, null);
	}

	/// <summary>
	/// Fades in to the colour, then fadeInFinished fades out and fadeOutFinished hides the overlay.
	/// isFadeFlag is not set here, so taps stay live.
	/// </summary>
	public void Fade(Color color)
	{
		if (null != FadePanel)
		{
			FadePanel.gameObject.SetActive(value: true);
			FadePanel.SetMaskColliderColor(color);
			FadePanel.FadeIn(fadeInFinished, 1f, 1f);
		}
	}

	private void fadeInFinished()
	{
		if (null != FadePanel)
		{
			FadePanel.FadeOut(fadeOutFinished, 1f, 0f);
		}
	}

	private void fadeOutFinished()
	{
		FadePanel.gameObject.SetActive(value: false);
	}

	public bool IsFadeNGUI => isFadeFlag;

	private void finishFadeInNGUI()
	{
		isFadeFlag = false;
	}

	private void finishFadeOutNGUI()
	{
		isFadeFlag = false;
		FadePanel.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Sets isFadeFlag, which the callback clears. WhiteOut and BlackOut leave the screen covered
	/// until RecoverFade runs.
	/// </summary>
	private void singleFadeIn(Color color, FadeFinishDelegate fadeInFinishDelegate, float duration)
	{
		if (null != FadePanel)
		{
			isFadeFlag = true;
			FadePanel.gameObject.SetActive(value: true);
			FadePanel.SetMaskColliderColor(color);
			FadePanel.FadeIn(fadeInFinishDelegate, duration, 0f);
		}
	}

	public void WhiteOut()
	{
		singleFadeIn(Color.white, finishFadeInNGUI, 1f);
	}

	public void BlackOut()
	{
		singleFadeIn(Color.black, finishFadeInNGUI, 1f);
	}

	public void RecoverFade(float duration = 1f)
	{
		if (null != FadePanel)
		{
			isFadeFlag = true;
			FadePanel.FadeOut(finishFadeOutNGUI, duration, 0f);
		}
	}

	public void PhotoButtonClick()
	{
		// The button and icon are hidden before the capture, so neither appears in the screenshot.
		if (!FadePanel.gameObject.activeSelf && !isFadeFlag && !isShot)
		{
			if (PhotoButton != null)
			{
				PhotoButton.gameObject.SetActive(value: false);
			}
			if (TapIcon != null)
			{
				TapIcon.SetActive(value: false);
			}
			GameSystem.Instance.WriteScreenShot();
			isShot = true;
		}
	}

	/// <summary>
	/// Polls until the screenshot write finishes, then restores the controls and plays a 0.1 s
	/// white flash; finishShotFade then fades it back over 0.1 s.
	/// </summary>
	private void Update()
	{
		if (isShot && !GameSystem.Instance.IsWriteScreenShot)
		{
			if (PhotoButton != null)
			{
				PhotoButton.gameObject.SetActive(value: true);
			}
			if (TapIcon != null)
			{
				TapIcon.SetActive(value: true);
			}
			isShot = false;
			singleFadeIn(Color.white, finishShotFade, 0.1f);
		}
	}

	private void finishShotFade()
	{
		RecoverFade(0.1f);
	}
}
