// Stands in for MiniJSON (the small JSON reader/writer for Unity): MiniJSON.Json.Deserialize and
// Json.Serialize, written here as a small recursive-descent parser and writer.
// Deserialize gives Dictionary<string, object> for objects, List<object> for arrays, string, bool, null,
// a boxed int for whole numbers that fit in an int (long, then double, past that) and double for the rest;
// text that is not JSON gives null. Numbers are read and written in the invariant culture.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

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
				Parser l_Parser = new Parser(_Json);
				object l_Value = l_Parser.ParseValue();
				l_Parser.SkipWhite();
				if (!l_Parser.AtEnd)
					return null;
				return l_Value;
			}
			catch (FormatException)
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
			StringBuilder l_Sb = new StringBuilder();
			WriteValue(l_Sb, _Obj, _Pretty, 0);
			return l_Sb.ToString();
		}

		private sealed class Parser
		{
			private readonly string m_Text;
			private int m_Pos;

			public Parser(string _Text)
			{
				m_Text = _Text;
				m_Pos = 0;
			}

			public bool AtEnd
			{
				get { return m_Pos >= m_Text.Length; }
			}

			private static FormatException Bad()
			{
				return new FormatException("not JSON");
			}

			public void SkipWhite()
			{
				while (m_Pos < m_Text.Length && char.IsWhiteSpace(m_Text[m_Pos]))
					m_Pos++;
			}

			private char Peek()
			{
				if (m_Pos >= m_Text.Length)
					throw Bad();
				return m_Text[m_Pos];
			}

			private void Expect(string _Word)
			{
				if (string.CompareOrdinal(m_Text, m_Pos, _Word, 0, _Word.Length) != 0)
					throw Bad();
				m_Pos += _Word.Length;
			}

			public object ParseValue()
			{
				SkipWhite();
				char l_C = Peek();
				switch (l_C)
				{
					case '{': return ParseObject();
					case '[': return ParseArray();
					case '"': return ParseString();
					case 't': Expect("true"); return true;
					case 'f': Expect("false"); return false;
					case 'n': Expect("null"); return null;
				}
				if (l_C == '-' || (l_C >= '0' && l_C <= '9'))
					return ParseNumber();
				throw Bad();
			}

			private Dictionary<string, object> ParseObject()
			{
				Dictionary<string, object> l_Dict = new Dictionary<string, object>();
				m_Pos++; // {
				SkipWhite();
				if (Peek() == '}')
				{
					m_Pos++;
					return l_Dict;
				}
				while (true)
				{
					SkipWhite();
					if (Peek() != '"')
						throw Bad();
					string l_Key = ParseString();
					SkipWhite();
					if (Peek() != ':')
						throw Bad();
					m_Pos++;
					l_Dict[l_Key] = ParseValue();
					SkipWhite();
					char l_C = Peek();
					m_Pos++;
					if (l_C == '}')
						return l_Dict;
					if (l_C != ',')
						throw Bad();
				}
			}

			private List<object> ParseArray()
			{
				List<object> l_List = new List<object>();
				m_Pos++; // [
				SkipWhite();
				if (Peek() == ']')
				{
					m_Pos++;
					return l_List;
				}
				while (true)
				{
					l_List.Add(ParseValue());
					SkipWhite();
					char l_C = Peek();
					m_Pos++;
					if (l_C == ']')
						return l_List;
					if (l_C != ',')
						throw Bad();
				}
			}

			private string ParseString()
			{
				StringBuilder l_Sb = new StringBuilder();
				m_Pos++; // opening quote
				while (true)
				{
					char l_C = Peek();
					m_Pos++;
					if (l_C == '"')
						return l_Sb.ToString();
					if (l_C != '\\')
					{
						l_Sb.Append(l_C);
						continue;
					}
					char l_Esc = Peek();
					m_Pos++;
					switch (l_Esc)
					{
						case '"': l_Sb.Append('"'); break;
						case '\\': l_Sb.Append('\\'); break;
						case '/': l_Sb.Append('/'); break;
						case 'b': l_Sb.Append('\b'); break;
						case 'f': l_Sb.Append('\f'); break;
						case 'n': l_Sb.Append('\n'); break;
						case 'r': l_Sb.Append('\r'); break;
						case 't': l_Sb.Append('\t'); break;
						case 'u':
							if (m_Pos + 4 > m_Text.Length)
								throw Bad();
							int l_Code;
							if (!int.TryParse(m_Text.Substring(m_Pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out l_Code))
								throw Bad();
							l_Sb.Append((char)l_Code);
							m_Pos += 4;
							break;
						default:
							throw Bad();
					}
				}
			}

			private object ParseNumber()
			{
				int l_Start = m_Pos;
				bool l_Whole = true;
				while (m_Pos < m_Text.Length)
				{
					char l_C = m_Text[m_Pos];
					if (l_C == '.' || l_C == 'e' || l_C == 'E')
						l_Whole = false;
					else if (!(l_C == '-' || l_C == '+' || (l_C >= '0' && l_C <= '9')))
						break;
					m_Pos++;
				}
				string l_Num = m_Text.Substring(l_Start, m_Pos - l_Start);
				if (l_Whole)
				{
					long l_Long;
					if (long.TryParse(l_Num, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l_Long))
					{
						if (l_Long >= int.MinValue && l_Long <= int.MaxValue)
							return (int)l_Long;
						return l_Long;
					}
				}
				double l_Double;
				if (!double.TryParse(l_Num, NumberStyles.Float, CultureInfo.InvariantCulture, out l_Double))
					throw Bad();
				return l_Double;
			}
		}

		private static void NewLine(StringBuilder _Sb, bool _Pretty, int _Indent)
		{
			if (!_Pretty)
				return;
			_Sb.Append('\n');
			_Sb.Append(' ', _Indent * 2);
		}

		private static void WriteValue(StringBuilder _Sb, object _Value, bool _Pretty, int _Indent)
		{
			if (_Value == null)
				_Sb.Append("null");
			else if (_Value is string)
				WriteString(_Sb, (string)_Value);
			else if (_Value is char)
				WriteString(_Sb, _Value.ToString());
			else if (_Value is bool)
				_Sb.Append((bool)_Value ? "true" : "false");
			else if (_Value is IDictionary)
				WriteObject(_Sb, (IDictionary)_Value, _Pretty, _Indent);
			else if (_Value is IList)
				WriteArray(_Sb, (IList)_Value, _Pretty, _Indent);
			else if (_Value is float)
				_Sb.Append(((float)_Value).ToString("R", CultureInfo.InvariantCulture));
			else if (_Value is double)
				_Sb.Append(((double)_Value).ToString("R", CultureInfo.InvariantCulture));
			else if (_Value is decimal)
				_Sb.Append(((decimal)_Value).ToString(CultureInfo.InvariantCulture));
			else if (_Value is int || _Value is uint || _Value is long || _Value is ulong
				|| _Value is short || _Value is ushort || _Value is byte || _Value is sbyte)
				_Sb.Append(((IFormattable)_Value).ToString(null, CultureInfo.InvariantCulture));
			else
				WriteString(_Sb, _Value.ToString());
		}

		private static void WriteObject(StringBuilder _Sb, IDictionary _Dict, bool _Pretty, int _Indent)
		{
			_Sb.Append('{');
			bool l_First = true;
			foreach (DictionaryEntry l_Entry in _Dict)
			{
				if (!l_First)
					_Sb.Append(',');
				l_First = false;
				NewLine(_Sb, _Pretty, _Indent + 1);
				WriteString(_Sb, l_Entry.Key.ToString());
				_Sb.Append(_Pretty ? ": " : ":");
				WriteValue(_Sb, l_Entry.Value, _Pretty, _Indent + 1);
			}
			if (!l_First)
				NewLine(_Sb, _Pretty, _Indent);
			_Sb.Append('}');
		}

		private static void WriteArray(StringBuilder _Sb, IList _List, bool _Pretty, int _Indent)
		{
			_Sb.Append('[');
			bool l_First = true;
			foreach (object l_Item in _List)
			{
				if (!l_First)
					_Sb.Append(',');
				l_First = false;
				NewLine(_Sb, _Pretty, _Indent + 1);
				WriteValue(_Sb, l_Item, _Pretty, _Indent + 1);
			}
			if (!l_First)
				NewLine(_Sb, _Pretty, _Indent);
			_Sb.Append(']');
		}

		private static void WriteString(StringBuilder _Sb, string _Text)
		{
			_Sb.Append('"');
			foreach (char l_C in _Text)
			{
				switch (l_C)
				{
					case '"': _Sb.Append("\\\""); break;
					case '\\': _Sb.Append("\\\\"); break;
					case '\b': _Sb.Append("\\b"); break;
					case '\f': _Sb.Append("\\f"); break;
					case '\n': _Sb.Append("\\n"); break;
					case '\r': _Sb.Append("\\r"); break;
					case '\t': _Sb.Append("\\t"); break;
					default:
						if (l_C < ' ')
							_Sb.Append("\\u").Append(((int)l_C).ToString("x4", CultureInfo.InvariantCulture));
						else
							_Sb.Append(l_C);
						break;
				}
			}
			_Sb.Append('"');
		}
	}
}
