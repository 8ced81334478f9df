/// <summary>
/// Four material colour slots that can be targeted, numbered from zero.
/// </summary>
public enum MaterialColorType : int
{
	Color,
	SpecColor,
	Emission,
	ReflectColor
}
