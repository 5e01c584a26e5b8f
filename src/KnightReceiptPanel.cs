using UnityEngine;

/// <summary>
/// 騎士受付パネル
/// The player at the knights' reception: the entry to the selection tournament (Choose), made
/// through CompanyKnight.AddChoiceEntry as an NPC's visit makes it. Outside the application days,
/// without the qualification or once entered, the reason is shown and only closing is left.
/// </summary>
public class KnightReceiptPanel : AbstractPanel
{
	public UILabel TitleLabel;
	public UILabel MessageLabel;
	// 参加するボタン(受付できるときだけ)
	public GameObject EntryButton;

	public void Initialize()
	{
		initialize();

		CompanyKnight knights = WorldData.Companys.Knights;
		if (knights.IsChoiceEntry(playerData)) {
			setText(SystemText.ReceiptKnightEntryFinishedTitle, SystemText.ReceiptKnightEntryFinishedMessage, false);
		}
		else if (!knights.IsApplicationPeriod) {
			setText(SystemText.ReceiptKnightOutOfPeriodTitle, SystemText.ReceiptKnightOutOfPeriodMessage, false);
		}
		else if (!knights.IsApplicationQualification(playerData)) {
			setText(SystemText.ReceiptKnightNotQualificationTitle, SystemText.ReceiptKnightNotQualificationMessage, false);
		}
		else {
			setText(SystemText.ReceiptKnightChoiceEntryTitle, SystemText.ReceiptKnightChoiceEntryMessage, true);
		}
	}

	private void setText(SystemText title, SystemText message, bool isEntry)
	{
		if (TitleLabel != null) {
			TitleLabel.text = SystemTextExt.GetText(title);
		}
		if (MessageLabel != null) {
			MessageLabel.text = SystemTextExt.GetText(message);
		}
		if (EntryButton != null) {
			EntryButton.SetActive(isEntry);
		}
	}

	// 参加する
	public void EntryButtonClick()
	{
		playSE("se_ok");
		// All checks passed, so a refused entry means the tournament is full.
		if (WorldData.Companys.Knights.AddChoiceEntry(playerData)) {
			setText(SystemText.ReceiptKnightEntryTitle, SystemText.ReceiptKnightEntryMessage, false);
		}
		else {
			setText(SystemText.ReceiptKnightFullTitle, SystemText.ReceiptKnightFullMessage, false);
		}
	}
}
