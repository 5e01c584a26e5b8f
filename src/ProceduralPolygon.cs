using System;
using System.Collections.Generic;
using UnityEngine;

public class ParliamentaryPanel : AbstractPanel
{
	public UILabel LeaderJobLabel;
	public UILabel LeaderNameLabel;
	/// <summary>
	/// Slot i of this array shows Members[i]; each slot is searched for children named "JobLabel"
	/// and "NameLabel" and for a UIButton somewhere below it.
	/// </summary>
	public GameObject[] MemberObjects;
	/// <summary>
	/// Slot i shows message i of the bulletin board; each slot is searched for children named
	/// "TitleLabel", "BodyLabel", "DateLabel" and "PolicyLabel".
	/// </summary>
	public GameObject[] MessageObjects;
	/// <summary>
	/// Pauses animals with PauseMode.Etc; Close resumes the same mode, so each opened panel must be
	/// closed through Close to undo the pause.
	/// </summary>
	public void Initialize(){this.addCommonParts(SystemText.ParliamentaryBoard.GetText(),true,true);this.initialize();WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
		// With no leader, both leader labels get null text rather than keeping their previous
		// values.
		HumanData leader=WorldData.Companys.Leaders.Leader;if(this.LeaderJobLabel!=null){this.LeaderJobLabel.text=(leader==null)?null:leader.JobTitleLabel;}if(this.LeaderNameLabel!=null){this.LeaderNameLabel.text=(leader==null)?null:leader.AutoNameLong;}
		// A null slot is skipped but stays active, while a filled slot whose index is past the end
		// of the member list is hidden.
		List<HumanData> member=WorldData.Companys.Leaders.Members;for(int i=0;i<this.MemberObjects.Length;i++){GameObject obj=this.MemberObjects[i];if(obj==null){continue;}
			// A missing child or a child without a UILabel leaves that label untouched instead of
			// failing. For example, with 3 members and 5 slots, slots 0 to 2 are filled and slots
			// 3 and 4 are hidden.
			HumanData data=(member==null||member.Count<=i)?null:member[i];if(data!=null){UILabel label;Transform tran=obj.transform.Find("JobLabel");label=(tran==null)?null:tran.GetComponent<UILabel>();if(label!=null){label.text=data.JobTitleLabel;}tran=obj.transform.Find("NameLabel");label=(tran==null)?null:tran.GetComponent<UILabel>();if(label!=null){label.text=data.AutoNameLong;}UIButton bnt=obj.GetComponentInChildren<UIButton>();
				// The slot index is stored on the button's own game object so that
				// MemberDetailsButtonClick can map UIButton.current back to a member.
				if(bnt!=null){IdObject idObj=bnt.gameObject.AddComponent<IdObject>();idObj.Id=i;}
			}else{obj.SetActive(false);}}
		//掲示板
		List<ParliamentaryData.BoardMessage> messageList=WorldData.SaveData.GetBulletinBoardMessage;for(int i=0;i<this.MessageObjects.Length;i++){GameObject obj=this.MessageObjects[i];if(obj==null){continue;}
			// Same fill-or-hide rule as the member slots: with 2 messages and 4 slots, slots 2 and
			// 3 are deactivated. The body label shows OptionStr, and each label is written only if
			// its named child exists.
			ParliamentaryData.BoardMessage messageData=(messageList==null||messageList.Count<=i)?null:messageList[i];if(messageData!=null){UILabel label;Transform tran=obj.transform.Find("TitleLabel");label=(tran==null)?null:tran.GetComponent<UILabel>();if(label!=null){label.text=messageData.TitleStr;}tran=obj.transform.Find("BodyLabel");label=(tran==null)?null:tran.GetComponent<UILabel>();if(label!=null){label.text=messageData.OptionStr;}tran=obj.transform.Find("DateLabel");label=(tran==null)?null:tran.GetComponent<UILabel>();if(label!=null){label.text=messageData.DateStr;}tran=obj.transform.Find("PolicyLabel");label=(tran==null)?null:tran.GetComponent<UILabel>();if(label!=null){label.text=messageData.PolicyStr;}}else{obj.SetActive(false);}}}
	/// <summary>
	/// Both tab handlers only play the tab sound and switch no content.
	/// </summary>
	public void Tab1ButtonClick(){this.playSE("se_tab");}
	public void Tab2ButtonClick(){this.playSE("se_tab");}
	/// <summary>
	/// Resumes the Etc pause taken in Initialize before the base close runs.
	/// </summary>
	public override void Close(){WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);base.Close();}
	/// <summary>
	/// Without a leader the click does nothing, not even the sound.
	/// </summary>
	public void LeaderDetailsButtonClick(){HumanData data=WorldData.Companys.Leaders.Leader;if(data!=null){this.playSE("se_ok");Root.AddProfilePanel(data);}}
	/// <summary>
	/// The index read from the clicked button is checked against the current member count, so an
	/// index beyond a list that has shrunk since Initialize opens nothing.
	/// </summary>
	public void MemberDetailsButtonClick(){List<HumanData> member=WorldData.Companys.Leaders.Members;GameObject obj=UIButton.current.gameObject;IdObject idObj=obj.GetComponent<IdObject>();if(idObj!=null&&idObj.Id>=0&&idObj.Id<member.Count){this.playSE("se_ok");Root.AddProfilePanel(member[idObj.Id]);}}
	/// <summary>
	/// Marker component holding the member slot index that Initialize assigns.
	/// </summary>
	public class IdObject : MonoBehaviour{public int Id;}
}
/// <summary>
/// Voting runs through two alerts: a policy alert with Disapproval and Approval buttons, then a
/// confirm alert with Back and OK. Back returns to the policy alert, and OK saves the vote, calls
/// voteDelegate and closes the panel.
/// </summary>
public class PolicyApprovalOrDisapprovalPanel : AbstractPanel{
	public delegate void VoteDelegate();
	/// <summary>
	/// Snapshot of the save's current policy taken in Initialize and used for the alert text.
	/// </summary>
	private ParliamentaryData.Policy currentPolicy;
	/// <summary>
	/// Set by whichever button was pressed in the policy alert and read by the confirm alert and
	/// the final save.
	/// </summary>
	private bool isApproval;
	protected VoteDelegate voteDelegate;
	public void Initialize(VoteDelegate voteFunc,CloseDelegate closeFunc){this.initialize();
		// When no policy is set (Unknown), the panel closes at once without showing any alert.
		this.voteDelegate=voteFunc;this.closeDelegate=closeFunc;this.currentPolicy=WorldData.SaveData.CurrentPolicy;if(this.currentPolicy!=ParliamentaryData.Policy.Unknown){
			WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);this.createPolicySelectAlert();
		}
		else{this.Close();}}
	private void createPolicySelectAlert(){
		// If the target policy differs from the current one, the topic is the target policy's
		// name; otherwise it is the "no change" text.
		string topicsName;if(this.currentPolicy!=WorldData.SaveData.TargetPolicy){
			topicsName=WorldData.SaveData.Policy2String(WorldData.SaveData.TargetPolicy);
		}else{
			topicsName=SystemText.PolicyNotChange.GetText();
		}
		// The alert's buttons call their handlers by method name on this game object, so renaming
		// DisapprovalButtonClick or ApprovalButtonClick silently breaks them. The format receives
		// the topic as {0} and the current policy as {1}.
		string title=WorldData.SaveData.DiscussionTitle;string message=String.Format(SystemText.PolicyDiscussionMessage.GetText(),topicsName,WorldData.SaveData.Policy2String(this.currentPolicy));Root.AddAlertPanel(AbstractRoot.AlertType.Normal,message,new AlertPanel.ButtonParam[]{new AlertPanel.ButtonParam(SystemText.Disapproval.GetText(),this.gameObject,"DisapprovalButtonClick",true,AtlasImage.button_foot_green),new AlertPanel.ButtonParam(SystemText.Approval.GetText(),this.gameObject,"ApprovalButtonClick",true,AtlasImage.button_foot_green)},title);}
	public void ApprovalButtonClick(){this.playSE("se_ok");this.isApproval=true;this.createConfirmAlert();}
	public void DisapprovalButtonClick(){this.playSE("se_ok");this.isApproval=false;this.createConfirmAlert();}
	/// <summary>
	/// The chosen word, Approval or Disapproval, is inserted into the confirm text; the buttons are
	/// again bound to handlers by method name.
	/// </summary>
	private void createConfirmAlert(){string message=String.Format(SystemText.PolicyConfirm.GetText(),(this.isApproval)?SystemText.Approval.GetText():SystemText.Disapproval.GetText());Root.AddAlertPanel(AbstractRoot.AlertType.Normal,message,new AlertPanel.ButtonParam[]{new AlertPanel.ButtonParam(SystemText.Back.GetText(),this.gameObject,"confirmCloseButtonClick",true,AtlasImage.button_foot_green),new AlertPanel.ButtonParam(SystemText.OK.GetText(),this.gameObject,"confirmOKButtonClick",true,AtlasImage.button_foot_green)});}
	/// <summary>
	/// Going back rebuilds the policy alert, and the next button pressed there overwrites
	/// isApproval.
	/// </summary>
	private void confirmCloseButtonClick(){this.playSE("se_cancel");this.createPolicySelectAlert();}
	/// <summary>
	/// The vote is written for the player before voteDelegate runs, so the callback already sees
	/// the saved vote.
	/// </summary>
	private void confirmOKButtonClick(){this.playSE("se_ok");WorldData.SaveData.SetApprovalOrDisapproval(WorldData.PlayerData,this.isApproval);if(this.voteDelegate!=null){this.voteDelegate();}
		this.Close();}
	public override void Close(){WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);base.Close();}}
