/*
 * Wraps the Facebook login so each attempt logs analytics and resolves to one of three outcomes.
 * It logs a try event and then calls FacebookManager.Authorize, and all later work runs in its
 * completion delegate. A connected profile logs success, grants the connect reward once and saves
 * profiles before reporting FullyAuthorized. Otherwise, having basic information counts as a
 * partial grant: it shows a popup and reports PartiallyAuthorized, and anything else reports
 * NotAuthorized. After the callback, a fail event records the reason.
 */
using UnityEngine;
using System.Collections.Generic;
using EVDAFEN;

namespace EVDAFEN
{
public static class FacebookAuthorizationFlow
{
	public enum AuthorizationResponse
	{
		NotAuthorized,
		PartiallyAuthorized,
		FullyAuthorized
	}

	public static void Authorize(System.Action<AuthorizationResponse> pCallback)
	{
		{
		const string eventName = "FBConnectTry";
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("reward", LiveSettingsManager.Instance.FacebookConnectReward.Coins.ToString());
		// The standard parameters are bit flags OR-ed together to attach several of them to one
		// event.
		IcyTowerMetrics.LogEvent(eventName, eventParams, IcyTowerMetrics.StandardParams.BestFloor | IcyTowerMetrics.StandardParams.TotalGamesPlayed | IcyTowerMetrics.StandardParams.Location | IcyTowerMetrics.StandardParams.TotalStuntsCompleted);
		}
		FacebookManager.Instance.Authorize
		(
			delegate()
			{
				PlayerProfile playerProfile = PlayerProfileRegistry.Instance.ActiveProfile;
                // In the authorized callback, we have the typical method to detect partial authorization.
				if(playerProfile.IsConnectedToFacebook)
				{
					{
					const string eventName = "FBConnectSuccess";
					Dictionary<string, string> eventParams = new Dictionary<string, string>();
					eventParams.Add("reward", LiveSettingsManager.Instance.FacebookConnectReward.Coins.ToString());
					eventParams.Add("number_of_playing_friends", IcyTowerMetrics.Segment(1, 5, FacebookScoresManager.Instance.AllEntries.Count - 1).ToString());
					IcyTowerMetrics.LogEvent(eventName, eventParams, IcyTowerMetrics.StandardParams.Location);
					}
					// The flag is set before the coins are given and the profiles saved, so a
					// profile collects this reward only once.
					if(!playerProfile.HasReceivedFacebookConnectReward)
					{
						playerProfile.HasReceivedFacebookConnectReward = true;
						playerProfile.GiveBonusCoins(LiveSettingsManager.Instance.FacebookConnectReward.Coins);
						PlayerProfileRegistry.Instance.SaveProfiles();
					}
					// pCallback is optional; a null callback still gets the reward and analytics.
					if(pCallback != null)
						pCallback(AuthorizationResponse.FullyAuthorized);
				} else {
					// The reason is filled in by the branch below and sent in the fail event after
					// the callback has already run.
					string reason = string.Empty;
					if(FacebookManager.Instance.HasBasicInformation) {
						reason = "partially_authorized";
						global::Debug.Log("Facebook: partially authorized, showing a nice dialog");
						LanguageManager lm = LanguageManager.Instance;
						PopupManager.Instance.ShowMessageWithButton(lm.GetText("facebook_authcanceled_title"), lm.GetText("facebook_authcanceled_text"), lm.GetText("gn_ok"), delegate(int button) { } );
						
						if(pCallback != null)
							pCallback(AuthorizationResponse.PartiallyAuthorized);
					} else {
						reason = "unknown";
						if(pCallback != null)
							pCallback(AuthorizationResponse.NotAuthorized);
					}
					{
						const string eventName = "FBConnectFail";
						Dictionary<string, string> eventParams = new Dictionary<string, string>();
						eventParams.Add("reason", reason);
						IcyTowerMetrics.LogEvent(eventName, eventParams, IcyTowerMetrics.StandardParams.Location);
					}
				}
			}
		);
	}
}
}
