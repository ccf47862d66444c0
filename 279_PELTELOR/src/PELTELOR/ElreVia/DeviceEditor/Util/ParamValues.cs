namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.ProfinetIO;


    /// <summary>
    /// Helper class to write and read to/from IEC61131 format
    /// </summary>
    static class ConvertIEC
    {
        //IConverters are immutable so no interlock or lock necessary
        private static IConverterFromIEC fromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
        private static IConverterToIEC toIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.iecDecimalOnly) as IConverterToIEC;

        /// <summary>
        /// Returns false with default(T) for null or empty text, for text the converter gives no
        /// IConvertible for, and for any conversion error. Overflow is not told apart: "300" read
        /// as byte just returns false.
        /// </summary>
        public static bool TryParseNumeric<T>(string stIEC, out T numericValue) where T : IConvertible
        {
            if (String.IsNullOrEmpty(stIEC))
            {
                numericValue = default(T);
                return false;
            }

            try
            {
                object objectValue = null;
                TypeClass typeClass;
                fromIEC.GetInteger(stIEC, out objectValue, out typeClass);
                if (objectValue is IConvertible)
                {
                    IConvertible numeric = objectValue as IConvertible;
                    numericValue = (T)numeric.ToType(typeof(T), null);
                    return true;
                }
                else
                {
                    numericValue = default(T);
                    return false;
                }
            }
            catch (Exception e)
            {
                numericValue = default(T);
                return false;
            }
        }

        /// <summary>
        /// Same as above but reports overflow separately: "300" as byte returns false with overflow
        /// true, while text that does not parse returns false with overflow false.
        /// </summary>
        public static bool TryParseNumeric<T>(string stIEC, out T numericValue, out bool overflow) where T : IConvertible
        {
            if (String.IsNullOrEmpty(stIEC))
            {
                numericValue = default(T);
                overflow = false;
                return false;
            }

            try
            {
                object objectValue = null;
                TypeClass typeClass;
                fromIEC.GetInteger(stIEC, out objectValue, out typeClass);
                if (objectValue is IConvertible)
                {
                    IConvertible numeric = objectValue as IConvertible;
                    try
                    {
                        numericValue = (T)numeric.ToType(typeof(T), null);
                        overflow = false;
                        return true;
                    }
                    catch (OverflowException e)
                    {
                        numericValue = default(T);
                        overflow = true;
                        return false;
                    }
                }
                else
                {
                    numericValue = default(T);
                    overflow = false;
                    return false;
                }
            }
            catch (Exception e)
            {
                numericValue = default(T);
                overflow = false;
                return false;
            }
        }

        /// <summary>
        /// Null and non-IConvertible objects, and conversions that throw, give false and null.
        /// </summary>
        public static bool TryConvert(object obj, Type targetType, out object objectValue)
        {
            
            try
            {
                if (obj is IConvertible)
                {
                    IConvertible numeric = obj as IConvertible;
                    objectValue = numeric.ToType(targetType, null);
                    return true;
                }
                else
                {
                    objectValue = null;
                    return false;
                }
            }
            catch (Exception e)
            {
                objectValue = null;
                return false;
            }
        }

        /// <summary>
        /// Any parse failure or a parser without IParser2 gives TypeClass.VOID, so callers
        /// comparing with STRING or BOOL treat unknown types as neither.
        /// </summary>
        public static TypeClass GetTypeClass(string typeString)
        {
            var scanner = APEnvironment.LanguageModelMgr.CreateScanner(typeString, false, false, false, false);
            var parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
            try
            {
                if (parser != null){
                    var t = parser.ParseTypeDeclaration();
                    bool i = t.IsInteger;
                    if (t != null)
                        return t.Class;
                    
                }
            }
            catch (Exception e) { }

            return TypeClass.VOID;
        }


        /// <summary>
        /// Strips one pair of matching single or double quotes without unescaping the content:
        /// "'abc'" gives "abc". Unquoted text or null gives false and null.
        /// </summary>
        public static bool TryParseString(string stIEC, out string stValue)
        {
            if (stIEC!=null && stIEC.StartsWith("'") && stIEC.EndsWith("'")){
                stValue = stIEC.Substring(1, stIEC.Length - 2);
                return true;
            }
            else if (stIEC != null && stIEC.StartsWith("\"") && stIEC.EndsWith("\""))
            {
                stValue = stIEC.Substring(1, stIEC.Length - 2);
                return true;
            }
            else
            {
                stValue = null;
                return false;
            }

        }

        /// <summary>
        /// Any exception from the converter maps to false with bValue false.
        /// </summary>
        public static bool TryParseBool(string stIEC, out  bool bValue)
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
        /// Only STRING and BOOL types are turned into IEC text; every other type is written with
        /// ToString, so doubles follow the current culture ("1,5" under a German culture).
        /// propertyValue must not be null and must be a bool for BOOL parameters.
        /// </summary>
        internal static string Format(object propertyValue, IParameter param)
        {
            TypeClass tc = GetTypeClass(param.BaseType);

            if (tc == TypeClass.STRING)
                return toIEC.GetSingleByteString(propertyValue.ToString(), true);
            if (tc == TypeClass.BOOL)
                return toIEC.GetBoolean((bool)propertyValue);
            else
                return propertyValue.ToString();

        }
    }

    /// <summary>
    /// Base class for all types of parameter used in ParameterSetAdapter
    /// </summary>
    public abstract class ParamAdapter
    {
        IDataElement _parameter = null;

        /// <summary>
        /// Called when a new parameter is set
        /// inheriting class must wrap the value here
        /// </summary>
        /// <param name="param"></param>
        protected abstract void Wrap(IDataElement param);

        /// <summary>
        /// set the parameter to be wrapped
        /// if ist null no action is done
        /// </summary>
        public IDataElement Parameter
        {
            get { return _parameter; }
            // Wrap runs on every assignment, null included; the subclasses check Exists and keep
            // their earlier parsed values when given null.
            set { _parameter = value; Wrap(_parameter); }
        }

        public ParamAdapter() { }

        public ParamAdapter(IDataElement param)
        {
            // Wrap runs from the base constructor, before a derived constructor body.
            Parameter = param;
        }

        /// <summary>
        /// Returns the parameters value if it exists, otherwise null
        /// </summary>
        public string Value
        {
            get
            {
                if (Exists){
                    // This is the raw IEC text, e.g. string values still carry their quotes.
                    return Parameter.Value;
                }

                return null;
            }
        }

        public bool Exists{
            get{
                return (Parameter != null);
            }
        }
    }

    public class StructParameter : ParamAdapter
    {

        protected override void Wrap(IDataElement param)
        {
        }

        //scalar types

        public NumberParameter<T> ReadNumber<T>(string component) where T : IConvertible
        {
            // All Read methods index the wrapped element, so Exists must be true; when the indexer
            // yields null the returned adapter reports Exists false.
            NumberParameter<T> adapter = new NumberParameter<T>();
            adapter.Parameter = Parameter[component];
            return adapter;
        }

        public BooleanParameter ReadBool(string component)
        {
            BooleanParameter scalarParam = new BooleanParameter();
            scalarParam.Parameter = Parameter[component];
            return scalarParam;
        }

        public StringParameter ReadString(string component)
        {
            StringParameter stringParam = new StringParameter();
            stringParam.Parameter = Parameter[component];
            return stringParam;
        }

        //array types
        public ArrayParameter<T> ReadArray<T>(string component) where T : IConvertible
        {
            ArrayParameter<T> arrayParam = new ArrayParameter<T>();
            arrayParam.Parameter = Parameter[component];
            return arrayParam;
        }

        /// <summary>
        /// read an array with a predefined size, array will be resized correctly
        /// useful for "[..]"
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="component"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public ArrayParameter<T> ReadArray<T>(string component, int size) where T : IConvertible
        {
            ArrayParameter<T> arrayParam = new ArrayParameter<T>();
            arrayParam.Parameter = Parameter[component];
            // AdjustSize pads with default(T) or truncates to size.
            arrayParam.AdjustSize(size);
            return arrayParam;
        }

        //struct types
        public StructParameter ReadStruct(string component)
        {
            StructParameter structParam = new StructParameter();
            structParam.Parameter = Parameter[component];
            return structParam;
        }

        //write
        /// <summary>
        /// overwrite: add ' to component string and write
        /// </summary>
        /// <param name="txt"></param>
        public void Write(string component, string txt)
        {
            IDataElement param = Parameter[component];
            if (param != null)
            {
                // STRING components get the text wrapped in single quotes without escaping: "abc"
                // is stored as "'abc'". A missing component is skipped silently.
                if (ConvertIEC.GetTypeClass(param.BaseType) == TypeClass.STRING)
                    param.Value = "'" + txt + "'";
                else
                    param.Value = txt;
            }
        }

        public void Write(string component, IConvertible conv)
        {
            IDataElement param = Parameter[component];
            if (param != null)
            {
                // Convert.ToString uses the current culture and adds no quotes, even for STRING
                // components.
                string stNumber = Convert.ToString(conv);
                param.Value = stNumber;
            }
        }

    }

    /// <summary>
    /// Base class for scalar parameter in ParameterSetAdapter
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RangeParameter<T> : ParamAdapter where T : IConvertible
    {
        private T min;

        /// <summary>
        /// returns the minimum of the parameter range.
        /// </summary>
        public T Minimum
        {
            get { return min; }
        }

        private T max;

        /// <summary>
        /// returns the maximum of the parameter range.
        /// </summary>
        public T Maximum
        {
            get { return max; }
        }


        protected override void Wrap(IDataElement param)
        {
            // Minimum and Maximum stay default(T) when the parameter is no range type or a bound
            // does not parse, so 0..0 can mean no range.
            if (Exists && Parameter.IsRangeType)
            {
                ConvertIEC.TryParseNumeric<T>(Parameter.MinValue, out min);
                ConvertIEC.TryParseNumeric<T>(Parameter.MaxValue, out max);
            }
        }
    }

    /// <summary>
    /// Base class for scalar parameter in ParameterSetAdapter
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class NumberParameter<T> : ParamAdapter where T : IConvertible
    {
        T _numericValue;
        bool valid = false;

        /// <summary>
        /// returns the numeric parameter value.
        /// Does not work if parameter is array
        /// </summary>
        public T NumericValue
        {
            get { return _numericValue; }
        }

        public bool Valid{
            get { return valid; }
        }

        protected override void Wrap(IDataElement param)
        {
            if (Exists)
            {
                // Valid is false when the text is not an integer or does not fit T; NumericValue
                // is then default(T).
                valid = ConvertIEC.TryParseNumeric<T>(param.Value, out _numericValue);
            }
        }

        // implicit operator is hard to read at runtime 
        // so only useful for quick data access avoiding long parameterset access expressions
        public static implicit operator T(NumberParameter<T> param)
        {
            // Does not check Valid, so an invalid parameter reads as default(T); a null adapter
            // throws.
            return param.NumericValue;
        }

    }

    /// <summary>
    /// StringParameter class for access and to wrap the IEC Data Format
    /// the param should have a string
    /// </summary>
    public class StringParameter : ParamAdapter
    {
        bool _valid = false;
        string _stStringValue;

        /// <summary>
        /// Returns the string value
        /// </summary>
        public string StringValue
        {
            get { return _stStringValue; }
        }

        /// <summary>
        /// unwraps the parameter value if it is an IEC string
        /// </summary>
        /// <returns></returns>
        protected override void Wrap(IDataElement param)
        {

            if (Exists)
            {
                // Unquoted text gives a null StringValue.
                _valid = ConvertIEC.TryParseString(param.Value, out _stStringValue);
            }

        }

        // implicit operator is hard to read at runtime 
        // so only useful for quick data access avoiding long parameterset access expressions
        public static implicit operator string(StringParameter param)
        {
            return param.StringValue;
        }

    }


    /// <summary>
    /// Array wrapper for numeric Arrays
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ArrayParameter<T> : ParamAdapter where T : IConvertible
    {
        bool _valid = false;
        T[] _arrayElements;

        protected override void Wrap(IDataElement param)
        {
            if (Exists)
            {
                // "[1, 2, 3]" is split into "1", " 2", " 3" before parsing; "[]" gives an empty
                // array. An element that does not parse makes Wrap throw out of the Parameter
                // setter.
                _arrayElements = ParamUtil.CreateNumericArray<T>(param.Value, out _valid);
            }
        }

        /// <summary>
        /// IF the array is valid the elements are returned
        /// otherwhise null is returned
        /// </summary>
        public T[] ArrayElements
        {
            get{ return _arrayElements; }
        }

       
        /// <summary>
        /// quick access to array elements
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static implicit operator T[](ArrayParameter<T> param)
        {
            return param.ArrayElements;
        }

        /// <summary>
        /// Sets the size of the array to dimension size if the array is too big or too small
        /// </summary>
        /// <param name="size"></param>
        internal void AdjustSize(int size)
        {
            // A null array is created with the new size; a larger size appends default(T), a
            // smaller one truncates. Example: {10, 20} adjusted to 4 gives {10, 20, 0, 0}. A
            // negative size throws.
            if (_arrayElements==null || _arrayElements.Length!=size)
                Array.Resize<T>(ref _arrayElements, size);
        }

    }

    public class BooleanParameter : ParamAdapter
    {
        /// <summary>
        /// IF the Parameter is a Boolean valid will be true
        /// </summary>
        bool valid = false;
        /// <summary>
        /// Boolean value of the scalar type
        /// </summary>
        bool _booleanValue = false;

        /// <summary>
        /// Returns the value of the bool value if bool value is valid
        /// </summary>
        public bool BooleanValue
        {
            get { return _booleanValue; }
        }

        protected override void Wrap(IDataElement param)
        {
            if (Exists)
            {
                // On a parse failure BooleanValue is false; the implicit conversion does not check
                // valid.
                valid = ConvertIEC.TryParseBool(param.Value, out _booleanValue);
            }
        }

        public static implicit operator bool(BooleanParameter param)
        {
            return param.BooleanValue;
        }
    }

    public class EnumerationParameter<T> : ParamAdapter where T : IConvertible
    {
        private ExtEnumerationValue<T>[] _enums = new ExtEnumerationValue<T>[0];


        public ExtEnumerationValue<T>[] EnumValues
        {
            get { return _enums; }
        }

        #region Param Adapter

        /// <summary>
        /// Called when a new parameter is set
        /// inheriting class must wrap the value here
        /// </summary>
        /// <param name="param"></param>
        protected override void Wrap(IDataElement param)
        {
            if (Exists && param.IsEnumeration)
            {
                IEnumerationDataElement eparam = param as IEnumerationDataElement;
                if (eparam != null)
                {
                    IEnumerationValue[] enums = eparam.EnumerationValues;
                    // The length always matches EnumerationValues, but entries whose IEC value
                    // does not parse as T stay null. A non-enumeration parameter leaves EnumValues
                    // as it was, empty at first.
                    _enums = new ExtEnumerationValue<T>[enums.Length];
                    for (int i = 0; i < enums.Length; i++)
                    {
                        string valueIEC = eparam.GetValueForEnumeration(enums[i]);
                        T typedValue;
                        bool ok = ConvertIEC.TryParseNumeric<T>(valueIEC, out typedValue);
                        if (ok)
                        {
                            _enums[i] = new ExtEnumerationValue<T>(enums[i], typedValue);
                        }
                    }
                }
            }
        }
        #endregion

    }


    /// <summary>
    /// ParameterSetAdapter class for access and to wrap the parameters
    ///</summary>
    public class ParameterSetAdapter
    {
        readonly IParameterSet2 pset;

        /// <summary>
        /// wrap a parameter set in an adapter
        /// use Read*** functions to read parameter and unwrap them
        /// automatically from the IEC61131 String format(if required)
        /// and get Numeric/Boolean/Native Data Types directly
        /// 
        /// Waring: Casting f.i. to get
        ///  ushort value = ConvertIEC.(ushort)readParam(ParamID);
        /// will not work with doubles or ints but it does work from decimal
        /// see convert function
        /// </summary>
        /// <param name="pset">the parameterset is wrapped in this object</param>
        public ParameterSetAdapter(IParameterSet2 pset)
        {
            this.pset = pset;
        }

        //array types
        /// <summary>
        /// read an array with an arbitrary size, variable size will be resized correctly
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="paramID"></param>
        /// <returns></returns>
        public ArrayParameter<T> ReadArray<T>(long paramID) where T : IConvertible
        {
            ArrayParameter<T> arrayParam = new ArrayParameter<T>();
            arrayParam.Parameter = pset.GetParameter(paramID);
            return arrayParam;
        }

        /// <summary>
        /// read an array with a predefined size, array will be resized correctly
        /// useful for "[..]"
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="component"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public ArrayParameter<T> ReadArray<T>(long paramID, int size) where T : IConvertible
        {
            ArrayParameter<T> arrayParam = new ArrayParameter<T>();
            arrayParam.Parameter = pset.GetParameter(paramID);
            arrayParam.AdjustSize(size);
            return arrayParam;
        }

        //struct types
        public StructParameter ReadStruct(long paramID)
        {
            StructParameter structParam = new StructParameter();
            structParam.Parameter = pset.GetParameter(paramID);
            return structParam;
        }

        //scalar types
        public NumberParameter<T> ReadNumber<T>(long paramID) where T : IConvertible
        {
            NumberParameter<T> adapter = new NumberParameter<T>();
            adapter.Parameter = pset.GetParameter(paramID);
            return adapter;
        }

        public RangeParameter<T> ReadRange<T>(long paramID) where T : IConvertible
        {
            RangeParameter<T> adapter = new RangeParameter<T>();
            adapter.Parameter = pset.GetParameter(paramID);
            return adapter;
        }

        public BooleanParameter ReadBool(long paramID)
        {
            BooleanParameter scalarParam = new BooleanParameter();
            scalarParam.Parameter = pset.GetParameter(paramID);
            return scalarParam;
        }

        public StringParameter ReadString(long paramID)
        {
            StringParameter stringParam = new StringParameter();
            stringParam.Parameter = pset.GetParameter(paramID);
            return stringParam;
        }

        public EnumerationParameter<T> ReadEnumeration<T>(long paramID) where T : IConvertible
        {
            EnumerationParameter<T> enumParam = new EnumerationParameter<T>();
            enumParam.Parameter = pset.GetParameter(paramID);
            return enumParam;
        }

        //write

        public void Write(long paramID, byte[] ipBytes)
        {
            // Anything but exactly 4 bytes gives null: a STRING parameter then gets "''" because
            // null concatenates as empty, any other type gets null.
            string txt = ParamUtil.CreateArrayStringFromIP(ipBytes);
            Write(paramID, txt);
        }


        /// <summary>
        /// overwrite: add ' to txt and write
        /// </summary>
        /// <param name="txt"></param>
        public void Write(long paramID, string txt)
        {
            IParameter param = pset.GetParameter(paramID);
            if (param != null)
            {
                if (ConvertIEC.GetTypeClass(param.BaseType) == TypeClass.STRING)
                    param.Value = "'" + txt + "'";
                else
                    param.Value = txt;
            }
        }

        public void Write(long paramID, bool boolValue)
        {
            IParameter param = pset.GetParameter(paramID);
            if (param != null)
            {
                // Only a BOOL-typed parameter gets IEC boolean text; any other type gets
                // bool.ToString(), "True" or "False".
                string boolValueIEC = ConvertIEC.Format(boolValue, param);
                param.Value = boolValueIEC;
            }
        }

        public void Write(long paramID, object value)
        {
            IParameter param = pset.GetParameter(paramID);
            if (param != null)
            {
                // A null value throws inside Format.
                string valueIEC = ConvertIEC.Format(value, param);
                param.Value = valueIEC;
            }
        }


    }



    public class ParamUtil
    {

        /// <summary>
        /// Converts the IEC61131 string to a selected numeric format
        /// Throws an exception if an element cannot be converted.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="stValue"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static T[] CreateNumericArray<T>(string stValue, out bool error) where T : IConvertible
        {
            // Whitespace runs, line breaks included, collapse to one space before splitting. A
            // null stValue throws. Failure is signalled only by the exception; error is false
            // whenever the method returns.
            string stReplaced = Regex.Replace(stValue, "\\s+", " ");
            //Split Params
            string[] strParts = stReplaced.Split(new char[] { '[', ',', ']' }, StringSplitOptions.RemoveEmptyEntries);

            //Convert it to Params with type

            T[] resultArray = Array.ConvertAll<string, T>(strParts, delegate(string part)
            {
                bool overflow;
                T convertedPart;
                bool valueOK = ConvertIEC.TryParseNumeric<T>(part, out convertedPart, out overflow);
                if (valueOK)
                    return convertedPart;
                else
                    throw new Exception("Error converting array: " + stValue);
            });

            error = false;
            return resultArray;

        }

        /// <summary>
        /// Converts the IEC61131 string to a selected numeric format
        /// only returns valid arrays with exactly the given size
        /// Otherwise an exception is thrown.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="stValue"></param>
        /// <param name="size">expected number of elements</param>
        /// <returns></returns>
        public static T[] ParseNumericArray<T>(string stValue, int size) where T : IConvertible
        {
            bool error = false;
            T[] resultArray = CreateNumericArray<T>(stValue, out error);
            // Unlike AdjustSize this does not pad: "[1, 2]" with size 3 throws.
            if (resultArray.Length != size)
            {
                throw new Exception("Error converting array (wrong size): " + stValue);
            }
            return resultArray;
        }

        public static string CreateArrayStringFromIP(byte[] ipBytes)
        {
            // {10, 0, 0, 1} gives "[10, 0, 0, 1]"; null or any other length gives null.
            if (ipBytes != null && ipBytes.Length == 4)
            {
                string ip = "[" + ipBytes[0].ToString() + ", " + ipBytes[1].ToString()
                    + ", " + ipBytes[2].ToString() + ", " + ipBytes[3].ToString() + "]";
                return ip;
            }
            else
            {
                return null;
            }

        }
    }

    public class ExtEnumerationValue<T> : IEnumerationValue
    {
        private readonly string _identifier;
        private readonly string _visibleName;
        private readonly string _description;
        private readonly T _value;

        /// <summary>
        /// Identifier, name and description are copied once here; later changes to iEnum are not
        /// reflected.
        /// </summary>
        public ExtEnumerationValue(IEnumerationValue iEnum, T value)
        {
            _identifier = iEnum.Identifier;
            _visibleName = iEnum.VisibleName;
            _description = iEnum.Description;
            _value = value;
        }

        public T Value
        {
            get { return _value; }
        }

        #region IEnumerationValue Member

        public string Identifier
        {
            get { return _identifier; }
        }

        public string VisibleName
        {
            get { return _visibleName; }
        }

        public string Description
        {
            get { return _description; }
        }
        #endregion
    }

}
