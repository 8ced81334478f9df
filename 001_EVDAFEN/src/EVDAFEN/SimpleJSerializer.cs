using System;
using System.Collections.Generic;
using System.Globalization;
using EVDAFEN.JSON;

namespace EVDAFEN
{
	/// <summary>
	/// Moves fields to or from a JSON object with one list of calls for both directions: in
	/// SerializeToJSON mode each call writes the field under its key, in SerializeFromJSON mode it
	/// reads the key back into the field, leaving the field as it was when the key is missing or holds
	/// the wrong type. DateTimes travel as Unix time in seconds.
	/// </summary>
	public class SimpleJSerializer
	{
		public enum SerializationMode
		{
			SerializeFromJSON,
			SerializeToJSON
		}

		public SerializationMode Mode { get; private set; }
		public JValue Object { get; private set; }

		public SimpleJSerializer(JValue pObject, SerializationMode pMode)
		{
			Object = pObject ?? JValue.EmptyObject;
			Mode = pMode;
		}

		/// <summary>A serializer for the object under the key: a new one attached when writing, the existing one (or an empty one) when reading.</summary>
		public SimpleJSerializer GetChildSerializer(string pKey)
		{
			if (Mode == SerializationMode.SerializeToJSON)
			{
				JValue child = JValue.EmptyObject;
				Object[pKey] = child;
				return new SimpleJSerializer(child, Mode);
			}
			JValue existing = Object[pKey];
			return new SimpleJSerializer(existing.IsObject ? existing : JValue.EmptyObject, Mode);
		}

		public SimpleJSerializer Serialize(string pKey, ref string pValue)
		{
			object value = pValue;
			Serialize(pKey, typeof(string), ref value);
			pValue = (string)value;
			return this;
		}

		public SimpleJSerializer Serialize(string pKey, ref int pValue)
		{
			object value = pValue;
			Serialize(pKey, typeof(int), ref value);
			pValue = (int)value;
			return this;
		}

		public SimpleJSerializer Serialize(string pKey, ref float pValue)
		{
			object value = pValue;
			Serialize(pKey, typeof(float), ref value);
			pValue = (float)value;
			return this;
		}

		public SimpleJSerializer Serialize(string pKey, ref bool pValue)
		{
			object value = pValue;
			Serialize(pKey, typeof(bool), ref value);
			pValue = (bool)value;
			return this;
		}

		public SimpleJSerializer Serialize(string pKey, ref DateTime pValue)
		{
			if (Mode == SerializationMode.SerializeToJSON)
			{
				Object[pKey] = pValue.ToUnixTime();
			}
			else if (Object[pKey].IsNumber)
			{
				pValue = DateTimeExtensions.FromJsonUnixTime(Object[pKey]);
			}
			return this;
		}

		public SimpleJSerializer Serialize(string pKey, ref List<string> pValue)
		{
			if (Mode == SerializationMode.SerializeToJSON)
			{
				Object[pKey] = pValue == null ? null : JValue.FromEnumerable(pValue);
			}
			else if (Object.ContainsKey(pKey))
			{
				JValue json = Object[pKey];
				if (json.IsNull)
				{
					pValue = null;
				}
				else if (json.IsArray)
				{
					pValue = new List<string>();
					foreach (JValue item in json)
					{
						if (item.IsString)
						{
							pValue.Add((string)item);
						}
					}
				}
			}
			return this;
		}

		/// <summary>A dictionary as a JSON object: keys as text (enum names or invariant numbers), values as string/int/float/double/bool.</summary>
		public SimpleJSerializer Serialize<TKey, TValue>(string pKey, ref Dictionary<TKey, TValue> pValue)
		{
			if (Mode == SerializationMode.SerializeToJSON)
			{
				JValue json = null;
				if (pValue != null)
				{
					json = JValue.EmptyObject;
					foreach (KeyValuePair<TKey, TValue> pair in pValue)
					{
						json[Convert.ToString(pair.Key, CultureInfo.InvariantCulture)] = JValue.FromObject(pair.Value);
					}
				}
				Object[pKey] = json;
			}
			else if (Object.ContainsKey(pKey))
			{
				JValue json = Object[pKey];
				if (json.IsNull)
				{
					pValue = null;
				}
				else if (json.IsObject)
				{
					pValue = new Dictionary<TKey, TValue>();
					foreach (KeyValuePair<string, JValue> pair in json.KeyValuePairs)
					{
						object key;
						object value;
						if (TryParseKey(pair.Key, typeof(TKey), out key) && TryRead(pair.Value, typeof(TValue), out value))
						{
							pValue[(TKey)key] = (TValue)value;
						}
					}
				}
			}
			return this;
		}

		private void Serialize(string pKey, Type pType, ref object pValue)
		{
			if (Mode == SerializationMode.SerializeToJSON)
			{
				Object[pKey] = JValue.FromObject(pValue);
			}
			else if (Object.ContainsKey(pKey))
			{
				object value;
				if (TryRead(Object[pKey], pType, out value))
				{
					pValue = value;
				}
			}
		}

		/// <summary>Reads a value of the given type; false when the JSON holds another type. A JSON null reads as a null string.</summary>
		private static bool TryRead(JValue pJson, Type pType, out object pResult)
		{
			pResult = null;
			if (pType == typeof(string) && (pJson.IsString || pJson.IsNull))
			{
				pResult = (string)pJson;
			}
			else if (pType == typeof(int) && pJson.IsNumber)
			{
				pResult = (int)pJson;
			}
			else if (pType == typeof(float) && pJson.IsNumber)
			{
				pResult = (float)(double)pJson;
			}
			else if (pType == typeof(double) && pJson.IsNumber)
			{
				pResult = (double)pJson;
			}
			else if (pType == typeof(bool) && pJson.IsBool)
			{
				pResult = (bool)pJson;
			}
			else
			{
				return false;
			}
			return true;
		}

		private static bool TryParseKey(string pText, Type pType, out object pKey)
		{
			pKey = null;
			try
			{
				pKey = pType.IsEnum ? Enum.Parse(pType, pText) : Convert.ChangeType(pText, pType, CultureInfo.InvariantCulture);
				return true;
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
			{
				return false;
			}
		}
	}
}
