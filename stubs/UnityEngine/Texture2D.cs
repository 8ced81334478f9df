// Part of the engine stand-in: a texture whose pixels are held as colours; image bytes are kept, not decoded.
using System;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private Color[] _pixels;
		// The image bytes last loaded, until pixels are set.
		private byte[] _data;

		// A blank placeholder.
		public Texture2D() : this(8, 8)
		{
		}

		public Texture2D(int pWidth, int pHeight) : this(pWidth, pHeight, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int pWidth, int pHeight, TextureFormat pFormat, bool pMipmap)
		{
			width = pWidth;
			height = pHeight;
			format = pFormat;
		}

		public TextureFormat format { get; private set; }

		// Blank (white) pixels whenever the size has changed.
		private Color[] Pixels
		{
			get
			{
				int count = Math.Max(0, width) * Math.Max(0, height);
				if (_pixels == null || _pixels.Length != count)
				{
					_pixels = new Color[count];
					Array.Fill(_pixels, Color.white);
				}
				return _pixels;
			}
		}

		// Coordinates outside the texture read its nearest edge pixel.
		public Color[] GetPixels(int pX, int pY, int pBlockWidth, int pBlockHeight)
		{
			Color[] pixels = Pixels;
			Color[] result = new Color[Math.Max(0, pBlockWidth) * Math.Max(0, pBlockHeight)];
			if (pixels.Length == 0)
				return result;
			for (int j = 0; j < pBlockHeight; j++)
			{
				int y = Math.Clamp(pY + j, 0, height - 1);
				for (int i = 0; i < pBlockWidth; i++)
					result[j * pBlockWidth + i] = pixels[y * width + Math.Clamp(pX + i, 0, width - 1)];
			}
			return result;
		}

		// Pixels that fall outside the texture are dropped.
		public void SetPixels(int pX, int pY, int pBlockWidth, int pBlockHeight, Color[] pColors)
		{
			Color[] pixels = Pixels;
			for (int j = 0; j < pBlockHeight; j++)
			{
				for (int i = 0; i < pBlockWidth; i++)
				{
					int x = pX + i, y = pY + j, source = j * pBlockWidth + i;
					if (x >= 0 && x < width && y >= 0 && y < height && source < pColors.Length)
						pixels[y * width + x] = pColors[source];
				}
			}
			_data = null;
		}

		public void Apply()
		{
		}

		// Keeps the bytes; a PNG header gives the size, other data keeps the current size.
		public bool LoadImage(byte[] pData)
		{
			if (pData == null || pData.Length == 0)
				return false;
			if (pData.Length >= 24 && pData[0] == 0x89 && pData[1] == (byte)'P' && pData[2] == (byte)'N' && pData[3] == (byte)'G')
			{
				width = ReadBigEndian(pData, 16);
				height = ReadBigEndian(pData, 20);
			}
			_pixels = null;
			_data = (byte[])pData.Clone();
			return true;
		}

		// The image bytes last loaded (pixels set in code are not encoded: nothing is drawn here).
		public byte[] EncodeToPNG()
		{
			return _data != null ? (byte[])_data.Clone() : new byte[0];
		}

		private static int ReadBigEndian(byte[] pData, int pOffset)
		{
			return (pData[pOffset] << 24) | (pData[pOffset + 1] << 16) | (pData[pOffset + 2] << 8) | pData[pOffset + 3];
		}
	}
}
