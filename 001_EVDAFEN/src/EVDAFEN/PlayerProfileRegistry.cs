using EVDAFEN.JSON;

namespace EVDAFEN
{
	/// <summary>
	/// Owns the player's profile: loads it from the persistent storage on first use and saves it back there.
	/// </summary>
	public class PlayerProfileRegistry
	{
		private const string ProfileStorageKey = "profile";

		private static PlayerProfileRegistry _instance;

		private PlayerProfile _activeProfile;

		public static PlayerProfileRegistry Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new PlayerProfileRegistry();
				}
				return _instance;
			}
		}

		public PlayerProfile ActiveProfile
		{
			get
			{
				if (_activeProfile == null)
				{
					LoadProfile();
				}
				return _activeProfile;
			}
		}

		public void SaveProfiles()
		{
			PersistentStorage storage = uFuga.Storage.persistent;
			storage.Set(ProfileStorageKey, ActiveProfile.Serialize().Encode());
			storage.Save();
		}

		private void LoadProfile()
		{
			// Set before deserializing, so that anything reaching back for the profile meanwhile finds it.
			_activeProfile = new PlayerProfile();

			// Deserialize also refreshes the session (days played, daily reward); a new profile starts a fresh one.
			JValue json = JValue.Decode(uFuga.Storage.persistent.GetString(ProfileStorageKey));
			if (json.IsObject)
			{
				_activeProfile.Deserialize(json);
			}

			if (!string.IsNullOrEmpty(_activeProfile.DesiredLanguage))
			{
				LanguageManager.Instance.SetPrimaryLanguage(_activeProfile.DesiredLanguage);
			}
		}
	}
}
