/// <summary>
/// Names a power class; a value's name equals the class name of the power it stands for.
/// </summary>
public enum PowerEnum
{
	CoinMagnet = 0,
	PowerupCoinMagnet = 1,
	CoinMultiplierPower = 2,
	ExtraJumpingPower = 3,
	JetpackPower = 4,
	UmbrellaPower = 5,
	WallWalkingPower = 6
}
