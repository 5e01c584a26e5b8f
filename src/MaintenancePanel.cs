/*
 * Shows the maintenance notice. Start fills the labels from a stored "maintenance" dictionary, and
 * a tap on the mask either opens the post-maintenance URL or returns to the title.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// メンテナンスパネルコンポーネント
/// </summary>
public class MaintenancePanel : AbstractPanel
{
	public UILabel	Message1Label;
	public UILabel	Message2Label;

	private string nextUrl;

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		base.initialize();
	}

	/// <summary>
	/// Start
	/// </summary>
	private void Start()
	{
		object o = GameSystem.Instance.FileManager.ReadCryptoObj("maintenance", false);
		if( o != null ){
			Dictionary<string, object> dict = (Dictionary<string, object>)o;
			// end_maintenance must be present, since indexing a missing key throws
			// KeyNotFoundException; url_maintenance is optional.
			string et = (string)dict["end_maintenance"];
			if (dict.ContainsKey("url_maintenance")) {	// メンテナンス後に飛ぶURL
				nextUrl = (string)dict["url_maintenance"];
			}

			if( Message1Label != null ){
				Message1Label.text = string.Format(SystemText.MaintenanceMessage1.GetText(),GameSystem.ChangeFormatDateStringJST2EST(et, false) );
			}
			if( Message2Label != null ){
				Message2Label.text = SystemText.MaintenanceMessage2.GetText();
			}
		}
	}

	/// <summary>
	/// マスクのコライダーに追加するメッセージをオーバーライドしている
	/// </summary>
	protected override void addMaskCollider()
	{
		addMaskColliderClear(ScreenButtonClick);
	}

	/// <summary>
	/// 画面タップ　空白画面を押したら閉じる
	/// </summary>
	public void ScreenButtonClick()
	{
		if (!string.IsNullOrEmpty(nextUrl)) {
			Root.AddWebPanel(nextUrl, null);
			// Clearing the URL makes the first tap open the web panel and the next tap go to the
			// title.
			nextUrl = null;
		} else {
			GameSystem.Instance.GoTitle();
		}

		playSE("se_ok");
	}
}
