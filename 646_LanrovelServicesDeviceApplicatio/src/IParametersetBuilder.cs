using System.Collections.Generic;
using DorsaVo;
using Lanrovel.Model.DeviceApplication;

namespace Lanrovel.Services.DeviceApplication
{
    /// <summary>
    /// Builds or changes a parameterset
    /// </summary>
    public interface IParametersetBuilder
    {
        /// <summary>
        /// Creates a new <see cref="IParameterset"/> from a <see cref="IDeviceApplication"/>.
        /// </summary>
        /// <param name="deviceApplication">A <see cref="IDeviceApplication"/> the returned <see cref="IParameterset"/> should be created from. This is relevant if one want to create the complete <see cref="IParameterset"/>, not only the one with the loaded parameter values.</param>
        /// <param name="addressType">The address type of the <see cref="IParameterset"/>.</param>
        /// <returns>The created <see cref="IParameterset"/>.</returns>
        Lanrovel.Model.DeviceApplication.IParameterset CreateParameterset(Lanrovel.Model.DeviceApplication.IDeviceApplication deviceApplication, AddressType addressType);

        /// <summary>
        /// Creates a new <see cref="IParameterset"/>.
        /// </summary>
        /// <param name="addressType">The address type of the <see cref="IParameterset"/>.</param>
        /// <returns>The created <see cref="IParameterset"/>.</returns>
        Lanrovel.Model.DeviceApplication.IParameterset CreateParameterset(AddressType addressType);

        /// <summary>
        /// Adds a device identification. This is a list of parameter values which identifies the device type. It is used for comparison with the currently connected device.
        /// </summary>
        /// <param name="parametersetFile">The parameter file to be changed</param>
        /// <param name="lxdDevice">The device to be added as device identification</param>
        void AddDeviceIdentification(IParameterset parametersetFile, LXDDevice lxdDevice);

        /// <summary>
        /// Adds device module identification.
        /// </summary>
        /// <param name="parametersetFile">The parameter file to be changed</param>
        /// <param name="slotName">The name of the module slot</param>
        /// <param name="lxdDeviceModule">The device module to be added as device module identification</param>
        void AddDeviceModuleIdentification(IParameterset parametersetFile, string slotName, LXDDeviceModuleBase lxdDeviceModule);

        /// <summary>       
        /// Adds a device identification. This is a list of parameter values which identifies the device type. It is used for comparison with the currently connected device.
        /// </summary>
        /// <param name="parametersetFile">The parameter file to be changed</param>
        /// <param name="encodedType">The encoded type of the device to add.</param>
        /// <param name="version">The version of the device to add.</param>
        void AddDeviceIdentification(IParameterset parametersetFile, string encodedType, System.Version version);

        /// <summary>       
        /// Adds device module identification.
        /// </summary>
        /// <param name="parametersetFile">The parameter file to be changed</param>
        /// <param name="slotName">The name of the module slot</param>
        /// <param name="encodedType">The encoded type of the module to add.</param>
        /// <param name="version">The version of the module to add.</param>
        void AddDeviceModuleIdentification(IParameterset parametersetFile, string slotName, string encodedType, System.Version version);

        /// <summary>
        /// Adds a parameter value pattern for device identification for any parameter value dependent parameter identification
        /// </summary>
        /// <param name="parametersetFile">The parameter file to be changed</param>
        /// <param name="address">The parameter address.</param>
        /// <param name="subAddress">The parameter sub-address.</param>
        /// <param name="value" > Pattern used for device identification.
        /// <see cref="http://www.w3schools.com/jsref/jsref_obj_regexp.asp">Reference</see>
        /// <example>
        /// - any arbitrary set of characters<br></br>
        /// X - any single character
        /// </example></param>
        void AddDeviceIdentificationValuePattern(IParameterset parametersetFile, int address, int subAddress, string value);

        /// <summary>
        /// Adds a new entry to the program description section of this file.
        /// The program description section can contain arbitrary string content, which is used to provide human readable information about the device's parameters.
        /// </summary>
        /// <param name="parametersetFile">The parameter file</param>
        /// <param name="propertyName">The name of the entry</param>
        /// <param name="propertyValue">The value of the entry</param>
        void AddProgramDescriptionProperty(IParameterset parametersetFile, string propertyName, string propertyValue);

        /// <summary>
        /// Gets all parameter values in the parameter file.
        /// </summary>
        /// <param name="parameterset">The parameter file</param>
        /// <returns>A list of parameter values</returns>
        IEnumerable<ParameterValue> GetParameterValues(IParameterset parameterset);

        /// <summary>
        /// Gets a parameter value from the parameter file.
        /// </summary>
        /// <param name="parameterset">The parameter file</param>
        /// <param name="address">The parameter address</param>
        /// <param name="subAddress">The parameter sub-address</param>
        /// <returns>Parameter value</returns>
        ParameterValue GetParameterValue(IParameterset parameterset, int address, int subAddress);

        /// <summary>
        /// Sets a list of parameter values into a parameter file.<br></br>
        /// All previous parameter values of the given parameter file are deleted.
        /// If a parameter value is set to be stored, the operating mode is requested and the device puts into the state "opmode fail save" or into the state "caution" if it's a safety device. If there are multiple settings the last setting is respected.
        /// </summary>
        /// <param name="parametersetFile">The parameter file</param>
        /// <param name="parameterValues">Collection of parameters values that should be set in the file.</param>
        /// <remarks>All previous parameter values are deleted.</remarks>
        void SetParameterValues(IParameterset parametersetFile, IEnumerable<ParameterValue> parameterValues);

        /// <summary>
        /// Sets and/or fills up a list of parameter values into a parameter file.<br></br>
        /// Other previous parameter values of the given parameter file are not deleted from CAMC and CAME list but are overridden with new values if available.
        /// If a parameter value is set then it is stored.
        /// </summary>
        /// <param name="parametersetFile">The parameter file</param>
        /// <param name="parameterValues">Collection of parameters values that should be set in the file.</param>
        void SetAndFillUpParameterValues(IParameterset parametersetFile, IEnumerable<ParameterValue> parameterValues);
    }
}
