// Host example: does what Unity does for the game (boot scene, scene contents, frame loop, taps) on the engine stand-in,
// against the game server's stand-in started in-process. Usage: Example.exe [dataFolder] [port]; then type commands:
//   tap NAME        click the GameObject NAME (or, when no such object, call the button method NAME of the open panel)
//   type NAME TEXT  fill the UIInput on the GameObject NAME
//   wait N          let N seconds pass
//   quit            (also end of input)
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	const float FrameTime = 1f / 30f;

	static int Main(string[] args)
	{
		string dataFolder = Path.GetFullPath(args.Length > 0 ? args[0] : "example-data");
		int port = args.Length > 1 ? int.Parse(args[1]) : 8765;

		// Where the engine keeps persistentDataPath and where Resources.Load reads from.
		Engine.DataRoot = Path.Combine(dataFolder, "client");
		Resources.Root = findResources();

		// The server's stand-in, unless GAME_SERVER_URL already points somewhere.
		if (Environment.GetEnvironmentVariable("GAME_SERVER_URL") == null)
		{
			GameServer.Start(port, Path.Combine(dataFolder, "server"));
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
		}

		SceneManager.sceneBuilder = buildScene;
		buildBootScene();
		run(2f);
		show();

		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			string command = words[0].ToLowerInvariant();
			if (command == "quit") break;
			if (command == "tap" && words.Length >= 2) tap(words[1]);
			else if (command == "type" && words.Length >= 2) type(words[1], words.Length > 2 ? words[2] : "");
			else if (command == "wait" && words.Length >= 2) run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
			else { Console.WriteLine("? tap NAME | type NAME TEXT | wait SECONDS | quit"); continue; }
			run(0.5f);
			show();
		}

		Engine.Broadcast("OnApplicationQuit");
		GameServer.Stop();
		return 0;
	}

	/// <summary>The boot scene: the GameSystem object (kept across scenes) and a Startup that opens the title.</summary>
	static void buildBootScene()
	{
		var system = new GameObject("GameSystem");
		system.AddComponent<ResourceLoad>();
		system.AddComponent<FileSystem>();
		system.AddComponent<AudioSystem>();
		system.AddComponent<HttpSystem>();
		system.AddComponent<ScheduleSystem>();
		system.AddComponent<Unity5Purchase>();
		system.AddComponent<AssetBundleManager>();
		system.AddComponent<FelloPush>();
		system.AddComponent<GameSystem>();
		UnityEngine.Object.DontDestroyOnLoad(system);

		new GameObject("Startup").AddComponent<Startup>().NextSceneName = "Title";
	}

	/// <summary>A scene's contents: only the root objects the code looks for.</summary>
	static void buildScene(string sceneName)
	{
		switch (sceneName)
		{
		case "Title":			new GameObject("UI Root").AddComponent<TitleRoot>(); break;
		case "CharacterCreate":	new GameObject("UI Root").AddComponent<CharacterCreateRoot>(); break;
		case "Maintenance":		new GameObject("UI Root").AddComponent<MaintenanceRoot>(); break;
		case "VersionUP":		new GameObject("UI Root").AddComponent<VersionUpRoot>(); break;
		default:
			if (WorldData.IsSceneAreaOrDungeon(sceneName))
			{
				new GameObject("AreaController");
				new GameObject("Field").tag = "Field";	// the ground the area camera and player stand on
			}
			break;
		}
		Console.WriteLine("-- scene " + sceneName);
	}

	/// <summary>Frames at 30 per second, in real time (the server answers in real time).</summary>
	static void run(float seconds)
	{
		for (float t = 0f; t < seconds && !Application.quitRequested; t += FrameTime)
		{
			Engine.Step(FrameTime);
			Thread.Sleep((int)(FrameTime * 1000));
		}
	}

	static GameObject findActive(string name)
	{
		return Engine.Objects.Reverse().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	/// <summary>The click NGUI delivers; a blank placeholder panel has no button objects, so then the panel's button method of that name.</summary>
	static void tap(string name)
	{
		GameObject go = findActive(name);
		if (go != null)
		{
			UICamera.Click(go);
			return;
		}
		foreach (AbstractPanel panel in Engine.Objects.Reverse().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<AbstractPanel>()))
		{
			for (Type t = panel.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				if (t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
				{
					panel.SendMessage(name, SendMessageOptions.DontRequireReceiver);
					return;
				}
		}
		Console.WriteLine("? nothing to tap named " + name);
	}

	static void type(string name, string text)
	{
		GameObject go = findActive(name);
		UIInput input = go != null ? go.GetComponent<UIInput>() : null;
		if (input == null) { Console.WriteLine("? no input named " + name); return; }
		input.value = text;
	}

	/// <summary>The open panels and the text of their active labels.</summary>
	static void show()
	{
		Console.WriteLine("== scene " + SceneManager.GetActiveScene().name);
		foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy && g.GetComponent<AbstractPanel>() != null))
		{
			Console.WriteLine("[" + go.name + "]");
			foreach (UILabel label in go.GetComponentsInChildren<UILabel>())
				if (label.enabled && label.GetComponentInParent<AbstractPanel>() == go.GetComponent<AbstractPanel>() && !string.IsNullOrEmpty(label.text))
					Console.WriteLine("  " + label.name + ": " + label.text.Replace("\n", " / "));
		}
	}

	/// <summary>src/Resources of the repository: looked for upward from the program, then from the current folder.</summary>
	static string findResources()
	{
		foreach (string start in new[] { AppDomain.CurrentDomain.BaseDirectory, Environment.CurrentDirectory })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				string candidate = Path.Combine(d.FullName, "src", "Resources");
				if (Directory.Exists(candidate)) return candidate;
			}
		return Resources.Root;
	}
}
