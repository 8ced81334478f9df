// Part of the engine stand-in: the engine's log, printed as "Log: ...", "Warning: ...", "Error: ..." lines.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Write("Log: ", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		private static void Write(string pPrefix, object pMessage)
		{
			Console.Out.WriteLine(pPrefix + (pMessage == null ? "Null" : pMessage.ToString()));
			Console.Out.Flush();
		}
	}
}
