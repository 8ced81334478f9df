// Part of the engine stand-in: a texture whose pixels are held as colours; image bytes are kept, not decoded.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private static uint[] _crcTable;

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

		// The loaded bytes, or the pixels encoded as an RGBA PNG.
		public byte[] EncodeToPNG()
		{
			if (_data != null)
				return (byte[])_data.Clone();
			Color[] pixels = Pixels;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				// PNG rows run top to bottom; the engine's rows run bottom to top.
				for (int y = height - 1; y >= 0; y--)
				{
					zlib.WriteByte(0);
					for (int x = 0; x < width; x++)
					{
						Color c = pixels[y * width + x];
						zlib.Write(new[] { ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a) });
					}
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, width);
			WriteBigEndian(header, 4, height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static byte ToByte(float pValue)
		{
			return (byte)Math.Clamp(Math.Round(pValue * 255f), 0, 255);
		}

		private static int ReadBigEndian(byte[] pData, int pOffset)
		{
			return (pData[pOffset] << 24) | (pData[pOffset + 1] << 16) | (pData[pOffset + 2] << 8) | pData[pOffset + 3];
		}

		private static void WriteBigEndian(byte[] pData, int pOffset, int pValue)
		{
			pData[pOffset] = (byte)(pValue >> 24);
			pData[pOffset + 1] = (byte)(pValue >> 16);
			pData[pOffset + 2] = (byte)(pValue >> 8);
			pData[pOffset + 3] = (byte)pValue;
		}

		private static void WriteChunk(Stream pStream, string pType, byte[] pData)
		{
			byte[] chunk = new byte[pData.Length + 12];
			WriteBigEndian(chunk, 0, pData.Length);
			for (int i = 0; i < 4; i++)
				chunk[4 + i] = (byte)pType[i];
			Array.Copy(pData, 0, chunk, 8, pData.Length);
			WriteBigEndian(chunk, 8 + pData.Length, (int)Crc32(chunk, 4, pData.Length + 4));
			pStream.Write(chunk);
		}

		private static uint Crc32(byte[] pData, int pOffset, int pCount)
		{
			if (_crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				_crcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = pOffset; i < pOffset + pCount; i++)
				crc = _crcTable[(crc ^ pData[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
