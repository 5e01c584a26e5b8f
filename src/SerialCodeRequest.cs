/*
 * Sends a serial code to serial.php using the skip parameters plus serial_id. The code is counted
 * as accepted only when the reply echoes the serial_id key. TestSafeSerial checks the code's
 * format locally before sending.
 */
using System.Collections.Generic;


public class SerialCodeRequest : HttpRequest
{
	/// <summary>
	/// Static, so each new request overwrites the parameters built by the previous one.
	/// </summary>
	static Dictionary<string, string>	dicParam;
	bool								okSerialcode;

	public SerialCodeRequest(string serialId, SuccessDelegate successDelegate, ErrorDelegate errorDelegate)
		: base(makeBase(serialId), successDelegate, errorDelegate)
	{
		okSerialcode			= false;
	}




	///============================================================================================================================
	///		継承規定
	///============================================================================================================================

	// APIファイル名
	public override string File { get { return "serial.php"; } }

	// シリアルのパラメータキー
	private static string keySerial { get { return "serial_id"; } }
	// パラメータ作成
	private static Dictionary<string, string> makeBase(string serialId)
	{
		dicParam				= WorldData.MakeSkipParam();
		dicParam[keySerial]		= serialId;

		return	dicParam;
	}


	// シリアルが受理されたか
	public bool IsDone { get { return okSerialcode; } }

	// 正常に終了した
	protected override void success()
	{
		// A null reply or a reply without the serial_id key leaves IsDone false.
		if (this.Response != null && this.Response.ContainsKey(keySerial))	okSerialcode = true;

		base.success();
	}

	// エラー終了した
	protected override void error()
	{
		base.error();
	}



	///============================================================================================================================
	///		外部規定
	///============================================================================================================================
	// 使用可能な文字だけの16文字のシリアルか調べる
	public static bool TestSafeSerial(string code)
	{
		// A code passes only with exactly 16 characters, all from this list. Null, empty, any
		// other length, or a character such as '0' or a lowercase letter gives false.
		string		safe	= "ABCDEFGHJKLMNPQRSTWXY3456789";
		if (string.IsNullOrEmpty(code)) { }
		else if (code.Length == 16)
		{
			char		s;
			foreach (char c in code)
			{
				s	= c;
				if (safe.IndexOf(s) < 0)	return false;
			}
			return true;
		}
		return false;
	}
}
