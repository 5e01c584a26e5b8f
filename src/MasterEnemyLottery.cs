/*
 * Holds one enemy lottery row and decides whether it may be drawn. Rows are built either from a
 * JSON dictionary of string values or from binary serialization, and GetObjectData writes the same
 * keys the serialization constructor reads, with the season stored as its enum name. TestLottery
 * first checks the season against today's date in WorldData.SaveData. It then checks the flag bits
 * against the limited-event record and the given HumanData, and returns false at the first check
 * that does not pass.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

[Serializable]
public class MasterEnemyLottery : ISerializable
{
	private uint			id;
	private uint			lotteryId;
	private ushort			wait;
	private uint			enemyGroupId;
	private GameDate.Season	season;
	/// <summary>
	/// Bit field read by the Is properties: bit 0 is the limited event, bit 2 is adult
	/// non-traveler, and bits 3 to 5 are slash, blow and shoot. For example, 9 sets bits 0 and 3,
	/// so IsLimitedEvent and IsWeaponSlash are true.
	/// </summary>
	private uint			flag;
	private string			date;		

	public uint				Id				{ get { return id; } }
	public uint				LotteryId		{ get { return lotteryId; } }
	public ushort			Wait			{ get { return wait; } }
	public uint				EnemyGroupId	{ get { return enemyGroupId; } }
	public GameDate.Season	Season			{ get { return season; } }
	public bool				IsLimitedEvent	{ get { return ((flag & 1) == 0) ? false : true; } }
	public bool				IsAdultNotTraveler{ get { return ((flag & (1 << 2)) == 0) ? false : true; } }
	public bool				IsWeaponSlash	{ get { return ((flag & (1 << 3)) == 0) ? false : true; } }
	public bool				IsWeaponBlow	{ get { return ((flag & (1 << 4)) == 0) ? false : true; } }
	public bool				IsWeaponShoot	{ get { return ((flag & (1 << 5)) == 0) ? false : true; } }
	public string			Date			{ get { return date; } }

	public MasterEnemyLottery(Dictionary<string,object> json)
	{
		// Each key is optional and falls back to 0, None or null. A present value must be a string
		// in a form the Parse call accepts, or the constructor throws.
		id				= (!json.ContainsKey("id")				)? 0 :				uint.Parse((string)json["id"]);
		lotteryId		= (!json.ContainsKey("lottery_id")		)? 0 :				uint.Parse((string)json["lottery_id"]);
		wait			= (!json.ContainsKey("wait")			)? (ushort)0 :		ushort.Parse((string)json["wait"]);
		enemyGroupId	= (!json.ContainsKey("enemy_group_id")	)? 0 :				uint.Parse((string)json["enemy_group_id"]);
		season			= (!json.ContainsKey("season")			)? GameDate.Season.None :EnumUtility.Parse<GameDate.Season>((string)json["season"]);
		flag			= (!json.ContainsKey("flag")			)? 0 :				uint.Parse((string)json["flag"]);
		date			= (!json.ContainsKey("date")			)? null:			(string)json["date"];
	}
	public MasterEnemyLottery(SerializationInfo info, StreamingContext context)
	{
		// Each field has its own try, so an absent entry, which makes GetValue throw
		// SerializationException, leaves only that field at its default.
		try {	id 				= (uint)info.GetValue("id",				typeof(uint)); }
		catch (SerializationException) {	id 				= 0; }
		try {	lotteryId		= (uint)info.GetValue("lottery_id",		typeof(uint)); }
		catch (SerializationException) {	lotteryId		= 0; } 
		try {	wait			= (ushort)info.GetValue("wait",			typeof(ushort)); }
		catch (SerializationException) {	wait			= 0; } 
		try {	enemyGroupId	= (uint)info.GetValue("enemy_group_id",	typeof(uint)); }
		catch (SerializationException) {	enemyGroupId	= 0; }
		try {	season			= EnumUtility.Parse<GameDate.Season>(info.GetString("season")); }
		catch (SerializationException) {	season			= GameDate.Season.None; } 
		try {	flag			= (uint)info.GetValue("flag",			typeof(uint)); }
		catch (SerializationException) {	flag			= 0; } 
		try {	date			= (string)info.GetValue("date",			typeof(string)); }
		catch (SerializationException) {	date			= null; } 
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("id",				id,						typeof(uint));
		info.AddValue("lottery_id",		lotteryId,				typeof(uint));
		info.AddValue("wait",			wait,					typeof(ushort));
		info.AddValue("enemy_group_id",	enemyGroupId,			typeof(uint));
		info.AddValue("season",			season.ToString(),		typeof(string));
		info.AddValue("flag",			flag,					typeof(uint));
		info.AddValue("date",			date,					typeof(string));
	}

	/// <summary>
	/// 出現条件。
	/// </summary>
	public bool TestLottery(HumanData hd)	{
		if ( !testSeason() ) {
			return false;
		}
		if ( !testFlag(hd) ) {
			return false;
		}
		return true;
	}

	private bool testSeason()
	{
		if ( season == GameDate.Season.None ) {
			return true;
		}
		// Two of today's season values are tried in turn, and a match with either one passes.
		if ( WorldData.SaveData.Today.ValueSeason4 == season ) {
			return true;
		}
		if ( WorldData.SaveData.Today.ValueSeasonDay == season ) {
			return true;
		}
		return false;
	}

	private bool testFlag(HumanData hd)
	{
		// 情報フラグ
		if ( IsLimitedEvent ) {
			// 限定クエストを記録
			MasterLimitedEvent lim = Master.GetLimitedEventRecord();
			// 限定イベントのクエスト中じゃないと
			if ( lim == null || !lim.IsHoldingPeriod ) {
				return false;
			}
		}
		// With a null hd only the season and limited-event checks apply, so the row passes
		// whatever its human and weapon bits are.
		if ( hd != null ) {
			if ( IsAdultNotTraveler ) {
				if ( !hd.IsAdult || hd.IsTraveler ) {
					return false;
				}
			}
			// Each set weapon bit demands that exact attribute, so a row with two weapon bits set
			// fails for every non-null hd.
			if ( IsWeaponSlash && hd.WeaponAttribute != WeaponAttribute.Slash ) {
				return false;
			}
			if ( IsWeaponBlow && hd.WeaponAttribute != WeaponAttribute.Blow ) {
				return false;
			}
			if ( IsWeaponShoot && hd.WeaponAttribute != WeaponAttribute.Shoot ) {
				return false;
			}
		}
		return true;
	}

};
