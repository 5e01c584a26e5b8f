/// <summary>
/// Holds one renamed item as an item id and its new name. It is built from server JSON or binary
/// serialization with changed false, or locally with changed true. Reading JsonValue clears the
/// flag, so IsChanged reports a local rename only until its JSON has been taken once. The master
/// item record is looked up on first use, cached, and left out of serialization.
/// </summary>
[System.Serializable]
public class UserRename : System.Runtime.Serialization.ISerializable {

	/// <summary>
	/// Excluded from serialization and refilled lazily by MasterItem after loading.
	/// </summary>
	[System.NonSerialized]
	private MasterItem masterItem;

	private uint itemId;
	private string name;

	/// <summary>
	/// GetObjectData does not write this flag, so a deserialized rename always reads as unchanged.
	/// </summary>
	private bool changed;
	// ──────────────────────────────────────
	// public変数

	public uint ItemId { get { return this.itemId; } }

	public string Name { get { return this.name; } }

	public bool IsChanged { get { return this.changed; } }

	// ──────────────────────────────────────
	// publicメソッド

	public UserRename(System.Collections.Generic.Dictionary<string, object> json) {
		this.changed = false;

		this.itemId = uint.Parse((string)json["item_id"]); ;
		this.name = (string)json["name"];
	}

	public UserRename(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {

		this.changed = false;

		this.itemId = UnityUtility.GetSerializationInfoUInt32(info, "item_id");
		this.name = (string)UnityUtility.GetSerializationInfoValue(info, "name", typeof(string));
	}

	public UserRename(uint what, string newName) {
		// A locally made rename starts as changed until JsonValue is read.
		this.changed = true;

		this.itemId = what;
		this.name = newName;
	}

	public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {

		info.AddValue("item_id", this.itemId);
		info.AddValue("name", this.name, typeof(string));
	}

	public System.Collections.Generic.Dictionary<string, object> JsonValue {
		// Reading this property clears changed as a side effect, so reading it only to inspect
		// also marks the rename as written.
		get {
			// 変更はもう書き込んだので
			this.changed = false;

			System.Collections.Generic.Dictionary<string, object> json = new System.Collections.Generic.Dictionary<string, object>();
			json.Add("item_id", this.itemId.ToString());
			json.Add("name", this.name);
			return json;
		}
	}

	public MasterItem MasterItem {
		get {
			// The first lookup is cached; a null result is looked up again on the next call.
			if (this.masterItem == null) {
				this.masterItem = Master.GetItemRecord(this.ItemId);
			}

			return this.masterItem;
		}
	}
}
