/// <summary>
/// Ad sizes numbered from one: Top is 1, Bottom is 2 and Fullscreen is 3.
/// </summary>
public enum FlurryAdSize : int
{
	Top = 1,
	Bottom ,
	Fullscreen,
}
