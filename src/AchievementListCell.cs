/// <summary>
/// One row of the achievement list, holding up to four drawers that each show one kind from the
/// array given to Initialize; each icon button plays a sound and passes its slot's kind to the
/// parent panel's SelectCell.
/// </summary>
public class AchievementListCell : AbstractListCell
{
    public const int LineIconNum = 4;

    public AchievementInfoDrawer[] Drawers = new AchievementInfoDrawer[4];

    private AchievementListPanel parentPanel;

    private AchievementData.Kind[] kinds;

    /// <summary>
    /// Returns Kind.None for an offset outside the array, e.g. offset 3 in a row of two kinds.
    /// Initialize must run first, since kinds starts null.
    /// </summary>
    public AchievementData.Kind getKind(int ofs)
    {
        if (ofs >= 0 && ofs < this.kinds.Length)
        {
            return this.kinds[ofs];
        }
        return AchievementData.Kind.None;
    }

    public void Initialize(AchievementListPanel parentPanel, AchievementData.Kind[] kinds)
    {
        this.parentPanel = parentPanel;
        this.kinds = kinds;
        for (int i = 0; i < this.Drawers.Length; i++)
        {
            AchievementInfoDrawer achievementInfoDrawer = this.Drawers[i];
            // Drawers past the end of kinds are not reset and keep whatever they showed before.
            if (achievementInfoDrawer != null && i < kinds.Length)
            {
                achievementInfoDrawer.Initialize(kinds[i]);
            }
        }
    }

    public void Icon1ButtonClick()
    {
        this.playSE("se_ok");
        this.parentPanel.SelectCell(this.getKind(0));
    }

    public void Icon2ButtonClick()
    {
        this.playSE("se_ok");
        this.parentPanel.SelectCell(this.getKind(1));
    }

    public void Icon3ButtonClick()
    {
        this.playSE("se_ok");
        this.parentPanel.SelectCell(this.getKind(2));
    }

    public void Icon4ButtonClick()
    {
        this.playSE("se_ok");
        this.parentPanel.SelectCell(this.getKind(3));
    }
}
