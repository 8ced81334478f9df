/*
 * Reports the install to the monetization tracker once per installation. The tracking service
 * beneath is a stand-in: the install is only logged.
 */
using UnityEngine;

namespace EVDAFEN
{
	public static class MonetizationTracking
	{
		private const string InstallTrackedKey = "MonetizationInstallTracked";

		public static void TrackInstall()
		{
			if (uFuga.Storage.persistent.GetBool(InstallTrackedKey))
			{
				return;
			}

			Debug.Log("Monetization: install tracked");
			uFuga.Storage.persistent.Set(InstallTrackedKey, true);
			uFuga.Storage.persistent.Save();
		}
	}
}