public class PolicySelectCell : AbstractListCell{
	public UILabel PolicyLabel;
	public UILabel StatusLabel;
	private PolicySelectPanel parentPanel;
	private ParliamentaryData.Policy policy;
	public ParliamentaryData.Policy Policy{get{return this.policy;}}
	/// <summary>
	/// The status reads "keep" (ToInherit) when the policy equals the parent's CurrentPolicy and
	/// "change" (ToChange) otherwise. The parent must therefore set its current policy before
	/// creating cells.
	/// </summary>
	public void Initialize(PolicySelectPanel parentPanel,ParliamentaryData.Policy policy){this.parentPanel=parentPanel;this.policy=policy;if(this.PolicyLabel!=null){this.PolicyLabel.text=WorldData.SaveData.Policy2String(policy);}if(this.StatusLabel!=null){this.StatusLabel.text=(policy!=parentPanel.CurrentPolicy)?SystemText.ToChange.GetText():SystemText.ToInherit.GetText();}}
	/// <summary>
	/// Forwards the click to the panel, which opens the proposal alert for this cell.
	/// </summary>
	public override void OnClick(){base.OnClick();this.parentPanel.SelectCell(this);}}
public class PolicySelectPanel : AbstractListPanel{
	public UILabel MessageLabel;
	private ParliamentaryData.Policy currentPolicy;
	private List<ParliamentaryData.Policy> otherPolicys;
	private ParliamentaryData.Policy selectPolicy;
	public ParliamentaryData.Policy CurrentPolicy{get{return this.currentPolicy;}}
	/// <summary>
	/// If no current policy exists, the panel closes without building cells.
	/// </summary>
	public void Initialize(CloseDelegate closeDelegate){this.closeDelegate=closeDelegate;ParliamentaryData.Policy currentPolicy=WorldData.SaveData.CurrentPolicy;if(currentPolicy!=ParliamentaryData.Policy.Unknown){
			// currentPolicy and otherPolicys are assigned before initialize and createCellList,
			// because the cell list and each cell's status text read them.
			WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);this.currentPolicy=currentPolicy;this.otherPolicys=WorldData.SaveData.OtherPolicys;if(this.MessageLabel!=null){this.MessageLabel.text=String.Format(SystemText.PolicySelectMessage.GetText(),WorldData.SaveData.DiscussionTitle,WorldData.SaveData.Policy2String(currentPolicy));}this.addCommonParts(SystemText.PolicySelectTitle.GetText());this.initialize();this.createCellList();
		}
		else{this.Close();}}
	/// <summary>
	/// The current policy is always the first row, so its status shows "keep"; every other policy
	/// follows in list order.
	/// </summary>
	protected override void createCellList(){this.createCell(this.currentPolicy);foreach(ParliamentaryData.Policy policy in this.otherPolicys){this.createCell(policy);}}
	/// <summary>
	/// A created cell without a PolicySelectCell component is left uninitialised.
	/// </summary>
	private void createCell(ParliamentaryData.Policy policy){GameObject obj=this.createCell();if(obj!=null){PolicySelectCell cell=obj.GetComponent<PolicySelectCell>();if(cell!=null){cell.Initialize(this,policy);}}}
	/// <summary>
	/// The proposal text is built from the cell's displayed label texts (status as {0}, policy name
	/// as {1}), not from the policy value; the chosen policy is kept for proposalButtonClick.
	/// </summary>
	public void SelectCell(PolicySelectCell cell){this.selectPolicy=cell.Policy;string message=String.Format(SystemText.PolicyProposal.GetText(),cell.StatusLabel.text,cell.PolicyLabel.text);Root.AddAlertPanel(AbstractRoot.AlertType.Normal,message,new AlertPanel.ButtonParam[]{new AlertPanel.ButtonParam(SystemText.Back.GetText(),this.gameObject,"alertCloseButtonClick",true,AtlasImage.button_foot_green),new AlertPanel.ButtonParam(SystemText.Proposal.GetText(),this.gameObject,"proposalButtonClick",true,AtlasImage.button_foot_green)});}
	/// <summary>
	/// Saves the chosen policy as the player's proposal and then closes the panel, which also
	/// resumes animals.
	/// </summary>
	private void proposalButtonClick(){this.playSE("se_ok");WorldData.SaveData.SelectPolicy(WorldData.PlayerData,this.selectPolicy);this.Close();}
	public override void Close(){WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);base.Close();}}
