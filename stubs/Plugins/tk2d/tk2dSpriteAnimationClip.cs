// Stand-in for 2D Toolkit's animation clip: named frames played at a rate.
using System;

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		LoopSection,
		Once,
		PingPong,
		RandomFrame,
		RandomLoop,
		Single
	}

	public string name;
	public tk2dSpriteAnimationFrame[] frames;
	public float fps = 30f;
	public int loopStart;
	public WrapMode wrapMode = WrapMode.Loop;
}
