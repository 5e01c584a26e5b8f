/*
 * Expands "$(...)$" placeholder tokens in event message text into names, places and values read
 * from the current game state. Convert returns text with no "$(" unchanged, otherwise runs it
 * through cvtEvtString and then cvtLesson. cvtEvtString works in passes: actor tokens go to
 * replaceActorTokens, table keys are filled through replaceEvent from the parallel keysEvtFunc and
 * valsEvtFunc arrays, and any tokens left over go to TalkMessage.Convert with a speaker and a
 * listener. Passes repeat while TalkMessage.Convert changes the text and tokens remain. The static
 * currentSpeaker holds the speaker during this loop so getters with no parameters can read it, and
 * a null result at any stage drops the whole message.
 */
using System;
using System.Collections.Generic;
using UE = UnityEngine;

public static class EventMessage
{

    // イベント文字列置換え対応
    private delegate string evtStringDelegate();

    /// <summary>
    /// Getter for each placeholder, matched to keysEvtFunc by position: the getter at index i
    /// supplies the text for the key at index i. Adding, removing or moving an entry here must be
    /// mirrored in keysEvtFunc, or every later key would be filled by the wrong getter. A getter
    /// that returns null or empty produces "???" in replaceEvent instead of failing.
    /// </summary>
    static evtStringDelegate[] valsEvtFunc =
    {
        getNewBaby, getGroomName1, getGroomName2, getBrideName1, getBrideName2, getNewHomeAddress, getMasterMiko 
       ,getMr0name, getMr1name, getMr2name, getMr3name, getMiss0name, getMiss1name, getMiss2name, getMiss3name
       ,getNewLeaderName
        , getKingName
       , getGinKName,getGinGName,getGinSName,
       getGinFName, getNowPolicy, getNewPolicy,getNowChiefNameK, getNextChiefNameK, getNowChiefNameS, getNextChiefNameS
      ,getNowChiefNameG,getNextChiefNameG,getNowChiefNameF,getNextChiefNameF,getWheatA1,getWheatA2,getWheatB1,getWheatB2
      ,getWheatC1,getWheatC2,getWheatD1,getWheatD2,getWheatE1,getWheatE2,getWheatF1,getWheatF2, getJudgeNameA, getJudgeNameB
      ,getJudgeNameC,getLeftFighterC,getRightFighterC,getLeftFighterK,getRightFighterK,getLeftFighterD,getRightFighterD, getFighterD00
      ,getFighterD01,getFighterD02,getFighterD03,getFighterD04,getFighterD05,getFighterD06,getFighterD07,getFighterD08,getFighterD09,getFighterD10
      ,getFighterD11,getWinnerDD,getLeftFighterS,getRightFighterS,getFighterS0,getFighterS1,getFighterS2,getFighterS3,getFighterS4,getFighterS5,getWinnerSL,
      getFarmMVP,getEnaMale,getEnaFemale,getMasterPriest,getFishRank1,getFishRank2,getFishRank3,getCandidateGunner0,getCandidateGunner1,
      getCandidateGunner2,getCandidateGunner3,getGeneType, getNewBabySex,getWheatPC,getNamePC, getLeftPvP,getRightPvP,getScoreLeft,getScoreRight,getPvpMsg1,
      getPvpMsg2,getPvpMsg3,getPvpMsg4,getWinnerMesLeftPvP,getWinnerMesRightPvP,getFishWeight1,getFishWeight2,getFishWeight3,getFortuneMessage,getFortuneItemName
    };
    /// <summary>
    /// Placeholder keys, parallel to valsEvtFunc. Each key is replaced literally with
    /// String.Replace, so every occurrence of a key is filled in one step. Keys are searched in
    /// list order, and the scan restarts from the top after each hit.
    /// </summary>
    static List<string> keysEvtFunc = new List<string>()
    {
        "$(BabyName)$", "$(GroomName1)$", "$(GroomName2)$", "$(BrideName1)$", "$(BrideName2)$", "$(NewHomeAddress)$", "$(MasterMiko)$"
       ,"$(enaMr0)$", "$(enaMr1)$", "$(enaMr2)$", "$(enaMr3)$", "$(enaMiss0)$", "$(enaMiss1)$", "$(enaMiss2)$", "$(enaMiss3)$"     
       ,"$(NewLeader)$"
       ,"$(KingName)$"
       ,"$(Gin1Name)$","$(Gin2Name)$","$(Gin3Name)$","$(Gin4Name)$","$(NowPolicy)$","$(NewPolicy)$","$(ChiefNowKnight)$","$(ChiefNextKnight)$","$(ChiefNowStriker)$","$(ChiefNextStriker)$","$(ChiefNowGunner)$","$(ChiefNextGunner)$",
      "$(ChiefNowFarmer)$","$(ChiefNextFarmer)$", "$(getWheatA1)$","$(getWheatA2)$","$(getWheatB1)$","$(getWheatB2)$","$(getWheatC1)$","$(getWheatC2)$","$(getWheatD1)$","$(getWheatD2)$","$(getWheatE1)$","$(getWheatE2)$",
      "$(getWheatF1)$","$(getWheatF2)$", "$(JudgeNameA)$","$(JudgeNameB)$", "$(JudgeNameC)$","$(LeftFighterC)$","$(RightFighterC)$","$(LeftFighterK)$","$(RightFighterK)$","$(LeftFighterD)$","$(RightFighterD)$","$(FighterD00)$",
      "$(FighterD01)$","$(FighterD02)$","$(FighterD03)$","$(FighterD04)$","$(FighterD05)$","$(FighterD06)$","$(FighterD07)$","$(FighterD08)$","$(FighterD09)$","$(FighterD10)$","$(FighterD11)$","$(WinnerDD)$","$(LeftFighterS)$",
      "$(RightFighterS)$","$(FighterS0)$","$(FighterS1)$","$(FighterS2)$","$(FighterS3)$","$(FighterS4)$","$(FighterS5)$","$(WinnerSL)$","$(FarmMVP)$","$(EnaMale)$","$(EnaFemale)$","$(MasterPriest)$"
      ,"$(FishRank1)$","$(FishRank2)$","$(FishRank3)$","$(CandidateGunner0)$","$(CandidateGunner1)$","$(CandidateGunner2)$","$(CandidateGunner3)$"
      ,"$(gene_type)$","$(NewBabySex)$","$(getWheatPC)$","$(NamePC)$","$(LeftPvP)$","$(RightPvP)$","$(ScoreLeft)$","$(ScoreRight)$","$(PvPMes1)$","$(PvPMes2)$","$(PvPMes3)$","$(PvPMes4)$","$(WinnerMesLeft)$","$(WinnerMesRight)$"
      ,"$(FishWeight1)$","$(FishWeight2)$","$(FishWeight3)$","$(FortuneMessage)$","$(FortuneItemName)$"
    };

