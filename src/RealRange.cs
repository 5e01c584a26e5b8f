/*
 * Holds a begin and end date and reports whether the game's current time lies in [begin, end).
 */
using System;
using UnityEngine;

public class RealRange {

	private DateTime		begDay;	// リアル起算日
	private DateTime		endDay;	//
	
	public RealRange(string strDate)
	{
		// Without a '-' separator these defaults apply; the end date is earlier than the begin
		// date, so the range counts as over.
		begDay = new System.DateTime( 2014, 1, 1, 0, 0, 0 );// 今年の起算
		endDay = new System.DateTime( 2001, 1, 1, 0, 0, 0 );// 終わっている
		
		// Only the first two '-'-separated parts are used, so the dates themselves must not
		// contain '-'.
		string[] dates = strDate.Split('-');
		if ( dates.Length>=2 ){
			begDay = this.str2date(dates[0]);
			endDay = this.str2date(dates[1]);
		}
	}
	
	public RealRange(string beg, string end)
	{
		begDay = this.str2date(beg);
		endDay = this.str2date(end);
	}
	
	/// <summary>
	/// 現在時刻が期間内かどうか
	/// </summary>
	public bool IsEnable
	{
		get{
			DateTime now = GameSystem.Instance.GetNowDateTime;
			if ( this.endDay <= now )
				return false;
			
			if ( now < this.begDay )
				return false;
			
			return true;
		}
	}
	
	private DateTime str2date(string str)
	{
		// データを取得する
		DateTime day = GameSystem.DateString2Time( str, new System.DateTime(2001,1,1, 0,0,0) );
		return day;
	}
}
