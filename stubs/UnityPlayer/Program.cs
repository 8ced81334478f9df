// The host program: runs the game's levels and frames and reads commands from standard input.
using System;
using System.Globalization;
using UnityEngine;

namespace UnityPlayer
{
	public static class Program
	{
		private const float FrameTime = 1f / 60f;
		private const string Usage = "usage: play [--data DIR] [--seed N]";

		private static Vector2 _touchPosition;

		public static int Main(string[] pArgs)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;

			string dataPath = "PlayerData";
			int seed = 0;
			for (int i = 0; i < pArgs.Length; i++)
			{
				if (pArgs[i] == "--data" && i + 1 < pArgs.Length)
					dataPath = pArgs[++i];
				else if (pArgs[i] == "--seed" && i + 1 < pArgs.Length && int.TryParse(pArgs[i + 1], out seed))
					i++;
				else
				{
					Console.Error.WriteLine(Usage);
					return 2;
				}
			}

			Host.Reset(dataPath, seed);
			Levels.RegisterAll();
			Host.LoadLevel("StartScreen");

			string line;
			while (!Host.HasQuit && (line = Console.ReadLine()) != null)
			{
				// Whatever follows a '#' is a comment.
				string command = line.Split('#')[0].Trim();
				if (Console.IsInputRedirected && command.Length > 0)
					Console.WriteLine("> " + command);
				try
				{
					Run(command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
				}
				catch (Exception e)
				{
					Console.WriteLine("Host error: " + e);
				}
			}
			if (!Host.HasQuit)
				Host.Quit();
			return 0;
		}

		// One command; every command but wait, show and quit then runs one frame so that its effect starts.
		private static void Run(string[] pWords)
		{
			if (pWords.Length == 0)
				return;
			float x;
			float y;
			switch (pWords[0])
			{
				case "wait":
					if (pWords.Length != 2 || !float.TryParse(pWords[1], out x) || x < 0f)
						break;
					Host.Run(x);
					return;
				case "press":
					if (pWords.Length < 3)
						break;
					Press(string.Join(" ", pWords, 1, pWords.Length - 2), pWords[pWords.Length - 1]);
					Host.Step(FrameTime);
					return;
				case "tilt":
					if (pWords.Length != 2 || !float.TryParse(pWords[1], out x))
						break;
					Host.SetAcceleration(new Vector3(x, 0f, 0f));
					Host.Step(FrameTime);
					return;
				case "touch":
					if (pWords.Length != 3 || !float.TryParse(pWords[1], out x) || !float.TryParse(pWords[2], out y))
						break;
					_touchPosition = new Vector2(x, y);
					Host.SetTouches(new Touch(0, TouchPhase.Began, _touchPosition));
					Host.Step(FrameTime);
					return;
				case "release":
					Host.SetTouches(new Touch(0, TouchPhase.Ended, _touchPosition));
					Host.Step(FrameTime);
					return;
				case "back":
					Host.PressBack();
					Host.Step(FrameTime);
					return;
				case "pause":
				case "resume":
					Host.SetPaused(pWords[0] == "pause");
					Host.Step(FrameTime);
					return;
				case "show":
					Show();
					return;
				case "quit":
					Host.Quit();
					return;
				default:
					Console.WriteLine("Unknown command: " + pWords[0]
						+ " (commands: wait SECONDS, press OBJECT METHOD, tilt X, touch X Y, release, back, pause, resume, show, quit)");
					return;
			}
			Console.WriteLine("Bad arguments for " + pWords[0]);
		}

		// SendMessage(pMethod) to the active object of that name (a tk2dButton's "Press" taps the button).
		private static void Press(string pObject, string pMethod)
		{
			GameObject target = GameObject.Find(pObject);
			if (target != null)
				target.SendMessage(pMethod);
			else if (FindUnder(GameObject.Find("MenuStateCollection"), pObject) != null)
				Console.WriteLine("'" + pObject + "' is not active");
			else
				Console.WriteLine("No object named '" + pObject + "'");
		}

		// The object of that name in pRoot's hierarchy, active or not.
		private static GameObject FindUnder(GameObject pRoot, string pName)
		{
			if (pRoot == null || pRoot.name == pName)
				return pRoot;
			foreach (Transform child in pRoot.transform)
			{
				GameObject found = FindUnder(child.gameObject, pName);
				if (found != null)
					return found;
			}
			return null;
		}

