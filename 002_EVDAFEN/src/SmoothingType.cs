/// <summary>
/// Two interpolation modes: Lerp is zero and Slerp is one.
/// </summary>
public enum SmoothingType : int
{
	Lerp,
	Slerp
}
