/*
 * Manages a human's dungeon party, workplace deliveries, cached pickup lists for gifts, food,
 * sweets and lunches, star-face glasses, park dates, temple succession and the order of NPC
 * decisions. In a party, the leader keeps up to two members' ManIDs in dungeonMember, each member
 * keeps the leader's ManID in dungeonLeader, and wantDungeon holds the target area. Most party
 * getters first call checkNightDungeon, so reading them at night, or without a licence, can break
 * the party up. The pickup lists and the travel-gift price are built on first use and stay cached
 * until the matching Clear method sets them back to null or Unknown. npcSystemThink tries its
 * steps in a fixed order and stops at the first one that returns true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//---------------------------------------------------------------
// 人間専用拡張
//---------------------------------------------------------------
public partial class HumanData : AnimalData
{
    //ダンジョンに一緒にいけるか確認
    public bool IsArrivedWithDungeon {
        // A leader uses its own target and a member uses its leader's. With no party, the target
        // stays unknown and the result is false. Both branches read getters that run
        // checkNightDungeon, so this read can also dissolve the party.
        get
        {
            AreaName dngName = AreaName.unknown;
            if (IsDungeonLeader == true) {
                dngName = TogetherDungeon;
            } else {
                HumanData leader = DungeonLeader;
                if (leader != null) {
                    dngName = leader.TogetherDungeon;
                }
            }
            return (dngName != AreaName.unknown && AreaNameExt.IsEqual(NowArea, dngName));    //ダンジョンに行ける場所にいる
        }
    }

    //夜のダンジョンがあるか
    private bool checkNightDungeon()
    {
        // The party is cancelled when it is night or when this human has no licence for its target
        // dungeon. The method returns true whenever that condition holds, even if no party
        // existed. Callers treat true as "no party now".
        if (WorldData.SaveData.Today.IsNight || !AreaData.IsDungeonLicense(TogetherDungeon, this)) {
            HumanData leader = null;
            // Any human with a non-empty member list is a leader. Otherwise it counts as a member
            // when dungeonLeader is set.
            if (dungeonMember != null && dungeonMember.Count > 0) {
                leader = this;
            } else if(dungeonLeader != null) {
                leader = dungeonLeader.Data;
            }
            if (leader != null) {
                //引率者が夜いけない場合は、追従者もいけないので両方のフラグをクリアする
                if (dungeonMember != null && dungeonMember.Count > 0) {
                    // The member loop runs only for a leader. A member clears only its own fields
                    // at the next line.
                    foreach (ManID wm in dungeonMember) {
                        wm.Data.CancelTogetherDungeon(null, true);
                    }
                }
                CancelTogetherDungeon(null, true);
            }
            return true;
        }
        return false;
    }

    public AreaName TogetherDungeon {
        // The target is stored as a ushort in wantDungeon. The setter also sets
        // AnimalData.changeFlag to mark the data as changed.
        get { return (AreaName)wantDungeon; }
        set { AnimalData.changeFlag = true; wantDungeon = (ushort)value; }
    }

    //NPCが一緒にいくダンジョン参加メンバー
    public List<HumanData> TeamDungeons {
        get
        {
            // Returns null when the night check fires, when there are no members, or when no
            // member's Data resolves.
            if (checkNightDungeon() == true) {
                return null;
            } else {
                if (dungeonMember != null && dungeonMember.Count > 0) {
                    List<HumanData> result = new List<HumanData>();
                    foreach (ManID wm in dungeonMember) {
                        if (wm.Data != null) {
                            // Duplicate entries are skipped by ManId. For example, member IDs A,
                            // A, B give the list [A, B].
                            if (result.Count > 0 && result.FindIndex(f => f.ManId == wm.Who) >= 0) {
                                continue;
                            } else {
                                result.Add(wm.Data);
                            }
                        }
                    }
                    if (result.Count > 0) {
                        return result;
                    }
                }
                return null;
            }
        }
    }

    public bool IsDungeonLeader {
        get
        {
            // Leadership is defined only by a non-empty member list. It is false at night because
            // checkNightDungeon has just cleared that list.
            if (checkNightDungeon() == true) {
                return false;
            } else {
                if (dungeonMember != null && dungeonMember.Count > 0) {
                    return true;
                }
                return false;
            }
        }
    }

    public HumanData DungeonLeader {
        get
        {
            if (checkNightDungeon() == true) {
                return null;
            } else {
                if (dungeonLeader != null) {
                    return dungeonLeader.Data;
                }
                return null;
            }
        }
    }

    public bool IsDungeonMember {
        get
        {
            if (checkNightDungeon() == true) {
                return false;
            } else {
                if (dungeonLeader != null) {
                    return true;
                }
                return false;
            }
        }
    }
        
    public bool IsDungeonWithPC {
        get
        {
            // This applies only to a non-player NPC outside a dungeon that has a target set and is
            // not yet in that area.
            if (!IsPlayer && !IsDungeon) {
                if (checkNightDungeon() == false && !AreaNameExt.IsUnknown(TogetherDungeon) && !AreaNameExt.IsEqual(NowArea, TogetherDungeon)) {
                    if (IsDungeonMember == true) {
                        // After the night check passes, IsDungeonMember is true only when
                        // dungeonLeader is non-null, so this dereference follows that test.
                        return dungeonLeader.Data.IsPlayer;
                    } else {
                        if (dungeonMember != null && dungeonMember.Count > 0) {
                            // A leader reports true if any of its members is the player.
                            return (dungeonMember.FindIndex(d => d.Data.IsPlayer) >= 0) ? (true) : (false);
                        }
                    }
                }
            }
            return false;
        }
    }

    public bool IsJoinDungeon{
        get
        {
            if (checkNightDungeon() == false) {
                if (IsDungeonMember == false) {
                    // A human can take another member only if it is not itself a member and has
                    // fewer than two members. A leader plus two members is the largest party.
                    if (dungeonMember == null || dungeonMember.Count < 2) {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    //NPCのダンジョンメンバーを加える
    public bool JoinDungeonMember(HumanData man, bool testOnly)
    {
        // The new member must have no members and no leader of its own, and this human must not
        // already be a member. Chains and nested parties are never formed.
        if (checkNightDungeon() == false) {
            if ((man.dungeonMember == null || man.dungeonMember.Count <= 0) && dungeonLeader == null && man.dungeonLeader == null) {
                if (dungeonMember != null) {
                    // This is the capacity limit: at most two members per leader.
                    if (dungeonMember.Count >= 2) {
                        return false;
                    }
                } else {
                    // In a test-only call with no list yet, the method returns true before
                    // allocating. With an existing list under two, a test-only call reaches the
                    // final return without changing anything.
                    if (testOnly == true) {
                        return true;
                    }
                    dungeonMember = new List<ManID>();
                }
                if (testOnly == false) {
                    changeFlag = true;
                    // Both sides are linked together. The leader gets the member's ManID and the
                    // member gets the leader's ManID.
                    dungeonMember.Add(new ManID(man));
                    man.dungeonLeader = new ManID(this);
                    setDisableSimleSavePC();
                    man.setDisableSimleSavePC();
                    //EX:同行実績
                    CompleteAchievement(AchievementData.Kind.Party);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// With clean set, every party field of this human is wiped regardless of man. Otherwise the
    /// single link between this human and man is removed, from whichever side it is held.
    /// </summary>
    public void CancelTogetherDungeon(HumanData man, bool clean)
    {
        if (clean == true) {
            changeFlag = true;
            dungeonLeader = null;
            dungeonMember = null;
            wantDungeon = 0;
            setDisableSimleSavePC();
        } else if (man != null) {
            if (dungeonLeader != null) {
                // Here this human is man's member. Its ID is removed from man's list, and man's
                // target is reset once the list is empty.
                if (dungeonLeader.Who == man.ManId) {
                    changeFlag = true;
                    dungeonLeader = null;
                    man.dungeonMember.RemoveAll(r => r.Who == ManId);
                    if (man.dungeonMember.Count == 0) {
                        man.dungeonMember = null;
                        man.wantDungeon = 0;
                    }
                    man.setDisableSimleSavePC();
                }
            } else if (dungeonMember != null && man.dungeonLeader != null && man.dungeonLeader.Who == ManId) {
                changeFlag = true;
                man.dungeonLeader = null;
                dungeonMember.RemoveAll(r => r.Who == man.ManId);
                if (dungeonMember.Count == 0) {
                    dungeonMember = null;
                    wantDungeon = 0;
                }
                man.setDisableSimleSavePC();
            }
        }
    }

    public void WarpTogetherDungeon()
    {
        // This stops at once if checkNightDungeon dissolved the party. Only a leader with a known
        // target moves anyone.
        if (checkNightDungeon() == true) {
            return;
        }
        if (IsDungeonLeader == true && !WorldData.SaveData.Today.IsNight) {
            AreaName dngName = TogetherDungeon;
            if (AreaNameExt.IsUnknown(dngName)) {
                return;
            }
            // The leader moves only if it is not already there and passes testWarpTogetherDungeon.
            // That test rejects the player, so a player leader is never moved here.
            if (!AreaNameExt.IsEqual(NowArea, dngName) && testWarpTogetherDungeon(dngName, this)) {
                ChangeCurrentArea(dngName, true);
            }
            // Each member is tested on its own. A member that fails, for example because it is in
            // critical condition or holding a baby, stays where it is while the others warp.
            foreach (ManID wm in dungeonMember) {
                if (wm != null) {
                    HumanData member = wm.Data;
                    if (testWarpTogetherDungeon(dngName, member)) {
                        member.ChangeCurrentArea(dngName, true);
                    }
                }
            }
        }
    }

    private bool testWarpTogetherDungeon(AreaName dng, HumanData hd)
    {
        // A human may warp only if alive, not in critical condition, not in an event, not holding
        // a baby and not the player. It must also not already be in the dungeon area or in any
        // dungeon, and must pass AreaData.TestDungeonLicense.
        if (hd != null && hd.IsLiving && !hd.IsCriticalCondition && !hd.IsEvent && !hd.IsHaveBaby && !hd.IsPlayer) {
            if (!AreaNameExt.IsEqual(hd.NowArea, dng) && !hd.IsDungeon && AreaData.TestDungeonLicense(hd, dng, true, false)) {
                return true;
            }
        }
        return false;
    }

    private bool testOldFighter(List<JobTitle.Index> list)
    {
        // Returns true as soon as any listed job index matches an old label. An empty list gives
        // false.
        foreach (JobTitle.Index index in list) {
            if (jobTitle.TestOldLabel(index)) {
                return true;
            }
        }
        return false;
    }

    public bool IsKnightOld {
        get
        {
            // Counts as a knight if the human is in the Knight company or holds the SwordMan
            // title.
            if (Company == Group.Knight) {
                return true;
            }
            if (TestTitles(Titles.SwordMan)) {
                return true;
            }
            return false;
        }
    }

    public bool IsStrikerOld {
        get
        {
            // Counts as a striker if the human is in the Striker company or holds the Warrior
            // title.
            if (Company == Group.Striker) {
                return true;
            }
            if (TestTitles(Titles.Warrior)) {
                return true;
            }
            return false;
        }
    }

    public bool IsGunnerOld {
        get
        {
            // Counts as a gunner if the human is in the Gunner company or holds the Gunner title.
            if (Company == Group.Gunner) {
                return true;
            }
            if (TestTitles(Titles.Gunner)) {
                return true;
            }
            return false;
        }
    }

    public List<HumanData> GetBabys(bool hide = true)
    {
        // Resolves each child ID from the profile through WorldData.FindAnimal. IDs of zero and
        // non-humans are skipped.
        List<uint> children = Profile.Children;
        if (children != null) {
            List<HumanData> result = new List<HumanData>();
            foreach (uint id in children) {
                if (id != 0) {
                    AnimalData animal = WorldData.FindAnimal(id);
                    if (animal != null) {
                        HumanData baby = animal.GetHuman;
                        if (baby != null) {
                            // With hide true, only children flagged IsHide are returned. With hide
                            // false, only children that are babies with IsBirthday set are
                            // returned. An empty result becomes null.
                            if (hide == true) {
                                if (baby.IsHide) {
                                    result.Add(baby);
                                }
                            } else if (baby.IsBaby && baby.IsBirthday) {
                                result.Add(baby);
                            }
                        }
                    }
                }
            }
            if (result.Count > 0) {
                return result;
            }
        }
        return null;
    }

    public List<HumanData> GetTodayBabys(bool hide = true)
    {
        // Gives a result only when this human is recorded as the one who gave birth today.
        if (WorldData.SaveData.TodayBorn != null && WorldData.SaveData.TodayBorn.Who == ManId) {
            return GetBabys(hide);
        }
        return null;
    }

    public ResultDelivery ItemDelivery(ItemData what)
    {
        ResultDelivery result = null;
        // Delivers a single stack only if the human is an adult and actually carries at least the
        // requested count. Otherwise the result is null.
        if (IsAdult && what.IsExist && CountItem(what.Id) >= what.Count) {
            result = new ResultDelivery(this, new ItemData[] { what }, WorldData.Tag.Delivery);
        }
        return result;
    }

    public bool SetHandBarley()
    {
        ItemData hand = HandItem;
        // If barley is already in hand, returns true without searching. Otherwise the first barley
        // item in the bag is put in hand, and the result reports whether that succeeded.
        if (hand.IsBarley) {
            return true;
        }
        ItemData barley = FindBagItem(h => h.IsBarley);
        return barley.IsExist && SetHandItem(barley.Id, true);
    }

    private ItemData[] getHandIn(uint[] input)
    {
        List<ItemData> result = new List<ItemData>();
        // Each listed ID becomes one stack with the full carried count. For example, input [a, b]
        // with counts 3 and 0 gives [a×3]. If nothing is carried, the result is null.
        foreach (uint id in input) {
            int count = CountItem(id);
            if (count > 0) {
                result.Add(new ItemData(id, count));
            }
        }
        if (result.Count > 0) {
            return result.ToArray();
        }
        return null;
    }

    public ItemData[] GetItemDeliveryList(WorldData.Tag tag)
    {
        // Maps each workplace tag to the item IDs it accepts. FarmTable and Granary share the
        // barley list, and perfume input comes from ResultDelivery.GetPefumeIn.
        switch (tag) {
        case WorldData.Tag.FarmTable:
        case WorldData.Tag.Granary:
            return getHandIn(ItemLabel.ListBarley);
        case WorldData.Tag.BlastFurnace:
            return getHandIn(listBlastFurmaceIn);
        case WorldData.Tag.MatureCheese:
            return getHandIn(listMatureCheeseIn);
        case WorldData.Tag.ExtractPerfume:
            return ResultDelivery.GetPefumeIn(this);
        case WorldData.Tag.StockApple:
            return getHandIn(listStockAppleIn);
        case WorldData.Tag.Delivery:
            // Only an NPC delivers through the generic Delivery tag, using bag items flagged
            // IsDeliveryNPC. For the player, and for any unlisted tag, the result is null.
            if (!IsPlayer) {
                return FindBagItems(d => d.IsDeliveryNPC);
            }
            break;
        }
        return null;
    }

    public ResultDelivery ItemDelivery(WorldData.Tag tag)
    {
        ItemData[] list = GetItemDeliveryList(tag);
        if (list != null) {
            // Every workplace tag wraps the list in a ResultDelivery with that tag. Only Delivery
            // adds the fishing-competition step.
            switch (tag) {
            case WorldData.Tag.FarmTable:
            case WorldData.Tag.BlastFurnace:
            case WorldData.Tag.MatureCheese:
            case WorldData.Tag.Granary:
            case WorldData.Tag.ExtractPerfume:
            case WorldData.Tag.StockApple:
                return new ResultDelivery(this, list, tag);
            case WorldData.Tag.Delivery:
                ResultDelivery result = new ResultDelivery(this, list, tag);
                if (!IsPlayer && IsAdult && WorldData.SaveData.Today.IsFishingCompetition) {
                    int maxWeight = 0;
                    // GetFishWeight rolls random values on every call, so the weight recorded here
                    // is a fresh roll. Only the heaviest fish is sent to UpdateRank. If no input
                    // is a known fish, the maximum stays 0 and the rank is left alone.
                    foreach (ItemData item in result.ListInput) {
                        int weight = GetFishWeight(item.Id);
                        if (weight != 0 && maxWeight < weight) {
                            maxWeight = weight;
                        }
                    }
                    if (maxWeight != 0) {
                        WorldData.Companys.FishCompe.UpdateRank(this, maxWeight);
                    }
                }
                return result;
            }
        }
        return null;
    }

    public bool GetMofuFur()
    {
        // Adds one of this fixed item ID and puts it in hand. Knights earn the MofuKnight job
        // point type and everyone else earns Mofu. The method always returns true.
        uint fur = 600;
        AddItem(fur, 1, false);
        SetHandItem(fur, true);
        if (Company == Group.Knight) {
            AddJobPoint(JobPointData.Type.MofuKnight);
        } else {
            AddJobPoint(JobPointData.Type.Mofu);
        }
        return true;
    }

    public bool GetLadaGrass()
    {
        // Only a human in farmer costume who carries none of this item gets one. Adults also earn
        // a Fodder job point, and an NPC then starts the "Lada" farm move.
        if (IsFarmerCostume && CountItem(960) == 0) {
            AddItem(960, 1, false);
            SetHandItem(960, true);
            if (IsAdult) {
                AddJobPoint(JobPointData.Type.Fodder);
            }
            if (!IsPlayer) {
                StartFarmMove("Lada");
            }
            return true;
        }
        return false;
    }

    public int GetFishWeight(uint itemFishId)
    {
        float rate;
        // Four fish item IDs each have a fixed multiplier. Any other ID returns 0, which callers
        // treat as "not a fish".
        if (itemFishId == 318) {
            rate = 1f;
        } else if (itemFishId == 319) {
            rate = 3f;
        } else if (itemFishId == 320) {
            rate = 6f;
        } else if (itemFishId == 321) {
            rate = 3.5f;
        } else {
            return 0;
        }
        int bonus = UnityUtility.RangeRandom(0, 10);
        int extra = UnityUtility.RangeRandom(0, 10);
        // For example, rate 3, diligence 5, TotalValue3S 40, bonus 2 and extra 7 give 3 × (15 + 4
        // + 2) + 7 = 70. The cast to int truncates any fraction.
        return (int)(rate * (personality.DiligenceValue * 3f + TotalValue3S / 10f + bonus) + extra);
    }

    public bool IsPriorityFamilyName {
        get
        {
            // True for the king, the king's successor or that successor's children, and the
            // Striker patriarch, successor or next successor.
            if (IsKing || isPrinceFamilyName(ManId) || WorldData.Companys.Strikers.IsPatriarch(this) || WorldData.Companys.Strikers.IsSuccessor(this) || WorldData.Companys.Strikers.IsNextSuccessor(this)) {
                return true;
            }
            return false;
        }
    }

    public bool IsPriorityHouse {
        get
        {
            // Uses the same tests as IsPriorityFamilyName except the prince-family check.
            if (IsKing || WorldData.Companys.Strikers.IsPatriarch(this) || WorldData.Companys.Strikers.IsSuccessor(this) || WorldData.Companys.Strikers.IsNextSuccessor(this)) {
                return true;
            }
            return false;
        }
    }

    private bool isPrinceFamilyName(uint who)
    {
        // A successor ID of zero means there is no successor, so the method returns false at once.
        uint prince = WorldData.SaveData.KingData.SuccessorId;
        if (prince != 0) {
            if (prince == who) {
                return true;
            }
            // The parents list is read from this human's profile, not from the profile of who.
            List<uint> parents = Profile.Parents;
            if (parents != null && parents.Count > 0 && parents.FindIndex(p => p == prince) >= 0) {
                return true;
            }
        }
        return false;
    }

    public bool IsMyGarden(GardenType type, int soilNo, int blockNo = 0)
    {
        // The garden, tropical and atrium types are looked up by soil number only. Every other
        // type is looked up with the block number passed before the soil number.
        switch (type) {
        case GardenType.Garden:
        case GardenType.TropicalBee:
        case GardenType.TropicalFruit:
        case GardenType.TropicalFlower:
        case GardenType.AtriumFlower1:
        case GardenType.AtriumFlower2:
            if (WorldData.FarmDatas.IsMine(NowArea, this, type, soilNo)) {
                return true;
            }
            break;
        default:
            if (WorldData.FarmDatas.IsMine(NowArea, this, type, blockNo, soilNo)) {
                return true;
            }
            break;
        }
        return false;
    }

    public override void SetIdle(AnimalData.IdleCode idle)
    {
        // Babies ignore idle changes entirely, which keeps them in their fixed sleeping state.
        if (IsBaby) {
            return;
        }
        // The old code is kept so that waking from sleep, meaning a change to the default code,
        // can be told apart from other changes.
        AnimalData.IdleCode oldIdle = idleCondition;
        base.SetIdle(idle);
        idleCondition = idle;
        if (IsView) {
            // The navigation agent is enabled only while standing. Face 13 is set on falling
            // asleep and face 1 on waking; other transitions leave the face unchanged.
            ViewObject.AgentEnabled = idle == AnimalData.IdleCode.Standing;
            int face = 0;
            if (idle == AnimalData.IdleCode.Sleeping) {
                face = 13;
            } else if (idle == default(AnimalData.IdleCode) && oldIdle == AnimalData.IdleCode.Sleeping) {
                face = 1;
            }
            if (face != 0) {
                ChangeFace(face);
            }
        }
    }

    public override bool IsStanding {
        get
        {
            // Babies never report standing or sitting and always report sleeping, whatever the
            // base state.
            if (IsBaby) {
                return false;
            }
            return base.IsStanding;
        }
    }

    public override bool IsSitting {
        get
        {
            if (IsBaby) {
                return false;
            }
            return base.IsSitting;
        }
    }

    public override bool IsSleeping {
        get
        {
            if (IsBaby) {
                return true;
            }
            return base.IsSleeping;
        }
    }

    public bool IsFighter {
        get
        {
            // Only the Knight and Striker companies count as fighters.
            switch (Company) {
            case Group.Knight:
            case Group.Striker:
                return true;
            default:
                return false;
            }
        }
    }

    private TravelPrice valueSaleTravelGift {
        get
        {
            // The price class is rolled once and cached in saleTravelGift until ClearTravelGifts
            // resets it to Unknown.
            if (saleTravelGift == TravelPrice.Unknown) {
                int gentle = personality.GentleValue;
                int diligence = personality.DiligenceValue;
                int rand = UnityUtility.RangeRandom(1, 16);
                // For example, gentle 2, diligence 3 and rand 5 give 200 + 60 + 5 = 265, which is
                // at least 250, so Low. Gentler, more diligent humans sell cheaper.
                int value = 50 * (gentle * 2) + 20 * diligence + rand;
                if (value >= 250) {
                    saleTravelGift = TravelPrice.Low;
                } else if (value > 150) {
                    saleTravelGift = TravelPrice.Regular;
                } else {
                    saleTravelGift = TravelPrice.High;
                }
            }
            return saleTravelGift;
        }
    }

    public bool IsSaleTravelGiftLow {
        get { return valueSaleTravelGift == TravelPrice.Low; }
    }

    public bool IsSaleTravelGiftRegular {
        get { return valueSaleTravelGift == TravelPrice.Regular; }
    }

    public bool IsSaleTravelGiftHigh {
        get { return valueSaleTravelGift == TravelPrice.High; }
    }

    public bool IsBuyTravelGift {
        get
        {
            // Unlike the sale price, this result is not cached, so each read rolls a new random
            // value. For example, positive 1, gentle 2 and rand 10 give 100 + 40 − 10 = 130, below
            // 150, so false.
            int gentle = personality.GentleValue;
            int positive = personality.PositiveValue;
            int rand = UnityUtility.RangeRandom(1, 16);
            int value = 50 * (positive * 2) + 20 * gentle - rand;
            return value >= 150;
        }
    }

    public void ClearTravelGifts()
    {
        listTravelGift = null;
        saleTravelGift = TravelPrice.Unknown;
    }

    public MasterItem PickupTravelGift(int index)
    {
        // The list is built from the bag on first use and reused until ClearTravelGifts. Indexes
        // then refer to that snapshot even if the bag changes.
        if (listTravelGift == null) {
            listTravelGift = new List<MasterItem>();
            // Only items whose Category value is below 2 and whose price is above 1 qualify. They
            // must also be perfume, food or seed, or carry the Gift, Lunch or Ingredient flags.
            ItemData[] items = FindBagItems(p => (int)p.Category < 2 && p.Price > 1 && (p.Type == ItemType.Perfume || p.Type == ItemType.Food || p.Type == ItemType.Seed || p.TestFlag(MasterItem.Flags.Gift | MasterItem.Flags.Lunch | MasterItem.Flags.Ingredient)));
            if (items != null) {
                for (int i = 0; i < items.Length; i++) {
                    listTravelGift.Add(items[i].Item);
                }
            }
        }
        // An out-of-range index returns null, so callers can step through the list until they get
        // null.
        if (index >= 0 && index < listTravelGift.Count) {
            return listTravelGift[index];
        }
        return null;
    }

    public bool IsHavePickupFood {
        // Reading this builds and caches the food list as a side effect.
        get { return GetPickupFood(0) != null; }
    }

    public MasterItem GetPickupFood(int index)
    {
        if (listPickupFoods == null) {
            listPickupFoods = new List<MasterItem>();
            // Only non-charged table food flagged for both adults and children qualifies.
            ItemData[] items = FindBagItems(f => !f.IsCharges && f.IsTableFood && f.TestFlag(MasterItem.Flags.Adult) && f.TestFlag(MasterItem.Flags.Child));
            if (items != null) {
                for (int i = 0; i < items.Length; i++) {
                    listPickupFoods.Add(items[i].Item);
                }
                // The item in hand sorts first and non-lunch items come before lunches. Ties are
                // ordered randomly, and the order stays fixed until ClearPickupFoods.
                listPickupFoods.Sort((x, y) => {
                    if (x.Id == HandItemId) {
                        return -1;
                    }
                    if (y.Id == HandItemId) {
                        return 1;
                    }
                    if (!x.IsLunch && y.IsLunch) {
                        return -1;
                    }
                    if (!y.IsLunch && x.IsLunch) {
                        return 1;
                    }
                    return UnityUtility.RangeRandom(-1, 2);
                });
            }
        }
        if (index >= 0 && index < listPickupFoods.Count) {
            return listPickupFoods[index];
        }
        return null;
    }

    public void ClearPickupFoods()
    {
        listPickupFoods = null;
    }

    public bool IsHavePickupSweets {
        get
        {
            // This looks for any bag item in the ID range passed as 1600 and 1699. It does not use
            // the IsSweets filter that GetPickupSweets uses.
            if (FindBagItem(1600, 1699).IsExist) {
                return true;
            }
            return false;
        }
    }

    public MasterItem GetPickupSweets(int index)
    {
        if (listPickupSweets == null) {
            listPickupSweets = new List<MasterItem>();
            ItemData[] items = FindBagItems(f => f.IsSweets);
            if (items != null) {
                for (int i = 0; i < items.Length; i++) {
                    listPickupSweets.Add(items[i].Item);
                }
                // The item in hand sorts first and all other sweets are in random order, cached
                // until ClearPickupSweets.
                listPickupSweets.Sort((x, y) => {
                    if (x.Id == HandItemId) {
                        return -1;
                    }
                    if (y.Id == HandItemId) {
                        return 1;
                    }
                    return UnityUtility.RangeRandom(-1, 2);
                });
            }
        }
        if (index >= 0 && index < listPickupSweets.Count) {
            return listPickupSweets[index];
        }
        return null;
    }

    public void ClearPickupSweets()
    {
        listPickupSweets = null;
    }

    public bool IsHavePickupLunch {
        get { return GetPickupLunch(0) != null; }
    }

    public MasterItem GetPickupLunch(int index)
    {
        if (listPickupLunches == null) {
            listPickupLunches = new List<MasterItem>();
            // Uses the same filter as the food list with the Lunch flag also required. The item in
            // hand sorts first.
            ItemData[] items = FindBagItems(f => !f.IsCharges && f.IsTableFood && f.TestFlag(MasterItem.Flags.Adult) && f.TestFlag(MasterItem.Flags.Child) && f.TestFlag(MasterItem.Flags.Lunch));
            if (items != null) {
                for (int i = 0; i < items.Length; i++) {
                    listPickupLunches.Add(items[i].Item);
                }
                listPickupLunches.Sort((x, y) => {
                    if (x.Id == HandItemId) {
                        return -1;
                    }
                    if (y.Id == HandItemId) {
                        return 1;
                    }
                    return UnityUtility.RangeRandom(-1, 2);
                });
            }
        }
        if (index >= 0 && index < listPickupLunches.Count) {
            return listPickupLunches[index];
        }
        return null;
    }

    public void ClearPickupLunches()
    {
        listPickupLunches = null;
    }

    public FriendRank TestFriendRank(HumanData you)
    {
        // A human not found among the friends gives FriendRank.Unknown.
        FriendInfo friend = FindFriend(you.ManId);
        if (friend.IsExist) {
            return friend.Rank;
        }
        return FriendRank.Unknown;
    }

    private static uint starFace {
        // The first entry of starFaces is the one created when a child has no star face.
        get { return starFaces[0]; }
    }

    private static bool isStarFace(uint what)
    {
        foreach (uint face in starFaces) {
            if (what == face) {
                return true;
            }
        }
        return false;
    }

    private bool isHaveStarFace {
        get
        {
            foreach (uint face in starFaces) {
                if (IsHaveItem(face)) {
                    return true;
                }
            }
            return false;
        }
    }

    private ItemData haveStarFace {
        get { return FindBagItem(f => isStarFace(f.Id)); }
    }

    /// <summary>
    /// If a star face is in hand and del is set, every copy of that ID is removed from the bag by
    /// adding the negative of its count.
    /// </summary>
    public bool IsHandFaces(bool del)
    {
        ItemData hand = HandItem;
        if (hand.IsExist && isStarFace(hand.Id)) {
            if (del == true) {
                AddItem(hand.Id, -CountItem(hand.Id), false);
            }
            return true;
        }
        return false;
    }

    private bool updateFaceStar()
    {
        // On star day or the day before, a child without a star face on tries to wear one from the
        // bag. One is created only on star day itself.
        if (IsChild && (WorldData.SaveData.Today.IsStarDay || WorldData.SaveData.Today.IsBeforeStar)) {
            uint glass = GetCurrentAccessory(AccessoryType.Glass);
            if (!isStarFace(glass)) {
                ItemData face = haveStarFace;
                if (!face.IsExist && WorldData.SaveData.Today.IsStarDay) {
                    face = new ItemData(starFace, 1);
                    AddItem(face);
                }
                if (face.IsExist) {
                    SetAccessory(AccessoryType.Glass, face.Id, true);
                    return true;
                }
            }
            // A child already wearing a star face, or with none available, changes nothing and
            // returns false.
            return false;
        }
        // Outside those days, or for a non-child, a worn star face is taken off and one copy
        // removed, and any star face in hand is discarded.
        uint current = GetCurrentAccessory(AccessoryType.Glass);
        if (isStarFace(current)) {
            RemoveAccessory(AccessoryType.Glass);
            AddItem(current, -1, false);
            IsHandFaces(true);
            ItemData[] glasses = FindBagItems(f => f.IsGlass && !f.IsFaceMask);
            if (glasses != null && glasses.Length > 0) {
                // A random plain glass that is not a face mask is then worn if the bag has one.
                UseItem(glasses[UnityUtility.RangeRandom(0, glasses.Length)].Id);
            }
            return true;
        }
        if (IsHandFaces(true)) {
            return true;
        }
        return false;
    }

    public bool GoGatePark() {
        AreaName area = AreaName.area_gatepark;
        // A visible human cancels its current destination and only gets the park as its action
        // target. A hidden human is moved straight there unless it has already arrived. The method
        // always returns true.
        if (IsView == true) {
            ViewObject.CancelDestination();
            setActionData(area);
        } else {
            if (IsArrivedGatePark == false) {
                setActionData(area);
                ChangeCurrentArea(area, true);
            }
        }
        return true;
    }

    public bool GoDatePark() {
        // This needs a living date partner and applies only in the afternoon. At any other time it
        // returns false.
        if (TodayDate != null && TodayDate.Data != null && TodayDate.Data.IsLiving == true) {
            HumanData date = TodayDate.Data;
            if (WorldData.SaveData.Today.IsAfternoon) {
                //双方いる場合は移動無しで待つ
                if (IsArrivedGatePark == true && date.IsArrivedGatePark == true) {
                    StartTalkMove(date);
                    return true;
                }
                return GoGatePark();
            }
        }
        return false;
    }

    public bool IsTempleRetire()
    {
        // Retirement is due when remaining life is at or below GameDate.LimitDay.
        if (Life <= GameDate.LimitDay) {
            return true;
        }
        HumanData husband = GetHusband;
        // An unmarried human also retires if the first lover in the friend list has a rank value
        // of at least 10. Only that first lover is checked.
        if (husband == null && ListFriends != null) {
            foreach (FriendInfo friend in ListFriends) {
                if (friend.IsLover) {
                    if ((int)friend.Rank >= 10) {
                        return true;
                    }
                    break;
                }
            }
        }
        return false;
    }

    private bool thinkTempleRetire()
    {
        // Only a retiring holder of one of the four temple posts, matched by sex, looks for a
        // successor. It walks to that successor only if they are in another area.
        if (IsTempleRetire()) {
            HumanData next = null;
            if (IsMale) {
                if (WorldData.Companys.Temples.WhoPriestMaster == ManId) {
                    next = scanNextPriestMaster();
                } else if (WorldData.Companys.Temples.WhoPriestSlave == ManId) {
                    next = scanNextPriestSlave();
                }
            } else if (IsFemale) {
                if (WorldData.Companys.Temples.WhoMikoMaster == ManId) {
                    next = scanNextMikoMaster();
                } else if (WorldData.Companys.Temples.WhoMikoSlave == ManId) {
                    next = scanNextMikoSlave();
                }
            }
            if (next != null && !AreaNameExt.IsEqual(NowArea, next.NowArea)) {
                return StartTalkMove(next);
            }
        }
        return false;
    }

    private HumanData scanNextPriestMaster()
    {
        // Friends are tried first, and the first living, healthy adult male without a baby who
        // passes the candidate test is chosen. Otherwise the temple-wide candidate scan is used.
        if (ListFriends != null) {
            foreach (FriendInfo friend in ListFriends) {
                if (friend.Data != null) {
                    HumanData human = friend.Data.GetHuman;
                    if (human != null && human.IsLiving && human.IsAdult && !human.IsCriticalCondition && !human.IsHaveBaby && human.IsMale && WorldData.Companys.Temples.TestPriestMasterCandidate(friend.Data)) {
                        return friend.Data.GetHuman;
                    }
                }
            }
        }
        return WorldData.Companys.Temples.ScanNewPriestMasterCandidate;
    }

    private HumanData scanNextMikoMaster()
    {
        // Follows the same friend-first search as scanNextPriestMaster, but for female Miko Master
        // candidates.
        if (ListFriends != null) {
            foreach (FriendInfo friend in ListFriends) {
                if (friend.Data != null) {
                    HumanData human = friend.Data.GetHuman;
                    if (human != null && human.IsLiving && human.IsAdult && !human.IsCriticalCondition && !human.IsHaveBaby && human.IsFemale && WorldData.Companys.Temples.TestMikoMasterCandidate(friend.Data)) {
                        return friend.Data.GetHuman;
                    }
                }
            }
        }
        return WorldData.Companys.Temples.ScanNewMikoMasterCandidate;
    }

    private HumanData scanNextPriestSlave()
    {
        // Follows the same friend-first search, but for male Priest Slave candidates.
        if (ListFriends != null) {
            foreach (FriendInfo friend in ListFriends) {
                if (friend.Data != null) {
                    HumanData human = friend.Data.GetHuman;
                    if (human != null && human.IsLiving && human.IsAdult && !human.IsCriticalCondition && !human.IsHaveBaby && human.IsMale && WorldData.Companys.Temples.TestPriestSlaveCandidate(friend.Data)) {
                        return friend.Data.GetHuman;
                    }
                }
            }
        }
        return WorldData.Companys.Temples.ScanNewPriestSlaveCandidate;
    }

    private HumanData scanNextMikoSlave()
    {
        // Follows the same friend-first search, but for female Miko Slave candidates.
        if (ListFriends != null) {
            foreach (FriendInfo friend in ListFriends) {
                if (friend.Data != null) {
                    HumanData human = friend.Data.GetHuman;
                    if (human != null && human.IsLiving && human.IsAdult && !human.IsCriticalCondition && !human.IsHaveBaby && human.IsFemale && WorldData.Companys.Temples.TestMikoSlaveCandidate(friend.Data)) {
                        return friend.Data.GetHuman;
                    }
                }
            }
        }
        return WorldData.Companys.Temples.ScanNewMikoSlaveCandidate;
    }

    private bool retryWorkingMotion()
    {
        // A visible, unfatigued human in daytime repeats the previous gathering action if its zone
        // or shearing target is still available.
        if (IsView && !TestFatigueByGather && !WorldData.SaveData.Today.IsNight) {
            switch (actionData.OldActionCode) {
            case ActionData.ActionCode.PickFree:
                if (HumanObject.ZoneAction(WorldData.Tag.Plant)) {
                    return true;
                }
                break;
            case ActionData.ActionCode.Mine:
                if (HumanObject.ZoneAction(WorldData.Tag.Mine)) {
                    return true;
                }
                break;
            case ActionData.ActionCode.Herb:
                if (HumanObject.ZoneAction(WorldData.Tag.Herb)) {
                    return true;
                }
                break;
            case ActionData.ActionCode.Shearing:
                if (ActionData.GetShearingTargetMofu(NowArea) != null && StartShearing(NowArea)) {
                    return true;
                }
                break;
            case ActionData.ActionCode.Fishing:
                if (HumanObject.ZoneAction(WorldData.Tag.Fishing)) {
                    return true;
                }
                break;
            }
        }
        // Any failure, including an action code that is not listed, resets the action and clears
        // the remembered old action, so no later retry is attempted. On success the old action is
        // kept.
        ResetAction();
        actionData.ClrOldAction();
        return false;
    }

    protected override bool npcSystemThink()
    {
        // The player is never driven here. Babies have their action reset and stop thinking at
        // this point.
        if (!IsPlayer) {
            if (IsBaby) {
                ResetAction();
                return true;
            }
            // Steps run in priority order: the human priority step, then adult or child logic,
            // talking to the player, bazaar buying, a free move to the area from getGayaArea, and
            // finally putting items away. The first step that returns true ends the turn.
            if (systemThinkHumanPriority()) {
                return true;
            }
            if (IsAdult) {
                if (systemThinkAdult()) {
                    return true;
                }
            } else if (IsChild && systemThinkChild()) {
                return true;
            }
            if (talkNPC2PC(false)) {
                return true;
            }
            if (thinkBuyBazaar()) {
                return true;
            }
            AreaName area = getGayaArea();
            if (AreaNameExt.IsEnable(area) && StartFreeMove(area)) {
                return true;
            }
            if (thinkPutItem()) {
                return true;
            }
        }
        return false;
    }
}
