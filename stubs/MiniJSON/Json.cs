// Stand-in for MiniJSON.Json: parses to Dictionary<string, object>/List<object>/string/long/double/bool/null and writes compact JSON, through Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using Newtonsoft.Json;

namespace MiniJSON
{
	public static class Json
	{
		// Bad JSON gives null, as MiniJSON's parser does.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (var reader = new JsonTextReader(new StringReader(json)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					reader.FloatParseHandling = FloatParseHandling.Double;
					if (!reader.Read()) return null;
					return ReadValue(reader);
				}
			}
			catch (JsonReaderException)
			{
				return null;
			}
		}

		static object ReadValue(JsonTextReader reader)
		{
			switch (reader.TokenType)
			{
				case JsonToken.StartObject:
				{
					var table = new Dictionary<string, object>();
					while (reader.Read() && reader.TokenType != JsonToken.EndObject)
					{
						var name = (string)reader.Value;
						if (!reader.Read()) throw new JsonReaderException("unexpected end");
						table[name] = ReadValue(reader);
					}
					return table;
				}
				case JsonToken.StartArray:
				{
					var array = new List<object>();
					while (reader.Read() && reader.TokenType != JsonToken.EndArray) array.Add(ReadValue(reader));
					return array;
				}
				case JsonToken.Integer:
					// An integer too big for long becomes a double here, while MiniJSON's parser
					// gives 0 for it.
					if (reader.Value is BigInteger) return (double)(BigInteger)reader.Value;
					return Convert.ToInt64(reader.Value, CultureInfo.InvariantCulture);
				case JsonToken.Float:
					return Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
				case JsonToken.String:
				case JsonToken.Boolean:
					return reader.Value;
				default:
					return null;
			}
		}

		// MiniJSON's rules: dictionaries as objects, lists as arrays, numbers as numbers, any other object as its ToString().
		public static string Serialize(object obj)
		{
			var text = new StringWriter(CultureInfo.InvariantCulture);
			using (var writer = new JsonTextWriter(text))
			{
				writer.Formatting = Formatting.None;
				WriteValue(writer, obj);
			}
			return text.ToString();
		}

		static void WriteValue(JsonTextWriter writer, object value)
		{
			if (value == null) writer.WriteNull();
			else if (value is string) writer.WriteValue((string)value);
			else if (value is bool) writer.WriteValue((bool)value);
			else if (value is IDictionary)
			{
				var dict = (IDictionary)value;
				writer.WriteStartObject();
				foreach (var key in dict.Keys)
				{
					writer.WritePropertyName(key.ToString());
					WriteValue(writer, dict[key]);
				}
				writer.WriteEndObject();
			}
			else if (value is IList)
			{
				writer.WriteStartArray();
				foreach (var item in (IList)value) WriteValue(writer, item);
				writer.WriteEndArray();
			}
			else if (value is char) writer.WriteValue(new string((char)value, 1));
			else if (value is float) writer.WriteRawValue(((float)value).ToString("R", CultureInfo.InvariantCulture));
			else if (value is int || value is uint || value is long || value is sbyte || value is byte || value is short || value is ushort || value is ulong)
				writer.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture));
			else if (value is double || value is decimal)
				writer.WriteRawValue(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
			else writer.WriteValue(value.ToString());
		}
	}
}
