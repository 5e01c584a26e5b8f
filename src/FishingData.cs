/// <summary>
/// 釣りデータ
/// </summary>
public class FishingData
{
    /// <summary>結果</summary>
    public enum Result
    {
        /// <summary>
        /// None means the outcome has not been decided yet and makes GetResult evaluate again.
        /// </summary>
        None,
        /// <summary>成功</summary>
        Success,
        /// <summary>失敗</summary>
        Failed,
    };

    HumanData humanData;
    
    MasterFish lotteryFish;
    Result result;
    
    
    
    /// <summary>コンストラクタ</summary>
    public FishingData(HumanData man)
    {
        humanData = man;
        result = Result.None;
    }


    /// <summary>操作する人間</summary>
    public HumanData HumanData { get { return humanData; } }



    /// <summary>魚くじ引き</summary>
    MasterFish getFishingLottery(MasterFishLottery.LotteryAttribute attribute, uint lotteryId)
    {
        MasterFishLottery mfl = Master.GetFishLotteryResult(lotteryId, attribute);
        if (mfl != null)
        {
            MasterFish mf = Master.GetFishRecord(mfl.FishId);
            if (mf != null)
            {
                return mf;
            }
        }
        return null;
    }

    /// <summary>魚を釣りあげる</summary>
    public MasterFish LotteryFish
    {
        get
        {
            // The fish is drawn once per FishingData and then reused; with no bait it stays null
            // and is tried again on each access.
            if (lotteryFish == null)
            {
                // ジャストタイミング確率 仮用
                ItemData use = humanData.FishingBaitItem;
                if (use.IsExist)
                {
                    int hitAdd = ZoneData.GetFishingHitValue(humanData.NowArea, WorldData.SaveData.Today);
                    bool success = humanData.HitOrMiss(hitAdd);

                    // A successful roll draws from the Hit table, a failed one from the Miss
                    // table.
                    MasterFishLottery.LotteryAttribute attribute = success ? MasterFishLottery.LotteryAttribute.Hit : MasterFishLottery.LotteryAttribute.Miss;
                    // The bait's effect value is used as the lottery id.
                    uint lotteryId = (uint)use.EffectValue;
                    
                    lotteryFish = getFishingLottery(attribute, lotteryId);
                }
            }
            return lotteryFish;
        }
    }


    /// <summary>結果取得</summary>
    public Result GetResult()
    {
        if(result == Result.None)
        {
            // 釣りあげた魚が判定するのはNPCのみ
            MasterFish fish = LotteryFish;
            if (fish != null)
            {
                if (fish.Hp > 0u)
                {
                    // For the player, Result.None is returned and result is never set here; the
                    // player's outcome has to come from SetResult.
                    if (humanData.IsPlayer)
                    {
                        // caution to return None
                        return Result.None;
                    }

                    int playerTension = humanData.FishingTensionMax;
                    if (playerTension > 0)
                    {
                        // 体力値比較
                        uint tensionSub = fish.Tension * 3u;
                        uint remainValue = fish.Hp;
                        // Signed, so an HP below Tension*3 (spent before the last pull) is a
                        // success. Example: HP 100, Tension 20, tension max 50 gives
                        // (100-60)/50 = 0.8, a success.
                        float tensionDansA = ((int)remainValue - (int)tensionSub) / (float)playerTension;
                        if (tensionDansA <= 1f)
                        {
                            // 1以下であれば魚の残り体力１回分で終わるので成功
                            result = Result.Success;
                        }
                        else
                        {
                            // 失敗
                            result = Result.Failed;
                        }
                    }
                }
                else
                {
                    // 必要としない、何もしない
                    return Result.Success;
                }
            }
        }

        return result;
    }

    /// <summary>結果設定</summary>
    public void SetResult(Result result)
    {
        this.result = result;
    }

}
