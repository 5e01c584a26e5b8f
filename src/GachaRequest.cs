/*=========================================================================*/
/* GachaRequestクラス (HttpRequest継承クラス)                              */
/* ガチャ要求用                                                            */
/*=========================================================================*/
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ガチャ処理を送信するクラス
/// </summary>
public class GachaRequest : HttpRequest
{
	/// <summary>
	/// Shared by all instances; each makeBase call replaces it with a new dictionary.
	/// </summary>
	static Dictionary<string, string> dicParam;

	//============================================
	//コンストラクタ
	//============================================
	public GachaRequest(uint ticket, int count, string gachaId, SuccessDelegate successDelegate, ErrorDelegate errorDelegate) : base(makeBase(ticket, count, gachaId), successDelegate, errorDelegate)
	{
	}

	//============================================
	// ファイル名
	//============================================
	override public string File { get { return "gacha.php"; } }

	/// <summary>
	/// パラメーター作成
	/// </summary>
	/// <param name="ticket">ガチャチケットID</param>
	/// <param name="count">ガチャチケット消費枚数</param>
	/// <param name="gachaId">マスタID</param>
	/// <returns>送信パラメーター</returns>
	private static Dictionary<string, string> makeBase(uint ticket, int count, string gachaId)
	{
		dicParam = WorldData.MakeSkipParam();
		// The ticket count is always sent, and only one of gacha_id and ticket_id; for example
		// ticket 5, count 1 and a null gachaId give ticket_count "1" and ticket_id "5", while a
		// non-null gachaId sends gacha_id instead.
		dicParam["ticket_count"] = count.ToString();

		if (gachaId != null)
			dicParam["gacha_id"] = gachaId;
		else
			dicParam["ticket_id"] = ticket.ToString();

		return dicParam;
	}

	//============================================
	// 成功時
	//============================================
	protected override void success()
	{
		// Adds nothing to the base behavior; the reply is parsed in GachaData.onSuccess, which is
		// passed in as the success delegate.
		base.success();
	}

	//============================================
	// 失敗時
	//============================================
	protected override void error()
	{
		// Likewise forwards unchanged; GachaData.onError handles the failure state.
		base.error();
	}
}
