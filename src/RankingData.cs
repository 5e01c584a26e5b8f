/*
 * Each instance wraps one rank.php exchange for the limited event that is currently active. The
 * constructor sends the mode name as a key with opt as its value. successRanking reads the reward
 * flags, the "top30" and "myRank" lists and "myPoint", then finished calls the ok or ng callback.
 * With no active event, and in any mode except rename, no request is sent and ok runs at once.
 * Static lists keep the rollback and fixedPoint instances referenced, and their failure callbacks
 * resend up to five times. The index accessors use 0 for the player and 1-based indices into the
 * top list or the myRank list.
 */
using System.Collections.Generic;

/// <summary>
/// イベントポイントランキングデータ
/// </summary>
public class RankingData {
	public delegate void OkCB();
	public delegate void NgCB();
	public	enum	rankMode {
		view,		// 閲覧をリクエスト
		rename,		// ニックネームを変更
		append,		// ポイントを加算
		receive,	// ランキング報酬を受け取る(但し上位層のみ)
		rollback,	// インベ未登録・配回避などで表示権限を奪われたプレイヤーはクリア報酬だけ回収する
		fixedPoint,	// ランク確定Point獲得
	};
	// ユーザーのサーバー側ユニークIDが指定と同じか確認
	static uint playerId = 0;
	/// <summary>
	/// playerId is taken from the server user number in each constructor that sends a request.
	/// RankingInfo compares against it to mark the player's own rows.
	/// </summary>
	static public bool TestPlayer(uint uid) {return ((playerId == uid) ? true : false);}

	protected	rankMode curMode = rankMode.view;
	protected	OkCB successCB = null;
	protected	NgCB errorCB = null;
	protected	RankingRequest request = null;
	/// <summary>
	/// Both lists stay null until a successful response fills them, and they are cleared again on
	/// failure.
	/// </summary>
	protected	List<RankingInfo> rankInfoTop = null;
	protected	List<RankingInfo> rankInfoMe = null;

	/// <summary>
	/// myRank is not reset by Clean or by a failure, so it keeps the last parsed value.
	/// </summary>
	protected	RankingInfo myRank = null;
	protected	bool isReward = false;
	protected	bool isEnableAdd = false;

	/// <summary>
	/// 共通の通信相手コンストラクタ
	/// </summary>
	/// <param name="mode"></param>
	/// <param name="ok">成功時のコールバック</param>
	/// <param name="ng">転送失敗時のコールバック</param>
	protected RankingData(rankMode mode, OkCB ok, NgCB ng, string opt)
	{
		uint eventId = scanEventId();
		// Rename is still sent without an active event, and then event_id goes out as "0".
		if ((eventId != 0) || (mode == rankMode.rename)) {
			curMode = mode;
			successCB = ok;
			errorCB = ng;
			rankInfoTop = null;
			rankInfoMe = null;
			string uid = GameSystem.Instance.HttpManager.UserNumberOnServer;
			// uint.Parse throws if the server user number is not numeric.
			if(!string.IsNullOrEmpty(uid))
				playerId = uint.Parse(GameSystem.Instance.HttpManager.UserNumberOnServer);
			else	playerId = 0;

			// The enum name becomes the key; for example, PointRequest(120) sends "append" with
			// the value "120". View passes a null opt, so RankingRequest sends only event_id.
			request = new RankingRequest(
				eventId,
				mode.ToString(),
				opt,
				successRanking,
				errorRanking);
		}
		else {
			// ok runs inside the constructor, before the factory method has returned the instance.
			Clean();
			if (ok != null)
				ok();
		}
	}

	/// <summary>
	/// エラーランプ用の値
	/// </summary>
	public bool IsError { get { return (((null != request) && request.IsError) ? true : false); } }
	/// <summary>
	/// A null request counts as finished. finished() clears the request before calling back, so any
	/// completed exchange reads as finished and not in error.
	/// </summary>
	protected bool isFinished { get { return ((null == request) || request.IsFinished); } }	// 通信が完了していたら真

