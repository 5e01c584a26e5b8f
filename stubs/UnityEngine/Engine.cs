// Stand-in for the Unity engine's player loop: the host (and tests) drive frames with Engine.Step; not a Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly LinkedList<GameObject> s_objects = new LinkedList<GameObject>();
		static readonly LinkedList<MonoBehaviour> s_behaviours = new LinkedList<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

		/// <summary>Folder that holds persistentDataPath, temporaryCachePath and dataPath (default ./UnityData).</summary>
		public static string DataRoot = System.IO.Path.Combine(Environment.CurrentDirectory, "UnityData");
		/// <summary>Exceptions thrown by scripts during messages and coroutines (logged, like Unity, and counted here).</summary>
		public static int ExceptionCount;
		public static Exception LastException;

		/// <summary>All GameObjects in the scene (not prefab templates), in creation order.</summary>
		public static IEnumerable<GameObject> Objects { get { return s_objects.ToArray(); } }

		internal static void Register(GameObject go) { if (go.m_node == null) go.m_node = s_objects.AddLast(go); }
		internal static void Register(Component c) { if (c is MonoBehaviour mb && mb.m_node == null) mb.m_node = s_behaviours.AddLast(mb); }
		internal static void Unregister(Object o)
		{
			if (o is GameObject go && go.m_node != null) { s_objects.Remove(go.m_node); go.m_node = null; }
			else if (o is MonoBehaviour mb && mb.m_node != null) { s_behaviours.Remove(mb.m_node); mb.m_node = null; }
		}

		// --- one frame ---
		public static void Step(float deltaSeconds)
		{
			Time.Advance(deltaSeconds);
			float now = Time.time;
			foreach (var d in s_destroyQueue.Where(d => d.Value > 0f && d.Value <= now).ToArray())
			{
				s_destroyQueue.Remove(d);
				s_destroyQueue.Add(new KeyValuePair<Object, float>(d.Key, 0f));
			}
			MonoBehaviour[] list = s_behaviours.ToArray();
			foreach (MonoBehaviour mb in list)
				if (Live(mb) && !mb.m_started) { mb.m_started = true; Call(mb, "Start"); }
			// FixedUpdate runs exactly once per Step, whatever deltaSeconds is; Unity calls it
			// zero or more times a frame to keep pace with its fixed timestep.
			foreach (MonoBehaviour mb in list) if (Live(mb) && mb.m_started) Call(mb, "FixedUpdate");
			foreach (MonoBehaviour mb in list) if (Live(mb) && mb.m_started) Call(mb, "Update");
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour mb in list) if (Live(mb) && mb.m_started) Call(mb, "LateUpdate");
			RunCoroutines(true);
			FlushDestroyed();
			UnityEngine.SceneManagement.SceneManager.ProcessPending();
		}

		/// <summary>Sends a message (e.g. "OnApplicationPause" with true, "OnApplicationQuit") to every active script, as the player does.</summary>
		public static void Broadcast(string methodName, object arg = null)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb.m_destroyed || !mb.gameObject.activeInHierarchy) continue;
				MethodInfo m = FindMethod(mb.GetType(), methodName, arg == null ? 0 : 1) ?? FindMethod(mb.GetType(), methodName, 0);
				if (m != null) Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
		}

		static bool Live(MonoBehaviour mb) { return !mb.m_destroyed && mb.m_enabled && mb.m_awoken && mb.m_go.activeInHierarchy; }

		// --- reflection messages ---
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			string key = type.FullName + ":" + name + ":" + argc;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
				if (m != null) break;
			}
			s_methods[key] = m;
			return m;
		}
		internal static void Call(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, 0);
			if (m == null) return;
			object r = Invoke(c, m, null);
			// Any message whose method returns an IEnumerator is started as a coroutine here,
			// Update and LateUpdate included; Unity accepts that for Start but reports that Update
			// can not be a coroutine.
			if (r is IEnumerator e && c is MonoBehaviour mb && !mb.m_destroyed && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e, name);
		}
		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			catch (ArgumentException e) { Report(e); }
			return null;
		}
		static void Report(Exception e)
		{
			ExceptionCount++;
			LastException = e;
			Debug.LogException(e);
		}

		// --- destruction ---
		internal static void QueueDestroy(Object o, float delay)
		{
			float due = delay > 0f ? Time.time + delay : 0f;
			int i = s_destroyQueue.FindIndex(d => ReferenceEquals(d.Key, o));
			if (i >= 0 && (s_destroyQueue[i].Value == 0f || (due > 0f && due >= s_destroyQueue[i].Value))) return;
			if (i >= 0) s_destroyQueue.RemoveAt(i);
			s_destroyQueue.Add(new KeyValuePair<Object, float>(o, due));
		}
		static void FlushDestroyed()
		{
			var now = s_destroyQueue.Where(d => d.Value == 0f).ToArray();
			foreach (var d in now) { s_destroyQueue.Remove(d); if (d.Key) d.Key.DestroyNow(); }
		}
		internal static void ClearScene(bool keepAll)
		{
			if (keepAll) return;
			foreach (GameObject go in s_objects.Where(g => g.transform.m_parent == null && !g.m_dontDestroy).ToArray())
				if (!go.m_destroyed) go.DestroyNow();
		}

		// --- coroutines ---
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (owner.m_destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_owner = owner, m_root = routine, m_method = method };
			c.m_stack.Push(routine);
			s_coroutines.Add(c);
			Resume(c);
			return c;
		}
		internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in s_coroutines.Where(c => c.m_owner == (object)owner && match(c)).ToArray()) Finish(c);
		}
		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_coroutines.Where(c => ReferenceEquals(c.m_owner, owner)).ToArray()) Finish(c);
		}
		static void Finish(Coroutine c) { c.m_done = true; c.m_stack.Clear(); s_coroutines.Remove(c); }
		// A coroutine that ends wakes, in the same frame, the ones that wait for it.
		static void Complete(Coroutine c)
		{
			Finish(c);
			foreach (Coroutine w in s_coroutines.Where(w => ReferenceEquals(w.m_wait, c)).ToArray())
				if (!w.m_done) Resume(w);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done) continue;
				if (c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy) { Finish(c); continue; }
				if (Ready(c, endOfFrame)) Resume(c);
			}
		}
		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.m_wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c.m_until;
			if (w is Coroutine other) return other.m_done;
			if (w is AsyncOperation op) return op.isDone;
			if (w is WWW www) return www.isDone;
			return Time.frameCount > c.m_frame;
		}
		static void Resume(Coroutine c)
		{
			while (!c.m_done)
			{
				if (c.m_stack.Count == 0) { Complete(c); return; }
				if (c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy) { Finish(c); return; }
				IEnumerator top = c.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Report(e); Finish(c); return; }
				if (c.m_done) return;
				if (!moved) { c.m_stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.m_stack.Push(nested); continue; }
				if (y is Coroutine other && other.m_done) continue;
				c.m_wait = y;
				c.m_frame = Time.frameCount;
				if (y is WaitForSeconds ws) c.m_until = Time.time + ws.m_seconds;
				return;
			}
		}

		// --- Invoke ---
		class InvokeEntry { public MonoBehaviour owner; public string method; public float time; }
		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			s_invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + Math.Max(0f, delay) });
		}
		internal static void CancelInvoke(MonoBehaviour owner)
		{
			s_invokes.RemoveAll(i => ReferenceEquals(i.owner, owner));
		}
		static void RunInvokes()
		{
			foreach (InvokeEntry i in s_invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToArray())
			{
				if (!s_invokes.Remove(i) || i.owner.m_destroyed) continue;
				MethodInfo m = FindMethod(i.owner.GetType(), i.method, 0);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called."); continue; }
				object r = Invoke(i.owner, m, null);
				if (r is IEnumerator e && i.owner.gameObject.activeInHierarchy) StartCoroutine(i.owner, e, i.method);
			}
		}
	}
}
