namespace EVDAFEN
{
	/// <summary>
	/// The menu state that stands for the game itself ("Game"): switching to it plays or resumes the game.
	/// </summary>
	public class GamePseudoMenuState : MenuState
	{
		public enum GameAction
		{
			Resume = 0
		}
	}
}
