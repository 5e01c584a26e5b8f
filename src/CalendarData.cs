/*
 * Builds the list of calendar entries the player sees and the names shown for special days.
 * ListCalendars walks every scheduled event over the rest of the current year and all of the next,
 * keeps the days that apply to the player's company, fights, family or area, and wraps each in a
 * CalendarInfo. It then appends built entries for lover dates today and tomorrow, an expected
 * birth, birthdays in the home area and the wedding anniversary, each made from a space-separated
 * field array. CalendarInfo hands display data to its ScheduleData and to the ScheduleManager. A
 * new list is built from WorldData and GameSystem state on every read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public static class CalendarData
{
    /// <summary>
    /// One calendar row: a year and day, the ScheduleData it came from, and the people involved,
    /// used for icon, title, sort order, time and description.
    /// </summary>
    public class CalendarInfo
    {
        private int year;
        private int day;
        /// <summary>
        /// Source schedule; area, label, category, hour and koku are all read from it.
        /// </summary>
        private ScheduleData orgSchedule;
        /// <summary>
        /// People named by the entry; may be null, and only the first one is put into description
        /// text.
        /// </summary>
        private List<HumanData> listWho;
        public CalendarInfo(int yy, int dd, ScheduleData sd, List<HumanData> list)
        {
            year          = yy;
            day           = dd;
            orgSchedule   = sd;
            listWho       = list;
        }
        /// <summary>
        /// Wraps a single person ID; an ID of 0 or one FindHuman does not resolve leaves listWho
        /// null, so Description falls back to the plain event Name.
        /// </summary>
        public CalendarInfo(int yy, int dd, ScheduleData sd, uint who)
        {
            year          = yy;
            day           = dd;
            orgSchedule   = sd;
            listWho       = null;
            if (who != 0) {
                HumanData  man = WorldData.Companys.FindHuman(who);
                if (man != null) {
                    listWho = new List<HumanData>();
                    listWho.Add(man);
                }
            }
        }
        public string IconName
        {
            get {
                return GameSystem.Instance.ScheduleManager.GetIcon(Label);
            }
        }
        public int Year
        {
            get {
                return year;
            }
        }
        public int Day
        {
            get {
                return day;
            }
        }
        public AreaName Area
        {
            get {
                return orgSchedule.GetArea;
            }
        }
        public ScheduleSystem.EventLabel Label
        {
            get { 
                return orgSchedule.GetLabel; 
            }
        }
        public string Name
        {
            get {
                return GameSystem.Instance.ScheduleManager.GetTitle(Label);
            }
        }
        /// <summary>
        /// True when you2 is not the one officiating the event: cup labels need you2 to be neither
        /// temple priest, ChooseCup and StrikersLeague need the matching judge to exist and differ
        /// from you2, marriage labels always pass, and a null you2 or any other label gives false.
        /// </summary>
        private bool testPairMatch(HumanData you2)
        {
            if (you2 != null) {
                switch (Label) {
                case ScheduleSystem.EventLabel.KnightCup1:
                case ScheduleSystem.EventLabel.KnightCup2:
                    if (WorldData.Companys.Temples.WhoPriestMaster != you2.ManId && 
									WorldData.Companys.Temples.WhoPriestSlave != you2.ManId) {
                        return true;
                    }
                    break;
                
                case ScheduleSystem.EventLabel.ChooseCup1:
                case ScheduleSystem.EventLabel.ChooseCup2:
                    HumanData judge1 = WorldData.GetJudgeB;
                    if (judge1 != null && judge1.ManId != you2.ManId) {
                        return true;
                    }
                    break;

                case ScheduleSystem.EventLabel.MarriagePartA:
                case ScheduleSystem.EventLabel.MarriagePartB:
                    return true;

                case ScheduleSystem.EventLabel.DragonDropCup1:
                case ScheduleSystem.EventLabel.DragonDropCup2:
                    if (WorldData.Companys.Temples.WhoPriestMaster != you2.ManId && 
									WorldData.Companys.Temples.WhoPriestSlave != you2.ManId) {
                        return true;
                    }
                    break;

                case ScheduleSystem.EventLabel.StrikersLeague1:
                case ScheduleSystem.EventLabel.StrikersLeague2:
                    HumanData judge2 = WorldData.GetJudgeC;
                    if (judge2 != null && judge2.ManId != you2.ManId) {
                        return true;
                    }
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// Only Personal, Family and Public entries that have at least one person get a
        /// person-specific text; every other case shows the event title.
        /// </summary>
        public string Description
        {
            get {
                if (orgSchedule.Category == ScheduleData.Display.Personal ||
                    orgSchedule.Category == ScheduleData.Display.Family ||
                    orgSchedule.Category == ScheduleData.Display.Public) {
                    // This check guards addNameDescription, which reads listWho[0] with no check
                    // of its own.
                    if (listWho != null && listWho.Count > 0) {
                        switch (Label) {
                        case ScheduleSystem.EventLabel.MarriagePartA:
                            // A wedding looks at up to two people, so it shows the plain title
                            // when either partner is the player.
                            return makeDescription(2);
                        
                        case ScheduleSystem.EventLabel.Funeral:
                        case ScheduleSystem.EventLabel.Born:
                        case ScheduleSystem.EventLabel.Birthday:
                        case ScheduleSystem.EventLabel.WeddingAniv:
                            return makeDescription(1);
                            
                        case ScheduleSystem.EventLabel.LoverDate:
                            // Lover dates always name the partner with the first format and skip
                            // the player check.
                            return addNameDescription(SystemTextExt.GetText(SystemText.CalendarDescriptionFormat1));
                        }
                    }
                }
                return Name;
            }
        }
        /// <summary>
        /// Caps limit at the list size, then shows the plain title if any of the first limit people
        /// is the player, else names the first person with the second format. For example limit 2
        /// with a one-person list checks index 0 only.
        /// </summary>
        private string makeDescription(int limit)
        {
            if (listWho.Count < limit) {
                limit = listWho.Count;
            }
            for (int i = 0; i < limit; i++) {
                HumanData man = listWho[i];
                if (man != null && man.IsPlayer) {
                    return Name;
                }
            }
            return addNameDescription(SystemTextExt.GetText(SystemText.CalendarDescriptionFormat2));
        }
        private string addNameDescription(string form)
        {
            // Placeholder {0} gets the first person's name and {1} the event title.
            return string.Format(form, listWho[0].Name, Name);
        }
        /// <summary>
        /// Parses the icon name as an iconLevel member so calendar rows can be ordered by icon
        /// type. For example "ico_battle" gives 1; an empty or unknown icon gives 999, so such rows
        /// sort after every listed icon.
        /// </summary>
        public int IconSortLevel
        {
            get {
                string icon = GameSystem.Instance.ScheduleManager.GetIcon(Label);
                if (!string.IsNullOrEmpty(icon)) {
                    try {
                        iconLevel value = EnumUtility.Parse<iconLevel>(icon);
                        return (int)value;
                    }
                    catch {}
                }
                return 999;
            }
        }
        /// <summary>
        /// Member names must match the icon strings exactly, and their values set the sort order,
        /// lower first.
        /// </summary>
        private enum iconLevel
        {
            ico_elect    = 0,
            ico_battle   = 1,
            ico_job      = 2,
            ico_funeral  = 3,
            ico_marriage = 4,
            ico_birth    = 5,
            ico_school   = 6,
            ico_date     = 7,
            ico_cake     = 8,
            ico_general  = 9,
        }
        /// <summary>
        /// Hour.Limit stands for a row that has no schedule.
        /// </summary>
        public GameDate.Hour Hour
        {
            get {
                if (orgSchedule != null) {
                    return orgSchedule.GetHour();
                }
                return GameDate.Hour.Limit;
            }
        }
        /// <summary>
        /// Returns null when there is no schedule; otherwise the text comes from
        /// GameDate.HourKokuString for the schedule's hour and koku.
        /// </summary>
        public string GetStrTime()
        {
            if (orgSchedule != null) {
                GameDate.Hour hour = orgSchedule.GetHour();
                GameDate.Koku koku = orgSchedule.GetKoku();
                return GameDate.HourKokuString(hour, koku);
            }
            return null;
        }
    }

    /// <summary>
    /// Returns null when the schedule manager has no event list.
    /// </summary>
    public static List<CalendarInfo> ListCalendars
    {
        get {
            List<ScheduleData>   list = GameSystem.Instance.ScheduleManager.ListEventsAll;
            if (list != null) {
                List<CalendarInfo> view = new List<CalendarInfo>();
                GameDate           date = WorldData.SaveData.Today;
                int                cYear = date.ValueYear;
                int                cDay  = date.ValueDay;
                int                max   = GameDate.LimitDay;
                HumanData          player = WorldData.PlayerData;

                foreach (ScheduleData sd in list) {
                    int minDay, year;
                    // The current year is tried first, from today onward; only events that do not
                    // match it are tried for next year, from day 0. An event matching both appears
                    // once, in the current year.
                    if (sd.TestCalendarYear(cYear)) {
                        minDay = cDay;
                        year   = cYear;
                    }
                    else if (sd.TestCalendarYear(cYear + 1)) {
                        minDay = 0;
                        year   = cYear + 1;
                    }
                    else {
                        continue;
                    }
                    // Days run up to but not including GameDate.LimitDay. For example, on day 12
                    // an event for this year tests days 12 to LimitDay - 1.
                    for (int i = minDay; i < max; i++) {
                        if (sd.TestCalendarDay(i)) {
                            // Inside this switch, continue skips the day and goes to the next i,
                            // while break leaves the switch and reaches the generic Add below; a
                            // category with no case here also reaches that Add.
                            switch (sd.Category) {
                            case ScheduleData.Display.None:
                                continue;

                            // Public events never reach the generic Add: they are added here with
                            // the people from TestEnvironment, or not at all.
                            case ScheduleData.Display.Public:
                                switch (sd.GetLabel) {
                                case ScheduleSystem.EventLabel.Coronation:
                                    // A coronation is kept only for today and only while it is
                                    // morning; after that it still needs people from
                                    // TestEnvironment.
                                    if (i != cDay || !WorldData.SaveData.Today.IsMorning) {
                                        continue;
                                    }
                                    break;
                                
                                case ScheduleSystem.EventLabel.Festival1:
                                    // Festival1 is added with no people, so its description is
                                    // always the title.
                                    view.Add(new CalendarInfo(year, i, sd, (List<HumanData>)null));
                                    continue;
                                }

                                var list2 = sd.TestEnvironment(year, i);
                                if (list2 != null && list2.Count > 0) {
                                    view.Add(new CalendarInfo(year, i, sd, list2));
                                }

                                continue;

                            case ScheduleData.Display.Personal:
                                // Personal events are shown only in the current year, and only
                                // fight events in which the player fights or officiates on that
                                // day.
                                if (year == cYear) {
                                    switch (sd.GetLabel) {
                                    case ScheduleSystem.EventLabel.OpenKnight:
                                    case ScheduleSystem.EventLabel.KnightCup1:
                                        // Kept when the player is among that day's chivalric pair
                                        // fighters, or else is the temple priest master.
                                        if (testFightSchedule(WorldData.Companys.Knights.GetPairFighter(
                                                                  CompanyKnight.Category.Chivalric, i))) {
                                            break;
                                        }
                                        else if (testFightSchedule(WorldData.Companys.Temples.GetPriestMaster)) {
                                            break;
                                        }

                                        continue;

                                    case ScheduleSystem.EventLabel.OpenChoose:
                                    case ScheduleSystem.EventLabel.ChooseCup1:
                                        if (testFightSchedule(WorldData.Companys.Knights.GetPairFighter(
                                                                  CompanyKnight.Category.Choose, i))) {
                                            break;
                                        }
                                        else if (testFightSchedule(WorldData.ViewJudgeB(i))) {
                                            break;
                                        }

                                        continue;

                                    case ScheduleSystem.EventLabel.OpenStrikersLeague:
                                    case ScheduleSystem.EventLabel.StrikersLeague1:
                                        if (testFightSchedule(WorldData.Companys.Strikers.GetPairFighter(i))) {
                                            break;
                                        }
                                        else if (testFightSchedule(WorldData.ViewJudgeC(i))) {
                                            break;
                                        }

                                        continue;

                                    case ScheduleSystem.EventLabel.DragonDropCup1:
                                        if (testFightSchedule(WorldData.Companys.DDCup.GetPairFighter(i))) {
                                            break;
                                        }
                                        else if (testFightSchedule(WorldData.Companys.Temples.GetPriestMaster)) {
                                            break;
                                        }

                                        continue;

                                    default:
                                        continue;
                                    }
                                }
                                else {
                                    continue;
                                }
                                break;

                            // Family events add their own entries, carrying a person, and always
                            // continue, so they never reach the generic Add.
                            case ScheduleData.Display.Family:
                            {
                                switch (sd.GetLabel) {
                                case ScheduleSystem.EventLabel.Funeral:
                                    // A funeral is listed only for today and only when today's
                                    // dead person shares the player's home area; it is stamped
                                    // with cYear.
                                    if (i == cDay && WorldData.SaveData.TodayDead != null) {
                                        var dead = WorldData.SaveData.TodayDead.Data;
                                        if (player.HomeArea == dead.HomeArea) {
                                            view.Add(new CalendarInfo(cYear, i, sd, dead.ManId));
                                        }
                                    }
                                    break;

                                case ScheduleSystem.EventLabel.MarriagePartA:
                                {
                                    WeddingData.Info wi = WorldData.WeddingSchedules.TestMarryDay(year, i);
                                    if (wi != null) {
                                        // The entry is skipped when testFamilyMarriage returns 0,
                                        // that is, when neither spouse is the player or shares the
                                        // player's area.
                                        uint with = testFamilyMarriage(player, wi.Male, wi.Female);
                                        if (with != 0)
                                            view.Add(new CalendarInfo(year, i, sd, with));
                                    }
                                    break;
                                }
                            
                                case ScheduleSystem.EventLabel.Born:
                                    break;

                                default:
                                    break;
                                }
                                continue;
                            }

                            case ScheduleData.Display.School:
                            {
                                // School events are shown to school members, or to the player on
                                // days when they are the assigned teacher.
                                if (player.Company == HumanData.Group.School) {
                                    break;
                                }
                                HumanData watchman = WorldData.Companys.School.GetDayTeacher(i);
                                if (watchman != null && watchman.ManId == player.ManId) {
                                    break;
                                }
                                continue;
                            }

                            case ScheduleData.Display.Leaders:
                                if (!WorldData.Companys.Leaders.IsMember(player)) {
                                    continue;
                                }
                                break;

                            case ScheduleData.Display.Gunner:
                                if (player.Company != HumanData.Group.Gunner) {
                                    continue;
                                }
                                break;

                            case ScheduleData.Display.Farm:
                                if (player.Company != HumanData.Group.Farmer) {
                                    continue;
                                }
                                break;

                            case ScheduleData.Display.Knight:
                                if (player.Company != HumanData.Group.Knight) {
                                    continue;
                                }
                                break;

                            case ScheduleData.Display.Striker:
                                if (player.Company != HumanData.Group.Striker) {
                                    continue;
                                }
                                break;
                            }
                            // Reached only through break, with no people attached, so these rows
                            // describe themselves by title.
                            view.Add(new CalendarInfo(year, i, sd, (List<HumanData>)null));
                        }
                    }
                }

                // Six space-separated fields in the layout of the format strings further down: the
                // year and day positions hold asterisks, then time words, area, label LoverDate
                // and category Personal. The same split array backs both lover-date entries.
                string personalData = "* * Afternoon First area_gatepark LoverDate Personal";
                {
                    var       work  = personalData.Split(' ');
                    personalData = null;
                    if (player.TodayDate != null) {
                        view.Add(new CalendarInfo(cYear,   cDay, 
                                                          new ScheduleData(work), player.TodayDate.Who));
                    }
                    if (player.TomorrowDate != null) {
                        // Tomorrow's date is put at cDay + 1 in the current year.
                        view.Add(new CalendarInfo(cYear,   cDay + 1, 
                                                          new ScheduleData(work), player.TomorrowDate.Who));
                    }
                    work = null;
                    {
                        HumanData wife  = null;
                        // A female player is her own wife here; otherwise the spouse comes from
                        // GetHusband. This value is also used for newborn entries below.
                        if (player.IsFemale) {
                            wife  = player;
                        }
                        else {
                            wife = player.GetHusband;
                        }
                        // An expected birth is listed only for a living, married, pregnant wife
                        // whose last child still resolves to a fetus; the entry uses that child's
                        // birth year and day and the wife's ID and area.
                        if (wife != null && wife.IsLiving && wife.IsPregnancy && wife.IsMarriaged) {
                            uint who = wife.Profile.LastChild;
                            AnimalData ad = WorldData.FindAnimal(who);
                            if (ad != null) {
                                HumanData unborn = ad.GetHuman;
                                if (unborn != null && unborn.IsFetus) {
                                    GameDate until = unborn.BirthDay;
                                    view = getBirthdayString(view, wife.ManId, "{0:D} {1:D} Night First {2} Born Family",
                                                         until.ValueYear, until.ValueDay, wife.HomeArea);
                                }
                            }

                        }

                        {
                            // Everyone except fetuses and PvP enemies who shares the player's home
                            // area gets a yearly entry.
                            List <HumanData> everyone = new List<HumanData>();
                            foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
                                if (!man.IsFetus && !man.IsEnemyPvP && man.HomeArea.IsEqual(player.HomeArea)) {
                                    everyone.Add(man);
                                }
                            }
                            foreach (HumanData man in everyone) {
                                // A person of age 0 whose birthday it is gets a Born entry under
                                // the wife's ID instead of a birthday, and nothing at all when
                                // there is no wife.
                                if (man.Age == 0 && man.IsBirthday) {
                                    if (wife != null) {
                                        view = getBirthdayString(view, wife.ManId, "{0:D} {1:D} Night First {2} Born Family",
                                                 cYear, man.BirthDay.ValueDay, wife.HomeArea);

                                    }
                                    continue;
                                }
                                // Birthdays always use the current year with the person's birth
                                // day, even if that day has already passed.
                                view = getBirthdayString(view, man.ManId, "{0:D} {1:D} Night First {2} Birthday Family", 
                                                 cYear, man.BirthDay.ValueDay, man.HomeArea);
                            }
                            everyone = null;
                        }
                        // The anniversary needs both the married flag and a recorded marriage day.
                        if (player.IsMarriaged && player.Familys.MarriageDay != null) {
                            view = getBirthdayString(view, player.ManId, "{0:D} {1:D} Evening First {2} WeddingAniv Personal", 
                                                 cYear, player.Familys.MarriageDay.ValueDay, player.HomeArea);
                        }
                        
                        return view;
                    }
                }
            }
            return null;
        }
    }
    /// <summary>
    /// Picks whose ID a family wedding entry carries: the player's if either spouse is the player,
    /// else the husband's if he shares the player's area, else the wife's if she does, else 0. Both
    /// spouses must be non-null.
    /// </summary>
    private static uint testFamilyMarriage(HumanData pc, HumanData male, HumanData female)
    {
        if (male != null && female != null) {
            if (male.IsPlayer || female.IsPlayer) {
                return pc.ManId;
            }
            else if (male.HomeArea == pc.HomeArea) {
                return male.ManId;
            }
            else if (female.HomeArea == pc.HomeArea) {
                return female.ManId;
            }
        }
        return 0;
    }
    // Simple Function List
    
    private static bool testFightSchedule(List<HumanData> fighters) 
    {
        if (fighters != null && fighters.Count > 0) {
            if (fighters.FindIndex(f => {return f.IsPlayer;}) >= 0) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Single-person form for the priest and judge checks; null gives false.
    /// </summary>
    private static bool testFightSchedule(HumanData fighter)
    {
        if (fighter != null && fighter.IsPlayer) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fills the format with year, day and area, splits it into fields and adds a CalendarInfo for
    /// who. For example y 3, d 12 and a Birthday form give six fields with "Birthday" at index 5,
    /// so the time words and area are nulled; Born entries keep them. The same list is returned
    /// after the Add.
    /// </summary>
    private static List<CalendarInfo> getBirthdayString(List<CalendarInfo> list, uint who, string form, int y, int d, AreaName h)
    {
        string categoryForm = string.Format(form, y, d, h.ToString());
        var work = categoryForm.Split(' ');
        categoryForm = null;
        // If Category has been written mistakenly, this count will error.
        if (work != null && 5 < work.Length) {
            if (work[5].Equals("Birthday") || work[5].Equals("WeddingAniv")) {
                work[4] = null;
                work[2] = null; // Null for keeping the count
                work[3] = null; // Null for keeping the count
            }
        }
        list.Add(new CalendarInfo(y, d, new ScheduleData(work), who));
        return list;
    }

    /// <summary>
    /// Two switches give holiday titles by day index. The first covers days 19 to 29; days 22 and
    /// 25 break into the second switch, which has no case for them, so they give null, like any day
    /// with no case.
    /// </summary>
    public static string GetDayTitle(int day, int yearOffsetDD)
    {
        switch (day)
        {
            case 19:
                return SystemTextExt.GetText(SystemText.StarDay);
            case 20:
                // The white night shows with offset 0 in a DD cup year, or with offset 1 when
                // today's IsDDCupBefore is set; otherwise day 20 has no title.
                if (yearOffsetDD == 0 && WorldData.SaveData.Today.IsDDCupYear ||
                    yearOffsetDD == 1 && WorldData.SaveData.Today.IsDDCupBefore) {
                    return SystemTextExt.GetText(SystemText.WhiteNight);
                }
                return null;
            case 21:
                return SystemTextExt.GetText(SystemText.PomFruitHarvest);
            case 22:
                break;
            case 23:
                return SystemTextExt.GetText(SystemText.Vacation);
            case 24:
                return SystemTextExt.GetText(SystemText.WheatSowing);
            case 25:
                break;
            case 26:
                return SystemTextExt.GetText(SystemText.WinterSolstice);
            case 27:
                return SystemTextExt.GetText(SystemText.Vacation);
            case 28:
                return SystemTextExt.GetText(SystemText.EndOfWork);
            case 29:
                return SystemTextExt.GetText(SystemText.Vacation);
        }

        switch (day)
        {
            case 0:
                return SystemTextExt.GetText(SystemText.NewYear);
            case 1:
                return SystemTextExt.GetText(SystemText.StartOfWork);
            case 4:
                return SystemTextExt.GetText(SystemText.WheatHarvest);
            case 7:
                return SystemTextExt.GetText(SystemText.HarvestDay);
            case 11:
                return SystemTextExt.GetText(SystemText.SummerSolstice);
            // Days 3 and 15 share the vacation title with 23, 27 and 29.
            case 3:
            case 15:
                return SystemTextExt.GetText(SystemText.Vacation);
            default:
                return null;
        }
    }
    /// <summary>
    /// Title for today's day index, looked up with a year offset of 0.
    /// </summary>
    public static string WhatsToday
    {
        get
        {
            int day = WorldData.SaveData.Today.ValueDay;
            return GetDayTitle(day, 0);        
        }
    }
}
