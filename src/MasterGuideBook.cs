/*
 * Holds one guide book entry that ties a title to a guide id, a quest id and an achievement name,
 * read from JSON or from binary serialization. Missing keys default to 0 or null, and the
 * achievement is kept as a string and parsed into AchievementData.Kind on each read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class MasterGuideBook : ISerializable
{
    uint id;
    uint guideId;
    string title;
    uint finishedQuestId;
    string finishedAchievement;
    string date;

    /// <summary>
    /// Numeric strings go through uint.Parse, which throws on a malformed value instead of falling
    /// back to 0.
    /// </summary>
    public MasterGuideBook( Dictionary<string, object> json )
    {
        this.id = !json.ContainsKey( "id" ) ? 0 : uint.Parse( (string)json[ "id" ] );
        this.guideId = !json.ContainsKey( "guide_id" ) ? 0 : uint.Parse( (string)json[ "guide_id" ] );
        this.title = !json.ContainsKey( "title" ) ? null : (string)json[ "title" ];
        this.finishedQuestId = !json.ContainsKey( "finished_quest_id" ) ? 0 : uint.Parse( (string)json[ "finished_quest_id" ] );
        this.finishedAchievement = !json.ContainsKey( "finished_achievement" ) ? null : (string)json[ "finished_achievement" ];
        this.date = !json.ContainsKey( "date" ) ? null : (string)json[ "date" ];
    }

    /// <summary>
    /// Each key is read in its own try block, so a field absent from stored data is defaulted
    /// instead of aborting the whole object.
    /// </summary>
    public MasterGuideBook( SerializationInfo info, StreamingContext context )
    {
        try{ this.id = (uint)info.GetValue( "id", typeof( uint ) ); }
        catch( SerializationException ) { this.id = 0; }

        try{ this.guideId = (uint)info.GetValue( "guide_id", typeof( uint ) ); }
        catch( SerializationException ) { this.guideId = 0; }

        try{ this.title = (string)info.GetValue( "title", typeof( string ) ); }
        catch( SerializationException ) { this.title = null; }

        try{ this.finishedQuestId = (uint)info.GetValue( "finished_quest_id", typeof( uint ) ); }
        catch( SerializationException ) { this.finishedQuestId = 0; }

        try{ this.finishedAchievement = (string)info.GetValue( "finished_achievement", typeof( string ) ); }
        catch( SerializationException ) { this.finishedAchievement = null; }
    }

    public uint Id{ get{ return this.id; } }
    public uint GuideId{ get{ return this.guideId; } }
    public string Title{ get{ return this.title; } }
    public uint FinishedQuestId{ get{ return this.finishedQuestId; } }
    /// <summary>
    /// A null name maps to Kind.None without parsing; otherwise the string is parsed again on every
    /// access.
    /// </summary>
    public AchievementData.Kind FinishedAchievement{ get{ return this.finishedAchievement != null ? EnumUtility.Parse<AchievementData.Kind>( this.finishedAchievement ) : AchievementData.Kind.None; } }
    public string Date{ get{ return this.date; } }

    /// <summary>
    /// These keys must match those read by the serialization constructor; keep both lists in step
    /// when adding a field.
    /// </summary>
    public void GetObjectData( SerializationInfo info, StreamingContext context )
    {
        info.AddValue( "id", this.id );
        info.AddValue( "guide_id", this.guideId );
        info.AddValue( "title", this.title );
        info.AddValue( "finished_quest_id", this.finishedQuestId );
        info.AddValue( "finished_achievement", this.finishedAchievement );
    }
}
