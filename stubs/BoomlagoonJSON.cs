// Working replacement of the Boomlagoon.JSON library (JSONObject, JSONValue, JSONArray), handing on
// to System.Text.Json. Only the members the project calls. JSONValueType is the project's own enum
// (Assets/Scripts/Boomlagoon/JSON/AS_Define.cs), so this file is compiled with the game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Boomlagoon.JSON
{
	public class JSONValue
	{
		public JSONValueType Type { get; private set; }
		public string Str { get; private set; }
		public double Number { get; private set; }
		public JSONObject Obj { get; private set; }
		public JSONArray Array { get; private set; }
		public bool Boolean { get; private set; }

		private JSONValue(JSONValueType type)
		{
			Type = type;
		}

		internal static JSONValue Null()
		{
			return new JSONValue(JSONValueType.Null);
		}

		public static implicit operator JSONValue(string str)
		{
			return str == null ? Null() : new JSONValue(JSONValueType.String) { Str = str };
		}

		public static implicit operator JSONValue(double number)
		{
			return new JSONValue(JSONValueType.Number) { Number = number };
		}

		public static implicit operator JSONValue(bool boolean)
		{
			return new JSONValue(JSONValueType.Boolean) { Boolean = boolean };
		}

		public static implicit operator JSONValue(JSONObject obj)
		{
			return obj == null ? Null() : new JSONValue(JSONValueType.Object) { Obj = obj };
		}

		public static implicit operator JSONValue(JSONArray array)
		{
			return array == null ? Null() : new JSONValue(JSONValueType.Array) { Array = array };
		}

		internal static JSONValue FromElement(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					return JSONObject.FromElement(element);
				case JsonValueKind.Array:
					JSONArray array = new JSONArray();
					foreach (JsonElement item in element.EnumerateArray())
						array.Add(FromElement(item));
					return array;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return Null();
			}
		}

		internal void Write(Utf8JsonWriter writer)
		{
			switch (Type)
			{
				case JSONValueType.String:
					writer.WriteStringValue(Str);
					break;
				case JSONValueType.Number:
					if (double.IsNaN(Number) || double.IsInfinity(Number))
						writer.WriteNumberValue(0);
					else if (Number == Math.Floor(Number) && Math.Abs(Number) < 1e17)
						writer.WriteRawValue(((decimal)Number).ToString(CultureInfo.InvariantCulture));
					else
						writer.WriteNumberValue(Number);
					break;
				case JSONValueType.Object:
					Obj.Write(writer);
					break;
				case JSONValueType.Array:
					writer.WriteStartArray();
					foreach (JSONValue item in Array)
						(item ?? Null()).Write(writer);
					writer.WriteEndArray();
					break;
				case JSONValueType.Boolean:
					writer.WriteBooleanValue(Boolean);
					break;
				default:
					writer.WriteNullValue();
					break;
			}
		}
	}

	public class JSONArray : IEnumerable<JSONValue>
	{
		private readonly List<JSONValue> values = new List<JSONValue>();

		public JSONValue this[int index]
		{
			get { return values[index]; }
		}

		public int Length
		{
			get { return values.Count; }
		}

		public void Add(JSONValue value)
		{
			values.Add(value);
		}

		public IEnumerator<JSONValue> GetEnumerator()
		{
			return values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		// Keys keep document (insertion) order.
		private readonly List<KeyValuePair<string, JSONValue>> pairs = new List<KeyValuePair<string, JSONValue>>();

		private static readonly JsonDocumentOptions readOptions = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip,
		};

		/// <summary>
		/// This stub's indexer is set-only; the library's indexer also has a getter that returns
		/// the value for the key.
		/// </summary>
		public JSONValue this[string key]
		{
			set
			{
				int index = IndexOf(key);
				if (index >= 0)
					pairs[index] = new KeyValuePair<string, JSONValue>(key, value);
				else
					pairs.Add(new KeyValuePair<string, JSONValue>(key, value));
			}
		}

		public void Add(string key, JSONValue value)
		{
			this[key] = value;
		}

		public bool ContainsKey(string key)
		{
			return IndexOf(key) >= 0;
		}

		public JSONValue GetValue(string key)
		{
			int index = IndexOf(key);
			return index >= 0 ? pairs[index].Value : null;
		}

		public double GetNumber(string key)
		{
			JSONValue value = GetValue(key);
			return value != null ? value.Number : 0;
		}

		private int IndexOf(string key)
		{
			for (int i = 0; i < pairs.Count; i++)
			{
				if (pairs[i].Key == key)
					return i;
			}
			return -1;
		}

		/// <summary>The object in the text, or null when the text is empty, not JSON or not an object.</summary>
		public static JSONObject Parse(string jsonString)
		{
			if (string.IsNullOrEmpty(jsonString))
				return null;
			try
			{
				using (JsonDocument document = JsonDocument.Parse(jsonString.Trim('\uFEFF', ' ', '\t', '\r', '\n', '\0'), readOptions))
				{
					if (document.RootElement.ValueKind != JsonValueKind.Object)
						return null;
					return FromElement(document.RootElement);
				}
			}
			catch (Exception e) when (e is JsonException || e is InvalidOperationException)
			{
				return null;
			}
		}

		internal static JSONObject FromElement(JsonElement element)
		{
			JSONObject obj = new JSONObject();
			foreach (JsonProperty property in element.EnumerateObject())
				obj[property.Name] = JSONValue.FromElement(property.Value);
			return obj;
		}

		internal void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartObject();
			foreach (KeyValuePair<string, JSONValue> pair in pairs)
			{
				writer.WritePropertyName(pair.Key);
				(pair.Value ?? JSONValue.Null()).Write(writer);
			}
			writer.WriteEndObject();
		}

		private string Write(bool indented)
		{
			JsonWriterOptions options = new JsonWriterOptions
			{
				Indented = indented,
				IndentCharacter = '\t',
				IndentSize = 1,
				Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
				SkipValidation = true,
			};
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
					Write(writer);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public string ToTabString()
		{
			return Write(true);
		}

		public override string ToString()
		{
			return Write(false);
		}

		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
		{
			return pairs.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
