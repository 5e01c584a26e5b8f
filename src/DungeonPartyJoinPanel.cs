/*
 * Lists waiting parties in the current area that the player can join, and handles joining one.
 * Choosing a party, by hand or automatically, collects its active members plus the player and
 * opens the parent's confirm panel. StartDungeon then commits the chosen party and hands it to the
 * controller. When the player arrived with a dungeon leader, Update checks about once a second for
 * a waiting party led by that leader and joins it automatically. Auto-join pauses whenever a
 * confirm or profile panel is opened, and resumes once the parent's confirm panel is not showing.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class DungeonPartyJoinPanel : AbstractListPanel
{
    private DungeonController controller { get { return DungeonController.Instance; } }

    #region 編集用フィールド・・・
    /// <summary>
    /// 親パネル.
    /// </summary>
    public DungeonPartyPanel ParentPanel;
    #endregion
    #region フィールド・・・
    private List<PartyManager.PartyData> partys; //!< パーティリスト.
    /// <summary>
    /// Party picked by JoinMember; StartDungeon commits it, and Update uses it to tell whether the
    /// player has already joined.
    /// </summary>
    private PartyManager.PartyData joinParty;
    /// <summary>
    /// Seconds between automatic join checks; Update adds Time.deltaTime and checks once the sum
    /// passes this value.
    /// </summary>
    private const float WaitTime = 1f;
    private float waitTimer;
    /// <summary>
    /// Captured in OnEnable from the player data, so changes while the panel stays enabled are not
    /// seen.
    /// </summary>
    private bool isArrivedWith;
    /// <summary>自動追加処理が有効か.</summary>
    private bool autoAddEnable = true;
    #endregion

    //--------------------------------------------------------------------------
    // MonoBehaviourから継承されたメソッド・・・

    //! アクティブ化直後に呼ばれる処理.
    void OnEnable()
    {
        // The first enable reads the parties and builds the cells. Later enables call
        // RefleshCellList without calling initialize again, so partys keeps the list read on the
        // first enable.
        if (!this.isInitialize)
        {
            this.initialize();
            this.createCellList();
        }
        else
        {
            this.RefleshCellList();
        }
        // Each enable turns auto-join back on and restarts its timer.
        this.autoAddEnable = true;
        this.waitTimer = 0f;
        this.isArrivedWith = WorldData.PlayerData.IsArrivedWithDungeon;
        this.setNoCellLabelText(SystemText.DungeonPartyJoinNoCell.GetText());
    }


    private void Update()
    {
        if( !this.isArrivedWith)
        {
            return;
        }

        if (this.autoAddEnable)
        {
            this.waitTimer += Time.deltaTime;
            if (this.waitTimer > WaitTime)
            {
                this.waitTimer = 0f;
                var player = WorldData.PlayerData;
                if (player.IsDungeonMember)
                {

                    // Skips the check when the player has no dungeon leader or there are no
                    // waiting parties. It also returns early when the player already sits in a
                    // joined party led by that leader.
                    if (player.DungeonLeader != null && this.partys != null && this.partys.Count > 0)
                    {
                        // プレイヤーがリーダーのパーティに既に参加していたら何もしない.
                        if (this.joinParty != null &&
                            this.joinParty.Leader != null &&
                            this.joinParty.Leader.ManId == player.DungeonLeader.ManId &&
                            this.joinParty.ActiveMember.FindIndex(j => j.Who == player.ManId) >= 0)
                        {
                            return;
                        }

                        // 待機しているパーティのリーダーがプレイヤーのリーダーであったら自動で参加.
                        foreach (var party in this.partys)
                        {
                            // Joins the first waiting party whose leader matches. JoinMember turns
                            // auto-join off, so this fires once until auto-join is re-enabled.
                            if (party.Leader != null && party.Leader.ManId == player.DungeonLeader.ManId)
                            {
                                JoinMember(party);
                                break;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // While paused, auto-join resumes on the first frame the parent's confirm panel is not
            // showing; the timer keeps its value.
            if (!this.ParentPanel.IsShowConfirmPanel)
            {
                this.autoAddEnable = true;
            }
        }
    }


    #region 公開メソッド・・・
    /// <summary>
    /// 初期化.
    /// </summary>
    protected override void initialize()
    {
        // Waiting parties are read for the controller's current area.
        this.partys = WorldData.GetDungeonWaitParty(this.controller.CurrentArea);

        this.setNoCellLabelText(SystemText.DungeonPartyJoinNoCell.GetText());

        this.IsInitializedDepth = true;

        base.initialize();
    }

    protected override void addMaskCollider()
    {
    }

    /// <summary>
    /// セルリストの生成.
    /// </summary>
    protected override void createCellList()
    {
        // Only parties that are not empty and have fewer than three active members get a cell; the
        // no-cell label is updated afterwards.
        if (this.partys != null && this.partys.Count > 0)
        {
            foreach (var party in this.partys)
            {
                // 空以外かつ、メンバーが最大以上でないパーティの場合セルを生成する
                if (!party.IsEmpty && party.ActiveMemberCount < 3)
                {
                    this.createCell(party);
                }
            }
        }

        this.updateNoCellLabel();
    }

    /// <summary>
    /// セルの生成.
    /// </summary>
    /// <param name="party"></param>
    private void createCell(PartyManager.PartyData party)
    {
        var cellObject = this.createCell();
        if (cellObject != null)
        {
            // セル初期化.
            var joinCell = cellObject.GetComponentInChildren<DungeonPartyJoinListCell>();
            if (joinCell != null)
            {
                joinCell.Initialize(this, party);
            }
        }
    }

    public void OpenProfilePanel(AnimalData data)
    {
        // Pauses auto-join; the else branch in Update decides when it resumes.
        this.autoAddEnable = false;
        this.ParentPanel.OpenProfilePanel(data);
    }

    public void JoinMember(PartyManager.PartyData party)
    {
        this.joinParty = party;
        var data = new System.Collections.Generic.List<AnimalData>();
        foreach (var member in party.ActiveMember)
        {
            data.Add(member.GetData);
        }
        // The player is appended last, after the party's active members, and auto-join is paused
        // while the confirm panel is open.
        data.Add(WorldData.PlayerData);
        this.autoAddEnable = false;
        this.ParentPanel.OpenConfirmPanel(data.ToArray());
    }

    public bool StartDungeon()
    {
        // Returns false when no party was chosen through JoinMember.
        if (joinParty != null)
        {
            // Adds the player and starts exploring before the party list is marked changed and the
            // PC is saved; only then does the controller start the dungeon with that party.
            joinParty.AddMember(WorldData.PlayerData);
            joinParty.StartExplore();

            WorldData.DungeonPartys.IsChanged = true;

            WorldData.SetDisableSimleSavePC();
            WorldData.SavePC(true, false);

            this.controller.StartDungeon(joinParty);

            return true;
        }
        return false;
    }
    #endregion
}
