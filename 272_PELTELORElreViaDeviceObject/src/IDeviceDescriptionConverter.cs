using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface defines a converter for device descriptions
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceDescriptionConverter
    {
        /// <summary>
        /// Import the given stream that contains a device description.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="stStreamName">Name of the st stream.</param>
        /// <returns><code>true</code> on success, <code>false</code> on failure</returns>
        bool Import(Stream stream, string stStreamName);
        /// <summary>
        /// After Import, descriptions are read by index from 0 to DeviceDescriptionCount minus 1.
        /// </summary>
        int DeviceDescriptionCount { get;}
        /// <summary>
        /// Writes the description at nIndex into the stream; the returned string accompanies it.
        /// </summary>
        string GetDeviceDescription(int nIndex, Stream stream);

    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceDescriptionConverter2:IDeviceDescriptionConverter
    {
        /// <summary>
        /// Import the given stream that contains a device description. This method provides the means to get notified of converter messages.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="stStreamName">Name of the st stream.</param>
        /// <param name="handler">A delegate, which will be called each time a problem is detected while reading file contents.</param>
        /// <returns><code>true</code> on success, <code>false</code> on failure</returns>
        bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler);

        /// <summary>
        /// Called after the last call of Import to clean up.
        /// </summary>
        void CleanUp();
    }


    /// <summary>
    /// Adds re-import support; StartReImport and EndReImport bracket any ReImport calls.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceDescriptionConverter3 : IDeviceDescriptionConverter2
    {
        /// <summary>
        /// Referring Device Types of the Importer
        /// </summary>
        uint[] ResponsibleDeviceTypes { get; }
        /// <summary>
        /// Checks the update import file.
        /// </summary>
        /// <param name="PluginVersionInstalled">The plugin version installed.</param>
        /// <param name="devdesc">The devdesc.</param>
        /// <returns></returns>
        bool CheckUpdateImportFile(System.Version PluginVersionInstalled, IDeviceDescription devdesc);
        /// <summary>
        /// Starts the re import. this function set by the interface "IDeviceImportService" by functions "SupervisedReImport()" and "ReImportBegin();" and "ReImportEnd();
        /// </summary>
        void StartReImport();

        /// <summary>
        /// Ends the re import. this function set by the interface "IDeviceImportService" by functions "SuperviseReImport()" and "ReImportBegin();" and "ReImportEnd();
        /// </summary>
        void EndReImport();

        /// <summary>
        /// Gets the import plugin version.
        /// </summary>
        /// <param name="devdesc">The devdesc.</param>
        /// <returns></returns>
        System.Version GetImportPluginVersion( IDeviceDescription devdesc);
        /// <summary>
        /// Reimports this instance.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="stStreamName">Name of the st stream.</param>
        /// <param name="devdesc">The devdesc.</param>
        /// <returns></returns>
        bool ReImport(Stream stream, string stStreamName, IDeviceDescription devdesc);
    }

    /// <summary>
    /// External converter counterpart of the import update check.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceDescriptionConverter4 : IDeviceDescriptionConverter3
    {
        /// <summary>
        /// Checks the update external converter file.
        /// </summary>
        /// <param name="PluginVersionInstalled">The plugin version installed.</param>
        /// <param name="devdesc">The devdesc.</param>
        /// <returns></returns>
        bool CheckUpdateExternalConverterFile(System.Version PluginVersionInstalled, IDeviceDescription devdesc);
        /// <summary>
        /// Gets the external converter plugin version.
        /// </summary>
        /// <param name="devdesc">The devdesc.</param>
        /// <returns></returns>
        System.Version GetExternalConverterPluginVersion(IDeviceDescription devdesc);
    }
}
