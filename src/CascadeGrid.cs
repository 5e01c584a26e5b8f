/*
 * Shows a paged grid by reusing a fixed pool of Range.x × Range.y copies of nodeObj under a
 * UIGrid. initialize, run once from Awake or Set, clones the pool and configures the grid. Set
 * stores the item count and redraws, and AddPage moves by pages. updateNode renumbers every pooled
 * object for the current page and hands each one to onInitializeItem. addPage keeps page within 0
 * and MaxPage - 1.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UIGridをカスケーディング表示するためのクラス
/// </summary>
[RequireComponent(typeof(UIGrid))]
public class CascadeGrid : MonoBehaviour
{
	/// <summary>空のオブジェクト</summary>
	[SerializeField] public GameObject nodeObj;

	/// <summary>一画面で表示する個数</summary>
	[SerializeField]
	private Vector2 Range;

	private UIGrid grid = null;

	/// <summary>
	/// page is zero-based; max is the total item count passed to Set.
	/// </summary>
	private int page;
	private int max;

	private bool initializeCheck;

	/// <summary>項目を初期化するアクション</summary>
	public System.Action<GameObject, int> onInitializeItem;

	/// <summary>登録インデックスのロック</summary>
	private Object thisLock = new Object();

	private List<LightweightGrid.ObjectInfo> list = new List<LightweightGrid.ObjectInfo>();

	/// <summary>
	/// 現在のページ数を取得します
	/// </summary>
	public int Page
	{
		get { return page; }
	}

	/// <summary>
	/// 最大ページ数を取得
	/// </summary>
	public int MaxPage
	{
		get
		{
			if (Range.x > 0 && Range.y > 0)
			{
				int range = (int)(Range.x * Range.y);
				// Rounds up: with Range 3 × 2 and max 13, (13 + 6 - 1) / 6 gives 3 pages.
				return (max + range - 1) / range;//切り上げでページ数算出
			}
			return 0;
		}
	}

	#region Private Function
	/// <summary>
	/// 正しく処理できる状態か検査します
	/// </summary>
	private bool Validation()
	{
		var isValid = !UnityUtility.AnyNull(nodeObj);
		return isValid && grid != null;
	}

	/// <summary>
	/// 破棄
	/// </summary>
	private void OnDestroy()
	{
		onInitializeItem = null;
		lock (thisLock)
		{
			foreach (var t in list)
			{
				if (t.Obj != null)
				{
					t.Obj.SetActive(false);
					Destroy(t.Obj);
				}
			}
			list.Clear();
		}
	}

	/// <summary>
	/// NodeObject作成
	/// </summary>
	void initialize()
	{
		if (!initializeCheck)
		{
			initializeCheck = true;

			grid = gameObject.GetComponent<UIGrid>();
			if (Validation())
			{
				//UIGridのソートを変更します
				grid.sorting = UIGrid.Sorting.Custom;
				// Sorting by sibling index keeps the grid in instantiation order, which matches
				// the pool order that updateNode numbers.
				grid.onCustomSort = (a, b) => a.GetSiblingIndex().CompareTo(b.GetSiblingIndex());

				//UIGridの最大縦配置数を変更します
				if (grid.arrangement == UIGrid.Arrangement.Horizontal)
				{
					grid.maxPerLine = (int)Range.x;
				}
				else
				{
					grid.maxPerLine = (int)Range.y;
				}

				// The template is hidden so only the clones show; each clone is activated and
				// named after its slot.
				nodeObj.SetActive(false);

				for (int i = 0; i < Range.x * Range.y; i++)
				{
					GameObject obj = Instantiate(nodeObj, transform) as GameObject;
					if (obj != null)
					{
						obj.SetActive(true);
						list.Add(new LightweightGrid.ObjectInfo(obj, i));
						list[i].Obj.name = i.ToString();
					}
				}
				grid.Reposition();
			}
		}
	}


	void Awake()
	{
		lock (thisLock)
			initialize();
	}
	#endregion

	#region Public Function
	/// <summary>
	/// 画面を更新します
	/// </summary>
	public void Set(int max, bool pageClear)
	{
		// pageClear returns to the first page; otherwise the current page is kept and clamped to
		// the new count by addPage(0).
		if (pageClear)
		{
			this.page = 0;
		}
		this.max = max;
		lock (thisLock)
		{
			initialize();
			addPage(0);
			updateNode();
		}
	}

	/// <summary>
	/// NodeObjectの更新
	/// </summary>
	private void updateNode()
	{
		// Runs only when every slot was created, so that each list index matches a slot.
		if (Range.x * Range.y == list.Count)
		{
			// Item numbers on a page start at page × slots: on page 2 of a 3 × 2 grid they run
			// from 12 to 17. Numbers at or past max are passed on as well.
			int c = page * (int)(Range.x * Range.y);
			for (var i = 0; i < Range.x * Range.y; i++)
			{
				var j = c + i;
				list[i].SetNumber(j);
				list[i].Obj.name = j.ToString();
				if (onInitializeItem != null)
				{
					onInitializeItem.Invoke(list[i].Obj, j);
				}
			}
		}
	}

	/// <summary>指定値分のページ変化をして、指定値分を変化させたときに指定値分のページとして認めるかどうか</summary>
	private bool addPage(int val)
	{
		int oldPage = page;
		page += val;
		// When max is 0, MaxPage is 0, so page is first set to -1 and then raised to 0 by the next
		// check.
		if (page >= MaxPage)
		{
			page = MaxPage - 1;
		}
		if (page < 0)
		{
			page = 0;
		}
		// True only if clamping leaves page at a different value; AddPage(1) on the last page
		// returns false.
		return !(oldPage == page);
	}

	/// <summary>指定値分だけページ変化した場合、有効なページ変化かどうか</summary>
	public bool TestPageChange(int val)
	{
		// The old page is restored afterwards, so this only reports whether AddPage(val) would
		// move.
		var oldPage = page;
		var b = addPage(val);
		page = oldPage;
		return b;
	}

	/// <summary>ページの変更</summary>
	/// <param name="val">変更値</param>
	public void AddPage(int val)
	{
		if (Validation() && addPage(val))
		{
			// The sound plays only when the page actually changes.
			GameSystem.Instance.AudioManager.PlaySE("se_ok");
			lock (thisLock)
				updateNode();
		}
	}

	/// <summary>画面で表示している情報を再表示します</summary>
	public void RefleshNode()
	{
		if (Validation())
		{
			addPage(0);
			lock (thisLock)
				updateNode();
		}
	}
	#endregion Public Function
}
