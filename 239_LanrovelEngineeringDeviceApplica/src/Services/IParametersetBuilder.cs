/*
 * Declares the builder that creates a parameter set for an address type, with or without a device
 * application. It can then add device and module identification, identification value patterns and
 * program description properties to the set, and read or write its parameter values. Every method
 * after the two factories takes the set as its first argument, so a caller creates a set first and
 * passes it to the others.
 */
namespace Lanrovel.Engineering.DeviceApplication.Contracts.Services
{
    public interface IParametersetBuilder
    {
        /// <summary>
        /// The overload below takes no device application and creates the set from the address type
        /// alone.
        /// </summary>
        Lanrovel.Engineering.DeviceApplication.Contracts.Model.IParameterset CreateParameterset(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplication, Lanrovel.Engineering.DeviceApplication.Contracts.Model.AddressType addressType);
        Lanrovel.Engineering.DeviceApplication.Contracts.Model.IParameterset CreateParameterset(Lanrovel.Engineering.DeviceApplication.Contracts.Model.AddressType addressType);
        /// <summary>
        /// Identification comes in two forms: from an LXD device object, or from an encoded type
        /// string with a System.Version. The module variants take a slot name first in both forms.
        /// </summary>
        void AddDeviceIdentification(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IParameterset parametersetFile, Lanrovel.Engineering.Lxd.Common.LXDDevice lxdDevice);
        void AddDeviceModuleIdentification(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IParameterset parametersetFile, string slotName, Lanrovel.Engineering.Lxd.Common.LXDDeviceModuleBase lxdDeviceModule);
        void AddDeviceIdentification(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IParameterset parametersetFile, string encodedType, System.Version version);
        void AddDeviceModuleIdentification(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IParameterset parametersetFile, string slotName, string encodedType, System.Version version);
        /// <summary>
        /// A value is addressed by the pair of address and subAddress, the same pair used by
        /// GetParameterValue.
        /// </summary>
        void AddDeviceIdentificationValuePattern(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IParameterset parametersetFile, int address, int subAddress, string value);
        void AddProgramDescriptionProperty(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IParameterset parametersetFile, string propertyName, string propertyValue);
        /// <summary>
        /// Reading yields ParameterValue entries, and both setters take the same type back, so
        /// values read here can be passed on to a set call.
        /// </summary>
        System.Collections.Generic.IEnumerable<Lanrovel.Engineering.DeviceApplication.Contracts.Model.ParameterValue> GetParameterValues(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IParameterset parameterset);
        /// <summary>
        /// Looks up a single value by its address and subAddress pair within the given parameter
        /// set.
        /// </summary>
        Lanrovel.Engineering.DeviceApplication.Contracts.Model.ParameterValue GetParameterValue(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IParameterset parameterset, int address, int subAddress);
        void SetParameterValues(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IParameterset parametersetFile, System.Collections.Generic.IEnumerable<Lanrovel.Engineering.DeviceApplication.Contracts.Model.ParameterValue> parameterValues);
        void SetAndFillUpParameterValues(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IParameterset parametersetFile, System.Collections.Generic.IEnumerable<Lanrovel.Engineering.DeviceApplication.Contracts.Model.ParameterValue> parameterValues);
    }
}
