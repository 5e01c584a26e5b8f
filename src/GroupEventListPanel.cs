/*
 * Shows the yearly events of one group. Initialize titles the panel with the group's name and
 * builds an ordered event list; that list depends on the group and on whether the current save
 * year is a DD-cup year. It then creates one GroupEventListCell per event. Tapping a cell leads to
 * SelectCell, which shows the event's description in an alert with a single close button. The
 * event list must exist before createCellList runs, since the cells are made from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupEventListPanel : AbstractListPanel
{
    private List<ScheduleSystem.EventLabel> events;

    //-------------------------------------------------------------------------

    public void Initialize(HumanData.Group group)
    {
        var title = HumanData.GetGroupName(group) + SystemTextExt.GetText(SystemText.EventList);

        // 共通パーツを追加.
        addCommonParts(title, true, true);

        base.initialize();

        // A fresh list is made on each call, so initializing again does not duplicate events.
        // Groups outside the switch keep it empty, and no cells are made for them.
        events = new List<ScheduleSystem.EventLabel>();
        
        // In a DD-cup year, Knights and Strikers see DragonDropCup1 in place of their own cup or
        // league. Gunners gain it only in that year and have no substitute in other years. For
        // example, Knights in a DD-cup year get KnightNewYear, DragonDropCup1, KnightYearEnd.
        switch (group)
        {
            case HumanData.Group.Knight:
                events.Add(ScheduleSystem.EventLabel.KnightNewYear);
                if (WorldData.SaveData.Today.IsDDCupYear)
                {
                    events.Add(ScheduleSystem.EventLabel.DragonDropCup1);
                }
                else
                {
                    events.Add(ScheduleSystem.EventLabel.KnightCup1);
                }
                events.Add(ScheduleSystem.EventLabel.KnightYearEnd);
                break;
            case HumanData.Group.Striker:
                events.Add(ScheduleSystem.EventLabel.StrikersNewYear);
                if (WorldData.SaveData.Today.IsDDCupYear)
                {
                    events.Add(ScheduleSystem.EventLabel.DragonDropCup1);
                }
                else
                {
                    events.Add(ScheduleSystem.EventLabel.StrikersLeague1);
                }
                events.Add(ScheduleSystem.EventLabel.StrikersYearEnd);
                break;
            case HumanData.Group.Gunner:
                events.Add(ScheduleSystem.EventLabel.GunnerNewYear);
                if (WorldData.SaveData.Today.IsDDCupYear)
                {
                    events.Add(ScheduleSystem.EventLabel.DragonDropCup1);
                }
                events.Add(ScheduleSystem.EventLabel.GunnerYearEnd);
                events.Add(ScheduleSystem.EventLabel.GunnerElection); //市長選挙.
                break;
            // Farmers and School ignore the cup year and always list the same entries: seven for
            // Farmers, three for School.
            case HumanData.Group.Farmer:
                events.Add(ScheduleSystem.EventLabel.FarmerNewYear);
                events.Add(ScheduleSystem.EventLabel.FarmerWheatCropBeg); //小麦収穫.
                events.Add(ScheduleSystem.EventLabel.FarmerFestival);
                events.Add(ScheduleSystem.EventLabel.StarDay); // 星降りの日.
                events.Add(ScheduleSystem.EventLabel.FarmerFruitCropBeg); //収穫のきおん日.
                events.Add(ScheduleSystem.EventLabel.FarmerWheatPlantBeg); //小麦の種まき.
                events.Add(ScheduleSystem.EventLabel.FarmerYearEnd);
                break;
            case HumanData.Group.School:
                events.Add(ScheduleSystem.EventLabel.Admission);
                events.Add(ScheduleSystem.EventLabel.School);
                events.Add(ScheduleSystem.EventLabel.Graduation);//卒業式.
                break;
        }

        createCellList();
    }

    //-------------------------------------------------------------------------

    protected override void createCellList()
    {
        if(events != null)
        {
            foreach(var ev in events)
            {
                GameObject parent = createCell();
                if(parent != null)
                {
                    GroupEventListCell cell = parent.GetComponent<GroupEventListCell>();
                    if(cell != null)
                    {
                        cell.Initialize(this, ev);
                    }
                }
            }
        }

        return;
    }

    //-------------------------------------------------------------------------

    public void SelectCell(GroupEventListCell cell)
    {
        // イベント
        var title = cell.Title;
        var desc = cell.Description;
        // The description becomes the alert body and the title its heading. The close button calls
        // alertCloseButtonClick on this panel's game object.
        Root.AddAlertPanel(AbstractRoot.AlertType.Normal, desc, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Close), this.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green), title, true);
    }
}
