using System.Collections.Generic;

/// <summary>
/// アクセサリ装備部位の補助
/// </summary>
/// <remarks>
/// AccessoryType is a bit mask; arrays of per-slot data (prefabs, loading flags, info drawers) are
/// indexed by the bit offset of the slot: Glass 0, Shoulder 1, Head 2, Hip 3. Those arrays are
/// sized EnumUtility.Length&lt;AccessoryType&gt;(), which leaves room for every offset.
/// </remarks>
public static class AccessoryTypeExt
{
	/// <summary>
	/// Every real slot, in offset order; None is not a slot and is left out.
	/// </summary>
	public static readonly List<AccessoryType> Types = new List<AccessoryType>()
	{
		AccessoryType.Glass,		// メガネ
		AccessoryType.Shoulder,		// 肩
		AccessoryType.Head,			// 頭
		AccessoryType.Hip,			// 腰
	};

	/// <summary>
	/// Bit offset of a single slot: Glass 0, Shoulder 1, Head 2, Hip 3. None, or a mask with more
	/// than one bit, is not a slot and gives -1.
	/// </summary>
	public static int GetOffset( AccessoryType type )
	{
		return Types.IndexOf( type );
	}

	/// <summary>
	/// Slot for a bit offset, the reverse of GetOffset; an offset outside the slots gives None.
	/// </summary>
	public static AccessoryType ParseOffset( int offset )
	{
		if( offset >= 0 && offset < Types.Count )
			return Types[ offset ];
		return AccessoryType.None;
	}
}
