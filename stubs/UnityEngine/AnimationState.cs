// Part of the engine stand-in: the state of one clip of an Animation.
namespace UnityEngine
{
	public class AnimationState
	{
	}
}
