/*
 * Holds one interior item record that links an item id to a prefab name and a placement category,
 * built from JSON or from binary serialization and read-only afterwards. The JSON constructor
 * supplies no defaults, and the category travels as its enum name string in both directions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class MasterInterior : ISerializable
{
    public enum Category
    {
        None,
        Plant,
        Wall,
        Window,
        Mantlepiece,
        Tabletop,
    }

    uint itemId;
    string prefabName;
    Category category;
    string date;

    /// <summary>
    /// Every key is required: the dictionary indexer throws KeyNotFoundException when one is
    /// missing, and uint.Parse throws on a non-numeric id.
    /// </summary>
    public MasterInterior( Dictionary<string, object> json )
    {
        this.itemId = uint.Parse( (string)json[ "item_id" ] );
        this.prefabName = (string)json[ "prefab" ];
        this.category = EnumUtility.Parse<Category>( (string)json[ "category" ] );
        this.date = (string)json[ "date" ];
    }

    /// <summary>
    /// Values come through UnityUtility.GetSerializationInfoValue under the same keys GetObjectData
    /// writes, and the category is parsed back from its name string.
    /// </summary>
    public MasterInterior( SerializationInfo info, StreamingContext context )
    {
        this.itemId = (uint)UnityUtility.GetSerializationInfoValue( info, "item_id", typeof( uint ) );
        this.prefabName = (string)UnityUtility.GetSerializationInfoValue( info, "prefab", typeof( string ) );
        this.category = EnumUtility.Parse<Category>( (string)UnityUtility.GetSerializationInfoValue( info, "category", typeof( string ) ) );
        this.date = (string)UnityUtility.GetSerializationInfoValue( info, "date", typeof( string ) );
    }

    public uint ItemId{ get{ return this.itemId; } }
    public string PrefabName{ get{ return this.prefabName; } }
    public Category InteriorType{ get{ return this.category; } }
    public string Date{ get{ return this.date; } }

    public void GetObjectData( SerializationInfo info, StreamingContext context )
    {
        info.AddValue( "item_id", this.itemId );
        info.AddValue( "prefab", this.prefabName );
        info.AddValue( "category", this.category.ToString() );
        info.AddValue( "date", this.date );
    }
}
