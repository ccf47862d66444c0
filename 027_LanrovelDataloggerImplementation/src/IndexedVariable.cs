/*
 * Represents a data-logger variable addressed by a module ID and element number through
 * AddressTypeIndex, whose ToString renders module 26 and element 7 as "0x001A:7". One constructor
 * takes every value explicitly and hands the address, mapped DataType and device name to the base
 * Variable. The other reads an IIndexParameter, chooses limits from its Option type, and resolves
 * device names through the session. Both clamp bit-meaning variables to 0..1 and mark the variable
 * as not code-addressed.
 */
using System;
using System.Globalization;
using Lanrovel.Datalogger.Implementations.Adapters.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Datalogger.Implementations.Adapters
{
    /// <summary>
    /// Class to store managed index values
    /// </summary>
    public class IndexedVariable : Variable
    {
        /// <summary>
        /// Stores the Display Name
        /// </summary>
        private string displayName = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexedVariable"/> class.
        /// </summary>
        /// <param name="moduleId">As Integer</param>
        /// <param name="elementNumber">As uint</param>
        /// <param name="displayName">As String</param>
        /// <param name="deviceName">As String</param>
        /// <param name="deviceSystemName">As String</param>
        /// <param name="deviceReferenceId">As IDeviceIdentity</param>
        /// <param name="unit">As String</param>
        /// <param name="minimumValue">As Double</param>
        /// <param name="maximumValue">As Double</param>
        /// <param name="dataType">As Type</param>
        /// <param name="isBitMeaning">As Boolean</param>
        /// <param name="bitNumber">As Integer</param>
        /// <param name="afterCommaDigits">As AfterComma Digits</param>
        public IndexedVariable(int moduleId, uint elementNumber, string displayName, string deviceName, string deviceSystemName, IDeviceIdentity deviceReferenceId, string unit, double minimumValue, double maximumValue, Type dataType, bool isBitMeaning, int bitNumber, int afterCommaDigits)
            : base(new AddressTypeIndex(moduleId, elementNumber), displayName, GetEngineerDataType(dataType), deviceName)
        {
            // When the variable represents one bit, the supplied minimum and maximum are ignored
            // and replaced by 0 and 1.
            if(isBitMeaning)
            {
                maximumValue = 1;
                minimumValue = 0;
            }

            this.DataTypeMaxValue = maximumValue;
            this.DataTypeMinValue = minimumValue;

            // The user limits are seeded from the data-type limits, giving the widest allowed
            // range at creation.
            this.UserMaxValue = this.DataTypeMaxValue;
            this.UserMinValue = this.DataTypeMinValue;

            this.InternalUnit = unit;
            this.UserUnit = unit;

            // The base class already holds the mapped DataType; this keeps the original CLR type
            // as well.
            this.SystemMappedDataType = dataType;
            this.IsBitMeaning = isBitMeaning;
            this.BitNumber = bitNumber;
            this.DeviceSystemName = deviceSystemName;

            // DisplayName returns this field, while Name receives the same string at this point.
            this.displayName = displayName;
            this.Name = displayName;

            this.DefaultAfterComma = afterCommaDigits;

            this.DeviceReferenceId = deviceReferenceId;
            // False distinguishes index-addressed variables from CodeIndexedVariable, which sets
            // it to true.
            this.IsCodeVariable = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexedVariable"/> class.
        /// </summary>
        /// <param name="indexParameter">As IIndexParameter</param>
        /// <param name="isBitMeaning">Whether Bit Meaning</param>
        /// <param name="bitNumber">BitNumber to which to point</param>
        /// <param name="deviceReferenceId">Device Id</param>
        /// <param name="session">The session object</param>
        public IndexedVariable(IIndexParameter indexParameter, bool isBitMeaning, int bitNumber, IDeviceIdentity deviceReferenceId, ISession session)
        {
            // The parameter's Index and SubIndex become the module ID and element number; the
            // address is assigned directly because no base constructor receives it.
            AddressTypeIndex tempAddress = new AddressTypeIndex(indexParameter.Index, (uint)indexParameter.SubIndex);
            this.VariableAddress = tempAddress;

            this.Name = indexParameter.DisplayName;
            this.displayName = indexParameter.DisplayName;

            double max, min;
            int digits = 0;

            // A linear Option provides the limits and after-comma digits; the invariant culture
            // keeps decimal parsing of text limits independent of the machine's culture.
            if(indexParameter.Option is ILinearValue)
            {
                ILinearValue linear = indexParameter.Option as ILinearValue;

                max = Convert.ToDouble(linear.HighLimit.Value, CultureInfo.InvariantCulture);
                min = Convert.ToDouble(linear.LowLimit.Value, CultureInfo.InvariantCulture);

                digits = Convert.ToInt32(linear.AfterCommaDigits);
            }
            else if(indexParameter.Option is IAllowedValueList)
            {
                // Value lists carry no numeric bounds here, so limits span Int32.MinValue to
                // Int32.MaxValue.
                max = Int32.MaxValue;
                min = Int32.MinValue;
            }
            else if(indexParameter.Option is IBitField)
            {
                IBitField bit = indexParameter.Option as IBitField;
                max = Int32.MaxValue;
                min = Int32.MinValue;
                // Only in bit-meaning mode does the display name get " - " plus the bit's text
                // appended and the range narrow to 0..1; Name keeps the parameter's plain display
                // name.
                if(isBitMeaning)
                {
                    this.displayName = this.displayName + " - " + bit.GetBitText(bitNumber);
                    max = 1;
                    min = 0;
                }
            }
            else
            {
                // An unrecognized Option type exits early, so limits, units, DisplayCode, device
                // names, data types and bit settings stay unassigned by this constructor.
                return;
            }

            this.DataTypeMaxValue = max;
            this.DataTypeMinValue = min;

            this.UserMaxValue = this.DataTypeMaxValue;
            this.UserMinValue = this.DataTypeMinValue;

            this.UserUnit = indexParameter.Unit;

            // A null result leaves DeviceName and DeviceSystemName untouched.
            IDevice device = Utility.GetDeviceFromDeviceIdentity(session, deviceReferenceId, false);

            if(device != null)
            {
                this.DeviceName = Utility.GetDeviceFullName(device);
                this.DeviceSystemName = Utility.GetDeviceSystemName(device);
            }

            // DisplayCode is copied only on this path; the explicit-value constructor does not
            // assign it.
            this.DisplayCode = indexParameter.DisplayCode;
            this.InternalUnit = indexParameter.Unit;
            this.SystemMappedDataType = indexParameter.ValueDataType;
            // Derived from SystemMappedDataType, so it has to come after that assignment.
            this.DataType = GetEngineerDataType(this.SystemMappedDataType);
            this.IsBitMeaning = isBitMeaning;
            this.BitNumber = bitNumber;

            // Zero unless a linear Option supplied after-comma digits.
            this.DefaultAfterComma = digits;
            this.DeviceReferenceId = deviceReferenceId;
            this.IsCodeVariable = false;
        }

        /// <summary>
        /// Gets the DisplayName
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return this.displayName;
            }
        }

        /// <summary>
        /// Method to map the datatype to engineer specific datatype
        /// </summary>
        /// <param name="systemDataType">System Data Type</param>
        /// <returns>System Equivalent Data Type</returns>
        private static DataType GetEngineerDataType(Type systemDataType)
        {
            // Types are checked one after another; any type not listed, including double, long and
            // a null type, maps to TypeNotDefined.
            if(systemDataType == typeof(bool))
            {
                return DataType.Bool;
            }
            else if(systemDataType == typeof(byte))
            {
                return DataType.USInt;
            }
            else if(systemDataType == typeof(sbyte))
            {
                return DataType.SInt;
            }
            else if(systemDataType == typeof(Int16))
            {
                return DataType.Int;
            }
            else if(systemDataType == typeof(UInt16))
            {
                return DataType.UInt;
            }
            else if(systemDataType == typeof(int))
            {
                return DataType.Dint;
            }
            else if(systemDataType == typeof(uint))
            {
                return DataType.UDInt;
            }
            else if(systemDataType == typeof(float))
            {
                return DataType.Real;
            }
            else
            {
                return DataType.TypeNotDefined;
            }
        }
    }
}
