// Stand-in for JSONObject (the free Unity "JSON Object" library by Defective Studios, USEFLOAT build;
// not available here): a JSON tree with parallel list/keys (repeated keys kept in file order), real
// parsing (System.Text.Json's Utf8JsonReader) and printing (the library's compact and tab-indented
// layouts, numbers in invariant culture). Only the members the game calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
	const int MAX_DEPTH = 100;

	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL, BAKED }

	public delegate void FieldNotFound(string name);

	public Type type = Type.NULL;
	public List<JSONObject> list;
	public List<string> keys;
	public string str;
	public float n;
	public bool b;

	// An integer given through Add(int)/AddField(string, int) prints exactly (the library's useInt).
	bool useInt;
	long i;

	public float f { get { return n; } }

	public bool IsString { get { return type == Type.STRING; } }

	public JSONObject(Type t)
	{
		type = t;
		switch (t)
		{
			case Type.ARRAY:
				list = new List<JSONObject>();
				break;
			case Type.OBJECT:
				list = new List<JSONObject>();
				keys = new List<string>();
				break;
		}
	}

	public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
	{
		Parse(str, maxDepth, storeExcessLevels, strict);
	}

	JSONObject() { }

	static JSONObject CreateString(string val)
	{
		return new JSONObject { type = Type.STRING, str = val };
	}

	static JSONObject CreateNumber(float val)
	{
		return new JSONObject { type = Type.NUMBER, n = val };
	}

	static JSONObject CreateInt(long val)
	{
		return new JSONObject { type = Type.NUMBER, n = val, i = val, useInt = true };
	}

	static JSONObject CreateBool(bool val)
	{
		return new JSONObject { type = Type.BOOL, b = val };
	}

	static JSONObject CreateBaked(string val)
	{
		return new JSONObject { type = Type.BAKED, str = val };
	}

	#region parsing

	/// <summary>
	/// MaxDepth 0 takes System.Text.Json's default nesting limit of 64. Deeper text throws a
	/// JsonException, so Parse turns the whole object into NULL with a warning. The library's own
	/// parser has no such cap when maxDepth is left at -2.
	/// </summary>
	static readonly JsonReaderOptions readerOptions = new JsonReaderOptions
	{
		AllowTrailingCommas = true,
		CommentHandling = JsonCommentHandling.Skip,
		MaxDepth = 0
	};

	void Parse(string text, int maxDepth, bool storeExcessLevels, bool strict)
	{
		if (string.IsNullOrEmpty(text)) { type = Type.NULL; return; }
		text = text.Trim(' ', '\r', '\n', '\t', '\uFEFF');
		if (text.Length == 0) { type = Type.NULL; return; }
		if (strict && text[0] != '[' && text[0] != '{')
		{
			type = Type.NULL;
			UnityEngine.Debug.LogWarning("Improper (strict) JSON formatting.  First character must be [ or {");
			return;
		}

		byte[] bytes = Encoding.UTF8.GetBytes(text);
		try
		{
			var reader = new Utf8JsonReader(bytes, readerOptions);
			if (!reader.Read()) { type = Type.NULL; return; }
			ReadValue(ref reader, bytes, this, maxDepth, storeExcessLevels);
		}
		catch (JsonException e)
		{
			type = Type.NULL;
			list = null;
			keys = null;
			UnityEngine.Debug.LogWarning("improper JSON formatting:" + e.Message);
		}
	}

	// Fills target from the token the reader is on. maxDepth works as in the library: -2 (or below)
	// is no limit; a container parsed with maxDepth -1 drops its children (or keeps each one as BAKED
	// text when storeExcessLevels is set).
	static void ReadValue(ref Utf8JsonReader reader, byte[] bytes, JSONObject target, int maxDepth, bool storeExcessLevels)
	{
		switch (reader.TokenType)
		{
			case JsonTokenType.StartObject:
			case JsonTokenType.StartArray:
			{
				bool isObject = reader.TokenType == JsonTokenType.StartObject;
				target.type = isObject ? Type.OBJECT : Type.ARRAY;
				target.list = new List<JSONObject>();
				if (isObject) target.keys = new List<string>();
				JsonTokenType end = isObject ? JsonTokenType.EndObject : JsonTokenType.EndArray;
				while (reader.Read() && reader.TokenType != end)
				{
					string key = null;
					if (isObject)
					{
						key = reader.GetString();
						reader.Read();
					}
					if (maxDepth == -1)
					{
						if (storeExcessLevels)
						{
							int start = (int)reader.TokenStartIndex;
							reader.Skip();
							int stop = (int)reader.BytesConsumed;
							string raw = Encoding.UTF8.GetString(bytes, start, stop - start).Trim();
							if (isObject) target.keys.Add(key);
							target.list.Add(CreateBaked(raw));
						}
						else
						{
							reader.Skip();
						}
						continue;
					}
					var child = new JSONObject();
					ReadValue(ref reader, bytes, child, maxDepth < -1 ? -2 : maxDepth - 1, storeExcessLevels);
					if (isObject) target.keys.Add(key);
					target.list.Add(child);
				}
				break;
			}
			case JsonTokenType.String:
				target.type = Type.STRING;
				target.str = reader.GetString();
				break;
			case JsonTokenType.Number:
				target.type = Type.NUMBER;
				target.n = (float)reader.GetDouble();
				if (reader.TryGetInt64(out long l))
				{
					target.i = l;
					target.useInt = true;
				}
				break;
			case JsonTokenType.True:
			case JsonTokenType.False:
				target.type = Type.BOOL;
				target.b = reader.TokenType == JsonTokenType.True;
				break;
			default:
				target.type = Type.NULL;
				break;
		}
	}

	#endregion

	#region building

	public void Add(float val) { Add(CreateNumber(val)); }
	public void Add(int val) { Add(CreateInt(val)); }
	public void Add(string val) { Add(CreateString(val)); }

	public void Add(JSONObject obj)
	{
		if (obj)
		{
			if (type != Type.ARRAY)
			{
				type = Type.ARRAY;
				if (list == null) list = new List<JSONObject>();
			}
			list.Add(obj);
		}
	}

	public void AddField(string name, bool val) { AddField(name, CreateBool(val)); }
	public void AddField(string name, float val) { AddField(name, CreateNumber(val)); }
	public void AddField(string name, int val) { AddField(name, CreateInt(val)); }
	public void AddField(string name, string val) { AddField(name, CreateString(val)); }

	// Appends; a repeated name is kept as another entry.
	public void AddField(string name, JSONObject obj)
	{
		if (obj)
		{
			if (type != Type.OBJECT)
			{
				if (keys == null) keys = new List<string>();
				if (type == Type.ARRAY)
				{
					for (int k = 0; k < list.Count; k++) keys.Add(k.ToString(CultureInfo.InvariantCulture));
				}
				else if (list == null)
				{
					list = new List<JSONObject>();
				}
				type = Type.OBJECT;
			}
			keys.Add(name);
			list.Add(obj);
		}
	}

	#endregion

	#region reading

	// Leaves field untouched when the name is absent (then calls fail, if given).
	public void GetField(ref float field, string name, FieldNotFound fail = null)
	{
		if (type == Type.OBJECT)
		{
			int index = keys.IndexOf(name);
			if (index >= 0)
			{
				field = list[index].n;
				return;
			}
		}
		if (fail != null) fail.Invoke(name);
	}

	// First entry with that name; null when missing.
	public JSONObject this[string name]
	{
		get
		{
			if (type == Type.OBJECT && keys != null)
			{
				for (int k = 0; k < keys.Count; k++)
				{
					if (keys[k] == name) return list[k];
				}
			}
			return null;
		}
	}

	public JSONObject this[int index]
	{
		get
		{
			if (list != null && index >= 0 && list.Count > index) return list[index];
			return null;
		}
	}

	public static implicit operator bool(JSONObject o)
	{
		return o != null;
	}

	#endregion

	#region printing

	// Freezes the object to its printed text; Print then emits that text as is.
	public void Bake()
	{
		if (type != Type.BAKED)
		{
			str = Print();
			type = Type.BAKED;
		}
	}

	public string Print(bool pretty = false)
	{
		var builder = new StringBuilder();
		Stringify(0, builder, pretty);
		return builder.ToString();
	}

	void Stringify(int depth, StringBuilder builder, bool pretty)
	{
		if (depth++ > MAX_DEPTH)
		{
			UnityEngine.Debug.LogWarning("reached max depth!");
			return;
		}
		switch (type)
		{
			case Type.BAKED:
				builder.Append(str);
				break;
			case Type.STRING:
				AppendQuoted(builder, str);
				break;
			case Type.NUMBER:
				if (useInt) builder.Append(i.ToString(CultureInfo.InvariantCulture));
				else if (float.IsPositiveInfinity(n)) builder.Append("INFINITY");
				else if (float.IsNegativeInfinity(n)) builder.Append("NEGINFINITY");
				else if (float.IsNaN(n)) builder.Append("NaN");
				else builder.Append(n.ToString("R", CultureInfo.InvariantCulture));
				break;
			case Type.OBJECT:
			case Type.ARRAY:
				bool isObject = type == Type.OBJECT;
				builder.Append(isObject ? "{" : "[");
				if (list.Count > 0)
				{
					if (pretty) builder.Append("\n");
					for (int k = 0; k < list.Count; k++)
					{
						if (list[k])
						{
							if (pretty) builder.Append('\t', depth);
							if (isObject)
							{
								AppendQuoted(builder, keys[k]);
								builder.Append(":");
							}
							list[k].Stringify(depth, builder, pretty);
							builder.Append(",");
							if (pretty) builder.Append("\n");
						}
					}
					if (pretty) builder.Length -= 2;
					else builder.Length--;
				}
				if (pretty && list.Count > 0)
				{
					builder.Append("\n");
					builder.Append('\t', depth - 1);
				}
				builder.Append(isObject ? "}" : "]");
				break;
			case Type.BOOL:
				builder.Append(b ? "true" : "false");
				break;
			case Type.NULL:
				builder.Append("null");
				break;
		}
	}

	static void AppendQuoted(StringBuilder builder, string s)
	{
		builder.Append('"').Append(JsonEncodedText.Encode(s ?? "", JavaScriptEncoder.UnsafeRelaxedJsonEscaping).Value).Append('"');
	}

	#endregion
}
