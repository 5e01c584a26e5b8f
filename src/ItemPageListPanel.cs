/*
 * Splits the filtered bag item list into fixed-size pages, builds cells only for the current page,
 * and drives the next and previous buttons and a page label. pageNow and pageMax are zero-based,
 * while the label shows them one-based. Changing the type or sort pulldown resets to the first
 * page before the base class rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemPageListPanel : ItemListPanel
{
	private int pageNow;
	private int pageMax;
	
	public UIButton NextPageButton;
	public UIButton PrevPageButton;
	public UILabel PageLabel;
	
	public override void OnValueChangeTypePullDown()
	{
		pageNow = 0;
		base.OnValueChangeTypePullDown();
	}
	
	public override void OnValueChangeSortPullDown()
	{
		pageNow = 0;
		base.OnValueChangeSortPullDown();
	}

	protected override void createCellList()
	{
		List<ItemData> list = getItemList();
		int cnt = 0;
		if (list != null && list.Count > 0)
		{
			if (SortPullDown != null) list.Sort(pulldownSortFunc);
			// Moves back to the last page when the current page has become empty, for example after its
			// last item was removed. With 20 per page and 40 items reduced to 39, page 1 stays;
			// reduced to 40 from 41 on page 2, it drops to page 1.
			if (pageNow > 0 && pageNow * cellLimit >= list.Count)
			{
				pageNow = (list.Count - 1) / cellLimit;
			}
			// Cells are reused by slot index and created only when a slot is empty; leftover cells
			// past cnt are removed afterwards by removeOverCells.
			for (int i = 0; i < cellLimit; ++i)
			{
				int n = i + pageNow * cellLimit;
				if (n < list.Count)
				{
					ItemData item = list[n];
					GameObject go = getCell(i);
					if (go == null)
					{
						go = createCell();
					}
					initializeCell(go, item);
					++cnt;
				}
				else
				{
					break;
				}
			}
			// With 30 items and 20 per page, pageMax = 29 / 20 = 1, giving two pages; exactly 20
			// items gives 19 / 20 = 0, one page.
			pageMax = (list.Count - 1) / cellLimit;
		}
		else
		{
			pageMax = 0;
			pageNow = 0;
		}
		removeOverCells(cnt);
		updateNoCellLabel();
		updatePageButton();
	}
	
	/// <summary>
	/// Page size; it divides the item count, so an override must return a positive value.
	/// </summary>
	protected virtual int cellLimit
	{
		get { return 20; }
	}
	
	public void PageClear()
	{
		pageNow = 0;
	}
	
	public void NextPageButtonClick()
	{
		playSE("se_ok");
		// updatePageButton disables each button at its end of the range, so these handlers
		// normally fire only when a move is possible.
		pageNow = UnityUtility.Range(0, pageMax, pageNow + 1);
		RefleshCellList();
	}

	public void PrevPageButtonClick()
	{
		playSE("se_ok");
		pageNow = UnityUtility.Range(0, pageMax, pageNow - 1);
		RefleshCellList();
	}
	
	private void updatePageButton()
	{
		if (NextPageButton != null)
		{
			// With a single page (pageMax 0), both buttons are disabled.
			NextPageButton.isEnabled = (pageMax > 0 && pageNow < pageMax);
		}
		if (PrevPageButton != null)
		{
			PrevPageButton.isEnabled = (pageMax > 0 && pageNow > 0);
		}
		if (PageLabel != null)
		{
			PageLabel.text = string.Format("{0}/{1}", pageNow + 1, pageMax + 1);
		}
	}
}
