// Stand-in for the GameSparks SDK's GSData / GSRequestData (GameSparks.Core; the SDK and its server are
// not available here): a string-keyed bag of JSON values (string, double, bool, null, nested
// Dictionary<string,object> / GSData, List<object>) with its JSON text. Data that comes back from the
// in-process server has gone through JSON, so every number in it is a boxed double, as in the SDK.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameSparks.Core
{
	public class GSData
	{
		protected readonly Dictionary<string, object> _data;

		public GSData() : this(new Dictionary<string, object>())
		{
		}

		public GSData(IDictionary<string, object> data)
		{
			_data = data as Dictionary<string, object> ?? new Dictionary<string, object>(data ?? new Dictionary<string, object>());
		}

		public Dictionary<string, object> BaseData { get { return _data; } }

		public string JSON { get { return GSJson.Serialize(_data); } }

		public bool ContainsKey(string key)
		{
			return _data.ContainsKey(key);
		}

		public string GetString(string key)
		{
			object value;
			return _data.TryGetValue(key, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
		}

		public double? GetNumber(string key)
		{
			object value;
			if (_data.TryGetValue(key, out value) && value != null && !(value is string) && value is IConvertible)
			{
				return Convert.ToDouble(value, CultureInfo.InvariantCulture);
			}
			return null;
		}

		public int? GetInt(string key)
		{
			double? number = GetNumber(key);
			return number.HasValue ? (int?)(int)number.Value : null;
		}

		public long? GetLong(string key)
		{
			double? number = GetNumber(key);
			return number.HasValue ? (long?)(long)number.Value : null;
		}

		public bool? GetBoolean(string key)
		{
			object value;
			return _data.TryGetValue(key, out value) && value is bool ? (bool?)(bool)value : null;
		}

		public GSData GetGSData(string key)
		{
			object value;
			if (_data.TryGetValue(key, out value))
			{
				if (value is GSData) return (GSData)value;
				if (value is IDictionary<string, object>) return new GSData((IDictionary<string, object>)value);
			}
			return null;
		}

		public IList<string> GetStringList(string key)
		{
			object value;
			if (_data.TryGetValue(key, out value) && value is IList)
			{
				var result = new List<string>();
				foreach (object item in (IList)value) result.Add(Convert.ToString(item, CultureInfo.InvariantCulture));
				return result;
			}
			return null;
		}

		public IList<GSData> GetGSDataList(string key)
		{
			object value;
			if (_data.TryGetValue(key, out value) && value is IList)
			{
				var result = new List<GSData>();
				foreach (object item in (IList)value)
				{
					if (item is GSData) result.Add((GSData)item);
					else if (item is IDictionary<string, object>) result.Add(new GSData((IDictionary<string, object>)item));
				}
				return result;
			}
			return null;
		}

		public override string ToString()
		{
			return JSON;
		}
	}

	public class GSRequestData : GSData
	{
		public GSRequestData()
		{
		}

		public GSRequestData AddString(string key, string value)
		{
			_data[key] = value;
			return this;
		}

		public GSRequestData AddNumber(string key, int value)
		{
			_data[key] = (double)value;
			return this;
		}

		public GSRequestData AddNumber(string key, long value)
		{
			_data[key] = (double)value;
			return this;
		}

		public GSRequestData AddBoolean(string key, bool value)
		{
			_data[key] = value;
			return this;
		}
	}

	// JSON text <-> plain values, the way the SDK's wire format carries them.
	internal static class GSJson
	{
		public static string Serialize(object value)
		{
			var builder = new StringBuilder();
			Write(builder, value);
			return builder.ToString();
		}

		static void Write(StringBuilder builder, object value)
		{
			if (value == null) { builder.Append("null"); return; }
			if (value is GSData) value = ((GSData)value).BaseData;
			if (value is string) { WriteString(builder, (string)value); return; }
			if (value is bool) { builder.Append((bool)value ? "true" : "false"); return; }
			if (value is IDictionary<string, object>)
			{
				builder.Append('{');
				bool first = true;
				foreach (var pair in (IDictionary<string, object>)value)
				{
					if (!first) builder.Append(',');
					first = false;
					WriteString(builder, pair.Key);
					builder.Append(':');
					Write(builder, pair.Value);
				}
				builder.Append('}');
				return;
			}
			if (value is IEnumerable)
			{
				builder.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)value)
				{
					if (!first) builder.Append(',');
					first = false;
					Write(builder, item);
				}
				builder.Append(']');
				return;
			}
			if (value is IConvertible && !(value is char))
			{
				double number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				builder.Append(number.ToString("R", CultureInfo.InvariantCulture));
				return;
			}
			WriteString(builder, value.ToString());
		}

		static void WriteString(StringBuilder builder, string s)
		{
			builder.Append('"').Append(JsonEncodedText.Encode(s, JavaScriptEncoder.UnsafeRelaxedJsonEscaping).Value).Append('"');
		}

		public static object Parse(string json)
		{
			if (string.IsNullOrEmpty(json)) return null;
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return FromElement(document.RootElement);
			}
		}

		static object FromElement(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					var dictionary = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject()) dictionary[property.Name] = FromElement(property.Value);
					return dictionary;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement item in element.EnumerateArray()) list.Add(FromElement(item));
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		// A copy of the value as it would arrive over the wire.
		public static Dictionary<string, object> Wire(IDictionary<string, object> data)
		{
			return (Dictionary<string, object>)Parse(Serialize(data));
		}
	}
}
