/*
 * Builds the guide-book list: Initialize adds the shared title parts, runs base setup, fills one
 * cell per guide-book record sorted by Id, and marks the first-guide achievement complete.
 * Selecting a cell opens a single GuidePanel for that entry's guide, and its panel reference is
 * kept so later selections are ignored while it is set.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * ガイド一覧
 */
public class GuideListPanel : AbstractListPanel {
	private GuidePanel guidePanel;

	public void Initialize() {
		// 共通パーツ
		addCommonParts(SystemTextExt.GetText(SystemText.TitleGuideList), true, true);

		// 初期化
		base.initialize();

		// リスト登録
		createCellList();

		//達成条件
		WorldData.Achievement.SetComplete(AchievementData.Kind.FirstGuide);
	}

	protected override void createCellList() {
		List<MasterGuideBook> dataList = Master.GuideBook;
		if (dataList != null) {
			// Orders cells by ascending Id before creating them, so list order follows record Id
			// rather than the order the master returns.
			dataList.Sort((MasterGuideBook x,
				MasterGuideBook y) => { return  (int)(x.Id - y.Id); });

			foreach (MasterGuideBook data in dataList) {
				GameObject obj = createCell();
				// Cells without a GuideListCell component are still created but never initialized
				// with data.
				if (obj != null) {
					GuideListCell cell = obj.GetComponent<GuideListCell>();
					if (cell != null) {
						cell.Initialize(this, data);
					}
				}
			}
		}
	}

	/*
	 * ガイドを表示
	 */
	public void SelectCell(GuideListCell cell) {
		// Only one guide panel is opened; while the field holds a panel, further cell taps do
		// nothing.
		if (guidePanel == null) {
			GameObject obj = Root.AddGuidePanel(cell.GuideBook.GuideId, null);
			if (obj != null) {
				guidePanel = obj.GetComponent<GuidePanel>();

				// 外側をタッチできるように変更
				Color color = guidePanel.GetMaskColliderColor();
				// Raises the mask alpha to 0.8 on top of whatever colour the panel's mask already
				// had.
				color.a = 0.8f;
				guidePanel.SetMaskColliderColor(color);
			}
		}
	}
}
