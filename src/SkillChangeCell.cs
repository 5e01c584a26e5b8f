/*
 * One equipped-skill slot in a SkillChangePanel, drawing its skill and a background that marks SP
 * and selected states. Clicks reach the panel only when the slot can take the list cell currently
 * selected there.
 */
using UnityEngine;

[RequireComponent(typeof(SkillInfoDrawer))]
public class SkillChangeCell : AbstractListCell
{
	public UISprite BackGround;
	
	SkillChangePanel parentPanel;
	SkillData skill;
	SkillInfoDrawer infoDrawer;

	SkillChangeListCell selectedListCell { get { return parentPanel == null ? null : parentPanel.SelectedListCell; } }

	/// <summary>
	/// Parsed from the GameObject's name, so each cell object must be named after a SkillSlot
	/// member.
	/// </summary>
	public SkillSlot Slot { get { return EnumUtility.Parse<SkillSlot>(this.gameObject.name); } }
	
	public SkillData Skill { get { return this.skill; } }

	public bool IsSpSkill { get { return Slot == SkillSlot.SpSkill; } }
	
	void Awake()
	{
		infoDrawer = GetComponent<SkillInfoDrawer>();
	}
	
	public void Initialize(SkillChangePanel parentPanel, SkillData skill)
	{
		this.parentPanel = parentPanel;
		this.skill = skill;
	}

	public void Reflesh()
	{
		infoDrawer.Initialize(skill, false);

		if(BackGround != null)
		{
			BackGround.spriteName = (IsSpSkill ? (isSelected ? AtlasImage.SlotOnS0 : AtlasImage.SlotOffS0) : (isSelected ? AtlasImage.SlotOnS : AtlasImage.SlotOffS )).GetName();
		}
	}

	bool isSelected
	{
		get
		{
			if(this.parentPanel.SelectedEquippedCell == this)
				return true;
			return false;
		}
	}

	bool isEnable
	{
		get
		{
			if(selectedListCell != null)
			{
				// With a list skill selected, the SP slot accepts only SP skills or an empty
				// entry, and other slots refuse SP skills.
				if(IsSpSkill)
				    return selectedListCell.IsSpSkill || selectedListCell.IsEmpty;
                if(selectedListCell.IsSpSkill)
                    return false;
			}
			return true;
		}
	}
	
	public override void OnClick ()
	{
		if(isEnable)
		{
			base.OnClick ();

			parentPanel.SelectCell(this);
		}
	}
}
