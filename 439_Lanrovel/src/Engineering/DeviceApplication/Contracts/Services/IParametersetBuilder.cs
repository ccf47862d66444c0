/*
 * Declares the contract for building and editing parameter sets. It covers creating a set for an
 * address type, either empty or seeded from a device application. It covers writing device and
 * slot-based module identification, identification value patterns and program description
 * properties. It also covers reading or writing parameter values by address and subaddress. Each
 * kind of identification can be added either from a device description object or from an encoded
 * type plus a Version.
 */
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using DorsaVo;
using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.DeviceApplication.Contracts.Services
{
    public interface IParametersetBuilder
    {
        IParameterset CreateParameterset(AddressType addressType);

        IParameterset CreateParameterset(IDeviceApplication deviceApplication, AddressType addressType);

        void AddDeviceIdentification(IParameterset parametersetFile, LXDDevice lxdDevice);

        void AddDeviceModuleIdentification(IParameterset parametersetFile, string slotName, LXDDeviceModuleBase lxdDeviceModule);

        void AddDeviceIdentification(IParameterset parametersetFile, string encodedType, Version version);

        void AddDeviceModuleIdentification(IParameterset parametersetFile, string slotName, string encodedType, Version version);

        void AddDeviceIdentificationValuePattern(IParameterset parametersetFile, int address, int subAddress, string value);

        void AddProgramDescriptionProperty(IParameterset parametersetFile, string propertyName, string propertyValue);

        IEnumerable<ParameterValue> GetParameterValues(IParameterset parameterset);

        /// <summary>
        /// In ParametersetBuilder this returns null when no value has the given address and
        /// subaddress.
        /// </summary>
        ParameterValue GetParameterValue(IParameterset parameterset, int address, int subAddress);

        void SetParameterValues(IParameterset parametersetFile, IEnumerable<ParameterValue> parameterValues);

        /// <summary>
        /// In ParametersetBuilder the existing values are cleared first, so the set ends up holding
        /// exactly the given values instead of only updating matching ones.
        /// </summary>
        void SetAndFillUpParameterValues(IParameterset parametersetFile, IEnumerable<ParameterValue> parameterValues);

        /// <summary>
        /// Method to change a parameter value.
        /// </summary>
        /// <param name="parametersetFile">Containing the parameter set values</param>
        /// <param name="address">Address of the code or object.</param>
        /// <param name="subAddress">Subaddress of the code or object.</param>
        /// <param name="parameterValue">New value for the parameter.</param>
        void SetParameterValue(IParameterset parametersetFile, int address, int subAddress, object parameterValue, Type valueType);
    }
}
