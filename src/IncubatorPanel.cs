/*
 * Builds and runs a two-screen incubator dialog: the first screen lists one node per incubator and
 * keeps it in step with WorldData.IncubatorDatas, and the second lists bag seeds that can be
 * planted. Each incubator node is an IncubatorNodeData that polls its incubator every frame while
 * the first screen is visible and pushes state, progress and remaining time into its widgets
 * through ActionPropaty handlers. Clicking a node either opens the seed screen (empty incubator,
 * premium players only), harvests into the player's bag (finished incubator), or does nothing (in
 * use). Picking a seed opens a confirm dialog whose Yes plants it. The panel's lifetime hangs on
 * the run property: setting it false tears down screen handlers, resumes animals and closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IncubatorPanel : AbstractPanel
{
    /// <summary>
    /// Drives one instantiated incubator node. Update reads the incubator's state and sets the
    /// three properties, and the handlers registered in the constructor turn those values into
    /// sprite, label, button and slider changes.
    /// </summary>
    public class IncubatorNodeData
    {
        public enum IncubatorStatus
        {
            Empty,
            InUse,
            Finished,
        }
        public enum ButtonStatus
        {
            Plant,
            Finished,
        }

        /// <summary>
        /// State shown by the node; its handler also refreshes ItemSeed from the incubator's stored
        /// item whenever the node is not empty.
        /// </summary>
        private ActionPropaty<IncubatorStatus> Status = new ActionPropaty<IncubatorStatus>(IncubatorStatus.Empty);

        /// <summary>
        /// Percent complete, 0 to 100, inverted onto the slider.
        /// </summary>
        private ActionPropaty<int> Progress = new ActionPropaty<int>();

        private ActionPropaty<TimeSpan> RemainTime = new ActionPropaty<TimeSpan>();

        private MasterItem ItemSeed = null;

        /// <summary>
        /// Incubator index, passed back to the panel's click handler.
        /// </summary>
        private int number = 0;

        private NguiLayout.ViewModel vm;

        private Action<int> onButton = null;

        /// <summary>
        /// Nothing is wired or shown unless the object carries a ViewModel. The template is kept
        /// inactive by the panel, so the clone only becomes visible at the SetActive call here.
        /// </summary>
        public IncubatorNodeData(int number, GameObject gobj, Action<int> onButton)
        {
            vm = gobj.GetComponent<NguiLayout.ViewModel>();
            if (vm != null)
            {
                this.onButton = onButton;

                gobj.SetActive(true);

                this.number = number;

                UISprite status = vm.GetSprite("Status");

                UILabel statusLabel = vm.GetLabel("Status.Label");

                UILabel name = vm.GetLabel("Name");

                UILabel waitTime = vm.GetLabel("WaitTime");

                // Routes the Start button to onIncubatorButton, which forwards this node's number
                // to the panel.
                SetButton(onIncubatorButton);

                UIButton button = vm.GetButton("Start");

                UILabel startButtonLabel = vm.GetLabel("Start.Label");

                UISlider slider = vm.GetSlider("Slider");

                // Empty clears every text and leaves the button enabled so an empty slot can be
                // planted. InUse fills the name and disables the button, and Finished fills the
                // name and offers harvest. Each has its own status sprite colour.
                Status.Add(delegate(IncubatorStatus stat)
                {
                    if (stat == IncubatorStatus.Empty)
                    {
                        status.gameObject.SetActive(false);
                        statusLabel.text = string.Empty;
                        name.text = string.Empty;
                        waitTime.text = string.Empty;
                        startButtonLabel.text = SystemText.Culture.GetText();
                        ItemSeed = null;
                        NGUIUtility.UIButtonSetEnabled(button, true);
                    }
                    else if (stat == IncubatorStatus.InUse)
                    {
                        ItemSeed = WorldData.IncubatorDatas.GetMasterItemData(number);
                        status.gameObject.SetActive(true);
                        status.color = UnityUtility.MakeColor(242, 194, 28, 255);
                        statusLabel.text = SystemText.CultureInProgress.GetText();
                        if (ItemSeed != null)
                        {
                            name.text = ItemSeed.Name;
                        }
                        startButtonLabel.text = SystemText.CultureInProgress.GetText();
                        NGUIUtility.UIButtonSetEnabled(button, false);
                        NGUIUtility.UIButtonSetEnabled(button, false);
                    }
                    else
                    {
                        ItemSeed = WorldData.IncubatorDatas.GetMasterItemData(number);
                        status.gameObject.SetActive(true);
                        status.color = UnityUtility.MakeColor(99, 189, 140, 255);
                        statusLabel.text = SystemText.CultureComplete.GetText();
                        if (ItemSeed != null)
                        {
                            name.text = ItemSeed.Name;
                        }
                        startButtonLabel.text = SystemText.Harvest.GetText();
                        NGUIUtility.UIButtonSetEnabled(button, true);
                    }
                });

                // The slider shows what is left rather than what is done: p = 30 gives 0.7, and p
                // = 100 (empty or finished) gives 0.
                Progress.Add(delegate(int p)
                {
                    slider.value = 1.0f - (p / 100.0f);
                });

                // This reads Status.Value. Because Update sets RemainTime before Status, the value
                // read here is the status left by the previous Update call.
                RemainTime.Add(delegate(TimeSpan span)
                {
                    if (Status.Value == IncubatorStatus.Empty)
                    {
                        waitTime.text = string.Empty;
                    }
                    else
                    {
                        // Hours and minutes are forced to 0 unless in use. Hours under 100 are
                        // zero-padded to two digits, so 7 becomes "07" while 123 stays "123".
                        // Minutes come from span.Minutes (0–59), not from total minutes.
                        int hour = Status.Value == IncubatorStatus.InUse ? (int)span.TotalHours : 0;
                        string hourText = hour < 100 ? 
                            string.Format("{0:D2}", hour) : hour.ToString();
                        hourText = string.Format(SystemText.CultureLeftHourFormat.GetText(), hourText);
                        hourText += string.Format(SystemText.CultureLeftMinuteFormat.GetText(), 
                            (Status.Value == IncubatorStatus.InUse) ? span.Minutes : 0);
                        waitTime.text = string.Format(SystemText.RemainTimeFormat.GetText(), hourText);
                    }
                });
            }
        }

        /// <summary>
        /// Drops the property handlers, the panel callback and the button binding when the node is
        /// collected.
        /// </summary>
        ~IncubatorNodeData()
        {
            RemainTime.RemoveAll();

            Progress.RemoveAll();

            Status.RemoveAll();

            onButton = null;

            SetButton(null);
        }

        public void SetButton(EventDelegate.Callback callback)
        {
            if (vm != null)
            {
                vm.SetButton("Start", callback);
            }
        }

        /// <summary>
        /// Polled every frame from the panel's Update while screen 1 is visible. Empty is checked
        /// before finished, and anything else counts as in use.
        /// </summary>
        public void Update()
        {
            if (WorldData.IncubatorDatas.IsEmpty(number))
            {
                RemainTime.Value = TimeSpan.Zero;
                Status.Value = IncubatorStatus.Empty;
                Progress.Value = 100;
            }
            else if (WorldData.IncubatorDatas.IsFinished(number))
            {
                RemainTime.Value = TimeSpan.Zero;
                Status.Value = IncubatorStatus.Finished;
                Progress.Value = 100;
            }
            else
            {
                RemainTime.Value = WorldData.IncubatorDatas.GetRemainsTime(number);
                Status.Value = IncubatorStatus.InUse;
                // Progress from the store is scaled to percent and capped at 99 while in use, so
                // the slider never reaches 0 until the finished state sets 100. For example, 0.995
                // gives 99 and a slider value of 0.01.
                int p = (int)(WorldData.IncubatorDatas.GetProgress(number) * 100.0f);
                Progress.Value = (p < 99) ? p : 99;
            }
        }

        private void onIncubatorButton()
        {
            if(onButton != null)
            {
                onButton(number);
            }
        }
    }
    
    /// <summary>
    /// Lifetime switch: its handler builds the screens when true and tears everything down when
    /// false. It is nulled during teardown.
    /// </summary>
    private ActionPropaty<bool> run;

    private NguiLayout.ViewModel IncubatorNode;

    /// <summary>
    /// Rebuilt each time screen 1 is enabled and cleared when it is disabled.
    /// </summary>
    private List<IncubatorNodeData> incubatorNodeDataList = new List<IncubatorNodeData>();

    private NguiLayout.ViewModel itemNode;

    /// <summary>
    /// Adding an item to this list creates its node on screen 2 through the add event registered in
    /// initializedScreen2.
    /// </summary>
    private ActionList<ItemData> itemList = new ActionList<ItemData>();

    /// <summary>
    /// Prefix for item button object names. OnNodeButton strips it to recover the item id.
    /// </summary>
    private readonly string nodeName = "ItemNode";

    /// <summary>
    /// Incubator index last clicked. plant uses it as the target.
    /// </summary>
    private int selectNumber = 0;

    private uint selectItemId = 0u;


    private NguiLayout.ViewModel screen1 = null;

    private UIScrollView screen1Scroll = null;

    private UIGrid screen1Grid = null;


    private NguiLayout.ViewModel screen2 = null;

    private UIScrollView screen2Scroll = null;

    private UIGrid screen2Grid = null;

    private NguiLayout.ViewModel windowDoublePanel;

    /// <summary>
    /// Holds the open item information or get panel, so that only one can be opened at a time.
    /// </summary>
    private GameObject confirmPanel;

    /// <summary>
    /// Must run before ClosePanel has any effect. In the true branch the animals are paused for the
    /// map, both screens are set up from the first child ViewModel, and screen 1 is shown.
    /// </summary>
    public void Initialize()
    {
        base.initialize();
        this.run = new ActionPropaty<bool>(true);
        this.run.Add(delegate(bool runFlag)
        {
            if (runFlag)
            {
                WorldData.PauseAllAnimals(WorldData.PauseMode.Map);
                WorldData.IncubatorDatas.CheckFlag.Add(delegate(bool f)
                {
                });
                NguiLayout.ViewModel vm = gameObject.GetComponentInChildren<NguiLayout.ViewModel>();
                initializedScreen1(vm);
                initializedScreen2(vm);
                activeScreen(screen1);
            }
            else
            {
                // Handlers are removed and run is nulled before the screens are torn down. Because
                // run is null, a later ClosePanel does nothing.
                this.run.RemoveAll();
                this.run = null;
                destroyScreen1();
                destroyScreen2();
                WorldData.IncubatorDatas.CheckFlag.RemoveAll();
                // Pairs with the PauseAllAnimals call in the true branch, using the same Map mode.
                WorldData.ResumeAllAnimals(WorldData.PauseMode.Map);
                _Close();
            }
        });
    }

    /// <summary>
    /// Triggers the run handler's teardown branch.
    /// </summary>
    public void ClosePanel()
    {
        if (this.run != null)
        {
            this.run.Value = false;
        }
    }

    private void OnCancelButton()
    {
        if (!this.isEnableButtons)
        {
            return;
        }
        this.playSE("se_cancel", false);
        this.ClosePanel();
    }

    /// <summary>
    /// Exactly one of the two screens stays active. Both must already be set, so this is only valid
    /// after both initializers found their screens.
    /// </summary>
    private void activeScreen(NguiLayout.ViewModel target)
    {
        this.screen1.gameObject.SetActive(this.screen1 == target);
        this.screen2.gameObject.SetActive(this.screen2 == target);
    }

    /// <summary>
    /// Nodes are only polled while the incubator list is visible.
    /// </summary>
    private void Update()
    {
        if (this.screen1.gameObject.activeSelf)
        {
            this.incubatorNodeDataList.ForEach(delegate(IncubatorNodeData i)
            {
                i.Update();
            });
        }
    }

    /// <summary>
    /// Plants the chosen seed into selectNumber. One seed is removed from the bag only if the
    /// player holds at least one and the store accepts the plant. Screen 1 is shown again either
    /// way.
    /// </summary>
    private void plant(uint itemId)
    {
        int num = WorldData.PlayerData.CountItem(itemId);
        if (num >= 1 && WorldData.IncubatorDatas.Plant(selectNumber, itemId))
        {
            WorldData.PlayerData.AddItem(itemId, -1);
            WorldData.IncubatorDatas.SetChangeFlag();
        }
        activeScreen(screen1);
    }

    /// <summary>
    /// 市場ボタンのクリックコールバック
    /// </summary>
    private void shopButtonClick()
    {
        if (!isEnableButtons)
        {
            return;
        }
        this.playSE("se_ok", false);
        // Confirms an automatic move to the market street. Yes invokes goShopButtonClick by method
        // name on this object, and No invokes alertCloseButtonClick.
        string msg = string.Format(SystemText.AutoMoveConfirmFormat.GetText(), AreaData.GetAreaName(AreaName.area_marketstreet));
        Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
            msg,
            new AlertPanel.ButtonParam[] {
                new AlertPanel.ButtonParam(SystemText.No.GetText(), this.gameObject, "alertCloseButtonClick"),
                new AlertPanel.ButtonParam(SystemText.Yes.GetText(), this.gameObject, "goShopButtonClick")
            }
        );
    }

    /// <summary>
    /// 市場閉じた時のコールバック
    /// </summary>
    private void shopClosed()
    {

    }


    /// <summary>
    /// Starts the move to the market and closes the incubator panel.
    /// </summary>
    private void goShopButtonClick()
    {
        this.playSE("se_ok", false);
        this.playerData.StartAutoMove(AreaName.area_marketstreet);
        this.ClosePanel();
    }
    
    /// <summary>
    /// 孵卵器ボタンボタンのクリックコールバック
    /// </summary>
    private void onIncubatorButton(int number)
    {
        if (!this.isEnableButtons)
        {
            return;
        }

        // Ignores clicks before both screens exist and negative indexes. An in-use incubator falls
        // through both branches and does nothing.
        if (screen1 != null && screen2 != null && 0 <= number)
        {
            selectNumber = number;
            if (WorldData.IncubatorDatas.IsEmpty(selectNumber))
            {
				this.playSE("se_ok", false);

                // Planting into an empty slot requires premium. Other players are shown the
                // premium induction panel instead of the seed list.
                if (!PremiumData.IsPremium)
                {
                    Root.AddPremiumPanel(PremiumPanel.Mode.Induction);
                }
                else
                {
                    activeScreen(screen2);
                }
            }
            else if (WorldData.IncubatorDatas.IsFinished(selectNumber))
            {
                // The harvested item is added to the bag and announced only when something exists
                // to collect.
                ItemData itm = WorldData.IncubatorDatas.Harvest(selectNumber, WorldData.PlayerData);
                if (itm.IsExist)
                {
                    WorldData.PlayerData.CountItem(itm.Item.Id);
                    WorldData.PlayerData.AddItem(itm.Item.Id, itm.Count);
                    WorldData.IncubatorDatas.SetChangeFlag();
                    openGetPanel(itm);
                    this.playSE("se_get", false);
                }
            }
        }
    }

    /// <summary>
    /// Finds Screen1 and hides its node template. Its enable handler rebuilds everything on each
    /// show, so returning from screen 2 creates fresh nodes.
    /// </summary>
    private void initializedScreen1(NguiLayout.ViewModel vm)
    {
        if (vm != null)
        {
            screen1 = vm.GetViewModel("Screen1");
            if (screen1 != null)
            {
                IncubatorNode = screen1.GetViewModel("IncubatorNode");
                if (IncubatorNode != null)
                {
                    IncubatorNode.gameObject.SetActive(false);
                }

                screen1Scroll = screen1.gameObject.GetComponentInChildren<UIScrollView>();

                screen1Grid = screen1.gameObject.GetComponentInChildren<UIGrid>();

                screen1.gameObject.SetActive(false);

                screen1.onEnable.Add(delegate(bool f)
                {
                    if (f)
                    {
                        // Screen 1's footer shows only the centre button, labelled close, which
                        // runs OnCancelButton.
                        vm.SetButton("Footer.Center", OnCancelButton);

                        UIButton backButton = vm.GetButton("Footer.Left");
                        if (backButton != null)
                        {
                            backButton.gameObject.SetActive(false);
                        }

                        UIButton nextButton = vm.GetButton("Footer.Center");
                        if (nextButton != null)
                        {
                            nextButton.gameObject.SetActive(true);
                        }

                        UIButton shopButton = vm.GetButton("Footer.Right");
                        if (shopButton != null)
                        {
                            shopButton.gameObject.SetActive(false);
                        }

                        UILabel nextLabel = vm.GetLabel("Footer.Center.Label");

                        if (nextLabel != null)
                        {
                            nextLabel.text = SystemText.Close.GetText();
                        }

                        UILabel header = vm.GetLabel("Header.Label");

                        if (header != null)
                        {
                            header.text = SystemText.CultivatingMachine.GetText();
                        }

                        UILabel infLabel = screen1.GetLabel("Label");

                        if (infLabel != null)
                        {
                            infLabel.text = SystemText.CultureInfo.GetText();
                        }

                        //複数孵卵器の作成
                        for (int i = 0; i < WorldData.IncubatorDatas.IncubatorCount; i++)
                        {
                            createIncubatorNode(i);
                        }

                        // Layout is refreshed after all nodes are created so that the grid and
                        // scroll view account for them.
                        screen1Grid.Reposition();

                        screen1Scroll.ResetPosition();

                        screen1Scroll.UpdatePosition();

                    }
                    else
                    {
                        // Hiding the screen drops the node wrappers and destroys their game
                        // objects. Unity's Destroy takes effect at the end of the frame.
                        incubatorNodeDataList.Clear();
                        if (screen1Grid != null)
                        {
                            foreach (Transform transform in screen1Grid.gameObject.transform)
                            {
                                UnityEngine.Object.Destroy(transform.gameObject);
                            }
                        }
                    }
                });
            }
        }
    }

    private void destroyScreen1()
    {
        if (this.screen1 != null)
        {
            this.screen1.onEnable.RemoveAll();
        }
    }

    /// <summary>
    /// Clones the hidden template under the grid. Indexes at or beyond IncubatorCount are ignored.
    /// </summary>
    private void createIncubatorNode(int number)
    {
        if(screen1Grid != null && number < WorldData.IncubatorDatas.IncubatorCount)
        {
            IncubatorNodeData IncubatorNodeData = new IncubatorNodeData(number, 
                UnityEngine.Object.Instantiate(IncubatorNode.gameObject, screen1Grid.gameObject.transform) as GameObject,
                onIncubatorButton);

            incubatorNodeDataList.Add(IncubatorNodeData);
        }
    }

    /// <summary>
    /// Wires itemList so each added entry creates a node, then finds Screen2, its item template and
    /// the "no items" window. The window is hidden and given its text up front.
    /// </summary>
    private void initializedScreen2(NguiLayout.ViewModel vm)
    {
        if (vm != null)
        {
            itemList.EntryAddEvent(delegate(ItemData item)
            {
                createItemNode(item);
            });
            itemList.EntryRemoveEvent(delegate(ItemData item)
            {

            });

            screen2 = vm.GetViewModel("Screen2");
            if (screen2 != null)
            {
                itemNode = screen2.GetViewModel("ItemNode");
                if (itemNode != null)
                {
                    itemNode.gameObject.SetActive(false);
                }

                windowDoublePanel = screen2.GetViewModel("WindowDoublePanel");
                if(windowDoublePanel != null)
                {
                    windowDoublePanel.gameObject.SetActive(false);
                    UILabel l = windowDoublePanel.GetLabel("Label");
                    l.text = SystemText.ItemListNoCell.GetText();
                }

                screen2Scroll = screen2.gameObject.GetComponentInChildren<UIScrollView>();

                screen2Grid = screen2.gameObject.GetComponentInChildren<UIGrid>();

                screen2.gameObject.SetActive(false);

                screen2.onEnable.Add(delegate(bool f)
                {
                    // Unity's overloaded == is true for a destroyed component, so the handler
                    // stops if the panel is already gone.
                    if (this == null) return;
                    if (f)
                    {
                        // Screen 2's footer shows back on the left, which returns to screen 1, and
                        // the market on the right. The centre button is hidden.
                        vm.SetButton("Footer.Left", delegate()
                        {
                            this.activeScreen(screen1);
                            this.playSE("se_cancel", false);
                        });

                        vm.SetButton("Footer.Right", shopButtonClick);

                        UIButton backButton = vm.GetButton("Footer.Left");
                        if (backButton != null)
                        {
                            backButton.gameObject.SetActive(true);
                        }

                        UIButton nextButton = vm.GetButton("Footer.Center");
                        if (nextButton != null)
                        {
                            nextButton.gameObject.SetActive(false);
                        }

                        UIButton shopButton = vm.GetButton("Footer.Right");
                        if (shopButton != null)
                        {
                            shopButton.gameObject.SetActive(true);
                        }

                        UILabel backLabel = vm.GetLabel("Footer.Left.Label");

                        if (backLabel != null)
                        {
                            backLabel.text = SystemText.Close.GetText();
                        }

                        UILabel shopLabel = vm.GetLabel("Footer.Right.Label");
                        if (shopLabel != null)
                        {
                            shopLabel.text = SystemText.GoMarket.GetText();
                        }

                        //種子で作成可能なアイテムだけ表示
                        List<ItemData> itemDataList = WorldData.PlayerData.FindBagItemList(delegate (ItemData item)
                        {
                            // An item qualifies only if it is a seed with EffectValue2 > 0 and
                            // Master.GetCropRecord((uint)EffectValue, 5) returns a record whose
                            // garden type is Vegetable. Any other garden type is treated like a
                            // missing record.
                            if (item.Type == ItemType.Seed && item.EffectValue2 > 0)
                            {
                                MasterCrop crop = Master.GetCropRecord((uint)item.EffectValue, 5);
                                if (crop != null)
                                {
                                    if (crop.GardenType != GardenType.Vegetable)
                                    {
                                        crop = null;
                                    }
                                }
                                return crop != null;
                            }
                            return false;
                        });

                        if(itemDataList != null && itemDataList.Count > 0)
                        {
                            foreach (ItemData item in itemDataList)
                            {
                                itemList.Add(item);
                            }

                            screen2Grid.Reposition();

                            screen2Scroll.ResetPosition();

                            screen2Scroll.UpdatePosition();
                        }
                        else
                        {
                            // With nothing plantable, the "no items" window is shown instead of a
                            // list.
                            this.windowDoublePanel.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        // Leaving screen 2 forgets the open dialog, destroys the item nodes and
                        // empties itemList, so the next show starts from an empty list.
                        confirmPanel = null;
                        if (screen2Grid != null)
                        {
                            foreach (Transform transform in screen2Grid.gameObject.transform)
                            {
                                UnityEngine.Object.Destroy(transform.gameObject);
                            }
                        }
                        itemList.RemoveAll();
                    }
                });
            }
        }
    }

    /// <summary>
    /// Removes itemList events and screen 2's enable handler. Called from the run teardown.
    /// </summary>
    private void destroyScreen2()
    {
        this.itemList.DestroyAllEvent();

        if (this.screen2 != null)
        {
            this.screen2.onEnable.RemoveAll();
        }
    }
    

    /// <summary>
    /// Only existing items get a node. The clone is made from the hidden itemNode template.
    /// </summary>
    private void createItemNode(ItemData data)
    {
        if (screen2Grid != null && data.IsExist)
        {
            nodeRewrite(data, UnityEngine.Object.Instantiate(itemNode.gameObject, screen2Grid.gameObject.transform) as GameObject);
        }
    }

    private void nodeRewrite(ItemData data, GameObject gobj)
    {
        if (gobj != null)
        {
            NguiLayout.ViewModel vm = gobj.GetComponent<NguiLayout.ViewModel>();
            if (vm != null)
            {
                UILabel nameLabel = vm.GetLabel("Name");
                if (nameLabel != null)
                {
                    nameLabel.text = data.Name;
                }

                UILabel countLabel = vm.GetLabel("Count");
                if (countLabel != null)
                {
                    countLabel.text = data.Count.ToString();
                }

                UiUtility.Icon(this, vm.GetTexture("Icon"), data.PictureName, AssetBundleManager.FileType.ItemTexture);

                // The button is registered under nodeName plus the item id, for example
                // "ItemNode42". OnNodeButton reads this back from the clicked object's name.
                vm.SetButton("ItemNode", OnNodeButton, nodeName + data.Id.ToString());

                gobj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The name must start with the prefix. The rest is parsed as the id, so "ItemNode42" gives 42,
    /// and the first bag entry with that id is confirmed. A non-numeric suffix throws and is
    /// swallowed, so nothing happens and no sound plays.
    /// </summary>
    private void OnNodeButton()
    {
        if (!this.isEnableButtons)
        {
            return;
        }

        if (UIButton.current.gameObject.name.IndexOf(nodeName) == 0)
        {
            try
            {
                int id = int.Parse(UIButton.current.gameObject.name.Substring(nodeName.Length));
                List<ItemData> li = WorldData.PlayerData.FindBagItemList(delegate(ItemData i)
                {
                    return i.Id == id;
                });
                if(li != null && li.Count > 0)
                {
                    openConfirmPanel(li[0]);
                }
                playSE("se_node");
            }catch(Exception) { }
        }
    }

    /// <summary>
    /// Ignored while another dialog is held. The callback fills the panel or, if it has no
    /// ViewModel, closes it and clears confirmPanel.
    /// </summary>
    private void openConfirmPanel(ItemData item)
    {
        if (confirmPanel == null)
        {
            confirmPanel = Root.AddCommonItemInformationPanel("ItemInformationPanel", delegate (CommonPanel sPanel, NguiLayout.ViewModel vm)
            {
                if (sPanel != null)
                {
                    if (vm != null)
                    {
                        setLabel(vm, "Name", item.Name);

                        UiUtility.Icon(this, vm.GetTexture("Icon"), item.PictureName, AssetBundleManager.FileType.ItemTexture);

                        setLabel(vm, "Information", item.Description, true);

                        // The required time is taken from the hour and minute fields of the
                        // returned DateTime. For example, 05:30 displays as 5 hours 30 minutes,
                        // and the day part is not shown.
                        System.DateTime span = WorldData.IncubatorDatas.GetTimeNeeted(item.Id);
                        string time = string.Format(SystemText.LeftHourFormat.GetText(), span.Hour);
                        time += string.Format(SystemText.LeftMinuteFormat.GetText(), span.Minute);
                        time = string.Format(SystemText.RequirTimeFormat.GetText(), time);

                        setLabel(vm, "Count", time);

                        setLabel(vm, "Warning", SystemText.CultureConfirm.GetText());

                        setLabel(vm, "Left.Label", SystemText.No.GetText());

                        setLabel(vm, "Right.Label", SystemText.Yes.GetText());

                        UIButton center = vm.GetButton("Center");
                        if (center != null)
                        {
                            center.gameObject.SetActive(false);
                        }

                        vm.SetButton("Left", delegate ()
                        {
                            sPanel.Close("se_cancel");
                        });

                        vm.SetButton("Right", delegate ()
                        {
                            // Yes plants into the incubator selected on screen 1 before closing
                            // the dialog.
                            this.plant(item.Id);
                            sPanel.Close("se_ok");
                        });
                        return;
                    }
                    else
                    {
                        sPanel.Close();
                    }
                }
                confirmPanel = null;
            });
        }
    }

    /// <summary>
    /// Shows the harvest result using the same single-dialog guard as openConfirmPanel.
    /// </summary>
    private void openGetPanel(ItemData item)
    {
        if (confirmPanel == null)
        {
            confirmPanel = Root.AddCommonItemInformationPanel("ItemGetPanel", delegate (CommonPanel sPanel, NguiLayout.ViewModel vm)
            {
                if (sPanel != null)
                {
                    if (vm != null)
                    {
                        UiUtility.Icon(this, vm.GetTexture("Icon"), item.PictureName, AssetBundleManager.FileType.ItemTexture);

                        string s = string.Format(SystemText.ItemGetSingle.GetText(), item.Name);

                        setLabel(vm, "Information", s, true);

                        string c = string.Empty;
                        // A count suffix appears only for more than one item: 3 shows "×3", and 1
                        // shows nothing.
                        if (item.Count > 1)
                        {
                            c = "×" + item.Count.ToString();
                        }

                        setLabel(vm, "Count", c);

                        setLabel(vm, "Center.Label", SystemText.Close.GetText());

                        vm.SetButton("Center", delegate ()
                        {
                            sPanel.Close("se_ok");
                        });
                        return;
                    }
                    else
                    {
                        sPanel.Close();
                    }
                }
                confirmPanel = null;
            });
        }
    }

    /// <summary>
    /// Sets a label only if the key exists. With kinsoku set, the text is passed through
    /// GetKinsokuText for that label first.
    /// </summary>
    private void setLabel(NguiLayout.ViewModel vm, string key, string data, bool kinsoku = false)
    {
        UILabel l = vm.GetLabel(key);
        if (l != null)
        {
            l.text = (kinsoku) ? GetKinsokuText(l, data) : data;
        }
    }

    /// <summary>
    /// Final step of the run teardown, after screens and flags are released.
    /// </summary>
    private void _Close()
    {
        base.Close();
    }
}
