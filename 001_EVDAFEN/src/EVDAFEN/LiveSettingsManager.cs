/*
 * Holds server-driven game settings in one process-wide instance: ad spot timings, banner and
 * interstitial toggles, rewards, price, coin and SKU overrides, and the latest live version.
 * Preload sets built-in defaults, reads the copy cached in persistent storage on top of them, and
 * fetches fresh values over HTTP only when a new build is installed or the refresh interval has
 * elapsed. A fetched response is signature-checked, decoded into the same fields, cached back to
 * storage and announced through SettingsUpdated. One Serialize method maps every field to a JSON
 * key in both directions, so storage and server share one format.
 */
using System;
using System.Text;
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine;
using EVDAFEN;
using EVDAFEN.JSON;

namespace EVDAFEN
{
	public class LiveSettingsManager
	{
		/// <summary>
		/// Timestamp containing the last time (Unix timestamp as specified in the DateTimeExtensions) when the current data was updated from the internet. Zero if since imported from the settings file.
		/// </summary>
		int _lastUpdatedTimestamp = 0;
		/// <summary>
		/// Number of days between max one update from server.
		/// Example: if set to 3, the daily "power up" isn't that daily after all.
		/// </summary>
		int _daysBetweenUpdates = 0;
		
		/// <summary>
		/// Checked against the actual app version, if equal or less then, there won't be an update, new versions will be updated.
		/// </summary>
		string _lastInstalledVersionString = null;

		/// <summary>
		/// When the LiveSettings got updated it is called.
		/// </summary>
		public event Action SettingsUpdated;

		/// <summary>
		/// Allows overriding prices (see shop, booster has no price, cannot override either at the moment)
		/// Parameter specifies a key, current handful (look at Unity3D inspector for shop categories and shop item for actual product keys):
		///  - Score2x, Magnet, SuperJump
		///  - coinpad_tower_noads_* and coinpad_alltower_noads_* (* being product quantities)
		/// </summary>
		public bool TryGetPriceOverride(string pProductKey, out int pPrice)
		{
			// Returns false and leaves pPrice at 0 when no override exists for the key.
			return _shopPriceOverrides.TryGetValue(pProductKey, out pPrice);
		}
		
		/// <summary>
		/// Allows overriding coin amount of the given coin IAP SKU as shown in IAPManager.CoinSKUCategories. Done to allow handling special cases like be the iTunes Holiday Update 2012.
		/// </summary>
		public bool TryGetCoinIAPValueOverride(string pKey, out int pCoins)
		{
			return _coinIAPValueOverrides.TryGetValue(pKey, out pCoins);
		}
		
		public bool TryGetIAPSKUOOverride(string pKey, out string pSKU)
		{
			return _iapSKUOverrides.TryGetValue(pKey, out pSKU);
		}
		
		public bool IsFacebookHiscoreCallbackEnabled
		{
			get 
			{
				return false;
			}
		}

		#region Livesettings server data
		public string FacebookHiscoreCallbackURL;
		public string CrossPromoURL;
		public bool ShowMoreGamesButton = false;
		public string MoreGamesURL;
		/// <summary>
		/// Each ad spot reads and writes its two numbers under "first" and "interval" inside its
		/// own child JSON object, named in the manager's Serialize.
		/// </summary>
		public struct AdSpotSettings
		{
			public int First;
			public int Interval;
			
			internal void Serialize(SimpleJSerializer s)
			{
				s.Serialize("first", ref First);
				s.Serialize("interval", ref Interval);
			}
		}
		
		public AdSpotSettings Interstitials_PlayAgain;
		public AdSpotSettings Interstitials_Menu;
		public AdSpotSettings Interstitials_PrePostgame;
		
		public AdSpotSettings FeaturedOffers_PlayAgain;
		public AdSpotSettings FeaturedOffers_Menu;
		
		public bool ShowBannersInBoosterScreen;
		public bool ShowBannersInPauseScreen;
		public bool ShowBannersInPostgameScreen;
		public bool ShowFeaturedOfferInShop;
		public bool ShowInterstitialOnPauseGame;
		public bool ShowInterstitialOnPauseApplication;
		
		public struct InstallRewardSettings
		{
			public int Coins;
			public List<string> Items;

			internal void Serialize(SimpleJSerializer s)
			{
				s.Serialize("coins", ref Coins);
				s.Serialize("items", ref Items);
			}
		}

		public InstallRewardSettings InstallReward;
		public InstallRewardSettings FacebookConnectReward;
		
		public struct StarterPackSettings
		{
			public bool IsAvailable;
			public int Coins;
			public List<string> Items;
			
			internal void Serialize(SimpleJSerializer s)
			{
				s.Serialize("coins", ref Coins);
				s.Serialize("items", ref Items);
				s.Serialize("available", ref IsAvailable);
			}
		}
		
		public StarterPackSettings StarterPack;
		
		public VersionNumber LatestLiveVersion;
		public string ABCohort;
		public float KickbackTimer;

