// Stand-in for Boomlagoon.JSON (Boomlagoon JSON library): read-only JSON objects, arrays and values over System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Boomlagoon.JSON
{
	public class JSONValue
	{
		internal readonly JsonElement e;

		internal JSONValue(JsonElement e) { this.e = e; }

		public double Number { get { return e.ValueKind == JsonValueKind.Number ? e.GetDouble() : 0; } }
		public JSONObject Obj { get { return e.ValueKind == JsonValueKind.Object ? new JSONObject(e) : null; } }
	}

	public class JSONArray : IEnumerable<JSONValue>
	{
		readonly JsonElement e;

		internal JSONArray(JsonElement e) { this.e = e; }

		public int Length { get { return e.GetArrayLength(); } }
		public JSONValue this[int i] { get { return new JSONValue(e[i]); } }

		public IEnumerator<JSONValue> GetEnumerator() { return e.EnumerateArray().Select(v => new JSONValue(v)).GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		readonly JsonElement e;

		internal JSONObject(JsonElement e) { this.e = e; }

		// The object the text holds, or null if the text is not a JSON object.
		public static JSONObject Parse(string json)
		{
			try
			{
				// In this stub, a null text throws ArgumentNullException from JsonDocument.Parse,
				// because only JsonException is caught. Boomlagoon's Parse instead returns null
				// for a null or empty text.
				using (JsonDocument d = JsonDocument.Parse(json))
					return d.RootElement.ValueKind == JsonValueKind.Object ? new JSONObject(d.RootElement.Clone()) : null;
			}
			catch (JsonException)
			{
				return null;
			}
		}

		// Missing keys read as null, 0, false.
		public JSONValue this[string key] { get { JsonElement v; return e.TryGetProperty(key, out v) ? new JSONValue(v) : null; } }

		public bool ContainsKey(string key) { return this[key] != null; }
		public double GetNumber(string key) { JSONValue v = this[key]; return v == null ? 0 : v.Number; }
		public bool GetBoolean(string key) { JSONValue v = this[key]; return v != null && v.e.ValueKind == JsonValueKind.True; }
		public string GetString(string key) { JSONValue v = this[key]; return v != null && v.e.ValueKind == JsonValueKind.String ? v.e.GetString() : null; }
		public JSONArray GetArray(string key) { JSONValue v = this[key]; return v != null && v.e.ValueKind == JsonValueKind.Array ? new JSONArray(v.e) : null; }

		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
		{
			return e.EnumerateObject().Select(p => new KeyValuePair<string, JSONValue>(p.Name, new JSONValue(p.Value))).GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
