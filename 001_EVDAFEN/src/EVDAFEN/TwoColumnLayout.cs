using System.Globalization;
using System.Text;

namespace EVDAFEN
{
	/// <summary>
	/// Builds two texts line by line: localized labels on the left, their values on the right.
	/// </summary>
	public class TwoColumnLayout
	{
		private StringBuilder _left = new StringBuilder();
		private StringBuilder _right = new StringBuilder();

		public string Left
		{
			get { return _left.ToString(); }
		}

		public string Right
		{
			get { return _right.ToString(); }
		}

		/// <summary>
		/// A heading: the label with nothing beside it.
		/// </summary>
		public void Add(string pLabelStringId)
		{
			AddLine(LanguageManager.Instance.GetText(pLabelStringId), string.Empty);
		}

		/// <summary>
		/// Integers get digit grouping and floats one decimal; other values are shown as they are.
		/// </summary>
		public void Add(string pLabelStringId, object pValue)
		{
			string value;
			if (pValue is int)
			{
				value = StringUtility.FormatInteger((int)pValue);
			}
			else if (pValue is float)
			{
				NumberFormatInfo format = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
				format.NumberDecimalSeparator = LanguageManager.Instance.GetText("num_decimal_delimiter");
				value = ((float)pValue).ToString("0.0", format);
			}
			else
			{
				value = pValue == null ? string.Empty : pValue.ToString();
			}
			AddLine(LanguageManager.Instance.GetText(pLabelStringId), value);
		}

		public void AddIfNonZero(string pLabelStringId, int pValue)
		{
			if (pValue != 0)
			{
				Add(pLabelStringId, pValue);
			}
		}

		public void AddBreak()
		{
			AddLine(string.Empty, string.Empty);
		}

		private void AddLine(string pLeft, string pRight)
		{
			_left.Append(pLeft).Append('\n');
			_right.Append(pRight).Append('\n');
		}
	}
}
