// Part of the engine stand-in: editor gizmo drawing; holds the colour and draws nothing.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawCube(Vector3 pCenter, Vector3 pSize)
		{
		}

		public static void DrawWireCube(Vector3 pCenter, Vector3 pSize)
		{
		}
	}
}
