/*
 * Shows a short message box that sizes itself to its text, fades in, fades straight out again and
 * then deactivates itself. Update drives the fading.
 */
using UnityEngine;

#pragma warning disable 219

/// <summary>
/// マイクロアラートパネル
/// </summary>
public class MicroAlertPanel : AbstractPanel
{
	#region Constructor&Defatul members

	/// <summary>
	/// 背景
	/// </summary>
	public UISprite BackGround = null;
	/// <summary>
	/// メッセージラベル
	/// </summary>
	public UILabel MessageLabel = null;
	
	const int messageLabelWidthMin = 256;
	const int messageLabelHeightMin = 80;
	const int messageLabelWidthMax = 512;
	const int messageLabelHeightMax = 160;
	const int backGroundWidthMin = 288;
	const int backGroundHeightMin = 112;

	#endregion

	/// <summary>
	/// メッセージラベルのサイズ
	/// </summary>
	private int messageLabelWidth { get { return this.MessageLabel != null ? this.MessageLabel.width : 0; } }
	private int messageLabelHeight { get { return this.MessageLabel != null ? this.MessageLabel.height : 0; } }

	#region Forceの操作

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		updateFade();//instantiate出来ないので自前でフェイドを処理
	}

	#endregion
	#region initialize

	public void Show(string message)
	{
		base.gameObject.SetActive(true);

		ResetFade();

		if (this.MessageLabel != null)
		{
			// The text is wrapped to the maximum width of 512 before AssumeNaturalSize, and the
			// label is then raised to at least 256 by 80.
			this.MessageLabel.text = AbstractWidget.GetKinsokuText(message, messageLabelWidthMax, MessageLabel.fontSize);
			this.MessageLabel.AssumeNaturalSize();
			if (MessageLabel.width < messageLabelWidthMin)
			{
				MessageLabel.width = messageLabelWidthMin;
			}
			if (MessageLabel.height < messageLabelHeightMin)
			{
				MessageLabel.height = messageLabelHeightMin;
			}
		}

		if (this.BackGround != null)
		{
			// The background adds 32 to each side of the label and is clamped to at least 288 by
			// 112. Example: a label raised to 256x80 gives exactly 288x112; without a label both
			// sizes read 0, so the minimums apply.
			BackGround.width = messageLabelWidth + 32;
			BackGround.height = messageLabelHeight + 32;

			if (BackGround.width < backGroundWidthMin)
			{
				BackGround.width = backGroundWidthMin;
			}
			if (BackGround.height < backGroundHeightMin)
			{
				BackGround.height = backGroundHeightMin;
			}
		}

		// ResetFade restarts the cycle when Show is called again. Each fade-in ends by starting
		// the fade-out, whose end deactivates the object.
		FadeIn(fadeInFinished, 0.5f, 1f);
	}

	private void fadeInFinished()
	{
		FadeOut(fadeOutFinished, 0.5f, 0f);
	}

	private void fadeOutFinished()
	{
		gameObject.SetActive(false);
	}

	#endregion
}
