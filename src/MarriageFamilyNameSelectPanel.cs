/*
 * Lets the player pick which partner's family name a married couple will use. Initialize pauses
 * all animals and shows both names; either name button stores its choice and opens a yes/no alert.
 * The Yes button targets CloseButtonClick, and Close resumes the animals and passes the stored
 * name to the finish delegate.
 */
using UnityEngine;

public class MarriageFamilyNameSelectPanel : AbstractPanel {

	public UILabel MaleFamilyNameLabel;			//男側の姓
	public UILabel FemaleFamilyNameLabel;		//女側の姓

	private HumanData maleData;					//男側
	private HumanData femaleData;				//女側

	private string familyName;

	protected FinishDelegate finishDelegate;	//姓決定時デリゲート

	public delegate void FinishDelegate(string familyName);

	//初期化
	public void Initialize(HumanData male, HumanData female, FinishDelegate finishDelegate)
	{
		//初期化
		initialize();
		// Paired with the ResumeAllAnimals call in Close, using the same PauseMode.
		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);

		//データ保持
		maleData = male;
		femaleData = female;
		this.finishDelegate = finishDelegate;

		//ラベル設定
		if(MaleFamilyNameLabel != null)			MaleFamilyNameLabel.text = male.FamilyName;
		if(FemaleFamilyNameLabel != null)		FemaleFamilyNameLabel.text = female.FamilyName;
	}

	//男側
	public void MaleFamilyNameButtonClick()
	{
		playSE("se_ok");

		familyName = maleData.FamilyName;
		addConfirmAlert();
	}

	//女側
	public void FemaleFamilyNameButtonClick()
	{
		playSE("se_ok");

		familyName = femaleData.FamilyName;
		addConfirmAlert();
	}

	//確認窓
	private void addConfirmAlert()
	{
		// The chosen name fills the placeholder of the confirmation text; No targets
		// alertCloseButtonClick and leaves familyName set until another name button overwrites it.
		string confirmMsg = string.Format(SystemTextExt.GetText(SystemText.FamilyNameConfirm), familyName);

		//確認窓
		Root.AddAlertPanel(AbstractRoot.AlertType.Small,
		                   confirmMsg,
		                   new AlertPanel.ButtonParam[]{
				new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), gameObject, "CloseButtonClick", true, AtlasImage.button_foot_green),
				new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
			});
	}

	//==========================================================================
	//  親クラスメソッド再設定
	//==========================================================================

	//閉じる
	public override void Close ()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);

		//終了デリゲートがあったら呼び出し
		if(finishDelegate != null)
		{
			// Runs on any close; if no name button was pressed, familyName is still null here.
			finishDelegate(familyName);
		}
		
		base.Close ();
	}
}
