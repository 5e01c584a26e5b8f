/*
 * Human list used for voting: selecting a row opens a profile, and Vote runs the caller's callback
 * with the chosen human, then closes. Animals are paused in Etc mode while the panel is open and
 * resumed on close.
 */
using UnityEngine;
using System.Collections.Generic;

public class VoteListPanel : HumanListPanel {

	public delegate void VoteDelegate( HumanData humanData );
	protected VoteDelegate	voteDelegate;

	public void Initialize(
		List<HumanData> members,
		VoteDelegate voteDelegate,
		AbstractPanel.CloseDelegate closeDelegate
	){
		// A null or empty list leaves the panel uninitialized: no callbacks are stored, nothing is
		// paused and no list is built.
		if( members != null && members.Count > 0 ){
			this.closeDelegate = closeDelegate;
			this.voteDelegate = voteDelegate;
			WorldData.PauseAllAnimals( WorldData.PauseMode.Etc );
			base.Initialize( members, SystemTextExt.GetText( SystemText.Vote ) );
		}
	}

	public override void SelectCell( HumanListCell cell ){
		Root.AddProfilePanel( cell.Human );
	}

	public void Vote( HumanData hd ){
		if( voteDelegate != null ){
			voteDelegate( hd );
		}
		Close();
	}

	public override void Close(){
		WorldData.ResumeAllAnimals( WorldData.PauseMode.Etc );
		base.Close();
	}
}
