namespace EVDAFEN
{
	/// <summary>
	/// The kinds of pickups and upgrades. Data files and text keys (e.g. "ms_justactivatedpowerup_Magnet") use the names.
	/// </summary>
	public enum Upgrades
	{
		None = 0,
		AnyPowerup = 1,
		SubHeader = 2,
		CoinValue = 3,
		SlowerCollapse = 4,
		IncreasedStartFloor = 5,
		Magnet = 6,
		Umbrella = 7,
		WallWalking = 8,
		Cartwheel = 9,
		BigCoin = 10
	}
}
