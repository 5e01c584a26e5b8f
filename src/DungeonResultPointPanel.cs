/*
 * Shows the final points of a dungeon run: the clear points, the bonus exploration points and
 * their sum. The points count only inside the dungeon's holding period and are zero otherwise.
 * Closing reports the total to the controller once.
 */
using UnityEngine;

//=============================================================================
/// <summary>
/// ダンジョン結果ポイントパネル
/// </summary>
//=============================================================================
public class DungeonResultPointPanel : AbstractPanel
{
	#region Define
	#endregion

	#region SerializeField
	public UILabel DungeonNameLabel;
	public UILabel StagePointLabel;
	public UILabel BonusItemPointLabel;
	public UILabel TotalPointLabel;
	#endregion

	#region Variables
	private TweenPosition tweenPosition;
	private int totalPoint;
	#endregion

	#region Mono
	#endregion

	#region Controller
	private DungeonRoot dungeonRoot{ get { return (DungeonRoot)Root; } }
	private DungeonController controller { get { return DungeonController.Instance; } }
	private DungeonData dungeonData{ get { return controller.DungeonData; } }
	#endregion

	#region public
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		// 初期化
		base.initialize();
		// Event dungeons that are not job dungeons use the limited-event wording for the total.
		bool isLimited = dungeonData.IsEventDungeon && !dungeonData.IsEventJobDungeon;
		//--------------------------------------------------
		// 量計算
		int dungeonPoint, explorePoint;
		// 日付チェック
		if( dungeonData.IsHoldingPeriod )
		{
			// ダンジョン討伐ポイント
			dungeonPoint = dungeonData.ClearPointTotal;
			// ダンジョン探索ポイント
			explorePoint = WorldData.DungeonPartys.RewardExplorePointTotal( HumanData.PlayerId );
			// 合計
			totalPoint = dungeonPoint + explorePoint;
		}
		else{ dungeonPoint = explorePoint = totalPoint = 0; }
		//--------------------------------------------------
		// ダンジョン名
		if( DungeonNameLabel != null )
		{
			DungeonNameLabel.text = dungeonData.DungeonName;
		}
		//--------------------------------------------------
		// ステージポイント
		if( StagePointLabel != null )
		{
			StagePointLabel.text = string.Format( SystemTextExt.GetText( SystemText.DungeonResultStagePoint ), dungeonPoint );
		}
		//--------------------------------------------------
		// ボーナスアイテムポイント
		if( BonusItemPointLabel != null )
		{
			BonusItemPointLabel.text = string.Format( SystemTextExt.GetText( SystemText.DungeonResultBonusItemPoint ), explorePoint );
		}
		//--------------------------------------------------
		// 合計ポイント
		if( TotalPointLabel != null )
		{
			// Only the text key differs between the two cases; the number shown is the same total.
			if( isLimited )
			{
				TotalPointLabel.text = string.Format( SystemTextExt.GetText( SystemText.LimitedEventDungeonResultTotalPoint ), totalPoint );
			}
			else
			{
				TotalPointLabel.text = string.Format( SystemTextExt.GetText( SystemText.DungeonResultTotalPoint ), totalPoint );
			}
		}
	}
	/// <summary>
	/// 隠し入力抑制領域を作る
	/// </summary>
	protected override void addMaskCollider()
	{
		addMaskColliderBlack( null );
	}
	//------------------------------

	//--------------------------------------------------
	// 表示移動
	//--------------------------------------------------
	/// <summary>
	/// Show this instance.
	/// </summary>
	public void Show()
	{
		if( tweenPosition == null ){ tweenPosition = GetComponent<TweenPosition>(); }
		if( tweenPosition != null )
		{
			// The panel is placed at the tween's start position before playing, so it always
			// slides in from the same place.
			transform.localPosition = tweenPosition.from;
			tweenPosition.PlayForward();
		}
	}
	//------------------------------

	public override void Close()
	{
		// The isClosed guard makes sure ResultFinished receives totalPoint only once, after the
		// base close.
		if( !isClosed )
		{
			base.Close();
			controller.ResultFinished( totalPoint );
		}
	}
	#endregion
}