		// The active menu state and popup, each with the texts and button sprites it shows, and the round while the
		// game world is on screen.
		private static void Show()
		{
			if (EVDAFEN.LoadingScreen.Instance.IsVisible)
				ShowTexts("Loading screen", GameObject.Find("LoadingScreenContent"));
			GameObject menus = GameObject.Find("MenuStateCollection");
			MenuStateCollection collection = menus != null ? menus.GetComponent<MenuStateCollection>() : null;
			if (collection == null)
			{
				Console.WriteLine("State: none");
				return;
			}
			string state = collection.ActiveState != null ? collection.ActiveState.name : "none";
			ShowTexts("State: " + state, collection.ActiveState != null ? collection.ActiveState.gameObject : null);
			if (collection.ActivePopup != null)
				ShowTexts("Popup: " + collection.ActivePopup.name, collection.ActivePopup.gameObject);
			if (state == "Game" || state == "Tutorial" || state == "Screenshot")
				ShowRound(GameObject.Find("Game Context").GetComponent<GameContext>());
		}

		private static void ShowTexts(string pHeading, GameObject pRoot)
		{
			Console.WriteLine(pHeading);
			if (pRoot == null)
				return;
			ShowTexts(pRoot);
			foreach (tk2dButton button in pRoot.GetComponentsInChildren<tk2dButton>())
			{
				string sprites = "";
				foreach (tk2dBaseSprite sprite in button.GetComponentsInChildren<tk2dBaseSprite>())
				{
					string name = SpriteName(sprite, sprite.gameObject != button.gameObject);
					if (name != null)
						sprites += " " + name;
				}
				if (sprites.Length > 0)
					Console.WriteLine("  " + button.name + ":" + sprites);
			}
		}

		private static void ShowTexts(GameObject pRoot)
		{
			foreach (tk2dTextMesh mesh in pRoot.GetComponentsInChildren<tk2dTextMesh>())
				if (!string.IsNullOrEmpty(mesh.text) && (mesh.renderer == null || mesh.renderer.enabled) && !IsScaledAway(mesh.transform))
					Console.WriteLine("  " + mesh.name + ": " + mesh.text.Replace("\r", "").Replace('\n', ' '));
		}

		// The name of the sprite shown where the code chose one by name; else a part's own name (a button's part).
		private static string SpriteName(tk2dBaseSprite pSprite, bool pIsPart)
		{
			if (pSprite.renderer != null && !pSprite.renderer.enabled)
				return null;
			if (pSprite.collection != null && pSprite.collection.spriteNames != null && pSprite.spriteId >= 0
				&& pSprite.spriteId < pSprite.collection.spriteNames.Length)
				return pSprite.collection.spriteNames[pSprite.spriteId];
			return pIsPart ? pSprite.name : null;
		}

		private static bool IsScaledAway(Transform pTransform)
		{
			for (; pTransform != null; pTransform = pTransform.parent)
				if (pTransform.localScale.x == 0f)
					return true;
			return false;
		}

		// The round as the camera shows it: the game's texts, the climber, the death line, the floors and pickups in view.
		private static void ShowRound(GameContext pContext)
		{
			foreach (string name in new string[] { "Score", "Score Multiplier", "Countdown", "Stunt Notification" })
			{
				GameObject texts = GameObject.Find(name);
				if (texts != null)
					ShowTexts(texts);
			}
			PlayerMovement climber = pContext.Player.Movement;
			Console.WriteLine(string.Format("  Climber: {0:0.0} {1:0.0} {2}", climber.Position.x, climber.Position.y,
				climber.IsOnFloor ? "on a floor" : "in the air"));
			Console.WriteLine(string.Format("  Death line: {0:0.0}", pContext.RisingDeathLine.Height));
			float cameraX = pContext.TrackingCamera.transform.position.x;
			foreach (Floor floor in pContext.LevelGenerator.Floors)
			{
				if (floor == null || !pContext.CanPlayerSee(Mathf.Clamp(cameraX, floor.Left, floor.Right), floor.Height))
					continue;
				string line = string.Format("  Floor {0}: {1:0.0}..{2:0.0} at {3:0.0}", floor.OriginalLevel, floor.Left, floor.Right, floor.Height);
				foreach (SpecialFloorBehavior behaviour in floor.GetComponents<SpecialFloorBehavior>())
					line += " " + behaviour.GetType().Name;
				Console.WriteLine(line);
			}
			foreach (Pickup pickup in pContext.PickupGenerator.Pickups)
				if (pickup != null && !pickup.HasBeenTaken && pContext.CanPlayerSee(pickup.Position.x, pickup.Position.y))
					Console.WriteLine(string.Format("  {0}: {1:0.0} {2:0.0}", pickup.name.Replace("(Clone)", ""), pickup.Position.x, pickup.Position.y));
		}
	}
}