public class PremiumPanel : AbstractPanel
{
	/// <summary>
	/// Info and Induction differ only in the caution text and colour shown to non-members;
	/// Induction uses the warning colour.
	/// </summary>
	public enum Mode{Info,Induction}
	public GameObject PremiumObject;
	public GameObject NotPremiumObject;
	public UILabel CautionLabel;
	public UILabel DescriptionLabel;
	public UILabel LimitTimeLabel;
	public UILabel RemainTimeLabel;
	public UIButton ShopButton;
	private Mode mode;private bool isInfo{get{return this.mode==Mode.Info;}}
	private bool isInduction{get{return this.mode==Mode.Induction;}}
	/// <summary>
	/// Pauses with PauseMode.Alert, which Close resumes. If item 4420 has no record, nothing is
	/// filled in, but the pause still holds until Close. The remaining time shows days, hours and
	/// minutes only: a span of 1 day, 5 hours, 30 minutes and 45 seconds is shown as 1, 5, 30.
	/// </summary>
	public void Initialize(Mode mode,CloseDelegate closeDelegate=null){this.initialize();this.mode=mode;this.closeDelegate=closeDelegate;WorldData.PauseAllAnimals(WorldData.PauseMode.Alert);MasterItem item=Master.GetItemRecord(4420);if(item!=null){bool isPremium=PremiumData.IsPremium;if(this.PremiumObject!=null){this.PremiumObject.SetActive(isPremium);}if(this.NotPremiumObject!=null){this.NotPremiumObject.SetActive(!isPremium);}ItemInfoDrawer dra=base.GetComponent<ItemInfoDrawer>();if(dra!=null){dra.Initialize(item.Id,this.playerData.CountItem(item.Id));}if(this.CautionLabel!=null){if(isPremium){this.CautionLabel.text=null;}else{this.CautionLabel.text=(this.isInfo)?SystemText.PremiumNotMemberInfoCaution.GetText():SystemText.PremiumNotMemberInductionCaution.GetText();this.CautionLabel.color=(this.isInfo)?AbstractRoot.DefaultTextColor:AbstractRoot.WarningTextColor;}}DateTime limitDate=PremiumData.LimitDate;if(this.LimitTimeLabel!=null){this.LimitTimeLabel.text=String.Format(SystemText.PremiumLimitTime.GetText(),GameSystem.ChangeFormatDateStringJST2EST(GameSystem.Date2String(limitDate),false));}if(this.DescriptionLabel!=null){if(isPremium){this.DescriptionLabel.text=SystemText.PremiumMemberDescription.GetText();}else{this.DescriptionLabel.text=String.Format(SystemText.PremiumNotMemberDescription.GetText(),item.Name);}}if(this.RemainTimeLabel!=null){TimeSpan timeSpan=PremiumData.RemainTimeSpan;this.RemainTimeLabel.text=String.Format(SystemText.PremiumRemainTime.GetText(),timeSpan.Days,timeSpan.Hours,timeSpan.Minutes);}
			// The shop button is visible only when PremiumData.IsBuyPremium is true.
			if(this.ShopButton!=null){this.ShopButton.gameObject.SetActive(PremiumData.IsBuyPremium);}}}
	public override void Close(){WorldData.ResumeAllAnimals(WorldData.PauseMode.Alert);base.Close();}
	/// <summary>
	/// Opens shop 101 and hands over this panel's Close as the shop's callback.
	/// </summary>
	public void ShopButtonClick(){this.playSE("se_ok");Root.AddShopPanel(101,this.Close);}}
