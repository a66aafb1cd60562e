// Replacement of SimpleJSON (not the library): only the members the game calls, written from its callers.
// Values are kept as text and ToString() writes each one quoted (a JSON null as null); parsing hands on to
// System.Text.Json. A missing key gives a node whose text is null; giving it a value adds it to its object.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text))
				return From(doc.RootElement);
		}

		static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass c = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject()) c[p.Name] = From(p.Value);
					return c;
				case JsonValueKind.Array:
					JSONArray a = new JSONArray();
					foreach (JsonElement i in e.EnumerateArray()) a.items.Add(From(i));
					return a;
				case JsonValueKind.String: return new JSONData(e.GetString());
				case JsonValueKind.Null: return new JSONData(null);
				default: return new JSONData(e.GetRawText());
			}
		}
	}

	public abstract class JSONNode
	{
		/// <summary>
		/// In this stub a node that is not a value reads as null and throws on a write, unlike
		/// SimpleJSON, whose base Value reads an empty string and ignores writes.
		/// </summary>
		public virtual string Value
		{
			get { return null; }
			set { throw new System.InvalidOperationException("not a JSON value"); }
		}

		/// <summary>
		/// A key read on a node that is not an object gives a null-valued JSONData here, which
		/// still equals null, and a write throws; SimpleJSON's base indexer gives null and ignores
		/// the write.
		/// </summary>
		public virtual JSONNode this[string key]
		{
			get { return new JSONData(null); }
			set { throw new System.InvalidOperationException("not a JSON object"); }
		}

		/// <summary>
		/// An index read on a node that is not an array gives a null-valued JSONData here, where
		/// SimpleJSON's base gives null.
		/// </summary>
		public virtual JSONNode this[int index] { get { return new JSONData(null); } }

		public virtual int Count { get { return 0; } }

		protected virtual IEnumerable<JSONNode> Children { get { yield break; } }

		public IEnumerator<JSONNode> GetEnumerator() { return Children.GetEnumerator(); }

		public int AsInt
		{
			get { return (int)AsLong; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}

		public long AsLong
		{
			get
			{
				long l;
				double d;
				if (long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0;
			}
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}

		public JSONArray AsArray { get { return this as JSONArray; } }

		public static implicit operator string(JSONNode node) { return (object)node == null ? null : node.Value; }

		public static implicit operator JSONNode(string s) { return new JSONData(s); }

		// Missing keys and JSON nulls equal null, as the old API's callers expect.
		static bool Nothing(object o) { return o == null || (o is JSONData && ((JSONData)o).Value == null); }

		public static bool operator ==(JSONNode a, object b) { return ReferenceEquals(a, b) || (Nothing(a) && Nothing(b)); }

		public static bool operator !=(JSONNode a, object b) { return !(a == b); }

		public override bool Equals(object obj) { return obj is string ? Value == (string)obj : this == obj; }

		public override int GetHashCode() { return base.GetHashCode(); }

		internal static string Quote(string s)
		{
			if (s == null) return "null";
			StringBuilder sb = new StringBuilder("\"");
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			return sb.Append('"').ToString();
		}
	}

	class JSONData : JSONNode
	{
		string value;
		JSONClass owner;
		string key;

		public JSONData(string value) { this.value = value; }

		// A missing key of owner: it joins owner when it gets a value.
		public JSONData(JSONClass owner, string key) { this.owner = owner; this.key = key; }

		public override string Value
		{
			get { return value; }
			set
			{
				this.value = value;
				if (owner != null) owner[key] = this;
				owner = null;
			}
		}

		public override string ToString() { return Quote(value); }
	}

	public class JSONClass : JSONNode
	{
		readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			get
			{
				JSONNode n;
				return items.TryGetValue(key, out n) ? n : new JSONData(this, key);
			}
			set { items[key] = value; }
		}

		public override int Count { get { return items.Count; } }

		protected override IEnumerable<JSONNode> Children { get { return items.Values; } }

		public override string ToString()
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, JSONNode> p in items) parts.Add(Quote(p.Key) + ":" + p.Value.ToString());
			return "{" + string.Join(",", parts) + "}";
		}
	}

	public class JSONArray : JSONNode
	{
		internal readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index] : new JSONData(null); }
		}

		public override int Count { get { return items.Count; } }

		protected override IEnumerable<JSONNode> Children { get { return items; } }

		public override string ToString() { return "[" + string.Join(",", items) + "]"; }
	}
}
