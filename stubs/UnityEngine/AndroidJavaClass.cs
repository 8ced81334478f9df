// Part of the engine stand-in: a Java class seen through the Android bridge (no Java runs here).
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string pClassName)
		{
		}
	}
}
