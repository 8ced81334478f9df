// Part of the engine stand-in: a data asset that lives outside the scene.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		// No message (Awake, OnEnable) runs on it.
		public static ScriptableObject CreateInstance(Type type)
		{
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}
}
