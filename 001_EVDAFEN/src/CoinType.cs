/// <summary>
/// Value of a coin pickup: worth one, two or three coins.
/// </summary>
public enum CoinType
{
	x1 = 0,
	x2 = 1,
	x3 = 2
}
