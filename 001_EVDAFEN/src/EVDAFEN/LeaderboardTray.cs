using System;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The postgame screen's tray that shows the leaderboard.
	/// </summary>
	public class LeaderboardTray : MonoBehaviour
	{
		public void ShowLeaderboard()
		{
			throw new NotImplementedException("issue #6");
		}
	}
}
