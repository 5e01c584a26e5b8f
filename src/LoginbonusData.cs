/*
 * Keeps the player's login bonus state: it picks the master bonus rows that are active today for a
 * given type and sends bonus web requests, one per gift mode. Requests in progress are kept in
 * request and parsed results in response, both keyed by mode. A successful monthly or short Check
 * whose reply type matches starts the matching Get request. Offline Check and Final replies also
 * update the shared OfflineData state and the remaining offline minutes. begDate, endDate and
 * title are side effects of the list getters, so read them after calling one.
 */
using System;
using System.Collections.Generic;

public class LoginbonusData
{
	/// <summary>
	/// Set from GameSystem on each pickupList call; testActiveDay compares row dates against it.
	/// </summary>
	string		strToday;					// 今日を示す文字列
	int			curMonth;					// 月替わりの日付用判定
	string		begDate;					// 月替わりの期間
	string		endDate;
	string		title;						// 特殊なリストのタイトル

	/// <summary>
	/// Keyed by mode; each success handler removes its own entry, and webRequest uses an entry to
	/// hold back a duplicate send.
	/// </summary>
	Dictionary<BonusRequest.GiftMode, BonusRequest>		request;
	/// <summary>
	/// Cleared for a mode when a new request for that mode starts, so the gift getters return null
	/// until the new reply arrives.
	/// </summary>
	Dictionary<BonusRequest.GiftMode, MasterLoginbonus>	response;



	// 今月のシートを調べる時に基準とする今月
	public int CurrentMonth { get { return this.curMonth; } }
	// 適用期間の開始
	public string BegDate { get { return this.begDate; } }
	// 適用期間の終了
	public string EndDate { get { return this.endDate; } }

	// 特殊なリストはタイトルを持っていることがある
	public string Title { get { return this.title; } }



	// 月替わりのログイン報酬を返します
	public MasterLoginbonus MonthlyGift { get { return this.getGift(BonusRequest.GiftMode.MonthlyCheck); } }

	// 短期ログイン報酬を返します
	public MasterLoginbonus ShortGift { get { return this.getGift(BonusRequest.GiftMode.ShortCheck); } }

	// オフライン報酬があれば返します、最終報告を優先的に検索します
	public MasterLoginbonus OfflineGift
	{
		get
		{
			// The Final reply wins over the Check reply when both are stored.
			MasterLoginbonus		m	= this.getGift(BonusRequest.GiftMode.OfflineFinal);
			if (m == null)	m	= this.getGift(BonusRequest.GiftMode.OfflineCheck);
			return m;
		}
	}

	// 検索にhitするものを返します
	private MasterLoginbonus getGift(BonusRequest.GiftMode mode)
	{
		// Null when nothing has arrived yet for the mode or no reply has been stored at all.
		if (response != null && response.ContainsKey(mode)) return response[mode];
		return null;
	}

	// オフラインボーナスの残り時間(分)
	int		leftOfflineMinute;
	public int LeftOfflineMinute { get { return this.leftOfflineMinute; } }
	// オフラインボーナスが終了しているか
	public bool IsFinishedOfflineAction { get { return this.leftOfflineMinute <= 0; } }
	// 1時間につき1ジェムでオフラインボーナスを即時終了するために必要なジェム数
	public int NeedForceEndGem { get { int v = this.leftOfflineMinute / 60; v += ((this.leftOfflineMinute % 60) == 0 ? 0 : 1); return v; } }
	// 残り時間の表示用文字列を返す
	public string GetOfflineTimeText { get { return IsFinishedOfflineAction ? null : OfflineData.MakeLeftTime(this.LeftOfflineMinute); } }



