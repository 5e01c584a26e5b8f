/*
 * Entrance zone that works out the area it leads to from the current area and its tag on first
 * read, and retries while the result is unknown.
 */
using UnityEngine;

public class ZoneEntrance : Zone
{
	private AreaName	linkAreaName	= AreaName.unknown;	// 接続先のエリア名

	public AreaName	LinkAreaName									// 接続先のエリア
	{
		get
		{
			if( linkAreaName.IsUnknown() ){
				linkAreaName	= WorldData.TagToEntranceArea( WorldData.LoadCurrentAreaName, Tag );
			}
			return linkAreaName;
		}
	}
}
