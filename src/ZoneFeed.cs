/*
 * Livestock feed zone that uses its own transform as the item marker, looks up a feed drop at that
 * point, and offers the base action only while none is there.
 */
using UnityEngine;


/// <summary>
/// 家畜の餌
/// </summary>
public class ZoneFeed : Zone 
{
	protected override Transform		itemMarker				{get{return transform;}}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void initialize()
	{
		base.initialize();

		Info = WorldData.DropData.Find( ItemPoint, DropData.Kind.Feed );

	}

	/// <summary>
	/// アクション表示文字取得
	/// </summary>
	public override string GetActionName( HumanData humanData ) 
	{
		if( Info == null ) {
			return base.GetActionName( humanData );
		}
		return null;
	}
}
