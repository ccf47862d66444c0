namespace Lanrovel.Implementations.DeviceApplication.DeviceStrategies
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Engineering;
    using Engineering.DeviceApplication.Contracts.Model;
    using Engineering.DeviceApplication.Contracts.Services;
    using Engineering.Parameter.Contracts.Model;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;
    using Properties;
    using System.Linq;
    using Lanrovel.Engineering.Compression.FileSystem;
    using SystemManagement.Utilities;
    using System.Xml.Serialization;
    /// <summary>
    /// Default strategy behaviour shared by all device families. Each virtual member returns a
    /// permissive or empty result, so a family only overrides what it needs.
    /// </summary>
    internal abstract class LdaDeviceStrategyBase
    {
        /// <summary>
        /// Gets the application description of the Application in LDAPreview.
        /// </summary>
        public virtual IApplicationDescription GetApplicationDescription(DeviceApplicationPreview deviceApplicationPreview)
        {
            return null;
        }

        /// <summary>
        /// Checks if the given application can be loaded into the device.
        /// This check is for ZENNETRA devices.
        /// </summary>
        public virtual IResult<bool> CanInsertDevice(DeviceApplicationPreview deviceApplicationPreview)
        {
            return new Result<bool>(resultObject: true);
        }

        /// <summary>
        /// This Method is called after the device was inserted in the loader.
        /// </summary>
        public virtual void DeviceCreated(IDevice device, IDeviceApplication deviceApplication)
        {
        }

        /// <summary>
        /// This Method is called after the device application was loaded in the device during doInsertOnline.
        /// </summary>
        public virtual void DeviceInserted(IDevice device, IDeviceApplication deviceApplication)
        {
        }

        /// <summary>
        /// Tells whether a device application have supported file format version for the current Device Application Manager
        /// version.
        /// </summary>
        public virtual IResult<bool> CanSaveDeviceApplication(IDevice device, IDeviceApplication deviceApplicationFile)
        {
            // Saving is allowed by default with no failure reason.
            return new Result<bool>(true, (string)null);
        }

        /// <summary>
        /// Checks if device app is downloadable by the device type plugin DeviceApplication
        /// This function is for MotecDevice currently
        /// </summary>
        public virtual bool CanExportDeviceApplication(IDevice device)
        {
            return true;
        }

        /// <summary>
        /// This Method is called when the device application file is about to be saved.
        /// </summary>
        public virtual void SavingDeviceApplication(IDevice device, IDeviceApplication deviceApplication)
        {
        }

        /// <summary>
        /// Checks the compatibility between LDA and Device Application Manager.
        /// </summary>
        public virtual bool CheckCompatibility(DeviceApplicationPreview deviceApplicationPreview, IDevice device)
        {
            return true;
        }

        /// <summary>
        /// If the device application is PLC program, it will return PlcApplicationDescriptionCheckSum.
        /// Otherwise, string.Empty is returned.
        /// </summary>
        public virtual string GetApplicationInformation(DeviceApplicationPreview deviceApplicationPreview)
        {
            return string.Empty;
        }

        /// <summary>
        /// Verifies whether the passwords in the LDA and device save/set are compatible.
        /// </summary>
        /// <returns>True if no password protection in the LDA or if LDA and device passwords are identical, otherwise false.</returns>
        public virtual bool VerifyPasswords(DeviceApplicationPreview deviceApplicationPreview)
        {
            return true;
        }

        /// <summary>
        /// Retrieves the device password from the LDA.
        /// </summary>
        /// <param name="deviceApplicationPreview">Device Application Preview.</param>
        /// <returns>Device password if available in the LDA, otherwise null.</returns>
        public virtual string ReadDevicePassword(DeviceApplicationPreview deviceApplicationPreview)
        {
            return null;
        }

        /// <summary>
        /// Maps slots to module slots
        /// </summary>
        public virtual ModuleSlot GetModuleSlot(ISlot slot)
        {
            return ModuleSlot.None;
        }

        /// <summary>
        /// Gets the parameter values that are part of the safety configuration.
        /// </summary>
        public virtual IEnumerable<IParameterValue> GetSafetyParameterValues(IDevice device)
        {
            // A new empty list is returned, never null, so callers can enumerate without a null
            // check.
            return new List<IParameterValue>();
        }

        /// <summary>
        /// Opens the filename with the specified file type.
        /// <para> </para>
        /// For <see cref="FileType"/> types are
        /// <para>
        /// <see cref="FileType.LoadFile"/> return PscAppt.bin and ApplPar.bin files;<br></br>
        /// <see cref="FileType.Parametersets"/> return Par.bin file.</para>
        /// </summary>
        /// <param name="deviceApplicationPreview">Device application preview object.</param>
        /// <param name="fileName">name of the file stored in a LDA.</param>
        /// <param name="fileType">filetype of the file stored in a LDA.</param>
        /// <returns>A Stream object.</returns>
        /// <exception cref="ArgumentNullException"> if device application preview is null.</exception>
        protected Stream OpenRead(DeviceApplicationPreview deviceApplicationPreview, string fileName, FileType fileType)
        {
            // The argument is checked explicitly so a null preview raises ArgumentNullException
            // instead of failing later when LDAPreview is read.
            if (deviceApplicationPreview == null)
            {
                throw new ArgumentNullException("deviceApplicationPreview");
            }
            var ldaPreview = deviceApplicationPreview.LDAPreview;
            // The file type decides which area of the archive is searched, so the same name can
            // resolve to different files for different types.
            var fileArea = GetFileArea(fileType);
            return ldaPreview.OpenFile(fileName, fileArea);
        }

        /// <summary>
        /// Get the Area in which a file is located
        /// Fallback to FileArea.General if the FileType is unknown
        /// </summary>
        /// <param name="fileType">File type</param>
        /// <returns>FileArea</returns>
        protected static ElviLia.FileArea GetFileArea(FileType fileType)
        {
            switch (fileType)
            {
                case FileType.LoadFile:
                    return ElviLia.FileArea.Load;
                case FileType.Parametersets:
                    return ElviLia.FileArea.Parameterset;
                case FileType.SafetyFile:
                    return ElviLia.FileArea.Safety;
                // Any file type not listed, including ones added to FileType later, is looked up
                // in the general area, where the builder stores general files.
                default:
                    return ElviLia.FileArea.General;
            }
        }

        /// <summary>
        /// Gets the version number of the archive structure format.
        /// <para></para>
        /// This depends on the used Windows-Operating-System, if the flag 'UnicodeNetSubset' in the per-file document header is
        /// set (refer OS release that supports Unicode: Windows NT 4.0, Windows 2000, Windows Millennium, and Windows XP) or
        /// not (used for Windows 98/98 SE OS) and on the version number of the archive structure format.
        /// </summary>
        /// <param name="device">Selected device.</param>
        /// <returns>The structure format version number.System version.</returns>
        public virtual Version GetArchiveFormatVersion(IDevice device)
        {
            return new Version(1, 0, 0, 0);
        }

        /// <summary>
        /// Retrieves a value indicating whether the LDA is an IO-Link Master device.
        /// </summary>
        /// <param name="deviceApplicationPreview">the corresponding LDA.</param>
        /// <returns>true if the device stored within the LDA is determined as IO-Link Master, otherwise false.</returns>
        public virtual bool IsIoLinkMaster(IDeviceApplicationPreview deviceApplicationPreview)
        {
            return false;
        }

        /// <summary>
        /// Identifies addresses of NetIOLink terminals which have activated IO-Link port functionality.
        /// </summary>
        /// <param name="deviceApplicationPreview">LDA.</param>
        /// <returns>List of terminals with activated functionality.</returns>
        public virtual IList<int> IdentifyTerminalsWithActivatedIoLink(DeviceApplicationPreview deviceApplicationPreview)
        {
            // Null, not an empty list, means no terminals were identified; callers must handle
            // null.
            return null;
        }

        /// <summary>
        /// Assigns the intended IODD into the device instance of IODD NG.
        /// </summary>
        /// <param name="device">The system application device in which the identifier shall be stored.</param>
        /// <param name="deviceApplicationPreview">Device application preview containing the IODD.</param>
        public virtual void AssignIoLinkDeviceDescriptions(IDevice device, DeviceApplicationPreview deviceApplicationPreview)
        {
        }

        /// <summary>
        /// Gets a value indicating whether it is possible to update the Device Application File.
        /// </summary>
        public virtual bool CanUpdateDeviceApplicationFile(IDevice device)
        {
            return true;
        }
    }
}
