// Stand-in for NGUI: UIGrid, UITable, UIScrollView, UICenterOnChild, UIDragScrollView, UIViewport (child layout and scroll position as plain math).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	/// <summary>Children per row (or column); 0 means no limit.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public Comparison<Transform> onCustomSort;

	/// <summary>The children in layout order.</summary>
	public List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		var list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i) list.Add(myTrans.GetChild(i));

		if (sorting != Sorting.None && arrangement != Arrangement.CellSnap)
		{
			if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.Compare(a.name, b.name));
			else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
			else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
			else if (onCustomSort != null) list.Sort(onCustomSort);
		}
		return list;
	}

	/// <summary>The child at that place of the layout order, or null.</summary>
	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return (index >= 0 && index < list.Count) ? list[index] : null;
	}

	/// <summary>Places the children on the cell raster, left to right and top to bottom from the grid's origin.</summary>
	public virtual void Reposition()
	{
		List<Transform> list = GetChildList();
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			float depth = pos.z;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
			}
			else
			{
				pos = (arrangement == Arrangement.Horizontal) ?
					new Vector3(cellWidth * x, -cellHeight * y, depth) :
					new Vector3(cellWidth * y, -cellHeight * x, depth);
			}
			t.localPosition = pos;
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : UIWidgetContainer
{
	/// <summary>Children per row; 0 puts all in one row.</summary>
	public int columns = 0;
	public Vector2 padding = Vector2.zero;

	/// <summary>Stacks the active children by their widget bounds, rows going down from the table's origin.</summary>
	public virtual void Reposition()
	{
		Transform myTrans = transform;
		var children = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (t.gameObject.activeSelf) children.Add(t);
		}
		if (children.Count == 0) return;

		int cols = (columns > 0) ? children.Count / columns + 1 : 1;
		int rows = (columns > 0) ? columns : children.Count;
		var bounds = new Bounds[cols, rows];
		var boundsRows = new Bounds[rows];
		var boundsCols = new Bounds[cols];
		int x = 0, y = 0;
		foreach (Transform t in children)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
			Vector3 scale = t.localScale;
			b = NGUIMath.FromMinMax(Vector3.Scale(b.min, scale), Vector3.Scale(b.max, scale));
			bounds[y, x] = b;
			boundsRows[x] = NGUIMath.Encapsulate(boundsRows[x], b);
			boundsCols[y] = NGUIMath.Encapsulate(boundsCols[y], b);
			if (++x >= columns && columns > 0) { x = 0; ++y; }
		}

		float xOffset = 0f, yOffset = 0f;
		x = 0; y = 0;
		foreach (Transform t in children)
		{
			Bounds b = bounds[y, x];
			Bounds br = boundsRows[x];
			Bounds bc = boundsCols[y];
			Vector3 pos = t.localPosition;
			pos.x = xOffset + b.extents.x - b.center.x + padding.x;
			pos.y = -yOffset - b.extents.y - b.center.y - padding.y;
			xOffset += br.size.x + padding.x * 2f;
			t.localPosition = pos;
			if (++x >= columns && columns > 0) { x = 0; ++y; xOffset = 0f; yOffset += bc.size.y + padding.y * 2f; }
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;
	public float scrollWheelFactor = 0.25f;
	public float momentumAmount = 35f;
	public float dampenStrength = 9f;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	[NonSerialized] Vector3 mMomentum = Vector3.zero;
	[NonSerialized] float mScroll = 0f;
	[NonSerialized] bool mIgnoreCallbacks = false;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
	bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

	/// <summary>Bounds of the content widgets, relative to the scroll view.</summary>
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform); } }

	public bool shouldMoveHorizontally
	{
		get { UIPanel p = panel; return p != null && Mathf.RoundToInt(bounds.size.x - p.finalClipRegion.z) > 0; }
	}

	public bool shouldMoveVertically
	{
		get { UIPanel p = panel; return p != null && Mathf.RoundToInt(bounds.size.y - p.finalClipRegion.w) > 0; }
	}

	/// <summary>Back to the top-left of the content.</summary>
	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, false);
		SetDragAmount(0f, 0f, true);
	}

	/// <summary>Moves the content to the position given by the scroll bars.</summary>
	public void UpdatePosition()
	{
		if (!mIgnoreCallbacks && (horizontalScrollBar != null || verticalScrollBar != null))
		{
			mIgnoreCallbacks = true;
			float x = (horizontalScrollBar != null) ? horizontalScrollBar.value : 0f;
			float y = (verticalScrollBar != null) ? verticalScrollBar.value : 0f;
			SetDragAmount(x, y, false);
			mIgnoreCallbacks = false;
			UpdateScrollbars();
		}
	}

	/// <summary>Moves the content so that x, y (0..1) of its scrollable range are in view.</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		UIPanel p = panel;
		if (p == null) return;
		mMomentum = Vector3.zero;
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;

		Vector4 clip = p.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float left = b.min.x + hx, right = b.max.x - hx;
		float bottom = b.min.y + hy, top = b.max.y - hy;
		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);

		if (!updateScrollbars)
		{
			Vector3 pos = transform.localPosition;
			if (canMoveHorizontally) pos.x += clip.x - ox;
			if (canMoveVertically) pos.y += clip.y - oy;
			transform.localPosition = pos;
		}
		if (canMoveHorizontally) clip.x = ox;
		if (canMoveVertically) clip.y = oy;
		Vector4 cr = p.baseClipRegion;
		p.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
		if (updateScrollbars) UpdateScrollbars();
	}

	/// <summary>Moves the content by a local offset; the clip area follows the other way.</summary>
	public void MoveRelative(Vector3 relative)
	{
		UIPanel p = panel;
		transform.localPosition += relative;
		if (p != null)
		{
			Vector2 co = p.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			p.clipOffset = co;
		}
		UpdateScrollbars();
	}

	/// <summary>Sets the scroll bars from the content position.</summary>
	public void UpdateScrollbars()
	{
		UIPanel p = panel;
		if (p == null) return;
		Bounds b = bounds;
		Vector4 clip = p.finalClipRegion;
		mIgnoreCallbacks = true;
		if (horizontalScrollBar != null && b.max.x > b.min.x)
		{
			float half = Mathf.Round(clip.z * 0.5f);
			float contentMin = (clip.x - half) - b.min.x;
			float contentMax = b.max.x - (clip.x + half);
			SetBar(horizontalScrollBar, contentMin, contentMax, b.size.x, half * 2f, false);
		}
		if (verticalScrollBar != null && b.max.y > b.min.y)
		{
			float half = Mathf.Round(clip.w * 0.5f);
			float contentMin = (clip.y - half) - b.min.y;
			float contentMax = b.max.y - (clip.y + half);
			SetBar(verticalScrollBar, contentMax, contentMin, b.size.y, half * 2f, true);
		}
		mIgnoreCallbacks = false;
	}

	static void SetBar(UIProgressBar bar, float contentMin, float contentMax, float contentSize, float viewSize, bool inverted)
	{
		if (viewSize < contentSize)
		{
			contentMin = Mathf.Clamp01(contentMin / contentSize);
			contentMax = Mathf.Clamp01(contentMax / contentSize);
		}
		else
		{
			contentMin = Mathf.Clamp01(-contentMin / contentSize);
			contentMax = Mathf.Clamp01(-contentMax / contentSize);
		}
		float pad = contentMin + contentMax;
		bar.value = inverted ? ((pad > 0.001f) ? 1f - contentMin / pad : 0f) : ((pad > 0.001f) ? contentMin / pad : 1f);
	}

	/// <summary>A mouse-wheel step: adds momentum that Update turns into movement (positive moves the content down / right).</summary>
	public void Scroll(float delta)
	{
		if (enabled && gameObject.activeInHierarchy && scrollWheelFactor != 0f)
		{
			if (Mathf.Sign(mScroll) != Mathf.Sign(delta)) mScroll = 0f;
			mScroll += delta * scrollWheelFactor;
		}
	}

	void Update()
	{
		float delta = Time.unscaledDeltaTime;
		// Only wheel momentum moves the content here; unlike NGUI's UIScrollView, there is no
		// dragging, and nothing pulls the content back inside the clip area when the movement
		// stops.
		if (mMomentum.magnitude > 0.0001f || Mathf.Abs(mScroll) > 0.0001f)
		{
			// momentum is kept in world units, as NGUI does
			Transform t = transform;
			if (movement == Movement.Horizontal) mMomentum -= t.TransformDirection(new Vector3(mScroll * 0.05f, 0f, 0f));
			else mMomentum -= t.TransformDirection(new Vector3(0f, mScroll * 0.05f, 0f));
			mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, delta);
			Vector3 offset = NGUIMath.SpringDampen(ref mMomentum, dampenStrength, delta);
			if (offset.sqrMagnitude > 0f) MoveRelative(t.InverseTransformPoint(offset) - t.InverseTransformPoint(Vector3.zero));
		}
		else
		{
			mScroll = 0f;
			mMomentum = Vector3.zero;
		}
	}
}

