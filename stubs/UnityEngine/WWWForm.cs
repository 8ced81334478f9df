// Part of the engine stand-in: form fields that WWW posts url-encoded.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Unity's WWWForm also has AddBinaryData, headers and data; this stub lacks them.
	/// </summary>
	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

		internal List<KeyValuePair<string, string>> Fields
		{
			get { return _fields; }
		}

		public void AddField(string fieldName, string value)
		{
			_fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
		}
	}
}
