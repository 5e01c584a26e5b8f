using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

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

	// a free port of this machine, so that runs side by side don't meet
	public static readonly int ServerPort = freePort();

	static int freePort()
	{
		var probe = new global::System.Net.Sockets.TcpListener(global::System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((global::System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}
	/// <summary>Where the server's stand-in keeps its accounts and settings.</summary>
	public static string ServerFolder { get; private set; }

	/// <summary>Runs frames (in real time: the server answers over HTTP) until done holds, for at most 15 seconds.</summary>
	public static bool Until(global::System.Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++)
		{
			Engine.Step(0.03f);
			global::System.Threading.Thread.Sleep(30);
		}
		return done();
	}

	/// <summary>Sends the request the way the game does (it queues itself) and waits until HttpSystem is done with it.</summary>
	public static T Send<T>(T request) where T : HttpRequest
	{
		Until(() => request.IsFinished);
		return request;
	}

	/// <summary>
	/// The server's shipped master tables held as the title's load.php requests leave them (MasterRequest): a table is loaded
	/// again when it is not held as shipped (another class cleared it or put its own rows in).
	/// </summary>
	public static void Masters()
	{
		Assert(System != null);
		var loads = new global::System.Collections.Generic.List<MasterRequest>();
		foreach (Master.Type type in global::System.Enum.GetValues(typeof(Master.Type)))
			if (type == Master.Type.Loginbonus ? Master.Loginbonus.Count == 0 : type == Master.Type.Quest ? Master.Quest.Count == 0 : Master.GetCashDate(type) != ShippedDate || (type == Master.Type.Item && Master.GetItemRecord(ItemLabel.FishingBait) == null))
				loads.Add(new MasterRequest(type));
		Until(() => loads.TrueForAll(r => r.IsFinished));
	}

	/// <summary>The date of every shipped master row.</summary>
	public const string ShippedDate = "2018-12-17 00:00:00";

	/// <summary>A guest logged in on the server (title's guest login), as every online job starts.</summary>
	public static void LoginGuest()
	{
		var login = Send(new LoginRequest(WorldData.LoadGuestAccount(), null, null));
		if (login.IsError) throw new global::System.InvalidOperationException("guest login: " + login.ErrorMessage);
		Until(() => !System.HttpManager.IsCommunication);	// and the start's analytics (kpi.php) sent
	}

	/// <summary>A player in area_port1, the scene the host builds: loaded (again) when no such scene, root or player view is up.</summary>
	public static void EnterPort()
	{
		if (AreaController.Instance == null || AreaController.Instance.CurrentArea != AreaName.area_port1 || !(AbstractRoot.Find() is AreaRoot)	// another class may have put its own root up
			|| WorldData.PlayerData == null || WorldData.PlayerData.HumanObject == null)
			LoadPort();
	}

	/// <summary>A logged-in player in a fresh world, and the area_port1 scene loaded with the objects the host builds.</summary>
	public static void LoadPort()
	{
		foreach (GuidePanel guide in Object.FindObjectsOfType<GuidePanel>()) guide.Close();	// a guide left open is closed, not unloaded (its pause would stay)
		LoginGuest();
		Player();
		WorldData.UpdateGiftCheckDate(BonusRequest.GiftMode.MonthlyCheck);	// today's login bonus seen already (LoginBonusTests opens it)
		WorldData.UpdateGiftCheckDate(BonusRequest.GiftMode.ShortCheck);
		SceneManager.sceneBuilder = name => { if (WorldData.IsSceneAreaOrDungeon(name)) { new GameObject("AreaController"); new GameObject("Field").tag = "Field"; } };
		WorldData.SaveCurrentAreaName(AreaName.area_port1);
		WorldData.LoadCurrentAreaScene();
	}

	/// <summary>A player in a fresh world, as the title leaves it (no area data here for character creation).</summary>
	public static HumanData Player()
	{
		if (WorldData.PlayerData == null)
		{
			WorldData.InitialCleanupWorldData();
			var pc = new HumanData("Ann", "Bell", WorldData.SaveData.Today, ProfileData.SexCode.Female, ProfileData.AgeAdult, null, null, AreaName.unknown, null);
			WorldData.AddAnimal(pc);
			HumanData.PlayerId = pc.ManId;
		}
		return WorldData.PlayerData;
	}

	static void Assert(bool ok) { if (!ok) throw new global::System.InvalidOperationException("no GameSystem"); }

	public static GameSystem System
	{
		get
		{
			if (system == null)
			{
				// requests go to the server's stand-in on this machine, never to the built-in hosts; HttpRequest reads the
				// setting once, so it is set before anything touches HttpRequest
				Engine.DataRoot = Path.Combine(Path.GetTempPath(), "gametests-" + Path.GetRandomFileName());
				ServerFolder = Path.Combine(Engine.DataRoot, "server");
				GameServer.Start(ServerPort, ServerFolder);
				global::System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + ServerPort + "/");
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
				go.AddComponent<FelloPush>();	// the push plugin sits on the boot object (GameSystem.GetFelloPush)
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
