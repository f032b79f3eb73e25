// Stand-in for the Boomlagoon JSON library: objects, and the parser for JSON text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Boomlagoon.JSON
{
	/// <summary>
	/// Unlike the Boomlagoon class, this stub has no typed getters such as GetString, GetNumber,
	/// GetObject or GetArray, and no Remove or Clear, so code that calls them will not compile
	/// against it; values are read through the indexer, which gives null for a missing key.
	/// </summary>
	public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

		public JSONValue this[string key] {
			get { JSONValue v; values.TryGetValue(key, out v); return v; }
			set { values[key] = value; }
		}
		public void Add(string key, JSONValue value) { values[key] = value; }
		public bool ContainsKey(string key) { return values.ContainsKey(key); }

		public override string ToString() {
			StringBuilder sb = new StringBuilder("{");
			foreach (var pair in values) {
				if (sb.Length > 1) sb.Append(',');
				sb.Append(JSONValue.Quote(pair.Key)).Append(':').Append(pair.Value == null ? "null" : pair.Value.ToString());
			}
			return sb.Append('}').ToString();
		}

		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() { return values.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return values.GetEnumerator(); }

		public static JSONObject Parse(string text) { return ParseText(text, '{') as JSONObject; }

		// Parses text whose top level must open with `open`; bad text is reported and answers null.
		internal static object ParseText(string text, char open) {
			Reader r = new Reader { s = text ?? "" };
			try {
				r.Skip();
				if (r.Peek() != open) throw r.Fail("expected '" + open + "'");
				JSONValue v = r.Value();
				r.Skip();
				if (r.i < r.s.Length) throw r.Fail("unexpected text after the end");
				return open == '{' ? (object)v.Obj : v.Array;
			} catch (FormatException e) {
				JSONLogger.Error("JSON parse error: " + e.Message);
				return null;
			}
		}

		class Reader
		{
			public string s;
			public int i;

			public Exception Fail(string what) { return new FormatException(what + " at " + i); }
			public char Peek() { return i < s.Length ? s[i] : '\0'; }
			public void Skip() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
			void Expect(char c) { Skip(); if (Peek() != c) throw Fail("expected '" + c + "'"); i++; }
			bool Word(string w) { if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false; i += w.Length; return true; }

			public JSONValue Value() {
				Skip();
				char c = Peek();
				if (c == '{') {
					i++;
					JSONObject o = new JSONObject();
					Skip();
					if (Peek() == '}') { i++; return o; }
					do {
						Skip();
						if (Peek() != '"') throw Fail("expected a key");
						string key = Str();
						Expect(':');
						o.Add(key, Value());
						Skip();
					} while (Peek() == ',' && ++i > 0);
					Expect('}');
					return o;
				}
				if (c == '[') {
					i++;
					JSONArray a = new JSONArray();
					Skip();
					if (Peek() == ']') { i++; return a; }
					do { a.Add(Value()); Skip(); } while (Peek() == ',' && ++i > 0);
					Expect(']');
					return a;
				}
				if (c == '"') return Str();
				if (Word("true")) return true;
				if (Word("false")) return false;
				if (Word("null")) return JSONValue.Null();
				int start = i;
				while (i < s.Length && "+-.0123456789eE".IndexOf(s[i]) >= 0) i++;
				double d;
				if (i == start || !double.TryParse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) {
					i = start;
					throw Fail("unexpected character");
				}
				return d;
			}

			string Str() {
				StringBuilder sb = new StringBuilder();
				i++;
				while (true) {
					if (i >= s.Length) throw Fail("unterminated string");
					char c = s[i++];
					if (c == '"') return sb.ToString();
					if (c != '\\') { sb.Append(c); continue; }
					char e = Peek();
					i++;
					switch (e) {
						case '"': case '\\': case '/': sb.Append(e); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'u':
							int u;
							if (i + 4 > s.Length || !int.TryParse(s.Substring(i, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out u)) throw Fail("bad \\u escape");
							sb.Append((char)u);
							i += 4;
							break;
						default: i--; throw Fail("bad escape");
					}
				}
			}
		}
	}
}
