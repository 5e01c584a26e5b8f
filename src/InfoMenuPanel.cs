/*
 * Builds the information menu. Initialize pauses all animals unless a menu is already open, adds
 * the common title parts, and sets the unread-mail badge and the serial-code, collaboration and
 * broken-panel-check buttons from world state. Most button handlers open another panel through
 * Root and play the OK sound. The gift box handler passes a callback that refreshes the mail badge
 * when the mail panel closes. Close resumes the animals only if this panel paused them.
 */
using UnityEngine;

/// <summary>
/// 攻略ガイド
/// お問い合わせ
/// シリアル番号入力
/// 
/// デバッグ機能
/// </summary>
public class InfoMenuPanel : AbstractPanel
{
    public GameObject NewMailObject;

    /// <summary>
    /// True only when Initialize did the menu pause itself; if a menu was already open, that menu
    /// owns the pause, so Close must not resume it.
    /// </summary>
    bool isMenuPauseStart = false;

    public GameObject SerialCodeInput = null;
    public GameObject CheckBrokenPanelButton = null;
    public GameObject CollaborationButton = null;

    /// <summary>
    /// パネルを破壊してしまった場合、このボタンでチェック可能
    /// </summary>
    private bool isActiveCheckBrokenPanelButton
    {
        get
        {
            // Debug builds and staff accounts both qualify; both the button's visibility and its
            // click handler check this.
            return GameSystem.Instance.IsDebugMode || WorldData.IsAccountStaff;
        }
    }

    // Use this for initialization
    public void Initialize()
    {
        if (!WorldData.IsMenu)
        {
            WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
            this.isMenuPauseStart = true;
        }

        this.addCommonParts(SystemTextExt.GetText(SystemText.TitleInfoMenu), true, true);
        this.initialize();

        this.refleshNewMail();

        // The serial code entry is hidden while the world is pending, and its click handler
        // repeats that check.
        if(this.SerialCodeInput != null)
        {
            this.SerialCodeInput.SetActive(!WorldData.IsPending);
        }

        if(this.CollaborationButton != null)
        {
            // Starts hidden. A pending world or a missing CollaborationLanguage component keeps
            // the button off; otherwise that component's IsEnable decides.
            bool isActive = false;
            
            if (WorldData.IsPending)
            {
            }
            else{
                var collLang = this.CollaborationButton.GetComponent<CollaborationLanguage>();
                if(collLang != null)
                {
                    isActive = collLang.IsEnable;
                }
            }

            this.CollaborationButton.SetActive(isActive);
        }

        if(this.CheckBrokenPanelButton != null)
        {
            this.CheckBrokenPanelButton.SetActive(this.isActiveCheckBrokenPanelButton);
        }
    }
        
    private void showAdsFinished()
    {
    }

    private void showAdsAborted()
    {
    }


    private void refleshNewMail()
    {
        if (this.NewMailObject != null)
        {
            this.NewMailObject.SetActive(User.IsUnreadMail());
        }
    }

    public override void Close()
    {
        if (this.isMenuPauseStart)
        {
            WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
        }
    
        base.Close();
    }

	public void WhatsNewButtonClick()
	{
        this.Root.AddWebPanel(GameSystem.URLType.WhatsNew, null);
        this.playSE("se_ok");
	}

	public void GiftBoxButtonClick()
	{
        this.Root.AddMailPanel(this.giftBoxClosed);
        this.playSE("se_ok");
	}

    /// <summary>
    /// Runs when the mail panel closes, because mail may have been read or received there.
    /// </summary>
    private void giftBoxClosed()
    {
        this.refleshNewMail();
    }

	public void ContactButtonClick()
	{
        this.Root.AddWebPanel(GameSystem.URLType.Contact, null);
        this.playSE("se_ok");
	}

	public void GuideButtonClick()
	{
        this.Root.AddGuideListPanel();
        this.playSE("se_ok");
	}

	public void SerialCodeInputButtonClick()
	{
        if(!WorldData.IsPending)
        {
            this.Root.AddSerialCodeInputPanel();
            this.playSE("se_ok");
        }
	}

	public void BoardMenuOpenButtonClick()
	{
        this.Root.AddBoardMenuPanel();
        this.playSE("se_ok");
	}

	public void CheckBrokenPanelButtonClick()
	{
        // The isNowLoading check keeps a second tap from starting an overlapping scan.
        if(this.isActiveCheckBrokenPanelButton && !this.isNowLoading)
        {
            this.addNowLoadingPanel();
            // Invoke defers the scan by 0.01 s, so the loading panel added just before it can
            // appear before the blocking load-and-instantiate pass begins.
            this.Invoke("checkBrokenPanel",0.01f);
        }
	}

    private void checkBrokenPanel()
    {
        int brokenCount = 0;
        string brokenNames = string.Empty;

        var panelObjs = Resources.LoadAll("Prefab/Panel");

        if(panelObjs != null)
        {
            for(int i=0;i<panelObjs.Length;i++)
            {
                var panelObj = panelObjs[i];

                // A null entry is counted as broken but has no name to list, so only entries that
                // fail to instantiate add their name.
                if(panelObj == null)
                {
                    brokenCount++;
                }
                else{
                    var panel = Instantiate(panelObj) as GameObject;
                    if(panel != null)
                    {
                        // Each instance exists only to prove that its prefab builds, so it is
                        // destroyed at once.
                        Destroy(panel);
                    }
                    else{
                        brokenCount++;

                        if(!string.IsNullOrEmpty(brokenNames))
                        {
                            brokenNames += ",";
                        }

                        brokenNames += panelObj.name;
                    }
                }
            }
        }

        // Example: 40 loaded prefabs, two of which fail to instantiate as A and B, give a total of
        // 40, a broken count of 2 and the list A,B.
        string text = string.Format("{0}個のパネルのうち{1}個のパネルが壊れていました\n{2}",panelObjs.Length,brokenCount,brokenNames);
        this.Root.AddAlertPanel(AbstractRoot.AlertType.Large,text,
            new AlertPanel.ButtonParam("OK"),null);

        this.removeNowLoadingPanel();
    }
}
