/*
 * Runs the big-fish tapping minigame as a small state machine. Initialize resets HP, tension and
 * the miss count and enters Wait. Update then moves Wait to Effect, the slide-in effect's callback
 * moves to Fishing, and Fishing ends in End, which calls Close. Each screen tap through
 * ScreenButtonClick adds the fish's tension and deals damage equal to the tension held before the
 * tap plus one. A tap that pushes tension past its maximum deals just 1 and counts a miss. Over
 * time tension drains and the fish regains HP; Close reports Success when HP reached 0, otherwise
 * Failed, and resumes the animals paused in Initialize.
 */
using UnityEngine;
using System;

/// <summary>
/// 釣りアクションパネル.
/// </summary>
public class FishingActionPanel : AbstractPanel {
	/// <summary>
	/// ステート.
	/// </summary>
	public enum State {
		None,

		// 釣り開始待ち
		Wait,

		// 演出
		Effect,

		// 釣り実行中
		Fishing,

		// 終了
		End,
	};

	/// <summary>
	/// State changes only through changeState, which also runs each state's entry actions.
	/// </summary>
	private State currentState = State.None;

	// 釣りデータ
	private FishingData fishingData;

	// 残り時間ラベル
	public UILabel RemainTimeLabel = null;

	// 魚のHPゲージ
	public SliderGauge FishHpGauge = null;

	// テンションゲージ
	public AbstractGauge TensionGauge = null;

	// ヒントテキスト
	public UILabel HintLabel = null;

	// アイコン画像
	public UITexture Icon = null;

	// 取れない回数注意画像
	public UISprite MissWarningImage = null;

	// 魚の現在のHP
	private int fishHp = 0;

	// 魚のHP回復のタイマー
	private float recoveryHpTimer = 0.0f;

	// 魚のHP回復の開始時間
	private const float recoveryHpTimerMax = 1.0f;

	// テンション
	private int tension = 0;

	// テンションの最大値
	private int tensionMax = 0;

	// テンション回復値
	private float recoveryTensionValue = 0.0f;

	// テンション回復のタイマー
	private float recoveryTensionTimer = 0.0f;

	// 取れない回数
	private int missCount = 0;

	// 残り時間
	private const float remainTimeLimit = 60.0f;
	/// <summary>
	/// Counts up from 0 in seconds while fishing; the round ends once it reaches remainTimeLimit.
	/// </summary>
	private float remainTime = 0.0f;

	// 残り時間をアニメーションさせているかどうか
	private bool isRemainTimeAnimation = false;

	// チュートリアル待ち
	private bool tutorialWait = false;

	#region プロパティ

	/// <summary>
	/// 釣りをする人間を取得.
	/// </summary>
	private HumanData humanData {
		get { return fishingData.HumanData; }
	}

	/// <summary>
	/// 釣る魚を取得.
	/// </summary>
	private MasterFish masterFish {
		get { return fishingData.LotteryFish; }
	}

	/// <summary>
	/// 魚のHPの最大値を取得.
	/// </summary>
	private int fishHpMax {
		get { return (int)masterFish.Hp; }
	}

	/// <summary>
	/// 魚のHPの回復値を取得.
	/// </summary>
	private float recoveryHpValue {
		// Two percent of the maximum HP per second; for Hp 500 this is 10.
		get { return fishHpMax * 0.02f; }
	}

	/// <summary>
	/// 魚のテンションを取得.
	/// </summary>
	private int fishTension {
		get { return (int)masterFish.Tension; }
	}

	/// <summary>
	/// テンション値が危険となる地点を取得.
	/// </summary>
	private int tensionDanger {
		// Ninety percent of tensionMax, truncated; for a maximum of 100 this is 90.
		get { return (int)(tensionMax * 0.9f); }
	}

	#endregion

	#region monobehaviour

	void Update()
	{
		switch (currentState) {
		case State.Wait:
			// While WorldData.IsDailyAngel is set the panel stays in Wait; otherwise the next
			// frame starts the big-fish effect.
			if (WorldData.IsDailyAngel) {
			}
			else {
				changeState(State.Effect);
			}
			break;
		case State.Effect:
			break;
		case State.Fishing:
			// While the tutorial is open, the timer, the tension drain and the HP recovery are all
			// held.
			if (tutorialWait) {
				break;
			}
			recoveryTension();

			if (fishHp > 0) {
				// 残り時間進行
				remainTime += Time.deltaTime;
				// Ends after 60 seconds or after 10 overflowing taps in a row, since any tap that
				// does not overflow resets missCount to 0.
				if (remainTime >= remainTimeLimit || missCount >= 10) {
					changeState(State.End);
				}
				else {
					updateRemainTimeLabel();
					recoveryFishHp();
				}
			}
			// HPが0以下の時はゲージの更新が終わり次第終了
			else if (!FishHpGauge.IsAnimation) {
				changeState(State.End);
			}
			break;
		}
	}

