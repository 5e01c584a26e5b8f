/*
 * Name plate and status widget bound to one battle member. Initialize registers the widget with
 * the member, fills the amulet and plate background, hides the weakness mark and draws without
 * animation. Update then calls reflesh(true) every frame. Each pass clamps the name label width,
 * resizes the name window and refreshes HP and SP only when the values differ. In trace mode it
 * also moves the plate over the member's model on screen, or destroys the plate once the member is
 * dead or not viewable. ShowWeakness and HideWeakness share currentWeakness so that repeated calls
 * with the same attribute do nothing.
 */
using System;
using UnityEngine;

public class BattleStatusDrawer : AbstractWidget
{
	private BattleMember target;

	public UISprite BackGround;

	public UISprite ForeGround;

	public UILabel NameLabel;

	/// <summary>
	/// The name label width is clamped between NameLabelMinWidth (160) and this value (240).
	/// </summary>
	public int NameLabelMaxWidth = 0xF0;

	public int NameLabelMinWidth = 0xA0;

	public UILabel HpLabel;

	public AbstractGauge HpGauge;

	public AbstractGauge SpGauge;

	public ItemInfoDrawer AmuletInfo;

	/// <summary>
	/// When true, reflesh moves the plate to follow the target's model and destroys the plate when
	/// the target dies or stops being viewable.
	/// </summary>
	private bool isTraceTarget;

	private UIWidget widget;

	public GameObject AmuletInfoObject;

	public UISprite NameWindowSprite;

	private string nowNameLabel;

	public GameObject MarkLeadingObject;

	private BattlePanel battlePanel;

	public GameObject WeaknessObject;

	public UISprite WeaknessIcon;

	public UILabel WeaknessLabel;

	/// <summary>
	/// The weakness attribute last drawn. None means nothing is drawn or the cache was reset.
	/// </summary>
	private SkillAttribute currentWeakness;

	public BattleMember Target
	{
		get
		{
			return this.target;
		}
	}

	private void Awake()
	{
		this.widget = base.GetComponent<UIWidget>();
	}

	private void Update()
	{
		this.reflesh(true);
	}

	public void Initialize(BattlePanel rootBattlePanel, BattleMember target, bool isTraceTarget)
	{
		this.battlePanel = rootBattlePanel;
		this.target = target;
		target.SetStatusDrawer(this);
		this.isTraceTarget = isTraceTarget;
		if (target.Data != null)
		{
			// Monsters keep DontLike; other members use the player's friend rank for their animal.
			FriendRank rank = FriendRank.DontLike;
			if (!target.Data.IsMonster)
			{
				rank = base.playerData.FindFriendRank(target.Data.AnimalId);
			}
			if (this.AmuletInfo != null)
			{
				this.AmuletInfo.Initialize(target.Amulet);
			}
			if (this.AmuletInfoObject != null && this.AmuletInfo != null)
			{
				this.AmuletInfoObject.SetActive(target.Amulet.IsExist);
			}
			NamePlateCell.SetNamePlateBackGround(target.Data, rank, this.BackGround, this.ForeGround);
			// The foreground starts disabled; callers turn it on through
			// SetEnabledNamePlateForeGround.
			this.SetEnabledNamePlateForeGround(false);
		}
		this.HideWeakness();
		// Passes false so the gauges jump straight to the current values instead of animating.
		this.reflesh(false);
		if (this.MarkLeadingObject != null)
		{
			this.MarkLeadingObject.SetActive(false);
		}
	}

	public void SetEnabledNamePlateForeGround(bool enabled)
	{
		if (this.ForeGround != null)
		{
			this.ForeGround.enabled = enabled;
		}
	}

