/*
 * Runs one FIFO queue of HttpRequest objects on a coroutine started in Awake. Each frame the loop
 * looks at the head request: an Idle request is sent by httpConnect, which builds an encrypted
 * form POST, waits for the reply and calls Parse; a Wait request is left in place; a finished
 * request is removed. The class also holds the user number and crypt key pair that HttpRequest
 * updates after login, and the next send uses that key.
 */
using System.Collections;
using System.Collections.Generic;

using MiniJSON;

using UnityEngine;

public class HttpSystem : MonoBehaviour
{
	//----------------------------------------------------------------
	// 送信WWW用定数
	private static readonly string key_content_type = "Content-Type";
	/// <summary>
	/// Content-Type for the form-encoded POST.
	/// </summary>
	private static readonly string key_content_value = "application/x-www-form-urlencoded";
	/// <summary>
	/// A custom header pair added to every request.
	/// </summary>
	private static readonly string key_user_agent_type = "X-WORLDNEVERLAND";
	private static readonly string key_user_agent_value = "WorldNeverlandApplication";
	/// <summary>
	/// The encrypted JSON of all parameters is sent in this form field.
	/// </summary>
	private static readonly string key_request_arg = "acc";
	private static readonly string key_lang_arg = "lang";
	
	//----------------------------------------------------------------
	/** HTTPメッセージループの起動 */
	private bool enableHttpQueue = false;
	/** HTTPメッセージ用キュー */
	private List<HttpRequest> listHttpReq = null;

	//----------------------------------------------------------------
	private string user_number;
	private string crypt_key;

	//--------------------------------------------------------------------
	#region Interface.
	/** 通信中かどうかを知る */
	public bool IsCommunication{ get { return (listHttpReq.Count>0); } }

	/** 暗号化通信に必要なUserNumberを取得する */
	public string UserNumberOnServer { get { return user_number; } }

	/** 暗号化通信に必要なCryptKeyを取得する */
	public string CryptKeyOnServer { get { return crypt_key; } }

	/** 通信環境チェック */
	public static bool IsReachable{ get { 
			// Needs both Unity's reachability check and the plugin's connectivity check to pass.
			if ( Application.internetReachability != NetworkReachability.NotReachable ){
				if ( !UuidPlugin.IsConnectingToInternetForAndroid() ){
					return false;
				}
				return true;
			}
			return false;
		}}

	/** WiFi通信かどうか */
	public static bool IsWiFi{ get{ return Application.internetReachability==NetworkReachability.ReachableViaLocalAreaNetwork; }}
	
	#endregion
	//--------------------------------------------------------------------

	private void Awake()
	{
		StartHttpQueue ();
	}

	/** HTTP通信を送る */
    public void AddHttpQueue( HttpRequest http ) {
        // If the same request is queued twice, the second entry is already finished when it
        // reaches the head and is removed without being sent.
        listHttpReq.Add ( http );
    }

	/** 通信用メインループ */
    private IEnumerator httpQueue(){
		// Only the head request is handled; `yield return 0` waits one frame between passes.
		while ( enableHttpQueue ) { 
			if ( 0 < listHttpReq.Count ) { 
				HttpRequest http = listHttpReq [0]; 

				switch ( http.Condition ) { 
				case HttpRequest.ReqCondition.Idle: 
					// The loop waits for the whole send-and-parse to finish before moving on.
					yield return StartCoroutine( httpConnect( http ) ); 
					break; 

				// The request stays at the head until something else changes its condition.
				case HttpRequest.ReqCondition.Wait: 
					break; 

				case HttpRequest.ReqCondition.Done: 
				case HttpRequest.ReqCondition.Error: 
					listHttpReq.RemoveAt (0); 
					break; 
				}
			}
			yield return 0; 
		}

		// 終了時の整理
		listHttpReq.RemoveAll ( h => h.Condition != HttpRequest.ReqCondition.Wait );
	}

	/** HTTP通信ループを止める */
	public void StopHttpQueue()
	{
		enableHttpQueue = false;
	}

	/** HTTP通信用ループを起動 */
	private void StartHttpQueue()
	{
		// Ignored while the loop is already running; otherwise it creates a fresh list.
		if (!enableHttpQueue)
		{
			enableHttpQueue = true;
			listHttpReq = new List<HttpRequest>();

			StartCoroutine(httpQueue());
		}
	}

	private WWW connectWWW( HttpRequest request )
	{
		// Set before any early return so the loop never sends this request again.
		request.ChangeConditionWait ();

		// ネットワークを確認
		if ( IsReachable == false )
		{ 
			// With no network the request finishes at once as a network error, and null tells
			// httpConnect to skip waiting.
			request.Parse (null);
			return null;
		}

		string http_access = request.Url;

		Dictionary<string, string> post_params = request.Param;
		// Replaces the caller's crypt_key with the latest stored key.
		if ( post_params.ContainsKey("user_id") && post_params.ContainsKey("crypt_key") ){
			// 最新のクリプトキーを送信する
			post_params["crypt_key"] = this.CryptKeyOnServer;
		}
		
		// 暗号化とシリアル化の衝突対策
		string key_save = "savedata";
		string serializeParams = Json.Serialize (post_params);
		// Serialization has already happened, so the payload still contains savedata; only the
		// request's own dictionary loses it.
		if ( post_params.ContainsKey( key_save ) ){
			request.Param.Remove( key_save );
		}
		post_params = null;
		
		string request_param = Cipher.EncryptRJ256 ( serializeParams );
		serializeParams = null;
	
		// POSTデータの作成
        WWWForm request_form = new WWWForm();
		request_form.AddField(key_request_arg, request_param);
		request_form.AddField(key_lang_arg, HttpRequest.LanguageValue); // 言語切り替え
		request_param = null;
		
		// ヘッダー情報の設定
		Dictionary<string,string> send_headers = new Dictionary<string,string>();
		
		// wwwが持っているヘッダー情報を初期値として入れる
		foreach (var req in request_form.headers)
		{
			// Copies the form's default headers first, then overrides Content-Type.
			send_headers[req.Key] = req.Value;
		}
		
		// 追加
		send_headers[key_content_type] = key_content_value; // POST
		send_headers[key_user_agent_type] = key_user_agent_value;
		
	    WWW ret = new WWW( http_access, request_form.data, send_headers );

        return ret;
	}

	/** 結果が得られたとき HttpRequestへ値を設定する */
	private void finishWWW( WWW www, HttpRequest request )
	{
		request.Parse ( www );
		// Disposed only after Parse has read the text.
		www.Dispose ();
	}

	/** 通信の終了待ち */
    private IEnumerator httpConnect( HttpRequest request )
	{
        WWW www = connectWWW( request );
        
        if ( www != null ){
			// If the queue has stopped, the reply is never awaited and the request stays in Wait.
			if ( !enableHttpQueue) yield break;
	        // 応答待ち
	        yield return www;
        
			finishWWW( www, request );
        }
    }

	/** サーバとの通信によってユニークIDを得たとき */
	public void UpdateUserInfoPair( string uid, string pas )
	{
		// The stored crypt_key is written into the next request that has both user_id and
		// crypt_key.
		user_number = uid;
		crypt_key = pas;
	}
	
	private void OnApplicationQuit()
	{
		// The coroutine ends on its next loop check.
		enableHttpQueue = false;
	}
}
