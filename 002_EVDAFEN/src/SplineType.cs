/// <summary>
/// Four curve kinds a spline can use, numbered from zero.
/// </summary>
public enum SplineType : int
{
	StraightLine,
	QuadraticBezier,
	CubicBezier,
	CatmullRom,
}
