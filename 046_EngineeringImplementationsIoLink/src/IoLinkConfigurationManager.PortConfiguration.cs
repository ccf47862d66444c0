/*
 * Builds IO-Link port and signal-pool configuration settings from device parameter descriptions.
 * InitializePortConfiguration matches each parameter's index id against the terminal's capability
 * addresses and, for each match, either reuses a clone of the setting from an earlier port
 * configuration or creates a new one. New settings come from the allowed-value initializer for
 * enumerations or the linear-value initializer for ranges. The two generic overloads build a
 * setting through a further InitializeConfigurationSetting overload and append it to an input or
 * output signal pool's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Iodd;
using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Model.Device;

namespace Engineering.Implementations.IoLink
{
    public partial class IoLinkConfigurationManager : IIoLinkConfigurationManager, IComponent
    {
        /// <summary>
        /// Parameters whose id is not an IndexId are skipped, as are ids matching no capability
        /// address. An exception while handling one parameter is swallowed, so only that setting
        /// stays null and the loop goes on. ConfigurationSettingList starts empty and is not filled
        /// here.
        /// </summary>
        internal static PortConfiguration InitializePortConfiguration(IEnumerable<IParameter> configurationParameter, ITerminalCapabilities terminalCapabilities, PortConfiguration oldPortConfiguration = null)
        {
            var portConfiguration = new PortConfiguration { ConfigurationSettingList = new List<ConfigurationSetting>() };
            foreach (var parameter in configurationParameter)
            {
                var parameterId = parameter?.Id as IndexId;
                if (parameterId == null)
                    continue;

                try
                {
                    if (parameterId == terminalCapabilities.ValidationMethodAddress)
                    {
                        // A setting from the earlier configuration wins over the parameter's
                        // defaults, so a value chosen before survives re-initialisation.
                        if (oldPortConfiguration?.ValidationMethod != null)
                            portConfiguration.ValidationMethod = oldPortConfiguration.ValidationMethod.GetClone();
                        else
                        {
                            portConfiguration.ValidationMethod = InitializeConfigurationSettingAllowedValue(parameter);
                            // A new validation method always starts at device value 1, not at the
                            // parameter's default. If the initializer returned null, this line
                            // throws and the catch leaves ValidationMethod null.
                            portConfiguration.ValidationMethod.DeviceValue = 1;
                        }

                        continue;
                    }

                    if (parameterId == terminalCapabilities.BackupMethodAddress)
                    {
                        if (oldPortConfiguration?.BackupMethod != null)
                            portConfiguration.BackupMethod = oldPortConfiguration.BackupMethod.GetClone();
                        else
                            portConfiguration.BackupMethod = InitializeConfigurationSettingAllowedValue(parameter);

                        continue;
                    }

                    if (parameterId == terminalCapabilities.RevisionIdCheckAddress)
                    {
                        if (oldPortConfiguration?.RevisionIdCheck != null)
                            portConfiguration.RevisionIdCheck = oldPortConfiguration.RevisionIdCheck.GetClone();
                        else
                            portConfiguration.RevisionIdCheck = InitializeConfigurationSettingAllowedValue(parameter);

                        continue;
                    }

                    // Port cycle time is the only setting here built as a linear range; the others
                    // are built from allowed-value lists.
                    if (parameterId == terminalCapabilities.PortCycleTimeAddress)
                    {
                        if (oldPortConfiguration?.PortCycleTime != null)
                            portConfiguration.PortCycleTime = oldPortConfiguration?.PortCycleTime.GetClone();
                        else
                            portConfiguration.PortCycleTime = InitializeConfigurationSettingLinearValue(parameter);

                        continue;
                    }

                    if (parameterId == terminalCapabilities.ErrorResponseAddress)
                    {
                        if (oldPortConfiguration?.ErrorResponse != null)
                            portConfiguration.ErrorResponse = oldPortConfiguration.ErrorResponse.GetClone();
                        else
                            portConfiguration.ErrorResponse = InitializeConfigurationSettingAllowedValue(parameter);

                        continue;
                    }

                    if (parameterId == terminalCapabilities.WarningResponseAddress)
                    {
                        if (oldPortConfiguration?.WarningResponse != null)
                            portConfiguration.WarningResponse = oldPortConfiguration.WarningResponse.GetClone();
                        else
                            portConfiguration.WarningResponse = InitializeConfigurationSettingAllowedValue(parameter);

                        continue;
                    }
                }
                catch
                {
                }
            }

            return portConfiguration;
        }

        /// <summary>
        /// When the inner call yields null, this returns default(T) and leaves the pool untouched.
        /// Otherwise the setting is appended, so calling twice for one id adds it twice.
        /// </summary>
        private static T InitializeConfigurationSetting<T>(IDevice device, IParameterManager parameterManager, InputSignalPool inputSignalPool,
            int subIndexBase, ParameterId indexId, long? deviceValue = null) where T : ConfigurationSetting
        {
            var configurationInfo = InitializeConfigurationSetting<T>(device, parameterManager, indexId, subIndexBase, deviceValue);
            if (configurationInfo == null)
                return default(T);

            // The pool's list is created on first use, so pools that start with a null list still
            // accept settings.
            if (inputSignalPool.ConfigurationSettingList == null)
                inputSignalPool.ConfigurationSettingList = new List<ConfigurationSetting>();
            inputSignalPool.ConfigurationSettingList.Add(configurationInfo);
            return configurationInfo;

        }
        private static T InitializeConfigurationSetting<T>(IDevice device, IParameterManager parameterManager, OutputSignalPool outputSignalPool,
            int subIndexBase, ParameterId indexId, long? deviceValue = null) where T : ConfigurationSetting
        {
            var configurationInfo = InitializeConfigurationSetting<T>(device, parameterManager, indexId, subIndexBase, deviceValue);
            if (configurationInfo == null)
                return default(T);

            if (outputSignalPool.ConfigurationSettingList == null)
                outputSignalPool.ConfigurationSettingList = new List<ConfigurationSetting>();
            outputSignalPool.ConfigurationSettingList.Add(configurationInfo);
            return configurationInfo;

        }
        /// <summary>
        /// Returns null when the id is not an IndexId, when the option is not a non-empty
        /// allowed-value list, or when any conversion throws. The default is the parameter's own
        /// default device value, else the first allowed value's key, else 0. The default fills both
        /// value slots. The setting's index is relative to subIndexBase: sub-index 5 with base 3
        /// gives 2.
        /// </summary>
        internal static ConfigurationSettingAllowedValue InitializeConfigurationSettingAllowedValue(IParameter parameter, int subIndexBase = 0)
        {
            var parameterId = parameter?.Id as IndexId;
            if (parameterId==null)
                return null;

            var allowedValueList =
                    parameter.Option as IAllowedValueList;
            if (allowedValueList == null ||
                allowedValueList.AllowedValues == null ||
                allowedValueList.AllowedValues.Count == 0)
                return null;

            try
            {
                int defaultValue = 0;
                if (parameter.DefaultValue?.DeviceValue != null)
                {
                    defaultValue = Convert.ToInt32(parameter.DefaultValue.DeviceValue);
                }
                else
                {
                    // First() follows the list's own order, which may differ from the key-sorted
                    // order of the descriptions.
                    var first = allowedValueList.AllowedValues.First();
                    if (first.Key != null)
                        defaultValue = Convert.ToInt32(first.Key.DeviceValue);
                }

                return new ConfigurationSettingAllowedValue(parameterId.SubIndex - subIndexBase, null, defaultValue, defaultValue,
                    GetAllowedValueDescriptions(parameter), NonIoLinkSignalFlow.GetDeviceDataTypeOfNumericParameter(parameter));
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Returns null when the id is not an IndexId, when the option is not a linear value, or
        /// when a limit is missing or cannot be converted. With LowLimit 10, HighLimit 100 and no
        /// parameter default, both value slots start at 10. Numerator, denominator and unit pass
        /// through unchanged.
        /// </summary>
        internal static ConfigurationSettingLinearValue InitializeConfigurationSettingLinearValue(IParameter parameter, int subIndexBase = 0)
        {
            var parameterId = parameter?.Id as IndexId;
            if (parameterId == null)
                return null;

            var linearValue =
                    parameter.Option as ILinearValue;
            if (linearValue == null)
                return null;

            try
            {
                long minValue = Convert.ToInt64(linearValue.LowLimit.DeviceValue);
                long maxValue = Convert.ToInt64(linearValue.HighLimit.DeviceValue);
                long deValue = parameter.DefaultValue?.DeviceValue != null ? Convert.ToInt64(parameter.DefaultValue.DeviceValue) : minValue;
                return new ConfigurationSettingLinearValue(parameterId.SubIndex - subIndexBase, null, deValue, deValue, minValue, maxValue,
                    linearValue.Numerator, linearValue.Denominator, parameter.Unit, NonIoLinkSignalFlow.GetDeviceDataTypeOfNumericParameter(parameter));
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Maps each allowed value's device value, converted to int, to its text, with entries kept
        /// sorted by key. Two entries with the same key make Add throw. In the allowed-value
        /// initializer that exception is caught, and the whole setting becomes null.
        /// </summary>
        private static SortedDictionary<int, string> GetAllowedValueDescriptions(IParameter parameter)
        {
            var allowedValueList = parameter.Option as IAllowedValueList;
            if (allowedValueList == null)
            {
                return null;
            }

            var descriptions = new SortedDictionary<int, string>();

            foreach (var allowedValue in allowedValueList.AllowedValues)
            {
                descriptions.Add(Convert.ToInt32(allowedValue.Key.DeviceValue), allowedValue.Value);
            }

            return descriptions;
        }
    }
}
