// Part of the engine stand-in: Object.Instantiate (copies serialized fields, remaps references inside the copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object pOriginal, Vector3? pPosition, Quaternion? pRotation)
		{
			if (pOriginal == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			// Original -> copy, for GameObjects, components and the plain objects copied so far.
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = pOriginal as GameObject ?? (pOriginal is Component ? ((Component)pOriginal).gameObject : null);
			if (source == null)
			{
				Object copy = pOriginal is ScriptableObject
					? ScriptableObject.CreateInstance(pOriginal.GetType()) : (Object)SerializedFields.NewPlain(pOriginal.GetType());
				map[pOriginal] = copy;
				CopyFields(pOriginal, copy, map);
				copy.name = pOriginal.name + "(Clone)";
				return copy;
			}

			GameObject root = CopyHierarchy(source, null, map);
			root.name = source.name + "(Clone)";
			// A prefab gives an active copy; a scene object's copy keeps its active flag.
			root.SetActiveQuietly(source.IsAsset || source.activeSelf);
			root.transform.localPosition = pPosition ?? source.transform.position;
			root.transform.localRotation = pRotation ?? source.transform.rotation;
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
					if (pair.Key is Behaviour)
						((Behaviour)pair.Value).SetEnabledQuietly(((Behaviour)pair.Key).enabled);
				}
			Scheduler.OnInstantiated(root);
			return (Object)map[pOriginal];
		}

		// New objects and blank components (as their constructors leave them), linked like the originals.
		private static GameObject CopyHierarchy(GameObject pSource, Transform pParent, Dictionary<object, object> pMap)
		{
			GameObject copy = new GameObject(pSource.name);
			copy.SetActiveQuietly(pSource.activeSelf);
			copy.layer = pSource.layer;
			copy.transform.SetParentQuietly(pParent);
			copy.transform.localPosition = pSource.transform.localPosition;
			copy.transform.localRotation = pSource.transform.localRotation;
			copy.transform.localScale = pSource.transform.localScale;
			pMap[pSource] = copy;
			pMap[pSource.transform] = copy.transform;
			foreach (Component component in pSource.Components)
				if (!(component is Transform))
				{
					Component blank = (Component)Activator.CreateInstance(component.GetType(), true);
					copy.Attach(blank);
					pMap[component] = blank;
				}
			foreach (Transform child in pSource.transform.Children)
				CopyHierarchy(child.gameObject, copy.transform, pMap);
			return copy;
		}

		private static void CopyFields(object pSource, object pTarget, Dictionary<object, object> pMap)
		{
			foreach (FieldInfo field in SerializedFields.Of(pSource.GetType()))
				field.SetValue(pTarget, CopyValue(field.GetValue(pSource), pMap));
		}

		// References into the copied hierarchy are remapped, other engine objects kept; arrays, lists and
		// plain serializable classes are copied deeply.
		private static object CopyValue(object pValue, Dictionary<object, object> pMap)
		{
			if (pValue == null || pValue is string || pValue.GetType().IsValueType)
				return pValue;
			object copy;
			if (pMap.TryGetValue(pValue, out copy))
				return copy;
			if (pValue is Object)
				return pValue;
			Type type = pValue.GetType();
			if (pValue is Array && type.GetArrayRank() == 1)
			{
				Array source = (Array)pValue;
				Array array = Array.CreateInstance(type.GetElementType(), source.Length);
				pMap[pValue] = array;
				for (int i = 0; i < source.Length; i++)
					array.SetValue(CopyValue(source.GetValue(i), pMap), i);
				return array;
			}
			if (SerializedFields.IsList(type))
			{
				IList list = (IList)Activator.CreateInstance(type);
				pMap[pValue] = list;
				foreach (object item in (IList)pValue)
					list.Add(CopyValue(item, pMap));
				return list;
			}
			if (!SerializedFields.IsPlainClass(type))
				return pValue;
			copy = SerializedFields.NewPlain(type);
			// Because the copy is recorded in the map before its fields are filled, a plain object
			// that two fields share gets one shared copy here. Unity's serializer copies each such
			// reference separately.
			pMap[pValue] = copy;
			CopyFields(pValue, copy, pMap);
			return copy;
		}
	}
}
