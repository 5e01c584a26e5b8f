/*
 * Models one queued server request. The constructor stamps the app version into the POST
 * parameters and adds the request to the HTTP manager's queue, and the queue moves it from Idle to
 * Wait when it sends. Parse decodes the reply: a body starting with '.' is decrypted and
 * deserialized into an "info" block and a "result" payload. Parse also updates shared game state
 * such as server time, ad count, pending flag and cache choice, then sets resultCode and
 * condition. HttpNotify then routes the request to the success or error delegate, or to the
 * maintenance or version-up scene. Subclasses supply File, the endpoint name appended to BaseUrl.
 */
using System.Collections.Generic;

using MiniJSON;

using UnityEngine;


//----------------------------------------------------------------
/** 通信データクラス */
public abstract class HttpRequest
{
	//----------------------------------------------------------------
	/** 通信のステータス */
	public enum ReqCondition
	{
		/// <summary>
		/// Idle means queued but not sent, Wait is set when sending starts, and Done or Error is
		/// set by Parse; the queue loop removes a request from its head once it reaches Done or
		/// Error.
		/// </summary>
		Idle, // なにもしない
		Wait, // 待機中
		Done, // 通信が終わった
		Error,// 通信中にエラーが発生
	}

	//----------------------------------------------------------------
	/** ビルドフラグ */
	public enum Environments{ 
		/// <summary>
		/// Its ordinal indexes listURL in BaseUrl, so the order of this enum must match that array.
		/// </summary>
		CloudPublic 
	}

	//----------------------------------------------------------------
	/** サーバのサービス形態 */
	public enum ServiceType
	{
		/// <summary>
		/// Matched in Parse by comparing ToString() names with the service tag, so renaming a
		/// member changes which server value it matches.
		/// </summary>
		Maintenance,
		Pending,
		Release,
	}

	/// <summary>
	/// Sent as the "lang" form field with every request.
	/// </summary>
	public const string LanguageValue = "en";

	// 各URL设置
	private static readonly string[] listURL ={ 		// サーバのベースURLリスト
		// 正式版
		"http://app.server.example/sns04/",
	};



	// リソース取得URL設置
	private static readonly string[] assetBundleURL ={
		// 正式版
		"http://res.server.example/sns04/", 
		// キャッシュサーバ
		"http://cdn.server.example/sns04/",
	};

	/// <summary>
	/// The ordinal indexes assetBundleURL: cacheEnable picks entry 0 and cacheDisable picks entry
	/// 1.
	/// </summary>
	private enum resCacheFlag
	{
		cacheEnable,// キャッシュ可
		cacheDisable,// キャッシュ禁
	}
	/// <summary>
	/// Static, so it is shared by all requests and read by AssetBundleUrl.
	/// </summary>
	private static resCacheFlag cacheFlag = resCacheFlag.cacheEnable;

	/** GAME_SERVER_URL (例 http://127.0.0.1:8765/) があればサーバ・リソース・WebのURLを置き換える */
	public static readonly string ServerUrlSetting = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");

	private ReqCondition condition;

	//----------------------------------------------------------------
	/** ResultCode定義 */
	public static readonly string ErrorNone = "Done.";
	/// <summary>
	/// IsError treats every code except ErrorNone as a failure; these four are assigned locally in
	/// Parse and HttpNotify rather than received from the server.
	/// </summary>
	public static readonly string ErrorNetwork = "Err:999";
	public static readonly string ErrorNoSysInfo = "Err:998";
	public static readonly string ErrorNotJson = "Err:997";
	public static readonly string ErrorMaintenance = "Err:996";

	//----------------------------------------------------------------
	/** ResultCode:失敗原因定義 */
	/** Sys情報タグ */
	private static readonly string key_header_info = "info";
	/** 処理結果データタグ */
	private static readonly string key_header_result = "result";
	// Sysタグ
	private static readonly string key_server_sys_ver = "$_sys_ver_$";
	/// <summary>
	/// Keys inside the reply's "info" object. The version, time and result keys are read with the
	/// indexer, so a reply that lacks one throws; the other keys are checked with ContainsKey
	/// first.
	/// </summary>
	private static readonly string key_server_sys_time = "$_sys_time_$";
	private static readonly string key_server_result = "$_sys_result_$";
	private static readonly string key_server_service = "$_sys_service_$";
	private static readonly string key_server_cache = "$_sys_cache_$";
	private static readonly string key_server_sys_refresh_mark = "$_sys_refresh_$";
	private static readonly string key_server_sys_ad_left = "$_sys_ad_left_$";

