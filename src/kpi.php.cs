using System.Collections.Generic;


/// <summary>
/// KPI送信
/// </summary>
public class KpiRequest : HttpRequest
{
	//===========================================
	//===========================================
	public KpiRequest( Dictionary<string, string> kpi ) : base( kpi, null, null )
	{
	}

	//===========================================
	// プロパティ (for HttpRequest)
	//===========================================
	public override string File { get { return "kpi.php"; } }
}
