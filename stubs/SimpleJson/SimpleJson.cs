// Stand-in for SimpleJson: DeserializeObject into JsonObject and JsonArray, parsed with System.Text.Json.
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.Json;

namespace SimpleJson
{
	/// <summary>
	/// Unlike SimpleJson's JsonObject, which implements IDictionary over a private dictionary, this
	/// stub derives from Dictionary itself.
	/// </summary>
	public class JsonObject : Dictionary<string, object> { }

	public class JsonArray : List<object> { }

	public static class SimpleJson
	{
		// Integers come as long, other numbers as double; bad JSON throws.
		public static object DeserializeObject(string json)
		{
			try {
				using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
			} catch (JsonException) {
				throw new SerializationException("Invalid JSON string");
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				JsonObject o = new JsonObject();
				foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = Convert(p.Value);
				return o;
			case JsonValueKind.Array:
				JsonArray a = new JsonArray();
				foreach (JsonElement x in e.EnumerateArray()) a.Add(Convert(x));
				return a;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}
	}
}