	//----------------------------------------------------------------
	/** 通信成功バージョンリスト */
	private static readonly string[] ok_server_ver = {
		"1812171733",	// 2.5.1
		"1812171602", 	// 2.5.0
		"1809211313",	// 2.3.1
		"1809211258",	// 2.3.0
		"1808131629", 	// 2.1.2
		"1808131603",		// 2.1.1
	};

	//----------------------------------------------------------------
	/** productionServer専用ヘッダ */
	private static readonly string key_head_json = "response[JSON]=";

	//----------------------------------------------------------------
	/** 引数はすべて文字列型(1000文字以内)で格納 */
	private Dictionary<string, string> postParam;

	/** エラーメッセージ */
	private string errorMessage;

	/** 警告メッセージ */
	private string warningComment;

	/** 結果コード */
	private string resultCode;

	/** サーバのバージョン情報 */
	private string serverVersion;

	/** タイトルで扱うモード */
	private string serviceMode;


	/** 通信からの返信 */
	private Dictionary<string, object> response;

	/** 通信成功時の処理デリゲート */
	public delegate void SuccessDelegate(HttpRequest request);
	/// <summary>
	/// Called by success() with this request as the argument.
	/// </summary>
	protected SuccessDelegate successDelegate;
	/** 通信失敗時の処理デリゲート */
	public delegate void ErrorDelegate (HttpRequest request);
	/// <summary>
	/// Called by error() before the global failure flags are checked.
	/// </summary>
	protected ErrorDelegate errorDelegate;

	/// <summary>
	/// In this class it is only ever assigned true, from a maintenance or version-up outcome.
	/// </summary>
	private bool	isMaintenance;
	//----------------------------------------------------------------

	private static readonly string notReachableMsg = "NotReachable";

	//----------------------------------------------------------------
	#region Interface of request-URL.

	/** 通信先のURLを選択する */
	public static Environments EnvironmentsURL
	{
		// Always CloudPublic, so BaseUrl uses listURL[0].
		get{ 
			return Environments.CloudPublic;
		}
	}

	/** ベースとなるURLを取得する */
	public static string BaseUrl
	{
		get{ 
			// A non-null GAME_SERVER_URL replaces the listed base URL.
			return ServerUrlSetting ?? listURL[(int)EnvironmentsURL];
		}
	}

	/** AssetBundleをダウンロードするURL */
	public static string AssetBundleUrl
	{
		get{ 
			string url = ServerUrlSetting ?? assetBundleURL [(int)cacheFlag];
			url += "AssetBundle/";
			url += "Unity5.6/";
			return url;
		}
	}

	/** アセットバンドルのキャッシュサーバを無効にする */
	public static void DisableCacheServerForAssetBundle()
	{
		// Called from Parse when the info cache tag reads "disable".
		cacheFlag = resCacheFlag.cacheEnable;
	}
	/** アセットバンドルのキャッシュサーバを有効にする */
	public static void EnableCacheServerForAssetBundle()
	{
		cacheFlag = resCacheFlag.cacheEnable;
	}

	#endregion
	//----------------------------------------------------------------

	//----------------------------------------------------------------
	#region Interface: get params.

	/** 状態をチェックする */
	public ReqCondition Condition { get { return condition; } }

	/// <summary>
	/// This is the same dictionary passed to the constructor; HttpSystem changes it while sending
	/// by overwriting crypt_key and removing savedata.
	/// </summary>
	public Dictionary<string, string> Param { get{ return postParam; } }

	public string ErrorMessage { get{ return errorMessage; } }
	public string WarningComment { get{ return warningComment; } }
	public string ResultCode { get{ return resultCode; } }
	public string ServerVersion { get{ return serverVersion; } }
	public Dictionary<string, object> Response { get{ return response; } }

