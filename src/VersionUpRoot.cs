using UnityEngine;

/// <summary>
/// バージョンアップパネルのルートクラス
/// </summary>
public class VersionUpRoot : AbstractRoot
{
	/// <summary>
	/// 現在エリアを保存しておいて定期イベントをスルーさせる
	/// </summary>
	protected override void initialize()
	{
		// Saves the current area before the base setup runs.
		WorldData.InitCurrentAreaName();
		base.initialize();
	}

	/// <summary>
	/// Update
	/// </summary>
	private void Update()
	{
		// Called every frame; this relies on PlayBGM doing nothing when the track is already
		// playing.
		GameSystem.Instance.AudioManager.PlayBGM("bgm_fanfare");
	}

	/// <summary>
	/// シーン名を取得
	/// </summary>
	public string SceneName
	{
		get
		{
			return WorldData.LoadCurrentAreaName.ToString();
		}
	}
}
