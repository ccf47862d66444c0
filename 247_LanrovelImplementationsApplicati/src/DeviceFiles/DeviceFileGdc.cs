/*
 * Handles GDC parameter files. Read loads the file through the parameter file manager, collects
 * device descriptions whose name equals the file's PdbName and whose description information
 * contains the file's shortened PdbId, and then RefreshState decides whether the file may be
 * inserted and, if not, why. Choosing a description by hand through SelectDeviceDescription reruns
 * the same check. CreateDevice builds a device from the selected description and writes the file's
 * valid parameter values into it. Write goes the other way and saves a device's offline parameter
 * values in the GDC format. parameterFileInfo is set only by Read and is used by RefreshState and
 * CreateDevice, so Read has to run first.
 */
namespace Lanrovel.Implementations.ApplicationLogic.DeviceFiles
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
    using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
    using Lanrovel.Engineering.IoLink.Contracts.Services;
    using Lanrovel.Model.Device;

    public class DeviceFileGdc : DeviceFile
    {
        /// <summary>
        /// Product name fragments handed to the offline packages service; RefreshState matches the
        /// names that service returns against the description's product name by substring.
        /// </summary>
        static readonly string[] SupportedProductNames = { "i510", "i550", "i700", "c250", "Safety I/O", "Platinum", "i410", "i950", "i750" };
        /// <summary>
        /// Result of the last Read; null before Read has run or when the file manager returns
        /// nothing.
        /// </summary>
        IParameterFileInfo parameterFileInfo;

        public DeviceFileGdc(FileInfo file)
            : base(file)
        {
        }

        public override void Read()
        {
            IParameterFileManager gdcManager = SystemManager.GetService<IParameterFileManager>();
            parameterFileInfo = gdcManager.ReadParameterFile(this.File);
            if (parameterFileInfo != null)
            {
                // Descriptions are loaded before EncodedType is set because EncodedType comes from
                // SelectedDeviceDescription, and LoadDeviceDescriptions only sets that when
                // exactly one description matches.
                LoadDeviceDescriptions(parameterFileInfo.PdbId, parameterFileInfo.PdbName);
                this.PdbId = parameterFileInfo.PdbId ?? string.Empty;
                this.DeviceTypeName = parameterFileInfo.Name ?? string.Empty;
                this.ParameterValueCount = parameterFileInfo.ParameterValueCount;
                this.EncodedType = this.SelectedDeviceDescription != null ? this.SelectedDeviceDescription.Identity.EncodedType : string.Empty;
            }

            // Runs even when the file could not be read, so CanInsert and ValidationMessage are
            // refreshed after every Read.
            RefreshState();
        }

        public override void Write(IDevice device, bool updateProjectData, bool createNewGuid = false)
        {
            var parameterManager = SystemManager.GetService<IParameterManager>();
            var parameters = parameterManager.GetParameters(device);
            // Values come from the offline data source; one value is taken from each result, in
            // the order the results are returned.
            var parameterResults = parameterManager.Read(parameters, ParameterValueDataSource.Offline);
            var parameterValues = new List<IParameterValue>(parameterResults.Count);
            foreach (var parameterResult in parameterResults)
            {
                parameterValues.Add(parameterResult.ParameterValue);
            }

            var manager = SystemManager.GetService<IParameterFileManager>();
            var gdcWriter = manager.GetParameterSetWriter(ParameterSetFileFormat.Gdc);

            manager.WriteParameterFile(gdcWriter, this.File, device, parameterValues);
        }

        void LoadDeviceDescriptions(string pdbId, string pdbName)
        {
            List<IDeviceDescription> matchingDeviceDescriptions = new List<IDeviceDescription>();
            // Cleared first so that a selection from an earlier Read does not survive an empty
            // result or an error; MatchingDeviceDescriptions is replaced only when the search
            // completes and otherwise keeps its previous value.
            this.SelectedDeviceDescription = null;

            try
            {
                if (pdbId == null)
                {
                    return;
                }

                // Only the first 17 characters take part in the match; a PdbId shorter than that
                // makes Substring throw, and the catch below traces the exception and leaves
                // nothing selected.
                pdbId = pdbId.Substring(0, 17);
                var descriptionManager = SystemManager.GetService<IDescriptionManager>();
                var lxdManager = SystemManager.GetService<ILxdDescriptionManager>();

                foreach (var deviceDescription in descriptionManager.DeviceDescriptions)
                {
                    // The name must be equal by ordinal comparison, and then the description
                    // information's PDBID must contain the shortened id.
                    if (deviceDescription.Name.Equals(pdbName))
                    {
                        var lxd = lxdManager.GetLxd(deviceDescription)?.DescriptionInformation;
                        if ((lxd != null) && lxd.PDBID.Contains(pdbId))
                        {
                            matchingDeviceDescriptions.Add(deviceDescription);
                        }
                    }
                }

                this.MatchingDeviceDescriptions = new ReadOnlyCollection<IDeviceDescription>(matchingDeviceDescriptions);
                // With two or more matches nothing is selected, and a caller has to choose one
                // through SelectDeviceDescription; with no match SelectedDeviceDescription stays
                // null.
                if (matchingDeviceDescriptions.Count == 1)
                {
                    this.SelectedDeviceDescription = this.MatchingDeviceDescriptions[0];
                }
            }
            catch (Exception ex)
            {
                SystemManager.GetTracing(this).Exception(ex);
            }
        }

        public override void SelectDeviceDescription(IDeviceDescription deviceDescription)
        {
            base.SelectDeviceDescription(deviceDescription);
            // Revalidates so that CanInsert and ValidationMessage reflect the new choice.
            RefreshState();
        }

        public override IDevice CreateDevice(IProjectNotificationHandler notificationHandler)
        {
            var deviceManager = SystemManager.GetService<IDeviceManager>();
            var dependencyManager = SystemManager.GetService<IDependencyManager>();
            // Dependency handling is switched off while the file's parameter sets are written and
            // switched back on after the last set.
            dependencyManager.IsActive = false;
            var device = deviceManager.CreateDevice(this.SelectedDeviceDescription);

            var parameterManager = SystemManager.GetService<IParameterManager>();
            var manager = SystemManager.GetService<IParameterFileManager>();
            // Uses the parameterFileInfo from the last Read; only the ValidParameterValues of each
            // evaluated set are written to the device.
            var info = manager.EvaluateParameterFile(this.parameterFileInfo, device, false);
            foreach (IParameterSetValues parameterSet in info.ParameterSets)
            {
                parameterManager.Write(parameterSet.ValidParameterValues);
            }

            dependencyManager.IsActive = true;

            var appLogic = SystemManager.GetService<IApplicationLogic>();
            var deviceElement = appLogic.GetOfflineDeviceDataElementFromDevice(device);
            // Links the project's offline data element for the new device back to this file
            // object.
            deviceElement.DeviceFile = this;

            // start selection of ioddDescriptions and start observation
            var ioLinkConfigManager = SystemManager.GetService<IIoLinkConfigurationManager>();
            // IODD assignments are refreshed and mapping observation is started only for IO-Link
            // masters, and only when the services involved are registered.
            if (ioLinkConfigManager != null && ioLinkConfigManager.IsIoLinkMaster(device))
            {
                var terminalFunctionIdentification = SystemManager.GetService<ITerminalFunctionIdentification>();
                if (terminalFunctionIdentification != null)
                {
                    terminalFunctionIdentification.RefreshIoddAssignments(device);
                    var mappingObserver = SystemManager.GetService<IIoLinkMappingObserver>();
                    mappingObserver?.StartObservation(device);
                }
            }

            return device;
        }

        private void RefreshState()
        {
            // Reset first, so every early return below leaves the file not insertable with the
            // message that explains why.
            this.CanInsert = false;

            // The opened-file check comes before all the others, so an already opened file reports
            // FileAlreadyOpened even if it is also invalid.
            if (IsFileOpened())
            {
                this.ValidationMessage = Properties.Resources.FileAlreadyOpened;
                return;
            }

            var deviceDescription = this.SelectedDeviceDescription;
            // Without an explicit selection, the first match is used for the checks below; with no
            // matches and no selection, the description check fails.
            if (deviceDescription == null && this.MatchingDeviceDescriptions.Count > 0)
            {
                deviceDescription = this.MatchingDeviceDescriptions[0];
            }

            // gdc file was successfully read but contains no required data
            if (this.parameterFileInfo != null && this.parameterFileInfo.PdbId == null)
            {
                this.ValidationMessage = Properties.Resources.InvalidFile;
                return;
            }

            if (this.parameterFileInfo != null)
            {
                // Check whether file is ldp -> Not enough information for inserting
                if (!IsLdpFile(this.parameterFileInfo.PdbName))
                {
                    this.ValidationMessage = Properties.Resources.InsufficientInformation;
                    return;
                }
            }

            if (deviceDescription == null || deviceDescription.ProductName == null)
            {
                this.ValidationMessage = Properties.Resources.DeviceDescriptionMissing;
                return;
            }

            bool supportedByParam = false;

            var ioPackages = SystemManager.GetService<IOfflinePackages>();
            var productNames = ioPackages.GetProductNamesGdcSupport(SupportedProductNames);
            foreach (string name in productNames)
            {
                // Substring test: if the service returns "i550", any product name that contains
                // "i550" anywhere passes.
                if (deviceDescription.ProductName.Contains(name))
                {
                    supportedByParam = true;
                }
            }

            // A product name that the customization accepts as an offline package also qualifies,
            // even if no listed name matched.
            if (IsSupportedByOEM(deviceDescription.ProductName))
            {
                supportedByParam = true;
            }

            if (!supportedByParam)
            {
                // The message is built from the format name "GDC" and the resource text that
                // points to LDA files.
                this.ValidationMessage = string.Format(
                    CultureSettings.InvariantSettings,
                    Properties.Resources.DeviceTypeNotSupported,
                    "GDC",
                    Properties.Resources.UseLdaFiles);
                return;
            }

            // Reached only when every check has passed; an empty message means the file is valid.
            this.CanInsert = true;
            this.ValidationMessage = string.Empty;
        }

        private static bool IsLdpFile(string pdbName)
        {
            return pdbName.EndsWith(".ldp", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
