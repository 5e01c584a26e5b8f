/*
 * Holds one row of crop master data: a growth stage, the stage it grows into, the lottery IDs used
 * on success or failure, and the days, care count and fatigue values for that stage. A row is
 * built either from a parsed JSON dictionary, where each numeric value arrives as text and is
 * parsed, or from a SerializationInfo during deserialization. GetObjectData writes the same twelve
 * keys that the serialization constructor reads, so the two lists must stay in step. Values are
 * fixed after construction and exposed only through getters, and the garden type stays a raw
 * string until it is read.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// 作物ﾏｽﾀｰｸﾗｽ
/// </summary>
[System.Serializable]
public class MasterCrop : ISerializable
{

	//
	private uint cropId;					// 作物ID
	private uint stageId;					// 形態ID
	private string name;					// 名称
	private string gardenType;				// 農園種別
	private uint nextStageId;				// 成長した後のステージID
	private uint itemLotteryId;				// 完成した際のアイテム抽選ID
	private uint failItemLotteryId;			// 失敗した際のアイテム抽選ID
	private byte days;						// 生育に必要なログイン時間（日数）
	private byte care;						// 生育に必要なお世話回数（回数）
	private byte fatigue;					// 疲労度
	private string modelName;				// モデル名
	private string date;					// 種別時刻


	/// <summary>
	/// 実行時エラー回避のため、SerializationInfo,StreamingContextを実装
	/// </summary>
	public MasterCrop(SerializationInfo info, StreamingContext context)
	{
		// Each key name here must match the one written in GetObjectData, so renaming a key on
		// only one side breaks the round trip for that field.
		this.cropId					= (uint  )UnityUtility.GetSerializationInfoValue(info, "crop_id", typeof(uint));
		this.stageId				= (uint  )UnityUtility.GetSerializationInfoValue(info, "stage_id", typeof(uint));
		this.name					= (string)UnityUtility.GetSerializationInfoValue(info, "name", typeof(string));
		this.gardenType				= (string)UnityUtility.GetSerializationInfoValue(info, "garden_type", typeof(string));
		this.nextStageId			= (uint  )UnityUtility.GetSerializationInfoValue(info, "next_stage_id", typeof(uint));
		this.itemLotteryId			= (uint  )UnityUtility.GetSerializationInfoValue(info, "item_lottery_id", typeof(uint));
		this.failItemLotteryId		= (uint  )UnityUtility.GetSerializationInfoValue(info, "fail_item_lottery_id", typeof(uint));
		// The requested type is byte so that it matches the unboxing cast; unboxing needs the
		// exact boxed type, and a value boxed as another integer type would throw
		// InvalidCastException.
		this.days					= (byte  )UnityUtility.GetSerializationInfoValue(info, "days", typeof(byte));
		this.care					= (byte  )UnityUtility.GetSerializationInfoValue(info, "care", typeof(byte));
		this.fatigue				= (byte  )UnityUtility.GetSerializationInfoValue(info, "fatigue", typeof(byte));
		this.modelName				= (string)UnityUtility.GetSerializationInfoValue(info, "model_name", typeof(string));
		this.date					= (string)UnityUtility.GetSerializationInfoValue(info, "date", typeof(string));
	}


	/// <summary>
	/// Every key is required here: indexing a Dictionary with a missing key throws
	/// KeyNotFoundException. Each value is cast to string, so numbers must arrive as text; for
	/// example "days": "3" gives 3, while "300" throws OverflowException in byte.Parse.
	/// </summary>
	public MasterCrop(Dictionary<string, object> json)
	{
		// A value boxed as anything other than string, such as a JSON number, fails this cast
		// before uint.Parse runs.
		this.cropId					= uint.Parse((string)json["crop_id"]);
		this.stageId				= uint.Parse((string)json["stage_id"]);
		this.name					= (string)json["name"];
		this.gardenType				= (string)json["garden_type"];
		this.nextStageId			= uint.Parse((string)json["next_stage_id"]);
		this.itemLotteryId			= uint.Parse((string)json["item_lottery_id"]);
		this.failItemLotteryId		= uint.Parse((string)json["fail_item_lottery_id"]);
		this.days					= byte.Parse((string)json["days"]);
		this.care					= byte.Parse((string)json["care"]);
		this.fatigue				= byte.Parse((string)json["fatigue"]);
		this.modelName				= (string)json["model_name"];
		this.date					= (string)json["date"];
	}



	/// <summary>
	/// 作物IDﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint CropId
	{
		get { return this.cropId; }
	}
	/// <summary>
	/// 形態IDﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint StageId
	{
		get { return this.stageId; }
	}
	/// <summary>
	/// 名称ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public string Name
	{
		get { return this.name; }
	}
	/// <summary>
	/// 農園種別ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public GardenType GardenType
	{
		// The raw string is converted on every read and the result is not cached, so an
		// unparseable garden type shows up only when this property is used, not when the row is
		// loaded.
		get { return EnumUtility.Parse<GardenType>(this.gardenType); }
	}
	/// <summary>
	/// 成長した後のステージIDﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint NextStageId
	{
		get { return this.nextStageId; }
	}
	/// <summary>
	/// 完成した際のアイテム抽選IDﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint ItemLotteryId
	{
		get { return this.itemLotteryId; }
	}
	/// <summary>
	/// 失敗した際のアイテム抽選IDﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint FailItemLotteryId
	{
		get { return this.failItemLotteryId; }
	}
	/// <summary>
	/// 生育に必要なログイン時間（日数）ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public byte Days
	{
		get { return this.days; }
	}
	/// <summary>
	/// 生育に必要なお世話回数（回数）ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public byte Care
	{
		get { return this.care; }
	}
	/// <summary>
	/// 疲労度ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public byte Fatigue
	{
		get { return this.fatigue; }
	}
	/// <summary>
	/// モデル名ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public string ModelName
	{
		get { return this.modelName; }
	}
	/// <summary>
	/// 種別時刻ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public string Date
	{
		get { return this.date; }
	}



	/// <summary>
	/// Called when [serialization].
	/// </summary>
	/// <param name='info'>Info.</param>
	/// <param name='context'>Context.</param>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// Keys and types mirror the serialization constructor. A new field must be added to both
		// constructors and here, or it is lost when the row is saved and reloaded.
		info.AddValue("crop_id", this.cropId, typeof(uint));
		info.AddValue("stage_id", this.stageId, typeof(uint));
		info.AddValue("name", this.name, typeof(string));
		info.AddValue("garden_type", this.gardenType, typeof(string));
		info.AddValue("next_stage_id", this.nextStageId, typeof(uint));
		info.AddValue("item_lottery_id", this.itemLotteryId, typeof(uint));
		info.AddValue("fail_item_lottery_id", this.failItemLotteryId, typeof(uint));
		info.AddValue("days", this.days, typeof(byte));
		info.AddValue("care", this.care, typeof(byte));
		info.AddValue("fatigue", this.fatigue, typeof(byte));
		info.AddValue("model_name", this.modelName, typeof(string));
		info.AddValue("date", this.date, typeof(string));
	}
	
}
