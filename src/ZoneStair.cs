/*
 * Stair zone that exposes its child named "target" as the destination marker, looked up on every
 * access.
 */
using UnityEngine;

public class ZoneStair : Zone
{
	// 目標位置.
	public Transform	TargetMarker	{ get { return transform.Find("target"); } }
}
