/*
 * Lists migrant characters. Initialize requests the list through MigrantData.ViewList and keeps
 * the returned object, and both the success and error callbacks rebuild the cells from it.
 * createCellList makes one cell for each entry in ListMigrants and then updates the no-cell label.
 * Selecting a cell opens that character's profile in Registered mode.
 */
using UnityEngine;

/// <summary>
/// 移住キャラクター一覧のパネル
/// </summary>
public class MigrantCharacterListPanel : AbstractListPanel
{
	MigrantData			migrantData;		// 移住キャラクター情報

	/// <summary>初期化。移住用キャラクター情報表示</summary>
	public void Initialize()
	{
		this.initialize();

		this.addCommonParts(SystemTextExt.GetText(SystemText.MigrantCharacterListTitle), true, true);
		this.setNoCellLabelText(SystemTextExt.GetText(SystemText.HumanListNoCell));

		// 取得が終わったら表示更新
		this.migrantData = MigrantData.ViewList(this.viewListSuccess, this.viewListError);
	}

	/// <summary>情報更新成功</summary>
	private void viewListSuccess()
	{
		this.refleshCellList();
	}
	/// <summary>
	/// The error path also rebuilds the list, so the no-cell label gets updated instead of the list
	/// staying unbuilt.
	/// </summary>
	private void viewListError()
	{
		this.refleshCellList();
	}
	
	/// <summary>セルのリストを作成する</summary>
	protected override void createCellList()
	{
		if(this.migrantData != null && this.migrantData.ListMigrants != null)
		{
			foreach (MigrantData.MigrantCharacter mc in this.migrantData.ListMigrants)
			{
				GameObject cellObject = this.createCell();
				if (cellObject != null)
				{
					MigrantCharacterListCell cell = cellObject.GetComponent<MigrantCharacterListCell>();
					if (cell != null)
					{
						cell.Initialize(this, mc);
					}
				}
			}
		}
		
		this.updateNoCellLabel();
	}

	/// <summary>移住キャラクター情報セルが選ばれた</summary>
	public void SelectCell(MigrantCharacterListCell cell)
	{
		// パネルをプロフィールに切り替える
		this.Root.AddMigrantCharacterProfilePanel(this.migrantData, cell.Character, MigrantCharacterProfilePanel.Modes.Registered);
	}
}
