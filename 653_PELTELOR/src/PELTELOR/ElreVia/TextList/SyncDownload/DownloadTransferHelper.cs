namespace PELTELOR.ElreVia.TextList.SyncDownload
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.TargetSettings;
    using PELTELOR.ElreVia.DeviceObject;

    internal static class DownloadTransferHelper
    {
        /// <summary>
        /// Lowest runtime version treated as supporting synchronized file transfer.
        /// </summary>
        internal static readonly Version RTS_VERSION_3580 = new Version("3.5.8.0");

        internal const string PATH_PLACEHOLDER_DOLLAR = "$PlcLogic$/$visu$";

        internal static bool SupportsSynchronizedFileTransfer(Guid guidDeviceObject)
        {
            return GetRtsVersionFromDevdesc(guidDeviceObject) >= RTS_VERSION_3580;
        }

        internal static string GetDefaultVisuDir(Guid guidDeviceObject)
        {
            if (SupportsSynchronizedFileTransfer(guidDeviceObject))
            {
                return "$visu$";
            }
            else
            {
                return "visu";
            }
        }

        internal static Version GetRtsVersionFromDevdesc(Guid guidDeviceObject)
        {
            Version ver = new Version("0.0.0.0");
            try
            {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    int handle = project.Handle;
                    if (APEnvironment.ObjectMgr.ExistsObject(handle, guidDeviceObject))
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(handle, guidDeviceObject);
                        if (mo.Object is IDeviceObject dev)
                        {
                            ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);
                            ver = new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(ts));
                        }
                    }
                }
            }
            catch
            {
            }

            return ver;
        }
    }
}
