// Part of the engine stand-in: the running player (this machine), its folders and level loading.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		// ISO 639-1 codes (the start of LANG) of the languages the enum has.
		private static readonly Dictionary<string, SystemLanguage> _languages = new Dictionary<string, SystemLanguage>
		{
			{ "af", SystemLanguage.Afrikaans }, { "ar", SystemLanguage.Arabic }, { "eu", SystemLanguage.Basque },
			{ "be", SystemLanguage.Belarusian }, { "bg", SystemLanguage.Bulgarian }, { "ca", SystemLanguage.Catalan },
			{ "zh", SystemLanguage.Chinese }, { "cs", SystemLanguage.Czech }, { "da", SystemLanguage.Danish },
			{ "nl", SystemLanguage.Dutch }, { "en", SystemLanguage.English }, { "et", SystemLanguage.Estonian },
			{ "fo", SystemLanguage.Faroese }, { "fi", SystemLanguage.Finnish }, { "fr", SystemLanguage.French },
			{ "de", SystemLanguage.German }, { "el", SystemLanguage.Greek }, { "he", SystemLanguage.Hebrew },
			{ "hu", SystemLanguage.Hungarian }, { "is", SystemLanguage.Icelandic }, { "id", SystemLanguage.Indonesian },
			{ "it", SystemLanguage.Italian }, { "ja", SystemLanguage.Japanese }, { "ko", SystemLanguage.Korean },
			{ "lv", SystemLanguage.Latvian }, { "lt", SystemLanguage.Lithuanian }, { "no", SystemLanguage.Norwegian },
			{ "nb", SystemLanguage.Norwegian }, { "nn", SystemLanguage.Norwegian }, { "pl", SystemLanguage.Polish },
			{ "pt", SystemLanguage.Portuguese }, { "ro", SystemLanguage.Romanian }, { "ru", SystemLanguage.Russian },
			{ "sh", SystemLanguage.SerboCroatian }, { "sr", SystemLanguage.SerboCroatian }, { "hr", SystemLanguage.SerboCroatian },
			{ "sk", SystemLanguage.Slovak }, { "sl", SystemLanguage.Slovenian }, { "es", SystemLanguage.Spanish },
			{ "sv", SystemLanguage.Swedish }, { "th", SystemLanguage.Thai }, { "tr", SystemLanguage.Turkish },
			{ "uk", SystemLanguage.Ukrainian }, { "vi", SystemLanguage.Vietnamese }
		};

		// The folder Host.Reset was given.
		internal static string DataFolder = Path.GetFullPath("PlayerData");

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static string dataPath
		{
			get { return Folder("Data"); }
		}

		public static string persistentDataPath
		{
			get { return Folder("Persistent"); }
		}

		public static string temporaryCachePath
		{
			get { return Folder("Cache"); }
		}

		// The last level loaded with LoadLevel (additive loads keep it).
		public static string loadedLevelName { get; internal set; } = "";

		// Stored only.
		public static int targetFrameRate { get; set; } = -1;

		// From LANG ("de_DE.UTF-8" is German); English when unset or unknown.
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				string code = lang.Split('_', '.', '@', '-')[0].ToLowerInvariant();
				SystemLanguage language;
				return _languages.TryGetValue(code, out language) ? language : SystemLanguage.English;
			}
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		// Destroys every scene object not kept by DontDestroyOnLoad, then builds the level (at the end of the frame).
		public static void LoadLevel(string name)
		{
			Levels.Request(name, false, null);
		}

		public static void LoadLevelAdditive(string name)
		{
			Levels.Request(name, true, null);
		}

		// Done once the level is loaded; null for an unknown level.
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			AsyncOperation operation = new AsyncOperation();
			return Levels.Request(levelName, true, operation) ? operation : null;
		}

		public static void Quit()
		{
			foreach (MonoBehaviour behaviour in Scheduler.Behaviours.ToArray())
				if (behaviour.Awoken && !behaviour.IsDestroyed && Scheduler.IsLive(behaviour.gameObject))
					Messages.Send(behaviour, "OnApplicationQuit");
			PlayerPrefs.Save();
			Host.HasQuit = true;
		}

		private static string Folder(string pName)
		{
			string folder = Path.Combine(DataFolder, pName);
			Directory.CreateDirectory(folder);
			return folder;
		}
	}
}
