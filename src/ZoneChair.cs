/*
 * Chair zone whose sit-down and stand-up markers are the children named 1 and 2, looked up by name
 * on every access.
 */
using UnityEngine;

public class ZoneChair : Zone
{
	//--------------------------------------------------------------------------------
	// マーカー定義
	//--------------------------------------------------------------------------------

	// 座るアクションマーカー
	public	Transform SitDownMarker	{ get { return transform.Find( "1" );} }
	// 立ち上がるアクションマーカー
	public	Transform StandUpMarker	{ get { return transform.Find( "2" );} }
}