		Dictionary<string, int> _shopPriceOverrides = new Dictionary<string, int>();
		Dictionary<string, int> _coinIAPValueOverrides = new Dictionary<string, int>();
		Dictionary<string, string> _iapSKUOverrides = new Dictionary<string, string>();
		#endregion

		
		/// <summary>
		/// Created eagerly by the static constructor, and the private constructor keeps this the
		/// only instance.
		/// </summary>
		public static LiveSettingsManager Instance { get; private set; }
		static LiveSettingsManager()
		{
			Instance = new LiveSettingsManager();
		}

		private LiveSettingsManager()
		{
		}
		
		public void Reset()
		{
			// Only the cached copy is deleted; fields already loaded in memory keep their values
			// until the next load.
			uFuga.Storage.persistent.Delete("liveSettings");
		}
		
		private Action _loadedCallback;
		
		public void Preload(Action pCallback)
		{
			// Defaults are set before LoadFromStorage so that stored or fetched settings are read
			// on top of them.
			FacebookConnectReward = new InstallRewardSettings { Coins = 2500 };
			KickbackTimer = 3.5f;

			ShowBannersInBoosterScreen = ShowBannersInPauseScreen = ShowBannersInPostgameScreen = ShowFeaturedOfferInShop = true;
			ShowInterstitialOnPauseGame = ShowInterstitialOnPauseApplication = true;
			
			LoadFromStorage();
			// A build newer than the one that last saved fetched settings forces a fetch, whatever
			// the interval.
			bool newVersionInstalled = new VersionNumber(_lastInstalledVersionString) < BuildVersion.Version;
			
			// Days compare calendar dates, not elapsed hours. With callhome_freq 3 and a last
			// fetch on Monday evening, a Thursday morning launch gives 3 and fetches, while a
			// Wednesday launch gives 2 and skips. An interval of 0 fetches on every Preload.
			if (newVersionInstalled || _daysBetweenUpdates == 0 || (DateTime.Now.Date - DateTimeExtensions.FromUnixTime(_lastUpdatedTimestamp).Date).Days >= _daysBetweenUpdates)
			{
				// Stored so the coroutine can signal completion, both on success and on every
				// failure path.
				_loadedCallback = pCallback;
				LoadFromInternet();
			}
			else if (pCallback != null)
			{
				// No fetch is needed, so the caller continues at once with the stored values.
				pCallback();
			}
		}
		
		/// <summary>
		/// "Are you version <= live version, then im live"
		/// </summary>
		public bool IsLiveVersion
		{
			get
			{
				// True when this build is not newer than the version the server reports as live.
				return BuildVersion.Version <= LatestLiveVersion;
			}
		}
		
		private void LoadFromInternet()
		{
			// The class is not a MonoBehaviour, so it borrows one to host the coroutine.
			uFuga.Instance.StartCoroutine(LoadFromInternet_CR());
		}
		
		private IEnumerator LoadFromInternet_CR()
		{
			WWWForm form = new WWWForm();
			// The device identifier is sent to the server and is also part of the HMAC key, which
			// ties the signature to this device.
			form.AddField("abid", ABTestManager.Instance.DeviceIdentifier);
			form.AddField("s", 1);
			
			WWW www = new WWW("http://settings.example/game2/android-callhome.php", form);
			
			yield return www;
			
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning("LiveSettings error: " + www.error);
				// On a network error the callback still fires so startup is not left waiting;
				// values from storage stay in effect.
				CallLoadedCallback();
				yield break;
			}
			
			if (!string.IsNullOrEmpty(www.text))
			{
				try
				{
					string[] parts = www.text.Split(':');
					// The expected body is a signature, one colon, then Base64 of UTF-8 JSON.
					// Base64 contains no colons, so exactly two parts are required.
					if (parts.Length != 2)
					{
						Debug.LogError("LiveSettings: Unexpected file format - missing separator");
						CallLoadedCallback();
						yield break;
					}
					
					string base64JsonString = parts[1];
					string signature = parts[0];
					
					string hmacSecret = "LIVE_SETTINGS_HMAC_SECRET" + ABTestManager.Instance.DeviceIdentifier;
					
					string hashString = HashUtility.HMACSHA1(base64JsonString, hmacSecret);
					// The signature is an HMAC-SHA1 over the Base64 text itself, computed before
					// decoding, and any mismatch discards the whole response.
					if (hashString != signature)
					{
						Debug.LogError("LiveSettings: Signature check failed");
						CallLoadedCallback();
						yield break;
					}
					
					byte[] jsonBytes = Convert.FromBase64String(base64JsonString);
					string jsonString = Encoding.UTF8.GetString(jsonBytes);
				
					JValue json = JValue.Decode(jsonString);
					if (json != null && json.IsObject)
					{
						// Server JSON passes through the same Serialize as storage, and its
						// _lastUpdated and _lastInstalledVersion entries, if any, are replaced
						// just below.
						Serialize(new SimpleJSerializer(json, SimpleJSerializer.SerializationMode.SerializeFromJSON));
						_lastUpdatedTimestamp = (int)DateTime.Now.ToUnixTime();
						_lastInstalledVersionString = BuildVersion.Version.ToString();
						
						// Saved before SettingsUpdated is raised, so the stored copy already
						// matches what listeners are told about.
						SaveToStorage();
						
						if (SettingsUpdated != null)
						{
							SettingsUpdated();
						}
					}
					else
					{
						Debug.LogWarning("LiveSettings: Server response did not decode to anything useful");
					}
				}
				catch (Exception e)
				{
					Debug.LogWarning("LiveSettings: Couldn't decode server response: " + e.Message);
				}
			}
			else
			{
				Debug.LogWarning("LiveSettings: Did not get a useful response from http://settings.example/game2/android-callhome.php");
			}
			
