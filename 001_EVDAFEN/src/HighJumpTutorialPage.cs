/*
 * Tutorial page that, on entry, speaks the second tutorial text, puts the player on the lowest
 * living floor with jumping allowed and plays a scripted input curve. It also shows the tilt
 * indicator tracking that controller. Leaving stops the simulation and hides the indicator.
 */
using UnityEngine;
using EVDAFEN;

public class HighJumpTutorialPage : TutorialPage 
{
	public AnimationCurve SimulationInput;
	public float SimulationTime;

	public override void OnEntered ()
	{
		Menu.TalkingHead.Speak(LanguageManager.Instance.GetText("tu_tutorial_2" + PostFix));
		Menu.GameContext.Player.Movement.PlaceOnFloor(Menu.GameContext.GetLowestLivingFloor());
		Menu.GameContext.Player.Movement.IsJumpFrozen = false;
		Menu.GameContext.Player.Controller.SimulateInput(SimulationInput, SimulationTime);
	
	
		Menu.TiltingDevice.Show();
		Menu.TiltingDevice.FollowController(Menu.GameContext.Player.Controller);
	}
		
	public override void OnLeft ()
	{
		Menu.GameContext.Player.Controller.StopSimulatingInput();
		Menu.TiltingDevice.Hide();
	}	
}
