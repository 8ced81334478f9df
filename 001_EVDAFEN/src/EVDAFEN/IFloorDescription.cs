namespace EVDAFEN
{
	/// <summary>
	/// What kind of floor a tower layout wants at a height (one class per kind of floor).
	/// </summary>
	public interface IFloorDescription
	{
	}
}
