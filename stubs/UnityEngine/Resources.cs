// Part of the engine stand-in: loads assets from plain data files under Host.ResourcesPath.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<(string, Type), Object> _cache = new Dictionary<(string, Type), Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		// "<path>.txt" gives a TextAsset, "<path>.json" a ScriptableObject (or, untyped, the class its "$type"
		// names), "<path>.png" a Texture2D; art with no file gives a blank placeholder; otherwise null.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			Object asset;
			if (_cache.TryGetValue((path, type), out asset) && asset != null)
				return asset;
			asset = LoadFromFile(Path.Combine(Host.ResourcesPath, path), type);
			if (asset == null)
				return null;
			asset.name = Path.GetFileName(path);
			_cache[(path, type)] = asset;
			return asset;
		}

		internal static void ClearCache()
		{
			_cache.Clear();
		}

		private static Object LoadFromFile(string pFile, Type pType)
		{
			bool untyped = pType == typeof(Object);
			if ((untyped || pType == typeof(TextAsset)) && File.Exists(pFile + ".txt"))
				return new TextAsset(File.ReadAllText(pFile + ".txt"));
			if (pType != typeof(TextAsset) && File.Exists(pFile + ".json"))
				return AssetLoader.LoadFile(pFile + ".json", pType);
			if (pType.IsAssignableFrom(typeof(Texture2D)) && File.Exists(pFile + ".png"))
			{
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(File.ReadAllBytes(pFile + ".png"));
				return texture;
			}
			if (IsArt(pType))
				return (Object)Activator.CreateInstance(pType);
			return null;
		}

		private static bool IsArt(Type pType)
		{
			return typeof(Object).IsAssignableFrom(pType) && pType != typeof(Object) && !pType.IsAbstract
				&& !typeof(Component).IsAssignableFrom(pType) && pType != typeof(GameObject)
				&& !typeof(ScriptableObject).IsAssignableFrom(pType) && pType != typeof(TextAsset)
				&& pType.GetConstructor(Type.EmptyTypes) != null;
		}
	}
}
