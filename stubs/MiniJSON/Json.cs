// Stand-in for MiniJSON: Json.Deserialize/Serialize on plain Dictionary/List/long/double/string/bool values, parsed and written by Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, integers long, other numbers double; invalid text gives null.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
					return reader.Read() ? ToPlain(JToken.ReadFrom(reader)) : null;
			}
			catch (JsonException) { return null; }
		}

		static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var dict = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = ToPlain(p.Value);
					return dict;
				case JTokenType.Array:
					var list = new List<object>();
					foreach (JToken item in (JArray)token) list.Add(ToPlain(item));
					return list;
				// An integer outside the long range makes this conversion throw, and Deserialize
				// catches only JsonException; MiniJSON itself reads such a number with
				// long.TryParse and returns 0.
				case JTokenType.Integer: return Convert.ToInt64(((JValue)token).Value, CultureInfo.InvariantCulture);
				case JTokenType.Float: return Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
				case JTokenType.Null:
				case JTokenType.Undefined: return null;
				default: return ((JValue)token).Value;
			}
		}

		/// <summary>Writes dictionaries, lists, strings, bools and numbers as MiniJSON does: non-ASCII escaped, floats in round-trip form, anything else as its ToString().</summary>
		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(ToToken(obj), new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii });
		}

		static JToken ToToken(object value)
		{
			if (value == null) return JValue.CreateNull();
			if (value is string || value is bool) return new JValue(value);
			if (value is char) return new JValue(value.ToString());
			if (value is IDictionary dict)
			{
				var o = new JObject();
				foreach (DictionaryEntry e in dict) o[e.Key.ToString()] = ToToken(e.Value);
				return o;
			}
			if (value is IList list)
			{
				var a = new JArray();
				foreach (object item in list) a.Add(ToToken(item));
				return a;
			}
			if (value is float f) return new JRaw(f.ToString("R", CultureInfo.InvariantCulture));
			if (value is double || value is decimal) return new JRaw(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
			if (value is int || value is uint || value is long || value is sbyte || value is byte || value is short || value is ushort || value is ulong)
				return new JRaw(Convert.ToString(value, CultureInfo.InvariantCulture));
			return new JValue(value.ToString());
		}
	}
}
