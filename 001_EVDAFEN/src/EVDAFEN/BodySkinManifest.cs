using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The renderers whose first materials PlayerSkinManager copies for a body skin ("BodySkins/&lt;SkinId&gt;").
	/// </summary>
	public class BodySkinManifest : ScriptableObject
	{
		public Renderer ColorizedBodySprite;
		public Renderer ColorizedOverlaySprite;
		public Renderer StaticBodySprite;
	}
}
