/*
 * Reads the "AmbientData" JSON once into a shared static dictionary, finds the entry for an area
 * or a character model, and turns its numbered children into Data records. CreateAmbients then
 * spawns one "Ambient" object per record and initializes it. A null result from either lookup can
 * be passed straight to CreateAmbients, which then does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 環境音に関するデータ.
/// </summary>
public static class AmbientData
{
	public struct Data
	{
		public Vector3 Position;
		public string FileName;
		public float DelayVolumeTime;
		public float HoseiMin;
		public float HoseiMax;

		/// <summary>
		/// Jsonから作成.
		/// </summary>
		public Data(Dictionary<string, object> json)
		{
			// Each field is stored as a string and parsed, so a missing key or a non-string value
			// throws here.
			var px = UnityUtility.ParseFloat((string)json["x"]);
			var py = UnityUtility.ParseFloat((string)json["y"]);
			var pz = UnityUtility.ParseFloat((string)json["z"]);
			this.Position = new Vector3(px, py, pz);
			this.FileName = (string)json["name"];
			this.DelayVolumeTime = UnityUtility.ParseFloat((string)json["delay"]);
			this.HoseiMin = UnityUtility.ParseFloat((string)json["min"]);
			this.HoseiMax = UnityUtility.ParseFloat((string)json["max"]);
		}
	}

	/// <summary>
	/// Kept once loaded; if the load returns null, each later call tries again.
	/// </summary>
	private static Dictionary<string, object> ambientData;

	/// <summary>
	/// AmbientData.jsonからエリアに関する情報を取得.
	/// </summary>
	public static List<Data> GetAreaData(AreaName areaName)
	{
		if (ambientData == null)
		{
			ambientData = ResourceLoad.Json("AmbientData");
		}
		string areaKey = "area";
		if ((ambientData != null) && ambientData.ContainsKey(areaKey))
		{
			var areaData = (Dictionary<string, object>)ambientData[areaKey];
			var areaKeyName = areaName.ToString();
			if ((areaData != null) && areaData.ContainsKey(areaKeyName))
			{
				return createDataList((Dictionary<string, object>)areaData[areaKeyName]);
			}
		}
		// Null means the section or name was not found, unlike an empty list.
		return null;
	}

	/// <summary>
	/// AmbientData.jsonからキャラクターに関する情報を取得.
	/// </summary>
	public static List<Data> GetCharacterData(string modelName)
	{
		if (ambientData == null)
		{
			ambientData = ResourceLoad.Json("AmbientData");
		}
		string characterKey = "character";
		if ((ambientData != null) && (ambientData.ContainsKey("character")))
		{
			var characterData = (Dictionary<string, object>)ambientData[characterKey];
			if ((characterData != null) && characterData.ContainsKey(modelName))
			{
				return createDataList((Dictionary<string, object>)characterData[modelName]);
			}
		}
		return null;
	}

	/// <summary>
	/// Jsonから作成した環境音情報をリストに突っ込む.
	/// </summary>
	private static List<Data> createDataList(Dictionary<string, object> data)
	{
		if (data != null)
		{
			var list = new List<Data>();
			// Keys count up from "1" and stop at the first gap. For example, keys "1", "2", "4"
			// give two entries and "4" is skipped; with no "1", the list is empty.
			int i = 1;
			Dictionary<string, object> d;
			do
			{
				var key = i.ToString();
				d = data.ContainsKey(key) ? (Dictionary<string, object>)data[key] : null;
				if (d != null) list.Add(new Data(d));
				++i;
			}
			while (d != null);
			return list;
		}
		return null;
	}

	/// <summary>
	/// 環境音情報データに応じて環境音オブジェクトを生成.
	/// </summary>
	public static void CreateAmbients(List<Data> datas, Transform parent = null)
	{
		if (datas != null)
		{
			foreach (var data in datas)
			{
				var obj = ResourceLoad.Etc("Ambient");
				if (obj != null)
				{
					var ambient = obj.GetComponent<Ambient>();
					// Objects without an Ambient component stay at their default position and are
					// never initialized.
					if (ambient != null)
					{
						obj.transform.position = data.Position;
						if (parent != null)
						{
							// Set after the world position, and Unity keeps world position on
							// reparenting, so the object stays at data.Position.
							obj.transform.parent = parent;
						}
						ambient.Initialize(data.FileName, data.DelayVolumeTime, data.HoseiMin, data.HoseiMax);
					}
				}
			}
		}
	}
}
