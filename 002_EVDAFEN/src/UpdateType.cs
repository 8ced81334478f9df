/// <summary>
/// Four update timings to choose from, numbered zero to three.
/// </summary>
public enum UpdateType : int
{
	Update,
	LateUpdate,
	FixedUpdate,
	TimeScaleIndependentUpdate
}
