using UnityEngine;

/// <summary>
/// Unknown is -1, kept apart from None (0), so a zero default reads as None.
/// </summary>
public enum WeaponAttribute
{
	// 未定義
	Unknown = -1,
	// なし
	None = 0,
	// 斬撃
	Slash,
	// 打撃
	Blow,
	// 射撃
	Shoot
}

/// <summary>
/// Members after None number on from zero in declared order.
/// </summary>
public enum WeaponStance
{
	None = 0,
	// 片手構え
	OneHand,
	// 諸手構え
	TwoHand,
	// 二刀流
	DuelWield
}
