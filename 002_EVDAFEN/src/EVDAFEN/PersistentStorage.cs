/*
 * Keeps string values per storage key in memory and, when asked to keep them between sessions,
 * mirrors them to PlayerPrefs. Each value is saved under "fps_<storageKey>_<id>" as
 * "<sum>|<value>", the sum being an MD5 over secretKey, id and value. A '%'-joined list of ids
 * goes under "_fps_allkeys_<storageKey>". The constructor runs Load, which keeps only values whose
 * sum checks out. Set writes one value at once, but only Save, also run on pause and quit,
 * rewrites the id list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

namespace EVDAFEN 
{
	/// <summary>
	/// Storage class, used as persistent storage in apps. 
	/// 
	/// Uses key/value pairs, e.g Set("score", 100), Set("lastTimePlayed", DateTime.Now().ToString()).
	/// 
	/// A few tips:
	/// 
	/// Avoid '%' in keys; it separates the stored list of keys.
	/// 
	/// Calling Save() will manually store the data; it is also saved for you when the app is paused or quits.
	/// </summary>
	/// <description>
	/// A simple API for key-value store, with facilities to save and load to support cross session data, either
	/// option via constructors.
	/// 
	/// Recommended uses:
	/// (static)				PersistentStorage p = new PersistentStorage("MS Test 1");
	/// (static, cross session)	PersistentStorage p = new PersistentStorage("MS Test 1", true);
	/// (instanced)				p = new PersistentStorage("challenge_" + i);
	/// (instanced, cross sess)	p = new PersistentStorage("challenge" + i, true);
	///
	/// Can be used in both cross-session State Object capacity and internally within objects as simple variables.
	/// Can be used in runtime to easily save information like highscores, levels completed, unlocked items, game settings, dynamic settings.
	/// 
	/// </description>
	/// <example>
	/// string s = "ChangeColor_2";
	/// PersistentStorage p = new PersistentStorage(s);
	///
	/// p.Set("Red", 25);
	/// p.Set("Green", 240);
	/// p.Set("Blue", 155);
	/// p.Set("RedTint", 3);
	/// p.Set("GreenTint", 8);
	/// p.Set("BlueTint", 14);
	///
	/// </example>
	public class PersistentStorage
	{
		private string _storageKey;
		private bool _keepBetweenSessions;
		/// <summary>
		/// Values are held as the ToString() text of whatever was set; the typed getters parse it
		/// back.
		/// </summary>
		private Dictionary<string, string> _variables;

		public PersistentStorage(string pStorageKey) : this(pStorageKey, false)
		{	
		}

		// Mixed into each saved value's hash, just so that it'd be a bit harder to just type this stuff into a
		// .plist and have it work.
		private string secretKey = "YOUR_SECRET_KEY";
		public PersistentStorage(string pStorageKey, bool pKeepBetweenSessions)
		{
			if (secretKey == "YOUR_SECRET_KEY")
			{
				Debug.LogWarning("Please change the secret key for the persistent storage system (see PersistentStorage.cs)!");
			}

			_storageKey = pStorageKey;
			_keepBetweenSessions = pKeepBetweenSessions;
			_variables = new Dictionary<string, string>();
			Load();
			// Static uFuga events keep a reference to this instance; session-only storage
			// subscribes too, and its Save returns at once.
			uFuga.onApplicationPause += this.OnApplicationPause;
			uFuga.onApplicationQuit += this.OnApplicationQuit;
		}
		
		/// <summary>
		/// The name of this instance of storage.
		/// </summary>
		/// <value>
		/// The storage key.
		/// </value>
		public string StorageKey
		{
			get { return _storageKey; }
		}
		
		/// <summary>
		/// Determines whether this storage instace has specified id (or key).
		/// </summary>
		/// <returns>
		/// True if it exists, false otherwise
		/// </returns>
		/// <param name="id">
		/// The variable name of the object, e.g "Level" or "Achievements"
		/// </param>
		public bool Has(string id)
		{
			return _variables.ContainsKey(id);
		}
		
		/// <summary>
		/// Sets an id key to the specified value. Will overwrite existing key.
		/// </summary>
		/// <param name="id">
		/// The variable name, e.g "Level" or "Score"
		/// </param>
		/// <param name="value">
		/// The content of the variable.
		/// </param>
		public void Set(string id, object value, bool overwrite)
		{
			// With overwrite false an existing value is kept, yet SaveValue below still rewrites
			// its stored copy. Set("score", 100) stores "100".
			if (!Has(id) || overwrite) {
				_variables[id] = value.ToString();
			}
			
			if (_keepBetweenSessions)
			{
				// Writes only this id's entry; the id list is written by Save, so until then Load
				// cannot find a brand-new id.
				SaveValue(id);
			}
		}
		
		public void Set(string id, object value)
		{
			Set(id, value, true);
		}
		
		public string GetString(string id)
		{
			if (Has(id))
			{
				return _variables[id];
			}
			else
			{
				return string.Empty;
			}
		}
		
		public int GetInt(string id)
		{
			string value = GetString(id);
			if (value.Equals(""))
			{
				return 0;
			}
			else
			{
				// Parses the stored text: "25" gives 25, while text that is not an integer makes
				// int.Parse throw.
				return int.Parse(value);
			}
		}
		
		public float GetFloat(string id)
		{
			string value = GetString(id);
			if (value.Equals(""))
			{
				return 0f;
			}
			else
			{
				return float.Parse(value);
			}
		}
		
		public bool GetBool(string id)
		{
			// Case-insensitive, so a stored true, whose ToString() is "True", reads back as true;
			// anything else is false.
			return (GetString(id).ToLower() == "true");
		}
		
		/// <summary>
		/// Removes each saved value but leaves the id list; Load skips listed ids whose value key
		/// is gone.
		/// </summary>
		public void Delete()
		{
			if (_keepBetweenSessions)
			{
				foreach (KeyValuePair<string, string> variable in _variables)
				{
				  	PlayerPrefs.DeleteKey(GetSaveKey(variable.Key));
				}
			}
			
			_variables = new Dictionary<string, string>();
		}
		
		public void Delete(string id)
		{
			if (!Has(id))
			{
				return;
			}
			
			if (_keepBetweenSessions)
			{
				PlayerPrefs.DeleteKey(GetSaveKey(id));
			}
			
			_variables.Remove(id);
		}
		
		public void Save()
		{
			if (!_keepBetweenSessions)
			{
				return;
			}
			
			string allKeys = string.Empty;
			foreach (KeyValuePair<string, string> variable in _variables)
			{
				SaveValue(variable.Key);
				// Each id is followed by '%', e.g. ids "a" and "b" give "a%b%"; an id containing
				// '%' splits into wrong pieces on Load.
				allKeys += variable.Key + "%"; 
			}
			
			PlayerPrefs.SetString("_fps_allkeys_" + _storageKey, allKeys);
		}
		
		private void SaveValue(string pKey)
		{
			// Sum input is secretKey, then id, then value, e.g. id "score" and value "100" hash
			// secretKey + "score100", stored as "<sum>|100".
			string hash = secretKey + pKey + _variables[pKey];
			string sum = HashUtility.MD5Sum(hash);
			PlayerPrefs.SetString(GetSaveKey(pKey), sum + "|" + _variables[pKey]);
		}
		
		private void Load()
		{
			if (!_keepBetweenSessions)
			{
				return;
			}
			
			string allKeysKey = "_fps_allkeys_" + _storageKey;
			if (PlayerPrefs.HasKey(allKeysKey))
			{
				string allKeysValue = PlayerPrefs.GetString(allKeysKey);
				string[] keys = allKeysValue.Split('%');
				
				foreach (string key in keys)
				{
					if (PlayerPrefs.HasKey(GetSaveKey(key)))
					{
						string sum = string.Empty;
		            	string savedValue = string.Empty;
						string calculatedHash;
						string calculatedLegacyHash;
						string val = PlayerPrefs.GetString(GetSaveKey(key));	
						
						if (val.IndexOf('|') > 0) {
							sum = val.Split('|')[0];
							// The sum is the text before the first '|' and the value is everything
							// after it, so values may contain '|' themselves.
							savedValue = val.Substring(val.IndexOf('|') + 1);
							string valueToCreateHash = secretKey + key + savedValue;
							calculatedHash = HashUtility.MD5Sum(valueToCreateHash);
							// The same input also gets the legacy encoding, so values saved in
							// either format verify.
							calculatedLegacyHash = FUBARLegacyHexString(HashUtility.MD5SumBytes(valueToCreateHash));
						} else {
							// No sum was stored, so neither check below can pass.
							sum = null;
							calculatedLegacyHash = string.Empty;
							calculatedHash = string.Empty;
							savedValue = val;
						}
	
						if (calculatedHash == sum)
						{
							// All good, hash matches
							_variables.Add(key, savedValue);
						}
						else if (calculatedLegacyHash == sum)
						{
							// Legacy (Java-style String.format) hash matched, allow it
							_variables.Add(key, savedValue);
						}
						else
						{
							// A value that fails both checks is left out of _variables; the next
							// Save then drops its id from the list.
							Debug.LogWarning("Saved and generated hash did not match for: " + key + ". Could be the result of cheat");
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes each byte as '0' plus the hex digit of its low four bits, e.g. bytes 0x3C and
		/// 0xA5 give "0c05"; a 16-byte MD5 yields 32 characters, as normal hex does.
		/// </summary>
		private static string FUBARLegacyHexString(byte[] pBytes)
		{
			// Legacy hex format: each byte is written as a '0' followed by the hex digit
			// of its low four bits only.
			char[] hexAlphabet = new char[16] {'0','1','2','3','4','5','6','7','8','9','a','b', 'c', 'd', 'e', 'f'};
			
			StringBuilder sb = new StringBuilder(pBytes.Length * 2);

			foreach (byte outputChar in pBytes)
			{
				sb.Append('0');

                // The low 4 bits of the byte
                sb.Append(hexAlphabet[outputChar & 0xF]);
			}
			
			return sb.ToString();
		}
		
		private string GetSaveKey(string id)
		{
			// E.g. storage "ChangeColor_2" and id "Red" give "fps_ChangeColor_2_Red".
			return "fps_" + _storageKey + "_" + id;
		}

		public Dictionary<string, string> GetAll()
		{
			// Returns the live dictionary; edits made through it reach PlayerPrefs only at the
			// next Save.
			return _variables;
		}
		
		private void OnApplicationPause(bool isPaused)
		{
			// Saves when the app goes into the background, not when it resumes.
			if (isPaused) 
			{
				Save();
			}
		}

		private void OnApplicationQuit()
		{
			Save();
		}
	}
}
