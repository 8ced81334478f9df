namespace EVDAFEN
{
	/// <summary>
	/// How the player character is dressed.
	/// </summary>
	public class PlayerCustomizationSettings
	{
		public string SkinId;
		public string HatId;
		public int SkinColorIndex;
		public int ShirtColorIndex;
		public int PantsColorIndex;
	}
}
