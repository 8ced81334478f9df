/*
 * Fills the text from the branding manifest's credits asset, or leaves it empty when there is
 * none, then stamps the profile with the visit time, saves it and logs the screen before tweening
 * in. Back returns to "Settings".
 */
using System;
using UnityEngine;
using EVDAFEN;

/// <summary>
/// The settings' credits state: shows the branding manifest's credits and records that they were seen.
/// </summary>
public class CreditsMenuState : MenuState
{
	public tk2dTextMesh CreditsText;
	
	protected override void EnterState(object pExtraParameter)
	{
		TextAsset credits = BrandingManifest<IcyTowerBranding>.Instance.CreditsText;
		CreditsText.text = credits != null ? credits.text : string.Empty;
		CreditsText.Commit();
		
		// Local time, not UTC, is stored as the time the credits were last seen.
		PlayerProfileRegistry.Instance.ActiveProfile.LastTimeSeenCreditsScreen = DateTime.Now;
		PlayerProfileRegistry.Instance.SaveProfiles();
		IcyTowerMetrics.LogEvent("Screen_Credits", IcyTowerMetrics.StandardParams.None);
		
		Invoke("OnEnteredState", TweenInBistates());
	}
	
	public override void LeaveState()
	{
		Invoke("OnLeftState", TweenOutBistates());
	}
	
	protected void OnBackButton()
	{
		MenuStateCollection.SwitchToState("Settings");
	}
	
	protected override void OnBack()
	{
		OnBackButton();
	}
}
