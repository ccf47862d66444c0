/*
 * Implements the ILanrovelLinuxController system interface and calls Init only when the hosting
 * process is PlcDesigner or ElreVia; it registers the c500 add-in and the C5x0 device and function
 * strategies through the engineering system provider. Its event handlers enforce device-family
 * rules. With the special controller behaviour active, adding an EtherCAT device next to a
 * PROFINET one (or the reverse) under a soft PLC is refused, and compilation reports mixing and an
 * oversized EtherCAT I/O map. After a clean compile, freewheeling task priorities are checked if
 * the device description asks for it. Downloads and logins are cancelled when the SD card,
 * power-good or web visualization checks in LanrovelMonitoringService fail.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Contracts;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.AddIn.Devicec500;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceC5x0.Strategies;
using Lanrovel.Engineering.DeviceC5x0.Strategies.DeviceStrategies;
using Lanrovel.Engineering.DeviceC5x0.Strategies.FunctionStrategies;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts.Loader;
using Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Plugin.Properties;

namespace Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Plugin
{
    /// <summary>
    /// This Lanrovel-specific plugin is mainly used to check startup behaviour
    /// </summary>
    [TypeGuid("{E5C97E1D-2C4F-47E5-8E47-DDB2EE215F96}")]
    [SystemInterface("Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Contracts.ILanrovelLinuxController")]
    partial class Plugin : ILanrovelLinuxController, ISystemInstanceRequiresInitialization
    { 
        /// <summary>
        /// This plugin is host on Elrevia and Designer -> avoid multiple initialization
        /// </summary>
        private static bool _isInitialized;

        /// <summary>
        /// Register the add-in of the device
        /// </summary>
        private void RegisterAddIn()
        {
            // The add-in manager comes from the optional EngineeringSystemProvider, so this
            // registration needs that provider to be present.
            IAddInManager AddInManager = APEnvironment.EngineeringSystemProvider.AddInManager;
            var addin = new Devicec500AddIn();
            AddInManager.RegisterAddIn(addin);
        }

        private void RegisterDeviceSpecificStratagies()
        {
            // Both the C5x0 device strategies and the C500 function strategy factory are
            // registered with the same device strategy manager from the engineering system
            // provider.
            IDeviceStrategyManager deviceStrategyManager = APEnvironment.EngineeringSystemProvider.DeviceStrategyManager;
            deviceStrategyManager.AddDeviceStrategies(new DeviceStrategiesRegistrarC5x0());
            deviceStrategyManager.AddFunctionStrategyFactory(new FunctionStrategyFactoryC500());
        }
        /// <summary>
        /// start initializing the plugin
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // Only the process name is matched, not its path; e.g. a process named
            // "MyPlcDesignerHost" also matches.
            var processName = Process.GetCurrentProcess().ProcessName;
            // The plugin is also loaded by other hosts; initialization only happens inside a
            // process whose name contains PlcDesigner or ElreVia, compared without case.
            if (processName.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0 ||
                processName.IndexOf("ElreVia", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Init();
            }
        }

        /// <summary>
        /// Check actions before a device will be added to the given parent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObjectMgr_ObjectAdding(object sender, PELTELOR.ElreVia.Core.Objects.ObjectAddingEventArgs e)
        {
            // Every failure in the lookups is swallowed by the catch below, so an error here never
            // blocks adding an object.
            try
            {
                // Objects added at the root have no parent to check and are always allowed.
                if (e.ParentObjectGuid == Guid.Empty)
                {
                    return;
                }

                // Every plugin can decide if a device should be added or not
                // 1. get device obect from given GUID
                var devicObject = e.Object as IDeviceObject;

                // 2. get parent object
                var parent = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ParentObjectGuid).Object as IDeviceObject;
                    
                // 3. check exceptions
                if (parent != null)
                {
                    // The rule applies only when the new object is a device added directly under a
                    // device of the soft PLC logic type; devices added under other parents are
                    // never checked.
                    if ((parent.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcLogic) 
                            && (devicObject != null))
                    {
                        // Check specials behaviours of the device
                        var devObjPLC = parent;
                        // The PLC's XML custom item decides whether the mixing rule is enforced; a
                        // malformed item throws and lands in the catch, which lets the add go
                        // through.
                        var specialControllerBehaviour = CompilerChecks.GetSpecialFieldBusAddedBehaviour(devObjPLC);
                        if (specialControllerBehaviour.IsActivated)
                        {
                            // special behaviours of the device found -> do additional checks
                            if (devicObject.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatDevice)
                            {
                                // Adding an EtherCAT device is refused when the PLC already has at
                                // least one PROFINET device; a null result from FindDevices
                                // compares as not greater than 0 and allows the add.
                                var listProfinetDevices = APEnvironment.LanrovelUtilities.DeviceObjects.FindDevices(devObjPLC, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.ProfinetDevice);
                                if (listProfinetDevices?.Count > 0)
                                {
                                    // special checks. This device should be cancles by using e.Cancel
                                    e.Cancel(new System.Exception(Resources.cp5xxNotAllowedMixingProfinetAndEtherCatDevice));
                                }
                            }
                            else if (devicObject.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.ProfinetDevice)
                            {
                                // The mirror case: a PROFINET device is refused when an EtherCAT
                                // device already exists, so the first fieldbus type added under
                                // the PLC wins.
                                var listEtherCatDevices = APEnvironment.LanrovelUtilities.DeviceObjects.FindDevices(devObjPLC, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatDevice);
                                if (listEtherCatDevices?.Count > 0)
                                {
                                    // special checks. This device should be cancles by using e.Cancel
                                    e.Cancel(new System.Exception(Resources.cp5xxNotAllowedMixingProfinetAndEtherCatDevice));
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Perform check before compilation
        /// </summary>
        private void LanguageModelMgr_BeforeCompile(object sender, PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs e)
        {
            if (e.ApplicationGuid == Guid.Empty)
            {
                // triggered for each compile in the PLC. Only handle the first one.
                return;
            }
            // Compile events for applications with no PLC device are ignored.
            var devObjPLC = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(e.ApplicationGuid);

            if (devObjPLC is null)
            {
                return;
            }

            // All checks below are skipped unless the PLC's custom item activates the special
            // behaviour.
            var specialControllerBehaviour = CompilerChecks.GetSpecialFieldBusAddedBehaviour(devObjPLC);
            if (specialControllerBehaviour.IsActivated)
            {
                // special behaviours of the device found -> do additional checks
                var msgCategory = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();

                // Both lists come from the same PLC; they feed the mixing error, and the first
                // EtherCAT device then feeds the size check.
                var listProfinetDevices = APEnvironment.LanrovelUtilities.DeviceObjects.FindDevices(devObjPLC, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.ProfinetDevice);
                var listEtherCatDevices = APEnvironment.LanrovelUtilities.DeviceObjects.FindDevices(devObjPLC, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatDevice);

                // Mixing only produces a compiler error here; the compile itself is not cancelled,
                // and the size check below still runs.
                if ((listProfinetDevices?.Count > 0) && (listEtherCatDevices?.Count > 0))
                {
                    // do only this check if ProfinetDevice was found
                    if (msgCategory != null)
                    {
                        APEnvironment.MessageStorage.AddMessage(msgCategory,
                            APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(
                                Resources.cp5xxNotAllowedMixingProfinetAndEtherCatDevice,
                                Severity.Error,
                                devObjPLC.MetaObject.ObjectGuid));
                    }
                }

                // Only the first EtherCAT device found is passed in; its object GUID scopes the
                // stub lookup that the size sum is built from.
                if (listEtherCatDevices?.Count > 0)
                {
                    // special checks. This device should be cancles by using e.Cancel
                    var size = CompilerChecks.CalculateEtherCatDeviceSizeOfProcessVariables(listEtherCatDevices[0]);

                    // The sum must be strictly greater than the maximum to fail; e.g. a total of
                    // 300 bytes against a maximum of 256 reports an error, while exactly 256
                    // passes.
                    if (size > specialControllerBehaviour.MaxSizePdoLengthEtherCatDevice)
                    {
                        // special checks. This device should be cancles by using e.Cancel
                        if (msgCategory != null)
                        {
                            // The message shows the size, the maximum and the EtherCAT device
                            // name, and is attached to that device's object GUID so it points at
                            // the device.
                            APEnvironment.MessageStorage.AddMessage(msgCategory,
                                APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(
                                    string.Format(
                                        Resources.cp5xxEtherCatDeviceMaxSizeIoMapping,
                                        size,
                                        specialControllerBehaviour.MaxSizePdoLengthEtherCatDevice,
                                        listEtherCatDevices[0].MetaObject.Name),
                                    Severity.Error,
                                    listEtherCatDevices[0].MetaObject.ObjectGuid));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Perform check after compilation
        /// </summary>
        private void LanguageModelMgr_AfterCompile(object sender, CompileEventArgs e)
        {
            if (e.ApplicationGuid == Guid.Empty)
            {
                // triggered for each compile in the PLC. Only handle the first one.
                return;
            }

            // The cast assumes the after-compile event always passes AfterCompileEventArgs;
            // another type would throw InvalidCastException. A compile with errors skips the
            // priority check.
            if (((AfterCompileEventArgs)e).ErrorsOccured)
            {
                return;
            }
            var devObjPLC = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(e.ApplicationGuid);
            if (devObjPLC is null)
            {
                return;
            }
            // The LES device description of the PLC decides whether freewheeling task priorities
            // are checked; a missing description or missing custom items skips the check.
            var devDesc = APEnvironment.LanrovelLesAdapter.GetLesDevice(
                devObjPLC.MetaObject.ObjectGuid);

            if (devDesc?.DevDescCustomItems?.CompilerErrorTypes!= null &&
                devDesc.DevDescCustomItems.CompilerErrorTypes.CreateFreeWheelingTaskError)
            {
                CompilerChecks.CheckPriorityFreeWheelingTask(e.ApplicationGuid);
            }
        }

        private void PlugInMain_BeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
        {
            // Only download commands carry OnlineCancelDownloadEventArgs; other cancellable online
            // events return here.
            var downloadArgs = e as OnlineCancelDownloadEventArgs;
            if (downloadArgs == null)
            {
                return;
            }
            // The direct cast expects the PLC device to implement IDeviceObject9; a null result
            // passes through the cast and skips the simulation test.
            IDeviceObject9 deviceObject9 =
                (IDeviceObject9)APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(downloadArgs.ObjectGuid);
            if (deviceObject9 != null && deviceObject9.SimulationMode)
            {
                // Device is in simulation mode. So all following checks are irrelevant.
                return;
            }

            // Only the plain Download kind is checked; other download kinds proceed without the SD
            // card and power-good tests.
            if (downloadArgs.KindOf.Equals(KindOfDownloadCommand.Download))
            {
                var application = APEnvironment.OnlineMgr.GetApplication(downloadArgs.ObjectGuid);

                // Safety online devices are recognized by their full runtime type name and skip
                // the target checks.
                if (application?.OnlineDevice?.GetType().ToString() == "PELTELOR.ElreVia.SafetyOnline.OnlineDevice.SafetyOnlineDevice")
                {
                    //safety device
                    return;
                }

                // The SD card is checked before the power-good signal, and the first failure
                // cancels and returns, so at most one reason is reported; a disconnected device
                // fails here because IsSdCardAvailable returns false for it.
                if ((application?.OnlineDevice != null) && !LanrovelMonitoringService.IsSdCardAvailable(application.OnlineDevice))
                {
                    downloadArgs.Cancel(new System.Exception(Resources.NoSdCardAvaiable));
                    return;
                }

                if ((application?.OnlineDevice != null) && !LanrovelMonitoringService.IsPowerGood(application.OnlineDevice))
                {
                    downloadArgs.Cancel(new System.Exception(Resources.NoPowerGoodSignal));
                    return;
                }
            }
        }

        private void OnlineMgr_BeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            // The event's object GUID is used as the application GUID for the PLC lookup, the
            // online device lookup and the web visu search.
            var projGuid = e.ObjectGuid;
            //device
            var deviceObj91 = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(projGuid);
            var gatewayOnlineDevice = APEnvironment.LanrovelUtilities.Online.GetOnlineDeviceFromApplication(projGuid);
            // Without both a PLC device and an online device, the login proceeds unchecked.
            if (gatewayOnlineDevice == null || deviceObj91 == null)
            {
                return;
            }


            // The flag comes from the PLC's device description custom items; when it is false,
            // login proceeds without the web visu test.
            var checkWebVisu =
                APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(deviceObj91.MetaObject.ObjectGuid).SupportOfCheckElreviaWebVisu;

            // The web visualization search collects objects under this application that have an
            // HTML file name, and it runs before the simulation test, so it also runs for
            // simulated devices.
            if (checkWebVisu)
            {
                // Check if there are web visu nodes for the current device
                var webVisuConfigObjectGuids = Helper.GetWebVisuConfigNodes(projGuid);
                // The target query is skipped when the device does not implement IDeviceObject9,
                // is in simulation mode, or has no such visualization.
                if (deviceObj91 is IDeviceObject9 deviceObject9
                    && deviceObject9.SimulationMode == false
                    && webVisuConfigObjectGuids.Count > 0)
                {
                    // Login is cancelled when the target reports the web visu as inactive, lacks
                    // the service or cannot be reached; the message names the PLC.
                    if (LanrovelMonitoringService.IsElreviaWebVisuActive(gatewayOnlineDevice) == false)
                    {
                        e.Cancel(
                            new System.Exception(string.Format(
                                Resources.NoWebVisuOnTarget, deviceObj91.MetaObject.Name)));
                    }
                }
            }
        }

        private void DownUploadManager_OnBeforeDownloadCheckCancel(object sender, BeforeDownloadLoaderCancelEventArgs e)
        {
            // This loader-side download check tests only the SD card, not the power-good signal,
            // and reports the cancel through the Cancel flag and CancelText rather than an
            // exception.
            if (e.OnlineDevice != null && !LanrovelMonitoringService.IsSdCardAvailable(e.OnlineDevice))
            {
                e.Cancel = true;
                e.CancelText = Resources.NoSdCardAvaiable;
            }
        }
    }
}
