/*
 * Defines an abstract base for device parameters that keeps per-parameter metadata and hands value
 * conversion and text formatting to an optional option object, passing values through unchanged
 * when no option is set. A set of static helpers serves every parameter type. They turn raw values
 * into display text, parse user text into typed values with a failure message, and map LXD
 * data-type names to a CLR type and an ItemDataType. They also supply the minimum and maximum for
 * each type. The offline value is kept in the owning ParameterList, keyed by Id, so ParameterList
 * must be assigned before OfflineValue is read or written.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

using Lanrovel.Engineering;
using DorsaVo;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.Parameter
{
    /// <summary>
    /// Derived classes provide the abstract identity members and fill the protected setters such as
    /// ValueDataType, ByteLength and Dependency. The members here only combine those values with
    /// the option object and the owning list.
    /// </summary>
    internal abstract class ParameterBase : IParameter
    {
        /// <summary>
        /// Created on first read of LxdFormatProvider and reused for every later call.
        /// </summary>
        private static CultureInfo lxdCulture;
        /// <summary>
        /// Shared by all instances and by the static helpers, so the static helpers trace through
        /// whatever this initializer produced, even before any instance exists.
        /// </summary>
        private static ITracing tracing = SystemManager.GetTracing(typeof(ParameterBase));

        public abstract ParameterId Id { get; }
        public abstract string DisplayName { get; }
        public abstract string FullName { get; }
        public abstract IParameterValue DefaultValue { get; }
        public abstract string Unit { get; }
        public abstract ItemDataType ItemDataType { get; }

        protected ParameterBase()
        {
            // The field is static, so a fallback tracing created for the first instance is then
            // used by every parameter and by all static helpers.
            if (tracing == null)
            {
                tracing = SystemManager.GetTracing(this);
            }
        }

        /// <summary>
        /// The CLR type of the parameter's value, set by derived classes, for example from the
        /// valueType that GetDataType returns.
        /// </summary>
        public Type ValueDataType { get; protected set; }
        public ParameterAttributes Attributes { get; protected set; }

        public abstract IItemDefinition GetItemDefinition(IConnection connection);

        /// <summary>
        /// Returns the same object as OptionBase through its public interface type. A null here
        /// means values pass through the conversion and text methods unchanged.
        /// </summary>
        public IParameterOption Option
        {
            get
            {
                return this.OptionBase;
            }
        }

        /// <summary>
        /// Stays 0 unless a derived class sets it. GetDataType only yields a non-zero length for
        /// VISIBLE_STRING and OCTET_STRING.
        /// </summary>
        public int ByteLength { get; protected set; }

        /// <summary>
        /// The owning list. It is settable only inside this assembly, and OfflineValue reads and
        /// writes through it without a null check.
        /// </summary>
        public ParameterList ParameterList { get; internal set; }

        /// <summary>
        /// Returns null while the parameter belongs to no list, so callers must handle a missing
        /// device.
        /// </summary>
        public Lanrovel.Model.Device.IDevice Device
        {
            get
            {
                if (this.ParameterList == null)
                {
                    return null;
                }
                return this.ParameterList.Device;
            }
        }

        /// <summary>
        /// Holds the conversion, formatting and parsing logic. The instance Parse calls it without
        /// a null check, so a null here makes that call throw inside its try block, and the
        /// exception text becomes the failure message.
        /// </summary>
        internal ParameterOptions.ParameterOptionBase OptionBase { get; set; }

        public Dependencies.IDependency Dependency { get; protected set; }

        #region Operators

        /// <summary>
        /// Uses the identifier string, so two parameters with the same Id print the same.
        /// </summary>
        public override string ToString()
        {
            return this.Id.IdString;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Maps a raw device value to the value the application uses. Option and OptionBase are the
        /// same object, so checking one and calling the other is consistent.
        /// </summary>
        public virtual object ConvertToValue(object deviceValue)
        {
            if (this.Option == null)
            {
                return deviceValue;
            }
            return this.OptionBase.ConvertToValue(deviceValue);
        }

        /// <summary>
        /// Reverse of ConvertToValue. With no option the value goes to the device as it is.
        /// </summary>
        public virtual object ConvertToDeviceValue(object value)
        {
            if (this.Option == null)
            {
                return value;
            }
            return this.OptionBase.ConvertToDeviceValue(value);
        }

        /// <summary>
        /// The value as text in the default number format.
        /// </summary>
        public string GetValueText(object value)
        {
            return this.GetValueText(value, NumberFormat.Default);
        }

        /// <summary>
        /// A null value always gives the literal "(null)", even when an option is set. With no
        /// option, numberFormat is ignored and the object's own ToString is used.
        /// </summary>
        public virtual string GetValueText(object value, NumberFormat numberFormat)
        {
            if (value == null)
            {
                return "(null)";
            }
            if (this.Option == null)
            {
                return value.ToString();
            }
            return this.OptionBase.GetValueText(value, numberFormat);
        }

        /// <summary>
        /// Formats any value as text. The branch order matters: strings come before IEnumerable,
        /// because a string is enumerable and would otherwise be split into characters. byte[]
        /// comes before the general IEnumerable branch, so it becomes one hex run instead of a
        /// comma-separated list.
        /// </summary>
        internal static string GetValueString(object value, NumberFormat numberFormat)
        {
            tracing.EnterMethod(value, numberFormat);

            string text = "";

            // All three casts are done before the try block. Each gives null when the value is not
            // of that type, which drives the branch choice below.
            string strValue = value as string;
            byte[] byteArrayValue = value as byte[];
            IEnumerable enumValue = value as IEnumerable;

            try
            {
                // Same placeholder text as GetValueText uses for null.
                if (value == null)
                {
                    text = "(null)";
                }
                else if (strValue != null)
                {
                    text = strValue;
                }
                else if (value.GetType().IsValueType)
                {
                    // convert to hex string if NumberedFormat is "HexNumber"
                    string formatString = "{0}";
                    // For any format other than HexNumber, or for a value type without a hex width
                    // here (such as decimal), formatString stays "{0}". The value is then printed
                    // with the regional culture.
                    bool isFloatOrDouble = false;
                    if (numberFormat == NumberFormat.HexNumber)
                    {
                        // The width follows the type size, padded with zeros: a byte 10 gives
                        // "0x0A", and an Int16 255 gives "0x00FF".
                        if ((value is Byte) || (value is SByte))
                        {
                            formatString = "0x{0:X2}";
                        }
                        else if ((value is Int16) || (value is UInt16))
                        {
                            formatString = "0x{0:X4}";
                        }
                        else if ((value is Int32) || (value is UInt32))
                        {
                            formatString = "0x{0:X8}";
                        }
                        else if ((value is Int64) || (value is UInt64))
                        {
                            formatString = "0x{0:X16}";
                        }
                        else if ((value is float) || (value is double))
                        {
                            isFloatOrDouble = true;
                        }
                    }
                    // Every value type goes through ConvertToHexString, even when no hex
                    // formatting was chosen. In that case it only applies "{0}".
                    text = ConvertToHexString(value, formatString, isFloatOrDouble);
                }
                else if (byteArrayValue != null)
                {
                    // Bytes are joined with no separator and no prefix, whatever numberFormat is:
                    // {0x01, 0xAB} gives "01AB".
                    text = "";
                    foreach (byte b in byteArrayValue)
                    {
                        text += string.Format(CultureSettings.RegionalSettings, "{0:X2}", b);
                    }
                }
                else if (enumValue != null)
                {
                    text = "";
                    foreach (object item in enumValue)
                    {
                        if (text.Length > 0)
                        {
                            text += ", ";
                        }
                        // Each element is formatted by a recursive call with the same
                        // numberFormat, so {1, 2} gives "1, 2", and nested collections are
                        // flattened the same way.
                        text += GetValueString(item, numberFormat);
                    }
                }
                else
                {
                    // Reference types that match no earlier branch use their own formatting under
                    // the regional culture.
                    text = string.Format(CultureSettings.RegionalSettings, "{0}", value);
                }
            }
            catch (Exception ex)
            {
                // A failure is traced, not thrown. Whatever text had been built before the
                // exception is returned, which can be a partial list.
                tracing.Exception(ex);
            }

            tracing.LeaveMethod(text);
            return text;
        }

        /// <summary>
        /// Returns the formatted text for integers. For float and double it shows the raw IEEE
        /// bytes in place of a numeric value. The caller sets isFloatOrDouble only for those two
        /// types, so buffer is never null when that flag is set.
        /// </summary>
        private static string ConvertToHexString(object value, string formatString, bool isFloatOrDouble)
        {
            string strValue = "";

            if (!isFloatOrDouble)
            {
                strValue = string.Format(CultureSettings.RegionalSettings, formatString, value);
            }
            else
            {
                byte[] buffer = null;

                if (value is float)
                {
                    // BitConverter yields bytes in machine order. On a little-endian machine 1.0f
                    // gives 00 00 80 3F, printed as "0x0000803F", so the digits are not the
                    // big-endian bit pattern.
                    buffer = BitConverter.GetBytes((float)value);
                }
                else if (value is double)
                {
                    buffer = BitConverter.GetBytes((double)value);
                }

                if (buffer != null)
                {
                    StringBuilder sb = new StringBuilder(buffer.Length * 2);
                    // Byte order is kept as BitConverter returned it: each byte is written as two
                    // upper-case hex digits.
                    foreach (byte b in buffer)
                    {
                        sb.AppendFormat("{0:X2}", b);
                    }
                    // A double always yields "0x" followed by 16 digits, and a float "0x" followed
                    // by 8.
                    strValue = "0x" + sb;
                }
            }
            return strValue;
        }

        /// <summary>
        /// An en-US culture built with user overrides off, so the decimal point and group separator
        /// stay "." and "," whatever the machine's regional settings are.
        /// </summary>
        internal static IFormatProvider LxdFormatProvider
        {
            get
            {
                if (lxdCulture == null)
                {
                    lxdCulture = new CultureInfo("en-US", false);
                }
                return lxdCulture;
            }
        }

        /// <summary>
        /// Parses user text through the option object. The result carries either a ParameterValue
        /// or a message, never both. If ParseValueText returns null without throwing, both Value
        /// and Message stay null.
        /// </summary>
        internal ParseResult Parse(string text, IFormatProvider formatProvider)
        {
            tracing.EnterMethod(text, formatProvider);

            ParseResult retVal = new ParseResult();
            string message = null;
            object newValue = null;

            try
            {
                // The exception is not passed on. Its message is what the caller sees in the
                // result.
                newValue = this.OptionBase.ParseValueText(text, formatProvider);
            }
            catch (Exception e)
            {
                tracing.Exception("Parse value failed.", e);
                message = e.Message;
            }

            // A null parse result counts as failure even without an exception, so message may be
            // null here.
            if (newValue == null)
            {
                retVal.Message = message;
            }
            else
            {
                retVal.Value = new ParameterValue(this, newValue);
            }

            tracing.LeaveMethod(retVal);
            return retVal;
        }

        /// <summary>
        /// Same as the overload below, but the failure message is thrown away, so callers only see
        /// a null return.
        /// </summary>
        internal static object Parse(Type destinationType, string valueString, IFormatProvider formatProvider)
        {
            string message;
            return Parse(destinationType, valueString, formatProvider, out message);
        }

        /// <summary>
        /// Converts text to the CLR type named by destinationType. Null arguments throw before the
        /// try block and reach the caller. Parse failures never throw: they return null and put a
        /// resource text in message.
        /// </summary>
        internal static object Parse(Type destinationType, string valueString, IFormatProvider formatProvider, out string message)
        {
            message = null;

            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }
            if (valueString == null)
            {
                throw new ArgumentNullException("valueString");
            }
            // A null provider falls back to the current thread culture, so the result can differ
            // between machines.
            if (formatProvider == null)
            {
                formatProvider = CultureInfo.CurrentCulture;
            }

            object value;

            try
            {
                // The text is trimmed and upper-cased for every numeric, boolean and date case.
                // Only the String and byte[] cases use the original valueString.
                string valueStringToParse = valueString.Trim().ToUpperInvariant();
                NumberStyles numberStyles = NumberStyles.Number;
                // A "0x" prefix switches to hex parsing and is cut off: "0x1F" for Int32 becomes
                // "1F" and parses to 31. The prefix test runs on the untrimmed text.
                if (valueString.StartsWith("0X", StringComparison.OrdinalIgnoreCase))
                {
                    numberStyles = NumberStyles.HexNumber;
                    valueStringToParse = valueStringToParse.Substring(2);
                }

                // The group separator comes from the chosen provider. With en-US, "1,000" for
                // Int32 finds "," and throws a FormatException, which the catch turns into the
                // invalid-input message.
                NumberFormatInfo numberFormat = NumberFormatInfo.GetInstance(formatProvider);
                switch (Type.GetTypeCode(destinationType))
                {
                    case TypeCode.SByte:
                        if(valueStringToParse.Contains(numberFormat.NumberGroupSeparator))
                        {
                            throw new FormatException("NumberGroupSeparator not allowed!");
                        }
                        value = SByte.Parse(valueStringToParse, numberStyles, formatProvider);
                        break;

                    case TypeCode.Int16:
                        if (valueStringToParse.Contains(numberFormat.NumberGroupSeparator))
                        {
                            throw new FormatException("NumberGroupSeparator not allowed!");
                        }
                        value = Int16.Parse(valueStringToParse, numberStyles, formatProvider);
                        break;

                    case TypeCode.Int32:
                        if (valueStringToParse.Contains(numberFormat.NumberGroupSeparator))
                        {
                            throw new FormatException("NumberGroupSeparator not allowed!");
                        }
                        value = Int32.Parse(valueStringToParse, numberStyles, formatProvider);
                        break;

                    case TypeCode.Int64:
                        if (valueStringToParse.Contains(numberFormat.NumberGroupSeparator))
                        {
                            throw new FormatException("NumberGroupSeparator not allowed!");
                        }
                        value = Int64.Parse(valueStringToParse, numberStyles, formatProvider);
                        break;

                    case TypeCode.Byte:
                        if (valueStringToParse.Contains(numberFormat.NumberGroupSeparator))
                        {
                            throw new FormatException("NumberGroupSeparator not allowed!");
                        }
                        value = Byte.Parse(valueStringToParse, numberStyles, formatProvider);
                        break;

                    case TypeCode.Boolean:
                        // Boolean.Parse ignores case, so the upper-casing does no harm. It accepts
                        // only the words true and false, not 0 or 1.
                        value = Boolean.Parse(valueStringToParse);
                        break;

                    case TypeCode.UInt16:
                        if (valueStringToParse.Contains(numberFormat.NumberGroupSeparator))
                        {
                            throw new FormatException("NumberGroupSeparator not allowed!");
                        }
                        value = UInt16.Parse(valueStringToParse, numberStyles, formatProvider);
                        break;

                    case TypeCode.UInt32:
                        if (valueStringToParse.Contains(numberFormat.NumberGroupSeparator))
                        {
                            throw new FormatException("NumberGroupSeparator not allowed!");
                        }
                        value = UInt32.Parse(valueStringToParse, numberStyles, formatProvider);
                        break;

                    case TypeCode.UInt64:
                        if (valueStringToParse.Contains(numberFormat.NumberGroupSeparator))
                        {
                            throw new FormatException("NumberGroupSeparator not allowed!");
                        }
                        value = UInt64.Parse(valueStringToParse, numberStyles, formatProvider);
                        break;

                    case TypeCode.Double:
                        if (valueStringToParse.Contains(numberFormat.NumberGroupSeparator))
                        {
                            throw new FormatException("NumberGroupSeparator not allowed!");
                        }
                        // Exponent and decimal point are added so text like "1.5E3" parses to
                        // 1500. The upper-casing keeps the exponent letter as "E".
                        value = Double.Parse(valueStringToParse, numberStyles | NumberStyles.AllowExponent | NumberStyles.AllowDecimalPoint, formatProvider);
                        break;

                    case TypeCode.Single:
                        // The Single case adds the exponent but has no group-separator check,
                        // unlike the integer and Double cases.
                        NumberStyles styles2 = numberStyles | NumberStyles.AllowExponent;
                        value = Single.Parse(valueStringToParse, styles2, formatProvider);
                        break;

                    case TypeCode.String:
                        // The untrimmed, original-case text is returned for strings.
                        value = valueString;
                        break;

                    case TypeCode.DateTime:
                        // Date text is parsed after trimming and upper-casing, under the chosen
                        // provider's date rules.
                        value = DateTime.Parse(valueStringToParse, formatProvider, DateTimeStyles.None);
                        break;

                    default:
                        // byte[] is reached through the default case because arrays have
                        // TypeCode.Object. If ParseArray returns null for a bad hex digit, no
                        // exception is raised and message stays null.
                        if (destinationType == typeof(byte[]))
                        {
                            value = ParseArray(valueString);
                        }
                        else
                        {
                            throw new NotSupportedException("Data type not supported.");
                        }
                        break;
                }
            }
            catch (NotSupportedException nse)
            {
                // Unsupported types are caught separately so the caller gets the data-type message
                // rather than the invalid-input message.
                tracing.Exception(string.Format(CultureInfo.InvariantCulture, "Parse failed: {0} -> {1}", valueString, destinationType), nse);
                value = null;
                message = Resources.DataTypeNotSupported;
            }
            catch (Exception e)
            {
                // All other parse errors, such as format and overflow, give the invalid-input
                // message.
                tracing.Exception(string.Format(CultureInfo.InvariantCulture, "Parse failed: {0} -> {1}", valueString, destinationType), e);
                value = null;
                message = Resources.InvalidInput;
            }

            return value;
        }

        /// <summary>
        /// Reads a hex string two characters per byte with no prefix or separators. An odd final
        /// character becomes a byte of its own: "ABC" gives {0xAB, 0x0C}. An empty string gives an
        /// empty array.
        /// </summary>
        private static byte[] ParseArray(string hexString)
        {
            string s = hexString.ToUpperInvariant();
            // Rounding up by one keeps the last half byte: a length of 3 gives 2 bytes.
            byte[] array = new byte[(s.Length + 1) / 2];
            for (int num = 0; num < array.Length; num++)
            {
                string value;
                // This is true for every full pair. Only the last index of an odd-length string
                // takes one character.
                if (s.Length >= num * 2 + 2)
                {
                    value = s.Substring(num * 2, 2);
                }
                else
                {
                    value = s.Substring(num * 2, 1);
                }

                // Any character that is not a hex digit, including a space or a "0x" prefix,
                // aborts with null, not a partial array.
                if (!byte.TryParse(value, NumberStyles.HexNumber, null, out array[num]))
                {
                    return null;
                }
            }

            return array;
        }

        /// <summary>
        /// Compares with invariant-culture string rules, so ordering does not depend on the UI
        /// culture. A null sorts before any non-null value.
        /// </summary>
        internal static int Compare(object a, object b)
        {
            return System.Collections.Comparer.DefaultInvariant.Compare(a, b);
        }

        /// <summary>
        /// Picks the text for the language in CultureSettings. A missing element gives null rather
        /// than an empty string.
        /// </summary>
        internal static string GetLocalizedString(LXDLocalizedElement lxdLocalizedElement)
        {
            if (lxdLocalizedElement == null)
            {
                return null;
            }
            return lxdLocalizedElement.GetLocalizedCDATA(CultureSettings.Language);
        }

        /// <summary>
        /// Maps the LXD data-type name of an element to a CLR type, an ItemDataType and, for the
        /// two fixed-length string types, a byte length. A display factor or a fractional step then
        /// forces the CLR type to double but leaves itemDataType unchanged.
        /// </summary>
        internal static void GetDataType(LXDElement lxdElement, out Type valueType, out ItemDataType itemDataType, out int byteLength)
        {
            // Defaults used when no data type resolves: no CLR type, String item type and length
            // 0.
            valueType = null;
            itemDataType = ItemDataType.String;
            byteLength = 0;

            var lxdDataType = LXDServiceProvider.ResolveTemplateElement<LXDDataType>(lxdElement);

            // Without a data type element the method returns here, so the display-factor and
            // limits checks below are skipped.
            if (lxdDataType == null)
            {
                return;
            }

            // Matching ignores case because the name is upper-cased first. An unknown name leaves
            // valueType null, but the checks below can still set it to double.
            string dataType = lxdDataType.Value.ToUpperInvariant();

            //1. definition for LXD 2.0
            if (dataType == "INT32VD")
            {
                valueType = typeof(Int32);
                itemDataType = ItemDataType.Integer32;
            }
            else if (dataType == "INT32VH")
            {
                valueType = typeof(Int32);
                itemDataType = ItemDataType.Integer32;
            }
            else if (dataType == "INT16VH")
            {
                valueType = typeof(Int16);
                itemDataType = ItemDataType.Integer16;
            }
            else if (dataType == "INT8VH")
            {
                valueType = typeof(SByte);
                itemDataType = ItemDataType.Integer8;
            }
            else if (dataType == "UINT32VH")
            {
                valueType = typeof(UInt32);
                itemDataType = ItemDataType.Unsigned32;
            }
            else if (dataType == "UINT16VH")
            {
                valueType = typeof(UInt16);
                itemDataType = ItemDataType.Unsigned16;
            }
            else if (dataType == "UINT8VH")
            {
                valueType = typeof(Byte);
                itemDataType = ItemDataType.Unsigned8;
            }
            else if (dataType == "VSTRING")
            {
                valueType = typeof(String);
                itemDataType = ItemDataType.String;
            }
            else if (dataType == "OSTRING")
            {
                valueType = typeof(Byte[]);
                itemDataType = ItemDataType.OctetString;
            }
            else if (dataType == "UNSIGNED_64")
            {
                valueType = typeof(UInt64);
                itemDataType = ItemDataType.Unsigned64;
            }
            else if (dataType == "UNSIGNED_32")
            {
                valueType = typeof(UInt32);
                itemDataType = ItemDataType.Unsigned32;
            }
            else if (dataType == "UNSIGNED_16")
            {
                valueType = typeof(UInt16);
                itemDataType = ItemDataType.Unsigned16;
            }
            else if (dataType == "UNSIGNED_8")
            {
                valueType = typeof(Byte);
                itemDataType = ItemDataType.Unsigned8;
            }
            else if (dataType == "INTEGER_64")
            {
                valueType = typeof(Int64);
                itemDataType = ItemDataType.Integer64;
            }
            else if (dataType == "INTEGER_32")
            {
                valueType = typeof(Int32);
                itemDataType = ItemDataType.Integer32;
            }
            else if (dataType == "INTEGER_16")
            {
                valueType = typeof(Int16);
                itemDataType = ItemDataType.Integer16;
            }
            else if (dataType == "INTEGER_8")
            {
                valueType = typeof(SByte);
                itemDataType = ItemDataType.Integer8;
            }
            else if (dataType == "BITFIELD_8")
            {
                valueType = typeof(Byte);
                itemDataType = ItemDataType.Unsigned8;
            }
            else if (dataType == "BITFIELD_16")
            {
                valueType = typeof(UInt16);
                itemDataType = ItemDataType.Unsigned16;
            }
            else if (dataType == "BITFIELD_32")
            {
                valueType = typeof(UInt32);
                itemDataType = ItemDataType.Unsigned32;
            }
            else if (dataType == "BITFIELD_64")
            {
                valueType = typeof(UInt64);
                itemDataType = ItemDataType.Unsigned64;
            }
            else if (dataType == "VISIBLE_STRING")
            {
                valueType = typeof(String);
                itemDataType = ItemDataType.String;
                // Convert.ToInt16 throws when the declared length does not fit in a short. Only
                // this case and OCTET_STRING set byteLength.
                byteLength = Convert.ToInt16(lxdDataType.ByteLength);
            }
            else if (dataType == "OCTET_STRING")
            {
                valueType = typeof(Byte[]);
                itemDataType = ItemDataType.OctetString;
                byteLength = Convert.ToInt16(lxdDataType.ByteLength);
            }
            else if (dataType == "FLOAT_32")
            {
                valueType = typeof(Single);
                itemDataType = ItemDataType.Float32;
            }
            else if (dataType == "FLOAT_64")
            {
                valueType = typeof(Double);
                itemDataType = ItemDataType.Float64;
            }
            else if (dataType == "DATE")
            {
                valueType = typeof(DateTime);
                itemDataType = ItemDataType.DateTime;
            }
            else if (dataType == "BOOLEAN")
            {
                valueType = typeof(Boolean);
                itemDataType = ItemDataType.Boolean;
            }

            //Check, if it is a floating point value (by reading the "DisplayFactor" of the lxd)
            LXDElement resolvedElement = LXDServiceProvider.ResolveTemplateElement<LXDDisplayFactor>(lxdElement);

            // These checks run after the name mapping and override it. An integer type with a
            // scaled display becomes double.
            if (resolvedElement != null)
            {
                var baseElement = resolvedElement as LXDDisplayFactor;
                // Any denominator other than "1" forces double: "10" does, while "1" or a missing
                // denominator keeps the mapped type.
                if (baseElement.Denominator != null && baseElement.Denominator != "1")
                {
                    valueType = typeof(double);
                }
            }

            //Check, if it is a floating point value (by reading the "limits" of the lxd)
            resolvedElement = LXDServiceProvider.ResolveTemplateElement<LXDLimits>(lxdElement);

            if (resolvedElement != null)
            {
                var limitsElement = resolvedElement as LXDLimits;
                // Only a step written with a leading "0." counts as fractional: "0.5" forces
                // double, while "1.5" or ".5" does not.
                if (limitsElement.Step != null && limitsElement.Step.StartsWith("0.", StringComparison.OrdinalIgnoreCase))
                {
                    valueType = typeof(double);
                }
            }
        }

        /// <summary>
        /// Converts stored text to a typed value with fixed en-US rules, independent of the user
        /// culture. Unlike the static Parse, it has no hex prefix handling and no group-separator
        /// check, and it reports no message. Every failure or unsupported type yields null.
        /// </summary>
        internal static object ConvertStringToGivenType(Type destinationType, string strValue)
        {
            // Either argument being null returns null at once, with nothing traced.
            if (strValue == null || destinationType == null)
            {
                return null;
            }

            //use en-US culture for integer and float types
            CultureInfo cultureEnUs = new CultureInfo("en-US", false);

            object convertedObj = null;

            try
            {
                // Each TryParse failure leaves convertedObj null without throwing. The catch below
                // is for exceptions that TryParse does not cover.
                switch (Type.GetTypeCode(destinationType))
                {
                    case TypeCode.SByte:
                        sbyte pSByte;
                        if (SByte.TryParse(strValue, NumberStyles.Number, cultureEnUs, out pSByte))
                        {
                            convertedObj = pSByte;
                        }
                        break;

                    case TypeCode.Int16:
                        short pInt16;
                        if (Int16.TryParse(strValue, NumberStyles.Number, cultureEnUs, out pInt16))
                        {
                            convertedObj = pInt16;
                        }
                        break;

                    case TypeCode.Int32:
                        int pInt32;
                        if (Int32.TryParse(strValue, NumberStyles.Number, cultureEnUs, out pInt32))
                        {
                            convertedObj = pInt32;
                        }
                        break;

                    case TypeCode.Int64:
                        long pInt64;
                        if (Int64.TryParse(strValue, NumberStyles.Number, cultureEnUs, out pInt64))
                        {
                            convertedObj = pInt64;
                        }
                        break;

                    case TypeCode.Byte:
                        byte pByte;
                        if (Byte.TryParse(strValue, NumberStyles.Number, cultureEnUs, out pByte))
                        {
                            convertedObj = pByte;
                        }
                        break;

                    case TypeCode.Boolean:
                        bool pBool = false;
                        // "true" and "false" are accepted in any case. Failing that, the integers
                        // 0 and 1 map to false and true, while "2" or "yes" gives null.
                        if (Boolean.TryParse(strValue, out pBool))
                        {
                            convertedObj = pBool;
                            break;
                        }

                        Int32 pInt;
                        // This overload takes no provider, so the integer form is read with the
                        // current culture rules.
                        if (Int32.TryParse(strValue, out pInt))
                        {
                            if (pInt == 0)
                            {
                                convertedObj = false;
                            }
                            else if (pInt == 1)
                            {
                                convertedObj = true;
                            }
                        }
                        break;

                    case TypeCode.UInt16:
                        ushort pUInt16;
                        if (UInt16.TryParse(strValue, NumberStyles.Number, cultureEnUs, out pUInt16))
                        {
                            convertedObj = pUInt16;
                        }
                        break;

                    case TypeCode.UInt32:
                        uint pUInt32;
                        if (UInt32.TryParse(strValue, NumberStyles.Number, cultureEnUs, out pUInt32))
                        {
                            convertedObj = pUInt32;
                        }
                        break;

                    case TypeCode.UInt64:
                        ulong pUInt64;
                        if (UInt64.TryParse(strValue, NumberStyles.Number, cultureEnUs, out pUInt64))
                        {
                            convertedObj = pUInt64;
                        }
                        break;

                    case TypeCode.Double:
                        double pDouble;
                        // Thousands and exponent are allowed under en-US, so "1,234.5e2" gives
                        // 123450.
                        NumberStyles doubleNumberStyle = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign |
                                NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
                        if (Double.TryParse(strValue, doubleNumberStyle, cultureEnUs, out pDouble))
                        {
                            convertedObj = pDouble;
                        }
                        break;

                    case TypeCode.Single:
                        float pSingle;
                        // NumberStyles.Number has no exponent flag, so "1e3" fails for Single and
                        // gives null, although the same text succeeds for Double.
                        if (Single.TryParse(strValue, NumberStyles.Number, cultureEnUs, out pSingle))
                        {
                            convertedObj = pSingle;
                        }
                        break;

                    case TypeCode.String:
                        convertedObj = strValue;
                        break;

                    case TypeCode.DateTime:
                        DateTime pDateTime;
                        if (DateTime.TryParse(strValue, cultureEnUs, DateTimeStyles.None, out pDateTime))
                        {
                            convertedObj = pDateTime;
                        }
                        break;

                    default:
                        if (destinationType == typeof(byte[]))
                        {
                            // Goes through the same hex reader as Parse, so a bad digit gives
                            // null.
                            convertedObj = ParseArray(strValue);
                        }
                        else
                        {
                            // Unsupported types are traced as errors but not thrown, and the
                            // result stays null.
                            tracing.Error("Can not convert to type: " + destinationType);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are traced with the input and target type and become a null result.
                tracing.Exception(string.Format(CultureInfo.InvariantCulture, "Conversion failed: {0} -> {1}", strValue, destinationType), ex);
                convertedObj = null;
            }

            return convertedObj;
        }

        /// <summary>
        /// Returns the boxed minimum of the type, so callers must compare it against values of the
        /// same CLR type. String, byte[] and a null type (TypeCode.Empty) reach the default case,
        /// are traced and give null.
        /// </summary>
        internal static object GetMinValue(Type valueType)
        {
            switch (Type.GetTypeCode(valueType))
            {
                case TypeCode.SByte:
                    return SByte.MinValue;

                case TypeCode.Int16:
                    return Int16.MinValue;

                case TypeCode.Int32:
                    return Int32.MinValue;

                case TypeCode.Int64:
                    return Int64.MinValue;

                case TypeCode.Byte:
                    return Byte.MinValue;

                case TypeCode.Boolean:
                    return false;

                case TypeCode.UInt16:
                    return UInt16.MinValue;

                case TypeCode.UInt32:
                    return UInt32.MinValue;

                case TypeCode.UInt64:
                    return UInt64.MinValue;

                case TypeCode.Double:
                    return Double.MinValue;

                case TypeCode.Single:
                    return Single.MinValue;

                case TypeCode.DateTime:
                    return DateTime.MinValue;

                default:
                    tracing.Error("Can not get min value of type: " + valueType);
                    return null;
            }
        }

        /// <summary>
        /// Same minimums keyed by item data type, boxed as the CLR types that GetDataType pairs
        /// with each entry. String and OctetString have no minimum and give null after a traced
        /// error.
        /// </summary>
        internal static object GetMinValue(ItemDataType itemDataType)
        {
            switch (itemDataType)
            {
                case ItemDataType.Boolean:
                    return false;

                case ItemDataType.Unsigned8:
                    return Byte.MinValue;

                case ItemDataType.DateTime:
                    return DateTime.MinValue;

                case ItemDataType.Float64:
                    return Double.MinValue;

                case ItemDataType.Float32:
                    return Single.MinValue;

                case ItemDataType.Integer16:
                    return Int16.MinValue;

                case ItemDataType.Integer32:
                    return Int32.MinValue;

                case ItemDataType.Integer64:
                    return Int64.MinValue;

                case ItemDataType.Integer8:
                    return SByte.MinValue;

                case ItemDataType.Unsigned16:
                    return UInt16.MinValue;

                case ItemDataType.Unsigned32:
                    return UInt32.MinValue;

                case ItemDataType.Unsigned64:
                    return UInt64.MinValue;

                default:
                    tracing.Error("Can not get min value of type: " + itemDataType);
                    return null;
            }
        }

        /// <summary>
        /// Upper counterpart of GetMinValue(Type), with the same null result for unsupported and
        /// null types. For Double and Single it returns the largest finite value, not infinity.
        /// </summary>
        internal static object GetMaxValue(Type valueType)
        {
            switch (Type.GetTypeCode(valueType))
            {
                case TypeCode.SByte:
                    return SByte.MaxValue;

                case TypeCode.Int16:
                    return Int16.MaxValue;

                case TypeCode.Int32:
                    return Int32.MaxValue;

                case TypeCode.Int64:
                    return Int64.MaxValue;

                case TypeCode.Byte:
                    return Byte.MaxValue;

                case TypeCode.Boolean:
                    return true;

                case TypeCode.UInt16:
                    return UInt16.MaxValue;

                case TypeCode.UInt32:
                    return UInt32.MaxValue;

                case TypeCode.UInt64:
                    return UInt64.MaxValue;

                case TypeCode.Double:
                    return Double.MaxValue;

                case TypeCode.Single:
                    return Single.MaxValue;

                case TypeCode.DateTime:
                    return DateTime.MaxValue;

                default:
                    tracing.Error("Can not get max value of type: " + valueType);
                    return null;
            }
        }

        /// <summary>
        /// Upper counterpart of GetMinValue(ItemDataType). Boolean tops out at true, and
        /// string-like types give null.
        /// </summary>
        internal static object GetMaxValue(ItemDataType itemDataType)
        {
            switch (itemDataType)
            {
                case ItemDataType.Boolean:
                    return true;

                case ItemDataType.Unsigned8:
                    return Byte.MaxValue;

                case ItemDataType.DateTime:
                    return DateTime.MaxValue;

                case ItemDataType.Float64:
                    return Double.MaxValue;

                case ItemDataType.Float32:
                    return Single.MaxValue;

                case ItemDataType.Integer16:
                    return Int16.MaxValue;

                case ItemDataType.Integer32:
                    return Int32.MaxValue;

                case ItemDataType.Integer64:
                    return Int64.MaxValue;

                case ItemDataType.Integer8:
                    return SByte.MaxValue;

                case ItemDataType.Unsigned16:
                    return UInt16.MaxValue;

                case ItemDataType.Unsigned32:
                    return UInt32.MaxValue;

                case ItemDataType.Unsigned64:
                    return UInt64.MaxValue;

                default:
                    tracing.Error("Can not get max value of type: " + itemDataType);
                    return null;
            }
        }

        #endregion

        #region local values

        /// <summary>
        /// The locally stored value kept in the ParameterList, not read from the device.
        /// </summary>
        public IParameterValue OfflineValue
        {
            get
            {
                // Reading needs ParameterList to be set. A stored null means nothing was saved
                // yet.
                object value = this.ParameterList.GetValue(this.Id);
                if (value == null)
                {
                    // With nothing stored, the value is null but the default's device value and
                    // verified flag are carried, so callers can still show the default.
                    return new ParameterValue(this, null, this.DefaultValue.DeviceValue, this.DefaultValue.IsVerified);
                }
                return new ParameterValue(this, value);
            }
            set
            {
                // Assigning null is ignored and does not clear a stored value.
                if (value == null)
                {
                    return;
                }

                //Save the value only, if required by configuration
                if (this.DoNotSaveOfflineValueForThisParameter == true)
                {
                    // With this flag set, writes are silently dropped, and the getter keeps
                    // returning the earlier stored value or the default.
                    return;
                }

                // Only the inner value is stored, under this parameter's Id, so a later read wraps
                // it in a new ParameterValue.
                this.ParameterList.StoreValue(this.Id, value.Value);
            }
        }

        /// <summary>
        /// Defaults to false, so offline values are saved unless code in this assembly sets it.
        /// </summary>
        internal bool DoNotSaveOfflineValueForThisParameter { get; set;}

        #endregion
    }
}
