using System;

/// <summary>提携データ.</summary>
/// <remarks>
/// One row of the list that alliance.php returns: the pair (user_id, alliance_id) names the
/// alliance, level is its state and user_name is the other player's name.
/// </remarks>
[Serializable]
public class AllianceData {

	/// <summary>提携状態.</summary>
	/// <remarks>
	/// Sent to and read from the server as its number ("alliance_lvl", "level"); the numbers follow
	/// UserAllianceRequest.Command, whose Deny, Allow and Delete commands set these states.
	/// </remarks>
	public enum IndexLevel : int {
		/// <summary>拒否.</summary>
		Deny = 1,

		/// <summary>許可.</summary>
		Allow = 2,

		/// <summary>削除.</summary>
		Delete = 3,
	}

	/// <summary>ユーザID.</summary>
	private uint userId;

	/// <summary>提携ID.</summary>
	private uint allianceId;

	/// <summary>提携状態.</summary>
	private IndexLevel level;

	/// <summary>相手の名前.</summary>
	private string youName;

	/// <summary>構築.</summary>
	public AllianceData(uint userId, uint allianceId, IndexLevel level, string youName)
	{
		this.userId = userId;
		this.allianceId = allianceId;
		this.level = level;
		this.youName = youName;
	}

	/// <summary>ユーザID.</summary>
	public uint UserId { get { return userId; } }

	/// <summary>提携ID.</summary>
	public uint AllianceId { get { return allianceId; } }

	/// <summary>提携状態.</summary>
	public IndexLevel Level { get { return level; } }

	/// <summary>相手の名前.</summary>
	public string YouName { get { return youName; } }

	/// <summary>同じ提携か.</summary>
	/// <returns>user id and alliance id both match.</returns>
	public bool TestAlliance(uint uId, uint aId)
	{
		return (userId == uId && allianceId == aId);
	}
}