	/// <summary>
	/// 警告メッセージ有りランプ用の値
	/// </summary>
	public bool IsWarning
	{
		get {return ((request != null) && !string.IsNullOrEmpty(request.WarningComment));}
	}

	/// <summary>
	/// ランキングを閲覧する
	/// </summary>
	/// <returns></returns>
	static public RankingData ViewRequest(OkCB ok ,NgCB ng)
	{
		return new RankingData(rankMode.view, ok, ng, null);
	}

	/// <summary>
	/// ニックネーム変更
	/// </summary>
	static public RankingData NicknameRequest(string nickname, OkCB ok, NgCB ng)
	{
		return new RankingData(rankMode.rename, ok, ng, nickname);
	}

	/// <summary>
	/// ポイント加算＋ランキング更新
	/// </summary>
	static public RankingData PointRequest(uint add, OkCB ok, NgCB ng)
	{
		// AddPointStart is set here. successRanking sets AddPointEnd in append mode, and only
		// after a successful parse.
		GameSystem.Instance.ChangeServerSaveCondition(GameSystem.ServerSaveCondition.AddPointStart);
		return new RankingData(rankMode.append, ok, ng, add.ToString());
	}

	/// <summary>
	/// ポイント加算＋ランキング更新(サーバー側自動判定)
	/// </summary>
	static public RankingData EnablePointRequest(OkCB ok, NgCB ng)
	{
		return new RankingData(rankMode.append, ok, ng, "enable");
	}

	/// <summary>
	/// 上位層報酬受領
	/// </summary>
	/// <returns></returns>
	static public RankingData ReceiveRequest(OkCB ok, NgCB ng)
	{
		return new RankingData(rankMode.receive, ok, ng, "1");
	}

	/// 失敗時のリトライ回数(5回)
	static void initRetryCountRollback() {retryLeftRollback = 5;}
	/// 回帰機能を有効化するか
	static bool isEnableRollback {get {return true;}}
	/// 回帰を要求する
	static public void RollbackRequest() {
		if(isEnableRollback) {
			// エラー画面表示で消去できるのでstaticで配列を用意する
			if(listRollbacks == null) {
				// The list is created once. After that, the retry counter is reset only by a
				// success.
				listRollbacks = new List<RankingData>();
				initRetryCountRollback();
			}
			begRollbackReq();
		}
	}
	/// 回帰要求
	static void begRollbackReq() {
		// Adding the instance to the static list keeps it referenced while its request is in
		// flight.
		listRollbacks.Add(
			new RankingData(RankingData.rankMode.rollback, okRollbackCB, ngRollbackCB, "rollback")
		);
	}
	/// 回帰成功(完了したエントリを消却し、リトライ用のカウントを初期化する)
	static void okRollbackCB() {
		if(listRollbacks != null)
			listRollbacks.RemoveAll((ok) => { return ok.isFinished && !ok.IsError; });
		initRetryCountRollback();
	}
	/// 回帰失敗(完了したエントリを消却し、リトライカウントが残っていれば再リクエストする)
	static void ngRollbackCB() {
		if(listRollbacks != null)
			listRollbacks.RemoveAll((ok) => { return ok.isFinished; });
		// Starting from 5, each failure decrements and resends, so there are at most five resends
		// after the first failure, six attempts in all.
		if(retryLeftRollback > 0) {
			--retryLeftRollback;
			begRollbackReq();
		}
	}
	// エラー画面表示で消去できるのでstaticで配列を用意する
	static List<RankingData> listRollbacks = null;
	static int retryLeftRollback = 0;

