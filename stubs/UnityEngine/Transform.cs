// Stand-in for the Unity engine: Transform (hierarchy, local/world position, rotation and scale; no rendering).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_pos = new Vector3(0f, 0f, 0f);
		Quaternion m_rot = new Quaternion(0f, 0f, 0f, 1f);
		Vector3 m_scale = new Vector3(1f, 1f, 1f);

		internal Transform() { }

		// --- hierarchy ---
		public Transform parent { get { return m_parent; } set { SetParentInternal(value, true); } }
		public void SetParent(Transform parent) { SetParentInternal(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays) { SetParentInternal(parent, worldPositionStays); }
		internal void SetParentInternal(Transform parent, bool worldStays)
		{
			if (parent == m_parent && parent != null) return;
			for (Transform p = parent; p != null; p = p.m_parent)
				if (p == this) { Debug.LogError("SetParent: cannot make an object a child of itself or of its children"); return; }
			bool wasActive = m_go.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			Unlink();
			m_parent = parent;
			if (parent != null) parent.m_children.Add(this);
			if (worldStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = parent != null ? parent.lossyScale : new Vector3(1f, 1f, 1f);
				m_scale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			if (parent != null && parent.m_go.m_registered && !m_go.m_registered) m_go.RegisterTree();
			bool nowActive = m_go.activeInHierarchy;
			if (m_go.m_registered && wasActive != nowActive) m_go.Activate(nowActive);
		}
		internal void Unlink()
		{
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = null;
		}
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
		public Transform Find(string name)
		{
			Transform cur = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in cur.m_children) if (c.m_go.name == part && !c.m_destroyed) { next = c; break; }
				// When the parent object is a placeholder, a missing child is created on the spot
				// as a blank object, registered if the parent is. Unity would return null instead.
				if (next == null && cur.m_go.m_placeholder)
				{
					GameObject blank = GameObject.Blank(part);
					blank.m_transform.SetParentInternal(cur, false);
					if (cur.m_go.m_registered) blank.RegisterTree();
					next = blank.m_transform;
				}
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}
		/// <summary>
		/// A root transform always gives 0 here. Unity gives a root object its index among the
		/// scene's root objects.
		/// </summary>
		public int GetSiblingIndex() { return m_parent != null ? m_parent.m_children.IndexOf(this) : 0; }

		// --- local space ---
		public Vector3 localPosition { get { return m_pos; } set { m_pos = value; } }
		public Quaternion localRotation { get { return m_rot; } set { m_rot = Norm(value); } }
		public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }
		public Vector3 localEulerAngles { get { return m_rot.eulerAngles; } set { m_rot = Quaternion.Euler(value); } }

		// --- world space ---
		public Vector3 position
		{
			get { return m_parent == null ? m_pos : m_parent.TransformPoint(m_pos); }
			set { m_pos = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_rot : Mul(m_parent.rotation, m_rot); }
			set { m_rot = m_parent == null ? Norm(value) : Norm(Mul(Inv(m_parent.rotation), value)); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_scale;
				for (Transform p = m_parent; p != null; p = p.m_parent) s = new Vector3(s.x * p.m_scale.x, s.y * p.m_scale.y, s.z * p.m_scale.z);
				return s;
			}
		}
		public Vector3 forward { get { return Rot(rotation, new Vector3(0f, 0f, 1f)); } set { rotation = LookRot(value, new Vector3(0f, 1f, 0f)); } }
		public Vector3 right { get { return Rot(rotation, new Vector3(1f, 0f, 0f)); } }
		public Vector3 up { get { return Rot(rotation, new Vector3(0f, 1f, 0f)); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = m_pos + Rot(m_rot, new Vector3(p.x * m_scale.x, p.y * m_scale.y, p.z * m_scale.z));
			return m_parent == null ? q : m_parent.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = (m_parent == null ? p : m_parent.InverseTransformPoint(p)) - m_pos;
			q = Rot(Inv(m_rot), q);
			return new Vector3(Div(q.x, m_scale.x), Div(q.y, m_scale.y), Div(q.z, m_scale.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return Rot(rotation, d); }

		// --- movement (local axes) ---
		public void Translate(Vector3 translation) { position = position + TransformDirection(translation); }
		public void Rotate(Vector3 eulers) { m_rot = Norm(Mul(m_rot, Quaternion.Euler(eulers))); }
		public void Rotate(Vector3 axis, float angle) { m_rot = Norm(Mul(m_rot, AxisAngle(axis, angle))); }
		public void LookAt(Transform target) { LookAt(target.position, new Vector3(0f, 1f, 0f)); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, new Vector3(0f, 1f, 0f)); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.x * d.x + d.y * d.y + d.z * d.z < 1e-12f) return;
			rotation = LookRot(d, worldUp);
		}

		// --- quaternion helpers (kept here so the Transform maths does not depend on the value-type stand-ins) ---
		static float Div(float a, float b) { return Math.Abs(b) < 1e-12f ? 0f : a / b; }
		static Quaternion Mul(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		static Quaternion Inv(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n < 1e-12f) return new Quaternion(0f, 0f, 0f, 1f);
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}
		static Quaternion Norm(Quaternion q)
		{
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return n < 1e-12f ? new Quaternion(0f, 0f, 0f, 1f) : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
		static Vector3 Rot(Quaternion q, Vector3 v)
		{
			float tx = 2f * (q.y * v.z - q.z * v.y), ty = 2f * (q.z * v.x - q.x * v.z), tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(v.x + q.w * tx + (q.y * tz - q.z * ty), v.y + q.w * ty + (q.z * tx - q.x * tz), v.z + q.w * tz + (q.x * ty - q.y * tx));
		}
		static Quaternion AxisAngle(Vector3 axis, float degrees)
		{
			float n = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
			if (n < 1e-12f) return new Quaternion(0f, 0f, 0f, 1f);
			double h = degrees * Math.PI / 360.0;
			float s = (float)Math.Sin(h) / n;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
		}
		internal static Quaternion LookRot(Vector3 f, Vector3 up)
		{
			float fl = (float)Math.Sqrt(f.x * f.x + f.y * f.y + f.z * f.z);
			if (fl < 1e-12f) return new Quaternion(0f, 0f, 0f, 1f);
			f = new Vector3(f.x / fl, f.y / fl, f.z / fl);
			Vector3 r = new Vector3(up.y * f.z - up.z * f.y, up.z * f.x - up.x * f.z, up.x * f.y - up.y * f.x);
			float rl = (float)Math.Sqrt(r.x * r.x + r.y * r.y + r.z * r.z);
			if (rl < 1e-6f) r = Math.Abs(f.x) < 0.9f ? new Vector3(0f, f.z, -f.y) : new Vector3(f.z, 0f, -f.x);
			rl = (float)Math.Sqrt(r.x * r.x + r.y * r.y + r.z * r.z);
			r = new Vector3(r.x / rl, r.y / rl, r.z / rl);
			Vector3 u = new Vector3(f.y * r.z - f.z * r.y, f.z * r.x - f.x * r.z, f.x * r.y - f.y * r.x);
			// rotation matrix columns: r, u, f
			float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
			float tr = m00 + m11 + m22;
			if (tr > 0f)
			{
				float s = (float)Math.Sqrt(tr + 1f) * 2f;
				return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			float s2 = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
			return new Quaternion((m02 + m20) / s2, (m12 + m21) / s2, 0.25f * s2, (m10 - m01) / s2);
		}
	}
}
