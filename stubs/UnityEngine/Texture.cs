// Part of the engine stand-in: base of textures; holds size and sampling settings.
namespace UnityEngine
{
	public class Texture : Object
	{
		public Texture()
		{
			filterMode = FilterMode.Bilinear;
		}

		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}
}