	/// 失敗時のリトライ回数(5回)
	static void initRetryCountFixedPoint() {retryLeftFixedPoint = 5;}
	/// 確定Point獲得を要求する
	static public void FixedPointRequest() {
		if(isEnableRollback) {
			// リトライ用配列と回数を更新する
			if(listFixedPoints == null) {
				listFixedPoints = new System.Collections.Generic.List<RankingData>();
				initRetryCountFixedPoint();
			}
			listFixedPoints.Add(new RankingData(
				RankingData.rankMode.fixedPoint,
				okFixedPointCB,
				ngFixedPointCB,
				"fixedPoint"
			));
		}
	}
	/// 確定Point獲得成功(完了したエントリを消却し、リトライ用のカウントを初期化する)
	static void okFixedPointCB() {
		if(listFixedPoints != null)
			listFixedPoints.RemoveAll((ok) => { return ok.isFinished && !ok.IsError; });
		initRetryCountFixedPoint();
	}
	/// 確定Point獲得失敗(完了したエントリを消却し、リトライカウントが残っていれば再リクエストする)
	static void ngFixedPointCB() {
		if(listFixedPoints != null)
			listFixedPoints.RemoveAll((ok) => { return ok.isFinished; });
		if(retryLeftFixedPoint > 0) {
			--retryLeftFixedPoint;
			// The list already exists here, so resending through FixedPointRequest does not reset
			// the counter.
			FixedPointRequest();
		}
	}
	// リトライ用配列とリトライ用カウンタ
	static List<RankingData> listFixedPoints = null;
	static int retryLeftFixedPoint = 0;

	/// <summary>
	/// 現在開催中のイベントIDを取得
	/// </summary>
	private uint scanEventId()
	{
		List<MasterLimitedEvent> lev = Master.LimitedEvent;
		if(lev != null && lev.Count > 0) {
			// Takes the first event whose date is active. An event id of 0, or no such event,
			// gives 0, which means "no event".
			MasterLimitedEvent em = lev.Find((e) => {return e.IsActiveDate;});
			if(em != null && em.EventId != 0)
				return em.EventId;
		}
		return 0;
	}
	//------------------
	// 応答受け取り関数
	//------------------
	/// 終了処理
	private void finished(bool result)
	{
		// Cleared before the callbacks so that the static cleanup in them sees this instance as
		// finished.
		request = null;	// http送受信終了
		// 正常終了
		if (result) {
			if (successCB != null)
				successCB();
		}
		// ゴミ化したのでクリーンアップ
		else {
			// On failure the lists are dropped, but myRank keeps its previous value.
			rankInfoTop = null;
			rankInfoMe = null;
			if (errorCB != null)
				errorCB();
		}
	}
	/// 受取失敗
	private void errorRanking(HttpRequest req) {finished(false);}
	/// 受取成功
	private void successRanking(HttpRequest req)
	{
		bool result = false;
		var res = req.Response;
		// A null or empty response skips all parsing and reports failure.
		if((null != res) && (0 < res.Count))
		{
			string key;
			// Both flags are set before the list parsing because every RankingInfo takes isReward.
			// Only "enable" turns the reward on, and only "disable" turns adding off.
			isReward = false;
			key = "receive";
			if (res.ContainsKey(key)) {
				string work = (string)res[key];
				if (work.Equals("enable")) {
					isReward = true;
				}
			}
			key = "enableAdd";
			isEnableAdd = true;
			if (res.ContainsKey(key)) {
				string work = (string)res[key];
				if (work.Equals("disable")) {
					isEnableAdd = false;
				}
			}

			foreach (var item in res) {
				// The do/while(false) lets break skip straight to the next response key.
				do {
					if (item.Key.Equals("top30")) {	// 上位30件の情報
						rankInfoTop = new List<RankingInfo>();
						foreach (var item30 in  (Dictionary<string, object>)item.Value) {
							var work = new RankingInfo((Dictionary<string, object>)item30.Value, isReward);
							// Rows with rank 0 are dropped.
							if (work.Rank != 0) {
								rankInfoTop.Add(work);
							}
						}
						break;
					}
					if (item.Key.Equals("myRank")) {
						rankInfoMe = new List<RankingInfo>();
						foreach (var item30 in (Dictionary<string, object>)item.Value) {
							var work = new RankingInfo((Dictionary<string, object>)item30.Value, isReward);
							if (work.Rank != 0) {
								rankInfoMe.Add(work);
								// プレイヤー本人の情報をキャッシュ
								if (work.IsPlayer) {
									// A copy is kept so that a later ChangePoint on myRank does
									// not change the list entry.
									myRank = new RankingInfo(work);
								}
							}
						}
						// 順位順に並べ替える
						if (2 <= rankInfoMe.Count) {
							rankInfoMe.Sort(
								delegate(RankingInfo x, RankingInfo y) {
							// The uint difference wraps and is then cast to int. For example,
							// ranks 10 and 12 give 4294967294, which becomes -2, so the sort is
							// ascending.
							return (int)(x.Rank - y.Rank);
							}
							);
						}
						break;
					}
				}
				while(false);
			}	// foreach
			// 自分のポイント量をストレージへ復旧させるときの結果
			if (res.ContainsKey("myPoint")) {	// 項目あり
				string work = (string)res["myPoint"];
				if (!string.IsNullOrEmpty(work)) { // 有効
					// myPoint overrides the parsed point. With no player row, it creates a
					// point-only entry with rank 0 and a null name.
					uint pt = uint.Parse(work);
					if (myRank != null)	// 正常に受け取り済み
						myRank.ChangePoint(pt);	// ユーザPtを変更
					else	// ユーザPtだけを受け取る
						myRank = new RankingInfo(pt);
				}
			}

			result = true;	// 正常終了

			// Pt加算記録の終了
			if (curMode == rankMode.append) {
				// Reached only when the response was non-empty and the parse did not throw.
				GameSystem.Instance.ChangeServerSaveCondition(GameSystem.ServerSaveCondition.AddPointEnd);
			}
		}
		finished(result);
		return ;
	}
	/// <summary>
	/// クリーンアップ処理
	/// </summary>
	public void Clean() { curMode = rankMode.view; successCB = null; errorCB = null; request = null; rankInfoTop = null; rankInfoMe = null; }
	/// <summary>
	/// ランキング件数取得
	/// </summary>
	/// <param name="page2"></param>
	/// <returns></returns>
	public int GetCountTop10(bool page2 = false) { List<RankingInfo> info = (page2 == false) ? rankInfoTop : rankInfoMe; if (info != null) return info.Count; return 0; }
	/// <summary>
	/// 上位報酬有効無効
	/// </summary>
	/// <returns></returns>
	public bool IsReward() { return isReward; }
	/// <summary>
	/// 自分自身が報酬を受領済みならば真
	/// </summary>
	/// <returns></returns>
	public bool IsReceived() { return (myRank != null) ? myRank.IsReward : false; }

