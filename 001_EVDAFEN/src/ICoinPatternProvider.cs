/// <summary>
/// Marks a class that lays out special coin patterns for a power.
/// </summary>
public interface ICoinPatternProvider
{
}
