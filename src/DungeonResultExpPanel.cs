/*
 * Shows the experience gained in a dungeon. Initialize finds the player's party record, starts
 * each parameter drawer with its reward experience, and stores skill copies with the skill
 * experience still to add. Update then drains the stored skill experience one point per frame, or
 * all at once after the screen button is tapped, playing a sound and tinting the level label on
 * each level-up. The Next button opens the reward panel or the point panel, slides this panel out,
 * and TweenFinished closes it.
 */
using UnityEngine;
using System.Collections.Generic;

//=============================================================================
/// <summary>
/// ダンジョン結果経験値パネル
/// </summary>
//=============================================================================
public class DungeonResultExpPanel : AbstractPanel
{
	#region Define
	/// <summary>
	/// Drawer index i is cast to ParamCode, so ParamDrawers must follow the enum's order.
	/// </summary>
	private static readonly int paramLength = EnumUtility.Length< AnimalData.ParamCode >();
	#endregion

	#region SerializeField
	public UILabel DungeonNameLabel;
	#endregion

	#region Variables
	private TweenPosition tweenPosition;
	private bool isHide;
	//--------------------------------------------------
	public GameObject ScreenButton;
	/// <summary>
	/// While true, updateSkillDrawer only sets up drawers; Start clears it after its first call.
	/// </summary>
	private bool isFirst = true;
	/// <summary>
	/// Becomes true once ScreenButtonClick has destroyed the button.
	/// </summary>
	private bool isSkip{ get { return ScreenButton == null; } }
	//--------------------------------------------------
	public ParamDrawer[] ParamDrawers = new ParamDrawer[ paramLength ];
	/// <summary>
	/// The first paramLength arrows belong to parameters; the arrow for skill i sits at paramLength
	/// + i.
	/// </summary>
	public GameObject[] UpArrows = new GameObject[ paramLength + skillLength ];
	//--------------------------------------------------
	public SkillInfoDrawer[] SkillDrawers = new SkillInfoDrawer[ skillLength ];
	/// <summary>
	/// Skill index i maps to SkillSlot 1 + i, so the slot with value 0 is never shown.
	/// </summary>
	private static readonly int skillLength = EnumUtility.Length<SkillSlot>() - 1;
	private SkillData[] skills = new SkillData[ skillLength ];
	private int[] skillExps = new int[ skillLength ];
	#endregion

	#region Mono
	//------------------------------------------------------------------
	/// @brief	Start
	/// @param	なし
	/// @retval	なし
	//------------------------------------------------------------------
	private void Start()
	{
		//レベルアップ用必要経験値の初期化をかねて
		updateSkillDrawer();
		//効果音
		GameSystem.Instance.AudioManager.PlaySE( "se_levelup" );
		isFirst = false;
	}
	//------------------------------------------------------------------
	/// @brief	Update
	/// @param	なし
	/// @retval	なし
	//------------------------------------------------------------------
	private void Update()
	{
		updateSkillDrawer();
	}
	private void updateSkillDrawer()
	{
		for( int i = 0 ; i < skillLength ; i++ )
		{
			SkillInfoDrawer d = SkillDrawers[i];
			// Drawers with no existing skill are hidden.
			if( ( d != null ) && skills[i].IsExist )
			{
				if( isFirst ){ d.Initialize( skills[i], false ); }
				else
				{
					// 経験値上昇判定
					if( 0 < skillExps[i] )
					{
						int beforeLevel = skills[i].Level;
						// With 5 points pending and no skip, one point is added per frame over
						// five frames; after a skip, all 5 are added in one frame.
						int addExp = isSkip ? skillExps[i] : 1;
						skills[i].AddExp( addExp, true );
						skillExps[i] -= addExp;
						if( beforeLevel < skills[i].Level )
						{
							// レベルアップ音
							GameSystem.Instance.AudioManager.PlaySE( "se_levelup" );
							d.LevelLabel.color = AbstractRoot.WarningTextColor;
						}
					}
					// レベル初期化
					d.InitializeLevelAndExp( skills[i] );
				}
			}
			else if( d != null ){ d.gameObject.SetActive( false ); }
		}
	}
	#endregion

	#region Controller
	private DungeonRoot dungeonRoot{ get { return (DungeonRoot)Root; } }
	private DungeonController controller { get { return DungeonController.Instance; } }
	#endregion

