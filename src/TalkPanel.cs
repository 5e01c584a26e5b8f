/*
 * Runs a conversation screen between a right and a left animal, one of whom may be the player.
 * Initialize pauses the world and binds the two members. It then sets up name plates, face
 * viewports, profile and marker controls and status icons, and asks TalkData for the opening
 * answer list, which starts either the player's choice or the non-player's reply. Turns alternate
 * through talkCondition: SelectChoice and initSelectNPC each log a line, flip speakSide so
 * currentSpeaker and currentListener swap, and set the state that nextTalk, triggered by a click,
 * uses to fetch the next answer list. Close restores the members' poses, destroys the face
 * cameras, resumes the world and may open a mission details panel for a quest that appeared during
 * the talk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TalkPanel : AbstractListPanel
{
    #region class

    /// <summary>
    /// One entry of the conversation log; Index is 1-based in creation order and TalkSide picks
    /// which cell template draws it.
    /// </summary>
    public class TalkHistory
    {
        public Int32 Index;
        public TalkSide TalkSide;
        public String Message;

        public TalkHistory(Int32 index, TalkSide talkside, String message)
        {
            this.Index = index;
            this.TalkSide = talkside;
            this.Message = message;
        }
    }

    #endregion

    #region enum

    /// <summary>
    /// Values double as array indices: Right is 0 and Left is 1 in members, faceCameras and
    /// ModelViewports, so currentListener can use 1 minus the speaker's index.
    /// </summary>
    public enum TalkSide
    {
        Right,
        Left
    }

    /// <summary>
    /// Unknown means no further turn (nextTalk closes the panel), AnswerPC means the player's
    /// options come next, AnswerNPC means the non-player replies next, and WaitChoice means the
    /// choice buttons are up and clicks on the log do nothing.
    /// </summary>
    private enum talkPanelCondition
    {
        Unknown,
        AnswerPC,
        AnswerNPC,
        WaitChoice,
    }

    #endregion

    #region static readonly field

    /// <summary>
    /// Cell names are zero-padded to two digits, e.g. index 3 gives "history_03" and index 12 gives
    /// "history_12", so the name sort in Initialize orders cells by creation.
    /// </summary>
    private static readonly String cellNameFormat = "history_{0:D2}";

    #endregion

    #region serialize field

    /// <summary>
    /// Vertical space for each visible choice button; initSelectPC raises ChoicePanel by 75 plus
    /// this value times the number of buttons filled.
    /// </summary>
    public Single ChoicePanelHeight = 72.0f;

    /// <summary>
    /// Sized to choiceMax by default; initSelectPC never fills more choices than this array holds.
    /// </summary>
    public TalkButtonChoice[] ChoiceButtons = new TalkButtonChoice[choiceMax];

    /// <summary>
    /// Indexed by TalkSide, one viewport per side.
    /// </summary>
    public WidgetViewport[] ModelViewports = new WidgetViewport[EnumUtility.Length<TalkSide>()];

    public AnimalInfoDrawer LeftAnimalInfo = null;

    public AnimalInfoDrawer RightAnimalInfo = null;

    public GameObject NamePlateLeft = null;

    public GameObject NamePlateRight = null;

    public GameObject ChoicePanel = null;

    public GameObject CellTemplateLeft = null;

    public GameObject CellTemplateRight = null;

    public UIButton ProfileLeftButton;

    public UIButton ProfileRightButton;

    public GameObject MarkerSelectPanel;

    public UIButton MarkerSelectLeftButton;

    public UIButton MarkerSelectRightButton;

    public CharacterMarkerIcon MarkerIconLeft;

    public CharacterMarkerIcon MarkerIconRight;

    /// <summary>
    /// Indexed by statusIconType: marriage, group, royal.
    /// </summary>
    public UISprite[] StatusIconsLeft = new UISprite[EnumUtility.Length<statusIconType>()];

    public UISprite[] StatusIconsRight = new UISprite[EnumUtility.Length<statusIconType>()];

    #endregion

    #region private member

    private AreaRoot areaRoot { get { return this.Root as AreaRoot; } }

    private talkPanelCondition cond = talkPanelCondition.Unknown;

    private talkPanelCondition talkCondition { get { return this.cond; } set { this.cond = value; } }

    /// <summary>
    /// Side whose member speaks the next line; addHistory flips it after each logged line.
    /// </summary>
    private TalkSide speakSide = TalkSide.Right;

    /// <summary>
    /// Choice ids from TalkData for the current turn.
    /// </summary>
    private List<Int32> answerList = new List<Int32>();

    /// <summary>
    /// Newest entry sits at index 0, which IsCurrentHistory relies on.
    /// </summary>
    private List<TalkHistory> talkHistoryList = new List<TalkHistory>();

    /// <summary>
    /// Indexed by TalkSide; filled by Initialize and read through the side accessors.
    /// </summary>
    private AnimalData[] members = new AnimalData[EnumUtility.Length<TalkSide>()];

    /// <summary>
    /// Created lazily by initViewports and destroyed in Close.
    /// </summary>
    private FaceCamera[] faceCameras = new FaceCamera[EnumUtility.Length<TalkSide>()];

    /// <summary>
    /// Id of the last chosen line; addHistory reads it for face, motion and head icon, and nextTalk
    /// passes it to FindAnswerList.
    /// </summary>
    private Int32 choiceId;

    /// <summary>
    /// Holds at most one particle; CreateParticle destroys the previous one before loading.
    /// </summary>
    private GameObject particle;

    #endregion

    #region initialize

    /// <summary>
    /// first update
    /// </summary>
    public void Initialize(AnimalData right, AnimalData left)
    {
        // Paused with the Talk mode so that ResumeAllAnimals with the same mode in Close lets them
        // move again.
        WorldData.PauseAllAnimals(WorldData.PauseMode.Talk);

        this.talkCondition = TalkPanel.talkPanelCondition.Unknown;

        this.speakSide = TalkSide.Right;

        // Members must be set before the loop and the init calls below, which all read them
        // through getMember.
        this.rightMember = right;
        this.leftMember = left;

        this.LeftAnimalInfo.Initialize(left);
        this.RightAnimalInfo.Initialize(right);
        foreach (TalkSide side in Enum.GetValues(typeof(TalkSide)))
        {
            var member = this.getMember(side);
            if (member != null)
            {
                var animal = member.ViewObject;
                if (animal != null)
                {
                    // Stops walking and resets pose, swimming, hand item and permanent effects so
                    // both models are neutral during the talk; Close sets them back from the
                    // member's state.
                    member.StopWalk();
                    animal.StandAnimation();
                    animal.SetSwimming(false);
                    if (member.IsHuman)
                    {
                        (animal as Human).RemoveHandItemObject();
                    }
                    animal.RemovePermanencyEffectAll();
                }
            }

            this.initNamePlate(side);
        }


        this.initViewports();

        this.initProfile();

        this.initMarker();

        this.initStatusIcon();

        for (Int32 i = 0; i < ChoiceButtons.Length; i++)
            this.ChoiceButtons[i].Initialize(this);

        // Templates stay hidden so only their clones appear in the list.
        this.CellTemplateRight.SetActive(false);
        this.CellTemplateLeft.SetActive(false);

        this.initialize();

        // Sorting by name descending puts the newest cell on top, matching the order of
        // talkHistoryList.
        this.cellCustomSortByNameDesc();


        // The right member speaks first because speakSide was just reset to Right. A null list
        // leaves talkCondition Unknown, so the first click closes the panel.
        this.answerList = TalkData.CreateTalkStartList(this.currentSpeaker, this.currentListener);

        if (this.answerList != null)
        {
            // If the right member is the player, the player picks the opening line; otherwise the
            // non-player speaks first.
            if (right.IsPlayer)
            {
                initSelectPC();
            }
            else
            {
                initSelectNPC();
            }
        }

        // Snapshot of the player's quests, compared in Close to find quests added during the talk.
        this.setupAfterMissionPanelView();
    }


    void Start()
    {
        playSE("se_talkopen");

    }

    public bool IsAnswerPC { get { return this.talkCondition == talkPanelCondition.AnswerPC; } }
    public bool IsAnswerNPC { get { return this.talkCondition == talkPanelCondition.AnswerNPC; } }
    public bool IsWaitChoice { get { return this.talkCondition == talkPanelCondition.WaitChoice; } }

    /// <summary>
    /// update
    /// </summary>
    void Update()
    {
        // The talk ends when an event runs, the two members are in different areas, or either one
        // is no longer viewed.
        if (this.playerData.IsEvent ||
            this.rightMember.NowArea != this.leftMember.NowArea ||
            this.rightMember.IsView == false || this.leftMember.IsView == false)
        {
            this.Close();
        }
        else if (this.ChildPanel == null)
        {
            // With no child panel open, a loading overlay shows while either model is loading, and
            // viewports are rebuilt if a target was lost.
            if (this.rightMember.ViewObject.IsLoadingModel || this.leftMember.ViewObject.IsLoadingModel)
                this.addNowLoadingPanel();
            else
                this.removeNowLoadingPanel();

            this.updateViewports();
        }
    }

    /// <summary>
    /// Called from a click on a cell or on the list background. By now addHistory has swapped
    /// speaker and listener, so currentSpeaker is the one who answers. In WaitChoice nothing
    /// happens, and whenever the state ends up Unknown, for example because too few answers were
    /// found, the panel closes.
    /// </summary>
    private void nextTalk()
    {
        if (this.IsAnswerPC)
        {
            this.answerList = TalkData.FindAnswerList(this.currentListener, this.choiceId, this.currentSpeaker);
            this.initSelectPC();
        }
        else if (this.IsAnswerNPC)
        {
            this.answerList = TalkData.FindAnswerList(this.currentListener, this.choiceId, this.currentSpeaker);
            this.initSelectNPC();
        }

        if (this.talkCondition == talkPanelCondition.Unknown)
            this.Close();
    }

    /// <summary>
    /// Default size of ChoiceButtons.
    /// </summary>
    private const Int32 choiceMax = 6;

    /// <summary>
    /// Records text as spoken by currentSpeaker; when the speaker has no view object nothing is
    /// logged and speakSide is not flipped. Example: with speakSide Right and two entries already,
    /// the new entry gets Index 3 and TalkSide Right, then speakSide becomes Left.
    /// </summary>
    private void addHistory(String text)
    {
        var speaker = this.currentSpeaker;
        var speakerobj = speaker == null ? null : speaker.ViewObject;
        if (speakerobj != null)
        {
            TalkSide talkside = this.speakSide == 0 ? TalkSide.Right : TalkSide.Left;
            var history = new TalkHistory(this.talkHistoryList.Count + 1, talkside, text);
            this.talkHistoryList.Insert(0, history);

            this.createCell(history);

            // Face, motion and head icon all come from choiceId, so callers store it before
            // calling this.
            speaker.ChangeFace(TalkData.Face(this.choiceId, speaker, this.currentListener));
            if (speaker.IsHuman)
            {
                var motionname = TalkData.MotionName(this.choiceId, speaker, this.currentListener);
                if (String.IsNullOrEmpty(motionname) == false)
                {
                    // Cross-fades only when that motion isn't already playing, over 0.25 seconds
                    // of fixed time.
                    if (speakerobj.IsPlayingAnimation(motionname) == false)
                    {
                        speakerobj.AnimatorCrossFadeInFixedTime(motionname, 0.25f, -1);
                    }
                }
            }

            int headIconId = TalkData.HeadIconID(choiceId);
            // A head icon id of 0 means no emotion effect is added.
            if (headIconId != 0)
            {
                TalkData.AddEmotionEffect(speaker, headIconId, true);
            }

            // Flipping here swaps currentSpeaker and currentListener for the next turn.
            this.speakSide = (this.speakSide == 0) ? TalkSide.Left : TalkSide.Right;
            playSE("se_talk");
        }
    }

    public Boolean IsCurrentHistory(TalkHistory history)
    {
        // True only for the newest entry, since entries are inserted at index 0.
        if (this.talkHistoryList != null && 0 < this.talkHistoryList.Count && this.talkHistoryList[0] == history)
            return true;
        return false;
    }

    #endregion


    #region accessor

    private AnimalData getMember(TalkSide side)
    {
        return this.members[(Int32)side];
    }

    private void setMember(TalkSide side, AnimalData member)
    {
        this.members[(Int32)side] = member;
    }


    private AnimalData rightMember { get { return this.getMember(TalkSide.Right); } set { this.setMember(TalkSide.Right, value); } }

    public UInt32 RightAnimalId { get { return this.rightMember == null ? 0 : this.rightMember.AnimalId; } }


    private AnimalData leftMember { get { return this.getMember(TalkSide.Left); } set { this.setMember(TalkSide.Left, value); } }

    public UInt32 LeftAnimalId { get { return this.leftMember == null ? 0 : this.leftMember.AnimalId; } }


    private AnimalData currentSpeaker { get { return this.members[(Int32)this.speakSide]; } }

    /// <summary>
    /// Uses the other index: with speakSide Left (1) the listener is members[0], the right member.
    /// </summary>
    private AnimalData currentListener { get { return this.members[1 - (Int32)this.speakSide]; } }

    /// <summary>
    /// Returns the first member that is not the player, or null if both are players; changeMarker
    /// relies on it.
    /// </summary>
    private AnimalData nonPlayer
    {
        get
        {
            foreach (var member in this.members)
            {
                if (member.IsPlayer == false)
                    return member;
            }
            return null;
        }
    }

    #endregion

    #region private method

    /// <summary>
    /// Fills the plate's NameLabel and BackGround children when they exist; the background depends
    /// on the player's friend rank with that member.
    /// </summary>
    private void initNamePlate(TalkSide side)
    {
        var member = this.getMember(side);
        var plate = side == TalkSide.Left ? this.NamePlateLeft : this.NamePlateRight;
        if (member != null && plate != null)
        {
            var label_tran = plate.transform.Find("NameLabel");
            var name_label = label_tran == null ? null : label_tran.GetComponent<UILabel>();
            if (name_label != null)
            {
                name_label.text = member.PlateName;
            }

            var back_tran = plate.transform.Find("BackGround");
            var back_sprite = back_tran == null ? null : back_tran.GetComponent<UISprite>();
            if (back_sprite != null)
            {
                NamePlateCell.SetNamePlateBackGround(member, this.playerData.FindFriendRank(member.AnimalId), back_sprite, null);
            }
        }
    }

    private void hideAllSelectButton()
    {
        foreach (var choiceButton in this.ChoiceButtons)
            choiceButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills buttons in list order, stopping when count reaches Count minus 1 or the number of
    /// buttons, whichever comes first. Example: a list of 4 ids fills 3 buttons; a list of 1 id
    /// fills none and the state becomes Unknown.
    /// </summary>
    private void initSelectPC()
    {
        this.hideAllSelectButton();

        Int32 count = 0;
        foreach (var choice in this.answerList)
        {
            if (count >= this.answerList.Count - 1)
                break;
            if (count < this.ChoiceButtons.Length)
            {
                var title = TalkData.TitleText(choice, this.currentSpeaker, this.currentListener);
                var message = TalkData.MsgText(choice, this.currentSpeaker, this.currentListener);
                this.ChoiceButtons[count].ChangeInfo(choice, title, message);
            }
            else
                break;
            count++;
        }

        // A single option is chosen at once, without waiting for the player.
        if (count == 1)
        {
            this.SelectChoice(this.ChoiceButtons[0].Choice, this.ChoiceButtons[0].Message);
        }
        else if (0 < count)
        {
            this.talkCondition = talkPanelCondition.WaitChoice;

            // Raises the choice panel to fit the buttons, e.g. 3 choices at the default height
            // move it to y = 75 + 3 × 72 = 291.
            var tween = this.ChoicePanel.GetComponent<TweenPosition>();
            if (tween != null)
            {
                tween.from = tween.transform.localPosition;
                tween.to = new Vector3(0, 75 + count * this.ChoicePanelHeight, 0);
                tween.ignoreTimeScale = true;
                tween.duration = 0.4f;
                tween.delay = 0.1f;
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }
        else
        {
            this.talkCondition = talkPanelCondition.Unknown;
        }
    }

    /// <summary>
    /// Needs more than one id, the same threshold at which initSelectPC fills at least one button.
    /// TalkData.Choice picks the id, its effect runs, the line is logged and the next click gives
    /// the player a turn; if the effect returns true the talk ends right away.
    /// </summary>
    private void initSelectNPC()
    {
        if (1 < this.answerList.Count)
        {
            this.choiceId = TalkData.Choice(this.answerList);
            var text = TalkData.MsgText(this.choiceId, this.currentSpeaker, this.currentListener);
            var result = TalkData.ExecuteEffect(this.choiceId, this.currentSpeaker, this.currentListener);

            this.addHistory(text);
            this.reloadTalkHistory();

            this.talkCondition = talkPanelCondition.AnswerPC;

            if (result)
                this.Close();
        }
        else
        {
            this.talkCondition = talkPanelCondition.Unknown;
        }
    }

    /// <summary>
    /// Handles the player's pick; initSelectPC also calls it for a lone option. choiceId is stored
    /// first because addHistory reads it. Afterwards the buttons are disabled, the panel slides
    /// back to the origin and the next click lets the non-player answer.
    /// </summary>
    public void SelectChoice(Int32 choice, String text)
    {
        this.choiceId = choice;

        var result = TalkData.ExecuteEffect(choice, this.currentSpeaker, this.currentListener);

        this.addHistory(text);
        this.reloadTalkHistory();

        this.talkCondition = talkPanelCondition.AnswerNPC;

        foreach (var choiceButton in this.ChoiceButtons)
            choiceButton.SetEnabled(false);

        var tween = this.ChoicePanel.GetComponent<TweenPosition>();
        if (tween != null)
        {
            tween.from = tween.transform.localPosition;
            tween.to = Vector3.zero;
            tween.ignoreTimeScale = true;
            tween.duration = 0.4f;
            tween.delay = 0.1f;
            tween.ResetToBeginning();
            tween.PlayForward();
        }
        // A true effect result ends the talk after the line has been logged.
        if (result)
            this.Close();
    }

    /// <summary>
    /// Every existing cell is refreshed, not only the new one, before the scroll view is refreshed.
    /// </summary>
    private void reloadTalkHistory()
    {
        foreach (var cell in this.cellList)
        {
            cell.GetComponent<TalkListCell>().Reflesh();
        }
        this.refleshScrollView();
    }

    private void createCell(TalkHistory history)
    {
        // Picks the template by side; the clone is named with cellNameFormat so the name sort can
        // order it.
        var cell = this.createCell(history.TalkSide == TalkSide.Right ? CellTemplateRight : CellTemplateLeft, this.scrollViewTable);
        if (cell != null)
        {
            cell.name = String.Format(cellNameFormat, history.Index);

            var talk = cell.GetComponent<TalkListCell>();

            if (talk != null)
            {
                talk.Initialize(this, history);
            }
        }
    }

    /// <summary>
    /// [UIEventListener:OnClick]
    /// </summary>
    /// <param name="cell"></param>
    public void SelectCell(TalkListCell cell)
    {
        // Clicks advance the talk only while no child panel, such as the marker selector, is open.
        if (this.ChildPanel == null)
            this.nextTalk();
    }

    /// <summary>
    /// [UIEventListener:OnClick]
    /// </summary>
    public void ListBackGroundClick()
    {
        if (this.ChildPanel == null)
            this.nextTalk();
    }

    public FaceCamera GetFaceCamera(TalkSide side)
    {
        return this.faceCameras[(Int32)side];
    }

    #endregion


    #region model viewport

    /// <summary>
    /// The viewport index is cast to TalkSide, so index 0 is Right. The right member's camera uses
    /// the Left face angle and TalkLeft layer, and the left member's the opposite. Cameras are
    /// created once and reused, so later calls only re-point each viewport at the current model;
    /// updateViewports relies on this.
    /// </summary>
    private void initViewports()
    {
        for (Int32 index = 0; index < this.ModelViewports.Length; index++)
        {
            var view = this.ModelViewports[index];
            if (view != null)
            {
                var side = (TalkSide)index;
                var right = side == TalkSide.Right;
                var member = right ? this.rightMember : this.leftMember;
                // Assumes both members are set, as Initialize does before calling this.
                var animal = member.ViewObject;
                if (animal != null)
                {
                    if (this.faceCameras[index] == null)
                    {
                        this.faceCameras[index] = Animal.CreateFaceCamera(
                            animal.AnimalModel,
                            right ? Animal.FaceAngle.Left : Animal.FaceAngle.Right,
                            member.Tribe, 
                            right ? WorldData.Layer.TalkLeft : WorldData.Layer.TalkRight,
                            CameraClearFlags.Depth);
                    }
                    var camera = this.faceCameras[index];
                    if (camera != null)
                    {
                        view.CameraDirection = camera.transform.localPosition;
                        view.CameraAngle = camera.transform.eulerAngles;
                        view.Initialize(camera.GetComponent<Camera>(), 15);
                        view.CurrentTarget = animal.Model.transform;
                    }
                }
            }
        }
    }

    /// <summary>
    /// If any viewport lost its target, all viewports are rebuilt once and the scan stops.
    /// </summary>
    private void updateViewports()
    {
        for (Int32 index = 0; index < this.ModelViewports.Length; index++)
        {
            var view = this.ModelViewports[index];
            if (view != null)
                if (view.CurrentTarget == null)
                {
                    this.initViewports();
                    break;
                }
        }
    }

    #endregion


    /// <summary>
    /// [@Panel手動]
    /// </summary>
    public override void Close()
    {
        // Completes the talk achievement, then also the library talk achievement when a player
        // human talks with a Library steward while a library talk quest is current.
        WorldData.Achievement.SetComplete(AchievementData.Kind.Talk);
        var rightHumanData = rightMember.GetHuman;
        var leftHumanData = leftMember.GetHuman;
        if (rightHumanData != null && leftHumanData != null) TalkData.UpdateAppearanceTalkEnd(rightHumanData, leftHumanData);
        // && binds tighter than ||, so either the right member is the player human and the left a
        // Library steward, or the reverse.
        if (rightHumanData != null && rightHumanData.IsPlayer && leftMember.IsSteward && leftMember.GetSteward.Company == StewardData.Group.Library ||
            leftHumanData != null && leftHumanData.IsPlayer && rightMember.IsSteward && rightMember.GetSteward.Company == StewardData.Group.Library)
        {
            var quests = WorldData.PlayerData.ListCurrentQuest;
            if (quests != null && 0 <= quests.FindIndex((q) => q.IsLibraryTalkQuest))
            {
                WorldData.Achievement.SetComplete(AchievementData.Kind.LibraryTalk);
            }
        }

        // Each member gets a normal face and a pose that matches its state (sleeping, sitting or
        // standing), and swims again when standing in a bathing zone.
        foreach (var member in this.members)
        {
            var humanData = member.GetHuman;
            member.ChangeFace(TalkData.FaceNormal);

            if ( member.ViewObject != null)
            {
                if ( member.IsSleeping )
                {
                    member.ViewObject.Sleep();
                }
                else if ( member.IsSitting )
                {
                    member.ViewObject.SitDown();
                }
                else
                {
                    member.ViewObject.StandAnimation();
                    if (member.ViewObject.IsStayZoneTag(WorldData.Tag.Bathing))
                    {
                        member.ViewObject.SetSwimming(true);
                    }
                }
                member.ViewObject.UpdatePermanencyEffect();
                if (humanData != null)
                {
                    humanData.HumanObject.UpdateHandItem();
                }
            }
            if (humanData != null && humanData.QuestData != null ) humanData.QuestData.CleanDustQuest();
        }

        // Pairs with the creation of the face cameras in initViewports.
        foreach (var camera in this.faceCameras)
        {
            if (camera != null)
            {
                UnityEngine.Object.Destroy(camera.gameObject);
            }
        }

        if (rightHumanData != null && leftHumanData != null) TalkData.FinishedTalk(rightHumanData, leftHumanData);
        // Pairs with PauseAllAnimals in Initialize.
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Talk);
        this.areaRoot.MainPanel.HideSimpleProfile();
        this.removeParticle();

        base.Close();

        // Runs after base.Close, so any mission panel is opened after this panel's own close.
        this.closeAfterMissionPanelView();
    }

    /// <summary>
    /// Model viewports are disabled while a child panel is set and re-enabled when it is cleared.
    /// </summary>
    protected override void setChildPanel(GameObject panel)
    {
        base.setChildPanel(panel);
        if (this.childPanel != null)
            this.setViewPortEnabled(false);
        else
            this.setViewPortEnabled(true);
    }

    private void setViewPortEnabled(Boolean enabled)
    {
        foreach (var view in this.ModelViewports)
        {
            if (view != null)
                view.enabled = enabled;
        }
    }

    #region profile

    /// <summary>
    /// Profile buttons appear only for non-player members that are human or imu.
    /// </summary>
    private void initProfile()
    {
        foreach (TalkSide side in Enum.GetValues(typeof(TalkSide)))
        {
            var member = this.getMember(side);
            if (member != null)
            {
                var button = side == TalkSide.Left ? this.ProfileLeftButton : this.ProfileRightButton;
                if (button != null)
                {
                    var enabled = member.IsPlayer == false && (member.IsHuman || member.IsImu);
                    button.gameObject.SetActive(enabled);
                }
            }
        }
    }

    public void ProfileLeftButtonClick()
    {
        this.playSE("se_ok");
        this.openProfilePanel(this.leftMember);
    }

    public void ProfileRightButtonClick()
    {
        this.playSE("se_ok");
        this.openProfilePanel(this.rightMember);
    }

    #endregion

    #region marker

    /// <summary>
    /// The marker icon and selector button appear only for non-player members; the selector panel
    /// starts hidden.
    /// </summary>
    private void initMarker()
    {
        this.MarkerSelectPanel.SetActive(false);

        foreach (TalkSide side in Enum.GetValues(typeof(TalkSide)))
        {
            var member = this.getMember(side);
            if (member != null)
            {
                var icon = side == TalkSide.Left ? this.MarkerIconLeft : this.MarkerIconRight;
                if (icon != null)
                {
                    icon.gameObject.SetActive(member.IsPlayer == false);
                    if (icon.gameObject.activeSelf)
                        icon.Initialize(member);
                }

                var button = side == TalkSide.Left ? this.MarkerSelectLeftButton : this.MarkerSelectRightButton;
                if (button != null)
                {
                    button.gameObject.SetActive(member.IsPlayer == false);
                }
            }
        }
    }

    /// <summary>
    /// Opening registers the selector as ChildPanel, which disables the viewports and blocks talk
    /// clicks until it is closed.
    /// </summary>
    public void MarkerSelectOpenButtonClick()
    {
        if (this.MarkerSelectPanel.activeSelf == false)
        {
            this.MarkerSelectPanel.SetActive(true);
            this.ChildPanel = this.MarkerSelectPanel;

            playSE("se_ok");
        }
    }

    public void MarkerSelectCloseButtonClick()
    {
        if (this.MarkerSelectPanel.activeSelf == true)
        {
            this.MarkerSelectPanel.SetActive(false);
            this.ChildPanel = null;

            playSE("se_ok");
        }
    }

    /// <summary>
    /// Each of these handlers sets the non-player's marker to its own value, 0 through 7.
    /// </summary>
    public void Marer0ButtonClick()
    {
        this.changeMarker(0);
        playSE("se_ok");
    }

    public void Marer1ButtonClick()
    {
        this.changeMarker(1);
        playSE("se_ok");
    }

    public void Marer2ButtonClick()
    {
        this.changeMarker(2);
        playSE("se_ok");
    }

    public void Marer3ButtonClick()
    {
        this.changeMarker(3);
        playSE("se_ok");
    }

    public void Marer4ButtonClick()
    {
        this.changeMarker(4);
        playSE("se_ok");
    }

    public void Marer5ButtonClick()
    {
        this.changeMarker(5);
        playSE("se_ok");
    }

    public void Marer6ButtonClick()
    {
        this.changeMarker(6);
        playSE("se_ok");
    }

    public void Marer7ButtonClick()
    {
        this.changeMarker(7);
        playSE("se_ok");
    }

    private void changeMarker(Int32 value)
    {
        var member = this.nonPlayer;
        if (member != null)
            member.Marker = value;
    }
    #endregion

    #region status icon

    private enum statusIconType
    {
        Marriage,
        Group,
        Royal,
    }

    /// <summary>
    /// For each side and icon type, the sprite shows only when an image is found, so non-human
    /// members have every icon hidden. The group icon takes the first match in the order knight,
    /// striker, gunner, farmer, temple.
    /// </summary>
    private void initStatusIcon()
    {
        foreach (TalkSide side in Enum.GetValues(typeof(TalkSide)))
        {
            var member = this.getMember(side);
            if (member != null)
            {
                foreach (statusIconType type in Enum.GetValues(typeof(statusIconType)))
                {
                    var sprite = side == TalkSide.Left ? this.StatusIconsLeft[(Int32)type] : this.StatusIconsRight[(Int32)type];
                    if (sprite != null)
                    {
                        var image = AtlasImage.None;
                        if (member.IsHuman)
                        {
                            var human = member.GetHuman;
                            switch (type)
                            {
                                case statusIconType.Marriage:
                                    if (human.IsEngaged || human.IsMarriaged)
                                        image = AtlasImage.status_marriage;
                                    break;

                                case statusIconType.Group:
                                    if (human.IsKnight)
                                        image = AtlasImage.status_knight;
                                    else if (human.IsStriker)
                                        image = AtlasImage.status_striker;
                                    else if (human.IsGunner)
                                        image = AtlasImage.status_gunner;
                                    else if (human.IsFarmer)
                                        image = AtlasImage.status_agriculture;
                                    else if (human.IsTemple)
                                        image = AtlasImage.status_shrine;
                                    break;

                                case statusIconType.Royal:
                                    if (human.IsRoyal)
                                        image = AtlasImage.status_monarchy;
                                    break;
                            }
                        }

                        if (image != AtlasImage.None)
                        {
                            sprite.gameObject.SetActive(true);
                            sprite.spriteName = image.GetName();
                        }
                        else
                        {
                            sprite.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    #endregion

    #region particle

    public enum ParticleType
    {
        HeartRanbuParticle, //ハートらんぶ
    }

    /// <summary>
    /// The resource is loaded by the enum value's name, after any earlier particle is destroyed.
    /// </summary>
    public void CreateParticle(ParticleType type)
    {
        this.removeParticle();
        this.particle = ResourceLoad.Particle(type.ToString());
    }

    private void removeParticle()
    {
        if (this.particle != null)
        {
            Destroy(this.particle);
            this.particle = null;
        }
    }

    #endregion

    #region AfterMissionPanelView

    // talk終了後に新規派生してMissionPanelをオープンさせる
    private List<UInt32> tmpCurrentQuestList;

    /// <summary>
    /// talk開始直後
    /// </summary>
    private void setupAfterMissionPanelView()
    {
        // Records the ids of the player's current quests at the start of the talk; nothing is
        // recorded when the list is empty.
        var playerData = this.playerData;
        if (playerData != null)
        {
            var list = playerData.ListCurrentQuest;
            if (list != null && 0 < list.Count)
            {
                this.tmpCurrentQuestList = new List<UInt32>();
                for (Int32 index = 0; index < list.Count; index++)
                {
                    this.tmpCurrentQuestList.Add(list[index].QuestID);
                }
            }
        }
    }

    /// <summary>
    /// talk終了直後
    /// </summary>
    private void closeAfterMissionPanelView()
    {
        // Finds the first current quest whose id is not in the snapshot, whose master owner is
        // Human and whose entry IsHuman, and opens its details panel; the break limits this to one
        // panel. The snapshot is cleared and dropped either way.
        var playerData = this.playerData;
        if (playerData != null)
        {
            if (this.tmpCurrentQuestList != null && 0 < this.tmpCurrentQuestList.Count)
            {
                var list = playerData.ListCurrentQuest;
                if (list != null && 0 < list.Count)
                {
                    for (Int32 index = 0; index < list.Count; index++)
                    {
                        if (this.tmpCurrentQuestList.FindIndex(o => o == list[index].QuestID) < 0)
                        {
                            var quest = list[index].GetMaster;
                            if (quest != null && quest.Owner == MasterQuest.OwnerType.Human && list[index].IsHuman)
                            {
                                this.Root.AddMissionDetailsPanel(list[index], false);
                                break;
                            }
                        }
                    }
                }

                this.tmpCurrentQuestList.Clear();
            }
        }

        this.tmpCurrentQuestList = null;
    }

    #endregion
}