	/** サーバーからの応答がメンテだったか */
	public bool		IsMaintenance {
		get{
			// Also true when GameSystem blocks communication for maintenance, even if this reply
			// said nothing about it.
			return isMaintenance || GameSystem.IsDisableCommunicationByMaintenance;
		}
	}

	/** 異常終了したかどうかを知る */
	public bool IsError 
	{
		get{ 
			// A request that has not finished is never an error; a finished request with a null
			// resultCode counts as one.
			if ( IsFinished )
			{
				if ( resultCode != null && resultCode.Equals (ErrorNone) )
					return false;

				return true;
			}
			return false;
		}
	}
	/** 終了したかどうかを知る */
	public bool IsFinished {
		get{
			switch ( condition )
			{
			case ReqCondition.Done:
			case ReqCondition.Error:
				return true;
			}
			return false;
		}
	}

	// リソース名を取得する
	public virtual string File{ get{ return null; } }

	// アクセスURLを取得する
	public string Url
	{ 
		get { 
			// The base File is null, so a request class that does not override it posts to BaseUrl
			// itself.
			return BaseUrl + File;
		} 
	}

	/** 実行中に変更する */
	public void ChangeConditionWait()
	{ 
		// HttpSystem sets this before sending so the queue loop does not start the same request
		// again.
		condition = ReqCondition.Wait; 
	}

	/** 致命的エラーの判定 */
	public bool IsAbortCondition
	{
		get{
			if ( !string.IsNullOrEmpty(resultCode) && resultCode.Equals(ErrorNetwork) ){
				if ( !string.IsNullOrEmpty(errorMessage) && errorMessage.Equals(notReachableMsg) ){
					return true;
				}
			}

			return false;
		}
	}

	#endregion
	//----------------------------------------------------------------

	public HttpRequest( Dictionary<string, string> param=null, 
		SuccessDelegate successDelegate=null, ErrorDelegate errorDelegate = null )
	{
		condition = ReqCondition.Idle;

		this.successDelegate = successDelegate;
		this.errorDelegate = errorDelegate;
		this.response = null;
		this.warningComment = null;

		// Writes into the caller's dictionary, so the app version travels in every payload.
		param [key_server_sys_ver] = WorldData.AppVersion;
		postParam = param;

		errorMessage = null;

		// Sending starts later from the queue coroutine, not here.
		GameSystem.Instance.HttpManager.AddHttpQueue (this);
	}


