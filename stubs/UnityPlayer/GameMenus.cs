// Stand-in for the "Game" scene: Startup and the menu states under the MenuStateCollection.
namespace UnityPlayer
{
	public static class GameMenus
	{
		public static void Build()
		{
		}
	}
}
