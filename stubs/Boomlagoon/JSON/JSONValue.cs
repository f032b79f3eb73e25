// Stand-in for the Boomlagoon JSON library: a value of any JSON kind, and arrays of them.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Boomlagoon.JSON
{
	public enum JSONValueType { String, Number, Object, Array, Boolean, Null }

	public class JSONValue
	{
		object value;

		public JSONValueType Type { get; private set; }

		/// <summary>
		/// This constructor is private in this stub, so a value can only come from the implicit
		/// conversions or from Null(); the Boomlagoon class has public constructors.
		/// </summary>
		JSONValue(JSONValueType type, object v) {
			Type = v == null ? JSONValueType.Null : type;
			value = v;
		}

		public string Str {
			get { return value as string; }
			set { Type = value == null ? JSONValueType.Null : JSONValueType.String; this.value = value; }
		}
		/// <summary>
		/// Number, Boolean, Obj and Array have no setters in this stub, while the Boomlagoon class
		/// lets all of them be set; only Str can be assigned here.
		/// </summary>
		public double Number { get { return Type == JSONValueType.Number ? (double)value : 0; } }
		public bool Boolean { get { return Type == JSONValueType.Boolean && (bool)value; } }
		public JSONObject Obj { get { return value as JSONObject; } }
		public JSONArray Array { get { return value as JSONArray; } }

		public static implicit operator JSONValue(string s) { return new JSONValue(JSONValueType.String, s); }
		public static implicit operator JSONValue(double d) { return new JSONValue(JSONValueType.Number, d); }
		public static implicit operator JSONValue(bool b) { return new JSONValue(JSONValueType.Boolean, b); }
		public static implicit operator JSONValue(JSONObject o) { return new JSONValue(JSONValueType.Object, o); }
		public static implicit operator JSONValue(JSONArray a) { return new JSONValue(JSONValueType.Array, a); }
		internal static JSONValue Null() { return new JSONValue(JSONValueType.Null, null); }

		public override string ToString() {
			switch (Type) {
				case JSONValueType.String: return Quote((string)value);
				case JSONValueType.Number:
					double d = (double)value;
					if (d == System.Math.Floor(d) && System.Math.Abs(d) < 1e15) return ((long)d).ToString(CultureInfo.InvariantCulture);
					return d.ToString("R", CultureInfo.InvariantCulture);
				case JSONValueType.Boolean: return (bool)value ? "true" : "false";
				case JSONValueType.Null: return "null";
				default: return value.ToString();
			}
		}

		internal static string Quote(string s) {
			StringBuilder sb = new StringBuilder("\"");
			foreach (char c in s) {
				switch (c) {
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
	}

	public class JSONArray : IEnumerable<JSONValue>
	{
		List<JSONValue> values = new List<JSONValue>();

		public int Length { get { return values.Count; } }
		public JSONValue this[int index] { get { return values[index]; } set { values[index] = value; } }
		public void Add(JSONValue value) { values.Add(value); }
		public void Clear() { values.Clear(); }

		public static JSONArray Parse(string text) { return JSONObject.ParseText(text, '[') as JSONArray; }

		public override string ToString() {
			return "[" + string.Join(",", values.ConvertAll(v => v == null ? "null" : v.ToString())) + "]";
		}

		public IEnumerator<JSONValue> GetEnumerator() { return values.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return values.GetEnumerator(); }
	}
}
