/*
 * Drives the area screen's main HUD: each frame Update copies player values into ActionPropaty
 * holders, and the handlers that Initialize registers repaint the money, explore and job-or-school
 * labels from them. Update also refreshes the auto-move, fishing, mission-progress, mail and
 * level-up indicators on their own timers. Button handlers check isEnableButtons, open a panel
 * through the area root or Root, and play a sound. The panel also keeps the name plate and zone
 * cells cloned from templates, the item-get and level-up cut-ins, and a fade overlay. OnDestroy
 * sets run to false, and run's handler then removes every registered handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NguiLayout;

public class AreaMainPanel : AbstractPanel
{
    public VirtualJoyStick JoyStick;

    public UILabel MoneyLabel; // 保有MONEY
    public UILabel JobOrSchoolPointLabel;
    public UISprite JobOrSchoolIcon;
    public UILabel ExplorePointLabel; // 保有EXP

    public GameObject BottomMenuObject;
    public UISprite BottomMenuArrow;

    public GameObject NewMissionObject;
    public GameObject NewMailObject;
    public UISprite MissionProgress;
    /// <summary>
    /// Seconds left in the mission-progress blink; StartMisisonProgressAnimation sets it to 1 and
    /// updateMissionProgress counts it down to 0.
    /// </summary>
    float missionProgressTimer = 0;
    /// <summary>
    /// Shared half-second constant: it is the polling period for the new-mail and new-quest badges
    /// and also the midpoint of the mission-progress fade.
    /// </summary>
    const float mailCheckInterval = 0.5f;

    public PlayerNamePlateCell PlayerNamePlate;
    public GameObject NamePlateCellsParent;
    public GameObject NamePlateCellTemplate;
    public GameObject ZoneCellsParent;
    public GameObject ZoneCellTemplate;

    public SimpleProfileDrawer SimpleProfileDrawer;

    public HandItemDrawer HandItemDrawer;

    public GameObject ItemGetObject;

    public GameObject LevelUpObject;
    /// <summary>
    /// Accumulates frame time so Update checks for level changes every levelUpTimerMax seconds
    /// instead of every frame.
    /// </summary>
    float levelUpTimer = 0;
    const float levelUpTimerMax = 2.0f;
    /// <summary>
    /// One drawer per AnimalData.ParamCode value; the index is cast back to ParamCode, so slot i
    /// must show parameter i. Null slots are skipped everywhere.
    /// </summary>
    public ParamDrawer[] LevelUpDrawers = new ParamDrawer[EnumUtility.Length<AnimalData.ParamCode>()];

    public GameObject WarpMoveButton;

    public GameObject LimitedEventObject;

	[SerializeField]
	public UILabel AreaNameLabel;

    public GameObject AutoMoveObject;
    public GameObject DateMoveObject;
    public ViewModel fishingVm;
    public ItemInfoDrawer FishingObject;
    public uint oldFishingItemId = 0;
    public int oldFishingItemCount = 0;

    /// <summary>
    /// While true, its handler keeps the label handlers below registered; OnDestroy sets it false
    /// so that handler removes them all.
    /// </summary>
    private ActionPropaty<bool> run = new ActionPropaty<bool>(true);
    private ActionPropaty<int> money = new ActionPropaty<int>();
    private ActionPropaty<int> explorePoint = new ActionPropaty<int>();
    private ActionPropaty<bool> adultFlag = new ActionPropaty<bool>();
    private ActionPropaty<int> jobOrSchoolPoint = new ActionPropaty<int>();

    public MicroAlertPanel MicroAlertPanel;

    public UISprite ZoomBackGround;

    /// <summary>
    /// Starts at the interval so the first updateNewMail call, made from Initialize, refreshes both
    /// badges at once instead of after half a second.
    /// </summary>
    private float mailCheckTimer = mailCheckInterval;

    /// <summary>
    /// Live name plates in creation order; FindNamePlate searches it by GameObject name and
    /// AddSpeakMessage by AnimalId.
    /// </summary>
    private List<NamePlateCell> namePlates = new List<NamePlateCell>();

	public FadePanel FadePanel;

    //-----------------------------------------------------

	private AreaRoot areaRoot
	{
		get
		{
			return Root as AreaRoot;
		}
	}

    /// <summary>
    /// Guard used by nearly every button handler: false from the base check or while the world is
    /// paused.
    /// </summary>
    protected override bool isEnableButtons
    {
        get
        {
            if (!base.isEnableButtons)
                return false;

            // ポーズ中
            if (WorldData.IsPauseWorld)
                return false;

            // Runs on each successful check, so every button press that passes the guard also
            // calls BackgroundNPC before its action.
            ThinkNPC.BackgroundNPC();

            return true;
        }
    }

	private AreaController controller
	{
		get
		{
			return AreaController.Instance;
		}
	}

    //-----------------------------------------------------

    public void Initialize()
    {
        // Base setup comes first, then the area title, warp and zoom buttons, and the first copy
        // of player values before any label handler is attached.
        base.initialize();

        if (AreaNameLabel != null)
        {
            AreaNameLabel.text = string.Format(SystemText.AreaNameFormat.GetText(), AreaData.CurrentAreaName);
        }

        RefleshButton();

        updateParam();

        // When run becomes true, each holder gets a handler that writes its label; the this ==
        // null checks rely on Unity's overloaded equality so a destroyed panel ignores late calls.
        run.Add(v =>
            {
                if (v)
                {
                    money.Add(mVal =>
                        {
                            if (this == null)
                                return;
                            if (MoneyLabel != null)
                            {
                                MoneyLabel.text = mVal.ToString();
                                // Values from 9999999 upward switch to the warning color, e.g.
                                // 9999998 stays default and 9999999 turns to warning.
                                MoneyLabel.color = (mVal < 9999999 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor);
                            }
                        }
                    );

                    explorePoint.Add(eVal =>
                        {
                            if (this == null)
                                return;
                            if (ExplorePointLabel != null)
                            {
                                ExplorePointLabel.text = eVal.ToString();
                                // Explore points use a lower threshold: 99998 draws in the default
                                // color, 99999 and above in the warning color.
                                ExplorePointLabel.color = (eVal < 99999 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor);
                            }
                        }
                    );

                    adultFlag.Add(f =>
                        {
                            if (this == null)
                                return;
                            if (JobOrSchoolIcon != null)
                            {
								// Non-adults get the school icon and adults the job icon; then the
								// matching point total is pushed through jobOrSchoolPoint so the
								// number follows the icon.
								JobOrSchoolIcon.spriteName = (!f ? AtlasImage.main_school.GetName() : AtlasImage.main_job.GetName());
                            }
                            jobOrSchoolPoint.FourceExec(getJobOrSchoolPoint(f));
                        }
                    );

                    jobOrSchoolPoint.Add(jVal =>
                        {
                            if (this == null)
                                return;
                            if (JobOrSchoolPointLabel != null)
                            {
                                JobOrSchoolPointLabel.text = jVal.ToString();
                                // Both branches apply the same 99999 warning threshold to job and
                                // school points.
                                if (adultFlag.Value)
                                {
                                    JobOrSchoolPointLabel.color = (jVal < 99999 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor);
                                }
                                else
                                {
                                    JobOrSchoolPointLabel.color = (jVal < 99999 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor);
                                }
                            }
                        }
                    );
                }
                else
                {
                    // Reached only when run goes false, which OnDestroy does; clearing run's own
                    // handlers here too leaves nothing attached to the destroyed panel.
                    run.RemoveAll();
                    money.RemoveAll();
                    explorePoint.RemoveAll();
                    adultFlag.RemoveAll();
                    jobOrSchoolPoint.RemoveAll();
                }
            }
        );

        // Builds the fishing bait drawer before the first Update so updateFishingPanel has
        // FishingObject to toggle.
        setFishing(fishingVm);

        // Applies the static show/hide state of the bottom menu, which outlives this panel
        // instance, to the fresh tween and arrow.
        updateMenuDetails();

        initializeItemGet();

        initializeParamDrawer();

        initializeFadePanel();

        updateMissionProgress();
        updateNewMail();

        updateLimitedEventObject();
    }

	/// <summary>
	/// Overridden with an empty body, so no mask collider is added for this panel.
	/// </summary>
	protected override void addMaskCollider()
	{
		//	なくす！
	}

	/// <summary>
	/// The warp button shows only once playerData reports quest 212 completed; the zoom icon is
	/// then synced with the controller's zoom state.
	/// </summary>
	public void RefleshButton()
	{
        if (WarpMoveButton != null)
        {
            WarpMoveButton.SetActive(isEnableWarpButton);
        }

		refleshZoomButton();
	}

    void Update()
    {
        // Order per frame: overlay visibility first, then label values, then the two-second
        // level-up check, then the mission blink and badge polling.
        updateAutoMovePanel();
        updateFishingPanel();

        updateParam();

        levelUpTimer += Time.deltaTime;
        if (levelUpTimer >= levelUpTimerMax)
        {
            // Plays the cut-in only when a parameter changed since the drawers last caught up.
            UpdateLevelUp(true);
            levelUpTimer = 0;
        }

        updateMissionProgress();
        updateNewMail();
    }

    void OnDestroy()
    {
        run.Value = false;
    }

    /// <summary>
    /// Adults report job points, everyone else school points.
    /// </summary>
    int getJobOrSchoolPoint(bool f)
    {
        if (f)
        {
            return playerData.JobPointLocal;
        }

        return playerData.SchoolPointLocal;
    }

    void updateParam()
    {
        // The adult flag is stored first so the job-or-school lookup on the last line uses the
        // current flag.
        adultFlag.Value = playerData.IsAdult;
        money.Value = playerData.Money;
        explorePoint.Value = playerData.ExplorePointLocal;
        jobOrSchoolPoint.Value = getJobOrSchoolPoint(adultFlag.Value);
    }

    /// <summary>
    /// Restarts the blink from fully transparent; without MissionProgress the call does nothing.
    /// </summary>
    public void StartMisisonProgressAnimation()
    {
        if (MissionProgress != null)
        {
            MissionProgress.alpha = 0;
            missionProgressTimer = 1;
        }
    }

    void updateMissionProgress()
    {
        if ((MissionProgress != null) && (missionProgressTimer > 0))
        {
            missionProgressTimer -= Time.deltaTime;
            // With the timer starting at 1, alpha rises as (1 - t) * 2 while t is above 0.5, e.g.
            // t = 0.9 gives 0.2 and t = 0.5 gives 1.0, then falls as t * 2, e.g. t = 0.25 gives
            // 0.5.
            if (missionProgressTimer > mailCheckInterval)
            {
                MissionProgress.alpha = (1.0f - missionProgressTimer) * 2;
            }
            else if (missionProgressTimer > 0)
            {
                MissionProgress.alpha = missionProgressTimer * 2;
            }
            else
            {
                // Clamps at the end so the sprite ends invisible and the outer check stops further
                // work.
                MissionProgress.alpha = 0;
                missionProgressTimer = 0;
            }
        }
    }

    void updateNewMail()
    {
        mailCheckTimer += Time.deltaTime;
        // Polls the quest and mail state only every half second, not every frame.
        if (mailCheckTimer >= mailCheckInterval)
        {
            if (NewMissionObject != null)
            {
                NewMissionObject.SetActive(playerData.IsExistNewQuest());
            }
            
            if (NewMailObject != null)
            {
                // The mail badge also lights while the gacha panel's receive flag is set, not just
                // for unread mail.
                NewMailObject.SetActive(User.IsUnreadMail() || GachaPanel.GachaReciveFlag);
            }
            // Resets to 0 instead of subtracting the interval, so a long frame does not trigger a
            // second check right away.
            mailCheckTimer = 0;
        }
    }

    /// <summary>
    /// Static, so the bottom menu's open or closed state carries over when the area panel is
    /// rebuilt.
    /// </summary>
    static bool isShowBottomMenuDetails = true;
    public void MenuDetailsButtonClick()
    {
        if (isEnableButtons)
        {
            isShowBottomMenuDetails = !isShowBottomMenuDetails;
            updateMenuDetails();
            playSE("se_ok");
        }
    }

    void updateMenuDetails()
    {
        // Assumes BottomMenuObject has a TweenPosition; showing plays it forward with a down
        // arrow, hiding plays it in reverse with an up arrow.
        TweenPosition tweenerPos = BottomMenuObject.GetComponent<TweenPosition>();
        string spriteName;
        if (isShowBottomMenuDetails)
        {
            tweenerPos.PlayForward();
			spriteName = AtlasImage.button_bottom_arrow_down.ToString();
        }
        else
        {
            tweenerPos.PlayReverse();
			spriteName = AtlasImage.button_bottom_arrow_up.ToString();
        }
        if (BottomMenuArrow != null)
        {
            BottomMenuArrow.spriteName = spriteName;
        }
    }

	public void HandItemButtonClick()
	{
		if (isEnableButtons)
		{
			// The sound plays only if a hand item exists and the drawer was shown.
			if (ShowHandItem())
			{
				playSE("se_ok");
			}
		}
	}

    public void ItemBagButtonClick()
    {
        if (isEnableButtons)
        {
			areaRoot.AddItemBagPanel();
            playSE("se_ok");
        }
    }

    public void ShopButtonClick()
    {
        if (isEnableButtons)
        {
			areaRoot.AddShopMenuPanel();
            playSE("se_ok");
        }
    }

    public void InfoButtonClick()
    {
        if (isEnableButtons)
        {
            // Shows the login bonus panel first; infoLoginBonusPanelClosed opens the info menu
            // once it closes.
            Root.AddLoginBonusPanel(false, infoLoginBonusPanelClosed);
            playSE("se_ok");
        }
    }

    void infoLoginBonusPanelClosed(LoginbonusData loginbonusData)
    {
        Root.AddInfoMenuPanel();
    }

    //----------------------------------

    bool isEnableActionButton
    {
        // Requires the player plate's event menu grid to have a first child.
        get
        {
            return (PlayerNamePlate != null)
                && (PlayerNamePlate.EventMenuGrid != null)
                && (PlayerNamePlate.EventMenuGrid.GetChild(0) != null);
        }
    }

    public void ActionButtonClick()
    {
        if (!isEnableActionButton)
            return;

        if (PlayerNamePlate == null)
            return;
        if (PlayerNamePlate.EventMenuGrid == null)
            return;

        var children = PlayerNamePlate.EventMenuGrid.GetChildList();
        if (children == null)
            return;
        if (children.Count <= 0)
            return;

        // Takes the last entry of the grid and calls, by name, the method its UIButton points at
        // on the player plate; DontRequireReceiver keeps a missing method from raising an error.
        var child = children[(children.Count - 1)];
        UIButton button = child.GetComponent<UIButton>();
        string methodName = NGUIUtility.UIButtonGetMethodName(button);
        if (methodName != null)
        {
            PlayerNamePlate.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
        }
    }

    //----------------------------------

    public List<NamePlateCell> NamePlates
    {
        get
        {
            return namePlates;
        }
    }

    /// <summary>
    /// Matches on the GameObject name, which AddNamePlateCell sets to the animal's ViewObjectName.
    /// </summary>
    public NamePlateCell FindNamePlate(AnimalData data)
    {
        if (namePlates != null)
            return namePlates.Find(f => f.name.Equals(data.ViewObjectName));
        else
            return null;
    }

    /// <summary>
    /// Clones the template under the parent at unit scale, initializes the cell, adds it to
    /// namePlates and renames it so FindNamePlate can find it. Returns null in every case.
    /// </summary>
    public GameObject AddNamePlateCell(AnimalData data)
    {
        if (NamePlateCellsParent != null && NamePlateCellTemplate != null)
        {
            GameObject g = (GameObject)Instantiate(NamePlateCellTemplate);
            if (g != null)
            {
                g.transform.parent = NamePlateCellsParent.transform;
                g.transform.localScale = Vector3.one;
                g.SetActive(true);
                NamePlateCell c = g.GetComponent<NamePlateCell>();
                if (c != null)
                {
                    c.Initialize(data);
                    namePlates.Add(c);
                    g.name = data.ViewObjectName;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Only plates in namePlates are removed and destroyed; any other cell is left alone.
    /// </summary>
    public void RemoveNamePlateCell(NamePlateCell cell)
    {
        if (cell != null && namePlates.Contains(cell))
        {
            namePlates.Remove(cell);
            Destroy(cell.gameObject);
        }
    }

    /// <summary>
    /// Delivers the message to the first plate whose AnimalId matches and stops; with no match
    /// nothing happens.
    /// </summary>
    public void AddSpeakMessage(uint who, int talkId)
    {
        foreach (NamePlateCell npc in namePlates)
        {
            if (npc.Data != null && npc.Data.AnimalId == who)
            {
                npc.AddSpeakMessage(talkId);
                return;
            }
        }
    }

    public void SetNamePlatesActive(bool isActive)
    {
        if (NamePlateCellsParent != null)
        {
            NamePlateCellsParent.SetActive(isActive);
        }
    }

    /// <summary>
    /// Clones the zone template like the name plates do, but returns the new cell, or null if a
    /// template, parent or ZoneCell component is missing.
    /// </summary>
    public ZoneCell AddZoneCell(Zone zone, AtlasImage icon, string name)
    {
        if (ZoneCellsParent != null && ZoneCellTemplate != null)
        {
            GameObject g = (GameObject)Instantiate(ZoneCellTemplate);
            if (g != null)
            {
                g.transform.parent = ZoneCellsParent.transform;
                g.transform.localScale = Vector3.one;
                g.SetActive(true);
                ZoneCell c = g.GetComponent<ZoneCell>();
                if (c != null)
                {
                    c.Initialize(zone, icon, name);
                    g.name = zone.name;

                    return c;
                }
            }
        }
        return null;
    }

    public void ZoneInfoButtonClick()
    {
        if (isEnableButtons)
        {
            // GetComponentsInChildren without includeInactive returns only active cells.
            var cells = ZoneCellsParent.GetComponentsInChildren<ZoneCell>();
            foreach (var cell in cells)
            {
                // Cells already pinned in Infinity mode are skipped so the help button does not
                // turn them back to a timed display.
                if (cell.ShowMode != ZoneCell.ShowModes.Infinity)
                {
                    cell.Show(ZoneCell.ShowModes.Normal);
                }
            }

            playSE("se_help");
        }
    }

    /// <summary>
    /// Pins every active zone cell with the given tag in Infinity mode until ZoneInfoHide is called
    /// for that tag.
    /// </summary>
    public void ShowZoneInfo(global::WorldData.Tag tag)
    {
        var cells = ZoneCellsParent.GetComponentsInChildren<ZoneCell>();
        foreach (var cell in cells)
        {
            if (cell.Tag == tag)
            {
                cell.Show(ZoneCell.ShowModes.Infinity);
            }
        }
    }

    /// <summary>
    /// Same as ShowZoneInfo, limited to farm cells whose ZoneFarm block number equals blockNo.
    /// </summary>
    public void ShowZoneFarmInfo(int blockNo)
    {
        var cells = ZoneCellsParent.GetComponentsInChildren<ZoneCell>();
        foreach (var cell in cells)
        {
			if (cell.Tag == WorldData.Tag.Farm)
			{
				var z = cell.Zone as ZoneFarm;
				if (z != null)
				{
					if (z.BlockNo == blockNo)
					{
						cell.Show(ZoneCell.ShowModes.Infinity);
					}
				}
			}
        }
    }

    public void ZoneInfoHide(global::WorldData.Tag tag)
    {
        var cells = ZoneCellsParent.GetComponentsInChildren<ZoneCell>();
        foreach (var cell in cells)
        {
            if (cell.Tag == tag)
            {
                cell.Hide();
            }
        }
    }

    /// <summary>
    /// Hides only farm cells whose zone is a ZoneFarm with the given block number.
    /// </summary>
    public void ZoneFarmInfoHide(int blockNo)
    {
        var cells = ZoneCellsParent.GetComponentsInChildren<ZoneCell>();
        foreach (var cell in cells)
        {
			if (cell.Tag == WorldData.Tag.Farm)
			{
				var z = cell.Zone as ZoneFarm;
				if (z != null)
				{
					if (z.BlockNo == blockNo)
					{
						cell.Hide();
					}
				}
			}
        }
    }

    //----------------------------------

    public bool ShowSimpleProfile(Animal target)
    {
        // Short-circuit: with no drawer the result is false and Show is not called.
        return SimpleProfileDrawer != null && SimpleProfileDrawer.Show(target);
    }

    public void HideSimpleProfile()
    {
        if (SimpleProfileDrawer != null)
            SimpleProfileDrawer.Hide();
    }

    /// <summary>
    /// Returns true only when the drawer is present and the player holds an item;
    /// HandItemButtonClick uses this to decide on the sound.
    /// </summary>
    public bool ShowHandItem()
    {
        if (this.HandItemDrawer != null)
        {
            if (playerData.HandItem.IsExist)
            {
                HandItemDrawer.Show();
				return true;
            }
        }

		return false;
    }

    public void HideHandItem()
    {
        if (this.HandItemDrawer != null)
        {
            if (playerData.HandItem.IsExist)
            {
                HandItemDrawer.Hide();
            }
        }
    }

    //----------------------------------

    void initializeItemGet()
    {
        if (ItemGetObject != null)
        {
            ItemGetObject.SetActive(false);
        }
    }

    public void ShowItemGet(ItemData item)
    {
        if (ItemGetObject != null && item.IsExist)
        {
            // Fills the shared cut-in from the item; for counts above 1 the amount is appended to
            // the name, e.g. a count of 3 adds "×" and the formatted 3.
            ItemInfoDrawer idwr = ItemGetObject.GetComponent<ItemInfoDrawer>();
            if (idwr != null)
            {
                idwr.Initialize(item);
                if (item.Count > 1)
                {
                    UILabel nameLabel = idwr.NameLabel;
                    nameLabel.text += ("×" + string.Format(SystemText.AmountFormat.GetText(), item.Count));
                }
            }
            AreaMainPanelCutInAnimation anim = ItemGetObject.GetComponent<AreaMainPanelCutInAnimation>();
            if (anim != null)
            {
                // The item cut-in enters from the left and the level-up cut-in from the right.
                anim.StartAnimation(AreaMainPanelCutInAnimation.Type.Left);
            }

            playSE("se_miniget");
        }
    }

    /// <summary>
    /// Seeds every drawer with the player's current parameter so the first UpdateLevelUp only
    /// reacts to later gains.
    /// </summary>
    void initializeParamDrawer()
    {
        if (LevelUpObject != null)
        {
            for (int i = 0; i < LevelUpDrawers.Length; i++)
            {
                if (LevelUpDrawers[i] != null)
                {
                    var param = playerData.GetParam((AnimalData.ParamCode)i);
                    LevelUpDrawers[i].Initialize(param, 0);
                }
            }
            LevelUpObject.gameObject.SetActive(false);
        }
    }

    public void UpdateLevelUp(bool isAnimation)
    {
        if (LevelUpObject != null)
        {
            bool isLevelUp = false;
            for (int i = 0; i < LevelUpDrawers.Length; i++)
            {
                ParamDrawer pd = LevelUpDrawers[i];
                if (pd != null)
                {
                    var p = playerData.GetParam((AnimalData.ParamCode)i);
                    // A change in either level or in-level experience counts as a level-up; the
                    // drawer is fed the difference in TotalExp, e.g. 120 stored and 150 now adds
                    // 30.
                    if ((p.Now != pd.Param.Now) || (p.Exp != pd.Param.Exp))
                    {
                        pd.AddExp(p.TotalExp - pd.Param.TotalExp, false);
                        isLevelUp = true;
                    }
                    else
                    {
                        // Unchanged parameters only have their level label redrawn.
                        pd.RefleshLevelLabel();
                    }
                }
            }

            if (isAnimation)
            {
                if (isLevelUp)
                {
                    AreaMainPanelCutInAnimation anim = LevelUpObject.GetComponent<AreaMainPanelCutInAnimation>();
                    if (anim != null)
                    {
                        anim.StartAnimation(AreaMainPanelCutInAnimation.Type.Right);
                    }

                    playSE("se_gaugeup");
                }
            }
        }
    }

	public void FriendListButtonClick()
	{
		if (isEnableButtons)
		{
			Root.AddFriendListPanel(playerData, null);
			playSE("se_ok");
		}
	}

	public void MissionButtonClick()
	{
		if (isEnableButtons)
		{
			areaRoot.AddMissionListPanel(null);
			playSE("se_ok");
		}
	}
	
	public void GiftButtonClick()
	{
		if (isEnableButtons)
		{
			areaRoot.AddMailPanel(null);
			playSE("se_ok");
		}
	}

    public void CharacterButtonClick()
    {
        if (isEnableButtons)
        {
			areaRoot.AddCharacterMenuPanel();
            playSE("se_ok");
        }
    }

    bool checkNoMoveAlert()
    {
        if ((WorldData.PlayerData.IsHomeRestraint) || (WorldData.PlayerData.IsDeadViewPC))
        {
            areaRoot.AddAlertPanel(AbstractRoot.AlertType.Small, SystemText.DailyCriticalNoMove.GetText(), new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green), null, true);
            return false;
        }

        return true;
    }

    public void AutoMoveButtonClick()
    {
        if (isEnableButtons)
        {
			areaRoot.AddAutoMoveListPanel(null);
            playSE("se_ok");
        }
    }

    bool isEnableWarpButton
    {
        get
        {
            // Depends on quest 212; both the warp button's visibility and the post-boost move
            // prompt use it.
            return playerData.IsCompletedQuest(212, false);
        }
    }

    public void WarpMoveButtonClick()
    {
        if (isEnableButtons)
        {
			// Checked again on click, since the button may still be visible before RefleshButton
			// runs.
			if (isEnableWarpButton)
			{
				areaRoot.AddWarpMoveListPanel(null);
				playSE("se_ok");
			}
        }
    }

    public void LotteryButtonClick()
    {
        if (isEnableButtons)
        {
            Root.AddGachaMenuPanel(null);
            playSE("se_ok");
        }
    }

    public void LimitedEventAutoMoveButtonClick()
    {
        if (isEnableButtons)
        {
            // The event list opens only when a limited-event record exists and is within its
            // active dates.
            var record = Master.GetLimitedEventRecord();
            if (record != null)
            {
                if (record.IsActiveDate)
                {
					areaRoot.AddLimitedEventAutoMoveListPanel(record);
                    playSE("se_ok");
                }
            }
        }
    }

    /// <summary>
    /// Shows the event entry under the same record and date rule as
    /// LimitedEventAutoMoveButtonClick.
    /// </summary>
    void updateLimitedEventObject()
    {
        if (LimitedEventObject != null)
        {
            var record = Master.GetLimitedEventRecord();
            if (record != null)
            {
                if (record.IsActiveDate)
                {
                    LimitedEventObject.SetActive(true);
                }
                else
                {
                    LimitedEventObject.SetActive(false);
                }
            }
            else
            {
                LimitedEventObject.SetActive(false);
            }
        }
    }

    public void ConfigButtonClick()
    {
        if (isEnableButtons)
        {
			areaRoot.AddConfigPanel(SystemText.TitleConfig.GetText(), null);
            playSE("se_ok");
        }
    }

    public void EquipmentButtonClick()
    {
        if (isEnableButtons)
        {
            areaRoot.AddEquipmentMenuPanel();
            playSE("se_ok");
        }
    }

    public void KingdomInfoButtonClick()
    {
        if (isEnableButtons)
        {
            Root.AddBoardMenuPanel();
            playSE("se_ok");
        }
    }

    public void BoostButtonClick()
    {
        // The area check runs before the button guard, so inside such an area the alert appears
        // even while buttons are disabled.
        if (AreaData.IsFomosArea(playerData.NowArea))
        {
            addNotUseInAreaAlert();
            return;
        }

        if (isEnableButtons)
        {
            // Lists only summon-type items; the chosen item goes to boostItemUsed, and the
            // tutorial step opens right after the list.
            areaRoot.AddItemSelectListPanel(
                FilterChangeMode.Item, 
				f => (f.Type == ItemType.Summons),
                boostItemUsed,
                true,
                SystemText.BoostItemTitle.GetText(),
                null,
                102
            );
            playSE("se_ok");
            WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.SelectSummon, null, true);
        }
    }

    void boostItemUsed(ItemData item)
    {
        // Only an existing item is used, after which the next tutorial step opens.
        if (item.IsExist)
        {
            playerData.UseItem(item.Id);

            WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.ExeSummon, null, true);
        }
    }

    /// <summary>
    /// Slide-in effect: saving happens when the animation finishes, and the move prompt appears
    /// when it closes.
    /// </summary>
    public void StartBoostAnimation()
    {
        Root.AddSlideInEffectPanel(
                    AbstractRoot.SlideInEffectType.Boost,
                    boostAnimationFinished,
                    boostAnimationClosed
                );
    }

    void boostAnimationFinished()
    {
        WorldData.SavePC(false, true);
    }

    void boostAnimationClosed()
    {
        // The move to the fomos area is offered only once the warp condition is met; Yes calls
        // moveFomosConfirmYesButtonClick by name.
        if (isEnableWarpButton)
        {
            string message = SystemText.MoveAreaFomosConfirm.GetText();
			areaRoot.AddAlertPanel(AbstractRoot.AlertType.Normal, message
                    , new AlertPanel.ButtonParam[]
                    {
                        new AlertPanel.ButtonParam(SystemText.No.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
                        new AlertPanel.ButtonParam(SystemText.Yes.GetText(), gameObject, "moveFomosConfirmYesButtonClick", true, AtlasImage.button_foot_green)
                    }
                    , null, true
                );
        }
    }

    void moveFomosConfirmYesButtonClick()
    {
        // The magic circle sound plays only if StartAutoMove accepts the move.
        if (playerData.StartAutoMove(AreaName.area_fomos, true))
        {
            playSE("se_magiccircle");
        }
    }

    public void CalendarButtonClick()
    {
        if (isEnableButtons)
        {
            areaRoot.AddCalendarPanel();
            playSE("se_ok");
        }
    }

    void addNotUseInAreaAlert()
    {
        // The message names the current area from the controller.
        var message = string.Format(SystemText.NotUseInAreaError.GetText(), AreaController.Instance.CurrentAreaName);
        areaRoot.AddAlertPanel(AbstractRoot.AlertType.Normal, message
                , new AlertPanel.ButtonParam[]
                {
                    new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green)
                }
                , null, true);
    }

	public void SkipButtonClick()
	{
        if (AreaData.IsFomosArea(playerData.NowArea))
        {
            addNotUseInAreaAlert();
            return;
        }

		// Requires today's save data to allow skipping, then the area and button checks; the KPI
		// event is sent before the skip is attempted.
		if (WorldData.SaveData.Today.IsEnableSkip)
		{
			if (isEnableButtons)
			{
				ValbenixKPI.SendCodeSingle(ValbenixKPI.ActionID.ButtonSkip);
                // Skip's result picks the sound: the time-skip effect on success, otherwise the
                // plain OK sound.
                if (controller.Skip(true))
				{
					playSE("se_timeskip");
				}
                else
                {
                    playSE("se_ok");
                }
			}
		}
	}

    public void SaveButtonClick()
    {
        if (isEnableButtons)
        {
            // Starts the save process with saveOK as its completion callback.
            GameSystem.Instance.StartSaveProc(
                () => saveOK(), null, false, true);
            playSE("se_ok");
        }
    }
    void saveOK()
    {
    }

    public void MoneyButtonClick()
    {
        if (isEnableButtons)
        {
            Root.AddKingdomRankingPanel(KingdomRankingPanel.Tab.Money);
            playSE("se_ok");
        }
    }

    public void JobOrSchoolPointButtonClick()
    {
        if (isEnableButtons)
        {
            // Opens the ranking tab that matches the label: job points for adults, school points
            // otherwise.
            Root.AddKingdomRankingPanel(playerData.IsAdult ? KingdomRankingPanel.Tab.JobPoint : KingdomRankingPanel.Tab.SchoolPoint);
            playSE("se_ok");
        }
    }

    public void ExplorePointButtonClick()
    {
        if (isEnableButtons)
        {
            Root.AddKingdomRankingPanel(KingdomRankingPanel.Tab.ExplorePoint);
            playSE("se_ok");
        }
    }

    bool isForceAutoPC
    {
        get
        {
            // Movement is forced during a date or the dead view, or while restrained to home
            // before arriving there.
            HumanData prd = WorldData.PlayerData;
            if (prd.IsDate || prd.IsDeadViewPC)
            {
                return true;
            }
            else if (prd.IsHomeRestraint && !(prd.IsArrivedHome))
            {
                return true;
            }

            return false;
        }
    }

    void updateAutoMovePanel()
    {
        // While the world is paused both movement indicators are hidden and the sleep setting is
        // left unchanged.
        if (WorldData.IsPauseWorld)
        {
            if (AutoMoveObject != null)
            {
                AutoMoveObject.SetActive(false);
            }
            if (DateMoveObject != null)
            {
                DateMoveObject.SetActive(false);
            }
        }
        else
        {
            if (isForceAutoPC)
            {
                if (AutoMoveObject != null)
                {
                    AutoMoveObject.SetActive(false);
                }
                if (DateMoveObject != null)
                {
                    // Forced movement shows the date indicator instead of the auto-move one and
                    // passes false to SetSleepEnabled, except during a fade.
                    DateMoveObject.SetActive(true);
                }

                if (!GameSystem.Instance.IsNowFade)
                    GameSystem.Instance.SetSleepEnabled(false);
            }
            else
            {
                if (DateMoveObject != null)
                {
                    DateMoveObject.SetActive(false);
                }

                // Auto-move is shown when the player is neither in a working motion nor under
                // manual control; sleep is enabled exactly when it is not shown.
                bool isAuto = !(playerData.IsWorkingMotion || playerData.IsManual);
                if (isAuto && playerData.IsWorkingMotion)
                    isAuto = false;

                if (AutoMoveObject != null)
                {
                    AutoMoveObject.SetActive(isAuto);
                }

                if (!GameSystem.Instance.IsNowFade)
                    GameSystem.Instance.SetSleepEnabled(!isAuto);
            }
        }

    }

    public void AutoMoveCancelButtonClick()
    {
        if (isEnableButtons)
        {
            playerData.ResetAction();
            playerData.StopWalk();
            playSE("se_ok");
        }
    }

    void updateFishingPanel()
    {
        // Starts false, so any missing object, wrong state or failed zone check hides the bait
        // drawer.
        bool f = false;

        HumanData pd = WorldData.PlayerData;
        if (FishingObject != null)
        {
            Animal a = pd.ViewObject;
            if (pd.IsManual || pd.IsActionFishing)
            {
                if (!pd.IsDeadViewPC && a != null)
                {
                    var zone = a.GetStayZone(WorldData.Tag.Fishing);
                    // The drawer needs a fishing zone the player is in, a chosen bait id other
                    // than 0, a bait stack above 0, and permission to act in that zone.
                    f = (zone != null)
                        && (pd.FishingBaitItemId != 0)
                        && (playerData.FishingBaitItem.Count > 0)
                        && a.IsCanZoneAction(zone);
                }
            }
        }
        // Toggles activation only on a change, so the onEnable slide-in tween does not restart
        // every frame.
        if (FishingObject != null && FishingObject.gameObject.activeSelf != f)
        {
            FishingObject.gameObject.SetActive(f);
        }

        if (f)
        {
            // Redraws the bait info only when its count changes; with the field starting at 0, the
            // first shown non-zero stack triggers a redraw.
            if (oldFishingItemCount != playerData.FishingBaitItem.Count)
            {
                FishingObject.Initialize(playerData.FishingBaitItem);
                oldFishingItemCount = playerData.FishingBaitItem.Count;
            }
        }
    }

    /// <summary>
    /// Adds a TweenPosition if missing and slides the object from y = -320 up to 0 over 0.3
    /// seconds; enabled is set from act before PlayForward.
    /// </summary>
    void tween(GameObject gobj, bool act)
    {
        TweenPosition tween = gobj.gameObject.GetComponent<TweenPosition>();
        if (tween == null)
        {
            tween = gobj.gameObject.AddComponent<TweenPosition>();
        }

        if (tween != null)
        {
            tween.enabled = act;
            tween.ResetToBeginning();

            tween.from = new Vector3(0, -320f, 0);
            tween.to = new Vector3(0, 0, 0);
            tween.value = tween.from;
            tween.duration = 0.3f;
            tween.delay = 0f;
            tween.PlayForward();
        }
    }

    //----------------------------------

    public void setFishing(ViewModel fishingVm)
    {
        // Turns the view model into an ItemInfoDrawer at runtime: adds the component, maps its
        // named labels and texture, and keeps it inactive until updateFishingPanel shows it.
        if (fishingVm != null)
        {
            fishingVm.gameObject.SetActive(false);
            ItemInfoDrawer ini = fishingVm.gameObject.AddComponent<ItemInfoDrawer>();
            if (ini != null)
            {
                ini.NameLabel = fishingVm.GetLabel("Label1");
                ini.NumLabel = fishingVm.GetLabel("Label2");
                ini.Icon = fishingVm.GetTexture("Icon");
                ini.ExistOnlyObjects = new GameObject[0];
                FishingObject = ini;
                // Each enable or disable of the view model runs the slide tween with the new
                // state.
                fishingVm.onEnable.Add(act => { tween(fishingVm.gameObject, act); });
            }
        }
    }

    public void ShowMicroAlert(string message)
    {
        if (this.MicroAlertPanel != null)
        {
            this.MicroAlertPanel.Show(message);
        }
    }

    void lobiMenu()
    {

    }

	void refleshZoomButton()
	{
		if (ZoomBackGround != null)
		{
			// Shows main_zoom_2 when not zoomed and main_zoom_1 when zoomed; ZoomButtonClick calls
			// this after every toggle.
			ZoomBackGround.spriteName = (!controller.IsZoom
										? AtlasImage.main_zoom_2.ToString() 
										: AtlasImage.main_zoom_1.ToString());
		}
	}

	public void ZoomButtonClick()
	{
        if (isEnableButtons)
        {
            controller.ToggleZoom();
			refleshZoomButton();
            playSE("se_zoom");
        }
	}

	public void PremiumButtonClick()
	{
		if (isEnableButtons)
		{
			playSE("se_ok");

			Root.AddPremiumPanel(PremiumPanel.Mode.Info, null);
		}
	}

	void initializeFadePanel()
	{
		if (FadePanel != null)
		{
			// Prepares a black overlay and hides it until a fade starts.
			FadePanel.Initialize(Color.black);
			FadePanel.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Activates the overlay and calls FadePanel.FadeIn with the given duration and no delay.
	/// </summary>
	public void StartFadeOut(FadeFinishDelegate fadeFinishDelegate = null, float duration = 1.0f)
	{
		if (FadePanel != null)
		{
			FadePanel.gameObject.SetActive(true);
			FadePanel.FadeIn(fadeFinishDelegate, duration, 0f);
		}
	}
	
	/// <summary>
	/// Activates the overlay and calls FadePanel.FadeOut with the given duration and no delay.
	/// </summary>
	public void StartFadeIn(FadeFinishDelegate fadeFinishDelegate = null, float duration = 1.0f)
	{
		if (FadePanel != null)
		{
			FadePanel.gameObject.SetActive(true);
			FadePanel.FadeOut(fadeFinishDelegate, duration, 0f);
		}
	}
	
	/// <summary>
	/// Hides the overlay; it stays inactive until the next StartFadeOut or StartFadeIn.
	/// </summary>
	public void EndFade()
	{
		if (FadePanel != null)
		{
			FadePanel.gameObject.SetActive(false);
		}
	}
	
	public void ResetFadePanel()
	{
		if (FadePanel != null)
		{
			FadePanel.ResetFade();
		}
	}
}
