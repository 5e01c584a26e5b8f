/*
 * Lets the player browse every combination of three PersonalityData ranks and spend one
 * personality item to apply the chosen one, either to a human or to a save slot. Initialize pauses
 * all animals and builds the full combination list starting at the current personality, and the up
 * and down buttons wrap through it. DecisionButtonClick asks for confirmation, and on Yes
 * changePersonalityButtonClick writes the result, consumes the item, refreshes the player's hand
 * item and saves; Close resumes the animals.
 */
using UnityEngine;
using System.Collections.Generic;

public class PersonalityChangePanel : AbstractPanel
{
	public UIButton CloseButton;
	public UIButton DecisionButton;

	public UILabel MessageLabel;
	public UILabel PersonalityLabel;
	
	private HumanData target;
	private int slotNo;
	private List<PersonalityData> personalityList;
	private PersonalityData nowPersonality;
	private PersonalityData currentPersonality;
	private int offset;
	
	private MasterItem item;

	/// <summary>
	/// Slot number 0 means the target human itself; any other value edits that save slot.
	/// </summary>
	private bool isSlot		{ get { return !(slotNo == 0); } }
	private bool isChanged	{ get { return !nowPersonality.IsEqual(currentPersonality);}}

	public void Initialize(MasterItem item, HumanData target, int slotNo = 0, CloseDelegate closeDelegate = null)
	{
		this.target = target;
		this.slotNo = slotNo;
		this.closeDelegate = closeDelegate;
		this.item = item;

		// Without a personality item, the panel closes at once.
		if(item != null && item.Type == ItemType.Personality)
		{
			WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);

			base.initialize();
			
			nowPersonality = isSlot ? WorldData.SaveData.GetSlotPersonality(slotNo) : target.Personality;
			
			offset = 0;
			
			if(MessageLabel != null)	MessageLabel.text = string.Format(SystemTextExt.GetText(SystemText.PersonalityChangeMessage), nowPersonality.ToString);
			
			//プレイヤーかどうか
			if(CloseButton != null) CloseButton.isEnabled = target.IsPlayer;
			
			personalityList = new List<PersonalityData>();
			
			// Every ordered triple of Rank values is listed, N*N*N entries for N ranks: with 3
			// ranks there are 27, and the last rank varies fastest. offset ends at the entry equal
			// to the current personality, or stays 0 if none matches.
			foreach(PersonalityData.Rank jr in System.Enum.GetValues(typeof(PersonalityData.Rank)))
			foreach(PersonalityData.Rank sr in System.Enum.GetValues(typeof(PersonalityData.Rank)))
			foreach(PersonalityData.Rank ur in System.Enum.GetValues(typeof(PersonalityData.Rank)))
			{
				PersonalityData pd = new PersonalityData(jr, sr, ur);
				personalityList.Add(pd);
				if(pd.IsEqual(nowPersonality))  offset = personalityList.Count - 1;
			}
			
			updatePersonality();
		}
		else Close();
	}
	
	//==========================================================================
	//  親クラスメソッド再設定
	//==========================================================================
	
	//閉じる
	public override void Close ()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		base.Close ();
	}

	public void DecisionButtonClick()
	{
		// Does nothing while the shown personality equals the current one; updatePersonality also
		// disables the button in that case.
		if(isChanged)
		{
			//アイテム数を取得
			int num = playerData.CountItem(item.Id);

			//もちもちしてたら確認画面へ
			if(num > 0)
			{
				string message = string.Format(SystemTextExt.GetText(SystemText.PersonalityChangeConfirm), item.Name, nowPersonality.ToString, currentPersonality.ToString, num);
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
				                   message,
				                   new AlertPanel.ButtonParam[]{
						new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
						new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), gameObject, "changePersonalityButtonClick", true, AtlasImage.button_foot_green),
					});
			}
			//持ってなかったら
			else
			{
				// Without the item, the alert offers the shop instead of applying the change.
				string message = string.Format(SystemTextExt.GetText(SystemText.PersonalityChangeNotHave), item.Name, num);
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
				                   message,
				                   new AlertPanel.ButtonParam[]{
						new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Close), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
						new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Shop), gameObject, "shopButtonClick", true, AtlasImage.button_foot_red),
					});
			}
		}
	}

	//ショップ開く
	private void shopButtonClick()
	{
		playSE("se_ok");
		Root.AddShopPanel(100);
	}

	public void PersonalityUpButtonClick()
	{
		// Wraps: stepping up from the last entry returns to index 0.
		if(++offset >= personalityList.Count) offset = 0;
		updatePersonality();
		playSE("se_switch");
	}
	
	public void PersonalityDownButtonClick()
	{
		// Wraps the other way, from index 0 to the last entry.
		if(--offset < 0) offset = personalityList.Count - 1;
		updatePersonality();
		playSE("se_switch");
	}
	
	//_______________キャラクター情報更新_______________
	private void updatePersonality()
	{
		currentPersonality = personalityList[offset];

		if(PersonalityLabel != null)	PersonalityLabel.text = currentPersonality.ToString;
		if(DecisionButton != null)		DecisionButton.isEnabled = isChanged;

	}
	
	//確定時
	private void changePersonalityButtonClick()
	{
		bool flag = false;
		if(isSlot)
		{
			if(WorldData.SaveData.SetSlotPersonality(slotNo, currentPersonality))	flag = true;
		}
		else
		{
			if(target.SetPersonality(currentPersonality))							flag = true;
		}
		
		// The item is consumed and the game saved only when the write reported success; the panel
		// closes either way.
		if(flag)
		{
			//アイテム消費
			playerData.AddItem(item.Id, -1, false);
			
			//チャームアイテムに更新
			playerData.HumanObject.UpdateHandItem();
			
			//セーブ
			WorldData.SavePC();
		}
		
		Close();
	}
}
