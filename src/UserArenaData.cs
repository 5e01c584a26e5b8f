using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
using System;
using System.Collections.Generic;

/**
@brief	アリーナランキング
*/
public class UserArenaData
{
	//
	public enum StatusArena	: int
	{
		Unknown	= 0,
		Entry,	// エントリー選択中
		Start,	// アリーナ開始中
		Next,	// 次のバトルへ
		Wait,	// 準備中・スタンバイ
		Lose,	// 敗退
	}

	public enum kindCom
	{
		init = 0,	// 初期化依頼
		entry,	// エントリー依頼
		pay,	// エントリー料金支払
		lose,	// 敗北依頼
		win,	// 勝利依頼
		next,	// 次進行依頼
		abort,	// 辞退依頼
	}

	//
	public delegate void CallbackSuccess();
	public delegate void CallbackFailed();

	/**
	 一人のキャラクターの自分のペットと相手のペットを参照します。
	*/
	public UserArenaData(uint eventId, CallbackSuccess cbOK = null, CallbackFailed cbNG = null)
	{
		myId = WorldData.MyAccountNumber;
		enemyId = 0;
		userCBok = new Dictionary<kindCom, CallbackSuccess>();
		userCBng = new Dictionary<kindCom, CallbackFailed>();
		reqHttp = null;
		status = StatusArena.Unknown;

		startInitialLoad(eventId, cbOK, cbNG,	0, 0, 0, 0, 0);
	}

	/// <summary>
	/// アイテムに追加する。
	/// </summary>
	protected UserArenaData(
		int ticket, int preferential, int complimentary, int annihilation, int experience
		)
	{
		myId = WorldData.MyAccountNumber;
		enemyId = 0;
		userCBok = new Dictionary<kindCom, CallbackSuccess>();
		userCBng = new Dictionary<kindCom, CallbackFailed>();
		reqHttp = null;
		status = StatusArena.Unknown;

		startInitialLoad(0, null, null, ticket, preferential, complimentary, annihilation, experience);
	}

	protected UserArenaData()
	{
		myId = WorldData.MyAccountNumber;
		enemyId = 0;
		userCBok = new Dictionary<kindCom, CallbackSuccess>();
		userCBng = new Dictionary<kindCom, CallbackFailed>();
		reqHttp = null;
		status = StatusArena.Unknown;

		Dictionary<string, string> param = new Dictionary<string, string>();
		param[keyCmd] = kindCom.init.ToString();
		param[keyEventId] = "0";
		param["pvp_cancel"] = "true";	// これ専用
		beginCom(StatusArena.Unknown, kindCom.init, null, null, param);
	}

	// チケット数を取得
	public static int CountTickets	{
		get
		{
			return countTickets;
		}
	}

	// 消費チケット数を取得
	public int UsedTicketCount		{
		get
		{
			return usedTickets;
		}
	}

	// 優遇券・招待券の倍率ボーナスを取得
	public float BoostValue	{
		get
		{
			if( usedComplimentary > 0 ) {
				return 3;
			}
			if( usedPreferential > 0 ) {
				return 2;
			}
			return 1;
		}
	}

	// 優遇券2の残数
	public static int CountExperience {
		get
		{
			return countExperience;
		}
	}

	/// <summary>
	/// 無料チケット数
	/// </summary>
	public static int CountAnnihilation
	{
		get
		{
			return countAnnihilation;
		}

	}

	/// <summary>
	/// 優待券チケット数
	/// </summary>
	public static int CountPreferential {
		get
		{
			return countPreferential;
		}
	}

	// 優遇券・招待券の消費枚数を取得
	public int UsedPreferentialCount{
		get
		{
			return usedPreferential;
		}
	}

	/// <summary>
	/// 招待券チケット数
	/// </summary>
	public static int CountComplimentary
	{
		get
		{
			return countComplimentary;
		}
	}

	/// <summary>
	/// 優待チケットの消費枚数を取得
	/// </summary>
	public int UsedComplimentaryCount{
		get
		{
			return usedComplimentary;
		}
	}
	
	/// <summary>
	/// 撃破まで得たポイント
	/// </summary>
	public int CurrentScore		{
		get
		{
			return tmpPoint;
		}
	}

	/// <summary>
	/// バトルした回数
	/// </summary>
	public int CountBattles		{
		get
		{
			return countBattles;
		}
	}

	/// <summary>
	/// 現在の状態
	/// </summary>
	public StatusArena Status {
		get
		{
			return IsEnable ? status : StatusArena.Wait;
		}
	}

	/// <summary>
	/// 連勝ボーナステーブル
	/// </summary>
	public List<int> WinBonusList {
		get
		{
			return winBonus;
		}
	}

	/// <summary>
	/// 連勝数に応じたボーナス
	/// </summary>
	public int WinBonus(int winCount)
	{
		if( winBonus != null && winBonus.Count > 0 ) {
			return winBonus[UnityUtility.Range(0, winBonus.Count-1, winCount-1)];
		}
		return 0;
	}

	/// <summary>
	/// エラー発生？
	/// </summary>
	public bool IsError {
		get
		{
			if( reqHttp != null ) {
				return reqHttp.Condition == HttpRequest.ReqCondition.Error;
			}
			return false;
		}
	}

	/// <summary>
	/// 通信中？
	/// </summary>
	public bool IsConnection {
		get
		{
			if( reqHttp != null ) {
				return reqHttp.Condition == HttpRequest.ReqCondition.Wait;
			}
			return false;
		}
	}

