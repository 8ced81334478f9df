/*
 * Loads "key=value" text resources per language id into dictionaries and serves lookups through a
 * lazily created singleton. The constructor takes the primary language from the device setting and
 * loads English as the fallback. It then builds a number-format culture from three keys in those
 * lists. TryGetText tries a platform-prefixed key before the plain one, and the primary list
 * before the fallback, then applies string.Format with that culture. GetText wraps TryGetText with
 * a visible failure marker, and extras files can later be merged into every language already
 * loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace EVDAFEN
{
	/**
	 * Translates the keys in a language file to text that can be displayed
	 * in the UI.
	 *
	 * Language files are loaded as resources from Languages/<lang id>.
	 *
	 * Keys/values are stored in a dictionary, and every key will be checked first
	 * against "<platform><key>" and then "<key>".
	 *
	 * {0}, {1} etc can be used for string replacements. They are added
	 * to pParameters in GetText as you'd expect, like string.Format.
	 *
	 * For more info on ISO codes: http://en.wikipedia.org/wiki/List_of_ISO_639-1_codes
	 */

	public class LanguageManager
	{
		private static LanguageManager _instance;
		
		/// <summary>
		/// Every parsed language, keyed by the id given to TryLoadLanguage; entries are only ever
		/// added, so switching back to an earlier language reuses its list.
		/// </summary>
		private Dictionary<string, Dictionary<string, string>> _wordLists = new Dictionary<string, Dictionary<string, string>>();
		private string _primaryLanguageId;
		private string _platform = null;
		/// <summary>
		/// Null when no file exists for the primary language and AddText has not made one; lookups
		/// then go straight to _fallbackWords.
		/// </summary>
		private Dictionary<string, string> _primaryWords;
		private Dictionary<string, string> _fallbackWords;	// Cache for fast access
		private bool _hasFileForPrimaryLanguage;	///< Set if there is a file for the currently set primary language.
		private CultureInfo _culture;	///< Custom culture that gets localized formatting from the languages

		// Fallback language id that will be used if a key is not found in the primary language dictionary
		private const string FallbackLanguageId = "en";
		
		/// <summary>
		/// Order matters: the primary language is loaded first, so when it is "en" the fallback
		/// load below finds it already in _wordLists and returns true without reloading. The
		/// culture is built last because GetText needs both cached lists set.
		/// </summary>
		private LanguageManager()
		{	
			// This is done in order to make sure english is loaded in case
			// the default input folder doesn't contain a critical language

			// Figure out which language should be loaded first
			SetPrimaryLanguage(GetSystemLanguage());

			// Load a fallback language in case a string is not available in the primary language
			if (!TryLoadLanguage(FallbackLanguageId))
			{
				Debug.LogError("Failed to load fallback language; strings will be wrong");
			}
			
			// Left null if the English file failed to load; TryGetText then consults only the
			// primary list.
			_wordLists.TryGetValue(FallbackLanguageId, out _fallbackWords);

			SetupCulture();
		}

		/// <summary>
		/// Number formatting from the current language lists; SetPrimaryLanguage builds it again, so the
		/// separators follow the chosen language.
		/// </summary>
		private void SetupCulture()
		{
			// Culture setup. We'll use localized separators and default everything else.
			_culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
			// Separators come from the language text; if a key is in neither list, GetText's
			// asterisk marker becomes the separator.
			_culture.NumberFormat.NumberGroupSeparator = GetText("num_digit_group_delimiter");
			_culture.NumberFormat.NumberDecimalSeparator = GetText("num_decimal_delimiter");
			int groupCount = 0;

			// Group sizes change only when the value parses as an integer, e.g. "4" groups
			// 12345678 as 1234,5678 with a "," delimiter; otherwise the invariant culture's groups
			// of three stay.
			if (int.TryParse(GetText("num_digit_group_count"), out groupCount))
			{
				_culture.NumberFormat.NumberGroupSizes = new int[] {groupCount};
			}
		}

		/// <summary>
		/// No locking: whichever caller comes first constructs the instance. The constructor's own
		/// GetText calls are instance calls, so they do not re-enter this getter.
		/// </summary>
		public static LanguageManager Instance
		{
			get {
				if (null == _instance)
				{	
					_instance = new LanguageManager();
				}
		
				return _instance;
			}
		}
		
        /// <summary>
        /// Setting loads and caches the language if needed; reading returns the stored id even when
        /// no file exists for it.
        /// </summary>
        public string PrimaryLanguageId
        {
            get { return _primaryLanguageId; }
            set { SetPrimaryLanguage(value); }
        }

        /// <summary>
        /// Returns true if there's a specific file loaded corresponding to the primary language, not just the fallback language.
        /// </summary>
        /// <returns><c>true</c> if a file for the currently set primary language was found on load; otherwise, <c>false</c>.</returns>
	    public bool HasFileForPrimaryLanguage { get { return _hasFileForPrimaryLanguage; } }
		
		/// <summary>
		/// Maps the system language (Application.systemLanguage) to an ISO 639-1 code.
		/// </summary>
		/// <returns>Two letter language code</returns>
		public string GetSystemLanguage()
		{
			// Translates the systemLanguage returned from the engine to an 
			// ISO 639-1 language code (http://en.wikipedia.org/wiki/List_of_ISO_639-1_codes)
			// Use GetIso639Code(pLanguage = SystemLanguage.???) if you want to look up a specific language
			
			string sysLanguage = LanguageManager.GetIso639Code(Application.systemLanguage);
			// Unmapped languages yield no code from GetIso639Code, so those devices fall back to
			// English.
			if (string.IsNullOrEmpty(sysLanguage))
			{
				return FallbackLanguageId;
			}
			
			return sysLanguage;
		}
		
		/// <summary>
		/// Any enum value without a case here yields an empty string, which GetSystemLanguage turns
		/// into the fallback id.
		/// </summary>
		public static string GetIso639Code(SystemLanguage pLanguage)
		{
			switch (pLanguage) 
			{
				case SystemLanguage.Afrikaans: return "af";
				case SystemLanguage.Arabic: return "ar";
				case SystemLanguage.Basque: return "eu";
				case SystemLanguage.Belarusian: return "be";
				case SystemLanguage.Bulgarian: return "bg";
				case SystemLanguage.Catalan: return "ca";
				case SystemLanguage.Chinese: return "zh";
				case SystemLanguage.Czech: return "cs";
				case SystemLanguage.Danish: return "da";
				case SystemLanguage.Dutch: return "nl";
				case SystemLanguage.English: return "en";
				case SystemLanguage.Estonian: return "et";
				case SystemLanguage.Faroese: return "fo";
				case SystemLanguage.Finnish: return "fi";
				case SystemLanguage.French: return "fr";
				case SystemLanguage.German: return "de";
				case SystemLanguage.Greek: return "el";
				case SystemLanguage.Hebrew: return "he";
				case SystemLanguage.Hungarian: return "hu";
				case SystemLanguage.Icelandic: return "is";
				case SystemLanguage.Indonesian: return "id";
				case SystemLanguage.Italian: return "it";
				case SystemLanguage.Japanese: return "ja";
				case SystemLanguage.Korean: return "ko";
				case SystemLanguage.Latvian: return "lv";
				case SystemLanguage.Lithuanian: return "lt";
				case SystemLanguage.Norwegian: return "no";
				case SystemLanguage.Polish: return "pl";
				case SystemLanguage.Portuguese: return "pt";
				case SystemLanguage.Romanian: return "ro";
				case SystemLanguage.Russian: return "ru";
				case SystemLanguage.SerboCroatian: return "hr";
				case SystemLanguage.Slovak: return "sk";
				case SystemLanguage.Slovenian: return "sl";
				case SystemLanguage.Spanish: return "es";
				case SystemLanguage.Swedish: return "sv";
				case SystemLanguage.Thai: return "th";
				case SystemLanguage.Turkish: return "tr";
				case SystemLanguage.Ukrainian: return "uk";
				case SystemLanguage.Vietnamese: return "vi";
				default: return "";
			}
		}
		
		/// <summary>
		/// Tries to get the word list for the given language.
		/// </summary>
		/// <param pLanguage="pLanguage">
		/// The language id.
		/// </param>
		/// <returns>
		/// The language.
		/// </returns>
		private Dictionary<string ,string> GetWordList(string pLanguage)
		{
			Dictionary<string, string> wordList;
			if (!_wordLists.TryGetValue(pLanguage, out wordList))
			{
				wordList = null;
			}
			
			return wordList;
		}
		
		/// <summary>
		/// Sets the primary language; UI text will be retrieved from this language if possible.
		/// </summary>
		/// <param pLanguage="pLanguage">
		/// The two letter ISO 639-1 code. Call GetSystemLanguage to get the current primary language if unset.
		/// </param>
		public void SetPrimaryLanguage(string pLanguageId)
		{
			// Stored even when no file exists, so PrimaryLanguageId may name a language whose
			// lookups all fall through to English.
			_primaryLanguageId = pLanguageId;
			_hasFileForPrimaryLanguage = _wordLists.ContainsKey(_primaryLanguageId);

			if (!_hasFileForPrimaryLanguage)
			{
				// Only attempted for ids not yet loaded, whose lists all came from a file.
				_hasFileForPrimaryLanguage = TryLoadLanguage(_primaryLanguageId);
			}
			
			// Cache the primary wordlist
			_wordLists.TryGetValue(_primaryLanguageId, out _primaryWords);

			if (null != _culture)
			{
				SetupCulture();
			}
		}

		/// <summary>
		/// Sets the platform.
		/// </summary>
		/// <param pPlatform="pPlatform">Used to append to string name. For example, if platform is set to "ipad_" and we call GetText("foo"), that'll
		/// first check "ipad_foo" before checking "foo".</param>
		public void SetPlatform(string pPlatform)
		{
			// Null or empty turns the prefix check off. The prefix is lowercased, as the stored keys
			// are, and is only checked against the primary list.
			_platform = null == pPlatform ? null : pPlatform.ToLower();
		}

		/// <summary>
		/// Loads extra language strings into all languages.
		/// </summary>
		/// <param pSuffix="pSuffix">Suffix for file to load. For example, "_extra" to load "Languages/en_extra" for English.</param>
		public void LoadExtraStrings(string pSuffix)
		{
			// Covers only languages loaded so far, so load the ones you need first;
			// LoadLanguageExtras writes into the inner lists without adding to _wordLists, so this
			// enumeration stays valid.
			foreach (var lang in _wordLists) 
			{
				LoadLanguageExtras(lang.Key, pSuffix);
			}
		}
		
		/// <summary>
		/// Adds the text to the language dictionary, adding as a primary language.
		/// </summary>
		/// <param pName="pName">
		/// The key, for example <c>cat_beats_dog</c> to use later.
		/// </param>
		/// <param pText="pText">
		/// The string value in the current language, for example "It really depends on the dog" if the
		/// current language is English.
		/// </param>
		public void AddText(string pName, string pText)
		{
			// _primaryWords is null when the primary language had no file; such a list lasts
			// until the primary language changes. The key is lowercased so TryGetText can find it.
			if (null == _primaryWords)
			{
				_primaryWords = new Dictionary<string, string>();
			}
			_primaryWords[pName.ToLower()] = pText;
		}
		
		/// <summary>
		/// Tries to retrieve a local string value for the given id, optionally doing string replacements 
		/// on parameters (see below).
		///
		/// To get text to show from your languages file, all you need to do is to make an entry
		/// in the Languages resource file like "cat_beats_dog=get a better example".
		///
		/// You can use {0}, {1}, etc for string substitution.
		/// </summary>
		/// <returns>
		/// True is a value exists for that language, false otherwise.
		/// </returns>
		/// <param name="pName">
		/// The key. GetText("foo", "Bob") with "foo=will {0}" will give "will Bob".
		/// </param>
		public bool TryGetText(string pName, out string pOutText, params object[] pParameters)
		{
			// Lookups are lowercased, as file keys are when stored: GetText("ufGenericBtnOK") looks
			// up "ufgenericbtnok".
			string key = pName.ToLower();

			// With platform "ipad_" and name "Foo", the key becomes "ipad_foo" only if the primary
			// list has it; the fallback is then also searched for "ipad_foo", not "foo".
			if (!string.IsNullOrEmpty(_platform) && null != _primaryWords && _primaryWords.ContainsKey(_platform + key))
			{
				key = _platform + key;
			}

			// Look in the primary language first, then in the fallback language
			if (null == _primaryWords || !_primaryWords.TryGetValue(key, out pOutText))
			{
				// Attempt fallback
				if (null == _fallbackWords || !_fallbackWords.TryGetValue(key, out pOutText))
				{
					pOutText = string.Empty;
					return false;
				}
			}	
			
			// Formatting runs only when parameters are given, so text with literal braces comes
			// back untouched from a parameterless call.
			if (pParameters.Length > 0)
			{
				try
				{
					// Uses the localized culture, so "{0:N0}" with 1234567 picks up the language's
					// group separator and group size.
					pOutText = string.Format(_culture, pOutText, pParameters);
				}
				catch (System.FormatException ex)
				{
					// If we have a parameter mismatch, use fallback string instead
					Debug.LogError("String format error: " + ex.Message);
					// Reported as a miss so GetText shows the marker instead of an unformatted
					// string.
					pOutText = string.Empty;
					return false;
				}
				
			}	
			
			return true;
		}

		/// <summary>
		/// Gets the text if the string exists in the current or fallback language, substituting in any parameters.
		/// </summary>
		/// <param pName="pName"> Name.
		/// </param>
		/// <param pParameters="pParameters">
		/// See above for details on this.
		/// </param>
		public string GetText(string pName, params object[] pParameters)
		{
			string outText;
			// On a miss the name is returned wrapped in asterisks in its original case, e.g.
			// "Title" gives "***Title***", so missing text is visible on screen.
			if (!TryGetText(pName, out outText, pParameters))
			{
				// Bolt on debugging on fail; could show more info here if we want (like which language we tried)
				outText = string.Format("***{0}***", pName);
			}
			
			return outText;
		}
		
		/// <summary>
		/// Tries to load a language file into the word lists.
		/// </summary>
		/// <param pLanguageId="pLanguageId">
		/// The language id, used as the resource name under Languages/.
		/// </param>
		public bool TryLoadLanguage(string pLanguageId)
		{
			// Don't bother if we already have this language
			if (_wordLists.ContainsKey(pLanguageId))
			{
				// Already-loaded ids succeed without touching resources, which lets the
				// constructor and SetPrimaryLanguage both ask for "en" without a second load.
				return true;
			}

			TextAsset language = (TextAsset)Resources.Load("Languages/" + pLanguageId);

			if (null == language)
			{
				return false;
			}
			
			Dictionary<string, string> wordList = new Dictionary<string, string>();
			
			LoadIntoWordlist(language, wordList);
			
			_wordLists.Add(pLanguageId, wordList);
			
			Debug.Log(string.Format("Loaded language \"{0}\" ok", pLanguageId));
			
			return true;
		}
		
		/// <summary>
		/// Merges an extras file into a loaded language, overwriting matching keys. If
		/// Languages/fr_extra is missing, "fr" with suffix "_extra" takes Languages/en_extra
		/// instead, so English values land in the French list.
		/// </summary>
		public void LoadLanguageExtras(string pLanguageId, string pExtraSuffix)
		{
			// Load the default language extras
			TextAsset language = (TextAsset)Resources.Load("Languages/" + pLanguageId + pExtraSuffix);

			if (null == language)
			{
				// For convenience load "en" instead so that users can create their own extras files for their own language
				if (pLanguageId != FallbackLanguageId)
				{
					language = (TextAsset)Resources.Load("Languages/" + FallbackLanguageId + pExtraSuffix);
				}
			}

			if (null == language)
			{
				Debug.Log("Failed to load extras for " + pLanguageId + pExtraSuffix);
				return;
			}
			
			Dictionary<string, string> wordList = null;
			
			// Extras never create a language; its base file must have been loaded first.
			if (!_wordLists.TryGetValue(pLanguageId, out wordList))
			{
				Debug.Log("No word list for " + pLanguageId + pExtraSuffix);
				return;
			}
			
			Debug.Log("Loading " + pLanguageId + pExtraSuffix);

			// This is the same dictionary object as any cached _primaryWords or _fallbackWords, so
			// new keys are visible to lookups at once.
			LoadIntoWordlist(language, wordList);
			
			Debug.Log(string.Format("Loaded language extras from \"{0}{1}\" ok", pLanguageId, pExtraSuffix));
		}

		/// <summary>
		/// Splits on '\n' and '\r', so files saved with "\r\n" endings read the same; keys and values
		/// are not trimmed, so "ok = Yes" stores the key "ok ".
		/// </summary>
		private void LoadIntoWordlist(TextAsset pTextAsset, Dictionary<string, string> pWordList)
		{
			string foundText = pTextAsset.text;
			string[] textLines = foundText.Split('\n', '\r');
			
			// Parse each line
			foreach (string aLine in textLines) 
			{
				
				if (null == aLine)
				{
					Debug.LogError("No text in language file");
					break;
				}
				
				// Loop over each line and split key/value pairs
				// Ignore comment lines (#)
				if (aLine.Length > 0 && aLine[0] != '#')
				{
					// Lines with no '=' or with more than one are skipped whole, e.g. "a=b=c"; so
					// are empty lines and lines starting with '#'.
					string[] wordArray = aLine.Split('=');
					
					if (null != wordArray && 2 == wordArray.Length)
					{
						string key, val;
						// The two-character sequences \n and \t written in the file become a real
						// newline and tab below.
						val = wordArray[1];
						
						// Working with \n or \\n can be hard - the same file may need to work with % substitution where
						// newlines are real, or be used as part of the hash, and due to how iOS works when you escape a backslash
						// with another, we could wind up having to guess too much about their input to fix the problem.
						val = val.Replace("\\n", "\n").Replace("\\t", "\t");

						key = wordArray[0].ToLower();
						// Later lines and later files replace earlier values for the same key.
						pWordList[key] = val;
					}
				}
			}
		}
	}
}
