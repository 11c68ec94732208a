// Stands in for MiniJSON (the small JSON reader/writer for Unity): MiniJSON.Json.Deserialize and
// Json.Serialize, handed on to the framework's System.Text.Json.
// Deserialize gives Dictionary<string, object> for objects, List<object> for arrays, string, bool, null,
// a boxed int for whole numbers that fit in an int (long, then double, past that) and double for the rest;
// text that is not JSON gives null. Numbers are read and written in the invariant culture.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string _Json)
		{
			if (_Json == null)
				return null;
			try
			{
				using (JsonDocument l_Doc = JsonDocument.Parse(_Json))
					return ToObject(l_Doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string Serialize(object _Obj)
		{
			return Serialize(_Obj, false);
		}

		// _Pretty: one member a line, indented by two spaces a level
		public static string Serialize(object _Obj, bool _Pretty)
		{
			JsonWriterOptions l_Options = new JsonWriterOptions();
			l_Options.Indented = _Pretty;
			l_Options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
			MemoryStream l_Stream = new MemoryStream();
			using (Utf8JsonWriter l_Writer = new Utf8JsonWriter(l_Stream, l_Options))
				WriteValue(l_Writer, _Obj);
			return Encoding.UTF8.GetString(l_Stream.ToArray());
		}

		private static object ToObject(JsonElement _Element)
		{
			switch (_Element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> l_Dict = new Dictionary<string, object>();
					foreach (JsonProperty l_Member in _Element.EnumerateObject())
						l_Dict[l_Member.Name] = ToObject(l_Member.Value);
					return l_Dict;
				case JsonValueKind.Array:
					List<object> l_List = new List<object>();
					foreach (JsonElement l_Item in _Element.EnumerateArray())
						l_List.Add(ToObject(l_Item));
					return l_List;
				case JsonValueKind.String:
					return _Element.GetString();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				case JsonValueKind.Number:
					int l_Int;
					long l_Long;
					if (_Element.TryGetInt32(out l_Int))
						return l_Int;
					if (_Element.TryGetInt64(out l_Long))
						return l_Long;
					return _Element.GetDouble();
				default:
					return null;
			}
		}

		private static void WriteValue(Utf8JsonWriter _Writer, object _Value)
		{
			if (_Value == null)
				_Writer.WriteNullValue();
			else if (_Value is string || _Value is char)
				_Writer.WriteStringValue(_Value.ToString());
			else if (_Value is bool)
				_Writer.WriteBooleanValue((bool)_Value);
			else if (_Value is IDictionary)
			{
				_Writer.WriteStartObject();
				foreach (DictionaryEntry l_Entry in (IDictionary)_Value)
				{
					_Writer.WritePropertyName(l_Entry.Key.ToString());
					WriteValue(_Writer, l_Entry.Value);
				}
				_Writer.WriteEndObject();
			}
			else if (_Value is IList)
			{
				_Writer.WriteStartArray();
				foreach (object l_Item in (IList)_Value)
					WriteValue(_Writer, l_Item);
				_Writer.WriteEndArray();
			}
			else if (_Value is float)
				_Writer.WriteNumberValue((float)_Value);
			else if (_Value is double)
				_Writer.WriteNumberValue((double)_Value);
			else if (_Value is decimal)
				_Writer.WriteNumberValue((decimal)_Value);
			else if (_Value is ulong)
				_Writer.WriteNumberValue((ulong)_Value);
			else if (_Value is int || _Value is uint || _Value is long || _Value is short || _Value is ushort
				|| _Value is byte || _Value is sbyte)
				_Writer.WriteNumberValue(Convert.ToInt64(_Value));
			else
				_Writer.WriteStringValue(_Value.ToString());
		}
	}
}
