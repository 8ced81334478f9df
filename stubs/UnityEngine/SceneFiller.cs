// Part of the engine stand-in: fills the references a scene file would hold, after a level builder ran.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class SceneFiller
	{
		// Fills every serialized reference the builder's components (pBuilt) left null (DESIGN.md, "Levels");
		// the blank components made here are added to pBuilt.
		internal static void Fill(List<Component> pBuilt)
		{
			Component[] builderMade = pBuilt.ToArray();
			Dictionary<Type, List<Component>> byType = new Dictionary<Type, List<Component>>();
			foreach (Component component in builderMade)
			{
				if (component is Transform)
					continue;
				List<Component> sameType;
				if (!byType.TryGetValue(component.GetType(), out sameType))
					byType[component.GetType()] = sameType = new List<Component>();
				sameType.Add(component);
			}
			Filler filler = new Filler { ByType = byType };
			foreach (Component component in builderMade)
				if (!component.IsDestroyed)
					filler.FillObject(component, component.gameObject);
		}

		private sealed class Filler
		{
			public Dictionary<Type, List<Component>> ByType;
			// The objects being filled, outermost first: a blank of a type already in it gets that owner instead.
			private readonly List<object> _chain = new List<object>();

			public void FillObject(object pTarget, GameObject pOwner)
			{
				_chain.Add(pTarget);
				foreach (FieldInfo field in SerializedFields.Of(pTarget.GetType()))
				{
					if (SerializedFields.IsEngine(field.DeclaringType) || SerializedFields.IsSystem(field.DeclaringType))
						continue;
					object value = field.GetValue(pTarget);
					if (value == null)
						field.SetValue(pTarget, Make(field.FieldType, field.Name, pOwner, false));
					else
						FillInside(value, field.Name, pOwner);
				}
				_chain.RemoveAt(_chain.Count - 1);
			}

			// A set array or list gets its null items made (blank, one each); a set plain object is filled.
			private void FillInside(object pValue, string pName, GameObject pOwner)
			{
				if (pValue is Object || _chain.Contains(pValue))
					return;
				Type type = pValue.GetType();
				if (pValue is IList && (type.IsArray || SerializedFields.IsList(type)))
				{
					IList items = (IList)pValue;
					Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					for (int i = 0; i < items.Count; i++)
						if (items[i] == null)
							items[i] = Make(itemType, pName + i, pOwner, true);
						else
							FillInside(items[i], pName + i, pOwner);
				}
				else if (SerializedFields.IsPlainClass(type))
					FillObject(pValue, pOwner);
			}

			private object Make(Type pType, string pName, GameObject pOwner, bool pIsItem)
			{
				if (pType == typeof(string))
					return "";
				if (pType.IsArray)
					return Array.CreateInstance(pType.GetElementType(), 0);
				if (SerializedFields.IsList(pType))
					return Activator.CreateInstance(pType);
				if (pType.IsAbstract || pType.IsInterface)
					return null;
				List<Component> sameType;
				if (!pIsItem && ByType.TryGetValue(pType, out sameType) && sameType.Count == 1)
					return sameType[0];
				object owner = _chain.FindLast(o => o.GetType() == pType);
				if (owner != null)
					return owner;
				if (pType == typeof(GameObject))
					return NewChild(pName, pOwner);
				if (typeof(Component).IsAssignableFrom(pType))
				{
					GameObject child = NewChild(pName, pOwner);
					Component made = pType == typeof(Transform) ? child.transform : child.AddComponent(pType);
					// The made component and whatever it required.
					foreach (Component component in child.Components.ToArray())
						if (!(component is Transform))
							FillObject(component, child);
					return made;
				}
				if (typeof(ScriptableObject).IsAssignableFrom(pType))
				{
					ScriptableObject asset = ScriptableObject.CreateInstance(pType);
					asset.name = pName;
					FillObject(asset, pOwner);
					return asset;
				}
				if (typeof(Object).IsAssignableFrom(pType))
				{
					Object art = (Object)SerializedFields.NewPlain(pType);
					art.name = pName;
					return art;
				}
				if (!SerializedFields.IsPlainClass(pType))
					return null;
				object plain = SerializedFields.NewPlain(pType);
				FillObject(plain, pOwner);
				return plain;
			}

			private static GameObject NewChild(string pName, GameObject pOwner)
			{
				GameObject child = new GameObject(pName);
				child.transform.SetParentQuietly(pOwner.transform);
				return child;
			}
		}
	}
}
