/*
 * Draws a floating name plate, with a background, a highlight and a speech balloon, over one
 * AnimalData's view object. Initialize stores the data, decides player-family status once, raises
 * widget depth by a relationship level and sets up the plate; each Update then either removes the
 * cell once the view object is gone, or recomputes visibility, highlight, rank-based background
 * and screen position. Visibility follows the saved ShowCategory and the player's friendship with
 * this animal, read through a cached FriendInfo that is refetched when a shared change counter
 * moves. Queued talk IDs are shown one by one in the balloon, each for limitTimeSpeak seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class NamePlateCell : AbstractWidget
{
	public enum ShowCategory
	{
		All = 0,			 //すべて
		Acquaintance,		 //知人以上
		Friends,			 //友達以上
		GoodFriend,			 //大親友以上
		BestFriend,			 //親友
	}
	//ShowCategoryのテキスト取得
	public static string GetShowCategoryText(ShowCategory category)
	{
		switch(category)
		{
		case ShowCategory.All:				return SystemTextExt.GetText(SystemText.NamePlateCategoryAll);
		case ShowCategory.Acquaintance:		return SystemTextExt.GetText(SystemText.NamePlateCategoryAcquaintance);
		case ShowCategory.Friends:			return SystemTextExt.GetText(SystemText.NamePlateCategoryFriends);
		case ShowCategory.GoodFriend:		return SystemTextExt.GetText(SystemText.NamePlateCategoryGoodFriend);
		case ShowCategory.BestFriend:		return SystemTextExt.GetText(SystemText.NamePlateCategoryBestFriend);
		}
	// Only reached for a value outside the declared members.
	return null;
	}

	protected AnimalData data;
	protected AreaRoot areaRoot { get { return (AreaRoot)Root; } }
	public AnimalData Data { get { return data; } }


	public GameObject NamePlate;
	public UILabel NameLabel;
	public UISprite BackGround;
	public UISprite ForeGround;

	public CharacterMarkerIcon MarkerIcon;

	//プレイヤーの家族判定
	private bool pcFamily;



	//_______________Update_______________
	void Update ()
	{
		//データがなければ削除
		if(data.ViewObject == null)
		{
			// Removal is left to the main panel; returning skips this frame's plate update.
			areaRoot.MainPanel.RemoveNamePlateCell(this);
			return;
		}

		updateNamePlate(false);
	}






	//=========================================================================================
	//ランディング・表示基準
	#region ランディング・表示基準
	//表示レベル
	private int showLevel
	{
		get
		{
			// Player and null data score 0. Levels run from 7 for the player's family down to 1
			// for any human or steward, tested in that order so the first passing test wins: a
			// lover who also has a marker gets 6, not 2.
			if(data != null && !data.IsPlayer)
			{
				//プレイヤーが同じ家族判定
				if(pcFamily == true)									return 7;

				//知人以上判定
				if(friendData.IsExist == true)
				{
					if(friendData.IsOverLovers == true)					return 6;
					if(friendData.IsOverGoodFriend == true)				return 5;
					if(friendData.IsOverFriend == true)					return 4;
					if(friendData.IsOverAcquaintance == true)			return 3;
				}

				//マーカー判定
				if(data.Marker != 0)					return 2;

				//ヒューマン判定
				if(data.IsHuman == true || data.IsSteward == true)		return 1;
			}

			return 0;
		}
	}
	//表示基準
	private bool isShow
	{
		get
		{
			// Requires a view object; once it allows a name plate, the player's and the family's
			// plates are shown whatever the saved category.
			if(data != null && data.IsView == true)
			{
				//表示可の時
				if(data.ViewObject.IsShowNamePlate == true)
				{
					//プレイヤーと家族の場合は表示する
					if(data.IsPlayer || pcFamily) return true;

					//ネームプレート表示カテゴリを取得して
					ShowCategory category = GameSystem.Instance.SaveDataInfo.NamePlateCategory;

					//カテゴリが全てだったら表示する
					if(category == ShowCategory.All) return true;

					//友好度情報があるなら表示判定
					if(friendData.IsExist == true)
					{
						//カテゴリで判定する
						switch(category)
						{
						// Each category shows everyone at or above its threshold, and BestFriend
						// requires IsOverLovers. Without friend data, only the All category shows
						// the plate.
						case ShowCategory.Acquaintance:	return friendData.IsOverAcquaintance;
						case ShowCategory.Friends:		return friendData.IsOverFriend;
						case ShowCategory.GoodFriend:	return friendData.IsOverGoodFriend;
						case ShowCategory.BestFriend:	return friendData.IsOverLovers;
						}
					}
				}
			}
			return false;
		}
	}
	//友達情報取得ようプロパティ
	private int oldFriendCode;
	private FriendInfo cacheFriendData;
	private FriendInfo friendData
	{
		get
		{
			// Refetches when there is no cached friend or when GetChangedCountFriendPC differs
			// from the last value seen, so a missing friend is looked up again on every read.
			if(cacheFriendData.IsExist == false || oldFriendCode != HumanData.GetChangedCountFriendPC)
			{
				oldFriendCode = HumanData.GetChangedCountFriendPC;
				cacheFriendData = WorldData.PlayerData.FindFriend(data.AnimalId);
			}
			return cacheFriendData;
		}
	}
	//フレンドランク取得用プロパティ
	private FriendRank friendRank { get { return friendData.IsExist == false ? FriendRank.Unknown : friendData.Rank; } }
	//前回のフレンドランク
	private FriendRank prevFriendRank;

	//吹き出しセリフキュー
	private List<int> listSpeakQueue;
	//表示時間計算用タイマ
	private float timerSpeak;
	//最大表示時間
	private static readonly float limitTimeSpeak = 1f;
	#endregion
	//=========================================================================================







	
	//=========================================================================================
	//初期化
	#region 初期化
	//_______________初期化_______________
	public virtual void Initialize(AnimalData data)
	{
		//受け取り
		this.data = data;

		//プレイヤーの家族判定
		pcFamily = isPlayerFamily(data);

		//ネームプレート表示レベルに合わせてデプスをオーバーライドする
		int level = showLevel;
		// Depth is raised once, by ten per level: a good friend at level 5 gets +50 and draws
		// above an acquaintance at +30; later friendship changes do not alter it.
		foreach(UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			w.depth += level * 10;
		}



		//初期化
		initializeNamePlate();
		// Placed immediately, before the first Update.
		updatePosition();
		// Starts with the balloon hidden and no icon.
		initializeSpeechBaloon();
	}

	//プレイヤーの家族判定
	private static bool isPlayerFamily(AnimalData ad)
	{
		if(ad != null)
		{
			// The player is not counted as its own family; an Imu counts when its owner is the
			// player.
			if(ad.IsPlayer) return false;

			if(ad.IsHuman)	return WorldData.PlayerData.TestFamily(ad.GetHuman);
			else if(ad.IsImu)
			{
				ImuData im = ad.GetImu;
				if(im != null)
				{
					HumanData owner = im.GetOwner();
					if(owner != null && owner.IsPlayer) return true;
				}
			}
		}

		return false;
	}
	#endregion
	//=========================================================================================



	//背景を設定する
	public static void SetNamePlateBackGround(AnimalData ad, FriendRank rank, UISprite backGround, UISprite foreGround)
	{
		// Null data leaves both sprites unchanged.
		if(ad == null) return;

		AtlasImage back;
		AtlasImage fore;

		//プレイヤーだったら
		if(ad.IsPlayer)
		{
			// Player and family take precedence over friend rank.
			back = AtlasImage.NP_Self;
			fore = AtlasImage.NF_Self;
		}
		//家族だったら
		else if(isPlayerFamily(ad))
		{
			back = AtlasImage.NP_Family;
			fore = AtlasImage.NF_Family;
		}
		//その他
		else
		{
			switch(rank)
			{
				//嫌い
			case FriendRank.DontLike: 
				back = AtlasImage.NP_Repel;
				fore = AtlasImage.NF_Repel;
				break;
				//友
			case FriendRank.Friends: 
				back = AtlasImage.NP_Friend;
				fore = AtlasImage.NF_Friend;
				break;
				//イヤだけど好き
			case FriendRank.Disagreeable: 
				back = AtlasImage.NP_Pain;
				fore = AtlasImage.NF_Pain;
				break;
				//近くにいてほしい
			case FriendRank.GoodFriend: 
				back = AtlasImage.NP_Close;
				fore = AtlasImage.NF_Close;
				break;
				//ライバル
			case FriendRank.Rival: 
				back = AtlasImage.NP_Rival;
				fore = AtlasImage.NF_Rival;
				break;
				//親友
			case FriendRank.BestFriend: 
				back = AtlasImage.NP_Best;
				fore = AtlasImage.NF_Best;
				break;
				//恋人関係
			case FriendRank.FreshLover: 
			case FriendRank.HandLover:
			case FriendRank.KissLover: 
			case FriendRank.OldLover: 
				back = AtlasImage.NP_Lover;
				fore = AtlasImage.NF_Lover;
				break;
				//婚約関係
			case FriendRank.Fiance:
			case FriendRank.Husband:
				back = AtlasImage.NP_Fiance;
				fore = AtlasImage.NF_Fiance;
				break;
				//知人
			case FriendRank.Acquaintance: 
				back = AtlasImage.NP_Others;
				fore = AtlasImage.NF_Others;
				break;
				//よくわかんない
			case FriendRank.Unknown:
			default:
				// Unknown and unlisted ranks use NP_Others2 behind NF_Others.
				back = AtlasImage.NP_Others2;
				fore = AtlasImage.NF_Others;
				break;
			}
		}

		//後ろを設定する
		if(backGround != null) 
		{
			// Widths come from the atlas entry, so each sprite keeps its own size.
			backGround.spriteName = back.GetName();
			backGround.width = back.GetWidth();
		}
		//手前を設定する
		if(foreGround != null) 
		{
			foreGround.spriteName = fore.GetName();
			foreGround.width = fore.GetWidth();
		}
	}

	//ネームプレートの初期化
	private void initializeNamePlate()
	{ 
		if(NameLabel != null)					NameLabel.text = data.PlateName;

		if(MarkerIcon != null)					MarkerIcon.Initialize(data);

		updateNamePlate(true);
	}
	//_______________ネームプレート更新_______________
	protected virtual void updateNamePlate(bool isFirst)
	{
		// Evaluated once per call, so every step below sees the same answer.
		bool show = isShow;

		if(NamePlate != null)
		{
			NamePlate.SetActive(show);
			// Position is only tracked while the plate is shown, and since updatePosition also
			// drives updateSpeak, the speech queue only advances then too.
			if(show == true) updatePosition();
		}

		//ターゲット判定
		if(ForeGround != null && areaRoot.PlayerNamePlate != null)
		{
			//同じターゲットだったら
			if(show == true && areaRoot.PlayerNamePlate.TalkTarget == data.ViewObject)
			{
				// The highlight marks this plate as the current talk target of the player's own
				// plate.
				ForeGround.enabled = true;
			}

			else ForeGround.enabled = false;
		}

		//ランクが違ったら更新する
		if(isFirst == true || (show == true && prevFriendRank != friendRank))
		{
			// The background is set on the first call, and afterwards only when shown and the rank
			// has changed; a change made while hidden is applied when the plate reappears.
			prevFriendRank = friendRank;
			SetNamePlateBackGround(data, friendRank, BackGround, ForeGround);
		}
	}
	//ポジション更新
	protected bool updatePosition()
	{
		// Requires the animal to be in the currently loaded area, so plates of animals elsewhere
		// keep their last position.
		if(data != null && data.IsView && data.NowArea == WorldData.LoadCurrentAreaName)
		{
			Transform target = data.ViewObject.NamePlateTarget;

			if(target != null)
			{
				//ワールドポジション→ルートポジションに変換してローカル座標を補正
				transform.localPosition = Root.WorldToRootPosition(target.position, Root.MainCamera);
			}

			updateSpeak();

			return true;
		}
		return false;
	}
	//==========================================================================================







	//==========================================================================================
	//吹き出し
	#region 吹き出し
	//_______________スピーク処理_______________
	private void updateSpeak()
	{
		//タイマ減らし
		if(timerSpeak > 0)
		{
			// Counts down in frame time; while time remains, the current balloon stays.
			timerSpeak -= Time.deltaTime;
			if(timerSpeak > 0) return;

			//ストップした
			initializeSpeechBaloon();
		}
		
		//スピークキューが設定されていかつ一個以上はいっていたら
		if(listSpeakQueue != null && listSpeakQueue.Count > 0)
		{
			// Oldest message first, each shown for limitTimeSpeak (1 s). When a timer runs out,
			// the balloon is hidden and the next queued message appears in the same call, so two
			// queued IDs show for about 2 s in total.
			showSpeechBaloon(listSpeakQueue[0]);
			listSpeakQueue.RemoveAt(0);

			//タイマ起動
			timerSpeak = limitTimeSpeak;
		}
	}
	public void AddSpeakMessage(int talkId)
	{
		//テスト
		if(Data.IsPlayer) Debug.LogError("AddSpeakMessage" + talkId);


		// The queue is created lazily on the first message.
		if(listSpeakQueue == null) listSpeakQueue = new List<int>();
		listSpeakQueue.Add(talkId);
	}
	#endregion
	//==========================================================================================





	//==========================================================================================
	//クリックイベント
	#region クリックイベント
	//_______________ネームプレートを叩いた時_______________
	public void NamePlateButtonClick()
	{
		playSE("se_ok");

		// Hail is only called when a view object exists.
		if(data.IsView) data.ViewObject.Hail();
	}
	#endregion
	//==========================================================================================






	//==========================================================================================
	//吹き出し
	#region 吹き出し
	public UISprite SpeechBaloon;	//スピーチバルーンスプライト
	private int baloonIconId;

	private void initializeSpeechBaloon()
	{
		//現在のアイコンIDをクリア保存
		baloonIconId = 0;

		if(SpeechBaloon != null)		SpeechBaloon.gameObject.SetActive(false);
	}
	private void showSpeechBaloon(int talkId)
	{
		// IDs of zero or less leave the balloon hidden, though updateSpeak still waits out the
		// timer.
		if(talkId > 0)
		{
			baloonIconId = TalkData.HeadIconID(talkId);

			if(SpeechBaloon != null)
			{
				SpeechBaloon.gameObject.SetActive(true);

				//アイコンをとる
				AtlasImage img = (AtlasImage)AtlasImage.speech_baloon + baloonIconId;

				//範囲内に収める
				img = (AtlasImage)UnityUtility.Range((int)AtlasImage.speech_baloon, (int)AtlasImage.speech_emo13, (int)img);

				// The head icon ID is an offset from speech_baloon and is kept within
				// speech_baloon to speech_emo13, so an out-of-range ID shows a boundary icon
				// rather than an unrelated sprite.
				SpeechBaloon.spriteName = img.GetName();
			}
		}
	}
	#endregion
	//==========================================================================================
}
