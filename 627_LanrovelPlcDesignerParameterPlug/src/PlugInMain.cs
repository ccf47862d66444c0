/*
 * Builds its four service objects once, with the instance, and returns those same objects from its
 * properties on every call, so whatever state they hold is shared by all callers. The online
 * parameter-set follower is created later, in OnAllSystemInstancesAvailable. Every file-name
 * request is passed on to SoftPlcParameterFileHandler. A drive's selectable sets are read from its
 * stored configuration parameter in the primary project, and the plug-in's option control edits
 * that same parameter.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

using Lanrovel.Engineering.DeviceIPC.Contracts;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Plugin.FileHandler;
using Lanrovel.PlcDesigner.Parameter.Plugin.SelectedParameterSets;
using Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter;

namespace Lanrovel.PlcDesigner.Parameter.Plugin
{
    /// <summary>
    /// The parameter plug-in: the host creates it as the system instance of ILanrovelParameter.
    /// It hands out the soft plc parameter managers, the lxd generator and the hooks of the device
    /// events, names the parameter files of a plc device and follows the active parameter set of
    /// the drives online.
    /// </summary>
    [TypeGuid("{024CE873-7985-4C9B-93BF-8AFB3D239F55}")]
    [SystemInterface("Lanrovel.PlcDesigner.Parameter.Contracts.ILanrovelParameter")]
    internal class PlugInMain : ILanrovelParameter, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// These four objects are read-only fields and their properties return them directly, so
        /// each property keeps handing out the same instance.
        /// </summary>
        private readonly InterfaceImplSoftPlcParamDeviceManager softPlcParamDeviceManager = new InterfaceImplSoftPlcParamDeviceManager();
        private readonly InterfaceImplParamDeviceManager paramDeviceManager = new InterfaceImplParamDeviceManager();
        private readonly InterfaceImplCalledFromEvents calledFromEvents = new InterfaceImplCalledFromEvents();
        private readonly InterfaceImplLxdGenerator lxdGenerator = new InterfaceImplLxdGenerator();
        /// <summary>
        /// This stays null until the host calls OnAllSystemInstancesAvailable.
        /// </summary>
        private SelectableParSetOnline selectableParSetOnline;

        /// <summary>
        /// The drives' active parameter sets are followed from the first login on.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // The follower is built here rather than with the field initializers, so it only
            // exists once the host has reported every system instance available. A second call
            // would replace it.
            selectableParSetOnline = new SelectableParSetOnline();
        }

        public string GetPlcProjectLxdFileName(Guid guidPlcDevice)
        {
            // As a side effect, this creates the device's project folder ("<project>.<ldp
            // name>\<guid in N format>") if it is missing.
            return SoftPlcParameterFileHandler.GetPlcProjectLxdFileName(guidPlcDevice);
        }

        public string GetLdpFileNameForDisplayTabPages(Guid guidPlcDevice, long timeStamp)
        {
            // This name is in the temp folder and no folder is created. For time stamp 42 the
            // pattern is "<display name>_<32 hex digits>_42.<extension>".
            return SoftPlcParameterFileHandler.GetLdpFileNameForDisplayTabPages(guidPlcDevice, timeStamp);
        }

        public string GetMergedLdpFileNameForDisplayTabPages(Guid guidPlcDevice, long timeStamp)
        {
            // This is the same name with "_merged" before the extension (e.g.
            // "..._42_merged.<extension>"). DeleteLdpFileNameForDisplayTabPages still matches it
            // through its "_*" pattern.
            return SoftPlcParameterFileHandler.GetMergedLdpFileNameForDisplayTabPages(guidPlcDevice, timeStamp);
        }

        public string GetPlcProjectLpkFileName(Guid guidPlcDevice)
        {
            // Returns null when the device is not in the primary project or the LES lpk generator
            // gives no file name. The folder is created only when both are present.
            return SoftPlcParameterFileHandler.GetPlcProjectLpkFileName(guidPlcDevice);
        }

        public string GetPlcProjectSoftPlcParameterConfigurationFileName(Guid guidPlcDevice, long timeStamp)
        {
            // Gives "<ldp name>_<timeStamp>.xml" in the project folder, which is created if it is
            // missing.
            return SoftPlcParameterFileHandler.GetPlcProjectSoftPlcParameterConfigurationFileName(guidPlcDevice, timeStamp);
        }

        public string GetControllerSeparatedFromFieldDevicesParameterSetFileSubDirectoryOnTarget()
        {
            // Only the subfolder name, "Controller", is returned, not a full path.
            return SoftPlcParameterFileHandler.ControllerSeparatedFromFieldDevicesSubDirectory;
        }

        public void DeleteLdpFileNameForDisplayTabPages(Guid guidPlcDevice)
        {
            // Removes every file of this device that matches the name pattern in the temp folder.
            // A failed delete is ignored and the loop goes on.
            SoftPlcParameterFileHandler.DeleteLdpFileNameForDisplayTabPages(guidPlcDevice);
        }

        public ParameterId CreateSoftPlcParameterId(int index, int subIndex)
        {
            return new SoftPlcParameterId(index, subIndex);
        }

        /// <summary>
        /// This plug-in brings no motion controls: null for every function block type.
        /// </summary>
        public IMotionControlInfo GetLanrovelMotionDiagnosticControl(string fbTypeName)
        {
            return null;
        }

        public IMotionControlInfo[] GetLanrovelMotionSettingControls(string fbTypeName)
        {
            // Unlike the diagnostic control, this returns an empty array, not null, for every
            // type.
            return new IMotionControlInfo[0];
        }

        public ISoftPlcParamDeviceManager SoftPlcParamDeviceManager
        {
            get { return softPlcParamDeviceManager; }
        }

        public IParamDeviceManager ParamDeviceManager
        {
            get { return paramDeviceManager; }
        }

        public ICalledFromEvents CalledFromEvents
        {
            get { return calledFromEvents; }
        }

        public ILxdGenerator LxdGenerator
        {
            get { return lxdGenerator; }
        }

        /// <summary>
        /// Registers the soft plc parameter devices of the open project with their controllers.
        /// </summary>
        public void InitLesSystem(DirectoryInfo applicationDirectory)
        {
            // With no open project, nothing is restored.
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                SoftPlcParamHelper.RestoreAllSoftPlcParamDevice();
        }

        public IHelpApplicationParameterProvider CreateHelpApplicationParameterProvider(ILesControllerDevice lesControllerDevice)
        {
            return new HelpApplicationSoftPlcParameterProvider(lesControllerDevice);
        }

        public Control CreateParSetOptionControl(IConnectorEditor editor)
        {
            return new SelectableParSetCtrl(editor);
        }

        /// <summary>
        /// The parameter sets configured for the drive, in their order; empty when it has none.
        /// </summary>
        public SelectableParSetData[] GetSelectableParameterSets(Guid guidDevice)
        {
            // A handle of -1 stands for "no project". The null-conditional makes a missing object
            // give an empty array instead of an exception.
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject != null ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
            IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidDevice)?.Object as IDeviceObject;
            if (deviceObject == null)
                return new SelectableParSetData[0];
            // The drive's configuration string is parsed into sets. A null result also becomes an
            // empty array, and ToArray keeps the stored order.
            var selectableParSets = SelectedParSetsHelper.LoadSelParSetData(SelectedParSetsHelper.GetSelParSetConfigurationParameterValue(deviceObject));
            return selectableParSets == null ? new SelectableParSetData[0] : selectableParSets.ToArray();
        }

        public event EventHandler<OnInitSafetyDataEventArgs> OnInitSafetyData;

        public event EventHandler<AllSoftPlcParameterFilesCreatedEventArgs> OnAllSoftPlcParameterFilesCreated;

        public event EventHandler<RefreshParameterListEventArgs> OnRefreshParameterList;
    }
}
