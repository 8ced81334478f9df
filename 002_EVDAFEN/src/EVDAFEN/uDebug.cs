/*
 * Framework logging with a level and string.Format arguments, written through Debug.
 */
namespace EVDAFEN
{
	public static class uDebug
	{
		public enum Level
		{
			INFO,
			WARNING
		}

		public static void Log(Level pLevel, string pFormat, params object[] pArgs)
		{
			// Without arguments the text is taken as it is, so braces in it need no escaping.
			string message = (pArgs != null && pArgs.Length > 0) ? string.Format(pFormat, pArgs) : pFormat;

			if (pLevel == Level.WARNING)
			{
				Debug.LogWarning(message);
			}
			else
			{
				Debug.Log(message);
			}
		}
	}
}
