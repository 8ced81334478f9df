using System;

namespace EVDAFEN
{
	/// <summary>
	/// Identifies this installation for A/B tests and puts it in a test cohort.
	/// </summary>
	public class ABTestManager
	{
		private const string DeviceIdentifierStorageKey = "abDeviceIdentifier";

		private static ABTestManager _instance;

		private string _deviceIdentifier;

		public static ABTestManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new ABTestManager();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Made once per installation and kept in the persistent storage.
		/// </summary>
		public string DeviceIdentifier
		{
			get
			{
				if (_deviceIdentifier == null)
				{
					PersistentStorage storage = uFuga.Storage.persistent;
					if (!storage.Has(DeviceIdentifierStorageKey))
					{
						storage.Set(DeviceIdentifierStorageKey, Guid.NewGuid().ToString("N"));
						storage.Save();
					}
					_deviceIdentifier = storage.GetString(DeviceIdentifierStorageKey);
				}
				return _deviceIdentifier;
			}
		}

		/// <summary>
		/// "A" or "B", the same for an installation every time.
		/// </summary>
		public string CohortKey
		{
			get
			{
				int sum = 0;
				foreach (char c in DeviceIdentifier)
				{
					sum += c;
				}
				return sum % 2 == 0 ? "A" : "B";
			}
		}
	}
}
