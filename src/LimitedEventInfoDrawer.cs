/*
 * Fills the event header with the banner, start and end dates and description text, and opens the
 * event's web page when the banner is tapped. The banner loads asynchronously and stays invisible
 * until loadTextureFinished receives an asset.
 */
using UnityEngine;

public class LimitedEventInfoDrawer : AbstractWidget
{
	public UITexture Banner;
	public UILabel BeginDateLabel;
	public UILabel EndDateLabel;
	public UILabel DescriptionLabel;

	private MasterLimitedEvent limitedEvent;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(MasterLimitedEvent limitedEvent)
	{
		this.limitedEvent = limitedEvent;

		if(Banner != null)
		{
			if(limitedEvent != null && !string.IsNullOrEmpty(limitedEvent.Banner))
			{
				// Cleared first so an old banner does not show while the new one loads.
				Banner.alpha = 0;
				Banner.mainTexture = null;
				GameSystem.Instance.AssetBundleManager.LoadEtcTexture(limitedEvent.Banner, loadTextureFinished);
			}
			else
			{
				Banner.alpha = 0;
				Banner.mainTexture = null;
			}
		}

		if(BeginDateLabel != null)
		{
			if (limitedEvent != null)
			{
				// While the event is in its holding period, the start label shows a holding-period
				// text instead of a date.
				if (limitedEvent.IsHoldingPeriod)
				{
					BeginDateLabel.text = SystemTextExt.GetText(SystemText.LimitedEventHoldingPeriod);
				}
				else
				{
					string begDate = limitedEvent.BegDate;
					BeginDateLabel.text = GameSystem.ChangeFormatDateStringJST2EST(begDate, false);
				}
			}
			else
			{
				BeginDateLabel.text = null;
			}
		}

		if(EndDateLabel != null)
		{
			if (limitedEvent != null)
			{
				string perDate = limitedEvent.PeriodDate;
				EndDateLabel.text = GameSystem.ChangeFormatDateStringJST2EST(perDate, false);
			}
			else
			{
				EndDateLabel.text = null;
			}
		}

		if (DescriptionLabel != null)
		{
			if (limitedEvent != null)
			{
				DescriptionLabel.text = GetKinsokuText(DescriptionLabel, limitedEvent.Description);
			}
			else
			{
				DescriptionLabel.text = null;
			}
		}
	}

	private void loadTextureFinished(UnityEngine.Object mainAsset)
	{
		if(mainAsset != null)
		{
			Texture tex = mainAsset as Texture;
			Banner.alpha = 1;
			Banner.mainTexture = tex;
		}
	}

	/// <summary>
	/// バナー（ボタン）クリック
	/// </summary>
	public void BannerButtonClick()
	{
		if(limitedEvent != null)
		{
			string url = limitedEvent.Url;
			if (!string.IsNullOrEmpty(url))
			{
				// Stored URLs are relative and get the Regal header prepended. The sound only
				// plays when a page actually opens.
				url = GameSystem.Instance.GetURLHeader(GameSystem.URLType.Regal) + url;
				Root.AddWebPanel(url);
				playSE("se_ok");
			}
		}
	}
}
