using UnityEngine;

/// <summary>
/// バージョンアップパネルコンポーネント
/// </summary>
public class VersionUpPanel : AbstractPanel
{
	public UILabel			MessageLabel;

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
		if( MessageLabel != null ){
			MessageLabel.text = string.Format(SystemText.VersionUpMessage.GetText() );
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
		// Nothing happens if no download URL is set.
		string url = GameSystem.Instance.GetURL(GameSystem.URLType.AppDownload);
		if(url != null){
			Application.OpenURL(url);
			playSE("se_ok");
		}
	}
}
