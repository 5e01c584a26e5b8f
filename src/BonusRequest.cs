/*
 * Builds the parameters for gift.php and passes them to HttpRequest. Each constructor picks a
 * builder that starts from WorldData.MakeSkipParam, sets gift_mode, then adds fields for that
 * mode. The builders write into the shared static dicParam, which keeps the last dictionary built.
 * success and error only defer to the base class.
 */
using System.Collections.Generic;

public class BonusRequest : HttpRequest
{
	// HttpRequestで利用する定数です。
	// サーバ様との取り決めで生成したものになります。
	public enum GiftMode
	{
		MonthlyCheck = 0,
		ShortCheck = 1,
		MonthlyGet = 2,
		ShortGet = 3,
		OfflineStart = 4,
		OfflineCheck = 5,
		List = 6,
		Get = 7,
		OfflineFinal = 8,
	};

	// HttpRequestで利用する変数です。
	static Dictionary<string, string> dicParam;

	// コンストラクタ
	public BonusRequest (GiftMode gMode, SuccessDelegate successDelegate, ErrorDelegate errorDelegate) : base (makeBase(gMode), successDelegate, errorDelegate) {}
	/// <summary>
	/// For ids {3, 7, 12}, makeGet replaces gift_mode with "3,7,12". A null or empty list leaves
	/// gift_mode as "Get".
	/// </summary>
	public BonusRequest (List<uint> get, SuccessDelegate successDelegate, ErrorDelegate errorDelegate) : base (makeGet(get), successDelegate, errorDelegate) {}
	public BonusRequest (uint oID, string when, SuccessDelegate successDelegate, ErrorDelegate errorDelegate) : base (makeStart(oID, when), successDelegate, errorDelegate) {}

	// ファイル名
	public override string File {
		get {
			return "gift.php";
		}
	}

	// パラメータ生成
	static Dictionary<string, string> makeBase(GiftMode gMode)
	{
		dicParam = WorldData.MakeSkipParam ();

		// gift_mode carries the enum member's name, such as "MonthlyCheck", not its number.
		dicParam ["gift_mode"] = gMode.ToString ();

		return dicParam;
	}
	static Dictionary<string, string> makeGet(List<uint> get)
	{
		dicParam = makeBase (GiftMode.Get);

		if (get != null && get.Count > 0) {
			string val = string.Empty;
			string insert = null;
			// insert stays null for the first id, so the joined string never starts with a comma.
			foreach (uint u in get) {
				if(!string.IsNullOrEmpty(insert))
					val = val + insert;
				val = val + u.ToString();
				insert = ",";
			}
			dicParam ["gift_mode"] = val;
		}

		return dicParam;
	}
	static Dictionary<string, string> makeStart(uint offlineId, string when)
	{
		// The offline start adds offline_id and offline_date beside gift_mode "OfflineStart". The
		// date string is passed on unchanged.
		dicParam = makeBase (GiftMode.OfflineStart);

		dicParam ["offline_id"] = offlineId.ToString();
		dicParam ["offline_date"] = when;

		return dicParam;
	}

	// サーバレスポンスを処理する
	protected override void success()
	{
		base.success();
	}
	protected override void error()
	{
		base.error();
	}
}
