namespace EVDAFEN
{
	/// <summary>
	/// Special coin patterns that a power lays out while it is active.
	/// </summary>
	public enum PowerupSpecialCoinPattern
	{
		WallWalking = 0
	}
}
