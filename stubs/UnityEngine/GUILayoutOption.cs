// Part of the engine stand-in: a layout option of the immediate-mode GUI.
namespace UnityEngine
{
	public class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}
}
