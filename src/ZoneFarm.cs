/*
 * Field block zone that reads its block number from its object name and attaches a garden zone to
 * each soil child of that block. Its label shows the owner of the matching farm plate, or the
 * empty-plot text when the owner name is null.
 */
using UnityEngine;

/// <summary>
/// 畑エリア
/// </summary>
public class ZoneFarm : Zone
{
	private int blockNo;

	public int BlockNo{		get{ return blockNo;}}


	/// <summary>
	/// 初期化
	/// </summary>
	protected override void initialize()
	{
		// 畑の番号を取得。0オリジン
		// nameを設定したときに変えればよいCSV ゾーン設定ブロックIDも同じ 
		blockNo = UnityUtility.ParseInt( this.gameObject.name.Substring( this.gameObject.name.IndexOf("_") + 1 ) );

		// Gardens are matched on the number after the first underscore in the object name; a name
		// ending _3 gives block 3.
		var gardens = WorldData.CurrentAreaGardens.FindAll( f => f.BlockNo == blockNo );

		if( gardens != null && 0 < gardens.Count ) {
			// Sorted by soil number, and each soil child is found by using that number as its
			// name.
			gardens.Sort( ( a,b ) => { return a.SoilNo - b.SoilNo; } );

			foreach( var garden in gardens ) {
				var outTran = transform.Find( garden.SoilNo.ToString() );
				if( outTran != null ) {
					var zoneGarden = outTran.gameObject.AddComponent<ZoneGarden>();
					zoneGarden.Initialize( garden );
				}
			}

			// Base setup runs only when this block has gardens.
			base.initialize();
		}
	}


	/// <summary>
	/// ゾーンセル追加
	/// なのだよ
	/// </summary>
	protected override void addZoneCell()
	{
		uint blockId = ( uint )blockNo;

		var gardens = WorldData.CurrentAreaGardens;

		if( gardens != null && 0 < gardens.Count ) {
			var garden = gardens.Find( f => f.BlockNo == blockNo );

			// House wheat or vegetable gardens look up their plate under block id 1 instead of
			// their own block number.
			switch( garden.Type ) {
			case GardenType.HouseWheat:
			case GardenType.HouseVegetable:	blockId = 1; break;
			}
		}

		// 所有者名
		var			plate		= WorldData.FarmDatas.GetFarmPlateFromBlockId( WorldData.LoadCurrentAreaName, blockId );
		if( plate != null ) {
			var text = plate.OwnerName;

			if( text == null ) {
				text = SystemTextExt.GetText( SystemText.GardenEmpty );
			}

			if( string.IsNullOrEmpty( text ) == false ) {
				// カメラが向いたらＺｏｎｅセルを表示する
				initializeVisibleInCameraListener();

				addZoneCell( AtlasImage.None, text );
			}
		} else {
			var list = WorldData.FarmDatas.GetFarmPlates( WorldData.LoadCurrentAreaName );
			foreach( FarmData.FarmPlate p in list ) {
			}
		}
	}
}