	#region public
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		// ダンジョン探検終了
		addCommonParts( SystemTextExt.GetText( SystemText.DungeonResult ), true, true );
		// 初期化
		base.initialize();
		//--------------------------------------------------
		// ダンジョン名
		if( DungeonNameLabel != null )
		{
			DungeonNameLabel.text = controller.DungeonData.DungeonName;
		}
		//--------------------------------------------------
		// パーティ能力
		HumanData human = WorldData.PlayerData;
		PartyManager.PartyData party = WorldData.DungeonPartys.Find( human.AnimalId );
		if( party != null )
		{
			// メンバーデータ
			PartyManager.PartyData.PartyMember member = party.FindMember( human.AnimalId );
			if( member != null )
			{
				// Used below to double a child's parameter experience.
				bool isParent = party.IsParentParty( human.AnimalId );
				//--------------------------------------------------
				// パラメータ
				for( int i = 0 ; i < ParamDrawers.Length ; i++ )
				{
					if( ParamDrawers[i] != null )
					{
						// データ初期化
						AnimalData.ParamCode paramCode = (AnimalData.ParamCode)i;
						AnimalData.Param param = member.GetParam( paramCode );
						ParamDrawers[i].Initialize( param, 0 );
						// 経験値上昇
						int exp = member.GetRewardExp( paramCode );
						if( exp > 0 )
						{
							if( !param.IsLimitLevel )
							{
								// A child below the maximum in the parent party gets double before
								// the boost; for example, a reward of 10 becomes 20. A parameter
								// at its level limit gains nothing, and its arrow stays hidden.
								if( ( human.IsChild && param.Now < param.Max ) && isParent ){ exp *= 2; } // 親パーティなら２倍
								exp = human.GetExpBoost3S( paramCode, exp );// 経験値ブースト
								ParamDrawers[i].AddExp( exp, true );
							}
							else{ exp = 0; }
						}
						//---
						// 経験値が 0 ならUpが表示されないようにする
						if( i < UpArrows.Length )
						{
							if( UpArrows[i] != null )
							{
								UpArrows[i].SetActive( exp > 0 );
							}
						}
					}
				}
				//--------------------------------------------------
				// スキル
				for( int i = 0 ; i < skillLength ; i++ )
				{
					SkillSlot slot = (SkillSlot)(1 + i);
					// 使用中で効果のあるスキルを選択する
					SkillData skData = member.GetActiveSkill( slot );
					int exp = 0;
					// Skills that do not exist or are at maximum level keep 0 pending experience,
					// so nothing drains for them.
					if( skData.IsExist )
					{
						//--------------------------------------------------
						// data
						skills[i] = SkillData.Clone( skData );
						if( !skills[i].IsLevelMax )
						{
							// exp
							exp = member.GetRewardSkillExp( slot );
						}
					}
					skillExps[i] = exp;
					//--- UpArrows
					int nextIndex = i + paramLength;
					if( nextIndex < UpArrows.Length )
					{
						if( UpArrows[nextIndex] != null )
						{
							// 経験値が 0 なら表示しない
							UpArrows[nextIndex].SetActive( exp > 0 );
						}
					}
				}
			}
		}
		//--------------------------------------------------
		// スキル更新（はじめの状態に）
		updateSkillDrawer();
	}
	/// <summary>
	/// 隠し入力抑制領域を作る
	/// </summary>
	protected override void addMaskCollider()
	{
		addMaskColliderBlack( null );
	}
	/// <summary>
	/// NEXT！
	/// </summary>
	public void NextButtonClick()
	{
		//--------------------------------------------------
		// 戦利品があれば戦利品パネル、なければポイントパネルへ
		//--------------------------------------------------
		System.Collections.Generic.List<RewardData>rData=WorldData.DungeonPartys.Rewards( HumanData.PlayerId );
		// Rewards for the player lead to the reward panel; otherwise the point panel opens
		// directly.
		if(rData!=null&&rData.Count>0){
			// rewards
			dungeonRoot.AddResultRewardPanel ();
		}else{
			// total points
			dungeonRoot.AddResultPointPanel ();
		}
		//--------------------------------------------------
		Hide();
		playSE( "se_ok" );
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
		// The tween is looked up only here, so Hide has an effect only after Show has run.
		if( tweenPosition == null ){ tweenPosition = GetComponent<TweenPosition>(); }
		if( tweenPosition != null )
		{
			transform.localPosition = tweenPosition.from;
			tweenPosition.PlayForward();
		}
	}
	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide()
	{
		if( tweenPosition != null )
		{
			TweenPosition tp = tweenPosition;
		// The start x is mirrored. For example, a from position of (800,0,0) makes the panel slide
		// from zero out to (-800,0,0), leaving on the opposite side.
		Vector3 pos = tp.from;
		pos.x *= -1;
		tp.from = Vector3.zero;
		tp.to = pos;
		tp.ResetToBeginning();
		tp.PlayForward();
		isHide = true;
		}
	}
	public void TweenFinished()
	{
		// Closes only after Hide has run, so finishing the Show tween leaves the panel open.
		if( isHide ){ Close(); }
	}
	//--------------------------------------------------
	public void ScreenButtonClick()
	{
		// Only the first tap acts: it makes the parameter drawers skip and removes the button,
		// which turns isSkip on so the remaining skill experience drains on the next frame.
		if( !isSkip )
		{
			// ParamDrawerもスキップにする
			for( int i = 0 ; i < ParamDrawers.Length  ; i++ )
			{
				if( ParamDrawers[i] != null ){ ParamDrawers[i].IsSkip = true; }
			}
			//
			Destroy( ScreenButton );
			ScreenButton = null;
			playSE( "se_ok" );
		}
	}
	#endregion
}
