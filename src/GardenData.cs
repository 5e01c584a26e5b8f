/*
 * Tracks one plot of farm land: its crop id, growth stage id, stage start date, care count and
 * last care date, saved through SaveManager in a fixed order. Growth parameters such as days,
 * required care, model and harvest lottery ids come from Master.GetCropRecord for the current crop
 * and stage, and they are cached until the crop or stage changes. A plot moves through Plant,
 * daily Care, UpdateStage at day change and Harvest, with Reset clearing it. The static changeFlag
 * is shared by all plots and records any change to saved data.
 */
using System;
using UnityEngine;

/// <summary>
/// 畑データ
/// </summary>
[Serializable]
public class GardenData
{
    /// <summary>
    /// Cache of the master record for the current crop and stage. setCrop and MoveGarden clear it
    /// so it matches cropId and stageId again.
    /// </summary>
    [NonSerialized]
    MasterCrop _masterCrop = null;

    /// <summary>変更記録フラグ　判定用</summary>
    [NonSerialized]
    static bool changeFlag = false;


    // 保存データ
    byte type;
    short blockNo;
    short soilNo;
    uint cropId;
    uint stageId;
    /// <summary>
    /// Null whenever the plot is empty, and IsCrop treats a null date as no crop.
    /// </summary>
    GameDate stageDate;
    short carePoint;
    /// <summary>
    /// Null until the first Care after a Reset, which IsCare reads as caring still being allowed
    /// today.
    /// </summary>
    GameDate careDate;


    /// <summary>コンストラクタ</summary>
    public GardenData(int blockNo, int soilNo, GardenType type)
    {
        this.blockNo = (short)blockNo;
        this.soilNo = (short)soilNo;
        this.type = (byte)type;
        // Reset empties the plot and also sets the shared change flag, so building a plot counts
        // as a change.
        Reset();
    }

    /// <summary>セーブデータから読みこみ</summary>
    protected GardenData(bool load)
    {
        // Read order must match the write order in SaveToStream exactly, field by field and type by
        // type.
        type = SaveManager.ReadByte();
        blockNo = SaveManager.ReadShort();
        soilNo = SaveManager.ReadShort();
        cropId = SaveManager.ReadUInt();
        stageId = SaveManager.ReadUInt();
        stageDate = SaveManager.ReadGameDate();
        carePoint = SaveManager.ReadShort();
        careDate = SaveManager.ReadGameDate();

        // The change flag is static, so loading any plot clears it for every plot.
        _masterCrop = null;
        changeFlag = false;
    }


    /// <summary>[内部]作物のマスターデータ</summary>
    MasterCrop masterCrop
    {
        get
        {
            // A failed lookup is not cached, so each access retries. The properties below then
            // fall back to null, 0 or None.
            if (_masterCrop == null)
            {
                _masterCrop = Master.GetCropRecord(cropId, stageId);
            }
            return _masterCrop;
        }
    }


    // データ変更記録
    /// <summary>保存対象のデータが操作されたかどうか判定</summary>
    public static bool IsChanged { get { return changeFlag; } }

    /// <summary>保存対象のデータの操作キャンセル</summary>
    public static void ChangeCancel() { changeFlag = false; }




    /// <summary>畑の種類</summary>
    public GardenType Type { get { return (GardenType)type; } }
    /// <summary>畑のブロックNO</summary>
    public int BlockNo { get { return blockNo; } }
    /// <summary>畑の区画NO</summary>
    public int SoilNo { get { return soilNo; } }


    /// <summary>作物のID</summary>
    public uint CropId { get { return cropId; } }

    /// <summary>作物の成育ステージID</summary>
    public uint StageId { get { return stageId; } }

    /// <summary>作物の成育ステージ名</summary>
    public GardenStage Stage { get { return (GardenStage)stageId; } }

    /// <summary>作物の現在ステージ移行日</summary>
    public GameDate StageDate { get { return stageDate; } }

    /// <summary>ステージ開始後の経過日数</summary>
    int progressDays
    {
        get
        {
            // A plot without a stage date counts as 0 days of progress.
            if (stageDate != null)
            {
                // RemainDays subtracts this from Days and floors at 0. For example, with Days 3
                // and a progress of 2 it is 1, and with a progress of 5 it is 0.
                return GameDate.DiffDay(stageDate, WorldData.SaveData.Today);
            }
            return 0;
        }
    }

    /// <summary>次のステージまでの残り日数</summary>
    public int RemainDays { get { int day = Days - progressDays; return day <= 0 ? 0 : day; } }

