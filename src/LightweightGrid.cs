/*
 * Builds a vertical scroll list of Max rows from a small pool of nodeObj copies that are moved and
 * re-initialised as the panel scrolls. Set sizes the widget to cellHeight × Max, creates enough
 * clones to fill the clip area plus brankNodeCount spares, and hooks updateNode to the panel's
 * onClipMove. updateNode works out the first visible row from how far the clip top has moved and
 * gives each row the pool slot equal to row modulo pool size. ObjectInfo pairs a pooled object
 * with the row it currently shows.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// UIGridを疑似的に無限リスト化するためのクラス
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class LightweightGrid : MonoBehaviour
{
	public class ObjectInfo
	{
		public ObjectInfo(GameObject g, int number)
		{
			Obj = g;
			Busy = false;
			Number = number;
		}
		public GameObject Obj { get; private set; }
		public bool Busy;
		public int Number;
		public void SetNumber(int num)
		{
			Number = num;
		}
	}

	#region Cash x editor
	[SerializeField]
	private UIScrollView scrollView = null;
	[SerializeField]
	private UIWidget widget = null;
	#endregion End of Cash x editor

	#region Var x editor
	/// <summary>空のオブジェクト</summary>
	[SerializeField]
	private GameObject nodeObj = null;
	/// <summary>引き伸ばし制限</summary>
	private int brankNodeCount = 3;
	/// <summary>大きさ(1個分)</summary>
	public int cellHeight = 0;
	#endregion

	#region Var private
	/// <summary>表示領域</summary>
	private float clipHeight = 0f;

	/// <summary>
	/// top is the local position of row 0; clipTop is the clip area's top corner when Set ran and
	/// serves as the scroll origin.
	/// </summary>
	private Vector3 top = new Vector3(0f, 0f, 0f);
	private Vector3 clipTop = new Vector3(0f, 0f, 0f);

	/// <summary>アイテムの合計数</summary>
	public int Max { get; private set; }

	/// <summary>項目を初期化するアクション</summary>
	public System.Action<GameObject, int> onInitializeItem;

	/// <summary>登録インデックスのロック</summary>
	private Object thisLock = new Object();

	private List<ObjectInfo> list = new List<ObjectInfo>();
	#endregion End of Var private

	#region functions
	void OnDestroy()
	{
		onInitializeItem = null;
		if (scrollView != null && scrollView.panel != null)
		{
			scrollView.panel.onClipMove = null;
		}
	}
	/// <summary>
	/// ポジションから配列指定を算出
	/// </summary>
	int getIndex(float pos)
	{
		// Converts a local distance into a row count: with cellHeight 100, 250 gives 2. Returns 0
		// when cellHeight is not positive.
		return cellHeight <= 0 ? 0 : (int)(pos / cellHeight);
	}

	/// <summary>
	/// Objectを削除
	/// </summary>
	private void destroyNode()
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

	/// <summary>
	/// 正しく処理できる状態か検査します
	/// </summary>
	private bool Validation()
	{
		var isValid = !UnityUtility.AnyNull(scrollView, widget, nodeObj) && scrollView.panel != null;
		return isValid;
	}
	#endregion

	#region Public functions
	/// <summary>
	/// 初期化
	/// </summary>
	public void Set(int max)
	{
		if (Validation() && cellHeight > 0)
		{
			// The clip callback is detached while the pool is rebuilt and attached again at the
			// end only if clones were made.
			scrollView.panel.onClipMove = null;

			lock (thisLock)
			{
				Max = max;

				destroyNode();

				// Even with no items the widget is one cell tall. Row 0 is then placed half of
				// (widget height - cellHeight) above the centre, so 10 rows of 100 give top.y 450,
				// and row j sits at 450 - 100j.
				int n = (max >= 1) ? max : 1;

				//サイズの更新
				widget.height = cellHeight * n;
				//敷き詰めの更新
				widget.ResetAndUpdateAnchors();

				//原点の調整
				top = new Vector3(0f, (widget.height <= cellHeight) ? 0f : (widget.height - cellHeight) * 0.5f, 0f);

				// Resetting the scroll before reading the panel corners makes clipTop the
				// unscrolled top.
				scrollView.ResetPosition();
				scrollView.UpdatePosition();


				//scrollView内での長方形状の各端の座標を取得
				var ccs = scrollView.panel.worldCorners;
				// The panel corners are in world space; converting them to this object's local
				// space puts them in the same units as cellHeight.
				for (var i = 0; i < 4; i++)
				{
					var wp = ccs[i];
					wp = transform.InverseTransformPoint(wp); //ワールド座標からローカル座標に
					ccs[i] = wp;
				}

				//「一番下の中心部分」〜「一番上の中心部分」を長方形で表された表示範囲が「一番上の中心部分」からどれほどの距離離れているかを算出
				clipHeight = ccs[2].y - ccs[0].y;

				// If the visible area is shorter than one cell, no clones are made and scrolling
				// is not tracked.
				if (clipHeight >= cellHeight)
				{
					//全階層数をアイテム数(上の式)以下に調整
					var t = (Mathf.RoundToInt(clipHeight) + cellHeight - 1) / cellHeight;
					// Pool size is the visible rows rounded up plus the spares: a clip of 430 with
					// cellHeight 100 gives (430 + 99) / 100 = 5, plus 3 makes 8.
					t += brankNodeCount;

					//表示領域の上部を原点とする
					clipTop = new Vector3(ccs[2].x, ccs[2].y, ccs[2].z);

					nodeObj.SetActive(false);
					for (int j = 0; j < t; j++)
					{
						var obj = ((GameObject)Instantiate(nodeObj, transform));
						if (obj != null)
						{
							obj.transform.localPosition = new Vector3(top.x, top.y - (float)j * (float)cellHeight, 0f);

							obj.SetActive(true);
							list.Add(new ObjectInfo(obj, j));
							list[j].Obj.name = j.ToString();
							if (onInitializeItem != null)
							{
								onInitializeItem.Invoke(obj, j);
							}
						}
					}
					scrollView.panel.onClipMove = updateNode;
				}
			}
		}
	}

	/// <summary>
	/// NodeObjectの更新
	/// </summary>
	private void updateNode(UIPanel panel)
	{
		updateNode(panel, false);
	}

	/// <summary>
	/// NodeObjectの更新
	/// </summary>
	private void updateNode(UIPanel panel, bool forceReflesh)
	{
		lock (thisLock)
		{
			var dc = panel.worldCorners;
			for (var i = 0; i < 4; i++)
			{
				var wp = dc[i];
				wp = transform.InverseTransformPoint(wp); //ワールド座標からローカル座標に
				dc[i] = wp;
			}

			// Whole cells between the clip top recorded in Set and the current clip top, measured
			// in this object's local space.
			var pos = getIndex((clipTop.y - dc[2].y));
			for (int i = 0; i < list.Count; i++)
			{
				int p = ((i) + pos);
				// Row p goes to slot p modulo pool size, and the extra step keeps negative p in
				// range: with a pool of 8, p 10 maps to slot 2 and p -3 maps to slot 5.
				int target = (p < 0) ? (list.Count + (p % list.Count)) % list.Count : (p % list.Count);
				list[target].Obj.name = p.ToString();
				list[target].Obj.transform.localPosition = new Vector3(top.x, top.y - (float)p * (float)cellHeight, 0f);

				if (onInitializeItem != null)
				{
					// The callback runs only when a slot takes a new row, unless forceReflesh
					// redraws every slot; rows below 0 or at Max and beyond are passed too.
					if (list[target].Number != p || forceReflesh)
					{
						onInitializeItem.Invoke(list[target].Obj, p);
						list[target].Number = p;
					}
				}
			}
		}
	}

	/// <summary>
	/// スクロール位置をリセットし、指定インデックスの位置まで移動します
	/// </summary>
	public void ResetScrollViewPosition(int index = 0)
	{
		if (Validation())
		{
			scrollView.ResetPosition();
			if (index > 0)
			{
				float y = 0;
				// Scrolls down by index cells but stops at widget height minus clip height: 20
				// rows of 100 with a clip of 430 and index 18 give 1800, capped to 1570. If the
				// widget is shorter than the clip, y stays 0.
				if (widget.height >= clipHeight)
				{
					y = index * cellHeight;

					var max = widget.height - clipHeight;
					if (y >= max)
					{
						y = max;
					}
				}
				scrollView.MoveRelative(new Vector3(0, y, 0));
			}
			scrollView.UpdateScrollbars();
		}
	}

	/// <summary>
	/// 画面で表示している情報を再表示します
	/// </summary>
	public void RefleshNode()
	{
		if (Validation())
		{
			// forceReflesh makes every pooled item run onInitializeItem again, for when item data
			// changed but the visible rows did not.
			updateNode(scrollView.panel, true);
		}
	}
	#endregion End of Public functions
}
