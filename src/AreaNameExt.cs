using UnityEngine;

/// <summary>
/// Comparison helpers for AreaName values.
/// </summary>
public static class AreaNameExt
{
	/// <summary>
	/// 不明なエリア.
	/// </summary>
	public static bool IsUnknown(this AreaName self)
	{
		return (self == AreaName.unknown);
	}

	/// <summary>
	/// 黄泉のエリア.
	/// </summary>
	public static bool IsYomi(this AreaName self)
	{
		return (self == AreaName.area_yomi);
	}

	/// <summary>
	/// 引数のエリアか判定.
	/// </summary>
	public static bool IsEqual(this AreaName self, AreaName tgt)
	{
		return (self == tgt);
	}

	/// <summary>
	/// 有効なエリアか判定.
	/// </summary>
	public static bool IsEnable(this AreaName self)
	{
		// Any value other than unknown counts as enabled, including area_yomi.
		return (self != AreaName.unknown);
	}
}
