/*
 * Finds the guest placement markers under the child named "guests", or null when that child is
 * missing.
 */
using UnityEngine;

// みゅんの初登場.
public class ZoneMatch : Zone
{
	// たねの略で初登場時の人の配置ゾーンの名称.
	public const string	GuestMarkersRootName	= "guests";

	// ゲスト配置場所を検索.
	public Transform[]	GuestMarkers
	{
		get
		{
			Transform	markersRoot	= this.transform.Find(GuestMarkersRootName);
			if (markersRoot != null)
			{
				// Unity's GetComponentsInChildren includes the "guests" transform itself and, by
				// default, only active descendants.
				return markersRoot.GetComponentsInChildren<Transform>();
			}
			return null;
		}
	}
}
