/*
 * A list cell for one guide book entry. It shows the entry's title and passes clicks to the parent
 * panel only once the book's unlock conditions are met.
 */
using UnityEngine;

/// <summary>
/// ガイド一覧のリストのセル
/// </summary>
public class GuideListCell : AbstractListCell {
	public UILabel TitleLabel;
	
	private GuideListPanel parentPanel;
	private MasterGuideBook guideBook;
	private bool isFinished;

	public MasterGuideBook GuideBook { get { return guideBook; } }

	public void Initialize( GuideListPanel parentPanel, MasterGuideBook gb ) {
		this.parentPanel = parentPanel;

		guideBook = gb;
		// A zero id means no requirement. Where an achievement or a quest is set, it must be
		// completed.
		isFinished = ( gb.FinishedAchievement == 0 || WorldData.Achievement.IsCompleted( gb.FinishedAchievement ) ) && ( gb.FinishedQuestId == 0 || WorldData.PlayerData.IsCompletedQuest( gb.FinishedQuestId, false ) );

		if ( TitleLabel != null ) {
			TitleLabel.text = isFinished ? gb.Title : SystemText.AchievementNotComplete.GetText();
		}
	}

	public override void OnClick() {
		// Locked cells ignore clicks completely, including the base handling.
		if ( isFinished ) {
			base.OnClick();
			parentPanel.SelectCell( this );
		}
	}
}
