/*
 * Keeps an in-memory list of promotions, fills it from a JSON array that comes from persistent
 * storage or a URL, and picks one started entry at random with chances proportional to weight. Every JSON
 * load replaces the whole list, drops entries whose end time has passed, and writes the remaining
 * list back to storage. Each entry's picture is read from a per-id PNG in the temporary cache
 * folder if that file is under three days old; otherwise it is downloaded, written there, and the
 * entry joins the list, and is stored, only when the download finishes. The lazily created single
 * instance loads the stored list on first access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EVDAFEN;
using UnityEngine;

namespace EVDAFEN
{
	// maintains a pool of currently active promos and allows random queries to the pool to select a promo to display.
	public class CrossPromotionManager
	{
		/// data structure for promos
		public class Promo
		{
			public string Id;
			public DateTime StartTime;
			public DateTime EndTime;
			public string Text;
			public string LinkURL;
			public float Weight;
			public string ImageURL;
			public string Param;
			public Texture2D Image;
			
			/// <summary>
			/// Defaults are set here, before any JSON is read into the new object.
			/// </summary>
			public Promo()
			{
				StartTime = DateTimeExtensions.UnixEpoch;
				EndTime = new DateTime(2037, 1, 1);
				Weight = 1f;
			}
			
			/// <summary>
			/// The same key list drives both directions, so a renamed key changes the stored format
			/// and the feed format together. Image is not listed, so pictures only travel through
			/// the file cache.
			/// </summary>
			public void Serialize(SimpleJSerializer s)
			{
				s.Serialize("id", ref Id)
				 .Serialize("startTime", ref StartTime)
				 .Serialize("endTime", ref EndTime)
				 .Serialize("text", ref Text)
				 .Serialize("linkUrl", ref LinkURL)
				 .Serialize("imageUrl", ref ImageURL)
				 .Serialize("param", ref Param)
				 .Serialize("weight", ref Weight);
			}

			public string ImageCachePath
			{
				// The file name is built from Id as it arrives from the feed, which is why every
				// read and write first checks the result with IsInCacheFolder.
				get { return Path.Combine(Application.temporaryCachePath, "crosspromo-" + Id + ".png"); }
			}
		}

		private List<Promo> _activePromos = new List<Promo>();

		private static CrossPromotionManager _instance;
		
		private CrossPromotionManager()
		{
			// Reading the stored list also saves it again, because LoadPromosFromJSON always ends
			// with SavePromosToCache.
			LoadPromosFromCache();
		}
		
		private void SavePromosToCache()
		{
			EVDAFEN.JSON.JValue promoList = JSON.JValue.EmptyArray;
			foreach (Promo promo in _activePromos)
			{
				JSON.JValue promoJson = JSON.JValue.EmptyObject;
				promo.Serialize(new SimpleJSerializer(promoJson, SimpleJSerializer.SerializationMode.SerializeToJSON));
				promoList.Add(promoJson);
			}
			
			// The whole list is stored as one string under a single key and read back by
			// LoadPromosFromCache.
			uFuga.Storage.persistent.Set("crosspromo", promoList.Encode(JSON.JValue.EncodeMode.Readable));
			uFuga.Storage.persistent.Save();
		}
		
		// load promo JSON from cache
		private void LoadPromosFromCache()
		{
			if (uFuga.Storage.persistent.Has("crosspromo"))
				LoadPromosFromJSON(uFuga.Storage.persistent.GetString("crosspromo"));
		}
		
        // trigger async load of promos in JSON format from URL
        public void LoadPromosFromURL(string pURL)
		{
			// With no network the request is never made, and a failed or empty response is
			// ignored, so the current list stays as it is.
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				WWWUtility.OpenURL(pURL, delegate(bool pOk, WWW pWWW)
					{
						if (pOk && !string.IsNullOrEmpty(pWWW.text))
							LoadPromosFromJSON(pWWW.text);
					});
			}
		}
		
		// clear all currently active promos
		public void ClearPromos()
		{
			_activePromos.Clear();
		}
        
        // explicitly load promos from JSON
        public void LoadPromosFromJSON(string pJsonString)
		{
			LoadPromosFromJSON(JSON.JValue.Decode(pJsonString));
		}
			
		public void LoadPromosFromJSON(JSON.JValue pJson)
		{
			if (!pJson.IsArray)
			{
				Debug.LogError("CrossPromotionManager: Invalid JSON");
				return;
			}

			// Clearing happens only after the type check, so invalid JSON leaves the old list in
			// place.
			_activePromos.Clear();
			
			foreach (JSON.JValue jsonPromo in pJson)
			{
				if (jsonPromo.IsObject)
				{
					Promo promo = new Promo();
					promo.Serialize(new SimpleJSerializer(jsonPromo, SimpleJSerializer.SerializationMode.SerializeFromJSON));
					LoadPromo(promo);
				}
				else
				{
					Debug.LogError("CrossPromotionManager: Got unexpected non-object: " + jsonPromo.ToString());
					// Entries after the first non-object are skipped, while entries before it are
					// kept.
					break;
				}
			}
			
			// Entries still waiting on an image download join the list later, with their own
			// expiry pass and save.
			RemoveExpiredPromos();
			SavePromosToCache();
		}
		
		// load a particular promo (including image)
		// if this promo is already loaded it will be replaced with the new data.
		public void LoadPromo(Promo pPromo)
		{
			if (string.IsNullOrEmpty(pPromo.Id))
			{
				Debug.LogError("CrossPromotionManager: Promo has no id and can't be loaded");
				return;
			}
			
			pPromo.Image = GetCachedImage(pPromo);
			
			if (pPromo.Image != null)
			{
				// With a cached image the entry is added at once. Without one it is added only
				// when the download succeeds, and a failed download leaves it out.
				AddPromo(pPromo);
			}
			else if (!string.IsNullOrEmpty(pPromo.ImageURL))
			{
				WWWUtility.OpenURL(pPromo.ImageURL, delegate(bool pOk, WWW pWWW)
					{
						if (pOk) 
						{
							pPromo.Image = pWWW.texture;
							SaveCachedImage(pPromo);
							AddPromo(pPromo);
							RemoveExpiredPromos();
							SavePromosToCache();
						}
						else
						{
							Debug.LogError("Failed to load image");
						}
					});
			}
			else
			{
				AddPromo(pPromo);
			}
		}
		
		private void AddPromo(Promo pPromo)
		{
			// update existing promo
			for (int i = 0; i < _activePromos.Count; ++i)
			{
				if (_activePromos[i].Id == pPromo.Id)
				{
					// Replacing by Id keeps the entry at its old position and stops duplicate ids
					// from piling up.
					_activePromos[i] = pPromo;
					return;
				}
			}
			
			// add new promo
			_activePromos.Add(pPromo);
		}
		
		// retrieves a random promo from among the active promos. returns null if there are no promos
		public Promo GetRandomPromo()
		{
			DateTime now = DateTime.Now;
			float totalWeight = 0f;
			foreach (Promo promo in _activePromos)
				if (promo.StartTime <= now)
					totalWeight += promo.Weight;
			
			// Example: weights 1 and 3 give a total of 4. A draw of 2.0 becomes 1.0 after the
			// first entry and -2.0 after the second, so the second is returned. With an empty list
			// the total is 0, the loop never runs, and the result is null.
			float value = UnityEngine.Random.value * totalWeight;
			
			foreach (Promo promo in _activePromos)
			{
				// promos whose start time has not come yet stay in the pool but are not picked
				if (promo.StartTime > now)
					continue;
				value -= promo.Weight;
				if (value <= 0)
				  return promo;
			}
			
			return null;
		}
        
        // removes all promos for which the end time has passed.
		private void RemoveExpiredPromos()
		{
			DateTime now = DateTime.Now;
			
			int i = 0;
			while (i < _activePromos.Count)
			{
				// The index moves forward only when nothing is removed, because RemoveAt shifts
				// the next entry into slot i.
				if (_activePromos[i].EndTime < now)
					_activePromos.RemoveAt(i);
				else
					++i;
			}
		}
		
		// load image from file cache if the last modification date is less than 3 days ago.
		private Texture2D GetCachedImage(Promo pPromo)
		{
			string path = pPromo.ImageCachePath;
			if (!IsInCacheFolder(path))
				return null;
			if (File.Exists(path) && File.GetLastWriteTime(path) >= DateTime.Now - TimeSpan.FromDays(3))
			{
				byte[] data = File.ReadAllBytes(path);
				if (data.Length > 0)
				{
					// The 8x8 size is only a starting point, since LoadImage resizes the texture
					// to the decoded image. An empty file gives null, which makes the caller
					// download the image again.
					Texture2D result = new Texture2D(8, 8);
					result.LoadImage(data);
					return result;
				}
			}
			
			return null;
		}
		
		// save image in file cache
		private void SaveCachedImage(Promo pPromo)
		{
			if (pPromo != null && pPromo.Image != null)
			{
				if (!IsInCacheFolder(pPromo.ImageCachePath))
				{
					Debug.LogError("CrossPromotionManager: Promo image path is outside the cache folder: " + pPromo.Id);
					return;
				}
				File.WriteAllBytes(pPromo.ImageCachePath, pPromo.Image.EncodeToPNG());
				Debug.Log("Saved promo image at " + pPromo.ImageCachePath);
			}
		}
		
		// checks that a path resolves to a location inside the temporary cache folder
		private static bool IsInCacheFolder(string pPath)
		{
			string cacheFolder = Application.temporaryCachePath;
			string basePath = Path.GetFullPath(string.IsNullOrEmpty(cacheFolder) ? "." : cacheFolder)
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(pPath);
			return fullPath.StartsWith(basePath, StringComparison.Ordinal);
		}
		
		public static CrossPromotionManager Instance
		{
			get
			{
				if (_instance == null)
					_instance = new CrossPromotionManager();
				return _instance;
			}
		}
	
	}
}
