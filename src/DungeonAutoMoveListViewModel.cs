/*
 * List view model that creates one auto-move cell for each dungeon in its serialized Category,
 * then shows a message when moving is blocked. Initialize builds the cells. Start, OnEnable and
 * the end of cell creation reset the scroll position. OnDestroy stops coroutines and destroys the
 * cells.
 */
using UnityEngine;

public class DungeonAutoMoveListViewModel : AbstractListViewModel
{
    /// <summary>
    /// Chooses which areas are listed through MasterDungeon.GetCategoryAreas.
    /// </summary>
    [SerializeField]
    private MasterDungeon.Categories Category;
    /// <summary>
    /// Optional; when null, no message is set. When it is set, MessageLabel is written without a
    /// null check.
    /// </summary>
    [SerializeField]
    private GameObject MessageObject;
    [SerializeField]
    private UILabel MessageLabel;

    public override void Initialize(IModel panel)
    {
        base.Initialize(panel);

        this.createMoveCells();
    }

    private void Start()
    {
        this.resetPositionCoroutine();
    }

    private void OnDestroy()
    {
        // StopAllCoroutines halts every coroutine on this behaviour before the cell list is
        // destroyed.
        base.StopAllCoroutines();
        this.destroyCellList();
    }

    private void OnEnable()
    {
        this.resetScrollViewPosition();
    }

    private void createMoveCells()
    {
        AreaName[] areas = MasterDungeon.GetCategoryAreas(this.Category);
        foreach (AreaName area in areas)
        {
            MasterDungeon dungeon = Master.GetDungeonRecord(area);
            // Areas without a dungeon record are skipped, so there can be fewer rows than areas.
            if (dungeon != null)
            {
                this.createDungeonCell(dungeon);
            }
        }

        // Runs after all cells exist, so the reset covers the full list.
        this.resetPositionCoroutine();

        if (this.MessageObject != null)
        {
            var ph = WorldData.PlayerData;
            // Checks run in priority order: midnight, then restraint or dead view, then a schedule
            // reservation. Only the first match decides the message.
            if (WorldData.SaveData.Today.IsMidNight)
            {
                this.MessageObject.SetActive(true);
                this.MessageLabel.text = SystemTextExt.GetText(SystemText.DungeonCancelNight);
            }
            else if (WorldData.PlayerData.IsHomeRestraint || WorldData.PlayerData.IsDeadViewPC)
            {
                // Under restraint or dead view a message appears only for a baby or a critical
                // condition. Any other cause hides it, while the cells still hide their Go
                // buttons.
                if (ph.IsHaveBaby)
                {
                    this.MessageObject.SetActive(true);
                    this.MessageLabel.text = SystemTextExt.GetText(SystemText.BornNoMov);
                }
                else if (ph.IsCriticalCondition)
                {
                    this.MessageObject.SetActive(true);
                    this.MessageLabel.text = SystemTextExt.GetText(SystemText.DailyCriticalNoMove);
                }
                else
                {
                    this.MessageObject.SetActive(false);
                }
            }
            else if (GameSystem.Instance.ScheduleManager.TestReserve(ph, AreaName.unknown))
            {
                this.MessageObject.SetActive(true);
                this.MessageLabel.text = SystemTextExt.GetText(SystemText.DungeonCancelEnter);
            }
            else
            {
                this.MessageObject.SetActive(false);
            }
        }
    }

    private void createDungeonCell(MasterDungeon dungeon)
    {
        GameObject cell = this.createCell();
        if (cell != null)
        {
            DungeonAutoMoveListCellView cellView = cell.GetComponent<DungeonAutoMoveListCellView>();
            if (cellView != null)
            {
                // The base class's panel is passed as the cell's parent, and GoButtonClick writes
                // the chosen area to it.
                cellView.Initialize(this.panel, dungeon);
            }
        }
    }
}
