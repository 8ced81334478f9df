// Part of the engine stand-in: keys; only the device back key (Escape) is used.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}
}
