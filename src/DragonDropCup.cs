/*
 * Runs a single-elimination cup of eleven matches held on fixed days, tracks its betting data, and
 * records the champion's later bout against the dragon. Setup resets the bracket through cleanup
 * and seats members of three companies, with seeds entering in the second round. Each day,
 * SetWinner or SilentBattle settles the day's match and moves the winner into the slot named by
 * that match's next game and side. The final, whose next game is itself, crowns the champion and
 * stores the champion's company for the next cup's seeding. State changes raise the changed flag,
 * and Save must write fields in the order the loading constructor reads them.
 */
using System.Collections.Generic;

[System.Serializable]
public class DragonDropCup
{
    /// <summary>
    /// Runtime-only dirty flag: state changes set it, the loading constructor clears it, and
    /// callers read or reset it through IsChanged.
    /// </summary>
    [System.NonSerialized]
    private bool changed;
    /// <summary>
    /// Company of the last final's winner. cleanup does not reset it, so it survives into the next
    /// Setup, where it decides who gets the fourth seed and who meets in the fourth first-round
    /// match.
    /// </summary>
    private HumanData.Group oldChampionTeam;
    /// <summary>
    /// One record per match, each carrying its own day, so lookups by day or by match index scan
    /// this list and take the first hit.
    /// </summary>
    private List<tournamentSchedule> schedules;
    private GambleData gambleData;
    /// <summary>
    /// Set only by SetDragonLose when a champion exists; cleared by SetDragonWin and cleanup.
    /// </summary>
    private bool dragonLose;

    /// <summary>
    /// A fresh cup starts dirty, with no previous champion team and the empty bracket built by
    /// cleanup.
    /// </summary>
    public DragonDropCup()
    {
        changed = true;
        oldChampionTeam = HumanData.Group.Unknown;
        cleanup();
    }

    /// <summary>
    /// Loading constructor. The reads here mirror Save field for field, so the two must change
    /// together; the bool parameter only selects this overload.
    /// </summary>
    protected DragonDropCup(bool load)
    {
        oldChampionTeam = (HumanData.Group)SaveManager.ReadByte();

        schedules = new List<tournamentSchedule>();
        int scheduleCount = SaveManager.ReadByte();
        if (scheduleCount > 0)
        {
            for (int i = 0; i < scheduleCount; i++)
            {
                schedules.Add(tournamentSchedule.Load());
            }
        }

        // A false presence flag still yields an empty GambleData, so the field is not left null
        // after loading.
        if (SaveManager.ReadBool())
        {
            gambleData = GambleData.LoadFromStream();
        }
        else
        {
            gambleData = new GambleData();
        }
        dragonLose = SaveManager.ReadBool();
        // Freshly loaded state matches what is stored, so it starts clean.
        changed = false;
    }

    public bool IsChanged
    {
        get
        {
            return changed;
        }
        set
        {
            changed = value;
        }
    }

