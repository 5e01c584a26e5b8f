/*
 * Bed zone whose sleep and get-up markers are the children named 1 and 2, found again on each
 * access.
 */
using UnityEngine;

public class ZoneBed : Zone
{
	//--------------------------------------------------------------------------------
	// マーカー定義
	//--------------------------------------------------------------------------------

	// 寝るアクションマーカー
	public	Transform SleepMarker	{ get { return transform.Find( "1" );} }
	// 起きるアクションマーカー
	public	Transform GetUpMarker	{ get { return transform.Find( "2" );} }

	/// <summary>
	/// アクション名を取得します
	/// </summary>
	/// <returns></returns>
	public override string GetActionName( HumanData humanData )
	{
		// Offers no action until the person has arrived home; after that the base zone decides the
		// label.
		if( humanData.IsArrivedHome == false ) {
			return null;
		}
		return base.GetActionName( humanData ) ;
	}
}
