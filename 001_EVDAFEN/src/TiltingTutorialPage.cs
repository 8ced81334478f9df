/*
 * Tilting tutorial page: hides the floors, speaks the first tutorial text, places the player on
 * the lowest living floor and plays a scripted input curve. It uses the touch curve when the
 * profile uses touch control. Leaving stops the simulation.
 */
using UnityEngine;
using EVDAFEN;

public class TiltingTutorialPage : TutorialPage 
{
	public AnimationCurve SimulationInput;
	public AnimationCurve TouchSimulationInput;
	public float SimulationTime;
	
	public override void OnEntered ()
	{
		Menu.HideFloors();
		Menu.TalkingHead.Speak(LanguageManager.Instance.GetText("tu_tutorial_1" + PostFix));
		Menu.GameContext.Player.Movement.PlaceOnFloor(Menu.GameContext.GetLowestLivingFloor());
		Menu.GameContext.Player.Movement.IsJumpFrozen = false;
		
		Debug.Log("derfdfs");
		// Same profile flag as PostFix, so the spoken text and the curve match the control scheme.
		if(PlayerProfileRegistry.Instance.ActiveProfile.UseTouchControl)
		{
			Menu.GameContext.Player.Controller.SimulateInput(TouchSimulationInput, SimulationTime);
		}
		else
		{
			Menu.GameContext.Player.Controller.SimulateInput(SimulationInput, SimulationTime);
		}
	}
		
	public override void OnLeft ()
	{
		Menu.GameContext.Player.Controller.StopSimulatingInput();
	}
}
