using UnityEngine;

namespace EVDAFEN
{
	public static class WebUtility
	{
		/// <summary>
		/// Opens pUrl in the browser (pExternal) or in an in-game view. There is no browser here: the request is logged.
		/// </summary>
		public static void OpenURL(string pUrl, bool pExternal)
		{
			Debug.Log("Open URL " + pUrl + (pExternal ? " (external)" : " (in game)"));
		}
	}
}
