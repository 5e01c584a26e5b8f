/*
 * A list row for one migrant character: Initialize stores the character and owning panel, fills
 * the info drawer and sets the title, and a click passes the row to the panel's SelectCell.
 */
using UnityEngine;

[RequireComponent(typeof(MigrantCharacterInfoDrawer))]
public class MigrantPasswordIssueListCell : AbstractListCell
{
    public UILabel TitleLabel;

    private MigrantPasswordIssueListPanel parentPanel;

    private MigrantData.MigrantCharacter character;

    public MigrantData.MigrantCharacter Character => this.character;

    public void Initialize(MigrantPasswordIssueListPanel parentPanel, MigrantData.MigrantCharacter mc, string title)
    {
        this.parentPanel = parentPanel;
        this.character = mc;
        MigrantCharacterInfoDrawer component = this.GetComponent<MigrantCharacterInfoDrawer>();
        if (component != null)
        {
            component.Initialize(mc);
        }
        if (this.TitleLabel != null)
        {
            this.TitleLabel.text = title;
        }
    }

    public override void OnClick()
    {
        base.OnClick();
        // Initialize must run first, since parentPanel is otherwise null.
        this.parentPanel.SelectCell(this);
    }
}
