/// <summary>
/// Four states a tween can be in, numbered zero to three.
/// </summary>
public enum TweenState : int
{
	Running,
	Paused,
	Complete,
	Destroyed
}
