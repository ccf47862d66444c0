using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    /// <summary>
    /// Helper-class to provide functionalities that deal with cycle tasks.
    /// </summary>
    internal class LanrovelUtilitiesTasks : ILanrovelUtilitiesTask
    {
        /// <summary>
        /// Determines the cycle time of bus the given connector refers to.
        /// </summary>
        /// <param name="connector">The bus connector.</param>
        /// <returns>The cycle time of the bus in µs.</returns>
        public long GetBusTaskCycleTime(IConnector connector)
        {
            // The cast to IConnector9 throws if the caller passes a connector that does not
            // implement it; there is no fallback for older connector types.
            ITaskObject2 busTask = GetBusCycleTask((IConnector9)connector);
            if (busTask != null)
            {
                // A task that exists but is not cyclic, or has an unparsable interval or priority,
                // yields -1 rather than falling back to the host device.
                if (!GetCycleTaskProperties(busTask, out long taskinterval, out int taskpriority))
                    return -1;
                return taskinterval;
            }

            // Reached only when no task is configured along the connector chain; the host device
            // is asked directly and may itself return -1.
            return GetBusTaskCycleOfUnspecificTask((IDeviceObject9)((IConnector9)connector).GetHost());
        }

        /// <summary>
        /// Determines the cycle time task of bus  the given connector refers to.
        /// (working behind the host of the given connector)
        /// </summary>
        /// <param name="connector">The bus connector.</param>
        /// <returns>The cycle task.</returns>
        public ITaskObject2 GetBusCycleTask(IConnector9 connector)
        {
            // Collected once up front so every connector level searched below reuses the same
            // project-wide list of tasks.
            List<IMetaObjectStub> list = APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(connector.GetDeviceObject().MetaObject.ProjectHandle, typeof(ITaskObject));
            // The host is captured before the loop, so tasks are matched against the original host
            // even after the connector variable walks upward.
            IDeviceObject host = connector.GetHost();
            while (connector != null)
            {
                // Each connector level may name its own bus cycle task; the first level that names
                // one and has a match wins.
                if (connector.DriverInfo != null && ((IDriverInfo7) connector.DriverInfo).BusCycleTask != null)
                {
                    string upper = ((IDriverInfo7) connector.DriverInfo).BusCycleTask.ToUpper();
                    foreach (IMetaObjectStub metaObjectStub in list)
                    {
                        IMetaObjectStub hostStub = APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
                        // Names are compared case-insensitively by upper-casing both sides, but
                        // the task must also belong to the same host, so equally named tasks under
                        // another controller are ignored.
                        if (string.Compare(upper, metaObjectStub.Name.ToUpper(), StringComparison.Ordinal) == 0 && hostStub.ObjectGuid == host.MetaObject.ObjectGuid)
                            return APEnvironment.ObjectMgr.GetObjectToRead(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid).Object as ITaskObject2;
                    }
                }

                // With no match at this level, move one step up the module tree and retry with the
                // parent connector.
                IIoModuleIterator moduleIterator = connector.CreateModuleIterator();
                moduleIterator.MoveToParent();
                IIoModule current = moduleIterator.Current;
                if (current.IsConnector)
                {
                    // Cleared first so that a failed lookup in the editor helper ends the loop
                    // with null instead of repeating the same connector.
                    connector = null;
                    using (IIoModuleEditorHelper editorHelper = current.CreateEditorHelper())
                        connector = (IConnector9)editorHelper.GetConnector(false);
                }
                else
                {
                    // The parent is not a connector, so the top of the tree is reached; the host
                    // device's own driver info is the last place to look.
                    IDeviceObject9 deviceObject = (IDeviceObject9)host;
                    if (deviceObject.DriverInfo != null && ((IDriverInfo7)deviceObject.DriverInfo).BusCycleTask != null)
                    {
                        string upper = ((IDriverInfo7)deviceObject.DriverInfo).BusCycleTask.ToUpper();
                        foreach (IMetaObjectStub metaObjectStub in list)
                        {
                            IMetaObjectStub hostStub = APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
                            if (string.Compare(upper, metaObjectStub.Name.ToUpper(), StringComparison.Ordinal) == 0 && hostStub.ObjectGuid == host.MetaObject.ObjectGuid)
                                return APEnvironment.ObjectMgr.GetObjectToRead(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid).Object as ITaskObject2;
                        }
                    }
                    // No task object was found
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the bus cycle task.
        /// </summary>
        /// <param name="applObjectGuid">The appl object unique identifier.</param>
        /// <param name="taskObjectGuid">The task object unique identifier.</param>
        public void SetBusCycleTask(Guid applObjectGuid, Guid taskObjectGuid)
        {
            // Only the primary project is consulted, regardless of which project the application
            // object belongs to.
            IMetaObjectStub plcDevice = APEnvironment.DeviceMgr.GetPlcDevice(APEnvironment.Engine.Projects.PrimaryProject.Handle, applObjectGuid);
            IDeviceObject2 plcDeviceObject = (IDeviceObject2)APEnvironment.ObjectMgr.GetObjectToRead(plcDevice.ProjectHandle, plcDevice.ObjectGuid).Object;

            IConnector5 etherCatConnector = APEnvironment.LanrovelUtilities.DeviceObjects.GetEtherCatConnector(applObjectGuid);
            // Without an EtherCAT connector carrying driver info there is nothing to assign, so
            // the call silently does nothing.
            if (etherCatConnector == null || etherCatConnector.DriverInfo == null)
                    return;

            IDriverInfo7 driverInfo = (IDriverInfo7)etherCatConnector.DriverInfo;

            // An empty task guid means clearing the assignment; it is skipped when nothing is
            // assigned, to avoid an unneeded modify/save cycle.
            if (taskObjectGuid == Guid.Empty)
            {
                if (driverInfo.BusCycleTaskGuid == Guid.Empty && string.IsNullOrEmpty(driverInfo.BusCycleTask))
                    return;
            }
            else if (driverInfo.BusCycleTaskGuid == taskObjectGuid)
                return;

            // The object is opened for modification before the loop; the finally block must always
            // release it, whether or not anything changed.
            IMetaObject plcMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(plcDevice.ProjectHandle, ((IConnector9)etherCatConnector).GetDeviceObject().MetaObject.ObjectGuid);
            bool storeModified = false;
            try
            {
                IDeviceObject2 plcObject = (IDeviceObject2)plcMetaObject.Object;
                foreach (IConnector5 connector in plcObject.Connectors)
                {
                    if (connector.ConnectorId == etherCatConnector.ConnectorId && connector.DriverInfo != null)
                        driverInfo = (IDriverInfo7)connector.DriverInfo;
                }
                if (taskObjectGuid == Guid.Empty)
                {
                        driverInfo.BusCycleTaskGuid = Guid.Empty;
                        driverInfo.BusCycleTask = string.Empty;
                        storeModified = true;
                        // Returning inside try still runs finally, which stores the object because
                        // storeModified is set.
                        return;
                }

                    // trying to find possible task objects that fit for the PLC
                    foreach (IMetaObjectStub allTaskObjectStub in APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(plcDevice.ProjectHandle, typeof(ITaskObject)))
                    {
                        IMetaObjectStub hostStub = APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(allTaskObjectStub.ProjectHandle, allTaskObjectStub.ObjectGuid);
                        // The task must exist and belong to this PLC; a guid of a task under
                        // another host leaves the assignment unchanged and the object is released
                        // unsaved.
                        if (allTaskObjectStub.ObjectGuid == taskObjectGuid && hostStub.ObjectGuid == plcDevice.ObjectGuid)
                        {
                            driverInfo.BusCycleTaskGuid = allTaskObjectStub.ObjectGuid;
                            driverInfo.BusCycleTask = allTaskObjectStub.Name;
                            storeModified = true;
                            return;
                        }
                    }
            }
            finally
            {
                // SetObject with false releases the modify lock without saving; skipping it would
                // leave the object locked.
                if (plcMetaObject != null)
                    APEnvironment.ObjectMgr.SetObject(plcMetaObject, storeModified, null);
            }
        }

        /// <summary>
        /// Tries setting the name of the given bus cycle task inside the properties of the given device.
        /// This method only works for soft PLCs. In case the device is not a soft PLC, the method will return <value>false</value>.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="busCycleTask">The task object of the bus cycle task.</param>
        /// <param name="plcDeviceObject">The device object. Checks whether this is a soft PLC and eventually modifies it.</param>
        /// <returns>The result of the operation.</returns>
        public bool SetBusCycleTaskInPlc(IProject project, ITaskObject busCycleTask, IDeviceObject2 plcDeviceObject)
        {
            bool success = false;
            // Any device type other than the soft PLC type, or a device without a meta object, is
            // left untouched and reported as failure.
            if (plcDeviceObject.DeviceIdentification.Type != APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcLogic || plcDeviceObject.MetaObject == null)
                return success;

            IMetaObject plcMetaObject = null;
            IMetaObject taskMetaObject = busCycleTask.MetaObject;
            try
            {
                plcMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(project.Handle, plcDeviceObject.MetaObject.ObjectGuid);
                IDeviceObject2 plcObject = plcMetaObject.Object as IDeviceObject2;
                if (plcObject != null)
                {
                    IDriverInfo5 driverInfo = plcObject.DriverInfo as IDriverInfo5;
                    if (driverInfo != null)
                    {
                        driverInfo.BusCycleTask = taskMetaObject.Name;
                        driverInfo.BusCycleTaskGuid = taskMetaObject.ObjectGuid;

                        success = true;
                    }
                }
            }
            finally
            {
                // Only release the object if it was really opened for modification; it is saved
                // only when the driver info was written.
                if (plcMetaObject != null && plcMetaObject.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(plcMetaObject, success, null);
            }
            return success;
        }

        /// <summary>
        /// Gets the task with the highest priority (the lowest priority number) of a project; the first
        /// task found wins among equal ones. Tasks whose priority is no number are skipped.
        /// </summary>
        public ITaskObject GetHighestPriorityTask(IProject project)
        {
            ITaskObject highest = null;
            int highestPriority = int.MaxValue;
            foreach (IMetaObjectStub taskStub in APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(project.Handle, typeof(ITaskObject)))
            {
                ITaskObject task = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, taskStub.ObjectGuid).Object as ITaskObject;
                if (task != null && int.TryParse(task.Priority, out int priority) && priority < highestPriority)
                {
                    highest = task;
                    highestPriority = priority;
                }
            }
            return highest;
        }

        /// <summary>
        /// Determines the cycle time of an ITaskObject2 object.
        /// </summary>
        /// <param name="task"></param>
        /// <param name="interval">Logged out cycle time of the given task.</param>
        /// <param name="priority">Logged out priority of the given task.</param>
        /// <returns><value>True</value> if the cycle time could be determined successfully.</returns>
        public bool GetCycleTaskProperties(ITaskObject task, out long interval, out int priority)
        {
            // Outputs start at -1 so every early exit leaves them marked invalid.
            interval = -1;
            priority = -1;
            double intervalVal = -1;

            if (task == null || task.KindOf != KindOfTask.Cyclic)
                return false;

            // Lower-casing lets "T#10MS" and "t#10ms" parse alike.
            string cycleTime = task.Interval.ToLower();
            string intervalUnit = "";

            if (cycleTime.IndexOf("t#", StringComparison.Ordinal) == 0)
            {// Interval-Syntax is T#: e.g. T#50us or T#100ns
                cycleTime = cycleTime.Substring(2, cycleTime.Length - 2);
                // Checking "ms" before "s" matters because "ms" also ends in "s"; for "t#10ms"
                // this gives 10 ms, i.e. 10000 µs.
                if (cycleTime.IndexOf("ms", StringComparison.Ordinal) == cycleTime.Length - 2)
                {// #?ms mill
                    intervalUnit = "ms";
                    // A failed TryParse sets the value to 0, not -1, so malformed text yields
                    // interval 0 and the method still reports success.
                    double.TryParse(cycleTime.Substring(0, cycleTime.Length - 2), out intervalVal);                    
                }
                else if (cycleTime.IndexOf("us", StringComparison.Ordinal) == cycleTime.Length - 2)
                {// #?us
                    intervalUnit = "us";
                    double.TryParse(cycleTime.Substring(0, cycleTime.Length - 2), out intervalVal);
                }
                else if (cycleTime.IndexOf("ns", StringComparison.Ordinal) == cycleTime.Length - 2)
                {// #?ns
                    intervalUnit = "ns";
                    double.TryParse(cycleTime.Substring(0, cycleTime.Length - 2), out intervalVal);
                }
                else if (cycleTime.IndexOf("s", StringComparison.Ordinal) == cycleTime.Length - 1)
                {// #?s
                    intervalUnit = "s";
                    double.TryParse(cycleTime.Substring(0, cycleTime.Length - 1), out intervalVal);
                }
            }
            else
            {// "Divisor" format, e.g. 1000
                // Without the T# prefix the number is taken as is and the unit comes from the
                // task's separate unit field; a unit other than ms or s leaves the value unscaled,
                // treated as µs.
                double.TryParse(cycleTime, out intervalVal);
                intervalUnit = task.IntervalUnit.ToLower();
            }

            switch (intervalUnit)
            {
                case "ms":
                    intervalVal = intervalVal * 1000; // cycletime in us
                    break;
                case "s":
                    // Example: "t#2s" gives 2 * 1000 * 1000 = 2000000 µs.
                    intervalVal = intervalVal * 1000 * 1000; // cycletime in us
                    break;
                case "ns":
                    intervalVal = intervalVal / 1000; // cycletime in us
                    break;
            }

            int.TryParse(task.Priority, out priority);
            // Convert.ToInt32 rounds and throws OverflowException above about 2147 s, even though
            // the output is a long.
            interval = Convert.ToInt32(intervalVal);

            // Negative values, including the -1 defaults, mark failure.
            if (interval < 0 || priority < 0)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the cycle time of a bus that doesn't use a cycle task.
        /// </summary>
        /// <param name="device">The device that bears the bus.</param>
        /// <returns>The cycle time in µs.</returns>
        public long GetBusTaskCycleOfUnspecificTask(IDeviceObject2 device)
        {
            // The device must expose the named extension function; otherwise the cycle time is
            // unknown and -1 is returned.
            if (device is IGenericInterfaceExtensionProvider interfaceExtensionProvider && interfaceExtensionProvider.IsFunctionAvailable("GetBusTaskCycleTime"))
            {
                XmlDocument inputXML = new XmlDocument();
                inputXML.AppendChild(inputXML.CreateElement("Input"));
                XmlDocument outputXML = interfaceExtensionProvider.CallFunction("GetBusTaskCycleTime", inputXML);
                if (outputXML.DocumentElement != null)
                {
                    string documentElementInnerText = outputXML.DocumentElement.InnerText;
                    // XmlConvert.ToInt32 throws if the reply text is not a plain integer.
                    return XmlConvert.ToInt32(documentElementInnerText);
                }
            }

            return -1;
        }

        /// <summary>
        /// Checks whether the given task is the bus cycle task of the given appl object.
        /// </summary>
        /// <param name="applObjectGuid">The appl object unique identifier.</param>
        /// <param name="taskName">Name of the task.</param>
        /// <returns><value>True</value> if the given task is the bus cycle task of the appl object, otherwise <value>false</value>.</returns>
        public bool IsTaskBusCycleTask(Guid applObjectGuid, string taskName)
        {
            // some checks of validity of existence 
            IApplicationObject applObject = (IApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, applObjectGuid).Object;

            IMetaObjectStub plcDevice = APEnvironment.DeviceMgr.GetPlcDevice(APEnvironment.Engine.Projects.PrimaryProject.Handle, applObjectGuid);
            IDeviceObject2 plcDeviceObject = (IDeviceObject2)APEnvironment.ObjectMgr.GetObjectToRead(plcDevice.ProjectHandle, plcDevice.ObjectGuid).Object;

            // Only the first connector of the PLC is searched; a bus task found through another
            // connector is not seen.
            ITaskObject2 busBusCycleTask = this.GetBusCycleTask((IConnector9)plcDeviceObject.Connectors[0]);
            // can be null
            if (busBusCycleTask == null)
                return false;

            // Case-sensitive match, unlike the case-insensitive lookup in GetBusCycleTask.
            if (busBusCycleTask.Name == taskName)
                return true;

            return false;
        }

    }
}
