/*
 * Builds one page indicator icon per page under a CenterOnChild scroll view and lights the icon of
 * the centered page. Pages are the UIDragScrollView children, and icons are clones of the grid's
 * Template child. Update reads the page number from the centered page's GameObject name. That
 * number is used as a 1-based icon index, so pages must be named 1, 2 and so on, in icon order.
 */
using System.Collections.Generic;
using UnityEngine;

public class PageIconContoroller : MonoBehaviour
{
	public UICenterOnChild CenterOnChild;

	private List<GameObject> pageObjects = new List<GameObject>();
	private List<UISprite> pageIcons = new List<UISprite>();
	private int nowPage = 0;



	private int maxPage
	{
		get { return this.pageIcons.Count; }
	}



	private void Awake()
	{
		if(CenterOnChild != null)
		{
			UIDragScrollView[] scrollViews = CenterOnChild.GetComponentsInChildren<UIDragScrollView>();
			int highestPageNo = scrollViews.Length;

			for(int i=0; i<scrollViews.Length; i++)
			{
				this.pageObjects.Add(scrollViews[i].gameObject);
			}

			UIGrid iconGrid = this.GetComponent<UIGrid>();
			if(iconGrid != null) {
				GameObject iconTemplate = iconGrid.transform.Find("Template").gameObject;

				for(int i=0; i<highestPageNo; i++)
				{
					GameObject newIconObj = Instantiate<GameObject>(iconTemplate);
					if(newIconObj != null)
					{
						newIconObj.transform.parent = iconGrid.transform;
						pageIcons.Add(newIconObj.GetComponent<UISprite>());
					}
				}
				iconTemplate.SetActive(false);
			}

			this.changePage(1);
		}
		else
		{
			// Without CenterOnChild only this component is removed, not its GameObject.
			Destroy(this);
		}
	}

	private void Update()
	{
		int pageNum = 0;

		foreach(var page in pageObjects)
		{
			if(page == CenterOnChild.centeredObject) {
				pageNum = UnityUtility.ParseInt(page.name);
				break;
			}
		}

		if(pageNum > 0 && this.nowPage != pageNum)
		{
			this.changePage(pageNum);
		}
	}

	private void changePage(int newPage)
	{
		// Numbers outside 1 to maxPage are ignored; if no grid was found, maxPage is 0 and no page
		// is ever lit.
		if(newPage > 0 && newPage <= this.maxPage)
		{
			this.nowPage = newPage;

			for(int i=1; i<=pageIcons.Count; i++)
			{
				pageIcons[i-1].spriteName = (i == newPage) ? "page_on" : "page_off";
			}
		}
	}
}
