/*
 * Base for panels that show cells in an NGUI scroll view. initialize finds the Grid or Table under
 * ScrollView and its hidden CellTemplate, and createCell clones templates into cellList.
 * refleshScrollView lays the children out again and resets scrolling. Subclasses fill
 * createCellList, and RefleshCellList destroys the old cells before rebuilding through
 * refleshCellList. The no-cell label follows whether cellList is empty each time updateNoCellLabel
 * is called.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AbstractListPanel : AbstractPanel
{
    protected bool isInitialize;

	// セル一覧のビュー
	public UIScrollView ScrollView;

	// セルが無いときのラベル
    public UILabel NoCellLabel;

	//----------------------------------------------------------------
	protected Transform scrollViewTable;

	// セルのテンプレート
	protected GameObject cellTemplate;

	// セル一覧
    protected List<GameObject> cellList;
	
	//----------------------------------------------------------------
    public bool IsInitialize
    {
        get {
            return isInitialize;
        }
    }

    //----------------------------------------------------------------
    protected override void initialize()
	{
		base.initialize();

		noCellLabelActive = false;
		if (ScrollView != null) {
			// A child named Grid is preferred and Table is the fallback. Repositioning later
			// checks the found object for a UIGrid first and then a UITable.
			scrollViewTable = ScrollView.transform.Find("Grid");
			if (scrollViewTable == null) {
				scrollViewTable = ScrollView.transform.Find("Table");
			}
			if (scrollViewTable != null) {
				Transform template = scrollViewTable.transform.Find("CellTemplate");
				if (template != null) {
					cellTemplate = template.gameObject;
					// The template is kept inactive so only its clones show; createCell switches
					// each clone on.
					cellTemplate.SetActive(false);
				}
			}
			if (ScrollView.verticalScrollBar != null) {
				Collider collider = ScrollView.verticalScrollBar.GetComponent<Collider>();
				if (collider != null) {
					// Once this collider is removed, the vertical scroll bar no longer receives
					// touch input through it.
					Destroy(collider);
				}
			}
            // isInitialize becomes true whenever ScrollView is assigned, even if no Grid, Table or
            // template was found.
            isInitialize = true;
		}
	}

    //----------------------------------------------------------------
    protected override void setPanelEnabled(bool enabled) {
        base.setPanelEnabled(enabled);
        if (ScrollView != null) {
            // The scroll view carries its own UIPanel, which is switched together with this
            // panel's.
            ScrollView.panel.enabled = enabled;
        }
    }
	
	//----------------------------------------------------------------
	// ScrollBar
	//----------------------------------------------------------------
	protected GameObject verticalScrollBar
	{
		get {
			return (ScrollView != null && ScrollView.verticalScrollBar != null) ? ScrollView.verticalScrollBar.gameObject : null;
		}
	}

    //----------------------------------------------------------------
    // セル一覧があるかどうか
    protected bool isExistCell
    {
        get {
            return (cellList != null && cellList.Count > 0) ? true : false;
        }
    }

	// セルが無いときのラベルのテキストを設定
	protected void setNoCellLabelText(string text)
	{
        if (NoCellLabel != null) {
            NoCellLabel.text = text;
        }
	}

    // セルが無いときのラベル
    protected bool noCellLabelActive
    {
        get {
            return (NoCellLabel != null && NoCellLabel.gameObject.activeSelf) ? true : false;
        }
        set {
            if (NoCellLabel != null) {
                NoCellLabel.gameObject.SetActive(value);
            }
        }
    }

    //----------------------------------------------------------------
    protected void updateNoCellLabel()
    {
        // A null cellList counts as empty, so the label shows before any cell is created.
        if (isExistCell) {
            // セルあり
            noCellLabelActive = false;
        }
        else {
            // セルなし
            noCellLabelActive = true;
        }
    }

	//----------------------------------------------------------------
	// NGUI のフォローチェックボタンが画面内に存在しない不具合対策
	protected UIGrid scrollViewGrid
	{
		get {
			return scrollViewTable != null ? scrollViewTable.GetComponent<UIGrid>() : null;
		}
	}
	protected void cellCustomSortByNameDesc()
	{
		if (scrollViewTable != null) {
			NGUIUtility.UIGridCustomSortByNameDesc(scrollViewTable.GetComponent<UIGrid>());
		}
	}
	//----------------------------------------------------------------

	protected virtual void resetScrollViewPosition()
	{
		if (ScrollView != null) {
			ScrollView.ResetPosition();
			ScrollView.UpdateScrollbars();
		}
	}

	protected void updateScrollViewPosition()
	{
		if (ScrollView != null) {
			ScrollView.UpdatePosition();
			ScrollView.UpdateScrollbars();
		}
	}

	protected void refleshScrollView()
	{
		if (scrollViewTable != null) {
			UIGrid grid = scrollViewTable.GetComponent<UIGrid>();
			if (grid != null) {
				grid.Reposition();
			}
			else {
				UITable table = scrollViewTable.GetComponent<UITable>();
				if (table != null) {
					table.Reposition();
				}
			}
		}
		resetScrollViewPosition();
		// Turning the scroll view's object off and on again makes it and its children run
		// OnDisable and OnEnable within this call.
		ScrollView.gameObject.SetActive(false);
		ScrollView.gameObject.SetActive(true);
	}

    public void RefleshScrollView()
    {
        refleshScrollView();
    }


    //----------------------------------------------------------------
    // セル一覧の管理

    // セルのカウント
    public int CellCount
    {
        get {
            return cellList == null ? 0 : cellList.Count;
        }
    }

    // 指定のセル
    protected GameObject getCell(int ofs)
    {
        // Returns null for an offset at or past the end, or when no list exists yet.
        if (cellList != null && cellList.Count > ofs) {
            return cellList[ofs];
        }
        return null;
    }

    // セル一覧にセルを追加して作成
    protected GameObject createCell(GameObject cellTemplate, Transform parent)
    {
        // Setting transform.parent keeps the world position, so the local position and scale are
        // reset afterwards. The clone starts inactive like the template and is switched on here.
        GameObject cell = Instantiate(cellTemplate) as GameObject;
        if (cell != null) {
            cell.transform.parent = parent;
            cell.transform.localPosition = Vector3.zero;
            cell.transform.localScale = Vector3.one;
            cell.SetActive(true);
            if (cellList == null) {
                cellList = new List<GameObject>();
            }
            // Names follow the list count before adding, so the third cell is cell_2. After
            // destroyCellList the numbering starts again at cell_0.
            cell.name = "cell_" + cellList.Count;
            cellList.Add(cell);
            return cell;
        }
        return null;
    }

    // セルテンプレートとセル一覧のルートを直接使ってセル一覧にセルを追加して作成
    protected virtual GameObject createCell()
    {
        return createCell(cellTemplate, scrollViewTable);
    }

    // セル一覧を作成
    protected virtual void createCellList()
    {

    }

    // セル一覧を全て削除
    protected void destroyCellList()
    {
        // Destroy is deferred to the end of the frame, so the cells stay children until then while
        // the list is emptied at once.
        if (cellList != null) {
            foreach (GameObject cell in cellList) {
                Destroy(cell);
            }
            cellList.Clear();
        }
    }

	// セル一覧の更新(データを見直したときによぶ)
	protected void refleshCellList()
	{
		createCellList();
		refleshScrollView();
	}
	
	public virtual void RefleshCellList()
	{
		destroyCellList();
		// Invoke runs on scaled time and would not fire with Time.timeScale at 0. In that case the
		// rebuild runs directly instead of 0.01 seconds later.
		if (Time.timeScale > 0f) {
			Invoke("refleshCellList", 0.01f);
		}
		else {
			refleshCellList();
		}
	}


    // 指定の数からセルが多い分は削除
    protected void removeOverCells(int count) 
	{
        // Walks down from the last index to count: with five cells and count 3, indices 4 and 3
        // are removed. Null entries are skipped and stay in the list.
        if (cellList != null && cellList.Count > count) {
            for (int i = cellList.Count - 1; i >= count; i--) {
                GameObject cell = cellList[i];
                if (cell != null) {
                    cellList.Remove(cell);
                    Destroy(cell);
                }
            }
        }
	}
	
}
