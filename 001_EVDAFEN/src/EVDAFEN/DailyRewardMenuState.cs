namespace EVDAFEN
{
	/// <summary>
	/// The menu state that hands out the daily reward.
	/// </summary>
	public class DailyRewardMenuState : MenuState
	{
	}
}