    // トークメッセージ登場人物名アクセス用
    static HumanData currentSpeaker;

    /// <summary>
    /// Opening delimiter shared by every placeholder. Convert treats its absence as a quick exit,
    /// and cvtEvtString keeps looping while it is present.
    /// </summary>
    static string headKey
    {
        get
        {
            return "$(";
        }
    }

    /// <summary>
    /// Closing delimiter; cvtLesson searches for it to find where a lesson token ends.
    /// </summary>
    static string footKey
    {
        get
        {
            return ")$";
        }
    }

    // public methods.
    
    public static string Convert(string msg , AnimalData speaker , EventData evtData )
    {
        // Null or empty text, and text with no "$(" at all, comes back untouched, so plain
        // messages skip every lookup.
        if( string.IsNullOrEmpty( msg ) ) return msg;
        
        if( !msg.Contains( headKey ) ) return msg;
        
        // Event tokens are expanded first. A null result here means a token could not be resolved,
        // and the whole message is dropped.
        msg = cvtEvtString( msg , speaker , evtData );
        if( string.IsNullOrEmpty( msg ) ) return msg;

        // Lesson tokens are handled last, after all other expansion. An empty string from
        // cvtLesson is turned into null, so callers only have one failure case to test.
        string cmsg = cvtLesson( msg );
        if( string.IsNullOrEmpty( cmsg ) ) return null;
        return cmsg;
    }

    /// <summary>
    /// Expands the first "$(lesson…)$" token into the school's lesson message for today's day
    /// value. Example: in "Hi $(lesson2)$!", find points at "$(", first skips the two-character
    /// head, and end is the ")$" after it. That makes head "lesson2", and tail rebuilds
    /// "$(lesson2)$", which Replace swaps everywhere it appears. A token with no closing ")$" is
    /// left as is. A lesson lookup that comes back empty discards the whole message by returning
    /// null.
    /// </summary>
    static string cvtLesson( string msg )
    {
        string word = "$(lesson";
        int find = msg.IndexOf( word );
        if( find >= 0 )
        {
            int end = msg.IndexOf( footKey , find );
            if( end >= 0 && find < end )
            {
                int first = find + headKey.Length;
                int len = end - first;
                if( len > 0 )
                {
                    string head =  msg.Substring( first , len );
                    string lesson = WorldData.Companys.School.GetLessonMessage( WorldData.SaveData.Today.ValueDay , head );
                    string tail = headKey + head + footKey; 
                    if( string.IsNullOrEmpty( lesson ) ) return null;
                    return msg.Replace( tail , lesson );
                }
            }
        }
        return msg;
    }

    /// <summary>
    /// Calls the getter once and replaces every occurrence of key with its text. Missing data shows
    /// as "???": for example, with no wedding today getGroomName1 returns null, so "$(GroomName1)$"
    /// becomes "???". A null getter yields null, which cvtEvtString treats as failure.
    /// </summary>
    static string replaceEvent( string msg , string key , evtStringDelegate func )
    {
        if( func != null )
        {
            string tail = func.Invoke();
            if( string.IsNullOrEmpty( tail ) ) tail = "???";

            msg = msg.Replace( key , tail );

            if( string.IsNullOrEmpty( msg ) ) return null;

            return msg;
        }
        return null;
    }

