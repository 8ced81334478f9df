/*
 * Keeps a cached list of friends' leaderboard entries and refreshes it from the Graph API, serving
 * the cache instead when it was filled under ten minutes ago. After each fetch, entries are merged
 * by user id, the player's own entry is found, profile sync runs, and a coroutine downloads
 * missing portraits. Submitting a score requires the player's entry to be loaded, because the
 * current record is read from it. Events notify listeners when scores are refreshed and when
 * portraits arrive.
 */
#define DBG_DEBUG
#define DBG_WARNING
#define DBG_ERROR

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DBG = System.Diagnostics.Debug;

namespace EVDAFEN {
	public sealed class FacebookScoresManager {
		private FacebookScoresManager() {
			if (Application.isEditor) {
			}
		}
		
		/// <summary>
		/// The player's own entry, set once by LoadScore on the first matching user id and never
		/// cleared afterwards.
		/// </summary>
		private FacebookScoresManager.Entry _myself = null;
		public event Action ScoresRefreshed;
		public event Action PortraitsFetched;
		
		private bool _downloadingProfilePictures = false;
		
		public bool HasEntries {
			get {
				return _allEntries.Count > 0;
			}
		}
		
		private List<FacebookScoresManager.Entry> _allEntries = new List<FacebookScoresManager.Entry>();
		public IList<FacebookScoresManager.Entry> AllEntries {
			get {
				return _allEntries;
			}
		}
		
		/// <summary>
		/// Sorts a copy, so AllEntries keeps its load order; List.Sort is unstable, so tied scores
		/// may appear in any order.
		/// </summary>
		public IList<FacebookScoresManager.Entry> EntriesByScore {
			get {
				List<FacebookScoresManager.Entry> list = new List<FacebookScoresManager.Entry>(AllEntries);
				list.Sort((a, b) => {
						return b.HighestFloor.CompareTo(a.HighestFloor);
					});
				
				return list;
			}
		}
		
		public IList<FacebookScoresManager.Entry> EntriesByScoreAscending {
			get {
				List<FacebookScoresManager.Entry> list = new List<FacebookScoresManager.Entry>(AllEntries);
				list.Sort((a, b) => {
						return a.HighestFloor.CompareTo(b.HighestFloor);
					});
				
				return list;
			}
		}
		
		public FacebookScoresManager.Entry MyEntry {
			get {
				return _myself;
			}
		}
		
		public void Initialize(bool pWasCancelled) {
			if (FacebookManager.Instance.HasBasicInformation) {
				RefreshScores();
			}
		}

		private DateTime _lastRefreshedScores = DateTimeExtensions.UnixEpoch;
		/// <summary>
		/// Once entries exist, a call within ten minutes of the last fetch only raises
		/// ScoresRefreshed. For example, a call four minutes after the last fetch sends no request.
		/// With no entries, it always fetches.
		/// </summary>
		public void RefreshScores() {
			if (!FacebookManager.Instance.HasBasicInformation) {
				Debug.LogWarning("Facebook: Don't have basic information - can't fetch scores");
				return;
			}
			
			if (_allEntries.Count > 0) {
				TimeSpan duration = DateTime.UtcNow - _lastRefreshedScores;
				if (duration.TotalMinutes < 10.0) {
					if (ScoresRefreshed != null) {
						ScoresRefreshed();
					}
					return;				
				}
			}

			// The time is stamped before the request is sent, so a second call made while a
			// response is pending is throttled too if entries already exist.
			_lastRefreshedScores = DateTime.UtcNow;
			
			FacebookManager.Instance.GraphGet(string.Format("{0}/scores",
				FacebookManager.Instance.ApplicationId), (pResult) => {
				
				Hashtable table = pResult as Hashtable;
				if (table != null) {
					ArrayList list = table["data"] as ArrayList;
					if (list != null) {
						foreach (object obj in list) {
							LoadScore(obj as Hashtable);
						}
					}
					
					PlayerProfileRegistry.Instance.ActiveProfile.SyncWithFacebook();
					
					uFuga.Instance.StartCoroutine(DownloadProfilePictures());
					
					if (ScoresRefreshed != null) {
						ScoresRefreshed();
					}
				} else {
					Debug.LogWarning("Facebook: Could not retrieve scores");
				}
			});
		}
		
		private void LoadScore(Hashtable pData) {
			if (pData == null) {
				Debug.LogError("Facebook: Invalid data");
				return;
			}
			
			Hashtable user = pData["user"] as Hashtable;
			if (user == null) {
				Debug.LogError("Facebook: Missing user data");
				return;
			}
			
			// The score arrives boxed as a double and is truncated to an int.
			FacebookScoresManager.Entry entry = new FacebookScoresManager.Entry() {
				UserId = (string)user["id"],
				FullName = (string)user["name"],
				HighestFloor = (int)(double)pData["score"],
			};
			
			// A returning user only has HighestFloor updated. The name of the existing object is
			// kept, and other code may hold references to that object.
			bool replaced = false;
			foreach (FacebookScoresManager.Entry e in _allEntries) {
				if (e.UserId == entry.UserId) {
					e.HighestFloor = entry.HighestFloor;
					replaced = true;
					break;
				}
			}
			
			if (!replaced) {
				_allEntries.Add(entry);
			}
			
			if (_myself == null && entry.UserId == FacebookManager.Instance.UserId) {
				Debug.Log("Facebook: Identified myself: I am " + entry.FullName);
				_myself = entry;
			}
		}
		
