/*
 * Asks the player to review the app. The store's review prompt beneath is a stand-in: the request
 * is only logged.
 */
using UnityEngine;

namespace EVDAFEN
{
	public class ReviewManager
	{
		private static ReviewManager _instance;

		public static ReviewManager Instance
		{
			get
			{
				if (null == _instance)
				{
					_instance = new ReviewManager();
				}

				return _instance;
			}
		}

		public void AskForReview(int pMinSessions, int pMinHours, string pTitle, string pMessage)
		{
			Debug.Log(string.Format("Review: asked for a review after {0} sessions and {1} hours: {2}", pMinSessions, pMinHours, pTitle));
		}
	}
}
