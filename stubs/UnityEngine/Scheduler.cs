// Part of the engine stand-in: the frame loop, the scripts' lifecycle, invokes, coroutines and end-of-frame destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Scheduler
	{
		private sealed class Invocation
		{
			public MonoBehaviour Target;
			public string Name;
			public MethodInfo Method;
			public float Due;
			public long Order;
		}

		// Scene objects (not assets) and every script, in the order they were made.
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();

		internal static bool InFrame;
		internal static int FrameCount;
		// While a level builder (and then the scene filler) runs: components are collected in Built and wait for Awake.
		internal static bool Building;
		internal static List<Component> Built;

		private static readonly List<Invocation> _invokes = new List<Invocation>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<Object> _destroyQueue = new List<Object>();
		private static long _invokeOrder;

		#region Frame

		internal static void Step(float pDeltaTime)
		{
			FrameCount++;
			InFrame = true;
			try
			{
				Time.deltaTime = pDeltaTime * Time.timeScale;
				Time.time += Time.deltaTime;
				Time.realtimeSinceStartup += pDeltaTime;
				Input.BeginFrame();
				foreach (MonoBehaviour behaviour in Behaviours.ToArray())
					if (behaviour.EnableCalled && !behaviour.Started && !behaviour.IsDestroyed)
					{
						behaviour.Started = true;
						IEnumerator routine = Messages.Send(behaviour, "Start") as IEnumerator;
						if (routine != null)
							StartCoroutine(behaviour, routine, null);
					}
				SendToRunning("Update");
				RunInvokes();
				RunCoroutines();
				SendToRunning("LateUpdate");
				EndFrame();
				Input.EndFrame();
			}
			finally
			{
				InFrame = false;
			}
		}

		private static void SendToRunning(string pMessage)
		{
			foreach (MonoBehaviour behaviour in Behaviours.ToArray())
				if (behaviour.EnableCalled && behaviour.Started && !behaviour.IsDestroyed)
					Messages.Send(behaviour, pMessage);
		}

		// Destroys what was destroyed during the frame, then loads the levels asked for.
		private static void EndFrame()
		{
			do
			{
				while (_destroyQueue.Count > 0)
				{
					Object doomed = _destroyQueue[0];
					_destroyQueue.RemoveAt(0);
					DestroyNow(doomed);
				}
			}
			while (Levels.RunPending());
		}

		// Forgets everything: scene objects get OnDisable/OnDestroy first.
		internal static void Reset()
		{
			InFrame = false;
			Building = false;
			Built = null;
			_destroyQueue.Clear();
			foreach (GameObject gameObject in Objects.ToArray())
				if (gameObject.transform.ParentRaw == null)
					DestroyNow(gameObject);
			Objects.Clear();
			Behaviours.Clear();
			_invokes.Clear();
			_coroutines.Clear();
			_destroyQueue.Clear();
			FrameCount = 0;
		}

		#endregion

		#region Lifecycle

		// An active object of the scene (not an asset, not destroyed): its scripts get messages.
		internal static bool IsLive(GameObject pObject)
		{
			return !pObject.IsDestroyed && pObject.activeInHierarchy && !pObject.transform.Root.gameObject.IsAsset;
		}

		internal static void OnComponentAdded(Component pComponent)
		{
			if (pComponent.gameObject.transform.Root.gameObject.IsAsset)
				return;
			if (Building)
			{
				Built.Add(pComponent);
				if (pComponent is MonoBehaviour)
					((MonoBehaviour)pComponent).Deferred = true;
			}
			else if (pComponent is MonoBehaviour)
				Wake((MonoBehaviour)pComponent);
		}

		// A clone made by Instantiate: like components added at once.
		internal static void OnInstantiated(GameObject pRoot)
		{
			if (Building)
			{
				foreach (Component component in pRoot.GetComponentsInTree())
					OnComponentAdded(component);
			}
			else
				Activate(pRoot);
		}

		// Runs Awake (once) and OnEnable (if enabled) on a script of a live object.
		internal static void Wake(MonoBehaviour pBehaviour)
		{
			if (pBehaviour.Deferred || pBehaviour.IsDestroyed || !IsLive(pBehaviour.gameObject))
				return;
			if (!pBehaviour.Awoken)
			{
				pBehaviour.Awoken = true;
				Messages.Send(pBehaviour, "Awake");
			}
			if (pBehaviour.enabled && !pBehaviour.EnableCalled && !pBehaviour.IsDestroyed && IsLive(pBehaviour.gameObject))
			{
				pBehaviour.EnableCalled = true;
				Messages.Send(pBehaviour, "OnEnable");
			}
		}

		private static void Sleep(MonoBehaviour pBehaviour)
		{
			if (!pBehaviour.EnableCalled)
				return;
			pBehaviour.EnableCalled = false;
			Messages.Send(pBehaviour, "OnDisable");
		}

		// After SetActive or a parent change: wake or put to sleep the object's hierarchy.
		internal static void OnLiveChanged(GameObject pObject, bool pWasLive)
		{
			bool live = IsLive(pObject);
			if (live && !pWasLive)
				Activate(pObject);
			else if (!live && pWasLive)
				Deactivate(pObject);
		}

		private static void Activate(GameObject pObject)
		{
			if (!IsLive(pObject))
				return;
			foreach (Component component in pObject.Components.ToArray())
				if (component is MonoBehaviour)
					Wake((MonoBehaviour)component);
			foreach (Transform child in pObject.transform.Children.ToArray())
				Activate(child.gameObject);
		}

		// OnDisable on the hierarchy's enabled scripts; their coroutines stop.
		private static void Deactivate(GameObject pObject)
		{
			foreach (Component component in pObject.Components.ToArray())
				if (component is MonoBehaviour)
				{
					Sleep((MonoBehaviour)component);
					StopCoroutines((MonoBehaviour)component, null);
				}
			foreach (Transform child in pObject.transform.Children.ToArray())
				Deactivate(child.gameObject);
		}

		internal static void OnEnabledChanged(Behaviour pBehaviour)
		{
			MonoBehaviour behaviour = pBehaviour as MonoBehaviour;
			if (behaviour == null || !behaviour.Awoken || behaviour.Deferred || behaviour.IsDestroyed)
				return;
			if (behaviour.enabled)
				Wake(behaviour);
			else
				Sleep(behaviour);
		}

		#endregion

		#region Destroy

		internal static void Destroy(Object pObject)
		{
			if (pObject == null)
				return;
			// Outside a frame the object is destroyed at once, unlike Unity, whose Destroy always
			// waits until after the current update loop. Inside a frame it is queued once, and
			// EndFrame destroys it.
			if (!InFrame)
				DestroyNow(pObject);
			else if (!_destroyQueue.Contains(pObject))
				_destroyQueue.Add(pObject);
		}

		internal static void DestroyNow(Object pObject)
		{
			if (pObject.IsDestroyed)
				return;
			if (pObject is GameObject)
			{
				GameObject gameObject = (GameObject)pObject;
				Deactivate(gameObject);
				DestroyTree(gameObject);
				gameObject.transform.SetParentQuietly(null);
			}
			else if (pObject is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Cannot destroy the Transform component of '" + pObject.name + "'.");
			else if (pObject is Component)
			{
				Component component = (Component)pObject;
				DestroyComponent(component);
				component.gameObject.Components.Remove(component);
			}
			else
				pObject.IsDestroyed = true;
		}

		private static void DestroyTree(GameObject pObject)
		{
			foreach (Component component in pObject.Components.ToArray())
				DestroyComponent(component);
			pObject.IsDestroyed = true;
			Objects.Remove(pObject);
			foreach (Transform child in pObject.transform.Children.ToArray())
				DestroyTree(child.gameObject);
		}

		// OnDisable and OnDestroy (when it had awoken), then the component counts as null.
		private static void DestroyComponent(Component pComponent)
		{
			MonoBehaviour behaviour = pComponent as MonoBehaviour;
			if (behaviour != null)
			{
				Sleep(behaviour);
				StopCoroutines(behaviour, null);
				if (behaviour.Awoken)
					Messages.Send(behaviour, "OnDestroy");
				CancelInvokes(behaviour, null);
				Behaviours.Remove(behaviour);
			}
			pComponent.IsDestroyed = true;
		}

		// Every scene root not kept by DontDestroyOnLoad (LoadLevel).
		internal static void DestroyScene()
		{
			foreach (GameObject gameObject in Objects.ToArray())
				if (gameObject.transform.ParentRaw == null && !gameObject.IsAsset && !gameObject.KeepOnLoad)
					DestroyNow(gameObject);
		}

		#endregion

		#region Invoke

		internal static void AddInvoke(MonoBehaviour pTarget, string pName, float pDelay)
		{
			MethodInfo method = Messages.Find(pTarget.GetType(), pName, 0);
			if (method == null)
			{
				Debug.LogError("Trying to Invoke method: " + pTarget.GetType().Name + "." + pName + " couldn't be called.");
				return;
			}
			_invokes.Add(new Invocation { Target = pTarget, Name = pName, Method = method, Due = Time.time + pDelay, Order = _invokeOrder++ });
		}

		internal static void CancelInvokes(MonoBehaviour pTarget, string pName)
		{
			_invokes.RemoveAll(i => ReferenceEquals(i.Target, pTarget) && (pName == null || i.Name == pName));
		}

		internal static bool IsInvoking(MonoBehaviour pTarget, string pName)
		{
			return _invokes.Exists(i => ReferenceEquals(i.Target, pTarget) && i.Name == pName);
		}

		// Due invokes, earliest first; those added meanwhile wait for the next frame.
		private static void RunInvokes()
		{
			long limit = _invokeOrder;
			while (true)
			{
				Invocation next = null;
				foreach (Invocation invocation in _invokes)
					if (invocation.Order < limit && invocation.Due <= Time.time
						&& (next == null || invocation.Due < next.Due || (invocation.Due == next.Due && invocation.Order < next.Order)))
						next = invocation;
				if (next == null)
					return;
				_invokes.Remove(next);
				if (!next.Target.IsDestroyed)
					Messages.Invoke(next.Target, next.Method, null);
			}
		}

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour pOwner, IEnumerator pRoutine, string pMethodName)
		{
			if (pRoutine == null)
				return null;
			if (pOwner.IsDestroyed || !IsLive(pOwner.gameObject))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + pOwner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(pOwner, pRoutine, pMethodName);
			_coroutines.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour pOwner, string pMethodName)
		{
			foreach (Coroutine coroutine in _coroutines.ToArray())
				if (ReferenceEquals(coroutine.Owner, pOwner) && (pMethodName == null || coroutine.MethodName == pMethodName))
					Finish(coroutine);
		}

		private static void Finish(Coroutine pCoroutine)
		{
			pCoroutine.Done = true;
			_coroutines.Remove(pCoroutine);
		}

		// Runs the routine to its next yield and decides when it goes on.
		private static void Advance(Coroutine pCoroutine)
		{
			bool more;
			try
			{
				more = pCoroutine.Routine.MoveNext();
			}
			catch (Exception e)
			{
				Messages.LogException(e);
				more = false;
			}
			if (pCoroutine.Done)
				return;
			if (!more)
			{
				Finish(pCoroutine);
				return;
			}
			pCoroutine.YieldFrame = FrameCount;
			pCoroutine.Ready = WaitFor(pCoroutine.Routine.Current);
		}

		// null and anything unknown: the next frame.
		private static Func<bool> WaitFor(object pYielded)
		{
			if (pYielded is WaitForSeconds)
			{
				float until = Time.time + ((WaitForSeconds)pYielded).Seconds;
				return () => Time.time >= until;
			}
			if (pYielded is Coroutine)
				return () => ((Coroutine)pYielded).Done;
			if (pYielded is AsyncOperation)
				return () => ((AsyncOperation)pYielded).isDone;
			if (pYielded is WWW)
			{
				// Blocks here so that results do not depend on how fast the host steps frames.
				WWW www = (WWW)pYielded;
				// In Unity a yielded WWW never holds up the frame; here the frame stops until the
				// request completes or the wait runs out.
				www.WaitForCompletion(10000);
				return () => www.isDone;
			}
			return null;
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine coroutine in _coroutines.ToArray())
				if (!coroutine.Done && coroutine.YieldFrame < FrameCount && (coroutine.Ready == null || coroutine.Ready()))
					Advance(coroutine);
		}

		#endregion
	}
}
