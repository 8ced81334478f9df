// Part of the engine stand-in: levels are built by code the host registers (no scene files), then filled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Levels
	{
		private sealed class PendingLoad
		{
			public string Name;
			public bool Additive;
			public AsyncOperation Operation;
		}

		private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
		private static readonly List<PendingLoad> _pending = new List<PendingLoad>();

		internal static void Register(string pName, Action pBuilder)
		{
			_builders[pName] = pBuilder;
		}

		internal static void Clear()
		{
			_builders.Clear();
			_pending.Clear();
		}

		// Loads at the end of the current frame, or at once outside a frame; false (and an error) for an unknown level.
		internal static bool Request(string pName, bool pAdditive, AsyncOperation pOperation)
		{
			if (pName == null || !_builders.ContainsKey(pName))
			{
				Debug.LogError("Level '" + pName + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return false;
			}
			if (Scheduler.InFrame)
				_pending.Add(new PendingLoad { Name = pName, Additive = pAdditive, Operation = pOperation });
			else
				Load(pName, pAdditive, pOperation);
			return true;
		}

		// Loads the first level asked for during the frame; false when none is waiting.
		internal static bool RunPending()
		{
			if (_pending.Count == 0)
				return false;
			PendingLoad request = _pending[0];
			_pending.RemoveAt(0);
			Load(request.Name, request.Additive, request.Operation);
			return true;
		}

		// Builder, then scene filler, then Awake/OnEnable on the level's components (Start comes before their first Update).
		private static void Load(string pName, bool pAdditive, AsyncOperation pOperation)
		{
			if (!pAdditive)
			{
				Scheduler.DestroyScene();
				Application.loadedLevelName = pName;
			}
			bool wasBuilding = Scheduler.Building;
			List<Component> outerBuilt = Scheduler.Built;
			List<Component> built = new List<Component>();
			Scheduler.Building = true;
			Scheduler.Built = built;
			try
			{
				_builders[pName]();
			}
			catch (Exception e)
			{
				Messages.LogException(e);
			}
			SceneFiller.Fill(built);
			Scheduler.Building = wasBuilding;
			Scheduler.Built = outerBuilt;
			foreach (Component component in built)
				if (component is MonoBehaviour)
					((MonoBehaviour)component).Deferred = false;
			foreach (Component component in built)
				if (component is MonoBehaviour)
					Scheduler.Wake((MonoBehaviour)component);
			if (pOperation != null)
				pOperation.isDone = true;
		}
	}
}
