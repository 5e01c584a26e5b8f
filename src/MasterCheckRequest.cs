/*
 * Sends the master check request and, on success, decides which master tables need loading. It
 * starts with every Master.Type marked for loading. success then drops each type whose locally
 * cached date is at least as new as the date the server reports. This is skipped when the app
 * version changed, in which case the cache is cleared and every type stays marked. IsMasterLoad
 * answers from this list, so it reflects the server only after success has run.
 */
using System.Collections.Generic;

public class MasterCheckRequest : HttpRequest
{
	//----------------------------
	//構築
	//----------------------------
	public MasterCheckRequest()
	: base( new Dictionary<string, string>(), null, null )
	{
		listMasters = new List<Master.Type>();
		foreach ( Master.Type type in System.Enum.GetValues(typeof(Master.Type)) ) {
			listMasters.Add(type);
		}
	}

	public override string File { get { return "check.php"; } }
	
	public bool IsMasterLoad( Master.Type type )
	{
		return listMasters.Contains(type);
	}

	bool checkCacheDate( string local, string server )
	{
		// Dashes become slashes before parsing. The result is true when the local copy is as new
		// as or newer than the server's. DateTime.Parse throws on a null or unparseable string.
		System.DateTime localDate = System.DateTime.Parse(local.Replace('-', '/'));
		System.DateTime serverDate = System.DateTime.Parse(server.Replace('-', '/'));
		if (localDate >= serverDate) {
			return true;
		}
		return false;
	}
	
	protected override void success()
	{
		string title = null;
		string detail = null;

		// バージョンが変化したかを判定
		bool isChanged = isChangeVersion();

		foreach ( string key in Response.Keys ) {
			if ( key.Equals("notice_title") ) {
				title = (string)Response["notice_title"];
				continue;
			} else if ( key.Equals("notice_details") ) {
				detail = (string)Response["notice_details"];
				continue;
			}

			// Every key other than the two notice keys is expected to hold a dictionary, and the
			// cast throws otherwise.
			Dictionary<string, object> json = (Dictionary<string, object>)Response[key];
			if ( ! isChanged ) {
				foreach ( Master.Type type in System.Enum.GetValues(typeof(Master.Type)) ) {
					if ( Master.GetName(type) == key ) {
						// A master entry without a date keeps its type in the load list.
						if (json.ContainsKey("date") && checkCacheDate(Master.GetCashDate(type), (string)json["date"])) {
							listMasters.Remove(type);
						}
						break;
					}
				}
			}
		}
		
		if ( ! string.IsNullOrEmpty(title) ) {
			WorldData.UpdateNoticeMessage( title, detail );
		}

		base.success();
	}

	/// バージョンの更新があった
	bool isChangeVersion()
	{
		string key = "update_version";

		string appVersion = WorldData.AppVersion;
		// The fallback value makes a first run with no saved version count as a version change.
		string savedVersion = UnityEngine.PlayerPrefs.GetString(key, "unknown");

		// A version change deletes the cached files matching c_* and reinitializes Master before
		// saving the new version, so every type stays in the load list for this response.
		if(!string.IsNullOrEmpty(appVersion) &&
		   !string.IsNullOrEmpty(savedVersion) &&
		   !appVersion.Equals(savedVersion)) {

			// マスターキャッシュを削除
			GameSystem.Instance.FileManager.DeleteFiles("c_*");
			Master.Initialize();

			// バージョン保存
			UnityEngine.PlayerPrefs.SetString(key, appVersion);
			UnityEngine.PlayerPrefs.Save();
			return true;
		}
		return false;
	}

	private List<Master.Type>				listMasters = null;
}
