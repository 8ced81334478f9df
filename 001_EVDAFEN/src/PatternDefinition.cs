/// <summary>
/// Where the next row of a special coin pattern is due and where the pattern ends.
/// </summary>
public class PatternDefinition
{
	public float EndHeight;
	public float NextGenerationAtHeight;
}
