// Stand-in for 2D Toolkit's animated sprite: keeps which clip plays and whether it plays (frames are not drawn).
public class tk2dAnimatedSprite : tk2dSprite
{
	public tk2dSpriteAnimation anim;
	public int clipId;
	public float animationSpeed = 1f;

	private bool _playing;
	private bool _paused;

	public bool Playing
	{
		get { return _playing && !_paused; }
	}

	public bool Paused
	{
		get { return _paused; }
	}

	/// <summary>
	/// Index of the named clip in anim.clips, or -1.
	/// </summary>
	public int GetClipIdByName(string name)
	{
		if (anim == null || anim.clips == null)
		{
			return -1;
		}
		for (int i = 0; i < anim.clips.Length; i++)
		{
			if (anim.clips[i] != null && anim.clips[i].name == name)
			{
				return i;
			}
		}
		return -1;
	}

	public void Play()
	{
		Play(clipId, 0f);
	}

	/// <summary>
	/// Plays the clip from the given time (the time only matters for drawing, which is not done).
	/// </summary>
	public void Play(int id, float clipStartTime)
	{
		clipId = id;
		_playing = true;
		_paused = false;
	}

	public void Pause()
	{
		_paused = true;
	}

	public void Stop()
	{
		_playing = false;
		_paused = false;
	}
}
