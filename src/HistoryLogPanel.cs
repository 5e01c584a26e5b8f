/*
 * Shows the newest history entries as a log that scrolls and closes by itself. Initialize starts a
 * black fade-out, and when it ends the scroll view is reset. Auto-scroll starts only if the
 * content needs vertical movement. Update scrolls each frame, ten times faster while the
 * long-press button is held, until the view hits its end. After ten more seconds it fades to black
 * and closes once that fade ends, and it does nothing while any fade runs.
 */
using UnityEngine;

/// <summary>
/// 歴史資料パネルクラス
/// </summary>
public class HistoryLogPanel : HistoryListPanel
{
	/// <summary>
	/// フェードパネルのプレハブ
	/// </summary>
	public FadePanel FadePanel;

	/// <summary>
	/// ロングタップボタンクリック時のスクロール速度
	/// </summary>
	public float ScrollSpeed = -0.1f;

	#region private

	private LongPressButton longPressButton;

	/// <summary>
	/// Seconds spent at the end of the scroll before the closing fade starts; reset to zero when
	/// that fade begins.
	/// </summary>
	private float waitTimer;
	private const float waitTimerMax = 10.0f;

	//フェードの速さ（時間：秒）
	private const float fadeDuration = 2.0f;

	//前回スクロールしたか
	private bool isScroll;

	//表示する歴史データ数
	private const int historyNum = 150;
	#endregion

	protected override string titleText
	{
		get
		{
			return null;
		}
	}

	protected override System.Collections.Generic.List<HistoryData.HistoryInfo> getHistoryList()
	{
		var historyList = WorldData.History.ListAll;

		if (historyList != null)
		{
			int startIndex = 0;
			int endIndex = historyNum;

			// With 200 entries startIndex becomes 50 and entries 50 to 199 are copied; with 80
			// entries all of them are copied from index 0.
			if (endIndex > historyList.Count)
			{
				endIndex = historyList.Count;
			}
			else
			{
				//最後から"historyNum"個目から最後まで（最新"historyNum"個）
				startIndex = historyList.Count - endIndex;
				endIndex = historyList.Count;
			}

			System.Collections.Generic.List<HistoryData.HistoryInfo> list = new System.Collections.Generic.List<HistoryData.HistoryInfo>();

			for (int i = startIndex; i < endIndex; i++)
			{
				list.Add(historyList[i]);
			}
			return list;
		}
		return null;
	}

	private void Update()
	{
		//フェード中は何もしない
		if (FadePanel.IsFade)
		{
			return;
		}

		//末端に達したら自動スクロールストップ
		if (isScroll)
		{
			//ヘッダー考慮、末端スクロール位置
			//（参考：UIScrollView.RestrictWithinBounds()より抜粋）
			Vector3 vector = ScrollView.panel.CalculateConstrainOffset(ScrollView.bounds.min, ScrollView.bounds.max);
			// A non-zero offset means the content already lies beyond its bounds, so auto-scroll
			// stops and the countdown branch takes over.
			bool isDragging = vector.sqrMagnitude > 0.0f;

			//スクロールできない（端まで来たら）
			if (isDragging)
			{
				isScroll = false;
			}
			else
			{
				//スクロール
				float mov = ScrollSpeed * Time.deltaTime;
				if (longPressButton != null)
				{
					if (longPressButton.IsPress)
					{
						mov *= 10.0f;
					}
				}
				ScrollView.Scroll(mov);
			}
		}
		else
		{
			waitTimer += Time.deltaTime;
			if (waitTimer >= waitTimerMax)
			{
				FadePanel.FadeIn(new FadePanel.FadeFinishDelegate(fadeInFinished), fadeDuration);
				waitTimer = 0.0f;
			}
		}
	}

	//小ウインドウ生成
	public override void Initialize(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		base.Initialize(closeDelegate);

		//フェード用のパネルを作成
		if (FadePanel != null)
		{
			FadePanel.transform.parent = this.transform;
			FadePanel.Initialize(Color.black);
			FadePanel.SetMaskColliderEnabled(false);

			//最初はフェードアウト開始
			FadePanel.FadeOut(new FadePanel.FadeFinishDelegate(fadeOutFinished), fadeDuration);
		}
	}

	//マスク用コライダー追加
	protected override void addMaskCollider()
	{
		addMaskColliderClear();

		// Update reads this button's press state to scroll ten times faster while the mask
		// collider is held.
		longPressButton = maskCollider.AddComponent<LongPressButton>();
		if (longPressButton != null)
		{
			//クール時間なし
			longPressButton.Initialize(null, null, null, 0.0f);
		}
	}

	private void fadeOutFinished()
	{
		if (FadePanel != null)
		{
			FadePanel.SetMaskColliderEnabled(false);
		}

		isScroll = ScrollView.shouldMoveVertically;
		//文字を表示しないとスクロールしない
		ScrollView.ResetPosition();
	}

	private void fadeInFinished()
	{
		base.Close();
	}
}
