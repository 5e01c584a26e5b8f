/*
 * Schedules local notifications for the next login bonus, caravan completion and the nearest event
 * notice. All of them go through addLocalNotification, which does nothing when there is no push
 * object. SetupLocalNotifications schedules the event notice only once until
 * CleanupLocalNotifications resets the flag.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;


public class NotificateData {
	

	//プッシュ
	//何分後にするか（切り捨て）
	private const int delayMinutes = 1;
	private static bool isAlreadySetup = false;
	public  NotificateData(){
		
	}

	//プッシュ通知初期化
	public static void SetupLocalNotifications(){
		if(!isAlreadySetup){
			isAlreadySetup = true;
			NotificateData.addEventReport();
		}
	}

	//プッシュ通知終了
	public static void CleanupLocalNotifications(){
		isAlreadySetup = false;
	}

	public static void AddNextLoginbonus( bool nextMonth )
	{
		string msg = SystemText.NoticeLoginbonus.GetText();
		if(!string.IsNullOrEmpty(msg))
		{
			DateTime now = DateTime.Now;
			if ( nextMonth )
			{
				// Moving to the month's last day makes the next step land on the 1st; for example,
				// Jan 15 becomes Jan 31, then Feb 1 at 10:01:00.
				int end = System.DateTime.DaysInMonth(now.Year,now.Month);
				now = new DateTime(now.Year,now.Month,end);
			}
			DateTime nextDay = now.AddDays(1d);
			DateTime notify = new DateTime(nextDay.Year,nextDay.Month,nextDay.Day, 10,1,0);
			// Only the login notice is passed through ConvertRealDate; the caravan time is not.
			NotificateData.addLocalNotification(GameSystem.Instance.ConvertRealDate(notify),msg,"login");
		}
	}

	public static void AddFinishCaravan( int afterMin )
	{
		string msg = SystemText.NoticeCaravan.GetText();
		if(!string.IsNullOrEmpty(msg))
		{
			// Adds one extra minute; for example, afterMin 30 notifies 31 minutes from now.
			DateTime notify = System.DateTime.Now.AddMinutes(afterMin+1);
			NotificateData.addLocalNotification(notify, msg, "caravan");
		}
	}

	/** むらの外に出たタイミングで通知をキャンセルする */
	public static void CancelNoticeCaravan()
	{
		FelloPush push = GameSystem.GetFelloPush ();
		if (push != null) {
			string caravanText = SystemText.NoticeCaravan.GetText();
			// Cancels by message text, so the text must match the one that was scheduled.
			push.CancelLocalNotification(caravanText);
		}
	}
	 
	/***
	 * 直近のイベント情報をプッシュにする
	 */
	 private static uint addEventReport()
	 {
		MasterLocalNotice data = Master.GetNoticeRecord( MasterLocalNotice.CategoryType.Notice );
		if ( data != null ){
			string beg = data.ViewDate;
			string msg = data.Message;
			if ( !string.IsNullOrEmpty(beg) && !string.IsNullOrEmpty(msg) )
			{
				// ViewDate is read as "date HH:MM:SS" and only the time part is used; "x 19:30:00"
				// means 19:30 today, or tomorrow if that time has passed.
				string[] time = beg.Split(' ');
				if ( time.Length >= 2)
				{
					string[] punct = time[1].Split(':');
					if (punct.Length >= 3)
					{
						DateTime now = GameSystem.Instance.ConvertRealDate( System.DateTime.Now );
						int hour = int.Parse(punct[0]);
						int minute = int.Parse(punct[1]);
						int second = int.Parse(punct[2]);
						
						DateTime noticeTime = new DateTime(now.Year, now.Month, now.Day, hour, minute, second);
						
						// 時刻を過ぎていたら、翌日
						if (noticeTime <= now) {
							DateTime tom = now.AddDays(1d);
							noticeTime = new DateTime(tom.Year, tom.Month, tom.Day, hour, minute, second);
						}
						
						if ( !string.IsNullOrEmpty(data.BegDate) && !string.IsNullOrEmpty(data.EndDate) ){
							string notiString = GameSystem.Date2String( noticeTime );
							// Compares date strings in Date2String format; the begin date is
							// inclusive and the end date exclusive.
							if ( data.BegDate.CompareTo(notiString)<=0 && data.EndDate.CompareTo(notiString)>0 ){
								addLocalNotification (noticeTime, msg, "event");
								// Returns the notice id, or 0 when nothing was scheduled.
								return data.NoticeId;
							}
						}
					}
				}
			}
		}
		return 0;
	 }
	 
	/**
	 * 通知追加
	 * */
	private static void addLocalNotification (DateTime when, string msg, string tag)
	{
		try {
			AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION");
			int sdkInt = version.GetStatic<int>("SDK_INT");
			
			// On Android API level 26 or higher nothing is scheduled; if reading the level throws,
			// the exception is swallowed and scheduling goes ahead.
			if ( 26<=sdkInt ){
				// BOOT_COMPLETEDが必要になったので、プッシュ記法を無効にする
				// https://developer.android.com/reference/android/app/AlarmManager
				return;
			}
		} catch {
		}
		
		// 通知追加を依頼する、
		FelloPush push = GameSystem.GetFelloPush ();
		if (push != null) {
			push.ScheduleLocalNotification (msg, when, tag);
		}
	}
}
