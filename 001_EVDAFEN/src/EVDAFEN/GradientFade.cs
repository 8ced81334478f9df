using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Fade of a gradient background; BackgroundFade passes its alpha on to it.
	/// </summary>
	public class GradientFade : MonoBehaviour
	{
		public float Alpha { get; set; }
	}
}