    /// <summary>
    /// Runs passes until no "$(" remains or a pass stops making progress. The listener given to
    /// TalkMessage.Convert is the speaker by default. When the event names two human owners and the
    /// speaker is one of them, the other owner becomes the listener.
    /// </summary>
    static string cvtEvtString( string msg , AnimalData speaker , EventData evtData  )
    {
        AnimalData listener = speaker; 
        if( evtData != null && evtData.HumanOwner1 != null && evtData.HumanOwner2 != null )
        {
            if( evtData.HumanOwner1.AnimalId == speaker.AnimalId ) listener = evtData.HumanOwner2;
            else if( evtData.HumanOwner2.AnimalId == speaker.AnimalId ) listener = evtData.HumanOwner1;
        }
        
        // currentSpeaker is swapped in for the duration of the loop so parameterless getters such
        // as getFortuneMessage can read the speaker's human data. The earlier value is put back
        // before the final return.
        HumanData saveSpeaker = currentSpeaker;
        currentSpeaker = speaker.GetHuman;

        while( !string.IsNullOrEmpty( msg ) && msg.Contains( headKey ) )
        {

            // Actor tokens need event data to resolve, so they are expanded only when evtData is
            // given. A failed actor lookup empties msg and ends the loop.
            if ( evtData != null )
            {
                msg = replaceActorTokens( msg, speaker.GetHuman, evtData );
                if( string.IsNullOrEmpty(msg) ) break;
            }

            // Each time a key is found and replaced, i is reset to -1 so the sweep restarts at the
            // first key. Replacement text that itself contains an earlier key is therefore
            // expanded as well. The pass ends only after a full sweep finds no key.
            for( int i = 0 ; i < keysEvtFunc.Count ; i++ )
            {
                int find = msg.IndexOf( keysEvtFunc[ i ] );
                if( find >= 0 )
                {
                    msg = replaceEvent( msg , keysEvtFunc[ i ] , valsEvtFunc[ i ] );
                    if( string.IsNullOrEmpty( msg ) ) return null;
                    i = -1;
                }
            }

            // Tokens left after the table pass go to TalkMessage.Convert. Another pass runs only
            // when that call changed the text and tokens still remain. Unchanged text breaks out
            // of the loop, which stops it from spinning on tokens nothing can resolve. An empty
            // result sets msg to null, and the method returns null.
            if( speaker != null && msg.Contains(headKey) )
            {
                string buff = TalkMessage.Convert( msg , speaker , listener );
                if( string.IsNullOrEmpty( buff ) ) msg = null;
                else
                {
                    if( !buff.Equals( msg ) )
                    {
                        msg = buff;
                        if( msg.Contains( headKey ) ) continue;
                    }
                    
                }
            }

            break;
        }
        currentSpeaker = saveSpeaker;
        return msg;
    }

    /// <summary>
    /// Turns each "$(ActorXX)$" token into the way the speaker addresses that actor. Example: for
    /// "$(Actor01)$", the seven characters after "$(" give the key "Actor01" and GetActorHuman
    /// finds that human. TalkMessage.Convert of "$(You)$", with the actor as listener, supplies the
    /// text. The eleven characters from find, the whole token, are then replaced everywhere. An
    /// unknown actor or an empty conversion returns null, and the loop repeats until no "$(Actor"
    /// remains.
    /// </summary>
    private static string replaceActorTokens( string msg, HumanData speaker, EventData evtData)
    {
        while (!string.IsNullOrEmpty(msg) && speaker != null && evtData != null)
        {
            int find = msg.IndexOf("$(Actor");
            if (find >= 0)
            {
                String actorkey;
                String eventmsg;
                try
                {
                    // Substring throws ArgumentOutOfRangeException when fewer than seven
                    // characters follow "$(". The catch turns that, and any exception from the
                    // lookups, into the null result checked below.
                    actorkey = msg.Substring(find + 2, 7);
                    HumanData j = evtData.GetActorHuman(actorkey);
                    if (j != null)
                    {
                        eventmsg = TalkMessage.Convert("$(You)$", speaker, j);
                    }
                    else
                    {
                        return null;
                    }
                }
                catch { eventmsg = null; actorkey = null; }

                if (string.IsNullOrEmpty(eventmsg)) return null;

                actorkey = msg.Substring(find, 11);
                msg = msg.Replace(actorkey, eventmsg);
            }
            else break;
        }
        return msg;
    }
    
    /// <summary>
    /// Reads the first baby from GetTodayBabys(false) on the human held in SaveData.TodayBorn.
    /// Returns null when that entry, its data or the baby list is missing or empty.
    /// </summary>
    static string getNewBaby()
    {
        /*
         * $(BabyName)$
         * 
         * 今日生まれた赤ちゃんの名前
         * 
         * 最初の一人でいいでしょう。
        */
        ManID man = WorldData.SaveData.TodayBorn;
        if (man != null && man.Data != null)
        {
            List<HumanData> born = man.Data.GetTodayBabys(false);
            if (born != null && born.Count > 0)
            {
                return born[0].Name;
            }
        }
        return null;
    }

