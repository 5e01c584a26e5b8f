/*
 * Sends login parameters to login.php, built either from a caller's dictionary or from a name and
 * password. Both paths add the local gem count, the login_key stored in PlayerPrefs and whatever
 * addUniqArg adds. On success it reads the skip data, session key, boost, gems, nickname, group
 * and creation date from Response, saves the account through WorldData, and sends the start KPI
 * after base.success. The parameters sit in the static dicAccount, so each new LoginRequest
 * replaces the values that success reads back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

// ログインリクエスト送信クラス
public class LoginRequest : HttpRequest {

	public const string KeyCurGem = "local_gem";
	
	// HttpRequestで利用する変数です。
	static Dictionary<string, string> dicAccount;

	// コンストラクタ
	public LoginRequest (Dictionary<string, string> dic, SuccessDelegate successDelegate, ErrorDelegate errorDelegate) : base (dic, successDelegate, errorDelegate)
	{
		// dicAccount refers to the caller's own dictionary, so the gem count and session key are
		// written into it. success indexes user_name and user_pass in it, so both keys must be
		// present.
		dicAccount = dic;
		dicAccount [KeyCurGem] = ValbenixGem.GetGemCount ().ToString ();
		// A PlayerPrefs failure is swallowed, and login then proceeds without login_key.
		try
		{
			string key = PlayerPrefs.GetString (nameKeySession);
			if (!string.IsNullOrEmpty (key))
				dicAccount[nameKeySession] = key;
		}
		catch {}
		dicAccount = addUniqArg (dicAccount);
	}
	public LoginRequest (string user_name, string user_pass, SuccessDelegate successDelegate, ErrorDelegate errorDelegate) : base (makeParam(user_name, user_pass), successDelegate, errorDelegate) {}
	
	// クエリファイル名
	public override string File {
		get {
			return "login.php";
		}
	}

	static string nameKeySession
	{
		get
		{
			return "login_key";
		}
	}
	static string keyUserName
	{
		get
		{
			return "user_name";
		}
	}
	static string keyUserPass
	{
		get
		{
			return "user_pass";
		}
	}
	/// <summary>
	/// This name and pass form a placeholder login. When they are sent, success takes the real
	/// credentials from the response.
	/// </summary>
	public static string AnonymousName
	{
		get
		{
			return "anonymous";
		}
	}
	public static string AnonymousPass
	{
		get
		{
			return "freepass";
		}
	}
	
	// パラメータ生成
	static Dictionary<string, string> makeParam(string name, string pass)
	{
		dicAccount = new Dictionary<string, string> ();

		dicAccount [keyUserName] = name;
		dicAccount [keyUserPass] = pass;
		dicAccount [KeyCurGem] = ValbenixGem.GetGemCount ().ToString ();
		try
		{
			string key = PlayerPrefs.GetString (nameKeySession);
			if (!string.IsNullOrEmpty (key))
				dicAccount[nameKeySession] = key;
		}
		catch {}
		dicAccount = addUniqArg (dicAccount);

        return dicAccount;
	}
	
	// サーバレスポンスを処理する
	protected override void success()
	{
		int skip_cnt = -1;
        string skip_date = null;
        string userName = dicAccount[keyUserName];
        string userPass = dicAccount[keyUserPass];
        string nickName = null;
        string createDate = null;
        bool gmUser = false;
        if (Response != null)
        {
            string key_cnt = "skip_count";
            if (Response.ContainsKey(key_cnt))
            {
                // int.Parse throws on a non-numeric skip_count. When the key is absent, -1 is
                // kept.
                skip_cnt = int.Parse((string)Response[key_cnt]);
                string key_date = "skip_date";
                if (Response.ContainsKey(key_date))
                {
                    skip_date = (string)Response[key_date];
                }
            }
            string key_key = nameKeySession;
            if (Response.ContainsKey(key_key))
            {
                // The stored key is what both constructors send back as login_key on the next
                // login.
                PlayerPrefs.SetString(key_key, (string)Response[key_key]);
            }
            // For the anonymous pair, the response must contain user_name and user_pass. They are
            // indexed directly, so the account saved is the one the server assigned.
            if (userName.Equals(AnonymousName) && userPass.Equals(AnonymousPass))
            {
                userName = (string)Response[keyUserName];
                userPass = (string)Response[keyUserPass];
            }
            string key = "boost_limit_date";
            if (Response.ContainsKey(key))
            {
                WorldData.InitBoostCom((string)Response[key]);
            }
            else
            {
                WorldData.InitBoostCom(null);
            }
            ValbenixGem.Login(Response);

            string keyNN = "nick_name";
            if (Response.ContainsKey(keyNN))
            {
                nickName = (string)Response[keyNN];
            }
            string keyGroup = "user_group";
            if (Response.ContainsKey(keyGroup))
            {
                string groupIndex = (string)Response[keyGroup];
                if (!string.IsNullOrEmpty(groupIndex))
                {
                    // Only a group of "2" sets the GM flag. An empty value is skipped, and a
                    // non-numeric value throws.
                    int idx = int.Parse(groupIndex);
                    if (idx == 2)
                    {
                        gmUser = true;
                    }
                }
            }
            string key_create = "create_date";
            if (Response.ContainsKey(key_create))
            {
                createDate = (string)Response[key_create];
            }
        }

        // A null Response still saves the sent name and password, with skip_cnt -1, no nickname
        // and the GM flag false.
        WorldData.SaveAccount(userName, userPass, skip_cnt, nickName, gmUser, skip_date);

        base.success();

        ValbenixKPI.SendStart(createDate);
    }
    
    protected override void error()
	{
		base.error();
	}
}
