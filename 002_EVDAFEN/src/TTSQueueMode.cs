/// <summary>
/// Two speech queue modes: Flush is zero and Add is one.
/// </summary>
public enum TTSQueueMode : int
{
	Flush,
	Add
}