	/// <summary>
	/// ポイント加算有効無効
	/// </summary>
	/// <returns></returns>
	public bool IsEnableAddPoint() { return isEnableAdd; }

	/// <summary>
	/// ニックネーム取得
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public string GetNickname(int index, bool page2 = false)
	{
		if (index == 0) {	// 自分
			if (myRank != null)
				return myRank.Name;
		} else {	// 他人
			// Index 1 maps to the first list entry; an out-of-range index falls through to the
			// null return.
			int i = index - 1;	// 内部的なindex
			List<RankingInfo> info = (page2 == false) ? rankInfoTop : rankInfoMe;
			if (0 <= i && i < info.Count) {
				return info[i].Name;
			}
		}
		return null;
	}
	/// <summary>
	/// 順位取得
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public uint GetRank(int index, bool page2 = false)
	{
		// Index 0 with no cached player gives 0, the same as an out-of-range index.
		if (index == 0) {	// 自分
			if (myRank != null)
				return myRank.Rank;
		} else {	// 他人
			int i = index - 1;	// 内部的なindex
			List<RankingInfo> info = (page2 == false) ? rankInfoTop : rankInfoMe;
			if (0 <= i && i < info.Count) {
				return info[i].Rank;
			}
		}
		return 0;
	}


	/// <summary>
	/// ポイント取得
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public uint GetPoint(int index, bool page2 = false)
	{
		if (index == 0) {	// 自分
			if (myRank != null)
				return myRank.Point;
		} else {	// 他人
			int i = index - 1;	// 内部的なindex
			List<RankingInfo> info = (page2 == false) ? rankInfoTop : rankInfoMe;
			if (0 <= i && i < info.Count) {
				return info[i].Point;
			}
		}
		return 0;
	}
	/// <summary>
	/// プレイヤー情報かどうか
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public bool IsPlayer(int index, bool page2 = false) {
		if (index == 0) { // 自分
			if (myRank != null)
				return myRank.IsPlayer;
		}
		else {	// 他人
			int i = index - 1;	// 内部的なindex
			List<RankingInfo> info = (page2 == false) ? rankInfoTop : rankInfoMe;
			if (0 <= i && i < info.Count) {
				return info[i].IsPlayer;
			}
		}
		return false;
	}

