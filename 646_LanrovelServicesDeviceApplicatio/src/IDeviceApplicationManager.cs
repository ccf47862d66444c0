using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Model.DeviceApplication;
using Lanrovel.Model.Parameter;

namespace Lanrovel.Services.DeviceApplication
{
    /// <summary>
    /// Project/Decription: Interface of the DeviceApplicationManager service, which should be extended
    /// </summary>
    [ServiceAttribute]
    public interface IDeviceApplicationManager
    {
        /// <summary>
        /// Indicates whether the <paramref name="device"/> has a device application or it can be generated from the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>Returns if the device has a device application or it can be generated from the device.</returns>
        bool HasDeviceApplication([NotNull] IDevice device);

        /// <summary>
        /// Gets the device application from the given <paramref name="device"/>.
        /// If the device application is available as a project data, the project data is converted into a device application. Otherwise a new device application is generated from the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The device application.</returns>
        [NotNull]
        IDeviceApplication GetDeviceApplication([NotNull]IDevice device);

        /// <summary>
        /// Opens a given device application file and returns it as a preview. 
        /// New devices can be created from a preview.
        /// </summary>
        /// <param name="deviceApplicationFile">The device application file.</param>
        /// <returns>The device application preview.</returns>
        [NotNull]
        IDeviceApplicationPreview OpenPreview([NotNull] FileInfo deviceApplicationFile);

        /// <summary>
        /// Stores the device application.
        /// </summary>
        [NotNull]
        IDeviceApplication StoreDeviceApplication([NotNull] IDevice device);

        /// <summary>
        /// Sets the isModified flag of the device application to true.
        /// </summary>
        /// <param name="device">The device.</param>
        void SetIsModified([NotNull] IDevice device);     

        /// <summary>
        /// Indicates whether the device application has a device password on safety devices.
        /// </summary>
        /// <param name="deviceApplicationPreview"></param>
        /// <returns>The result whether the device application has to be unlocked before usage.</returns>
        bool HasDevicePassword([NotNull] IDeviceApplicationPreview deviceApplicationPreview);

        /// <summary>
        /// Verifies the device password.
        /// </summary>
        /// <param name="deviceApplicationPreview"></param>
        /// <param name="password"> The password to validate.</param>
        /// <returns>Returns whether the device password is correct or not.</returns>
        bool VerifyDevicePassword([NotNull] IDeviceApplicationPreview deviceApplicationPreview, [NotNull]string password);

        /// <summary>
        /// Checks whether a device can be created from a preview.
        /// </summary>
        /// <param name="deviceApplicationPreview">The device application preview.</param>
        /// <returns>Returns the result of the check of the possibility to create a device.</returns>
        [NotNull]
        IResult<bool> CanCreateDevice([NotNull]IDeviceApplicationPreview deviceApplicationPreview);

        /// <summary>
        /// Creates a device from a given device application preview. The device application is not stored in the project.
        /// </summary>
        /// <param name="deviceApplicationPreview">The device application preview.</param>
        /// <returns>The created device.</returns>
        [NotNull]
        IDevice CreateDevice([NotNull]IDeviceApplicationPreview deviceApplicationPreview);

        /// <summary>
        /// Creates a device from a given device application preview.
        /// </summary>
        /// <param name="insertIntoProject">if the device application should be stored within the project or not. If a device should be imported in the project, this flag has to be <code>true</code>. If the device has only been opened for preview this flag has to be <code>false</code>.</param>
        /// <param name="deviceApplicationPreview">The device application preview.</param>
        /// <returns>The created device.</returns>
        [NotNull]
        IDevice CreateDevice([NotNull]IDeviceApplicationPreview deviceApplicationPreview, bool insertIntoProject);

        /// <summary>
        /// Exports the <paramref name="device"/> application to an LPK file
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="packageFile">The package file.</param>
        /// <param name="packageInformation">The package information.</param>
        /// <param name="modificationToolData">The creator data.</param>
        void ExportToLpk([NotNull]IDevice device, [NotNull]FileInfo packageFile, PackageInformation packageInformation, ModificationToolData modificationToolData);
        
        /// <summary>
        /// Retrieves the archive format version for a device application associated with the indicated device
        /// </summary>
        /// <param name="device">Device whose device application is to be examined</param>
        /// <returns>Version in which the device was last stored or null if the version is not shown by the device</returns>
        Version GetArchiveFormatVersion(IDevice device);

        /// <summary>
        /// Gets the safety parameter values
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>The parameter values</returns>
        IEnumerable<IParameterValue> GetSafetyParameterValues(IDevice device);

        /// <summary>
        /// Checks the compatibility between the device application and the target device.
        /// </summary>
        /// <exception cref="InvalidOperationException">Master device is not connected.</exception>
        /// <param name="deviceApplicationPreview">Target device application</param>
        /// <param name="device">Master device</param>
        /// <returns>True, if the device application is compatible with the target device, otherwise false.</returns>
        bool CheckCompatibility(IDeviceApplicationPreview deviceApplicationPreview, IDevice device);

        /// <summary>
        /// Saves the device application
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="deviceApplicationFile">The device application model</param>
        /// <param name="ldaFile">The file to save the device application to</param>
        /// <param name="toolData">Information about the modification tool</param>
        void SaveDeviceApplicationFile(IDevice device, IDeviceApplication deviceApplicationFile, FileInfo ldaFile, ModificationToolData toolData);

        /// <summary>
        /// Opens a <paramref name="fileName"/> of a <see cref="FileType"/> in a <see cref="IDeviceApplicationPreview"/>.
        /// </summary>
        /// <remarks>It is possible to only read from this stream.</remarks>
        /// <param name="deviceApplicationPreview">The <see cref="IDeviceApplicationPreview"/> that shall be read from.</param>
        /// <param name="fileName">The file name of the <paramref name="fileType"/> that shall be opened.</param>
        /// <param name="fileType">The <see cref="FileType"/> that shall be opened.</param>
        /// <returns>Returns a <see cref="Stream"/> for the file in <paramref name="deviceApplicationPreview"/>.</returns>
        Stream OpenRead(IDeviceApplicationPreview deviceApplicationPreview, string fileName, FileType fileType);

        /// <summary>
        /// Checks whether a device associated with the device application is connected and reports a sufficient firmware version
        /// </summary>
        /// <param name="device">Device that is tested</param>
        /// <returns>Value indicating whether the device application related to down below device can be updated automatically</returns>
        bool CanUpdateDeviceApplicationFile(IDevice device);
    }
}
