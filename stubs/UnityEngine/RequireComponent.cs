// Part of the engine stand-in: AddComponent adds the named component type first when it is missing.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type Required;

		public RequireComponent(Type requiredComponent)
		{
			Required = requiredComponent;
		}
	}
}
