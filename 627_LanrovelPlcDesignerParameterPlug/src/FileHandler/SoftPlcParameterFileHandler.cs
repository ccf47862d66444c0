using System;
using System.IO;

using PELTELOR.ElreVia.DeviceObject;

using Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.FileHandler
{
    /// <summary>
    /// Names of the files the parameter plug-in writes for a plc device: the project files in a
    /// folder beside the project (one per device), the ldp files of the tab pages in the temp
    /// folder, each named with the device and the time stamp of its parameter description.
    /// </summary>
    internal static class SoftPlcParameterFileHandler
    {
        /// <summary>
        /// Folder of the parameter set files of the controller on the target, apart from those of
        /// the field devices.
        /// </summary>
        internal const string ControllerSeparatedFromFieldDevicesSubDirectory = "Controller";

        private const string MergedSuffix = "_merged";

        /// <summary>
        /// The folder of the device's project files: "&lt;project&gt;.SoftPlcParameter\&lt;device guid&gt;"
        /// beside the project (in the temp folder when no project is open); created when missing.
        /// </summary>
        internal static string GetProjectFolder(Guid guidPlcDevice)
        {
            string folder = Path.GetTempPath();
            string name = "Project";
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                string projectPath = APEnvironment.Engine.Projects.PrimaryProject.Path;
                folder = Path.GetDirectoryName(projectPath) ?? folder;
                name = Path.GetFileNameWithoutExtension(projectPath);
            }
            return Directory.CreateDirectory(Path.Combine(folder, name + "." + LxdGenerator.LdpFileNameWithoutExtention, guidPlcDevice.ToString("N"))).FullName;
        }

        internal static string GetPlcProjectLxdFileName(Guid guidPlcDevice)
        {
            return Path.Combine(GetProjectFolder(guidPlcDevice), LxdGenerator.LxdFileName);
        }

        /// <summary>
        /// The lpk file, named as the LES adapter's lpk generator names the device's package; null
        /// when the device is not found.
        /// </summary>
        internal static string GetPlcProjectLpkFileName(Guid guidPlcDevice)
        {
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject != null ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
            IDeviceObject devPlc = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidPlcDevice)?.Object as IDeviceObject;
            if (devPlc == null)
                return null;
            string fileName = APEnvironment.LanrovelLesAdapter.LpkGenerator.GetFileNameIntern(devPlc);
            if (string.IsNullOrEmpty(fileName))
                return null;
            return Path.Combine(GetProjectFolder(guidPlcDevice), fileName + "." + APEnvironment.LanrovelLesAdapter.LpkGenerator.LpkFileNameExtensionIntern);
        }

        internal static string GetPlcProjectSoftPlcParameterConfigurationFileName(Guid guidPlcDevice, long timeStamp)
        {
            return Path.Combine(GetProjectFolder(guidPlcDevice), string.Format("{0}_{1}.xml", LxdGenerator.LdpFileNameWithoutExtention, timeStamp));
        }

        internal static string GetLdpFileNameForDisplayTabPages(Guid guidPlcDevice, long timeStamp)
        {
            return Path.Combine(Path.GetTempPath(), string.Format("{0}_{1:N}_{2}.{3}", LxdGenerator.LdpFileNameDisplayWithoutExtention, guidPlcDevice, timeStamp, LxdGenerator.LdpFileNameExtension));
        }

        internal static string GetMergedLdpFileNameForDisplayTabPages(Guid guidPlcDevice, long timeStamp)
        {
            return Path.Combine(Path.GetTempPath(), string.Format("{0}_{1:N}_{2}{3}.{4}", LxdGenerator.LdpFileNameDisplayWithoutExtention, guidPlcDevice, timeStamp, MergedSuffix, LxdGenerator.LdpFileNameExtension));
        }

        /// <summary>
        /// Deletes the tab pages' ldp files of the device, of every time stamp, merged ones
        /// included; a file in use stays.
        /// </summary>
        internal static void DeleteLdpFileNameForDisplayTabPages(Guid guidPlcDevice)
        {
            string pattern = string.Format("{0}_{1:N}_*.{2}", LxdGenerator.LdpFileNameDisplayWithoutExtention, guidPlcDevice, LxdGenerator.LdpFileNameExtension);
            foreach (string fileName in Directory.GetFiles(Path.GetTempPath(), pattern))
            {
                try
                {
                    File.Delete(fileName);
                }
                catch
                {
                    // ignore
                }
            }
        }
    }
}
