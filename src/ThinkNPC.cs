/*
 * Drives NPC turns. BackgroundNPC and EscapeNPC choose how many NPCs may be updated on a call and
 * pass that count to npcControl. During a skip, npcControl first moves eligible NPCs into their
 * goal areas. It then pulls NPCs one at a time, first from that skip list and then from
 * WorldData.GetActiveAnimal, and decides for each one how it is updated from its position relative
 * to the player and the delayed-view list. ExecuteNPC and ExecuteListNPC instead let NPCs that are
 * not active catch up several action steps according to how long each has been stopped.
 */
using System.Collections.Generic;

public static class ThinkNPC
{
    public static void BackgroundNPC()
    {
        if (GameSystem.Instance.IsNowSaving)
            return;
        
        if (WorldData.IsSkipping)
        {
            //スキップ中は20人分進める
            npcControl(20);
        }
        else
        {
            //フレームごとに一人分進める
            npcControl(1);
        }
    }

    /// <summary>
    /// Kept between EscapeNPC calls so the NPC count moves by at most one per call instead of
    /// jumping; it starts at the maximum of 6.
    /// </summary>
    private static int oldMultiCount = MultiCountNormalMax;
    public static void EscapeNPC()
    {
        var frame = WorldData.FrameCount;
        var prev = oldMultiCount;
        // Each band pulls the count one step toward its target: below 10 it only falls to 1, below
        // 20 it only falls to 2, below 30 it moves to 4 from either side, and otherwise it only
        // rises to 6. Example: prev 6 with a frame count of 5 gives 5 on this call, 4 on the next,
        // and so on down to 1.
        if (frame < FrameCountNormalMin)
        {
            if (prev > 1)
                prev--;
        }
        else if (frame < FrameCountNormalMed)
        {
            if (prev > 2)
                prev--;
        }
        else if (frame < FrameCountNormalMed2)
        {
            if (prev > MinCountNormalMed)
                prev--;
            else if (prev < MinCountNormalMed)
                prev++;
        }
        else
        {
            if (prev < MultiCountNormalMax)
                prev++;
        }
        oldMultiCount = prev;
        npcControl(prev);
    }

    private const int FrameCountNormalMin = 10;
    private const int FrameCountNormalMed = 20;
    private const int FrameCountNormalMed2 = 30;
    private const int MinCountNormalMed = 4;
    private const int MultiCountNormalMax = 6;
    private const int MaxLoop = 30;

