using System.Globalization;
using System.Text;

namespace EVDAFEN
{
	public static class StringUtility
	{
		/// <summary>
		/// Breaks the text at spaces so that no line is longer than the given length, unless a single word is.
		/// Line breaks already in the text are kept.
		/// </summary>
		public static string WordWrap(string pText, int pMaxLineLength)
		{
			StringBuilder result = new StringBuilder();
			string[] lines = pText.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				if (i > 0)
				{
					result.Append('\n');
				}

				int lineLength = 0;
				foreach (string word in lines[i].Split(' '))
				{
					if (word.Length == 0)
					{
						continue;
					}
					if (lineLength > 0 && lineLength + 1 + word.Length > pMaxLineLength)
					{
						result.Append('\n');
						lineLength = 0;
					}
					else if (lineLength > 0)
					{
						result.Append(' ');
						lineLength++;
					}
					result.Append(word);
					lineLength += word.Length;
				}
			}
			return result.ToString();
		}

		/// <summary>
		/// The number with its digits grouped the way the current language's texts say (num_digit_group_delimiter,
		/// num_digit_group_count); commas in groups of three when they do not say.
		/// </summary>
		public static string FormatInteger(this int pValue)
		{
			NumberFormatInfo format = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
			string text;
			int groupCount;
			if (LanguageManager.Instance.TryGetText("num_digit_group_delimiter", out text))
			{
				format.NumberGroupSeparator = text;
			}
			if (LanguageManager.Instance.TryGetText("num_digit_group_count", out text) && int.TryParse(text, out groupCount))
			{
				format.NumberGroupSizes = new int[] { groupCount };
			}
			return pValue.ToString("N0", format);
		}
	}
}
