/*
 * Models a lada, a tame animal with a fixed home area and a generated name, and drives its
 * feeding, dung, brushing and milking. Feeding through EatItem fills Hungry to limitHungry.
 * npcSystemThink then either sends a hungry lada to the hay in the lada house or lets DropPoo
 * spend that fullness. Milking reads the same Hungry level to pick the reward tier and lowers it.
 * Only homeArea and name are saved beyond the base data, written by SaveToStream and read back in
 * the same order by the protected constructor.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ラダ個別情報
/// </summary>
[System.Serializable]
public class LadaData : AnimalData
{
	/// <summary> 名前・家情報・獲得カテゴリ </summary>
	ushort homeArea;
	string name;

	/// <summary> 名前の初期化番号 </summary>
	[System.NonSerialized] static int initCount = 0;

	/// <summary> ミルクアイテムに対応する抽選表のID </summary>
	const uint lotteryMilkMiss = 1200;
	const uint lotteryMilkHit = 1201;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="today">日付情報</param>
	/// <param name="home">町情報</param>
	public LadaData(GameDate today, AreaName home) : base(today)
	{
		Tribe = TribeCode.Lada;
		homeArea = (ushort)home;
		// initCount is static, so every new lada takes the next name index. When getInitialName
		// returns null the counter restarts at zero and the first name is reused.
		name = getInitialName(initCount++);
		if(name == null) {
			initCount = 0;
			name = getInitialName(initCount++);
		}
	}

	/// <summary>
	/// セーブデータ読み込みコンストラクタ
	/// </summary>
	protected LadaData() : base(TribeCode.Lada)
	{
		// Reads in the order SaveToStream writes: homeArea, then name.
		homeArea = SaveManager.ReadUShort();
		name = SaveManager.ReadString();
	}

	/// <summary>
	/// ID取得
	/// </summary>
	public uint LadaId { get { return AnimalId; } }

	public override bool IsLiving { get { return true; } }     ///< 死亡判定
	public override bool IsFemale { get { return false; } }      ///< 女性判定
	public override bool IsMale { get { return false; } }      ///< 男判定
	public ProfileData.SexCode Isei { get { return ProfileData.SexCode.Unknown; } }	///< 性指定なし

	/// <summary> 友人数の上限 </summary>
	protected override int limitFriendCount { get { return 4; } }

	public Lada LadaObject { get { return (Lada)ViewObject; } }

	/// <summary>
	/// デフォルト名
	/// </summary>
	public override string BaseName { get { return "Lada"; } }

	/// <summary>
	/// モデル名取得
	/// </summary>
	public override string ModelName { get { return "lada"; } }

	/// <summary>
	/// 拡縮率取得
	/// </summary>
	public override ScaleSize GetScaleSize { get { return ScaleSize.M; } }



	/// <summary>
	/// 停止可能距離取得
	/// </summary>
	/// <returns></returns>
	public override float ArrivedGoalDistance { get { return 0.6f; } }

	/// <summary>
	/// 待ち時間の最小
	/// </summary>
	/// <returns></returns>
	public override int ActionWaitMin { get { return 5; } }

	/// <summary>
	/// 待ち時間の最大
	/// </summary>
	/// <returns></returns>
	public override int ActionWaitMax { get { return 10; } }


	/// <summary>
	/// 家のエリア取得取得
	/// </summary>
	public override AreaName HomeArea { get { return (AreaName)homeArea; } }

	/// <summary> 全名取得 </summary>
	public override string FullName { get { return Name; } }

	/// <summary> 名前文字列取得 </summary>
	public override string Name { get { return name; } }


	/// <summary>
	/// エンゲージ可能判定
	/// </summary>
	public override bool IsCanEngagement { get { return false; } }

	/// <summary>
	/// 恋人になれる人判定
	/// </summary>
	public override bool IsCanLover { get { return false; } }

	/// <summary>
	/// 恋人変更
	/// </summary>
	/// <param name="man">相手</param>
	/// <returns>true/false = 成功/失敗</returns>
	public override bool SetLover(HumanData man)
	{
		return false;
	}

	public override bool SetFiance(HumanData man)
	{
		return false;
	}



	/// <summary>
	/// 夫婦になる
	/// </summary>
	/// <param name="man">相手</param>
	/// <returns>true/false = 成功/失敗</returns>
	public override bool SetHusband(HumanData man, bool isCanCheck)
	{
		return false;
	}

	
	/// <summary>
	/// 参照情報クリア
	/// </summary>
	public override void Clean()
	{
		base.Clean();
		name = null;
	}

	
	/// <summary>
	/// アイテムを渡す
	/// </summary>
	/// <param name="what">渡すアイテム</param>
	/// <returns>取りに行けるか</returns>
	public override bool EatItem(MasterItem what)
	{
		changeFlag = true;

		// Any item fills hunger to limitHungry; the item itself is not examined, and the call
		// always returns true.
		Hungry = limitHungry;
		actionData.SetFinish();

		AddHappy(HappyData.Value(HappyData.Type.LadaFeed));

		return true;
	}

	/// <summary>
	/// 満腹時にしばらくするとフンを落とす処理
	/// </summary>
	public override bool DropPoo()
	{
		// A fed lada drops dung on a random roll whose divisor grows as it gets hungrier. At
		// hungry equal to limitHungry the divisor is 10 and one below it is 20, so a fuller lada
		// hits zero more often.
		if(IsFullyFed && (UnityUtility.Random() % ((limitHungry - hungry + 1) * 10)) == 0)
		{
			// Hunger is reset before the drop is placed, whether or not the drop succeeds.
			Hungry = pooResetHungry;

			// フンを落とす座標を取得（画面上にいない場合はランダム座標で落とす）
			GamePoint gPoint;
			if(IsActive) {
				gPoint = NowPoint;
			}
			else {
				gPoint = new GamePoint(NowArea);
				gPoint.Random();
			}

			// フンを落とす
			DropData.DropInfo dInfo = WorldData.DropData.Drop(this, gPoint, 961, DropData.Kind.Poo);
			// When the lada is not on screen the drop is still recorded in WorldData, but nothing
			// is added to the area view and the method returns false.
			if(IsActive && dInfo != null) {
				AreaController.Instance.AddDropItem(dInfo);
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// 人と触れ合う
	/// </summary>
	public bool Brushing(HumanData humanData)
	{
	
		// Only adults can brush; a child gets false with no fatigue, happiness or impression
		// change.
		if(humanData.IsAdult)
		{
			humanData.AddFatigue(FatigueData.Value(FatigueData.Type.Brushing));
			AddHappy(HappyData.Value(HappyData.Type.Brushing));
			AddImpression(humanData, 2);
		
			return true;
		}

		return false;
	}

	

	/// <summary>
	/// ミルク取得
	/// </summary>
	public ItemData Milking(HumanData man)
	{
		ItemData milk = ItemData.None;

		if(IsMilkArea) {
			// 大人か、農夫の衣装を着た子供なら搾乳できる
			if(man.IsAdult || (man.IsChild && man.IsFarmerCostume == true))
			{
				// Fatigue is charged before the hunger check, so the milker pays it even when no
				// milk comes out.
				man.AddFatigue(FatigueData.Value(FatigueData.Type.Milking));

				// 好感度を上げる
				int aim;
				// An adult in farmer costume earns job points and 20 impression; a child in farmer
				// costume or an adult without it gets 1.
				if(man.IsAdult && man.IsFarmerCostume == true) {
					man.AddJobPoint(JobPointData.Type.Milking);
					aim = 20;
				}
				else {
					aim = 1;
				}

				AddImpression(man, aim);

				// お腹の具合でハッピーとミルクが変わる
				if(Hungry >= 8)
				{
					// Hungry 8 or more draws from the hit lottery and 1 to 7 from the miss
					// lottery, and both lower hunger by one step. At 0 hunger is not lowered, and
					// milk comes only from the top of a 0 to 100 roll.
					AddHappy(HappyData.Value(HappyData.Type.MilkingHigh));
					DecHungry();
					MasterItemLottery milkMiniRec = Master.GetItemLotteryResult(lotteryMilkHit);
					if(milkMiniRec != null) { milk = new ItemData(milkMiniRec.ItemId, milkMiniRec.Num); }
				}
				else
					if(Hungry >= 1)
					{
						AddHappy(HappyData.Value(HappyData.Type.MilkingMiss));
						DecHungry();
						MasterItemLottery milkMiniRec = Master.GetItemLotteryResult(lotteryMilkMiss);
						if(milkMiniRec != null) { milk = new ItemData(milkMiniRec.ItemId, milkMiniRec.Num); }
					}
					else
					{
						AddHappy(HappyData.Value(HappyData.Type.MilkingLow));
						if(UnityUtility.RangeRandom(0, 100) >= 95) {
							milk = new ItemData(900, 1);
						}
					}
			
				// The achievement counts every player milking attempt that gets this far, even one
				// that yields no item.
				if(man.IsPlayer) {
					WorldData.Achievement.UpdateCount(AchievementData.Condition.Milk, 1);
				}

				// The returned item is already in the milker's inventory once this line runs.
				if(milk.IsExist) { man.AddItem(milk); }
			}
		}

		return milk;
	}
	
	/// <summary>
	/// ラダがどこにいればアイテム取得可能判定
	/// </summary>
	public bool IsMilkArea { get { return IsArrivedRanch; } }
	
	
	/// <summary>
	/// 餌が必要かどうか判定
	/// </summary>
	/// <returns></returns>
	private bool isNeedFood {
		get {
			// Morning and night use IsHungry, other times IsTalkHungry.
			return (WorldData.SaveData.Today.IsMorning || WorldData.SaveData.Today.IsNight) ? IsHungry : IsTalkHungry;
		}	
	}

	/// <summary>
	/// Import : NPCのシステム的行動
	/// </summary>
	/// <returns></returns>
	protected override bool npcSystemThink()
	{
		if(isNeedFood) {
			// 小屋にある干し草を見つける
			List<DropData.DropInfo> dropList = WorldData.DropData.FindFeeds(AreaData.LadaHouse);
			// A hungry lada only heads to the shed when hay lies in the lada house; otherwise it
			// does nothing this turn.
			if(dropList != null && dropList.Count > 0)
			{
				if(StartShed()) { return true; }
			}
		}
		else
		{
			// A lada that does not need food spends its turn on the dung roll, whose result
			// becomes this method's result.
			return DropPoo();
		}

		return false;
	}

	/// <summary>
	/// セーブ
	/// </summary>
	public override bool SaveToStream()
	{
		// Base data is written first; if that fails, the lada fields are skipped and false is
		// returned.
		if(base.SaveToStream()) {
			SaveManager.Write(homeArea);
			SaveManager.Write(name);
			return true;
		}
		return false;
	}

	/// <summary>
	/// ロード専用コンストラクタ
	/// </summary>
	public static LadaData LoadLadaFromStream() { return new LadaData(); }
}