public class GunnerRankingCell : MonoBehaviour
{
	public UILabel RankLabel;
	public UILabel NameLabel;
	public UILabel PointLabel;
	private GunnerRankingPanel parentPanel;
	private HumanData data;
	/// <summary>
	/// A null data argument leaves both the labels and the stored fields unset. The points shown
	/// are ExplorePointLocal.
	/// </summary>
	public void Initialize(GunnerRankingPanel parentPanel,HumanData data,int rank){if(data!=null){this.parentPanel=parentPanel;this.data=data;if(this.RankLabel!=null){this.RankLabel.text=String.Format(SystemText.RankFormat.GetText(),rank);}if(this.NameLabel!=null){this.NameLabel.text=data.AutoNameLong;}if(this.PointLabel!=null){this.PointLabel.text=String.Format(SystemText.PointFormat.GetText(),data.ExplorePointLocal);}}}
	/// <summary>
	/// Relies on Initialize having been given non-null data, since parentPanel is only stored in
	/// that case.
	/// </summary>
	public void OnClick(){this.parentPanel.OpenProfilePanel(this.data);}}
public class GunnerRankingPanel : AbstractListPanel
{
	public enum Mode{Explore,Applicant}
	public UIButton HelpButton;
	List<HumanData> humans;
	/// <summary>
	/// Plays the window-open sound when Unity starts this component.
	/// </summary>
	void Start (){this.playSE("se_winopen");}
	/// <summary>
	/// The Ranking pause is taken before the mode check, so an unrecognised mode returns with
	/// animals still paused and no list built. Explore ranks current members; Applicant ranks the
	/// candidate list.
	/// </summary>
	public void Initialize(Mode mode){WorldData.PauseAllAnimals(WorldData.PauseMode.Ranking);string title;List<HumanData> humanDataList=null;if(mode==Mode.Explore){humanDataList=WorldData.Companys.Gunners.CurrentMembers;title=SystemText.GunnerExploreRanking.GetText();}else if(mode==Mode.Applicant){humanDataList=WorldData.Companys.Gunners.GetCandidateList;title=SystemText.GunnerApplicantRanking.GetText();}else{return;}
		// The list is sorted by yearly explore points in descending order, and the help button
		// appears only for applicants. The empty-list text is set before initialize and
		// createCellList so it is in place when the list is built.
		if(humanDataList!=null){this.humans=WorldData.SortHuman(WorldData.SortType.ExplorePointYearDescendingOrder,humanDataList);}else{this.humans=null;}if(this.HelpButton!=null){this.HelpButton.gameObject.SetActive(mode==Mode.Applicant);}this.addCommonParts(title);this.setNoCellLabelText(SystemText.RankingNoCell.GetText());this.initialize();this.createCellList();}
	/// <summary>
	/// Ties share a rank: rank jumps to position n+1 only when a point value is strictly below the
	/// previous one, so points 50, 50, 40, 40, 10 give ranks 1, 1, 3, 3, 5. A value equal to or
	/// above the previous one keeps the previous rank.
	/// </summary>
	protected override void createCellList(){if(this.humans!=null&&this.humans.Count>0){int rank=1;for(int n=0;n<this.humans.Count;n++){HumanData data=this.humans[n];GameObject obj=this.createCell();if(obj!=null){int i1=data.ExplorePointLocal;int i2=(n<=0)?0:this.humans[n-1].ExplorePointLocal;if(i1<i2){rank=n+1;}GunnerRankingCell cell=obj.GetComponent<GunnerRankingCell>();if(cell!=null){cell.Initialize(this,data,rank);}}}}this.updateNoCellLabel();}
	/// <summary>
	/// A single Close button, wired by method name, dismisses the help alert.
	/// </summary>
	public void HelpButtonClick(){this.playSE("se_ok");Root.AddAlertPanel(AbstractRoot.AlertType.Normal,SystemText.GunnerRankingHelpMessage.GetText(),new AlertPanel.ButtonParam(SystemText.Close.GetText(),this.gameObject,"alertCloseButtonClick",true,AtlasImage.button_foot_green),SystemText.GunnerRankingHelpTitle.GetText());}
	public void OpenProfilePanel(HumanData data){this.playSE("se_ok");this.openProfilePanel(data);}
	/// <summary>
	/// Resumes the Ranking pause taken in Initialize.
	/// </summary>
	public override void Close(){WorldData.ResumeAllAnimals(WorldData.PauseMode.Ranking);base.Close();}}
