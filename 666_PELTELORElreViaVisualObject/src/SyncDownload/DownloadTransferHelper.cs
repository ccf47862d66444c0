namespace PELTELOR.ElreVia.VisualObject.SyncDownload
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.VisualObject.CodeGeneration;
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>Helper class for determing selected devices target version</summary>
    internal static class DownloadTransferHelper
    {
        /// <summary>The minimum RTS version for synchronized file transfer</summary>
        internal static readonly Version RTS_VERSION_3580 = new Version("3.5.8.0");

        /// <summary>Path substitute see SyncFileTransfer.dita</summary>
        internal const string PATH_PLACEHOLDER_DOLLAR = "$PlcLogic$/$visu$";

        /// <summary>Determines if download transfer is synchronized: RTS version 3.5.8.0 or higher</summary>
        ///
        /// <param name="guidDeviceObject">The device object GUID</param>
        /// <returns>True if RTS version 3.5.8.0 or higher, else false</returns>
        internal static bool SupportsSynchronizedFileTransfer(Guid guidDeviceObject)
        {
            return GetRtsVersionFromDevdesc(guidDeviceObject) >= RTS_VERSION_3580;
        }

        /// <summary>Compatible version specific default visu directory detemination</summary>
        ///
        /// <param name="guidDeviceObject">The device object GUID</param>
        /// <returns>Depends on compiler and target: for pre-3.5.8.0 targets always "visu", for V3.5.8 and higher targets the value of <see cref="SyncVisuFile.RtsFilePath"/>, i.e. currently the
        /// <c>$visu$</c> macro is used</returns>
        internal static string GetDefaultVisuDir(Guid guidDeviceObject)
        {
            // Compiler Versions: min V3.5.8 required
            if (SupportsSynchronizedFileTransfer(guidDeviceObject) && CompilerVersions.GE_V35_8)
            {
                return "$visu$";
            }
            else
            {
                return "visu";
            }
        }

        /// <summary>Retrieve the RTS version used at target of the specified device object</summary>
        ///
        /// <param name="guidDeviceObject">The device object GUID</param>
        /// <returns>The RTS version; default version of <c>0.0.0.0</c> is returned if an errors occures</returns>
        internal static Version GetRtsVersionFromDevdesc(Guid guidDeviceObject)
        {
            // Any failure, including a missing project or device, an unknown target setting, or a
            // version string that cannot be parsed, leaves this default. Every exception is
            // swallowed.
            Version result = new Version("0.0.0.0");

            try
            {
                Core.IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;

                if (primaryProject != null)
                {
                    Int32 projectHandle = primaryProject.Handle;

                    if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, guidDeviceObject))
                    {
                        DeviceObject.IDeviceObject deviceObject =
                             APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidDeviceObject).Object as DeviceObject.IDeviceObject;

                        if (deviceObject != null)
                        {
                            Core.TargetSettings.ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
                            result = new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(targetSettings));
                        }
                    }
                }
            }
            catch
            {
                // function not known or project not loaded: return default version
            }
            return result;
        }
    }
}
