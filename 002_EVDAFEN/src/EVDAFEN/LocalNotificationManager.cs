/*
 * Holds two local notification managers whose Schedule and CancelAll have empty bodies, so neither
 * class ever schedules or cancels a notification.
 */
using EVDAFEN;

namespace EVDAFEN
{
	/// <summary>
	/// Schedules and cancels local notifications. Instance is made once and picks the
	/// implementation for the platform.
	/// </summary>
	public abstract class LocalNotificationManager
	{
		private static LocalNotificationManager _instance;

		public static LocalNotificationManager Instance
		{
			get
			{
				if (null == _instance)
				{
					if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
					{
						_instance = new iOSLocalNotificationManager();
					}
					else
					{
						_instance = new DummyLocalNotificationManager();
					}
				}

				return _instance;
			}
		}

		/// <summary>
		/// Schedules for the given local time, in whole seconds from now; a time already past
		/// counts as now.
		/// </summary>
		public void Schedule(System.DateTime pWhen, string pMessage, string pButtonText, int pBadgeCount, string pSoundFile, string pLaunchImage)
		{
			int secondsFromNow = (int)(pWhen - System.DateTime.Now).TotalSeconds;
			if (secondsFromNow < 0)
			{
				secondsFromNow = 0;
			}

			Schedule(secondsFromNow, pMessage, pButtonText, pBadgeCount, pSoundFile, pLaunchImage);
		}

		public abstract void Schedule(int pSecondsFromNow, string pMessage, string pButtonText, int pBadgeCount, string pSoundFile, string pLaunchImage);

		public abstract void CancelAll();
	}

	public class DummyLocalNotificationManager : LocalNotificationManager
	{
		public DummyLocalNotificationManager()
		{
		}

        public override void Schedule(int pSecondsFromNow, string pMessage, string pButtonText, int pBadgeCount, string pSoundFile, string pLaunchImage)
        {
        }

        public override void CancelAll()
        {
        }
	}

    public class iOSLocalNotificationManager : LocalNotificationManager
    {
        public iOSLocalNotificationManager()
        {
        }

        /// <summary>
        /// All six arguments are ignored, the same as in the dummy class.
        /// </summary>
        public override void Schedule(int pSecondsFromNow, string pMessage, string pButtonText, int pBadgeCount, string pSoundFile, string pLaunchImage)
        {
        }

        public override void CancelAll()
        {
        }
    }
}
