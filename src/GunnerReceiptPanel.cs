using UnityEngine;

/// <summary>
/// 銃士受付パネル
/// The player at the gunners' reception: the application to join (the candidates SortGunner ranks on
/// day 28), made through CompanyGunner.AddCandidate as an NPC's visit makes it. Closed for a Dragon
/// Drop cup year, without the qualification or once applied, the reason is shown and only closing is left.
/// </summary>
public class GunnerReceiptPanel : AbstractPanel
{
	public UILabel TitleLabel;
	public UILabel MessageLabel;
	// 応募するボタン(受付できるときだけ)
	public GameObject EntryButton;

	public void Initialize()
	{
		initialize();

		CompanyGunner gunners = WorldData.Companys.Gunners;
		if (gunners.IsCandidate(playerData)) {
			setText(SystemText.ReceiptGunnerEntryFinishedTitle, SystemText.ReceiptGunnerEntryFinishedMessage, false);
		}
		else if (WorldData.SaveData.Today.IsDDCupYear && !gunners.IsApplicationPeriod) {
			setText(SystemText.ReceiptGunnerDDCupYearTitle, SystemText.ReceiptGunnerDDCupYearMessage, false);
		}
		else if (!gunners.IsApplicationQualification(playerData)) {
			setText(SystemText.ReceiptGunnerNotQualificationTitle, SystemText.ReceiptGunnerNotQualificationMessage, false);
		}
		else {
			setText(SystemText.ReceiptGunnerEntryTitle, SystemText.ReceiptGunnerEntryMessage, true);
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

	// 応募する
	public void EntryButtonClick()
	{
		playSE("se_ok");
		if (0 <= WorldData.Companys.Gunners.AddCandidate(playerData, false)) {
			setText(SystemText.ReceiptGunnerEntryFinishedTitle, SystemText.ReceiptGunnerEntryFinishedMessage, false);
		}
		else {
			setText(SystemText.ReceiptGunnerNotQualificationTitle, SystemText.ReceiptGunnerNotQualificationMessage, false);
		}
	}
}
