namespace EVDAFEN
{
	/// <summary>
	/// The menu state that stands for the game itself ("Game"): switching to it plays or resumes the game.
	/// The back key, or the application going to the background, pauses the round ("Screenshot").
	/// </summary>
	public class GamePseudoMenuState : MenuState
	{
		public enum GameAction
		{
			Resume = 0
		}

		public GameContext GameContext;

		protected override void EnterState(object pExtraParameter)
		{
			if (pExtraParameter is GameAction && (GameAction)pExtraParameter == GameAction.Resume)
			{
				GameContext.IsPaused = false;
			}
			else
			{
				GameContext.StartGame();
			}
			OnEnteredState();
		}

		public override void LeaveState()
		{
			OnLeftState();
		}

		protected override void OnBack()
		{
			if (GameContext.IsGameOver)
			{
				return;
			}
			GameContext.IsPaused = true;
			MenuStateCollection.SwitchToState("Screenshot");
		}

		private void OnApplicationPause(bool pPause)
		{
			if (pPause && IsActiveState && !MenuStateCollection.IsSwitchingStates)
			{
				OnBack();
			}
		}
	}
}
