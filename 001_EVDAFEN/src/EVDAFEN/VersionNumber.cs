using System;
using System.Text;

namespace EVDAFEN
{
	/// <summary>
	/// A version such as "1.2.3" or "1.2.3.4" (major.minor.revision.build); missing or unreadable parts count as 0.
	/// </summary>
	public class VersionNumber
	{
		private const int MaxParts = 4;
		private const int PartsWithoutBuild = 3;

		private int[] _parts = new int[MaxParts];
		private int _partCount;

		public VersionNumber(string pVersion)
		{
			// Parts past the fourth are dropped, and a null or empty version gives all zeros.
			string[] parts = string.IsNullOrEmpty(pVersion) ? new string[0] : pVersion.Trim().Split('.');
			_partCount = Math.Min(parts.Length, MaxParts);
			for (int i = 0; i < _partCount; i++)
			{
				// A failed TryParse stores 0, so "1.x.3" reads as 1.0.3.
				int.TryParse(parts[i], out _parts[i]);
			}
		}

		/// <summary>
		/// At least major.minor.revision; the build number too when asked for and given.
		/// </summary>
		public string ToString(bool pIncludeBuild)
		{
			// Without the build, exactly three parts are printed. With it, a fourth is printed
			// only if one was given, so "1.2" prints "1.2.0".
			int count = pIncludeBuild ? Math.Max(_partCount, PartsWithoutBuild) : PartsWithoutBuild;
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < count; i++)
			{
				if (i > 0)
				{
					text.Append('.');
				}
				text.Append(_parts[i]);
			}
			return text.ToString();
		}

		public override string ToString()
		{
			return ToString(true);
		}

		public override bool Equals(object pOther)
		{
			return Compare(this, pOther as VersionNumber) == 0;
		}

		public override int GetHashCode()
		{
			return ((_parts[0] * 397 ^ _parts[1]) * 397 ^ _parts[2]) * 397 ^ _parts[3];
		}

		/// <summary>
		/// Part by part; null is lower than any version.
		/// </summary>
		private static int Compare(VersionNumber a, VersionNumber b)
		{
			// Reference equality comes first, so two nulls compare equal for <= and >=.
			if (ReferenceEquals(a, b))
			{
				return 0;
			}
			if (a == null)
			{
				return -1;
			}
			if (b == null)
			{
				return 1;
			}
			for (int i = 0; i < MaxParts; i++)
			{
				if (a._parts[i] != b._parts[i])
				{
					return a._parts[i].CompareTo(b._parts[i]);
				}
			}
			return 0;
		}

		public static bool operator <(VersionNumber a, VersionNumber b)
		{
			return Compare(a, b) < 0;
		}

		public static bool operator >(VersionNumber a, VersionNumber b)
		{
			return Compare(a, b) > 0;
		}

		public static bool operator <=(VersionNumber a, VersionNumber b)
		{
			return Compare(a, b) <= 0;
		}

		public static bool operator >=(VersionNumber a, VersionNumber b)
		{
			return Compare(a, b) >= 0;
		}
	}
}