	// リクエストは失敗しているか
	public bool IsErrorMonthly
	{
		get
		{
			if (this.request != null)
			{
				// The Check entry is read before the Get entry. With neither present, for example
				// after both succeeded and removed themselves, this is false.
				if (this.request.ContainsKey(BonusRequest.GiftMode.MonthlyCheck)) return this.request[BonusRequest.GiftMode.MonthlyCheck].IsError;
				if (this.request.ContainsKey(BonusRequest.GiftMode.MonthlyGet)) return this.request[BonusRequest.GiftMode.MonthlyGet].IsError;
			}
			return	false;
		}
	}
	public bool IsErrorShort
	{
		get
		{
			if (this.request != null)
			{
				if (this.request.ContainsKey(BonusRequest.GiftMode.ShortCheck)) return this.request[BonusRequest.GiftMode.ShortCheck].IsError;
				if (this.request.ContainsKey(BonusRequest.GiftMode.ShortGet)) return this.request[BonusRequest.GiftMode.ShortGet].IsError;
			}
			return false;
		}
	}
	public bool IsErrorOffline
	{
		get
		{
			if (this.request != null)
			{
				if (this.request.ContainsKey(BonusRequest.GiftMode.OfflineCheck)) return this.request[BonusRequest.GiftMode.OfflineCheck].IsError;
				if (this.request.ContainsKey(BonusRequest.GiftMode.OfflineFinal)) return this.request[BonusRequest.GiftMode.OfflineFinal].IsError;
			}
			return false;
		}
	}
	// リクエストに警告文が付いているか
	public bool IsWarningMonthly
	{
		get
		{
			if (this.request != null)
			{
				// A null or empty WarningComment counts as no warning. The Check entry is still
				// read first.
				if (this.request.ContainsKey(BonusRequest.GiftMode.MonthlyCheck)) return !string.IsNullOrEmpty(this.request[BonusRequest.GiftMode.MonthlyCheck].WarningComment);
				if (this.request.ContainsKey(BonusRequest.GiftMode.MonthlyGet)) return !string.IsNullOrEmpty(this.request[BonusRequest.GiftMode.MonthlyGet].WarningComment);
			}
			return false;
		}
	}
	public bool IsWarningShort
	{
		get
		{
			if (this.request != null)
			{
				if (this.request.ContainsKey(BonusRequest.GiftMode.ShortCheck)) return !string.IsNullOrEmpty(this.request[BonusRequest.GiftMode.ShortCheck].WarningComment);
				if (this.request.ContainsKey(BonusRequest.GiftMode.ShortGet)) return !string.IsNullOrEmpty(this.request[BonusRequest.GiftMode.ShortGet].WarningComment);
			}
			return false;
		}
	}
	public bool IsWarningOffline
	{
		get
		{
			if (this.request != null)
			{
				if (this.request.ContainsKey(BonusRequest.GiftMode.OfflineCheck)) return !string.IsNullOrEmpty(this.request[BonusRequest.GiftMode.OfflineCheck].WarningComment);
				if (this.request.ContainsKey(BonusRequest.GiftMode.OfflineFinal)) return !string.IsNullOrEmpty(this.request[BonusRequest.GiftMode.OfflineFinal].WarningComment);
			}
			return false;
		}
	}




	// 今日がアクティブな期間か
	private bool testActiveDay(MasterLoginbonus.TypeLogin bType, MasterLoginbonus m)
	{
		// A row is active when BegDate <= today < EndDate, compared as strings, so both dates must
		// share the today string's format.
		if (m.Type == bType && m.BegDate.CompareTo(strToday) <= 0 && m.EndDate.CompareTo(strToday) > 0)
		{
			// A Day 0 row is left out of the list; it supplies the title and sets the period
			// directly.
			if (m.Day == 0)
			{
				this.title		= m.Message;
				this.begDate	= m.BegDate;
				this.endDate	= m.EndDate;
			}
			else
			{
				// Other rows widen the period to the earliest begin and latest end. pickupList
				// resets only title, so the period carries over from earlier calls until Clean or
				// a Day 0 row.
				if (this.begDate != null) { if (m.BegDate.CompareTo(this.begDate) < 0) { this.begDate = m.BegDate; } }
				else this.begDate = m.BegDate;
				if (this.endDate != null) { if (m.EndDate.CompareTo(this.endDate) > 0) { this.endDate = m.EndDate; } }
				else this.endDate = m.EndDate;
				return true;			// 今有効なログインボーナスが見つかった
			}
		}
		return false;
	}

	// 指定の種類のシートを探し始める
	private List<MasterLoginbonus> pickupList(MasterLoginbonus.TypeLogin bType)
	{
		this.title		= null;
		this.strToday	= GameSystem.Instance.NowDateString;

		List<MasterLoginbonus>	list	= null;
		// Premium players asking for Monthly get active Premium rows first; the requested type is
		// used only when none are found.
		if (bType == MasterLoginbonus.TypeLogin.Monthly && PremiumData.IsPremium)
			list	= Master.Loginbonus.FindAll((m)=> { return testActiveDay(MasterLoginbonus.TypeLogin.Premium, m); });
		if (list == null || list.Count == 0)
			list	= Master.Loginbonus.FindAll((m)=> { return testActiveDay(bType, m); });
		if (list != null)
		{
			// Sorted by Day ascending: days 3, 1, 2 come out as 1, 2, 3.
			list.Sort((x, y)=> { return x.Day - y.Day; });
			return list;
		}
		return null;
	}




