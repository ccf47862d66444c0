/*
 * Checks, before a device application is transferred, whether the device firmware is new enough
 * for the safety parameter set being sent. VerifySafetyData takes the required version from the
 * parameter values through ApplicationSafetyData, reads the firmware version live from the device
 * at index 8492/1 and compares the two. ContainsSafetyData only asks whether the device is of the
 * extended-safety type. The parameter manager used for the read is resolved on first use and then
 * cached.
 */
#pragma warning disable SA1649 // File name should match first type name, is overridden in custom rule

namespace Lanrovel.AddIn.DeviceI900.FunctionExtensions
{
    using System;
    using global::Engineering.ComponentModel.FunctionStrategies;
    using Lanrovel.AddIn.EASYStarter.DeviceI900;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.DeviceApplication.Contracts.FunctionStrategies;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Model.Device;

    internal class DeviceApplicationTransfer : IDeviceApplicationTransfer
    {
        private IParameterManager parameterManager;

        public object Context { get; set; }

        public string DeviceApplicationOptionName
        {
            get
            {
                return Strings.DeviceApplication;
            }
        }

        public IExportOptionsControl ExportOptionsControl { get; set; }

        public bool ContainsSafetyData(IDevice device)
        {
            return DeviceI900Base.I900EncodedTypeEquator.IsI900ExtendedSafety(device);
        }

        public IResult<bool> VerifySafetyData(IDevice device, System.Collections.Generic.IEnumerable<IParameterValue> parameterValues)
        {
            IResult<bool> result;
            Version version = ApplicationSafetyData.GetParameterSetVersion(parameterValues);
            // A parameter set without a version value needs no firmware check, so it passes with
            // no message.
            if (version == null)
            {
                return new Result<bool>(true, null);
            }

            Version plcVersion = this.GetFirmwareVersionFromDevice(device);
            if (plcVersion == null)
            {
                result = new Result<bool>(false, Strings.ErrorReadSafetyFirmwareVersion);
            }
            else if (plcVersion < version)
            {
                // Version compares component by component, and the required version has only major
                // and minor, so firmware 1.0.5 satisfies 1.0 while 0.9 fails; the message shows
                // the required version as major.minor.
                result = new Result<bool>(false, string.Format(Engineering.CultureSettings.InvariantSettings, Strings.ErrorSafetyParameterOptionInvalid, version.ToString(2)));
            }
            else
            {
                result = new Result<bool>(true, null);
            }

            return result;
        }

        private Version GetFirmwareVersionFromDevice(IDevice device)
        {
            int index = 8492;
            int subIndex = 1;

            var parameter = this.ParameterManager.GetParameter(device, new IndexId(index, subIndex));
            var result = this.ParameterManager.Read(parameter);
            // A failed read and text that Version.TryParse rejects both yield null, which
            // VerifySafetyData reports as a read error rather than as a version mismatch.
            if (result == null || result.HasError)
            {
                return null;
            }

            Version version;
            if (!Version.TryParse(result.ParameterValue.ValueText, out version))
            {
                return null;
            }

            return version;
        }

        private IParameterManager ParameterManager
        {
            get
            {
                return this.parameterManager
                    ?? (this.parameterManager = Engineering.SystemManager.GetService<IParameterManager>());
            }
        }
    }
}
