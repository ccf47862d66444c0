/*
 * Represents a data-logger variable addressed by a code and subcode, built either from explicit
 * values or from an ICodeParameter plus a session. The explicit constructor passes an
 * AddressTypeCodeIndex and a mapped DataType to the base Variable and then copies the remaining
 * values. The parameter constructor sets the address itself, derives limits, digits and units from
 * the parameter's Option type, and looks up device names through the session. Both constructors
 * force bit-meaning variables to a 0..1 range, and GetEngineerDataType turns the CLR value type
 * into the DataType enum.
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
    /// Class to store the Code based variable information
    /// </summary>
    public class CodeIndexedVariable : Variable
    {
        /// <summary>
        /// Stores the Display Name
        /// </summary>
        private string displayName = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeIndexedVariable"/> class.
        /// </summary>
        /// <param name="code">As Integer</param>
        /// <param name="subCode">As uint</param>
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
        /// <param name="afterCommaDigits">After Comma Digits</param>
        public CodeIndexedVariable(int code, uint subCode, string displayName, string deviceName, string deviceSystemName, IDeviceIdentity deviceReferenceId, string unit, double minimumValue, double maximumValue, Type dataType, bool isBitMeaning, int bitNumber, int afterCommaDigits)
            : base(new AddressTypeCodeIndex(code, subCode), displayName, GetEngineerDataType(dataType), deviceName)
        {
            // A single bit can only hold 0 or 1, so the caller's limits are overridden whenever
            // the variable stands for one bit.
            if(isBitMeaning)
            {
                maximumValue = 1;
                minimumValue = 0;
            }

            this.DataTypeMaxValue = maximumValue;
            this.DataTypeMinValue = minimumValue;

            // The user range starts equal to the data-type range, so a new variable initially
            // covers its whole range.
            this.UserMaxValue = this.DataTypeMaxValue;
            this.UserMinValue = this.DataTypeMinValue;

            this.InternalUnit = unit;
            this.UserUnit = unit;

            // The CLR type is kept alongside the DataType enum that the base constructor already
            // received from GetEngineerDataType.
            this.SystemMappedDataType = dataType;
            this.IsBitMeaning = isBitMeaning;
            this.BitNumber = bitNumber;
            this.DeviceSystemName = deviceSystemName;

            // The private field backs the DisplayName override; in this constructor Name carries
            // the same text.
            this.displayName = displayName;
            this.Name = displayName;

            this.DefaultAfterComma = afterCommaDigits;
            this.DeviceReferenceId = deviceReferenceId;

            // Marks the variable as code-addressed; IndexedVariable sets the same flag to false.
            this.IsCodeVariable = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeIndexedVariable"/> class.
        /// </summary>
        /// <param name="codeParameter">As ICodeParameter</param>
        /// <param name="isBitMeaning">As Boolean</param>
        /// <param name="bitNumber">As Integer</param>
        /// <param name="deviceReferenceId">As IDeviceIdentity</param>
        /// <param name="session">The session object</param>
        public CodeIndexedVariable(ICodeParameter codeParameter, bool isBitMeaning, int bitNumber, IDeviceIdentity deviceReferenceId, ISession session)
        {
            // No base constructor receives an address here, so the Code and SubCode pair is
            // assigned to VariableAddress directly.
            AddressTypeCodeIndex tempAddress = new AddressTypeCodeIndex(codeParameter.Code, (uint)codeParameter.SubCode);
            this.VariableAddress = tempAddress;

            this.Name = codeParameter.DisplayName;
            this.displayName = codeParameter.DisplayName;

            double max, min;
            int digits = 0;

            // Limits depend on the Option type; a linear value supplies its own high and low
            // limits, converted with the invariant culture so a text limit such as "12.5" parses
            // the same under every culture.
            if(codeParameter.Option is ILinearValue)
            {
                ILinearValue linear = codeParameter.Option as ILinearValue;

                max = Convert.ToDouble(linear.HighLimit.Value, CultureInfo.InvariantCulture);
                min = Convert.ToDouble(linear.LowLimit.Value, CultureInfo.InvariantCulture);

                digits = Convert.ToInt32(linear.AfterCommaDigits);
            }
            else if(codeParameter.Option is IAllowedValueList)
            {
                // A value list gives no numeric bounds here, so the full Int32 range is used.
                max = Int32.MaxValue;
                min = Int32.MinValue;
            }
            else if(codeParameter.Option is IBitField)
            {
                IBitField bit = codeParameter.Option as IBitField;
                max = Int32.MaxValue;
                min = Int32.MinValue;
                // For one bit of a bit field the name shown gains the bit text and the range drops
                // to 0..1; "Status" with bit text "Ready" displays as "Status - Ready" while Name
                // stays "Status".
                if(isBitMeaning)
                {
                    this.displayName = this.displayName + " - " + bit.GetBitText(bitNumber);
                    max = 1;
                    min = 0;
                }
            }
            else
            {
                // Any other Option type returns before limits, units, device names, data types,
                // bit settings or IsCodeVariable are assigned by this constructor.
                return;
            }

            this.DataTypeMaxValue = max;
            this.DataTypeMinValue = min;

            this.UserMaxValue = this.DataTypeMaxValue;
            this.UserMinValue = this.DataTypeMinValue;

            this.UserUnit = codeParameter.Unit;

            // If no device is found for the identity, DeviceName and DeviceSystemName keep
            // whatever values they already had.
            IDevice device = Utility.GetDeviceFromDeviceIdentity(session, deviceReferenceId, false);

            if(device != null)
            {
                this.DeviceName = Utility.GetDeviceFullName(device);
                this.DeviceSystemName = Utility.GetDeviceSystemName(device);
            }

            this.InternalUnit = codeParameter.Unit;
            this.SystemMappedDataType = codeParameter.ValueDataType;
            // This must follow the SystemMappedDataType assignment, because it reads that
            // property.
            this.DataType = GetEngineerDataType(this.SystemMappedDataType);
            this.IsBitMeaning = isBitMeaning;
            this.BitNumber = bitNumber;

            // Digits remain 0 unless the Option was a linear value.
            this.DefaultAfterComma = digits;
            this.DeviceReferenceId = deviceReferenceId;
            this.IsCodeVariable = true;
        }

        /// <summary>
        /// Gets the displayName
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
            // Each supported CLR type is compared in turn; double, long, string or a null type all
            // fall through to TypeNotDefined.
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
