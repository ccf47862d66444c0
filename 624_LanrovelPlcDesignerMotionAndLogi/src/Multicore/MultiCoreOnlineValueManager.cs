/*
 * Keeps online watches on multicore task remaining time and per-core CPU load, and writes reset
 * flags to the running application. RegisterTaskTimeMonitoring builds variable paths from the PLC
 * device name, the application name and the multicore GVL name. CreateWatchList then releases
 * every existing watch and adds one remaining-time watch per task, and CreateWatchListCpuCores
 * appends one load watch per core listed in the device's target settings. The two static lists are
 * shared state that UnregisterTaskTimeMonitoring empties. TriggerResetOnlineValues stands apart:
 * it creates a short-lived watch per task, writes TRUE and releases it.
 */
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    internal class MultiCoreOnlineValueManager
    {
        #region private member

        #region private const

        const string TargetSettingsNamespace = "http://www.3s-software.com/schemas/TargetSettings-0.1.xsd";

        #endregion


        /// <summary>
        /// These static lists are shared across calls and hold the watches this class keeps active;
        /// UnregisterTaskTimeMonitoring suspends, releases and clears both.
        /// </summary>
        internal static List<IOnlineVarRef> registeredMonitoredRemainingTime = new List<IOnlineVarRef>();
        internal static List<IOnlineVarRef> registeredMonitoredCpuLoad = new List<IOnlineVarRef>();

        #endregion
        #region public methods
        internal static void RegisterTaskTimeMonitoring(IApplicationObject appObj)
        {
            IDeviceObject plcDevice = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(appObj.ApplicationGuid);
            // The base path ends with a dot. Example: device Plc, application App and GVL name G
            // give "Plc.App.G.", to which UpdateVarLists appends each task's object name.
            string varBaseString = plcDevice.MetaObject.Name + "." + appObj.MetaObject.Name + "." + MultiCoreGvlHandler.NAME_MULTICORE_GVL + ".";

            // Order matters here: CreateWatchList first unregisters and clears both lists, so
            // CPU-load watches created before it would be released again.
            CreateWatchList(UpdateVarLists(varBaseString, appObj));
            CreateWatchListCpuCores(appObj);

            IVarRef resetVarRef = APEnvironment.LanguageModelMgr.GetVarReference(varBaseString + ".xReset");

        }
        private static void CreateWatchList(List<string> watchedVars)
        {
            UnregisterTaskTimeMonitoring();
            registeredMonitoredRemainingTime.Clear();

            foreach (string varStr in watchedVars)
            {
                IVarRef monitoredVar = APEnvironment.LanguageModelMgr.GetVarReference(varStr + ".dwRemainingTime");
                // Each watch is resumed at once and stored, so that it can later be suspended and
                // released.
                IOnlineVarRef monitoreRemainingTimeVarRef = APEnvironment.OnlineMgr.CreateWatch(monitoredVar);
                monitoreRemainingTimeVarRef.ResumeMonitoring();

                registeredMonitoredRemainingTime.Add(monitoreRemainingTimeVarRef);
            }
        }
        private static void CreateWatchListCpuCores(IApplicationObject appObj) 
        {
            // The device comes from the project's active application, not from appObj, while the
            // variable paths below use appObj's name.
            IDeviceObject plcDevice = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);
            // Only a device with this exact type number gets CPU-load watches; any other type
            // returns here.
            if (plcDevice.DeviceIdentification.Type != 4096)
                return;

            var plcDevDesc = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>().GetDevice(plcDevice.DeviceIdentification);
            var devDesc = plcDevDesc as IDeviceDescription12;

            if (devDesc == null)
                return;

            // Reads the extended TargetSettings block of the device description. A missing
            // description, block or multicore-cores value ends the method without adding watches.
            var settings = devDesc.GetExtendedSettings("TargetSettings", TargetSettingsNamespace);
            if (settings == null)
                return;

            var nsManager = new XmlNamespaceManager(settings.NameTable);
            nsManager.AddNamespace("ts", TargetSettingsNamespace);
            var valueNode = settings.SelectSingleNode(
                "ts:section[@name='taskconfiguration']/ts:setting[@name='multicore-cores']/ts:value",
                nsManager);
            string msg = valueNode != null ? valueNode.Value : null;
            if (msg == null)
                return;
            

            // The setting is a comma-separated list of cores, and spaces are removed before
            // splitting. Example: "0, 1, 3" gives watches on ascCpuCoreInfo[0], [1] and [3].
            foreach (var item in msg.Replace(" ", "").Split(','))
            {
                // Like the remaining-time watches, this path is built from the device name
                // and the application name.
                IVarRef monitoredVar = APEnvironment.LanguageModelMgr.GetVarReference(plcDevice.MetaObject.Name + "." + appObj.MetaObject.Name + ".FAST_Multicore_Settings.ascCpuCoreInfo[" + item.ToString() + "].uiCPUCoreLoad");
                IOnlineVarRef monitoreVarRef = APEnvironment.OnlineMgr.CreateWatch(monitoredVar);
                monitoreVarRef.ResumeMonitoring();

                registeredMonitoredCpuLoad.Add(monitoreVarRef);
            }
        }
        /// <summary>
        /// Builds one path per task from the task query with the flag true. An application without
        /// such tasks yields an empty list, and so no remaining-time watches.
        /// </summary>
        private static List<string> UpdateVarLists(string varBaseString, IApplicationObject appObj)
        {
            List<string> watchedVarList = new List<string>();

            List<ITaskObject> taskList = MultiCoreTaskUtilities.GetMultiCoreTasks(appObj, true);
            foreach (var item in taskList)
            {
                watchedVarList.Add(varBaseString + item.MetaObject.Name);

            }

            return watchedVarList;
        }

        /// <summary>
        /// Returns true only when at least one watch was held and released. Both lists are cleared
        /// afterwards, so an immediate second call returns false.
        /// </summary>
        internal static bool UnregisterTaskTimeMonitoring()
        {
            if (registeredMonitoredCpuLoad.Count > 0 || registeredMonitoredRemainingTime.Count > 0)
            {
                // cpu cores
                foreach (var item in registeredMonitoredCpuLoad)
                {
                    item.SuspendMonitoring();
                    item.Release();
                }
                registeredMonitoredCpuLoad.Clear();
                foreach (var item in registeredMonitoredRemainingTime)
                {
                    item.SuspendMonitoring();
                    item.Release();
                }
                registeredMonitoredRemainingTime.Clear();
                return true;
            }

            return false;
        }
        internal static void TriggerResetOnlineValues(Guid appObjGuid)
        {
            // The application is read by its guid, but the values are written through the
            // project's active online application.
            IApplicationObject appObj = (IApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, appObjGuid).Object;
            IDeviceObject plcDevice = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(appObj.ApplicationGuid);

            List<ITaskObject> activeTasks = MultiCoreTaskUtilities.GetMultiCoreTasks(appObj, true);

            foreach (ITaskObject taskObj in activeTasks)
            {
                // The path is device name, application name, the multicore GVL name, the task name
                // and then xReset.
                string instanceName = plcDevice.MetaObject.Name + "." + appObj.MetaObject.Name + "." + MultiCoreGvlHandler.NAME_MULTICORE_GVL + "." + taskObj.Name + ".xReset";
                IVarRef resetVarRef = APEnvironment.LanguageModelMgr.GetVarReference(instanceName);
                IOnlineVarRef resetTimeVarRef = APEnvironment.OnlineMgr.CreateWatch(resetVarRef);
                IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);

                // The value is staged in PreparedValue and sent by WriteVariables. The watch is
                // then suspended and released, so the reset leaves nothing in the static lists.
                resetTimeVarRef.PreparedValue = "TRUE";

                onlineApp.WriteVariables(new IOnlineVarRef[] { resetTimeVarRef });
                resetTimeVarRef.SuspendMonitoring();
                resetTimeVarRef.Release();
            }


            #endregion
        }
    }
}
