/*
 * Loads talk lines from a text resource and face presets from JSON, then uses them to run
 * unattended conversations between two characters. Initialize fills three static tables only while
 * they are null. The tables are one message record per non-empty line, plus two lists of
 * opening-line ids. CreateTalkStartList and FindAnswerList keep the candidates whose TalkCondition
 * checks pass and append their summed weight, and Choice makes a weighted random pick from that
 * list. SilentMode chains these calls: it picks an opener, then lets the two sides answer in turn,
 * running ExecuteEffect for each line, and finishes with the friend and post-talk updates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class TalkData
{
	/// <summary>
	/// Eyebrow, eye and mouth expressions that together make up one numbered face preset.
	/// </summary>
	private class faceData
	{
		public HumanData.Expression eyeBrow;
		public HumanData.Expression eye;
		public HumanData.Expression mouse;
		
		public faceData (HumanData.Expression eyeBrow, HumanData.Expression eye, HumanData.Expression mouse)
		{
			this.eyeBrow = eyeBrow;
			this.eye = eye;
			this.mouse = mouse;
		}
	}
	
	/// <summary>
	/// One talk line parsed from text. Successive reads of getCurrentInt and getCurrentText fill
	/// different fields, so the statement order below must match the field order in the resource
	/// line.
	/// </summary>
	private class msgData : TextData
	{
		private int msgId;
		private int priority;
		private List<int> chkId;
		private List<int> ansId;
		private int face;
		private string motionName;
		private int headIcon;
		private int effectId;
		private int optionId;
		private string msgText;
		private string msgTitle;

		public int MessageId {
			get { return msgId; }
		}
		
		/// <summary>
		/// A weight of 10000 or more marks a forced line. The candidate lists and Choice return it
		/// alone instead of drawing by weight.
		/// </summary>
		public bool IsPriority {
			get { return priority >= 10000; }
		}
		
		public int Priority {
			get { return priority; }
		}
		
		public List<int> CheckId {
			get { return chkId; }
		}
		
		public List<int> AnswerId {
			get { return ansId; }
		}
		
		public int Face {
			get { return face; }
		}
		
		public string MotionName {
			get { return motionName; }
		}
		
		public int HeadIcon {
			get { return headIcon; }
		}
		
		public int EffectId {
			get { return effectId; }
		}
		
		public int OptionId {
			get { return optionId; }
		}
		
		public string MessageText {
			get { return msgText; }
		}
		
		public string TitleText {
			get { return msgTitle; }
		}

		/// <summary>
		/// The line must open with "{", have "," after the motion name, and end with "}" then ",";
		/// any mismatch falls through to the reset at the bottom.
		/// </summary>
		public msgData (string str) : base(null)
		{
			reset(str);
			if (getCurrentChar == "{")
			{
				msgId = getCurrentInt;
				priority = getCurrentInt;
				// Zero or negative weights become 1, so every entry adds something to the weight
				// totals.
				if (priority <= 0) priority = 1;
				chkId = getCurrentSimpleIntArray;
				ansId = getCurrentSimpleIntArray;
				face = getCurrentInt;
				motionName = getCurrentText;
				if (getCurrentChar == ",")
				{
					headIcon = getCurrentInt;
					effectId = getCurrentInt;
					optionId = getCurrentInt;
					msgText = getCurrentText;
					msgTitle = getCurrentText;
					if (getCurrentChar == "}")
					{
						if (getCurrentChar == ",")
						{
							// Literal backslash-n pairs in the resource become real line breaks.
							// This happens only for lines that parsed fully.
							msgText = msgText.Replace("\\n", "\n");
							return;
						}
					}
				}
			}
			// A malformed line gets id 0, and getTalkData never returns an entry with id 0.
			msgId = effectId = optionId = priority = 0;
			chkId = ansId = null;
			msgText = null;
			face = FaceNormal;
		}
	}
	
	public const int GoldArena = 120;
	public const int GoldTraining = 60;
	
	private const int limitFirstSelect = 6;
	
	// 顔。
	public const int FaceNotChange = 0;
	public const int FaceNormal = 1;
	public const int FaceSmile1 = 2;
	public const int FaceSad = 3;
	public const int FaceBitter = 4;
	public const int FaceSerious = 5;
	public const int FaceDisappointing = 6;
	public const int FaceRelax = 7;
	public const int FaceRejection = 8;
	public const int FaceDispleasure = 9;
	public const int FaceAgreement = 10;
	public const int FaceSmile2 = 11;
	public const int FaceSmile3 = 12;
	public const int FaceSleep = 13;
	/// <summary>
	/// Size of faceDatas. Ids 1 to 13 are loaded, and slot 0 stays empty because face 0 means no
	/// change.
	/// </summary>
	private const Int32 faceLimit = 14;
	
	public const int EmotionNone = 0;
	public const int Emotion1 = 1;
	public const int Emotion2 = 2;
	public const int Emotion3 = 3;
	public const int Emotion4 = 4;
	public const int Emotion5 = 5;
	public const int Emotion6 = 6;
	public const int Emotion7 = 7;
	public const int Emotion8 = 8;
	public const int Emotion9 = 9;
	public const int Emotion10 = 10;
	public const int Emotion11 = 11;
	public const int Emotion12 = 12;
	public const int Emotion13 = 13;
	public static class EmotionCode { public const int LightBulb = Emotion1; }
	
	private static faceData[] faceDatas = null;

	private const string fileTalkData = "TalkData";
	private const string fileTalkNew = "TalkNew";
	private const string fileTalkSpot = "TalkSpot";

	private static msgData[] msgDatas = null;
	private static int[] talkNewDatas = null;
	private static int[] talkSpotDatas = null;
	
	/// <summary>
	/// Builds an effect name from the emotion number, for example emotion 3 in a talk gives
	/// "talk_emotion_3". EmotionNone gives null.
	/// </summary>
	public static string GetEmotionName (int emotion, bool isTalk)
	{
		if (emotion == EmotionNone) {
			return null;
		}
		if (isTalk) {
			return string.Format ("talk_emotion_{0}", emotion);
		}
		return string.Format ("area_emotion_{0}", emotion);
	}
	
	public static void AddEmotionEffect (AnimalData target, int emotion, bool isTalk)
	{
		if (emotion == EmotionNone || target == null) {
			return;
		}
		string evn = GetEmotionName (emotion, isTalk);
		if (isTalk) {
			target.AddEffectToOverhead (evn);
		} else {
			target.AddEffectToTop (evn);
		}
	}

	/// <summary>
	/// On first use this reads the "FaceData" JSON, whose keys "1" to "13" each hold EyeBrow, Eye
	/// and Mouse names parsed into enums. Missing keys leave null slots. If the JSON fails to load,
	/// the table stays null and the load is retried on the next call.
	/// </summary>
	private static faceData getFaceData (int face)
	{
		if (faceDatas == null) {
			Dictionary<string, object> tb = ResourceLoad.Json ("FaceData");
			if (tb != null) {
				faceDatas = new faceData[faceLimit];
				for (int ii = 1; ii < faceLimit; ++ii) {
					string lb = ii.ToString ();
					if (tb.ContainsKey (lb)) {
						Dictionary<string, object> bmd = (Dictionary<string, object>)tb [lb];
						HumanData.Expression eb = EnumUtility.Parse<HumanData.Expression> ((string)bmd ["EyeBrow"]);
						HumanData.Expression ey = EnumUtility.Parse<HumanData.Expression> ((string)bmd ["Eye"]);
						HumanData.Expression mt = EnumUtility.Parse<HumanData.Expression> ((string)bmd ["Mouse"]);
						faceDatas [ii] = new faceData (eb, ey, mt);
					}
				}
			}
		}
		// Face 0 and ids of 14 or more return null, so the caller leaves the model untouched.
		if (faceDatas != null && face > 0 && face < faceDatas.Length) {
			return faceDatas [face];
		}
		return null;
	}

	/// <summary>
	/// Applies only to visible humans or stewards, passing each one's model, appearance and
	/// face-parts type to the overload below.
	/// </summary>
	public static bool ChangeFaceParts (AnimalData ad, int face)
	{
		if (ad != null && ad.IsView)
		{
			if (ad.IsHuman)
			{
				HumanData hd = ad.GetHuman;
				return ChangeFaceParts (hd.HumanObject.HumanModel, hd.Appearance, hd.GetFacePartsType, face);
			}
			if (ad.IsSteward)
			{
				StewardData sd = ad.GetSteward;
				return ChangeFaceParts (sd.StewardObject.HumanModel, sd.Appearance, sd.GetFacePartsType, face);
			}
		}
		return false;
	}

	public static bool ChangeFaceParts (HumanModel humanModel, AppearanceData appearanceData, ProfileData.FacePartsType partsType, int face)
	{
		// FaceNotChange (0) returns false without touching the model.
		if (face != 0 && humanModel != null && appearanceData != null)
		{
			faceData fd = getFaceData (face);
			if (fd != null)
			{
				humanModel.SetFacePartsTexture (appearanceData, partsType, fd.eyeBrow, fd.eye, fd.mouse);
				return true;
			}
		}
		return false;
	}

	public static void Initialize ()
	{
		string[] lines;
		if (msgDatas == null)
		{
			// The language suffix selects the localized resource file.
			lines = ResourceLoad.Textlines (fileTalkData + LanguageSettings.ResourceFooter);
			if (lines != null) {
				List<msgData> list = new List<msgData>();
				string build;
				for (Int32 i = 0; i < lines.Length; i++)
				{
					build = lines[i];
					if (string.IsNullOrEmpty (build)) continue;
					// Malformed lines are still added, so each entry's array position equals its
					// place among the non-empty lines. getTalkData accepts msgDatas[i] only when
					// its id equals i.
					list.Add (new msgData (build));
				}
				lines = null;
				msgDatas = list.ToArray ();
			}
		}
		if (talkNewDatas == null)
		{
			lines = ResourceLoad.Textlines (fileTalkNew + LanguageSettings.ResourceFooter);
			if (lines != null) {
				List<int> list = new List<int> ();
				string build;
				Int32 buildint;
				for (Int32 i = 0; i < lines.Length; i++)
				{
					build = lines[i];
					if (string.IsNullOrEmpty (build)) continue;
					try
					{
						buildint = Int32.Parse (build);
						list.Add (buildint);
					}
					catch {
						// Parsing stops at the first line that is not an integer, keeping the ids
						// read before it.
						break;
					}
				}
				talkNewDatas = list.ToArray ();
			}
		}
		if (talkSpotDatas == null)
		{
			lines = ResourceLoad.Textlines (fileTalkSpot + LanguageSettings.ResourceFooter);
			if (lines != null) {
				List<int> list = new List<int> ();
				string build;
				Int32 buildint;
				for (Int32 i = 0; i < lines.Length; i++)
				{
					build = lines [i];
					if (string.IsNullOrEmpty(build)) continue;
					try
					{
						buildint = Int32.Parse (build);
						list.Add (buildint);
					}
					catch {
						break;
					}
				}
				talkSpotDatas = list.ToArray ();
			}
		}
	}
	
	/// <summary>
	/// Returns null unless the index is positive, within range, and equal to the stored id.
	/// </summary>
	private static msgData getTalkData (int index)
	{
		if (msgDatas != null) {
			if (index > 0) {
				if (index < msgDatas.Length) {
					msgData data = msgDatas [index];
					if (data.MessageId == index) {
						return data;
					}
				}
			}
		}
		return null;
	}
	
	public static int HeadIconID (int index)
	{
		msgData md = getTalkData (index);
		if (md != null) {
			return md.HeadIcon;
		}
		return 0;
	}
	
	/// <summary>
	/// The motion field is converted for the speaker and listener, and only the part before the
	/// first comma is kept. Without a speaker, the raw field is returned.
	/// </summary>
	public static string MotionName (int index, AnimalData spk, AnimalData lsn)
	{
		msgData md = getTalkData (index);
		if (md != null) {
			string mn = md.MotionName;
			if (spk != null && string.IsNullOrEmpty (mn) == false) {
				mn = ConvertMessage.Convert (mn, spk, lsn, true, false);
				if (string.IsNullOrEmpty (mn) == false) {
					string[] splits = mn.Split (',');
					if (splits != null && splits.Length >= 1) {
						return splits [0];
					}
				}
			}
			return mn;
		}
		return null;
	}
	
	/// <summary>
	/// For human speakers, the converted motion field (read with the other flag pair) can give a
	/// positive face number that overrides the stored face. A parse failure or a value of 0 or less
	/// falls back to md.Face. An unknown index gives 0, meaning no change.
	/// </summary>
	public static int Face (int index, AnimalData spk, AnimalData lsn)
	{
		msgData md = getTalkData (index);
		if (md != null) {
			if (spk != null && spk.IsHuman) {
				string mn = md.MotionName;
				if (string.IsNullOrEmpty (mn) == false) {
					mn = ConvertMessage.Convert (mn, spk, lsn, false, true);
					if (string.IsNullOrEmpty (mn) == false) {
						try
						{
							int f = Int32.Parse (mn);
							if (f > 0) return f;
						}
						catch
						{}
					}
				}
			}
			return md.Face;
		}
		return 0;
	}
	
	public static string MsgText (int index, AnimalData speaker, AnimalData listener)
	{
		msgData md = getTalkData (index);
		if (md != null) {
			return TalkMessage.Convert (md.MessageText, speaker, listener);
		}
		return null;
	}

	public static string TitleText (int index, AnimalData speaker, AnimalData listener)
	{
		msgData md = getTalkData (index);
		if (md != null) {
			return TalkMessage.Convert (md.TitleText, speaker, listener);
		}
		return null;
	}

	/// <summary>
	/// Characters in different areas get null. Otherwise the ids are walked in file order, keeping
	/// up to 6 whose conditions pass and summing their weights, then the total is appended.
	/// Example: ids 5 (weight 3) and 8 (weight 1) pass, giving [5, 8, 4]. When nothing passes, the
	/// result is [0].
	/// </summary>
	public static List<int> CreateTalkStartList (AnimalData from, AnimalData to)
	{
		if (from.NowArea != to.NowArea)
		{
			return null;
		}

		Initialize ();
		
		List<int> akl = new List<int> ();
		Int32 apl = 0;
		TalkCondition cond = new TalkCondition (from, to);
		int[] vix = talkNewDatas;
		// A pair where the first is a date leader and the second a date chaser draws openers from
		// the spot list instead.
		if (from.GetHuman != null && to.GetHuman != null)
		{
			from.GetHuman.CleanIntroduceCache ();
			to.GetHuman.CleanIntroduceCache ();
			if (from.GetHuman.IsDateLeader && to.GetHuman.IsDateChaser) {
				vix = talkSpotDatas;
			}
		}
		for (Int32 i = 0; i < vix.Length; i ++)
		{
			Int32 hj = vix [i];
			msgData data = getTalkData (hj);
			if (data != null && cond.IsConditions (data.CheckId))
			{
				// A forced line throws away the earlier candidates, and the list becomes just that
				// id and its weight.
				if (data.IsPriority)
				{
					akl = new List<int> ();
					akl.Add (hj);
					apl = data.Priority;
					break;
				}
				akl.Add (hj);
				apl += data.Priority;
				if (akl.Count >= 6)
				{
					break;
				}
			}
		}
		akl.Add (apl);
		return akl;
	}

	/// <summary>
	/// Candidates come from the answer ids of talkId, with no cap on count. The condition puts the
	/// listener first, because the listener gives the reply. The result uses the same id list plus
	/// trailing total as CreateTalkStartList.
	/// </summary>
	public static List<int> FindAnswerList (AnimalData speaker, Int32 talkId, AnimalData listener)
	{
		Initialize ();
		
		List<int> akl = new List<int> ();
		Int32 apl = 0;
		msgData data = getTalkData (talkId);
		if (data != null)
		{
			TalkCondition cond = new TalkCondition (listener, speaker);
			foreach (Int32 id in data.AnswerId)
			{
				msgData child = getTalkData (id);
				if (child != null && cond.IsConditions (child.CheckId))
				{
					if (child.IsPriority)
					{
						akl = new List<int> ();
						akl.Add (id);
						apl = child.Priority;
						break;
					}
					akl.Add (id);
					apl += child.Priority;
				}
			}
		}
		akl.Add (apl);
		return akl;
	}
	
	/// <summary>
	/// Treats the last element as the weight total and draws a random value from 0 up to that
	/// total. It then walks the ids, adding each weight, and returns the first id whose running sum
	/// exceeds the draw. With [5, 8, 4], draws 0 to 2 pick 5 and a draw of 3 picks 8. If nothing
	/// matches, msgs[0] is returned. A null list gives 0.
	/// </summary>
	public static int Choice(List<int> msgs)
	{
		if (msgs != null)
		{
			if (msgs.Count > 1)
			{
				msgData md;
				Int32 ap2 = msgs[msgs.Count - 1];
				Int32 ram = UnityUtility.RangeRandom (0, ap2);
				Int32 ii = 0;
				ap2 = 0;
				foreach (Int32 id in msgs)
				{
					// Stops before the last element, because that element is the weight total and
					// not an id.
					if(ii++ >= msgs.Count - 1)
					{
						break;
					}
					md = getTalkData (id);
					if(md != null)
					{
						if(md.IsPriority)
						{
							return id;
						}
						// Weights of 0 or less count as 1, in line with the parser's own clamp.
						if (md.Priority > 0)
						{
							ap2 += md.Priority;
						}
						else
						{
							++ ap2;
						}
						if(ram < ap2)
						{
							return id;
						}
					}
				}
			}
			return msgs[0];
		}
		return 0;
	}
	
	/// <summary>
	/// Does nothing when both sides are the same animal. If either side is the player, only
	/// impressions rise. Otherwise each visible side shows emotion 13, stops, pauses, and turns to
	/// face the other before the lines are chosen.
	/// </summary>
	public static void SilentMode (AnimalData from, AnimalData to)
	{
		if (from.AnimalId == to.AnimalId) {
			return;
		}
		if (from.IsPlayer || to.IsPlayer) {
			from.AddImpression (to, 1);
			to.AddImpression (from, 1);
			return;
		}
		if (from.IsView)
		{
			AddEmotionEffect (from, Emotion13, false);
			if (from.IsWorkingMotion == false && from.IsStanding)
			{
				from.StopWalk ();//モーションの指示を行うと、移動に支障が出るのでストップ
				// Inside the entrance zone the pause is fixed at 1; elsewhere it is random.
				int ts = from.ViewObject.IsStayEntranceZone ()
					? 1
					: UnityUtility.RangeRandom (1, 3);
				from.SetPauseTimer (ts);
				if (to.IsView) {
					from.ViewObject.transform.LookAt (to.ViewObject.transform);
				}
			}
		}
		if (to.IsView)
		{
			AddEmotionEffect (to, Emotion13, false);
			if (to.IsWorkingMotion == false && to.IsStanding)
			{
				to.StopWalk ();//モーションの指示を行うと、移動に支障が出るのでストップ
				int tb = to.ViewObject.IsStayEntranceZone ()
					? 1
					: UnityUtility.RangeRandom (1, 3);
				to.SetPauseTimer (tb);
				if (from.IsView) {
					to.ViewObject.transform.LookAt (from.ViewObject.transform);
				}
			}
		}
		
		int count = 0;					// 発言する人。from か to
		
		AnimalData[] ads = {from, to};
		
		// The result is null when the two are in different areas, which skips the rest.
		List<int> talks = CreateTalkStartList (from, to);
		if (talks != null)
		{
			Int32 msgid;
			Int32 cancount;
			Int32 oppcount;
			HumanData hdSpk;
			HumanData hdLsn;
			
			if (talks.Count > 1)
			{
				// 初めの発言。相手は ひとり でも複数人でも可能性有り
				msgid = silentSelectNPC (talks, from, to);
				
				// At most 20 replies. ads[count] is the last speaker, and the answer comes from
				// the other side, so speakers alternate. Starting from from, round 1 is spoken by
				// to and round 2 by from. The loop ends early when no answer qualifies.
				for (Int32 ii = 0; ii < 20; ii ++)
				{
					cancount = count;
					oppcount = 1 - count;
					talks = FindAnswerList (ads[cancount], msgid, ads[oppcount]);
					if (talks.Count > 1)
					{
						// すでに対象は 1 人になっているので 1 人として指定して取得
						msgid = silentSelectNPC(talks, ads[oppcount], ads[cancount]);
						count = oppcount;
					}
					else
					{
						break; // 対象者なし。もう返事できない。
					}
				}
			}
			else if (from.IsHuman && to.IsHuman)
			{
				hdSpk = from.GetHuman;
				hdLsn = to.GetHuman;
				if (hdSpk != null && hdLsn != null && hdSpk.IsDateLeader && hdLsn.IsDateChaser)
				{
					ExitDate (hdSpk, hdLsn, false);
				}
			}
			HumanData speaker = from.GetHuman;
			HumanData listener = to.GetHuman;
			if (speaker != null && listener != null)
			{
				UpdateAppearanceTalkEnd (speaker, listener);
				FinishedTalk (speaker, listener);
			}
		}
	}

	/// <summary>
	/// Updates only when each side has the other in its friend list.
	/// </summary>
	public static void UpdateAppearanceTalkEnd (HumanData spk, HumanData lsn)
	{
		if (spk != null && lsn != null)
		{
			Int32 findspk = spk.FindFriendIndex (lsn.ManId);
			Int32 findlsn = lsn.FindFriendIndex (spk.ManId);
			if (findspk >= 0 && findlsn >= 0)
			{
				spk.ListFriends [findspk].UpdateAppearanceTalkEnd ();
				lsn.ListFriends [findlsn].UpdateAppearanceTalkEnd ();
			}
		}
	}

	/// <summary>
	/// When after is true, each side's end mark records the partner's id; otherwise it records 0.
	/// Both sides then lose today's date, their current action and their talk marks toward each
	/// other.
	/// </summary>
	public static void ExitDate (HumanData hdSpk, HumanData hdLsn, Boolean after)
	{
		if(hdSpk != null && hdLsn != null)
		{
			if(hdSpk.IsDateLeader)
			{
				hdSpk.EndDateMarkLeader(after ? hdLsn.ManId : 0);
			}
			else if(hdSpk.IsDateChaser)
			{
				hdSpk.EndDateMarkChaser(after ? hdLsn.ManId : 0);
			}
			if(hdLsn.IsDateLeader)
			{
				hdLsn.EndDateMarkLeader(after ? hdSpk.ManId : 0);
			}
			else if(hdLsn.IsDateChaser)
			{
				hdLsn.EndDateMarkChaser(after ? hdSpk.ManId : 0);
			}
			hdSpk.TodayDate = null;
			hdLsn.TodayDate = null;
			hdSpk.ResetAction ();
			hdLsn.ResetAction ();
			hdSpk.ClearTodayTalkMark (hdLsn);
			hdLsn.ClearTodayTalkMark (hdSpk);
		}
	}

	/// <summary>
	/// Picks the next line by weight and plays its effects. The id is returned so SilentMode can
	/// look up the answers to it.
	/// </summary>
	private static Int32 silentSelectNPC(List<Int32> talks, AnimalData from, AnimalData to)
	{
		Int32 next = Choice(talks);
		ExecuteEffect(next, from, to);
		return next;
	}

	/// <summary>
	/// For a visible speaker, the line is logged, and between two non-players the speaker plays the
	/// motion (unless it is "stand" or already playing) and shows the head icon. Impressions rise
	/// both ways in every case. The message's effect and option ids then go to TalkEffect, and an
	/// unknown talk id returns false.
	/// </summary>
	public static bool ExecuteEffect (int talkId, AnimalData speaker, AnimalData listener)
	{
		if (speaker.IsView)
		{
			AreaController ac = AreaController.Instance;
			if(ac != null)
			{
				ac.AddSpeakMessage(speaker.AnimalId, talkId);	//発言ログ
			}
			if(speaker.IsPlayer == false && listener.IsPlayer == false)
			{
				if(speaker.IsStanding)
				{
					string mn = MotionName (talkId, speaker, listener);
					if(string.IsNullOrEmpty(mn) == false && mn.Equals("stand") == false)
					{
						if(speaker.ViewObject.IsPlayingAnimation(mn) == false)
						{
							speaker.ViewObject.AnimatorPlay (mn);
						}
					}
				}
				Int32 hq = HeadIconID (talkId);
				if(hq != EmotionNone)
				{
					AddEmotionEffect (speaker, hq, false);
				}
			}
		}
		speaker.AddImpression (listener, 1);
		listener.AddImpression (speaker, 1);

		msgData md = getTalkData (talkId);
		return (md != null) ? TalkEffect.Execute (md.EffectId, speaker, listener, md.OptionId) : false;
	}

	public static void FinishedTalk (HumanData speaker, HumanData listener)
	{
		// Only one baby-hug action starts: the speaker's if flagged, otherwise the listener's.
		if (speaker.IsHugBabyActionFlag) {
			speaker.StartHugBabyAction (listener);
		} else if (listener.IsHugBabyActionFlag) {
			listener.StartHugBabyAction (speaker);
		}
		
		speaker.CleanIntroduceCache ();
		listener.CleanIntroduceCache ();
		
		if (speaker.IsPlayer || listener.IsPlayer) {
			guideFriends ();
		}

		TalkEffect.StartEvent ();
	}
	
	/// <summary>
	/// At 40 or more friends the player gets the LimitFriend40 panel, and also the full-list panel
	/// when the count equals the friend limit.
	/// </summary>
	private static void guideFriends ()
	{
		HumanData hero = WorldData.PlayerData;
		if (hero != null) {
			Int32 friends = hero.ListFriendsCount;
			if(friends >= 40) {
				WorldData.TutorialInfo.Panel (hero, TutorialData.ID.LimitFriend40, null, true);
				if(friends == hero.LimitFriendCount) {
					WorldData.TutorialInfo.Panel (hero, TutorialData.ID.LimitFriendFull, null, true);
				}
			}
		}
	}
}