	/** サーバーから返ってきた内容を解析する */
	public void Parse( WWW www )
	{
		// connectWWW passes null when the device has no network.
		if ( www == null )
		{
			resultCode = ErrorNetwork;
			errorMessage = notReachableMsg;
			condition = ReqCondition.Error;
			error();
			return;
		}

		// Replies to this endpoint count as success without parsing and without calling either
		// delegate.
		if ( File.Equals("kpi.php") )
		{
			resultCode = ErrorNone;
			errorMessage = null;
			condition = ReqCondition.Done;
			return;
		}

		Dictionary<string, object> res = new Dictionary<string, object> ();

		if (www.error == null){
			
			Dictionary<string,object> dic;
			// A leading '.' marks an encrypted body; any other text is kept as errorMessage and
			// leaves dic null, which gives ErrorNotJson.
			if ( '.'.CompareTo(www.text[0]) == 0 )
			{
				// 暗号化されているので複合する
				string wwText = www.text.Substring(1); // 先頭をスキップ
				string[] lines = wwText.Split('\n');
				// Only the first line after the dot is decrypted.
				if ( lines != null && lines.Length > 0 ) wwText = lines[0];
				lines = null;
				string plane = Cipher.DecryptRJ256 ( wwText );
				wwText = null;

				// jsonデータ以外を除去
				if ( plane.Length > key_head_json.Length )
				{
					string top = plane.Substring(0, key_head_json.Length);
					if ( top == key_head_json )
					{
						plane = plane.Substring(key_head_json.Length);
					}
				}
				
				dic = Json.Deserialize (plane) as Dictionary<string, object>;
				plane = null;
			}
			// 複合化しない
			else {
				dic = null;
				errorMessage = www.text;
			}

			if ( dic != null )
			{
				// Sys情報の取得
				if (dic.ContainsKey(key_header_result))
				{
					// "result" is either a dictionary payload or a plain string; a string goes
					// into errorMessage, where HttpNotify looks for the "no data" and MAINTENANCE
					// forms.
					res = dic[key_header_result] as Dictionary<string, object>;
					
					if ( res == null )
					{
						errorMessage = (string)dic[key_header_result];
					}
				}

				if (dic.ContainsKey (key_header_info)) 
				{
					Dictionary<string, object> info = dic [key_header_info] as Dictionary<string, object>;
					
					// バージョン情報
					serverVersion = (string)info[key_server_sys_ver];

					// ゲーム内時刻
					string timeString = (string)info [key_server_sys_time];

					// リザルトコード
					resultCode = (string)info[key_server_result];

					// メンテナンスチェックコードの更新
					if ( info.ContainsKey(key_server_sys_refresh_mark) ){
						var checkCode = (string)info[key_server_sys_refresh_mark];
						if (!string.IsNullOrEmpty(checkCode)){
							GameSystem.UpdateServerMaintenanceCheckCode(checkCode);
						}
					}


					// リワード広告の本日の残り表示数の更新
					if ( info.ContainsKey(key_server_sys_ad_left) ){
						// int.Parse throws if the value is not numeric.
						var leftCount = int.Parse( (string)info[key_server_sys_ad_left] );
						AdManager.UpdateAdsInfo(leftCount);
					}



					// キャッシュサーバの設定
					if ( info.ContainsKey( key_server_cache ) )
					{
						string str = (string)info[key_server_cache];

						if ( str.Equals("enable") ){
							EnableCacheServerForAssetBundle();
						}
						else if ( str.Equals("disable") ){
							DisableCacheServerForAssetBundle();
						}
					}


					// サービス形態
					if (info.ContainsKey(key_server_service))
					{
						serviceMode = (string)info[key_server_service];

						if (!string.IsNullOrEmpty(serviceMode)){
							// The checks run in order: Release, Pending, any value contained in
							// AppVersion (for example "2.5" inside "2.5.1" sets pending),
							// Maintenance, and finally anything else clears pending.
							if (serviceMode.Equals(ServiceType.Release.ToString())){
								// 本番リリースサーバとして扱う
								WorldData.IsPending = false;
							}
							else if (serviceMode.Equals(ServiceType.Pending.ToString())){
								// リリース前のコードが記述されたヘッダ
								WorldData.IsPending = true;
							}
							else if (WorldData.AppVersion.Contains (serviceMode)){
								// バージョン名がサーバー名として設定されるのでマージする
								WorldData.IsPending = true;
							}
							else if (serviceMode.Equals(ServiceType.Maintenance.ToString())){
								// Maintenance leaves IsPending unchanged.
								isMaintenance = true;
							}
							else {
								WorldData.IsPending = false;
							}
						}
					}


					// ゲーム内時刻
					GameSystem.Instance.UpdateServerDate ( int.Parse(timeString.ToString()) );
				}
				else {
					// 無効
					this.serverVersion = "0.0.0";
					
					// 引数取得失敗を通知
					this.resultCode = ErrorNoSysInfo;
				}
			}
			else {
				// 復号化失敗、引数取得失敗を通知
				resultCode = ErrorNotJson;
			}
		} 
		// 通信失敗
		else {
			resultCode = ErrorNetwork;
			errorMessage = www.error;
		}

		// Set before HttpNotify so the delegates already see a finished request.
		condition = ( IsError ? ReqCondition.Error : ReqCondition.Done );

		// res stays an empty dictionary when there is no "result" key, and becomes null when
		// "result" was not a dictionary; HttpNotify treats null as an error.
		HttpNotify (res);
	}


	private bool checkServerVersion()
	{
		// Exact string match against ok_server_ver; a null or empty version fails.
		if( !string.IsNullOrEmpty(ServerVersion) ){
			foreach( string version in ok_server_ver ){
				if(  ServerVersion.Equals(version) ){
					return true;
				}
			}
		}
		return false;
	}


