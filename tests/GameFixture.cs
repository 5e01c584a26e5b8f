using System.IO;
using UnityEngine;

// The boot object every scene of the game keeps (GameSystem with its FileSystem, ScheduleSystem ...), built once per test run
// as the host builds it (example/Program.cs buildBootScene). GameSystem.Instance is set once and never cleared, so all test
// classes that need it share this one; its files live under a fresh temp folder (FileSystem keeps its path from Awake).
// Resources.Root points at src/Resources first: WorldData's static constructor reads a table from there, and a failed
// static constructor is not run again in the same process.
public class GameFixture
{
	static GameSystem system;

	public GameFixture()
	{
		Assert(System != null);
	}

	static void Assert(bool ok) { if (!ok) throw new global::System.InvalidOperationException("no GameSystem"); }

	public static GameSystem System
	{
		get
		{
			if (system == null)
			{
				// requests go to this machine (nothing listens on the discard port), never to the built-in hosts
				global::System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9/");
				Engine.DataRoot = Path.Combine(Path.GetTempPath(), "gametests-" + Path.GetRandomFileName());
				// src/Resources of the repository (the runner works in tests/bin/Debug)
				for (var d = new DirectoryInfo(global::System.AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources"))) { Resources.Root = Path.Combine(d.FullName, "src", "Resources"); break; }
				var go = new GameObject("GameSystem");
				go.AddComponent<ResourceLoad>();
				go.AddComponent<FileSystem>();
				go.AddComponent<AudioSystem>();
				go.AddComponent<HttpSystem>();
				go.AddComponent<ScheduleSystem>();
				go.AddComponent<Unity5Purchase>();
				go.AddComponent<AssetBundleManager>();
				system = go.AddComponent<GameSystem>();
				Object.DontDestroyOnLoad(go);
			}
			return system;
		}
	}
}

// Test classes that touch the game's static state run one after another, after the boot object exists.
[Xunit.CollectionDefinition("Game")]
public class GameCollection : Xunit.ICollectionFixture<GameFixture> { }
