using System;
using System.Collections;
using System.Collections.Generic;

namespace Discord
{
	#region Data classes
	/// <summary>
	/// The base class, based on SimpleJSON sources
	/// </summary>
	public abstract class Data
	{
		protected DataType m_Type;
		protected Data() { }

		public virtual string ToJsonString() { return string.Empty; }

		/// <summary>
		/// The method of extracting the complex Data from Json-string
		/// </summary>
		/// <param name="aJSON">Json-string</param>
		/// <returns>Complex dat</returns>
		public static Data GetFromJsonString(string aJSON)
		{
			// Single-pass tokenizer: containers are pushed on the stack, scalars accumulate in
			// Token until ',' or a closing bracket ends them. The returned value is the last
			// context, which for well-formed input is the outermost container.
			var stack = new Stack<Data>();
			Data ctx = null;
			int i = 0;
			string Token = string.Empty;
			string TokenName = string.Empty;
			bool QuoteMode = false;
			for (; i < aJSON.Length; i++)
			{
				switch (aJSON[i])
				{
				case '{':
					if (QuoteMode)
					{
						Token += aJSON[i];
						break;
					}
					stack.Push(new DataTable());
					if (ctx != null)
					{
						TokenName = TokenName.Trim();
						// Array members are added without a name; a table member with no pending
						// name is dropped.
						if (ctx is DataArray)
							ctx.Add(stack.Peek());
						else if (TokenName != string.Empty)
							ctx.Add(TokenName, stack.Peek());
					}
					TokenName = string.Empty;
					Token = string.Empty;
					ctx = stack.Peek();
					break;

				case '[':
					if (QuoteMode)
					{
						Token += aJSON[i];
						break;
					}
					stack.Push(new DataArray());
					if (ctx != null)
					{
						TokenName = TokenName.Trim();
						if (ctx is DataArray)
							ctx.Add(stack.Peek());
						else if (TokenName != string.Empty)
							ctx.Add(TokenName, stack.Peek());
					}
					TokenName = string.Empty;
					Token = string.Empty;
					ctx = stack.Peek();
					break;

				case '}':
				case ']':
					if (QuoteMode)
					{
						Token += aJSON[i];
						break;
					}
					// Throws only on excess closers; missing closers are not detected and the
					// partly built tree is returned.
					if (stack.Count == 0)
						throw new Exception("JSON Parse: Too many closing brackets");

					stack.Pop();
					if (Token != string.Empty)
					{
						TokenName = TokenName.Trim();
						Data data = null;
						// Scalar typing: quoted text becomes a string, true and false a bool, text
						// with '.' a float (read with '.' as the separator on any locale), anything
						// else an int. Failed parses give 0, so null becomes DataInt 0. Example: 3.5
						// gives DataFloat 3.5, 7 gives DataInt 7, true gives DataBool true.
						if (Token[0] == '\"' && Token[Token.Length - 1] == '\"')
							data = new DataString(Token.Substring(1, Token.Length - 2));
						else if (Token == "true" || Token == "false")
							data = new DataBool(Token);
						else if (Token.Contains("."))
						{
							float f = 0;
							float.TryParse(Token, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f);
							data = new DataFloat(f);
						}
						else
						{
							int res = 0;
							int.TryParse(Token, out res);
							data = new DataInt(res);
						}
						if (ctx is DataArray)
							ctx.Add(data);
						else if (TokenName != string.Empty)
							ctx.Add(TokenName, data);
					}
					TokenName = string.Empty;
					Token = string.Empty;
					if (stack.Count > 0)
						ctx = stack.Peek();
					break;

				case ':':
					if (QuoteMode)
					{
						Token += aJSON[i];
						break;
					}
					// The pending token is taken as a key with its first and last characters
					// stripped, which assumes it was quoted.
					TokenName = Token.Substring(1, Token.Length - 2);
					Token = string.Empty;
					break;

				case '\"':
					// A quote toggles string mode and is kept in the token, so values are
					// recognized as strings by their surrounding quotes.
					QuoteMode ^= true;
					Token += aJSON[i];
					break;

				case ',':
					if (QuoteMode)
					{
						Token += aJSON[i];
						break;
					}
					if (Token != string.Empty)
					{
						Data data = null;
						if (Token[0] == '\"' && Token[Token.Length - 1] == '\"')
							data = new DataString(Token.Substring(1, Token.Length - 2));
						else if (Token == "true" || Token == "false")
							data = new DataBool(Token);
						else if (Token.Contains("."))
						{
							float f = 0;
							float.TryParse(Token, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f);
							data = new DataFloat(f);
						}
						else
						{
							int res = 0;
							int.TryParse(Token, out res);
							data = new DataInt(res);
						}
						if (ctx is DataArray)
							ctx.Add(data);
						else if (TokenName != string.Empty)
							ctx.Add(TokenName, data);
					}
					TokenName = string.Empty;
					Token = string.Empty;
					break;
				// Line breaks are dropped even inside strings; only escaped \n survives.
				case '\r':
				case '\n':
					break;

				// Whitespace outside quotes is skipped, so unquoted tokens never contain spaces.
				case ' ':
				case '\t':
					if (QuoteMode)
						Token += aJSON[i];
					break;

				// Skips the next character. Outside quotes the escaped character is discarded.
				case '\\':
					++i;
					if (QuoteMode)
					{
						char C = aJSON[i];
						switch (C)
						{
						case 't':
							Token += '\t';
							break;
						case 'r':
							Token += '\r';
							break;
						case 'n':
							Token += '\n';
							break;
						case 'b':
							Token += '\b';
							break;
						case 'f':
							Token += '\f';
							break;
						case 'u':
							{
								// Reads exactly four hex digits; fewer left in the input makes
								// Substring throw.
								string s = aJSON.Substring(i + 1, 4);
								Token += (char)int.Parse(s,
									System.Globalization.NumberStyles.AllowHexSpecifier);
								i += 4;
								break;
							}
						default:
							Token += C;
							break;
						}
					}
					break;

				default:
					Token += aJSON[i];
					break;
				}
			}
			// An odd number of unescaped quotes is the only error checked at the end.
			if (QuoteMode)
			{
				throw new Exception("JSON Parse: Quotation marks seems to be messed up.");
			}
			return ctx;
		}
		public override string ToString() { return ToJsonString(); }
		/// <summary>
		/// Escapes a string
		/// </summary>
		/// <param name="aText">Data str value</param>
		/// <returns>Prepared sting for basic Json serialization</returns>
		internal static string Escape(string aText)
		{
			string result = string.Empty;
			char c;
			for (int i = 0; i < aText.Length; i++)
			{
				c = aText[i];
				switch (c)
				{
				case '\\': result += "\\\\"; break;
				case '\"': result += "\\\""; break;
				case '\n': result += "\\n"; break;
				case '\r': result += "\\r"; break;
				case '\t': result += "\\t"; break;
				case '\b': result += "\\b"; break;
				case '\f': result += "\\f"; break;
				default: result += c; break;
				}
			}
			return result;
		}

