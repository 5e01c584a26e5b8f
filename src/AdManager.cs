/*
 * Plays Unity Ads rewarded videos and tracks how many ad views the player has left for the current
 * day. Show sends a finished view to one callback and anything else, including an ad that is not
 * ready, to the other. BuyItem plays an ad for a shop entry and, on a finished view, lowers the
 * count and starts an AdShowRequest; LeftCount reports zero while that request is pending.
 * UpdateAdsInfo has to supply the server's figure first, because LeftCount only trusts the stored
 * count on the calendar day it was stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using MiniJSON;

public class AdManager {

	public delegate void ErrorDelegateAds();
	public delegate void FinishDelegateAds();

	/// <summary>
	/// Remaining ad views, set by UpdateAdsInfo and lowered by one for each finished BuyItem view.
	/// </summary>
	private static int 			leftCount 	= 0;
	/// <summary>
	/// Date of the last UpdateAdsInfo; it stays MinValue until then, so LeftCount returns zero.
	/// </summary>
	private static DateTime		leftToday 	= DateTime.MinValue;

	/// <summary>
	/// Pending reward request; IsCommunication drops it once it reports finished.
	/// </summary>
	private static AdShowRequest comFinish = null;

	public static DateTime LeftToday
	{
		get{ return leftToday;}
	}

	public static void Show(FinishDelegateAds ok, ErrorDelegateAds ng)
	{
		if (Advertisement.IsReady()) {
			ShowOptions options = new ShowOptions();
			options.resultCallback = result =>
			{
				// Skipped and failed views both take the ng path.
				if (result == ShowResult.Finished)
				{
					if(ok != null)
						ok();
				}
				else
				{
					if(ng != null)
						ng();
				}
			};
				
			Advertisement.Show (null, options);
		}
		else
		{
			// ロード出来なかったらキャンセル
			if(ng != null)
				ng();
		}
	}

	public static bool IsCommunication
	{
		get{ 
			// Reading this property clears a finished request, so later reads skip the check.
			if (comFinish != null) {
				if (!comFinish.IsFinished)
					return true;
				else
					comFinish = null;
			}
			return false;
		}
	}

	public static bool BuyItem(MasterShop shop, System.Action ok = null)
	{
		if (shop == null)
			return false;

		if (Advertisement.IsReady()) {
			ShowOptions options = new ShowOptions();
			options.resultCallback = result =>
			{
				if (result == ShowResult.Finished)
				{
					// The count is lowered locally before the server replies; the next
					// UpdateAdsInfo overwrites it.
					leftCount--;
					if(ok != null)
						ok();

					// Sends the shop entry to the server, and its success grants the item; this
					// replaces any earlier pending request.
					comFinish = new AdShowRequest(shop);
				}
			};

			Advertisement.Show (null, options);
			// True only means the ad started; the reward comes later through the callback.
			return true;
		}
		return false;
	}

	public static void UpdateAdsInfo(int adLeft)
	{
		leftCount 	= adLeft;
		GameSystem gs = GameSystem.Instance;
		// Without a GameSystem the count changes but the date keeps its old value.
		if(gs != null)
			leftToday	= gs.GetNowDateTime;
	}

	public static int LeftCount
	{
		get
		{ 
			if (leftCount <= 0)
				return 0;

			if(IsCommunication)
				return 0;

			GameSystem gs = GameSystem.Instance;
			if (gs != null) {
				DateTime now = gs.GetNowDateTime;
				// Only year, month and day are compared, so a count stored at 23:59 reads as zero
				// after midnight.
				if (now.Year == leftToday.Year && now.Month == leftToday.Month && now.Day == leftToday.Day)
					return leftCount;
			}

			return 0;
		}
	}
}




public class AdShowRequest : HttpRequest
{
	// ファイル名
	override public string File { get { return "ad.php"; } }
	/// <summary>
	/// Parameter key sent with the request and read back from Param in success.
	/// </summary>
	const string keyShop = "ad_shop";

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AdShowRequest(MasterShop shop) :
		base(makeParam(shop.Id))
	{
	}

	// パラメーター作成
	protected static Dictionary<string, string> makeParam(uint shopId)
	{
		Dictionary<string, string> dicParam = WorldData.MakeSkipParam();

		// A shop id of 0 sends no key, so success grants nothing.
		if(shopId != 0)
			dicParam[keyShop] = shopId.ToString();


		return dicParam;
	}

	// 成功時
	protected override void success()
	{
		if (Param != null) {
			if (Param.ContainsKey(keyShop))
			{
				uint shopId = uint.Parse(Param[keyShop]);

				if(shopId != 0)
				{
					MasterShop	shop	= Master.FindMasterShop(shopId);

					if(shop != null && shop.IsAdCurrency)
					{
						if( shop.ArticleType == ArticleType.Item )
						{				
							HumanData hd = WorldData.PlayerData;
							if(hd != null)
							{
								hd.AddItem(shop.ArticleId, shop.Num);
								WorldData.SavePC();
							
								AbstractRoot ar = AbstractRoot.Find ();
								if(ar != null)
								{
									string text = string.Empty;
									// With Num 3 the text is the name, Ｘ, the formatted amount and
									// the get text; with Num 1 the amount is left out.
									if(shop.Currency == CurrencyUnit.Ad)
									{
										if(shop.Num > 1)
											text = string.Format("{0}Ｘ{1}{2}",shop.Name, string.Format(SystemTextExt.GetText(SystemText.AmountFormat), shop.Num), SystemTextExt.GetText(SystemText.LoginBonusItemGet));
										else
											text = string.Format("{0}{1}", shop.Name, SystemTextExt.GetText(SystemText.LoginBonusItemGet));
									}
									else
									{
										text = string.Format(SystemTextExt.GetText(SystemText.ShopBuyFinished),shop.Name, shop.Num);
									}

									ar.AddAlertPanel (AbstractRoot.AlertType.Normal, text, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Close), null, null), null);
									GameSystem.Instance.AudioManager.PlaySE("se_buy");
								}
							}
						}
					}
				}
			}
		}
		base.success ();
	}

	// 失敗時
	protected override void error()
	{
		base.error ();
	}
}
