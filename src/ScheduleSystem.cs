/*
 * Turns the game clock into calendar events. Each new date value given to Check is matched against
 * the parsed table rows; every row that fires becomes an EventCheck. At most one of these is kept
 * in the static reservedEvent until startReservedEvent can show it, and the rest are applied at
 * once by runSilentEvent. The participants for the current period are cached in cacheReserve,
 * which feeds TestReserve and the daily notices queued by announceReserve. PrintDelayPanel shows
 * those notices one at a time and runs the callbacks it collected after the last one closes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 王国の行事予定
/// The kingdom's calendar. A component of the GameSystem object (GameSystem.ScheduleManager).
/// The fixed schedule is a list of cron-like lines read by ScheduleData:
///   "Year Day Hour Koku Area Name Display"
/// Year is matched against GameDate.ValueYear and Day against ValueDay + 1 (days are 1..30 here).
/// "*" matches anything, "a,b" any of the parts, "%n=r" / "%n!r" a remainder.
/// Check runs once per koku. An event whose time has come is shown through
/// AreaController.MakeEvent when the player stands in its area; otherwise it runs silently
/// (its world effects only) through the "silentEvent" + label handlers below, which are also
/// the receivers of the SendMessage calls made by AreaController, EventData, MatchData and
/// TalkEffect.
/// </summary>
public class ScheduleSystem : MonoBehaviour
{
    /// <summary>
    /// イベントラベル
    /// Unknown and None are the same value (0): an animal with no current event reads either.
    /// EventCheck.SortCode ranks lower values first when two events start together.
    /// The value is stored in one byte (AnimalData.curEvt), so it must stay below 256.
    /// </summary>
    public enum EventLabel
    {
        /// <summary>
        /// Values are implicit and follow the order below, so inserting or moving a label renumbers
        /// every later one. That changes the stored byte and the ranking. The name is also used as
        /// text: GetPrefabName builds "evt" + name and the silent handlers are found as
        /// "silentEvent" + name, so renaming a label breaks both.
        /// </summary>
        Unknown,
        None = Unknown,

        // 冠婚葬祭
        Critical,
        Funeral,
        Born,
        BornPartB,
        MarriagePartA,
        MarriagePartB,

        // 王家・神殿
        Coronation,
        NewYear,
        StarDay,
        FarmerFestival,
        Festival1,

        // 学校
        Graduation,
        Admission,
        School,

        // 議会
        Assembly,
        AssemblyPartB,
        AssemblyPartC,
        AssemblyPartD,
        President,
        PresidentPartB,

        // エナコン
        Contest,
        ContestPartB,
        ContestPartC,

        // ドラゴンドロップ杯
        OpenDDCup,
        DragonDropCup1,
        DragonDropCup2,
        CloseDDCup,
        DragonBattle1,
        DragonBattle2,
        DragonSlayer,

        // 騎士団
        OpenKnight,
        KnightCup1,
        KnightCup2,
        CloseKnight,
        OpenChoose,
        ChooseCup1,
        ChooseCup2,
        CloseChoose,

        // ストライカーズ
        OpenStrikersLeague,
        StrikersLeague1,
        StrikersLeague2,
        CloseStrikersLeague,

        // 団の年始・年末
        KnightNewYear,
        KnightYearEnd,
        StrikersNewYear,
        StrikersYearEnd,
        GunnerNewYear,
        GunnerYearEnd,
        GunnerElection,
        GunnerElectionPartB,
        FarmerNewYear,
        FarmerYearEnd,
        FarmerWheatCropBeg,
        FarmerWheatCropEnd,
        FarmerFruitCropBeg,
        FarmerFruitCropEnd,
        FarmerWheatPlantBeg,
        FarmerWheatPlantEnd,

        // 闘技場
        ArenaBegin,
        ArenaEnd,

        // 会話から始まるイベント
        NewPriestMaster,
        /// <summary>
        /// The silent handlers for these labels only remove the argument that AddTalkEventArg
        /// queued, because TalkEffect has already applied their effects.
        /// </summary>
        NewMikoMaster,
        NewPriestSlave,
        NewMikoSlave,
        NextStriker,
        LoverDate01,
        LoverDate02,
        LoverDate03,
        LoverDate04,
        LoverDate05,
        LoverDate06,
        LoverDate07,
        LoverDate08,
        LoverDate09,
        LoverDate10,
        PlayFriend,
        Drink,
        Drink2,
        ChildDate,
        ParentDate1,
        ParentDate2,
        ParentDate3,
        ParentDate4,
        Dinner,

        // 毎日の処理
        DailyAngel,

        // カレンダー表示だけ（プレハブなし）
        Birthday,
        /// <summary>
        /// GetPrefabName returns null for these three, so testViewEvent never shows them and they
        /// reach the calendar only through getInfo.
        /// </summary>
        WeddingAniv,
        LoverDate,
    }

    //============================================================
    // 予定表
    //============================================================

    // Match days of the knight cups and the strikers' league (ValueDay 4-6, 8-10, 12-14, 16-18,
    // 20-22; see TournamentData and LeagueData), the final on ValueDay 22.
    private const string matchDays = "5,6,7,9,10,11,13,14,15,17,18,19,21,22,23";
    // The Dragon Drop cup ends with its final on ValueDay 17; the dragon comes on White Night (20).
    private const string ddCupDays = "5,6,7,9,10,11,13,14,15,17,18";

    /// <summary>
    /// Year Day Hour Koku Area Name Display
    /// </summary>
    private static readonly string[] scheduleTable = new string[] {
        // 元旦（ValueDay 0）: new year at the throne, graduation first, then the new pupils
        "* 1 Morning Second area_thrones NewYear Public",
        "* 1 Afternoon First area_thrones Graduation School",
        "* 1 Afternoon Third area_school Admission School",
        // 仕事始め（ValueDay 1）
        "* 2 Morning Second area_castlegarden KnightNewYear Knight",
        "* 2 Morning Second area_workshop_s StrikersNewYear Striker",
        "* 2 Morning Second area_hall GunnerNewYear Gunner",
        "* 2 Morning Second area_farmstreet FarmerNewYear Farm",
        // 議会（ParliamentaryData: days 3, 11, 19, 27 and the chair on 30）
        "* 3,11,19,27 Afternoon First area_parliament Assembly Leaders",
        "* 30 Afternoon First area_parliament President Leaders",
        // 小麦の収穫（ValueDay 4）
        "* 5 Morning Second area_farmstreet FarmerWheatCropBeg Farm",
        "* 5 Evening First area_farmstreet FarmerWheatCropEnd Farm",
        // 収穫祭（ValueDay 7）: fishing prizes after the competition, then the festival
        "* 8 Evening Second area_altar Festival1 Public",
        "* 8 Night First area_altar FarmerFestival Public",
        // 星降りの日（ValueDay 19）: the Ena contest from the afternoon, the star rite at night
        "* 20 Afternoon First area_arena1 Contest Public",
        "* 20 Night First area_altar StarDay Public",
        // 果物の収穫（ValueDay 21）
        "* 22 Morning Second area_farmstreet FarmerFruitCropBeg Farm",
        "* 22 Evening First area_farmstreet FarmerFruitCropEnd Farm",
        // 小麦の種まき（ValueDay 24）
        "* 25 Morning Second area_farmstreet FarmerWheatPlantBeg Farm",
        "* 25 Evening First area_farmstreet FarmerWheatPlantEnd Farm",
        // 番長選挙
        "* 26 Afternoon First area_hall GunnerElection Gunner",
        // 仕事納め（ValueDay 28）
        "* 29 Evening First area_castlegarden KnightYearEnd Knight",
        "* 29 Evening First area_workshop_s StrikersYearEnd Striker",
        "* 29 Evening First area_hall GunnerYearEnd Gunner",
        "* 29 Evening First area_farmstreet FarmerYearEnd Farm",

        // 騎士団・ストライカーズ（大会の年以外）
        "%4!1 5 Morning Second area_arena1 OpenKnight Personal",
        "%4!1 " + matchDays + " Afternoon First area_arena1 KnightCup1 Personal",
        "%4!1 23 Evening First area_arena1 CloseKnight Public",
        "%4!1 5 Morning Second area_arena3 OpenChoose Personal",
        "%4!1 " + matchDays + " Afternoon First area_arena3 ChooseCup1 Personal",
        "%4!1 23 Evening First area_arena3 CloseChoose Public",
        "%4!1 5 Morning Second area_arena2 OpenStrikersLeague Personal",
        "%4!1 5,6,7,9,10,11,13,14,15,17,18,19,21,22 Afternoon First area_arena2 StrikersLeague1 Personal",
        "%4!1 23 Evening First area_arena2 StrikersLeague1 Personal",
        "%4!1 23 Evening Second area_arena2 CloseStrikersLeague Public",

        // ドラゴンドロップ杯（大会の年）
        "%4=1 5 Morning Second area_arena1 OpenDDCup Public",
        "%4=1 " + ddCupDays + " Afternoon First area_arena1 DragonDropCup1 Personal",
        "%4=1 18 Evening First area_arena1 CloseDDCup Public",
        "%4=1 21 Afternoon First area_arena1 DragonBattle1 Public",
        "%4=1 21 Evening First area_arena1 DragonSlayer Public",

        // 毎日（EventCheck decides whether there is anything to hold）
        // The morning report (DailyAngel) opens each day, as the day rolls over, wherever the player is ("*").
        "* * Morning First * DailyAngel None",
        "* * Morning Second area_thrones Coronation Public",
        "* %4!0 Morning Second area_classroom School School",
        "* * Afternoon Second area_altar MarriagePartA Family",
        "* * Afternoon First area_catacombe Funeral Family",
        "* * Evening First $KITOKUHOME$ Critical None",
        "* * Night First $BORNHOME$ Born Family",
    };

    //============================================================
    // 行事の情報
    //============================================================

    private class EventInfo
    {
        /// <summary>
        /// Icon is handed out by GetIcon. Area is the fallback that FindArea returns when no table
        /// row for the label names an enabled area. AreaName.unknown marks a venue that depends on
        /// the people involved.
        /// </summary>
        public string Icon;
        public AreaName Area;
        public string TitleJa;
        public string TitleEn;
        public string DescriptionJa;
        public string DescriptionEn;

        public EventInfo(string icon, AreaName area, string titleJa, string titleEn, string descJa, string descEn)
        {
            Icon = icon;
            Area = area;
            TitleJa = titleJa;
            TitleEn = titleEn;
            DescriptionJa = descJa;
            DescriptionEn = descEn;
        }
    }

    /// <summary>
    /// Static and built on the first getInfo call, so every instance shares one copy that is never
    /// rebuilt.
    /// </summary>
    private static Dictionary<EventLabel, EventInfo> dictInfos = null;

    private static void addInfo(EventLabel label, string icon, AreaName area, string titleJa, string titleEn, string descJa, string descEn)
    {
        // Indexer assignment, so adding a label twice keeps the later entry instead of throwing.
        dictInfos[label] = new EventInfo(icon, area, titleJa, titleEn, descJa, descEn);
    }

    /// <summary>
    /// Unknown is the only label with no entry; for it this returns null, and GetTitle,
    /// GetDescription, GetIcon and FindArea turn that into an empty string, null or
    /// AreaName.unknown.
    /// </summary>
    private static EventInfo getInfo(EventLabel label)
    {
        if (dictInfos == null) {
            dictInfos = new Dictionary<EventLabel, EventInfo>();
            addInfo(EventLabel.Critical, "ico_funeral", AreaName.unknown, "危篤", "Critical Condition", "家族や友人が最期に立ち会います。", "Family and friends gather at the bedside.");
            addInfo(EventLabel.Funeral, "ico_funeral", AreaName.area_catacombe, "葬儀", "Funeral", "神官と巫女が故人を送ります。", "The priest and the miko see the departed off.");
            addInfo(EventLabel.Born, "ico_birth", AreaName.unknown, "出産", "Birth", "新しい命が生まれます。", "A new life is born.");
            addInfo(EventLabel.BornPartB, "ico_birth", AreaName.unknown, "出産", "Birth", "赤ちゃんに名前をつけます。", "The baby is given a name.");
            addInfo(EventLabel.MarriagePartA, "ico_marriage", AreaName.area_altar, "結婚式", "Wedding", "祭壇で二人が結ばれます。", "The couple are wed at the altar.");
            addInfo(EventLabel.MarriagePartB, "ico_marriage", AreaName.area_altar, "結婚式", "Wedding", "二人の新しい暮らしが始まります。", "The couple's new life begins.");
            addInfo(EventLabel.Coronation, "ico_general", AreaName.area_thrones, "戴冠式", "Coronation", "新しい国王が王冠を受けます。", "The new ruler is crowned.");
            addInfo(EventLabel.NewYear, "ico_general", AreaName.area_thrones, "新年の儀", "New Year's Ceremony", "国王と神殿が新しい年を祝います。", "The crown and the temple greet the new year.");
            addInfo(EventLabel.StarDay, "ico_general", AreaName.area_altar, "星降りの儀", "Star Day Rite", "星降りの夜に祭壇で祈ります。", "Prayers are offered at the altar on the night of falling stars.");
            addInfo(EventLabel.FarmerFestival, "ico_general", AreaName.area_altar, "収穫祭", "Harvest Festival", "一年の実りを皆で祝います。", "The whole kingdom celebrates the year's harvest.");
            addInfo(EventLabel.Festival1, "ico_general", AreaName.area_altar, "釣り大会表彰式", "Fishing Contest Awards", "釣り大会の入賞者を表彰します。", "The best anglers of the contest receive their prizes.");
            addInfo(EventLabel.Graduation, "ico_school", AreaName.area_thrones, "卒業式", "Graduation", "三年生が学校を巣立ちます。", "The third-year pupils leave school.");
            addInfo(EventLabel.Admission, "ico_school", AreaName.area_school, "入学式", "Entrance Ceremony", "新しい生徒が学校に入ります。", "New pupils enter the school.");
            addInfo(EventLabel.School, "ico_school", AreaName.area_classroom, "授業", "Lesson", "先生が教室で授業をします。", "A teacher gives a lesson in the classroom.");
            addInfo(EventLabel.Assembly, "ico_elect", AreaName.area_parliament, "議会", "Council", "議員が政策を話し合います。", "The council debates a policy.");
            addInfo(EventLabel.AssemblyPartB, "ico_elect", AreaName.area_parliament, "議会", "Council", "政策の賛否を投票します。", "The council votes on the policy.");
            addInfo(EventLabel.AssemblyPartC, "ico_elect", AreaName.area_parliament, "議会", "Council", "国王が裁定を下します。", "The ruler gives the ruling.");
            addInfo(EventLabel.AssemblyPartD, "ico_elect", AreaName.area_parliament, "議会", "Council", "議会の結果が発表されます。", "The council's result is announced.");
            addInfo(EventLabel.President, "ico_elect", AreaName.area_parliament, "議長選挙", "Chair Election", "次の議長を選びます。", "The next chair of the council is chosen.");
            addInfo(EventLabel.PresidentPartB, "ico_elect", AreaName.area_parliament, "議長選挙", "Chair Election", "新しい議長が発表されます。", "The new chair is announced.");
            addInfo(EventLabel.Contest, "ico_elect", AreaName.area_arena1, "エナコン", "Ena Contest", "王国一の男性を投票で選びます。", "The kingdom votes for its finest man.");
            addInfo(EventLabel.ContestPartB, "ico_elect", AreaName.area_arena1, "エナコン", "Ena Contest", "王国一の女性を投票で選びます。", "The kingdom votes for its finest woman.");
            addInfo(EventLabel.ContestPartC, "ico_elect", AreaName.area_arena1, "エナコン", "Ena Contest", "結果が発表されます。", "The winners are announced.");
            addInfo(EventLabel.OpenDDCup, "ico_battle", AreaName.area_arena1, "ドラゴンドロップ杯開会式", "Dragon Drop Cup Opening", "四年に一度の大会が始まります。", "The tournament held every four years begins.");
            addInfo(EventLabel.DragonDropCup1, "ico_battle", AreaName.area_arena1, "ドラゴンドロップ杯", "Dragon Drop Cup", "各団の代表が闘技場で戦います。", "Champions of every company fight in the arena.");
            addInfo(EventLabel.DragonDropCup2, "ico_battle", AreaName.area_arena1, "ドラゴンドロップ杯", "Dragon Drop Cup", "試合の結果が発表されます。", "The result of the bout is announced.");
            addInfo(EventLabel.CloseDDCup, "ico_battle", AreaName.area_arena1, "ドラゴンドロップ杯閉会式", "Dragon Drop Cup Closing", "優勝者が称えられます。", "The champion is honoured.");
            addInfo(EventLabel.DragonBattle1, "ico_battle", AreaName.area_arena1, "ドラゴン戦", "Dragon Battle", "優勝者がドラゴンに挑みます。", "The champion challenges the dragon.");
            addInfo(EventLabel.DragonBattle2, "ico_battle", AreaName.area_arena1, "ドラゴン戦", "Dragon Battle", "ドラゴン戦の結果が発表されます。", "The outcome of the dragon battle is announced.");
            addInfo(EventLabel.DragonSlayer, "ico_battle", AreaName.area_arena1, "ドラゴンスレイヤー授与式", "Dragon Slayer Ceremony", "ドラゴンを倒した者が称えられます。", "The one who defeated the dragon is honoured.");
            addInfo(EventLabel.OpenKnight, "ico_battle", AreaName.area_arena1, "騎士トーナメント開会式", "Knight Tournament Opening", "騎士の大会が始まります。", "The knights' tournament begins.");
            addInfo(EventLabel.KnightCup1, "ico_battle", AreaName.area_arena1, "騎士トーナメント", "Knight Tournament", "騎士が闘技場で戦います。", "Knights fight in the arena.");
            addInfo(EventLabel.KnightCup2, "ico_battle", AreaName.area_arena1, "騎士トーナメント", "Knight Tournament", "試合の結果が発表されます。", "The result of the bout is announced.");
            addInfo(EventLabel.CloseKnight, "ico_battle", AreaName.area_arena1, "騎士トーナメント閉会式", "Knight Tournament Closing", "優勝した騎士が称えられます。", "The winning knight is honoured.");
            addInfo(EventLabel.OpenChoose, "ico_battle", AreaName.area_arena3, "選抜トーナメント開会式", "Selection Tournament Opening", "選抜の大会が始まります。", "The selection tournament begins.");
            addInfo(EventLabel.ChooseCup1, "ico_battle", AreaName.area_arena3, "選抜トーナメント", "Selection Tournament", "志願者が闘技場で戦います。", "Candidates fight in the arena.");
            addInfo(EventLabel.ChooseCup2, "ico_battle", AreaName.area_arena3, "選抜トーナメント", "Selection Tournament", "試合の結果が発表されます。", "The result of the bout is announced.");
            addInfo(EventLabel.CloseChoose, "ico_battle", AreaName.area_arena3, "選抜トーナメント閉会式", "Selection Tournament Closing", "優勝者が称えられます。", "The winner is honoured.");
            addInfo(EventLabel.OpenStrikersLeague, "ico_battle", AreaName.area_arena2, "ストライカーズリーグ開幕式", "Strikers League Opening", "リーグ戦が始まります。", "The league season begins.");
            addInfo(EventLabel.StrikersLeague1, "ico_battle", AreaName.area_arena2, "ストライカーズリーグ", "Strikers League", "各地区の代表が戦います。", "The district champions fight.");
            addInfo(EventLabel.StrikersLeague2, "ico_battle", AreaName.area_arena2, "ストライカーズリーグ", "Strikers League", "試合の結果が発表されます。", "The result of the bout is announced.");
            addInfo(EventLabel.CloseStrikersLeague, "ico_battle", AreaName.area_arena2, "ストライカーズリーグ閉幕式", "Strikers League Closing", "リーグの優勝が称えられます。", "The league champion is honoured.");
            addInfo(EventLabel.KnightNewYear, "ico_job", AreaName.area_castlegarden, "騎士団年始式", "Knights' New Year", "騎士団が新しい年を迎えます。", "The knights greet the new year.");
            addInfo(EventLabel.KnightYearEnd, "ico_job", AreaName.area_castlegarden, "騎士団年末式", "Knights' Year End", "騎士団が一年を締めくくります。", "The knights close the year.");
            addInfo(EventLabel.StrikersNewYear, "ico_job", AreaName.area_workshop_s, "ストライカーズ年始式", "Strikers' New Year", "ストライカーズが模擬戦で年を始めます。", "The strikers open the year with a mock battle.");
            addInfo(EventLabel.StrikersYearEnd, "ico_job", AreaName.area_workshop_s, "ストライカーズ年末式", "Strikers' Year End", "ストライカーズが一年を締めくくります。", "The strikers close the year.");
            addInfo(EventLabel.GunnerNewYear, "ico_job", AreaName.area_hall, "火薬団年始式", "Gunners' New Year", "火薬団が新しい年を迎えます。", "The gunners greet the new year.");
            addInfo(EventLabel.GunnerYearEnd, "ico_job", AreaName.area_hall, "火薬団年末式", "Gunners' Year End", "火薬団が一年を締めくくります。", "The gunners close the year.");
            addInfo(EventLabel.GunnerElection, "ico_elect", AreaName.area_hall, "番長選挙", "Gunner Chief Election", "火薬団の次の番長を投票で選びます。", "The gunners vote for their next chief.");
            addInfo(EventLabel.GunnerElectionPartB, "ico_elect", AreaName.area_hall, "番長選挙", "Gunner Chief Election", "選挙の結果が発表されます。", "The result of the election is announced.");
            addInfo(EventLabel.FarmerNewYear, "ico_job", AreaName.area_farmstreet, "農業団年始式", "Farmers' New Year", "農業団が新しい年を迎えます。", "The farmers greet the new year.");
            addInfo(EventLabel.FarmerYearEnd, "ico_job", AreaName.area_farmstreet, "農業団年末式", "Farmers' Year End", "農業団が一年を締めくくります。", "The farmers close the year.");
            addInfo(EventLabel.FarmerWheatCropBeg, "ico_job", AreaName.area_farmstreet, "小麦の収穫", "Wheat Harvest", "小麦の刈り入れが始まります。", "The wheat harvest begins.");
            addInfo(EventLabel.FarmerWheatCropEnd, "ico_job", AreaName.area_farmstreet, "小麦の収穫", "Wheat Harvest", "刈り入れを労います。", "The harvest is done.");
            addInfo(EventLabel.FarmerFruitCropBeg, "ico_job", AreaName.area_farmstreet, "果物の収穫", "Fruit Harvest", "果物の収穫が始まります。", "The fruit harvest begins.");
            addInfo(EventLabel.FarmerFruitCropEnd, "ico_job", AreaName.area_farmstreet, "果物の収穫", "Fruit Harvest", "収穫を労います。", "The harvest is done.");
            addInfo(EventLabel.FarmerWheatPlantBeg, "ico_job", AreaName.area_farmstreet, "小麦の種まき", "Wheat Sowing", "小麦の種まきが始まります。", "The wheat sowing begins.");
            addInfo(EventLabel.FarmerWheatPlantEnd, "ico_job", AreaName.area_farmstreet, "小麦の種まき", "Wheat Sowing", "種まきを労います。", "The sowing is done.");
            addInfo(EventLabel.ArenaBegin, "ico_battle", AreaName.unknown, "闘技場", "Arena", "対戦が始まります。", "The match begins.");
            addInfo(EventLabel.ArenaEnd, "ico_battle", AreaName.unknown, "闘技場", "Arena", "対戦が終わります。", "The match ends.");
            addInfo(EventLabel.NewPriestMaster, "ico_general", AreaName.unknown, "神官の継承", "New Priest", "新しい神官が生まれます。", "A new priest takes office.");
            addInfo(EventLabel.NewMikoMaster, "ico_general", AreaName.unknown, "巫女の継承", "New Miko", "新しい巫女が生まれます。", "A new miko takes office.");
            addInfo(EventLabel.NewPriestSlave, "ico_general", AreaName.unknown, "神官の継承", "New Priest", "新しい神官が生まれます。", "A new priest takes office.");
            addInfo(EventLabel.NewMikoSlave, "ico_general", AreaName.unknown, "巫女の継承", "New Miko", "新しい巫女が生まれます。", "A new miko takes office.");
            addInfo(EventLabel.NextStriker, "ico_general", AreaName.unknown, "ストライカーの継承", "New Striker", "ストライカーの座が引き継がれます。", "The striker's seat is handed on.");
            addInfo(EventLabel.LoverDate01, "ico_date", AreaName.unknown, "デート", "Date", "二人で出かけます。", "The two go out together.");
            addInfo(EventLabel.LoverDate02, "ico_date", AreaName.unknown, "デート", "Date", "二人で出かけます。", "The two go out together.");
            addInfo(EventLabel.LoverDate03, "ico_date", AreaName.unknown, "デート", "Date", "二人で出かけます。", "The two go out together.");
            addInfo(EventLabel.LoverDate04, "ico_date", AreaName.unknown, "デート", "Date", "二人で出かけます。", "The two go out together.");
            addInfo(EventLabel.LoverDate05, "ico_date", AreaName.unknown, "デート", "Date", "二人で出かけます。", "The two go out together.");
            addInfo(EventLabel.LoverDate06, "ico_date", AreaName.unknown, "デート", "Date", "二人で出かけます。", "The two go out together.");
            addInfo(EventLabel.LoverDate07, "ico_date", AreaName.unknown, "デート", "Date", "二人で出かけます。", "The two go out together.");
            addInfo(EventLabel.LoverDate08, "ico_date", AreaName.unknown, "デート", "Date", "二人で出かけます。", "The two go out together.");
            addInfo(EventLabel.LoverDate09, "ico_date", AreaName.unknown, "デート", "Date", "二人で出かけます。", "The two go out together.");
            addInfo(EventLabel.LoverDate10, "ico_date", AreaName.unknown, "プロポーズ", "Proposal", "特別な言葉を伝えます。", "A special word is spoken.");
            addInfo(EventLabel.PlayFriend, "ico_date", AreaName.unknown, "遊び", "Playing Together", "友達と遊びます。", "Friends play together.");
            addInfo(EventLabel.Drink, "ico_date", AreaName.unknown, "飲み会", "Drinks", "一緒にお酒を飲みます。", "They share a drink.");
            addInfo(EventLabel.Drink2, "ico_date", AreaName.unknown, "飲み会", "Drinks", "一緒にお酒を飲みます。", "They share a drink.");
            addInfo(EventLabel.ChildDate, "ico_date", AreaName.unknown, "おでかけ", "Outing", "子どもと出かけます。", "An outing with a child.");
            addInfo(EventLabel.ParentDate1, "ico_date", AreaName.unknown, "おでかけ", "Outing", "親と出かけます。", "An outing with a parent.");
            addInfo(EventLabel.ParentDate2, "ico_date", AreaName.unknown, "おでかけ", "Outing", "親と出かけます。", "An outing with a parent.");
            addInfo(EventLabel.ParentDate3, "ico_date", AreaName.unknown, "おでかけ", "Outing", "親と出かけます。", "An outing with a parent.");
            addInfo(EventLabel.ParentDate4, "ico_date", AreaName.unknown, "おでかけ", "Outing", "親と出かけます。", "An outing with a parent.");
            addInfo(EventLabel.Dinner, "ico_date", AreaName.unknown, "食事", "Dinner", "一緒に食事をします。", "They eat together.");
            addInfo(EventLabel.DailyAngel, "ico_general", AreaName.unknown, "一日のはじまり", "A New Day", "新しい一日が始まります。", "A new day begins.");
            addInfo(EventLabel.Birthday, "ico_cake", AreaName.unknown, "誕生日", "Birthday", "誕生日です。", "It is a birthday.");
            addInfo(EventLabel.WeddingAniv, "ico_marriage", AreaName.unknown, "結婚記念日", "Wedding Anniversary", "結婚した日です。", "It is the day of the wedding.");
            addInfo(EventLabel.LoverDate, "ico_date", AreaName.area_gatepark, "デート", "Date", "デートの約束があります。", "A date has been arranged.");
        }
        EventInfo info;
        // TryGetValue lets a missing label give null without throwing.
        if (dictInfos.TryGetValue(label, out info)) {
            return info;
        }
        return null;
    }

    //============================================================
    // 状態
    //============================================================

    /// <summary>
    /// 予定表（一度だけ作る）
    /// </summary>
    private List<ScheduleData> listEvents = null;

    /// <summary>
    /// 今の時限に予約されている（事前告知の対象の）イベント。null = 未計算
    /// </summary>
    private List<reserveInfo> cacheReserve = null;

    /// <summary>
    /// 最後に Check した日時（同じコクで二度実行しない）
    /// </summary>
    private int lastCheckValue = int.MinValue;

    /// <summary>
    /// 今日すでに事前告知したイベント
    /// </summary>
    private List<EventLabel> listAnnounced = new List<EventLabel>();
    /// <summary>
    /// Day key used by announceReserve; when today.Value / 16 differs from it, listAnnounced is
    /// emptied so each label can be announced once on the new day.
    /// </summary>
    private int announcedDay = int.MinValue;

    /// <summary>
    /// 表示待ちの告知文
    /// </summary>
    private List<delayMessage> listDelayMessages = new List<delayMessage>();

    /// <summary>
    /// 告知パネルを閉じたときに呼ぶもの
    /// </summary>
    private List<System.Action> listDelayCallbacks = new List<System.Action>();

    /// <summary>
    /// True from the moment a notice panel is opened until delayPanelClosed runs. While it is true,
    /// PrintDelayPanel only queues callbacks and IsSkipTimeEvent stops time from advancing.
    /// </summary>
    private bool isDelayPanelOpen = false;

    /// <summary>
    /// 会話イベントの引数（TalkEffect から SendMessage の前に積まれる）
    /// </summary>
    private List<talkEventArg> listTalkEventArgs = new List<talkEventArg>();

    /// <summary>
    /// 開始時刻が来たが、まだ画面で始められていないプレイヤーのイベント
    /// </summary>
    private static EventCheck reservedEvent = null;

    /// <summary>
    /// The row supplies the hour and koku used in the notice text; the check supplies the
    /// participants and the venue.
    /// </summary>
    private class reserveInfo
    {
        public ScheduleData Schedule;
        public EventCheck Check;

        public reserveInfo(ScheduleData sd, EventCheck check)
        {
            Schedule = sd;
            Check = check;
        }
    }

    /// <summary>
    /// Title becomes the panel's title and Message its body text.
    /// </summary>
    private class delayMessage
    {
        public string Title;
        public string Message;

        public delayMessage(string title, string message)
        {
            Title = title;
            Message = message;
        }
    }

    /// <summary>
    /// Name is the EventLabel's ToString text, which popTalkEventArg compares against.
    /// </summary>
    private class talkEventArg
    {
        public string Name;
        public AnimalData Owner1;
        public AnimalData Owner2;

        public talkEventArg(string name, AnimalData o1, AnimalData o2)
        {
            Name = name;
            Owner1 = o1;
            Owner2 = o2;
        }
    }

    //============================================================
    // 公開
    //============================================================

    /// <summary>
    /// プレイヤーのイベントが開始待ちになっている
    /// </summary>
    public static bool IsReservedEvent {
        get {
            // reservedEvent is static, so this gives the same answer whichever instance is asked
            // and also from code with no instance at hand.
            return (reservedEvent != null);
        }
    }

    /// <summary>
    /// タイトルに戻ったときの初期化
    /// </summary>
    public static void ResetTitle()
    {
        // Cleared even when no GameSystem exists yet, so a pending event cannot survive a return
        // to the title.
        reservedEvent = null;
        GameSystem gs = GameSystem.Instance;
        if (gs != null && gs.ScheduleManager != null) {
            gs.ScheduleManager.ResetSchedule();
        }
    }

    /// <summary>
    /// データ読み込み後の初期化
    /// </summary>
    public void ResetSchedule()
    {
        reservedEvent = null;
        // Forces getReserves to rebuild from the loaded save on its next call.
        cacheReserve = null;
        // Makes the next Check scan the table even if the loaded date equals the last checked one.
        lastCheckValue = int.MinValue;
        listAnnounced.Clear();
        // Makes the next announceReserve start a fresh day and announce again.
        announcedDay = int.MinValue;
        // Notices queued before the load are dropped without being shown.
        listDelayMessages.Clear();
        listTalkEventArgs.Clear();
        // Callbacks of a panel still on screen are kept; closing it calls them.
        if (!isDelayPanelOpen) {
            listDelayCallbacks.Clear();
        }
    }

    /// <summary>
    /// 告知パネル表示中は時間を進めない
    /// </summary>
    public bool IsSkipTimeEvent {
        get {
            return isDelayPanelOpen;
        }
    }

    /// <summary>
    /// 予定表の全行
    /// </summary>
    public List<ScheduleData> ListEventsAll {
        get {
            // Parsed once and never reset, because the table is static. Words are split on single
            // spaces, so the comma day lists and the spliced matchDays text must contain no spaces
            // to stay one word.
            if (listEvents == null) {
                listEvents = new List<ScheduleData>();
                foreach (string line in scheduleTable) {
                    string[] words = line.Split(' ');
                    // A row with fewer words than CronIndex.Limit is skipped without notice, so a
                    // typo in the table makes an event vanish rather than fail.
                    if (words.Length >= (int)ScheduleData.CronIndex.Limit) {
                        listEvents.Add(new ScheduleData(words));
                    }
                }
            }
            return listEvents;
        }
    }

    /// <summary>
    /// 時限が変わったとき、ダンジョンに出入りしたときに予約の計算をやり直す
    /// </summary>
    public void CleanupCacheEventReserve()
    {
        cacheReserve = null;
    }

    /// <summary>
    /// 時刻のチェック。コクが進むたびに呼ばれる
    /// </summary>
    public void Check(GameDate today)
    {
        // No date, a date before the start, or no player: nothing runs, not even the resume or the
        // pending-event steps.
        if (today == null || today.IsBeforeStart || WorldData.PlayerData == null) {
            return;
        }
        AreaController ac = AreaController.Instance;

        // 中断されたイベントの再開
        if (ac != null && !ac.IsEvent) {
            // Run only while no event is on screen, so an interrupted event is not resumed on top
            // of another one.
            WorldData.SaveData.RecoverEvent();
        }

        // 開始待ちのイベント
        if (reservedEvent != null) {
            // Retried on every call, before the duplicate check below, so an event waiting for the
            // player's screen gets another chance even within the same koku.
            startReservedEvent();
        }

        // Scanning, silent effects and notices run once per date value, however often Check is
        // called.
        if (lastCheckValue == today.Value) {
            return;
        }
        lastCheckValue = today.Value;

        int year = today.ValueYear;
        int day = today.ValueDay;
        List<EventCheck> views = new List<EventCheck>();
        List<EventCheck> silents = new List<EventCheck>();
        foreach (ScheduleData sd in ListEventsAll) {
            if (!sd.IsToday(today)) {
                continue;
            }
            // Unknown here means the row does not apply now, so the row is skipped.
            EventLabel label = sd.TestEnable(today);
            if (label == EventLabel.Unknown) {
                continue;
            }
            EventCheck check = EventCheck.CheckEnvironment(label, year, day);
            // When the environment rules out the event it is dropped completely and is not run
            // silently either.
            if (!check.IsEnable) {
                continue;
            }
            // Sorted into either list, so every enabled row either reaches the screen or has its
            // effects applied.
            if (testViewEvent(check, ac)) {
                views.Add(check);
            }
            else {
                silents.Add(check);
            }
        }

        // Only one event can be on screen; the best ranked one is shown, the rest run silently.
        if (views.Count > 0) {
            // Descending by SortCode(true): with codes 9 and 5, the event with 9 is kept for the
            // screen and the one with 5 runs silently.
            views.Sort((a, b) => b.SortCode(true) - a.SortCode(true));
            for (int i = 1; i < views.Count; i++) {
                silents.Add(views[i]);
            }
            // The best event becomes the pending one and is tried at once; if it cannot start yet,
            // startReservedEvent, Update and PrintDelayPanel keep trying.
            reservedEvent = views[0];
            startReservedEvent();
        }
        foreach (EventCheck check in silents) {
            // Silent effects run after the screen event has been handed over or queued.
            runSilentEvent(check.What);
        }

        // 事前告知
        announceReserve(today);
    }

    /// <summary>
    /// 遅延していた告知パネルを出す。callback は閉じたあと（出すものが無ければすぐ）に呼ぶ
    /// </summary>
    public void PrintDelayPanel(System.Action callback)
    {
        // Queued before the open check, so a caller that arrives while a panel is open is still
        // called once that panel and any that follow are closed.
        if (callback != null) {
            listDelayCallbacks.Add(callback);
        }
        if (isDelayPanelOpen) {
            return;
        }
        if (reservedEvent != null) {
            // A pending event is given a chance before a panel is opened.
            startReservedEvent();
        }
        // Oldest notice first; later ones are opened from delayPanelClosed, so the panels appear
        // one after another.
        if (listDelayMessages.Count > 0 && canOpenPanel()) {
            AbstractRoot root = AbstractRoot.Find();
            if (root != null) {
                delayMessage msg = listDelayMessages[0];
                listDelayMessages.RemoveAt(0);
                isDelayPanelOpen = true;
                // The OK button names delayPanelClosed on this object by its name, so renaming
                // that method breaks the chain of panels.
                root.AddAlertPanel(AbstractRoot.AlertType.Normal, msg.Message,
                                   new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), gameObject, "delayPanelClosed", true),
                                   msg.Title, true);
                return;
            }
        }
        // Nothing to show, or a panel cannot open now (guide view, event warp, an event on
        // screen): the callbacks run at once and any queued notices wait for a later call.
        callDelayCallbacks();
    }

    /// <summary>
    /// プレイヤー（または man）が今の時限に予約されたイベントの参加者か。
    /// area を指定した場合、そのイベントの会場が area ならば予約とはみなさない
    /// </summary>
    public bool TestReserve(HumanData man, AreaName area = AreaName.unknown)
    {
        // No one to test, so no reservation.
        if (man == null) {
            return false;
        }
        foreach (reserveInfo ri in getReserves()) {
            List<HumanData> list = ri.Check.ListHumans;
            // Compared by ManId, so another HumanData object for the same person still matches.
            if (list != null && list.FindIndex(h => h != null && h.ManId == man.ManId) >= 0) {
                // A reservation whose venue is area is ignored. For example, someone due at a
                // funeral at area_catacombe counts as reserved when asked with no area, but not
                // when asked with area_catacombe.
                if (area == AreaName.unknown || !ri.Check.Area.IsEqual(area)) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 今日のそのイベントが見物できる時間帯であれば予定を返す
    /// </summary>
    public ScheduleData TestTodayEvent(EventLabel label)
    {
        GameDate today = WorldData.SaveData.Today;
        foreach (ScheduleData sd in ListEventsAll) {
            // Several rows can share a label (StrikersLeague1 has two); the first one in table
            // order that is today and passes TestGayaTime is returned.
            if (sd.GetLabel == label && sd.IsToday(today) && sd.TestGayaTime()) {
                return sd;
            }
        }
        return null;
    }

    /// <summary>
    /// イベントのプレハブ名（Resources/Event/ 以下）。プレハブの無いラベルは null
    /// </summary>
    public string GetPrefabName(EventLabel label)
    {
        // A null result marks a calendar-only label; testViewEvent relies on it so these labels
        // never reach the screen.
        switch (label) {
        case EventLabel.Unknown:
        case EventLabel.Birthday:
        case EventLabel.WeddingAniv:
        case EventLabel.LoverDate:
            return null;
        }
        // Funeral gives "evtFuneral"; the name follows the enum text.
        return "evt" + label.ToString();
    }

    public string GetTitle(EventLabel label)
    {
        EventInfo info = getInfo(label);
        if (info == null) {
            return string.Empty;
        }
        // Unknown or any label without an entry gives an empty string in both languages.
        return LanguageSettings.IsJapanese ? info.TitleJa : info.TitleEn;
    }

    public string GetDescription(EventLabel label)
    {
        EventInfo info = getInfo(label);
        if (info == null) {
            return string.Empty;
        }
        return LanguageSettings.IsJapanese ? info.DescriptionJa : info.DescriptionEn;
    }

    /// <summary>
    /// カレンダーのアイコン名（CalendarData.iconLevel の名前）
    /// </summary>
    public string GetIcon(EventLabel label)
    {
        EventInfo info = getInfo(label);
        return (info != null) ? info.Icon : null;
    }

    /// <summary>
    /// 今年の開催日（と時刻）の文字列。予定表に無いものは空文字
    /// </summary>
    public string GetDayString(EventLabel label)
    {
        GameDate today = WorldData.SaveData.Today;
        int year = today.ValueYear;
        List<int> days = new List<int>();
        ScheduleData first = null;
        foreach (ScheduleData sd in ListEventsAll) {
            // Every row of the label that applies this year contributes days, and a day appearing
            // in two rows is listed once.
            if (sd.GetLabel != label || !sd.TestCalendarYear(year)) {
                continue;
            }
            if (first == null) {
                // The time shown comes from the first matching row only. For StrikersLeague1,
                // whose rows are Afternoon First and Evening First, the result carries the
                // afternoon time.
                first = sd;
            }
            for (int d = 0; d < GameDate.LimitDay; d++) {
                if (sd.TestCalendarDay(d) && !days.Contains(d)) {
                    days.Add(d);
                }
            }
        }
        if (first == null || days.Count == 0) {
            return string.Empty;
        }
        days.Sort();
        // Every day of the year is shown as one line, not as thirty numbers.
        string result;
        if (days.Count >= GameDate.LimitDay) {
            // With every day matched, the day list is left empty and only the time remains.
            result = string.Empty;
        }
        else {
            string dayFormat = SystemTextExt.GetText(SystemText.DayFormat);
            List<string> texts = new List<string>();
            foreach (int d in days) {
                // Days are shown one-based: day index 4 prints as 5. An empty DayFormat text
                // prints the bare number.
                texts.Add(string.IsNullOrEmpty(dayFormat) ? (d + 1).ToString() : string.Format(dayFormat, d + 1));
            }
            // Joined with the ideographic comma in Japanese and with ", " otherwise.
            result = string.Join(LanguageSettings.IsJapanese ? "、" : ", ", texts.ToArray());
        }
        GameDate.Hour hour = first.GetHour();
        GameDate.Koku koku = first.GetKoku();
        // When either part is Limit no time is added, and the result may stay empty.
        if (hour != GameDate.Hour.Limit && koku != GameDate.Koku.Limit) {
            string time = GameDate.HourKokuString(hour, koku);
            if (!string.IsNullOrEmpty(time)) {
                result = string.IsNullOrEmpty(result) ? time : (result + " " + time);
            }
        }
        return result;
    }

    /// <summary>
    /// 予定表の会場（今日の行を優先）。予定表に無いものは unknown
    /// </summary>
    public AreaName GetEventArea(EventLabel label)
    {
        GameDate today = WorldData.SaveData.Today;
        ScheduleData found = null;
        foreach (ScheduleData sd in ListEventsAll) {
            if (sd.GetLabel != label) {
                continue;
            }
            // A row that is today wins. Otherwise the first row in table order is used, and a
            // label with no row gives AreaName.unknown.
            if (sd.IsToday(today)) {
                return sd.GetArea;
            }
            if (found == null) {
                found = sd;
            }
        }
        return (found != null) ? found.GetArea : AreaName.unknown;
    }

    /// <summary>
    /// 表示用の会場。人によって変わる会場（自宅など）は unknown
    /// </summary>
    public AreaName FindArea(EventLabel label)
    {
        // Unlike GetEventArea, the date is ignored and rows whose area is not enabled are skipped,
        // so a per-person venue falls through to the EventInfo area.
        foreach (ScheduleData sd in ListEventsAll) {
            if (sd.GetLabel == label) {
                AreaName area = sd.GetArea;
                if (area.IsEnable()) {
                    return area;
                }
            }
        }
        EventInfo info = getInfo(label);
        return (info != null) ? info.Area : AreaName.unknown;
    }

    /// <summary>
    /// 会話イベントの引数を積む。直後の "silentEvent" + name のメッセージで取り出す
    /// </summary>
    public void AddTalkEventArg(string name, AnimalData owner1, AnimalData owner2)
    {
        // Entries with the same name are removed in the order they were added, one per handler
        // call.
        listTalkEventArgs.Add(new talkEventArg(name, owner1, owner2));
    }

    //============================================================
    // 内部
    //============================================================

    /// <summary>
    /// プレイヤーがイベントを画面で見るか：エリアの画面にいて、ダンジョンにも他のイベントにもおらず、
    /// 会場にいるとき
    /// </summary>
    private bool testViewEvent(EventCheck check, AreaController ac)
    {
        // An event with no prefab or no area controller can only run silently.
        if (ac == null || string.IsNullOrEmpty(GetPrefabName(check.What))) {
            return false;
        }
        HumanData player = WorldData.PlayerData;
        if (player == null || player.IsDungeon) {
            return false;
        }
        // The mourner of a dead player only needs a real venue, because startReservedEvent moves
        // them there.
        if (isLedToFuneral(check, player)) {
            return eventArea(check).IsEnable();
        }
        // Everyone else must already stand at the venue; there is no travel to an event.
        return eventArea(check).IsEnable() && player.NowArea.IsEqual(eventArea(check));
    }

    /// <summary>
    /// 死んだプレイヤーを見送る者は自分では歩けない（移動はすべて断られる）ので、葬儀の会場へ連れて行く
    /// </summary>
    private static bool isLedToFuneral(EventCheck check, HumanData player)
    {
        // All three must hold: the event is a funeral, the player is in the dead-view state, and
        // the player is the one the event centres on.
        return check.What == EventLabel.Funeral && player.IsDeadViewPC && check.IsProtagonistPC;
    }

    /// <summary>
    /// 会場へ連れて行ったイベントは、その画面が出来てから始める
    /// </summary>
    void Update()
    {
        // Checked every frame while the event warp lasts, so the event starts on the first frame
        // the venue is ready.
        if (reservedEvent != null && WorldData.IsWarpEvent) {
            startReservedEvent();
        }
    }

    /// <summary>
    /// イベントの会場。EventCheck が決めない（DailyAngel）ときは予定表の行の会場
    /// </summary>
    private AreaName eventArea(EventCheck check)
    {
        // An area from EventCheck takes priority; otherwise the table row's venue is used, found
        // through GetEventArea.
        return check.Area.IsEnable() ? check.Area : GetEventArea(check.What);
    }

    private bool canOpenPanel()
    {
        // A panel is never opened over the guide, during an event warp, or while an event is on
        // screen.
        if (WorldData.IsGuideView || WorldData.IsWarpEvent) {
            return false;
        }
        AreaController ac = AreaController.Instance;
        if (ac != null && ac.IsEvent) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 開始待ちのイベントを、始められるなら始める
    /// </summary>
    private void startReservedEvent()
    {
        // Copied first because the branches below may clear reservedEvent before they use the
        // check.
        EventCheck check = reservedEvent;
        if (check == null) {
            return;
        }
        AreaController ac = AreaController.Instance;
        HumanData player = WorldData.PlayerData;
        // Warp under way but the new area is not ready (scene change, or the controller still on
        // another area): the event stays pending for Update.
        if (WorldData.IsWarpEvent && (ac == null || GameSystem.Instance.IsSceneChangeNow || !ac.CurrentArea.IsEqual(player.NowArea))) {
            // The place the player is taken to is still loading.
            return;
        }
        // Must come before the absence test below; otherwise a mourner away from the catacombs
        // would have the funeral run silently instead of being taken there.
        if (ac != null && player != null && !player.NowArea.IsEqual(eventArea(check)) && isLedToFuneral(check, player)) {
            // The event warp: the world waits while the place loads, and the event starts there (Update).
            WorldData.PauseEventWarp();
            GameSystem.Instance.SetEventWarpPlayer();
            // reservedEvent is left set, so Update starts the funeral once the player has arrived.
            player.ChangeCurrentArea(eventArea(check), true);
            return;
        }
        // No controller, no player, in a dungeon or away from the venue: the event is cleared and
        // its effects applied without the screen.
        if (ac == null || player == null || player.IsDungeon || !player.NowArea.IsEqual(eventArea(check))) {
            // The player has left the place: the event is held without them.
            reservedEvent = null;
            runSilentEvent(check.What);
            return;
        }
        // The event is kept and retried by the next Check, Update or PrintDelayPanel call.
        if (ac.IsEvent || WorldData.IsGuideView) {
            // Started by the next Check or PrintDelayPanel.
            return;
        }
        // Cleared before MakeEvent so that no later call starts the same event a second time.
        reservedEvent = null;
        HumanData owner1 = null;
        HumanData owner2 = null;
        // Only the wedding hands its people to the event, the couple from today's wedding
        // schedule; every other event gets two nulls.
        if (check.What == EventLabel.MarriagePartA) {
            WeddingData.Info info = WorldData.WeddingSchedules.Today;
            if (info != null) {
                owner1 = info.Male;
                owner2 = info.Female;
            }
        }
        ac.MakeEvent(GetPrefabName(check.What), owner1, owner2);
    }

    /// <summary>
    /// 今の時限に予約されているイベントの一覧（時限が変わるまでキャッシュする）
    /// </summary>
    private List<reserveInfo> getReserves()
    {
        // Built once and reused until CleanupCacheEventReserve or ResetSchedule sets it back to
        // null. When save data, today or the player is missing, the empty list is cached as well
        // and stays until then.
        if (cacheReserve == null) {
            cacheReserve = new List<reserveInfo>();
            if (WorldData.SaveData != null && WorldData.SaveData.Today != null && WorldData.PlayerData != null) {
                GameDate today = WorldData.SaveData.Today;
                if (!today.IsBeforeStart) {
                    foreach (ScheduleData sd in ListEventsAll) {
                        if (!sd.IsToday(today)) {
                            continue;
                        }
                        // The row's own reservation test is used here, not TestEnable(today) as in
                        // Check, so this list can differ from what actually starts.
                        EventLabel label = sd.TestReserve();
                        // The morning report is not a gathering to announce or to keep people for.
                        if (label == EventLabel.Unknown || label == EventLabel.DailyAngel) {
                            continue;
                        }
                        // Only rows whose environment holds are kept; their checks give the
                        // participants that TestReserve searches.
                        EventCheck check = EventCheck.CheckEnvironment(label, today.ValueYear, today.ValueDay);
                        if (check.IsEnable) {
                            cacheReserve.Add(new reserveInfo(sd, check));
                        }
                    }
                }
            }
        }
        return cacheReserve;
    }

    /// <summary>
    /// プレイヤーが主役のイベントを一日一度だけ告知する
    /// </summary>
    private void announceReserve(GameDate today)
    {
        // Whole days since the epoch; a new day clears the list.
        int day = today.Value / (4 * 4);
        // For example, values 32 to 47 give the same key 2, so a label announced at value 33 is
        // not announced again at 40.
        if (announcedDay != day) {
            announcedDay = day;
            listAnnounced.Clear();
        }
        foreach (reserveInfo ri in getReserves()) {
            EventCheck check = ri.Check;
            // Only events centred on the player are announced.
            if (!check.IsProtagonistPC) {
                continue;
            }
            if (listAnnounced.Contains(check.What)) {
                continue;
            }
            // Marked before the text is built, so a label whose format text is missing is still
            // counted as announced and is not retried that day.
            listAnnounced.Add(check.What);

            SystemText form;
            switch (check.What) {
            case EventLabel.Critical:
                form = SystemText.CriticalEventStartFormat;
                break;
            case EventLabel.Born:
                form = SystemText.BornEventStartFormat;
                break;
            default:
                form = SystemText.EventStartFormat;
                break;
            }
            // A deathbed and a birth each have their own format; every other label shares
            // EventStartFormat.
            string format = SystemTextExt.GetText(form);
            if (string.IsNullOrEmpty(format)) {
                continue;
            }
            string title = GetTitle(check.What);
            // Hour and koku come from the row that fired, not from the EventCheck.
            string time = GameDate.HourKokuString(ri.Schedule.GetHour(), ri.Schedule.GetKoku());
            // Empty when the check has no enabled venue, for example one that depends on a
            // person's home.
            string area = check.Area.IsEnable() ? AreaData.GetAreaName(check.Area) : string.Empty;
            string who = string.Empty;
            // Only the first participant is named, and only when that entry is not null.
            if (check.ListHumans != null && check.ListHumans.Count > 0 && check.ListHumans[0] != null) {
                who = check.ListHumans[0].Name;
            }
            // The format receives title, time, area and name as {0} to {3}; a format may use any
            // of them.
            listDelayMessages.Add(new delayMessage(title, string.Format(format, title, time, area, who)));
        }
    }

    /// <summary>
    /// 告知パネルの OK（AlertPanel.ButtonParam からメソッド名で呼ばれる）
    /// </summary>
    private void delayPanelClosed()
    {
        // Reached through the OK button of the panel opened in PrintDelayPanel.
        isDelayPanelOpen = false;
        if (listDelayMessages.Count > 0 && canOpenPanel()) {
            // The next message is shown before the callbacks run.
            PrintDelayPanel(null);
            return;
        }
        callDelayCallbacks();
    }

    private void callDelayCallbacks()
    {
        if (listDelayCallbacks.Count > 0) {
            // Copied and cleared before the calls, so a callback that calls PrintDelayPanel adds
            // to a fresh list instead of changing the one being looped over.
            List<System.Action> calls = new List<System.Action>(listDelayCallbacks);
            listDelayCallbacks.Clear();
            foreach (System.Action call in calls) {
                call();
            }
        }
    }

    private talkEventArg popTalkEventArg(EventLabel label)
    {
        // Matched on the enum's text, the same text AddTalkEventArg was given.
        string name = label.ToString();
        int index = listTalkEventArgs.FindIndex(a => a.Name == name);
        // Nothing queued under this name gives null; callers ignore the result.
        if (index < 0) {
            return null;
        }
        talkEventArg arg = listTalkEventArgs[index];
        listTalkEventArgs.RemoveAt(index);
        return arg;
    }

    /// <summary>
    /// 画面に出さずにイベントの結果だけを反映する
    /// </summary>
    private void runSilentEvent(EventLabel label)
    {
        // Labels not listed have no silent effect.
        switch (label) {
        case EventLabel.Critical:
            {
                ManID dead = WorldData.SaveData.TomorrowDead;
                // Only a living person who is not the player is killed, and only through the
                // TomorrowDead entry of the save.
                if (dead != null && dead.Data != null && dead.Data.IsLiving && !dead.Data.IsPlayer) {
                    dead.Data.Kill();
                }
            }
            break;

        case EventLabel.Born:
        case EventLabel.BornPartB:
            {
                ManID mother = WorldData.SaveData.TodayBorn;
                if (mother != null && mother.Data != null) {
                    List<HumanData> babys = mother.Data.GetTodayBabys(true);
                    if (babys != null) {
                        foreach (HumanData baby in babys) {
                            // Only babies still marked as fetuses change, so running Born and then
                            // BornPartB does not convert anyone twice.
                            if (baby.IsFetus) {
                                baby.ChangeToBaby();
                            }
                        }
                    }
                }
            }
            break;

        case EventLabel.MarriagePartA:
            {
                WeddingData.Info info = WorldData.WeddingSchedules.Today;
                // Both partners must be present, or no marriage is made.
                if (info != null && info.Male != null && info.Female != null) {
                    WorldData.MarriageHumans(info.Male, info.Female);
                }
            }
            break;

        case EventLabel.Coronation:
            // Completed only once, and only when a ruler exists.
            if (!WorldData.SaveData.KingData.IsCoronation && WorldData.SaveData.KingData.Data != null) {
                WorldData.SaveData.KingData.CompleteCoronation();
            }
            break;

        case EventLabel.Festival1:
            WorldData.Companys.FishCompe.Prize();
            break;

        case EventLabel.Graduation:
            silentEventGraduation();
            break;
        case EventLabel.Admission:
            silentEventAdmission();
            break;

        case EventLabel.Assembly:
            // The council runs in this order: NPC policy choice, NPC approval votes, the
            // resolution test, the ruler's choice when a ruler exists, and finally closing the
            // debate.
            WorldData.SaveData.SelectPolicyAutoNPC();
            WorldData.SaveData.SetApprovalOrDisapprovalAutoNPC();
            WorldData.SaveData.TestResolution();
            {
                HumanData king = WorldData.SaveData.KingData.Data;
                if (king != null) {
                    WorldData.SaveData.KingSelectPolicy(king);
                }
            }
            WorldData.SaveData.FinalizeDiscussion();
            break;

        case EventLabel.Contest:
            // Male votes, then female votes, then the congratulations.
            WorldData.SaveData.NpcEnaVoteMale();
            WorldData.SaveData.NpcEnaVoteFemale();
            WorldData.SaveData.EnaCongraturations();
            break;

        case EventLabel.GunnerElection:
            silentEventGunnerElection();
            break;

        case EventLabel.KnightCup1:
        case EventLabel.ChooseCup1:
        case EventLabel.DragonDropCup1:
        case EventLabel.StrikersLeague1:
        case EventLabel.DragonBattle1:
            // MatchData sends "silentEvent" + the second part when the bout is over.
            WorldData.Companys.Matches.UpdateMatch(label, false);
            break;
        }
    }

    //============================================================
    // SendMessage("silentEvent" + ラベル) の受け口
    //============================================================

    /// <summary>
    /// 番長選挙：投票先の中から次の番長を選ぶ
    /// </summary>
    public void silentEventGunnerElection()
    {
        // Candidates in ranking order; an empty or null list leaves the chief unchanged.
        List<HumanData> votes = WorldData.Companys.Gunners.VoteMember();
        if (votes != null && votes.Count > 0) {
            int[] weights = new int[votes.Count];
            for (int i = 0; i < votes.Count; i++) {
                // Higher in the ranking, more votes.
                weights[i] = votes.Count - i;
            }
            HumanData chief = votes[UnityUtility.Lottery(weights)];
            // A dead candidate who is drawn is not replaced by another draw, and no chief is set
            // this time.
            if (chief != null && chief.IsLiving) {
                WorldData.Companys.Gunners.SetNextChief(chief);
            }
        }
    }

    /// <summary>
    /// 入学：新入生を学校へ
    /// </summary>
    public void silentEventAdmission()
    {
        // Public because the silent handlers are reached by SendMessage with their method name;
        // renaming one breaks that lookup.
        WorldData.Companys.School.Admission();
    }

    /// <summary>
    /// 卒業：三年生を大人に
    /// </summary>
    public void silentEventGraduation()
    {
        WorldData.Companys.School.Graduation();
    }

    /// <summary>
    /// 授業の終わり：予約のやり直し（先生の予定が変わる）
    /// </summary>
    public void silentEventSchool()
    {
        // A lesson's end only forces the reservation list to be rebuilt on its next use.
        CleanupCacheEventReserve();
    }

    // 試合の後半：結果は MatchData が反映済み
    public void silentEventKnightCup2() { CleanupCacheEventReserve(); }
    /// <summary>
    /// Each second part only drops the cached reservations, since the participants change after a
    /// bout.
    /// </summary>
    public void silentEventChooseCup2() { CleanupCacheEventReserve(); }
    public void silentEventDragonDropCup2() { CleanupCacheEventReserve(); }
    public void silentEventStrikersLeague2() { CleanupCacheEventReserve(); }
    public void silentEventDragonBattle2() { CleanupCacheEventReserve(); }

    // 会話から始まるイベント：効果は TalkEffect が反映済みなので、積まれた引数を降ろすだけ
    public void silentEventNewPriestMaster() { popTalkEventArg(EventLabel.NewPriestMaster); }
    /// <summary>
    /// Each handler removes the oldest queued argument for its label, if any, so arguments do not
    /// pile up.
    /// </summary>
    public void silentEventNewMikoMaster() { popTalkEventArg(EventLabel.NewMikoMaster); }
    public void silentEventNewPriestSlave() { popTalkEventArg(EventLabel.NewPriestSlave); }
    public void silentEventNewMikoSlave() { popTalkEventArg(EventLabel.NewMikoSlave); }
    public void silentEventNextStriker() { popTalkEventArg(EventLabel.NextStriker); }
    public void silentEventLoverDate01() { popTalkEventArg(EventLabel.LoverDate01); }
    public void silentEventLoverDate02() { popTalkEventArg(EventLabel.LoverDate02); }
    public void silentEventLoverDate03() { popTalkEventArg(EventLabel.LoverDate03); }
    public void silentEventLoverDate04() { popTalkEventArg(EventLabel.LoverDate04); }
    public void silentEventLoverDate05() { popTalkEventArg(EventLabel.LoverDate05); }
    public void silentEventLoverDate06() { popTalkEventArg(EventLabel.LoverDate06); }
    public void silentEventLoverDate07() { popTalkEventArg(EventLabel.LoverDate07); }
    public void silentEventLoverDate08() { popTalkEventArg(EventLabel.LoverDate08); }
    public void silentEventLoverDate09() { popTalkEventArg(EventLabel.LoverDate09); }
    public void silentEventLoverDate10() { popTalkEventArg(EventLabel.LoverDate10); }
    public void silentEventPlayFriend() { popTalkEventArg(EventLabel.PlayFriend); }
    public void silentEventDrink() { popTalkEventArg(EventLabel.Drink); }
    public void silentEventDrink2() { popTalkEventArg(EventLabel.Drink2); }
    public void silentEventChildDate() { popTalkEventArg(EventLabel.ChildDate); }
    public void silentEventParentDate1() { popTalkEventArg(EventLabel.ParentDate1); }
    public void silentEventParentDate2() { popTalkEventArg(EventLabel.ParentDate2); }
    public void silentEventParentDate3() { popTalkEventArg(EventLabel.ParentDate3); }
    public void silentEventParentDate4() { popTalkEventArg(EventLabel.ParentDate4); }
}