	#endregion

	#region 関数

	/// <summary>
	/// 残り時間表示を更新.
	/// </summary>
	private void updateRemainTimeLabel()
	{
		if (RemainTimeLabel != null) {
			// Seconds left are rounded up by truncating and adding one: remainTime 50.5 gives 9.5,
			// which becomes 9 + 1 = 10, the first value that starts the countdown effect.
			int time = (int)(remainTimeLimit - remainTime) + 1;
			// The tweens start once; isRemainTimeAnimation stays set afterwards, and until then
			// the label is kept empty.
			if (!isRemainTimeAnimation && time <= 10) {
				isRemainTimeAnimation = true;

				// 動きを付ける
				TweenAlpha tweenAlpha = RemainTimeLabel.GetComponent<TweenAlpha>();
				if (tweenAlpha != null) {
					tweenAlpha.PlayForward();
				}

				TweenScale tweenScale = RemainTimeLabel.GetComponent<TweenScale>();
				if (tweenScale != null) {
					tweenScale.PlayForward();
				}
			}

			if (isRemainTimeAnimation) {
				RemainTimeLabel.text = time.ToString();
			}
			else {
				RemainTimeLabel.text = null;
			}
		}
	}

	/// <summary>
	/// ステートの変更.
	/// </summary>
	private void changeState(State state)
	{
		currentState = state;
		switch (state) {
		case State.Wait:
			break;
		case State.Effect:
			// 魚起動の演出
			Root.AddSlideInEffectPanel(AbstractRoot.SlideInEffectType.BigFish, null, bigFishEffectFinished);
			playSE("se_fishbig");
			break;
		case State.Fishing:
			AreaData.EventBGM = "bgm_fishingame";

			// チュートリアル
			tutorialWait = WorldData.TutorialInfo.Panel(humanData, TutorialData.ID.PanelFishing, tutorialClose, true);

			PanelEnabled = true;
			break;
		case State.End:
			Close();
			break;
		}
	}

	/// <summary>
	/// チュートリアルを閉じたとき.
	/// </summary>
	private void tutorialClose()
	{
		tutorialWait = false;
	}