    /// <summary>世話された回数</summary>
    public int CarePoint { get { return carePoint; } }

    /// <summary>世話した日付</summary>
    public GameDate CareDate { get { return careDate; } }

    /// <summary>現在のステージのモデル名</summary>
    public string ModelName { get { return masterCrop == null ? null : masterCrop.ModelName; } }

    /// <summary>作物の名前</summary>
    public string CropName { get { return masterCrop == null ? null : masterCrop.Name; } }

    /// <summary>作物の区画種別マスター定義値</summary>
    public GardenType CropType { get { return masterCrop == null ? GardenType.None : masterCrop.GardenType; } }

    /// <summary>現在の成育フェーズの日数</summary>
    public int Days { get { return masterCrop == null ? 0 : masterCrop.Days; } }

    /// <summary>現在の成育フェーズの必要手入れ回数</summary>
    byte care { get { return masterCrop == null ? (byte)0 : masterCrop.Care; } }

    /// <summary>現在の成育フェーズの必要体力</summary>
    public int Fatigue { get { return masterCrop == null ? 0 : masterCrop.Fatigue; } }
    
    /// <summary>現在の成育ステージで収穫時に取得するアイテムの抽選ID</summary>
    public uint ItemLotteryId { get { return masterCrop == null ? 0 : masterCrop.ItemLotteryId; } }

    /// <summary>現在の成育ステージで収穫失敗時に取得するアイテムの抽選ID</summary>
    public uint FailItemLotteryId { get { return masterCrop == null ? 0 : masterCrop.FailItemLotteryId; } }

    /// <summary>現在の成育ステージで収穫時に取得するアイテムの抽選IDが有効か、失敗時であれ一回は取得可</summary>
    public bool IsExistHarvestItem
    {
        get
        {
            // Either lottery id is enough, so a crop with only a failure table still yields
            // something.
            return (ItemLotteryId != 0u || FailItemLotteryId != 0u);
        }
    }

    /// <summary>成長を最後まで進める 強制収穫</summary>
    public void ForceHarvest()
    {
        // Jumps straight to stage id 5 and restarts its stage date today.
        setCrop(cropId, 5 );
        // Filling care to the required count makes the next Harvest get the care bonus.
        carePoint = care;
    }

    /// <summary>区画のアイテム種類変更</summary>
    void setCrop(uint cropId, uint stageId)
    {
        this.cropId = cropId;
        this.stageId = stageId;
        _masterCrop = null;
        // A zero crop or stage means an empty plot, so no stage date is kept.
        if (this.cropId == 0u || this.stageId == 0u)
        {
            stageDate = null;
        }
        else
        {
            // The stage date is a separate GameDate built from today's value, not the Today object
            // itself.
            stageDate = new GameDate(WorldData.SaveData.Today.Value);
        }
        changeFlag = true;
    }

