/*
 * Supplies the device-application transfer behaviour for this device. It gives the option name
 * shown for the transfer and reports whether the device holds parameterised safety data. It also
 * checks that the safety parameter set about to be transferred is not newer than the device's
 * safety firmware. VerifySafetyData takes the set version from the parameter values and reads the
 * firmware version through the lazily fetched parameter manager.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Configuration.Contracts;
using Lanrovel.Engineering.DeviceApplication.Contracts;
using Lanrovel.AddIn.DeviceI900.FunctionExtensions;
using Lanrovel.Engineering.DeviceApplication.Contracts.FunctionStrategies;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Model.Device;
using DeviceParameter = Lanrovel.Engineering.Parameter.Contracts.Model.IParameter;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using static Lanrovel.Engineering.DeviceI500.Strategies.Properties.Resources;

using ParameterResult = Lanrovel.Engineering.Parameter.Contracts.Model.IParameterResult;

namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    class DeviceApplicationTransfer : IDeviceApplicationTransfer
    {
        /// <summary>
        /// Cache for ParameterManager; filled on first use and reused afterwards.
        /// </summary>
        private IParameterManager parameterManager;

        #region Properties

        /// <summary>
        /// The service is looked up only while the cache is null, so a null lookup result is
        /// retried on the next access.
        /// </summary>
        private IParameterManager ParameterManager =>
            parameterManager ?? (parameterManager = SystemManager.GetService<IParameterManager>());


        #endregion

        #region IDeviceApplicationTransfer Members

        public object Context { get; set; }

        public string DeviceApplicationOptionName
        {
            get { return Properties.Resources.DeviceApplication; }
        }

        public IExportOptionsControl ExportOptionsControl { get; set; }

        public bool ContainsSafetyData(IDevice device)
        {
            var safetyManager = SystemManager.GetService<ISafetyManager>();
            // A missing safety manager is treated as the device having no parameterised safety
            // data.
            return safetyManager != null && safetyManager.HasParameterisedSafetyOption(device, HostApplication.Transition);
        }

        public IResult<bool> VerifySafetyData(IDevice device, IEnumerable<IParameterValue> parameterValues)
        {
            // When the values carry no parameter set version there is nothing to compare, so the
            // check succeeds.
            var currentParameterSetVersion = ApplicationSafetyData.GetParameterSetVersion(parameterValues);
            if (currentParameterSetVersion == null)
            {
                return new Result<bool>(true);
            }

            // A firmware version that cannot be read or parsed makes the check fail with an error
            // text instead of passing.
            var firmwareVersion = GetFirmwareVersionFromDevice(device);
            if (firmwareVersion == null)
            {
                return new Result<bool>(false, ErrorReadSafetyFirmwareVersion);
            }

            // Fails only when the firmware is older than the parameter set; equal versions pass.
            // For example, firmware 2.1 against set version 2.3 fails, and ToString(2) puts "2.3"
            // into the message.
            return firmwareVersion < currentParameterSetVersion
                       ? new Result<bool>(false,
                                          string.Format(CultureSettings.InvariantSettings,
                                                        ErrorSafetyParameterOptionInvalid, currentParameterSetVersion.ToString(2)))
                       : new Result<bool>(true);
        }

        private Version GetFirmwareVersionFromDevice(IDevice device)
        {
            // Reads the parameter at index 8492, subindex 1, whose value text must parse as a
            // Version.
            var safetystatus =
                ParameterManager.GetParameter(device, new IndexId(8492, 1));
            ParameterResult versionRunResult = ParameterManager.Read(safetystatus);
            if (versionRunResult == null || versionRunResult.HasError)
            {
                return null;
            }

            Version versionRun;
            // A text that Version.TryParse rejects, such as a single number without a dot, gives
            // null.
            if (!Version.TryParse(versionRunResult.ParameterValue.ValueText, out versionRun))
            {
                return null;
            }

            return versionRun;
        }

        #endregion
    }
}
