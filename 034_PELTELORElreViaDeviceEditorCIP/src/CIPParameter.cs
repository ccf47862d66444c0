namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
    using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;
    using PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Represents a single fieldbus parameter that can be edited in the DeviceEditor.
    /// </summary>
    public class CIPParameter : ICloneable
    {
        /// <summary>
        /// Gets or sets the current value of the parameter.
        /// </summary>
        public string Value { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the comment regarding this parameter.
        /// </summary>
        /// <remarks>The user interface is able to display this comment as tooltip for this parameter.</remarks>
        public string Comment { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the number of the line from the description resp. xml file which should automatically recognized in a syntax error.
        /// </summary>
        public UInt32 Line { get; set; } = 0U;
        /// <summary>
        /// Gets or sets a value indicating whether this instance should jump to a specific line upon error.
        /// </summary>
        /// <value><c>true</c> if [jump line when error]; otherwise, <c>false</c>.</value>
        public bool JumpLineWhenError { get; set; } = false;
        /// <summary>
        /// Gets or sets a value indicating if an error occurs to abort the transmission.
        /// </summary>
        /// <value><c>true</c> if [abort when error]; otherwise, <c>false</c>.</value>
        public bool AbortWhenError { get; set; } = false;
        /// <summary>
        /// Gets or sets the line in which to jump if an error occurs.
        /// </summary>
        /// <remarks>Not supported by the implicit messaging.</remarks>
        public UInt32 JumpLine { get; set; } = 0U;
        /// <summary>
        /// Gets or sets the name of the field parameter as displayed in the text area for parameters.
        /// </summary>
        public string ParameterName { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the unit of the field parameter displayed behind the value of a field parameter in the text area for parameters.
        /// </summary>
        public string UnitString { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets a string that can provided additional help for the user. This help is used as a tooltip in the text area for parameters.
        /// </summary>
        public string HelpString { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the minimum value of a field parameter.
        /// </summary>
        public string Minimum { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the maximum value of a field parameter.
        /// </summary>
        public string Maximum { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the default value of a field parameter.
        /// </summary>
        /// <remarks>The value is also set as the <see cref="CIPParameter.Value"/>.</remarks>
        public string stDefault { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the reserved field of the parameter entry.
        /// </summary>
        public byte Reserved { get; set; } = 0;
        /// <summary>
        /// Gets or sets the size of the compact link path of the field parameter which is used to retrieve the field parameter from a proxy if it is available on an explicit message.
        /// </summary>
        public byte LinkPathSize { get; set; } = 0;
        private EPath _linkPath = null;
        /// <summary>
        /// Gets or sets the (optional) link path to the Parameter Object which is then used when uploading the parameters during a connection.
        /// </summary>
        public EPath LinkPath
        {
            get
            {
                // A link path read as an empty string is replaced by a packed path Class 0x0F,
                // Instance = parameter number, Attribute 1, built on every get. This only happens
                // for addressable parameters with a known instance.
                if (_linkPath != null
                    && _linkPath.IsNullString)
                {
                    if (ParameterInstance != null
                        && ParameterInstance.Value <= UInt32.MaxValue)
                    {
                        if(IsNotAddressable==false)
                        {
                            EPath ret = new EPath(EPath.EPathType.PACKED);
                            ret.AppendLogicalSegment(EPath.LogicalSegmentType.CLASS, 0xF);
                            ret.AppendLogicalSegment(EPath.LogicalSegmentType.INSTANCE, ParameterInstance.Value);
                            ret.AppendLogicalSegment(EPath.LogicalSegmentType.ATTRIBUTE, 0x1);
                            return ret;
                        }    
                    }

                }

                // Always return immediately, even if no default link path from Param entry was generated.

                return _linkPath;
            }
            set
            {
                _linkPath = value;
            }
        }

        /// <summary>
        /// Gets or sets the descriptor of the parameter.
        /// </summary>
        public UInt16 Descriptor { get; set; } = 0;

        /// <summary>
        /// Gets or sets the <see cref="CipDataType"/> of the field parameter. Only elementary data types are supported in ElreVia.
        /// </summary>
        public CipDataType Datatype
        {
            get
            {
                return (CipDataType)this._usDataType;
            }
            set
            {
                if (this._usDataType != (UInt16)value
                    && this._enumtypelist != null)
                {
                    this._enumtypelist.Clear();
                }
                // A change of data type invalidates the old enumeration entries, so they are
                // cleared; the EnumtypeList getter then rebuilds BOOL or bit-string entries
                // lazily.
                this._usDataType = (UInt16)value;
                //always set DataSize by Datatype if not provided by EDS directly, 
                //as some devices provided a wrong size inside the EDS (see ADIEU-863), affecting data serialization szenarios

                DataSize = (byte)((CIPDataTypeExtension.GetBitSize(value) + 7) / 8);
            }
        }
        private UInt16 _usDataType = 0;
        private List<EnumType> _enumtypelist = new List<EnumType>();

        /// <summary>
        /// Gets or sets the parameter groups this parameter belongs to.
        /// </summary>
        public List<CIPParameterGroup> Groups { get; set; } = new List<CIPParameterGroup>();

        /// <summary>
        /// Returns the default value of this parameter. 
        /// If the parameter is a EDS enumeration parameter, but it could not retrieve it, it returns a empty value.
        /// Otherwise it returns the default value.
        /// </summary>
        /// <param name="rawData">If <c>true</c> the value is given to the device, unscaled.</param>
        /// <returns>The default value as a string</returns>
        public string GetDefaultValue(bool rawData = false)
        {
            // The enumeration lookup for the default, minimum and maximum always uses raw form.
            // Only GetValue passes rawData through.
            string stValue = GetEnumerationValue(stDefault, true);

            if (stValue == null
                && !rawData)
            {
                stValue = this.GetScaledValue(stDefault);
            }

            // Bit strings are converted even when raw data is requested, because their literal
            // must be turned into a plain number either way.
            if (stValue == null
                && CIPDataTypeExtension.IsBitString(this.Datatype))
            {
                stValue = this.GetScaledValue(stDefault);
            }

            //EDS parsing can yield no default value. With this, a fallback is provided.
            if (stValue == null)
            {
                stValue = stDefault;
            }

            return stValue;
        }

        /// <summary>
        /// Returns the value of this parameter. 
        /// If the parameter is a EDS enumeration parameter, but it could not retrieve it, it returns a empty value.
        /// Otherwise it returns the scaled value.
        /// </summary>
        /// <param name="rawData">If <c>true</c> the value is given to the device, unscaled.</param>
        /// <returns>the value as a string</returns>
        public string GetValue(bool rawData = false)
        {
            string stValue = GetEnumerationValue(Value, rawData);

            if (stValue == null
                && !rawData)
            {
                stValue = GetScaledValue(Value);
            }

            if (stValue == null
                && CIPDataTypeExtension.IsBitString(Datatype))
            {
                stValue = GetScaledValue(Value);
            }

            if (stValue == null)
            {
                stValue = Value;
            }

            return stValue;
        }

        /// <summary>
        /// Gets a value indicating if it is a enumeration parameter (EDS).
        /// </summary>
        public bool IsEnumType
        {
            get
            {
                // Bit strings also get a generated "Bit n" list, but it lists bit positions rather
                // than values, so it does not count as an enumeration.
                return this.EnumtypeList != null && this.EnumtypeList.Count > 0 && CIPDataTypeExtension.IsBitString(this.Datatype) == false;
            }
        }

        /// <summary>
        /// Gets the current enumeration value (EDS).
        /// </summary>
        /// <returns>The matching enumeration type; <c>Null</c> otherwise</returns>
        public EnumType GetEnumValue()
        {
            if (this.EnumtypeList == null)
            {
                return null;
            }
            return this.EnumtypeList.GetEnumType(this.Datatype, this.Value);
        }

        /// <summary>
        ///  Sets the current enumeration value (EDS).
        /// </summary>
        /// <param name="stRawValue">Raw value.</param>
        public void SetEnumValue(string stRawValue, bool bitString)
        {
            EnumType et = null;
            if (EnumtypeList != null
                && EnumtypeList.Count > 0
                && !string.IsNullOrEmpty(stRawValue))
            {
                // Bit strings keep the given text, because their list holds bit positions and not
                // values.
                if (bitString)
                {
                    Value = stRawValue;
                    return;
                }

                // First throws InvalidOperationException when no entry has this numeric value.
                et = EnumtypeList.First(item => string.Equals(item.EnumValue.ToString(), stRawValue, StringComparison.InvariantCultureIgnoreCase));

                if (Datatype == CipDataType.BOOL)
                {
                    // BOOL is stored as TRUE or FALSE so that it matches the literals the parser
                    // and EnumtypeList use.
                    Value = et.EnumValue > 0 ? "TRUE" : "FALSE";
                }
                else
                {
                    Value = et.EnumValue.ToString();
                }
            }
        }

        /// <summary>
        /// Returns the minimum value of this parameter.
        /// If the parameter is a EDS enumeration parameter, but it could not retrieve it, it returns a empty value.
        /// Otherwise it returns the default value.
        /// </summary>
        /// <param name="rawData">If <c>true</c> the value is given to the device, unscaled.</param>
        /// <returns></returns>
        public string GetMinimumValue(bool rawData = false)
        {
            string stValue = GetEnumerationValue(Minimum, true);

            if (stValue == null
                && !rawData)
            {
                stValue = GetScaledValue(Minimum);
            }

            if (stValue == null
                && CIPDataTypeExtension.IsBitString(Datatype))
            {
                stValue = GetScaledValue(Minimum);
            }

            if (stValue == null)
            {
                stValue = Minimum;
            }

            return stValue;
        }

        /// <summary>
        /// Returns the maximum value of this parameter.
        /// If the parameter is a EDS enumeration parameter, but it could not retrieve it, it returns a empty value.
        /// Otherwise it returns the default value.
        /// </summary>
        /// <param name="rawData">If <c>true</c> the value is given to the device, unscaled.</param>
        /// <returns></returns>
        public string GetMaximumValue(bool rawData = false)
        {
            string stValue = GetEnumerationValue(Maximum, true);

            if (stValue == null
                && !rawData)
            {
                stValue = GetScaledValue(Maximum);
            }

            if (stValue == null
                && CIPDataTypeExtension.IsBitString(Datatype))
            {
                stValue = GetScaledValue(Maximum);
            }

            if (stValue == null)
            {
                stValue = Maximum;
            }

            return stValue;
        }

        /// <summary>
        /// Sets the default value.
        /// </summary>
        /// <param name="stRawData"></param>
        public void SetDefaultValue(string stRawData)
        {
            Value = stRawData;
        }

        /// <summary>
        /// Sets the current value (unscaled, if necessary).
        /// </summary>
        /// <param name="stRawData">The value to set.</param>
        public void SetValue(string stRawData, bool rawData = false)
        {
            // Bit strings, strings and explicit raw input are stored verbatim without parsing or
            // scaling.
            if (CIPDataTypeExtension.IsBitString(Datatype)
                || CIPDataTypeExtension.IsString(Datatype)
                || rawData)
            {
                Value = stRawData;
                return;
            }

            // Scaled parameters are parsed as LREAL, because a scaled input may carry decimals
            // even when the device type is an integer.
            TypeClass convertedTypeClass = (SupportScaling || SupportsExtendedPrecisionScaling) ? CIPDataTypeExtension.GetTypeClass(CipDataType.LREAL) : CIPDataTypeExtension.GetTypeClass(Datatype);

            switch (convertedTypeClass)
            {
                case TypeClass.Real:
                    // The parser returns the IEEE bit pattern in a long; the bytes are
                    // reinterpreted as float or double, not converted numerically.
                    long rawValueA = IecParser.GetRawValue(stRawData, convertedTypeClass);
                    float flt = BitConverter.ToSingle(BitConverter.GetBytes(rawValueA), 0);
                    // G8 and G17 are round-trip precisions for float and double, so no digits are
                    // lost in the stored text.
                    this.Value = flt.ToString("G8", CultureInfo.InvariantCulture);
                    break;
                case TypeClass.LReal:
                    long rawValueB = IecParser.GetRawValue(stRawData, convertedTypeClass);
                    double dbl = BitConverter.ToDouble(BitConverter.GetBytes(rawValueB), 0);
                    this.Value = dbl.ToString("G17", CultureInfo.InvariantCulture);
                    break;
                default:
                    long rawValue = IecParser.GetRawValue(stRawData, CIPDataTypeExtension.GetTypeClass(Datatype));
                    this.Value = IecParser.GetStringValue(BitConverter.GetBytes(rawValue), CIPDataTypeExtension.GetTypeClass(Datatype));
                    break;
            }
            if (SupportScaling || SupportsExtendedPrecisionScaling)
            {
                NumberFormatInfo nf = new NumberFormatInfo();
                nf.NumberDecimalSeparator = ".";
                double dblValue = Convert.ToDouble(this.Value, nf);
                int nrOfDecimalPlaces = 0;
                if (SupportsExtendedPrecisionScaling)
                {
                    nrOfDecimalPlaces = this.DecimalPrecision;
                }
                // A zero multiplier or base would divide by zero, so the value is then kept
                // unscaled.
                if (this.ScalingMultiplier * this.ScalingBase != 0)
                {
                    // Inverse of GetScaledValue: raw = scaled * div * 10^places / (mult * base) -
                    // offset, truncated toward zero. For example mult 1, div 10, base 1, offset 0,
                    // places 0 and scaled 2.5 give raw 25.
                    dblValue = (long)(dblValue * this.ScalingDivider * Math.Pow(10, nrOfDecimalPlaces) / (this.ScalingMultiplier * this.ScalingBase)) - (long)this.ScalingOffset;
                }
                this.Value = dblValue.ToString(nf);
            }
        }

        /// <summary>
        /// The byte size of the parameter. Defaults to designated Data Type.
        /// </summary>
        public byte DataSize { get; set; } = 0;
        /// <summary>
        /// Gets or sets a value indicating if the parameter is fixed.
        /// </summary>
        /// <value><c>true</c> if this <see cref="Parameter" /> is fixed; otherwise, <c>false</c>.</value>
        public bool bIsFixed { get; set; } = false;

        /// <summary>
        /// Gets the default value of the parameter as a signed value.
        /// </summary>
        /// <value>The default value as a signed value.</value>
        public Int64 DefaultSignedValue
        {
            get
            {
                Int64 rawValue = 0;
                try
                {
                    rawValue = IecParser.GetRawValue(stDefault, CIPDataTypeExtension.GetTypeClass(Datatype));
                }
                catch
                {
                    
                }
                return rawValue;
            }
        }

        /// <summary>
        /// Gets or sets the scaling multiplier.
        /// </summary>
        public UInt32 ScalingMultiplier { get; set; } = 0U;

        /// <summary>
        /// Gets or sets the scaling devisor.
        /// </summary>
        public UInt32 ScalingDivider { get; set; } = 0U;

        /// <summary>
        /// Gets or sets the scaling base.
        /// </summary>
        public UInt32 ScalingBase { get; set; } = 0U;

        /// <summary>
        /// Gets or sets the scaling offset.
        /// </summary>
        public UInt32 ScalingOffset { get; set; } = 0U;
       
        /// <summary>
        /// Gets or sets the scaling link multiplier.
        /// </summary>
        public UInt32 MultiplierLink { get; set; } = 0U;

        /// <summary>
        /// Gets or sets the scaling link devisor.
        /// </summary>
        public UInt32 DevisorLink { get; set; } = 0U;

        /// <summary>
        /// Gets or sets the scaling link base.
        /// </summary>
        public UInt32 BaseLink { get; set; } = 0U;

        /// <summary>
        /// Gets or sets the scaling link offset.
        /// </summary>
        public UInt32 OffsetLink { get; set; } = 0U;

        /// <summary>
        /// Gets or sets the decimal precision.
        /// </summary>
        public byte DecimalPrecision { get; set; } = 0;

        /// <summary>
        /// Gets the enumeration type values based on the EDS item.
        /// </summary>
        public ReadOnlyCollection<EnumType> EnumtypeList
        {
            get
            {
                // An empty list is rebuilt on each read for BOOL and bit strings. For other types
                // it stays empty and the returned collection is empty.
                if (this._enumtypelist == null || this._enumtypelist.Count == 0)
                {
                    if (this.Datatype == CipDataType.BOOL)
                    {
                        this._enumtypelist = new List<EnumType>();
                        EnumType et1 = new EnumType();
                        EnumType et2 = new EnumType();
                        et1.EnumString = "FALSE";
                        et1.EnumValue = 0;
                        this._enumtypelist.Add(et1);
                        et2.EnumString = "TRUE";
                        et2.EnumValue = 1;
                        this._enumtypelist.Add(et2);
                    }
                    else if (CIPDataTypeExtension.IsBitString(this.Datatype))
                    {
                        this._enumtypelist = new List<EnumType>();
                        // With no maximum given, all bits of DataSize are listed: 2 bytes give
                        // bits 0..15.
                        int maxBit = this.DataSize * 8 - 1;
                        int minBit = 0;
                        if (string.IsNullOrEmpty(this.Maximum) == false)
                        {
                            maxBit = IecParser.GetMaxBitPosition(this.Maximum);
                        }
                        if (string.IsNullOrEmpty(this.Minimum) == false)
                        {
                            minBit = IecParser.GetMinBitPosition(this.Minimum);
                        }
                        for (int i = minBit; i <= maxBit; i++)
                        {
                            EnumType et = new EnumType();
                            et.EnumString = "Bit " + i;
                            et.EnumValue = (ulong)i;
                            this._enumtypelist.Add(et);
                        }
                    }
                }

                // The returned wrapper is read-only, but it shares the backing list, so later
                // changes to the list show through it.
                return this._enumtypelist?.AsReadOnly();
            }
        }

        private string GetEnumerationValue(string stRawValue, bool rawData)
        {
            EnumType et = this.EnumtypeList.GetEnumType(this.Datatype, stRawValue);
            if (et == null)
            {
                return null;
            }

            string stValue;

            if (CIPDataTypeExtension.IsBitString(this.Datatype))
            {
                if (rawData)
                {
                    object value_;
                    TypeClass typeclass_;
                    // A raw bit string is normalised through the IEC literal converter, for
                    // example a typed literal, to its plain numeric text.
                    APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetLiteralValue(stRawValue, out value_, out typeclass_);
                    stValue = value_.ToString();
                }
                else
                {
                    stValue = IecParser.GetRawValue(stRawValue, CIPDataTypeExtension.GetTypeClass(Datatype)).ToString();
                }
            }
            else
            {
                // For non-bit types, raw data gives the numeric value and otherwise the display
                // text.
                stValue = rawData ? et.EnumValue.ToString() : et.EnumString;
            }

            return stValue;
        }

        /// <summary>
        /// Gets the raw value for a given value.
        /// </summary>
        /// <param name="stScaledValue">The scaled value to convert.</param>
        /// <returns>Argument <paramref name="stScaledValue"/> as raw value.</returns>
        public string GetRawValue(string stScaledValue)
        {
            string stRawValue = string.Empty;
            double dblValue = 0;
            int nrOfDecimalPlaces = 0;

            // Comma is a correct decimal separator from the user point of view, but C#
            // works only with decimal point. That's why the comma has to be replaced. Otherwise
            // it is not possible to convert the string to a double value.
            stScaledValue = stScaledValue.Replace(",", ".");
            NumberFormatInfo nf = new NumberFormatInfo();
            nf.NumberDecimalSeparator = ".";

            if (stScaledValue != "")
            {
                // Empty input returns an empty string. Text that is not numeric throws a
                // FormatException to the caller.
                dblValue = Convert.ToDouble(stScaledValue, nf);
                if (SupportsExtendedPrecisionScaling)
                {
                    nrOfDecimalPlaces = DecimalPrecision;
                }
                // The product is computed in UInt32 and can wrap to zero or another value for
                // large multiplier and base values.
                if (ScalingMultiplier * ScalingBase != 0)
                {
                    // Same formula as in SetValue, but the offset is subtracted after truncation,
                    // so 2.57 with div 10 gives (long)25.7 = 25, minus offset.
                    dblValue = ((long)(dblValue * ScalingDivider * Math.Pow(10, nrOfDecimalPlaces) / (ScalingMultiplier * ScalingBase))) - ScalingOffset;
                }
                stRawValue = dblValue.ToString();
            }
            return stRawValue;
        }

        /// <summary>
        /// Gets the scaled value for a given value.
        /// </summary>
        /// <param name="stRawValue">The raw value to convert.</param>
        /// <returns>Argument <paramref name="stRawValue"/> as scaled value.</returns>
        public string GetScaledValue(string stRawValue)
        {
            // Null rather than empty signals "no conversion" to the Get*Value fallbacks. String
            // types and empty input always give null.
            string stReturnValue = null;
            IConverterFromIEC ic = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            if (stRawValue != "")
            {
                if (!CIPDataTypeExtension.IsBitString(Datatype) && !CIPDataTypeExtension.IsString(Datatype))
                {
                    TypeClass typeclass_;
                    object value_;
                    ic.GetLiteralValue(stRawValue, out value_, out typeclass_);
                    double dblValue = Convert.ToDouble(value_);
                    int nrOfDecimalPlaces = 0;
                    if (SupportsExtendedPrecisionScaling)
                    {
                        nrOfDecimalPlaces = DecimalPrecision;
                    }
                    // A zero divider leaves the result null, so callers fall back to the unscaled
                    // text.
                    if (ScalingDivider != 0)
                    {
                        // scaled = (raw + offset) * mult * base / (div * 10^places). With raw 25,
                        // offset 0, mult 1, base 1, div 10 and places 0 this gives 2.5.
                        stReturnValue = ((dblValue + ScalingOffset) * ScalingMultiplier * ScalingBase / (ScalingDivider * Math.Pow(10, nrOfDecimalPlaces))).ToString(CultureInfo.InvariantCulture);
                    }
                }
                else if (CIPDataTypeExtension.IsBitString(Datatype))
                {
                    TypeClass typeclass_;
                    object value_;
                    ic.GetLiteralValue(stRawValue, out value_, out typeclass_);
                    stReturnValue = value_.ToString();
                }
            }
            return stReturnValue;
        }

        /// <summary>
        /// Set the parameter to Generic Parameter
        /// </summary>
        public void GenericParameter()
        {
            this.ParameterName = "Generic Parameter";
            this.Datatype = CipDataType.USINT;
            this.stDefault = "0";
            this.Value = "0";
            this.IsGenericParameter = true;
            this.LinkPath = new EPath(EPath.EPathType.PACKED);
            this.LinkPath.SetEPath("20 01 24 01 30 01", true);
        }

        /// <summary>
        /// Set the parameter to Generic Parameter
        /// </summary>
        /// <param name="stParameterName">parameter Name</param>
        /// <param name="DataType">Data Type</param>
        public void GenericParameter(string stParameterName, CipDataType DataType)
        {
            this.ParameterName = stParameterName;
            this.Datatype = DataType;
            if (DataType == CipDataType.BOOL)
            {
                this.stDefault = "FALSE";
                this.Value = "FALSE";
            }
            else
            {
                this.stDefault = "0";
                this.Value = "0";
            }
            this.IsGenericParameter = true;
            this.LinkPath = new EPath(EPath.EPathType.PACKED);
        }

        #region EDS Parser

        #region EDS Read Out
        /// <summary>
        /// Gets or sets a value indicating if this parameter is a manual created Generic Parameter.
        /// </summary>
        public bool IsGenericParameter { get; set; }

        /// <summary>
        /// Gets the EDS content for this parameter
        /// </summary>
        /// <param name="builder"></param>
        public void GetEDSContent(StringBuilder builder)
        {
            this.GetParameterEdsContent(builder);
            if (this.IsEnumType)
            {
                builder.AppendLine();
                this.GetEnumEdsContent(builder);
            }
        }

        private void GetParameterEdsContent(StringBuilder builder)
        {
            builder.AppendLine(string.Format("Param{0} = ", this.ParameterInstance));
            // The reserved field is always written as 0, whatever value Reserved holds.
            builder.AppendLineWithComment("0,", "$ reserved, shall equal 0");
            string comment = "$ Link Path Size, Link Path";
            // The path is only emitted with a positive size, so an empty path is written as two
            // empty fields.
            if (this.LinkPath != null && this.LinkPathSize > 0)
            {
                builder.AppendLineWithComment(string.Format("{0},{1},", this.LinkPathSize, this.LinkPath), comment);
            }
            else
            {
                builder.AppendLineWithComment(",,", comment);
            }
            builder.AppendLineWithComment(string.Format("0x{0:X4},", this.Descriptor), "$ Descriptor");
            builder.AppendLineWithComment(string.Format("0x{0:X2},", (UInt16)this.Datatype), "$ Data Type");
            builder.AppendLineWithComment(string.Format("{0},", this.DataSize), "$ Data Size in bytes");
            builder.AppendLineWithComment("\"" + this.ParameterName + "\"," , "$ name");
            builder.AppendLineWithComment("\"" + this.UnitString + "\"," , "$ units");
            builder.AppendLineWithComment("\"" + this.HelpString + "\"," , "$ help string");

            string stMin = this.Minimum;
            string stMax = this.Maximum;
            // Get Default value in correct format
            string stDefValue = this.stDefault;

            if (this.Datatype == CipDataType.BOOL)
            {
                // EDS entries hold numbers, so BOOL texts are converted to 0 or 1 before they are
                // written.
                stMin = stMin.BoolToIntString();
                stMax = stMax.BoolToIntString();
                stDefValue = stDefValue.BoolToIntString();
            }
            // If there is no Default Value take 0
            if (string.IsNullOrEmpty(stDefValue))
            {
                stDefValue = "0";
            }

            builder.AppendLineWithComment(stMin + "," + stMax + "," + stDefValue + ",", "$ min, max, default data values");
            comment = "$ mult, div, base, offset scaling";
            if (this.SupportScaling || this.SupportsExtendedPrecisionScaling)
            {
                builder.AppendLineWithComment(string.Format("{0},{1},{2},{3},", this.ScalingMultiplier, this.ScalingDivider, this.ScalingBase, this.ScalingOffset), comment);
            }
            else
            {
                builder.AppendLineWithComment(",,,,", "$ mult, div, base, offset scaling");
            }
            comment = "$ mult, div, base, offset links";

            builder.AppendLineWithComment(this.SupportScalingLinks
                ? string.Format("{0},{1},{2},{3},", this.MultiplierLink, this.DevisorLink, this.BaseLink, this.OffsetLink)
                : ",,,,", comment);
            // A precision of 0 is written as an empty field and closes the entry with the
            // semicolon.
            builder.AppendLineWithComment(this.DecimalPrecision != 0 ? string.Format("{0};", this.DecimalPrecision) : ";", "$ decimal places");

        }

        private void GetEnumEdsContent(StringBuilder builder)
        {
            builder.AppendLine(string.Format("Enum{0} =", this.ParameterInstance));
            // Enum entries are comma-separated, and only the last entry ends with a semicolon.
            // Last throws on an empty list, so this is only reached when IsEnumType holds.
            var lastEntry = this.EnumtypeList.Last();
            foreach (var enumValue in this.EnumtypeList)
            {
                builder.Append(string.Format("{0}, \"{1}\"", enumValue.EnumValue, enumValue.EnumString));
                if (enumValue == lastEntry)
                {
                    builder.AppendLine(";");
                }
                else
                {
                    builder.AppendLine(",");
                }
            }
        }

        #endregion

        #region ICloneable Member

        /// <summary>
        /// Creates a new object, which is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object, which is a copy of this instance.
        /// </returns>
        public virtual object Clone()
        {
            CIPParameter o2 = new CIPParameter();
            o2.CopyAllDataFrom(this);
            return o2;
        }

        #endregion

        /// <summary>
        /// Copies all data from original device and overrides current settings.
        /// </summary>
        /// <param name="original">The original device.</param>
        public void CopyAllDataFrom(CIPParameter original)
        {
            // IsReadOnly writes a descriptor bit, and CopyEDSDataFrom later replaces the whole
            // descriptor, so this assignment has no lasting effect.
            this.IsReadOnly = original.IsReadOnly;
            this.IsGenericParameter = original.IsGenericParameter;
            this.Line = original.Line;
            this.JumpLineWhenError = original.JumpLineWhenError;
            this.AbortWhenError = original.AbortWhenError;
            this.JumpLine = original.JumpLine;
            this.Value = original.Value;
            this.Comment = original.Comment;
            this.ParameterName = original.ParameterName;
            this.bIsFixed = original.bIsFixed;
            CopyEDSDataFrom(original);
        }

        /// <summary>
        /// Copies all data from original device and overrides current settings.
        /// </summary>
        /// <param name="original">The original device.</param>
        public void CopyEDSDataFrom(CIPParameter original)
        {
            this.ParamKey = original.ParamKey;
            this.EnumKey = original.EnumKey;
            this.Reserved = original.Reserved;
            this.LinkPathSize = original.LinkPathSize;
            if (original.LinkPath != null)
            {
                this.LinkPath = new EPath(EPath.EPathType.PACKED);
                // The link path is deep-copied into a new EPath, so edits to the clone do not
                // affect the original.
                this.LinkPath.Clone(original.LinkPath);
            }
            this.Descriptor = original.Descriptor;
            // The backing field is copied instead of Datatype, so that the DataSize recomputation
            // and the enumeration clearing are skipped and DataSize stays exactly as copied.
            this._usDataType = original._usDataType;
            this.DataSize = original.DataSize;
            this.UnitString = original.UnitString;
            this.HelpString = original.HelpString;
            this.Minimum = original.Minimum;
            this.Maximum = original.Maximum;
            this.stDefault = original.stDefault;
            this.ScalingMultiplier = original.ScalingMultiplier;
            this.ScalingDivider = original.ScalingDivider;
            this.ScalingBase = original.ScalingBase;
            this.ScalingOffset = original.ScalingOffset;
            this.MultiplierLink = original.MultiplierLink;
            this.DevisorLink = original.DevisorLink;
            this.BaseLink = original.BaseLink;
            this.OffsetLink = original.OffsetLink;
            this.DecimalPrecision = original.DecimalPrecision;
            // The enumeration list is copied, but the entries are shared between the copy and the
            // original, so changes to entries such as Fixed affect both.
            this._enumtypelist = original._enumtypelist == null ? null : new List<EnumType>(original._enumtypelist);
            // The group list is copied, but the group objects are shared.
            this.Groups = new List<CIPParameterGroup>(original.Groups);
        }

        #region eds parsing

        private void ParseEnumLine(string stLine)
        {
            // The fields come in value/text pairs. Values that cannot be parsed are skipped, and
            // an odd trailing value throws IndexOutOfRange, which the catch swallows.
            this._enumtypelist = new List<EnumType>();
            string[] stFields = CIPHelper.SplitLine(stLine);
            if (stFields.Length == 0) return;
            for (int i = 0; i < stFields.Length; i += 2)
            {
                try
                {
                    // The value is converted using the data type already parsed, so ParseParamLine
                    // must set the data type before calling this.
                    string stNewValue = EdsParser.ConvertToIEC(stFields[i], Datatype);
                    NumberStyles style;
                    stFields[i] = stNewValue.NormalizeNumericString(out style);
                    if (ulong.TryParse(stFields[i], style, null, out ulong value) == false)
                    {
                        continue;
                    }
                    var type = new EnumType
                    {
                        EnumValue = value,
                        EnumString = stFields[i + 1].NormalizeEdsString() ?? string.Empty,
                    };
                    this._enumtypelist.Add(type);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Requires the enumeration list to exist first. An index with no matching entry gives
        /// FindIndex -1, the indexer throws, and the catch ignores the pair.
        /// </summary>
        private void ParseFixedLine(string stLine)
        {
            this.bIsFixed = true;
            string[] stFields = CIPHelper.SplitLine(stLine);
            if (stFields.Length == 0) return;
            for (int i = 0; i < stFields.Length; i += 2)
            {
                try
                {
                    byte byIndex;
                    string stNewValue = EdsParser.ConvertToIEC(stFields[i], CipDataType.USINT);
                    NumberStyles style;
                    stFields[i] = stNewValue.NormalizeNumericString(out style);
                    if (byte.TryParse(stFields[i], style, null, out byIndex) == false)
                        continue;
                    // next token is the fixed state
                    string stFixed = stFields[i + 1];
                    int nIndex = this._enumtypelist.FindIndex(item => (item.EnumValue == byIndex));
                    this._enumtypelist[nIndex].Fixed = true;
                    // The fixed state must be numeric; any value other than 0 counts as true.
                    this._enumtypelist[nIndex].FixedValue = Convert.ToBoolean(Convert.ToUInt16(stFixed));
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Parses an eds line to extract its informations.
        /// </summary>
        /// <param name="stKey">The informations saved in the line.</param>
        /// <param name="stLine">The line to parse.</param>
        /// <param name="stEnumLine">The line with enumeration values</param>
        /// <param name="stFixedLine">The line with fixed parameter state</param>
        /// <returns>
        /// Returns true if parsing was successful.
        /// </returns>
        public bool ParseParamLine(string stKey, string stLine, string stEnumLine, string stFixedLine)
        {
            string[] stFields = CIPHelper.SplitLine(stLine);
            int nIndex = 0;
            // The key is normalised to its canonical keyword plus number. An unknown key rejects
            // the whole line before any field is read.
            ParamKey = NormalizeParamKey(stKey);
            if (string.IsNullOrEmpty(ParamKey))
            {
                return false;
            }
            foreach (string stField in stFields)
            {
                string stNewValue = stField.NormalizeNumericString(out NumberStyles style);
                string stText = stField.NormalizeEdsString();
                // The field position in the EDS Param entry selects the target. Fields after
                // position 20 are ignored.
                switch (nIndex++)
                {
                    case 0:
                        // TryParse failure yields 0, so empty or malformed numeric fields become 0
                        // silently.
                        byte.TryParse(stNewValue, style, null, out byte tempReserved);
                        Reserved = tempReserved;
                        break;
                    case 1:
                        byte.TryParse(stNewValue, style, null, out byte tempLinkPathSize);
                        LinkPathSize = tempLinkPathSize;
                        break;
                    case 2:
                        LinkPath = new EPath();
                        LinkPath.SetEPath(stText, true);
                        break;
                    case 3:
                        ushort.TryParse(stNewValue, style, null, out ushort tempDescriptor);
                        Descriptor = tempDescriptor;
                        break;
                    case 4:
                        // The data type is written to the field directly to avoid the setter,
                        // which would clear enumerations and override DataSize before field 5 is
                        // read.
                        ushort.TryParse(stNewValue, style, null, out _usDataType);
                        // The enumeration and fixed lines are parsed here because they need the
                        // data type and must come before the default value, which reads
                        // EnumtypeList.
                        if (string.IsNullOrEmpty(stEnumLine) == false)
                        {
                            this.ParseEnumLine(stEnumLine);
                        }
                        if (string.IsNullOrEmpty(stFixedLine) == false)
                        {
                            this.ParseFixedLine(stFixedLine);
                        }
                        break;
                    case 5:
                        byte.TryParse(stNewValue, style, null, out byte tempDataSize);
                        DataSize = tempDataSize;
                        //we prefer the datasize of datatype over that one  provided by EDS, as some devices provide wrong dimensions within eds file (see ADIEU-863, ADIEU-1553)
                        if (!CIPDataTypeExtension.IsString(this.Datatype) && (CIPDataTypeExtension.GetBitSize(this.Datatype) / 8) != DataSize)
                        {
                            DataSize = (byte)(CIPDataTypeExtension.GetBitSize(this.Datatype) / 8);
                        }
                        break;
                    case 6:
                        this.ParameterName = stText ?? string.Empty;
                        break;
                    case 7:
                        this.UnitString = stText ?? string.Empty;
                        break;
                    case 8:
                        this.HelpString = stText ?? string.Empty;
                        break;
                    case 9:
                        // Min, max and default depend on DataSize and on the fixed and enumeration
                        // state set by the earlier fields.
                        this.Minimum = this.GetParamMinValue(stField, Datatype);
                        break;
                    case 10:
                        this.Maximum = this.GetParamMaxValue(stField, Datatype);
                        break;
                    case 11:
                        this.stDefault = this.GetParamDefaultValue(stField, Datatype);
                        // Parsing resets the current value to the default.
                        this.Value = this.stDefault;
                        break;
                    case 12:
                        UInt32.TryParse(stNewValue, style, null, out uint uiValue);
                        this.ScalingMultiplier = uiValue;
                        break;
                    case 13:
                        UInt32.TryParse(stNewValue, style, null, out uiValue);
                        this.ScalingDivider = uiValue;
                        break;
                    case 14:
                        UInt32.TryParse(stNewValue, style, null, out uiValue);
                        this.ScalingBase = uiValue;
                        break;
                    case 15:
                        UInt32.TryParse(stNewValue, style, null, out uiValue);
                        this.ScalingOffset = uiValue;
                        break;
                    case 16:
                        UInt32.TryParse(stNewValue, style, null, out uiValue);
                        this.MultiplierLink = uiValue;
                        break;
                    case 17:
                        UInt32.TryParse(stNewValue, style, null, out uiValue);
                        this.DevisorLink = uiValue;
                        break;
                    case 18:
                        UInt32.TryParse(stNewValue, style, null, out uiValue);
                        this.BaseLink = uiValue;
                        break;
                    case 19:
                        UInt32.TryParse(stNewValue, style, null, out uiValue);
                        this.OffsetLink = uiValue;
                        break;
                    case 20:
                        byte.TryParse(stNewValue, style, null, out byte byValue);
                        this.DecimalPrecision = byValue;
                        break;
                }
            }
            // An empty line still sets ParamKey, but it reports failure.
            return (stFields.Length == 0) ? false : true;
        }

        private string GetParamDefaultValue(string stParam, CipDataType Datatype)
        {
            string retParam = EdsParser.ConvertToIEC(stParam, Datatype);
            if (CIPDataTypeExtension.IsBitString(Datatype))
            {
                if (retParam != "")
                {
                    IConverterFromIEC ic = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                    TypeClass typeClass;
                    object value = null;
                    ic.GetLiteralValue(retParam, out value, out typeClass);
                    retParam = value.ToString();
                }
                // A fixed bit string needs its fixed bits merged into the default, so the value
                // stored in the device is valid.
                if (this.bIsFixed)
                {
                    // add value of fixed parameter too, because we need a valid defalt value stored in the device
                    retParam = IecParser.InsertFixedValue(this.ParameterName, retParam, this.EnumtypeList);
                }
            }
            return retParam;
        }

        private string GetParamMaxValue(string stParam, CipDataType Datatype)
        {
            string retParam = EdsParser.ConvertToIEC(stParam, Datatype);
            if (CIPDataTypeExtension.IsBitString(Datatype))
            {
                NumberFormatInfo nf = new NumberFormatInfo();
                nf.NumberDecimalSeparator = ".";
                if (retParam == "")
                {
                    if (this.DataSize == 0)
                    {
                        retParam = "0";
                    }
                    else
                    {
                        // With no maximum, all bits are set: DataSize 2 gives 2^16 - 1 = 65535.
                        // For 8 bytes the value passes through double, so the result is imprecise.
                        retParam = (((ulong)Math.Pow(2, this.DataSize * 8)) - 1).ToString(nf);
                    }
                }
            }
            return retParam;
        }

        private string GetParamMinValue(string stParam, CipDataType Datatype)
        {
            string retParam = EdsParser.ConvertToIEC(stParam, Datatype);
            if (CIPDataTypeExtension.IsBitString(Datatype))
            {
                if (retParam == "")
                {
                    retParam = "0";
                }
                IConverterFromIEC ic = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                TypeClass typeClass;
                object value = null;
                ic.GetLiteralValue(retParam, out value, out typeClass);
                // Any literal that evaluates to zero, such as a typed zero, is normalised to the
                // text 0.
                if (value.ToString() == "0")
                {
                    retParam = "0";
                }
            }
            return retParam;
        }
        #endregion
        #region Descriptor Bit Mask
        private bool ReadDescriptorBit(int index)
        {
            // The bits are taken from little-endian descriptor bytes, so index 0 is the least
            // significant bit of the UInt16.
            BitArray ba = new BitArray(BitConverter.GetBytes(this.Descriptor));
            return ba.Get(index);
        }

        private void SetDescriptorBit(int index, bool value)
        {
            BitArray ba = new BitArray(BitConverter.GetBytes(this.Descriptor));
            ba.Set(index, value);
            // The descriptor is rebuilt from all 16 bits. Only the bit at index is changed.
            this.Descriptor = 0;
            for (int i = 0; i != 16; i++)
            {
                if (ba[i])
                {
                    this.Descriptor |= (UInt16)(1 << i);
                }
            }
        }

        /// <summary>
        /// Indicates if the Parameter supports GetAttributeSingle with the DeviceNet Class instead of the Parameter class. 
        /// </summary>
        public bool SupportSettablePath
        {
            get
            {
                return ReadDescriptorBit(0);
            }
            set
            {
                SetDescriptorBit(0, value);
            }
        }


        /// <summary>
        /// Indicates if the Parameter supports Enumerated Strings (enum values from a group of parameters used for get_enum_string UCMM service).
        /// </summary>
        public bool GetEnumeratedStringSupported
        {
            get
            {
                return ReadDescriptorBit(1);
            }
            set
            {
                SetDescriptorBit(1, value);
            }
        }

        /// <summary>
        /// If this option bit is set to 1, then the parameter supports scaling. It must also provide initialized static Scaling attribute (multiplier, divisor, base and offset).
        /// </summary>
        public bool SupportScaling
        {
            get
            {
                return ReadDescriptorBit(2);
            }
            set
            {
                SetDescriptorBit(2, value);
            }
        }

        /// <summary>
        /// If this option bit is set to 1, the multiplier, divisor, base, and offset scaling parameters are to be retrieved as 16-bit scalar link paths are applicable.
        /// </summary>
        public bool SupportScalingLinks
        {
            get
            {
                return ReadDescriptorBit(3);
            }
            set
            {
                SetDescriptorBit(3, value);
            }
        }

        /// <summary>
        /// Indicates if the Parameter has a read-only value.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return ReadDescriptorBit(4);
            }
            set
            {
                SetDescriptorBit(4, value);
            }
        }

        /// <summary>
        /// Indicates if the Parameter is solely for viewing operational data (i.e., temperature gauge). 
        /// </summary>
        /// <remarks>
        /// In general, monitor objects cannot be written.
        /// </remarks>

        public bool IsMonitor
        {
            get
            {
                return ReadDescriptorBit(5);
            }
            set
            {
                SetDescriptorBit(5, value);
            }
        }

        /// <summary>
        /// If this option bit is set to 1, then the parameter supports the extended precision scaling. 
        /// It must also provide initialized static Scaling attribute (multiplier, divisor, base, offset, and decimal precision). 
        /// </summary>

        public bool SupportsExtendedPrecisionScaling
        {
            get
            {
                return ReadDescriptorBit(6);
            }
            set
            {
                SetDescriptorBit(6, value);
            }
        }


        /// <summary>
        /// If this option bit is set to 1, then the parameter supports enumerations and minimum, maximum value ranges. 
        /// </summary>

        public bool AllowsEnumerationsAndMinMaxRange
        {
            get
            {
                // Bit 7 has no accessor here, and it is kept unchanged by SetDescriptorBit.
                return ReadDescriptorBit(8);
            }
            set
            {
                SetDescriptorBit(8, value);
            }
        }

        /// <summary>
        /// If this option bit is set to 1, then the parameter is a non-displayed parameter. 
        /// These parameters may not appear when enumerating the parameter list, however they will be accessible with the program parameter object attribute IDs (Attribute 8: Program Parameters, Attribute 9: Program Parameter List, and Attribute 10: Program Parameter List Members). 
        /// </summary>
        public bool IsNonDisplayedParameter
        {
            get
            {
                return ReadDescriptorBit(9);
            }
            set
            {
                SetDescriptorBit(9, value);
            }
        }

        /// <summary>
        /// If this option bit is set to 1, then the parameter is actually an indirect parameter reference. 
        /// The parameter number attribute references a different parameter number whose parameter data is to be used for obtaining the descriptor, data type, data size, parameter name, units string string, help string, minimum and maximum data value, and default data value string from. 
        /// If the device does not provide this function, the term board parameter shall be used. 
        /// </summary>
        public bool IsIndirectParameterReference
        {
            get
            {
                return ReadDescriptorBit(10);
            }
            set
            {
                SetDescriptorBit(10, value);
            }
        }

        /// <summary>
        /// If this option bit is set to 1, then the parameter is not addressable through the configuration assembly tag attribute (attribute 3) as a Member Link Path. 
        /// </summary>
        public bool IsNotAddressable
        {
            get
            {
                return ReadDescriptorBit(11);
            }
            set
            {
                SetDescriptorBit(11, value);
            }
        }

        /// <summary>
        /// If this option bit is set to 1, then the value of this parameter will be saved in the nonvolatile memory of the device when the configuration refresh is completed. This bit pertains only to writable Parameters. 
        /// </summary>
        public bool SupportsSave
        {
            get
            {
                return ReadDescriptorBit(12);
            }
            set
            {
                SetDescriptorBit(12, value);
            }
        }

        /// <summary>
        /// If this option bit is set to 1, then the value of this parameter will only be applied when the apply attributes object is invoked and will not be kept within the device RAM when the configuration session starts and neither be modified by the device when the operating session starts. 
        /// If this bit is set, 'supports-save' bit (12) is ignored.
        /// If this option bit is not set to 1,  the value of this parameter will be modified by the device at the operating session and then be applied to the device RAM when the configuration session starts.
        /// </summary>
        public bool SupportsApply
        {
            get
            {
                return ReadDescriptorBit(13);
            }
            set
            {
                SetDescriptorBit(13, value);
            }
        }

        /// <summary>
        /// If this option bit is set to 1, then the parameter is write only. 
        /// </summary>
        public bool IsWriteOnlyParameter
        {
            get
            {
                return ReadDescriptorBit(14);
            }
            set
            {
                SetDescriptorBit(14, value);
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the EDS Enumeration Group Section Key.
        /// </summary>
        public string EnumKey { get; set; }

        /// <summary>
        /// Gets or sets the EDS Parameter Group Section Key.
        /// </summary>
        public string ParamKey { get; private set; }

        /// <summary>
        /// Gets the EDS Parameter group Instance based on <see cref="ParamKey"/>.
        /// </summary>
        public uint? ParameterInstance
        {
            get
            {
                // The instance and type are cached and are re-parsed only when ParamKey has
                // changed since the last read.
                this.ParseParamKey();
                return this.parsedParameterInstance;
            }
            set
            {
                if (value.HasValue)
                {
                    // The keyword of the current type is kept, so a ProxyParam key stays
                    // ProxyParam with the new number.
                    ParamKey = string.Format("{0}{1}", Type.ToKeyWord(), value);
                }
                else
                {
                    ParamKey = string.Empty;
                }
            }
        }

        private void ParseParamKey()
        {
            if (string.Equals(this.parsedParamKey, ParamKey) == false)
            {
                this.parsedParameterInstance = null;
                if (TryParseParameterKey(ParamKey, out uint uiInstance, out this.parsedParameterType))
                {
                    this.parsedParameterInstance = uiInstance;
                }
                else
                {
                    // An unparsable key falls back to the Param type with a null instance.
                    this.parsedParameterType = ParameterType.Param;
                }

                this.parsedParamKey = ParamKey;
            }
        }

        private string parsedParamKey = null;
        private uint? parsedParameterInstance = null;
        private ParameterType parsedParameterType = default(ParameterType);

        /// <summary>
        /// Gets the EDS Parameter Group Type based on <see cref="ParamKey"/>.
        /// </summary>
        public ParameterType Type
        {
            get
            {
                this.ParseParamKey();
                return this.parsedParameterType;
            }
        }

        /// <summary>
        /// Tries to parse the parameter key as to a <see cref="ParameterType"/>.
        /// </summary>
        /// <param name="stKey">The key as from <see cref="ParamKey"/> / <see cref="EnumKey"/>.</param>
        /// <param name="Instance">The instance part of the key.</param>
        /// <param name="Type">The <see cref="ParameterType"/> part of the key.</param>
        /// <returns><c>True</c> if successful, <c>False</c> otherwise.</returns>
        public static bool TryParseParameterKey(string stKey, out uint Instance, out ParameterType Type)
        {
            bool bSucceeded = false;
            Instance = 0;
            Type = ParameterType.Param;
            if (string.IsNullOrEmpty(stKey) == false)
            {
                stKey = stKey.Trim().ToLowerInvariant();
                const string stKeyName = "param";
                // The "param" prefix is checked first. Proxy keys do not start with "param", so
                // their order does not conflict.
                if (stKey.StartsWith(stKeyName, StringComparison.InvariantCulture))
                {
                    // Replace removes every occurrence of the prefix, not just the leading one.
                    // uint.TryParse rejects signs and leftover text.
                    if (uint.TryParse(stKey.Replace(stKeyName, string.Empty), out Instance))
                    {
                        bSucceeded = true;
                        Type = ParameterType.Param;
                    }
                }
                else if (stKey.StartsWith("proxyparam", StringComparison.InvariantCulture))
                {
                    if (uint.TryParse(stKey.Replace("proxyparam", string.Empty), out Instance))
                    {
                        bSucceeded = true;
                        Type = ParameterType.ProxyParam;
                    }
                }
                else if (stKey.StartsWith("proxiedparam", StringComparison.InvariantCulture))
                {
                    if (uint.TryParse(stKey.Replace("proxiedparam", string.Empty), out Instance))
                    {
                        bSucceeded = true;
                        Type = ParameterType.ProxiedParam;
                    }
                }
            }
            return bSucceeded;
        }

        private static string NormalizeParamKey(string stKey)
        {
            string stRet = string.Empty;
            if (TryParseParameterKey(stKey, out uint uiInstance, out ParameterType eType))
            {
                stRet = string.Format("{0}{1}", eType.ToKeyWord(), uiInstance);
            }
            return stRet;
        }

        /// <summary>
        /// Gets or sets the value based on an eds segment
        /// </summary>
        /// <param name="segment"></param>
        /// <returns></returns>
        public bool SetData(EPath.CIPSegment segment)
        {
            string returnValue = string.Empty;
            bool bPlaceholder = false;
            // A placeholder segment leaves Value unchanged and returns false.
            if (EPath.TryParsePlaceholder(segment.Segments[0], out returnValue, out bPlaceholder))
            {
                // save nothing on placeholder
                return false;
            }
            // Every segment must be a hex byte, otherwise byte.Parse throws out of this method.
            List<byte> bytes = segment.Segments.ConvertAll<byte>(item => byte.Parse(item, NumberStyles.AllowHexSpecifier));
            int nAdjustValueSize = DataSize - bytes.Count;
            // Short data is padded with high-order zero bytes at the end, assuming little-endian
            // order. Long data drops bytes from the front, so the trailing bytes are kept.
            if (nAdjustValueSize > 0)
            {
                for (int i = 0; i < nAdjustValueSize; i++)
                {
                    bytes.Add(0);
                }
            }
            else if (nAdjustValueSize < 0)
            {
                nAdjustValueSize = Math.Abs(nAdjustValueSize);
                for (int i = 0; i < nAdjustValueSize; i++)
                {
                    bytes.RemoveAt(0);
                }
            }
            return this.SetData(bytes.ToArray());
        }

        private bool SetData(byte[] data)
        {
            try
            {
                this.Value = IecParser.GetStringValue(data, CIPDataTypeExtension.GetTypeClass(Datatype));
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get byte List from parameter Value
        /// </summary>
        /// <returns>Byte List from the parameter Value</returns>
        public List<byte> GetData()
        {
            List<byte> data = new List<byte>();
            try
            {
                if (CIPDataTypeExtension.IsString(Datatype))
                {
                    // The byte size of Encoding.Default depends on the system code page. WSTRING
                    // is re-encoded as UTF-16LE.
                    data = Encoding.Default.GetBytes(this.Value).ToList();
                    if (Datatype == CipDataType.WSTRING)
                    {
                        data = Encoding.Unicode.GetBytes(this.Value).ToList();
                    }
                    // The length is the byte count, so for WSTRING it is twice the number of
                    // characters. SSTRING gets a 1-byte prefix, and the prefix wraps above 255.
                    byte[] length = BitConverter.GetBytes((UInt16)(data.Count));
                    if (Datatype == CipDataType.SSTRING)
                    {
                        data.Insert(0, length[0]);
                    }
                    else
                    {
                        // The two inserts at index 0 leave a little-endian 2-byte prefix, low byte
                        // first.
                        data.Insert(0, length[1]);
                        data.Insert(0, length[0]);
                    }
                }
                else
                {
                    byte[] tempData = BitConverter.GetBytes(IecParser.GetRawValue(this.Value, CIPDataTypeExtension.GetTypeClass(Datatype)));
                    // The 8-byte little-endian raw value is cut to DataSize, keeping the low-order
                    // bytes; DataSize 0 gives an empty array.
                    Array.Resize(ref tempData, this.DataSize);
                    data = tempData.ToList();
                }
            }
            catch
            {
            }
            return data;
        }
        #endregion
    }
}
