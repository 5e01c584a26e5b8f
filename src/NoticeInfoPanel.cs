/*
 * Shows a local notice popup with an optional banner image and message. Animals are paused in
 * LoginBonus mode from Initialize until Close resumes them. Tapping the mask calls
 * ScreenButtonClick, which may open a guide panel before closing, and the details button opens the
 * notice URL.
 */
using System;
using UnityEngine;

public class NoticeInfoPanel : AbstractPanel
{
	public UITexture Image;
	public UILabel TitleLabel;
	public UILabel MessageLabel;

	MasterLocalNotice notice;



	public void Initialize(MasterLocalNotice notice, CloseDelegate closeDelegate = null)
	{
		base.initialize();

		if (TitleLabel != null) { TitleLabel.text = SystemTextExt.GetText(SystemText.TitleNoticeInfo); }

		this.closeDelegate = closeDelegate;

		this.notice = notice;

		WorldData.PauseAllAnimals(WorldData.PauseMode.LoginBonus);

		if (notice != null) {
			if (Image != null && !string.IsNullOrEmpty(notice.Banner))
			{
				// The banner loads asynchronously; imageLoaded assigns it when the asset arrives
				// and leaves the image empty if the asset is null.
				GameSystem.Instance.AssetBundleManager.LoadEtcTexture(notice.Banner, this.imageLoaded);
			}

			if (MessageLabel != null)
			{
				MessageLabel.text = GetKinsokuText(MessageLabel, notice.Message);
			}
		}
	}

	protected override void addMaskCollider()
	{
		this.addMaskCollider(UnityUtility.MakeColor(255, 255, 255, 167), new EventDelegate.Callback(this.ScreenButtonClick));
	}

	private void imageLoaded(UnityEngine.Object mainAsset)
	{
		if (mainAsset != null)
		{
			UnityEngine.Texture tex = mainAsset as UnityEngine.Texture;
			this.Image.mainTexture = tex;
		}
	}

	public override void Close()
	{
		base.Close();

		WorldData.ResumeAllAnimals(WorldData.PauseMode.LoginBonus);
	}

	public void DetailsButtonClick()
	{
		this.playSE("se_ok");

		// Campaign URLs open outside the app exactly as given; other URLs get the Regal URL header
		// in front and open in the in-app web panel.
		if (!string.IsNullOrEmpty(this.notice.Url)) {
			if(notice.IsCampaign) {
				Application.OpenURL(notice.Url);
			} else {
				GameSystem gameSys = GameSystem.Instance;

				string url = gameSys.GetURLHeader(GameSystem.URLType.Regal) + this.notice.Url;
				Root.AddWebPanel(url);
			}
		}
	}

	public void ScreenButtonClick()
	{
		this.playSE("se_ok");

		// A nonzero GuideId passes the close callback to the guide panel and clears it here, so
		// the guide panel holds it in place of this one.
		if(notice.GuideId != 0) {
			Root.AddGuidePanel(notice.GuideId, this.closeDelegate);
			this.closeDelegate = null;
		}

		this.Close();
	}
}
