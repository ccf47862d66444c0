using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;

namespace Lanrovel.AddIn.Device9400
{
    public class EncodedTypeEquator
    {
        private IDescriptionManager descriptionManager;

        [Dependency]
        public IDescriptionManager DescriptionManager
        {
            get
            {
                // Services are injected lazily on first read, so the property also works when the
                // instance was created outside the container. If injection leaves the field null,
                // callers get null.
                if (descriptionManager == null)
                    Engineering.SystemManager.InjectServices(this);
                return descriptionManager;
            }
            set
            {
                this.descriptionManager = value;
            }
        }

        /// <summary>
        /// Returns false for non-devices, devices without a description and empty encoded types,
        /// never throwing for those cases.
        /// </summary>
        public bool Is9400(object context)
        {
            var device = context as IDevice;
            if (device == null)
            {
                return false;
            }

            var description = DescriptionManager.GetDescription(device);
            if (description == null)
            {
                return false;
            }

            var encodedType = description.Identity.EncodedType;
            if (string.IsNullOrEmpty(encodedType)) return false;
            // Any type starting with "E94" in any letter case counts, which also includes the PS
            // module and SL types tested below.
            return encodedType.StartsWith("E94", StringComparison.OrdinalIgnoreCase);
        }


        public bool Is9400PSModule(object context)
        {
            var device = context as IDevice;
            if (device == null)
            {
                return false;
            }

            var description = DescriptionManager.GetDescription(device);
            if (description == null)
            {
                return false;
            }

            var encodedType = description.Identity.EncodedType;
            if (string.IsNullOrEmpty(encodedType)) return false;
            // Only an exact match on the whole type counts, unlike the prefix checks in the other
            // two methods.
            return encodedType.Equals("E94AFRB", StringComparison.OrdinalIgnoreCase);
        }


        public bool Is9400SL(object context)
        {
            var device = context as IDevice;
            if (device == null)
            {
                return false;
            }

            var description = DescriptionManager.GetDescription(device);
            if (description == null)
            {
                return false;
            }

            var encodedType = description.Identity.EncodedType;
            if (string.IsNullOrEmpty(encodedType)) return false;
            return encodedType.StartsWith("E94AFSB", StringComparison.OrdinalIgnoreCase);
        }
    }
}

namespace Lanrovel.AddIn.Device9400.FunctionExtensions
{
    using System;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions;
    using Lanrovel.Model.Device;

    public class ApplicationFilesTransferExtension : IApplicationFilesTransferExtension
    {
        public IDevice Device { get; set; }

        public object Context { get; set; }

        public bool HasApplicationCredit
        {
            get
            {
                // Application credit is never reported for this family, so the credit count is
                // always zero.
                return false;
            }
        }

        public uint AvailableApplicationCredit
        {
            get
            {
                return 0;
            }
        }

        public bool ProfinetNameCheckRequired
        {
            get
            {
                // The description manager is not null-checked, unlike the module manager below.
                var lxdDescriptionManager = Engineering.SystemManager.GetService<ILxdDescriptionManager>();
                var deviceModuleManager = Engineering.SystemManager.GetService<IDeviceModuleManager>();
                if (deviceModuleManager == null)
                {
                    return false;
                }

                foreach (var deviceModule in deviceModuleManager.GetDeviceModules(Device))
                {
                    // A module without a description, identity or software identification gives
                    // a null type and is skipped below.
                    var encodedType = lxdDescriptionManager.GetLxd(deviceModule)?.Identity?.LanrovelSoftwareIdentification?.EncodedType;
                    // The module needs at least eight characters before the eighth is read, so
                    // shorter types are skipped rather than throwing in Substring. A type such as
                    // "E94xxxxR..." with 'R' at index 7 makes the name check required.
                    if (!string.IsNullOrEmpty(encodedType)
                        && encodedType.Length >= 8
                        && encodedType.StartsWith("E94", StringComparison.OrdinalIgnoreCase)
                        && string.CompareOrdinal("R", encodedType.Substring(7, 1)) == 0)
                    {
                        // The first matching module decides; the remaining modules are not
                        // examined.
                        return true;
                    }
                }

                return false;
            }
        }
    }
}

