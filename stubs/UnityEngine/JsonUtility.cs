// Stand-in for the Unity engine: JsonUtility (through Newtonsoft.Json; public and [SerializeField] fields, like the engine).
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Reflection;

namespace UnityEngine
{
	public static class JsonUtility
	{
		class FieldResolver : DefaultContractResolver
		{
			protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(System.Type objectType)
			{
				var list = new System.Collections.Generic.List<MemberInfo>();
				// Fields of any type pass, so Dictionary fields and non-[Serializable] class
				// fields are written here, while Unity's JsonUtility skips them.
				foreach (FieldInfo f in objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) list.Add(f);
				return list;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}
		static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings { ContractResolver = new FieldResolver(), MissingMemberHandling = MissingMemberHandling.Ignore };

		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, s_settings); }
		public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, s_settings); }
	}
}
