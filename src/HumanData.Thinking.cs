/*
 * Runs the step-by-step decision logic that picks a human's next action. Each helper either starts
 * an action and returns true, or declines and returns false, so a chain stops at the first helper
 * that succeeds. systemThinkAdult and systemThinkChild are the ordered chains, and they share
 * helpers for hunger, farming events, delivery, bazaar trade and knight or gunner applications.
 * These helpers read the calendar from WorldData.SaveData.Today and organisation state from
 * WorldData.Companys. When WorldData.IsSkipping is set, several helpers apply their outcome
 * directly instead of starting a visible action; the public members below cover couples, friend
 * choice, talk-mark resets, fishing bait and status labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class HumanData : AnimalData
{
    /// <summary>
    /// Adult decision chain, tried in priority order: bed-time family talk and going to bed, temple
    /// retirement, dates, resuming work, hunger, bazaar selling and bathing. After that come
    /// farming, trade, recruitment, dungeon and social steps. The first helper that returns true
    /// ends the chain for this call.
    /// </summary>
    private bool systemThinkAdult()
    {
        if (isNeedBed)
        {
            // When bed is needed, talking to the husband and then the child comes before goBed. If
            // all three decline, the chain carries on with the normal steps instead of stopping.
            if (talkToHusband())
                return true;
            if (talkToChild())
                return true;
            if (goBed())
                return true;
        }

        if (IsTemple && thinkTempleRetire())
            return true;
        if (GoDatePark())
            return true;
        if (retryWorkingMotion())
            return true;
        if (systemThinkHungry())
            return true;
        if (thinkSaleBazaar())
            return true;
        if (IsStinking && StartBathing())
            return true;
        // A human whose Life is at or below GameDate.LimitDay gets only the steps above. Here it
        // returns false and skips all work, trade, recruitment and social steps.
        if (Life <= GameDate.LimitDay)
            return false;
        if (thinkFarmerEvent())
            return true;
        if (goCaravan())
            return true;
        if (goDelivery())
            return true;
        if (goToSaleItems())
            return true;
        if (thinkChooseKnight())
            return true;
        if (thinkCandidateGunner())
            return true;
        // Dungeon trips are only for a gunner candidate, outside the DD cup year and outside the
        // gunner application period. The first goDungeon try needs ExplorePoint.Local below Age.
        // Otherwise a human at home tries again when diligent in the morning, positive in the
        // afternoon, or in any evening.
        if (!WorldData.SaveData.Today.IsDDCupYear && !WorldData.Companys.Gunners.IsApplicationPeriod && WorldData.Companys.Gunners.IsCandidate(this))
        {
            if (ExplorePoint.Local < Age && goDungeon())
                return true;
            if (IsArrivedHome)
            {
                if ((WorldData.SaveData.Today.IsMorning && IsDiligence) || (WorldData.SaveData.Today.IsAfternoon && IsPositive) || WorldData.SaveData.Today.IsEvening)
                {
                    if (goDungeon())
                        return true;
                }
            }
        }
        // Social fallbacks come last. Talking to a child needs the human to be at home, unlike the
        // bed-time branch above, and thinkGibble is the final option before false.
        if (talkToLover())
            return true;
        if (talkToHusband())
            return true;
        if (IsArrivedHome && talkToChild())
            return true;
        if (thinkGibble())
            return true;
        return false;
    }

    /// <summary>
    /// Child decision chain, with no work, trade or recruitment steps. Bed-time talk goes to
    /// parents and then brothers before goBed, and after that come face-star updates, hunger,
    /// family talk and star-day talk.
    /// </summary>
    private bool systemThinkChild()
    {
        if (isNeedBed)
        {
            if (talkToParents())
                return true;
            if (talkToBrother())
                return true;
            if (goBed())
                return true;
        }
        // The face-star update is only tried while the child is awake.
        if (!IsSleeping && updateFaceStar())
            return true;
        if (systemThinkHungry())
            return true;
        // In the morning, parents are tried before the bathing check. At other times talkToParents
        // is reached only after bathing has been ruled out.
        if (WorldData.SaveData.Today.IsMorning && talkToParents())
            return true;
        // A stinking child first tries talkNPC2PC(true) and only starts bathing if that talk does
        // not start.
        if (IsStinking)
        {
            if (talkNPC2PC(true))
                return true;
            if (StartBathing())
                return true;
        }
        if (talkToParents())
            return true;
        if (talkToBrother())
            return true;
        if (talkStarDayChild())
            return true;
        return false;
    }

    /// <summary>
    /// On a star day outside night, the child walks over to talk to the friend picked by
    /// findStarChildTarget. It returns false when no target exists or StartTalkMove fails.
    /// </summary>
    private bool talkStarDayChild()
    {
        if (WorldData.SaveData.Today.IsStarDay && !WorldData.SaveData.Today.IsNight)
        {
            HumanData target = findStarChildTarget();
            if (target != null && StartTalkMove(target))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Scans friends not yet talked to today whose human is living. A player friend is returned at
    /// once. Otherwise the first eligible friend is kept, and is replaced only by a later friend
    /// holding pickup sweets while the current choice holds none. Example: A (no sweets), B
    /// (sweets), C (sweets) gives B. It returns null for a null or empty list or when nothing
    /// qualifies.
    /// </summary>
    private HumanData findStarChildTarget()
    {
        if (ListFriends != null && 0 < ListFriends.Length)
        {
            HumanData choice = null;
            for (int i = 0; i < ListFriends.Length; ++i)
            {
                FriendInfo info = ListFriends[i];
                if (info.IsExist && !info.IsAlreadyTalk && info.Data != null)
                {
                    HumanData love = info.Data.GetHuman;
                    if (love != null && love.IsLiving)
                    {
                        if (love.IsPlayer)
                            return love;
                        if (choice == null)
                            choice = love;
                        else if (!choice.IsHavePickupSweets)
                        {
                            if (love.IsHavePickupSweets)
                                choice = love;
                        }
                    }
                }
            }
            if (choice != null)
                return choice;
        }
        return null;
    }

    /// <summary>
    /// Drops an item when the human is visible and the bag is at its limit. It only acts when
    /// FindImuFood returns nothing for the current area and the human object allows a put action.
    /// The item from unneededItem is put in hand before the put animation starts.
    /// </summary>
    private bool thinkPutItem()
    {
        if (IsView && IsLimitBag)
        {
            var imus = WorldData.DropData.FindImuFood(NowArea);
            if (imus == null || imus.Count == 0)
            {
                if (HumanObject.IsCanPutItemAction)
                {
                    ItemData put = unneededItem;
                    if (IsCanHandItem(put))
                    {
                        SetHandItem(put, true);
                        HumanObject.StartPutItemAction();
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Gibble gambling needs all of these: the DD cup year, a non-traveler, not already in the pub
    /// area, and pub traffic under 20. The day must also match: ManId % 4 equal to ValueDay % 4,
    /// which spreads humans over a four-day rotation. Example: ManId 10 only acts on days where
    /// ValueDay % 4 is 2.
    /// </summary>
    private bool thinkGibble()
    {
        if (WorldData.SaveData.Today.IsDDCupYear && !IsTraveler && !AreaNameExt.IsEqual(NowArea, AreaData.PubArea) && WorldData.GetAreaTraffic(AreaData.PubArea) < 20 && (ManId % 4) == (WorldData.SaveData.Today.ValueDay % 4))
        {
            GameDate.PeriodDD period = WorldData.SaveData.Today.TestDragonDrop;

            // In the subscription period, the price comes from GambleData.Price and is ten times
            // higher for a passive human. The price must be positive and affordable.
            if (period == GameDate.PeriodDD.Subscription)
            {
                int price = GambleData.Price;
                if (IsPassive)
                    price *= 10;
                if (0 < price && Money >= price)
                {
                    // A human already holding any Gibble-tagged item returns false outright, so
                    // only one ticket is bought at a time.
                    foreach (uint tag in ItemLabel.Gibbles)
                    {
                        if (CountItem(tag) > 0)
                            return false;
                    }
                    if (StartGambleGibble())
                        return true;
                }
            }
            else if (period == GameDate.PeriodDD.Cash)
            {
                // In the cash period, the gamble starts for a held Gibble item. If
                // StartGambleGibble fails for one tag, the loop retries with the next held tag.
                foreach (uint gibble in ItemLabel.Gibbles)
                {
                    if (CountItem(gibble) > 0)
                    {
                        if (StartGambleGibble())
                            return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Non-player delivery of bag items flagged IsDeliveryNPC. The destination is chosen in this
    /// order: a striker with a Mature item goes to stock crafting, a temple member with Jar1 or
    /// Jar2 to perfume extraction, a farmer holding item id 920 or 921 to cheese maturing, and
    /// anyone else to normal delivery.
    /// </summary>
    private bool goDelivery()
    {
        if (!IsPlayer)
        {
            var drop = FindBagItemList(f => f.IsDeliveryNPC);
            if (drop != null && drop.Count > 0)
            {
                int total = 0;
                foreach (ItemData d in drop)
                    total += d.Count;
                // Delivery starts only with 8 or more stacks or a total count of at least 50.
                // Example: 3 stacks totalling 60 go, but 7 stacks of 5 (total 35) wait.
                if (8 <= drop.Count || 50 <= total)
                {
                    if (IsStriker && 0 <= drop.FindIndex(f => f.Type == ItemType.Mature))
                    {
                        // While skipping, ItemDelivery is applied at once with the matching tag,
                        // and the method still returns false, so the adult chain goes on to its
                        // next steps.
                        if (WorldData.IsSkipping)
                            ItemDelivery(WorldData.Tag.BlastFurnace);
                        else
                            return StartStockCraft();
                    }
                    else if (IsTemple && 0 <= drop.FindIndex(f => f.Type == ItemType.Jar1 || f.Type == ItemType.Jar2))
                    {
                        if (WorldData.IsSkipping)
                            ItemDelivery(WorldData.Tag.ExtractPerfume);
                        else
                            return StartExtractPerfume();
                    }
                    else if (IsFarmer && 0 <= drop.FindIndex(f => f.Id == 920 || f.Id == 921))
                    {
                        if (WorldData.IsSkipping)
                            ItemDelivery(WorldData.Tag.MatureCheese);
                        else
                            return StartMatureCheese();
                    }
                    else if (WorldData.IsSkipping)
                        ItemDelivery(WorldData.Tag.Delivery);
                    else
                        return StartNormalDelivery();
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A non-player with a full bag sells when ShopData.ListSale gives a non-null list. While
    /// skipping, ChoiceItemAndSale runs at once and false is returned; otherwise shop 0 is opened.
    /// </summary>
    private bool goToSaleItems()
    {
        if (!IsPlayer && IsLimitBag)
        {
            if (ShopData.ListSale(this) != null)
            {
                if (WorldData.IsSkipping)
                    ShopData.ChoiceItemAndSale(this);
                else
                    return StartShop(0);
            }
        }
        return false;
    }

    /// <summary>
    /// Looks for import goods with ShopData.BuyWeaponList(this, 6u). A non-empty list queues a
    /// ShopImport action, and the result of setActionData is returned.
    /// </summary>
    private bool goCaravan()
    {
        var caravans = ShopData.BuyWeaponList(this, 6u);
        return caravans != null && 0 < caravans.Count && setActionData(ActionData.ActionCode.ShopImport, this, AreaName.unknown);
    }

    /// <summary>
    /// True only in the DD cup year when arena1 traffic is below 30. The human must also be
    /// positive, or have ManId parity equal to ValueDay parity. thinkFarmerEvent uses it to send
    /// non-costume humans to arena1 on wheat crop day.
    /// </summary>
    public bool TestGayaDD5()
    {
        if (WorldData.SaveData.Today.IsDDCupYear)
        {
            if (IsPositive || (ManId % 2) == (WorldData.SaveData.Today.ValueDay % 2))
            {
                if (WorldData.GetAreaTraffic(AreaName.area_arena1) < 30)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Queues the GambleGibble action with the pub area as its place and passes on whether queueing
    /// succeeded.
    /// </summary>
    public bool StartGambleGibble()
    {
        if (setActionData(ActionData.ActionCode.GambleGibble, this, AreaData.PubArea))
            return true;
        return false;
    }

    public bool IsFirstGeneration
    {
        get { return Profile.Parents == null; }
    }

    /// <summary>
    /// Pairs two humans as lovers without a conversation. The partner must be living, single, a
    /// non-player adult, with love.Isei equal to this Sex, and neither side may have a lover;
    /// BloodData.IsCanLover must also allow it. A royal on either side accepts only a partner in
    /// Group.People who is not first generation, checked in both directions.
    /// </summary>
    public bool MakeSilentCouple(HumanData love)
    {
        if (love != null && love.IsLiving && love.Isei == Sex && love.IsSingle && !love.IsPlayer && love.IsAdult && GetAllLover == null && love.GetAllLover == null && BloodData.IsCanLover(this, love))
        {
            if (IsRoyal)
            {
                if (love.Company != Group.People || love.IsFirstGeneration)
                    return false;
            }
            if (love.IsRoyal)
            {
                if (Company != Group.People || IsFirstGeneration)
                    return false;
            }
            // Both sides get 1000 impression of each other and are set as each other's lover. This
            // keeps the relationship symmetric, so either human's view agrees.
            AddImpression(love, 1000);
            love.AddImpression(this, 1000);
            SetLover(love);
            love.SetLover(this);
            // A traveler who gains a lover this way is marked IsNewPeople.
            if (IsTraveler)
                IsNewPeople = true;
            if (love.IsTraveler)
                love.IsNewPeople = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Agility profile used for knight applications. The Agility talent is enough on its own.
    /// Otherwise current Agility must be at least 150 and no lower than Strength or Spirit; ties
    /// count. Example: Agility 160, Strength 160, Spirit 100 qualifies, but Agility 149 never does.
    /// </summary>
    private bool isChooseParam()
    {
        if (TalentsData.IsAgility)
            return true;

        ushort high = GetParam(ParamCode.Agility).Now;
        if (150 <= high && GetParam(ParamCode.Strength).Now <= high && GetParam(ParamCode.Spirit).Now <= high)
            return true;
        return false;
    }

    /// <summary>
    /// A Group.People member under ProfileData.AgeOld with the agility profile applies to the
    /// knights. This needs an open application period, qualification, no existing knight entry or
    /// gunner candidacy, and a pass on the daily limit test, which is checked last. It then queues
    /// ReceiptK and reports true.
    /// </summary>
    private bool thinkChooseKnight()
    {
        if (Company == Group.People && Age < ProfileData.AgeOld)
        {
            if (isChooseParam())
            {
                if (WorldData.Companys.Knights.IsApplicationPeriod && WorldData.Companys.Knights.IsApplicationQualification(this))
                {
                    if (!WorldData.Companys.Knights.IsChoiceEntry(this) && !WorldData.Companys.Gunners.IsCandidate(this))
                    {
                        if (WorldData.Companys.Knights.TestChooseLimitDaily())
                        {
                            setActionData(ActionData.ActionCode.ReceiptK, this, AreaName.unknown);
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Spirit profile used for gunner candidacy, mirroring isChooseParam: either the Spirit talent,
    /// or Spirit at least 150 and no lower than Agility or Strength.
    /// </summary>
    private bool isCandidateParam()
    {
        if (TalentsData.IsSpirit)
            return true;

        ushort high = GetParam(ParamCode.Spirit).Now;
        if (150 <= high && GetParam(ParamCode.Agility).Now <= high && GetParam(ParamCode.Strength).Now <= high)
            return true;
        return false;
    }

    /// <summary>
    /// Gunner candidacy follows the same pattern as the knight check. It needs an open gunner
    /// period, no existing candidacy or knight entry, qualification checked with false, and a pass
    /// on the daily limit test before ReceiptG is queued.
    /// </summary>
    private bool thinkCandidateGunner()
    {
        if (Company == Group.People && Age < ProfileData.AgeOld)
        {
            if (isCandidateParam())
            {
                if (WorldData.Companys.Gunners.IsApplicationPeriod && !WorldData.Companys.Gunners.IsCandidate(this) && !WorldData.Companys.Knights.IsChoiceEntry(this) && WorldData.Companys.Gunners.IsApplicationQualification(this, false))
                {
                    if (WorldData.Companys.Gunners.TestCandidateLimitDaily())
                    {
                        setActionData(ActionData.ActionCode.ReceiptG, this, AreaName.unknown);
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True only on harvest day, and only for the human the farmers' organisation reports as shop
    /// man for this ManId.
    /// </summary>
    public bool IsShopOwnerEnable
    {
        get
        {
            if (WorldData.SaveData.Today.IsHarvestDay)
            {
                if (WorldData.Companys.Farmers.IsShopMan(ManId))
                    return true; 
            }
            return false;
        }
    }

    /// <summary>
    /// On harvest day the shop owner picks a sale item and starts selling if one exists.
    /// </summary>
    private bool thinkSaleBazaar()
    {
        if (WorldData.SaveData.Today.IsHarvestDay && IsShopOwnerEnable)
        {
            // SelectOwnerSaleBazaar has side effects even when no sale starts: it can add a
            // default item to the bag and change the hand item.
            if (SelectOwnerSaleBazaar().IsExist)
                return StartSaleBazaar();
        }
        return false;
    }

    /// <summary>
    /// Harvest-day buying for anyone other than the shop owner. It needs an existing shop man, and
    /// a passive human with less money than the shop man does not buy.
    /// </summary>
    private bool thinkBuyBazaar()
    {
        if (WorldData.SaveData.Today.IsHarvestDay)
        {
            if (!IsShopOwnerEnable)
            {
                HumanData man = WorldData.Companys.Farmers.ShopMan;
                if (man == null)
                    return false;
                if (Money < man.Money && IsPassive)
                    return false;
                int r1;
                // Buying chance per call: 50 percent for positive, 30 for passive, 40 otherwise.
                // Example: a positive human passes when Random() % 100 is in 0..49.
                if (IsPositive)
                    r1 = 50;
                else if (IsPassive)
                    r1 = 30;
                else
                    r1 = 40;
                if ((UnityUtility.Random() % 100) < r1)
                {
                    List <DropData.DropInfo > discounts = WorldData.DropData.GetListBazaar();
                    if (discounts != null && 0 < discounts.Count)
                    {
                        MasterItem.Flags flag;
                        if (IsAdult)
                            flag = MasterItem.Flags.Adult;
                        else
                            flag = MasterItem.Flags.Child;
                        // Money is compared with the summed price of every existing bazaar entry,
                        // not of a single item. Example: Money 100 with items priced 30 and 80
                        // gives 110, so nothing is bought even though 30 alone is affordable.
                        int price = 0;
                        foreach (DropData.DropInfo info in discounts)
                        {
                            ItemData item = info.Item;
                            if (item.IsExist)
                                price += info.Item.Price;
                        }
                        if (Money < price)
                            return false;
                        // Bazaar entries are tried in order. Table food matching the adult or
                        // child flag is bought only when hungry for a diligent human, and at any
                        // time for others. Any other item is bought only when not hungry.
                        foreach (DropData.DropInfo info in discounts)
                        {
                            ItemData item = info.Item;
                            if (item.IsExist)
                            {
                                if (info.Item.IsTableFood)
                                {
                                    if (info.Item.TestFlag(flag))
                                    {
                                        if (IsDiligence)
                                        {
                                            if (IsHungry)
                                            {
                                                if (StartBuyFoodBazaar())
                                                    return true;
                                            }
                                        }
                                        else
                                        {
                                            if (StartBuyFoodBazaar())
                                                return true;
                                        }
                                    }
                                }
                                else
                                {
                                    if (!IsHungry)
                                    {
                                        if (StartBuyItemBazaar())
                                            return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    public bool IsArrivedOwnerShop
    {
        get { return AreaNameExt.IsEqual(NowArea, AreaName.area_fountainpark); }
    }

    /// <summary>
    /// The shop owner starts selling unless it is visible, already at the fountain park and the
    /// bazaar list holds 4 or more entries. A shop owner who is elsewhere or off-screen starts the
    /// sale whatever the list size.
    /// </summary>
    public bool StartShopOwnerSale()
    {
        if (IsShopOwnerEnable)
        {
            if (IsView && IsArrivedOwnerShop)
            {
                List<DropData.DropInfo> discounts = WorldData.DropData.GetListBazaar();
                if (discounts != null && 4 <= discounts.Count)
                    return false;
            }
            return StartSaleBazaar();
        }
        return false;
    }

    /// <summary>
    /// Picks the item the shop owner offers, tried in this order. First the held table food. If the
    /// hand item is not table food and FindBazaar(this, true) finds nothing, a random bag table
    /// food, else a random bag lunch, else a newly added DefaultFood item. Then a random
    /// IsStoreBazaar bag item, and finally a newly added DefaultBazaar item. The pick is put in
    /// hand if it is not already there.
    /// </summary>
    public ItemData SelectOwnerSaleBazaar()
    {
        ItemData item = HandItem;
        // If FindBazaar returns an entry while the hand holds an existing non-food item, that item
        // stays the pick. It then skips every fallback below and is returned.
        if (!item.IsExist || !item.IsTableFood)
        {
            DropData.DropInfo info = WorldData.DropData.FindBazaar(this, true);
            if (info == null)
            {
                ItemData[] foods = FindBagItems(f => f.IsTableFood);
                if (foods == null || foods.Length == 0)
                    foods = FindBagItems(f => f.IsLunch);
                if (foods != null && 0 < foods.Length)
                    item = foods[UnityUtility.RangeRandom(0, foods.Length)];
                if (!item.IsExist)
                {
                    // DefaultFood and DefaultBazaar fallbacks are created with count 1 and added
                    // to the bag, so a pick always exists at the end.
                    item = new ItemData(ItemLabel.DefaultFood[UnityUtility.RangeRandom(0, ItemLabel.DefaultFood.Length)], 1);
                    AddItem(item);
                }
            }
        }
        if (!item.IsExist)
        {
            ItemData[] foods = FindBagItems(f => f.IsStoreBazaar);
            if (foods != null && 0 < foods.Length)
                item = foods[UnityUtility.RangeRandom(0, foods.Length)];
        }
        if (!item.IsExist)
        {
            item = new ItemData(ItemLabel.DefaultBazaar[UnityUtility.RangeRandom(0, ItemLabel.DefaultBazaar.Length)], 1);
            AddItem(item);
        }
        if (item.IsExist)
        {
            if (HandItemId != item.Id)
                SetHandItem(item, true);
        }
        return item;
    }

    /// <summary>
    /// Eats food found by FindFoods at home or in the tavern. A visible human starts the put-food
    /// action for that place. Off-screen, a randomly chosen entry is eaten directly at its point.
    /// </summary>
    private bool eatHumanTable()
    {
        if (IsArrivedHome || IsArrivedTavern)
        {
            List<DropData.DropInfo> imus = WorldData.DropData.FindFoods(this);
            if (imus != null && 0 < imus.Count)
            {
                DropData.DropInfo info = imus[UnityUtility.RangeRandom(0, imus.Count)];
                if (IsView)
                {
                    if (IsArrivedHome)
                    {
                        if (StartPutFoodHome())
                            return true;
                    }
                    else if (IsArrivedTavern)
                    {
                        if (StartPutFoodTavern())
                            return true;
                    }
                }
                else
                {
                    if (WorldData.DropData.FoodEat(this, info.Point))
                        return true;

                    // If off-screen eating fails, a talk-hungry adult whose player is in a tavern
                    // with food walks to the player's area, and this counts as an action.
                    if (IsTalkHungry && IsAdult)
                    {
                        HumanData player = WorldData.PlayerData;
                        if (player.IsArrivedTavern)
                        {
                            imus = WorldData.DropData.FindFoods(player);
                            if (imus != null && 0 < imus.Count)
                            {
                                StartFreeMove(player.NowArea);
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Hunger handling, in order: table food while visible, a bag lunch when talk-hungry away from
    /// home, table food again, placing bag table food, then cooking. Buying comes after those,
    /// unless the human has a baby or is in critical condition: the harvest bazaar, the pub for
    /// adults, parents for children in the morning, then food shop 4.
    /// </summary>
    private bool systemThinkHungry()
    {
        // While skipping, Hungry goes up by 3 on every call made in the morning, not once per day.
        if (WorldData.IsSkipping && WorldData.SaveData.Today.IsMorning)
            Hungry += 3;
        if (IsHungry)
        {
            if (IsView && eatHumanTable())
                return true;
            if (0 < BagItemsCount)
            {
                MasterItem haveLunch;
                if (IsTalkHungry && !IsArrivedHome)
                {
                    if (IsAdult)
                        haveLunch = ScanLunch(MasterItem.Flags.Adult);
                    else if (IsChild)
                        haveLunch = ScanLunch(MasterItem.Flags.Child);
                    else
                        haveLunch = null;
                    // A lunch flagged as an ingredient is only eaten when IsZeroHungry holds;
                    // otherwise it is dropped from consideration.
                    if (haveLunch != null && haveLunch.Id != 0 && haveLunch.TestFlag(MasterItem.Flags.Ingredient))
                    {
                        if (!IsZeroHungry)
                            haveLunch = null;
                    }
                    if (haveLunch != null && haveLunch.Id != 0)
                    {
                        // Visible humans play the eating animation with the lunch in hand, while
                        // off-screen humans use the item at once.
                        if (IsView)
                        {
                            SetHandItem(haveLunch.Id, true);
                            if (HumanObject.StartEatLunchAction())
                                return true;
                        }
                        else
                        {
                            if (UseItem(haveLunch))
                                return true;
                        }
                    }
                }
                if (eatHumanTable())
                    return true;
                MasterItem.Flags foodFlag = MasterItem.Flags.None;
                if (IsAdult)
                    foodFlag = MasterItem.Flags.Adult;
                else if (IsChild)
                    foodFlag = MasterItem.Flags.Child;
                ItemData food = FindBagItem(f => f.IsTableFood && f.TestFlag(foodFlag));
                if (food.IsExist)
                {
                    // Bag table food is placed in the tavern when there, otherwise at home, but
                    // only in the morning or when talk-hungry.
                    if (IsArrivedTavern)
                    {
                        if (StartPutFoodTavern())
                            return true;
                    }
                    else if (WorldData.SaveData.Today.IsMorning || IsTalkHungry)
                    {
                        if (StartPutFoodHome())
                            return true;
                    }
                }
                else if (IsAdult && !IsTraveler)
                {
                    List<MasterItemFusion> kitchens = KitchenData.ListOK(FusionPlace.Kitchen, this);
                    if (kitchens != null && 0 < kitchens.Count)
                    {
                        if (StartKitchen())
                            return true;
                    }
                }
            }
            if (!IsHaveBaby && !IsCriticalCondition)
            {
                if (WorldData.SaveData.Today.IsHarvestDay)
                {
                    // Once FindBazaar finds an entry, true is returned whatever StartBuyFoodBazaar
                    // reports.
                    DropData.DropInfo imu = WorldData.DropData.FindBazaar(this, true);
                    if (imu != null)
                    {
                        StartBuyFoodBazaar();
                        return true;
                    }
                }
                if (IsAdult)
                {
                    // Shop 1 acts as the pub. Any listed item lets an adult queue the Pub action.
                    ShopData pub = new ShopData(1u, this);
                    List<MasterShop> pubs = pub.ListBuy(this, 1, true, ArticleType.Item);
                    if (pubs != null && 0 < pubs.Count)
                    {
                        setActionData(ActionData.ActionCode.Pub, this, AreaName.unknown);
                        return true;
                    }
                }
                else if (IsChild && WorldData.SaveData.Today.IsMorning)
                {
                    // A hungry child in the morning goes to the mother first, then the father, and
                    // skips a parent already talked to or missing.
                    for (int r1 = 0; r1 < 2; ++r1)
                    {
                        HumanData love;
                        if (r1 == 0)
                            love = (profData.Mother == null) ? null : profData.Mother.LifeData;
                        else
                            love = (profData.Father == null) ? null : profData.Father.LifeData;
                        if (love != null && !love.IsAlreadyTalk(this) && StartTalkMove(love))
                            return true;
                    }
                }
                // Food shop 4 opens on the first listed article whose master record matches the
                // adult or child flag. If StartShop(4) fails, the loop tries again on the next
                // matching article.
                ShopData food = new ShopData(4u, this);
                List<MasterShop> foods = food.ListBuy(this, 4, true, ArticleType.Item);
                if (foods != null && 0 < foods.Count)
                {
                    MasterItem.Flags foodFlag = MasterItem.Flags.None;
                    if (IsAdult)
                        foodFlag = MasterItem.Flags.Adult;
                    else if (IsChild)
                        foodFlag = MasterItem.Flags.Child;
                    if (foodFlag != MasterItem.Flags.None)
                    {
                        foreach (MasterShop info in foods)
                        {
                            MasterItem item = Master.GetItemRecord(info.ArticleId);
                            if (item != null && item.TestFlag(foodFlag))
                            {
                                if (StartShop(4))
                                    return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Farm events across three calendar cases: wheat crop day for non-travelers, fruit crop day,
    /// and wheat plant day for non-travelers. Costume wearers go to the farm street in the first
    /// morning koku. In the evening they stop if inactive or in the fourth koku. Otherwise they
    /// take barley in hand to the granary, or else work the farm table.
    /// </summary>
    private bool thinkFarmerEvent()
    {
        if (WorldData.SaveData.Today.IsWheatCropDay && !IsTraveler)
        {
            if (IsFarmerCostume)
            {
                if (WorldData.SaveData.Today.IsMorning)
                {
                    if (WorldData.SaveData.Today.ValueKoku == GameDate.Koku.First)
                        return StartFreeMove(AreaName.area_farmstreet);
                }
                else if (WorldData.SaveData.Today.IsEvening)
                {
                    if (IsInactive || (WorldData.SaveData.Today.ValueKoku == GameDate.Koku.Fourth))
                        return false;
                }
                if (SetHandBarley())
                    return StartGranary();
                return StartFarmTable();
            }
            else
            {
                // Without the costume, nothing happens from the third evening koku onward. Held
                // barley goes to the farm table, a harvestable wheat garden starts harvesting, and
                // otherwise TestGayaDD5 may send the human to arena1.
                if (WorldData.SaveData.Today.IsEvening)
                {
                    if (WorldData.SaveData.Today.ValueKoku >= GameDate.Koku.Third)
                        return false;
                }
                if (SetHandBarley())
                    return StartFarmTable();
                List<GardenData> gardens = WorldData.FarmDatas.Find(this, GardenType.Wheat, GardenStage.Harvest);
                if (gardens != null && 0 < gardens.Count)
                    return StartWheat();
                if (TestGayaDD5() && StartFreeMove(AreaName.area_arena1))
                    return true;
            }
        }
        else if (WorldData.SaveData.Today.IsFruitCropDay)
        {
            // On fruit crop day only costume wearers act, and only with FruitData.IsEnable set. An
            // inactive FarmerAdmin idles. Holding item 941 starts stocking, holding 940 starts
            // fruit picking, and anything else starts the basket action.
            if (IsFarmerCostume && FruitData.IsEnable)
            {
                if (CurrentJob == JobTitle.Index.FarmerAdmin && IsInactive)
                    return false;
                if (IsHaveItem(941))
                    return StartStockApple();
                else if (IsHaveItem(940))
                    return StartFruit();
                return StartBasket();
            }
        }
        else if (WorldData.SaveData.Today.IsWheatPlantDay && !IsTraveler)
        {
            // On wheat plant day, costume wearers follow the same timing rules, then go to the
            // farm table. Others holding item 100 sow into wheat gardens at GardenStage.None.
            // Everyone else goes to the farm table from the second morning koku, in the afternoon,
            // or in the evening up to the second koku, because && binds tighter than ||.
            if (IsFarmerCostume)
            {
                if (WorldData.SaveData.Today.IsMorning)
                {
                    if (WorldData.SaveData.Today.ValueKoku == GameDate.Koku.First)
                        return StartFreeMove(AreaName.area_farmstreet);
                }
                else if (WorldData.SaveData.Today.IsEvening)
                {
                    if (IsInactive || (WorldData.SaveData.Today.ValueKoku == GameDate.Koku.Fourth))
                        return false;
                }
                return StartFarmTable();
            }
            else if (IsHaveItem(100))
            {
                List<GardenData> gardens = WorldData.FarmDatas.Find(this, GardenType.Wheat, GardenStage.None);
                if (gardens != null && 0 < gardens.Count)
                    return StartWheat();
            }
            else if ((WorldData.SaveData.Today.IsMorning && WorldData.SaveData.Today.ValueKoku >= GameDate.Koku.Second) || (WorldData.SaveData.Today.IsAfternoon || WorldData.SaveData.Today.IsEvening && WorldData.SaveData.Today.ValueKoku <= GameDate.Koku.Second))
                return StartFarmTable();
        }
        return false;
    }

    /// <summary>
    /// Priority checks. Needing bed away from home sends the human home. Being on a date returns
    /// false before any later step. A joint dungeon trip comes next.
    /// </summary>
    private bool systemThinkHumanPriority()
    {
        if (isNeedBed && !IsArrivedHome)
        {
            GoHome();
            return true;
        }
        if (IsDate)
            return false;
        if (GoTogetherDungeon())
            return true;
        // With a full bag, a StatusUp lunch is consumed to make room. Visible humans play the
        // eating animation and report true, while off-screen humans use it directly.
        if (IsLimitBag)
        {
            ItemData lunch = FindBagItem(f => f.Type == ItemType.StatusUp && f.IsLunch);
            if (IsCanHandItem(lunch))
            {
                SetHandItem(lunch, true);
                if (IsView)
                {
                    HumanObject.StartEatLunchAction();
                    return true;
                }
                else if (UseItem(lunch.Item))
                    return true;
            }
        }
        // An adult with no smell uses a bag perfume if temple, royal, or a positive single female.
        if (IsNoneSmell && IsAdult && (IsTemple || IsRoyal || (IsPositive && IsSingle && IsFemale)))
        {
            ItemData perfume = FindBagItem(ItemType.Perfume);
            if (IsCanHandItem(perfume))
            {
                SetHandItem(perfume, true);
                if (UseItem(perfume.Item))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Walks the friend list in order and gives each living friend outside a dungeon a chance. Not
    /// talked to today: 60 in the same area, 30 elsewhere, plus 30 for the player. Already talked
    /// to: 0 in the same area, 5 elsewhere, plus 5 for the player. The first successful roll wins.
    /// </summary>
    public HumanData SelectTalkFriend()
    {
        if (ListFriends != null)
        {
            HumanData choice = null;
            for (int i = 0; i < ListFriends.Length; ++i)
            {
                FriendInfo info = ListFriends[i];
                if (info.IsExist && info.Data != null)
                {
                    HumanData love = info.Data.GetHuman;
                    if (love != null && love.IsLiving && !love.IsDungeon)
                    {
                        int r1 = 0;
                        if (!info.IsAlreadyTalk)
                        {
                            if (NowArea == love.NowArea)
                                r1 = 60;
                            else
                                r1 = 30;
                            if (love.IsPlayer)
                                r1 += 30;
                            // If no roll succeeds, the first not-yet-talked friend seen is
                            // returned, or null if there was none.
                            if (choice == null)
                                choice = love;
                        }
                        else
                        {
                            if (NowArea == love.NowArea)
                                r1 = 0;
                            else
                                r1 = 5;
                            if (love.IsPlayer)
                                r1 += 5;
                        }
                        if (0 < r1 && (UnityUtility.Random() % 100) < r1)
                        {
                            choice = love;
                            break;
                        }
                    }
                }
            }
            return choice;
        }
        return null;
    }

    /// <summary>
    /// For non-players, refreshes one friend's talk mark. An adult below limitFriendCount first
    /// gains 1 impression of a random living non-player human. Then up to 8 random friends are
    /// drawn, and the first non-player human already talked to today has its mark cleared.
    /// </summary>
    public void ClearTodayTalkMarkRandom()
    {
        if (!IsPlayer && ListFriends != null)
        {
            if (IsAdult && ListFriendsCount < limitFriendCount)
            {
                List<HumanData> newFriends = new List<HumanData>();
                foreach (HumanData human in WorldData.Companys.DictHumans.Values)
                {
                    if (human.IsLiving && !human.IsPlayer)
                        newFriends.Add(human);
                }
                if (newFriends != null && 0 < newFriends.Count)
                {
                    HumanData choice = newFriends[UnityUtility.RangeRandom(0, newFriends.Count)];
                    AddImpression(choice, 1);
                }
            }

            List<FriendInfo> friends = new List<FriendInfo>(ListFriends);
            for (int i = 0; i < 8; ++i)
            {
                if (friends.Count <= 0)
                    break;
                FriendInfo info = friends[UnityUtility.RangeRandom(0, friends.Count)];
                if (info.Data != null && info.Data.IsHuman && !info.Data.IsPlayer && info.Data.IsHuman && info.IsAlreadyTalk)
                {
                    ClearTodayTalkMark(info.Data);
                    return;
                }
                // Every entry with the drawn Who is removed, so the same friend is not drawn
                // again.
                friends.RemoveAll(r => r.Who == info.Who);
            }
            // If all draws used up the copy, it is rebuilt from the full list. Otherwise the
            // fallback scan only covers friends not yet drawn, and clears the first match in
            // order.
            if (friends.Count <= 0)
                friends = new List<FriendInfo>(ListFriends);
            if (0 < friends.Count)
            {
                foreach (FriendInfo info in friends)
                {
                    if (info.Data != null && info.Data.IsHuman && !info.Data.IsPlayer && info.Data.IsHuman && info.IsAlreadyTalk)
                    {
                        ClearTodayTalkMark(info.Data);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives a non-player without a bait item a fishing bait. Adults on fishing competition day use
    /// item 410, and 5 are added to the bag if none are held. Otherwise a random bag bait is used.
    /// </summary>
    public void SetBaitNPC()
    {
        if (!IsPlayer)
        {
            if (!FishingBaitItem.IsExist)
            {
                ItemData bait = ItemData.None;
                List<ItemData> baits = FindBagItemList(f => f.Type == ItemType.FishingBait);
                if (baits != null && 0 < baits.Count)
                {
                    if (IsAdult && WorldData.SaveData.Today.IsFishingCompetition)
                    {
                        uint chk = 410;
                        bait = baits.Find(b => b.Id == chk);
                        if (!bait.IsExist)
                        {
                            bait = new ItemData(chk, 5);
                            AddItem(bait);
                        }
                    }
                    if (!bait.IsExist)
                        bait = baits[UnityUtility.RangeRandom(0, baits.Count)];
                }
                else
                {
                    // With no bait in the bag, a stack of 5 is created from item 410 for competing
                    // adults. Otherwise the stack comes from ShopData.ChoiceFishingBait, falling
                    // back to 400 when it returns null.
                    uint shopid;
                    if (IsAdult && WorldData.SaveData.Today.IsFishingCompetition)
                        shopid = 410;
                    else
                    {
                        MasterShop info = ShopData.ChoiceFishingBait(this);
                        if (info != null)
                            shopid = info.Item.Id;
                        else
                            shopid = 400;
                    }
                    bait = new ItemData(shopid, 5);
                    AddItem(bait);
                }
                if (bait.IsExist)
                    SetFishingBaitItem(bait.Id);
            }
        }
    }

    /// <summary>
    /// Reports without changing anything whether the friend from GetTopGoodFriendIsei should
    /// replace the current lover. That friend must be a single adult with no lover whom
    /// BloodData.IsCanMarriage allows, and must have a strictly higher impression than the current
    /// lover's friend entry. Equal impressions keep the current lover.
    /// </summary>
    public bool TestChangeLover()
    {
        if (ListFriends != null)
        {
            FriendInfo best = GetTopGoodFriendIsei();
            if (best.IsExist)
            {
                HumanData love = best.Data.GetHuman;
                if (love.IsAdult && love.IsSingle && love.GetAllLover == null && BloodData.IsCanMarriage(false, this, love))
                {
                    HumanData lover = GetLover;
                    if (lover != null)
                    {
                        FriendInfo old = FindFriend(lover.ManId);
                        if (old.IsExist && best.Impression > old.Impression)
                            return true;
                    }
                }
            }
        }
        return false;
    }

    public void LifeZeroDebug()
    {
    }

    /// <summary>
    /// Removes a friend and re-sorts the list with sortFriends(0). A null argument does nothing.
    /// </summary>
    public void CleanFriend(HumanData clr)
    {
        if (clr != null)
        {
            RemoveFriend(clr);
            sortFriends(0);
        }
    }

    /// <summary>
    /// A passing encounter between two NPCs starts a silent talk. Both must be visible, walking,
    /// free of events, date roles and current talks, different humans, and not yet talked to each
    /// other today.
    /// </summary>
    public bool CollisionTalk(HumanData you)
    {
        if (you != null)
        {
            if (!IsPlayer && !you.IsPlayer && ManId != you.ManId && IsView && you.IsView && !IsStoppedWalk && !you.IsStoppedWalk && !IsEvent && !you.IsEvent && !IsDateChaser && !you.IsDateChaser && !IsDateLeader && !you.IsDateLeader && !IsAlreadyTalk(you) && !you.IsAlreadyTalk(this) && TalkYou == null && you.TalkYou == null)
            {
                bool result = false;
                // Acquaintances or closer always talk. Otherwise there is a 50 percent chance
                // outside night and none at night.
                if (TestOverFriend(you, FriendRank.Acquaintance))
                    result = true;
                else if (!WorldData.SaveData.Today.IsNight)
                    result = (0 == (UnityUtility.Random() % 2));
                if (result)
                {
                    TalkData.SilentMode(this, you);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns today's date label when a date with data exists for today, otherwise tomorrow's
    /// label, otherwise null.
    /// </summary>
    public string StrStatusDate
    {
        get
        {
            string result = null;
            if (TodayDate != null && TodayDate.Data != null)
            {
                result = SystemText.TodayDateLabel.GetText();
            }
            else if (TomorrowDate != null && TomorrowDate.Data != null)
            {
                result = SystemText.TomorrowDateLabel.GetText();
            }
            return result;
        }
    }

    /// <summary>
    /// Returns the label for today's fight first, then tomorrow's, or null when neither is set.
    /// </summary>
    public string StrStatusMatch
    {
        get
        {
            if (IsTodayFight)
                return SystemText.TodayBattleLabel.GetText();
            else if (IsTomorrowFight)
                return SystemText.TomorrowBattleLabel.GetText();
            return null;
        }
    }
}
