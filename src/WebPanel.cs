/*
 * Opens a web view for the given URL with animals paused in Web mode; the web view's close
 * callback is this panel's Close, which lifts the pause, and the close button override does
 * nothing.
 */
using UnityEngine;

public class WebPanel : AbstractPanel {
	#region 関数

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize(string url, CloseDelegate closeDelegate = null)
	{
		// 各画面の共通処理
		base.initialize();

		WorldData.PauseAllAnimals(WorldData.PauseMode.Web);

		this.closeDelegate = closeDelegate;

		GameSystem.Instance.OpenWebView(url, Close);
	}

	/// <summary>
	/// 閉じる.
	/// </summary>
	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Web);

		base.Close();
	}

	/// <summary>
	/// 閉じるボタン押下イベント.
	/// </summary>
	public override void CloseButtonClick()
	{
	}

	#endregion
}