    /// <summary>
    /// Returns the first match held on the given day, or null on days without one, such as day 7 or
    /// day 20 in the bracket built by cleanup.
    /// </summary>
    private tournamentSchedule getSchedule(int day)
    {
        if (schedules != null)
        {
            for (int i = 0; i < schedules.Count; i++)
            {
                var g = schedules[i];
                if (g != null && g.Day == day)
                {
                    return g;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Finds a match by its bracket index; null when the index is not in the list, such as Unknown.
    /// </summary>
    private tournamentSchedule getSchedule(Index index)
    {
        if (schedules != null)
        {
            for (int i = 0; i < schedules.Count; i++)
            {
                var g = schedules[i];
                if (g != null && g.CurrentGame == index)
                {
                    return g;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Today's match, looked up from the current world date on every access.
    /// </summary>
    private tournamentSchedule gameToday
    {
        get
        {
            return getSchedule(WorldData.SaveData.Today.ValueDay);
        }
    }

    /// <summary>
    /// Same lookup one day ahead; on day 16 this resolves to the final on day 17.
    /// </summary>
    private tournamentSchedule gameTomorrow
    {
        get
        {
            return getSchedule(WorldData.SaveData.Today.ValueDay + 1);
        }
    }

    /// <summary>
    /// Null on days without a match, and also while the slot is empty or holds a king, because
    /// tournamentSchedule.Left filters those out.
    /// </summary>
    public HumanData TodayLeft
    {
        get
        {
            var gameInfo = gameToday;
            if (gameInfo != null)
            {
                return gameInfo.Left;
            }
            return null;
        }
    }

    public HumanData TodayRight
    {
        get
        {
            var gameInfo = gameToday;
            if (gameInfo != null)
            {
                return gameInfo.Right;
            }
            return null;
        }
    }
    /// <summary>
    /// Matches by ManId against today's two slots; a null man or a day without a match gives false.
    /// </summary>
    public bool IsTodayFighter(HumanData man)
    {
        if (man != null)
        {
            var left = TodayLeft;
            if (left != null && left.ManId == man.ManId)
            {
                return true;
            }
            var right = TodayRight;
            if (right != null && right.ManId == man.ManId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same check as IsTodayFighter, against tomorrow's match.
    /// </summary>
    public bool IsTomorrowFighter(HumanData man)
    {
        if (man != null)
        {
            var left = TomorrowLeft;
            if (left != null && left.ManId == man.ManId)
            {
                return true;
            }
            var right = TomorrowRight;
            if (right != null && right.ManId == man.ManId)
            {
                return true;
            }
        }
        return false;
    }

    public HumanData TomorrowLeft
    {
        get
        {
            var gameInfo = gameTomorrow;
            if (gameInfo != null)
            {
                return gameInfo.Left;
            }
            return null;
        }
    }

    public HumanData TomorrowRight
    {
        get
        {
            var gameInfo = gameTomorrow;
            if (gameInfo != null)
            {
                return gameInfo.Right;
            }
            return null;
        }
    }

    /// <summary>
    /// On day 20 of a cup year, from evening on, a lost dragon bout makes the cup champion the
    /// day's winner. Otherwise the result comes from today's match record, and since day 20 has
    /// none in the bracket, it is null there.
    /// </summary>
    public HumanData TodayWinner
    {
        get
        {
            if (WorldData.SaveData.Today.IsDDCupYear &&
                WorldData.SaveData.Today.ValueDay == 20)
            {
                switch (WorldData.SaveData.Today.ValueHour)
                {
                    case GameDate.Hour.Evening:
                    case GameDate.Hour.Night:
                        if (DragonLose)
                        {
                            return TournamentWinner;
                        }
                        break;
                }
            }
            var gameInfo = gameToday;
            if (gameInfo != null)
            {
                return gameInfo.Win;
            }
            return null;
        }
    }

    public bool DragonLose
    {
        get
        {
            return dragonLose;
        }
    }

    /// <summary>
    /// True only once the dragon has lost and the champion's own dragon-slayer state is set, which
    /// SetDragonLose does.
    /// </summary>
    public bool IsDragonSlayer
    {
        get
        {
            if (dragonLose)
            {
                var winner = TournamentWinner;
                if (winner != null)
                {
                    return winner.IsDragonSlayer;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Winner stored on the final; null until the final on day 17 has been settled.
    /// </summary>
    public HumanData TournamentWinner
    {
        get
        {
            var finalGameInfo = getSchedule(Index.FinalMatch);
            if (finalGameInfo != null)
            {
                return finalGameInfo.Win;
            }
            return null;
        }
    }

    /// <summary>
    /// Builds a MatchInfo from a match's day, fighters and winner; null for an index not in the
    /// bracket.
    /// </summary>
    public MatchInfo GetMatchInfo(Index index)
    {
        if (schedules != null)
        {
            var game = getSchedule(index);
            if (game != null)
            {
                MatchInfo info = new MatchInfo(game.Day, game.Left, game.Right, game.Win);
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// Lists who fights on a day. On day 20 of a cup year this is the champion alone; it is null
    /// when no final has been won or the champion is a king. On other days it gives the match's
    /// non-null fighters, or null when there is no match or both slots are empty.
    /// </summary>
    public List<HumanData> GetPairFighter(int day)
    {
        if (WorldData.SaveData.Today.IsDDCupYear && day == 20)
        {
            var win = TournamentWinner;
            if (win != null)
            {
                if (!win.IsKing)
                {
                    List<HumanData> fighters = new List<HumanData>();
                    fighters.Add(win);
                    return fighters;
                }
            }
            return null;
        }

        var game = getSchedule(day);
        if (game != null)
        {
            List<HumanData> fighters = new List<HumanData>();
            HumanData fighter;
            if ((fighter = game.Left) != null)
            {
                fighters.Add(fighter);
            }
            if ((fighter = game.Right) != null)
            {
                fighters.Add(fighter);
            }
            if (fighters.Count > 0)
            {
                return fighters;
            }
        }
        return null;
    }

    /// <summary>
    /// Appends at most GRADE_COUNT entries of add to list, creating list when needed. For example,
    /// six strikers add only the first four. A null add returns list unchanged, which may still be
    /// null.
    /// </summary>
    private List<HumanData> addList(List<HumanData> list, List<HumanData> add)
    {
        if (add != null)
        {
            if (list == null)
            {
                list = new List<HumanData>();
            }
            var limit = GRADE_COUNT;
            foreach (var e in add)
            {
                list.Add(e);
                limit--;
                if (limit <= 0)
                {
                    break;
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Uses the entrant list held by gambleData once it has any. Before that, it builds a candidate
    /// list from the first four of each company, so up to twelve people.
    /// </summary>
    public List<HumanData> Fighters
    {
        get
        {
            if (gambleData != null)
            {
                var list = gambleData.AlLFighter;
                if (list != null && list.Count > 0)
                {
                    return list;
                }
            }
            var fighters = addList(null, WorldData.Companys.Strikers.AllMembers);
            // Gunners come from CurrentMembers while the other two companies use AllMembers, the
            // same sources Setup seats from.
            fighters = addList(fighters, WorldData.Companys.Gunners.CurrentMembers);
            fighters = addList(fighters, WorldData.Companys.Knights.AllMembers);
            return fighters;
        }
    }

    /// <summary>
    /// Compares by AnimalId against Fighters, so it follows gambleData's list once that is filled.
    /// </summary>
    public bool IsEntry(HumanData man)
    {
        return Fighters.FindIndex((f) => f.AnimalId == man.AnimalId) >= 0;
    }

    /// <summary>
    /// Resets to a new cup: clears the dragon result, installs an empty eleven-match bracket and
    /// replaces the betting data. Each record gives the match, its day, then the match and side its
    /// winner moves to. First-round winners go to the left of the matching second-round match,
    /// where seeds hold the right.
    /// </summary>
    public void cleanup()
    {
        dragonLose = false;
        changed = true;
        // In this table only the final points at itself, with Zone.Win. SetWinner uses that
        // self-reference to detect the final, and Zone.Win matches neither seating case.
        schedules = new List<tournamentSchedule>()
        {
            new tournamentSchedule(Index.FirstMatch1,  4, Index.SecondMatch1, Zone.Left),
            new tournamentSchedule(Index.FirstMatch2,  5, Index.SecondMatch2, Zone.Left),
            new tournamentSchedule(Index.FirstMatch3,  6, Index.SecondMatch3, Zone.Left),
            new tournamentSchedule(Index.FirstMatch4,  8, Index.SecondMatch4, Zone.Left),
            new tournamentSchedule(Index.SecondMatch1, 9, Index.SemifinalMatch1, Zone.Left),
            new tournamentSchedule(Index.SecondMatch2, 10, Index.SemifinalMatch1, Zone.Right),
            new tournamentSchedule(Index.SecondMatch3, 12, Index.SemifinalMatch2, Zone.Left),
            new tournamentSchedule(Index.SecondMatch4, 13, Index.SemifinalMatch2, Zone.Right),
            new tournamentSchedule(Index.SemifinalMatch1, 14, Index.FinalMatch, Zone.Left),
            new tournamentSchedule(Index.SemifinalMatch2, 16, Index.FinalMatch, Zone.Right),
            new tournamentSchedule(Index.FinalMatch, 17, Index.FinalMatch, Zone.Win),
        };
        gambleData = new GambleData();
    }

    /// <summary>
    /// Seats man only in an empty slot and records how he entered: seeds through SkipEntryForSeed,
    /// others through MatchEntry. Returns false for a null man, an unknown match, a taken slot or a
    /// side other than Left or Right.
    /// </summary>
    private bool setInitialEntry(Index gID, Zone side, bool isSeed, HumanData man)
    {
        if (man != null)
        {
            var gameInfo = getSchedule(gID);
            if (gameInfo != null)
            {
                switch (side)
                {
                    case Zone.Left:
                        if (gameInfo.Left == null)
                        {
                            changed = true;
                            gameInfo.SetLeft(man);
                            if (isSeed)
                            {
                                man.SkipEntryForSeed();
                            }
                            else
                            {
                                man.MatchEntry();
                            }
                            return true;
                        }
                        break;
                    case Zone.Right:
                        if (gameInfo.Right == null)
                        {
                            changed = true;
                            gameInfo.SetRight(man);
                            if (isSeed)
                            {
                                man.SkipEntryForSeed();
                            }
                            else
                            {
                                man.MatchEntry();
                            }
                            return true;
                        }
                        break;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Returns null for a null list or an index past its end, so a short company just leaves a slot
    /// empty. Only non-negative indexes are passed here.
    /// </summary>
    private HumanData safeAccessList(List<HumanData> list, int index)
    {
        if (list != null && list.Count > 0 && index < list.Count)
        {
            return list[index];
        }
        return null;
    }

    /// <summary>
    /// Calls cleanup before seating, so any previous bracket and bets are discarded. Null entries
    /// are skipped by setInitialEntry, and the method returns true regardless.
    /// </summary>
    public bool Setup()
    {
        changed = true;
        cleanup();
        var strikers = WorldData.Companys.Strikers.AllMembers;
        var gunners = WorldData.Companys.Gunners.CurrentMembers;
        var knights = WorldData.Companys.Knights.AllMembers;

        // The first three matches each pair member 2 of one company with member 3 of another,
        // rotating through strikers, gunners and knights.
        setInitialEntry(Index.FirstMatch1, Zone.Left, false, safeAccessList(strikers, 2));
        setInitialEntry(Index.FirstMatch1, Zone.Right, false, safeAccessList(gunners, 3));

        setInitialEntry(Index.FirstMatch2, Zone.Left, false, safeAccessList(gunners, 2));
        setInitialEntry(Index.FirstMatch2, Zone.Right, false, safeAccessList(knights, 3));

        setInitialEntry(Index.FirstMatch3, Zone.Left, false, safeAccessList(knights, 2));
        setInitialEntry(Index.FirstMatch3, Zone.Right, false, safeAccessList(strikers, 3));

        // The previous champion's company supplies the fourth seed, and the other two companies
        // each send their member 1 to the fourth first-round match. For example, with Striker as
        // oldChampionTeam, gunners[1] meets knights[1] and strikers[1] is seeded; with Unknown the
        // knights take the seed.
        List<HumanData> seed4, seed4left, seed4right;
        switch (oldChampionTeam)
        {
            case HumanData.Group.Knight:
                seed4 = knights;
                seed4left = strikers;
                seed4right = gunners;
                break;
            case HumanData.Group.Striker:
                seed4 = strikers;
                seed4left = gunners;
                seed4right = knights;
                break;
            case HumanData.Group.Gunner:
                seed4 = gunners;
                seed4left = knights;
                seed4right = strikers;
                break;
            default:
                seed4 = knights;
                seed4left = gunners;
                seed4right = strikers;
                break;
        }
        setInitialEntry(Index.FirstMatch4, Zone.Left, false, safeAccessList(seed4left, 1));
        setInitialEntry(Index.FirstMatch4, Zone.Right, false, safeAccessList(seed4right, 1));

        // Seeds go straight to the right slot of the second round: each company's member 0, plus
        // member 1 of the seeding company.
        setInitialEntry(Index.SecondMatch1, Zone.Right, true, safeAccessList(knights, 0));
        setInitialEntry(Index.SecondMatch2, Zone.Right, true, safeAccessList(strikers, 0));
        setInitialEntry(Index.SecondMatch3, Zone.Right, true, safeAccessList(gunners, 0));
        setInitialEntry(Index.SecondMatch4, Zone.Right, true, safeAccessList(seed4, 1));

        // cleanup has just replaced gambleData, so Fighters here builds the company-based list.
        // Every person on it is registered for betting and given the achievement, whether or not a
        // slot was found for them.
        foreach (var fighter in Fighters)
        {
            gambleData.AddFighter(fighter);
            fighter.CompleteAchievement(AchievementData.Kind.FirstDDC);
        }
        return true;
    }

    /// <summary>
    /// Settles today's match once: nothing happens when there is no match today or a winner is
    /// already stored. The winner is matched to a slot by ManId, and each occupied slot that does
    /// not match gets a loss.
    /// </summary>
    public bool SetWinner(HumanData winner)
    {
        if (winner != null)
        {
            var gameInfo = gameToday;
            if (gameInfo != null && gameInfo.Win == null)
            {
                var left = gameInfo.Left;
                var right = gameInfo.Right;

                WorldData.SetDisableSimleSavePC();
                if (left != null)
                {
                    if (left.ManId == winner.ManId)
                    {
                        gameInfo.SetWinner(winner);
                    }
                    else
                    {
                        left.IncLose();
                    }
                }
                if (right != null)
                {
                    if (right.ManId == winner.ManId)
                    {
                        gameInfo.SetWinner(winner);
                    }
                    else
                    {
                        right.IncLose();
                    }
                }

                // Win stays null when winner matched neither slot, and then nobody advances.
                if (gameInfo.Win != null)
                {
                    // Advances the winner; for example, SecondMatch2's winner becomes the right
                    // fighter of SemifinalMatch1.
                    var nextGameInfo = getSchedule(gameInfo.NextGame);
                    if (nextGameInfo != null)
                    {
                        switch (gameInfo.NextSide)
                        {
                            case Zone.Left:
                                nextGameInfo.SetLeft(winner);
                                break;
                            case Zone.Right:
                                nextGameInfo.SetRight(winner);
                                break;
                        }

                        // Only the final names itself as next game, so this branch crowns the
                        // champion. It stores the champion's company for the next cup's seeding,
                        // sets the Hero title, and pays the winner and the runner-up. Lose is read
                        // after the winner is stored because it needs all three ids.
                        if (nextGameInfo.CurrentGame == gameInfo.CurrentGame)
                        {
                            oldChampionTeam = gameInfo.Win.Company;
                            gameInfo.Win.SetTitles(HumanData.Titles.Hero);
                            WorldData.Companys.DistributionByHero(gameInfo.Win);
                            WorldData.Companys.DistributionByDDCupSecond(gameInfo.Lose);
                        }
                    }
                }

                // Win counts are raised after advancement, and only for the slot whose ManId
                // matches.
                if (left != null && left.ManId == winner.ManId)
                {
                    left.IncWin();
                }
                if (right != null && right.ManId == winner.ManId)
                {
                    right.IncWin();
                }

                changed = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Has MatchData decide today's match without playing it, then records the human of its result
    /// through SetWinner. Returns false when no result comes back or SetWinner refuses.
    /// </summary>
    public bool SilentBattle()
    {
        var man = MatchData.JudgeSilentMatch(TodayLeft, TodayRight);
        if (man != null)
        {
            return SetWinner(man.GetHuman);
        }
        return false;
    }

    /// <summary>
    /// Delegates to gambleData, which cleanup and the loading constructor both assign.
    /// </summary>
    public float GetCompetitive(HumanData fighter)
    {
        return gambleData.Competitive(fighter);
    }

    public uint Fighter2Gibble(HumanData fighter)
    {
        return gambleData.Fighter2Gibble(fighter);
    }

    /// <summary>
    /// Rejects null people and non-positive counts before asking gambleData; only an accepted bet
    /// marks the cup dirty.
    /// </summary>
    public bool AddSupport(HumanData patron, HumanData fighter, int count)
    {
        if (patron != null && fighter != null && count > 0)
        {
            if (gambleData.AddSupport(patron, fighter, count))
            {
                changed = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The payout depends on the champion and on whether the dragon lost; gambleData receives both.
    /// </summary>
    public GambleData.GibbleCash GetCash(HumanData patron)
    {
        return gambleData.GetCash(patron, TournamentWinner, dragonLose);
    }

    /// <summary>
    /// Records a dragon victory by clearing the loss flag.
    /// </summary>
    public void SetDragonWin()
    {
        changed = true;
        dragonLose = false;
    }

    /// <summary>
    /// Needs a recorded champion; without one, the cup state is left untouched.
    /// </summary>
    public void SetDragonLose()
    {
        var man = TournamentWinner;
        if (man != null)
        {
            changed = true;
            dragonLose = true;
            man.SetDragonSlayer();
        }
    }

    /// <summary>
    /// Settles the dragon bout without playing it. The champion and the dragon are judged; a human
    /// result marks the dragon's loss, and any other non-null result marks its win. A null result
    /// changes nothing and returns false.
    /// </summary>
    public bool SilentVsDragon()
    {
        var man = TournamentWinner;
        var dragon = WorldData.SaveData.DragonData;
        var loser = MatchData.JudgeSilentMatch(man, dragon);
        if (loser != null)
        {
            if (loser.IsHuman)
            {
                SetDragonLose();
            }
            else
            {
                SetDragonWin();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Lets a non-player bet or check winnings, depending on the cup period. During Subscription he
    /// bets only if he can afford at least one ticket at GambleData.Price.
    /// </summary>
    public bool GibblePanelNPC(HumanData man)
    {
        if (man != null)
        {
            var term = WorldData.SaveData.Today.TestDragonDrop;
            switch (term)
            {
                case GameDate.PeriodDD.Subscription:
                    var price = GambleData.Price;
                    if (man.Money > 0 && price > 0 && man.Money >= price)
                    {
                        var fighters = Fighters;
                        if (fighters != null && fighters.Count > 0)
                        {
                            List<HumanData> targetFighters = new List<HumanData>();
                            // Target choice: himself when he is an entrant, otherwise his living
                            // human friends who are entrants. Only when that yields nobody do
                            // IsDiligence and IsPositive decide.
                            if (fighters.FindIndex((m) => m.ManId == man.ManId) >= 0)
                            {
                                targetFighters.Add(man);
                            }
                            else if (man.ListFriends != null && man.ListFriends.Length > 0)
                            {
                                for (int i = 0; i < man.ListFriends.Length; i++)
                                {
                                    var ad = man.ListFriends[i].Data;
                                    if (ad != null && ad.IsLiving && ad.IsHuman && fighters.FindIndex((f) => f.ManId == ad.GetHuman.ManId) >= 0)
                                    {
                                        targetFighters.Add(ad.GetHuman);
                                    }
                                }
                                if (targetFighters.Count == 0)
                                {
                                    if (man.IsDiligence)
                                    {
                                        // Ascending sort by competitiveness, so index 0 is the
                                        // lowest. The difference is scaled by 100 and cast to int,
                                        // so values closer than 0.01 compare equal. A person with
                                        // both IsDiligence and IsPositive gets both picks.
                                        fighters.Sort((x, y) => (int)((GetCompetitive(x) - GetCompetitive(y)) * 100));
                                        targetFighters.Add(fighters[0]);
                                    }
                                    if (man.IsPositive)
                                    {
                                        // Descending sort, so index 0 is the most competitive
                                        // entrant.
                                        fighters.Sort((x, y) => (int)((GetCompetitive(y) - GetCompetitive(x)) * 100));
                                        targetFighters.Add(fighters[0]);
                                    }
                                }
                            }

                            if (targetFighters.Count > 0)
                            {
                                bool ready = false;
                                // Bets on each target in turn while money covers one price, and
                                // stops at the first target he can no longer afford. A fighter
                                // with gibble id 0, or whose stack is at its limit, is skipped.
                                // Returns true if any bet was accepted.
                                foreach (var f in targetFighters)
                                {
                                    if (man.Money >= price)
                                    {
                                        var gibble = Fighter2Gibble(f);
                                        if (gibble != 0 && !man.IsLimitStackItem(gibble))
                                        {
                                            var rem = man.RemainingStackItem(gibble);
                                            int count = UnityUtility.Range(0, rem, man.Money / price);
                                            if (count > 0 && AddSupport(man, f, count))
                                            {
                                                ready = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                return ready;
                            }
                        }
                    }
                    break;
                // During Cash, returns true when the world's cup instance has a payout for him;
                // nothing is claimed here.
                case GameDate.PeriodDD.Cash:
                    {
                        var cash = WorldData.Companys.DDCup.GetCash(man);
                        if (cash != null)
                        {
                            return true;
                        }
                    }
                    break;
            }
        }
        return false;
    }
    /// <summary>
    /// True on days 17 through 20 of a cup year for the champion only, covering the final through
    /// the dragon bout. hd must be non-null once a champion exists.
    /// </summary>
    public bool IsDisableCostumePeople(HumanData hd)
    {
        if (WorldData.SaveData.Today.IsDDCupYear)
        {
            if (WorldData.SaveData.Today.ValueDay >= 17 && WorldData.SaveData.Today.ValueDay <= 20)
            {
                var win = TournamentWinner;
                if (win != null && win.ManId == hd.ManId)
                {
                    return true;
                }
            }
        }   
        return false;
    }
    /// <summary>
    /// Writes oldChampionTeam, the match count and each match, a gambleData presence flag followed
    /// by its data, then dragonLose, all in the order the loading constructor reads them. Counts
    /// and enum values go out as single bytes.
    /// </summary>
    public void Save()
    {
        SaveManager.Write((byte)oldChampionTeam);

        if (schedules != null && schedules.Count > 0)
        {
            SaveManager.Write((byte)schedules.Count);
            for (int i = 0; i < schedules.Count; i++)
            {
                schedules[i].Save();
            }
        }
        else
        {
            SaveManager.Write((byte)0);
        }
        if (gambleData != null)
        {
            SaveManager.Write(true);
            gambleData.SaveToStream();
        }
        else
        {
            SaveManager.Write(false);
        }
        SaveManager.Write(dragonLose);
    }

    /// <summary>
    /// Reads a cup from the current SaveManager stream through the loading constructor.
    /// </summary>
    public static DragonDropCup Load()
    {
        return new DragonDropCup(true);
    }

    /// <summary>
    /// One bracket match: its day, the ids of both fighters and of the winner, and where the winner
    /// advances. People are held as ManID and resolved through Data on each read.
    /// </summary>
    [System.Serializable]
    private class tournamentSchedule
    {
        private Index curGame;
        private int day;
        private ManID left;
        private ManID right;
        private ManID win;

        // 次の試合
        private Index nextGame;
        private Zone nextSide;

        public tournamentSchedule(Index iniCG, int iniD, Index iniNG, Zone iniNS)
        {
            curGame = iniCG;
            day = iniD;
            left = null;
            right = null;
            win = null;
            nextGame = iniNG;
            nextSide = iniNS;
        }

        /// <summary>
        /// Reads day, match, next match and next side, then the three ids, in the same order Save
        /// writes them.
        /// </summary>
        protected tournamentSchedule(bool load)
        {
            day = SaveManager.ReadByte();
            curGame = (Index)SaveManager.ReadByte();
            nextGame = (Index)SaveManager.ReadByte();
            nextSide = (Zone)SaveManager.ReadByte();
            left = SaveManager.ReadManID();
            right = SaveManager.ReadManID();
            win = SaveManager.ReadManID();
        }

        public Index CurrentGame
        {
            get
            {
                return curGame;
            }
        }

        public int Day
        {
            get
            {
                return day;
            }
        }

        public HumanData Left
        {
            get
            {
                return getFighter(left);
            }
        }

        public HumanData Right
        {
            get
            {
                return getFighter(right);
            }
        }

        /// <summary>
        /// Returns null for an empty slot, an id with no person behind it, or a king.
        /// </summary>
        private HumanData getFighter(ManID fighter)
        {
            if (fighter != null && fighter.Data != null && !fighter.Data.IsKing)
            {
                return fighter.Data;
            }
            return null;
        }

        /// <summary>
        /// Unlike Left and Right, the winner is not filtered for kings.
        /// </summary>
        public HumanData Win
        {
            get
            {
                return win == null ? null : win.Data;
            }
        }

        /// <summary>
        /// Needs both fighters and a winner; it compares ids by Who and returns the person on the
        /// other side.
        /// </summary>
        public HumanData Lose
        {
            get
            {
                if (win != null && left != null && right != null)
                {
                    return win.Who == left.Who ? right.Data : left.Data;
                }
                return null;
            }
        }

        public Index NextGame
        {
            get
            {
                return nextGame;
            }
        }

        public Zone NextSide
        {
            get
            {
                return nextSide;
            }
        }

        /// <summary>
        /// A null argument clears the slot; otherwise a new ManID is made from the person. SetLeft
        /// and SetRight follow the same rule.
        /// </summary>
        public void SetWinner(HumanData who)
        {
            win = who == null ? null : new ManID(who);
        }

        public void SetLeft(HumanData who)
        {
            left = who == null ? null : new ManID(who);
        }

        public void SetRight(HumanData who)
        {
            right = who == null ? null : new ManID(who);
        }


        public void Save()
        {
            SaveManager.Write((byte)day);
            SaveManager.Write((byte)curGame);
            SaveManager.Write((byte)nextGame);
            SaveManager.Write((byte)nextSide);
            SaveManager.Write(left);
            SaveManager.Write(right);
            SaveManager.Write(win);
        }

        public static tournamentSchedule Load()
        {
            return new tournamentSchedule(true);
        }
    }

    /// <summary>
    /// Holds a match index and a side, both fixed at construction.
    /// </summary>
    private class initZone
    {
        private Index gameId;
        private Zone side;

        public initZone(Index iniG, Zone iniS)
        {
            gameId = iniG;
            side = iniS;
        }

        public Index GameId
        {
            get
            {
                return gameId;
            }
        }

        public Zone Side
        {
            get
            {
                return side;
            }
        }
    }

    /// <summary>
    /// Written to saves as a byte, so the numeric order of these members is part of the stored
    /// format; Unknown is 0.
    /// </summary>
    public enum Index
    {
        Unknown,
        FirstMatch1,
        FirstMatch2,
        FirstMatch3,
        FirstMatch4,
        SecondMatch1,
        SecondMatch2,
        SecondMatch3,
        SecondMatch4,

        SemifinalMatch1,
        SemifinalMatch2,
        FinalMatch
    }

    /// <summary>
    /// Also saved as a byte. Win marks the final's own next side and matches no seating case.
    /// </summary>
    enum Zone
    {
        Left = 0,
        Right = 1,
        Win = 2
    }
    enum championTeam
    {
        Unknown = 0,
        Knight = 1,
        Striker = 2,
        Gunner = 3
    }

    /// <summary>
    /// Cap on how many members of each company addList takes.
    /// </summary>
    const int GRADE_COUNT = 4;
}
