// Stand-in for the Unity engine: SceneManager (scene switches at the end of a frame; the host builds a scene's objects through sceneBuilder).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string m_name;
		public string name { get { return m_name ?? ""; } }
	}

	public static class SceneManager
	{
		/// <summary>Host hook: called with the scene name after the old scene's objects are gone; it creates what the scene holds.</summary>
		public static Action<string> sceneBuilder;

		static Scene s_active;
		static int s_count = 1;
		static readonly List<KeyValuePair<string, LoadSceneMode>> s_pendingNames = new List<KeyValuePair<string, LoadSceneMode>>();
		static readonly List<AsyncOperation> s_pendingOps = new List<AsyncOperation>();

		public static int sceneCount { get { return s_count; } }
		public static Scene GetActiveScene() { return s_active; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			s_pendingNames.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
			s_pendingOps.Add(null);
		}
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			s_pendingNames.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
			s_pendingOps.Add(op);
			return op;
		}

		// End of frame: loads whatever was requested (async loads wait for allowSceneActivation, at progress 0.9).
		internal static void ProcessPending()
		{
			for (int i = 0; i < s_pendingNames.Count; i++)
			{
				AsyncOperation op = s_pendingOps[i];
				if (op != null && !op.allowSceneActivation) { op.m_progress = 0.9f; break; }
				var req = s_pendingNames[i];
				s_pendingNames.RemoveAt(i);
				s_pendingOps.RemoveAt(i);
				i--;
				Load(req.Key, req.Value);
				if (op != null) op.m_done = true;
			}
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				Engine.ClearScene(false);
				s_active = new Scene { m_name = sceneName };
				s_count = 1;
				Time.LevelLoaded();
			}
			else s_count++;
			sceneBuilder?.Invoke(sceneName);
		}
	}
}
