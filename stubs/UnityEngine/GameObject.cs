// Stand-in for the Unity engine: GameObject (component container, activation, lookup by name/tag, messages).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_active = true;
		internal bool m_registered;     // false: a prefab/template outside the scene (no messages, not found)
		internal bool m_dontDestroy;
		internal bool m_placeholder;    // a blank prefab placeholder (or a copy of one): Transform.Find gives it the named children it is asked for
		internal string m_carries;      // "Cell" on a placeholder's cell template, "Panel" on a panel placeholder with no script of its name (or a copy): it carries the script of that kind (XxxCell, XxxPanel) its code asks it for
		internal LinkedListNode<GameObject> m_node;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_go = this;
			m_transform.m_awoken = true;
			m_components.Add(m_transform);
			if (inScene) RegisterTree();
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get { return m_tag; } set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; } }
		public int layer { get; set; }

		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.m_go.m_active) return false;
				return !m_destroyed;
			}
		}
		public void SetActive(bool value)
		{
			if (m_active == value || m_destroyed) return;
			bool was = activeInHierarchy;
			m_active = value;
			if (m_registered && was != activeInHierarchy) Activate(value);
			// A blank piece has no animation to play when it is shown: it ends at once, and its end event
			// (End<piece>Animation, as the panel names it) reaches the scripts above it.
			if (value && m_placeholder && activeInHierarchy)
				for (Transform t = m_transform.m_parent; t != null; t = t.m_parent) t.m_go.SendMessage("End" + name + "Animation", null, SendMessageOptions.DontRequireReceiver);
		}

		// Called when activeInHierarchy of this object (and its active-self subtree) changed.
		internal void Activate(bool on)
		{
			if (!m_registered) return;
			foreach (Component c in m_components.ToArray())
			{
				if (c.m_destroyed) continue;
				if (on)
				{
					if (!activeInHierarchy) return;
					if (!c.m_awoken) { c.m_awoken = true; Engine.Call(c, "Awake"); }
					if (c is Behaviour b && b.m_enabled && !c.m_destroyed && activeInHierarchy) Engine.Call(c, "OnEnable");
				}
				else
				{
					if (c.m_awoken && c is Behaviour b && b.m_enabled) Engine.Call(c, "OnDisable");
					if (c is MonoBehaviour mb) Engine.StopAll(mb);
				}
			}
			foreach (Transform child in m_transform.m_children.ToArray())
				if (child.m_go.m_active && !child.m_destroyed) child.m_go.Activate(on);
		}

		internal void RegisterTree()
		{
			if (!m_registered) { m_registered = true; Engine.Register(this); foreach (Component c in m_components) Engine.Register(c); }
			foreach (Transform child in m_transform.m_children) child.m_go.RegisterTree();
		}

		// --- components ---
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return m_transform;
			// On a placeholder the script guessed from the prefab's name is the one the code adds, when it adds it.
			if (m_placeholder) foreach (Component g in m_components) if (g.m_guessed && g.GetType() == type && !g.m_destroyed) { g.m_guessed = false; return g; }
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: cannot add " + type); return null; }
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_go = this;
			m_components.Add(c);
			if (m_registered)
			{
				Engine.Register(c);
				if (activeInHierarchy)
				{
					c.m_awoken = true;
					Engine.Call(c, "Awake");
					if (c is Behaviour b && b.m_enabled && !c.m_destroyed && activeInHierarchy) Engine.Call(c, "OnEnable");
				}
			}
			return c;
		}
		// A component created outside AddComponent (copies of prefabs); no messages.
		internal void Attach(Component c) { c.m_go = this; if (c is Transform t) { m_components.Remove(m_transform); m_transform = t; m_components.Insert(0, t); } else m_components.Add(c); }

		public T GetComponent<T>()
		{
			foreach (Component c in m_components) if (c is T t && !c.m_destroyed) return t;
			return PlaceholderPiece(typeof(T)) is T piece ? piece : default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return PlaceholderPiece(type);
		}
		// A blank prefab placeholder carries the engine and NGUI pieces (tweens, widgets, colliders ...) its scripts ask it for.
		Component PlaceholderPiece(Type type)
		{
			if (!m_placeholder || m_destroyed || type.IsAbstract || type.IsInterface || type == typeof(Transform)
				|| !typeof(Component).IsAssignableFrom(type)) return null;
			if (type.Assembly != typeof(GameObject).Assembly)
				return type == Resources.ScriptType("ViewModel") ? Resources.Filled(this, AddComponent(type))	// a node of an authored layout (NguiLayout) carries its ViewModel
					: m_carries != null && typeof(MonoBehaviour).IsAssignableFrom(type) && type.Name.EndsWith(m_carries, StringComparison.Ordinal)
					&& !m_components.Exists(c => !c.m_destroyed && c.GetType().Name.EndsWith(m_carries, StringComparison.Ordinal)) ? Resources.Filled(this, AddComponent(Resources.ListCell(this, type))) : null;	// one script of its kind, as the authored prefab
			return Authored(AddComponent(type));
		}
		// A blank part of a placeholder; a cell template (a CellTemplate, a grid's nodeObj) carries its cell script.
		internal static GameObject Blank(string name) { return new GameObject(name, false) { m_placeholder = true, m_carries = name.Contains("Template") || name.StartsWith("node", StringComparison.Ordinal) ? "Cell" : null }; }
		// What an authored piece comes with: a renderer its (blank) material (a sprite's blank atlas: UISprite.atlas).
		internal static Component Authored(Component piece)
		{
			if (piece is Renderer r) r.sharedMaterial = new Material((Shader)null);
			return piece;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components) if ((c.GetType().Name == type || c.GetType().FullName == type) && !c.m_destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() { return m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray(); }

		IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in m_transform.m_children.ToArray())
				foreach (GameObject g in child.m_go.Tree(includeInactive)) yield return g;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return PlaceholderGrid(typeof(T), includeInactive) is T grid ? grid : Tree(includeInactive).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return PlaceholderGrid(type, includeInactive) ?? Tree(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null); }
		// A grid lays out every child of its object: a placeholder's grid, asked for in its children, is a blank child of its own.
		Component PlaceholderGrid(Type type, bool includeInactive)
		{
			if (!m_placeholder || !(typeof(UIGrid).IsAssignableFrom(type) || typeof(UITable).IsAssignableFrom(type)) || Tree(includeInactive).Any(g => g.m_components.Exists(c => type.IsInstanceOfType(c) && !c.m_destroyed))) return null;
			return m_transform.Find("Grid").gameObject.GetComponent(type);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!t.m_go.activeInHierarchy) continue;
				T c = t.m_go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		// --- messages ---
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject g in Tree(false).ToArray()) any |= g.Deliver(methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Deliver(string methodName, object value)
		{
			if (!activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in m_components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_destroyed) continue;
				MethodInfo m = Engine.FindMethod(c.GetType(), methodName, 1) ?? Engine.FindMethod(c.GetType(), methodName, 0);
				if (m == null) continue;
				any = true;
				Engine.Invoke(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			return any;
		}

		// --- lookup ---
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0) return Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
			foreach (GameObject g in Engine.Objects)
			{
				if (g.name != parts[0] || !g.activeInHierarchy || (rooted && g.m_transform.m_parent != null)) continue;
				if (parts.Length == 1) return g;
				Transform t = g.m_transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.Objects.FirstOrDefault(g => g.m_tag == tag && g.activeInHierarchy); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Objects.Where(g => g.m_tag == tag && g.activeInHierarchy).ToArray(); }

		// --- destruction ---
		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			if (m_registered && activeInHierarchy) Activate(false);
			m_transform.Unlink();
			DestroyTree();
		}
		void DestroyTree()
		{
			foreach (Transform child in m_transform.m_children.ToArray()) child.m_go.DestroyTree();
			foreach (Component c in m_components.ToArray())
			{
				if (c.m_awoken && m_registered && !(c is Transform)) Engine.Call(c, "OnDestroy");
				if (c is MonoBehaviour mb) { Engine.StopAll(mb); Engine.CancelInvoke(mb); }
				c.m_destroyed = true;
				Engine.Unregister(c);
			}
			m_destroyed = true;
			Engine.Unregister(this);
		}
	}
}
