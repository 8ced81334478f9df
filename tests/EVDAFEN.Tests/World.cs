using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EVDAFEN.Tests
{
	/// <summary>
	/// A fresh engine (time, objects, PlayerPrefs in a temporary data folder) and fresh game statics,
	/// as at the start of the program. Restart keeps the data folder, as a second run of the program.
	/// </summary>
	public abstract class World : IDisposable
	{
		protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "evdafen-tests", Guid.NewGuid().ToString("N"));

		protected World()
		{
			Host.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
			Restart();
		}

		protected static PlayerProfile Profile
		{
			get { return PlayerProfileRegistry.Instance.ActiveProfile; }
		}

		protected static MenuStateCollection Menus
		{
			get { return GameObject.Find("MenuStateCollection").GetComponent<MenuStateCollection>(); }
		}

		protected static string ActiveState
		{
			get { return Menus.ActiveState != null ? Menus.ActiveState.name : null; }
		}

		protected static GameContext Context
		{
			get { return GameObject.Find("Game Context").GetComponent<GameContext>(); }
		}

		protected void Restart()
		{
			Host.Reset(DataPath, 1);
			ResetStatics(typeof(uFuga).Assembly);
		}

		public void Dispose()
		{
			Host.Reset(DataPath, 1);
			Host.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
			try { Directory.Delete(DataPath, true); } catch (IOException) { }
		}

		private static Dictionary<FieldInfo, object> _initialStatics;

		// A new process starts with every static field of the game as its initializer left it: the
		// first call records those values (running each type initializer), later calls put them back.
		private static void ResetStatics(Assembly pAssembly)
		{
			if (_initialStatics == null)
			{
				_initialStatics = new Dictionary<FieldInfo, object>();
				foreach (Type type in pAssembly.GetTypes())
				{
					Record(type);
					for (Type b = type.BaseType; b != null && b.Assembly == pAssembly; b = b.BaseType)
						if (b.IsGenericType && !b.ContainsGenericParameters)
							Record(b);
				}
			}
			foreach (KeyValuePair<FieldInfo, object> field in _initialStatics)
			{
				// An object of the game's own made by a type initializer is made anew, as a new process would.
				object value = field.Value;
				if (value != null && value.GetType().Assembly == pAssembly && !(value is Delegate) && value.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					value = Activator.CreateInstance(value.GetType(), true);
				field.Key.SetValue(null, value);
			}
		}

		private static void Record(Type pType)
		{
			if (pType.ContainsGenericParameters)
				return;
			RuntimeHelpers.RunClassConstructor(pType.TypeHandle);
			foreach (FieldInfo field in pType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!field.IsLiteral && !field.IsInitOnly)
					_initialStatics[field] = field.GetValue(null);
		}
	}
}
