// Stand-in for the Unity engine: Resources and TextAsset (text files from a Resources folder; blank placeholders for prefabs and media).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes, string name) { m_bytes = bytes; this.name = name; }
		public byte[] bytes { get { return m_bytes; } }
		public string text
		{
			get
			{
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] s_extensions = { "", ".txt", ".json", ".bytes", ".csv", ".xml" };
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> s_scripts = new Dictionary<string, Type>();
		static string s_root;

		/// <summary>Folder that stands for the game's Resources folders (default: "Resources" beside the Stubs assembly, else ./src/Resources).</summary>
		public static string Root
		{
			get
			{
				if (s_root != null) return s_root;
				string loc = typeof(Resources).Assembly.Location;
				string beside = Path.Combine(string.IsNullOrEmpty(loc) ? AppDomain.CurrentDomain.BaseDirectory : Path.GetDirectoryName(loc), "Resources");
				return Directory.Exists(beside) ? beside : Path.Combine(Environment.CurrentDirectory, "src", "Resources");
			}
			set { s_root = value; s_cache.Clear(); }
		}

		public static Object Load(string path) { return Load(path, null); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			Type type = systemTypeInstance;
			string key = path + "|" + (type == null ? "" : type.FullName);
			Object cached;
			if (s_cache.TryGetValue(key, out cached) && cached) return cached;
			Object result = null;
			string file = FindFile(path);
			if (file != null && (type == null || type.IsAssignableFrom(typeof(TextAsset))))
				result = new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(path));
			else if (type == typeof(GameObject) || (type == null && path.StartsWith("Prefab/", StringComparison.Ordinal)))
				result = Placeholder(path);
			else if (type != null && typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = Load(path, typeof(GameObject)) as GameObject;
				result = go.GetComponent(type) ?? (type.IsAbstract ? null : go.AddComponent(type));
			}
			else if (type != null && typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Object) && type != typeof(TextAsset))
			{
				result = Blank(type);
				result.name = Path.GetFileName(path);
			}
			if (result != null) s_cache[key] = result;
			return result;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			var list = new List<Object>();
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
				{
					string rel = path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(f);
					Object o = Load(rel, systemTypeInstance == typeof(Object) ? null : systemTypeInstance);
					if (o != null && systemTypeInstance.IsInstanceOfType(o)) list.Add(o);
				}
			return list.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_done = true }; }

		static string FindFile(string path)
		{
			string root = Root;
			if (!Directory.Exists(root)) return null;
			foreach (string ext in s_extensions)
			{
				string f = Path.Combine(root, path + ext);
				if (File.Exists(f)) return f;
			}
			return null;
		}

		// A blank asset of the type: its parameterless constructor, else the shortest one with 1 for sizes (a 1x1 texture) and defaults.
		static Object Blank(Type type)
		{
			ConstructorInfo ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.OrderBy(c => c.GetParameters().Length).FirstOrDefault();
			if (ctor == null) return (Object)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
			object[] args = ctor.GetParameters().Select(p => p.ParameterType == typeof(int) ? 1 : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
			return (Object)ctor.Invoke(args);
		}

		// --- prefab placeholders ---
		static GameObject Placeholder(string path)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			var go = new GameObject(name, false) { m_placeholder = true };
			Type script = ScriptType(name);
			// an event prefab (Prefab/Event/evtNAME) without a script of its name carries EventData
			bool scene = script == null && path.StartsWith("Prefab/Event/", StringComparison.Ordinal);
			if (scene) script = ScriptType("EventData");
			if (script == null && path.StartsWith("Prefab/Panel/", StringComparison.Ordinal)) go.m_carries = "Panel";	// a panel named for its use carries the panel script its root asks for
			if (name.EndsWith("Camera", StringComparison.Ordinal)) go.AddComponent<Camera>();	// a camera prefab carries its Camera
			if (script != null && Engine.FindMethod(script, "Tab1ButtonClick", 0) != null && ScriptType("ToggleController") != null) go.AddComponent(ScriptType("ToggleController"));	// a panel with tab buttons carries the ToggleController they switch
			if (script != null) { Component s = go.AddComponent(script); s.m_guessed = true; foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>()) Fill(go, m, 0); Tabs(go); }	// with the scripts it requires
			if (scene && script != null)	// with the script of its name and the label NAME
			{
				Component s = go.GetComponent(script);
				script.GetField("ScriptFileName").SetValue(s, name);
				FieldInfo label = script.GetField("EventID");
				if (name.StartsWith("evt", StringComparison.Ordinal) && Enum.IsDefined(label.FieldType, name.Substring(3))) label.SetValue(s, Enum.Parse(label.FieldType, name.Substring(3)));
			}
			return go;
		}

		internal static Type ScriptType(string name)
		{
			Type t;
			if (s_scripts.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				t = types.FirstOrDefault(x => x.Name == name && !x.IsAbstract && !x.IsGenericTypeDefinition && typeof(MonoBehaviour).IsAssignableFrom(x));
				if (t != null) break;
			}
			// a prefab named for its variant (SmallAlertPanel) carries the script its name ends with (AlertPanel); one named for its use after an underscore (SlideInEffectPanel_BigFish), the script before it
			if (t == null && name.IndexOf('_') > 0) t = ScriptType(name.Substring(0, name.IndexOf('_')));
			else for (int k = 1; t == null && k < name.Length; k++)
				if (char.IsUpper(name[k])) { t = ScriptType(name.Substring(k)); break; }
			s_scripts[name] = t;
			return t;
		}

		// Serialized fields of a fresh prefab script hold what the engine would give them:
		// blank child objects for object references (four levels deep), or the script of that kind above it, empty strings, arrays and lists,
		// and the game's [Serializable] plain objects, their own fields filled in turn (a script made with new, on no object, is the prefab's part).
		// Fields of the engine's own stand-ins keep their constructor values.
		static void Fill(GameObject owner, object c, int depth)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					// A private cache of the script's own NGUI piece (filled by GetComponent): the prefab carries that piece on the same object.
					if (c is Component && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true) && (typeof(UIWidget).IsAssignableFrom(ft) || typeof(UIProgressBar).IsAssignableFrom(ft))
						&& !ft.IsAbstract && f.GetValue(c) == null && owner.GetComponent(ft) == null) { owner.AddComponent(ft); continue; }
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
					object v = f.GetValue(c);
					if (ft == typeof(int) && f.Name.EndsWith("Height", StringComparison.Ordinal) && (int)v == 0) { f.SetValue(c, 100); continue; }	// a layout's cell height left unset: a blank cell's, as tall as a blank widget
					if (v is Component made && made.m_go == null) v = null;
					if (v != null && depth < 4 && Plain(ft)) Fill(owner, v, depth + 1);
					// an array the script sized: its empty elements are filled as single fields are
					if (v is Array a && depth < 4 && Piece(ft.GetElementType()))
						for (int i = 0; i < a.Length; i++) { if (a.GetValue(i) == null) a.SetValue(Child(owner, f.Name + i, ft.GetElementType(), depth), i); }
					if (v != null) continue;
					if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (depth < 4 && Plain(ft)) { object plain = Activator.CreateInstance(ft, true); Fill(owner, plain, depth + 1); f.SetValue(c, plain); }
					else if (Up(owner, ft) is Component up) f.SetValue(c, up);	// a part's link back to the script above it (its panel)
					else if (depth < 4 && Piece(ft = Concrete(ft))) f.SetValue(c, Child(owner, f.Name, ft, depth));
				}
		}

		// A tabbed prefab (its ToggleController) has a tab for each panel part of its script: a toggle that shows that part (UIToggledObjects),
		// the first on at start; the other tabs' parts are saved hidden (ToggleController.Awake hides the first until its toggle starts).
		static void Tabs(GameObject go)
		{
			Type tabs = ScriptType("ToggleController");
			Component controller = tabs == null ? null : go.m_components.Find(c => c.GetType() == tabs);
			if (controller == null) return;
			var toggles = new List<UIToggle>();
			foreach (Transform part in go.transform.m_children.ToArray())
			{
				if (!part.m_go.m_components.Exists(c => c is MonoBehaviour && c.GetType().Assembly != typeof(Object).Assembly && c.GetType().Name.EndsWith("Panel", StringComparison.Ordinal))) continue;
				var tab = GameObject.Blank("Tab" + (toggles.Count + 1));
				tab.transform.SetParentInternal(go.transform, false);
				UIToggle toggle = tab.AddComponent<UIToggle>();
				toggle.startsActive = toggles.Count == 0;
				tab.AddComponent<UIToggledObjects>().activate.Add(part.m_go);
				part.m_go.m_active = toggles.Count == 0;
				toggles.Add(toggle);
			}
			tabs.GetField("Toggles").SetValue(controller, toggles.ToArray());
		}

		// a field of the game's abstract script type (AbstractGauge) holds one of its scripts, the first by name: which one the prefab holds is not known
		static Type Concrete(Type t)
		{
			if (!t.IsAbstract || t.Assembly == typeof(Object).Assembly || !typeof(MonoBehaviour).IsAssignableFrom(t)) return t;
			return t.Assembly.GetTypes().Where(x => !x.IsAbstract && t.IsAssignableFrom(x)).OrderBy(x => x.Name, StringComparer.Ordinal).FirstOrDefault() ?? t;
		}

		static Component Up(GameObject owner, Type t)
		{
			if (t.Assembly == typeof(Object).Assembly) return null;
			for (Transform p = owner.transform.m_parent; p != null; p = p.m_parent) foreach (Component c in p.m_go.m_components) if (t.IsInstanceOfType(c)) return c;
			return null;
		}

		// the cell script a list's template carries: the list's own (WeaponFusionItemSelectPanel's WeaponFusionItemSelectCell, ItemBagPanel's ItemBagListCell) when it is of the kind asked for
		internal static Type ListCell(GameObject template, Type asked)
		{
			if (template.m_carries != "Cell") return asked;
			for (Transform p = template.transform.m_parent; p != null; p = p.m_parent)
				foreach (Component c in p.m_go.m_components)
				{
					string name = c.GetType().Name;
					if (!(c is MonoBehaviour) || c.GetType().Assembly == typeof(Object).Assembly || !name.EndsWith("Panel", StringComparison.Ordinal)) continue;
					string list = name.Substring(0, name.Length - "Panel".Length);
					Type own = ScriptType(list + "Cell") ?? ScriptType(list + "ListCell");
					return own != null && asked.IsAssignableFrom(own) ? own : asked;
				}
			return asked;
		}

		// the script a cell template is asked for, with its fields (and those of the scripts it requires) filled
		internal static Component Filled(GameObject owner, Component script)
		{
			if (script is MonoBehaviour) foreach (MonoBehaviour m in owner.GetComponents<MonoBehaviour>()) Fill(owner, m, 1);	// with the scripts it requires
			return script;
		}

		static bool Plain(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t)
				&& t.Assembly != typeof(Object).Assembly && t.Assembly != typeof(object).Assembly;
		}

		static bool Piece(Type t) { return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract); }

		// a blank child object, or the piece of that type on it (its own fields filled in turn)
		static object Child(GameObject owner, string name, Type type, int depth)
		{
			var child = GameObject.Blank(name);
			child.transform.SetParentInternal(owner.transform, false);
			if (type == typeof(GameObject)) return child;
			Component added = GameObject.Authored(child.AddComponent(type));
			foreach (MonoBehaviour m in child.GetComponents<MonoBehaviour>()) Fill(child, m, depth + 1);	// with the scripts it requires
			Tabs(child);
			return added;
		}
	}
}