    static string getGroomName1()
    {
        /*
         * $(GroomName1)$
         * 
         * 今日結婚する新郎の名前。
        */
        HumanData man = getSinro();
        if (man != null) return man.Name;
        return null;
    }

    static string getGroomName2()
    {
        /*
         * $(GroomName2)$
         * 
         * 今日結婚する新郎の苗字。
        */
        HumanData man = getSinro();
        if (man != null) return man.FamilyName;
        return null;
    }

    static string getBrideName1()
    {
        /*
         * $(BrideName1)$
         * 
         * 今日結婚する新婦の名前
        */
        HumanData man = getSinpu();
        if (man != null) return man.Name;
        return null;
    }

    static string getBrideName2()
    {
        /*
         * $(BrideName2)$ 
         * 
         * 今日結婚する新婦の苗字
        */
        HumanData man = getSinpu();
        if (man != null) return man.FamilyName;
        return null;
    }

    /// <summary>
    /// The groom's HomeArea serves as the couple's address, turned into a name by AreaData.
    /// </summary>
    static string getNewHomeAddress()
    {
        /*
         * $(NewHomeAddress)$
         * 
         * 今日挙式をあげる新婚夫婦の住所
        */
        HumanData man = getSinro();
        if (man != null)
        {
            return AreaData.GetAreaName(man.HomeArea);
        }
        return null;
    }

    /// <summary>
    /// Picks the male partner of today's wedding. The Male slot is checked first and the Female
    /// slot second, each tested with IsMale, so the groom is found whichever slot holds him.
    /// Returns null when there is no wedding today or neither partner is male.
    /// </summary>
    static HumanData getSinro()
    {
        WeddingData.Info day = WorldData.WeddingSchedules.Today;
        if (day != null)
        {
            HumanData man = day.Male;
            if (man != null && man.IsMale) return man;
            man = day.Female;
            if (man != null && man.IsMale) return man;
        }
        return null;
    }

    /// <summary>
    /// Mirror of getSinro for the female partner: checks the Female slot first, then Male, each
    /// tested with IsFemale.
    /// </summary>
    static HumanData getSinpu()
    {
        WeddingData.Info day = WorldData.WeddingSchedules.Today;
        if (day != null)
        {
            HumanData man = day.Female;
            if (man != null && man.IsFemale) return man;
            man = day.Male;
            if (man != null && man.IsFemale) return man;
        }
        return null;
    }

    /// <summary>
    /// FullName lookup that tolerates null and is shared by most getters. A missing person becomes
    /// null here and "???" in the message through replaceEvent.
    /// </summary>
    static string fullname(HumanData man)
    {
        if (man != null) return man.FullName;
        return null;
    }

    static string getMasterMiko()
    {
        /*
         * $(MasterMiko)$
         * 
         * 巫女長の名前
        */
        uint masterId = WorldData.Companys.Temples.WhoMikoMaster;
        // An id of 0 is treated as no head miko being assigned, so no lookup is made.
        if (masterId != 0)
        {
            return fullname( WorldData.FindLifeHuman(masterId) );
        }
        return null;
    }

    /// <summary>
    /// Indexes 0 to 3 are used by the enaMr and enaMiss getters below; both helpers pass the member
    /// straight to fullname.
    /// </summary>
    static string enaMaleName( int index )
    {
        return fullname( WorldData.SaveData.GetEnaMemberMale( index ) );
    }

    static string enaFemaleName( int index )
    {
        return fullname( WorldData.SaveData.GetEnaMemberFemale( index ) );
    }

    static string getMr0name()
    {
        /*
         * $(enaMr0)$ - $(enaMr3)$
        */
        return enaMaleName( 0 );
    }

    static string getMr1name()
    {
        /*
         * $(enaMr0)$ - $(enaMr3)$
        */
        return enaMaleName( 1 );
    }

    static string getMr2name()
    {
        /*
         * $(enaMr0)$ - $(enaMr3)$
        */
        return enaMaleName( 2 );
    }

    static string getMr3name()
    {
        /*
         * $(enaMr0)$ - $(enaMr3)$
        */
        return enaMaleName( 3 );
    }

    static string getMiss0name()
    {
        /*
         * $(enaMiss0)$ - $(enaMiss3)$
        */
        return enaFemaleName( 0 );
    }

    static string getMiss1name()
    {
        /*
         * $(enaMiss0)$ - $(enaMiss3)$
        */
        return enaFemaleName( 1 );
    }   

    static string getMiss2name()
    {
        /*
         * $(enaMiss0)$ - $(enaMiss3)$
        */
        return enaFemaleName( 2 );
    }

    static string getMiss3name()
    {
        /*
         * $(enaMiss0)$ - $(enaMiss3)$
        */
        return enaFemaleName( 3 );
    }

