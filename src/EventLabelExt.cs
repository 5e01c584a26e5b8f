/*
 * Sorts ScheduleSystem.EventLabel values into three groups through extension methods. Each one is
 * a switch whose listed labels fall through to true, and any label not listed returns false. No
 * label appears in more than one group.
 */
using UnityEngine;

public static class EventLabelExt
{
	public static bool IsFightEvent(this ScheduleSystem.EventLabel self)
	{
		// Sixteen labels count as fight events: an open label, a close label and two numbered
		// labels for each of four event lines.
		switch( self )
		{
		case ScheduleSystem.EventLabel.OpenDDCup :
		case ScheduleSystem.EventLabel.CloseDDCup :
		case ScheduleSystem.EventLabel.DragonDropCup1 :
		case ScheduleSystem.EventLabel.DragonDropCup2 :
		case ScheduleSystem.EventLabel.OpenKnight:
		case ScheduleSystem.EventLabel.CloseKnight:
		case ScheduleSystem.EventLabel.KnightCup1:
		case ScheduleSystem.EventLabel.KnightCup2:
		case ScheduleSystem.EventLabel.OpenChoose:
		case ScheduleSystem.EventLabel.CloseChoose:
		case ScheduleSystem.EventLabel.ChooseCup1:
		case ScheduleSystem.EventLabel.ChooseCup2:
		case ScheduleSystem.EventLabel.OpenStrikersLeague:
		case ScheduleSystem.EventLabel.CloseStrikersLeague:
		case ScheduleSystem.EventLabel.StrikersLeague1:
		case ScheduleSystem.EventLabel.StrikersLeague2:
			return true;
		}
		return false;
	}

	public static bool IsNewYearEvent(this ScheduleSystem.EventLabel self)
	{
		// Only the four NewYear labels qualify here; the matching YearEnd labels are checked
		// separately below.
		switch( self )
		{
		case ScheduleSystem.EventLabel.KnightNewYear:
		case ScheduleSystem.EventLabel.StrikersNewYear:
		case ScheduleSystem.EventLabel.GunnerNewYear:
		case ScheduleSystem.EventLabel.FarmerNewYear:
			return true;
		}
		return false;
	}

	public static bool IsYearEndEvent(this ScheduleSystem.EventLabel self)
	{
		switch (self)
		{
		case ScheduleSystem.EventLabel.StrikersYearEnd:
		case ScheduleSystem.EventLabel.GunnerYearEnd:
		case ScheduleSystem.EventLabel.KnightYearEnd:
		case ScheduleSystem.EventLabel.FarmerYearEnd:
			return true;
		}
		return false;
	}

}
