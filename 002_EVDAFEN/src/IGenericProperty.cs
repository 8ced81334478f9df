/// <summary>
/// Implementers expose a read-only string property name.
/// </summary>
public interface IGenericProperty
{
	string propertyName { get; }
}