	/// <summary>
	/// 大型魚出現演出終了イベント.
	/// </summary>
	private void bigFishEffectFinished()
	{
		changeState(State.Fishing);
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="fishingData">Fishing data.</param>
	public void Initialize(FishingData fishingData)
	{
		// 各画面の共通処理
		base.initialize();

		// 釣りデータセット
		this.fishingData = fishingData;

		// Paired with ResumeAllAnimals in Close under the same Fishing pause mode.
		WorldData.PauseAllAnimals(WorldData.PauseMode.Fishing);

		// 魚のHPゲージ
		fishHp = fishHpMax;
		FishHpGauge.Full(false);

		// テンションゲージ
		tension = 0;
		tensionMax = humanData.FishingTensionMax;

		float remainHp = 20;	// 20回はハズレないかな的な感じで
		// Tension drains at 20% of its maximum per second; with tensionMax 100 that is 20 per
		// second.
		recoveryTensionValue = tensionMax * (remainHp / 100.0f);

		TensionGauge.Empty(false);

		// とれないカウント
		setMissCount(0);

		// ヒントテキスト
		if (HintLabel != null) {
			HintLabel.text = SystemText.FishingActionHint.GetText();
		}

		// アイコン画像
		if (Icon != null) {
			Icon.enabled = false;
			Icon.mainTexture = null;
			GameSystem.Instance.AssetBundleManager.LoadEtcTexture(masterFish.Picture, loadTextureFinished);
		}

		// 画像サイズ変更
		if (MissWarningImage != null) {
			MissWarningImage.width = AtlasImage.fishing_alert.GetWidth();
			MissWarningImage.height = AtlasImage.fishing_alert.GetHeight();
		}

		// Input stays disabled through Wait and Effect until changeState(Fishing) enables it.
		PanelEnabled = false;
		changeState(State.Wait);

		if (RemainTimeLabel != null) {
			RemainTimeLabel.text = null;
		}
	}

	/// <summary>
	/// スクリーンスペース.
	/// </summary>
	protected override void addMaskCollider()
	{
		addMaskColliderWhite(ScreenButtonClick);
	}

	/// <summary>
	/// スクリーンボタン押下イベント.
	/// </summary>
	public void ScreenButtonClick()
	{
		// プレイヤーの引っ張り量
		int playerTension = tension + 1;

		// テンション値を加算
		if (addTension(fishTension)) {
			// プレイヤーによるペナルティ判定.
			playerTension = 1;

			// とれないカウントを加算.
			setMissCount(missCount + 1);
		}
		else {
			// A tap within the maximum clears the miss run. For example, tension 30, fish tension
			// 20 and max 100 deal 31 damage and leave tension at 50, while tension 90 would reach
			// 110, clamp to 100, count a miss and deal 1.
			setMissCount(0);
		}

		// 魚にダメージ
		addFishHp(-playerTension);

		playSE("se_fishpull");
	}

	/// <summary>
	/// とれないカウントをセット.
	/// </summary>
	private void setMissCount(int value)
	{
		missCount = value;

		// 5回連続ミスしたら、警告表示.
		if (MissWarningImage != null) {
			MissWarningImage.gameObject.SetActive((value >= 5));
		}
	}

	/// <summary>
	/// 魚のHPを加算.
	/// </summary>
	/// <param name="value">Value.</param>
	private void addFishHp(int value)
	{
		// Clamped to 0..fishHpMax, so damage never takes HP below 0 and healing never exceeds the
		// maximum.
		fishHp = UnityUtility.Range(0, fishHpMax, fishHp + value);
		FishHpGauge.SetValue(fishHp, fishHpMax);
	}

	/// <summary>
	/// テンション値を加算.
	/// </summary>
	/// <param name="value">Value.</param>
	private bool addTension(int value)
	{
		bool isMissCount = false;

		tension += value;

		// Overflow is tested before clamping, so a tap that lands exactly on tensionMax is not a
		// miss.
		if (tension > tensionMax) {
			isMissCount = true;
		}

		tension = UnityUtility.Range(0, tensionMax, tension);

		if (TensionGauge != null) {
			// 0～50%にする
			float valueRatio = 0.5f * (tension / (float)tensionMax);

			// 50%地点はテンションが危険値の時
			float limitRatio = 0.5f;
			TensionGauge.SetValue(valueRatio, limitRatio, false);
		}

		return isMissCount;
	}

	/// <summary>
	/// テンションを回復.
	/// </summary>
	private void recoveryTension()
	{
		recoveryTensionTimer += Time.deltaTime;
		// Time accumulates until the drain rounds to at least 1, for example after 0.05 s at 20
		// per second; the leftover fraction is dropped when the timer resets.
		int value = (int)(recoveryTensionTimer * recoveryTensionValue);
		if (value > 0) {
			addTension(-value);
			recoveryTensionTimer = 0.0f;
		}
	}

	/// <summary>
	/// 魚のHPを回復.
	/// </summary>
	private void recoveryFishHp()
	{
		recoveryHpTimer += Time.deltaTime;

		// Recovery waits at least a second. With a small maximum HP the timer keeps growing until
		// the product reaches 1; Hp 25 gives 0.5 per second and heals 1 after 2 seconds.
		if (recoveryHpTimer >= recoveryHpTimerMax) {
			int healRecovery = (int)(recoveryHpTimer * recoveryHpValue);
			if (healRecovery > 0) {
				addFishHp(healRecovery);
				recoveryHpTimer = 0.0f;
			}
		}
	}

	public override void Close()
	{
		// The fishing achievement is counted whatever the outcome.
		WorldData.Achievement.UpdateCount(AchievementData.Condition.Fishing, 1);

		WorldData.ResumeAllAnimals(WorldData.PauseMode.Fishing);
		AreaData.EventBGM = null;

		// Success depends only on HP; a close from timeout or misses leaves HP above 0 and records
		// Failed.
		if (fishHp <= 0) {
			fishingData.SetResult(FishingData.Result.Success);
		}
		else {
			fishingData.SetResult(FishingData.Result.Failed);
		}

		// 釣り終了
		humanData.HumanObject.EndFishing(fishingData);

		base.Close();
	}

	/// <summary>
	/// テクスチャ読み込み終了.
	/// </summary>
	private void loadTextureFinished(UnityEngine.Object mainAsset)
	{
		// The icon stays disabled if the texture fails to load.
		if (mainAsset != null) {
			Texture texture = mainAsset as Texture;
			Icon.enabled = true;
			Icon.mainTexture = texture;
		}
	}

	#endregion
}
