/// <summary>果物かごロジック  仮</summary>
public static class FruitData
{
    /// <summary>空のかごのアイテムID</summary>
    const uint basketItemId = 940u;
    /// <summary>果物入りのかごのアイテムID</summary>
    const uint fruitItemId = 941u;

    /// <summary>取得可能期間</summary>
    public static bool IsEnable
    {
        // Fruit picking is open only while today's ValueDay is 21 and the hour slot is Afternoon.
        get
        {
            GameDate date = WorldData.SaveData.Today;
            return date.ValueDay == 21 && date.ValueHour == GameDate.Hour.Afternoon;
        }
    }



    /// <summary>指定アイテムを手に持つ</summary>
    static void getHandItem(HumanData man, uint what)
    {
        // Adds one of the item and puts it in the man's hand, so the basket or fruit is held right
        // away.
        man.AddItem(what, 1, false);
        man.SetHandItem(what, true);
    }


    /// <summary>かごを取得可能かどうかテスト</summary>
    public static bool TestGetBasket(HumanData man)
    {
        // A basket is given only to someone wearing the farmer costume who holds neither a basket
        // nor fruit, so each person has at most one of them.
        if (IsEnable && man.IsFarmerCostume && !man.IsHaveItem(basketItemId) && !man.IsHaveItem(fruitItemId))
        {
            return true;
        }
        return false;
    }

    /// <summary>かご取得</summary>
    public static bool GetBasket(HumanData man)
    {
        if (TestGetBasket(man))
        {
            getHandItem(man, basketItemId);
            return true;
        }
        return false;
    }

    /// <summary>カゴに果物取得</summary>
    public static bool TestGetFruit(HumanData man)
    {
        // Any held basket can be filled during the open period, and the costume is not checked
        // here.
        if (IsEnable && man.IsHaveItem(basketItemId))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Swaps one basket for one fruit basket: the basket count drops by one before the fruit item
    /// is added and held.
    /// </summary>
    public static bool GetFruit(HumanData man)
    {
        if (TestGetFruit(man))
        {
            man.AddItem(basketItemId, -1, false);
            getHandItem(man, fruitItemId);
            return true;
        }
        return false;
    }

    /// <summary>手に持っている果物を出荷箱にGO!</summary>
    public static bool DeliveryFruit(HumanData man)
    {
        // Because of short-circuit evaluation, nothing is delivered outside the open period.
        // Success means ItemDelivery returned a non-null result for the StockApple tag.
        if (IsEnable && man.ItemDelivery(WorldData.Tag.StockApple) != null)
        {
            return true;
        }
        return false;
    }
}
