/*
 * Holds one guide record, built from a parsed JSON dictionary or from binary serialization, and
 * exposes it read-only. Both constructors fall back to 0 or null for missing keys, and
 * GetObjectData writes all six fields under the same keys the serialization constructor reads. The
 * character is kept as a raw string and parsed into GuideCharacter on each access, and that value
 * then picks the texture name and the IsLeftCharacter flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class MasterGuide : ISerializable
{
    uint id;
    uint nextId;
    string character;
    string message;
    string image;
    string date;

    /// <summary>
    /// JSON values arrive as strings, so numeric fields go through uint.Parse; a present but
    /// non-numeric or negative value throws FormatException or OverflowException instead of
    /// defaulting to 0.
    /// </summary>
    public MasterGuide( Dictionary<string, object> json )
    {
        this.id = !json.ContainsKey( "id" ) ? 0 : uint.Parse( (string)json[ "id" ] );
        this.nextId = !json.ContainsKey( "next_id" ) ? 0 : uint.Parse( (string)json[ "next_id" ] );
        this.character = !json.ContainsKey( "character" ) ? null : (string)json[ "character" ];
        this.message = !json.ContainsKey( "message" ) ? null : (string)json[ "message" ];
        this.image = !json.ContainsKey( "image" ) ? null : (string)json[ "image" ];
        this.date = !json.ContainsKey( "date" ) ? null : (string)json[ "date" ];
    }

    /// <summary>
    /// SerializationInfo.GetValue throws SerializationException for an absent name, so each field
    /// is read in its own try block; data stored without a field still loads, with that field
    /// defaulted.
    /// </summary>
    public MasterGuide( SerializationInfo info, StreamingContext context )
    {
        try{ this.id = (uint)info.GetValue( "id", typeof( uint ) ); }
        catch( SerializationException ) { this.id = 0; }

        try{ this.nextId = (uint)info.GetValue( "next_id", typeof( uint ) ); }
        catch( SerializationException ) { this.nextId = 0; }

        try{ this.character = (string)info.GetValue( "character", typeof( string ) ); }
        catch( SerializationException ) { this.character = null; }

        try{ this.message = (string)info.GetValue( "message", typeof( string ) ); }
        catch( SerializationException ) { this.message = null; }

        try{ this.image = (string)info.GetValue( "image", typeof( string ) ); }
        catch( SerializationException ) { this.image = null; }

        try{ this.date = (string)info.GetValue( "date", typeof( string ) ); }
        catch( SerializationException ) { this.date = null; }
    }

    public uint Id{ get{ return this.id; } }
    public uint NextId{ get{ return this.nextId; } }
    /// <summary>
    /// Parsed on every read and not cached; a null string maps to None without calling
    /// EnumUtility.Parse.
    /// </summary>
    public GuideCharacter Character{ get{ return this.character != null ? EnumUtility.Parse<GuideCharacter>( this.character ) : GuideCharacter.None; } }
    /// <summary>
    /// Only seven characters have a texture name; None, Miala and any other value give null, so a
    /// null result means no texture.
    /// </summary>
    public string CharacterTextureName
    {
        get
        {
            switch( Character )
            {
            case GuideCharacter.Shop2:      return "tips_shop2";
            case GuideCharacter.Shop3:      return "tips_shop3";
            case GuideCharacter.Shop4:      return "tips_shop4";
            case GuideCharacter.Shop5:      return "tips_shop5";
            case GuideCharacter.Shop6:      return "tips_shop6";
            case GuideCharacter.Tailor1:    return "tips_tailor1";
            case GuideCharacter.Tailor2:    return "tips_tailor2";
            case GuideCharacter.None:
            default:                        return null;
            }
        }
    }
    /// <summary>
    /// True only for Miala, Shop2 and Tailor2; Miala has no texture name above yet still counts
    /// here.
    /// </summary>
    public bool IsLeftCharacter
    {
        get
        {
            switch( Character )
            {
            case GuideCharacter.Miala:
            case GuideCharacter.Shop2:
            case GuideCharacter.Tailor2:
                return true;
            default:
                return false;
            }
        }
    }
    /// <summary>
    /// UnityUtility.ReplaceLineCode runs on each read, so the stored raw text is what gets
    /// serialized.
    /// </summary>
    public string Message{ get{ return UnityUtility.ReplaceLineCode( this.message ); } }
    public string Image{ get{ return this.image; } }
    public string Date{ get{ return this.date; } }

    /// <summary>
    /// Writes every field, nulls included, under the keys the serialization constructor expects;
    /// renaming a key on one side only makes stored data load as defaults.
    /// </summary>
    public void GetObjectData( SerializationInfo info, StreamingContext context )
    {
        info.AddValue( "id", this.id );
        info.AddValue( "next_id", this.nextId );
        info.AddValue( "character", this.character );
        info.AddValue( "message", this.message );
        info.AddValue( "image", this.image );
        info.AddValue( "date", this.date );
    }
}