		#region MakeData
		/// <summary>
		/// Simplified method to make Data by object
		/// </summary>
		/// <param name="obj">With attribute DataSerializableFieldAttribute or type from list(bool, int, float, string)</param>
		/// <returns>The Data object</returns>
		public static Data MakeDataFromObject(object obj)
		{
			if (obj == null)
				return null;
			Type type = obj.GetType();
			Data result = null;
			if (type == typeof(bool))
			{
				result = new DataBool((bool)obj);
			}
			else if (type == typeof(int))
			{
				result = new DataInt((int)obj);
			}
			else if (type == typeof(float))
			{
				result = new DataFloat((float)obj);
			}
			else if (type == typeof(string))
			{
				result = new DataString(obj as string);
			}
			else if (type.IsEnum)
			{
				result = new DataString(Enum.GetName(type, obj));
			}
			else if (obj is Data)
			{
				// Existing Data values are cloned, so the result never shares nodes with the
				// input.
				result = (obj as Data).Clone();
			}
			else if (obj is IEnumerable)
			{
				var enumObj = obj as IEnumerable;

				// Dictionaries are checked before other enumerables, because they are enumerable
				// too. Keys are turned into strings with ToString.
				if (obj is IDictionary)
				{
					var dictObj = obj as IDictionary;
					result = new DataTable();
					foreach (object entry in dictObj)
					{
						var entryData = MakeDataFromObject(entry.GetType().GetProperty("Value").GetValue(entry, null));
						if (entryData != null)
						{
							var keyProp = entry.GetType().GetProperty("Key");
							var key = keyProp.GetValue(entry, null);
							(result as DataTable).Add(key.ToString(), entryData);
						}
					}
				}
				else if (enumObj != null)
				{
					result = new DataArray();
					foreach (var element in enumObj)
					{
						var elemData = MakeDataFromObject(element);
						if (elemData != null)
							(result as DataArray).Add(elemData);
					}
				}
			}
			else
			{
				// Only classes marked DataSerializableClass are converted; any other type yields
				// null. The fields are those MakeObjectFromData reads, inherited ones included.
				var attributes = type.GetCustomAttributes(typeof(DataSerializableClassAttribute), true);
				if (attributes.Length > 0)
				{
					result = new DataTable();
					var flags = System.Reflection.BindingFlags.NonPublic |
						System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance;
					var fields = type.GetFields(flags);
					foreach (var field in fields)
					{
						var fieldAttr = field.GetCustomAttributes(typeof(DataSerializableFieldAttribute), true);
						if (fieldAttr.Length > 0)
						{
							var val = field.GetValue(obj);
							// The field name is used when the attribute gives no name, as
							// MakeObjectFromData reads it.
							result.Add((fieldAttr[0] as DataSerializableFieldAttribute).Name ?? field.Name, MakeDataFromObject(val));
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Make object by type and data
		/// </summary>
		/// <param name="t">The type with attribute DataSerializableClass</param>
		/// <param name="data">Some data which have correspond()</param>
		/// <returns>Null or object</returns>
		public static object MakeObjectFromData(Type t, Data data)
		{
			object obj = null;
			if (t == data.GetType())
			{
				return data.Clone();
			}
			var dataType = data.GetDataType();
			if (dataType == DataType.Bool || dataType == DataType.Float || dataType == DataType.String)
			{
				if (t == data.Value.GetType())
					obj = data.Value;
				else if (t.IsEnum)
					obj = Enum.Parse(t, data.Value as string);
			}
			else if (dataType == DataType.Int)
			{
				// For float targets the int is converted, so the caller gets a float; an enum
				// target takes the int as its value.
				if (t == typeof(int) || t == typeof(float))
					obj = Convert.ChangeType(data.Value, t);
				else if (t.IsEnum)
					obj = Enum.ToObject(t, data.Value);
			}
			else if (dataType == DataType.Array)
			{
				if (t.GetInterface(typeof(IList).Name) != null)
				{
					obj = Activator.CreateInstance(t);
					foreach (Data d in data.AsArray)
						(obj as IList).Add(MakeObjectFromData(t.GetProperty("Item").PropertyType, d));
				}
			}
			else if (dataType == DataType.Table)
			{
				if (t.GetInterface(typeof(IDictionary).Name) != null)
				{
					obj = Activator.CreateInstance(t);
					foreach (KeyValuePair<string, Data> d in data.AsTable)
					{
						var elem = MakeObjectFromData(t.GetProperty("Item").PropertyType, d.Value);
						(obj as IDictionary).Add(d.Key, elem);
					}
				}
				else
				{
					var attributes = t.GetCustomAttributes(typeof(DataSerializableClassAttribute), true);
					if (attributes.Length <= 0)
						return obj;
					obj = Activator.CreateInstance(t);
					var flags = System.Reflection.BindingFlags.NonPublic |
						System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance;
					var fields = t.GetFields(flags);
					foreach (var field in fields)
					{
						var attrsField = field.GetCustomAttributes(typeof(DataSerializableFieldAttribute), true);
						if (attrsField.Length <= 0)
							continue;
						string fieldName = (attrsField[0] as DataSerializableFieldAttribute).Name;
						// The field name is used when the attribute gives no name; missing keys
						// leave the field at its default.
						if (fieldName == null)
							fieldName = field.Name;
						if (!data.Contains(fieldName))
							continue;
						field.SetValue(obj, MakeObjectFromData(field.FieldType, data[fieldName]));
					}
				}
			}
			return obj;
		}

		public static T MakeObjectFromData<T>(Data data)
		{
			// The cast throws for value types when the conversion yields null.
			return (T)MakeObjectFromData(typeof(T), data);
		}
		#endregion
		/// <summary>
		/// Both get and set operations are applicable for specific DataTypes
		/// Value for array is not affected
		/// </summary>
		public virtual object Value
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Operation for DataType.Array and DataType.Table. Data table stores Datas by sequental index aIndex
		/// </summary>
		public virtual Data this[int aIndex]
		{
			get { return null; }
			set { }
		}
		/// <summary>
		/// Operation for DataType.Array and DataType.Table. Data table stores Datas by sequental index aIndex
		/// </summary>
		public virtual Data this[string aKey]
		{
			get { return null; }
			set { }
		}
		/// <summary>
		/// Specific add operation for Data of value type
		/// </summary>
		/// <param name="aKey">Key of the Data</param>
		/// <param name="aItem">Not complex Data value</param>
		public virtual void Add(string aKey, Data aItem)
		{ }
		/// <summary>
		/// Add Data of value type
		/// </summary>
		/// <param name="aItem">Not complex Data value</param>
		public virtual void Add(Data aItem)
		{
			Add(string.Empty, aItem);
		}
		/// <summary>
		/// Specific remove operation for Data of value type
		/// </summary>
		/// <param name="aKey">Key of the Data</param>
		public virtual Data Remove(string aKey)
		{ return null; }
		/// <summary>
		/// Specific remove operation for Data of value type
		/// </summary>
		/// <param name="aIndex">Index of the Data</param>
		public virtual Data Remove(int aIndex)
		{ return null; }
		/// <summary>
		/// Specific remove operation for Data of value type
		/// </summary>
		/// <param name="aNode">Instance of the Data</param>
		public virtual Data Remove(Data aNode)
		{ return aNode; }
		/// <summary>
		/// Amount of childs in complex Data
		/// </summary>
		public virtual int Count { get { return 0; } }
		/// <summary>
		/// Attempt to convert value to Int
		/// </summary>
		public virtual int AsInt
		{
			get
			{
				int tint = 0;
				if (int.TryParse(Value.ToString(), out tint)) return tint;
				return 0;
			}
			set
			{
				Value = new DataInt(value);
			}
		}
		/// <summary>
		/// Attempt to convert value to Float
		/// </summary>
		public virtual float AsFloat
		{
			get
			{
				float tfloat = 0.0f;
				if (float.TryParse(Value.ToString(), out tfloat)) return tfloat;
				return 0.0f;
			}
			set
			{
				Value = new DataFloat(value);
			}
		}
		/// <summary>
		/// Attempt to convert value to Bool
		/// </summary>
		public virtual bool AsBool
		{
			get
			{
				bool tbool = false;
				if (bool.TryParse(Value.ToString(), out tbool)) return tbool;
				// A value that is not "true" or "false" counts as true whenever its text is
				// non-empty. For example "no" gives true.
				return !string.IsNullOrEmpty(Value.ToString());
			}
			set
			{
				Value = (value) ? "true" : "false";
			}
		}
		/// <summary>
		/// Attempt to convert value to String
		/// </summary>
		public virtual string AsString
		{
			get
			{
				return Value.ToString();
			}
			set
			{
				Value = value;
			}
		}
		/// <summary>
		/// Attempt to convert this to DataArray
		/// </summary>
		public virtual DataArray AsArray
		{
			get
			{
				return this as DataArray;
			}
		}
		/// <summary>
		/// Attempt to convert this to DataTable
		/// </summary>
		public virtual DataTable AsTable
		{
			get
			{
				return this as DataTable;
			}
		}
		/// <summary>
		/// FOr stable work with dictionaries
		/// </summary>
		/// <param name="obj">Any object</param>
		/// <returns>Ref comparer - equal references</returns>
		public override bool Equals(object obj)
		{
			return object.ReferenceEquals(this, obj);
		}
		/// <summary>
		/// Standard overload
		/// </summary>
		/// <returns>Code by System.Object</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		/// <summary>
		/// Check that complex Data has certain key
		/// </summary>
		/// <param name="name">Name of element</param>
		/// <returns>True or false</returns>
		public virtual bool Contains(int idx)
		{
			return false;
		}
		public virtual bool Contains(string name)
		{
			return false;
		}
		/// <summary>
		/// Universal interface implementation
		/// </summary>
		/// <returns>Complex new Data object</returns>
		public virtual Data Clone()
		{
			return null;
		}
		/// <summary>
		/// The method of prepairing message for sending
		/// </summary>
		/// <returns></returns>
		public DataType GetDataType()
		{
			return m_Type;
		}
		/// <summary>
		/// Operator is overloaded for extended data sends on rpc
		/// </summary>
		/// <param name="a">Main data</param>
		/// <param name="b">Extension</param>
		/// <returns>May be true or false - invertion for <!operator/></returns>
		public static bool operator ==(Data a, object b)
		{
			return object.ReferenceEquals(a, b);
		}
		/// <summary>
		/// Operator is overloaded for extended data sends on rpc
		/// </summary>
		/// <param name="a">Main data</param>
		/// <param name="b">Extension</param>
		/// <returns>May be true or false - invertion for <!operator/></returns>
		public static bool operator !=(Data a, object b)
		{
			return !(a == b);
		}

	}
	public class DataBool : Data
	{
		private bool m_Val;
		public DataBool()
		{
			m_Type = DataType.Bool;
		}
		public DataBool(string aData)
			: this()
		{
			bool val = false;
			if (bool.TryParse(aData, out val))
			{
				m_Val = val;
			}
		}
		public DataBool(float aData)
			: this()
		{
			// Any non-zero value is true. For example 0.5 gives true.
			m_Val = aData != 0.0f;
		}
		public DataBool(bool aData)
			: this()
		{
			m_Val = aData;
		}
		public DataBool(int aData)
			: this()
		{
			m_Val = aData != 0;
		}
		public override string ToJsonString()
		{
			return (m_Val) ? "true" : "false";
		}
		public override object Value
		{
			get
			{
				return m_Val;
			}
			set
			{
				bool val = false;
				if (bool.TryParse(value.ToString(), out val))
				{
					m_Val = val;
				}
			}
		}
		public override bool AsBool
		{
			get
			{
				return m_Val;
			}
			set
			{
				m_Val = value;
			}
		}
		public override Data Clone()
		{
			return new DataBool(m_Val);
		}
	}
	public class DataInt : Data
	{
		private int m_Val;
		public DataInt()
		{
			m_Type = DataType.Int;
		}
		public DataInt(string aData)
			: this()
		{
			int val = 0;
			if (int.TryParse(aData, out val))
			{
				m_Val = val;
			}
		}
		public DataInt(float aData)
			: this()
		{
			// Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4, unlike the
			// truncating AsInt setter of DataFloat.
			m_Val = Convert.ToInt32(aData);
		}
		public DataInt(bool aData)
			: this()
		{
			m_Val = (aData) ? 1 : 0;
		}
		public DataInt(int aData)
			: this()
		{
			m_Val = aData;
		}
		public override string ToJsonString()
		{
			return m_Val.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
		public override object Value
		{
			get
			{
				return m_Val;
			}
			set
			{
				int val = 0;
				if (int.TryParse(value.ToString(), out val))
				{
					m_Val = val;
				}
			}
		}
		public override int AsInt
		{
			get
			{
				return m_Val;
			}
			set
			{
				m_Val = value;
			}
		}
		public override float AsFloat
		{
			get
			{
				return m_Val;
			}
			set
			{
				// Truncates toward zero. For example 2.9 gives 2 and -2.9 gives -2.
				m_Val = (int)value;
			}
		}
		public override Data Clone()
		{
			return new DataInt(m_Val);
		}
	}
	public class DataFloat : Data
	{
		private float m_Val;
		public DataFloat()
		{
			m_Type = DataType.Float;
		}
		public DataFloat(string aData)
			: this()
		{
			float val = 0.0f;
			if (float.TryParse(aData, out val))
			{
				m_Val = val;
			}
		}
		public DataFloat(float aData)
			: this()
		{
			m_Val = aData;
		}
		public DataFloat(bool aData)
			: this()
		{
			m_Val = (aData) ? 1.0f : 0.0f;
		}
		public DataFloat(int aData)
			: this()
		{
			m_Val = aData;
		}
		/// <summary>
		/// Formatted with '.' as the separator on any locale; whole values have no '.' and are read
		/// back as int.
		/// </summary>
		public override string ToJsonString()
		{
			return m_Val.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
		public override object Value
		{
			get
			{
				return m_Val;
			}
			set
			{
				float val = 0.0f;
				if (float.TryParse(value.ToString(), out val))
				{
					m_Val = val;
				}
			}
		}
		public override float AsFloat
		{
			get
			{
				return m_Val;
			}
			set
			{
				m_Val = value;
			}
		}
		public override int AsInt
		{
			get
			{
				return (int)m_Val;
			}
			set
			{
				m_Val = value;
			}
		}
		public override Data Clone()
		{
			return new DataFloat(m_Val);
		}
	}
	public class DataString : Data
	{
		private string m_Val;
		public DataString()
		{
			m_Type = DataType.String;
		}
		public DataString(string aData)
			: this()
		{
			m_Val = aData;
		}
		public DataString(float aData)
			: this()
		{
			// These go through the base setters, which pass a Data object to Value, so the string
			// stored is that object's JSON text.
			AsFloat = aData;
		}
		public DataString(bool aData)
			: this()
		{
			AsBool = aData;
		}
		public DataString(int aData)
			: this()
		{
			AsInt = aData;
		}
		/// <summary>
		/// Throws when m_Val is null. Escaped as Escape does, control characters included.
		/// </summary>
		public override string ToJsonString()
		{
			return "\"" + Escape(m_Val) + "\"";
		}
		public override object Value
		{
			get
			{
				return m_Val;
			}
			set
			{
				m_Val = value.ToString();
			}
		}

		public override string AsString
		{
			get
			{
				return m_Val;
			}
			set
			{
				m_Val = value;
			}
		}

		public override Data Clone()
		{
			return new DataString(m_Val);
		}
	}

	#endregion
}
