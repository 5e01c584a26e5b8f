// Host example: does what Unity does for the game (boot scene, scene contents, frame loop, taps) on the engine stand-in,
// against the game server's stand-in started in-process. Usage: Example.exe [dataFolder] [port]; then type commands:
//   tap NAME        click the GameObject NAME (or, when no such object, call the button method NAME of the open panel)
//   type NAME TEXT  fill the UIInput on the GameObject NAME
//   wait N          let N seconds pass
//   quit            (also end of input)
// Example.exe --make-initial-data remakes the prebuilt worlds a new game copies (src/Resources/InitialData).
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
		if (args.Length > 0 && args[0] == "--make-initial-data") return makeInitialData();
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
				var field = new GameObject("Field") { tag = "Field" };	// the ground the area camera and player stand on
				if (sceneName.StartsWith("dungeon_")) new GameObject("stage").transform.SetParent(field.transform);	// a dungeon's floor tile the party walks over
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

	/// <summary>The worlds FileSystem.LoadInitialData copies at a new game (InitialData/en/new1..new8/sv1_ws_*), made by the game's own
	/// create functions with WorldData.IsMakingInitialData set and written by WorldData's save steps in the server's form.</summary>
	static int makeInitialData()
	{
		Engine.DataRoot = Path.Combine(Path.GetTempPath(), "initial-data-" + Path.GetRandomFileName());
		Resources.Root = findResources();
		buildBootScene();	// no frame runs, so the title never opens
		WorldData.IsMakingInitialData = true;
		for (int zone = 1; zone <= 8; zone++)
		{
			WorldData.InitialCleanupWorldData();
			makeWorld();
			HumanData.PlayerId = 0u;	// a prebuilt world holds no player (HumanData's constructor made the first person made one)
			SaveManager.IsServerSave = true;
			WorldData.SaveProcInitialyze(true);
			bool saved = true;
			foreach (WorldData.SaveProc proc in Enum.GetValues(typeof(WorldData.SaveProc)))
				saved = saved && WorldData.SaveProcFunc(proc);
			WorldData.SaveProcFinalyze(true, saved);
			if (!saved) { Console.WriteLine("save failed"); return 1; }
			string prefix = WorldData.SaveData.GetSaveFolder + "_", folder = Path.Combine(Resources.Root, "InitialData", LanguageSettings.ResourceFolder + "new" + zone);
			Directory.CreateDirectory(folder);
			foreach (string name in WorldData.GetSaveFileNames(false))
				if (name != WorldData.fileNameVersion)
					File.Copy(GameSystem.Instance.FileManager.FilePath + prefix + name, Path.Combine(folder, prefix + name + ".bytes"), true);
			// the version as ReadVersionText reads a file without its text copy: the SaveVersion object, compressed
			var version = new MemoryStream();
			new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(version, new SaveVersion());
			CompressZip.Compress(Path.Combine(folder, prefix + WorldData.fileNameVersion + ".bytes"), version.ToArray());
			Console.WriteLine(folder + ": " + WorldData.Companys.DictHumans.Count + " people");
		}
		return 0;
	}

	static HumanData adult(ProfileData.SexCode sex)
	{
		HumanData man = WorldData.CreateAdult(NameData.Name(sex), NameData.Family, sex);
		if (man != null) man.Profile.BackInitAge(1);	// past school age: day 0's enrolment (School.RecoverStudents) takes a 6-year-old born on day 0
		return man;
	}

	/// <summary>The king, the temple, families with children, each company's leader and members, a traveller: as many as the area
	/// table (Text/AreaData_en) has houses for; houses left over stay free.</summary>
	static void makeWorld()
	{
		CompanyData c = WorldData.Companys;
		family(WorldData.SaveData.KingData.CreateNewKing());
		WorldData.SaveData.KingData.CompleteCoronation();
		for (int i = 0; i < 4; i++) { HumanData t = c.Temples.ScanNewStaff; if (t != null) c.Temples.IsJoin(t, true); }
		for (int i = 0; i < 2; i++)
		{
			family(adult(WorldData.SaveData.NextSex));
			HumanData knight = adult(WorldData.SaveData.NextSex), striker = adult(WorldData.SaveData.NextSex);
			HumanData gunner = adult(WorldData.SaveData.NextSex), farmer = adult(WorldData.SaveData.NextSex);
			if (knight != null) c.Knights.AddKnight(knight);
			if (striker != null) c.Strikers.AddStriker(striker, false);
			if (gunner != null) { gunner.Company = HumanData.Group.Gunner; c.Gunners.AddMember(gunner); }
			if (farmer != null) { farmer.Company = HumanData.Group.Farmer; c.Farmers.Add(farmer); }
		}
		for (int i = 0; i < 4; i++) { HumanData striker = adult(WorldData.SaveData.NextSex); if (striker != null) c.Strikers.AddStriker(striker, false); }	// four more: a striker for each of the six striker homes
		// the year's start as the game's morning of day 0 leaves it (the world starts on day 2): ranks, jobs and homes, the league,
		// the tournaments; and a council (a chairman and the deputies he scans for) as an election leaves it
		c.CleanupListHuman();	// the morning's list of the living, the children born above among them
		GameDate start = WorldData.SaveData.Today;
		WorldData.SaveData.Today = new GameDate(start.ValueYear, 0);
		WorldInit.InitialyzeDaily();
		WorldData.SaveData.Today = start;
		c.SetNewPresident(c.Knights.Leader);
		c.Traveler.Welcome(ProfileData.SexCode.Unknown);	// one inn room stays free for the player
		c.School.UpdateSchoolTop();
	}

	/// <summary>A spouse for one and their children, born years ago (a student and a toddler).</summary>
	static void family(HumanData one)
	{
		if (one == null) return;
		HumanData two = adult(one.IsMale ? ProfileData.SexCode.Female : ProfileData.SexCode.Male);
		if (two == null) return;
		one.MakeSilentCouple(two);	// lovers first, as the morning's couples are
		if (!WorldData.MarriageHumans(one, two)) return;
		HumanData mama = one.IsFemale ? one : two;
		one.Profile.BackInitAge(5);
		two.Profile.BackInitAge(5);
		for (int years = 4; years >= 1; years -= 2)
		{
			ProfileData.SexCode sex = WorldData.SaveData.NextBabySex;
			HumanData kid = WorldData.CreateBaby(mama, NameData.Name(sex), sex, false);
			if (kid == null) return;
			kid.Profile.ImpersonationBirthdayForNewWorld(years, true);
			kid.Profile.IncDay();
			kid.ChangeToBaby();
			if (kid.Age >= 1) kid.ChangeToToddler();	// the school enrols its students at the year's start (day 0)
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
