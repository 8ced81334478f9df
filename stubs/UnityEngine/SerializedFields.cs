// Part of the engine stand-in: which fields the engine would serialize (what Instantiate copies and the scene filler fills).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class SerializedFields
	{
		private const BindingFlags DeclaredFields =
			BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<Type, FieldInfo[]> _cache = new Dictionary<Type, FieldInfo[]>();

		// Game classes: public and [SerializeField] fields of a serializable type, not static, readonly or
		// [NonSerialized]. Engine classes (held values of renderers, materials, curves ...): every field.
		// The engine bases (Object, Component, Behaviour, MonoBehaviour, ScriptableObject) add none.
		internal static FieldInfo[] Of(Type pType)
		{
			FieldInfo[] fields;
			if (_cache.TryGetValue(pType, out fields))
				return fields;
			List<FieldInfo> found = new List<FieldInfo>();
			for (Type type = pType; type != null && !IsEngineBase(type); type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(DeclaredFields))
					if (IsEngine(type) || IsSerialized(field))
						found.Add(field);
			fields = found.ToArray();
			_cache[pType] = fields;
			return fields;
		}

		internal static bool IsEngine(Type pType)
		{
			return pType.Assembly == typeof(Object).Assembly;
		}

		internal static bool IsSystem(Type pType)
		{
			return pType.Namespace != null && (pType.Namespace == "System" || pType.Namespace.StartsWith("System."));
		}

		internal static bool IsList(Type pType)
		{
			return pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>);
		}

		// A class the engine stores by value: [Serializable] game classes and the engine's plain classes (AnimationCurve).
		internal static bool IsPlainClass(Type pType)
		{
			return pType.IsClass && !pType.IsAbstract && !typeof(Object).IsAssignableFrom(pType)
				&& !typeof(Delegate).IsAssignableFrom(pType) && !IsSystem(pType) && !pType.IsArray
				&& (IsEngine(pType) || pType.IsDefined(typeof(SerializableAttribute), false));
		}

		internal static object NewPlain(Type pType)
		{
			return pType.GetConstructor(DeclaredFields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(pType, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(pType);
		}

		private static bool IsEngineBase(Type pType)
		{
			return pType == typeof(object) || pType == typeof(Object) || pType == typeof(Component)
				|| pType == typeof(Behaviour) || pType == typeof(MonoBehaviour) || pType == typeof(ScriptableObject);
		}

		private static bool IsSerialized(FieldInfo pField)
		{
			return !pField.IsStatic && !pField.IsInitOnly && !pField.IsDefined(typeof(NonSerializedAttribute), false)
				&& (pField.IsPublic || HasSerializeField(pField)) && IsSerializable(pField.FieldType);
		}

		private static bool HasSerializeField(FieldInfo pField)
		{
			foreach (CustomAttributeData attribute in pField.CustomAttributes)
				if (attribute.AttributeType.Name == "SerializeField" || attribute.AttributeType.Name == "SerializeFieldAttribute")
					return true;
			return false;
		}

		private static bool IsSerializable(Type pType)
		{
			if (pType.IsPrimitive || pType.IsEnum || pType == typeof(string) || typeof(Object).IsAssignableFrom(pType))
				return true;
			if (pType.IsArray)
				return pType.GetArrayRank() == 1 && IsSerializable(pType.GetElementType());
			if (IsList(pType))
				return IsSerializable(pType.GetGenericArguments()[0]);
			if (pType.IsValueType)
				return IsEngine(pType) || (!IsSystem(pType) && pType.IsDefined(typeof(SerializableAttribute), false));
			return IsPlainClass(pType);
		}
	}
}
