// Part of the engine stand-in: a sound asset; no sound is played here.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}
}
