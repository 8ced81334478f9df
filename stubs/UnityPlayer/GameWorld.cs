// Stand-in for the "Game" scene: the round's objects (context, player, generators, camera, death line).
namespace UnityPlayer
{
	public static class GameWorld
	{
		public static void Build()
		{
		}
	}
}
