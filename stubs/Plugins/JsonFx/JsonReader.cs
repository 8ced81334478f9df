// Stand-in for JsonFx's JsonReader: parses JSON with System.Text.Json, untyped values as JsonFx gives them.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace JsonFx.Json
{
	public class JsonReader
	{
		private static readonly JsonSerializerOptions _options = CreateOptions();

		/// <summary>
		/// Fills public fields and settable properties by name; an empty text gives the default value.
		/// </summary>
		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return default(T);
			}
			return JsonSerializer.Deserialize<T>(value, _options);
		}

		private static JsonSerializerOptions CreateOptions()
		{
			JsonSerializerOptions options = new JsonSerializerOptions();
			options.IncludeFields = true;
			options.Converters.Add(new UntypedValueConverter());
			// Members of the engine's own base classes (transform, gameObject ...) are not data.
			DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
			resolver.Modifiers.Add(pInfo =>
			{
				for (int i = pInfo.Properties.Count - 1; i >= 0; i--)
				{
					MemberInfo member = pInfo.Properties[i].AttributeProvider as MemberInfo;
					if (member != null && member.DeclaringType.Assembly == typeof(UnityEngine.Object).Assembly
						&& pInfo.Type.Assembly != member.DeclaringType.Assembly)
					{
						pInfo.Properties.RemoveAt(i);
					}
				}
			});
			options.TypeInfoResolver = resolver;
			return options;
		}

		/// <summary>
		/// Turns a value of declared type object into Dictionary&lt;string, object&gt;, object[], string,
		/// double, bool or null.
		/// </summary>
		private class UntypedValueConverter : JsonConverter<object>
		{
			public override object Read(ref Utf8JsonReader pReader, Type pTypeToConvert, JsonSerializerOptions pOptions)
			{
				using (JsonDocument document = JsonDocument.ParseValue(ref pReader))
				{
					return Convert(document.RootElement);
				}
			}

			public override void Write(Utf8JsonWriter pWriter, object pValue, JsonSerializerOptions pOptions)
			{
				throw new NotSupportedException("JsonReader only reads");
			}

			private static object Convert(JsonElement pElement)
			{
				switch (pElement.ValueKind)
				{
					case JsonValueKind.Object:
						Dictionary<string, object> map = new Dictionary<string, object>();
						foreach (JsonProperty property in pElement.EnumerateObject())
						{
							map[property.Name] = Convert(property.Value);
						}
						return map;
					case JsonValueKind.Array:
						List<object> items = new List<object>();
						foreach (JsonElement item in pElement.EnumerateArray())
						{
							items.Add(Convert(item));
						}
						return items.ToArray();
					case JsonValueKind.String:
						return pElement.GetString();
					case JsonValueKind.Number:
						return pElement.GetDouble();
					case JsonValueKind.True:
						return true;
					case JsonValueKind.False:
						return false;
					default:
						return null;
				}
			}
		}
	}
}
