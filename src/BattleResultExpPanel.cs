/*
 * Shows the experience the player's animal earned in the last battle. Initialize finds the
 * player's member in the controller's current battle. It gives each parameter drawer its boosted
 * exp at once. It also stores a cloned copy of each active skill in skills and that skill's
 * pending exp in skillExps. Update then calls updateSkillDrawer every frame: the first pass fills
 * the skill drawers, and later passes drain the pending skill exp onto the copies. Clicking the
 * screen button switches to skip mode, and closing ends the battle through the controller.
 */
using System;
using UnityEngine;

public class BattleResultExpPanel : AbstractPanel
{
	private static readonly int paramLength = EnumUtility.Length<AnimalData.ParamCode>();

	/// <summary>
	/// One SkillSlot member is left out because Initialize maps index j to slot j + 1, so slot
	/// value 0 is never shown.
	/// </summary>
	private static readonly int skillLength = EnumUtility.Length<SkillSlot>() - 1;

	private AreaController controller;

	public GameObject ScreenButton;

	/// <summary>
	/// Stays true until the end of the first Update, so both Initialize's call and the first frame
	/// only fill the skill drawers and add no exp.
	/// </summary>
	private bool isFirst = true;

	public ParamDrawer[] ParamDrawers = new ParamDrawer[BattleResultExpPanel.paramLength];

	public SkillInfoDrawer[] SkillDrawers = new SkillInfoDrawer[BattleResultExpPanel.skillLength];

	private SkillData[] skills = new SkillData[BattleResultExpPanel.skillLength];

	private int[] skillExps = new int[BattleResultExpPanel.skillLength];

	/// <summary>
	/// Parameters use indices 0 to paramLength - 1 and skills follow from paramLength, matching the
	/// index num3 used in Initialize.
	/// </summary>
	public GameObject[] UpArrows = new GameObject[BattleResultExpPanel.paramLength + BattleResultExpPanel.skillLength];

	/// <summary>
	/// Skip mode is marked only by ScreenButtonClick destroying the button and nulling the field.
	/// </summary>
	private bool isSkip
	{
		get
		{
			return this.ScreenButton == null;
		}
	}

	private void Start()
	{
		GameSystem.Instance.AudioManager.PlaySE("se_levelup");
	}

	private void Update()
	{
		this.updateSkillDrawer();
		// Cleared after updateSkillDrawer so that the first frame still takes the fill-only
		// branch.
		if (this.isFirst)
		{
			this.isFirst = false;
		}
	}

	private void updateSkillDrawer()
	{
		for (int i = 0; i < BattleResultExpPanel.skillLength; i++)
		{
			SkillInfoDrawer skillInfoDrawer = this.SkillDrawers[i];
			if (skillInfoDrawer != null && this.skills[i].IsExist)
			{
				if (this.isFirst)
				{
					skillInfoDrawer.Initialize(this.skills[i], false);
				}
				else
				{
					// Drains pending exp: with 5 pending, normal mode adds 1 per frame over five
					// frames, while skip mode adds all 5 in one frame. Comparing the level before
					// and after detects a level-up.
					if (0 < this.skillExps[i])
					{
						int level = this.skills[i].Level;
						int num = (!this.isSkip) ? 1 : this.skillExps[i];
						this.skills[i].AddExp(num, true);
						this.skillExps[i] -= num;
						if (level < this.skills[i].Level)
						{
							GameSystem.Instance.AudioManager.PlaySE("se_levelup");
							skillInfoDrawer.LevelLabel.color = AbstractRoot.WarningTextColor;
						}
					}
					// Redrawn every frame, even when no exp is pending.
					skillInfoDrawer.InitializeLevelAndExp(this.skills[i]);
				}
			}
			else if (skillInfoDrawer != null)
			{
				// Drawers for empty slots are hidden.
				skillInfoDrawer.gameObject.SetActive(false);
			}
		}
	}

	public void Initialize(AreaController controller)
	{
		base.addCommonParts(SystemText.TitleBattleResult.GetText(), true, true);
		base.initialize();
		this.controller = controller;
		BattleData currentBattleData = controller.CurrentBattleData;
		if (currentBattleData != null)
		{
			BattleMember battleMember = currentBattleData.FindMember(WorldData.PlayerData.AnimalId);
			if (battleMember != null)
			{
				for (int i = 0; i < this.ParamDrawers.Length; i++)
				{
					if (this.ParamDrawers[i] != null)
					{
						// Drawer index i is read as a ParamCode, so drawer order must follow the
						// enum order.
						AnimalData.ParamCode paramCode = (AnimalData.ParamCode)i;
						AnimalData.Param param = battleMember.Data.GetParam(paramCode);
						this.ParamDrawers[i].Initialize(param, 0);
						int num = battleMember.GetParamExp(paramCode);
						if (0 < num)
						{
							// A level-capped parameter has its exp zeroed, so its arrow stays off.
							// Otherwise the exp passes through GetExpBoost3S before it is applied.
							if (!param.IsLimitLevel)
							{
								num = WorldData.PlayerData.GetExpBoost3S(paramCode, num);
								this.ParamDrawers[i].AddExp(num, true);
							}
							else
							{
								num = 0;
							}
						}
						if (i < this.UpArrows.Length && this.UpArrows[i] != null)
						{
							this.UpArrows[i].SetActive(0 < num);
						}
					}
				}
				for (int j = 0; j < BattleResultExpPanel.skillLength; j++)
				{
					SkillSlot skillSlot = (SkillSlot)(j + 1);
					SkillData activeSkill = battleMember.Data.GetActiveSkill(skillSlot);
					int num2 = 0;
					if (activeSkill.IsExist)
					{
						this.skills[j] = SkillData.Clone(activeSkill);
						// A maxed skill keeps 0 pending exp, so its arrow is hidden and the drain
						// loop skips it.
						if (!this.skills[j].IsLevelMax)
						{
							num2 = battleMember.GetSkillExp(skillSlot);
						}
					}
					this.skillExps[j] = num2;
					int num3 = j + BattleResultExpPanel.paramLength;
					if (num3 < this.UpArrows.Length && this.UpArrows[num3] != null)
					{
						this.UpArrows[num3].SetActive(0 < num2);
					}
				}
				// isFirst is still true here, so this call only fills the drawers.
				this.updateSkillDrawer();
			}
			else
			{
				// Closes at once if the player is not among the battle members, or (below) if
				// there is no current battle.
				base.Close();
			}
		}
		else
		{
			base.Close();
		}
	}

	public override void CloseButtonClick()
	{
		// Ends the battle before the main panel refreshes its level-up state and the base close
		// runs.
		this.controller.EndBattle();
		AreaMainPanel mainPanel = this.controller.Root.MainPanel;
		if (mainPanel != null)
		{
			mainPanel.UpdateLevelUp(false);
		}
		base.CloseButtonClick();
	}

	public void ScreenButtonClick()
	{
		// Acts once: after the button is nulled, isSkip is true and further clicks do nothing.
		// Parameter drawers get their own IsSkip flag, while skill draining reads isSkip.
		if (!this.isSkip)
		{
			for (int i = 0; i < this.ParamDrawers.Length; i++)
			{
				if (this.ParamDrawers[i] != null)
				{
					this.ParamDrawers[i].IsSkip = true;
				}
			}
			UnityEngine.Object.Destroy(this.ScreenButton);
			this.ScreenButton = null;
			base.playSE("se_ok");
		}
	}
}
