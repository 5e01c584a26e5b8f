// Stand-in for the Unity engine: the copy behind Object.Instantiate (hierarchy, components, serialized fields, remapped references).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly object Skip = new object();

		// Copies the GameObject tree (outside the scene: no messages yet); map gets original -> copy for objects and components.
		internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, m_active = src.m_active, m_placeholder = src.m_placeholder, m_carries = src.m_carries };
			map[src] = go;
			foreach (Component c in src.m_components)
			{
				if (c.m_destroyed) continue;
				Component copy;
				if (c is Transform) copy = go.transform;
				else
				{
					try { copy = (Component)Activator.CreateInstance(c.GetType(), true); }
					catch (MissingMethodException) { copy = (Component)FormatterServices.GetUninitializedObject(c.GetType()); }
					go.Attach(copy);
					copy.m_guessed = c.m_guessed;
					if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
				}
				map[c] = copy;
			}
			Transform st = src.transform, dt = go.transform;
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			foreach (Transform child in st.m_children)
			{
				if (child.m_destroyed) continue;
				GameObject cc = CloneTree(child.m_go, map);
				cc.transform.m_parent = dt;
				dt.m_children.Add(cc.transform);
			}
			return go;
		}

		// Copies the fields of every copied component: all fields for the engine's own stand-ins,
		// serialized ones (public or [SerializeField], not [NonSerialized]) for the game's scripts.
		internal static void CopyFields(Dictionary<Object, Object> map)
		{
			foreach (var pair in map)
			{
				if (!(pair.Key is Component src) || src is Transform) continue;
				bool engineType = src.GetType().Assembly == typeof(Object).Assembly;
				for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					bool own = engineType || t.Assembly == typeof(Object).Assembly;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || (!own && !Serialized(f))) continue;
						object v = f.GetValue(src);
						// the engine's own collections other than arrays/lists keep the copy's fresh instance
						if (own && v is IEnumerable && !(v is string) && !(v is Array) && !(v is IList)) continue;
						object c = Copy(v, f.FieldType, map, own);
						if (c != Skip) f.SetValue(pair.Value, c);
					}
				}
			}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsLiteral) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static object Copy(object v, Type declared, Dictionary<Object, Object> map, bool shallowOther, int depth = 0)
		{
			if (v == null) return null;
			if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (v is Delegate) return shallowOther ? v : Skip;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e = Copy(a.GetValue(i), t.GetElementType(), map, shallowOther, depth + 1); if (e != Skip) r.SetValue(e, i); }
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { object x = Copy(e, t.GetGenericArguments()[0], map, shallowOther, depth + 1); r.Add(x == Skip ? null : x); }
				return r;
			}
			// NGUI's serialized callbacks are copied and pointed at the copy, as the engine does
			if (shallowOther && !(v is EventDelegate)) return v;
			// types the engine does not serialize keep the copy's own (constructor) value
			if (!t.IsSerializable || typeof(IEnumerable).IsAssignableFrom(t) || depth > 7) return Skip;
			// [Serializable] plain class: copied by value, as the engine does
			object copy;
			try { copy = Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { copy = FormatterServices.GetUninitializedObject(t); }
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f) && !f.IsInitOnly) { object x = Copy(f.GetValue(v), f.FieldType, map, false, depth + 1); if (x != Skip) f.SetValue(copy, x); }
			return copy;
		}
	}
}
