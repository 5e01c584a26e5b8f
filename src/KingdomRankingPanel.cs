/*
 * Ranks all humans by one of four measures in a virtualized grid. createCellList sorts the humans
 * in descending order, filters them by tab, assigns ranks and records the player's row. The grid's
 * item callback then fills each visible cell from allHumans by index. Initialize needs all four
 * serialized references set and pauses animals in ranking mode; Close clears the callback and
 * resumes them. The top and myself buttons scroll the grid to row 0 or to the player's row.
 */
using System.Collections.Generic;
using UnityEngine;

public class KingdomRankingPanel : AbstractPanel
{
	/// <summary>
	/// One precomputed row: the human, the main value and tie-break value for the current tab, and
	/// the rank shown.
	/// </summary>
	public class HumanCellData
	{
		public HumanData Target;

		public int Now1;

		public int Now2;

		public int Rank;

		public HumanCellData(HumanData target, int now1, int now2, int rank)
		{
			Target = target;
			Now1 = now1;
			Now2 = now2;
			Rank = rank;
		}
	}

	public enum Tab
	{
		None,
		Money,
		JobPoint,
		SchoolPoint,
		ExplorePoint
	}

	[SerializeField]
	private UILabel MessageLabel;

	[SerializeField]
	private LightweightGrid grid;

	[SerializeField]
	private UIButton TopButton;

	[SerializeField]
	private UIButton MyselfButton;

	private List<HumanCellData> allHumans = new List<HumanCellData>();

	/// <summary>
	/// Index into allHumans of the player's row, left at 0 if the player is filtered out or absent.
	/// </summary>
	private int playerIndex;

	private int cellHeight;

	private Tab currentTab;

	private Vector2 clipOffset;

	private Vector3 localPosition;

	public Tab CurrentTab => currentTab;

