/// <summary>
/// Two banner placements and one full-screen placement, numbered from zero.
/// </summary>
public enum FlurryAdPlacement : int
{
	BannerBottom,
	BannerTop,
	FullScreen,
}
