using System;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Parameters
{
	/// <summary>
	/// Helper class for converting IEC strings into .NET values
	/// </summary>
	internal static class ConvertIEC
	{

		/// <summary>
		/// Both converters are fetched once, when the class is first used. If APEnvironment is not
		/// ready then, every later use throws TypeInitializationException.
		/// </summary>
		private static readonly IConverterFromIEC fromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

		private static readonly IConverterToIEC toIEC =
			(IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);


		/// <summary>
		/// Converts an IEC numeric value into a numeric .NET value
		/// </summary>
		/// <typeparam name="T">Returned .NET type, must be a numeric type</typeparam>
		/// <param name="stIEC">IEC representation of the value</param>
		/// <param name="numericValue">numeric value in the type defined by the type parameter T</param>
		/// <returns><c>True</c> if the IEC string can be parsed into a value of type T, <c>False</c> if not</returns>
		public static bool TryParseNumeric<T>(string stIEC, out T numericValue) where T : IConvertible
		{
			// Reads only integers through GetInteger. Any failure, including a value out of range
			// for T (300 into byte), returns false with default(T).
			try
			{
				object value;
				TypeClass typ;
				fromIEC.GetInteger(stIEC, out value, out typ);

				if (value is IConvertible)
				{
					IConvertible conv = value as IConvertible;
					numericValue = (T)conv.ToType(typeof(T), null);
					return true;
				}
			}
			catch
			{
			}

			numericValue = default(T);
			return false;
		}

		/// <summary>
		/// Converts an IEC numeric value into a numeric .NET value
		/// </summary>
		/// <typeparam name="T">Returned .NET type, must be a numeric type</typeparam>
		/// <param name="stIEC">IEC representation of the value</param>
		/// <param name="numericValue">numeric value in the type defined by the type parameter T</param>
		/// <returns><c>True</c> if the IEC string can be parsed into a value of type T, <c>False</c> if not</returns>
		public static bool TryParseNumeric<T>(string stIEC, out T numericValue, out bool overflow) where T : IConvertible
		{
			// Same as above, except overflow is true when the integer parsed but does not fit into
			// T, and false when it did not parse at all.
			try
			{
				object value;
				TypeClass typ;
				fromIEC.GetInteger(stIEC, out value, out typ);

				if (value is IConvertible)
				{
					IConvertible conv = value as IConvertible;
					try
					{
						numericValue = (T)conv.ToType(typeof(T), null);
						overflow = false;
						return true;
					}
					catch (OverflowException)
					{
						numericValue = default(T);
						overflow = true;
						return false;
					}
				}
			}
			catch
			{
			}

			numericValue = default(T);
			overflow = false;
			return false;
		}

		/// <summary>
		/// Converts an IEC numeric value into a numeric .NET value
		/// </summary>
		/// <param name="stIEC">IEC representation of the value</param>
		/// <param name="type">Returned .NET type, must be a numeric type</param>
		/// <param name="numericValue">numeric value in the type defined by the type parameter T</param>
		/// <returns><c>True</c> if the IEC string can be parsed into a value of type T, <c>False</c> if not</returns>
		public static bool TryParseNumeric(string stIEC, Type type, out object numericValue)
		{
			try
			{
				object value;
				TypeClass typ;
				fromIEC.GetInteger(stIEC, out value, out typ);

				if (value is IConvertible)
				{
					IConvertible conv = value as IConvertible;
					// On failure numericValue is null, not a default of type.
					numericValue = conv.ToType(type, null);
					return true;
				}
			}
			catch
			{ }
			numericValue = null;
			return false;
		}

		/// <summary>
		/// Converts an object value an IConvertible into a another type.
		/// </summary>
		/// <returns><c>True</c> if type conversion is possible, <c>False</c> if not</returns>
		public static bool TryConvert(object obj, Type targetType, out object objectValue)
		{
			try
			{
				if (obj is IConvertible)
				{
					IConvertible conv = obj as IConvertible;
					objectValue = conv.ToType(targetType, null);
					return true;
				}
			}
			catch
			{ }
			objectValue = null;
			return false;
		}

		/// <summary>
		/// Converts an IEC string value into a .NET string
		/// </summary>
		/// <param name="stIEC">IEC representation of the value</param>
		/// <param name="stValue">.NET string</param>
		/// <returns><c>True</c> if the IEC string can be successfully converted into a .NET string</returns>
		public static bool TryParseString(string stIEC, out string stValue)
		{
			// Removes exactly one surrounding pair of single quotes ("'abc'" gives "abc", "''"
			// gives ""). Text without both quotes yields null.
			if (stIEC != null && stIEC.StartsWith("'") && stIEC.EndsWith("'"))
			{
				stValue = stIEC.Substring(1, stIEC.Length - 2);
				return true;
			}
			stValue = null;
			return false;
		}

		/// <summary>
		/// Converts an IEC boolean value into a .NET boolean value
		/// </summary>
		/// <param name="stIEC">IEC representation of the value)</param>
		/// <param name="bValue">.NET boolean value</param>
		/// <returns><c>True</c> if the IEC string can be successfully converted into a .NET boolean</returns>
		public static bool TryParseBool(string stIEC, out bool bValue)
		{
			try
			{
				bValue = fromIEC.GetBoolean(stIEC);
				return true;
			}
			catch
			{
				bValue = false;
				return false;
			}
		}

		/// <summary>
		/// String parameters go through the IEC single-byte string formatter and Bool through the
		/// IEC boolean formatter. All other types use plain ToString(). propertyValue must not be
		/// null, and must be a bool when the parameter is Bool.
		/// </summary>
		internal static string Format(object propertyValue, IParameter param)
		{
			TypeClass typ = IECHelper.GetClass(param.BaseType);
			if (typ == TypeClass.String)
				return toIEC.GetSingleByteString(propertyValue.ToString(), true);

			if (typ == TypeClass.Bool)
				return toIEC.GetBoolean((bool)propertyValue);

			return propertyValue.ToString();
		}
	}

	/// <summary>
	/// Helper class for categorizing the parameters in different sections
	/// </summary>
	class CIPParameterSet
	{
		/// <summary>
		/// Every Read* method returns a wrapper even for an unknown ID. The wrapper then has Exists
		/// false and default values.
		/// </summary>
		private readonly IParameterSet2 pset;

		public CIPParameterSet(IParameterSet2 pset)
		{
			this.pset = pset;
		}

		/// <summary>
		/// Returns the parameter as an ArrayParameter wrapper
		/// </summary>
		/// <typeparam name="T">elements of type T</typeparam>
		/// <param name="paramID">ID of the parameter</param>
		/// <returns>the wrapper</returns>
		public ArrayParameter<T> ReadArray<T>(long paramID) where T : IConvertible
		{

			// Assigning Parameter runs Wrap, so the value is parsed once here. Later changes to
			// the parameter are not seen until Parameter is assigned again.
			return new ArrayParameter<T>()
			{
				Parameter = pset.GetParameter(paramID)
			};
		}

		/// <summary>
		/// Returns the parameter as a StructParameter wrapper
		/// </summary>
		/// <param name="paramID">ID of the parameter</param>
		/// <returns>the wrapper</returns>
		public StructParameter ReadStruct(long paramID)
		{
			return new StructParameter()
			{
				Parameter = pset.GetParameter(paramID)
			};
		}

		/// <summary>
		/// Returns the parameter as a NumberParameter wrapper
		/// </summary>
		/// <typeparam name="T">numeric type T</typeparam>
		/// <param name="paramID">ID of the parameter</param>
		/// <returns>the wrapper</returns>
		public NumberParameter<T> ReadNumber<T>(long paramID) where T : IConvertible
		{
			return new NumberParameter<T>()
			{
				Parameter = pset.GetParameter(paramID)
			};
		}

		/// <summary>
		/// Returns the parameter as a RangeParameter wrapper
		/// </summary>
		/// <param name="paramID">ID of the parameter</param>
		/// <returns>the wrapper</returns>
		public RangeParameter<T> ReadRange<T>(long paramID) where T : IConvertible
		{
			return new RangeParameter<T>()
			{
				Parameter = pset.GetParameter(paramID)
			};
		}

		/// <summary>
		/// Returns the parameter as a BooleanParameter wrapper
		/// </summary>
		/// <param name="paramID">ID of the parameter</param>
		/// <returns>the wrapper</returns>
		public BooleanParameter ReadBool(long paramID)
		{
			return new BooleanParameter()
			{
				Parameter = pset.GetParameter(paramID)
			};
		}


		/// <summary>
		/// Returns the parameter as a StringParameter wrapper
		/// </summary>
		/// <param name="paramID">ID of the parameter</param>
		/// <returns>the wrapper</returns>
		public StringParameter ReadString(long paramID)
		{
			return new StringParameter()
			{
				Parameter = pset.GetParameter(paramID)
			};
		}


		/// <summary>
		/// Returns the parameter as a EnumerationParameter wrapper
		/// </summary>
		/// <typeparam name="T">Enumeration values of type T, must be IConvertible</typeparam>
		/// <param name="paramID">ID of the parameter</param>
		/// <returns>the wrapper</returns>
		public EnumerationParameter<T> ReadEnumeration<T>(long paramID) where T : IConvertible
		{
			return new EnumerationParameter<T>()
			{
				Parameter = pset.GetParameter(paramID)
			};
		}

		/// <summary>
		/// Assigns the byte array to the parameter
		/// </summary>
		/// <param name="paramID">ID of the parameter</param>
		/// <param name="ipBytes">byte array</param>
		public void Write(long paramID, byte[] ipBytes)
		{
			// Only a 4-byte array is written as "[192, 168, 0, 1]". Any other length passes null
			// on as the text.
			var txt = ParamUtil.CreateArrayStringFromIP(ipBytes);
			Write(paramID, txt);
		}

		/// <summary>
		/// Assigns a string value to the parameter
		/// </summary>
		/// <param name="paramID">ID of the parameter</param>
		/// <param name="txt">string value (must be in IEC compatible format!)</param>
		public void Write(long paramID, string txt)
		{
			var param = pset.GetParameter(paramID);
			if (param != null)
			{
				// The quotes are added here, so txt must not already be quoted.
				if (IECHelper.GetClass(param.BaseType) == TypeClass.String)
					param.Value = "'" + txt + "'";
				else
					param.Value = txt;
			}
		}

		/// <summary>
		/// Assigns a propper bool string from a c# logical value to the parameter 
		/// </summary>
		/// <param name="paramID">ID of the parameter</param>
		/// <param name="boolValue">c# bool value</param>
		public void Write(long paramID, bool boolValue)
		{
			var param = pset.GetParameter(paramID);
			if (param != null)
			{
				var txt = ConvertIEC.Format(boolValue, param);
				param.Value = txt;
			}
		}


		/// <summary>
		/// Assigns a generic value to the parameter
		/// </summary>
		/// <param name="paramID">ID of the parameter</param>
		/// <param name="value">a value</param>
		public void Write(long paramID, object value)
		{
			var param = pset.GetParameter(paramID);
			if (param != null)
			{
				var txt = ConvertIEC.Format(value, param);
				param.Value = txt;
			}
		}

		/// <summary>
		/// Creates a new struct parameter
		/// </summary>
		public StructParameter CreateStruct(long parameterID, string structType, string structName, IParameterSection section)
		{
			var res = new StructParameter();

			try
			{
				// If either string reference or AddParameter throws, the returned wrapper has no
				// parameter and Exists is false.
				var parameterName = pset.StringTable.CreateStringRef("", "", structName);
				var parameterDescription = pset.StringTable.CreateStringRef("", "", "");

				res.Parameter = pset.AddParameter(parameterID, parameterName, parameterDescription, AccessRight.ReadWrite, AccessRight.ReadWrite,
					ChannelType.None, structType, section);
			}
			catch
			{ }

			return res;
		}

		/// <summary>
		/// Creates a new array parameter
		/// </summary>
		public ArrayParameter<T> CreateArray<T>(long parameterID, string arrayType, int numElements, string arrayName, IParameterSection section) where T : IConvertible
		{
			var res = new ArrayParameter<T>();
			try
			{
				// Upper bound is numElements - 1. For example, 4 and "BYTE" give "std:ARRAY[0..3]
				// OF BYTE".
				var dataType = string.Format("std:ARRAY[0..{0}] OF " + arrayType, numElements - 1);
				var parameterName = pset.StringTable.CreateStringRef("", "", arrayName);
				var parameterDescription = pset.StringTable.CreateStringRef("", "", "");

				pset.AddParameter(parameterID, parameterName, parameterDescription, AccessRight.Read, AccessRight.Read,
					ChannelType.None, dataType, section);

				// The array is read back after it is added, so the wrapper parses the new
				// parameter's initial value.
				res = ReadArray<T>(parameterID);
			}
			catch
			{ }

			return res;
		}
	}


	/// <summary>
	/// Base class for all datatypes of device parameters
	/// </summary>
	public abstract class ParameterType
	{
		/// <summary>
		/// Setting Parameter always calls Wrap, including with null, so every Wrap override must
		/// check Exists. The constructor taking a parameter calls Wrap before the derived
		/// constructor body runs.
		/// </summary>
		private IDataElement _parameter;

		/// <summary>
		/// Method for value mapping when assigning a new parameter value
		/// </summary>
		/// <param name="param">new parameter</param>
		protected abstract void Wrap(IDataElement param);

		public IDataElement Parameter
		{
			get { return _parameter; }
			set
			{
				_parameter = value;
				Wrap(_parameter);
			}
		}

		protected ParameterType()
		{ }

		/// <summary>
		/// Creates the wrapper and assigns an initial parameter value
		/// </summary>
		/// <param name="param">an initial parameter</param>
		protected ParameterType(IDataElement param)
		{
			Parameter = param;
		}

		/// <summary>
		/// Returns the value string of the parameter
		/// </summary>
		public string Value
		{
			// The raw IEC text, for example a string value still in its quotes.
			get { return Exists ? Parameter.Value : null; }
		}

		/// <summary>
		/// Returns the true if the current parameter is not NULL
		/// </summary>
		public bool Exists
		{
			get { return Parameter != null; }
		}
	}

	/// <summary>
	/// Parameter of type struct
	/// </summary>
	public class StructParameter : ParameterType
	{
		protected override void Wrap(IDataElement param) { }

		/// <summary>
		/// Returns the current access right of a component of the struct parameter
		/// </summary>
		/// <param name="component">name of the component of the struct parameter</param>
		/// <param name="online">is in online mode</param>
		/// <returns>access right</returns>
		public AccessRight GetAccessRight(string component, bool online)
		{
			// A missing component, or one without IDataElement6, counts as ReadWrite.
			return (Parameter[component] as IDataElement6)?.GetAccessRight(online) ?? AccessRight.ReadWrite;
		}

		/// <summary>
		/// Returns an numeric component of the struct parameter
		/// </summary>
		/// <typeparam name="T">numeric componement type</typeparam>
		/// <param name="component">name of the component of the struct parameter</param>
		/// <returns>a numeric parameter wrapper</returns>
		public NumberParameter<T> ReadNumber<T>(string component) where T : IConvertible
		{
			return new NumberParameter<T>()
			{
				Parameter = Parameter[component]
			};
		}


		/// <summary>
		/// Returns a boolean component of the struct parameter
		/// </summary>
		/// <param name="component">name of the component of the struct parameter</param>
		/// <returns>a boolean parameter wrapper</returns>
		public BooleanParameter ReadBool(string component)
		{
			return new BooleanParameter()
			{
				Parameter = Parameter[component]
			};
		}

		/// <summary>
		/// Returns a string component of the struct parameter
		/// </summary>
		/// <param name="component">name of the component of the struct parameter</param>
		/// <returns>a string parameter wrapper</returns>
		public StringParameter ReadString(string component)
		{
			return new StringParameter()
			{
				Parameter = Parameter[component]
			};
		}

		/// <summary>
		/// Returns an array component of the struct parameter
		/// </summary>
		/// <param name="component">name of the component of the struct parameter</param>
		/// <returns>an array parameter wrapper</returns>
		public ArrayParameter<T> ReadArray<T>(string component) where T : IConvertible
		{
			return new ArrayParameter<T>()
			{
				Parameter = Parameter[component]
			};
		}

		/// <summary>
		/// Returns an enumeration component of the struct parameter
		/// </summary>
		/// <typeparam name="T"> type of the enumeration value</typeparam>
		/// <param name="component">name of the component of the struct parameter</param>
		/// <returns>an enumeration parameter wrapper</returns>
		public EnumerationParameter<T> ReadEnumeration<T>(string component) where T : IConvertible
		{
			return new EnumerationParameter<T>()
			{
				Parameter = Parameter[component]
			};
		}

		/// <summary>
		/// Assigns a byte array to the value of the struct component
		/// </summary>
		/// <param name="component">name of the component of the struct parameter</param>
		/// <param name="ipBytes">assigned byte array</param>
		public void Write(string component, byte[] ipBytes)
		{
			// Any length is allowed here, unlike CIPParameterSet.Write with an IP address, which
			// requires exactly 4 bytes.
			var txt = ParamUtil.CreateByteArrayString(ipBytes);
			Write(component, txt);
		}

		/// <summary>
		/// Assigns a string to the value of the struct component
		/// </summary>
		/// <param name="component">name of the component of the struct parameter</param>
		/// <param name="txt">assigned string</param>
		public void Write(string component, string txt)
		{
			var param = Parameter[component];
			if (param != null)
			{
				if (IECHelper.GetClass(param.BaseType) == TypeClass.String)
					param.Value = "'" + txt + "'";
				else
					param.Value = txt;
			}
		}

		/// <summary>
		/// Assigns a generic value to the value of the struct component
		/// </summary>
		/// <param name="component">name of the component of the struct parameter</param>
		/// <param name="conv">assigned value</param>
		public void Write(string component, IConvertible conv)
		{
			var param = Parameter[component];
			if (param != null)
			{
				// No quotes are added, so string-typed components need Write(string, string).
				var txt = Convert.ToString(conv);
				param.Value = txt;
			}
		}

	}

	/// <summary>
	/// Parameter that is a numeric value withit a range
	/// </summary>
	public class RangeParameter<T> : ParameterType where T : IConvertible
	{
		private T min;
		private T max;

		public T Minimum => min;

		public T Maximum => max;

		protected override void Wrap(IDataElement param)
		{
			// Minimum and Maximum stay default(T) for non-range parameters. They also become
			// default(T) when a limit does not parse as an integer.
			if (Exists && Parameter.IsRangeType)
			{
				ConvertIEC.TryParseNumeric(Parameter.MinValue, out min);
				ConvertIEC.TryParseNumeric(Parameter.MaxValue, out max);
			}
		}
	}

	/// <summary>
	/// Parameter that is a simple numeric value
	/// </summary>
	public class NumberParameter<T> : ParameterType where T : IConvertible
	{
		private T _numericValue;

		public T NumericValue => _numericValue;

		protected override void Wrap(IDataElement param)
		{
			// Unparsable text leaves NumericValue at default(T), which is indistinguishable from a
			// stored 0.
			if (Exists)
				ConvertIEC.TryParseNumeric(param.Value, out _numericValue);
		}

		public static implicit operator T(NumberParameter<T> param)
		{
			return param.NumericValue;
		}
	}

	/// <summary>
	/// Parameter that is a string
	/// </summary>
	public class StringParameter : ParameterType
	{
		private string _stStringValue;

		public string StringValue => _stStringValue;

		protected override void Wrap(IDataElement param)
		{
			// A value without surrounding quotes gives a null StringValue.
			if (Exists)
				ConvertIEC.TryParseString(param.Value, out _stStringValue);
		}

		public static implicit operator string(StringParameter param)
		{
			return param.StringValue;
		}
	}

	/// <summary>
	/// Parameter that is an array
	/// </summary>
	/// <typeparam name="T">element type</typeparam>
	public class ArrayParameter<T> : ParameterType where T : IConvertible
	{
		protected override void Wrap(IDataElement param)
		{
			if (Exists)
			{
				bool error;
				// An element that does not parse throws ArgumentException out of the Parameter
				// setter. "[]" gives an empty array.
				ArrayElements = ParamUtil.CreateNumericArray<T>(param.Value, out error);
			}
		}

		public T[] ArrayElements { get; private set; }

		public static implicit operator T[](ArrayParameter<T> param)
		{
			return param.ArrayElements;
		}
	}

	/// <summary>
	/// Parameter that is a boolean value
	/// </summary>
	public class BooleanParameter : ParameterType
	{
		private bool _booleanValue;

		public bool BooleanValue => _booleanValue;

		protected override void Wrap(IDataElement param)
		{
			// Text that is not an IEC boolean reads as false.
			if (Exists)
				ConvertIEC.TryParseBool(param.Value, out _booleanValue);
		}

		public static implicit operator bool(BooleanParameter param)
		{
			return param.BooleanValue;
		}

		/// <summary>
		/// Assigns a .net boolen value to the parameter
		/// </summary>
		internal void Write(bool value)
		{
			// Writes "TRUE" or "FALSE". BooleanValue keeps the previously parsed value until
			// Parameter is assigned again.
			if (Parameter != null)
				Parameter.Value = value.ToString().ToUpperInvariant();
		}
	}

	/// <summary>
	/// Parameter that is an enumeration
	/// </summary>
	/// <typeparam name="T">the type of enumeration values (enum or primitive numeric)</typeparam>
	public class EnumerationParameter<T> : ParameterType where T : IConvertible
	{
		protected override void Wrap(IDataElement param)
		{
			if (Exists && param.IsEnumeration)
			{
				IEnumerationDataElement enumParam = param as IEnumerationDataElement;
				if (enumParam != null)
				{
					IEnumerationValue[] ivalues = enumParam.EnumerationValues;
					// The array has one slot per enumeration value. A slot stays null when that
					// value does not parse as an integer, and non-enumerations keep the empty
					// array.
					EnumValues = new ExtEnumerationValue<T>[ivalues.Length];
					for (int i = 0; i < ivalues.Length; ++i)
					{
						T val;
						if (ConvertIEC.TryParseNumeric(enumParam.GetValueForEnumeration(ivalues[i]), out val))
						{
							EnumValues[i] = new ExtEnumerationValue<T>(ivalues[i], val);
						}
					}
				}
			}
		}

		/// <summary>
		/// The list of enumeration values from the enumeration parameter
		/// </summary>
		public ExtEnumerationValue<T>[] EnumValues { get; private set; } = new ExtEnumerationValue<T>[0];
	}

	public static class ParamUtil
	{
		public static T[] CreateNumericArray<T>(string stValue, out bool error) where T : IConvertible
		{
			// Whitespace runs collapse to one space, then the text splits on '[', ',' and ']'.
			// "[1, 2]" gives "1" and " 2", so parts keep a leading space. "[1, ]" leaves a part "
			// ", which is not removed as empty and so throws. Nested brackets are flattened.
			var res = Array.ConvertAll(
						  System.Text.RegularExpressions.Regex.Replace(stValue, @"\s+", " ").Split(new char[] { '[', ',', ']' }, StringSplitOptions.RemoveEmptyEntries),
						  part =>
						  {
							  T val;
							  bool overflow;
							  if (ConvertIEC.TryParseNumeric(part, out val, out overflow))
							  {
								  return val;
							  }
							  throw new ArgumentException("Error converting array: " + stValue);
						  });
			error = false;
			return res;
		}

		public static string CreateArrayStringFromIP(byte[] ipBytes)
		{
			// Separator is ", ". Any length other than 4, or null, gives null.
			if (ipBytes != null && ipBytes.Length == 4)
				return "[" + ipBytes[0] + ", " + ipBytes[1] + ", " + ipBytes[2] + ", " + ipBytes[3] + "]";
			return null;
		}

		public static string CreateByteArrayString(byte[] inBytes)
		{
			// An empty array gives "[]".
			if (inBytes == null)
				return null;

			var sb = new StringBuilder("[");

			// Loop through each byte in byte array and build string.
			for (var x = 0; x < inBytes.Length; x++)
			{
				sb.Append(inBytes[x]);
				if (x < inBytes.Length - 1)
					sb.Append(", ");
			}
			sb.Append("]");

			return sb.ToString();
		}

		/// <summary>
		/// Separator is "," without a space. For example, {1, 2, 3} gives "[1,2,3]", and an empty
		/// array gives "[]".
		/// </summary>
		internal static string CreateIECArray<T>(T[] data) where T : IConvertible
		{
			var sb = new StringBuilder();
			sb.Append("[");
			for (int i = 0; i < data.Length; i++)
			{
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0}", data[i]);
				if (i < data.Length - 1)
					sb.Append(",");
			}
			sb.Append("]");
			return sb.ToString();
		}
	}

	/// <summary>
	/// Copies the identifier and names from the source value and adds the value parsed as T.
	/// </summary>
	public class ExtEnumerationValue<T> : IEnumerationValue
	{
		public ExtEnumerationValue(IEnumerationValue iEnum, T value)
		{
			Identifier = iEnum.Identifier;
			VisibleName = iEnum.VisibleName;
			Description = iEnum.Description;
			Value = value;
		}

		public T Value { get; }

		public string Identifier { get; }

		public string VisibleName { get; }

		public string Description { get; }
	}
}