	// 月替わりの全日程
	public List<MasterLoginbonus> ListMonthly { get { this.curMonth = GameSystem.Instance.GetNowDateTime.Month; return pickupList(MasterLoginbonus.TypeLogin.Monthly); } }
	// 短期ログインボーナスの全日程
	public List<MasterLoginbonus> ListShort { get { return pickupList(MasterLoginbonus.TypeLogin.Short); } }
	// オフラインボーナスの全日程
	public List<MasterLoginbonus> ListOffline { get { return pickupList(MasterLoginbonus.TypeLogin.Offline); } }



	///============================================================================================================================
	///		Web-API
	///============================================================================================================================

	// 月替わりログインボーナスを取得
	public void MonthlyCheckRequest()
	{
		this.webRequest(BonusRequest.GiftMode.MonthlyCheck);
	}

	// 短期ログインボーナスを取得
	public void ShortCheckRequest()
	{
		this.webRequest(BonusRequest.GiftMode.ShortCheck);
	}

	// オフラインボーナスCheckを行う
	public void OfflineCheckRequest()
	{
		this.webRequest(BonusRequest.GiftMode.OfflineCheck);
	}

	// オフラインボーナスの終了時チェックを行う
	public void OfflineFinalRequest()
	{
		this.webRequest(BonusRequest.GiftMode.OfflineFinal);
	}




	// リクエスト分け指定
	private void webRequest(BonusRequest.GiftMode mode)
	{
		// Returns early while a request for the mode exists that is neither finished nor errored,
		// so repeated calls do not send twice; a finished or errored entry is replaced.
		if (this.request == null) this.request	= new Dictionary<BonusRequest.GiftMode, BonusRequest>();
		else if (this.request.ContainsKey(mode) && !this.request[mode].IsFinished && !this.request[mode].IsError) return;

		HttpRequest.SuccessDelegate		success;
		HttpRequest.ErrorDelegate		error	= null;
		switch (mode)
		{
		case BonusRequest.GiftMode.MonthlyCheck:		success = this.successMonthlyCheckHttp;		break;
		case BonusRequest.GiftMode.MonthlyGet:			success = this.successMonthlyGetHttp;		break;
		case BonusRequest.GiftMode.ShortCheck:			success = this.successShortCheckHttp;		break;
		case BonusRequest.GiftMode.ShortGet:			success = this.successShortGetHttp;		break;
		// Both offline modes zero the minutes, so IsFinishedOfflineAction is true until a reply
		// sets them, and both share one error handler.
		case BonusRequest.GiftMode.OfflineCheck:		leftOfflineMinute = 0; success = this.successOfflineCheckHttp;	error = this.errorOfflineCheckHttp;	break;
		case BonusRequest.GiftMode.OfflineFinal:		leftOfflineMinute = 0; success = this.successOfflineFinalHttp;	error = this.errorOfflineCheckHttp;	break;
		// Modes without a case send nothing and leave response untouched.
		default:	return;
		}
		if (this.response != null) this.response.Remove(mode);
		this.request[mode]	= new BonusRequest(mode, success, error);
	}

	// 月替わりログインボーナスを受け取る
	private void successMonthlyCheckHttp(HttpRequest req)
	{
		if (req.Response != null)
		{
			if (req.Response.Count == 0)
			{
			}
			else
			{
				if (this.response == null) this.response	= new Dictionary<BonusRequest.GiftMode, MasterLoginbonus>();
				// Any non-empty reply is stored, even when its type does not lead to a Get.
				this.response[BonusRequest.GiftMode.MonthlyCheck]	= new MasterLoginbonus(req.Response);
				if (req.Response.ContainsKey("type")){
					// A Monthly or Premium type chains MonthlyGet. That starts before the Check
					// entry is removed below, which is fine because they are separate keys.
					if ( (string)req.Response["type"] == MasterLoginbonus.TypeLogin.Monthly.ToString() || (string)req.Response["type"] == MasterLoginbonus.TypeLogin.Premium.ToString() )	// 2019/04/19追加premium
						this.webRequest(BonusRequest.GiftMode.MonthlyGet);
				}
			}
		}
		// Removed whatever the reply held, so a later MonthlyCheckRequest is never held back by
		// this entry.
		this.request.Remove(BonusRequest.GiftMode.MonthlyCheck);
	}