    static string getNewLeaderName()
    {
        /*
         * 一応 CompanyLeaders にね
        */
        return fullname( WorldData.Companys.Leaders.Leader );
    }

    static string getKingName()
    {
        /*
         * 王様の名前
         * 
         */
        return fullname( WorldData.SaveData.KingData.Data );
    }

    static string getGinKName()
    {
        /*
         * $(Gin1Name)$ $(Gin4Name)$
         * 君主達の名前を取れるように実装
         * 
         */
        return fullname( WorldData.Companys.Leaders.GetMember( CompanyLeaders.Groups.Knight ) );
    }

    static string getGinGName()
    {
        /*
         * $(Gin1Name)$ $(Gin4Name)$
         * 君主達の名前を取れるように実装
         * 
         */
        return fullname( WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Gunner) );
    }

    static string getGinSName()
    {
        /*
         * $(Gin1Name)$ $(Gin4Name)$
         * 君主達の名前を取れるように実装
         * 
         */
        return fullname( WorldData.Companys.Leaders.GetMember( CompanyLeaders.Groups.Striker ) );
    }

    static string getGinFName()
    {
        /*
         * $(Gin1Name)$ $(Gin4Name)$
         * 君主達の名前を取れるように実装
         * 
         */
        return fullname( WorldData.Companys.Leaders.GetMember( CompanyLeaders.Groups.Farmer ) );
    }

    /// <summary>
    /// The current and the target policy values are both rendered through the same Policy2String
    /// conversion.
    /// </summary>
    static string getNowPolicy()
    {
        return WorldData.SaveData.Policy2String(WorldData.SaveData.CurrentPolicy);
    }

    static string getNewPolicy()
    {
        return WorldData.SaveData.Policy2String(WorldData.SaveData.TargetPolicy);
    }

    /// <summary>
    /// Current chief names come from each company's Leader. Next chief names come from
    /// Companys.NextChief for the matching HumanData.Group.
    /// </summary>
    static string getNowChiefNameK()
    {
        return fullname( WorldData.Companys.Knights.Leader );
    }

    static string getNextChiefNameK()
    {
        return fullname( WorldData.Companys.NextChief( HumanData.Group.Knight ) );
    }

    static string getNowChiefNameS()
    {
        return fullname( WorldData.Companys.Strikers.Leader );
    }

    static string getNextChiefNameS()
    {
        return fullname( WorldData.Companys.NextChief(HumanData.Group.Striker) );
    }

    static string getNowChiefNameG()
    {
        return fullname( WorldData.Companys.Gunners.Leader );
    }

    static string getNextChiefNameG()
    {
        return fullname( WorldData.Companys.NextChief(HumanData.Group.Gunner) );
    }

    static string getNowChiefNameF()
    {
        return fullname( WorldData.Companys.Farmers.Leader );
    }

    static string getNextChiefNameF()
    {
        return fullname( WorldData.Companys.NextChief(HumanData.Group.Farmer) );
    }

    /// <summary>
    /// The wheat getters map letter pairs onto consecutive farmer members: A1 and A2 read members 1
    /// and 2, B1 and B2 read 3 and 4, and so on up to F1 and F2 at 11 and 12.
    /// </summary>
    static string getWheatA1()
    {
        return fullname( WorldData.Companys.Farmers.GetMember( 1 ) );
    }

    static string getWheatA2()
    {
        return fullname( WorldData.Companys.Farmers.GetMember( 2 ) );
    }

    static string getWheatB1()
    {
        return fullname( WorldData.Companys.Farmers.GetMember( 3 ) );
    }

    static string getWheatB2()
    {
        return fullname( WorldData.Companys.Farmers.GetMember( 4 ) );
    }

    static string getWheatC1()
    {
        return fullname( WorldData.Companys.Farmers.GetMember( 5 ) );
    }

    static string getWheatC2()
    {
        return fullname( WorldData.Companys.Farmers.GetMember( 6 ) );
    }

    static string getWheatD1()
    {
        return fullname( WorldData.Companys.Farmers.GetMember( 7 ) );
    }
    static string getWheatD2()
    {
        return fullname( WorldData.Companys.Farmers.GetMember( 8 ) );
    }

    static string getWheatE1()
    {
        return fullname( WorldData.Companys.Farmers.GetMember( 9 ) );
    }

    static string getWheatE2()
    {
        return fullname( WorldData.Companys.Farmers.GetMember( 10 ) );
    }

    static string getWheatF1()
    {
        return fullname( WorldData.Companys.Farmers.GetMember( 11 ) );
    }

    static string getWheatF2()
    {
        return fullname( WorldData.Companys.Farmers.GetMember( 12 ) );
    }

    static string getJudgeNameA()
    {
        return fullname( WorldData.GetJudgeA);
    }

    static string getJudgeNameB()
    {
        return fullname( WorldData.GetJudgeB );
    }

    static string getJudgeNameC()
    {
        /*
         * 騎士団長会合のジャッジ
         */
        return fullname(WorldData.GetJudgeC);
    }

    /// <summary>
    /// The C and K variants ask the knights company for today's left or right fighter, in the
    /// Choose and Chivalric categories respectively.
    /// </summary>
    static string getLeftFighterC()
    {
        /*
         * 闘技場バトルメッセージ
         */
        return fullname( WorldData.Companys.Knights.GetTodayLeftFighter( CompanyKnight.Category.Choose ) );
    }

    static string getRightFighterC()
    {
        /*
         * 闘技場バトルメッセージ
         */
        return fullname( WorldData.Companys.Knights.GetTodayRightFighter( CompanyKnight.Category.Choose ) );
    }

    static string getLeftFighterK()
    {
        /*
         * 闘技場バトルメッセージ
         */
        return fullname( WorldData.Companys.Knights.GetTodayLeftFighter( CompanyKnight.Category.Chivalric ) );
    }

    static string getRightFighterK()
    {
        /*
         * 闘技場バトルメッセージ
         */
        return fullname( WorldData.Companys.Knights.GetTodayRightFighter( CompanyKnight.Category.Chivalric ) );
    }

    static string getLeftFighterD()
    {
        return fullname( WorldData.Companys.DDCup.TodayLeft );
    }

    /// <summary>
    /// Returns the DDCup fighter at index, or null when the list is missing or has no more than
    /// index entries. FighterD00 to FighterD11 use indexes 0 to 11.
    /// </summary>
    static string getListFighterDD( int index )
    {
        List<HumanData> li = WorldData.Companys.DDCup.Fighters;
        if( li != null && index < li.Count ) return fullname(li[ index ]);
        return null;
    }

    static string getRightFighterD()
    {
        return fullname( WorldData.Companys.DDCup.TodayRight );
    }

    static string getFighterD00()
    {
        /*
         * $(FighterD00)$ - $(FighterD11)$ 
         * EventBattle 
         */

        return getListFighterDD( 0 );
    }

    static string getFighterD01()
    {
        /*
         * $(FighterD00)$ - $(FighterD11)$ 
         * EventBattle 
         */

        return getListFighterDD( 1 );
    }

    static string getFighterD02()
    {
        /*
         * $(FighterD00)$ - $(FighterD11)$ 
         * EventBattle 
         */

        return getListFighterDD( 2 );
    }

    static string getFighterD03()
    {
        /*
         * $(FighterD00)$ - $(FighterD11)$ 
         * EventBattle 
         */

        return getListFighterDD( 3 );
    }

    static string getFighterD04()
    {
        /*
         * $(FighterD00)$ - $(FighterD11)$ 
         * EventBattle 
         */

        return getListFighterDD( 4 );
    }

    static string getFighterD05()
    {
        /*
         * $(FighterD00)$ - $(FighterD11)$ 
         * EventBattle 
         */

        return getListFighterDD( 5 );
    }

    static string getFighterD06()
    {
        /*
         * $(FighterD00)$ - $(FighterD11)$ 
         * EventBattle 
         */

        return getListFighterDD( 6 );
    }

    static string getFighterD07()
    {
        /*
         * $(FighterD00)$ - $(FighterD11)$ 
         * EventBattle 
         */

        return getListFighterDD( 7 );
    }

    static string getFighterD08()
    {
        /*
         * $(FighterD00)$ - $(FighterD11)$ 
         * EventBattle 
         */

        return getListFighterDD( 8 );
    }

    static string getFighterD09()
    {
        /*
         * $(FighterD00)$ - $(FighterD11)$ 
         * EventBattle 
         */

        return getListFighterDD( 9 );
    }

    static string getFighterD10()
    {
        /*
         * $(FighterD00)$ - $(FighterD11)$ 
         * EventBattle 
         */

        return getListFighterDD( 10 );
    }

    static string getFighterD11()
    {
        /*
         * $(FighterD00)$ - $(FighterD11)$ 
         * EventBattle 
         */

        return getListFighterDD( 11 );
    }

    static string getWinnerDD()
    {
        return fullname( WorldData.Companys.DDCup.TournamentWinner );
    }

    static string getLeftFighterS()
    {
        return fullname( WorldData.Companys.Strikers.TodayLeftFighter );
    }

    static string getRightFighterS()
    {
        return fullname( WorldData.Companys.Strikers.TodayRightFighter );
    }

    /// <summary>
    /// Same bounds rule as getListFighterDD, applied to the strikers' league list; FighterS0 to
    /// FighterS5 use indexes 0 to 5.
    /// </summary>
    static string getListFighterSL( int index )
    {
        List<HumanData> li = WorldData.Companys.Strikers.LeagueFighters;
        if (li != null && index < li.Count) return fullname(li[index]);
        return null;
    }

    static string getFighterS0()
    {
        return getListFighterSL( 0 );
    }

    static string getFighterS1()
    {
        return getListFighterSL( 1 );
    }

    static string getFighterS2()
    {
        return getListFighterSL( 2 );
    }

    static string getFighterS3()
    {
        return getListFighterSL( 3 );
    }

    static string getFighterS4()
    {
        return getListFighterSL( 4 );
    }

    static string getFighterS5()
    {
        return getListFighterSL( 5 );
    }

    static string getWinnerSL()
    {
        return fullname( WorldData.Companys.Strikers.LeagueWinner );
    }



    static string getFarmMVP(  )
    {
        /*
         * MVPの表示
         */
        return fullname( WorldData.Companys.Farmers.ShopMan );
    }

    static string getEnaMale( )
    {
        /*
         * $(EnaMale)$
         * ゴシップ歓談で陛下のガールフレンドの名前が出る
         */
        return fullname( WorldData.GetGossipEnaKing );
    }

    static string getEnaFemale()
    {
        /*
         * $(EnaFemale)$
         */
        return fullname( WorldData.GetGossipEnaQueen );
    }

    static string getMasterPriest()
    {
        /*
         * $(MasterPriest)$
         * 神官の名前
         */
        HumanData temple = WorldData.Companys.Temples.GetPriestMaster;
        if ( temple != null ) return fullname( temple );
        return null;
    }

    // ギルドコンペ 
    static string getFishRank1() { return fullname( WorldData.Companys.FishCompe.RankHuman( 0 ) ); }
    /// <summary>
    /// Fish ranks are zero-based: FishRank1 to FishRank3 read positions 0 to 2, and FishWeight1 to
    /// FishWeight3 below use the same positions.
    /// </summary>
    static string getFishRank2() { return fullname( WorldData.Companys.FishCompe.RankHuman( 1 ) ); }
    static string getFishRank3() { return fullname( WorldData.Companys.FishCompe.RankHuman( 2 ) ); }
    /// <summary>
    /// Gunner candidates 0 to 3 map directly to vote member indexes 0 to 3.
    /// </summary>
    static string getCandidateGunner0() { return fullname( WorldData.Companys.Gunners.GetVoteMember( 0 ) ); }
    static string getCandidateGunner1() { return fullname( WorldData.Companys.Gunners.GetVoteMember( 1 ) ); }
    static string getCandidateGunner2() { return fullname( WorldData.Companys.Gunners.GetVoteMember( 2 ) ); }
    static string getCandidateGunner3() { return fullname( WorldData.Companys.Gunners.GetVoteMember( 3 ) ); }
    
    static string getGeneType()
    {
        return WorldData.PlayerData.GetFortuneTalentString;
    }
    
    /// <summary>
    /// Uses the same first baby as getNewBaby and returns the localised male or female label. A
    /// baby that is neither yields null, which shows as "???".
    /// </summary>
    static string getNewBabySex()
    {
        if (WorldData.SaveData.TodayBorn != null)
        {
            HumanData man = WorldData.SaveData.TodayBorn.Data;
            if (man != null)
            {
                List<HumanData> born = man.GetTodayBabys(false);
                if (born != null && born.Count > 0)
                {
                    HumanData natus = born[0];
                    if (natus.IsMale) return SystemTextExt.GetText(SystemText.BabyMale);
                    if (natus.IsFemale) return SystemTextExt.GetText(SystemText.BabyFemale);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Only a farmer player with Rank below 33 gets a result. The rank is folded modulo 32 and
    /// divided by 4 to choose a farm area. For example, rank 13 gives 13 % 32 = 13, then 13 / 4 =
    /// 3, while rank 32 folds to 0 and picks area 0. Rank 33 and above returns null.
    /// </summary>
    static string getWheatPC()
    {
        HumanData who = WorldData.PlayerData;
        if (who != null && who.IsFarmer)
        {
            int input = who.Rank;
            if (input < 33)
            {
                input = input % 32;
                input /= 4;
                AreaName answer = ActionData.GetAreaFarm18(input);
                return AreaData.GetAreaName(answer);
            }
        }
        return null;
    }

    static string getNamePC()
    {
        HumanData who = WorldData.PlayerData;
        if (who != null)
        {
            return who.Name;
        }
        return null;
    }

    /// <summary>
    /// Left is the player's side and right is the opponent's. Both are read from the current
    /// AreaController's ArenaData, and the result is null when either object is absent.
    /// </summary>
    static string getLeftPvP()
    {
        AreaController ac = AreaController.Instance;
        if (ac != null)
        {
            UserArenaData uad = ac.ArenaData;
            if (uad != null) return uad.MyName();
        }
        return null;
    }

    static string getRightPvP()
    {
        AreaController ac = AreaController.Instance;
        if (ac != null)
        {
            UserArenaData uad = ac.ArenaData;
            if (uad != null) return uad.EnemyName();
        }
        return null;
    }

    /// <summary>
    /// The scores are the MyPower and EnemyPower values converted to strings, with the same null
    /// fallbacks as the name getters.
    /// </summary>
    static string getScoreLeft()
    {
        AreaController ac = AreaController.Instance;
        if (ac != null)
        {
            UserArenaData uad = ac.ArenaData;
            if (uad != null) return uad.MyPower().ToString();
        }
        return null;
    }

    static string getScoreRight()
    {
        AreaController ac = AreaController.Instance;
        if (ac != null)
        {
            UserArenaData uad = ac.ArenaData;
            if (uad != null) return uad.EnemyPower().ToString();
        }
        return null;
    }

    static Dictionary<string, object> jsonPvP;

    /// <summary>
    /// Loads the PvP message table on first use, with the language resource footer appended to the
    /// file name, and reuses the cached field afterwards. If the load returns null, the field stays
    /// null and the next call tries again.
    /// </summary>
    static Dictionary<string, object> loadJsonPvP()
    {
        if (jsonPvP == null)
        {
            jsonPvP = ResourceLoad.Json("MessagePvP" + LanguageSettings.ResourceFooter);
        }
        return jsonPvP;
    }

    /// <summary>
    /// Looks up key in the PvP table, whose value must be a dictionary with integer-string keys,
    /// and returns the entry for index. With no exact match it falls back to the entry with the
    /// largest key. For example, with keys "0", "1" and "3", index 1 returns the "1" entry and
    /// index 2 or 5 returns the "3" entry. A key that is not a whole number makes int.Parse throw.
    /// A missing key, a negative index or an empty table returns null.
    /// </summary>
    static string scanPvpMessage(string key, int index)
    {
        if (!string.IsNullOrEmpty(key) && index >= 0)
        {
            Dictionary<string, object> msg = loadJsonPvP();
            if (msg != null)
            {
                if (msg.Count > 0)
                {
                    if (msg.ContainsKey(key))
                    {
                        Dictionary<string,object> table = (Dictionary<string, object>)msg[key];
                        int iends = -1;
                        foreach (KeyValuePair<string, object> pair in table)
                        {
                            int keyindex = int.Parse(pair.Key);
                            if (iends < keyindex) iends = keyindex;
                            if (index == keyindex)
                            {
                                return (string)pair.Value;
                            }
                        }
                        if (iends >= 0) return (string)table[iends.ToString()];
                    }
                }
            }
        }
        return null;
    }


    /// <summary>
    /// Returns the arena's CountBattles, or 0 when there is no arena data. The PvPMes getters
    /// select their message by this value.
    /// </summary>
    static int getPlayersWinCount()
    {
        AreaController ac = AreaController.Instance;
        if (ac != null)
        {
            UserArenaData uad = ac.ArenaData;
            if (uad != null) return uad.CountBattles;
        }
        return 0;
    }

    /// <summary>
    /// Each PvPMes token reads its own sub-table, but all four are indexed by the same battle
    /// count.
    /// </summary>
    static string getPvpMsg1(){ return scanPvpMessage("PvPMes1", getPlayersWinCount()); }
    static string getPvpMsg2(){ return scanPvpMessage("PvPMes2", getPlayersWinCount()); }
    static string getPvpMsg3(){ return scanPvpMessage("PvPMes3", getPlayersWinCount()); }
    static string getPvpMsg4(){ return scanPvpMessage("PvPMes4", getPlayersWinCount()); }

    static string getWinnerMesLeftPvP()
    {
        AreaController ac = AreaController.Instance;
        if (ac != null)
        {
            UserArenaData uad = ac.ArenaData;
            if (uad != null) return uad.MyWinMessage();
        }
        return null;
    }

    static string getWinnerMesRightPvP()
    {
        AreaController ac = AreaController.Instance;
        if (ac != null)
        {
            UserArenaData uad = ac.ArenaData;
            if (uad != null) return uad.EnemyWinMessage();
        }
        return null;
    }

    static string getFishWeight1() { return WorldData.Companys.FishCompe.RankWeight(0).ToString(); }
    static string getFishWeight2() { return WorldData.Companys.FishCompe.RankWeight(1).ToString(); }
    static string getFishWeight3() { return WorldData.Companys.FishCompe.RankWeight(2).ToString(); }

    /// <summary>
    /// Depends on currentSpeaker, which cvtEvtString sets only while it runs. Called at any other
    /// time, it sees whatever speaker the field holds, which starts as null.
    /// </summary>
    static string getFortuneMessage()
    {
        if (currentSpeaker != null)
        {
            MasterFortune fortCheck = currentSpeaker.CurrentFortune;
            if (fortCheck != null)
            {
                return fortCheck.Message;
            }
        }
        return null;
    }

    /// <summary>
    /// An ItemId of 0 means the fortune carries no item. Otherwise the item's name is read from its
    /// master record, with null when no record exists.
    /// </summary>
    static string getFortuneItemName()
    {
        if (currentSpeaker != null)
        {
            MasterFortune fortCheck = currentSpeaker.CurrentFortune;
            if (fortCheck != null)
            {
                uint itemId = fortCheck.ItemId;
                if (itemId > 0)
                {
                    MasterItem record = Master.GetItemRecord(itemId);
                    if (record != null)
                    {
                        return record.Name;
                    }
                }
            }
        }
        return null;
    }

}
