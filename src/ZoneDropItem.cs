/*
 * Places an item lying on the ground, and all of its properties read through the drop entry held
 * in Info. Create loads the prefab resource, then Initialize stores the entry, moves the object to
 * the entry's point with zero rotation, and runs the base setup.
 */
using UnityEngine;

/// <summary>
/// 地面に落ちているアイテム
/// </summary>
public class ZoneDropItem : Zone
{
	//--------------------------------------------------------------------------------
	// 新しいイベント定義（ここから）
	//--------------------------------------------------------------------------------

	// このアイテム
	public  ItemData						Item					{ get { return Info.Item; } }
	// このアイテムＩＤ
	public  uint							ItemId					{ get { return Info.ItemId; } }
	// このアイテムの配置場所座標
	public  GamePoint						Point					{ get { return Info.Point; } }
	// 処理区分
	public  DropData.Kind					Kind					{ get { return Info.Kind; } }

	// アイテムのマーカー
	protected override Transform	itemMarker				{get{return transform.Find( "itemMarker" );}}

	//--------------------------------------------------------------------------------
	// Zoneイベント
	//--------------------------------------------------------------------------------

	/// <summary>
	/// ドロップアイテムゾーンを初期化する
	/// </summary>
	public void Initialize( DropData.DropInfo info )
	{
		// Info has to be set first, since Point and the other properties read from it.
		Info	= info;

		if( Point != null ) {
			transform.position = Point.Point;
		}

		transform.eulerAngles = Vector3.zero;

		initialize();
	}

	/// <summary>
	/// ドロップアイテムゾーンを生成する
	/// </summary>
	public static ZoneDropItem Create( DropData.DropInfo info )
	{
		if( info != null ) {
			// Gives null when the entry is null or the prefab fails to load.
			var obj = ResourceLoad.Etc( "ZoneDropItem" );
			if( obj != null ) {
				var item = obj.GetComponent<ZoneDropItem>();
				item.Initialize( info );
				return item;
			}
		}
		return null;
	}
}