	/** チートなどのセーブデータフラグを更新する */
	private bool updateCheater( Dictionary<string,object> res )
	{
		// Clears GameSystem.IsCheater and reports true.
		GameSystem.IsCheater = false;
		return true;
	}

	/** 通信の結果を反映する */
	public virtual void HttpNotify( Dictionary<string, object> response )
	{
		// Stored first so the delegates can read it through Response.
		this.response = response;

		// Any errorMessage forces this branch, even when the condition is Done and the response is
		// non-null.
		if ( IsError || response == null || ErrorMessage != null ) 
		{
			string response_res = ErrorMessage;
			if ( response_res!=null )
			{
				string[] errLines = response_res.Split('\n');
				// "no data" replies carry a line such as
				// org[utf8]=response[JSON]={"result":{...}}; the user id and crypt key are
				// recovered from that embedded JSON.
				if ( errLines.Length>=2 && errLines[0]==("no data") )
				{
					string headText = "org[utf8]=" + key_head_json;
					foreach( string errLine in errLines )
					{
						if ( headText.Length<errLine.Length && errLine.Substring(0,headText.Length)==(headText) )
						{
							string jstr = errLine.Substring(headText.Length);
							Dictionary<string,object> org = Json.Deserialize(jstr) as Dictionary<string,object>;
							if ( org!=null && org.ContainsKey("result") )
							{
								Dictionary<string,object> orgRsv = (Dictionary<string,object>)org["result"];
								if ( orgRsv.ContainsKey("user_id") && orgRsv.ContainsKey("crypt_key") )
								{
									string id = (string)orgRsv["user_id"];
									// A user id of "0" means no account, so the stored pair is
									// left unchanged.
									if ( id!="0" )
									{
										string key = (string)orgRsv["crypt_key"];
										GameSystem.Instance.HttpManager.UpdateUserInfoPair(id,key);
									}
								}
								
								if ( !updateCheater(orgRsv) )
									return;
							}
							break;
						}
					}			
					// For this endpoint the local save data is also deleted after a "no data"
					// reply.
					if ( File.Equals("recov2.php") )
					{
						GameSystem.Instance.FileManager.DeleteLocalSaveData(true);
					}
				}
				
				// Parses a message such as "...MAINTENANCE...=end,url": the end goes to
				// end_maintenance and the url, with newlines removed, to url_maintenance. The
				// method returns without calling error().
				string[] words = ErrorMessage.Split('=');
				if ( words.Length>=2 && words[0].IndexOf("MAINTENANCE")>=0 )
				{
					Dictionary<string,object> info = new Dictionary<string,object>();
					
					string[] vs = words[1].Split(',');
					
					info["end_maintenance"] = vs[0];
					if ( vs.Length>=2 )
					{
						info["url_maintenance"] = vs[1].Replace("\n",string.Empty);
					}
					
					isMaintenance = true;
					GameSystem.Instance.FileManager.WriteCryptoObj( "maintenance", info );
					GameSystem.GoMaintenanceScene();
					return;
				}				
			}
			
			// Every other failure reaches the error delegate.
			error ();
		}
		else {
			
			// １）クライアントのユーザ認証の設定
			string id = null;
			// The success path runs in order: credentials, maintenance, server version, cheater
			// flag, account updates, then success().
			if ( Response.ContainsKey( "user_id" ) )
			{ 
				id = (string)Response ["user_id"];
				if ( id == "0" ){
					id = null;
				}
			}
			bool isReflection = false;
			
			// ログイン認証：通信が正しく実行されている場合のみ
			if ( !string.IsNullOrEmpty(id) && Response.ContainsKey("crypt_key") )
			{						
				// ユーザ認証
				GameSystem.Instance.HttpManager.UpdateUserInfoPair( 
					id, 
					(string)Response["crypt_key"]
				);
				// Removed so later consumers do not see the credentials; this also lets the
				// comment-only check below count what remains.
				Response.Remove("user_id");
				Response.Remove("crypt_key");
				
				// ローカルのアカウントデータを更新する
				isReflection = true;
			}
			
			// ２）メンテナンス画面
			if ( Response.ContainsKey( "end_maintenance" ) )
			{
				// The whole response is saved as the maintenance info.
				GameSystem.Instance.FileManager.WriteCryptoObj( "maintenance", Response );
				GameSystem.GoMaintenanceScene ();
				// Overwriting resultCode after the condition is Done makes IsError true for any
				// later reader.
				resultCode = ErrorMaintenance;
				isMaintenance = true;
				error ();
				return;
			}
			
			// ３）VerUP
			if (!checkServerVersion ()) {
				// A server version outside ok_server_ver sends the game to the version-up scene.
				GameSystem.GoVersionUpScene ();
				resultCode = ErrorMaintenance;
				isMaintenance = true;
				error ();
				return;
			}
			
			// 4）チーター
			if (!updateCheater (Response)) {
				return;
			}
			
			// Runs only when this reply carried login credentials.
			if ( isReflection )
			{
				// ユーザいないがリードスキップ回数チェック
				if ( Response.ContainsKey("skip_count") )
				{
					int skipCount = int.Parse( (string)Response["skip_count"] );
					string nextSkipDate;
					if ( Response.ContainsKey("skip_date") )
					{
						nextSkipDate = (string)Response["skip_date"];
					}
					else if ( AccountData.LimitSkipCount <= skipCount ){
						nextSkipDate = "2001-01-01 00:00:00";
					}
					else {
						nextSkipDate = null;
					}
					
					WorldData.UpdateSkipEnviron( nextSkipDate, skipCount );
				}
				
				// プレミアム情報の取得
				PremiumData.UpdatePremium ( this.Response );

				// お知らせを解釈できない場合
				if ( Response.Count==1 && Response.ContainsKey("comment") ){
					this.warningComment = (string)Response["comment"];
					error();
					return;
				}
			}
			
			success ();
		}
	}


