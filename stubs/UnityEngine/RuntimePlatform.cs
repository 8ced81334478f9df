// Part of the engine stand-in: the platforms the code tells apart (this machine is LinuxPlayer).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}
}