	/// <summary>
	/// まだ使える状態？
	/// </summary>
	public bool IsEnable {
		get
		{
			return ! IsConnection;
		}
	}
	
	// 自分の名前を取得
	public string MyName()			{
		if( myId != 0 && myArena != null ) {
			return myArena.Fullname;
		}
		return null;
	}
	// 自分のスピードを取得
	public int MySpeed()			{
		if( myId != 0 && myArena != null ) {
			return myArena.GetParam(AnimalData.ParamCode.Agility);
		}
		return 0;
	}
	// 自分のスタミナを取得
	public int MyStamina()			{
		if( myId != 0 && myArena != null ) {
			return myArena.GetParam(AnimalData.ParamCode.Strength);
		}
		return 0;
	}
	// 自分の根性を取得
	public int MySpirit()			{
		if( myId != 0 && myArena != null ) {
			return myArena.GetParam(AnimalData.ParamCode.Spirit);
		}
		return 0;
	}
	// 自分の衣装を取得
	public uint MyCostume()			{
		if( myId != 0 && myArena != null ) {
			return myArena.CostumeId;
		}
		return 0;
	}
	// 自分の年齢を取得
	public int MyAge()				{
		if( myId != 0 && myArena != null ) {
			return myArena.Age;
		}
		return 0;
	}
	// 自分の性別を取得
	public ProfileData.SexCode MySex()			{
		if( myId != 0 && myArena != null ) {
			return myArena.Sex;
		}
		return ProfileData.SexCode.Unknown;
	}
	// 自分のアクセサリーを取得
	public AccessoryData MyAccessory()	{
		if( myId != 0 && myArena != null ) {
			return myArena.GetAccessoryData();
		}
		return null;
	}
	// 自分の武器を取得
	public WeaponData MyWeapon()	{
		if( myId != 0 && myArena != null ) {
			return myArena.GetWeapon();
		}
		return WeaponData.None;
	}
	// 自分のスキルを取得
	public SkillData MySkill(SkillSlot slot)	{
		if( myId != 0 && myArena != null ) {
			return myArena.GetSkill(slot);
		}
		return SkillData.None;
	}
	// 自分の顔色を取得
	public AppearanceData MyFace()		{
		if( myId != 0 && myArena != null ) {
			return myArena.GetAppearanceData();
		}
		return null;
	}
	// 自分の総合評価を取得
	public int MyPower()			{
		if( myId != 0 && myArena != null ) {
			return myArena.PowerPoint;
		}
		return 0;
	}
	/// <summary>
	/// 自分のイベント時のPvP時勝利メッセージを取得
	/// </summary>
	public string MyWinMessage(){
		if( myId != 0 && myArena != null ) {
			return myArena.WinMessage;
		}
		return null;
	}
	/// <summary>
	/// 自分の自分の限界突破状態を取得
	/// </summary>
	public EnchantData MyEnchantData() {
		if (myId != 0 && myArena != null) {
			return myArena.GetEnchantData();
		}
		return null;
	}
	