    /// <summary>作物が植わっているか</summary>
    public bool IsCrop
    {
        get
        {
            // All three must be set. Reset clears each of them, and a freshly loaded empty plot
            // has zeros and null.
            if (cropId == 0u ||
                stageId == 0u ||
                stageDate == null)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>作物成長 日付変更時に呼ぶデータ更新 IsCrop==true限定</summary>
    public void UpdateStage()
    {
        // Advances only after the stage's days have run out.
        if (IsCrop && RemainDays == 0)
        {
            // A NextStageId of 0 ends growth, and the plot is then cleared instead of advanced.
            uint nextStageId = masterCrop.NextStageId;
            if (nextStageId > 0)
            {
                // 次ステージにステージを更新
                setCrop(cropId, nextStageId);
            }
            else
            {
                // 収穫クリア
                Reset();
            }
        }
    }
    
    /// <summary>他の畑データから移動 種類は変更しない</summary>
    public void MoveGarden(GardenData copy)
    {
        // Moves the crop and care state and empties the source. Type, block and soil number stay
        // with each plot.
        cropId = copy.cropId;
        copy.cropId = 0u;
        stageId = copy.stageId;
        copy.stageId = 0u;
        stageDate = copy.stageDate;
        copy.stageDate = null;
        carePoint = copy.carePoint;
        copy.carePoint = 0;
        careDate = copy.careDate;
        copy.careDate = null;
        _masterCrop = null;
        copy._masterCrop = null;
    }


    /// <summary>畑の播種種別と畑 播種できるか チェックだけ</summary>
    public static bool IsPlantType(GardenType seedType, GardenType farmType)
    {
        // House plots are folded into their outdoor kind first, so house and outdoor plots follow
        // the same rules.
        seedType = seedType.Kind();
        farmType = farmType.Kind();

        // 冬以外に畑に麦は植えられない
        if (seedType == GardenType.Wheat && !WorldData.SaveData.Today.IsWinter)
        {
            // Outside winter, wheat is refused on every plot, including vegetable and house plots.
            return false;
        }

        // Wheat and vegetable plots take each other's seeds. For example, a vegetable seed on a
        // HouseWheat plot folds to Wheat and is allowed.
        if ((seedType == farmType || (seedType == GardenType.Wheat && farmType == GardenType.Vegetable) || (seedType == GardenType.Vegetable && farmType == GardenType.Wheat)))
        {
            return true;
        }
        return false;
    }

    /// <summary>播種できるか 三大条件 区画がフリー、畑とタグが一致 存在するレコードかどうか</summary>
    public bool IsPlant(uint cropId, uint stageId)
    {
        // Planting needs an empty plot and an existing master record for this crop and stage,
        // whose type must suit this plot.
        if (!IsCrop)
        {
            MasterCrop mc = Master.GetCropRecord(cropId, stageId);
            if (mc != null)
            {
                if (IsPlantType(mc.GardenType, Type))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>区画に播種</summary>
    public bool Plant(uint cropId, uint stageId)
    {
        if (IsPlant(cropId, stageId))
        {
            setCrop(cropId, stageId);
            return true;
        }
        return false;
    }

    // 世話回数
    /// <summary>手入れができるか 今日未使用か</summary>
    public bool IsCare
    {
        get
        {
            // Only ValueDay of the two dates is compared, not the whole date.
            return careDate == null || careDate.ValueDay != WorldData.SaveData.Today.ValueDay;
        }
    }

    /// <summary>今日の手入れが済んでいるかどうか</summary>
    public bool IsCareFinished
    {
        get { return !IsCare; }
    }

    /// <summary>手入れをする 一日一回まで</summary>
    public bool Care()
    {
        // 同一日内の手入れの重複を禁止
        if (IsCare)
        {
            // The care date, the care count and the change flag are updated together so the day
            // lock and the saved data stay in step.
            careDate = new GameDate(WorldData.SaveData.Today.Value);
            ++carePoint;
            changeFlag = true;
            return true;
        }
        return false;
    }




    /// <summary>収穫する アイテムを返す</summary>
    public ItemData Harvest(HumanData man)
    {
        // 今日収穫可能かチェック
        if (IsCrop)
        {

            // 手入れ具合
            int hitAdd = carePoint < care ? 0 : 35;

            // 収穫成功判定
            bool success = man.HitOrMiss(hitAdd);
            // The hit roll gets +35 once care has reached the required count. For example, with
            // care 3, a carePoint of 3 gives 35 and 2 gives 0. A success picks the normal lottery,
            // and a failure picks the failure lottery.
            uint itemLotteryId = success ? ItemLotteryId : FailItemLotteryId;

            // アイテム抽選
            if (itemLotteryId > 0)
            {
                // If the draw returns nothing, the crop stays planted and None is returned.
                MasterItemLottery mil = Master.GetItemLotteryResult(itemLotteryId, false);
                if (mil != null)
                {
                    // The plot is cleared before the drawn item is returned.
                    Reset();
                    return new ItemData(mil.ItemId, mil.Num);
                }
            }
            else
            {
                // Without a lottery id for this outcome, the crop is lost and nothing is given.
                Reset();
            }
        }
        return ItemData.None;
    }

    /// <summary>抜く 作物のリセット</summary>
    public void Reset()
    {
        // setCrop(0, 0) clears the cached record and the stage date and raises the change flag.
        setCrop(0u, 0u);
        careDate = null;
        carePoint = 0;
        changeFlag = true;
    }




    // セーブデータの所有権変更念の為
    public static void ChangeOwner()
    {
        // Forces the shared flag on so every plot's data is treated as changed.
        changeFlag = true;
    }


    // セーブ ロード関連
    public void SaveToStream()
    {
        // LoadFromStream reads these fields back in this exact order and with these types.
        SaveManager.Write(type);
        SaveManager.Write(blockNo);
        SaveManager.Write(soilNo);
        SaveManager.Write(cropId);
        SaveManager.Write(stageId);
        SaveManager.Write(stageDate);
        SaveManager.Write(carePoint);
        SaveManager.Write(careDate);
    }
    public static GardenData LoadFromStream()
    {
        // The loading constructor is protected, so outside code loads plots only through this
        // method.
        return new GardenData(true);
    }
}
