using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Fade of a gradient background; BackgroundFade passes its alpha on to it, which goes to the renderer's colour.
	/// </summary>
	public class GradientFade : MonoBehaviour
	{
		private float _alpha = 1f;

		public float Alpha
		{
			get { return _alpha; }
			set
			{
				_alpha = value;
				if (renderer != null)
				{
					Color color = renderer.material.color;
					renderer.material.color = new Color(color.r, color.g, color.b, value);
				}
			}
		}
	}
}
