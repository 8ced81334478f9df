/// <summary>
/// Three choices for handling a duplicate property, numbered from zero.
/// </summary>
public enum DuplicatePropertyRuleType : int
{
	None,
	RemoveRunningProperty,
	DontAddCurrentProperty
}
