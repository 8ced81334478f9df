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

		// The active menu state and popup, each with the texts it shows.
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
			ShowTexts("State: " + (collection.ActiveState != null ? collection.ActiveState.name : "none"),
				collection.ActiveState != null ? collection.ActiveState.gameObject : null);
			if (collection.ActivePopup != null)
				ShowTexts("Popup: " + collection.ActivePopup.name, collection.ActivePopup.gameObject);
		}

		private static void ShowTexts(string pHeading, GameObject pRoot)
		{
			Console.WriteLine(pHeading);
			if (pRoot == null)
				return;
			foreach (tk2dTextMesh mesh in pRoot.GetComponentsInChildren<tk2dTextMesh>())
				if (!string.IsNullOrEmpty(mesh.text) && (mesh.renderer == null || mesh.renderer.enabled))
					Console.WriteLine("  " + mesh.name + ": " + mesh.text.Replace("\r", "").Replace('\n', ' '));
		}
	}
}
