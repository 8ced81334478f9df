/*
 * Hashes of UTF-8 text: MD5 as bytes or as lower-case hex, and HMAC-SHA1 with a UTF-8 key as
 * lower-case hex.
 */
using System.Security.Cryptography;
using System.Text;

namespace EVDAFEN
{
	public static class HashUtility
	{
		public static string MD5Sum(string pValue)
		{
			return ToHex(MD5SumBytes(pValue));
		}

		public static byte[] MD5SumBytes(string pValue)
		{
			using (MD5 md5 = MD5.Create())
			{
				return md5.ComputeHash(Encoding.UTF8.GetBytes(pValue));
			}
		}

		public static string HMACSHA1(string pValue, string pSecret)
		{
			using (var hmac = new System.Security.Cryptography.HMACSHA1(Encoding.UTF8.GetBytes(pSecret)))
			{
				return ToHex(hmac.ComputeHash(Encoding.UTF8.GetBytes(pValue)));
			}
		}

		private static string ToHex(byte[] pBytes)
		{
			StringBuilder sb = new StringBuilder(pBytes.Length * 2);
			foreach (byte b in pBytes)
			{
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
