/*
 * Holds static, process-wide offline bonus state that UpdateOfflineChecked fills from
 * LoginbonusData's replies. The timing getters derive activity, remaining seconds and total length
 * from the stored finish date and master minutes. ListALL builds the offline options the player
 * can pick today, and each OfflineInfo wraps one master row. It checks that row's materials,
 * money, license and existing items to decide whether it can be chosen.
 */
using System;
using System.Collections.Generic;


public static class OfflineData
{
	static bool		setFlag;		///< Web-APIの内容パーズが正常に終わったか
	static uint		offlineId;		///< 受け取ったオフラインID
	static string	strFinishDate;	///< WebAPIの時刻と照らし合わせたオフライン報酬発生確定時刻(終了時刻表示に使用する)
	/// <summary>
	/// Holds OfflineMinutes of the matched master row; GetFinishMaxSex multiplies it by 60. It
	/// changes only when a matching row is found, so otherwise it keeps its old value.
	/// </summary>
	static int		orgSec;			///< オフラインの基礎時間(分)

	// WebAPIの処理が終わっているか
	public static bool IsCheckEnable { get { return setFlag; } }
	// オフラインボーナス発生中か
	public static bool IsOfflineActive { get { return !string.IsNullOrEmpty(strFinishDate) ? true : false; } }
	// 終了予定時刻
	public static DateTime FinishDate { get { DateTime now = GameSystem.Instance.GetNowDateTime; return GameSystem.DateString2Time(strFinishDate, now); } }
	// 残り秒数
	public static double LeftFinishSec
	{
		get
		{
			if (IsOfflineActive)
			{
				DateTime	now			= GameSystem.Instance.GetNowDateTime;
				DateTime	finish		= FinishDate;
				// Returns 0 once the finish time has passed or no offline bonus is active.
				if (now < finish)	return (finish - now).TotalSeconds;
			}
			return 0;
		}
	}
	// 全体の長さ(秒)
	public static double GetFinishMaxSex	{ get { if (IsOfflineActive && offlineId != 0)	return orgSec * 60; return 0; } }

	// オフラインボーナス状態の更新
	public static void UpdateOfflineChecked(uint oid, string end)
	{
		// Set even by reset calls such as (0, null), which mark the check done with no offline
		// running.
		setFlag			= true;
		offlineId		= oid;
		strFinishDate	= end;
		if (!string.IsNullOrEmpty(end) && oid != 0)
		{
			List<MasterLoginbonus>	list	= Master.OfflineList;
			if (list != null && list.Count > 0)
			{
				// The offline id is matched against the Day column, cast to int.
				MasterLoginbonus		m		= list.Find((a)=> { return (int)offlineId == a.Day; });
				if (m != null) orgSec	= m.OfflineMinutes;
			}
		}
	}


	// 残りの時間を指定して目視用の文字列を返す" 5時間9分" など
	public static string MakeLeftTime(int min)
	{
		// 309 minutes gives hour 5 and min 9. Each part is added only when above zero, so 60 gives
		// only the hour text and 0 gives an empty string.
		int				hour	= (min / 60);
		min	%= 60;
		string			text	= string.Empty;
		if (hour > 0)	text	+= string.Format(SystemText.LeftHourFormat.GetText(), hour);
		if (min > 0)	text	+= string.Format(SystemText.LeftMinuteFormat.GetText(), min);
		return	text;
	}




	// オフラインボーナスの選択肢を生成
	public static List<OfflineInfo> ListALL
	{
		get
		{
			List<MasterLoginbonus>	list	= Master.OfflineList;
			if (list != null && list.Count > 0)
			{
				List<OfflineInfo>		info	= new List<OfflineInfo>();
				string					today	= GameSystem.Instance.NowDateString;
				HumanData				human	= WorldData.PlayerData;
				foreach (MasterLoginbonus m in list)
				{
					// Uses the same begin-inclusive, end-exclusive string date window as the login
					// sheets.
					if (m.BegDate.CompareTo(today) <= 0 && m.EndDate.CompareTo(today) > 0)
					{
						// Any license result other than None drops the row.
						if (ShopData.TestLicense(human, m.License) != ShopLicense.None)	continue;

						switch (m.OfflineCondition)
						{
						case MasterLoginbonus.Condition.None:		break;
						// In this switch, break keeps the row and continue drops it. EndTutorial
						// passes when Tutorlal is below zero, and unknown conditions are dropped.
						case MasterLoginbonus.Condition.EndTutorial:	if (GameSystem.Instance.SaveDataInfo.Tutorlal < 0) break; continue;
						case MasterLoginbonus.Condition.Gunner:		if (human != null && human.Company == HumanData.Group.Gunner) break; continue;
						case MasterLoginbonus.Condition.End3600:		if (human != null && human.IsCompletedQuest(3600, false)) break; continue;
						default:	continue;
						}
						info.Add(new OfflineInfo(m));
					}
				}
				// Returns null, not an empty list, when no row qualifies.
				if (info.Count > 0)	return info;
			}
			return	null;
		}
	}