#if DEVICE9400_DESCRIPTION_STATUS
namespace Lanrovel.AddIn.Device9400.FunctionExtensions
{
    using System;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.GciManager.Contracts.Model;
    using Lanrovel.Engineering.GciManager.Contracts.Services;
    using DorsaVo;
    using Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions;
    using Lanrovel.Gui.Information.WarningSections;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.Device.Identification;
    using Lanrovel.Model.ProjectManager;
    using System.Collections.Generic;
    using global::Engineering.ComponentModel.FunctionStrategies;
    using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions;

    internal class DeviceDescriptionStatusExtension : IDeviceDescriptionStatusExtension
    {
        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value>The device.</value>
        public IDevice Device { get; set; }

        public object Context { get; set; }

        /// <summary>
        /// Returns the warning sections.
        /// </summary>
        /// <value>The warning sections.</value>
        public ICollection<IWarningSection> WarningSections
        {
            get
            {
                var warningSections = new List<IWarningSection>();

                // Device must be connected
                var identificationResult = Engineering.SystemManager.GetService<Lanrovel.Engineering.ConnectionManager.Contracts.Services.IConnectionManager>().GetIdentificationResult((IConnectableElement)this.Device);
                // Without an identification result no warnings are reported at all, not even the
                // description-age ones below.
                if (identificationResult == null)
                {
                    return warningSections;
                }

                // Only when an application is expected but not found does the IdInfo.dat check
                // decide which of the two warnings is shown.
                if (!CheckApplication(Device))
                {
                    if (!CheckIdInfoFileExists(identificationResult.Connection))
                    {
                        warningSections.Add(new IdInfoDatMissingSection());
                    }
                    else
                    {
                        warningSections.Add(new NoMatchingUserDescriptionSection());
                    }
                }
            
                IWarningSection warningSection = OldDeviceDescriptionSection.CreateWarningSection(Device, identificationResult);
                if (warningSection != null)
                {
                    warningSections.Add(warningSection);
                }

                warningSection = DeviceModuleDescriptionSection.CreateWarningSection(Device, identificationResult);
                if (warningSection != null)
                {
                    warningSections.Add(warningSection);
                }

                return warningSections;
            }
        }


        private static bool CheckIdInfoFileExists(IConnection connection)
        {
            var gciManager = Engineering.SystemManager.GetService<IGciManager>();
            IGciConnection gciConnection = gciManager.GetGciConnection(connection);
            // No GCI connection means the file cannot be checked; reporting it as present leads to
            // the no-matching-description warning instead of the missing-file one.
            if (gciConnection == null)
            {
                return true;
            }

            const string fileLocation = @"Device:\NVM\Projects\AP00001\IdInfo.dat";
            var fileExists = gciManager.FileExists(gciConnection, fileLocation);
            // The connection is closed only after a successful FileExists call; an exception there
            // leaves it open.
            gciManager.CloseConnection(gciConnection);
            return fileExists;
        }

        private static bool CheckApplication(IDevice device)
        {
            var applicationManager = Engineering.SystemManager.GetService<IApplicationManager>();
            // Devices whose library does not support applications are treated as passing, so no
            // application warning is raised for them.
            if (!applicationManager.ApplicationSupportedBy(device))          //If library doesn't support application
                return true;

            return applicationManager.GetApplication(device) != null;
        }
    }
}
#endif

namespace Lanrovel.AddIn.Device9400.FunctionExtensions
{
    using System.Collections.Generic;
    using System.IO;
    using Lanrovel.AddIn.Device9400.DeviceFiles;
    using global::Engineering.ComponentModel.FunctionStrategies;
    using Lanrovel.Engineering.DeviceApplication.Contracts.FunctionStrategies;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Model.Device;

