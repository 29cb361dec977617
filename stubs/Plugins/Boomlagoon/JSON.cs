// Stands in for the Boomlagoon.JSON library (JSONObject / JSONArray / JSONValue): a small JSON object model, parser and writer written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Boomlagoon.JSON
{
	/// <summary>
	/// Keeps each JSON value as one tagged JSONValue, whose Type says which property holds the
	/// data, and the implicit conversions let callers assign plain strings, numbers, bools, objects
	/// and arrays straight into objects and arrays. JSONObject.Parse and JSONArray.Parse both go
	/// through ParseText, where a recursive-descent Parser advances a shared index by ref through
	/// nested objects, arrays, strings, literals and numbers. A malformed text, a read past its end
	/// or trailing non-space characters all come back as null rather than an exception, as does a
	/// valid text of the other kind. JSONObject keeps its pairs in a list searched one by one, so
	/// keys stay in insertion order and a repeated key replaces the earlier value in place.
	/// ToString on any of the three types writes compact JSON with no spaces, re-escaping strings
	/// through Quote.
	/// </summary>
	internal enum JSONValueType { String, Number, Object, Array, Boolean, Null }

	public class JSONValue
	{
		internal JSONValueType Type { get; private set; }
		public string Str { get; private set; }
		public double Number { get; private set; }
		public JSONObject Obj { get; private set; }
		internal JSONArray Array { get; private set; }
		internal bool Boolean { get; private set; }

		internal JSONValue(JSONValueType type) { Type = type; }
		JSONValue(string str) { Type = str == null ? JSONValueType.Null : JSONValueType.String; Str = str; }
		public JSONValue(double number) { Type = JSONValueType.Number; Number = number; }
		JSONValue(bool boolean) { Type = JSONValueType.Boolean; Boolean = boolean; }
		public JSONValue(JSONObject obj) { Type = obj == null ? JSONValueType.Null : JSONValueType.Object; Obj = obj; }
		JSONValue(JSONArray array) { Type = array == null ? JSONValueType.Null : JSONValueType.Array; Array = array; }

		public static implicit operator JSONValue(string str) { return new JSONValue(str); }
		public static implicit operator JSONValue(double number) { return new JSONValue(number); }
		// A float goes in as the decimal it prints as (1.2f is written 1.2); int and long have their own so they never pass through float.
		public static implicit operator JSONValue(float number) { return new JSONValue(double.Parse(number.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)); }
		public static implicit operator JSONValue(int number) { return new JSONValue((double)number); }
		public static implicit operator JSONValue(long number) { return new JSONValue((double)number); }
		public static implicit operator JSONValue(bool boolean) { return new JSONValue(boolean); }
		public static implicit operator JSONValue(JSONObject obj) { return new JSONValue(obj); }
		public static implicit operator JSONValue(JSONArray array) { return new JSONValue(array); }

		public override string ToString()
		{
			switch (Type)
			{
				case JSONValueType.String: return Quote(Str);
				case JSONValueType.Number:
					// Whole numbers are written without exponent so ids and sequences stay readable as integers.
					if (Math.Floor(Number) == Number && Math.Abs(Number) < 1e18) return ((long)Number).ToString(CultureInfo.InvariantCulture);
					return Number.ToString("R", CultureInfo.InvariantCulture);
				case JSONValueType.Object: return Obj.ToString();
				case JSONValueType.Array: return Array.ToString();
				case JSONValueType.Boolean: return Boolean ? "true" : "false";
				default: return "null";
			}
		}

		internal static string Quote(string s)
		{
			StringBuilder sb = new StringBuilder("\"");
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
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

		/// <summary>Parses one JSON text; null when it is not valid JSON.</summary>
		internal static JSONValue ParseText(string text)
		{
			if (text == null) return null;
			try
			{
				Parser p = new Parser(text);
				int i = 0;
				JSONValue v = p.Value(ref i);
				return p.AtEnd(i) ? v : null;
			}
			catch (FormatException) { return null; }
			catch (IndexOutOfRangeException) { return null; }
			catch (ArgumentOutOfRangeException) { return null; }
		}

		class Parser
		{
			readonly string s;
			public Parser(string text) { s = text; }

			void Skip(ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
			public bool AtEnd(int i) { Skip(ref i); return i == s.Length; }

			void Expect(ref int i, char c)
			{
				Skip(ref i);
				if (s[i] != c) throw new FormatException("expected " + c);
				i++;
			}

			public JSONValue Value(ref int i)
			{
				Skip(ref i);
				char c = s[i];
				if (c == '{')
				{
					JSONObject obj = new JSONObject();
					i++; Skip(ref i);
					if (s[i] == '}') { i++; return obj; }
					while (true)
					{
						Skip(ref i);
						if (s[i] != '"') throw new FormatException("key");
						string key = Text(ref i);
						Expect(ref i, ':');
						obj.Add(key, Value(ref i));
						Skip(ref i);
						if (s[i] == ',') { i++; continue; }
						Expect(ref i, '}');
						return obj;
					}
				}
				if (c == '[')
				{
					JSONArray arr = new JSONArray();
					i++; Skip(ref i);
					if (s[i] == ']') { i++; return arr; }
					while (true)
					{
						arr.Add(Value(ref i));
						Skip(ref i);
						if (s[i] == ',') { i++; continue; }
						Expect(ref i, ']');
						return arr;
					}
				}
				if (c == '"') return Text(ref i);
				if (Word(ref i, "true")) return true;
				if (Word(ref i, "false")) return false;
				if (Word(ref i, "null")) return new JSONValue(JSONValueType.Null);
				int start = i;
				while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
				return double.Parse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture);
			}

			bool Word(ref int i, string w)
			{
				if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false;
				i += w.Length;
				return true;
			}

			string Text(ref int i)
			{
				StringBuilder sb = new StringBuilder();
				i++;
				while (s[i] != '"')
				{
					char c = s[i++];
					if (c != '\\') { sb.Append(c); continue; }
					c = s[i++];
					switch (c)
					{
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'u':
							sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
							i += 4;
							break;
						default: sb.Append(c); break;
					}
				}
				i++;
				return sb.ToString();
			}
		}
	}

	public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		readonly List<KeyValuePair<string, JSONValue>> values = new List<KeyValuePair<string, JSONValue>>();

		int IndexOf(string key)
		{
			for (int i = 0; i < values.Count; i++)
				if (values[i].Key == key) return i;
			return -1;
		}

		/// <summary>Adds the pair, or replaces the value of a key already present (keeping its place).</summary>
		public void Add(string key, JSONValue value)
		{
			int i = IndexOf(key);
			if (i >= 0) values[i] = new KeyValuePair<string, JSONValue>(key, value);
			else values.Add(new KeyValuePair<string, JSONValue>(key, value));
		}

		public JSONValue this[string key] { get { int i = IndexOf(key); return i >= 0 ? values[i].Value : null; } }

		public bool ContainsKey(string key) { return IndexOf(key) >= 0; }

		public string GetString(string key) { JSONValue v = this[key]; return v == null ? null : v.Str; }
		public double GetNumber(string key) { JSONValue v = this[key]; return v == null ? 0 : v.Number; }
		public bool GetBoolean(string key) { JSONValue v = this[key]; return v != null && v.Boolean; }
		public JSONObject GetObject(string key) { JSONValue v = this[key]; return v == null ? null : v.Obj; }
		public JSONArray GetArray(string key) { JSONValue v = this[key]; return v == null ? null : v.Array; }

		/// <summary>Null when the text is not a JSON object.</summary>
		public static JSONObject Parse(string text)
		{
			JSONValue v = JSONValue.ParseText(text);
			return v == null ? null : v.Obj;
		}

		// Enumerable so that callers can fill it with a collection initializer.
		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() { return values.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("{");
			for (int i = 0; i < values.Count; i++)
			{
				if (i > 0) sb.Append(',');
				sb.Append(JSONValue.Quote(values[i].Key)).Append(':').Append(values[i].Value == null ? "null" : values[i].Value.ToString());
			}
			return sb.Append('}').ToString();
		}
	}

	public class JSONArray : IEnumerable<JSONValue>
	{
		readonly List<JSONValue> values = new List<JSONValue>();

		public void Add(JSONValue value) { values.Add(value); }
		public JSONValue this[int index] { get { return values[index]; } }
		public int Length { get { return values.Count; } }
		public void Clear() { values.Clear(); }

		/// <summary>Null when the text is not a JSON array.</summary>
		public static JSONArray Parse(string text)
		{
			JSONValue v = JSONValue.ParseText(text);
			return v == null ? null : v.Array;
		}

		public IEnumerator<JSONValue> GetEnumerator() { return values.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("[");
			for (int i = 0; i < values.Count; i++)
			{
				if (i > 0) sb.Append(',');
				sb.Append(values[i] == null ? "null" : values[i].ToString());
			}
			return sb.Append(']').ToString();
		}
	}
}