		public void SubmitScore(int pHighestFloor) {
			if (!FacebookManager.Instance.HasPermission("publish_actions")) {
				return;
			}
			
			if (_myself == null) {
				Debug.LogWarning("Can't submit score now; users haven't been loaded");
				return;
			}
			
			// An equal score passes this check, so it is posted again.
			if (pHighestFloor < _myself.HighestFloor) {
				Debug.Log(string.Format("Score of {0} is not enough to break record of {1}", 
					pHighestFloor, _myself.HighestFloor));
				return;
			}
			
			Debug.Log("Facebook: Submitting new score of " + pHighestFloor);
			// Updated locally before the post, so later calls compare against the new record
			// whether or not the post succeeds.
			_myself.HighestFloor = pHighestFloor;
			
			FacebookManager.Instance.GraphPost(_myself.UserId + "/scores", new Dictionary<string, object>() {
					{"score", pHighestFloor.ToString()},
				});
			
			if (LiveSettingsManager.Instance.IsFacebookHiscoreCallbackEnabled) {
				Debug.Log("Broke my FB hiscore, calling back");
				WWWForm form = new WWWForm();
				form.AddField("uid", FacebookManager.Instance.UserId);
				form.AddField("score", pHighestFloor.ToString());
				new WWW(LiveSettingsManager.Instance.FacebookHiscoreCallbackURL, form);
			}
		}
		
		public void ForceSubmitScore(int pHighestFloor) {
			// Invalidate
			if (_myself != null) {
				// Setting the record to -1 lets any non-negative score pass the record check in
				// SubmitScore, which still requires the permission and a loaded entry.
				_myself.HighestFloor = -1;
			}
			
			SubmitScore(pHighestFloor);
		}
		
		public class Entry {
			public string UserId;
			public string FullName;
			public int HighestFloor;
			
			private Texture2D _profilePicture = null;
			/// <summary>
			/// The setter raises PortraitFetched even when the value is null, which happens when a
			/// download fails.
			/// </summary>
			public Texture2D ProfilePicture {
				get {
					return _profilePicture;
				}
				set {
					_profilePicture = value;
					if (PortraitFetched != null) {
						PortraitFetched();
					}
				}
			}

			/// <summary>
			/// Keeps only the first word of multi-word names, then trims until it fits. For
			/// example, "Alexandra Smith" becomes "Alexandra". If that is too wide, the first pass
			/// gives "Alexandr...". Each later pass removes the dots plus one letter, giving
			/// "Alexand...". The loop stops once the text fits or is three characters long.
			/// </summary>
			public string GetFormattedName(tk2dTextMesh pMesh, float pMaxWidth) {
				string formatted = FullName;
				
				string[] results = formatted.Split(new char[] { ' ' });
				if (results.Length >= 2) {
					formatted = results[0];
				}
				
				bool middlezed = false;
				while (formatted.Length > 3 && pMesh.GetStringLength(formatted) > pMaxWidth) {
					if (middlezed) {
						formatted = formatted.Substring(0, formatted.Length - 4) + "...";
					} else {
						formatted = formatted.Substring(0, formatted.Length - 1) + "...";
						middlezed = true;
					}
				}
				
				return formatted;
			}
			
			public event Action PortraitFetched;
		}
		
		/// <summary>
		/// Persists across refreshes, so each user's picture is downloaded at most once.
		/// </summary>
		private Dictionary<string, Texture2D> _cachedProfilePictures = new Dictionary<string, Texture2D>();
		private IEnumerator DownloadProfilePictures() {
			// The flag keeps overlapping refreshes from starting a second download loop.
			if (_downloadingProfilePictures) {
				yield break;
			}
			
			_downloadingProfilePictures = true;
			
			// The ids are collected before any yield, so entries added during downloads wait for
			// the next run.
			List<string> uidsToFetch = new List<string>();
			foreach (FacebookScoresManager.Entry entry in _allEntries) {
				if (entry.ProfilePicture == null) {
					uidsToFetch.Add(entry.UserId);
				}
			}
			
			foreach (string uid in uidsToFetch) {
				Texture2D texture = null;
				if (!_cachedProfilePictures.TryGetValue(uid, out texture)) {
					string url = string.Format("http://graph.facebook.com/{0}/picture", uid);
					Debug.Log("Fetching profile picture from " + url);
					
					WWW download = new WWW(url);
					yield return download;
					
					if (download.textureNonReadable != null) {
						texture = download.textureNonReadable;
						_cachedProfilePictures.Add(uid, texture);
					} else {
						Debug.LogWarning("Couldn't download profile picture for " + uid);
					}
				}
				
				// Only the first entry with this id receives the texture. It is still assigned
				// when a download failed, which leaves it null.
				foreach (FacebookScoresManager.Entry entry in _allEntries) {
					if (entry.UserId == uid) {
						entry.ProfilePicture = texture;
						Debug.Log("Loaded profile picture for " + uid + "/" + entry.FullName);
						break;
					}
				}
			}
			
			_downloadingProfilePictures = false;
			
			if (PortraitsFetched != null) {
				PortraitsFetched();
			}
		}
		
		private static FacebookScoresManager _instance = null;
		/// <summary>
		/// The instance is created on first access through the private constructor.
		/// </summary>
		public static FacebookScoresManager Instance {
			get {
				if (_instance == null) {
					_instance = new FacebookScoresManager();
				}
				
				return _instance;
			}
		}
	}
}