	/// <summary>
	/// Static, so it holds the File of the most recent failed request from any instance.
	/// </summary>
	static public string DebugErrorFile = null;

	protected virtual void success()
	{
		if ( successDelegate!=null ) successDelegate(this);
	}

	protected virtual void error()
	{
		DebugErrorFile = File;
		if ( errorDelegate!=null ) errorDelegate(this);

		// Only the first failure sets NoTrustTime, and only while server time is untrusted; an
		// existing error code is left as it is.
		if ( GameSystem.Instance.IsHttpFailed == GameSystem.HttpErrorCode.NoError ){
			if ( !GameSystem.Instance.IsTrustTime ){
				// UnixTimeを信頼できる状態ではなく、
				// データのリードに失敗してたら、NoTrustTimeを表示する。
				GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.NoTrustTime;
				GameSystem.Instance.MsgAssetBundleFailed = null;
			}
		}
	}


	/** デバイスIDを引数へ追加 */
	protected static Dictionary<string, string> addUniqArg(Dictionary<string, string> dic)
	{
		// Adds the device UUID as user_uniq when one is available, and returns the same dictionary
		// it was given.
		string id = UuidPlugin.GetUUID ();

		if (string.IsNullOrEmpty (id))
		{
			// id が 取得できなかった場合
		}
		else {
			dic ["user_uniq"] = id;
		}

		return dic;
	}


	/// <summary>
	/// Chooses the first non-empty text from ErrorMessage, WarningComment and resultCode. A success
	/// code becomes "(done:File)", and no text at all becomes "(unknown:File)". It does nothing
	/// during maintenance.
	/// </summary>
	protected void setErrorMsg()
	{
		if ( IsMaintenance ) return;
		
		string errMes = "err";
		if ( !string.IsNullOrEmpty(ErrorMessage) ){
			errMes = ErrorMessage;
		}
		else
		if ( !string.IsNullOrEmpty(WarningComment) ){
			errMes = WarningComment;
		}
		else
		if ( !string.IsNullOrEmpty(resultCode) ){
			if ( resultCode.Equals(ErrorNone) ){
				errMes = "(done:"+File+")";
			}
			else {
			errMes = resultCode;
			}
		}
		else {
			errMes = "(unknown:"+File+")";
		}
		
		Debug.LogError("@2015/05/15 "+errMes);
		GameSystem.Instance.MsgAssetBundleFailed = errMes;
	}
}
