// Stand-in for GoKit's AbstractTween: the base of a running tween, carrying its time scale.
public abstract class AbstractTween
{
	/// <summary>
	/// Multiplies the time the tween advances by each frame.
	/// </summary>
	public float timeScale { get; set; }

	protected AbstractTween()
	{
		timeScale = 1f;
	}
}
