/*
 * Holds one effect record as read-only values, built from a parsed dictionary of strings or from a
 * serialization stream and written back by GetObjectData under the same names. On both paths,
 * missing keys become 0, 0f or null.
 */
using System;
using System.Runtime.Serialization;
using System.Globalization;
using System.Collections.Generic;


[Serializable()]
public class MasterEffect : ISerializable {
	private uint id;
	private string name;
	private float duration;
	private string se;
	private float seDelay;
	/// <summary>
	/// This bit set is exposed only through IsChild and IsFadeOut. Other bits are kept and
	/// serialized, but no property reads them.
	/// </summary>
	private uint flag;
	private string date;

	public MasterEffect(Dictionary<string, object> json) {
		id = json.ContainsKey("id") ? uint.Parse((string)json["id"]) : 0U;
		name = json.ContainsKey("name") ? (string)json["name"] : null;
		duration = json.ContainsKey("duration") ? float.Parse((string)json["duration"], CultureInfo.InvariantCulture) : 0f;
		se = json.ContainsKey("se") ? (string)json["se"] : null;
		// Parsed with the invariant culture, like duration, so decimal separators do not depend on
		// the device locale.
		seDelay = json.ContainsKey("se_delay") ? float.Parse((string)json["se_delay"], CultureInfo.InvariantCulture) : 0f;
		flag = json.ContainsKey("flag") ? uint.Parse((string)json["flag"]) : 0U;
		date = json.ContainsKey("date") ? (string)json["date"] : null;
	}

	/// <summary>
	/// SerializationException from an absent name is caught per field, so a partial stream still
	/// loads with defaults for the missing entries.
	/// </summary>
	public MasterEffect(SerializationInfo info, StreamingContext context) {
		try { id = (uint) info.GetValue("id", typeof(uint)); } catch(SerializationException) { id = 0U; }
		try { name = (string) info.GetValue("name", typeof(string)); } catch(SerializationException) { name = null; }
		try { duration = (float) info.GetValue("duration", typeof(float)); } catch(SerializationException) { duration = 0f; }
		try { se = (string) info.GetValue("se", typeof(string)); } catch(SerializationException) { se = null; }
		try { seDelay = (float) info.GetValue("se_delay", typeof(float)); } catch(SerializationException) { seDelay = 0f; }
		try { flag = (uint) info.GetValue("flag", typeof(uint)); } catch(SerializationException) { flag = 0U; }
		try { date = (string) info.GetValue("date", typeof(string)); } catch(SerializationException) { date = null; }
	}

	public uint Id {
		get { return id; }
	}

	public string Name {
		get { return name; }
	}

	public float Duration {
		get { return duration; }
	}

	public string SE {
		get { return se; }
	}

	public float SeDelay {
		get { return seDelay; }
	}

	/// <summary>
	/// Tests bit 0: flag 1 or 3 gives true, and flag 2 gives false.
	/// </summary>
	public bool IsChild {
		get { return (flag & 1U) != 0U; }
	}

	/// <summary>
	/// Tests bit 1 independently of bit 0: flag 2 or 3 gives true, and flag 1 gives false.
	/// </summary>
	public bool IsFadeOut {
		get { return (flag & 2U) != 0U; }
	}

	public string Date {
		get { return date; }
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context) {
		info.AddValue("id", id, typeof(uint));
		info.AddValue("name", name, typeof(string));
		info.AddValue("duration", duration, typeof(float));
		info.AddValue("se", se, typeof(string));
		info.AddValue("se_delay", seDelay, typeof(float));
		info.AddValue("flag", flag, typeof(uint));
		info.AddValue("date", date, typeof(string));
	}
}
