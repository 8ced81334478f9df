// Stand-in for 2D Toolkit's animation library: the clips a sprite can play.
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips;
}
