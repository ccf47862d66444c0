/*
 * Reassigns the EtherCAT bus cycle task of function devices that sit below an application's PLC in
 * the multicore view. GetFunctions walks every node of the primary project and keeps device
 * objects that resolve to the same PLC device and whose device type is listed in
 * MultiCoreTaskUtilities.DeviceIdsToDisplay. GetFunctionFromName resolves a function name through
 * that list. SetTaskForFunction uses that lookup to open the device for modification and rewrite
 * its master connector's bus cycle task. SetFunctionsToBusCycleTask passes an empty task name for
 * every function, which takes the clearing path. Each name lookup repeats the full project
 * traversal.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.TaskConfig;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    /// <summary>
    /// Collection of methods for functions in the multicore view
    /// </summary>
    internal class MultiCoreFunctionUtilities
    {
        /// <summary>
        /// Sets every function to the BusCycleTask (empty string sets it to delete BusCycleTask)
        /// </summary>
        /// <param name="applicationGuid">application guid</param>
        static internal void SetFunctionsToBusCycleTask(Guid applicationGuid)
        {
            IApplicationObject appO = (IApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, applicationGuid).Object;
            List<IDeviceObject> functions = GetFunctions(appO);
            foreach (IDeviceObject dObject in functions)
            {
                // The empty name takes the clearing branch in SetTaskForFunction. A function whose
                // connector 0 already reports an empty bus cycle task is left untouched, because
                // the early-return check matches it.
                SetTaskForFunction(applicationGuid, dObject.MetaObject.Name, "");
            }
        }

        /// <summary>
        ///  Returns the functions which are below the PLC device
        /// </summary>
        /// <param name="appO">application object</param>
        /// <returns>list of functions</returns>
        static internal List<IDeviceObject> GetFunctions(IApplicationObject appO)
        {
            List<IDeviceObject> lDeviceObjectsInPlc = new List<IDeviceObject>();           
            IMetaObjectStub plcMetaObSt = APEnvironment.DeviceMgr.GetPlcDevice(APEnvironment.Engine.Projects.PrimaryProject.Handle, appO.ApplicationGuid);
            foreach (IPSNode lNode in APEnvironment.ObjectMgr.GetProjectStructure(APEnvironment.Engine.Projects.PrimaryProject.Handle).GetAllNodes())
            {
                IDeviceObject lDeviceObject = lNode.GetObject(false) as IDeviceObject;
                if (lDeviceObject != null)
                {
                    // Both sides are interface references, so this is a reference comparison. A
                    // device counts as part of the PLC only when both GetPlcDevice lookups return
                    // the same stub instance.
                    if (plcMetaObSt == APEnvironment.DeviceMgr.GetPlcDevice(APEnvironment.Engine.Projects.PrimaryProject.Handle, lDeviceObject.MetaObject.ObjectGuid))
                    {
                        // The device type is compared as its decimal string, so a type of 1024
                        // matches the entry "1024".
                        if(MultiCoreTaskUtilities.DeviceIdsToDisplay.Contains(lDeviceObject.DeviceIdentification.Type.ToString()))
                        {
                            lDeviceObjectsInPlc.Add(lDeviceObject);
                        }                        
                    }
                }
            }
            return lDeviceObjectsInPlc;
        }

        /// <summary>
        /// Sets the task for the functions
        /// </summary>
        /// <param name="applicationGuid">Application Guid</param>
        /// <param name="oldFunctionName">old function Name</param>
        /// <param name="newTaskName">new task Name</param>
        static internal void SetTaskForFunction(Guid applicationGuid, string oldFunctionName, string newTaskName)
        {
            // delete " (Buscycletask)" of the task name
            if(newTaskName.EndsWith("(" + Properties.Resources.MulticoreBuscycletask + ")"))
            {
                // Remove (BusCycleTask) and the space before it
                int firstBracket = newTaskName.LastIndexOf('(');
                // For a name like "Task1 (X)", where X is the resource text, the last '(' is at
                // index 6. Remove(5) then drops the space and the suffix, leaving "Task1".
                newTaskName = newTaskName.Remove(firstBracket - 1);
            }

            IApplicationObject appO = (IApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, applicationGuid).Object;
            Guid nodeId = GetFunctionFromName(appO, oldFunctionName);
            if (nodeId != Guid.Empty)
            {
                
                // This early-out check reads connector 0 of the read-only object. The later write
                // goes to the first connector whose role is Master, so the two can be different
                // connectors.
                IDriverInfo5 driver = (IDriverInfo5)((IConnector9)((IDeviceObject16)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, nodeId).Object).Connectors[0]).DriverInfo;
                // When the name already matches, no modify lock is taken and nothing is saved.
                if (newTaskName == driver.BusCycleTask)
                {
                    return;
                }
                // GetObjectToModify hands out an editable object that must be given back through
                // SetObject on every path. That is why the rest of the work sits in try/finally.
                IMetaObject thisObject = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, nodeId);
                try
                {                    
                    IDeviceObject16 placedDevice = (IDeviceObject16)thisObject.Object;
                    IConnector9 etherCatConnector = null;

                    //Only device(s) with EtherCat-Connector (ConnectorRole = Master)
                    foreach (IConnector9 conn in placedDevice.Connectors)
                    {
                        if (conn.ConnectorRole == ConnectorRole.Master)
                        {
                            etherCatConnector = conn;
                            break;
                        }
                    }
                    if (etherCatConnector != null)
                    {
                        IDriverInfo5 ethernetConnector = (IDriverInfo5)etherCatConnector.DriverInfo;

                        // delete task
                        if (newTaskName == "")
                        {
                            ethernetConnector.BusCycleTaskGuid = Guid.Empty;
                            ethernetConnector.BusCycleTask = "";
                        }
                        else
                        {
                            // The new name is searched among all tasks of the application's task
                            // configuration, not only sync tasks. Only BusCycleTaskGuid is written
                            // here; the BusCycleTask string keeps its old value. If no task has
                            // that name, the guid stays as it was, yet the object is still saved
                            // below.
                            List<ITaskObject> multiCoreTasks = MultiCoreTaskUtilities.GetMultiCoreTasks(appO, false);

                            Guid busCycleTaskGuid = Guid.Empty;

                            foreach (ITaskObject taskObject in multiCoreTasks)
                            {
                                if (taskObject.Name == newTaskName)
                                {
                                    busCycleTaskGuid = taskObject.MetaObject.ObjectGuid;
                                    ethernetConnector.BusCycleTaskGuid = busCycleTaskGuid;
                                    break;
                                }
                            }
                        }
                    }
                    // Saves and releases the change; the call in finally releases the object only
                    // after an exception.
                    APEnvironment.ObjectMgr.SetObject(thisObject, true, null);
                    // Setting this to null tells the finally block that the object was already
                    // handed back, so it is not released a second time.
                    thisObject = null;
                }
                finally
                {
                    if (thisObject != null)
                    {
                        APEnvironment.ObjectMgr.SetObject(thisObject, false, null);
                    }
                }
            }
        }

        /// <summary>
        /// Converts function name to guid
        /// </summary>
        /// <param name="appO">application</param>
        /// <param name="functionName">function name</param>
        /// <returns>guid of function</returns>
        static internal Guid GetFunctionFromName(IApplicationObject appO, string functionName)
        {
            List<IDeviceObject> functions = GetFunctions(appO);

            foreach (IDeviceObject device in functions)
            {
                // String equality is ordinal and case-sensitive, and the first matching device in
                // project-structure order wins. No match yields Guid.Empty, which
                // SetTaskForFunction treats as nothing to do.
                if (device.MetaObject.Name == functionName)
                {
                    return device.MetaObject.ObjectGuid;
                }
            }

            return Guid.Empty;
        }
    }
}
