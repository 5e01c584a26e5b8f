/*
 * Sends migrant queries to migrant.php, with the caller's keys laid over WorldData.MakeSkipParam.
 * On an error outside maintenance, it builds a fresh request with the same arguments and one fewer
 * retry. Only when the retries run out does it report the error and set IlligalMigrant.
 */
using System.Collections.Generic;
using UnityEngine;

public class MigrantRequest : HttpRequest {
    public override string File { get { return "migrant.php"; } }

	private int retryCount;
	private Dictionary<string, string> retryArg;

    public MigrantRequest(Dictionary<string, string> data, SuccessDelegate successDelegate=null, ErrorDelegate errorDelegate=null, int retry = 10) : base(makeParam(data), successDelegate, errorDelegate)
    {
		retryArg = data;
        retryCount = retry;
    }

    protected static Dictionary<string, string> makeParam(Dictionary<string, string> data)
    {
        Dictionary<string, string> query = WorldData.MakeSkipParam();
		if( data != null )
		{
			foreach( var parm in data )
			{
				query[parm.Key] = parm.Value;
			}
		}
        return query;
    }

	protected override void success()
	{
		retryArg = null;
        base.success();
	}
    protected override void error()
    {
		if( !IsMaintenance && retryArg != null && retryArg.Count > 0 )
		{
			// Starting from retry 10, the counts go 9, 8 and so on down to 1, giving ten attempts
			// in total before failing.
			if( (--retryCount) > 0 )
			{
				// 再試行をキューイングするだけで残りは破棄
				new MigrantRequest( retryArg, successDelegate, errorDelegate, retryCount );
				return;
			}
		}
		base.error();
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.IlligalMigrant;
		setErrorMsg();
	}
}
