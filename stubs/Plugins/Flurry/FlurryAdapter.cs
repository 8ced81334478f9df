// Stand-in for the Flurry analytics wrapper: no analytics service exists here, so each call is logged.
using System.Collections.Generic;
using System.Text;

namespace EVDAFEN
{
	public class FlurryAdapter
	{
		private static FlurryAdapter _instance;

		public static FlurryAdapter Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new FlurryAdapter();
				}
				return _instance;
			}
		}

		public void LogEvent(string pEvent)
		{
			LogEvent(pEvent, null, false);
		}

		public void LogEvent(string pEvent, bool pTimed)
		{
			LogEvent(pEvent, null, pTimed);
		}

		public void LogEvent(string pEvent, Dictionary<string, string> pParameters)
		{
			LogEvent(pEvent, pParameters, false);
		}

		public void LogEvent(string pEvent, Dictionary<string, string> pParameters, bool pTimed)
		{
			StringBuilder line = new StringBuilder("Flurry: LogEvent ").Append(pEvent);
			if (pParameters != null)
			{
				line.Append(" {");
				bool first = true;
				foreach (KeyValuePair<string, string> parameter in pParameters)
				{
					line.Append(first ? "" : ", ").Append(parameter.Key).Append('=').Append(parameter.Value);
					first = false;
				}
				line.Append('}');
			}
			if (pTimed)
			{
				line.Append(" timed");
			}
			UnityEngine.Debug.Log(line.ToString());
		}

		/// <summary>
		/// Nothing is timed here: Flurry ends the matching timed event and records its duration,
		/// while this only logs the name.
		/// </summary>
		public void EndTimedEvent(string pEvent)
		{
			UnityEngine.Debug.Log("Flurry: EndTimedEvent " + pEvent);
		}
	}
}
