namespace EVDAFEN
{
	/// <summary>
	/// Which combination a booster belongs to; None for a booster that combines with nothing.
	/// </summary>
	public enum BoosterCombination
	{
		None = 0
	}
}