	// オフラインが発動する条件が必要な場合の条件
	public enum Condition
	{
		None,
		EndTutorial,	// チュートリアル終了
		Gunner,			// ガンナー所属の場合
	}
	///============================================================================================================================
	///		オフライン選択肢の情報
	///============================================================================================================================
	public class OfflineInfo
	{
		MasterLoginbonus	mst;
		ItemData			matItem1;
		ItemData			matItem2;

		public OfflineInfo(MasterLoginbonus mst)
		{
			this.mst		= mst;
			// Both material slots always get an ItemData. The IsExist checks below treat a slot
			// that does not exist as already satisfied.
			this.matItem1	= new ItemData(mst.MaterialItemId1, mst.MaterialItemCount1);
			this.matItem2	= new ItemData(mst.MaterialItemId2, mst.MaterialItemCount2);
		}



		// マスターID
		public uint			ID				{ get { return this.mst.Id; } }
		public ArticleType	Kind			{ get { return this.mst.Kind; } }
		// 配布物のID
		public uint			ItemId			{ get { return this.mst.ItemId; } }
		// 基礎延長時間
		public int			Minutes			{ get { return this.mst.OfflineMinutes; } }
		// 時間長さ文字列
		public string		Time			{ get { return OfflineData.MakeLeftTime(this.Minutes); } }
		// アイコン名
		public string		IconName		{ get { return this.mst.IconName; } }
		// 配布物の数
		public int			Count			{ get { return this.mst.Count; } }
		// 終了期限
		public string		EndDate			{ get { return this.mst.EndDate; } }
		// 並び決め値
		public int			Sort			{ get { return this.mst.OfflineSort; } }
		// ログイン報酬BOXの所属タブ
		public int			Tab				{ get { return this.mst.Tab; } }
		// 必要素材
		public ItemData		MaterialItem1	{ get { return this.matItem1; } }
		// 所持数
		public int			HaveMaterialNum1{ get { return MaterialItem1.IsExist ? WorldData.PlayerData.CountItem(this.MaterialItem1.Id) : 0; } }
		// 所持判定
		public bool			IsHaveMaterialItem1{ get { return this.MaterialItem1.IsExist ? this.HaveMaterialNum1 >= this.MaterialItem1.Count : true; } }
		// 必要素材
		public ItemData		MaterialItem2	{ get { return this.matItem2; } }
		// 所持数
		public int			HaveMaterialNum2{ get { return MaterialItem2.IsExist ? WorldData.PlayerData.CountItem(this.MaterialItem2.Id) : 0; } }
		// 所持判定
		public bool			IsHaveMaterialItem2{ get { return this.MaterialItem2.IsExist ? this.HaveMaterialNum2 >= this.MaterialItem2.Count : true; } }
		// お金が足りているか
		public bool			IsHaveMoney		{ get { return WorldData.PlayerData.Money >= Gold; } }
		// 素材を持っているか問い合わせ
		public bool			IsHaveMaterialItem{ get { return this.IsHaveMaterialItem1 && this.IsHaveMaterialItem2; } }



		// 実施判定
		public ShopLicense	TestLicense		{ get { return ShopData.TestLicense(WorldData.PlayerData, this.mst.License); } }
		// 警告文
		public string		WarningText
		{
			get
			{
				string		text		= null;
				// Checks run in priority order, and the first hit sets the text: an unread mail
				// holding the same weapon or skill, then owning it already, then license,
				// materials and money. Null means the option can be chosen (IsBuy).
				if (this.Kind == ArticleType.Weapon || this.Kind == ArticleType.Skill)
				{
					foreach (MailData m in User.Mail)
					{
						if (m != null && !m.IsReaded)
						{
							if (( this.Kind == ArticleType.Weapon && m.WeaponId == ItemId ) ||
								( this.Kind == ArticleType.Skill && m.SkillId == ItemId ) )
								text	= SystemText.WarningExistGift.GetText();
						}
					}
					if (text == null)
					{
						if ((this.Kind == ArticleType.Weapon && WorldData.PlayerData.IsHaveWeapon(ItemId)) ||
							(this.Kind == ArticleType.Skill && WorldData.PlayerData.IsHaveSkill(ItemId)))
							text	= SystemText.AlreadyHave.GetText();
					}
				}
				if (text == null)
				{
					ShopLicense		lic		= TestLicense;
					if (lic != ShopLicense.None)					text	= lic.GetWarningText();
					else if (!this.IsHaveMaterialItem1 || !this.IsHaveMaterialItem2)text = SystemText.WarningMaterialShortage.GetText();
					else if (!this.IsHaveMoney)							text	= SystemText.WarningMoneyShortage.GetText();
				}
				return	text;
			}
		}
		// OKかどうかのフラグ
		public bool			IsBuy			{ get { return WarningText == null; } }
		// 終了する時刻文字列(今計算しないとおかしなことになる)
		public string		GetFinishedTime
		{
			get
			{
				DateTime		now		= GameSystem.Instance.GetNowDateTime;
				// The end is computed from the time of the call: at 10:00 with 90 minutes it gives
				// 11:30.
				TimeSpan		lefts	= new TimeSpan(0, this.Minutes, 0);
				DateTime		dest	= now + lefts;
				return GameSystem.Date2String(dest);
			}
		}
		// この選択をするとどれくらいの金額を消費するか
		public int			Gold			{ get { return this.mst.OfflineGold; } }
	}
}
