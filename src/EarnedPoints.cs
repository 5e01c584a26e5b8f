using UnityEngine;

/// <summary>
/// Tracks points for the current period (Local) alongside a lifetime sum (Total); Year starts at 1
/// and only advances through ResetLocal.
/// </summary>
[System.Serializable]
public class EarnedPoints
{
	// 年ではなく成功ごとに増えるカウンター
	private int totalYear;

	// 次年をセットしたら消える値
	private int localPoint;

	// 永久に増え続ける値
	private int totalPoint;

	//=========================================================================================
	/// <summary>
	/// 全く新しい状態で生成する
	/// </summary>
	public EarnedPoints() { localPoint = 0; totalPoint = 0; totalYear = 1; }

	/// <summary>
	/// 一気に初期化する必要がある時に
	/// </summary>
	public EarnedPoints(int local, int total) { localPoint = local; totalPoint = total; totalYear = 1; }

	/// <summary>
	/// 成功回数を得る
	/// </summary>
	public int Year { get { return totalYear; } }
	public int Local { get { return localPoint; } }
	public int Total { get { return totalPoint; } }

	/// <summary>
	/// 年をリセットした時を伴って呼び出される
	/// </summary>
	public void ResetYear() { localPoint = 0; totalPoint = 0; totalYear = 1; }

	/// <summary>
	/// ローカルポイントを初期化する
	/// </summary>
	public void ResetLocal() { localPoint = 0; totalYear++; }

	/// <summary>
	/// ポイントを加算する
	/// </summary>
	public bool AddPoint(int add) { if(add > 0) { localPoint += add; totalPoint += add; return true; } return false; }

	/// <summary>
	/// Save and load pair: adding or reordering a field must be changed in both methods together.
	/// </summary>
	public void SaveToStream()
	{
		// Field order here is the binary layout; LoadFromStream must read the same three ints in the
		// same order.
		SaveManager.Write(totalYear);
		SaveManager.Write(localPoint);
		SaveManager.Write(totalPoint);
	}

	public static EarnedPoints LoadFromStream()
	{
		EarnedPoints ep = new EarnedPoints();
		ep.totalYear = SaveManager.ReadInt();
		ep.localPoint = SaveManager.ReadInt();
		ep.totalPoint = SaveManager.ReadInt();
		return ep;
	}
}
