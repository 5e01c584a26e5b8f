using UnityEngine;
using System.Collections.Generic;

#if NETWORK_DEBUG
using NetworkDebug;
#endif

public abstract class WriteRequest : HttpRequest
{
	public WriteRequest(Dictionary<string, string> arg) : base(arg)
	{
		Param["zandaka"] = ValbenixGem.GetGemCount().ToString();
	}

	// ファイル
	public override string File
	{
		get { return "write.php"; }	
	}

	// 共通処理

	// パラメータ
	protected static Dictionary<string, string> makeParam(string name, Dictionary<string, object> jDat)
	{
		var param = WorldData.MakeSkipParam();
		param["target"] = name;
		if (jDat != null)
		{
			foreach (var json in jDat.Keys)
			{
				param[json] = MiniJSON.Json.Serialize(jDat[json]);
			}
		}
		return param;
	}
}
