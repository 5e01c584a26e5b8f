// Stand-in for the Unity engine: Time (advanced by Engine.Step; realtimeSinceStartup is the host's unscaled frame time).
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - s_levelLoadTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		static float s_levelLoadTime;

		internal static void Advance(float dt)
		{
			if (dt < 0f) dt = 0f;
			frameCount++;
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			// deltaTime is not capped by a maximum delta here, unlike Unity, so one long step
			// passes its full length into time.
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void LevelLoaded() { s_levelLoadTime = time; }
	}
}