	// 敵のIDを取得
	public uint EnemyId()			{
		if( enemyId != 0 && youArena != null ) {
			return youArena.Who;
		}
		return 0;
	}
	// 敵の名前を取得
	public string EnemyName()		{
		if( enemyId != 0 && youArena != null ) {
			return youArena.Fullname;
		}
		return null;
	}
	// 敵のスピードを取得
	public int EnemySpeed()			{
		if( enemyId != 0 && youArena != null ) {
			return youArena.GetParam(AnimalData.ParamCode.Agility);
		}
		return 0;
	}
	// 敵のスタミナを取得
	public int EnemyStamina()		{
		if( enemyId != 0 && youArena != null ) {
			return youArena.GetParam(AnimalData.ParamCode.Strength);
		}
		return 0;
	}
	// 敵の根性を取得
	public int EnemySpirit()		{
		if( enemyId != 0 && youArena != null ) {
			return youArena.GetParam(AnimalData.ParamCode.Spirit);
		}
		return 0;
	}
	// 敵の衣装を取得
	public uint EnemyCostume()		{
		if( enemyId != 0 && youArena != null ) {
			return youArena.CostumeId;
		}
		return 0;
	}
	// 敵の年齢を取得
	public int EnemyAge()			{
		if( enemyId != 0 && youArena != null ) {
			return youArena.Age;
		}
		return 0;
	}
	// 敵の性別を取得
	public ProfileData.SexCode EnemySex()		{
		if( enemyId != 0 && youArena != null ) {
			return youArena.Sex;
		}
		return ProfileData.SexCode.Unknown;
	}
	// 相手のアクセサリーを取得
	public AccessoryData EnemyAccessory()	{
		if( enemyId != 0 && youArena != null ) {
			return youArena.GetAccessoryData();
		}
		return null;
	}
	// 相手の武器を取得
	public WeaponData EnemyWeapon()	{
		if( enemyId != 0 && youArena != null ) {
			return youArena.GetWeapon();
		}
		return WeaponData.None;
	}
	// 相手のスキルを取得
	public SkillData EnemySkill(SkillSlot slot)	{
		if( enemyId != 0 && youArena != null ) {
			return youArena.GetSkill(slot);
		}
		return SkillData.None;
	}
	// 相手の顔色を取得
	public AppearanceData EnemyFace()		{
		if( enemyId != 0 && youArena != null ) {
			return youArena.GetAppearanceData();
		}
		return null;
	}
	// 相手の総合評価を取得
	public int EnemyPower()		{
		if( enemyId != 0 && youArena != null ) {
			return youArena.PowerPoint;
		}
		return 0;
	}
	// 相手の職業を取得
	public JobTitle EnemyJob()		{
		if( enemyId != 0 && youArena != null ) {
			return youArena.Job();
		}
		return null;
	}
	/// <summary>
	/// 相手の限界突破状態を取得
	/// </summary>
	public EnchantData EnemyEnchantData()
	{
		if (enemyId != 0 && youArena != null) {
			return youArena.GetEnchantData();
		}
		return null;
	}
	//
	private HumanData scanEnemyHumanData()
	{
		foreach( var data in WorldData.DictAnimals.Values ) {
			if( data.IsHuman && data.IsEnemyPvP ) {
				return data.GetHuman;
			}
		}
		return null;
	}
	/**
	 */
	public void FinishdEnemy()
	{
		WorldData.FinishdAllEnemyPvP();
	}
	// 相手の保護者をデータを取得
	public HumanData EnemyHumanData()
	{
		if( enemyId != 0 && youArena != null ) {
			HumanData selfHum = WorldData.PlayerData;
			if( selfHum != null && selfHum.HomeArea.IsEnable() ) {
				// アバターを作る
				ProfileData.SexCode sex = EnemySex();
				if( sex != ProfileData.SexCode.Unknown ) {
					if( cacheEnemy != null ) {
						return cacheEnemy;
					}
					// 色々集める
					string der = EnemyName();
					string sep = SystemTextExt.GetText(SystemText.NameSeparator);
					string[] ders = der.Split(sep[0]);
					string pn, fn;
					if( ders.Length >= 2 ) {
						if( ders.Length > 2 ) {
							{
								List<string> lst = new List<string>(ders);
								bool next;
								do {
									next = false;
									for( int i = 0; i < lst.Count-1; i++ ) {
										if( lst[i].Length == 0 
										&&	lst[i+1].Length == 0 ) {
											lst[i] = sep;
											lst.RemoveAt(i+1);
											next = true;
											break;
										}
									}
								} while( next );
								// 先頭から二つ
								System.Text.StringBuilder pnSb = new System.Text.StringBuilder();
								System.Text.StringBuilder fnSb = new System.Text.StringBuilder();
								int index = 0;
								while( lst.Count > 0 ) {
									if( index % 2 == 0 ) {
										string v = lst[0];
										lst.RemoveAt(0);
										if( pnSb.Length != 0 || index != 0 ) {
											pnSb.Append(sep);
										}
										if( ! string.IsNullOrEmpty(v) ) {
											pnSb.Append(v);
										}
									} else {
										string v = lst[lst.Count-1];
										lst.RemoveAt(lst.Count-1);
										if( fnSb.Length != 0 || index != 1 ) {
											fnSb.Insert(0, sep);
										}
										if( ! string.IsNullOrEmpty(v) ) {
											fnSb.Insert(0, v);
										}
									}
									index++;
								}
								if( pnSb.Length == 0 ) {
									pnSb.Append(sep);
								}
								if( fnSb.Length == 0 ) {
									fnSb.Append(sep);
								}
								pn = pnSb.ToString();
								fn = fnSb.ToString();
							}
						} else {
							pn = ders[0];
							fn = ders[1];
						}
					} else if( ders.Length > 0 ) {
						pn = ders[0];
						fn = string.Empty;
					} else {
						return null;
					}
					int age = EnemyAge();
					AppearanceData face = EnemyFace();
					HumanData hum = scanEnemyHumanData();
					if( hum == null ) {
						hum = new HumanData(pn, fn,
							WorldData.SaveData.Today,
							sex, age, face,
							(PersonalityData)null,
							selfHum.HomeArea,	// 選択している村かPlayerと同じ、どちらでも
							(NativeAbility)null
							);
					}
					if( hum != null ) {
						hum.RecycleEnemyPvP(sex, age, selfHum.HomeArea, pn, face);
						hum.Profile.CurFamilyData.Name = fn;
						hum.ChangeToEnemyPvP(this);
						WorldData.AddAnimal(hum);
						WorldData.Companys.AddListHuman(hum);
						// 初期位置を代入
						hum.InitNowArea(AreaName.area_pvp_arena);
						cacheEnemy = hum;
						return hum;
					}
				}
			}
		}
		return null;
	}
	// イベント時のPvPの場合の敵が設定した勝利メッセージを取得
	public string EnemyWinMessage()
	{
		if( enemyId != 0 && youArena != null ) {
			return youArena.WinMessage;
		}
		return null;
	}

