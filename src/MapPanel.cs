/*
 * Shows the world map with a marker on the player's current area. Initialize pauses animals,
 * starts an asynchronous texture load, hides the marker and blocks input with a loading panel.
 * textureLoaded undoes those steps once the load ends.
 */
using UnityEngine;

/// <summary>
/// 地図パネル
/// </summary>
public class MapPanel : AbstractListPanel
{
	public UITexture MapImage;
	public GameObject PlayerMarker;
	
	/// <summary>
	/// 使用する地図
	/// 現状は一枚物
	/// </summary>
	private const string texMapLarge = "map_large_en";

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		base.initialize();
		addCommonParts(null, true, true);

		// 動いている動物を停止
		WorldData.PauseAllAnimals(WorldData.PauseMode.Map);

		GameSystem.Instance.AssetBundleManager.LoadEtcTexture(texMapLarge, textureLoaded);

		if (PlayerMarker != null)
		{
			AreaName area = playerData.NowArea;
			PlayerMarker.transform.localPosition = new Vector3(AreaData.GetMapPositionX(area), AreaData.GetMapPositionY(area));

			PlayerMarker.SetActive(false); // 地図の読み込みが終わるまで非表示にしておく
		}

		addNowLoadingPanel();
		// Device sleep is turned off only for the load and turned back on in textureLoaded.
		GameSystem.Instance.SetSleepEnabled(false);
	}

	/// <summary>
	/// テクスチャを読み込んだとき
	/// </summary>
	/// <param name="mainAsset">読みこんだ物</param>
	private void textureLoaded(Object mainAsset)
	{
		// A failed load still removes the loading panel and shows the marker, leaving the map
		// texture unchanged.
		if (mainAsset != null)
		{
			Texture tex = mainAsset as Texture;
			MapImage.mainTexture = tex;
		}

		removeNowLoadingPanel();
		GameSystem.Instance.SetSleepEnabled(true);

		if (PlayerMarker != null)
		{
			PlayerMarker.SetActive(true); // 地図を読み込んだので表示する
		}

		resetScrollViewPosition();
    }


	/// <summary>
	/// パネルを閉じる
	/// </summary>
	public override void Close()
	{
		// 動いていた動物を再開
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Map);

		base.Close();
	}
}
