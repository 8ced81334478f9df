// Part of the engine stand-in: builds assets (ScriptableObjects, prefabs) from JSON data files by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Builds an asset from a JSON data file by matching keys to member names. LoadFile parses the
	/// file, allowing comments and trailing commas, and requires an object at the top level.
	/// ReadValue then converts each value by the target type: objects and structs go through Fill,
	/// which reads member by member and calls back into ReadValue. Engine Object types go to
	/// ReadAsset, which resolves "$type" through FindType (cached per name and expected type).
	/// Unknown keys are ignored, and missing keys or JSON nulls for value types leave the member as
	/// it was. Errors gather the member path on the way out, as "outer &gt; inner &gt; message",
	/// with the file name in front.
	/// </summary>
	internal static class AssetLoader
	{
		private static readonly Assembly _engine = typeof(Object).Assembly;
		private static readonly Dictionary<(string, Type), Type> _types = new Dictionary<(string, Type), Type>();

		// Reads a JSON data file as an asset of pType; for pType Object the file's "$type" decides (none: null).
		internal static Object LoadFile(string pFile, Type pType)
		{
			JsonDocumentOptions options = new JsonDocumentOptions
			{
				CommentHandling = JsonCommentHandling.Skip,
				AllowTrailingCommas = true
			};
			using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(pFile), options))
			{
				JsonElement root = document.RootElement;
				if (root.ValueKind != JsonValueKind.Object)
					throw new InvalidDataException(pFile + ": the top level must be an object");
				if (pType == typeof(Object) && !root.TryGetProperty("$type", out _))
					return null;
				try
				{
					object asset;
					return ReadValue(root, pType, out asset) ? asset as Object : null;
				}
				catch (Exception e)
				{
					throw new InvalidDataException(pFile + ": " + e.Message, e);
				}
			}
		}

		// Sets each serialized field of pTarget (the fields Instantiate copies) that pJson has a key for.
		private static void Fill(object pTarget, JsonElement pJson)
		{
			Type type = pTarget.GetType();
			object value;
			foreach (FieldInfo field in SerializedFields.Of(type))
			{
				JsonElement json;
				if (pJson.TryGetProperty(field.Name, out json) && ReadValue(json, field.FieldType, out value, field.Name))
					field.SetValue(pTarget, value);
			}
			// Engine structs such as Rect keep their values behind properties.
			if (!type.IsValueType || type.Assembly != _engine)
				return;
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				JsonElement json;
				if (property.CanWrite && property.GetIndexParameters().Length == 0
					&& pJson.TryGetProperty(property.Name, out json) && ReadValue(json, property.PropertyType, out value, property.Name))
					property.SetValue(pTarget, value);
			}
		}

		// False when the field is to be left as it is.
		private static bool ReadValue(JsonElement pJson, Type pType, out object pValue, string pField = null)
		{
			pValue = null;
			try
			{
				if (pJson.ValueKind == JsonValueKind.Null)
					return !pType.IsValueType;
				if (pType == typeof(string))
					pValue = pJson.ValueKind == JsonValueKind.String ? pJson.GetString() : pJson.GetRawText();
				else if (pType == typeof(bool))
					pValue = pJson.GetBoolean();
				else if (pType.IsEnum)
					pValue = pJson.ValueKind == JsonValueKind.String
						? Enum.Parse(pType, pJson.GetString(), true)
						: Enum.ToObject(pType, pJson.GetInt64());
				else if (pType.IsPrimitive)
				{
					long whole;
					object number = pJson.TryGetInt64(out whole) ? whole : pJson.GetDouble();
					pValue = Convert.ChangeType(number, pType, CultureInfo.InvariantCulture);
				}
				else if (pType.IsArray)
				{
					IList items = ReadItems(pJson, pType.GetElementType());
					Array array = Array.CreateInstance(pType.GetElementType(), items.Count);
					items.CopyTo(array, 0);
					pValue = array;
				}
				else if (SerializedFields.IsList(pType))
				{
					IList list = (IList)Activator.CreateInstance(pType);
					foreach (object item in ReadItems(pJson, pType.GetGenericArguments()[0]))
						list.Add(item);
					pValue = list;
				}
				else if (pType.IsValueType)
				{
					// Vector2, Vector3, Color, Rect and plain structs; a colour without "a" is opaque.
					pValue = pType == typeof(Color) ? new Color(0f, 0f, 0f, 1f) : Activator.CreateInstance(pType);
					Fill(pValue, pJson);
				}
				else if (pType == typeof(TextAsset))
					pValue = Resources.Load(pJson.GetString(), typeof(TextAsset));
				else if (typeof(Object).IsAssignableFrom(pType))
					return ReadAsset(pJson, pType, out pValue);
				else if (pType.IsAbstract || pType.IsInterface)
					return false;
				else
				{
					pValue = SerializedFields.NewPlain(pType);
					Fill(pValue, pJson);
				}
				return true;
			}
			catch (Exception e) when (pField != null)
			{
				throw new InvalidDataException(pField + " > " + e.Message, e);
			}
		}

		private static IList ReadItems(JsonElement pJson, Type pItemType)
		{
			List<object> items = new List<object>();
			object item;
			foreach (JsonElement json in pJson.EnumerateArray())
				items.Add(ReadValue(json, pItemType, out item) ? item : (pItemType.IsValueType ? Activator.CreateInstance(pItemType) : null));
			return items;
		}

		// A ScriptableObject, a prefab (asset GameObject with a component) or a blank art placeholder.
		private static bool ReadAsset(JsonElement pJson, Type pType, out object pValue)
		{
			if (pJson.ValueKind != JsonValueKind.Object)
				throw new InvalidDataException("a " + pType.Name + " must be given as an object");
			JsonElement json;
			Type type = pJson.TryGetProperty("$type", out json) ? FindType(json.GetString(), pType) : pType;
			if (type.IsAbstract || type == typeof(Object))
				throw new InvalidDataException("an object for a " + pType.Name + " needs a \"$type\"");
			string name = pJson.TryGetProperty("name", out json) ? json.GetString() : type.Name;

			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				ScriptableObject asset = ScriptableObject.CreateInstance(type);
				asset.name = name;
				Fill(asset, pJson);
				pValue = asset;
			}
			else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = GameObject.CreateAsset(name);
				Component component = prefab.transform;
				if (type != typeof(GameObject) && type != typeof(Transform))
				{
					component = prefab.AddComponent(type);
					Fill(component, pJson);
				}
				if (pType == typeof(GameObject))
					pValue = prefab;
				else
					pValue = pType == typeof(Transform) ? prefab.transform : component;
			}
			else
			{
				Object placeholder = (Object)Activator.CreateInstance(type);
				placeholder.name = name;
				pValue = placeholder;
			}
			return true;
		}

		// A "$type" name (simple or full) of a loaded class that fits pExpected; a full-name match wins.
		private static Type FindType(string pName, Type pExpected)
		{
			Type found;
			if (_types.TryGetValue((pName, pExpected), out found))
				return found;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type type in LoadableTypes(assembly))
				{
					bool fullMatch = type.FullName != null && type.FullName.Replace('+', '.') == pName;
					if ((fullMatch || type.Name == pName) && Fits(type, pExpected) && (found == null || fullMatch))
						found = type;
				}
			if (found == null)
				throw new InvalidDataException("\"$type\": no class " + pName + " that fits a " + pExpected.Name);
			_types[(pName, pExpected)] = found;
			return found;
		}

		// A prefab reference typed GameObject or Transform may name any component of the prefab.
		private static bool Fits(Type pType, Type pExpected)
		{
			if (pExpected.IsAssignableFrom(pType))
				return true;
			return (pExpected == typeof(GameObject) || pExpected == typeof(Transform)) && typeof(Component).IsAssignableFrom(pType);
		}

		private static Type[] LoadableTypes(Assembly pAssembly)
		{
			try
			{
				return pAssembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return Array.FindAll(e.Types, t => t != null);
			}
			catch (Exception)
			{
				return Type.EmptyTypes;
			}
		}
	}
}