	/// <summary>
	/// 各ユーザーの情報
	/// </summary>
	public class RankingInfo {
		/// <summary>
		/// コンストラクタコピー用
		/// </summary>
		/// <param name="cpy">コピー元</param>
		public RankingInfo(RankingInfo cpy) { uid = cpy.uid; point = cpy.point; rank = cpy.rank; name = cpy.name; reward = cpy.reward; }
		/// <summary>
		/// コンストラクタPt充填のみ
		/// </summary>
		/// <param name="pt">セットするたPt</param>
		public RankingInfo(uint pt) { uid = 0; point = pt; rank = 0; name = null; reward = false; }
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="json">サーバー情報</param>
		/// <param name="receive">報酬が受領可能?</param>
		public RankingInfo(Dictionary<string, object> json, bool receive) {
			// Every field is read as a string and converted. The reward flag is set only when
			// rewards are enabled, the row is the player's, and "distribution" is empty or "0".
			if (null != json) {
				uid		= json2uint	(json, keyUser);
				point	= json2uint	(json, keyPoint);
				rank	= json2uint	(json, keyRank);
				name	= json2str	(json, keyName);
				reward	= false;
				if(receive && RankingData.TestPlayer(uid)) {
					string dist = json2str(json, keyDistribution);
					if(string.IsNullOrEmpty(dist) || dist.Equals("0"))
						reward = true;
				}
			}
			else {
				uid		= 0;
				point	= 0;
				rank	= 0;
				name	= null;
				reward	= false;
			}
		}
		// サーバー側验证用ユーザーID
		public uint		DebugUserID		{ get {return uid;} }
		/// <summary>
		/// プレイヤー情報かどうか
		/// </summary>
		public bool		IsPlayer		{ get {return RankingData.TestPlayer(uid);} }

		/// <summary>
		/// ポイントを取得
		/// </summary>
		public uint		Point			{ get{return point;} }
		/// <summary>
		/// ランキングを取得
		/// </summary>
		public uint		Rank			{ get{return rank;} }
		/// <summary>
		/// ニックネーム取得
		/// </summary>
		public string	Name			{ get{return name;} }
		/// <summary>
		/// 上位層報酬受取済みかどうか
		/// </summary>
		public bool		IsReward        { get { return reward; } }


		private string json2str(Dictionary<string, object> dic, string key) {
			if (null != dic && dic.ContainsKey(key) == true) {
				// The cast expects string values, so numeric fields must arrive as strings.
				return (string)dic[key];
			}
			return null;
		}
		private uint json2uint(Dictionary<string, object> dic, string key) {
			string work = json2str(dic, key);
			// A missing or empty value gives 0, and a non-numeric value makes uint.Parse throw.
			if(!string.IsNullOrEmpty(work))
				return uint.Parse(work);
			return 0;
		}

		/// <summary>
		/// Used to apply the separate "myPoint" value to the cached player row.
		/// </summary>
		public void ChangePoint(uint pt) { point = pt; }

		protected uint uid;
		protected uint point;	// Pt.
		protected uint rank;	// ランキング
		protected string name;	// ニックネーム
		protected bool reward;	// サーバー側が報酬受領可能だと認めた人物かどうか
		private const string	keyUser		= "user_id";
		private const string	keyName		= "nick_name";		//	文字列
		private const string	keyRank		= "rank_value";		//	数値型
		private const string	keyPoint	= "event_point";	//	数値型
		private const string	keyReward	= "receive";		//	"enable" 上位報酬取得可能 "?"取得済 不在 圏外
		private const string	keyDistribution	= "distribution";		//	文字列
	}
}