public class UICenterOnChild : MonoBehaviour
{
	/// <summary>The active child nearest to the centre of the surrounding panel's clip area.</summary>
	public GameObject centeredObject
	{
		get
		{
			// Worked out anew on each read; this stub has no Recenter and never moves the scroll
			// view, unlike NGUI's UICenterOnChild, which springs the nearest child to the centre.
			UIPanel p = NGUITools.FindInParents<UIPanel>(gameObject);
			if (p == null) return null;
			Vector3[] corners = p.worldCorners;
			Vector3 center = (corners[2] + corners[0]) * 0.5f;
			float min = float.MaxValue;
			Transform closest = null;
			Transform trans = transform;
			for (int i = 0; i < trans.childCount; ++i)
			{
				Transform t = trans.GetChild(i);
				if (!t.gameObject.activeInHierarchy) continue;
				float sqr = (t.position - center).sqrMagnitude;
				if (sqr < min) { min = sqr; closest = t; }
			}
			return (closest != null) ? closest.gameObject : null;
		}
	}
}

public class UIDragScrollView : MonoBehaviour
{
	/// <summary>
	/// Only holds the reference here; NGUI's UIDragScrollView also passes the object's press, drag
	/// and wheel events on to that scroll view.
	/// </summary>
	public UIScrollView scrollView;
}

public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// None of these fields is read in this stub, so the camera's rect never changes; NGUI's
	/// UIViewport sets it from the two corner transforms every frame.
	/// </summary>
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
}
