/*
 * Exit zone that finds its destination area from the current area and its tag, and labels itself
 * with that area's name. initialize turns off and removes itself for an event dungeon whose record
 * is missing or not active. It does the same for a PvP area when no PvP event is being held.
 * Otherwise it adds the name label.
 */
using UnityEngine;

public class ZoneExit : Zone
{
	private AreaName	linkAreaName	= AreaName.unknown;	// 接続先のエリア名

	public AreaName	LinkAreaName									// 接続先のエリア
	{
		get
		{
			if( linkAreaName.IsUnknown() ){
				linkAreaName	= WorldData.TagToExitArea( WorldData.LoadCurrentAreaName, Tag );
			}
			return linkAreaName;
		}
	}

	private string		linkAreaNameText
	{
		get
		{
            var     area = LinkAreaName;
            // For an entrance-type destination, the label names the real exit area unless the
            // player already stands in it.
            if( AreaData.IsEntranceArea( area ) == true ) {
               	var     realArea = AreaData.GetEntranceAreaExit( area );
                if( WorldData.PlayerData.NowArea != realArea ) {
					area = realArea;
				}
            }
			return AreaData.GetAreaName( area );
		}
	}

	protected override void initialize() {
		var area = LinkAreaName;
		bool killme = false;

		if( AreaData.IsEventDungeon( area ) ) {
			var da = Master.GetDungeonRecord( area );
			if( da == null || da.IsActiveDate == false ) {
				killme = true;
			} else {
				WorldData.ClearSavedDungeonId( false );
			}
		} else if( AreaData.IsPvpArea( area ) ) {
			var le = Master.GetLimitedEventRecord();
			if( le != null && le.IsPvp == true && le.IsHoldingPeriod == true ) {
				// ok
			} else {
				killme = true;
			}
		}


		if( killme ) {
			gameObject.SetActive( false );
			// Destroy(this) removes only this component; the game object stays inactive.
			Destroy( this );
		} else {
			addZoneCell();
		}
	}
		
	protected override void addZoneCell()
	{
		var text = linkAreaNameText;

		if( string.IsNullOrEmpty( text ) == false )
		{
			// カメラが向いたらＺｏｎｅセルを表示する
			initializeVisibleInCameraListener();

			addZoneCell( AtlasImage.None, text );
		}
	}
}
