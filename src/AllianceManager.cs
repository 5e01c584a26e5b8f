using System;
using System.Collections.Generic;

/// <summary>提携マネージャ.</summary>
/// <remarks>
/// Holds the alliance list that UserAllianceRequest reads from alliance.php. IsLoadEnd turns true
/// once a list has arrived and stays true; every later list replaces the held one.
/// </remarks>
[Serializable]
public class AllianceManager {

	/// <summary>提携リスト.</summary>
	private List<AllianceData> allianceList = new List<AllianceData>();

	/// <summary>読み込み完了.</summary>
	private bool isLoadEnd = false;

	/// <summary>読み込み完了.</summary>
	public bool IsLoadEnd { get { return isLoadEnd; } }

	/// <summary>提携リスト.</summary>
	/// <remarks>Empty, never null, until the first list has arrived.</remarks>
	public List<AllianceData> AllianceList { get { return allianceList; } }

	/// <summary>提携リストの保存.</summary>
	/// <param name="list">The whole list from the server; null counts as an empty list.</param>
	public void SaveAlliance(List<AllianceData> list)
	{
		allianceList = (list != null) ? list : new List<AllianceData>();
		isLoadEnd = true;
	}
}