	// 短期ログインボーナスを受け取る
	private void successShortCheckHttp(HttpRequest req)
	{
		if (req.Response != null)
		{
			if (req.Response.Count == 0)
			{
			}
			else
			{
				if (this.response == null) this.response = new Dictionary<BonusRequest.GiftMode, MasterLoginbonus>();
				this.response[BonusRequest.GiftMode.ShortCheck] = new MasterLoginbonus(req.Response);
				if (req.Response.ContainsKey("type"))
				{
					// Only the Short type chains ShortGet.
					if ((string)req.Response["type"] == MasterLoginbonus.TypeLogin.Short.ToString()) this.webRequest(BonusRequest.GiftMode.ShortGet);
				}
			}
		}
		this.request.Remove(BonusRequest.GiftMode.ShortCheck);
	}

	// オフラインボーナス取得に失敗
	private void errorOfflineCheckHttp(HttpRequest req)
	{
		// A failed offline request still marks OfflineData as checked, with no offline bonus
		// running.
		OfflineData.UpdateOfflineChecked(0, null);
	}

	// オフラインボーナスCheck開始で来たレスポンス
	private void successOfflineCheckHttp(HttpRequest req)
	{
		this.successOfflineHttp(req, BonusRequest.GiftMode.OfflineCheck);
	}

	// オフラインボーナス終了で来たレスポンス
	private void successOfflineFinalHttp(HttpRequest req)
	{
		this.successOfflineHttp(req, BonusRequest.GiftMode.OfflineFinal);
	}

	// オフラインボーナスを受け取る
	private void successOfflineHttp(HttpRequest req, BonusRequest.GiftMode mode)
	{
		// Resets OfflineData first, so a reply without continuing offline data leaves it checked
		// and inactive.
		OfflineData.UpdateOfflineChecked(0, null);
		if (req.Response != null)
		{
			if (req.Response.Count == 0)
			{
			}
			else
			{
				if (this.response == null) this.response = new Dictionary<BonusRequest.GiftMode, MasterLoginbonus>();
				this.response[mode] = new MasterLoginbonus(req.Response);
				// Minutes are computed only for an Offline type reply that has
				// ContinueOfflineDate.
				if (req.Response.ContainsKey("type") && (string)req.Response["type"] == MasterLoginbonus.TypeLogin.Offline.ToString() && req.Response.ContainsKey("ContinueOfflineDate"))
				{
					string		sDate	= (string)req.Response["ContinueOfflineDate"];
					uint		ofStID	= 0;
					if (req.Response.ContainsKey("ContinueOfflineId"))
					{
						// When the id is unparsable it is skipped and OfflineData keeps its reset
						// state, but the minutes below are still computed.
						try
						{
							ofStID	= uint.Parse((string)req.Response["ContinueOfflineId"]);
							if (ofStID != 0) OfflineData.UpdateOfflineChecked(ofStID, sDate);
						}
						catch
						{
						}
					}

					DateTime	now		= GameSystem.Instance.GetNowDateTime;
					DateTime	dest	= GameSystem.DateString2Time(sDate, now);
					if (now < dest)
					{
						TimeSpan		sub		= dest - now;
						// Truncates to whole minutes: 90.7 minutes left gives 90.
						this.leftOfflineMinute	= (int)sub.TotalMinutes;
					}
					// Clamps to at least 1 so an active offline reads as unfinished even when its
					// end time is already past.
					if (this.leftOfflineMinute <= 0) this.leftOfflineMinute	= 1;
				}
			}
		}
		this.request.Remove(mode);
	}

	// 月替わりログインボーナスを受け取った
	private void successMonthlyGetHttp(HttpRequest req)
	{
		// Get replies only clear their entry; their content is not read.
		this.request.Remove(BonusRequest.GiftMode.MonthlyGet);
	}

	// 短期ログインボーナスを受け取った
	private void successShortGetHttp(HttpRequest req)
	{
		this.request.Remove(BonusRequest.GiftMode.ShortGet);
	}



	// ゲーム終了時の掃除
	public void Clean()
	{
		// leftOfflineMinute is not part of this reset.
		this.strToday	= null;
		this.curMonth	= 0;
		this.begDate	= null;
		this.endDate	= null;
		this.title		= null;
		this.request	= null;
		this.response	= null;
	}
}
