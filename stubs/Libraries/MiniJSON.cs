// Replacement of Facebook.MiniJSON (not the library): only Json.Deserialize, which the game calls, written from
// its callers. Gives Dictionary<string, object>, List<object>, long (whole numbers), double, bool, string or null.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return From(doc.RootElement);
		}

		static object From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = From(p.Value);
					return d;
				case JsonValueKind.Array:
					List<object> l = new List<object>();
					foreach (JsonElement i in e.EnumerateArray()) l.Add(From(i));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long n;
					if (e.TryGetInt64(out n)) return n;
					return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
