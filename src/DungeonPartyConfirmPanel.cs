/*
 * Presents the proposed party before a dungeon starts and lets the player confirm it. It fills up
 * to four cells from the member array, shows the skip cost reported by the parent
 * DungeonPartyPanel, and sets the message by whether the parent says the dungeon can start. Start
 * either confirms through the parent and closes, or opens the skip item list, whose close callback
 * refreshes the message.
 */
using UnityEngine;

public class DungeonPartyConfirmPanel : AbstractPanel
{
    #region 編集用フィールド・・・
    // 確認セルのリスト.
    [SerializeField]
    public DungeonPartyConfirmCell[] ConfirmPartyCells = new DungeonPartyConfirmCell[4];
    // 説明ラベル.
    [SerializeField]
    public UILabel DescriptionLabel;
    // スキップメッセージラベル.
    [SerializeField]
    public UILabel MessageLabel;

    #endregion


    #region フィールド・・・
    protected DungeonPartyPanel parentPanel;
    /// <summary>
    /// Stays null until Initialize, which makes RefleshWeaponInfo do nothing before then.
    /// </summary>
    protected AnimalData[] members;

    #endregion

    /// <summary>
    /// Only active cells are refreshed; cells hidden for empty slots are left alone.
    /// </summary>
    public void RefleshWeaponInfo()
    {
        if (this.members != null)
        {
            for (int jj = 0; jj < ConfirmPartyCells.Length; jj++)
            {
                var cell = ConfirmPartyCells[jj];
                if (cell != null && cell.gameObject.activeSelf)
                {
                    cell.RefleshWeaponInfo();
                }
            }
        }
    }


    public virtual void Initialize(DungeonPartyPanel parentPanel, AnimalData[] members)
    {
        this.initialize();

        this.parentPanel = parentPanel;

        this.members = members;

        // Cell i is shown only if members has a non-null entry at i; members beyond the cell array
        // are not shown. Example: three members show the first three cells and hide the fourth.
        for (int ii = 0; ii < this.ConfirmPartyCells.Length; ii++)
        {
            var confirmCell = this.ConfirmPartyCells[ii];
            bool display = (members.Length > ii && members[ii] != null);
            if (display)
            {
                confirmCell.Initialize(this, members[ii]);
            }
            confirmCell.gameObject.SetActive(display);
        }

        if (DescriptionLabel != null)
        {
            string text;
            // A cost of zero or less clears the description; a positive cost is formatted into the
            // skip description text.
            int useSkipCost = this.parentPanel.StartDungeonCost;
            if (useSkipCost > 0)
            {
                text = string.Format(SystemText.DungeonPartyUseSkipDescription.GetText(), useSkipCost);
            }
            else
            {
                text = null;
            }
            DescriptionLabel.text = text;
        }

        this.refleshMessageLabel();
    }

    private void refleshMessageLabel()
    {
        if (this.MessageLabel != null)
        {
            string text;
            Color color;
            if (parentPanel.IsCanStartDungeon)
            {
                text = SystemText.DungeonPartyComfirm.GetText();
                color = AbstractRoot.DefaultTextColor;
            }
            else
            {
                // The warning text is prefixed with a color hex code, and the label color is also
                // set to the warning color.
                text = AbstractRoot.WarningTextColorHex + SystemText.DungeonPartyUseSkipShortage.GetText();
                color = AbstractRoot.WarningTextColor;
            }
            this.MessageLabel.text = text;
            this.MessageLabel.color = color;
        }

    }

    public void OpenProfilePanel(AnimalData data)
    {
        this.parentPanel.OpenProfilePanel(data);
    }

    public void StartButtonClick()
    {
        this.playSE("se_ok");
        // Starting requires IsCanStartDungeon. Otherwise the skip item list opens and this panel
        // stays up, so the message can update after the list closes.
        if (this.parentPanel.IsCanStartDungeon)
        {
            this.parentPanel.ConfirmStartButtonClick();
            Close();
        }
        else
        {
            this.Root.AddSkipItemListPanel(this.skipListClosed);
        }
    }

    // スキップアイテムリスト終了時の呼び出し.
    private void skipListClosed()
    {
        this.refleshMessageLabel();
    }
}
