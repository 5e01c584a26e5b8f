/*
 * Holds the asset bundle version number and its date, read from JSON or restored by
 * deserialization, and written back by GetObjectData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[System.Serializable]
public class MasterVersion : ISerializable
{
	/// <summary>
	/// Unlike the deserializing constructor, this one requires both keys: a missing one makes the
	/// dictionary indexer throw KeyNotFoundException.
	/// </summary>
	public MasterVersion (Dictionary<string, object> json)
	{
		assetbundleVersion = int.Parse ((string)json ["assetbundle_version"]);
		date = (string)json["date"];
	}
    /**
     * シリアライズ化用の実装
     */
	public MasterVersion(SerializationInfo info, StreamingContext context)
	{
		try {
			assetbundleVersion = (int)info.GetValue("assetbundle_version", typeof(int));
		} catch (SerializationException) {
			assetbundleVersion = 0;
		}
		try {
			date = (string)info.GetValue("date", typeof(string));
		} catch (SerializationException) {
			date = null;
		}
	}
	int assetbundleVersion;
	string date;
	public int AssetBundleVersion { get { return assetbundleVersion; } }
	public string Date { get { return date; } }
    /**
	 * 親クラスISerializableのメソッド
	 */
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("assetbundle_version", assetbundleVersion, typeof(int));
		info.AddValue("date", date, typeof(string));
	}
}
