/*
 * Builds a rename request to rename.php carrying the new name and password. The parameters come
 * from WorldData.MakeSkipParam, with the two new values and any stored login key added, and the
 * result is passed through HttpRequest.addUniqArg. The caller's success and error delegates go to
 * the base request, and the overrides only call the base handlers.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;


/// <summary>
/// リネーム申請
/// </summary>
public class AccRenameRequest : HttpRequest
{
	//===========================================
	//===========================================
	public AccRenameRequest( string name, string pass
		, HttpRequest.SuccessDelegate successDelegate
		, HttpRequest.ErrorDelegate errorDelegate
	) : base( makeBase( name, pass ), successDelegate, errorDelegate )
	{
	}

	//===========================================
	// プロパティ (for HttpRequest)
	//===========================================
	public override string File { get { return "rename.php"; } }

	//===========================================
	//===========================================
	static Dictionary<string, string> dicParam;

	//===========================================
	// static methods
	//===========================================
	static Dictionary<string, string> makeBase( string name, string pass )
	{
        // The rename fields are added to this dictionary, replacing any new_name or new_pass keys
        // it already has.
        Dictionary<string, string> ret = WorldData.MakeSkipParam();

		ret["new_name"] = name;
		ret["new_pass"] = pass;
		// ログインキーの取得
		try {
			string key = "login_key";
			// If reading PlayerPrefs throws, the catch swallows the error and the request is built
			// without login_key; an empty stored value is also left out.
			string val = PlayerPrefs.GetString( key );
			if( !string.IsNullOrEmpty( val ) ) {
				ret[key] = val;
			}
		}
		catch{
		}

		// Runs after every other key is set, and its result replaces ret.
		ret = HttpRequest.addUniqArg( ret );
		return ret;
	}

	//===========================================
	//===========================================
	protected override void success()
	{
		// Adds nothing to the base handling; error below does the same.
		base.success();
	}

	//===========================================
	//===========================================
	protected override void error()
	{
		base.error();
	}
}
