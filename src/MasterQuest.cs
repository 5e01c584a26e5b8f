/*
 * Holds one quest definition built from a dictionary whose values are strings, and answers whether
 * a given character, a steward or the player may be offered it. The constructor needs four keys
 * and fills every optional field with null, 0 or a None value when its key is absent. It builds up
 * to three condition or reward packets per prefix through makeInitialList, and reads up to two
 * owner conditions through loadPreOwner. After construction the object is only read through
 * properties. IsHumanOwner, IsStewardOwner and IsShopMissionOwnerCheck each require both stored
 * owner conditions to pass; player-side tests go through isOwnerCheckPC, which reads
 * WorldData.PlayerData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Every field is assigned only in the constructor and exposed through get-only properties, so an
/// instance does not change after it is built.
/// </summary>
[System.Serializable]
public class MasterQuest
{
	private Mode  mode ;                        //  ミッションのモード（表示場所）
	private uint  questId ;                     //  ミッションID
	/// <summary>
	/// The owner kind decides in the constructor whether preOwner1 and preOwner2 are read from the
	/// data or forced to None.
	/// </summary>
	private OwnerType owner ;                   //  呼んでくるキャラクター
	/// <summary>
	/// Wiala when the "character" key is absent.
	/// </summary>
	private CharacterType character ;
    private string title ;                      //  タイトル
	/// <summary>
	/// Unknown when the "group" key is absent or its value is empty; GetViewGroupText returns null
	/// for Unknown.
	/// </summary>
	private ViewGroup   group ;
	private string message ;                    //  本文
    /// <summary>
    /// 0 when "pre_guide_id" is absent; doneGuideId below follows the same rule with
    /// "done_guide_id".
    /// </summary>
    private uint preGuideId ;                    //  受注前に出すガイド
    private uint doneGuideId ;                   //  受注後に出すガイド
	/// <summary>
	/// An empty "area" value is turned into null, so callers only need a null test.
	/// </summary>
	private string area ;                       //  呼び出し場所（特に指定無ければ NULL）
	/// <summary>
	/// Unlike area, an empty "talk" value is kept as an empty string; it is null only when the key
	/// is absent.
	/// </summary>
	private string talk ;                       //  喋って貰うセリフ番号（特に指定無ければ NULL）
	/// <summary>
	/// Same rule as talk: null only when "req" is absent, otherwise the raw string, even if empty.
	/// </summary>
	private string reqTalk ;                    //  達成の会話番号
	/// <summary>
	/// 0 when absent; read with int.Parse, so a negative number in the data is kept as it is.
	/// </summary>
	private int limitDays ;                     //  受注猶予日数（特に指定無ければ 0）
	/// <summary>
	/// 0 when "pre_finished" is absent; preFinished2 uses "pre_finished2" the same way.
	/// </summary>
	private uint preFinished ;                  //  事前に達成しておかないといけないミッションの番号
	private uint preFinished2 ;                 //  事前に達成しておかないといけないミッションの番号（2番目)
	/// <summary>
	/// Kept as raw text and not parsed as a date here; an empty value or a missing key both give
	/// null.
	/// </summary>
	private string preBeg ;                     //  事前に指定したい開始年月日（特に指定無ければ NULL）
	private string preEnd ;                     //  事前に指定したい終了年月日（特に指定無ければ NULL）
	/// <summary>
	/// Daily.None when "pre_week" is absent; otherwise the number is cast straight to Daily with no
	/// range check.
	/// </summary>
	private Daily    preWeek ;                  //  事前に指定したい曜日（特に指定無ければ Day.None）
	/// <summary>
	/// Each packet list is null, not empty, when no "&lt;prefix&gt;type1".."&lt;prefix&gt;type3"
	/// key has a value; callers must test for null.
	/// </summary>
	private List<QuestPacket> listPre ;         //  事前に受注者がクリアしておくべき条件（特に指定無ければ NULL）
	private GameDate.Season  preSeason ;          //  特定シーズンのみの依頼
	private List<QuestPacket> listReadys ;      //  成約の為に、依頼者が持っておくべき品
	private List<QuestPacket> listNeeds ;       //  ミッション達成の為に、受注者が持っておくべき品
	/// <summary>
	/// Both conditions must hold for IsHumanOwner, IsStewardOwner and IsShopMissionOwnerCheck to
	/// return true; None always passes.
	/// </summary>
	private PreOwnType preOwner1 ;              //  受注事前条件
	private PreOwnType preOwner2 ;              //  受注事前条件
	private List<QuestPacket> listRewards ;     //  ミッション達成報酬（特に指定無ければ NULL）

	/// <summary>
	/// One condition or reward entry: a type, a target id (0 if none), a count (0 if none), and an
	/// achievement kind.
	/// </summary>
	[System.Serializable]
	public class QuestPacket
	{
		private RewardType rewardType ;			// 報酬
		private uint what ;						// 対象物（ない場合は 0 を入れる）
		private int count ;						// 量（ない場合は 0を入れる）
		private AchievementData.Kind achievement ;	// 成果項目（あれば格納）
		
		/// <summary>
		/// The achievement kind is kept only for RewardType.Achievement; for example,
		/// QuestPacket(Item, 12, 3, k) stores Kind.None whatever k is.
		/// </summary>
		public QuestPacket ( RewardType rt , uint w , int c , AchievementData.Kind achi )
		{
			this.rewardType = rt ;
			this.what = w ;
			this.count = c ;
			if ( rt == RewardType.Achievement ) this.achievement = achi ;
			else this.achievement = AchievementData.Kind.None ;
		}

		public RewardType RewardType
		{
			get{ return this.rewardType ; }
		}

		public uint What
		{
			get{ return this.what ; }
		}

		public int Count
		{
			get{ return this.count ; }
		}

		public AchievementData.Kind Achievement
		{
			get{ return this.achievement ; }
		}
	}

	public enum RewardType
	{
		None = 0 , 
		Gold ,				// 資金（無条件で受領できる）
		Item ,				// 所持品（無条件で受領できる）
		Job ,				// 就業所得（無条件に受領できる）
		Explore ,			// 未知所得（無条件で受領できる）
		School ,			// 事前訓練経験点（無条件で受領できる）
		Speed ,				// 素早さ（無条件で受領できる）
		Stamina ,			// 体力（無条件で受領できる）
		Spirit ,			// 精神力（無条件で受領できる）
		/// <summary>
		/// The only reward type whose packet keeps an achievement kind, and the only one
		/// scanAchievement collects.
		/// </summary>
		Achievement , 		// 成果
		CountryLevel ,		// 国家ランクポイント（無条件で受領できる）
		CountryExp ,		// 国家経験ポイント（無条件で受領できる）
	};

	public enum OwnerType
	{
		Unknown = 0 , 
		Tavern ,            // 酒場
		Library ,           // 図書館
		Human ,             // 人
		Shop1 ,             // 商店街１人目
		Shop2 ,             // 商店街２人目
		Shop3 ,             // 商店街３人目
		Shop4 ,             // 商店街４人目
		Shop5 ,             // 商店街５人目
		Shop6 ,             // 商店街６人目
	} ;

    public enum CharacterType
    {
        Wiala = 0 ,
        Miala ,
        Shop2 ,
        Shop3 ,
        Shop4 ,
        Shop5 ,
        Shop6 ,
        Tailor1 ,
        Tailor2 ,
    } ;

	/// <summary>
	/// The comment in isHumanOwner says names ending in PC test the player; other names test the
	/// requesting character in isHumanOwner. isOwnerCheckPC returns false for the non-PC names it
	/// lists, so those can only pass through isHumanOwner.
	/// </summary>
	public enum PreOwnType
	{
		// 兼用型
		None  = 0 ,         // 条件無し
		King ,              // 国王
		PriestMaster ,      // 神殿主
		MikoMaster ,        // 巫女神殿主
		PriestSlave ,       // 神殿主付き
		MikoSlave ,         // 巫女神殿主付き
		Knight ,            // 騎士団長
		Gunner ,            // 守兵団長
		Striker ,           // 自警団長
		Farmer ,            // 協農団長
		Friend ,            // 友人％
		BestFriend ,        // 親友
		Lover ,             // 恋人
		Fiance ,            // 婚約者
		Husband ,           // 夫婦
		Parent ,            // 親にあたる人
		Child ,             // 子供にあたる人
		AllFarmer ,         // 農民
		AllKnight ,         // 騎士
		AllGunner ,         // 守兵
		AllStriker ,        // 自警
		AllPriest ,         // 神殿
		Others ,            // 国籍が違う
		Unrelated ,         // 国籍違い
		
		// PC選択型
		TravelerPC ,        // 旅人
		AdultPC ,           // おとな
		ChildPC ,           // 子供
		StudentPC ,         // 学生
		PeoplePC ,          // 民衆
		KnightPC ,          // 騎士団員
		GunnerPC ,          // 守兵団団員
		StrikerPC ,         // 自警団団員

		// 生成用のみ
		FarmerPC ,          // 協農団団員

		Adult ,				// おとな
		Minority ,			// 子供
		RoyalFamily ,		// 王族関係
		DragonKnight ,		// りゅう族関係
		Chairman ,			// 国の主
		AllAssembly ,		// 議員

		AssemblyPC ,        // 議員の子女
		PriestPC ,          // 神殿職員

		Traveler ,			// 旅人
		Male ,				// 男性
		Female ,			// 女性
		Family ,			// 家族
		Sibling ,			// 兄弟姉妹
		People ,			// 依頼人関係的に民衆

		MalePC ,            // 男性
		FemalePC ,          // 女性

		KingPC ,            // 国王
		RoyalPC ,           // 王族関係
		DragonPC ,          // りゅう族関係
		NotKnightPC ,       // 騎士団員でない
		NotGunnerPC ,       // 守兵団でない
		NotStrikerPC ,      // 自警団でない
		NotFarmerPC ,		// 協農団でない
		NotPriestPC ,		// 神殿職員でない

		MartialArtsOrg ,	// 武術団関係者
		MartialArtsOrgPC ,	// 武術団団員（自分）

		AllFriend ,		// 友人関係
		NotMartialArtsPC ,	// 騎士団でも守兵団でも自警団でもない
	} ;

	/// <summary>
	/// ミッションのモード（掲示物だとちょっと出し方違うから）
	/// </summary>
	public enum Mode
	{
		/// <summary>
		/// Also the value used when the "mode" key is absent.
		/// </summary>
		Unknown ,           // 未定義（で設定ファイルにも指定無い場合はとりあえず酒場） 
		Tutorial ,          // チュートリアル
		Daily ,             // デイリー
		DayOfWeek ,         // 曜日別
		Weekly ,            // ウィークリー
		Achievement ,       // 成果
		Event ,             // イベント
		Library ,           // 図書館入れ替え用
		Tavern ,            // 酒場入れ替え用
	} ;

	/// <summary>
	/// 表示グループ
	/// </summary>
	public enum ViewGroup
	{
		Unknown = 0 , 
		Daily ,
		Weekly ,
		DayOfWeek ,
		Mission ,
		Event ,
		NPC ,
		Tutorial ,
	} ;

	/// <summary>
	/// 毎日，毎週，とか
	/// </summary>
	public enum Daily
	{
		/// <summary>
		/// Used when "pre_week" is absent; a data value of "3" casts to Wed and "7" casts to Day.
		/// </summary>
		None = -1 ,         // 毎日でも毎週でもない
		Sun = 0 ,
		Mon = 1 , 
		Tue = 2 , 
		Wed = 3 , 
		Thu = 4 , 
		Fri = 5 , 
		Sat = 6 ,
		Day = 7 ,           // 毎日
		Week = 8 ,          // 毎週
	} ;

	/// <summary>
	/// Expects every value to be a string: each read is a direct (string) cast, and ids are parsed
	/// with uint.Parse or int.Parse, which throw on non-numeric text.
	/// </summary>
	public MasterQuest ( Dictionary<string,object> json )
	{
		//  基本データはすべて必須項目、欠けていれば何も設定しない
		if ( ! json.ContainsKey ( "quest_id" ) ) return ;
		if ( ! json.ContainsKey ( "owner" ) ) return ;
		if ( ! json.ContainsKey ( "title" ) ) return ;
		if ( ! json.ContainsKey ( "message" ) ) return ;

		// モード情報
		if ( json.ContainsKey ( "mode" ) )
		{
			// The mode text goes to EnumUtility.Parse by name.
			this.mode = EnumUtility.Parse<Mode> ( (string) json [ "mode" ] ) ;
		}
		else
		{
			//  特に指定無いものは全部クエストボード送り
			this.mode = Mode.Unknown ;
		}

		// 呼ばれる場所に関する記述（説明文の補填）
		if ( json.ContainsKey ( "area" ) )
		{
			this.area = (string) json [ "area" ] ;
			if ( string.IsNullOrEmpty ( this.area ) ) this.area = null ;
		}
		else
		{
			this.area = null ;
		}
		// 呼ばれる場所にいる人の「声掛け」セリフ
		if ( json.ContainsKey ( "talk" ) )
		{
			this.talk = (string) json [ "talk" ] ;
		}
		else
		{
			this.talk = null ;
		}
		// 達成時のセリフ
		if ( json.ContainsKey ( "req" ) )
		{
			this.reqTalk = (string) json [ "req" ] ;
		}
		else
		{
			this.reqTalk = null ;
		}

		//  基本情報
		this.questId = uint.Parse ( (string) json [ "quest_id" ] ) ;
		//  誰が依頼者か
		this.owner = EnumUtility.Parse<OwnerType> ( (string) json [ "owner" ] ) ;
		//  依頼者が酒場などの立て看板から呼ばれるときはこれが有効
		if ( json.ContainsKey ( "character" ) )
		{
			this.character = EnumUtility.Parse<CharacterType> ( (string) json [ "character" ] ) ;
		}
		else
		{
			//  特に指定ないものはとりあえず先頭のキャラ
			this.character = CharacterType.Wiala ;
		}
		//  タイトル
		this.title = (string) json [ "title" ] ;
		//  大分類
		if ( json.ContainsKey ( "group" ) )
		{
			string work = (string) json [ "group" ] ;
			this.group = ViewGroup.Unknown ;
			// The group text is parsed only when it is non-empty; an empty value leaves the
			// Unknown set just above.
			if ( ! string.IsNullOrEmpty ( work ) ) this.group = EnumUtility.Parse<ViewGroup> ( work ) ;
		}
		else
		{
			this.group = ViewGroup.Unknown ;
		}
		//  メッセージ
		this.message = (string) json [ "message" ] ;

		//  受注前ガイド
		if ( json.ContainsKey ( "pre_guide_id" ) )
		{
			this.preGuideId = uint.Parse ( (string) json [ "pre_guide_id" ] ) ;
		}
		else
		{
			this.preGuideId = 0 ;
		}

		//  達成後ガイド
		if ( json.ContainsKey ( "done_guide_id" ) )
		{
			this.doneGuideId = uint.Parse ( (string) json [ "done_guide_id" ] ) ;
		}
		else
		{
			this.doneGuideId = 0 ;
		}
		
		//  受注猶予
		if ( json.ContainsKey ( "limit_days" ) )
		{
			this.limitDays = int.Parse ( (string) json [ "limit_days" ] ) ;
		}
		else
		{
			// 指定が無ければ 0
			this.limitDays = 0 ;
		}

		//  前提依頼（１）
		if ( json.ContainsKey ( "pre_finished" ) )
		{
			this.preFinished = uint.Parse ( (string) json [ "pre_finished" ] ) ;
		}
		else
		{
			this.preFinished = 0 ;
		}
		//  前提依頼（２）
		if ( json.ContainsKey ( "pre_finished2" ) )
		{
			this.preFinished2 = uint.Parse ( (string) json [ "pre_finished2" ] ) ;
		}
		else
		{
			this.preFinished2 = 0 ;
		}
		//  依頼期間（開始）
		if ( json.ContainsKey ( "pre_beg" ) )
		{
			this.preBeg = (string) json [ "pre_beg" ] ;
			if ( string.IsNullOrEmpty ( this.preBeg ) ) this.preBeg = null ;
		}
		else
		{
			this.preBeg = null ;
		}
		//  依頼期間（終了）
		if ( json.ContainsKey ( "pre_end" ) )
		{
			this.preEnd = (string) json [ "pre_end" ] ;
			if ( string.IsNullOrEmpty ( this.preEnd ) ) this.preEnd = null ;
		}
		else
		{
			this.preEnd = null ;
		}
		//  依頼曜日
		if ( json.ContainsKey ( "pre_week" ) )
		{
			// For example, "6" gives Sat; a value such as "9" still casts to a Daily value with no
			// name.
			this.preWeek = (Daily) int.Parse ( (string) json [ "pre_week" ] ) ;
		}
		else
		{
			this.preWeek = Daily.None ;
		}

		//  依頼条件（リスト化）
		this.listPre = this.makeInitialList ( json , "pre_" ) ;

		//  成約条件（同上）
		this.listReadys = this.makeInitialList ( json , "ready_" ) ;
		//  ミッション条件（同上）
		this.listNeeds = this.makeInitialList ( json , "need_" ) ;
		//  報酬（同上）
		this.listRewards = this.makeInitialList ( json , "reward_" ) ;

		//  受注抑制要素
		switch ( this.owner )
		{
		// These four owner kinds always read both owner conditions from the data.
		case OwnerType.Unknown :
		case OwnerType.Tavern :
		case OwnerType.Library :
		case OwnerType.Human :
			this.preOwner1 = this.loadPreOwner ( json , "pre_owner" ) ;
			this.preOwner2 = this.loadPreOwner ( json , "pre_owner2" ) ;
			break ;
		// Among the declared OwnerType values, only Shop1–Shop6 reach this branch and IsShopOwner
		// is true for each of them; the else part handles any other value and leaves both
		// conditions at None.
		default :
			//  商店街メンバーが依頼の場合は、一応依頼者判定しておく
			if ( this.IsShopOwner )
			{
				this.preOwner1 = this.loadPreOwner ( json , "pre_owner" ) ;
				this.preOwner2 = this.loadPreOwner ( json , "pre_owner2" ) ;
			}
			//  そうでなければ無判定
			else
			{
				this.preOwner1 = PreOwnType.None ;
				this.preOwner2 = PreOwnType.None ;
			}
			break ;
		}

		//  特殊季節依頼者
		this.preSeason = GameDate.Season.None ;
		if ( json.ContainsKey ( "pre_season" ) )
		{
			string work = (string) json [ "pre_season" ] ;
			if ( ! string.IsNullOrEmpty ( work ) )
			{
				this.preSeason = EnumUtility.Parse<GameDate.Season> ( work ) ;
			}
		}
	}

	/// <summary>
	/// ミッションのモード（掲示物だとちょっと出し方違うから）
	/// </summary>
	public Mode QuestMode
	{
		get{ return this.mode ; }
	}

	//  ミッションID
	public uint QuestId
	{
		get{ return this.questId ; }
	}

	//  ミッション依頼人
	public OwnerType Owner
	{
		get{ return this.owner ; }
	}

	//  ミッション依頼キャラ（酒場のマスターの場合は指定キャラによる）
	public CharacterType Character
	{
		get{ return this.character ; }
	}

	//  ミッションのタイトル（ウィンドウ再表示の可能性あり）
	public string Title
	{
		get{ return this.title ; }
	}

	//  ミッションの表記グループ
	public static string GetViewGroupText ( ViewGroup group )
	{
		// Maps each group to its system text; Unknown, or any value not listed, falls through and
		// returns null.
		switch ( group )
		{
		case ViewGroup.Daily :
			return SystemTextExt.GetText ( SystemText.MisisonGroupDaily ) ;
		case ViewGroup.Weekly :
			return SystemTextExt.GetText ( SystemText.MisisonGroupWeekly ) ;
		case ViewGroup.DayOfWeek :
			return SystemTextExt.GetText ( SystemText.MisisonGroupDayOfWeek ) ;
		case ViewGroup.Mission :
			return SystemTextExt.GetText ( SystemText.MisisonGroupMission ) ;
		case ViewGroup.Event :
			return SystemTextExt.GetText ( SystemText.MisisonGroupEvent ) ;
		case ViewGroup.NPC :
			return SystemTextExt.GetText ( SystemText.MisisonGroupNPC ) ;
		case ViewGroup.Tutorial :
			return SystemTextExt.GetText ( SystemText.MisisonGroupTutorial ) ;
		}
		return null ;
	}

	//  ミッションの表記グループ
	public ViewGroup Group
	{
		get{ return this.group ; }
	}

	//  ミッション説明文（ウィンドウ再表示の可能性あり）
	public string Message
	{
		get{ return this.message ; }
	}

    //  受注前ガイド
    public uint PreGuideId
    {
        get{ return this.preGuideId ; }
    }

    //  達成後ガイド
    public uint DoneGuideId
    {
        get{ return this.doneGuideId ; }
    }

	//  呼び出し場所の条件（特に無かったら NULL）
	public string Area
	{
		get{ return this.area ; }
	}

	//  呼び出し人物の喋りの条件（特に無かったら NULL）
	public string Talk
	{
		get{ return this.talk ; }
	}

	// 達成時の喋り（NULLであればそれなり）
	public string ReqTalk
	{
		get{ return this.reqTalk ; }
	}

	//  受注猶予日数
	public int LimitDays
	{
		get{ return this.limitDays ; }
	}

	//  受注前条件（前提ミッション）
	public uint PreFinished
	{
		get{ return this.preFinished ; }
	}

	//  受注前条件（同上）
	public uint PreFinished2
	{
		get{ return this.preFinished2 ; }
	}

	//  受注前条件（依頼開始日）
	public string PreBegDate
	{
		get{ return this.preBeg ; }
	}

	//  受注前条件（依頼終了日）
	public string PreEndDate
	{
		get{ return this.preEnd ; }
	}

	//  受注前条件（依頼曜日）
	public Daily PreWeekDaily
	{
		get{ return this.preWeek ; }
	}

	//  受注前条件
	public List<QuestPacket> ListPre
	{
		get{ return this.listPre ; }
	}

    //  受注前に満たしておくべき条件（成果品が対象）
    public List<AchievementData.Kind> PreAchievement
    {
        // Builds a new list on each access, or returns null when listPre holds no achievement
        // packets; NeedAchievement and RewardAchievement below work the same way.
        get { return this.scanAchievement ( this.listPre ) ; }
    }

	//  依頼されるのは特定の季節だけ
	public GameDate.Season PreSeason
	{
		get { return this.preSeason ; }
	}

	//  成約条件
	public List<QuestPacket> ListReadys
	{
		get{ return this.listReadys ; }
	}

	//  達成条件（指定品の所持）
	public List<QuestPacket> ListNeeds
	{
		get{ return this.listNeeds ; }
	}

    //  受注後条件（成果品が対象）
    public List<AchievementData.Kind> NeedAchievement
    {
        get { return this.scanAchievement ( this.listNeeds ) ; }
    }

	//  達成報酬
	public List<QuestPacket> ListRewards
	{
		get{ return this.listRewards ; }
	}
	
    //  達成報酬により獲得する成果品（リスト）
    public List<AchievementData.Kind> RewardAchievement
    {
        get { return this.scanAchievement ( this.listRewards ) ; }
    }
    /// <summary>
    /// 成果品の所在を成果リストから探し出す
    /// </summary>
    private List<AchievementData.Kind> scanAchievement ( List<QuestPacket> list )
    {
        // Keeps packets whose type is Achievement and whose kind is not None, then copies their
        // kinds in list order. It returns null rather than an empty list when the input is null or
        // empty, or when nothing matches.
        if ( list != null && list.Count > 0 )
        {
            list = list.FindAll ( f => f.RewardType == RewardType.Achievement && f.Achievement != AchievementData.Kind.None ) ;
            if ( list != null && list.Count > 0 )
            {
                List<AchievementData.Kind> result = new List<AchievementData.Kind> () ;
                foreach ( QuestPacket work in list )
                {
                    result.Add ( work.Achievement ) ;
                }
                return result ;
            }
        }
        return null ;
    }

	//  依頼人が「商店街」メンバーであるか否か
	public bool IsShopOwner
	{
		get
		{
			// True only for Shop1 through Shop6.
			return ( ( this.owner == OwnerType.Shop1 ) 
					 || ( this.owner == OwnerType.Shop2 ) 
					 || ( this.owner == OwnerType.Shop3 ) 
					 || ( this.owner == OwnerType.Shop4 ) 
					 || ( this.owner == OwnerType.Shop5 ) 
					 || ( this.owner == OwnerType.Shop6 ) ) ;
		}
	}

	//  人受注判定
	private bool isHumanOwner ( HumanData man , PreOwnType po )
	{
		// yes_human means man exists, is alive and is not the player; no_human means man is null.
		// A dead or player character sets neither flag.
		bool no_human = false ;
		bool yes_human = false ;
		if ( man != null ) yes_human = ( ( man.IsLiving == true ) && ( man.IsPlayer == false ) ) ;
		else no_human = true ;

		//  データの作り方により、末尾に PC が付いているものは PC の場合のみ。
		//  それが付かないものは非PC向けの条件判定
		HumanData pc = WorldData.PlayerData ;
		// Conditions about the requester need yes_human, so with a null man they all return false.
		// Only the default branch can pass with a null man.
		switch ( po )
		{
		case PreOwnType.None : return true ;
		case PreOwnType.King :
			if ( ( yes_human == true ) && ( man.IsKing == true ) ) return true ;
			break ;
		case PreOwnType.PriestMaster :
			if ( ( yes_human == true ) && ( WorldData.Companys.Temples.WhoPriestMaster == man.ManId ) ) return true ;
			break ;
		case PreOwnType.MikoMaster :
			if ( ( yes_human == true ) && ( WorldData.Companys.Temples.WhoMikoMaster == man.ManId ) ) return true ;
			break ;
		case PreOwnType.PriestSlave :
			if ( ( yes_human == true ) && ( WorldData.Companys.Temples.WhoPriestSlave == man.ManId ) ) return true ;
			break ;
		case PreOwnType.MikoSlave :
			if ( ( yes_human == true ) && ( WorldData.Companys.Temples.WhoMikoSlave == man.ManId ) ) return true ;
			break ;
		case PreOwnType.Knight :
			if ( yes_human == true )
			{
				// pc is overwritten with the leader here, so the check compares the leader's id
				// with man's id. It returns true only when man leads that company; Gunner, Striker
				// and Farmer repeat this with their own leader.
				HumanData leader = WorldData.Companys.Knights.Leader ;
				pc = leader ;
				if ( ( leader != null ) && ( pc.ManId == man.ManId ) ) return true ;
			}
			break ;
		case PreOwnType.Gunner :
			if ( yes_human == true )
			{
				HumanData leader = WorldData.Companys.Gunners.Leader ;
				pc = leader ;
				if ( ( leader != null ) && ( pc.ManId == man.ManId ) ) return true ;
			}
			break ;
		case PreOwnType.Striker :
			if ( yes_human == true )
			{
				HumanData leader = WorldData.Companys.Strikers.Leader ;
				pc = leader ;
				if ( ( leader != null ) && ( pc.ManId == man.ManId ) ) return true ;
			}
			break ;
		case PreOwnType.Farmer :
			if ( yes_human == true )
			{
				HumanData leader = WorldData.Companys.Farmers.Leader ;
				pc = leader ;
				if ( ( leader != null ) && ( pc.ManId == man.ManId ) ) return true ;
			}
			break ;
		case PreOwnType.Friend :
			// Either the friend or the good-friend relation from the player to man is enough.
			if ( yes_human == true )
			{
				if ( pc.IsFriend ( man ) == true ) return true ;
				if ( pc.IsGoodFriend ( man ) == true ) return true ;
			}
			break ;
		case PreOwnType.BestFriend :
			if ( ( yes_human == true ) && ( pc.IsBestFriend ( man ) == true ) ) return true ;
			break ;
		case PreOwnType.Lover :
			if ( ( yes_human == true ) && ( pc.IsLover ( man ) == true ) ) return true ;
			break ;
		case PreOwnType.Fiance :
			if ( ( yes_human == true ) && ( pc.IsFiance ( man ) == true ) ) return true ;
			break ;
		case PreOwnType.Husband :
			if ( ( yes_human == true ) && ( pc.IsHusband ( man ) == true ) ) return true ;
			break ;
		case PreOwnType.Parent :
			if ( ( yes_human == true ) && ( pc.IsParent ( man ) == true ) ) return true ;
			break ;
		case PreOwnType.Child :
			// The relation runs the other way from Parent: man must report the player as its
			// parent.
			if ( ( yes_human == true ) && ( man.IsParent ( pc ) == true ) ) return true ;
			break ;
		// These cases return the test result directly instead of breaking, which gives the same
		// outcome as the break-then-false pattern used above.
		case PreOwnType.AllFarmer :
			return ( ( yes_human == true ) && ( man.IsFarmer == true ) ) ;
		case PreOwnType.AllKnight :
			return ( ( yes_human == true ) && ( man.IsKnight == true ) ) ;
		case PreOwnType.AllGunner :
			return ( ( yes_human == true ) && ( man.IsGunner == true ) ) ;
		case PreOwnType.AllStriker :
			return ( ( yes_human == true ) && ( man.IsStriker == true ) ) ;
		case PreOwnType.AllPriest :
			return ( ( yes_human == true ) && ( man.IsTemple == true ) ) ;
		case PreOwnType.Others :
			// All three tests must hold: a different home area, TestSpeakRelation3 false, and
			// TestOverFriend with DontLike false. Unrelated below needs only the different home
			// area.
			if ( yes_human == true )
			{
				//  出身地違いで、会話浅逆でも拒絶相手でもない場合は異郷扱い
				if ( ( pc.HomeArea.IsEqual ( man.HomeArea ) == false ) 
				  && ( BloodData.TestSpeakRelation3 ( pc , man ) == false )
				  && ( pc.TestOverFriend ( man , FriendRank.DontLike ) == false ) ) return true ;
			}
			break ;
		case PreOwnType.Unrelated :
			//  出身地違いが対象
			return ( ( yes_human == true ) && ( pc.HomeArea.IsEqual ( man.HomeArea ) == false ) ) ;
		// Travelers are excluded even when adult; Traveler is the separate condition for them.
		case PreOwnType.Adult :
			return ( ( yes_human == true ) && ( man.IsAdult == true ) && ( man.IsTraveler == false ) ) ;
		case PreOwnType.Minority :
			return ( ( yes_human == true ) && ( man.IsChild == true ) ) ;
		case PreOwnType.RoyalFamily :
			return ( ( yes_human == true ) && ( man.IsRoyal == true ) ) ;
		case PreOwnType.DragonKnight :
			return ( ( yes_human == true ) && ( man.IsDragonSlayer == true ) ) ;
		case PreOwnType.Chairman :
			return ( ( yes_human == true ) && ( WorldData.Companys.Leaders.TestPresident ( man ) == true ) ) ;
		case PreOwnType.AllAssembly :
			return ( ( yes_human == true ) && ( WorldData.Companys.Leaders.IsMember ( man ) == true ) ) ;
		case PreOwnType.Traveler :
			return ( ( yes_human == true ) && ( man.IsTraveler == true ) ) ;
		// Babies are excluded from both Male and Female.
		case PreOwnType.Male :
			return ( ( yes_human == true ) && ( man.IsMale == true ) && ( man.IsBaby == false ) ) ;
		case PreOwnType.Female :
			return ( ( yes_human == true ) && ( man.IsFemale == true ) && ( man.IsBaby == false ) ) ;
		case PreOwnType.Family :
			// Same home area as the player, or TestSpeakFamily true, is enough, as long as man is
			// not a baby.
			return ( ( yes_human == true ) && ( man.IsBaby == false ) && 
				( man.HomeArea.IsEqual ( pc.HomeArea ) == true || BloodData.TestSpeakFamily ( pc , man ) == true ) ) ;
		case PreOwnType.Sibling :
			return ( ( yes_human == true ) && ( this.isSibling ( pc , man ) == true ) ) ;
		case PreOwnType.People :
			return ( ( yes_human == true ) && ( man.IsPlayer == false ) && ( man.IsAdult == true ) && ( man.Company == HumanData.Group.People ) ) ;
        case PreOwnType.MartialArtsOrg :
            return ( ( yes_human == true ) && ( ( man.IsFighter == true ) || ( man.IsGunner == true ) ) ) ;

        case PreOwnType.AllFriend :
            return ( ( yes_human == true ) && ( this.isAllFriend ( man ) == true ) ) ;

		// Reached by the values that have no case here, mainly the PC-suffixed ones. They pass to
		// the player-side test when man is a living non-player or null, but return false for a
		// dead or player man.
		default :
			if ( ( yes_human == true ) || ( no_human == true ) )
			{
				return this.isOwnerCheckPC ( po ) ;
			}
			break ;
		}
		// Reached when a case broke out without returning true.
		return false ;
	}

    /// <summary>
    /// Gets the player's friend entry for man's id, and returns true for any of the three friend
    /// ranks only if that entry exists. It returns false when man or the player is null.
    /// </summary>
    private bool isAllFriend ( HumanData man )
    {
        if ( man != null )
        {
            HumanData pc = WorldData.PlayerData ;
            if ( pc != null )
            {
                FriendInfo work = pc.FindFriend ( man.ManId ) ;
                if ( work.IsExist == true )
                {
                    return ( ( work.IsFriend == true ) || 
                             ( work.IsGoodFriend == true ) || 
                             ( work.IsBestFriend == true ) ) ;
                }
            }
        }
        return false ;
    }

	//  モブ守兵の受注判定
	private bool isStewardOwner ( StewardData mob , PreOwnType po )
	{
		// A steward only has to exist; the conditions are then judged on the player alone.
		bool yes_human = ( mob != null ) ;
		if ( yes_human == true ) return this.isOwnerCheckPC ( po ) ;
		return false ;
	}

	//  PC側の受注条件判定
	private bool isOwnerCheckPC ( PreOwnType po )
	{
		// Tests only the player. For a steward or shop quest, any condition about the requester
		// itself makes the check fail.
		HumanData pc = WorldData.PlayerData ;

		switch ( po )
		{
		case PreOwnType.TravelerPC :		return pc.IsTraveler ;
		case PreOwnType.AdultPC :			return pc.IsAdult ;
		case PreOwnType.ChildPC :			return pc.IsChild ;
		case PreOwnType.StudentPC :			return pc.IsStudent ;
		case PreOwnType.PeoplePC :			return ( pc.IsAdult == true ) && ( pc.IsTraveler == false ) ;
		case PreOwnType.KnightPC :			return ( pc.IsAdult == true ) && ( pc.IsKnight == true ) ;
		case PreOwnType.GunnerPC :			return ( pc.IsAdult == true ) && ( pc.IsGunner == true ) ;
		case PreOwnType.StrikerPC :			return ( pc.IsAdult == true ) && ( pc.IsStriker == true ) ;
		case PreOwnType.FarmerPC :			return ( pc.IsAdult == true ) && ( pc.IsFarmer == true ) ;
		
		// Requester-side conditions have no meaning for the player here, so they fail.
		case PreOwnType.Adult :
		case PreOwnType.Minority :
		case PreOwnType.RoyalFamily :
		case PreOwnType.DragonKnight :
		case PreOwnType.Chairman :
		case PreOwnType.AllAssembly :		return false ;
		case PreOwnType.AssemblyPC :		return WorldData.Companys.Leaders.IsMember ( pc ) ;
		case PreOwnType.PriestPC :			return pc.IsTemple ;
		
		case PreOwnType.Traveler :
		case PreOwnType.Male :
		case PreOwnType.Female :
		case PreOwnType.Family :
		case PreOwnType.Sibling :
		case PreOwnType.People :			return false ;
		
		case PreOwnType.MalePC :			return pc.IsMale ;
		case PreOwnType.FemalePC :			return pc.IsFemale ;

		case PreOwnType.KingPC :			return pc.IsKing ;
		case PreOwnType.RoyalPC :			return pc.IsRoyal ;
		case PreOwnType.DragonPC :			return pc.IsDragonSlayer ;
		case PreOwnType.NotKnightPC :		return ( pc.IsAdult == true ) && ( pc.IsKnight == false ) ;
		case PreOwnType.NotGunnerPC :		return ( pc.IsAdult == true ) && ( pc.IsGunner == false ) ;
		case PreOwnType.NotStrikerPC :		return ( pc.IsAdult == true ) && ( pc.IsStriker == false ) ;
		case PreOwnType.NotFarmerPC :		return ( pc.IsAdult == true ) && ( pc.IsFarmer == false ) ;
		case PreOwnType.NotPriestPC :		return ( pc.IsAdult == true ) && ( pc.IsTemple == false ) ;
		
		case PreOwnType.MartialArtsOrg :	return false ;
		case PreOwnType.MartialArtsOrgPC :	return ( ( pc.IsFighter == true ) || ( pc.IsGunner == true ) ) ;

        // AllFriend and MartialArtsOrg are only answered in isHumanOwner; here they fail.
        case PreOwnType.AllFriend :			return false ;

		// Unlike NotKnightPC and the other Not…PC cases, this one does not require the player to
		// be adult.
		case PreOwnType.NotMartialArtsPC :	return ( ( pc.IsKnight == false ) && ( pc.IsGunner == false ) && ( pc.IsStriker == false ) ) ;

		case PreOwnType.None :				return true ;
		}
		// Values not listed, such as King, Friend or Others, end here as false.
		return false ;
	}

	//  通常の商店受注判定
	public bool IsShopMissionOwnerCheck ()
	{
		// Each condition is judged on the player only; the default None passes, so a shop quest
		// with no stored conditions always passes.
		if ( this.isOwnerCheckPC ( this.preOwner1 ) == false ) return false ;
		if ( this.isOwnerCheckPC ( this.preOwner2 ) == false ) return false ;
		return true ;
	}

	//  兄弟姉妹であるか否か
	private bool isSibling ( HumanData pc , HumanData man )
	{
		// Both characters must be non-babies with non-empty parent-id lists of equal length and at
		// least one nonzero id in common. For example, [5,0] and [5,9] give true (5 is shared),
		// and [5] with [5,9] gives false because the counts differ.
		if ( ( pc != null ) && ( man != null ) && 
		     ( pc.IsBaby == false ) && ( man.IsBaby == false ) )
		{
			List<uint> my = pc.Profile.Parents ;
			List<uint> your = man.Profile.Parents ;
			if ( ( my != null ) && ( your != null ) )
			{
				if ( ( my.Count > 0 ) && ( your.Count > 0 ) )
				{
					// Only the counts must match; the shared id can sit at any position in either
					// list, and ids of 0 are skipped.
					if ( my.Count == your.Count )	//  保護者同じ人数だけど
					{
						foreach ( uint work1 in my )
						{
							if ( work1 != 0 )
							{
								foreach ( uint work2 in your )
								{
									if ( work2 != 0 )
									{
										if ( work1 == work2 ) return true ;
									}
								}
							}
						}
					}
				}
			}
		}
		return false ;
	}

	/// <summary>
	/// モブ守兵での受注判定
	/// </summary>
	/// <returns><c>true</c>, if steward owner was ised, <c>false</c> otherwise.</returns>
	/// <param name="mob">Mob.</param>
	public bool IsStewardOwner ( StewardData mob )
	{
		//	２つプリガードがされているはずなので
		if ( this.isStewardOwner ( mob , this.preOwner1 ) && this.isStewardOwner ( mob , this.preOwner2 ) )
		{
			// Reached only when mob is non-null and both stored conditions pass isOwnerCheckPC.
			return true ;
		}
		return false ;
	}

	/// <summary>
	/// 人での受注判定
	/// </summary>
	/// <returns><c>true</c>, if human owner was ised, <c>false</c> otherwise.</returns>
	/// <param name="man">Man.</param>
	public bool IsHumanOwner ( HumanData man )
	{
		//	２つプリガードがされているはずなので
		if ( this.isHumanOwner ( man , this.preOwner1 ) && this.isHumanOwner ( man , this.preOwner2 ) )
		{
			// Reached only when both stored conditions pass isHumanOwner for the same man.
			return true ;
		}
		return false ;
	}

	//  先方の依頼ガードを取り出す
	private PreOwnType loadPreOwner ( Dictionary<string,object> json , string key )
	{
		// Returns None for a null dictionary, an empty key, a missing key or an empty value;
		// otherwise the text is parsed by name.
		if ( json != null && ! string.IsNullOrEmpty ( key ) )
		{
			if ( json.ContainsKey ( key ) )
			{
				string work = (string) json [ key ] ;
				if ( ! string.IsNullOrEmpty ( work ) ) return EnumUtility.Parse<PreOwnType> ( work ) ;
			}
		}
		return PreOwnType.None ;
	}

    /// <summary>
    /// Reads slots 1 to 3 for the given prefix. For example, with prefix "reward_" and only
    /// "reward_type2" and "reward_count2"="50" present, it returns one packet whose what is 0 and
    /// count is 50. Gaps between slots are skipped, and list order follows slot number.
    /// </summary>
    private List<QuestPacket> makeInitialList ( Dictionary<string,object> json , string cmd )
    {
        List<QuestPacket> work = null;
        for ( int i = 1 ; i <= 3 ; i++ )
        {
            string index = i.ToString () ;
            string keyType = cmd + "type"+ index ;
            // A slot is used only when its type key has a non-empty value; what, count and
            // achievement in a slot without a type are ignored.
            if ( json.ContainsKey ( keyType ) == true && ! string.IsNullOrEmpty ( (string) json [ keyType ] ) )
            {
                //  対象物が何であるか（アイテム型か国家ポイント型か）
                RewardType rewardType = EnumUtility.Parse<RewardType> ( (string) json [ keyType ] ) ;
                    
                //  特定品の場合は所持品IDを登録しておく
                uint questWhat ;
                // A missing or empty what key gives 0; a present value must be numeric or
                // uint.Parse throws.
                string keyWhat = cmd + "what"+ index ;
                if ( json.ContainsKey ( keyWhat ) == true && ! string.IsNullOrEmpty ( (string) json [ keyWhat ] ) ) 
                    questWhat = uint.Parse ( (string) json [ keyWhat ] ) ;
                else
                    questWhat = 0 ;
                    
                string keyCount = cmd + "count"+ index ;
                int questCount ;
                if ( json.ContainsKey ( keyCount ) == true && ! string.IsNullOrEmpty ( (string) json [ keyCount ] ) )
                {
                    questCount = int.Parse ( (string) json [ keyCount ] ) ;
                }
                else
                {
                    //  指定が無い場合は数量を「0」にしておく
                    questCount = 0 ;
                }
                    
                // 成果
                string keyAchievement = cmd + "achievement"+ index ;
                AchievementData.Kind achievement = AchievementData.Kind.None ;
                if ( json.ContainsKey ( keyAchievement ) == true && ! string.IsNullOrEmpty ( (string) json [ keyAchievement ] ) )
                {
                    achievement = EnumUtility.Parse<AchievementData.Kind> ( (string) json [ keyAchievement ] ) ;
                }
                   
                // The list is created on the first used slot, so a prefix with no used slots
                // returns null.
                if ( work == null ) work = new List<QuestPacket> () ;
                work.Add ( new QuestPacket ( rewardType , questWhat , questCount , achievement ) ) ;
            }
        }
        return work ;
    }

	/// <summary>
	/// ゴールドクエスト
	/// </summary>
	/// <returns><c>true</c>, if need gold quest was ised, <c>false</c> otherwise.</returns>
	public bool IsNeedGoldQuest ()
	{
		// True if any need packet has type Gold, whatever its count.
		if ( this.listNeeds != null && this.listNeeds.Count > 0 )
		{
			if ( this.listNeeds.FindIndex ( g => g.RewardType == RewardType.Gold ) >= 0 )
			{
				return true ;
			}
		}
		return false ;
	}

	/// <summary>
	/// アイテムクエスト
	/// </summary>
	/// <returns><c>true</c>, if need item quest was ised, <c>false</c> otherwise.</returns>
	/// <param name="what">What.</param>
	public bool IsNeedItemQuest ( uint what )
	{
		if ( this.listNeeds != null && this.listNeeds.Count > 0 )
		{
			// Matches both the Item type and the exact item id.
			if ( this.listNeeds.FindIndex ( g => g.RewardType == RewardType.Item && g.What == what ) >= 0 )
			{
				return true ;
			}
		}
		return false ;
	}

	/// <summary>
	/// ポイントクエスト
	/// </summary>
	/// <returns><c>true</c>, if need point quest was ised, <c>false</c> otherwise.</returns>
	/// <param name="pType">P type.</param>
	public bool IsNeedPointQuest ( RewardType pType )
	{
		if ( this.listNeeds != null && this.listNeeds.Count > 0 )
		{
			// Matches on type alone, so it also answers true for Gold or Item when one of those is
			// passed in.
			if ( this.listNeeds.FindIndex ( g => g.RewardType == pType ) >= 0 )
			{
				return true ;
			}
		}
		return false ;
	}
}
