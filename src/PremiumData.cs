/*
 * Holds the premium end time, taken from server JSON, in static fields. LimitDate returns it only
 * while endPremium, chkPremium and the tickPremium checksum all hold the same ticks. Otherwise it
 * zeroes the checksum, and later calls give DateTime.MinValue until UpdatePremium writes all three
 * again. IsPremium, RemainTimeSpan, RemainTotalDays and IsBuyPremium are all computed from
 * LimitDate and the current game time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public static class PremiumData
{
	static	DateTime	endPremium = DateTime.MinValue;	//	プレミアム終了時刻
	static	DateTime	chkPremium = DateTime.MinValue;	//	HTTP成功時に書き込んだ時刻	同時刻で HTTP 接続検知
	public	const	int	BuyLimitDays = 30;	// 残量ボタンを表示するための値	main.php からコピー

	public	static	DateTime		LimitDate
	{
		get
		{
			if (0 != tickPremium)
			{
				if((tickPremium == endPremium.Ticks) && (endPremium.Ticks == chkPremium.Ticks))
					return endPremium;	// 同時刻のときのみ使用可能

				// Once zeroed, the outer check fails on every later call, so a mismatch keeps
				// premium unavailable until the next UpdatePremium.
				tickPremium = 0;
				GameSystem.IsCheater = false;
			}
			return DateTime.MinValue;	//	プレミアム時間取得不可
		}
	}

	public	static	string			LimitDateText
	{
		get
		{
			DateTime pre = LimitDate;
			return string.Format(SystemText.RealDateFormat.GetText(), GameSystem.ChangeFormatDateStringJST2EST(GameSystem.Date2String(pre), false));
		}
	}

	/// <summary>
	/// キャッシュを消す
	/// </summary>
	static public void CleanCache()
	{
		endPremium = chkPremium = DateTime.MinValue;
		// DateTime.MinValue.Ticks is 0, so the checksum becomes 0 and LimitDate returns MinValue.
		tickPremium = chkPremium.Ticks;
	}

	public	static	bool			IsPremium	//	現地時刻が最終値以下ならばプレミアム状態: 変更 90 日先までなら信じる
	{
		get
		{
			if (!GameSystem.IsCheater)
			{
				DateTime	now = GameSystem.Instance.GetNowDateTime;
				DateTime	lmt = LimitDate;
				if (now < lmt)
				{
					// Days is the whole-day part of the span. An end time 91 days ahead gives 91,
					// which is above 90, so the result is false.
					if ((lmt - now).Days <= (3 * 30))
						return true;	// 変更 90 日先までプレミアムなら信じる
					GameSystem.IsCheater = false;
				}
			}
			return false;
		}
	}
	/// <summary>
	/// The year test rules out the MinValue result, and an end time already passed gives
	/// TimeSpan.Zero.
	/// </summary>
	public	static	TimeSpan		RemainTimeSpan	{ get { DateTime lmt = LimitDate; if (lmt.Year >= 2015) { DateTime now = GameSystem.Instance.GetNowDateTime; if (now < lmt) { return lmt - now; } } return TimeSpan.Zero; } }
	public	static	int				RemainTotalDays	{ get { return (int)RemainTimeSpan.TotalDays; } }
	/// <summary>
	/// True when fewer than 30 whole days remain. For example, 29.9 days truncates to 29, which
	/// gives true; exactly 30 days gives false.
	/// </summary>
	public	static	bool			IsBuyPremium	{ get { int remain = RemainTotalDays; if (BuyLimitDays <= remain) return false; return true; } }	// 購入可能かどうか

	/// <summary>
	/// アイテム注文
	/// </summary>
	static	public	void			Buy(uint what, int count) { GameSystem.IsCheater = false; request = new PremiumRequest(what, count); }
	/// <summary>
	/// Buy stores the new request here, and a successful UpdatePremium sets it back to null.
	/// </summary>
	static	PremiumRequest request = null;	//	プレミアム購入	ここに null 以外が登録されている場合は、注文処理中です
	/// <summary>
	/// JSONのプレミアム終了日時を反映する
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	public	static	bool			UpdatePremium(Dictionary<string, object> json)
	{
		if((json != null) && json.ContainsKey("premium"))
		{
			string s = (string)json["premium"];
			// A missing or empty "premium" value returns false and leaves all stored times
			// unchanged.
			if(!string.IsNullOrEmpty(s))
			{
				endPremium = GameSystem.DateString2Time(s, GameSystem.Instance.GetNowDateTime);
				if (request != null)
					request = null;
				chkPremium = endPremium;
				// All three fields are written together so that the consistency test in LimitDate
				// passes.
				tickPremium = chkPremium.Ticks;
				return true;
			}
		}
		return false;
	}
	static	long			tickPremium = 0;	//	プレミアム終了チェックサム
}
