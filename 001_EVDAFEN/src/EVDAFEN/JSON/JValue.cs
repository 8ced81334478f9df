/*
 * Holds a JSON tree in one class whose _kind field picks which of its fields carries the value,
 * and turns it into text and back. Implicit operators wrap C# strings, numbers and bools, and
 * explicit operators read them back with lenient conversions. Encode hands the tree to the
 * recursive Write, which can indent with tabs. Decode runs a recursive-descent parser whose
 * methods share one position index passed by ref. Any syntax error is thrown as a FormatException
 * and caught only in Decode, which then returns a null value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace EVDAFEN.JSON
{
	/// <summary>
	/// A JSON value: null, bool, number, string, array or object. Object keys keep their insertion order.
	/// Reading a missing key, or any key of a non-object, gives a null value (never a C# null), so lookups
	/// can be chained. Conversions to int/bool/string give the type's default for values that do not fit.
	/// </summary>
	public class JValue
	{
		public enum EncodeMode
		{
			Readable,
			Compact
		}

		private enum Kind
		{
			Null,
			Bool,
			Number,
			String,
			Array,
			Object
		}

		/// <summary>
		/// Nesting limit for Decode: a value inside more than 512 brackets or braces fails the
		/// parse instead of recursing deeper.
		/// </summary>
		private const int MaxDepth = 512;

		private readonly Kind _kind;
		private readonly bool _bool;
		private readonly double _number;
		private readonly string _string;
		private readonly List<JValue> _items;
		private readonly List<string> _keys;
		private readonly Dictionary<string, JValue> _members;

		/// <summary>
		/// Only arrays get _items, and only objects get _keys and _members; the other kinds leave
		/// them null, so every use of them first checks _kind.
		/// </summary>
		private JValue(Kind pKind)
		{
			_kind = pKind;
			if (pKind == Kind.Array)
			{
				_items = new List<JValue>();
			}
			else if (pKind == Kind.Object)
			{
				_keys = new List<string>();
				_members = new Dictionary<string, JValue>();
			}
		}

		private JValue() : this(Kind.Null)
		{
		}

		private JValue(bool pValue) : this(Kind.Bool)
		{
			_bool = pValue;
		}

		private JValue(double pValue) : this(Kind.Number)
		{
			_number = pValue;
		}

		private JValue(string pValue) : this(Kind.String)
		{
			_string = pValue;
		}

		/// <summary>A new empty object on every call.</summary>
		public static JValue EmptyObject
		{
			get { return new JValue(Kind.Object); }
		}

		/// <summary>A new empty array on every call.</summary>
		public static JValue EmptyArray
		{
			get { return new JValue(Kind.Array); }
		}

		public bool IsNull { get { return _kind == Kind.Null; } }
		public bool IsArray { get { return _kind == Kind.Array; } }
		public bool IsObject { get { return _kind == Kind.Object; } }
		internal bool IsBool { get { return _kind == Kind.Bool; } }
		internal bool IsNumber { get { return _kind == Kind.Number; } }
		internal bool IsString { get { return _kind == Kind.String; } }

		public bool BoolValue
		{
			get { return (bool)this; }
		}

		public IEnumerable<KeyValuePair<string, JValue>> KeyValuePairs
		{
			get
			{
				// The check runs when enumeration starts, not at the call; non-objects yield
				// nothing, and objects yield their keys in insertion order.
				if (_kind != Kind.Object)
				{
					yield break;
				}
				foreach (string key in _keys)
				{
					yield return new KeyValuePair<string, JValue>(key, _members[key]);
				}
			}
		}

		public JValue this[string pKey]
		{
			get
			{
				JValue value;
				if (_kind == Kind.Object && pKey != null && _members.TryGetValue(pKey, out value))
				{
					return value;
				}
				// Each miss returns a fresh null value, so v["a"]["b"] on a missing "a" reads as
				// null, but assigning through it throws, since Add needs an object.
				return new JValue();
			}
			set { Add(pKey, value); }
		}

		public bool ContainsKey(string pKey)
		{
			return _kind == Kind.Object && pKey != null && _members.ContainsKey(pKey);
		}

		public void Add(JValue pValue)
		{
			if (_kind != Kind.Array)
			{
				throw new InvalidOperationException("JValue.Add(value) needs an array, not " + _kind);
			}
			// A C# null is stored as a JSON null, so enumerated items are never C# null.
			_items.Add(pValue ?? new JValue());
		}

		/// <summary>Sets a member of an object; an existing key keeps its place and gets the new value.</summary>
		public void Add(string pKey, JValue pValue)
		{
			if (_kind != Kind.Object)
			{
				throw new InvalidOperationException("JValue.Add(key, value) needs an object, not " + _kind);
			}
			if (pKey == null)
			{
				throw new ArgumentNullException("pKey");
			}
			// This keeps _keys free of duplicates, so _keys and _members always hold the same
			// keys.
			if (!_members.ContainsKey(pKey))
			{
				_keys.Add(pKey);
			}
			_members[pKey] = pValue ?? new JValue();
		}

		/// <summary>Array items; nothing for other values.</summary>
		public IEnumerator<JValue> GetEnumerator()
		{
			// Being a public GetEnumerator, this lets foreach run over a JValue even though the
			// class does not implement IEnumerable.
			if (_kind != Kind.Array)
			{
				yield break;
			}
			foreach (JValue item in _items)
			{
				yield return item;
			}
		}

		/// <summary>
		/// Each item goes through FromObject, so {1, 2} gives [1,2], and an item of an unsupported
		/// type throws ArgumentException.
		/// </summary>
		public static JValue FromEnumerable<T>(IEnumerable<T> pItems)
		{
			JValue array = EmptyArray;
			foreach (T item in pItems)
			{
				array.Add(FromObject(item));
			}
			return array;
		}

		/// <summary>Wraps a string, int, float, double, bool or JValue (null gives a null value).</summary>
		internal static JValue FromObject(object pItem)
		{
			if (pItem == null) return new JValue();
			// An existing JValue is returned as the same instance, so both trees then share it.
			if (pItem is JValue) return (JValue)pItem;
			if (pItem is string) return (string)pItem;
			if (pItem is int) return (int)pItem;
			if (pItem is float) return (float)pItem;
			if (pItem is double) return (double)pItem;
			if (pItem is bool) return (bool)pItem;
			throw new ArgumentException("JValue cannot hold a " + pItem.GetType().Name);
		}

		#region Conversions
		public static implicit operator JValue(string pValue)
		{
			return pValue == null ? new JValue() : new JValue(pValue);
		}

		public static implicit operator JValue(int pValue)
		{
			return new JValue((double)pValue);
		}

		public static implicit operator JValue(float pValue)
		{
			// Through the float's shortest text, so 0.1f is stored (and written) as 0.1.
			if (float.IsNaN(pValue) || float.IsInfinity(pValue))
			{
				// NaN and infinities skip the text round trip; Write later outputs them as null.
				return new JValue((double)pValue);
			}
			return new JValue(double.Parse(pValue.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
		}

		public static implicit operator JValue(double pValue)
		{
			return new JValue(pValue);
		}

		public static implicit operator JValue(bool pValue)
		{
			return new JValue(pValue);
		}

		public static explicit operator string(JValue pValue)
		{
			if (pValue == null) return null;
			switch (pValue._kind)
			{
				case Kind.String: return pValue._string;
				// Numbers are formatted through NumberToString, so 3.0 reads back as "3".
				case Kind.Number: return NumberToString(pValue._number);
				case Kind.Bool: return pValue._bool ? "true" : "false";
				case Kind.Null: return null;
				default: return pValue.Encode();
			}
		}

		public static explicit operator double(JValue pValue)
		{
			if (pValue == null) return 0.0;
			switch (pValue._kind)
			{
				case Kind.Number: return pValue._number;
				case Kind.Bool: return pValue._bool ? 1.0 : 0.0;
				case Kind.String:
					double parsed;
					// Strings are parsed with the invariant culture: "1e3" gives 1000, and "abc"
					// gives 0.
					return double.TryParse(pValue._string, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed) ? parsed : 0.0;
				default: return 0.0;
			}
		}

		public static explicit operator int(JValue pValue)
		{
			double number = (double)pValue;
			// NaN is caught first because Math.Min and Math.Max pass it through, and casting NaN
			// to int has no defined result.
			if (double.IsNaN(number)) return 0;
			// The value is clamped, then truncated toward zero: 3e9 gives int.MaxValue, -2.7 gives
			// -2, and an infinity gives the matching bound.
			return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, number));
		}

		public static explicit operator bool(JValue pValue)
		{
			if (pValue == null) return false;
			switch (pValue._kind)
			{
				case Kind.Bool: return pValue._bool;
				case Kind.Number: return pValue._number != 0.0;
				case Kind.String: return string.Equals(pValue._string, "true", StringComparison.OrdinalIgnoreCase);
				default: return false;
			}
		}
		#endregion

		#region Encoding
		public string Encode()
		{
			return Encode(EncodeMode.Compact);
		}

		public string Encode(EncodeMode pMode)
		{
			StringBuilder builder = new StringBuilder();
			Write(builder, pMode == EncodeMode.Readable, 0);
			return builder.ToString();
		}

		public override string ToString()
		{
			return Encode();
		}

		/// <summary>
		/// Write is recursive: in readable mode each element goes on its own line one tab deeper,
		/// and the closing bracket returns to the parent's indent. Empty containers stay [] or {}.
		/// </summary>
		private void Write(StringBuilder pOut, bool pReadable, int pIndent)
		{
			switch (_kind)
			{
				case Kind.Null:
					pOut.Append("null");
					break;
				case Kind.Bool:
					pOut.Append(_bool ? "true" : "false");
					break;
				case Kind.Number:
					// JSON has no NaN or infinity.
					pOut.Append(double.IsNaN(_number) || double.IsInfinity(_number) ? "null" : NumberToString(_number));
					break;
				case Kind.String:
					WriteString(pOut, _string);
					break;
				case Kind.Array:
					pOut.Append('[');
					for (int i = 0; i < _items.Count; i++)
					{
						if (i > 0) pOut.Append(',');
						NewLine(pOut, pReadable, pIndent + 1);
						_items[i].Write(pOut, pReadable, pIndent + 1);
					}
					if (_items.Count > 0) NewLine(pOut, pReadable, pIndent);
					pOut.Append(']');
					break;
				case Kind.Object:
					pOut.Append('{');
					for (int i = 0; i < _keys.Count; i++)
					{
						if (i > 0) pOut.Append(',');
						NewLine(pOut, pReadable, pIndent + 1);
						WriteString(pOut, _keys[i]);
						pOut.Append(pReadable ? ": " : ":");
						_members[_keys[i]].Write(pOut, pReadable, pIndent + 1);
					}
					if (_keys.Count > 0) NewLine(pOut, pReadable, pIndent);
					pOut.Append('}');
					break;
			}
		}

		private static void NewLine(StringBuilder pOut, bool pReadable, int pIndent)
		{
			if (pReadable)
			{
				pOut.Append('\n').Append('\t', pIndent);
			}
		}

		private static string NumberToString(double pNumber)
		{
			// Whole numbers below 1e15 in magnitude go through long to avoid exponent form, so
			// 1e10 is written as 10000000000; the bound also keeps the cast inside the long range.
			if (pNumber == Math.Floor(pNumber) && Math.Abs(pNumber) < 1e15)
			{
				return ((long)pNumber).ToString(CultureInfo.InvariantCulture);
			}
			// Fractions and larger whole numbers use round-trip ("R") formatting, e.g. 0.5 as 0.5
			// and 1e20 as 1E+20, which JSON also accepts.
			return pNumber.ToString("R", CultureInfo.InvariantCulture);
		}

		private static void WriteString(StringBuilder pOut, string pText)
		{
			pOut.Append('"');
			foreach (char c in pText)
			{
				switch (c)
				{
					case '"': pOut.Append("\\\""); break;
					case '\\': pOut.Append("\\\\"); break;
					case '\b': pOut.Append("\\b"); break;
					case '\f': pOut.Append("\\f"); break;
					case '\n': pOut.Append("\\n"); break;
					case '\r': pOut.Append("\\r"); break;
					case '\t': pOut.Append("\\t"); break;
					default:
						if (c < ' ')
						{
							pOut.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						}
						else
						{
							pOut.Append(c);
						}
						break;
				}
			}
			pOut.Append('"');
		}
		#endregion

		#region Decoding
		/// <summary>Parses JSON text; invalid or empty text gives a null value.</summary>
		public static JValue Decode(string pJson)
		{
			if (pJson == null)
			{
				return new JValue();
			}
			try
			{
				int position = 0;
				JValue value = ParseValue(pJson, ref position, 0);
				SkipWhitespace(pJson, ref position);
				// Only whitespace may follow the value: "1 2" gives a null value, and so does the
				// text null, so a failure cannot be told apart from a literal null.
				return position == pJson.Length ? value : new JValue();
			}
			catch (FormatException)
			{
				return new JValue();
			}
		}

		private static JValue ParseValue(string pText, ref int pPos, int pDepth)
		{
			SkipWhitespace(pText, ref pPos);
			// Depth counts opened brackets, so this stops runaway recursion on deeply nested
			// input.
			if (pPos >= pText.Length || pDepth > MaxDepth)
			{
				throw new FormatException();
			}
			char c = pText[pPos];
			if (c == '{') return ParseObject(pText, ref pPos, pDepth + 1);
			if (c == '[') return ParseArray(pText, ref pPos, pDepth + 1);
			if (c == '"') return new JValue(ParseString(pText, ref pPos));
			// A number must start with '-' or a digit, so +1 or .5 fall through and fail.
			if (c == '-' || (c >= '0' && c <= '9')) return new JValue(ParseNumber(pText, ref pPos));
			// ParseWord matches only lowercase words and leaves pPos unchanged on a miss, so the
			// next word can be tried.
			if (ParseWord(pText, ref pPos, "true")) return new JValue(true);
			if (ParseWord(pText, ref pPos, "false")) return new JValue(false);
			if (ParseWord(pText, ref pPos, "null")) return new JValue();
			throw new FormatException();
		}

		private static JValue ParseObject(string pText, ref int pPos, int pDepth)
		{
			JValue result = EmptyObject;
			pPos++;
			SkipWhitespace(pText, ref pPos);
			if (pPos < pText.Length && pText[pPos] == '}')
			{
				pPos++;
				return result;
			}
			while (true)
			{
				SkipWhitespace(pText, ref pPos);
				// Keys must be quoted strings; a trailing comma, as in {"a":1,}, fails here on the
				// '}'.
				if (pPos >= pText.Length || pText[pPos] != '"')
				{
					throw new FormatException();
				}
				string key = ParseString(pText, ref pPos);
				Expect(pText, ref pPos, ':');
				// Repeated keys go through Add: {"a":1,"a":2} gives {"a":2} with "a" kept in its
				// first place.
				result.Add(key, ParseValue(pText, ref pPos, pDepth));
				if (Expect(pText, ref pPos, ',', '}') == '}')
				{
					return result;
				}
			}
		}

		private static JValue ParseArray(string pText, ref int pPos, int pDepth)
		{
			JValue result = EmptyArray;
			pPos++;
			SkipWhitespace(pText, ref pPos);
			if (pPos < pText.Length && pText[pPos] == ']')
			{
				pPos++;
				return result;
			}
			while (true)
			{
				// A trailing comma, as in [1,], makes ParseValue meet ']' and fail.
				result.Add(ParseValue(pText, ref pPos, pDepth));
				if (Expect(pText, ref pPos, ',', ']') == ']')
				{
					return result;
				}
			}
		}

		private static string ParseString(string pText, ref int pPos)
		{
			StringBuilder builder = new StringBuilder();
			// pPos enters on the opening quote and leaves just past the closing one.
			pPos++;
			while (pPos < pText.Length)
			{
				char c = pText[pPos++];
				if (c == '"')
				{
					return builder.ToString();
				}
				// Raw control characters inside a string are invalid JSON; they must be escaped.
				if (c < ' ')
				{
					throw new FormatException();
				}
				if (c != '\\')
				{
					builder.Append(c);
					continue;
				}
				if (pPos >= pText.Length)
				{
					// A backslash at the end of the text falls out of the loop into the throw
					// below.
					break;
				}
				char escape = pText[pPos++];
				switch (escape)
				{
					case '"': builder.Append('"'); break;
					case '\\': builder.Append('\\'); break;
					case '/': builder.Append('/'); break;
					case 'b': builder.Append('\b'); break;
					case 'f': builder.Append('\f'); break;
					case 'n': builder.Append('\n'); break;
					case 'r': builder.Append('\r'); break;
					case 't': builder.Append('\t'); break;
					case 'u':
						int code;
						if (pPos + 4 > pText.Length || !int.TryParse(pText.Substring(pPos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
						{
							throw new FormatException();
						}
						builder.Append((char)code);
						pPos += 4;
						break;
					default:
						throw new FormatException();
				}
			}
			throw new FormatException();
		}

		private static double ParseNumber(string pText, ref int pPos)
		{
			// -?(0|[1-9][0-9]*)(\.[0-9]+)?([eE][+-]?[0-9]+)?
			int start = pPos;
			// Indexing is safe here because ParseValue only calls this on a '-' or a digit; a lone
			// '-' fails at SkipDigits below.
			if (pText[pPos] == '-') pPos++;
			// A leading 0 ends the integer part, so in 01 only 0 is read and the leftover 1 makes
			// the parse fail.
			if (pPos < pText.Length && pText[pPos] == '0')
			{
				pPos++;
			}
			else if (SkipDigits(pText, ref pPos) == 0)
			{
				throw new FormatException();
			}
			if (pPos < pText.Length && pText[pPos] == '.')
			{
				pPos++;
				if (SkipDigits(pText, ref pPos) == 0) throw new FormatException();
			}
			if (pPos < pText.Length && (pText[pPos] == 'e' || pText[pPos] == 'E'))
			{
				pPos++;
				if (pPos < pText.Length && (pText[pPos] == '+' || pText[pPos] == '-')) pPos++;
				if (SkipDigits(pText, ref pPos) == 0) throw new FormatException();
			}
			// The substring already matches the grammar above, so double.Parse only gets valid
			// number text.
			return double.Parse(pText.Substring(start, pPos - start), NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		private static int SkipDigits(string pText, ref int pPos)
		{
			int start = pPos;
			while (pPos < pText.Length && pText[pPos] >= '0' && pText[pPos] <= '9')
			{
				pPos++;
			}
			return pPos - start;
		}

		private static bool ParseWord(string pText, ref int pPos, string pWord)
		{
			if (string.CompareOrdinal(pText, pPos, pWord, 0, pWord.Length) != 0)
			{
				return false;
			}
			pPos += pWord.Length;
			return true;
		}

		/// <summary>Skips whitespace and consumes one of the given characters, which it returns.</summary>
		private static char Expect(string pText, ref int pPos, params char[] pAllowed)
		{
			SkipWhitespace(pText, ref pPos);
			// The end of the text counts as a mismatch, so unclosed containers fail here.
			if (pPos >= pText.Length || Array.IndexOf(pAllowed, pText[pPos]) < 0)
			{
				throw new FormatException();
			}
			return pText[pPos++];
		}

		private static void SkipWhitespace(string pText, ref int pPos)
		{
			// Only the four JSON whitespace characters are skipped; a form feed or a non-breaking
			// space outside a string makes the text invalid.
			while (pPos < pText.Length && (pText[pPos] == ' ' || pText[pPos] == '\t' || pText[pPos] == '\n' || pText[pPos] == '\r'))
			{
				pPos++;
			}
		}
		#endregion
	}
}
