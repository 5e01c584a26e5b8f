/*
 * Sends alliance commands to alliance.php. One constructor requests the alliance list; the other
 * sends a deny, allow or delete for an AllianceData. The command is kept so that success can
 * dispatch on it. Only the list reply is processed: the entries are rebuilt and handed to the
 * AllianceManager.
 */
using System.Collections.Generic;

/// <summary>提携リスト取得.</summary>
public class UserAllianceRequest : HttpRequest {

    /// <summary>操作コマンド.</summary>
    public enum Command {
        /// <summary>リスト取得.</summary>
        List,
        /// <summary>拒否.</summary>
        Deny,
        /// <summary>許可.</summary>
        Allow,
        /// <summary>削除.</summary>
        Delete,
    }

    /// <summary>アリアンスマネージャ.</summary>
    private AllianceManager allianceManager;

	/// <summary>リスト取得コンストラクタ.</summary>
	public UserAllianceRequest(AllianceManager allianceMng) : base(makeParamList())
    {
        // The command is set in the constructor body, after the base constructor has already
        // received the parameters built for it.
        allianceCmd = Command.List;
        allianceManager = allianceMng;
    }

	/// <summary>提携申請コンストラクタ.</summary>
	public UserAllianceRequest(AllianceManager allianceMng, AllianceData aliDat, Command cmd) : base(makeParamRead(aliDat, cmd))
    {
        allianceCmd = cmd;
        allianceManager = allianceMng;
    }

	/// <summary>接続先ファイル.</summary>
	/// <value>ファイル名.</value>
	public override string File { get { return "alliance.php"; } }

    /// <summary>操作コマンド.</summary>
    private Command allianceCmd = Command.List;

    /// <summary>生成パラメータ(リスト).</summary>
	/// <returns>生成パラメータ.</returns>
	protected static Dictionary<string, string> makeParamList()
	{
		// The command is sent as the enum name, which here is "List".
		Dictionary<string, string> param = WorldData.MakeSkipParam();

		param["alliance_cmd"] = Command.List.ToString();

		return param;
	}

    /// <summary>生成パラメータ(Read).</summary>
	/// <returns>生成パラメータ.</returns>
	protected static Dictionary<string, string> makeParamRead(AllianceData aliDat, Command cmd)
	{
		Dictionary<string, string> param = WorldData.MakeSkipParam();

		param["alliance_cmd"] = cmd.ToString();
		param["alliance_usr"] = aliDat.UserId.ToString();
		param["alliance_ali"] = aliDat.AllianceId.ToString();
        // The level sent depends on the command. Allow and Deny send their own IndexLevel values
        // as integers; any other command, Delete included, sends IndexLevel.Delete.
        switch(cmd) {
        case Command.Allow:
            param["alliance_lvl"] = ((int)AllianceData.IndexLevel.Allow).ToString();
            break;
        case Command.Deny:
            param["alliance_lvl"] = ((int)AllianceData.IndexLevel.Deny).ToString();
            break;
        default:
            param["alliance_lvl"] = ((int)AllianceData.IndexLevel.Delete).ToString();
            break;
        }

		return param;
	}

	/// <summary>通信成功.</summary>
	protected override void success()
	{
        // 状態別処理
        switch(allianceCmd) {
        // Deny, Allow and Delete replies go to empty handlers, so only the list reply changes
        // local data.
        case Command.List: listSuccess(); break;
        case Command.Deny: denySuccess(); break;
        case Command.Allow: allowSuccess(); break;
        case Command.Delete: deleteSuccess(); break;
        }

        // 通信結果
		foreach(string key in Response.Keys) {
			Dictionary<string, object> json = (Dictionary<string, object>)Response[key];

			foreach(string dkey in json.Keys) {
            }
		}

		base.success();
	}

	/// <summary>通信エラー.</summary>
	protected override void error()
	{
		base.error();
	}

    /// <summary>リストサクセス.</summary>
    private void listSuccess()
    {
        // Each reply entry needs string values for user_id, alliance_id, level and user_name. A
        // missing key or a non-numeric id throws.
        List<AllianceData> fri = new List<AllianceData>();
        foreach(string key in Response.Keys) {
			Dictionary<string, object> json = (Dictionary<string, object>)Response[key];
            uint uId = uint.Parse((string)json["user_id"]);
            uint aId = uint.Parse((string)json["alliance_id"]);
            AllianceData.IndexLevel level = (AllianceData.IndexLevel)int.Parse((string)json["level"]);
            string name = (string)json["user_name"];
            // An earlier entry for which TestAlliance(uId, aId) holds is replaced, so the last
            // matching entry in the reply wins.
            var old = fri.Find(d=>{ return d.TestAlliance(uId, aId); });
            if(old != null) {
                fri.Remove(old);
            }
            fri.Add(new AllianceData(uId, aId, level, name));
        }
        // The list handed over holds only what this reply contained.
        allianceManager.SaveAlliance(fri);
    }

    /// <summary>denyサクセス.</summary>
    private void denySuccess()
    {
    }

    /// <summary>allowサクセス.</summary>
    private void allowSuccess()
    {
    }

    /// <summary>deleteサクセス.</summary>
    private void deleteSuccess()
    {
    }
}
