/*
 * Calls a behaviour's parameterless method after a delay in real seconds, using a coroutine that
 * checks realtimeSinceStartup each frame. Each call records a PendingInvoke in a list per
 * behaviour. CancelInvokeRealtime flags the matching entries and drops them from that list. The
 * coroutine reads the flag once the time has passed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// Invoke and CancelInvoke on real (unscaled) time, so they run while the game is paused (timeScale 0).
/// </summary>
public static class MonoBehaviourExtensions
{
	private class PendingInvoke
	{
		public string MethodName;
		public bool Cancelled;
	}

	// The pending realtime invokes of each behaviour.
	private static readonly ConditionalWeakTable<MonoBehaviour, List<PendingInvoke>> _pending = new ConditionalWeakTable<MonoBehaviour, List<PendingInvoke>>();

	/// <summary>
	/// Calls pBehaviour's method pMethodName (any access, no parameters) after pDelay real seconds.
	/// </summary>
	public static void InvokeRealtime(this MonoBehaviour pBehaviour, string pMethodName, float pDelay)
	{
		PendingInvoke invoke = new PendingInvoke { MethodName = pMethodName };
		_pending.GetOrCreateValue(pBehaviour).Add(invoke);
		// Example: a delay of 2 at realtime 10.5 runs on the first frame where realtime is at
		// least 12.5.
		pBehaviour.StartCoroutine(RunAfter(pBehaviour, invoke, Time.realtimeSinceStartup + pDelay));
	}

	public static void CancelInvokeRealtime(this MonoBehaviour pBehaviour, string pMethodName)
	{
		List<PendingInvoke> invokes;
		if (!_pending.TryGetValue(pBehaviour, out invokes))
		{
			return;
		}
		foreach (PendingInvoke invoke in invokes)
		{
			if (invoke.MethodName == pMethodName)
			{
				invoke.Cancelled = true;
			}
		}
		invokes.RemoveAll(delegate(PendingInvoke pInvoke) { return pInvoke.Cancelled; });
	}

	private static IEnumerator RunAfter(MonoBehaviour pBehaviour, PendingInvoke pInvoke, float pTime)
	{
		while (Time.realtimeSinceStartup < pTime)
		{
			yield return null;
		}
		List<PendingInvoke> invokes;
		if (_pending.TryGetValue(pBehaviour, out invokes))
		{
			invokes.Remove(pInvoke);
		}
		// The engine's null check also holds for a behaviour that was destroyed while waiting.
		if (pInvoke.Cancelled || pBehaviour == null)
		{
			yield break;
		}
		MethodInfo method = FindMethod(pBehaviour.GetType(), pInvoke.MethodName);
		if (method == null)
		{
			Debug.LogError("Trying to invoke method " + pBehaviour.GetType().Name + "." + pInvoke.MethodName + " couldn't be called.");
			yield break;
		}
		try
		{
			method.Invoke(pBehaviour, null);
		}
		catch (TargetInvocationException e)
		{
			// Rethrows the method's own exception with its original stack trace, instead of the
			// reflection wrapper.
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	private static MethodInfo FindMethod(System.Type pType, string pName)
	{
		for (System.Type type = pType; type != null; type = type.BaseType)
		{
			// Private methods of base types aren't returned from a derived type, so each type is
			// searched, most derived first.
			MethodInfo method = type.GetMethod(pName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (method != null)
			{
				return method;
			}
		}
		return null;
	}
}
