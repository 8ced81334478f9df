namespace EVDAFEN
{
	/// <summary>
	/// What a booster does during a game.
	/// </summary>
	public enum BoosterGameplayEffect
	{
		None = 0,
		Kickback = 1,
		Rocket = 2,
		DoubleCoins = 3,
		Coinucopia = 4,
		PowerShower = 5,
		QuickFix = 6
	}
}