    public class DeviceApplicationParameterValues : IDeviceApplicationParameterValues
    {
        public bool BinaryParameterSetFileExists(Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplication)
        {
            var deviceApplicationBuilder = Engineering.SystemManager.GetService<IDeviceApplicationBuilder>();
            return deviceApplicationBuilder.FileExists(deviceApplication, ParameterSetFileName, FileType.Parametersets);
        }

        private const string ParameterSetFileName = "Par000.psf";

        public IEnumerable<IParameterValue> GetParameterValuesFromBinaryParameterSetFile(Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplication)
        {
            var deviceApplicationBuilder = Engineering.SystemManager.GetService<IDeviceApplicationBuilder>();

            // Throws if the parameter set file is absent; call BinaryParameterSetFileExists first.
            using (var stream = deviceApplicationBuilder.OpenFile(deviceApplication, ParameterSetFileName, FileType.Parametersets))
            {
                IList<IParameterValue> parameterValues = new List<IParameterValue>();
                using (var reader = new BinaryReader(stream))
                {
                    var psf = new PsfFileReader();
                    // The reader is given Context cast to a device, which is null when Context is
                    // not an IDevice.
                    foreach (var parameterValue in psf.ReadLesParameterValues(reader, this.Context as IDevice))
                    {
                        // Null and invalid values are dropped silently, so the result can be
                        // shorter than the values stored in the file, or empty.
                        if (parameterValue == null || !parameterValue.IsValid)
                        {
                            continue;
                        }

                        parameterValues.Add(parameterValue);
                    }

                    reader.Close();
                }

                stream.Close();
                return parameterValues;
            }
        }

        public bool DownloadDataAffectsCommunicationEvenIfParameterGroupIsUndefined
        {
            get
            {
                // Both flags return true, so download data is treated as affecting communication
                // and motor even without a defined parameter group.
                return true;
            }
        }

        public bool DownloadDataAffectsMotorEvenIfParameterGroupIsUndefined
        {
            get
            {
                return true;
            }
        }

        public object Context
        {
            get;
            set;
        }
    }
}

namespace Lanrovel.AddIn.Device9400.FunctionExtensions
{
    using System;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions;
    using Lanrovel.Model.Device;

    internal class DeviceModulePdbIdExtension : IDeviceModulePdbIdExtension
    {
        private readonly ILxdDescriptionManager lxdDescriptionManager;

        internal DeviceModulePdbIdExtension(ILxdDescriptionManager descriptionManager)
        {
            lxdDescriptionManager = descriptionManager;
        }

        public string GetDeviceModulePdbId(IDeviceModule deviceModule)
        {
            // Empty string is the result whenever no identifier can be determined.
            string pdbId = string.Empty;

            var lxd = lxdDescriptionManager.GetLxd(deviceModule);
            if (lxd == null)
            {
                return pdbId;
            }

            // The enclosing description's PDB id is the default, returned when the module's own
            // identity gives no better match.
            if (lxd.EnclosingLXD != null && lxd.EnclosingLXD.DescriptionInformation != null && !string.IsNullOrEmpty(lxd.EnclosingLXD.DescriptionInformation.PDBID))
            {
                pdbId = lxd.EnclosingLXD.DescriptionInformation.PDBID;
            }

            if (lxd.Identity == null)
            {
                return pdbId;
            }

            if (lxd.Identity.LanrovelSoftwareIdentification == null)
            {
                return pdbId;
            }

            if (string.IsNullOrEmpty(lxd.Identity.LanrovelSoftwareIdentification.EncodedType))
            {
                return pdbId;
            }

            // A known encoded type overrides the enclosing id; unknown types keep it, or the empty
            // string if none was found. The match is exact and case-sensitive.
            switch (lxd.Identity.LanrovelSoftwareIdentification.EncodedType)
            {
                case "E94AYCEN":
                pdbId = "PDB12102004102201";
                break;
                case "E94AYFLF" :
                pdbId = "PDB24102005142800";
                break;
                case "E94AYCCA" :
                pdbId = "PDB05122005111100";
                break;
            }
            return pdbId;
        }

