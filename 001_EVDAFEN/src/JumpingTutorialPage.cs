/*
 * Tutorial page that speaks the second tutorial text and puts the player on the lowest living
 * floor with jumping allowed.
 */
using UnityEngine;
using EVDAFEN;

public class JumpingTutorialPage : TutorialPage 
{
	public override void OnEntered ()
	{
		Menu.TalkingHead.Speak(LanguageManager.Instance.GetText("tu_tutorial_2" + PostFix));
		Menu.GameContext.Player.Movement.PlaceOnFloor(Menu.GameContext.GetLowestLivingFloor());
		Menu.GameContext.Player.Movement.IsJumpFrozen = false;
	}
}
