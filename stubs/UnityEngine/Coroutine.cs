// Part of the engine stand-in: a running coroutine (the Scheduler steps it); another coroutine can wait for it.
using System;
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly IEnumerator Routine;
		// Set when started by method name, so StopCoroutine(name) can find it.
		internal readonly string MethodName;
		internal bool Done;
		// The frame of the last yield: the routine resumes in a later frame, once Ready (null: at once) says so.
		internal int YieldFrame;
		internal Func<bool> Ready;

		internal Coroutine(MonoBehaviour pOwner, IEnumerator pRoutine, string pMethodName)
		{
			Owner = pOwner;
			Routine = pRoutine;
			MethodName = pMethodName;
		}
	}
}
