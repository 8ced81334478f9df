/// <summary>
/// The shop menu state with its tabs.
/// </summary>
public class MyStuffMenuState : MenuState
{
	public class Parameters
	{
		public int StartingTab;
		public bool ShowFreeCoinsHint;
		public bool ShowPowerupHintHands;
	}

	/// <summary>
	/// The parameters the state was last entered with.
	/// </summary>
	public static Parameters ActiveParameters { get; private set; }
}
