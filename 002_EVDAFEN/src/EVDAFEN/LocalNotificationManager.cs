/*
 * Holds two local notification managers whose Schedule and CancelAll have empty bodies, so neither
 * class ever schedules or cancels a notification.
 */
using EVDAFEN;

namespace EVDAFEN
{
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
