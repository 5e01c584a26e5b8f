/*
 * Holds one dungeon run's saved progress: the area, the current stage, the step position,
 * accumulated explore points, the pre-rolled next event and the active boost items. Dungeon and
 * stage settings are not stored; they are looked up from Master records by area and current stage
 * id, then cached in non-serialized fields. ChangeStage resets per-stage state and calls
 * LotteryNextEvent, which uses the stage's weights and per-type limits to pick the next event and
 * the step where it happens. Boost items are applied, consumed and looked up by type, with one
 * entry per type. SaveToStream and the protected loading constructor must write and read fields in
 * the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class DungeonData
{
	/// <summary>
	/// The numeric values double as indexes into eventCounts: None 0, Enemy 1, Reward 2, Trap 3;
	/// Boss (4) lies past the end of the default four-slot array.
	/// </summary>
	public enum Event
	{
		None,
		Enemy,
		Reward,
		Trap,
		Boss
	}

	private ushort areaName;

	private uint currentStageId;

	/// <summary>
	/// Id of the lottery record rolled on entering the current stage, or 0 when none was drawn.
	/// </summary>
	private uint nextStageLotteryResultId;

	private int step;

	private int explorePoint;

	/// <summary>
	/// Cached lookup; NonSerialized, so it is fetched again from Master after loading.
	/// </summary>
	[NonSerialized]
	private MasterDungeon _masterDungeon;

	[NonSerialized]
	private MasterDungeonStage _masterDungeonStage;

	/// <summary>
	/// Per-stage tally of picked events indexed by Event value, cleared on each ChangeStage and
	/// compared against the Enemy, Reward and Trap limits.
	/// </summary>
	private int[] eventCounts = new int[4];

	[NonSerialized]
	private MasterLimitedEvent limitedEvent;

	private DungeonData.Event nextEvent;

	/// <summary>
	/// Step at which nextEvent fires; IsArrivalEventStep compares the current step against it.
	/// </summary>
	private int nextEventStep;

	private const int eventCountMax = 4;

	/// <summary>
	/// Active boosts, one entry per ItemType as kept by UseBoostItem; null until the first boost is
	/// stored or loaded.
	/// </summary>
	private List<ItemData> boostItems;

	public AreaName AreaName
	{
		get
		{
			return (AreaName)this.areaName;
		}
	}

	public bool IsEventDungeon
	{
		get
		{
			return AreaData.IsEventDungeon(this.AreaName);
		}
	}

	public bool IsEventJobDungeon
	{
		get
		{
			// Reads the limited event record straight from Master, without the job/dungeon and
			// active-date filter that LimitedEvent applies.
			if (this.IsEventDungeon)
			{
				MasterLimitedEvent limitedEventRecord = Master.GetLimitedEventRecord();
				if (limitedEventRecord != null && limitedEventRecord.Type == LimitedEventType.Job)
				{
					return true;
				}
			}
			return false;
		}
	}

	public MasterDungeonLottery GetNextStageLotteryResult(PartyManager.PartyData pd)
	{
		// Only the rolled id is kept, so the record is looked up again and must still pass
		// TestLottery for this party; otherwise the result is null.
		if (this.nextStageLotteryResultId != 0u)
		{
			MasterDungeonLottery dungeonLotteryRecord = Master.GetDungeonLotteryRecord(this.nextStageLotteryResultId);
			if (dungeonLotteryRecord != null && dungeonLotteryRecord.TestLottery(pd))
			{
				return dungeonLotteryRecord;
			}
		}
		return null;
	}

	public int Step
	{
		get
		{
			return this.step;
		}
	}

	public void SetStep(int value)
	{
		// Bounds the value through UnityUtility.Range between 0 and StepMax; with no stage record,
		// StepMax is 0.
		this.step = UnityUtility.Range(0, this.StepMax, value);
	}

	public bool IsStepMax
	{
		get
		{
			return this.step >= this.StepMax;
		}
	}

	public void IncStep()
	{
		if (!this.IsStepMax)
		{
			this.step++;
		}
	}

	public void DecStep()
	{
		if (this.step > 0)
		{
			this.step--;
		}
	}

	public int ClearPointTotal
	{
		get
		{
			return this.explorePoint;
		}
	}

	public void AddClearPoint(int value)
	{
		// Event job dungeons never accumulate explore points.
		if (this.IsEventJobDungeon)
		{
			return;
		}
		this.explorePoint += value;
	}

	private MasterDungeon masterDungeon
	{
		get
		{
			// Cached once found; a null lookup is retried on the next access.
			if (this._masterDungeon == null)
			{
				this._masterDungeon = Master.GetDungeonRecord(this.AreaName);
			}
			return this._masterDungeon;
		}
	}

	public MasterDungeon.Categories Category
	{
		get
		{
			return (this.masterDungeon != null) ? this.masterDungeon.Category : MasterDungeon.Categories.None;
		}
	}

	public string DungeonName
	{
		get
		{
			return (this.masterDungeon != null) ? this.masterDungeon.Name : null;
		}
	}

	public uint FirstStageId
	{
		get
		{
			return (this.masterDungeon != null) ? this.masterDungeon.FirstStageId : 0u;
		}
	}

	public uint DustItemId
	{
		get
		{
			return (this.masterDungeon != null) ? this.masterDungeon.DustItemId : 0u;
		}
	}

	public uint SwapItemId
	{
		get
		{
			return (this.masterDungeon != null) ? this.masterDungeon.SwapItemId : 0u;
		}
	}

	public bool IsEnableDungeon
	{
		get
		{
			return this.FirstStageId != 0u;
		}
	}

	public bool IsActiveDate
	{
		get
		{
			return this.masterDungeon != null && this.masterDungeon.IsActiveDate;
		}
	}

	public MasterDungeonStage masterDungeonStage
	{
		get
		{
			// Fetched again whenever the current stage id differs from the cached record's id, so
			// ChangeStage needs no explicit cache reset.
			if (this._masterDungeonStage == null || this._masterDungeonStage.StageId != this.currentStageId)
			{
				MasterDungeon masterDungeon = this.masterDungeon;
				if (masterDungeon != null)
				{
					this._masterDungeonStage = Master.GetDungeonStageRecord(masterDungeon.Id, this.currentStageId);
				}
			}
			return this._masterDungeonStage;
		}
	}

	public uint StageId
	{
		get
		{
			return (this.masterDungeonStage != null) ? this.masterDungeonStage.StageId : 0u;
		}
	}

	public uint NextStageId
	{
		get
		{
			return (this.masterDungeonStage != null) ? this.masterDungeonStage.NextStageId : 0u;
		}
	}

	public uint NextStageLotteryId
	{
		get
		{
			return (this.masterDungeonStage != null) ? this.masterDungeonStage.NextStageLotteryId : 0u;
		}
	}

	public bool IsNextStageLottery
	{
		get
		{
			return this.NextStageLotteryId != 0u;
		}
	}

	public bool IsFinalStage
	{
		get
		{
			// A stage with no next stage id counts as final, including the no-record case where
			// NextStageId reports 0.
			return this.NextStageId == 0u;
		}
	}

	public string StageName
	{
		get
		{
			return (this.masterDungeonStage != null) ? this.masterDungeonStage.Name : null;
		}
	}

	public int StepMax
	{
		get
		{
			return (int)((this.masterDungeonStage != null) ? this.masterDungeonStage.Step : 0u);
		}
	}

	public int BlankWait
	{
		get
		{
			return (this.masterDungeonStage == null) ? 0 : this.masterDungeonStage.BlankWait;
		}
	}

	public uint EnemyLotteryId
	{
		get
		{
			return (this.masterDungeonStage != null) ? this.masterDungeonStage.EnemyLotteryId : 0u;
		}
	}

	public MasterEnemyLottery GetEnemyLotteryResult(HumanData hd)
	{
		uint enemyLotteryId = this.EnemyLotteryId;
		MasterEnemyLottery enemyLotteryResult = Master.GetEnemyLotteryResult(enemyLotteryId, hd);
		return enemyLotteryResult;
	}

	public int EnemyWait
	{
		get
		{
			return (this.masterDungeonStage == null) ? 0 : this.masterDungeonStage.EnemyWait;
		}
	}

	public uint EnemyLimit
	{
		get
		{
			return (this.masterDungeonStage != null) ? this.masterDungeonStage.EnemyLimit : 0u;
		}
	}

	public uint RewardLotteryId
	{
		get
		{
			return (this.masterDungeonStage != null) ? this.masterDungeonStage.RewardLotteryId : 0u;
		}
	}

	public MasterRewardLottery GetRewardLotteryResult(HumanData hd)
	{
		uint rewardLotteryId = this.RewardLotteryId;
		MasterRewardLottery rewardLotteryResult = Master.GetRewardLotteryResult(rewardLotteryId, hd, false);
		return rewardLotteryResult;
	}

	public int RewardWait
	{
		get
		{
			return (this.masterDungeonStage == null) ? 0 : this.masterDungeonStage.RewardWait;
		}
	}

	public uint RewardLimit
	{
		get
		{
			return (this.masterDungeonStage != null) ? this.masterDungeonStage.RewardLimit : 0u;
		}
	}

	public string RewardEffectName
	{
		get
		{
			return (this.masterDungeonStage != null) ? this.masterDungeonStage.RewardEffectName : null;
		}
	}

	public uint TrapLotteryId
	{
		get
		{
			return (this.masterDungeonStage != null) ? this.masterDungeonStage.TrapLotteryId : 0u;
		}
	}

	public MasterTrapLottery TrapLotteryResult
	{
		get
		{
			uint trapLotteryId = this.TrapLotteryId;
			MasterTrapLottery trapLotteryResult = Master.GetTrapLotteryResult(trapLotteryId);
			return trapLotteryResult;
		}
	}

	public int TrapWait
	{
		get
		{
			return (this.masterDungeonStage == null) ? 0 : this.masterDungeonStage.TrapWait;
		}
	}

	public uint TrapLimit
	{
		get
		{
			return (this.masterDungeonStage != null) ? this.masterDungeonStage.TrapLimit : 0u;
		}
	}

	public uint BossGroupId
	{
		get
		{
			return (this.masterDungeonStage != null) ? this.masterDungeonStage.BossGroupId : 0u;
		}
	}

	public bool IsExistBoss
	{
		get
		{
			return this.BossGroupId != 0u;
		}
	}

	public int ClearPoint
	{
		get
		{
			return (this.masterDungeonStage == null) ? 0 : ((int)this.masterDungeonStage.ClearPoint);
		}
	}

	public float ElapsedTime
	{
		get
		{
			return (this.masterDungeonStage != null) ? this.masterDungeonStage.ElapsedTime : 0f;
		}
	}

	public int UseSkipCount
	{
		get
		{
			return (this.masterDungeonStage == null) ? 0 : ((int)this.masterDungeonStage.ElapsedTime);
		}
	}

	public int ExitRate
	{
		get
		{
			return (this.masterDungeonStage == null) ? 0 : this.masterDungeonStage.ExitRate;
		}
	}

	public MasterLimitedEvent LimitedEvent
	{
		get
		{
			if (this.limitedEvent == null)
			{
				this.limitedEvent = Master.GetLimitedEventRecord();
				// A record is kept only if it is a job or dungeon event and within its active
				// date. A rejected record leaves the cache null, so the next access queries Master
				// again.
				if (this.limitedEvent != null && ((!this.limitedEvent.IsJob && !this.limitedEvent.IsDungeon) || !this.limitedEvent.IsActiveDate))
				{
					this.limitedEvent = null;
				}
			}
			return this.limitedEvent;
		}
	}

	public bool IsHoldingPeriod
	{
		get
		{
			if (this.IsEventDungeon)
			{
				if (this.LimitedEvent != null && this.LimitedEvent.IsHoldingPeriod)
				{
					// A saved id for another event makes this dungeon out of period, while a saved
					// id of 0 matches any event. Any exception while reading the saved id is
					// swallowed, and the result stays true.
					try
					{
						uint eventDungeonId = WorldData.SavedEventDungeonId;
						if (eventDungeonId != 0u && eventDungeonId != this.LimitedEvent.EventId)
						{
							return false;
						}
					}
					catch
					{
					}
					return true;
				}
				return false;
			}
			else
			{
				// Non-event dungeons are always within their holding period.
				return true;
			}
		}
	}

	/// <summary>
	/// The read order mirrors SaveToStream. With a stored count of 0, boostItems stays null.
	/// eventCounts takes whatever array length was saved.
	/// </summary>
	protected DungeonData(bool load)
	{
		this.areaName = SaveManager.ReadUShort();
		this.currentStageId = SaveManager.ReadUInt();
		this.nextStageLotteryResultId = SaveManager.ReadUInt();
		this.step = SaveManager.ReadInt();
		this.explorePoint = SaveManager.ReadInt();
		this.nextEvent = (DungeonData.Event)SaveManager.ReadByte(false);
		this.nextEventStep = SaveManager.ReadInt();
		this.eventCounts = SaveManager.ReadArrayInt();
		// The boost list length is stored as an unsigned 16-bit count.
		int num = (int)SaveManager.ReadUShort();
		if (num > 0)
		{
			this.boostItems = new List<ItemData>();
			for (int i = 0; i < num; i++)
			{
				this.boostItems.Add(SaveManager.ReadItemData());
			}
		}
	}

	public DungeonData(AreaName areaName)
	{
		// Starts with stage id 0, so stage-derived properties report zero or null until
		// ChangeStage selects a stage.
		this.areaName = (ushort)areaName;
		this.explorePoint = 0;
	}

	public void ChangeStage(uint stageId, PartyManager.PartyData pd)
	{
		if (this.currentStageId != stageId)
		{
			// The new id must be set first, because IsNextStageLottery and NextStageLotteryId read
			// the new stage's record.
			this.currentStageId = stageId;
			this.nextStageLotteryResultId = 0u;
			if (this.IsNextStageLottery)
			{
				MasterDungeonLottery dungeonLotteryResult = Master.GetDungeonLotteryResult(this.NextStageLotteryId, pd);
				if (dungeonLotteryResult != null)
				{
					this.nextStageLotteryResultId = dungeonLotteryResult.Id;
				}
			}
			// Step and counts are reset before LotteryNextEvent, which starts from the current
			// step and checks the counts against the limits. Boost items are also cleared, so they
			// do not carry over between stages.
			this.step = 0;
			for (int i = 0; i < this.eventCounts.Length; i++)
			{
				this.eventCounts[i] = 0;
			}
			this.initBoostItems();
			this.LotteryNextEvent();
		}
	}

	public DungeonData.Event NextEvent
	{
		get
		{
			return this.nextEvent;
		}
	}

	public int NextEventStep
	{
		get
		{
			return this.nextEventStep;
		}
	}

	public bool IsArrivalEventStep
	{
		get
		{
			return this.step >= this.nextEventStep;
		}
	}

	public void LotteryNextEvent()
	{
		// Builds cumulative thresholds: num for enemies, num2 adding rewards, num3 adding traps
		// and num4 adding the blank weight. A type whose limit is nonzero and already reached adds
		// no weight, so its slice is empty. Example: waits of 3, 2 and 1 with blank 4 give 3, 5, 6
		// and 10; a roll of 1-3 is Enemy, 4-5 Reward, 6 Trap and 7-10 no event.
		int num = 0;
		if (this.EnemyLimit == 0u || (long)this.eventCounts[1] < (long)((ulong)this.EnemyLimit))
		{
			num = this.EnemyWait;
		}
		int num2 = num;
		if (this.RewardLimit == 0u || (long)this.eventCounts[2] < (long)((ulong)this.RewardLimit))
		{
			num2 = this.RewardWait + num;
		}
		int num3 = num2;
		if (this.TrapLimit == 0u || (long)this.eventCounts[3] < (long)((ulong)this.TrapLimit))
		{
			num3 = this.TrapWait + num2;
		}
		int num4 = this.BlankWait + num3;
		// Each pass advances i by one step and rolls once; the loop ends on the first event or
		// when i reaches StepMax. With zero total weight no roll happens and i runs to StepMax.
		// Example: with step 2 and StepMax 5, rolls happen only for steps 3 and 4.
		int i = this.step;
		DungeonData.Event next = DungeonData.Event.None;
		while (next == DungeonData.Event.None && ++i < this.StepMax)
		{
			if (num4 > 0)
			{
				int num5 = UnityUtility.RangeRandom(1, num4 + 1);
				if (num > 0 && num5 > 0 && num5 <= num)
				{
					next = DungeonData.Event.Enemy;
				}
				else if (num2 > 0 && num5 > num && num5 <= num2)
				{
					next = DungeonData.Event.Reward;
				}
				else if (num3 > 0 && num5 > num2 && num5 <= num3)
				{
					next = DungeonData.Event.Trap;
				}
			}
		}
		// Reaching StepMax without an event sets Boss if the stage has a boss group, otherwise
		// None. If step already equals StepMax, i ends at StepMax + 1 and no boss is set.
		if (i == this.StepMax && this.IsExistBoss)
		{
			next = DungeonData.Event.Boss;
		}
		this.nextEvent = next;
		this.nextEventStep = i;
		// Counts the picked type; None increments slot 0, and Boss falls outside a four-slot array
		// and is not counted.
		int num6 = (int)next;
		if (num6 >= 0 && num6 < this.eventCounts.Length)
		{
			this.eventCounts[num6]++;
		}
	}

	public void ClearNextEvent()
	{
		this.nextEvent = DungeonData.Event.None;
		this.nextEventStep = 0;
	}

	private void initBoostItems()
	{
		if (this.boostItems != null && this.boostItems.Count > 0)
		{
			this.boostItems.Clear();
		}
	}

	public ItemData GetBoostItem(ItemType type)
	{
		if (this.boostItems != null)
		{
			// Returns the first existing entry of the type, or ItemData.None, so callers read
			// EffectValue, Count or IsExist without a null check.
			for (int i = 0; i < this.boostItems.Count; i++)
			{
				ItemData itemData = this.boostItems[i];
				if (itemData.IsExist && itemData.Type == type)
				{
					return itemData;
				}
			}
		}
		return ItemData.None;
	}

	public float GetBoostValue(ItemType type)
	{
		return this.GetBoostItem(type).EffectValue;
	}

	public int GetBoostCount(ItemType type)
	{
		return this.GetBoostItem(type).Count;
	}

	public bool IsBoostItem(ItemType type)
	{
		return this.GetBoostItem(type).IsExist;
	}

	public bool IsStatusBoost
	{
		get
		{
			return this.IsBoostItem(ItemType.StatusBoost);
		}
	}

	public bool IsExpBoost
	{
		get
		{
			return this.IsBoostItem(ItemType.ExpBoost);
		}
	}

	public bool IsEnemyAvoid
	{
		get
		{
			return this.IsBoostItem(ItemType.EnemyAvoid);
		}
	}

	public bool IsTrapAvoid
	{
		get
		{
			return this.IsBoostItem(ItemType.TrapAvoid);
		}
	}

	public bool IsRegenerate
	{
		get
		{
			return this.IsBoostItem(ItemType.Regenerate);
		}
	}

	public bool UseBoostItem(HumanData man, uint itemId)
	{
		// The boost is applied before the item leaves the person's inventory, and one unit is
		// deducted only when applying returns an existing item.
		if (man != null && man.IsHaveItem(itemId) && this.UseBoostItem(itemId).IsExist)
		{
			man.AddItem(itemId, -1, false);
			return true;
		}
		return false;
	}

	public ItemData UseBoostItem(uint itemId)
	{
		MasterItem itemRecord = Master.GetItemRecord(itemId);
		if (itemRecord != null)
		{
			int count;
			switch (itemRecord.Type)
			{
			case ItemType.StatusBoost:
			case ItemType.ExpBoost:
			case ItemType.Regenerate:
				count = (((int)itemRecord.EffectValue != 0) ? -1 : 0);
				break;
			case ItemType.EnemyAvoid:
			case ItemType.TrapAvoid:
				count = (int)itemRecord.EffectValue;
				break;
			default:
				return ItemData.None;
			}
			ItemData itemData = new ItemData(itemRecord.Id, count);
			if (itemData.IsExist)
			{
				if (this.boostItems == null)
				{
					this.boostItems = new List<ItemData>();
				}
				// Replaces any boost of the same type; a count of 0 removes the old entry without
				// storing a new one.
				this.boostItems.RemoveAll((ItemData f) => f.Type == itemRecord.Type);
				if (count != 0)
				{
					this.boostItems.Add(itemData);
				}
				return itemData;
			}
		}
		return ItemData.None;
	}

	public bool ExpendBoostItem(ItemType type, int dec = 1)
	{
		if (dec > 0)
		{
			ItemData boostItem = this.GetBoostItem(type);
			// Boosts with count -1 are never decremented, and the method returns false for them.
			// Otherwise the entry is rebuilt with the reduced count, or dropped at zero or below:
			// count 3 with dec 1 leaves 2, and count 1 removes it.
			if (boostItem.IsExist && boostItem.Count != -1)
			{
				this.boostItems.RemoveAll((ItemData f) => f.Id == boostItem.Id);
				int num = boostItem.Count - dec;
				if (num > 0)
				{
					this.boostItems.Add(new ItemData(boostItem.Id, num));
				}
				return true;
			}
		}
		return false;
	}

	public void SaveToStream()
	{
		// The write order must match the protected constructor's reads; cached Master records are
		// not written.
		SaveManager.Write(this.areaName);
		SaveManager.Write(this.currentStageId);
		SaveManager.Write(this.nextStageLotteryResultId);
		SaveManager.Write(this.step);
		SaveManager.Write(this.explorePoint);
		SaveManager.Write((byte)this.nextEvent);
		SaveManager.Write(this.nextEventStep);
		SaveManager.Write(this.eventCounts);
		// A null or empty list is written as count 0, which loads back as a null list.
		if (this.boostItems != null && this.boostItems.Count > 0)
		{
			SaveManager.Write((ushort)this.boostItems.Count);
			for (int i = 0; i < this.boostItems.Count; i++)
			{
				SaveManager.Write(this.boostItems[i]);
			}
		}
		else
		{
			SaveManager.Write((ushort)0);
		}
	}

	public static DungeonData LoadFromStream()
	{
		// Delegates to the protected constructor; its bool argument only selects that overload.
		return new DungeonData(true);
	}
}
