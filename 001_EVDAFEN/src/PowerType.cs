/// <summary>
/// Kind of a power: passive powers stack, two movement powers collide (the older one is switched off).
/// </summary>
public enum PowerType
{
	Passive = 0,
	Movement = 1
}
