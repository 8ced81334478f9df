// Part of the engine stand-in: the base of game scripts; its message methods are found by name (see Messages).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Lifecycle state kept by the Scheduler.
		internal bool Awoken;
		internal bool Started;
		// True between OnEnable and OnDisable: the behaviour is active and enabled, so it updates.
		internal bool EnableCalled;
		// Made while a level is built: Awake waits until the level is filled.
		internal bool Deferred;

		public void Invoke(string methodName, float time)
		{
			Scheduler.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			Scheduler.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Scheduler.CancelInvokes(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Scheduler.IsInvoking(this, methodName);
		}

		// Runs the routine to its first yield at once.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Scheduler.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = Messages.Find(GetType(), methodName, 0);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Scheduler.StartCoroutine(this, Messages.Invoke(this, method, null) as IEnumerator, methodName);
		}

		// Stops the coroutines started with this method name.
		public void StopCoroutine(string methodName)
		{
			Scheduler.StopCoroutines(this, methodName);
		}

		public void StopAllCoroutines()
		{
			Scheduler.StopCoroutines(this, null);
		}
	}
}
