/*
 * Holds one lottery row that links a lottery id and a trap id with a wait value. It is loaded from
 * a JSON dictionary of string values or by .NET deserialization, and GetObjectData writes it back
 * under the same keys. Missing keys give 0 for the numbers and null for date in both constructors.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[System.Serializable]
public class MasterTrapLottery : ISerializable
{
	public MasterTrapLottery(Dictionary<string, object> json)
	{
        id = !json.ContainsKey("id")        ?  0 : uint.Parse((string)json["id"]);
		lotteryId = !json.ContainsKey("lottery_id")  ?  0 : uint.Parse((string)json["lottery_id"]);
		// wait is a ushort, so ushort.Parse throws OverflowException for a string outside 0 to
		// 65535.
		wait = !json.ContainsKey("wait")  ? (ushort)0 : ushort.Parse((string)json["wait"]);
		trapId = !json.ContainsKey("trap_id")  ?  0 : uint.Parse((string)json["trap_id"]);
		date    = !json.ContainsKey("date")      ? null : (string)json["date"];
	}
    /**
     * シリアライズ化用の実装
     */
	public MasterTrapLottery(SerializationInfo info, StreamingContext context)
	{
		// Each key has its own try block, so one absent entry resets only that field instead of
		// failing the whole object.
		try {
			id = (uint)info.GetValue("id", typeof(uint));
		} catch (SerializationException) {
			id = 0;
		}
		try {
			lotteryId = (uint)info.GetValue("lottery_id", typeof(uint));
		} catch (SerializationException) {
			lotteryId = 0;
		}
		try {
			wait = (ushort)info.GetValue("wait", typeof(ushort));
		} catch (SerializationException) {
			wait = 0;
		}
		try {
			trapId = (uint)info.GetValue("trap_id", typeof(uint));
		} catch (SerializationException) {
			trapId = 0;
		}
		try {
			date = (string)info.GetValue("date", typeof(string));
		} catch (SerializationException) {
			date = null;
		}
	}
	uint id;
	uint lotteryId;
	ushort wait;
	uint trapId;
	string date;
	public uint Id { get { return id; } }
	public uint LotteryId { get { return lotteryId; } }
	public ushort Wait { get { return wait; } }
	public uint TrapId { get { return trapId; } }
	public string Date { get { return date; } }
    /**
	 * 親クラスISerializableのメソッド
	 */
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("id", id, typeof (uint));
		info.AddValue("lottery_id", lotteryId, typeof (uint));
		info.AddValue("wait", wait, typeof (ushort));
		info.AddValue("trap_id", trapId, typeof (uint));
		info.AddValue("date", date, typeof (string));
	}
}
