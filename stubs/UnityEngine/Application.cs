// Stand-in for the Unity engine: Application, Screen, SleepTimeout, SystemInfo and their enums (values the host can set).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Spanish = 34, Unknown = 42 }

	public static class Application
	{
		static string Dir(string sub)
		{
			string p = Path.Combine(Engine.DataRoot, sub);
			Directory.CreateDirectory(p);
			return p;
		}
		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string temporaryCachePath { get { return Dir("cache"); } }
		public static string dataPath { get { return Dir("data"); } }

		// host-settable values
		public static RuntimePlatform platform { get; set; } = Environment.OSVersion.Platform == PlatformID.Unix ? RuntimePlatform.LinuxPlayer : RuntimePlatform.WindowsPlayer;
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get; set; } = "com.example.game";
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// Stays at this default until the host sets it; Unity reports the device's own language.
		/// </summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
		public static bool genuine { get; set; } = true;
		/// <summary>
		/// Always true here; in the Unity editor it is false outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>Set by Quit; the host stops its frame loop when it sees it.</summary>
		public static bool quitRequested { get; private set; }
		public static void Quit() { quitRequested = true; }
		/// <summary>URLs passed to OpenURL, in order (nothing is opened).</summary>
		public static readonly List<string> openedURLs = new List<string>();
		public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("OpenURL: " + url); }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				const string key = "__SystemInfo.deviceUniqueIdentifier";
				string id = PlayerPrefs.GetString(key, "");
				// A random id kept in PlayerPrefs; Unity derives it from the device instead.
				if (id.Length == 0) { id = Guid.NewGuid().ToString("N"); PlayerPrefs.SetString(key, id); PlayerPrefs.Save(); }
				return id;
			}
		}
		public static string deviceModel { get; set; } = "PC";
		public static string operatingSystem { get; set; } = Environment.OSVersion.ToString();
	}
}
