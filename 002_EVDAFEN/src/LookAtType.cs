/// <summary>
/// Three look-at choices: none, the next path node, or a target transform.
/// </summary>
public enum LookAtType : int
{
	None,
	NextPathNode,
	TargetTransform
}