public class KingdomRankingCell : AbstractListCell
{
	public UILabel RankLabel;
	public UILabel NameLabel;
	public GameObject Unit1Object;
	public UILabel Unit1NameLabel;
	public UILabel Unit1NumLabel;
	public GameObject Unit2Object;
	public UILabel Unit2NameLabel;
	public UILabel Unit2NumLabel;
	public UIButton NodeButton;
	private KingdomRankingPanel parentPanel;
	private HumanData humanData;
	public HumanData HumanData{get{return this.humanData;}}
	public void Initialize(KingdomRankingPanel parentPanel,HumanData humanData,int unit1Num,int unit2Num,int rank){
		// A null human hides all child objects; otherwise they are reactivated first, so a cell
		// hidden by an earlier null call shows again.
		if(humanData!=null){NGUITools.SetActiveChildren(this.gameObject,true);this.parentPanel=parentPanel;this.humanData=humanData;
			// The player's own row is tinted with the selected-cell colour and every other row is
			// reset to white; the tint goes on NodeButton's object if present, else on the cell
			// itself.
			if(humanData.IsPlayer){NGUIUtility.UIButtonChangeColor(this.NodeButton!=null?this.NodeButton.gameObject:this.gameObject,AbstractRoot.SelectedCellColor,false);}else{NGUIUtility.UIButtonChangeColor(this.NodeButton!=null?this.NodeButton.gameObject:this.gameObject,Color.white,false);}
			// The Money tab labels the first value as earnings and has no second value, so
			// Unit2Object is hidden and its number cleared. The point tabs pair a total value with
			// a local one. Numbers use "N0", so 1234567 appears as 1,234,567 under comma-grouping
			// cultures. A tab not covered by the switch hides Unit1Object but still writes the
			// number.
			if(this.RankLabel!=null){this.RankLabel.text=String.Format(SystemText.RankFormat.GetText(),rank);}if(this.NameLabel!=null){this.NameLabel.text=humanData.AutoNameLong;}String unit1Name=null;switch(this.parentPanel.CurrentTab){case KingdomRankingPanel.Tab.Money:unit1Name=SystemText.Earnings.GetText();break;case KingdomRankingPanel.Tab.JobPoint:unit1Name=SystemText.PointTotal.GetText()+SystemText.JobPoint.GetText();break;case KingdomRankingPanel.Tab.ExplorePoint:unit1Name=SystemText.PointTotal.GetText()+SystemText.ExplorePoint.GetText();break;case KingdomRankingPanel.Tab.SchoolPoint:unit1Name=SystemText.PointTotal.GetText()+SystemText.SchoolPoint.GetText();break;}if(this.Unit1Object!=null){this.Unit1Object.SetActive(unit1Name!=null);}if(this.Unit1NameLabel!=null){this.Unit1NameLabel.text=unit1Name;}if(this.Unit1NumLabel!=null){this.Unit1NumLabel.text=unit1Num.ToString("N0");}string unit2Name=null;switch(this.parentPanel.CurrentTab){case KingdomRankingPanel.Tab.Money:break;case KingdomRankingPanel.Tab.JobPoint:unit2Name=SystemText.PointLocal.GetText()+SystemText.JobPoint.GetText();break;case KingdomRankingPanel.Tab.ExplorePoint:unit2Name=SystemText.PointLocal.GetText()+SystemText.ExplorePoint.GetText();break;case KingdomRankingPanel.Tab.SchoolPoint:unit2Name=SystemText.PointLocal.GetText()+SystemText.SchoolPoint.GetText();break;}if(this.Unit2Object!=null){this.Unit2Object.SetActive(unit2Name!=null);}if(this.Unit2NameLabel!=null){this.Unit2NameLabel.text=unit2Name;}if(this.Unit2NumLabel!=null){if(this.parentPanel.CurrentTab==KingdomRankingPanel.Tab.Money){this.Unit2NumLabel.text=null;}else{this.Unit2NumLabel.text=unit2Num.ToString("N0");}}
		}else{NGUITools.SetActiveChildren(this.gameObject,false);}}
	/// <summary>
	/// Overridden as empty, so clicking a kingdom row triggers nothing, not even the base cell
	/// behaviour.
	/// </summary>
	public override void OnClick(){}}
