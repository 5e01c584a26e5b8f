/*
 * Sends a new account's name and password, the local gem count and the device UUID to create.php.
 * On success it stores the returned login key, boost limit and gem data, saves the account locally
 * and then sends the start KPI. makeParam keeps the dictionary in the static dicAccount, because
 * success reads the name and password back from it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

// アカウント作成リクエスト送信クラス
public class CreateRequest : HttpRequest {

	// HttpRequestで利用する変数です。
	static Dictionary<string, string> dicAccount;

	// コンストラクタ
	public CreateRequest (string user_name, string user_pass, SuccessDelegate successDelegate, ErrorDelegate errorDelegate) : base (makeParam(user_name, user_pass), successDelegate, errorDelegate) {}
	
	// クエリファイル名
	public override string File {
		get {
			return "create.php";
		}
	}
	
	// パラメータ生成
	static Dictionary<string, string> makeParam(string name, string pass)
	{
		dicAccount = new Dictionary<string, string> ();

		dicAccount ["user_name"] = name;
		dicAccount ["user_pass"] = pass;
        // The count comes from ValbenixGem.GetGemCount, which yields 0 whenever its cross-checks
        // fail.
        dicAccount["local_gem"] = ValbenixGem.GetGemCount().ToString();

        string uuid = UuidPlugin.GetUUID();
        // When no UUID is available, user_uniq is left out entirely rather than sent empty.
        if (!string.IsNullOrEmpty(uuid))
        {
            dicAccount["user_uniq"] = uuid;
        }

        return dicAccount;
	}
	
	// サーバレスポンスを処理する
	protected override void success()
	{
		// -1 means the server sent no skip_count. skip_date is read only when skip_count is
		// present.
		int skip_cnt = -1;
        string skip_date = null;
        string createDate = null;
        if (Response != null)
        {
            string key_cnt = "skip_count";
            if (Response.ContainsKey(key_cnt))
            {
                // int.Parse throws if skip_count is not a plain integer string.
                skip_cnt = int.Parse((string)Response[key_cnt]);
                string key_date = "skip_date";
                if (Response.ContainsKey(key_date))
                {
                    skip_date = (string)Response[key_date];
                }
            }
			string key_key = "login_key";
            if (Response.ContainsKey(key_key))
            {
                PlayerPrefs.SetString(key_key, (string)Response[key_key]);
            }
            string key = "boost_limit_date";
            if (Response.ContainsKey(key))
            {
                WorldData.InitBoostCom((string)Response[key]);
            }
            else
            {
                // InitBoostCom runs on each non-null response, with null when boost_limit_date is
                // absent.
                WorldData.InitBoostCom(null);
            }

            ValbenixGem.Login(Response);

            string key_create = "create_date";
            if (Response.ContainsKey(key_create))
            {
                createDate = (string)Response[key_create];
            }
        }

		// SaveAccount runs even when Response is null, in which case skip_cnt is still -1. A new
		// account saves no nickname and a false group flag.
		WorldData.SaveAccount (dicAccount ["user_name"], dicAccount ["user_pass"], skip_cnt, null, false,  skip_date);

		base.success();

        // The KPI is sent after base.success. createDate stays null when the response lacks
        // create_date.
        ValbenixKPI.SendStart(createDate);
    }
    
    protected override void error()
	{
		base.error();
	}
}