			CallLoadedCallback();
		}
		
		private void CallLoadedCallback()
		{
			// Cleared after the call so a stored callback fires at most once per fetch.
			if (_loadedCallback != null)
			{
				_loadedCallback();
				_loadedCallback = null;
			}
		}
		
		private void LoadFromStorage()
		{
			string jsonString = uFuga.Storage.persistent.GetString("liveSettings");
			if (!string.IsNullOrEmpty(jsonString))
			{
				JValue json = JValue.Decode(jsonString);
				// Cached data is applied only when it decodes to a JSON object.
				if (json.IsObject)
				{
					Serialize(new SimpleJSerializer(json, SimpleJSerializer.SerializationMode.SerializeFromJSON));
				}
			}
		}
		
		private void SaveToStorage()
		{
			// Writing starts from an empty object, so the stored copy holds exactly the keys
			// Serialize writes.
			SimpleJSerializer s = new SimpleJSerializer(JValue.EmptyObject, SimpleJSerializer.SerializationMode.SerializeToJSON);
			Serialize(s);
			uFuga.Storage.persistent.Set("liveSettings", s.Object.Encode());
		}

		/// <summary>
		/// The serializer's mode decides direction: each call either reads the key into the ref
		/// field or writes the field out under that key. Adding a setting therefore takes one line
		/// here to cover both storage and server.
		/// </summary>
		private void Serialize(SimpleJSerializer s)
		{
			s.Serialize("_lastUpdated", ref _lastUpdatedTimestamp);
			s.Serialize("_lastInstalledVersion", ref _lastInstalledVersionString);
			s.Serialize("ab_cohort", ref ABCohort);
			s.Serialize("fb_hiscore_url", ref FacebookHiscoreCallbackURL);
			s.Serialize("crosspromo_url", ref CrossPromoURL);
			s.Serialize("moregames", ref ShowMoreGamesButton);
			s.Serialize("moregames_url", ref MoreGamesURL);
			s.Serialize("callhome_freq", ref _daysBetweenUpdates);
			s.Serialize<string, int>("shop_prices", ref _shopPriceOverrides);
			s.Serialize<string, int>("iap_values", ref _coinIAPValueOverrides);
			s.Serialize<string, string>("iap_skus", ref _iapSKUOverrides);
			
			// Each nested setting gets its own child object, for example the menu interstitial
			// spot under "ads_menu".
			Interstitials_Menu.Serialize(s.GetChildSerializer("ads_menu"));
			Interstitials_PlayAgain.Serialize(s.GetChildSerializer("ads_pa"));
			Interstitials_PrePostgame.Serialize(s.GetChildSerializer("ads_ppg"));
			FeaturedOffers_Menu.Serialize(s.GetChildSerializer("fo_menu"));
			FeaturedOffers_PlayAgain.Serialize(s.GetChildSerializer("fo_pa"));
			
			s.Serialize("banners_booster", ref ShowBannersInBoosterScreen);
			s.Serialize("banners_pause", ref ShowBannersInPauseScreen);
			s.Serialize("banners_postgame", ref ShowBannersInPostgameScreen);
			s.Serialize("featuredoffer_shop", ref ShowFeaturedOfferInShop);
			s.Serialize("interstitials_pausegame", ref ShowInterstitialOnPauseGame);
			s.Serialize("interstitials_pauseapp", ref ShowInterstitialOnPauseApplication);

			s.Serialize("kickback_timer", ref KickbackTimer);

			InstallReward.Serialize(s.GetChildSerializer("install_reward"));
			FacebookConnectReward.Serialize(s.GetChildSerializer("fbconnect_reward"));
			StarterPack.Serialize(s.GetChildSerializer("starterpack"));
			
			// VersionNumber travels as a string, so it is converted by hand in each direction.
			if (s.Mode == SimpleJSerializer.SerializationMode.SerializeFromJSON)
			{
				string latestVersion = string.Empty;
				s.Serialize("latest_live_version", ref latestVersion);
				LatestLiveVersion = new VersionNumber(latestVersion);
			}
			else if (s.Mode == SimpleJSerializer.SerializationMode.SerializeToJSON)
			{
				string latestVersion = LatestLiveVersion.ToString();
				s.Serialize("latest_live_version", ref latestVersion);
			}
		}
	}
}
