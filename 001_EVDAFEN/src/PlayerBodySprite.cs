using System;
using UnityEngine;

/// <summary>
/// The player's animated body: clothes and skin colours, the animation clip it plays, and its voice.
/// </summary>
public class PlayerBodySprite : MonoBehaviour
{
	public enum BodySpriteClipId
	{
		Idle = 0,
		Walk = 1,
		Jump = 2,
		JumpStatic = 3,
		JumpStaticUp = 4,
		JumpStraight = 5,
		JumpStraightStatic = 6,
		Fall = 7,
		FallStatic = 8,
		FallRollup = 9,
		FallStraight = 10,
		FallStraightStatic = 11,
		Cartwheel = 12,
		Somersault = 13,
		HoldUmbrella = 14,
		Huge = 15
	}

	public Color Color { get; set; }

	public BodySpriteClipId CurrentClip { get; private set; }

	public float HalfHeight { get; private set; }

	public bool IsMirrored { get; set; }

	public VoiceSkinManifest Voice { get; private set; }

	public void Play(BodySpriteClipId pClip)
	{
		throw new NotImplementedException("issue #4");
	}

	/// <summary>
	/// Plays the clip from its start, even when it is already playing.
	/// </summary>
	public void ForcePlay(BodySpriteClipId pClip)
	{
		throw new NotImplementedException("issue #4");
	}

	/// <summary>
	/// Dresses the body in the clothes and colours of the active profile.
	/// </summary>
	public void LoadSettingsFromProfile()
	{
		throw new NotImplementedException("issue #4");
	}

	public void ResetPositionAndRotation()
	{
		throw new NotImplementedException("issue #4");
	}
}
