/*
 * List cell for one migrant character. Initialize stores the owning panel and the character, then
 * hands the display to the MigrantCharacterInfoDrawer required on the same object. A click reports
 * this cell back to the panel, which opens the profile.
 */
using UnityEngine;

/// <summary>
/// 移住キャラクター一覧のセル
/// </summary>
[RequireComponent(typeof(MigrantCharacterInfoDrawer))]
public class MigrantCharacterListCell : AbstractListCell
{
	public MigrantData.MigrantCharacter Character	{ get{ return character; } }

	MigrantCharacterListPanel	parentPanel;		// 親になるパネル
	MigrantData.MigrantCharacter character;			// 表示するキャラクター

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(MigrantCharacterListPanel parentPanel, MigrantData.MigrantCharacter mc)
	{
		this.parentPanel = parentPanel;
		this.character = mc;

		// 表示構築は共通部品に
		MigrantCharacterInfoDrawer cd = this.GetComponent<MigrantCharacterInfoDrawer>();
		if(cd != null)
		{
			cd.Initialize(this.character);
		}
	}

	/// <summary>クリック</summary>
	public override void OnClick()
	{
		base.OnClick();

		// プロフィールを表示する
		this.parentPanel.SelectCell(this);
	}
}
