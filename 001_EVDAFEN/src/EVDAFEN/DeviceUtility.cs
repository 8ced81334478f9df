using UnityEngine;

namespace EVDAFEN
{
	public static class DeviceUtility
	{
		// Tablets are near 4:3 (1.33); phones are 3:2 (1.5) or longer.
		private const float MaxTabletAspect = 1.4f;

		/// <summary>
		/// True for a tablet-shaped screen: 768x1024 is one, 640x960 is not.
		/// </summary>
		public static bool IsDeviceTablet
		{
			get
			{
				float shortSide = Mathf.Min(Screen.width, Screen.height);
				float longSide = Mathf.Max(Screen.width, Screen.height);
				return shortSide > 0 && longSide / shortSide <= MaxTabletAspect;
			}
		}
	}
}