	private void reflesh(bool isAnimation)
	{
		if (this.NameLabel != null)
		{
			string text;
			if (this.target != null && this.target.Data != null)
			{
				if (this.target.Data.IsHuman)
				{
					text = this.target.Data.GetHuman.WrapName;
				}
				else
				{
					text = this.target.Data.Name;
				}
			}
			else
			{
				text = null;
			}
			// Only the non-animated call from Initialize writes the name; per-frame calls just
			// re-apply the size rules to the existing text.
			if (!isAnimation)
			{
				this.NameLabel.text = text;
			}
			if (base.gameObject.activeSelf && base.enabled)
			{
				// When the text changes, the label is set to ResizeFreely so it can grow to fit,
				// then clamped. For example, a width of 300 becomes ClampContent at 240, and the
				// window becomes 288 wide.
				if (this.nowNameLabel != this.NameLabel.text)
				{
					this.nowNameLabel = this.NameLabel.text;
					this.NameLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
				}
				if (this.NameLabelMaxWidth < this.NameLabel.width)
				{
					this.NameLabel.overflowMethod = UILabel.Overflow.ClampContent;
					this.NameLabel.width = this.NameLabelMaxWidth;
				}
				else if (this.NameLabel.width < this.NameLabelMinWidth)
				{
					this.NameLabel.overflowMethod = UILabel.Overflow.ClampContent;
					this.NameLabel.width = this.NameLabelMinWidth;
				}
				if (this.NameWindowSprite != null)
				{
					this.NameWindowSprite.width = this.NameLabel.width + 48;
					this.NameWindowSprite.height = this.NameLabel.height + 36;
				}
			}
		}
		if (this.HpLabel != null)
		{
			this.HpLabel.text = ((this.target == null) ? null : this.target.NowHP.ToString());
		}
		if (this.HpGauge != null)
		{
			this.HpGauge.gameObject.SetActive(!(this.target == null));
			if (this.target != null)
			{
				// NowValue is truncated before the compare, so a gauge at 42.7 counts as equal to
				// 42 HP and SetValue runs only on a real change.
				int num = (int)this.HpGauge.NowValue;
				if (num != this.target.NowHP)
				{
					this.HpGauge.SetValue((float)this.target.NowHP, (float)this.target.MaxHP, isAnimation);
				}
			}
		}
		if (this.SpGauge != null)
		{
			this.SpGauge.gameObject.SetActive(!(this.target == null));
			if (this.target != null)
			{
				int num2 = (int)this.SpGauge.NowValue;
				if (num2 != this.target.NowSP)
				{
					this.SpGauge.SetValue((float)this.target.NowSP, (float)this.target.MaxSP, isAnimation);
					// The gauge color depends on IsMaxSP, and it is reapplied only when the SP
					// value changes.
					this.SpGauge.SetSpriteColor((!this.target.IsMaxSP) ? UnityUtility.MakeColor(0x2f, 0x6f, 0xbf, 0xff) : UnityUtility.MakeColor(0xf7, 0x94, 0x1d, 0xff));
				}
			}
		}
		if (this.isTraceTarget && this.target != null && this.target.Data != null)
		{
			if (this.target.IsAlive && this.target.Data.IsView)
			{
				bool isVisibleInCamera = this.target.ViewObject.IsVisibleInCamera;
				// An alpha of 0 hides the plate while the model is off-camera but keeps the widget
				// alive.
				this.widget.alpha = ((!isVisibleInCamera) ? 0f : 1f);
				if (isVisibleInCamera)
				{
					Transform namePlateTarget = this.target.ViewObject.NamePlateTarget;
					if (namePlateTarget != null)
					{
						Vector3 vector = base.Root.WorldToRootPosition(namePlateTarget.position, base.Root.MainCamera);
						// The plate is raised 100 for back-row enemies and 50 for middle-row
						// enemies, plus 48 while the turn display shows. A back-row enemy
						// therefore ends 148 higher.
						if (this.target.IsEnemyBack)
						{
							vector.y += 100f;
						}
						else if (this.target.IsEnemyMiddle)
						{
							vector.y += 50f;
						}
						if (this.battlePanel.IsShowTurn)
						{
							vector.y += 48f;
						}
						base.transform.localPosition = vector;
					}
					else if (this.target.ViewObject.IsLoadedModel)
					{
					}
				}
			}
			else
			{
				// Runs only in trace mode: the widget removes itself once its target is dead or
				// not viewable.
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
		// The leading mark is refreshed only while the turn display shows; otherwise it keeps its
		// last state.
		if (this.MarkLeadingObject != null && this.battlePanel.IsShowTurn)
		{
			this.MarkLeadingObject.SetActive(this.battlePanel.IsLeading(this.target));
		}
	}

	private void OnClick()
	{
		if (this.target != null)
		{
			this.target.LockOn();
		}
	}

	public void ShowWeakness(SkillAttribute attribute)
	{
		// None is ignored entirely and does not hide an existing mark.
		if (SkillAttribute.None != attribute)
		{
			if (this.WeaknessObject != null)
			{
				// Showing the mark again always redraws it, while an already-visible mark with the
				// same attribute returns early.
				if (!this.WeaknessObject.activeSelf)
				{
					this.WeaknessObject.SetActive(true);
				}
				else if (this.currentWeakness == attribute)
				{
					return;
				}
			}
			this.currentWeakness = attribute;
			AtlasImage atlasImage;
			string text;
			switch (attribute)
			{
			case SkillAttribute.Slash:
				atlasImage = AtlasImage.mark_sword;
				text = SystemText.WeaponSlash.GetText();
				break;
			case SkillAttribute.Blow:
				atlasImage = AtlasImage.mark_axe;
				text = SystemText.WeaponBlow.GetText();
				break;
			case SkillAttribute.Shoot:
				atlasImage = AtlasImage.mark_gun;
				text = SystemText.WeaponShoot.GetText();
				break;
			// An unhandled attribute gets the None sprite and an empty label.
			default:
				atlasImage = AtlasImage.None;
				text = null;
				break;
			}
			if (this.WeaknessIcon != null)
			{
				this.WeaknessIcon.spriteName = atlasImage.ToString();
			}
			if (this.WeaknessLabel != null)
			{
				if (text != null)
				{
					// Only a known weapon name is put into the weakness format; null stays null.
					text = string.Format(SystemText.BattleWeaknessFormat.GetText(), text);
				}
				this.WeaknessLabel.text = text;
			}
		}
	}

	public void HideWeakness()
	{
		if (this.WeaknessObject != null)
		{
			this.WeaknessObject.SetActive(false);
		}
		// Resetting the cache makes the next ShowWeakness draw again.
		this.currentWeakness = SkillAttribute.None;
	}

	public void StatusButtonClick()
	{
	}
}
