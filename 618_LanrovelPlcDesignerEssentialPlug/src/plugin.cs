/*
 * Implements the plugin's published ILanrovelEssential2 interface and hooks it into host events.
 * When the host reports that all system instances are available, Init runs only in a process whose
 * name contains PlcDesigner or ElreVia, and only once. Init returns before subscribing anything
 * when the utilities component is missing. The handlers do several jobs: restrict which devices
 * may be added under one parent device, regenerate dirty files after a compile or offline boot
 * application, send the bill of materials after a download, clear monitoring state on project
 * switch and delete handler files before a clear-all.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts.Gateway;
using Lanrovel.PlcDesigner.Essential.Contracts.Loader;
using Lanrovel.PlcDesigner.Essential.Contracts.MonitoringService;
using Lanrovel.PlcDesigner.Essential.Plugin.CommunicationAdapter;
using Lanrovel.PlcDesigner.Essential.Plugin.EasyExportImport;
using Lanrovel.PlcDesigner.Essential.Plugin.Gateway;
using Lanrovel.PlcDesigner.Essential.Plugin.Loader;
using Lanrovel.PlcDesigner.Essential.Plugin.LicensePoints;
using Lanrovel.PlcDesigner.Essential.Plugin.Navigator;
using Lanrovel.PlcDesigner.Essential.Plugin.Properties;
using Lanrovel.PlcDesigner.Essential.Plugin.SBOM;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using System;
using System.Diagnostics;
using System.IO;
using System.Resources;

[assembly: NeutralResourcesLanguage("en")]
namespace Lanrovel.PlcDesigner.Essential.Plugin
{
    /// <summary>
    /// Implementation of the plugin.
    /// </summary>
    [TypeGuid("{DA0B7C6C-181E-4022-9A3C-A072D7D10A19}")]
    [SystemInterface("Lanrovel.PlcDesigner.Essential.Contracts.ILanrovelEssential")]
    class plugin : ILanrovelEssential2, ISystemInstanceRequiresInitialization
    {

        /// <summary>
        /// Static, so it is shared by every instance. It is set before the availability check. If
        /// the utilities component is missing on the first call, later calls return at the first
        /// test and never subscribe.
        /// </summary>
        private static bool _isInitialized;

        /// <summary>
        /// These services are created with the plugin instance. The ones behind the interface
        /// region are exposed through read-only properties, and the internal fields are reachable
        /// from other plugin code.
        /// </summary>
        private readonly InterfaceImplLicensePointsManager licensePointsManager = new InterfaceImplLicensePointsManager();
        private readonly DownUploadManager downUploadManager = new DownUploadManager();
        private readonly LanrovelMonitoringService lanrovelMonitoringService = new LanrovelMonitoringService();
        internal readonly NavigatorControlIconManager NavigatorControlIconManager = new NavigatorControlIconManager();
        internal readonly EasyExportImportService EasyExportImportService = new EasyExportImportService();

        /// <summary>
        /// Order matters: the once-only flag, then the availability check, then the license points
        /// singleton, then the event subscriptions, and finally initialization of the
        /// download/upload manager and monitoring service.
        /// </summary>
        private void Init()
        {
            if (_isInitialized)
            {
                return;
            }
            _isInitialized = true;

            if (!Helper.AreAllReferencedPlugInsAvailable())
            {
                return;
            }

            LicensePoints.LicensePointsManager.CreateSingletonInstance();


            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += Projects_BeforePrimaryProjectSwitched;
            ((IOnlineManager2)APEnvironment.OnlineMgr).AfterApplicationDownload += PlugIn_AfterApplicationDownload;
            ((IOnlineManager9)APEnvironment.OnlineMgr).AfterOfflineBootApplication += AfterOfflineBootApplication;
            APEnvironment.LanguageModelMgr.AfterCompile += LanguageModelMgr_AfterCompile;
            APEnvironment.LanguageModelMgr.BeforeClearAll += OnBeforeClearAll;
            APEnvironment.ObjectMgr.ObjectAdding += ObjectMgr_ObjectAdding;

            downUploadManager.Init();
            lanrovelMonitoringService.Init();
        }

        /// <summary>
        /// Only acts when a device object is added under another device. If the parent has id "0000
        /// 0002" and type 110, the only child allowed is id "0000 1016" with type 120. Both id and
        /// type must match, so a child with id "0000 1016" and type 110 is cancelled. The
        /// cancellation carries a message naming the rejected device.
        /// </summary>
        private void ObjectMgr_ObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            if (e.Object is IDeviceObject)
            {
                // A device added at top level has no parent to check, so it is always allowed.
                if (e.ParentObjectGuid == Guid.Empty) { return; }

                if (APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ParentObjectGuid).Object is IDeviceObject parentObject)
                {
                    string id = parentObject.DeviceIdentification.Id;
                    int type = parentObject.DeviceIdentification.Type;

                    if (id == "0000 0002" && type == 110)
                    {
                        var device = (IDeviceObject)e.Object;

                        if (!(device.DeviceIdentification.Id == "0000 1016" && device.DeviceIdentification.Type == 120))
                        {
                            e.Cancel(new Exception(string.Format(Resources.DeviceNotSupportedFromController, device.DeviceInfo.Name)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Skips compiles with no application. For the others, one supported-functions object is
        /// built and passed to every file handler that reports itself dirty for the ESBuild
        /// context. The device description's custom PLC items choose which handlers apply.
        /// </summary>
        private void LanguageModelMgr_AfterCompile(object sender, CompileEventArgs e)
        {
            if (e.ApplicationGuid == Guid.Empty) { return; }

            try
            {
                var targetSupportedFunctions = new OnlineTargetSupportedFunctions(e.ApplicationGuid);
                // Resolves the PLC device that owns the compiled application and reads its custom
                // items. The result goes to GetFileHandlers as is, without a null check.
                IDevDescCustomItemsPlc devDescCustomItemsPlc = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(e.ApplicationGuid));

                foreach (IFilesHandler fileHandler in downUploadManager.GetFileHandlers(devDescCustomItemsPlc))
                {
                    if (fileHandler.IsDirty(e.ApplicationGuid, CallContextDef.CallContexts.ESBuild))
                    {
                        fileHandler.CreateFiles(e.ApplicationGuid, CallContextDef.CallContexts.ESBuild, targetSupportedFunctions);
                    }
                }
            }
            catch (Exception exception)
            {
                APEnvironment.Engine.MessageService.Error(exception.Message);
            }
        }

        #region ILanrovelEssential

        public ILicensePointsManager LicensePointsManager => licensePointsManager;

        public IDownUploadManager DownUploadManager => downUploadManager;
        public ILanrovelMonitoringService LanrovelMonitoringService => lanrovelMonitoringService;

        /// <summary>
        /// Registers the navigator control plugin icon.
        /// </summary>
        /// <param name="iconForNavigatorControl"></param>
        /// <param name="position"></param>
        public void RegisterIconForNavigatorControl(IIconForNavigatorControl iconForNavigatorControl, int position)
        {
            // Forwards both arguments unchanged to the icon manager, which decides what position
            // means.
            NavigatorControlIconManager.RegisterIconForNavigatorControl(iconForNavigatorControl, position);
        }

        /// <summary>
        /// Raised only through OnOnCustomSpecificDownloadData.
        /// </summary>
        public event EventHandler<OnCustomSpecificDownloadDataEventArgs> OnCustomSpecificDownloadData;

        /// <summary>
        /// Returns a new GatewayConfig on every call. Nothing is cached or shared between callers.
        /// </summary>
        public ILocalGatewayConfig CreateLocalGatewayConfigInstance() => new GatewayConfig();

        #endregion ILanrovelEssential
        #region ISystemInstanceRequiresInitialization

        /// <summary>
        /// Case-insensitive substring match on the process name, which has no extension. For
        /// example, "PlcDesignerHost" matches. In any other process Init is skipped, so no handlers
        /// are attached and the license points singleton is not created.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            string processName = Process.GetCurrentProcess().ProcessName;
            if (processName.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0 || processName.IndexOf("ElreVia", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Init();
            }
        }

        #endregion ISystemInstanceRequiresInitialization

        /// <summary>
        /// Clears monitoring entries only when a new project is being set. Switching to no project,
        /// where newProject is null, leaves them in place.
        /// </summary>
        private void Projects_BeforePrimaryProjectSwitched(PELTELOR.ElreVia.Core.IProject oldProject, PELTELOR.ElreVia.Core.IProject newProject)
        {
            if (newProject != null)
            {
                lanrovelMonitoringService.MonitoringCommunicationLost.DeleteAll();
            }
        }

        /// <summary>
        /// Handles only OnlineDownloadEventArgs4, and needs both the PLC device and its custom
        /// items. The JSON goes to TargetDirectory for a complete download. It also goes there for
        /// a START2020 download in DEFAULT mode, or in FULL mode when the application creates its
        /// boot application on download. Separately, any START2020 download sends it to
        /// TargetTempDirectory. A START2020 download in DEFAULT mode therefore sends the file
        /// twice.
        /// </summary>
        private void PlugIn_AfterApplicationDownload(object sender, OnlineEventArgs e)
        {
            try
            {
                if (e is not OnlineDownloadEventArgs4 downOnlineEventArgs)
                {
                    return;
                }

                IDeviceObject9 devicePlc = (IDeviceObject9)APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(e.GuidObject);
                if (devicePlc == null)
                {
                    return;
                }

                IDevDescCustomItemsPlc devDescCustomItemsPlc = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(devicePlc);
                if (devDescCustomItemsPlc == null)
                {
                    return;
                }

                string cyclonDxFileContent = SBOMGeneratorForPlcApplication.Create(devicePlc);

                // appl is null when the object is not an IApplicationObject9, and the FULL-mode
                // test below then evaluates to false.
                IApplicationObject9 appl = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.GuidObject).Object as IApplicationObject9;
                if ((downOnlineEventArgs.KindOf == KindOfDownloadCommand.CompleteDownload) ||
                    ((downOnlineEventArgs.KindOf == KindOfDownloadCommand.START2020) &&
                     ((downOnlineEventArgs.TransferMode == BootProjectTransferMode.DEFAULT) ||
                      (downOnlineEventArgs.TransferMode == BootProjectTransferMode.FULL && appl is IOnlineApplicationObject5 onlineApplicationObject && onlineApplicationObject.BootApplicationSettings.CreateBootApplicationOnDownload))))
                {
                    if (cyclonDxFileContent != null)
                    {
                        SBOMGeneratorForPlcApplication.Download(cyclonDxFileContent, devicePlc, devDescCustomItemsPlc.TargetDirectory);
                    }
                }

                if (((downOnlineEventArgs.KindOf == KindOfDownloadCommand.START2020)))
                {
                    if (cyclonDxFileContent != null)
                    {
                        SBOMGeneratorForPlcApplication.Download(cyclonDxFileContent, devicePlc, devDescCustomItemsPlc.TargetTempDirectory);
                    }
                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }

        }

        /// <summary>
        /// Only reacts to OnlineEventArgs2 caused by a file whose Data is a string path. Other
        /// events return before the try block.
        /// </summary>
        private void AfterOfflineBootApplication(object sender, OnlineEventArgs e)
        {
            if (e is not OnlineEventArgs2 onlineEventArgs2 || onlineEventArgs2.Cause != OnlineEventCause.File || onlineEventArgs2.Data is not string) { return; }

            try
            {
                // For example, "C:\boot\app.app" gives "C:\boot". The bill of materials and the
                // handlers' boot project files are all written relative to that directory.
                string offlineBootDirPath = Path.GetDirectoryName((string)onlineEventArgs2.Data);

                IDeviceObject9 deviceObject = (IDeviceObject9)APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(e.GuidObject);
                if (deviceObject == null) { return; }

                // CreateOfflineBootProject catches and reports its own errors, so a failure there
                // does not stop the file handlers below.
                SBOMGeneratorForPlcApplication.CreateOfflineBootProject(offlineBootDirPath, deviceObject);

                var targetSupportedFunctions = new OnlineTargetSupportedFunctions(e.GuidObject);
                // Looks up custom items by the device's object guid, whereas the compile handler
                // passes the device object itself.
                IDevDescCustomItemsPlc devDescCustomItemsPlc = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(((IObject)deviceObject).MetaObject.ObjectGuid);

                // For each handler, dirty files are regenerated first for the
                // OfflineBootApplication context. Boot project files are then created whether or
                // not the handler was dirty.
                foreach (IFilesHandler fileHandler in downUploadManager.GetFileHandlers(devDescCustomItemsPlc))
                {
                    if (fileHandler.IsDirty(e.GuidObject, CallContextDef.CallContexts.OfflineBootApplication))
                    {
                        fileHandler.CreateFiles(e.GuidObject, CallContextDef.CallContexts.OfflineBootApplication, targetSupportedFunctions);
                    }

                    fileHandler.CreateFilesForBootProject(e.GuidObject, targetSupportedFunctions, offlineBootDirPath);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }

        }

        /// <summary>
        /// Asks every handler, regardless of device, to delete its files. The try block wraps the
        /// whole loop, so an exception from one handler skips the handlers after it.
        /// </summary>
        private void OnBeforeClearAll(object sender, EventArgs e)
        {
            try
            {
                foreach (IFilesHandler fileHandler in downUploadManager.GetAllFileHandlers())
                {
                    fileHandler.DeleteAllFilesInProject();
                }
            }
            catch (Exception exception)
            {
                APEnvironment.Engine.MessageService.Error(exception.Message);
            }
        }

        internal void OnOnCustomSpecificDownloadData(OnCustomSpecificDownloadDataEventArgs e)
        {
            // The null-conditional call makes this a no-op when nothing has subscribed.
            OnCustomSpecificDownloadData?.Invoke(this, e);
        }
    }
}
