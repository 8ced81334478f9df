/// <summary>
/// Two loop modes: RestartFromBeginning is zero and PingPong is one.
/// </summary>
public enum LoopType : int
{
	RestartFromBeginning,
	PingPong,
}
