/*
 * Lists reserved weddings. Initialize pauses all animals in Etc mode, stores the optional close
 * callback and builds the cells at once. Close always resumes Etc mode, and Start plays the
 * window-open sound.
 */
using UnityEngine;

/// <summary>
/// 結婚式のリスト
/// </summary>
public class WeddingReservationPanel : AbstractListPanel
{
    private void Start()
    {
        this.playSE("se_winopen");
    }

    // Use this for initialization
    public void Initialize(AbstractPanel.CloseDelegate closeDelegate = null)
    {
        WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
        this.closeDelegate = closeDelegate;
        this.addCommonParts(SystemTextExt.GetText(SystemText.TitleWeddingReservation), true, true);
        this.initialize();
        this.createCellList();
    }

    public override void Close()
    {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
        base.Close();
    }

    protected override  void createCellList()
    {
        var reserved = WorldData.WeddingSchedules.ReservedList;

        // A null or empty reserved list creates no cells; otherwise one cell is created for each
        // reservation, in list order.
        if (reserved != null && reserved.Count > 0)
        {
            foreach (WeddingData.Info info in reserved)
            {
                GameObject cellObject = this.createCell();
                if (cellObject != null)
                {
                    WeddingReservationCell cell = cellObject.GetComponent<WeddingReservationCell>();
                    if (cell != null)
                    {
                        cell.Initialize(info);
                    }
                }
            }
        }
    }
}
