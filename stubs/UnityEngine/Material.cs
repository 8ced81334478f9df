// Part of the engine stand-in: a material holds its colour, texture placement, render queue and named textures.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		// Replaced, never changed in place, so a shallow copy of this material cannot change the original.
		private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

		public Material()
		{
			color = Color.white;
			mainTextureScale = Vector2.one;
			renderQueue = 2000;
		}

		internal Material(Material pSource)
		{
			name = pSource.name;
			color = pSource.color;
			mainTextureOffset = pSource.mainTextureOffset;
			mainTextureScale = pSource.mainTextureScale;
			renderQueue = pSource.renderQueue;
			_textures = pSource._textures;
		}

		public Color color { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; }
		public int renderQueue { get; set; }

		public void SetTexture(string pPropertyName, Texture pTexture)
		{
			Dictionary<string, Texture> textures = new Dictionary<string, Texture>(_textures);
			textures[pPropertyName] = pTexture;
			_textures = textures;
		}

		public bool HasProperty(string pPropertyName)
		{
			return pPropertyName == "_Color" || _textures.ContainsKey(pPropertyName);
		}
	}
}
