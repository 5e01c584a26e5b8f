/*
 * Holds one stage's settings as read-only values, filled either from a parsed dictionary of string
 * values or from a serialization stream. Both constructors fall back to zero or null for any
 * missing key, so a stage built either way has every field set, and only the two constructors
 * assign fields. GetObjectData writes each field back under the same snake_case names that the
 * stream constructor reads, and these are also the dictionary keys, so all three must be renamed
 * together.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Globalization;


[Serializable()]
public class MasterDungeonStage : ISerializable {
	private uint dungeonId;
	private uint stageId;
	private uint nextStageId;
	private uint nextStageLotteryId;
	private string name;
	private uint step;
	private ushort blankWait;
	private uint enemyLotteryId;
	private ushort enemyWait;
	private uint enemyLimit;
	private uint rewardLotteryId;
	private ushort rewardWait;
	private uint rewardLimit;
	private uint rewardEffectId;
	private uint trapLotteryId;
	private ushort trapWait;
	private uint trapLimit;
	private uint bossGroupId;
	private uint clearPoint;
	private float elapsedTime;
	private int exitRate;
	private string date;

	/// <summary>
	/// Every key is optional, and an absent key gives 0, 0f or null. A present key must hold a
	/// string, because each value is cast to string before parsing. A boxed number throws
	/// InvalidCastException, and a null value reaches Parse and throws ArgumentNullException.
	/// Integer text is parsed with the current culture; only elapsed_time uses the invariant
	/// culture.
	/// </summary>
	public MasterDungeonStage(Dictionary<string, object> json) {
		dungeonId = json.ContainsKey("dungeon_id") ? uint.Parse((string)json["dungeon_id"]) : 0U;
		stageId = json.ContainsKey("stage_id") ? uint.Parse((string)json["stage_id"]) : 0U;
		nextStageId = json.ContainsKey("next_stage_id") ? uint.Parse((string)json["next_stage_id"]) : 0U;
		nextStageLotteryId = json.ContainsKey("next_stage_lottery_id") ? uint.Parse((string)json["next_stage_lottery_id"]) : 0U;
		name = json.ContainsKey("name") ? (string)json["name"] : null;
		step = json.ContainsKey("step") ? uint.Parse((string)json["step"]) : 0U;
		// ushort.Parse throws OverflowException for text above 65535. So "70000" in blank_wait,
		// enemy_wait, reward_wait or trap_wait makes the whole constructor fail rather than being
		// clamped.
		blankWait = json.ContainsKey("blank_wait") ? ushort.Parse((string)json["blank_wait"]) : (ushort)0;
		enemyLotteryId = json.ContainsKey("enemy_lottery_id") ? uint.Parse((string)json["enemy_lottery_id"]) : 0U;
		enemyWait = json.ContainsKey("enemy_wait") ? ushort.Parse((string)json["enemy_wait"]) : (ushort)0;
		enemyLimit = json.ContainsKey("enemy_limit") ? uint.Parse((string)json["enemy_limit"]) : 0U;
		rewardLotteryId = json.ContainsKey("reward_lottery_id") ? uint.Parse((string)json["reward_lottery_id"]) : 0U;
		rewardWait = json.ContainsKey("reward_wait") ? ushort.Parse((string)json["reward_wait"]) : (ushort)0;
		rewardLimit = json.ContainsKey("reward_limit") ? uint.Parse((string)json["reward_limit"]) : 0U;
		rewardEffectId = json.ContainsKey("reward_effect_id") ? uint.Parse((string)json["reward_effect_id"]) : 0U;
		trapLotteryId = json.ContainsKey("trap_lottery_id") ? uint.Parse((string)json["trap_lottery_id"]) : 0U;
		trapWait = json.ContainsKey("trap_wait") ? ushort.Parse((string)json["trap_wait"]) : (ushort)0;
		trapLimit = json.ContainsKey("trap_limit") ? uint.Parse((string)json["trap_limit"]) : 0U;
		bossGroupId = json.ContainsKey("boss_group_id") ? uint.Parse((string)json["boss_group_id"]) : 0U;
		clearPoint = json.ContainsKey("clear_point") ? uint.Parse((string)json["clear_point"]) : 0U;
		// float.Parse uses the invariant culture, so a decimal such as "1.5" reads the same on
		// every device locale.
		elapsedTime = json.ContainsKey("elapsed_time") ? float.Parse((string)json["elapsed_time"], CultureInfo.InvariantCulture) : 0f;
		// int.Parse accepts a leading minus, so exit_rate is the one numeric key here that may be
		// negative. "-5" gives -5, whereas "-5" for any uint key throws OverflowException.
		exitRate = json.ContainsKey("exit_rate") ? int.Parse((string)json["exit_rate"]) : 0;
		date = json.ContainsKey("date") ? (string)json["date"] : null;
	}

	/// <summary>
	/// Reads each field separately and catches SerializationException, which
	/// SerializationInfo.GetValue throws when a name is absent. A stream lacking some entries
	/// therefore still loads, with 0, 0f or null for those fields. Only that exception is caught,
	/// so any other failure from GetValue or from the cast still propagates.
	/// </summary>
	public MasterDungeonStage(SerializationInfo info, StreamingContext context) {
		try { dungeonId = (uint) info.GetValue("dungeon_id", typeof(uint)); } catch(SerializationException) { dungeonId = 0U; }
		try { stageId = (uint) info.GetValue("stage_id", typeof(uint)); } catch(SerializationException) { stageId = 0U; }
		try { nextStageId = (uint) info.GetValue("next_stage_id", typeof(uint)); } catch(SerializationException) { nextStageId = 0U; }
		try { nextStageLotteryId = (uint) info.GetValue("next_stage_lottery_id", typeof(uint)); } catch(SerializationException) { nextStageLotteryId = 0U; }
		try { name = (string) info.GetValue("name", typeof(string)); } catch(SerializationException) { name = null; }
		try { step = (uint) info.GetValue("step", typeof(uint)); } catch(SerializationException) { step = 0U; }
		try { blankWait = (ushort) info.GetValue("blank_wait", typeof(ushort)); } catch(SerializationException) { blankWait = 0; }
		try { enemyLotteryId = (uint) info.GetValue("enemy_lottery_id", typeof(uint)); } catch(SerializationException) { enemyLotteryId = 0U; }
		try { enemyWait = (ushort) info.GetValue("enemy_wait", typeof(ushort)); } catch(SerializationException) { enemyWait = 0; }
		try { enemyLimit = (uint) info.GetValue("enemy_limit", typeof(uint)); } catch(SerializationException) { enemyLimit = 0U; }
		try { rewardLotteryId = (uint) info.GetValue("reward_lottery_id", typeof(uint)); } catch(SerializationException) { rewardLotteryId = 0U; }
		try { rewardWait = (ushort) info.GetValue("reward_wait", typeof(ushort)); } catch(SerializationException) { rewardWait = 0; }
		try { rewardLimit = (uint) info.GetValue("reward_limit", typeof(uint)); } catch(SerializationException) { rewardLimit = 0U; }
		try { rewardEffectId = (uint) info.GetValue("reward_effect_id", typeof(uint)); } catch(SerializationException) { rewardEffectId = 0U; }
		try { trapLotteryId = (uint) info.GetValue("trap_lottery_id", typeof(uint)); } catch(SerializationException) { trapLotteryId = 0U; }
		try { trapWait = (ushort) info.GetValue("trap_wait", typeof(ushort)); } catch(SerializationException) { trapWait = 0; }
		try { trapLimit = (uint) info.GetValue("trap_limit", typeof(uint)); } catch(SerializationException) { trapLimit = 0U; }
		try { bossGroupId = (uint) info.GetValue("boss_group_id", typeof(uint)); } catch(SerializationException) { bossGroupId = 0U; }
		try { clearPoint = (uint) info.GetValue("clear_point", typeof(uint)); } catch(SerializationException) { clearPoint = 0U; }
		try { elapsedTime = (float) info.GetValue("elapsed_time", typeof(float)); } catch(SerializationException) { elapsedTime = 0f; }
		try { exitRate = (int) info.GetValue("exit_rate", typeof(int)); } catch(SerializationException) { exitRate = 0; }
		try { date = (string) info.GetValue("date", typeof(string)); } catch(SerializationException) { date = null; }
	}

	public uint DungeonId {
		get { return dungeonId; }
	}

	public uint StageId {
		get { return stageId; }
	}

	public uint NextStageId {
		get { return nextStageId; }
	}

	public uint NextStageLotteryId {
		get { return nextStageLotteryId; }
	}

	public string Name {
		get { return name; }
	}

	public uint Step {
		get { return step; }
	}

	public ushort BlankWait {
		get { return blankWait; }
	}

	public uint EnemyLotteryId {
		get { return enemyLotteryId; }
	}

	public ushort EnemyWait {
		get { return enemyWait; }
	}

	public uint EnemyLimit {
		get { return enemyLimit; }
	}

	public uint RewardLotteryId {
		get { return rewardLotteryId; }
	}

	public ushort RewardWait {
		get { return rewardWait; }
	}

	public uint RewardLimit {
		get { return rewardLimit; }
	}

	public uint RewardEffectId {
		get { return rewardEffectId; }
	}

	/// <summary>
	/// Not stored: each read calls Master.GetEffectName with rewardEffectId, so the result is
	/// whatever that lookup returns at the time of the call. GetObjectData does not write this
	/// value.
	/// </summary>
	public string RewardEffectName {
		get { return Master.GetEffectName(rewardEffectId); }
	}

	public uint TrapLotteryId {
		get { return trapLotteryId; }
	}

	public ushort TrapWait {
		get { return trapWait; }
	}

	public uint TrapLimit {
		get { return trapLimit; }
	}

	public uint BossGroupId {
		get { return bossGroupId; }
	}

	public uint ClearPoint {
		get { return clearPoint; }
	}

	public float ElapsedTime {
		get { return elapsedTime; }
	}

	public int ExitRate {
		get { return exitRate; }
	}

	public string Date {
		get { return date; }
	}

	/// <summary>
	/// Writes every field, including null strings, with an explicit type so that the stream
	/// constructor's GetValue calls find the same names and types. If a key is renamed here but not
	/// in the constructor, that field reads back as its default with no error.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context) {
		info.AddValue("dungeon_id", dungeonId, typeof(uint));
		info.AddValue("stage_id", stageId, typeof(uint));
		info.AddValue("next_stage_id", nextStageId, typeof(uint));
		info.AddValue("next_stage_lottery_id", nextStageLotteryId, typeof(uint));
		info.AddValue("name", name, typeof(string));
		info.AddValue("step", step, typeof(uint));
		info.AddValue("blank_wait", blankWait, typeof(ushort));
		info.AddValue("enemy_lottery_id", enemyLotteryId, typeof(uint));
		info.AddValue("enemy_wait", enemyWait, typeof(ushort));
		info.AddValue("enemy_limit", enemyLimit, typeof(uint));
		info.AddValue("reward_lottery_id", rewardLotteryId, typeof(uint));
		info.AddValue("reward_wait", rewardWait, typeof(ushort));
		info.AddValue("reward_limit", rewardLimit, typeof(uint));
		info.AddValue("reward_effect_id", rewardEffectId, typeof(uint));
		info.AddValue("trap_lottery_id", trapLotteryId, typeof(uint));
		info.AddValue("trap_wait", trapWait, typeof(ushort));
		info.AddValue("trap_limit", trapLimit, typeof(uint));
		info.AddValue("boss_group_id", bossGroupId, typeof(uint));
		info.AddValue("clear_point", clearPoint, typeof(uint));
		info.AddValue("elapsed_time", elapsedTime, typeof(float));
		info.AddValue("exit_rate", exitRate, typeof(int));
		info.AddValue("date", date, typeof(string));
	}
}
