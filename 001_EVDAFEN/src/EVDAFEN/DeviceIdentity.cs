namespace EVDAFEN
{
	/// <summary>
	/// Identifiers of the device. Off a phone there is no MAC address, IMEI or Android id to read: they are empty.
	/// </summary>
	public static class DeviceIdentity
	{
		/// <summary>
		/// The installation's identifier, kept in the persistent storage.
		/// </summary>
		public static string UniqueIdentifier
		{
			get { return ABTestManager.Instance.DeviceIdentifier; }
		}

		public static string MACAddress
		{
			get { return string.Empty; }
		}

		public static string IMEI
		{
			get { return string.Empty; }
		}

		public static string AndroidId
		{
			get { return string.Empty; }
		}
	}
}
