// Part of the engine stand-in: finds and calls a script's message methods by name, whatever their access.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	internal static class Messages
	{
		private const BindingFlags DeclaredMethods =
			BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<(Type, string, int), MethodInfo> _cache = new Dictionary<(Type, string, int), MethodInfo>();

		// The most-derived method of that name and parameter count (a derived "new" method hides the base one).
		internal static MethodInfo Find(Type pType, string pName, int pParameterCount)
		{
			MethodInfo found;
			if (_cache.TryGetValue((pType, pName, pParameterCount), out found))
				return found;
			for (Type type = pType; found == null && type != null && type != typeof(MonoBehaviour); type = type.BaseType)
				foreach (MethodInfo method in type.GetMethods(DeclaredMethods))
					if (method.Name == pName && method.GetParameters().Length == pParameterCount && !method.ContainsGenericParameters)
					{
						found = method;
						break;
					}
			_cache[(pType, pName, pParameterCount)] = found;
			return found;
		}

		// Calls the parameterless message method if the script has one; returns what it returned.
		internal static object Send(MonoBehaviour pTarget, string pName)
		{
			MethodInfo method = Find(pTarget.GetType(), pName, 0);
			return method == null ? null : Invoke(pTarget, method, null);
		}

		internal static void Send(MonoBehaviour pTarget, string pName, object pArgument)
		{
			MethodInfo method = Find(pTarget.GetType(), pName, 1);
			if (method != null)
				Invoke(pTarget, method, new[] { pArgument });
		}

		// An exception is logged as the engine logs it, and the caller goes on.
		internal static object Invoke(object pTarget, MethodInfo pMethod, object[] pArguments)
		{
			try
			{
				return pMethod.Invoke(pTarget, pArguments);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				LogException(e);
			}
			return null;
		}

		// "Type: message" and the script's stack frames (the reflection frames of the call are left out).
		internal static void LogException(Exception pException)
		{
			StringBuilder text = new StringBuilder(pException.GetType().Name + ": " + pException.Message);
			foreach (string frame in (pException.StackTrace ?? "").Split('\n'))
				if (frame.Length > 0 && !frame.Contains("System.Reflection.") && !frame.Contains("InvokeStub_"))
					text.Append('\n').Append(frame.TrimEnd());
			Debug.LogError(text.ToString());
		}

		// GameObject.SendMessage: every script of an active object that has the method; an error when none has it.
		internal static void SendMessage(GameObject pTarget, string pName, object pValue, bool pHasValue)
		{
			if (!Deliver(pTarget, pName, pValue, pHasValue))
				Debug.LogError("SendMessage " + pName + " has no receiver!");
		}

		// Calls pName on every script of pTarget that has it; false when none has.
		internal static bool Deliver(GameObject pTarget, string pName, object pValue, bool pHasValue)
		{
			bool received = false;
			if (Scheduler.IsLive(pTarget))
				foreach (Component component in pTarget.Components.ToArray())
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (behaviour == null || behaviour.IsDestroyed)
						continue;
					Type type = behaviour.GetType();
					MethodInfo method = pHasValue ? Find(type, pName, 1) ?? Find(type, pName, 0) : Find(type, pName, 0) ?? Find(type, pName, 1);
					if (method == null)
						continue;
					received = true;
					object[] arguments = null;
					if (method.GetParameters().Length == 1)
					{
						Type parameter = method.GetParameters()[0].ParameterType;
						arguments = new[] { pHasValue || !parameter.IsValueType ? pValue : Activator.CreateInstance(parameter) };
					}
					Invoke(behaviour, method, arguments);
				}
			return received;
		}
	}
}
