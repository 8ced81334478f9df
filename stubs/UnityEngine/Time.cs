// Part of the engine stand-in: frame time, advanced by Host.Step.
namespace UnityEngine
{
	public static class Time
	{
		// The host's step times timeScale.
		public static float deltaTime { get; internal set; }

		// Scaled seconds since Host.Reset.
		public static float time { get; internal set; }

		public static float timeScale { get; set; } = 1f;

		// Unscaled host seconds since Host.Reset.
		public static float realtimeSinceStartup { get; internal set; }

		internal static void Reset()
		{
			deltaTime = 0f;
			time = 0f;
			timeScale = 1f;
			realtimeSinceStartup = 0f;
		}
	}
}
