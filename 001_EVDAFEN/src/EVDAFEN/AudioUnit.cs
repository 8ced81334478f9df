namespace EVDAFEN
{
	/// <summary>
	/// One sound that Audio plays.
	/// </summary>
	public class AudioUnit
	{
		private float _pitch = 1f;

		public float Pitch
		{
			get
			{
				return _pitch;
			}
			set
			{
				_pitch = value;
			}
		}
	}
}