        public object Context { get; set; }
    }
}

namespace Lanrovel.AddIn.Device9400.FunctionExtensions
{
    using Lanrovel.Engineering.Encoder.Contracts.Services;
    using Lanrovel.Model.Device;

    public class FeedbackCommissioningExtension : IFeedbackCommissioningExtension
    {
        public object Context { get; set; }

        public bool FeedbackSupported(IDevice device)
        {
            // Feedback commissioning is offered for every device, whatever its type.
            return true;
        }
    }
}

namespace Lanrovel.AddIn.Device9400.FunctionExtensions
{
    using System.Collections.Generic;
    using Lanrovel.Engineering.Motor.Contracts.Model;
    using Lanrovel.Engineering.Motor.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;

    public class MotorCommissioningWithPresetValuesExtension : IMotorCommissioningWithPresetValuesExtension
    {
// ReSharper disable once UnusedAutoPropertyAccessor.Global
        public object Context { get; set; }

        public IParameterValue ReviseParameterPresetValue(IParameterValue presetValue, Model.Device.IDevice device, IMotorDescription motorDescription)
        {
            // Preset values are used as given, with no device- or motor-specific revision.
            return presetValue;
        }

        public bool IgnoreParameterValue(ParameterId parameterId, MonitoringUserInput monitoringUserInput)
        {
            return false;
        }

        public IEnumerable<IParameterValue> GetAdditionalMotorMonitoringSettings(MonitoringUserInput monitoringUserInput)
        {
            // Null means no extra settings, both for missing input and for no user selection.
            if (monitoringUserInput?.UserSelectionI2XtMonitoring == null)
            {
                return null;
            }

            // The user's selection is passed on unchanged as the only additional setting.
            return new List<IParameterValue> { monitoringUserInput.UserSelectionI2XtMonitoring };
        }
    }
}

namespace Lanrovel.AddIn.Device9400.FunctionExtensions
{
    using System.Collections.Generic;
    using global::Engineering.ComponentModel.FunctionStrategies;
    using Lanrovel.Engineering.Motor.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Model.Device;

    /// <summary>
    ///  Represents the class MotorMonitoringExtension
    /// </summary>
    public class MotorMonitoringExtension : IMotorMonitoringExtension
    {
        /// <summary>
        /// Subindex 0 of code 0x25E; its presence on the device decides whether the user is asked
        /// about I2xt monitoring.
        /// </summary>
        private static readonly CodeId MonitoringParameterId = new CodeId(0x25e, 0);

        public object Context { get; set; }


        /// <summary>
        /// Determines whether to Use I2XT to motor monitoring.
        /// </summary>
        /// <returns>true if I2XT Motor Monitoring parameter 0x25E is available</returns>
        public bool UserMustDecideAboutI2XtMonitoring()
        {
            var parameterManager = Engineering.SystemManager.GetService<IParameterManager>();
            var device = this.Context as IDevice;
            if (device == null)
            {
                return false;
            }

            // A missing parameter manager is treated the same as a missing parameter, giving
            // false.
            var monitoringParameter = parameterManager?.GetParameter(device, MonitoringParameterId);
            return monitoringParameter != null;
        }

        public IAllowedValueList GetAllowedValueListOfI2XtMonitoringParameter()
        {
            var parameterManager = Engineering.SystemManager.GetService<IParameterManager>();
            var device = this.Context as IDevice;
            if (device == null)
            {
                return null;
            }

            var monitoringParameter = parameterManager?.GetParameter(device, MonitoringParameterId);
            // Null when there is no device, manager or parameter, or when the parameter option is
            // not an allowed value list.
            return monitoringParameter?.Option as IAllowedValueList;
        }
    }
}
