/*
 * Base for device files that are read from disk, checked and then turned into project devices.
 * Subclasses implement Read, Write and CreateDevice and fill the protected-set properties such as
 * PdbId, CanInsert and ValidationMessage. The base supplies defaults: no authentication, no
 * connection information and no device application. The constructor leaves the object usable
 * before any Read has run. IsFileOpened lets a subclass refuse a file that a device in the offline
 * project already refers to.
 */
using System;
using System.Linq;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.Customization.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Implementations.ApplicationLogic.DeviceFiles
{
    public abstract class DeviceFile : IDeviceFile
    {
        /// <summary>
        /// Static, so one looked-up instance is shared by every device file; it is filled lazily
        /// through the ProjectManager property.
        /// </summary>
        private static IProjectManager projectManager;

        public FileInfo File { get; set; }

        public string FileName => File == null ? string.Empty : File.Name;

        public bool CanInsert { get; protected set; }

        public string PdbId { get; protected set; }

        public string DeviceTypeName { get; protected set; }

        public int ParameterValueCount { get; protected set; }

        public string EncodedType { get; protected set; }

        public string SafetyParametersChecksum { get; protected set; }

        public string ValidationMessage { get; protected set; }

        public IDeviceDescription SelectedDeviceDescription { get; protected set; }

        public ReadOnlyCollection<IDeviceDescription> MatchingDeviceDescriptions { get; protected set; }

        public abstract void Read();

        public abstract void Write(IDevice device, bool updateProjectData, bool createNewGuid = false);

        public abstract IDevice CreateDevice(IProjectNotificationHandler notificationHandler);

        protected DeviceFile(FileInfo file)
        {
            File = file;
            // Default value shown until a subclass computes a real checksum.
            SafetyParametersChecksum = "-";
            // Starts as an empty collection, so callers can read Count or check for matches before
            // Read has run without testing for null.
            MatchingDeviceDescriptions = new ReadOnlyCollection<IDeviceDescription>(new IDeviceDescription[] { });
        }

        public virtual bool AuthenticationRequired => false;

        public virtual void SelectDeviceDescription(IDeviceDescription deviceDescription)
        {
            SelectedDeviceDescription = deviceDescription;
        }

        public virtual bool Authenticate(string password)
        {
            // With the default AuthenticationRequired of false, any password, including null, is
            // accepted; if a subclass only overrides AuthenticationRequired to return true, this
            // returns false for every password.
            return !AuthenticationRequired;
        }

        /// <returns> Connection information read from the file or null if not available </returns>
        public virtual ConnectionInformation ConnectionInformation => null;

        public void UpdateDeviceFile(FileInfo file)
        {
            // Only replaces the path; derived values such as PdbId, CanInsert or ValidationMessage
            // stay as they were until Read runs again.
            File = file;
        }

        protected bool IsSupportedByOEM(string productName)
        {
            var customization = SystemManager.GetService<ICustomization>();
            // The customization service is fetched before the null test, so it is requested even
            // for a null name, which yields false.
            return productName != null && customization.EasyStarter.IsOfflinePackage(productName);
        }

        public override string ToString() => FileName;

        /// <summary>
        /// Resolved on first use and stored in the static field, so later calls from any instance
        /// reuse it.
        /// </summary>
        protected static IProjectManager ProjectManager => projectManager ?? (projectManager = SystemManager.GetService<IProjectManager>());

        /// <summary>
        /// Returns information about whether the device file contains a device application.
        /// In the default (base class) implementation false is returned.
        /// </summary>
        public virtual bool SupportsDeviceApplication => false;

        protected bool IsFileOpened()
        {
            IOfflineFrameFacade offlineDeviceFrameFacade = SystemManager.GetService<IOfflineFrameFacade>();
            // Without an offline folder root there are no offline devices to compare against, so
            // the file counts as not opened.
            if (offlineDeviceFrameFacade.OfflineFolderRoot == null)
            {
                return false;
            }

            // Every IDevice found under the offline root is checked; File must be non-null here
            // because its FullName is read for each device that has a file.
            var devices = ProjectManager.GetElementsByType<IDevice>(offlineDeviceFrameFacade.OfflineFolderRoot, true);
            foreach (var device in devices)
            {
                FileInfo file = offlineDeviceFrameFacade.GetFile(device);
                // Paths are compared as full names ignoring case, so "C:\Proj\A.gdc" and
                // "c:\proj\a.GDC" count as the same file.
                if (file != null && File.FullName.Equals(file.FullName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
