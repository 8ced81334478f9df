// Part of the engine stand-in: what the host program (and the tests) drive the engine with.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		// The folder Resources are read from.
		public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static bool HasQuit { get; internal set; }

		// Forgets every object, level, invoke, coroutine and input; time starts at 0; PlayerPrefs are read from pDataPath.
		public static void Reset(string pDataPath, int pSeed)
		{
			Scheduler.Reset();
			Levels.Clear();
			Input.Reset();
			Time.Reset();
			HasQuit = false;
			Application.loadedLevelName = "";
			Application.DataFolder = Path.GetFullPath(pDataPath);
			Resources.ClearCache();
			Random.InitState(pSeed);
			PlayerPrefs.Load();
		}

		public static void RegisterLevel(string pName, Action pBuilder)
		{
			Levels.Register(pName, pBuilder);
		}

		// Application.LoadLevel, done at once.
		public static void LoadLevel(string pName)
		{
			Application.LoadLevel(pName);
		}

		// One frame of pDeltaTime host seconds.
		public static void Step(float pDeltaTime)
		{
			Scheduler.Step(pDeltaTime);
		}

		// Frames of 1/60 s until pSeconds have passed or the application quit.
		public static void Run(float pSeconds)
		{
			int frames = (int)Math.Round(pSeconds * 60f);
			for (int i = 0; i < frames && !HasQuit; i++)
				Step(1f / 60f);
		}

		// OnApplicationPause(pPaused) on every script of the scene.
		public static void SetPaused(bool pPaused)
		{
			foreach (MonoBehaviour behaviour in Scheduler.Behaviours.ToArray())
				if (behaviour.Awoken && !behaviour.IsDestroyed && Scheduler.IsLive(behaviour.gameObject))
					Messages.Send(behaviour, "OnApplicationPause", pPaused);
		}

		public static void SetAcceleration(Vector3 pAcceleration)
		{
			Input.acceleration = pAcceleration;
		}

		public static void SetAxis(string pName, float pValue)
		{
			Input.SetAxis(pName, pValue);
		}

		// A Began touch turns Stationary after one frame; an Ended or Canceled one is gone after one frame.
		public static void SetTouches(params Touch[] pTouches)
		{
			Input.SetTouches(pTouches);
		}

		// The device back key: Input.GetKeyDown(KeyCode.Escape) during the next frame.
		public static void PressBack()
		{
			Input.PressBack();
		}

		public static void Quit()
		{
			Application.Quit();
		}
	}
}
