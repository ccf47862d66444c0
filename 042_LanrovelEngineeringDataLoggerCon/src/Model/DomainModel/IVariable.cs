/*
 * A recorded variable: name, data type, address, owning device, user and data-type limits, units
 * and conversion between internal and user values. Equality comes through IDomainObject, and
 * VariableUserLimitsChanged is a plain EventHandler.
 */
using System;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    public interface IVariable : IDomainObject
    {
        string Name { get; }
        DataType DataType { get; }
        ISourceAddressType VariableAddress { get; }
        Type SystemMappedDataType { get; }
        double UserMaxValue { get; }
        double UserMinValue { get; }
        double DataTypeMaxValue { get; }
        double DataTypeMinValue { get; }
        string InternalUnit { get; }
        string UserUnit { get; }
        string DisplayName { get; }
        bool IsBitMeaning { get; }
        int BitNumber { get; }
        /// <summary>
        /// Converts user to internal values, the reverse of TransformInternInUser; only this
        /// direction takes a checkLimits flag.
        /// </summary>
        double TransformUserInIntern(double horizontalCoordinateValue, bool checkLimits);
        double TransformInternInUser(double valueIntern);
        /// <summary>
        /// The maximum comes before the minimum, so swapped arguments pass reversed limits.
        /// </summary>
        void SetUserMinMaxValues(double userMaxValue, double userMinValue, string unit);
        event EventHandler VariableUserLimitsChanged;
        string DeviceName { get; set; }
        string DeviceSystemName { get; }
        int DefaultAfterComma { get; }
        IDeviceIdentity DeviceReferenceId { get; }
        bool IsCodeVariable { get; }
        string DisplayCode { get; set; }
    }
}
