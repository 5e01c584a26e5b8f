/*
 * Runs one gacha draw against the server and turns the reply into a list of won articles. The
 * constructor sends a GachaRequest wired to onSuccess and onError. The status properties read the
 * request's condition while the request exists, and the locally stored condition after finished
 * clears it. onSuccess parses the "gacha" section, deducts the used tickets from the player's item
 * and calls the success callback; missing or empty data falls through to onError instead. Either
 * path ends in finished, which drops both callbacks and the request.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// ガチャデータ管理クラス
/// </summary>
public class GachaData
{
	/// <summary>
	/// ガチャ成功時デリゲート
	/// </summary>
	/// <param name="list">取得したアイテム一覧</param>
	public delegate void SuccessDelegate(List<ArticleData> list);
	/// <summary>
	/// 失敗時デリゲート
	/// </summary>
	public delegate void ErrorDelegate();

	/// <summary>
	/// Ticket item id whose stock is reduced after a successful draw, matched against User.Item.
	/// </summary>
	uint useTicketId;
	/// <summary>
	/// Number of tickets passed to UseGachaTicket on success.
	/// </summary>
	int countTicket;

	// ガチャ処理を送信するクラスのインスタンス
	GachaRequest request;

	/// <summary>
	/// Read only after the request is cleared; starts as Wait.
	/// </summary>
	HttpRequest.ReqCondition condition;

	//リクエスト成功時またはリクエスト失敗時に呼ばれるデリゲート
	SuccessDelegate cbOK;
	ErrorDelegate cbNG;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="ticket">ガチャチケットID</param>
	/// <param name="count">ガチャチケット消費枚数</param>
	/// <param name="gachaId">マスタID(チケットIDを指定しない場合指定)</param>
	/// <param name="ok">完了コールバック</param>
	/// <param name="ng">失敗コールバック</param>
	public GachaData(uint ticket, int count, string gachaId, SuccessDelegate ok = null, ErrorDelegate ng = null)
	{
		useTicketId = ticket;
		countTicket = count;

		condition = HttpRequest.ReqCondition.Wait;
		cbOK = ok;
		cbNG = ng;

		request = new GachaRequest(ticket, count, gachaId, onSuccess, onError);
	}

	HttpRequest.ReqCondition getCond
	{
		get
		{
			// Once finished() clears the request, the state falls back to the locally stored
			// condition; onError sets it to Error first, and a success path sets it to Done.
			return (request == null) ? condition : request.Condition;
		}
	}

	/// <summary>
	///  通信中か 
	/// </summary>
	public bool IsConnection
	{
		get { return getCond == HttpRequest.ReqCondition.Wait; }
	}

	/// <summary>
	/// 完了か
	/// </summary>
	public bool IsDone
	{
		get { return getCond == HttpRequest.ReqCondition.Done; }
	}

	/// <summary>
	/// 通信エラーか
	/// </summary>
	public bool IsError
	{
		get { return getCond == HttpRequest.ReqCondition.Error; }
	}

	/// <summary>終了?</summary>
	public bool IsFinished
	{
		// True for Done and for any condition the enum orders after it.
		get { return getCond >= HttpRequest.ReqCondition.Done; }
	}

	/// <summary>
	/// 成功時コールバックデリゲート
	/// </summary>
	/// <param name="request">リクエスト</param>
	private void onSuccess(HttpRequest request)
	{
		// The loop body runs once as a breakable block: every break skips to onError below, and
		// only a non-empty list returns early.
		do
		{
			if (request == null)
				break;

			Dictionary <string, object> response = request.Response;
			if (response == null || response.Count <= 0)
				break;

			if(!response.ContainsKey("gacha"))
				break;
			Dictionary<string, object> gacha = (Dictionary<string, object>)response["gacha"];
			if (gacha == null || gacha.Count <= 0)
				break;

			// ガチャ取得アイテム格納
			List<ArticleData> list = new List<ArticleData>();

			// ガチャ取得アイテム検索
			foreach(KeyValuePair<string, object> val in gacha)
			{
				// Each entry under "gacha" is itself a dictionary, and its key is ignored; for
				// example {"kind":"Item","item":"12","count":"3"} becomes item 12 with count 3.
				Dictionary<string, object> art = (Dictionary<string, object>)val.Value;
				if (art == null || art.Count <= 0)
					continue;
				if(!art.ContainsKey("kind"))
					continue;

				switch (EnumUtility.Parse<ArticleType>((string)art["kind"]))
				{
					// ガチャアイテム取得
					case ArticleType.Item:
						if (!art.ContainsKey("item"))
							break;
						if (!art.ContainsKey("count"))
							break;

						uint itemId = uint.Parse((string)art["item"]);
						int itemNum = int.Parse((string)art["count"]);
						// Zero ids and counts of zero or less are dropped without error.
						if(itemId != 0 && itemNum > 0)
							list.Add(new ArticleData(ArticleType.Item, itemId, itemNum));
						break;

					// ガチャ武器取得
					case ArticleType.Weapon:
						if (!art.ContainsKey("weapon"))
							break;

						uint weaponId = uint.Parse((string)art["weapon"]);
						// Weapons and skills are always added with a count of 1.
						if(weaponId != 0)
							list.Add(new ArticleData(ArticleType.Weapon, weaponId, 1));
						break;

					// ガチャスキル取得
					case ArticleType.Skill:
						if (!art.ContainsKey("skill"))
							break;

						uint skillId = uint.Parse((string)art["skill"]);
						if(skillId != 0)
							list.Add(new ArticleData(ArticleType.Skill, skillId, 1));
						break;
				}
			}

			// ガチャ取得アイテム格納済み件数が1以上の場合
			if (list.Count > 0)
			{
				// ガチャが消費したアイテム件数データの更新
				if (User.Item != null)
				{
					// Only the first entry with a matching id is debited; if none matches, no
					// tickets are deducted and success is still reported.
					int index = User.Item.FindIndex(i => i.ItemId == useTicketId);
					if (index >= 0)
					{
						UserItem ticket = User.Item[index];
						ticket.UseGachaTicket(countTicket);

						WorldData.PlayerData.RefreshBagCache(false);
					}
				}

				// 成功時デリゲートが格納されている場合
				if (cbOK != null)
					cbOK(list);
	
				condition = HttpRequest.ReqCondition.Done;
				finished();
				return;
			}
			
			break;
		}while(true);

		// Reached on a null request, a missing or empty gacha section, or no usable entries.
		onError(request);
	}

	/// <summary>
	/// 失敗時コールバック
	/// </summary>
	/// <param name="request">リクエスト</param>
	private void onError(HttpRequest request)
	{
		condition = HttpRequest.ReqCondition.Error;

		// 失敗時デリゲートが格納されている場合
		if (cbNG != null)
			cbNG();

		finished();
	}

	private void finished()
	{
		// With the callbacks cleared, a repeated onSuccess or onError has nothing to invoke.
		cbOK = null;
		cbNG = null;
		request = null;
	}
}
