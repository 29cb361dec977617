// Stands in for the SimpleJSON library (JSON.Parse / JSONNode): a read-only node over the Boomlagoon.JSON replacement's parser, written from its callers.
using Boomlagoon.JSON;

namespace SimpleJSON
{
	public class JSONNode
	{
		readonly JSONValue value;

		internal JSONNode(JSONValue value) { this.value = value; }

		/// <summary>The member under key, or null when this is no object or has no such key.</summary>
		public JSONNode this[string key]
		{
			get
			{
				JSONValue v = value.Type == JSONValueType.Object ? value.Obj[key] : null;
				return v == null ? null : new JSONNode(v);
			}
		}

		/// <summary>A string as it is, anything else as its JSON text.</summary>
		public string Value { get { return value.Type == JSONValueType.String ? value.Str : value.ToString(); } }

		public static implicit operator string(JSONNode node) { return node == null ? null : node.Value; }
	}

	public static class JSON
	{
		/// <summary>Null when the text is not valid JSON.</summary>
		public static JSONNode Parse(string text)
		{
			JSONValue v = JSONValue.ParseText(text);
			return v == null ? null : new JSONNode(v);
		}
	}
}
