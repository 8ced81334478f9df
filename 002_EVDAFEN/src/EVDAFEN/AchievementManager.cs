/*
 * Keeps the game's achievements in a dictionary keyed by id, restores and saves their progress
 * through uFuga.Storage, and leaves reporting and the dialog to subclasses. The constructor
 * parses the definitions text, loads saved progress over it, hooks pause and quit so that progress
 * gets saved, then calls Init. Game code changes progress through Set or AddTo, which flag fresh
 * completions, and GetRecentlyCompletedAchievements hands each flag out once. Every Save ends with
 * Report, so the subclass hook sees the stored values.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace EVDAFEN
{
	public abstract class AchievementManager
	{
		private static AchievementManager _instance = null;
		protected Dictionary<string, Achievement> _achievements;

		protected AchievementManager ()
		{			
			// Parsing must come before Load, because Load restores only ids already in the
			// dictionary. Init runs last so a subclass sees the loaded progress.
			ParseAchievements();
			Load();

			uFuga.onApplicationPause += OnApplicationPaused;
			uFuga.onApplicationQuit += OnApplicationQuit;

			Init();
		}

		private void ParseAchievements()
		{
			TextAsset txtAsset = Resources.Load("Achievements/achievements", typeof(TextAsset)) as TextAsset;
			_achievements = new Dictionary<string, Achievement>();
			
			if(txtAsset == null)
			{
				Debug.LogError("No Achievements-file found!");
				return;
			}			

			//Skip comments and empty lines; each remaining line holds one comma separated achievement.
			string[] lines = txtAsset.text.Split('\n');
			foreach(string line in lines)
			{
				if(line.Length > 0 && line[0] != '#')
				{
					EVDAFEN.Achievement achievement = new EVDAFEN.Achievement();
					achievement.Parse(line);
					// Ids must be unique in the file, because Add throws on a repeated key.
					_achievements.Add(achievement.id, achievement);
				}
			}
		}

		private void OnApplicationPaused(bool pause)
		{
			if(pause) Save();
		}

		private void OnApplicationQuit()
		{
			Save();
		}

		public void Reset()
		{
			// Stored entries are deleted first, and Save then writes the zeroed values back.
			uFuga.Storage.achievements.Delete();
			foreach(KeyValuePair<string, Achievement> keyVal in _achievements)
			{
				keyVal.Value.Reset();
			}
			Save();
		}

		public void Load()
		{
			uDebug.Log(uDebug.Level.INFO, "Load");
			foreach(KeyValuePair<string, string> pair in uFuga.Storage.achievements.GetAll())
			{
				// Saved entries for ids that are no longer defined are ignored. A value of 10%4
				// restores max 10 and current 4, and Report then marks that progress as already
				// reported.
				if(Has(pair.Key))
				{
					Achievement achievement = Get(pair.Key);
					if(achievement != null)
					{
						//stored as "max%current"
						string[] vals = pair.Value.Split('%');
						achievement.max = int.Parse(vals[0]);
						achievement.current = float.Parse(vals[1]);
						achievement.Report();
					}
				}
			}
		}
		
		public void Save()
		{
			foreach(KeyValuePair<string, Achievement> keyvalue in _achievements)
			{
				StringBuilder value = new StringBuilder();
				value.Append(keyvalue.Value.max).Append("%").Append(keyvalue.Value.current);
				uFuga.Storage.achievements.Set(keyvalue.Key, value.ToString(), true);
			}
			uFuga.Storage.achievements.Save();

			//Finally report progress.
			Report();
		}

		protected abstract void Init();
		protected abstract void Report();

		//Get requests:
		public bool Has (string id)
		{
			return _achievements.ContainsKey(id);
		}
		
		public Dictionary<string, Achievement> Get ()
		{
			return _achievements;
		}
		
		public Achievement Get (string id)
		{
			if(!_achievements.ContainsKey(id))
			{
				uDebug.Log(uDebug.Level.WARNING, "Could not find an achievement with id \"{0}\"", id);
				return null;
			}
			return _achievements[id];
		}
		
		//Set: (MAIN FUNCTIONS)		
		public void Create (Achievement pAchievement)	
		{
			uDebug.Log(uDebug.Level.INFO, "Create " + pAchievement.id);

			//Add the achievement to our dictionary
			_achievements[pAchievement.id] = pAchievement;
		}	
		
		public void Set (string id, float value)
		{
			Achievement achievement = Get(id);
			if(achievement == null)
			{
				uDebug.Log(uDebug.Level.WARNING, "Cannot set achievement progress; no such achievement called \"{0}\"", id);
				return;
			}

			Debug.Log("Previous: " + achievement.current + "  Now: " + value);
			float prevProgress = achievement.Progress;
 			achievement.current = value;

			//Mark as recently completed when done
			if(prevProgress != 1 && achievement.Progress == 1)
			{
				Debug.Log("Achievement was completed!: " + id);
				achievement.wasRecentlyCompleted = true;
			}
		}
		
		public void AddTo (string id, float addValue)
		{
			Achievement achievement = Get(id);
			if(achievement == null)
			{
				Debug.LogError("No such achievement: " + id);
				return;
			}
			// Going through Set keeps the completion check in one place.
			this.Set(id, achievement.current + addValue);
		}

		public List<string> GetRecentlyCompletedAchievements()
		{
			Report();
			
			List<string> resultAchievements = new List<string>();
			foreach(KeyValuePair<string, Achievement> keyVal in _achievements)
			{
				if(keyVal.Value.wasRecentlyCompleted)
				{
					resultAchievements.Add(keyVal.Key);
					// Clearing the flag means each completion is returned by only one call.
					keyVal.Value.wasRecentlyCompleted = false;
				}
			}
			return resultAchievements;
		}

		//Open dialog:		
		public abstract void OpenAchievementDialog();

		public static AchievementManager Instance
		{
			get 
			{
				if( _instance == null )
				{
					// The getter only ever creates the dummy manager, whose hooks are empty, and
					// keeps that single instance.
					_instance = new DummyAchievementManager();
				}
				return _instance;
 			}
		}
	}
}
