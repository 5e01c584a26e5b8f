/*
 * Builds list cells under listRoot from a hidden template and keeps the NGUI grid or table laid
 * out. Initialize must run first; it stores the owning AutoMovePanel and finds the layout
 * component. resetPositionCoroutine asks for a reposition twice: once in LateUpdate of the same
 * frame, and once from a coroutine that waits until listRoot's child count matches cellList.
 * stopPositionCoroutine cancels that wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AbstractListViewModel : MonoBehaviour
	, IViewModel
{
    [SerializeField]
    private UIScrollView ScrollView;
    [SerializeField]
    private GameObject listRoot;
    [SerializeField]
    private GameObject cellTemplate;
    private List<GameObject> cellList;
    private Transform scrollViewTable;
    protected AutoMovePanel panel;

    public virtual void Initialize(IModel panel)
	{
        // The cast throws when the given model is not an AutoMovePanel. scrollViewTable is set
        // only when ScrollView and cellTemplate are assigned and listRoot has a UIGrid or UITable;
        // otherwise repositioning does nothing.
        this.panel = (AutoMovePanel)panel;
        if ((ScrollView != null) && (cellTemplate != null)) {
            cellTemplate.SetActive(false);
            UIGrid grid = listRoot.GetComponent<UIGrid>();
            if ((grid) != null) {
                scrollViewTable = grid.gameObject.transform;
            }
            else {
                UITable component = listRoot.GetComponent<UITable>();
                if ((component) != null) {
                    scrollViewTable = component.gameObject.transform;
                }
            }
        }
	}

    //----------------------------------------------------------------
    private void reposition()
    {
        if (this.scrollViewTable != null) {
            UIGrid component = this.scrollViewTable.GetComponent<UIGrid>();
            if (component != null) {
                component.Reposition();
            }
            else {
                UITable table = this.scrollViewTable.GetComponent<UITable>();
                if (table != null) {
                    table.Reposition();
                }
            }
        }
    }

    protected void resetScrollViewPosition()
    {
        if (this.ScrollView != null) {
            this.ScrollView.ResetPosition();
            this.ScrollView.UpdateScrollbars();
        }
    }

    private void LateUpdate()
    {
        // LateUpdate runs after every Update of the frame, so cells created earlier in the frame
        // are laid out here once.
        if (this.resetPositionFlag)
        {
            this.reposition();
            this.resetPositionFlag = false;
        }
    }

    private bool resetPositionFlag;

    private IEnumerator resetPosition()
    {
        if (!this.resetPositionBusy)
        {
            this.resetPositionBusy = true;
            if (this.scrollViewTable != null)
            {
                if ((this.cellList != null) && (0 < this.cellList.Count))
                {
                    // Destroyed cells stay children until the end of the frame, so this waits one
                    // frame at a time until the child count equals the list size. Busy stays set
                    // meanwhile, so further requests only raise the flag.
                    while (this.cellList.Count != this.scrollViewTable.childCount)
                    {
                        yield return null;
                    }
                }
                this.reposition();
            }
            this.resetPositionBusy = false;
        }
        yield break;
    }

    protected void resetPositionCoroutine()
    {
        this.resetPositionFlag = true;
        // When the behaviour is disabled or its object is inactive, no coroutine is started and
        // only the LateUpdate flag is raised.
        if (base.enabled && base.gameObject.activeSelf && !this.resetPositionBusy) {
            this.resetPositionHandle = base.StartCoroutine(this.resetPosition());
        }
    }

    protected void stopPositionCoroutine()
    {
        if (this.resetPositionHandle != null) {
            base.StopCoroutine(this.resetPositionHandle);
            this.resetPositionHandle = null;
            // Clearing busy lets the next resetPositionCoroutine start a new wait.
            this.resetPositionBusy = false;
        }
    }

    private bool resetPositionBusy;
    private Coroutine resetPositionHandle;

    //----------------------------------------------------------------
    //セル一覧の管理
    protected GameObject createCell()
    {
        GameObject cell = UnityEngine.Object.Instantiate(this.cellTemplate) as GameObject;
        if (cell != null) {
            // Cells go under listRoot, and local position and scale are reset after parenting.
            // Each name uses the count before adding, so the first cell is cell_0.
            cell.transform.parent = this.listRoot.transform;
            cell.transform.localPosition = Vector3.zero;
            cell.transform.localScale = Vector3.one;
            cell.SetActive(true);
            if (this.cellList == null) {
                this.cellList = new List<GameObject>();
            }
            cell.name = "cell_" + this.cellList.Count;
            this.cellList.Add(cell);
            return cell;
        }
        return null;
    }

    protected void destroyCellList()
    {
        if (this.cellList != null) {
            foreach (GameObject cell in this.cellList) {
                UnityEngine.Object.Destroy(cell);
            }
            this.cellList.Clear();
        }
    }

}
