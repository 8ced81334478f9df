// Part of the engine stand-in: the immediate-mode GUI layout; shows nothing and no button is ever pressed.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void Label(string pText, params GUILayoutOption[] pOptions)
		{
		}

		public static bool Button(string pText, params GUILayoutOption[] pOptions)
		{
			return false;
		}

		public static void BeginVertical(params GUILayoutOption[] pOptions)
		{
		}

		public static void EndVertical()
		{
		}

		public static GUILayoutOption Width(float pWidth)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption Height(float pHeight)
		{
			return new GUILayoutOption();
		}
	}
}