	//--------------------------------------------------------
	// 冒険者イベントを始める前の最低限の情報を取ってくる（サーバの）
	private bool startInitialLoad(uint eventId, 
		CallbackSuccess cbOK, CallbackFailed cbNG,
		int ticket, int preferential, int complimentary,int annihilation, int experience
		)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param[keyCmd] = kindCom.init.ToString();
		param[keyEventId] = eventId.ToString();
		if (ticket > 0) {
			param["buy_ticket"] = ticket.ToString();
		}
		if (complimentary > 0) {
			param["add_complimentary"] = complimentary.ToString();
		}
		if (preferential > 0) {
			param["add_preferential"] = preferential.ToString();
		}
		if (annihilation != 0) {
			param["add_killyou"] = annihilation.ToString();
		}
		if (experience > 0) {
			param["add_experience"] = experience.ToString();
		}
		return beginCom(StatusArena.Unknown, kindCom.init, cbOK, cbNG, param);
	}

	// アリーナに参加する（サーバの）
	public bool StartEntry(
		uint eventId, UserArenaPlayer pvpPc, CallbackSuccess cbOK = null, CallbackFailed cbNG = null
		)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param[keyCmd] = kindCom.entry.ToString();
		param[keyMyData] = MiniJSON.Json.Serialize(pvpPc.ToJson());
		param[keyEventId] = eventId.ToString();
		return beginCom(StatusArena.Unknown, kindCom.entry, cbOK, cbNG, param);
	}

	// アリーナに参加に対しての各種券で支払をする
	public bool StartPay(
		uint eventId, int count, CallbackSuccess cbOK, CallbackFailed cbNG,
		int complimentary, int preferential,
		int experience = 0
		)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param[keyCmd] = kindCom.pay.ToString();
		param["use_ticket"] = count.ToString();
		param["use_complimentary"] = complimentary.ToString();
		param["use_preferential"] = preferential.ToString();
		param[keyUseExperience] = experience.ToString();
		param[keyEventId] = eventId.ToString();
		return beginCom(StatusArena.Entry, kindCom.pay, cbOK, cbNG, param);
	}

	// 敗北した事を伝える（サーバの）
	public bool StartLose(uint eventId, CallbackSuccess cbOK = null, CallbackFailed cbNG = null)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param[keyCmd] = kindCom.lose.ToString();
		param[keyEventId] = eventId.ToString();
		return beginCom(StatusArena.Start, kindCom.lose, cbOK, cbNG, param);
	}

	// 勝利した事を伝える（サーバの）
	public bool StartWin(uint eventId, CallbackSuccess cbOK = null, CallbackFailed cbNG = null)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param[keyCmd] = kindCom.win.ToString();
		param[keyEventId] = eventId.ToString();
		return beginCom(StatusArena.Start, kindCom.win, cbOK, cbNG, param);
	}

	// 次を進む事を伝える（サーバの）
	public bool StartNext(uint eventId, CallbackSuccess cbOK = null, CallbackFailed cbNG = null)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param[keyCmd] = kindCom.next.ToString();
		param[keyEventId] = eventId.ToString();
		return beginCom(StatusArena.Next, kindCom.next, cbOK, cbNG, param);
	}

	// 辞退する事を伝える（サーバの）
	public bool StartAbort(uint eventId, CallbackSuccess cbOK = null, CallbackFailed cbNG = null)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param[keyCmd] = kindCom.abort.ToString();
		param[keyEventId] = eventId.ToString();
		StatusArena cur = Status;
		switch( cur ) {
		case StatusArena.Entry:
		case StatusArena.Next:
			return beginCom(cur, kindCom.abort, cbOK, cbNG, param);
		}
		return false;
	}

	// コマンド毎に、同じ形式で通信させる
	private bool beginCom(
		StatusArena need, kindCom next, CallbackSuccess cbOK, CallbackFailed cbNG, Dictionary<string, string> arg
		)
	{
		if (!IsConnection && Status == need) {
			communication = next;
			cleanCB();
			if (cbOK != null) {
				userCBok[next] = cbOK;
			}
			if (cbNG != null) {
				userCBng[next] = cbNG;
			}
			reqHttp = new PvpArenaRequest(arg,
				new HttpRequest.SuccessDelegate(onFinishedLoad),
				new HttpRequest.ErrorDelegate(onErrorLoad),
				10
				);
			return true;
		}
		if (cbNG != null) {
			cbNG.Invoke();
		}
		return false;
	}

	// 受け取った情報から未設定の値を更新する
	private bool intResponse(Dictionary<string, object> res, string key, ref int outVal)
	{
		if( res.ContainsKey(key) ) {
			string sVal = (string)res[key];
			if( ! string.IsNullOrEmpty(sVal) ) {
				int orig = outVal;
				outVal = int.Parse(sVal);
				return orig != outVal;
			}
		}
		return false;
	}

	// サーバ情報アクセスに成功した時
	private void onFinishedLoad(HttpRequest req)
	{
		if( req.Response != null ) {

			if( req.Response.ContainsKey(keyMyData) ) {
				myArena = new UserArenaPlayer((Dictionary<string, object>)req.Response[keyMyData]);
			}
			if( req.Response.ContainsKey(keyEnemyData) ) {
				youArena = new UserArenaPlayer((Dictionary<string, object>)req.Response[keyEnemyData]);
				enemyId = youArena.Who;
				cacheEnemy = null;
			} else if( req.Response.ContainsKey(keyEnemyId) && ! string.IsNullOrEmpty((string)req.Response[keyEnemyId]) ) {
				enemyId = uint.Parse((string)req.Response[keyEnemyId]);
			}

			if(   intResponse(req.Response, keyTicketLeft, ref countTickets) ) {
				//ユーザの情報を書き換える（チケット）
				if (WorldData.PlayerData != null) {
					WorldData.PlayerData.RefreshBagCache(false);
				}
			}
			if(   intResponse(req.Response, "use_ticket", ref usedTickets) ) {
			}
			if(   intResponse(req.Response, keyComplimentaryLeft, ref countComplimentary) ) {
				//ユーザの情報を書き換える（チケット）
				if (WorldData.PlayerData != null) {
					WorldData.PlayerData.RefreshBagCache(false);
				}
			}
			if(   intResponse(req.Response, "use_complimentary", ref usedComplimentary) ) {
			}
			if(   intResponse(req.Response, keyPreferentialLeft, ref countPreferential) ) {
				//ユーザの情報を書き換える(優待チケット)
				if (WorldData.PlayerData != null) {
					WorldData.PlayerData.RefreshBagCache(false);
				}
			}
			if(   intResponse(req.Response, "use_preferential", ref usedPreferential) ) {
			}
			if(   intResponse(req.Response, keyAnnihilationLeft, ref countAnnihilation) ) {
				//ユーザの情報を書き換える（絶滅ボーナス）
				if (WorldData.PlayerData != null) {
					WorldData.PlayerData.RefreshBagCache(false);
				}
			}
			if(   intResponse(req.Response, keyExperienceLeft, ref countExperience) ) {
				//ユーザの情報を書き換える（優遇券２）
				if (WorldData.PlayerData != null) {
					WorldData.PlayerData.RefreshBagCache(false);
				}
			}
			if(   intResponse(req.Response, keyPoint, ref tmpPoint) )	{
			}
			if(   intResponse(req.Response, keyCount, ref countBattles) ) {
			}

			if( req.Response.ContainsKey(keyStatus) ) {
				status = EnumUtility.Parse<StatusArena>((string)req.Response[keyStatus]);
			}
			if( winBonus == null || winBonus.Count == 0 )	{
				if( req.Response.ContainsKey(keyBonus) ) {
					Dictionary<string, object> res = (Dictionary<string, object>)req.Response[keyBonus];
					List<int> lst = new List<int>();
					foreach( var row in res ) {
						if( ! string.IsNullOrEmpty((string)row.Value) ) {
							lst.Add(int.Parse((string)row.Value));
						}
					}
					lst.Sort(delegate (int x, int y) {
						return x - y;
					});

					winBonus = lst;
				}
			}
		}
		if( userCBok.ContainsKey(communication) ) {
			CallbackSuccess cb = userCBok[communication];
			if( cb != null ) {
				cb.Invoke();
			}
		}
		cleanCB();
	}

	// サーバ情報アクセスに失敗した時
	private void onErrorLoad(HttpRequest req)
	{
		if( userCBng.ContainsKey(communication) ) {
			CallbackFailed cb = userCBng[communication];
			if( cb != null ) {
				cb.Invoke();
			}
		}
		cleanCB();
	}

	private void cleanCB()
	{
		if( userCBok.ContainsKey(communication) ) {
			userCBok.Remove(communication);
		}
		if( userCBng.ContainsKey(communication) ) {
			userCBng.Remove(communication);
		}
	}

	/// <summary>
	/// アイテムに追加する。
	/// </summary>
	/// <param name="count">Count.</param>
	public static void AddTicket(int count){
		UserArenaData data = new UserArenaData(count, 0, 0, 0, 0);
		data.addTickets(count);
	}
	
	/// <summary>
	/// アイテムに追加する。
	/// </summary>
	/// <param name="count">Count.</param>
	public static void AddComplimentary(int count){
		UserArenaData data = new UserArenaData(0, 0, count, 0, 0);
		data.addComplimentary(count);
	}
	
	/// <summary>
	/// アイテムに追加する。
	/// </summary>
	/// <param name="count">Count.</param>
	public static void AddPreferential(int count){
		UserArenaData data = new UserArenaData(0, count, 0, 0, 0);
		data.addPreferential(count);
	}

	/// <summary>
	/// アイテムに追加する。
	/// </summary>
	/// <param name="count">Count.</param>
	public static void AddAnnihilation(int count){
		UserArenaData data = new UserArenaData(0, 0, 0, count, 0);
		data.addAnnihilation(count);
	}

	/// <summary>
	/// アイテムに追加する。
	/// </summary>
	/// <param name="count">Count.</param>
	public static void AddFreeExperienceTicket(int count){
		UserArenaData data = new UserArenaData(0, 0, 0, 0, count);
		data.addExperience(count);
	}

	protected bool addTickets(int count)
	{
		if (WorldData.PlayerData != null) {
			WorldData.PlayerData.RefreshBagCache(false);
		}
		return true;
	}

	protected bool addComplimentary(int count)
	{
		if (WorldData.PlayerData != null) {
			WorldData.PlayerData.RefreshBagCache(false);
		}
		return true;
	}
	
	protected bool addPreferential(int count)
	{
		if (WorldData.PlayerData != null) {
			WorldData.PlayerData.RefreshBagCache(false);
		}
		return true;
	}

	protected bool addAnnihilation(int count)
	{
		if (WorldData.PlayerData != null) {
			WorldData.PlayerData.RefreshBagCache(false);
		}
		return true;
	}

	protected bool addExperience(int count)
	{
		if (WorldData.PlayerData != null) {
			WorldData.PlayerData.RefreshBagCache(false);
		}
		return true;
	}
	
	public static void CancelPVP()
	{
		UserArenaData data = new UserArenaData();
		data.cancelPvP();
	}

	protected bool cancelPvP()
	{
		return true;
	}


	//
	public class UserArenaPlayer
	{
		//
		public UserArenaPlayer(HumanData pc, string win = null){
			who = WorldData.MyAccountNumber;
			if( pc != null ) {
				name = pc.FullName;
				speed = pc.GetParam(AnimalData.ParamCode.Agility).Now;
				stamina = pc.GetParam(AnimalData.ParamCode.Strength).Now;
				spirit = pc.GetParam(AnimalData.ParamCode.Spirit).Now;
				costumeId = pc.CurrentCostumeItemId;
				if( costumeId == 0 ) {
					// 商品5054専用の、戦闘用衣装情報を得るために必要
					costumeId = findCostumeItemId(pc.CostumeData.DefaultCostumeId((AnimalData)pc));
				}
				age = pc.Age;
				sex = pc.Sex;
				accessoryGlass = pc.GetCurrentAccessory(AccessoryType.Glass);
				accessoryShoulder = pc.GetCurrentAccessory(AccessoryType.Shoulder);
				accessoryHead = pc.GetCurrentAccessory(AccessoryType.Head);
				accessoryHip = pc.GetCurrentAccessory(AccessoryType.Hip);
				equipWeapon = new WeaponData(pc.Weapon.JsonValue);
				equipSkill = new Dictionary<SkillSlot, SkillData>();
				foreach( var s2v in keySkills ) {
					equipSkill[s2v.Value] = pc.GetActiveSkill(s2v.Value);
				}
				powerPoint = CalcPowerPoint(pc);
				job = new JobTitle(pc.JobTitle);
				face = new AppearanceData(pc.Appearance);
				msgWin = win;
				enchantData = new EnchantData(pc.Enchant);
			}
		}

		public UserArenaPlayer(SaveInfo.SlotPC slot, string win = null){
			who = WorldData.MyAccountNumber;
			if( slot != null ) {
				name = slot.Prof.FullName;
				speed = slot.GetParam(AnimalData.ParamCode.Agility).Now;
				stamina = slot.GetParam(AnimalData.ParamCode.Strength).Now;
				spirit = slot.GetParam(AnimalData.ParamCode.Spirit).Now;
				costumeId = slot.CostumeItemId;
				if( costumeId == 0 ) {
					// 商品5054専用の、戦闘用衣装情報を得るために必要
					costumeId = findCostumeItemId(slot.Costume.DefaultCostumeId(slot));
				}
				age = slot.Prof.Age;
				sex = slot.Prof.Sex;
				accessoryGlass = slot.Accessory.GetCurrentEquip(AccessoryType.Glass);
				accessoryShoulder = slot.Accessory.GetCurrentEquip(AccessoryType.Shoulder);
				accessoryHead = slot.Accessory.GetCurrentEquip(AccessoryType.Head);
				accessoryHip = slot.Accessory.GetCurrentEquip(AccessoryType.Hip);
				HumanData pc = WorldData.PlayerData;
				if( pc != null ) {
					equipWeapon = new WeaponData(pc.Weapon.JsonValue);
					equipSkill = new Dictionary<SkillSlot, SkillData>();
					foreach( var s2v in keySkills ) {
						equipSkill[s2v.Value] = pc.GetActiveSkill(s2v.Value);
					}
					powerPoint = CalcPowerPoint(pc);
				} else {
					equipWeapon = WeaponData.None;
					equipSkill = null;
					powerPoint = 0;
				}
				job = new JobTitle(slot.Job);
				face = new AppearanceData(slot.Appearance);
				msgWin = win;
				enchantData = new EnchantData(slot.Enchant);
			}
		}

		//
		public UserArenaPlayer(Dictionary<string, object> json){

			who = uint.Parse((string)json["who"]);
			name = (string)json["name"];
			speed = int.Parse((string)json["speed"]);
			stamina = int.Parse((string)json["stamina"]);
			spirit = int.Parse((string)json["spirit"]);
			powerPoint = int.Parse((string)json["power"]);
			costumeId = uint.Parse((string)json["costume"]);
			age = int.Parse((string)json["age"]);
			sex = EnumUtility.Parse<ProfileData.SexCode>((string)json["sex"]);
			accessoryGlass = uint.Parse((string)json["glass"]);
			accessoryShoulder = uint.Parse((string)json["shoulder"]);
			accessoryHead = 0;
			if( json.ContainsKey("head") ) {
				string accVal = (string)json["head"];
				if( ! string.IsNullOrEmpty(accVal) ) {
					accessoryHead = uint.Parse(accVal);
				}
			}
			accessoryHip = 0;
			if( json.ContainsKey("hip") ) {
				string accVal = (string)json["hip"];
				if( ! string.IsNullOrEmpty(accVal) ) {
					accessoryHip = uint.Parse(accVal);
				}
			}
			equipWeapon = WeaponData.None;
			if( json.ContainsKey("weapon") ) {
				string jsonVal = (string)json["weapon"];
				if( ! string.IsNullOrEmpty(jsonVal) ) {
					var isJson = MiniJSON.Json.Deserialize(jsonVal) as Dictionary<string, object>;
					if( isJson != null && isJson.Count > 2 ) {
						equipWeapon = new WeaponData(isJson);
					}
				}
			}
			equipSkill = new Dictionary<SkillSlot, SkillData>();
			foreach( var s2v in keySkills ) {
				if( json.ContainsKey(s2v.Key) ) {
					string jsonVal = (string)json[s2v.Key];
					if( ! string.IsNullOrEmpty(jsonVal) && jsonVal.Length > 2 ) {
						var isJson = MiniJSON.Json.Deserialize(jsonVal) as Dictionary<string, object>;
						equipSkill[s2v.Value] = new SkillData(isJson);
					}
				}
			}
			job = new JobTitle();
			{
				string strJob = (string)json["job"];
				if( ! string.IsNullOrEmpty(strJob) ) {
					job.FromStringForLoadPVP(strJob);
				}
			}

			{
				string dataFace = (string)json["face"];
				if(! string.IsNullOrEmpty(dataFace) ) {
					face = new AppearanceData(dataFace);
				}
			}

			// イベント時のPvPで勝利したときのメッセージ
			if (json.ContainsKey("msg_win")) {
				string msg = (string)json["msg_win"];
				if (!string.IsNullOrEmpty(msg)) {
					msgWin = msg;
				}
			}

			string dataEnchant = json.ContainsKey("enchant") ? (string)json["enchant"] : null;
			if (!string.IsNullOrEmpty(dataEnchant) && dataEnchant.Length > 2) {
				enchantData = new EnchantData(dataEnchant);
			} else {
				enchantData = null;
			}
		}

		//
		private static Dictionary<string, SkillSlot> keySkills
			= new Dictionary<string, SkillSlot>() {
				{"skill1", SkillSlot.Skill_1},
				{"skill2", SkillSlot.Skill_2},
				{"skill3", SkillSlot.Skill_3},
				{"skill4", SkillSlot.Skill_4},
				{"skill5", SkillSlot.Skill_5},
				{"skillsp", SkillSlot.SpSkill},
			};

		//	
		public uint Who				{
			get
			{
				return who;
			}
		}
		
		//	
		public string Fullname		{
			get
			{
				return name;
			}
		}
	
		/// <summary>
		/// パラメータを取得
		/// </summary>
		public int GetParam(AnimalData.ParamCode code){
			switch(code){
			case AnimalData.ParamCode.Agility:
				return speed;
			case AnimalData.ParamCode.Strength:
				return stamina;
			case AnimalData.ParamCode.Spirit:
				return spirit;
			}
			return 0;
		}

		//	
		public int PowerPoint		{
			get
			{
				return powerPoint;
			}
		}
	
		//	
		public uint CostumeId			{
			get
			{
				return costumeId;
			}
		}

		public CostumeData GetCostumeData(){
			return new CostumeData(costumeId);
		}

		public int Age				{
			get
			{
				return age;
			}
		}
		
		public ProfileData.SexCode Sex				{
			get
			{
				return sex;
			}
		}
		
		public AccessoryData GetAccessoryData(){
			AccessoryData accessory=new AccessoryData();
			accessory.SetEquip(AccessoryType.Glass,accessoryGlass);
			accessory.SetEquip(AccessoryType.Shoulder,accessoryShoulder);
			accessory.SetEquip(AccessoryType.Head,accessoryHead);
			accessory.SetEquip(AccessoryType.Hip,accessoryHip);
			
			return accessory;
		}
		
		public WeaponData GetWeapon(){
			return equipWeapon;
		}
		
		public SkillData GetSkill(SkillSlot slot){
			var result = SkillData.None;
			if( equipSkill != null && equipSkill.ContainsKey(slot) ) {
				result = equipSkill[slot];
			}
			return result;
		}

		public JobTitle Job(){
			return job;
		}

		public AppearanceData GetAppearanceData(){
			return face;
		}

		/// <summary>
		/// 限界突破情報を取得
		/// </summary>
		/// <returns></returns>
		public EnchantData GetEnchantData() {
			return enchantData;
		}

		/// <summary>
		/// 勝利時のメッセージを取得
		/// </summary>
		public string WinMessage {
			get {
				return msgWin;
			}
		}
		
		/// <summary>
		/// 実際に使用する衣装IDに変換する
		/// </summary>
		private uint findCostumeItemId(uint cosId)
		{
			if (cosId != 0) {
				int idx = Master.Item.FindIndex(delegate(MasterItem cur) {
					if (cur.IsCostume) {
						if (cur.EffectValue == (float)cosId || cur.EffectValue2 == (float)cosId) {
							return true;
						}
					}
					return false;
				});
				if (idx >= 0) {
					return Master.Item[idx].Id;
				}
			}
			return 0;
		}

		private static int getSkillRarityPoint(SkillData skill)
		{
			if( skill.IsExist && skill.IsEquipped ) {
				int comp = UnityUtility.Range(0, skillRarityPointTable.Length-1, (int)skill.Rarity);
				return skillRarityPointTable[comp];
			}
			return 0;
		}
		
		private static float getWeaponRarityMag(WeaponData weapon)
		{
			if( weapon.IsExist && weapon.IsEquipped ) {
				int comp = UnityUtility.Range(0, weaponRarityPointTable.Length-1, weapon.Rarity-1);
				return weaponRarityPointTable[comp];
			}
			return 1;
		}
		
		public static int CalcPowerPoint( int speed, int stamina, int spirit,
			WeaponData weapon,
			SkillData skill1, SkillData skill2, SkillData skill3,
			SkillData skill4, SkillData skill5, SkillData skillsp )
		{
			int sumParam = speed
				+ stamina
				+ spirit;
			int sumSkill = 0;
			int stackSkill = 0;
			for( int i = 0; i < 6; i++ ) {
				int ec = 0;
				switch( i ) {
				case 0:	ec = getSkillRarityPoint(skill1);	break;
				case 1:	ec = getSkillRarityPoint(skill2);	break;
				case 2:	ec = getSkillRarityPoint(skill3);	break;
				case 3:	ec = getSkillRarityPoint(skill4);	break;
				case 4:	ec = getSkillRarityPoint(skill5);	break;
				case 5:	ec = getSkillRarityPoint(skillsp);	break;
				}
				if( ec > 0 ) {
					sumSkill += ec;
					stackSkill++;
				}
			}
			if( stackSkill > 0 && stackSkill < 6 ) {
				sumSkill = ( sumSkill / stackSkill ) * 6;
			}
			float weaMag = getWeaponRarityMag(weapon);
			int weaTot = ! weapon.IsExist ? 1 : Math.Max(1, weapon.LevelMax);
			int weaCur = ! weapon.IsExist ? 1 : UnityUtility.Range(1, weaTot, weapon.Level);
			float weaSta = 0.9f + (float)weaCur / (float)weaTot / 3;
			int sumPower = (int)( ( sumParam + sumSkill ) * weaMag * weaSta );
			return sumPower;
		}
		
		public static int CalcPowerPoint(AnimalData ad)
		{
			if( ad != null ) {
				return CalcPowerPoint(
					ad.WrapAgilityBoost,
					ad.WrapStrengthBoost,
					ad.WrapSpiritBoost,
					ad.Weapon,
					ad.Skill1, ad.Skill2, ad.Skill3, ad.Skill4, ad.Skill5, ad.SpSkill
				);
			}
			return 0;
		}
		
	/*
		静的コンストラクタで初期化している keySkills は
		データベース上での「スキルスロットに対する識別子」
		なので変更の場合は、慎重に行うこと。
	*/
		public Dictionary<string, string> ToJson(){
			//jsonに変換したUserArenaPlayer情報を返す
			var json = new Dictionary<string, string>();

			json["who"] = who.ToString();
			json["name"] = name;
			json["speed"] = speed.ToString();
			json["stamina"] = stamina.ToString();
			json["spirit"] = spirit.ToString();
			json["power"] = powerPoint.ToString();
			json["costume"] = costumeId.ToString();
			json["age"] = age.ToString();
			json["sex"] = sex.ToString();
			json["glass"] = accessoryGlass.ToString();
			json["shoulder"] = accessoryShoulder.ToString();
			json["head"] = accessoryHead.ToString();
			json["hip"] = accessoryHip.ToString();
			if( equipWeapon.IsExist ) {
				string jsonVal = MiniJSON.Json.Serialize(equipWeapon.JsonValue);
				if( ! string.IsNullOrEmpty(jsonVal) ) {
					json["weapon"] = jsonVal;
				}
			}
			if( equipSkill != null && equipSkill.Count > 0 ) {
				foreach( var s2v in keySkills ) {
					SkillData skill = GetSkill(s2v.Value);
					if( skill.IsExist ) {
						json[s2v.Key] = MiniJSON.Json.Serialize(skill.JsonValue);
					}
				}
			}
			json["job"] = job.ToStringForSavePVP();

			var strFace = face.ToJsonString();
			json["face"] = strFace;

			if (!string.IsNullOrEmpty(msgWin)) {
				json["msg_win"] = msgWin;
			}
			if (enchantData != null) {
				json["enchant"] = enchantData.MakeJsonString();
			}

			return json;
		}

	//
		private uint who;
		private string name;
		private int speed;
		private int stamina;
		private int spirit;
		private int powerPoint;
		private uint costumeId;
		private int age;
		private ProfileData.SexCode sex;
		private uint accessoryGlass;
		private uint accessoryShoulder;
		private uint accessoryHead;
		private uint accessoryHip;
		private WeaponData equipWeapon;
		private Dictionary<SkillSlot, SkillData> equipSkill;
		private JobTitle job;
		private AppearanceData face;
		private EnchantData enchantData;		// 限界突破データ

		// イベント時のPvPの場合の勝利メッセージ
		private string msgWin;

		// スキルの物理テーブル
		private static readonly int[] skillRarityPointTable
			= {		30,		50,		75,		90,		115,	130		};
		// 武器のレアリティ乗算テーブル
		private static readonly float[] weaponRarityPointTable
			= {		1.0f,	2.0f,	2.5f,	3.0f,	3.5f				};
	}

	// 記録
	private uint myId;
	private uint enemyId;

	private static int countTickets;
	private int usedTickets;
	private static int countExperience;
	private static int countAnnihilation;
	private static int countPreferential;
	private int usedPreferential;
	private static int countComplimentary;
	private int usedComplimentary;
	private int tmpPoint;
	private int countBattles;
	public const int LimitCountBattles = 15;	// 特例的に。
	private StatusArena status;
	private List<int> winBonus;

	private kindCom communication;

	private UserArenaPlayer myArena;
	private UserArenaPlayer youArena;

	private PvpArenaRequest reqHttp;
	private Dictionary<kindCom, CallbackSuccess> userCBok;
	private Dictionary<kindCom, CallbackFailed> userCBng;

	// データベース上でのキー文字列
	private const string keyMyData = "myData";
	private const string keyEnemyData = "enemyData";
	private const string keyEnemyId = "enemy_id";
	private const string keyTicketLeft = "left_ticket";
	private const string keyTicketUsed = "use_ticket";
	private const string keyComplimentaryLeft = "left_complimentary";
	private const string keyComplimentaryUsed = "use_complimentary";
	private const string keyPreferentialLeft = "left_preferential";
	private const string keyPreferentialUsed = "use_preferential";
	private const string keyAnnihilationLeft = "left_killyou";
	private const string keyExperienceLeft = "left_experience";
	private const string keyPoint = "points";
	private const string keyCount = "counts";
	private const string keyStatus = "status";

	private const string keyUseTicket = "use_ticket";
	private const string keyUseComplimentary = "use_complimentary";
	private const string keyUsePreferential = "use_preferential";
	private const string keyUseExperience = "use_experience";
	private const string keyCmd = "cmd";
	private const string keyEventId = "event_id";
	private const string keyBonus = "win_bonus";

	// 敵のデータは毎回作成するので、できれば効率よく生成したいために
	private HumanData cacheEnemy;
}
