/// <summary>
/// Records one right the user holds: an item id and whether it refers to an item, weapon or skill.
/// It round-trips through server JSON and binary serialization with the same two keys, storing the
/// type as its enum name. JSON that fails to parse yields item id 0 of type Item instead of
/// throwing.
/// </summary>
[System.Serializable]
public class UserRight : System.Runtime.Serialization.ISerializable {

	public enum Type {
		Item,		// アイテム
		Weapon,		// 武器
		Skill,
	}

	private uint itemId;
	private Type aType;

	// ──────────────────────────────────────
	// public変数

	public uint ItemId { get { return this.itemId; } }

	public Type ArticleType { get { return this.aType; } }

	// ──────────────────────────────────────
	// プライベート変数

	private string keyItem { get { return "item_id"; } }
	private string keyArticle { get { return "article_type"; } }

	// ──────────────────────────────────────
	// publicメソッド

	public UserRight(uint what, Type type) {
		this.itemId = what;
		this.aType = type;
	}

	public UserRight(System.Collections.Generic.Dictionary<string, object> json) {
		// A missing key, bad number or unknown type name falls back to 0 and Item, so a bad record
		// still adds an entry to the list.
		try {
			this.itemId = uint.Parse((string)json[keyItem]);
			this.aType = EnumUtility.Parse<Type>((string)json[keyArticle]);

		} catch {
			this.itemId = 0u;
			this.aType = Type.Item;
		}
	}

	public UserRight(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
		this.itemId = (uint)UnityUtility.GetSerializationInfoValue(info, keyItem, typeof(uint));
		this.aType = EnumUtility.Parse<Type>(UnityUtility.GetSerializationInfoString(info, keyArticle));
	}

	public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {

		info.AddValue(keyItem, this.itemId, typeof(uint));
		// The type is written as its name text, which the serialization constructor parses back
		// with EnumUtility.Parse.
		info.AddValue(keyArticle, this.aType.ToString(), typeof(string));
	}

	public System.Collections.Generic.Dictionary<string, object> JsonValue {
		get {
			System.Collections.Generic.Dictionary<string, object> json = new System.Collections.Generic.Dictionary<string, object>();
			json.Add(keyItem, this.itemId.ToString());
			json.Add(keyArticle, this.aType.ToString());
			return json;
		}
	}
}