    /// <summary>
    /// leftCount is how many NPCs may be updated. The method returns true once that many have
    /// reached the update step, and false while saving, when no NPC is available, or when the
    /// attempt budget runs out first. Attempts that end in continue use up the budget but not
    /// leftCount.
    /// </summary>
    private static bool npcControl(int leftCount)
    {
        if (GameSystem.Instance.IsNowSaving)
            return false;

        List<AnimalData> skipList = null;
        if (WorldData.IsSkipping)
        {
            // During a skip, every living, active, non-player, non-event NPC is queued here, so it
            // is handled before any other NPC in the loop below.
            skipList = new List<AnimalData>();
            foreach (var animal in WorldData.DictAnimals.Values)
            {
                if (!animal.IsPlayer && animal.IsLiving && !animal.IsEvent && animal.IsActive)
                {
                    skipList.Add(animal);
                }
            }
            //移動方向に向かって出ていく
            if (skipList != null && skipList.Count > 0)
            {
                foreach (AnimalData animal in skipList)
                {
                    // Human babies and fetuses, NPCs with no goal, and NPCs already at their goal
                    // stay where they are. Every other queued NPC is placed straight into its goal
                    // area and dropped from the screen and the pending draw queue.
                    if (animal.IsHuman && (animal.GetHuman.IsBaby || animal.GetHuman.IsFetus))
                    {
                        continue;
                    }

                    if (animal.GoalArea.IsUnknown())
                        continue;
                    var moveAwayFrom = AreaName.unknown;
                    if (animal.NowArea.IsEqual(animal.GoalArea))
                    {
                        continue;
                    }
                    else
                    {
                        moveAwayFrom = animal.GoalArea;
                    }

                    if (moveAwayFrom != AreaName.unknown)
                    {
                        animal.ChangeCurrentArea(moveAwayFrom, true);
                        if (animal.IsView)
                            WorldData.EraseAnimalView(animal);
                        if (WorldData.IsDelayDrawing(animal))
                            WorldData.CancelWaitDraw(animal);
                    }
                }
            }
        }

        var today = WorldData.SaveData.Today;

        // At most min(active NPC count, 30) attempts are made; with 45 active NPCs the loop stops
        // after 30 even if leftCount is still positive.
        var targetCount = WorldData.CountActiveAnimals();
        if (targetCount > MaxLoop)
            targetCount = MaxLoop;
        while (targetCount-- > 0)
        {
            AnimalData mob = null;
            if (skipList != null && skipList.Count > 0)
            {
                //スキップ待ちなキャラを先に
                mob = skipList[0];  //これを参照するとき、削除しないように。IsPlayerでもダメ
                skipList.RemoveAt(0);
            }
            // Once the skip list is empty, GetActiveAnimal supplies the next NPC, and a null
            // result ends the loop.
            if (mob == null)
                mob = WorldData.GetActiveAnimal();
            if (mob != null)
            {
                //プレイヤーと同じ場所から離れるキャラならすぐに消す
                var isMoveAway = (mob.NowArea == WorldData.PlayerData.NowArea);

                //最新情報への差分を確認
                bool isSkipUpdate;
                // isSkipUpdate is passed to UpdateActionNPC. NPCs outside the player's area always
                // get true. NPCs sharing the player's area get true only during a skip or in the
                // delayed-view case below, and false otherwise.
                if (mob.NowArea == WorldData.PlayerData.NowArea)
                {
                    //スキップ中は常に
                    isSkipUpdate = false;
                    if (WorldData.IsSkipping)
                    {
                        isSkipUpdate = true;
                    }
                    else
                    {
                        //プレイヤーが見える場所にいるときは表示優先です
                        var list = WorldData.ListDelayViewMember;
                        if (list != null && list.Count > 0)
                        {
                            // An NPC waiting in the delayed-view list is left alone unless it is
                            // still heading for an enabled goal and StoppedTime reports at least
                            // 2.
                            if (list.FindIndex(d => d.AnimalId == mob.AnimalId) >= 0)
                            {
                                //現在画面に表示されているので、アップデートをしないのですが、
                                //指定場所に向かっている場合、こいつだけは移動を許可したい。
                                if (mob.GoalArea.IsEnable() && !mob.NowArea.IsEqual(mob.GoalArea))
                                {
                                    if (mob.StoppedTime(WorldData.SaveData.Today) >= 2)
                                    {
                                        isSkipUpdate = true;
                                    }
                                }
                                //delay表示中はアップデートしない
                                if (!isSkipUpdate)
                                    continue;
                            }
                        }
                    }
                }
                else
                {
                    //一緒でなければスキップ判定で
                    isSkipUpdate = true;
                }

                // The player is never updated by this loop during a skip.
                if (WorldData.IsSkipping && mob.IsPlayer)
                    continue;

                //ターン更新
                if (mob.UpdateActionNPC(isSkipUpdate))
                {
                    mob.UpdateTimer(today);
                    //プレイヤーのいる場所から移動したならすぐに消す
                    if (isMoveAway && !mob.IsPlayer && mob.NowArea != WorldData.PlayerData.NowArea)
                        WorldData.EraseAnimalView(mob);
                }

                if (--leftCount <= 0)
                    return true;
            }
            else
            {
                break;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs UpdateActionNPC(false) repeatedly for each NPC. When maxKoku is positive, it runs
    /// StoppedTime(today) times, capped at maxKoku; when maxKoku is 0 or less, it runs exactly
    /// once. Example: 12 stopped units with maxKoku 8 give 8 calls, and 0 stopped units give none.
    /// UpdateTimer runs only if at least one call returned true. A null or empty list does nothing.
    /// </summary>
    public static void ExecuteListNPC(List<AnimalData> list, int maxKoku)
    {
        if (list != null && list.Count > 0)
        {
            var today = WorldData.SaveData.Today;
            foreach (var animal in list)
            {
                bool isUpdate = false;
                if (maxKoku > 0)
                {
                    int koku = animal.StoppedTime(today);
                    if (koku > maxKoku)
                        koku = maxKoku;
                    while (koku-- > 0)
                    {
                        if (animal.UpdateActionNPC(false))
                            isUpdate = true;
                    }
                }
                else
                {
                    if (animal.UpdateActionNPC(false))
                        isUpdate = true;
                }
                if (isUpdate)
                    animal.UpdateTimer(today);
            }
        }
    }

    public static void ExecuteNPC()
    {
        var today = WorldData.SaveData.Today;
        var list = new List<AnimalData>();
        // Collects NPCs that are not active and are living, not hidden, not monsters and not human
        // babies; outside a skip they must also have been stopped for at least one unit.
        foreach (var animal in WorldData.DictAnimals.Values)
        {
            if (animal.IsPlayer)
                continue;

            if (animal.IsActive)
                continue;
            if (!animal.IsLiving || animal.IsHide ||
                animal.IsMonster)
                continue;
            if (!WorldData.IsSkipping)
            {
                if (animal.StoppedTime(today) < 1)
                    continue;
            }
            var human = animal.GetHuman;
            if (human != null && human.IsBaby)
                continue;
            list.Add(animal);
        }

        // Outside a skip, each NPC catches up at most 8 steps; during a skip, each gets a single
        // step.
        if (!WorldData.IsSkipping)
            ExecuteListNPC(list, 8);
        else
            ExecuteListNPC(list, 0);

        list = null;
    }
}
