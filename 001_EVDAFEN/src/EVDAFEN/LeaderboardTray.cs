using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The postgame screen's tray that shows the leaderboard: the player's best floor and coins.
	/// </summary>
	public class LeaderboardTray : MonoBehaviour
	{
		public tk2dTextMesh Text;

		public void ShowLeaderboard()
		{
			PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
			LanguageManager lm = LanguageManager.Instance;

			Text.text = lm.GetText("stats_alltimefloor") + ": " + TextUtility.FormatInteger(profile.AlltimeHighestFloor) + "\n"
				+ lm.GetText("stats_mostcoins_singlegame") + ": " + TextUtility.FormatInteger(profile.AlltimeHighestCoins);
			Text.Commit();
		}
	}
}
