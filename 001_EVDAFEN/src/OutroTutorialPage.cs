/*
 * Closing tutorial page: shows the floors again, speaks the fourth tutorial text, freezes jumping
 * and returns the player to the lowest living floor.
 */
using UnityEngine;
using EVDAFEN;

public class OutroTutorialPage : TutorialPage 
{
	public override void OnEntered ()
	{
		Menu.ShowFloors();
		Menu.TalkingHead.Speak(LanguageManager.Instance.GetText("tu_tutorial_4" + PostFix));
		Menu.GameContext.Player.Movement.IsJumpFrozen = true;
		Menu.GameContext.Player.Movement.PlaceOnFloor(Menu.GameContext.GetLowestLivingFloor());
	}
}
