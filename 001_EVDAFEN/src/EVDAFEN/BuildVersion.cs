namespace EVDAFEN
{
	/// <summary>
	/// The version of this build.
	/// </summary>
	public static class BuildVersion
	{
		private static readonly VersionNumber _version = new VersionNumber("1.0.0");

		public static VersionNumber Version
		{
			get { return _version; }
		}
	}
}
