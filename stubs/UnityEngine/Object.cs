// Stand-in for the Unity engine: UnityEngine.Object (identity, destroyed-equals-null, Destroy, Instantiate, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId = 1;
		internal int m_id = s_nextId++;
		internal bool m_destroyed;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }
		public int GetInstanceID() { return m_id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return m_id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// --- destruction ---
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it
			// is true.
			obj.DestroyNow();
		}
		internal virtual void DestroyNow() { m_destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A child marks its root here, so the whole hierarchy survives scene loads; Unity only
			// honors root objects and warns when given a child.
			if (go != null) go.transform.root.gameObject.m_dontDestroy = true;
		}

		// --- instantiation ---
		public static Object Instantiate(Object original) { return Clone(original, null, false, null); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent, instantiateInWorldSpace, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, false, t => { t.position = position; t.rotation = rotation; }); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, false, t => { t.position = position; t.rotation = rotation; }); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, false, t => { t.position = position; t.rotation = rotation; }); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, false, t => { t.position = position; t.rotation = rotation; }); }

		static Object Clone(Object original, Transform parent, bool worldStays, Action<Transform> place)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.m_id = s_nextId++;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = Cloner.CloneTree(srcGo, map);
			clone.name = srcGo.name + "(Clone)";
			if (parent != null) clone.transform.SetParentInternal(parent, worldStays);
			place?.Invoke(clone.transform);
			Cloner.CopyFields(map);
			clone.RegisterTree();
			if (clone.activeInHierarchy) clone.Activate(true);
			return map[original];
		}

		// --- lookup ---
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in Engine.Objects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) list.Add(go);
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}
	}
}
