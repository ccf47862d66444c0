namespace Lanrovel.AddIn.Device9400
{
    using System;
    using System.Collections.Generic;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.GciManager.Contracts.Services;
    using Lanrovel.Engineering.ProjectManager.Contracts.Services;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.Device.Identification;
    using Lanrovel.Model.ProjectManager;

    /// <summary>
    /// Data element which shows the description status.
    /// </summary>
    internal class DescriptionStatusDataElement : IDataElement
    {
        private readonly List<IDeviceModuleIdentificationResult> notIdentifiedModules = new List<IDeviceModuleIdentificationResult>();
        private readonly List<IDeviceModuleIdentificationResult> notMatchingModules = new List<IDeviceModuleIdentificationResult>();

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>Instance of this class.</returns>
        public static DescriptionStatusDataElement GetInstance(IDevice device)
        {
            IProjectManager projectManager = SystemManager.GetService<IProjectManager>();
            return projectManager.GetDataElement<DescriptionStatusDataElement>(device);
        }

        /// <summary>
        /// Initialize the data element.
        /// </summary>
        /// <param name="projectElement">IO Driver.</param>
        public void Initialize(Lanrovel.Model.ProjectManager.IProjectElement projectElement)
        {
            IDevice device = projectElement as IDevice;
            if (device == null)
            {
                return;
            }

            // Each check sets its property independently; a check that cannot tell, for example
            // with no connection, reports true so no mismatch is shown.
            this.HasIdInfoFile = CheckIdInfoFile(device);
            this.HasMatchingDeviceDescription = this.CheckDescription(device);
            this.HasApplication = CheckApplication(device);
            this.CheckDeviceModules(device);
        }

        /// <summary>
        /// Gets a value indicating whether an id.nfo file is present.
        /// </summary>
        public bool HasIdInfoFile { get; private set; }

        /// <summary>
        /// Gets a value indicating whether an application is present.
        /// </summary>
        public bool HasApplication { get; private set; }

        /// <summary>
        /// Gets a value indicating whether a matching device description is present.
        /// </summary>
        public bool HasMatchingDeviceDescription { get; private set; }

        /// <summary>
        /// Gets a value indicating whether all device modules have a matching device description.
        /// </summary>
        public bool HasAllDeviceModuleDescriptionsMatching
        {
            // True also when CheckDeviceModules found no identification result, because both lists
            // are then empty.
            get { return this.notIdentifiedModules.Count == 0 && this.notMatchingModules.Count == 0; }
        }

        /// <summary>
        /// Gets the list of non identified modules.
        /// </summary>
        public List<IDeviceModuleIdentificationResult> NotIdentifiedModules
        {
            get { return this.notIdentifiedModules; }
        }

        /// <summary>
        /// Gets the list of non matching modules.
        /// </summary>
        public List<IDeviceModuleIdentificationResult> NotMatchingModules
        {
            get { return this.notMatchingModules; }
        }

        /// <summary>
        /// Gets the version read from online.
        /// </summary>
        public Version OnlineVersion { get; private set; }

        /// <summary>
        /// Gets the version used in the project.
        /// </summary>
        public Version DescriptionVersion { get; private set; }

        /// <summary>
        /// Checks the id.nfo file.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns><c>true</c> if id.nfo exists, otherwise <c>false</c>.</returns>
        private static bool CheckIdInfoFile(IDevice device)
        {
            IGciManager gciManager = SystemManager.GetService<IGciManager>();
            Lanrovel.Engineering.GciManager.Contracts.Model.IGciConnection gciConnection = gciManager.GetGciConnection(device);
            if (gciConnection == null)
            {
                // Without an online connection the file cannot be checked, so it is reported as
                // present.
                return true;
            }

            // The fixed path points into the first application project on the device.
            return gciManager.FileExists(gciConnection, @"Device:\NVM\Projects\AP00001\IdInfo.dat");
        }

        /// <summary>
        /// Checks the description.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns><c>true</c> if the description matches, otherwise <c>false</c>.</returns>
        private bool CheckDescription(IDevice device)
        {
            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
            Lanrovel.Model.Device.Identification.IIdentificationResult identificationResult = connectionManager.GetIdentificationResult(device);
            if (identificationResult == null)
            {
                // Without an identification result the versions stay unset and the description is
                // treated as matching.
                return true;
            }

            this.OnlineVersion = identificationResult.OnlineSoftwareVersion;

            IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
            IDeviceDescription description = descriptionManager.GetDescription(device);
            this.DescriptionVersion = description.Identity.Version;

            // Only the major version has to agree; example: online 3.2 against description 3.0
            // counts as matching, 4.0 against 3.0 does not.
            return this.OnlineVersion.Major == this.DescriptionVersion.Major;
        }

        /// <summary>
        /// Checks the application.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns><c>true</c> if the application is available, otherwise <c>false</c>.</returns>
        private static bool CheckApplication(IDevice device)
        {
            IApplicationManager applicationManager = SystemManager.GetService<IApplicationManager>();

            if (!applicationManager.ApplicationSupportedBy(device))
            {
                // Devices that do not support an application never report a missing one.
                return true;
            }

            return applicationManager.GetApplication(device) != null;
        }

        /// <summary>
        /// Checks the device modules.
        /// </summary>
        /// <param name="device">The device.</param>
        private void CheckDeviceModules(IDevice device)
        {
            // Lists are cleared first so repeated initialization does not accumulate results from
            // earlier checks.
            this.notIdentifiedModules.Clear();
            this.notMatchingModules.Clear();

            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
            IIdentificationResult identificationResult = connectionManager.GetIdentificationResult(device);

            if (identificationResult == null)
            {
                return;
            }

            foreach (IDeviceModuleIdentificationResult identifiedDeviceModule in identificationResult.IdentifiedDeviceModules)
            {
                if (identifiedDeviceModule.IsSlotInUse)
                {
                    // Only slots of these two types are checked; ordinal comparison makes the
                    // match case-sensitive.
                    if (identifiedDeviceModule.SlotDescription.SlotType.Equals("MXI9400", StringComparison.Ordinal) ||
                        identifiedDeviceModule.SlotDescription.SlotType.Equals("MSI9400", StringComparison.Ordinal))
                    {
                        // A used slot with no selected description is not identified; a module
                        // whose online version is unknown is never counted as mismatching.
                        if (identifiedDeviceModule.SelectedDescription == null)
                        {
                            this.NotIdentifiedModules.Add(identifiedDeviceModule);
                        }
                        else if (identifiedDeviceModule.OnlineModuleVersion != null &&
                            identifiedDeviceModule.OnlineModuleVersion.Major != identifiedDeviceModule.SelectedDescription.Identity.Version.Major)
                        {
                            this.NotMatchingModules.Add(identifiedDeviceModule);
                        }
                    }
                }
            }
        }
    }
}
