// Stand-in for the game's scene files: registers one builder per level name with the engine stand-in.
using UnityEngine;

namespace UnityPlayer
{
	public static class Levels
	{
		public static void RegisterAll()
		{
			Host.RegisterLevel("StartScreen", BuildStartScreen);
			Host.RegisterLevel("LoadingScreen", BuildLoadingScreen);
			Host.RegisterLevel("Game", () => { GameWorld.Build(); GameMenus.Build(); });
		}

		// Shows the loading screen, then loads "Game" behind it.
		private static void BuildStartScreen()
		{
			new GameObject("StartScreen").AddComponent<StartScreen>();
		}

		// LoadingScreen finds the content by this name; the scene filler makes its camera, fades, bistates and tip text.
		private static void BuildLoadingScreen()
		{
			LoadingScreenBehavior content = new GameObject("LoadingScreenContent").AddComponent<LoadingScreenBehavior>();
			content.FadeInTime = 0.5f;

			// The intro background is measured by its renderer every frame.
			GameObject intro = new GameObject("BackgroundIntro");
			intro.transform.parent = content.transform;
			intro.AddComponent<MeshRenderer>();
			content.BackgroundIntro = intro.AddComponent<BackgroundFade>();
		}
	}
}
