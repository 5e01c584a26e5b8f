// Stand-in for NGUI: NGUITools, NGUIMath (object helpers and plain bounds/spring math).
using UnityEngine;

public static class NGUITools
{
	/// <summary>Activates or deactivates every child of the object (the object itself stays as it is).</summary>
	public static void SetActiveChildren(GameObject go, bool state)
	{
		if (go == null) return;
		Transform t = go.transform;
		for (int i = 0, imax = t.childCount; i < imax; ++i)
		{
			t.GetChild(i).gameObject.SetActive(state);
		}
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>The first component of that type on the object or one of its parents.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}

public static class NGUIMath
{
	/// <summary>Bounds of every active widget under the transform, in the transform's local space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>(false);
		bool found = false;
		Vector3 vMin = Vector3.zero, vMax = Vector3.zero;
		foreach (UIWidget w in widgets)
		{
			if (!w.enabled) continue;
			foreach (Vector3 corner in w.worldCorners)
			{
				Vector3 v = trans.InverseTransformPoint(corner);
				if (!found) { vMin = vMax = v; found = true; continue; }
				vMin = new Vector3(Mathf.Min(vMin.x, v.x), Mathf.Min(vMin.y, v.y), Mathf.Min(vMin.z, v.z));
				vMax = new Vector3(Mathf.Max(vMax.x, v.x), Mathf.Max(vMax.y, v.y), Mathf.Max(vMax.z, v.z));
			}
		}
		if (!found) return new Bounds(Vector3.zero, Vector3.zero);
		return FromMinMax(vMin, vMax);
	}

	internal static Bounds FromMinMax(Vector3 min, Vector3 max)
	{
		return new Bounds((min + max) * 0.5f, max - min);
	}

	/// <summary>The smallest bounds holding both.</summary>
	internal static Bounds Encapsulate(Bounds a, Bounds b)
	{
		Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
		return FromMinMax(
			new Vector3(Mathf.Min(amin.x, bmin.x), Mathf.Min(amin.y, bmin.y), Mathf.Min(amin.z, bmin.z)),
			new Vector3(Mathf.Max(amax.x, bmax.x), Mathf.Max(amax.y, bmax.y), Mathf.Max(amax.z, bmax.z)));
	}

	/// <summary>Offset that moves the rectangle minRect..maxRect inside minArea..maxArea (or covers it when larger).</summary>
	public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		Vector2 offset = Vector2.zero;
		float contentX = maxRect.x - minRect.x;
		float contentY = maxRect.y - minRect.y;
		float areaX = maxArea.x - minArea.x;
		float areaY = maxArea.y - minArea.y;
		if (contentX > areaX) { float diff = contentX - areaX; minArea.x -= diff; maxArea.x += diff; }
		if (contentY > areaY) { float diff = contentY - areaY; minArea.y -= diff; maxArea.y += diff; }
		if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
		if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
		if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
		if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
		return offset;
	}

	/// <summary>Frame-rate independent approach of from toward to.</summary>
	public static float SpringLerp(float from, float to, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		deltaTime = 0.001f * strength;
		for (int i = 0; i < ms; ++i) from = Mathf.Lerp(from, to, deltaTime);
		return from;
	}

	/// <summary>Dampens the velocity over deltaTime and returns the distance travelled meanwhile.</summary>
	public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		float dampeningFactor = 1f - strength * 0.001f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float totalDampening = Mathf.Pow(dampeningFactor, ms);
		Vector3 vTotal = velocity * ((totalDampening - 1f) / (float)System.Math.Log(dampeningFactor));
		velocity = velocity * totalDampening;
		return vTotal * 0.06f;
	}
}
