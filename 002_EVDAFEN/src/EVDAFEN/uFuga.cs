/*
 * The framework's core object: one kept GameObject named "uFuga", made on first use and made again
 * when the old one was destroyed. It passes the application's pause and quit messages on as static
 * events, runs delayed actions on its coroutines, and holds the shared storages. The storages save
 * on those events, so making one also makes sure the object exists to raise them.
 */
using System;
using System.Collections;
using UnityEngine;

namespace EVDAFEN
{
	public class uFuga : MonoBehaviour
	{
		public enum Edition
		{
			Free,
			Paid
		}

		/// <summary>
		/// The edition this build is; Achievement looks up its platform ids under this name.
		/// </summary>
		private const Edition BuildEdition = Edition.Free;

		private static uFuga _instance;

		public static event Action<bool> onApplicationPause;
		public static event Action onApplicationQuit;

		public static uFuga Instance
		{
			get
			{
				// The engine's null check also holds for an instance that was destroyed.
				if (_instance == null)
				{
					GameObject go = new GameObject("uFuga");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<uFuga>();
				}

				return _instance;
			}
		}

		public static Edition edition
		{
			get { return BuildEdition; }
		}

		/// <summary>
		/// Runs the action after the given number of scaled seconds.
		/// </summary>
		public void Delay(float pSeconds, Action pAction)
		{
			StartCoroutine(Delay_Coroutine(pSeconds, pAction));
		}

		public void DelayToNextFrame(Action pAction)
		{
			StartCoroutine(DelayToNextFrame_Coroutine(pAction));
		}

		private IEnumerator Delay_Coroutine(float pSeconds, Action pAction)
		{
			yield return new WaitForSeconds(pSeconds);
			pAction();
		}

		private IEnumerator DelayToNextFrame_Coroutine(Action pAction)
		{
			yield return null;
			pAction();
		}

		private void OnApplicationPause(bool pPause)
		{
			if (onApplicationPause != null)
			{
				onApplicationPause(pPause);
			}
		}

		private void OnApplicationQuit()
		{
			if (onApplicationQuit != null)
			{
				onApplicationQuit();
			}
		}

		public static class Storage
		{
			private static PersistentStorage _persistent;
			private static PersistentStorage _temporary;
			private static PersistentStorage _achievements;

			/// <summary>
			/// Kept between sessions.
			/// </summary>
			public static PersistentStorage persistent
			{
				get
				{
					if (_persistent == null)
					{
						_persistent = Create("persistent", true);
					}
					return _persistent;
				}
			}

			/// <summary>
			/// Lives for this session only.
			/// </summary>
			public static PersistentStorage temporary
			{
				get
				{
					if (_temporary == null)
					{
						_temporary = Create("temporary", false);
					}
					return _temporary;
				}
			}

			/// <summary>
			/// Achievement progress, kept between sessions.
			/// </summary>
			public static PersistentStorage achievements
			{
				get
				{
					if (_achievements == null)
					{
						_achievements = Create("achievements", true);
					}
					return _achievements;
				}
			}

			private static PersistentStorage Create(string pStorageKey, bool pKeepBetweenSessions)
			{
				// Make sure the object exists, since only it raises the pause and quit events the
				// storage saves on.
				var core = uFuga.Instance;

				return new PersistentStorage(pStorageKey, pKeepBetweenSessions);
			}
		}
	}
}
