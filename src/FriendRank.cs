/// <summary>
/// Lists relationship ranks from Unknown, value zero, to Husband, value thirteen.
/// </summary>
public enum FriendRank
{
	Unknown,
	Acquaintance,
	DontLike,
	Friends,
	Disagreeable,
	GoodFriend,
	Rival,
	BestFriend,
	FreshLover,
	HandLover,
	KissLover,
	OldLover,
	Fiance,
	Husband
}
