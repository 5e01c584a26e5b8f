/*
 * One name button in the tournament bracket. It shows the fighter's long name, uses the red sprite
 * for a match winner, and is blanked and disabled when the slot has no fighter. A click asks the
 * parent panel to open that fighter's profile.
 */
using UnityEngine;

public class TournamentCell : AbstractListCell {

	private TournamentPanel parentPanel;
	private HumanData data = null;

	public void Initialize(	TournamentPanel parentPanel, HumanData data ){
		this.parentPanel = parentPanel;
		this.data = data;
		
		UIButton button = GetComponent<UIButton>();
		UILabel button_label = GetComponentInChildren<UILabel>();
		
		// Setup is skipped entirely unless both a UIButton and a child UILabel are found.
		if( button != null && button_label != null ){
			if( data != null ){
				button_label.text = data.AutoNameLong;

				if( data.IsMatchWinner ){
					button.normalSprite = AtlasImage.button_name_red.GetName();
				}
			}else{
				button_label.text = null;
				NGUIUtility.UIButtonSetEnabled( button, false );
			}
		}
	}

	public override void OnClick(){
		base.OnClick();
		parentPanel.OpenProfilePanel( data );
	}
}
