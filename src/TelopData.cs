/*
 * Keeps a queue of at most 20 telop messages that is written to and read from save data. Append
 * adds at the end, GetMessage reads the head and Delete removes it, so messages come out in the
 * order added. A null list means telops are off, and Append and Delete do nothing until
 * EnableTelop creates the list. The report methods format SystemText templates and queue the
 * result through Append.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TelopData
{
	// 属性 --------------------------------------------------
#pragma warning disable
	[System.NonSerialized] private	bool		changed;		// 変更フラグ
#pragma warning restore

	private List<string>	listTelopMsgs;


	// 初期化
	public		TelopData()
	{
		listTelopMsgs = null;
		// A new instance counts as changed, while one rebuilt from save data starts unchanged.
		changed = true;
	}

	// セーブデータからの復帰
	protected	TelopData(bool load)
	{
		changed = false;
		// Must read exactly what SaveToStream writes, which is only the list.
		listTelopMsgs = SaveManager.ReadListString();
	}

	public		int		limitCount { get {return 20;} }


	public bool			IsChanged
	{
		get	{return changed;}
		set	{changed = value;}
	}

	public int			Count { get {return listTelopMsgs == null ? 0 : listTelopMsgs.Count;} }
	public string		GetMessage { get {return listTelopMsgs != null && listTelopMsgs.Count > 0 ? listTelopMsgs[0] : null;} }
	public string		GetLastMessage { get {return listTelopMsgs != null && listTelopMsgs.Count > 0 ? listTelopMsgs[listTelopMsgs.Count-1] : null;} }



	// 公開 --------------------------------------------------

	// 有効化する
	public void		EnableTelop()
	{
		if (listTelopMsgs == null)
		{
			listTelopMsgs = new List<string>();
			changed = true;
		}
	}

	// メッセージを追加する
	public bool		Append(string msg)
	{
		// Rejects empty text, a disabled list and a full list of 20, returning false when nothing
		// was queued.
		if (!string.IsNullOrEmpty(msg) && listTelopMsgs != null && listTelopMsgs.Count < limitCount)
		{
			listTelopMsgs.Add(msg);
			changed = true;
			return	true;
		}

		return	false;
	}

	// メッセージを削除する
	public bool		Delete()
	{
		if (listTelopMsgs != null && listTelopMsgs.Count > 0)
		{
			listTelopMsgs.RemoveAt(0);
			changed = true;
			return	true;
		}

		return	false;
	}

	// 結婚の報せを登録
	public bool		MarriageReport(HumanData male, HumanData female)
	{
		string	report = SystemText.TelopMarriage.GetText();

		if (report != null)
		{
			// The male's name fills {0} and the female's fills {1} in the template.
			string	msg = string.Format(report, male.Name, female.Name);

			return	Append(msg);
		}

		return	false;
	}

	// 住処を移った報せを登録
	public bool		NewHouseReport(AreaName oldHouse, AreaName newHouse, HumanData leader)
	{
		string	report = SystemText.TelopNewHouse.GetText();

		if (report != null)
		{
			string	msg = string.Format(report, AreaData.GetAreaName(oldHouse), leader.FamilyName, AreaData.GetAreaName(newHouse));

			return	Append(msg);
		}

		return	false;
	}

	// 結婚式の日を変更
	public bool		ChangeMarryDate(int year, int day)
	{
		string	report = SystemText.ChangeMarryDayTelop.GetText();

		if (report != null)
		{
			HumanData	human = WorldData.PlayerData;
			// The template receives day+1, so day 0 is shown as 1.
			string	msg = string.Format(report, human.Name, year, day+1);

			return	Append(msg);
		}

		return	false;
	}


	// デバッグ用
	public bool		DebugReport(string msg)
	{
		return	listTelopMsgs != null && Append(msg);
	}


	////////////////////////////////////////////////////////
	//
	//	状態保存
	//

	// 出力
	public void		SaveToStream()
	{
		// Writes the list as it is, including null when disabled. LoadFromStream reads it back through
		// the loading constructor.
		SaveManager.Write(listTelopMsgs);
	}


	// 復帰
	static public TelopData		LoadFromStream()
	{
		// セーブデータから読み込む
		return	new TelopData(true);
	}
}
