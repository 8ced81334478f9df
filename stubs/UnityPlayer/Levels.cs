// Stand-in for the game's scene files: registers one builder per level name with the engine stand-in.
using UnityEngine;

namespace UnityPlayer
{
	public static class Levels
	{
		public static void RegisterAll()
		{
			Host.RegisterLevel("Game", () => { GameWorld.Build(); GameMenus.Build(); });
		}
	}
}
