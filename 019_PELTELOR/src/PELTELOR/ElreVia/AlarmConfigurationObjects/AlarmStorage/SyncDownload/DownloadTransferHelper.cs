namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmStorage.SyncDownload
{
    #region using

    ////////////////////////////////////////////////////////////////////////////
    // using directives
    //
    using System;

    ////////////////////////////////////////////////////////////////////////////
    // using directives for components
    //
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.TargetSettings;

    using PELTELOR.ElreVia.ObjectManagerUtilities;

    using PELTELOR.ElreVia.DeviceObject;

    ////////////////////////////////////////////////////////////////////////////
    // using directives for project specific classes
    //
    using PELTELOR.ElreVia.AlarmConfigurationObjects.Download;
    using PELTELOR.ElreVia.RuntimeStorage;

    using Utils = PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.Utils;
    #endregion

    /// <summary>
    /// Some helper methods which are used by both, the <see cref="SyncAlarmStorage"/> class and the
    /// <see cref="SyncAlarmStorageProvider"/> class.
    /// </summary>
    internal static class DownloadTransferHelper
    {
        /// <summary>
        /// Base path placeholder of the alarm storage in the RTS.
        /// </summary>
        internal const string PATH_PLACEHOLDER = "$PlcLogic$/$alarms$";

        /// <summary>
        /// Version 3.5.8.0 of the RTS is the first version we support alarm storage synchronization for.
        /// </summary>
        internal static readonly Version RTS_VERSION_3580 = new Version("3.5.8.0");

        /// <summary>
        /// Return whether the given device supports synchronized transfer.
        /// </summary>
        /// <param name="guidDeviceObject">The GUID of the device to be asked for support</param>
        /// <returns><c>true</c> if sync transfer is supported, <c>false</c> otherwise.</returns>
        internal static bool SupportsSynchronizedFileTransfer(Guid guidDeviceObject)
        {
            var version = GetRtsVersionFromDevdesc(guidDeviceObject);
            return version >= RTS_VERSION_3580;
        }

        /// <summary>
        /// Extract the version of the RTS from the device description.
        /// </summary>
        /// <param name="guidDeviceObject">The device GUID.</param>
        /// <returns>The version information for the <paramref name="guidDeviceObject"></paramref>. In the 
        /// case that no valid version is available at all, 0.0.0.0 will be returned.</returns>
        internal static Version GetRtsVersionFromDevdesc(Guid guidDeviceObject)
        {
            // Default result when there is no primary project, no device object, no target
            // setting, or an unparsable version string.
            Version version = new Version("0.0.0.0");
            try
            {
                IProject proj = APEnvironment.Engine.Projects.PrimaryProject;

                if (proj != null)
                {
                    int projHandle = proj.Handle;
                    if (APEnvironment.ObjectMgr.ExistsObject(projHandle, guidDeviceObject))
                    {
                        PELTELOR.ElreVia.Core.Objects.IMetaObject io = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, guidDeviceObject);
                        IDeviceObject deviceObject = io.Object as IDeviceObject;
                        if (deviceObject != null)
                        {
                            ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
                            version = new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(settings));
                        }
                    }
                }
            }
            catch
            {
                // declining exception
            }

            return version;
        }
    }
}
