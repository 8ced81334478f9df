/*
 * First tutorial page: hides the floors, speaks the first tutorial text and places the player on
 * the lowest living floor with jumping allowed.
 */
using UnityEngine;
using EVDAFEN;

public class IntroTutorialPage : TutorialPage 
{
	public override void OnEntered ()
	{
		Menu.HideFloors();
		Menu.TalkingHead.Speak(LanguageManager.Instance.GetText("tu_tutorial_1" + PostFix));
		Menu.GameContext.Player.Movement.PlaceOnFloor(Menu.GameContext.GetLowestLivingFloor());
		Menu.GameContext.Player.Movement.IsJumpFrozen = false;
	}
}
