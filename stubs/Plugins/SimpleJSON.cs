// Stand-in for the SimpleJSON library: reads JSON text (through System.Text.Json) into nodes read by key.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		public string Value = "";

		public virtual JSONNode this[string key]
		{
			get { return new JSONNode(); }
		}

		public JSONClass AsObject { get { return this as JSONClass; } }

		public int AsInt
		{
			get { int value; int.TryParse(Value, NumberStyles.Any, CultureInfo.InvariantCulture, out value); return value; }
		}

		public override string ToString()
		{
			return Value;
		}

		public static JSONNode Parse(string text)
		{
			using (JsonDocument document = JsonDocument.Parse(text))
				return From(document.RootElement);
		}

		static JSONNode From(JsonElement element)
		{
			if (element.ValueKind == JsonValueKind.Object)
			{
				JSONClass node = new JSONClass();
				foreach (JsonProperty property in element.EnumerateObject())
					node.Items[property.Name] = From(property.Value);
				return node;
			}
			return new JSONNode { Value = element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText() };
		}
	}

	public class JSONClass : JSONNode
	{
		internal readonly Dictionary<string, JSONNode> Items = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			// A missing key gives an empty node that is not null, whereas the real library's
			// placeholder compares equal to null.
			get { JSONNode node; return Items.TryGetValue(key, out node) ? node : new JSONNode(); }
		}
	}
}
