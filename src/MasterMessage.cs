using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
#if UNITY_EDITOR
using UnityEditor;
#endif

[Serializable()]
public class MasterMessage : ISerializable
{
	private uint id;
	private string key;
	private ConvertMessage.MsgHour hour;
	private ConvertMessage.MsgWeather weather;
	private ConvertMessage.MsgSeason season;
	private ConvertMessage.MsgPerson speaker;
	private ConvertMessage.MsgPerson listener;
	private ConvertMessage.MsgCharacter character;
	private ConvertMessage.MsgCharacter youCharacter;
	private string msg;
	private string motion;
	private int face;
	private string date;


	public MasterMessage(Dictionary<string, object> json)
	{
		this.id = uint.Parse((string)json["id"]);
		this.key = (string)json["key"];

		string str;
		if ((str = this.getStrJson("hour", json)) != null) {
			this.hour	= EnumUtility.Parse<ConvertMessage.MsgHour>(str);
		}
		else {
			this.hour	= ConvertMessage.MsgHour.None;
		}

		if ((str = this.getStrJson("weather", json)) != null) {
			this.weather = EnumUtility.Parse<ConvertMessage.MsgWeather>(str);
		}
		else {
			this.weather = ConvertMessage.MsgWeather.None;
		}

		if ((str = this.getStrJson("season", json)) != null) {
			this.season = EnumUtility.Parse<ConvertMessage.MsgSeason>(str);
		}
		else {
			this.season = ConvertMessage.MsgSeason.None;
		}

		if ((str = this.getStrJson("speaker", json)) != null) {
			this.speaker = EnumUtility.Parse<ConvertMessage.MsgPerson>(str);
		}
		else {
			this.speaker = ConvertMessage.MsgPerson.None;
		}

		if ((str = this.getStrJson("listener", json)) != null) {
			this.listener = EnumUtility.Parse<ConvertMessage.MsgPerson>(str);
		}
		else {
			this.listener = ConvertMessage.MsgPerson.None;
		}

		if ((str = this.getStrJson("character", json)) != null) {
			this.character = EnumUtility.Parse<ConvertMessage.MsgCharacter>(str);
		}
		else {
			this.character = ConvertMessage.MsgCharacter.None;
		}

		if ((str = this.getStrJson("you_char", json)) != null) {
			this.youCharacter = EnumUtility.Parse<ConvertMessage.MsgCharacter>(str);
		}
		else {
			this.youCharacter = ConvertMessage.MsgCharacter.None;
		}

		this.msg = (string)json["msg"];
		this.motion = this.getStrJson("motion", json);

		if ((str = this.getStrJson("face", json)) != null) {
			this.face = int.Parse(str);
		}
		else {
			this.face = 0;
		}

		this.date = (string)json["date"];
	}


	public MasterMessage(SerializationInfo info, StreamingContext context)
	{
		this.id			 = (uint)UnityUtility.GetSerializationInfoValue(info, "id", typeof(uint));
		this.key		 = UnityUtility.GetSerializationInfoString(info, "key");
		this.hour		 = EnumUtility.Parse<ConvertMessage.MsgHour>(UnityUtility.GetSerializationInfoString(info, "hour"));
		this.weather	 = EnumUtility.Parse<ConvertMessage.MsgWeather>(UnityUtility.GetSerializationInfoString(info, "weather"));
		this.season		 = EnumUtility.Parse<ConvertMessage.MsgSeason>(UnityUtility.GetSerializationInfoString(info, "season"));
		this.speaker	 = EnumUtility.Parse<ConvertMessage.MsgPerson>(UnityUtility.GetSerializationInfoString(info, "speaker"));
		this.listener	 = EnumUtility.Parse<ConvertMessage.MsgPerson>(UnityUtility.GetSerializationInfoString(info, "listener"));
		this.character	 = EnumUtility.Parse<ConvertMessage.MsgCharacter>(UnityUtility.GetSerializationInfoString(info, "character"));

		bool flag = false;
		try {
			string str = UnityUtility.GetSerializationInfoString(info, "you_char");
			if (string.IsNullOrEmpty(str)) {
				flag = true;
			}
			else {
				this.youCharacter = EnumUtility.Parse<ConvertMessage.MsgCharacter>(str);
			}
		}
		catch {
			flag = true;
		}

		this.msg		 = UnityUtility.GetSerializationInfoString(info, "msg");
		this.motion		 = UnityUtility.GetSerializationInfoString(info, "motion");
		this.face		 = (int)UnityUtility.GetSerializationInfoValue(info, "face", typeof(int));
		this.date		 = UnityUtility.GetSerializationInfoString(info, "date");

		if (flag) {
			// 存在しない場合もう一回データを取りに行く
			this.youCharacter = ConvertMessage.MsgCharacter.None;
			GameSystem.NeedReloadData();
		}
	}


	// 値の取得
	public uint							Id					{ get { return this.id;							} }
	public string						Key					{ get { return this.key;						} }
	public ConvertMessage.MsgHour		Hour				{ get { return this.hour;						} }
	public ConvertMessage.MsgWeather	Weather				{ get { return this.weather;					} }
	public ConvertMessage.MsgSeason		Season				{ get { return this.season;						} }
	public ConvertMessage.MsgPerson		Speaker				{ get { return this.speaker;					} }
	public ConvertMessage.MsgPerson		Listener			{ get { return this.listener;					} }
	public ConvertMessage.MsgCharacter	Character			{ get { return this.character;					} }
	public ConvertMessage.MsgCharacter	YouCharacter		{ get { return this.youCharacter;				} }
	public string						Message				{ get { return this.msg;						} }
	public string						MotionName			{ get { return this.motion;						} }
	public int							FaceNumber			{ get { return this.face;						} }
	public string						Date				{ get { return this.date;						} }


	// JSONから文字列を取得
	private string getStrJson(string key, Dictionary<string, object> json)
	{
		if (json.ContainsKey(key)) {
			string str = (string)json[key];
			if (!string.IsNullOrEmpty(str)) {
				return str;
			}
		}

		return null;
	}


	// 保存するデータを指定
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("id",			this.id,					typeof(uint));
		info.AddValue("key",		this.key,					typeof(string));
		info.AddValue("hour",		this.hour.ToString(),		typeof(string));
		info.AddValue("weather",	this.weather.ToString(),	typeof(string));
		info.AddValue("season",		this.season.ToString(),		typeof(string));
		info.AddValue("speaker",	this.speaker.ToString(),	typeof(string));
		info.AddValue("listener",	this.listener.ToString(),	typeof(string));
		info.AddValue("character",	this.character.ToString(),	typeof(string));
		info.AddValue("you_char",	this.youCharacter.ToString(),typeof(string));
		info.AddValue("msg",		this.msg,					typeof(string));
		info.AddValue("motion",		this.motion,				typeof(string));
		info.AddValue("face",		this.face,					typeof(int));
		info.AddValue("date",		this.date,					typeof(string));
	}
}
