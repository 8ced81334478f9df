namespace EVDAFEN
{
	/// <summary>
	/// Marks a generator that also builds the tower's background.
	/// </summary>
	public interface IBackgroundGenerator
	{
	}
}
