/*
 * Delivers the bill-of-materials JSON for a PLC application in one of two ways. Download sends it
 * to a connected controller, and CreateOfflineBootProject writes it into an offline boot project
 * directory. Both place the file as ComponentDirectory/ComponentDirectoryApplicationSW.json under
 * a base directory. Download receives JSON the caller has already built, while
 * CreateOfflineBootProject calls Create itself. Failures are reported through the engine's message
 * service rather than thrown.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using Lanrovel.PlcDesigner.Essential.Plugin.Gateway;
using Lanrovel.PlcDesigner.Essential.Plugin.Loader;
using Lanrovel.PlcDesigner.Essential.Plugin.Properties;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Newtonsoft.Json;
using System;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using static Lanrovel.PlcDesigner.Utilities.Contracts.CallContextDef;

namespace Lanrovel.PlcDesigner.Essential.Plugin.SBOM;

internal partial class SBOMGeneratorForPlcApplication
{
    static Guid GUID_MANAGEDLIBRARYMANAGER = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");
    static IManagedLibraryManager10 ManagedLibraryManager = null;

    /// <summary>
    /// Shared by both delivery paths. Renaming this or the file name below moves the file on the
    /// device and on disk alike.
    /// </summary>
    static string ComponentDirectoryName = "ComponentDirectory";
    static string CyclonDxFileName = "ComponentDirectoryApplicationSW.json";

    /// <summary>
    /// Returns false when devicePlc is null, the device is not connected, or the transfer fails.
    /// Returns true without transferring when the device description has no custom PLC items,
    /// CreatePlcPrgLibraryList is off, or the device is in simulation mode. The caller in plugin
    /// ignores the result.
    /// </summary>
    public static bool Download(string cyclonDxFileContent, IDeviceObject devicePlc, string targetDirectory)
    {
        if (devicePlc == null)
        {
            return false;
        }

        IDevDescCustomItemsPlc devDescCustomItemsPlc = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(devicePlc);
        if (devDescCustomItemsPlc == null || !devDescCustomItemsPlc.CreatePlcPrgLibraryList)
        {
            return true;
        }

        // Checked before the online device is looked up, so a simulated controller never reaches
        // the connection test.
        if (((IDeviceObject9)devicePlc).SimulationMode)
        {
            return true;
        }

        IOnlineDevice3 onlineDevice = (IOnlineDevice3)APEnvironment.OnlineMgr.GetOnlineDevice(devicePlc.MetaObject.ObjectGuid);
        if (!onlineDevice.IsConnected)
        {
            return false;
        }

        try
        {
            // Joined with "/" rather than Path.Combine. For example, targetDirectory "T" gives
            // "T/ComponentDirectory/ComponentDirectoryApplicationSW.json".
            string downloadPath = targetDirectory + @"/" + ComponentDirectoryName + @"/" + CyclonDxFileName;
            // The JSON is encoded as UTF-8 so that non-ASCII characters are kept.
            byte[] fileContent = Encoding.UTF8.GetBytes(cyclonDxFileContent);
            var stream = new MemoryStream(fileContent);
            // The host's lengthy-operation object tracks this transfer. NextTask below sets its
            // total to the byte count, and Finish closes it after DownloadFile returns.
            var progress = (IProgressCallback2)APEnvironment.Engine.StartLengthyOperation();
            // The length is the encoded byte count, which may exceed the character count.
            int length = Convert.ToInt32(fileContent.Length);

            progress.NextTask(Resources.DownloadSBOMFilesMsg, length, "bytes");
            APEnvironment.LanrovelUtilities.Online.DownloadFile(onlineDevice, progress, stream, CyclonDxFileName, downloadPath, length);
            progress.Finish();
        }
        catch (PathTooLongException)
        {
            APEnvironment.Engine.MessageService.Error(String.Format(Resources.SBOMFileCreationErrorPathToLong, CyclonDxFileName));
            return false;
        }
        catch (Exception e)
        {
            APEnvironment.Engine.MessageService.Error(String.Format(Resources.SBOMFileDownloadError, e.Message));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Nothing is written, and nothing is reported, when Create returns null or baseDirPath does
    /// not exist. The subdirectory is created on demand. Any exception is reported through the
    /// message service and not rethrown, so callers carry on afterwards.
    /// </summary>
    public static void CreateOfflineBootProject(string baseDirPath, IDeviceObject devicePlc)
    {
        try
        {
            string content = Create(devicePlc);
            if (content == null)
            {
                return;
            }

            if (!Directory.Exists(baseDirPath))
            {
                return;
            }

            string subDirectoryPath = Path.Combine(baseDirPath, ComponentDirectoryName);
            if (!Directory.Exists(subDirectoryPath))
            {
                Directory.CreateDirectory(subDirectoryPath);
            }

            // Overwrites any existing file; File.WriteAllText writes UTF-8, like the encoding used
            // for device download.
            File.WriteAllText(Path.Combine(subDirectoryPath, CyclonDxFileName), content);
        }
        catch (Exception ex)
        {
            APEnvironment.Engine.MessageService.Error("ComponentDirectoryApplicationSW.CreateOfflineBootProject:\n\n " + ex.Message);
        }
    }
}
