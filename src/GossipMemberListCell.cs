/*
 * List cell for one gossip subcategory. It looks up the person who holds that ranking, shows the
 * subcategory title, and through its AnimalInfoDrawer shows only the detail label that fits the
 * category, such as money or strength, or the fish record weight for the fish master. When the
 * holder is the player, some categories complete an achievement as a side effect of building the
 * cell. Clicking hands the cell back to its parent panel, which can read HumanData from it.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AnimalInfoDrawer))]
public class GossipMemberListCell : AbstractListCell
{
	public UILabel SubCategoryLabel;

	private GossipMemberListPanel parentPanel;

	private HumanData humanData;

	private GossipMemberListPanel.SubCategory subCategory;

	public GameObject ExistOnlyObject;

	public UILabel FishWeight;

	public HumanData HumanData
	{
		get
		{
			return this.humanData;
		}
	}

	private GossipMemberListPanel.SubCategory SubCategory
	{
		get
		{
			return this.subCategory;
		}
	}

	public void Initialize(GossipMemberListPanel parentPanel, GossipMemberListPanel.SubCategory subCategory)
	{
		this.parentPanel = parentPanel;
		this.subCategory = subCategory;
		// May be null when nobody holds the category; ExistOnlyObject and the none-person name
		// handle that case.
		this.humanData = GossipMemberListPanel.GetSubCategoryHuman(subCategory);
		if (this.SubCategoryLabel != null)
		{
			this.SubCategoryLabel.text = GossipMemberListPanel.GetSubCategoryTitle(this.humanData, subCategory);
		}
		if (this.ExistOnlyObject != null)
		{
			this.ExistOnlyObject.SetActive(this.humanData != null);
		}
		AnimalInfoDrawer component = base.GetComponent<AnimalInfoDrawer>();
		if (component != null)
		{
			if (component.SexDetailsLabel != null)
			{
				bool active;
				// The sex details label shows for the lover, friend, age and enacon categories and
				// hides for all others.
				switch (subCategory)
				{
				case GossipMemberListPanel.SubCategory.LoversMostMale:
				case GossipMemberListPanel.SubCategory.LoversMostFemale:
				case GossipMemberListPanel.SubCategory.PeopleFriendsMost:
				case GossipMemberListPanel.SubCategory.AnimalFriendsMost:
				case GossipMemberListPanel.SubCategory.AgeMax:
				case GossipMemberListPanel.SubCategory.EnaconMale:
				case GossipMemberListPanel.SubCategory.EnaconFemale:
					active = true;
					break;
				default:
					active = false;
					break;
				}
				component.SexDetailsLabel.gameObject.SetActive(active);
			}
			// Each stat label below is visible only for its own category, so at most one of them
			// shows.
			if (component.BrokenHeartLabel != null)
			{
				component.BrokenHeartLabel.gameObject.SetActive(subCategory == GossipMemberListPanel.SubCategory.HeartbreakMax);
			}
			if (component.MoneyLabel != null)
			{
				component.MoneyLabel.gameObject.SetActive(subCategory == GossipMemberListPanel.SubCategory.MoneyMax);
			}
			if (component.AgilityLabel != null)
			{
				component.AgilityLabel.gameObject.SetActive(subCategory == GossipMemberListPanel.SubCategory.AgilityMax);
			}
			if (component.StrengthLabel != null)
			{
				component.StrengthLabel.gameObject.SetActive(subCategory == GossipMemberListPanel.SubCategory.StrengthMax);
			}
			if (component.SpiritLabel != null)
			{
				component.SpiritLabel.gameObject.SetActive(subCategory == GossipMemberListPanel.SubCategory.SpiritMax);
			}
			if (component.TotalValue3SLabel != null)
			{
				component.TotalValue3SLabel.gameObject.SetActive(subCategory == GossipMemberListPanel.SubCategory.TotalValue3SMax);
			}
			// With no holder, the fish weight label keeps whatever visibility it had.
			if (this.humanData != null && this.FishWeight != null)
			{
				if (subCategory == GossipMemberListPanel.SubCategory.FishMaster)
				{
					this.FishWeight.gameObject.SetActive(true);
					List<FishingCompetition.FishInfo> fishRanking = WorldData.Companys.FishCompe.FishRanking;
					// Matches the ranking entry by AnimalId; with no ranking or no match, the
					// weight text is left unchanged.
					FishingCompetition.FishInfo fishInfo = (fishRanking != null) ? fishRanking.Find((FishingCompetition.FishInfo h) => h.Human != null && h.Human.AnimalId == this.humanData.AnimalId) : null;
					if (fishInfo != null && this.FishWeight != null)
					{
						this.FishWeight.text = string.Format(SystemText.FishWaitFormat.GetText(), SystemText.Record.GetText(), fishInfo.Weight);
					}
				}
				else
				{
					this.FishWeight.gameObject.SetActive(false);
				}
			}
			// Called even with a null holder; the none-person name is written after it, so any
			// name this call sets is replaced.
			component.Initialize(this.humanData);
			if (this.humanData == null)
			{
				component.NameLabel.text = SystemText.NonePerson.GetText();
			}
			else if (this.humanData.IsPlayer)
			{
				// Completion is requested each time a cell is built with the player as holder; the
				// money, stat, fish master and enacon categories award nothing.
				switch (subCategory)
				{
				case GossipMemberListPanel.SubCategory.LoversMostMale:
					WorldData.Achievement.SetComplete(AchievementData.Kind.MoteKing);
					break;
				case GossipMemberListPanel.SubCategory.LoversMostFemale:
					WorldData.Achievement.SetComplete(AchievementData.Kind.MoteQueen);
					break;
				case GossipMemberListPanel.SubCategory.PeopleFriendsMost:
					WorldData.Achievement.SetComplete(AchievementData.Kind.Popular);
					break;
				case GossipMemberListPanel.SubCategory.AnimalFriendsMost:
					WorldData.Achievement.SetComplete(AchievementData.Kind.Handler);
					break;
				case GossipMemberListPanel.SubCategory.AgeMax:
					WorldData.Achievement.SetComplete(AchievementData.Kind.Longevity);
					break;
				case GossipMemberListPanel.SubCategory.HeartbreakMax:
					WorldData.Achievement.SetComplete(AchievementData.Kind.LostLove);
					break;
				}
			}
		}
	}

	public override void OnClick()
	{
		base.OnClick();
		// Relies on Initialize having set parentPanel.
		this.parentPanel.SelectCell(this);
	}
}