	public override void Close()
	{
		if (grid != null)
		{
			grid.onInitializeItem = null;
		}
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Ranking);
		base.Close();
	}

	public void Initialize(Tab tab)
	{
		if (!UnityUtility.AnyNull(MessageLabel, grid, TopButton, MyselfButton))
		{
			addCommonParts(SystemTextExt.GetText(SystemText.TitleKingdomRanking), true, true);
			initialize();
			WorldData.PauseAllAnimals(WorldData.PauseMode.Ranking);
			// Refresh is skipped because createCellList runs once the grid callback is attached.
			changeTab(tab, isReflesh: false);
			grid.onInitializeItem = delegate(GameObject gobj, int realIndex)
			{
				KingdomRankingCell component = (!(gobj != null)) ? null : gobj.GetComponent<KingdomRankingCell>();
				if (component != null)
				{
					// Indices outside allHumans draw an empty cell instead of throwing.
					HumanCellData humanCellData = (realIndex < 0 || realIndex >= allHumans.Count) ? null : allHumans[realIndex];
					if (humanCellData != null)
					{
						component.Initialize(this, humanCellData.Target, humanCellData.Now1, humanCellData.Now2, humanCellData.Rank);
					}
					else
					{
						component.Initialize(this, null, 0, 0, 0);
					}
				}
			};
			createCellList();
			NGUIUtility.SetButtonEvent(TopButton, delegate
			{
				if (IsEnableButtons)
				{
					playSE("se_ok");
					grid.ResetScrollViewPosition(0);
				}
			});
			NGUIUtility.SetButtonEvent(MyselfButton, delegate
			{
				if (IsEnableButtons)
				{
					playSE("se_ok");
					grid.ResetScrollViewPosition(playerIndex);
				}
			});
		}
	}

	private int getUnit1Value(HumanData humanData)
	{
		switch (currentTab)
		{
		case Tab.Money:
			return humanData.Money;
		case Tab.JobPoint:
			return humanData.JobPointTotal;
		case Tab.ExplorePoint:
			return humanData.ExplorePointTotal;
		case Tab.SchoolPoint:
			return humanData.SchoolPointTotal;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Tie-break value: the local points for the job, school and explore tabs, and 0 for Money and
	/// None.
	/// </summary>
	private int getUnit2Value(HumanData humanData)
	{
		switch (currentTab)
		{
		default:
			if (currentTab != Tab.SchoolPoint)
			{
				return 0;
			}
			return humanData.SchoolPointLocal;
		case Tab.JobPoint:
			return humanData.JobPointLocal;
		case Tab.ExplorePoint:
			return humanData.ExplorePointLocal;
		}
	}

	private int sortFunc(HumanData a, HumanData b)
	{
		// Subtracting b from a sorts descending by main value, then by tie-break; a=50 and b=30
		// give 30-50 = -20, so 50 comes first.
		int num = getUnit1Value(b) - getUnit1Value(a);
		if (num == 0)
		{
			num = getUnit2Value(b) - getUnit2Value(a);
		}
		return num;
	}

	protected void createCellList()
	{
		List<HumanData> list = WorldData.GetHumans();
		list = list ?? new List<HumanData>();
		// Sorting runs before filtering and uses the current tab's values, so currentTab must
		// already be set.
		list.Sort(sortFunc);
		allHumans.Clear();
		int rank = 1;
		int num = 0;
		int realIndex = 0;
		playerIndex = 0;
		for (int i = 0; i < list.Count; i++)
		{
			HumanData humanData = list[i];
			if (humanData != null)
			{
				// Job points rank only adults, and school points only non-adults.
				if (currentTab == Tab.JobPoint && !humanData.IsAdult)
				{
					continue;
				}
				if (currentTab == Tab.SchoolPoint && humanData.IsAdult)
				{
					continue;
				}
				int unit1Value = getUnit1Value(humanData);
				int unit2Value = getUnit2Value(humanData);
				// Equal values share a rank, and the next lower value takes its row position:
				// values 90, 90, 70 get ranks 1, 1, 3.
				if (unit1Value < num)
				{
					rank = realIndex + 1;
				}
				num = unit1Value;
				if (humanData.IsPlayer)
				{
					playerIndex = realIndex;
				}
				allHumans.Add(new HumanCellData(humanData, unit1Value, unit2Value, rank));
				realIndex++;
			}
		}
		// The grid is given only a count; cell contents come from onInitializeItem, so allHumans
		// must be filled first.
		grid.Set(allHumans.Count);
		grid.ResetScrollViewPosition(playerIndex);
	}

	public void Tab1ButtonClick()
	{
		changeTab(Tab.Money);
	}

	public void Tab2ButtonClick()
	{
		changeTab(Tab.JobPoint);
	}

	public void Tab3ButtonClick()
	{
		changeTab(Tab.SchoolPoint);
	}

	public void Tab4ButtonClick()
	{
		changeTab(Tab.ExplorePoint);
	}

	private void changeTab(Tab tab, bool isReflesh = true)
	{
		if (tab != currentTab)
		{
			currentTab = tab;
			// The enum value minus one gives the toggle index, so Money (1) maps to toggle 0.
			toggleController.SetActiveToggle((int)(tab - 1));
			if (MessageLabel != null)
			{
				switch (tab)
				{
				case Tab.Money:
					MessageLabel.text = SystemTextExt.GetText(SystemText.KingdomRankingMoney);
					break;
				case Tab.JobPoint:
					MessageLabel.text = SystemTextExt.GetText(SystemText.KingdomRankingJobPoint);
					break;
				case Tab.ExplorePoint:
					MessageLabel.text = SystemTextExt.GetText(SystemText.KingdomRankingExplorePoint);
					break;
				case Tab.SchoolPoint:
					MessageLabel.text = SystemTextExt.GetText(SystemText.KingdomRankingSchoolPoint);
					break;
				}
			}
			if (isReflesh)
			{
				createCellList();
			}
			playSE("se_tab");
		}
	}
}
