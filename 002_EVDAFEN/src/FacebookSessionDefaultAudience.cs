/// <summary>
/// Four default audience levels, from NONE at zero to EVERYONE at three.
/// </summary>
public enum FacebookSessionDefaultAudience : int
{
	NONE,
	ONLY_ME,
	FRIENDS,
	EVERYONE
}
