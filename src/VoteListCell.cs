/*
 * Vote row button. It asks for confirmation in an alert with Back and Vote buttons, whose handlers
 * are called on this object by name. On Vote, it passes the row's human to the parent
 * VoteListPanel.
 */
using UnityEngine;

public class VoteListCell : HumanListCell {

	public void VoteButtonClick(){
		string helpStr = string.Format( SystemTextExt.GetText( SystemText.VoteConfirm ), human.AutoNameLong );
		
		Root.AddAlertPanel(
			AbstractRoot.AlertType.Normal,
			helpStr,
			new AlertPanel.ButtonParam[]{
				new AlertPanel.ButtonParam(
					SystemTextExt.GetText( SystemText.Back ),
					gameObject,
					"alertCloseButtonClick",
					isClose:true,
					image:AtlasImage.button_foot_green
				),
				new AlertPanel.ButtonParam(
					SystemTextExt.GetText( SystemText.Vote ),
					gameObject,
					"voteConfirmButtonClick",
					isClose:true,
					image:AtlasImage.button_foot_green
				)
			}
		);
	}
	
	private void voteConfirmButtonClick(){
		// The parent panel must be a VoteListPanel; it runs the vote callback and then closes
		// itself.
		playSE( "se_ok" );
		( parentPanel as VoteListPanel ).Vote( human );
	}
}
