/*
 * Holds one history entry whose fields depend on its Category: Fixed entries carry a year and day,
 * while Establish, Discover and Shop entries carry a mission id instead. Both constructors read
 * the category first, then read only the fields that category uses and zero the rest;
 * GetObjectData writes the same subset. The date checks compare a Fixed entry's year and day with
 * WorldData.SaveData.Today, and the mission checks match a quest id against Discover, Establish or
 * Shop entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class MasterHistory : ISerializable
{
    /// <summary>
    /// An absent category defaults to Fixed in both constructors.
    /// </summary>
    public enum Category
    {
        Fixed,
        Establish,
        Discover,
        Shop,
    }

    uint historyId;
    Category catHistory;
    ushort year;
    /// <summary>
    /// Stored as read; Day, IsToday and IsBackDate all subtract 1 before use, so a stored 0 becomes
    /// -1 there.
    /// </summary>
    ushort day;
    uint mission;
    string msg;
    string date;

    public MasterHistory( Dictionary<string, object> json )
    {
        this.historyId = !json.ContainsKey( "id" ) ? 0 : uint.Parse( (string)json[ "id" ] );
        // Parsed before the switch because it decides whether year and day or mission are read.
        this.catHistory = !json.ContainsKey( "category" ) ? Category.Fixed : EnumUtility.Parse<Category>( (string)json[ "category" ] );
        this.date = !json.ContainsKey( "date" ) ? null : (string)json[ "date" ];
        this.msg = !json.ContainsKey( "msg" ) ? null : (string)json[ "msg" ];
        switch( this.catHistory )
        {
        case Category.Fixed:
            this.year = !json.ContainsKey( "year" ) ? (ushort)0 : ushort.Parse( (string)json[ "year" ] );
            this.day = !json.ContainsKey( "day" ) ? (ushort)0 : ushort.Parse( (string)json[ "day" ] );
            this.mission = 0;
            break;
        case Category.Establish:
        case Category.Discover:
        case Category.Shop:
            this.year = 0;
            this.day = 0;
            this.mission = !json.ContainsKey( "mission" ) ? 0 : uint.Parse( (string)json[ "mission" ] );
            break;
        }
    }

    public MasterHistory( SerializationInfo info, StreamingContext context )
    {
        try{ this.historyId = (uint)info.GetValue( "id", typeof( uint ) ); }
        catch( SerializationException ) { this.historyId = 0; }

        // Stored as the enum's name string, matching GetObjectData, and parsed back to the enum
        // here.
        try{ this.catHistory = EnumUtility.Parse<Category>( (string)info.GetValue( "category", typeof( string ) ) ); }
        catch( SerializationException ) { this.catHistory = Category.Fixed; }

        try{ this.date = (string)info.GetValue( "date", typeof( string ) ); }
        catch( SerializationException ) { this.date = null; }

        try{ this.msg = (string)info.GetValue( "msg", typeof( string ) ); }
        catch( SerializationException ) { this.msg = null; }

        // Fields of the other categories are zeroed, so a deserialized entry matches one built
        // from JSON.
        switch( this.catHistory )
        {
        case Category.Fixed:
            try{ this.year = (ushort)info.GetValue( "year", typeof( ushort ) ); }
            catch( SerializationException ) { this.year = 0; }

            try{ this.day = (ushort)info.GetValue( "day", typeof( ushort ) ); }
            catch( SerializationException ) { this.day = 0; }

            this.mission = 0;
            break;
        case Category.Establish:
        case Category.Discover:
        case Category.Shop:
            this.year = 0;
            this.day = 0;
            try{ this.mission = (uint)info.GetValue( "mission", typeof( uint ) ); }
            catch( SerializationException ) { this.mission = 0; }
            break;
        }
    }

    public uint HistoryId{ get{ return this.historyId; } }
    public Category CategoryId{ get{ return this.catHistory; } }
    public int Year{ get{ return this.year; } }
    /// <summary>
    /// Shifts the stored day to a 0-based value: stored day 1 gives 0.
    /// </summary>
    public int Day{ get{ return this.day - 1; } }
    /// <summary>
    /// Counts 30 days per year to give one comparable number: year 2 with stored day 5 gives 2 * 30
    /// + 4 = 64.
    /// </summary>
    public int DateValue{ get{ return this.Year * 30 + this.Day; } }
    public string Message{ get{ return this.msg; } }
    public string Date{ get{ return this.date; } }

    /// <summary>
    /// Only Fixed entries can match; the year must equal today's and the stored day minus 1 must
    /// equal ValueDay, so stored day 5 matches ValueDay 4.
    /// </summary>
    public bool IsToday
    {
        get
        {
            if( this.catHistory != Category.Fixed ) return false;

            if( WorldData.SaveData.Today.ValueYear == this.year
             && WorldData.SaveData.Today.ValueDay == this.day - 1 )
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Only Fixed entries can be true; any later current year qualifies, and in the same year the
    /// stored day minus 1 must not exceed ValueDay, so year 3 with stored day 10 is true from
    /// ValueDay 9 on.
    /// </summary>
    public bool IsBackDate
    {
        get
        {
            if( this.catHistory != Category.Fixed )  return false;

            var saveData = WorldData.SaveData;
            if( saveData.Today.ValueYear > this.year )  return true;
            if( saveData.Today.ValueYear == this.year && saveData.Today.ValueDay >= this.day - 1 )  return true;
            return false;
        }
    }

    /// <summary>
    /// True only for Discover entries whose mission id equals the quest.
    /// </summary>
    public bool IsDiscover( uint quest )
    {
        return this.catHistory == Category.Discover && this.mission == quest;
    }

    /// <summary>
    /// Counts Establish and Shop entries only; Fixed entries hold mission 0, so quest 0 passes the
    /// first check but still fails in the switch.
    /// </summary>
    public bool IsSimpleMission( uint quest )
    {
        if( this.mission != quest ) return false;

        switch( this.catHistory )
        {
        case Category.Establish:
        case Category.Shop:
            return true;
        default:
            return false;
        }
    }

    /// <summary>
    /// Writes only the fields of this entry's category, with the category as its name string,
    /// mirroring what the serialization constructor reads back.
    /// </summary>
    public void GetObjectData( SerializationInfo info, StreamingContext context )
    {
        info.AddValue( "id", this.historyId );
        info.AddValue( "category", this.catHistory.ToString() );
        info.AddValue( "msg", this.msg );
        info.AddValue( "date", this.date );
        switch( this.catHistory )
        {
        case Category.Fixed:
            info.AddValue( "year", this.year );
            info.AddValue( "day", this.day );
            break;
        case Category.Establish:
        case Category.Discover:
        case Category.Shop:
            info.AddValue( "mission", this.mission );
            break;

        }
    }
}
