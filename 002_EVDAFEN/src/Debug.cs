/*
 * Game-wide logging. Sits in the global namespace, so unqualified Debug calls in the code bind here
 * rather than to the engine's or the runtime's class of that name; it passes each call on to the
 * engine's log.
 */
public static class Debug
{
	public static bool isDebugBuild
	{
		get { return true; }
	}

	public static void Log(object pMessage)
	{
		UnityEngine.Debug.Log(pMessage);
	}

	public static void LogWarning(object pMessage)
	{
		UnityEngine.Debug.LogWarning(pMessage);
	}

	public static void LogError(object pMessage)
	{
		UnityEngine.Debug.LogError(pMessage);
	}
}
