/*
 * Before an application is compiled, each I/O container under the application's device is checked
 * and its task groups are written. For every slice connector the code resolves the task that
 * updates it: a task named by guid in the slice's parameter 400105, or else the container's bus
 * cycle task. That task must be cyclic, and each task is collected once. The tasks are sorted by
 * interval and priority into groups; the container gets the group count, the application and the
 * first three task names, each slice gets its group index, and slice input and output sizes are
 * summed per group. Problems are posted as errors in the compiler message category.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TaskConfig;
using Lanrovel.PlcDesigner.Common;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
    partial class Compile
    {
        // --------------------------------------------------------
        // holds the informations of one group (task which specified the group)
        private class GroupDef
        {
            public ITaskObject taskObject;
            /// <summary>
            /// The byte sizes start at 0 and grow slice by slice in
            /// AddSizeOfInputsAndOutputsOfModuleForGroup, with each slice rounded up to whole
            /// bytes.
            /// </summary>
            public int sizeInBytesOfInputs;
            public int sizeInBytesOfOutputs;

            public GroupDef(ITaskObject taskObject)
            {
                this.taskObject = taskObject;
            }
        }
        // --------------------------------------------------------


        /// <summary>
        /// adapts the io containers of the compiled application:
        /// - checks if the io container holds correct informations
        /// - reorganize the tasks if needed
        /// </summary>
        public static void BeforeCompile(CompileEventArgs e)
        {
            // get the application/programm which should be compiled
            if (e.ApplicationGuid == Guid.Empty)
                return;

            // All object lookups below use the primary project's handle.
            int nProjectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;

            // once errors were found, no group information is written
            bool bErrorsFound = false;

            // A missing application object, or one of an unexpected type, ends the method without
            // any message; so does a missing device.
            IMetaObject metaObjectApplication = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, e.ApplicationGuid);
            if (metaObjectApplication == null)
            {
                return;
            }

            IApplicationObject4 applicationObject = metaObjectApplication.Object as IApplicationObject4;
            if (applicationObject == null)
            {
                return;
            }

            IMetaObject metaObjectDevice = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, applicationObject.DeviceGuid);
            if (metaObjectDevice == null)
            {
                return;
            }

            // Only direct sub-objects of the application's device are searched. Any that are not
            // device objects of the container type are skipped.
            foreach (Guid subObjectGuid in metaObjectDevice.SubObjectGuids)
            {
                IMetaObject MetaObjectIoContainer = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, subObjectGuid);

                if (!(MetaObjectIoContainer.Object is IDeviceObject))
                    continue;

                IDeviceObject devIo = MetaObjectIoContainer.Object as IDeviceObject;

                if (devIo.DeviceIdentification.Type != Common.DEVICE_TYPE_ID_CONTAINER)
                    continue;

              

                IDeviceObject2 devIoContainer = (IDeviceObject2)MetaObjectIoContainer.Object;


                // read all needed modules in this application
                ITaskObject2 busCycleTask = GetBuscycleTaskOfIoContainer(nProjectHandle, metaObjectDevice.Object as IDeviceObject, devIoContainer);

                // Keyed by task object guid, so slices that share a task add it only once, and
                // Count is the number of distinct tasks.
                Hashtable iOModuleTaskList = new Hashtable();

                IMessageCategory categoryCompiler =
                    APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();

                List<IDeviceObject> ioSlices = Common.GetIoSlices(devIoContainer);
                foreach (IDeviceObject ioSlice in ioSlices)
                {
                    foreach (IConnector conSlice in ioSlice.Connectors)
                    {
                        if (conSlice.ModuleType != Common.CONNECTOR_ID_SLICE)
                            continue;

                        ITaskObject task = GetTaskOfSlice(nProjectHandle, conSlice, busCycleTask);

                        if (task != null)
                        {
                            // A non-cyclic task is reported but still added to the list below, so
                            // it still counts toward the group limit.
                            if (task.KindOf != KindOfTask.Cyclic)
                            {
                                bErrorsFound = true;
                                SystemInstances.MessageStorage.AddMessage(categoryCompiler,
                                    new LanrovelCompilerMessage(
                                        String.Format(Properties.Resources.IoModuleUpdateTaskIsFreeWheeling, conSlice.GetDeviceObject().MetaObject.Name),
                                        Severity.Error, conSlice.GetDeviceObject().MetaObject.ObjectGuid));
                            }


                            if (!iOModuleTaskList.ContainsKey(task.MetaObject.ObjectGuid))
                            {
                                iOModuleTaskList[task.MetaObject.ObjectGuid] = task; // new task in list?
                            }

                        }
                        else
                        {
                            bErrorsFound = true;
                            SystemInstances.MessageStorage.AddMessage(categoryCompiler,
                                new LanrovelCompilerMessage(
                                    String.Format(Properties.Resources.IoModuleUpdateTaskIsFreeWheeling, conSlice.GetDeviceObject().MetaObject.Name),
                                    Severity.Error, conSlice.GetDeviceObject().MetaObject.ObjectGuid));
                        }
                    }
                }

                // Going over the limit skips all writing for this container. The message text
                // comes from GetErrorString(137).
                if (iOModuleTaskList.Count > Common.MAX_COUNT_GROUPS)
                {
                    bErrorsFound = true;
                    SystemInstances.MessageStorage.AddMessage(categoryCompiler,
                                new LanrovelCompilerMessage(Lanrovel.PlcDesigner.Common.IoModules.HelperIoModules.GetErrorString(137), Severity.Error, devIoContainer.MetaObject.ObjectGuid));

                    continue;
                }

                // The flag is declared outside the loop and never reset, so an error in one
                // container also skips the writing for every later container.
                if (bErrorsFound)
                    continue;

                // we have all io tasks, create the default structure
                List<GroupDef> groups = CreateGroups(iOModuleTaskList, categoryCompiler);

                // CreateGroups has already posted a message when it returns null.
                if (groups == null)
                {
                    // errors are added when tasks can't be read...
                    bErrorsFound = true;
                    continue;
                }

                // The container is written before the slices, and a failure here skips the slice
                // step for this container.
                if (!WriteGroupInformationInIoContainerParameters(groups, devIoContainer, categoryCompiler))
                {
                    bErrorsFound = true;
                    SystemInstances.MessageStorage.AddMessage(categoryCompiler,
                                new LanrovelCompilerMessage(
                                    String.Format(Properties.Resources.InternalConfigurationErrorContainer, devIoContainer.MetaObject.Name),
                                    Severity.Error, devIoContainer.MetaObject.ObjectGuid));
                    continue;
                }

                // set the information in slices
                IDeviceObject devIOSlice = null;
                // On failure devIOSlice names the slice that stopped the pass; slices after it are
                // not processed.
                if (!WriteGroupInformationInIoSliceParameters(nProjectHandle, groups, ioSlices, busCycleTask, out devIOSlice))
                {
                    bErrorsFound = true;
                    SystemInstances.MessageStorage.AddMessage(categoryCompiler,
                                                new LanrovelCompilerMessage(
                                                string.Format(Properties.Resources.InternalConfigurationErrorSlice, 
                                                            devIOSlice.MetaObject.Name),
                                                Severity.Error, devIOSlice.MetaObject.ObjectGuid));
                }

                // check the size of the inputs of each group
                for (int i = 0; i < groups.Count; i++)
                {
                    // The input sizes were summed during the slice pass. After a failed pass, only
                    // the slices handled before the failure are counted. A group above 550 input
                    // bytes is reported against the container.
                    if (groups[i].sizeInBytesOfInputs > 550)
                    {
                        bErrorsFound = true;
                        SystemInstances.MessageStorage.AddMessage(categoryCompiler,
                            new LanrovelCompilerMessage(string.Format(Properties.Resources.ToMuchInputsInGroup, groups[i].taskObject.Name),
                            Severity.Error, devIoContainer.MetaObject.ObjectGuid));
                    }
                }
            }
        }

        /// <summary>
        /// The bus cycle task that drives the I/O container: the one its slice container connector
        /// names through the utilities plug-in, or null where it has none.
        /// </summary>
        private static ITaskObject2 GetBuscycleTaskOfIoContainer(int nProjectHandle, IDeviceObject plcDevice, IDeviceObject2 ioContainer)
        {
            foreach (IConnector connector in ioContainer.Connectors)
            {
                // A matching connector that does not implement IConnector9 is passed over, since
                // GetBusCycleTask takes that interface. The first connector that qualifies
                // decides.
                if (connector.ModuleType == Common.CONNECTOR_ID_SLICE_CONTAINER && connector is IConnector9)
                {
                    return APEnvironment.LanrovelUtilities.Tasks.GetBusCycleTask((IConnector9)connector);
                }
            }
            return null;
        }

        private static ITaskObject GetTaskOfSlice(int nHandle, IConnector conSlice, ITaskObject2 busCycleTask)
        {
            // The bus cycle task is returned when the parameter or its value is missing, the guid
            // text is empty or all zeros, the object does not exist, or the object is not a task.
            IParameter paraIOParameter = conSlice.HostParameterSet.GetParameter(400105L);
            // no parameter???
            if (paraIOParameter == null || paraIOParameter.Value == null)
            {
                return busCycleTask;
            }

            // Drops the first and last character of the stored value; a two-character value leaves
            // an empty string.
            string strGuid = paraIOParameter.Value.Substring(1, paraIOParameter.Value.Length - 2);

            // no guid in parameter?
            if (strGuid == "")
            {
                return busCycleTask;
            }

            // empty guid?
            if (strGuid != Guid.Empty.ToString())  // empty guid == use bus circle
            {
                // guid is there, 
                if (SystemInstances.ObjectMgr.ExistsObject(nHandle, new Guid(strGuid)))
                {
                    IMetaObject o = SystemInstances.ObjectMgr.GetObjectToRead(nHandle, new Guid(strGuid));
                    // An existing object that is not a task falls through to the bus cycle task.
                    if (o.Object is ITaskObject)
                    {
                        return (ITaskObject)o.Object;
                    }
                }
            }
            // io task is free wheeling
            return busCycleTask;
        }

        /// <summary>
        /// Goes two levels up from the task. The parent is fetched only as a stub, for its
        /// ParentObjectGuid, and that grandparent is read as the application object.
        /// </summary>
        private static IMetaObject GetApplicationFromTaskMob(IMetaObject task)
        {
            // a program is expect two steps higher
            IMetaObjectStub m2 = SystemInstances.ObjectMgr.GetMetaObjectStub(task.ProjectHandle, task.ParentObjectGuid);
            return SystemInstances.ObjectMgr.GetObjectToRead(task.ProjectHandle, m2.ParentObjectGuid);
        }

        /// <summary>
        /// get cycle time from task
        /// </summary>
        /// <param name="task">given task</param>
        /// <param name="interval">returns interval</param>
        /// <param name="priority">return priority</param>
        private static bool GetCycleTaskProperties(ITaskObject task, out long interval, out int priority)
        {
            // -1 marks no result. The method returns false unless both values end up non-negative.
            interval = -1;
            priority = -1;

            double dInterval = -1;

            if (task.KindOf != KindOfTask.Cyclic)
                return false;
            // Handles "t#10ms", "t#2s", "t#500us" or "t#100ns" literals; without the prefix the number
            // and IntervalUnit are read separately.
            string sInterval = task.Interval.ToLower();
            string sunit = "";


            // starts with "t#"...
            if (sInterval.IndexOf("t#") == 0)
            {
                sInterval = sInterval.Substring(2, sInterval.Length - 2);

                // Example: "t#10ms" becomes "10ms", the "ms" test matches at index 2, and 10 is
                // later scaled to 10000 microseconds.
                if (sInterval.IndexOf("ms") == sInterval.Length - 2)
                {
                    sunit = "ms";
                    Double.TryParse(sInterval.Substring(0, sInterval.Length - 2), out dInterval);
                }
                else if (sInterval.IndexOf("us") == sInterval.Length - 2 || sInterval.IndexOf("ns") == sInterval.Length - 2)
                {
                    // The unit here is "us" or "ns". For example, "t#500us" parses to 500 and
                    // needs no scaling.
                    sunit = sInterval.Substring(sInterval.Length - 2);
                    Double.TryParse(sInterval.Substring(0, sInterval.Length - 2), out dInterval);
                }
                else if (sInterval.IndexOf("s") == sInterval.Length - 1)
                {
                    // "ms", "us" and "ns" are tested first because they also end in "s"; "t#2s"
                    // gives 2, which is scaled to 2000000. A literal with none of these suffixes
                    // leaves dInterval at -1, and the method returns false.
                    sunit = "s";
                    Double.TryParse(sInterval.Substring(0, sInterval.Length - 1), out dInterval);
                }
            }
            else  // only numeric informations...
            {
                // Without the prefix, the whole string is the number. A string that
                // Double.TryParse cannot read sets dInterval to 0.
                Double.TryParse(sInterval, out dInterval);
                sunit = task.IntervalUnit.ToLower();
            }

            // unit?
            switch (sunit)
            {
                // Scales to microseconds. "us" and unknown units fall to the default case and stay
                // unscaled.
                case "ms":
                    dInterval *= 1000;
                    break;
                case "s":
                    dInterval *= 1000 * 1000;
                    break;
                case "ns":
                    dInterval /= 1000;
                    break;
                default:
                    break;
            }

            // A priority that does not parse sets priority to 0, which passes the check below.
            Int32.TryParse(task.Priority, out priority);

            // Convert.ToInt32 rounds to the nearest integer, so "t#100ns", which is 0.1
            // microseconds, gives an interval of 0.
            interval = Convert.ToInt32(dInterval);
            if (interval < 0 || priority < 0)
                return false;

            return true;
        }


        /// <summary>
        /// structure holds the task infromation about net-cycle-time and priority
        /// sorted by prio (first is the fastest with highest prio) is written in groups definition
        /// </summary>
        private struct GroupEntryStruct
        {
            public ITaskObject m_task;
            /// <summary>
            /// Interval in microseconds, as returned by GetCycleTaskProperties.
            /// </summary>
            public long m_interval;
            public int m_priority;

            public GroupEntryStruct(ITaskObject task, long interval, int priority)
            {
                m_task = task;
                m_interval = interval;
                m_priority = priority;
            }

        }

        /// <summary>
        /// to sort the needed tasks into 0...3
        /// </summary>
        private class GroupComparer : System.Collections.IComparer
        {
            public GroupComparer() { ; }

            /// <summary>
            /// Orders by interval ascending, then by priority number ascending. For example,
            /// entries (10000, 1), (2000, 5) and (10000, 0) sort as (2000, 5), (10000, 0), (10000,
            /// 1).
            /// </summary>
            public int Compare(Object x, Object y)
            {
                if (((GroupEntryStruct)x).m_interval < ((GroupEntryStruct)y).m_interval)
                    return -1;
                else if (((GroupEntryStruct)x).m_interval > ((GroupEntryStruct)y).m_interval)
                    return 1;
                else
                {
                    if (((GroupEntryStruct)x).m_priority < ((GroupEntryStruct)y).m_priority)
                        return -1;
                    else if (((GroupEntryStruct)x).m_priority > ((GroupEntryStruct)y).m_priority)
                        return 1;
                    else
                        return 0;
                }
            }
        }

        /// <summary>
        /// the groups are created in that way
        /// 1.) get all tasks and sort them by prio (network cycle -> if a task has a smaller value that this one is take)
        /// 2.) convert this inforamtion into the defined structure (meta object and the group id)
        /// </summary>
        /// <param name="iOModuleTaskList"></param>
        /// <param name="categoryCompiler"></param>
        private static List<GroupDef> CreateGroups(Hashtable iOModuleTaskList, IMessageCategory categoryCompiler)
        {
            // Returns null as soon as one task has no usable interval or priority, after posting
            // an error for it. An empty task table gives an empty list.
            ArrayList arrayListIoTasks = new ArrayList();

            // sort out the tasks
            foreach (ITaskObject task in iOModuleTaskList.Values)
            {
                long lInterval = 0;
                int iPrio = 0;

                // try to convert task cycle-time into a usable unit (us)
                if (GetCycleTaskProperties(task, out lInterval, out iPrio))
                {
                    arrayListIoTasks.Add(new GroupEntryStruct(task, lInterval, iPrio));
                }
                else // no usable task found, no groups are created
                {
                    SystemInstances.MessageStorage.AddMessage(categoryCompiler,
                        new LanrovelCompilerMessage(
                            String.Format(Properties.Resources.IoModuleUpdateTaskIsFreeWheeling, task.Name, task.Interval),
                            Severity.Error, task.MetaObject.ObjectGuid));

                    return null;
                }
            }

            // The Hashtable hands out tasks in no fixed order, so sorting fixes the group order.
            // ArrayList.Sort is not stable, so entries equal on both keys may land in either
            // order.
            arrayListIoTasks.Sort(new GroupComparer());

            List<GroupDef> groups = new List<GroupDef>();
            foreach (GroupEntryStruct task in arrayListIoTasks)
            {
                // A task's group index is its position in this list, and that index is what the
                // slices store.
                groups.Add(new GroupDef(task.m_task));
            }

            return groups;
        }

        /// <summary>
        /// the small icon holds the io-tasks information (array)
        /// </summary>
        /// <param name="groups"></param>
        /// <param name="devIoContainer"></param>
        /// <param name="categoryCompiler"></param>
        private static bool WriteGroupInformationInIoContainerParameters(List<GroupDef> groups, IDeviceObject devIoContainer, IMessageCategory categoryCompiler)
        {
            // Any exception while reading or writing the parameters makes the method return false,
            // which the caller reports as a container configuration error.
            try
            {
                IConnector conContainer = null;
                foreach (IConnector c in devIoContainer.Connectors)
                {
                    if (c.ModuleType == Common.CONNECTOR_ID_SLICE_CONTAINER)
                    {
                        conContainer = c;
                        break;
                    }
                }

                if (conContainer == null)
                    return false;

                // Parameters 400100 to 400104 hold the task count, the application name and the
                // first three task names, and each name is written wrapped in single quotes.
                IParameter paraCountOfTasks = conContainer.HostParameterSet.GetParameter(400100L);
                IParameter paraApp = conContainer.HostParameterSet.GetParameter(400101L);
                IParameter paraTask1 = conContainer.HostParameterSet.GetParameter(400102L);
                IParameter paraTask2 = conContainer.HostParameterSet.GetParameter(400103L);
                IParameter paraTask3 = conContainer.HostParameterSet.GetParameter(400104L);

                if (paraCountOfTasks == null ||
                    paraApp == null ||
                    paraTask1 == null ||
                    paraTask2 == null ||
                    paraTask3 == null)
                    return false;

                // A value that is not a number from 0 to 255 reads as 0.
                byte iCntOfTasks = 0;
                byte.TryParse(paraCountOfTasks.Value, out iCntOfTasks);

                string sApplication = "";


                // All group tasks must belong to applications with the same name, each found two
                // levels above its task. The first mismatch posts an error and returns false.
                if (groups.Count > 0)
                {
                    sApplication = GetApplicationFromTaskMob(groups[0].taskObject.MetaObject).Name;
                    for (int i = 1; i < groups.Count; i++)
                    {
                        if (GetApplicationFromTaskMob(groups[i].taskObject.MetaObject).Name != sApplication)
                        {
                            SystemInstances.MessageStorage.AddMessage(categoryCompiler,
                                new LanrovelCompilerMessage(
                                    String.Format(" Not all tasks belongs to the same application (task: \'{0}\', application: \'{1}\'",
                                    groups[i].taskObject.Name,
                                    sApplication),
                                    Severity.Error, groups[i].taskObject.MetaObject.ObjectGuid));
                            return false;
                        }
                    }
                }
                // With no groups, the expected application value is two single quotes.
                sApplication = String.Format("'{0}'", sApplication);

                // Writing happens only when a stored value differs, so an unchanged container is
                // not saved again on every compile. Only as many task slots as there are groups
                // are compared.
                if (iCntOfTasks != groups.Count ||
                    paraApp.Value != sApplication ||
                    (groups.Count >= 1 && paraTask1.Value != String.Format("'{0}'", groups[0].taskObject.Name)) ||
                    (groups.Count >= 2 && paraTask2.Value != String.Format("'{0}'", groups[1].taskObject.Name)) ||
                    (groups.Count >= 3 && paraTask3.Value != String.Format("'{0}'", groups[2].taskObject.Name)))
                {
                    // Changes possible --> create iterator
                    using (IIoModuleEditorHelper helper = ((conContainer as IConnector5)
                                                    as IConnector9).CreateModuleIterator().Current.CreateEditorHelper())
                    {
                        // copy settings into all drive/container modules
                        IConnector docConnectorContainer = helper.GetConnector(true);
                        // The parameters are fetched again from the connector that the editor
                        // helper hands out, because the container was obtained with
                        // GetObjectToRead. The values set here are persisted by helper.Save.
                        paraCountOfTasks = docConnectorContainer.HostParameterSet.GetParameter(400100L);
                        paraApp = docConnectorContainer.HostParameterSet.GetParameter(400101L);
                        paraTask1 = docConnectorContainer.HostParameterSet.GetParameter(400102L);
                        paraTask2 = docConnectorContainer.HostParameterSet.GetParameter(400103L);
                        paraTask3 = docConnectorContainer.HostParameterSet.GetParameter(400104L);

                        paraCountOfTasks.Value = groups.Count.ToString();
                        paraApp.Value = sApplication;

                        if (groups.Count >= 1)
                            paraTask1.Value = String.Format("'{0}'", groups[0].taskObject.Name);

                        if (groups.Count >= 2)
                            paraTask2.Value = String.Format("'{0}'", groups[1].taskObject.Name);

                        if (groups.Count >= 3)
                            paraTask3.Value = String.Format("'{0}'", groups[2].taskObject.Name);


                        // persist information within the container module, we are going to store previously set paramters within the module
                        helper.Save(true, null);
                    }
                }

            }
            catch
            {
                // error occured...
                return false;
            }

            return true;
        }


        /// <summary>
        /// 1. get task of this kind of module
        /// 2. for each module check if the value is different
        ///    if so, write the information again to the slice
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="groups"></param>
        /// <param name="ioModules"></param>
        /// <param name="busCycleTask"></param>
        /// <param name="moduleWithErrors"></param>
        private static bool WriteGroupInformationInIoSliceParameters(int nProjectHandle, List<GroupDef> groups, List<IDeviceObject> ioModules, ITaskObject busCycleTask, out IDeviceObject moduleWithErrors)
        {
            // Stays null on success. On failure it names the slice being processed, and the first
            // failure ends the pass.
            moduleWithErrors = null;

            foreach (IDeviceObject devSlice in ioModules)
            {
                try
                {
                    // A slice with no slice connector, or missing parameter 400105 or 400104,
                    // counts as a failure.
                    IConnector conSlice = null;
                    foreach (IConnector c in devSlice.Connectors)
                    {
                        if (c.ModuleType == Common.CONNECTOR_ID_SLICE)
                        {
                            conSlice = c;
                            break;
                        }
                    }

                    if (conSlice == null)
                    {
                        moduleWithErrors = devSlice;
                        return false;
                    }
                    IParameter paraIOParameter = conSlice.HostParameterSet.GetParameter(400105L);
                    IParameter paraGroup = conSlice.HostParameterSet.GetParameter(400104L);

                    if (paraIOParameter == null || paraGroup == null)
                    {
                        moduleWithErrors = devSlice;
                        return false;
                    }


                    // parameter has a value > "" ?
                    Guid guidTaskOfModule = Guid.Empty;
                    // Follows the same guid rules as GetTaskOfSlice, except that the object is
                    // only checked to exist, not to be a task.
                    if (paraIOParameter.Value != null)
                    {
                        string strGuid = paraIOParameter.Value.Substring(1, paraIOParameter.Value.Length - 2);

                        if (strGuid != "")
                        {
                            // empty guid would be the returned value, when no task was selected
                            if (strGuid != Guid.Empty.ToString())
                            {

                                if (SystemInstances.ObjectMgr.ExistsObject(nProjectHandle, new Guid(strGuid)))
                                {
                                    guidTaskOfModule = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, new Guid(strGuid)).ObjectGuid;
                                }
                            }
                        }
                    }
                    // no guid reading before? -> use the bus cycle task
                    if (guidTaskOfModule == Guid.Empty)
                    {
                        // Without a bus cycle task, a slice with no valid task guid cannot be
                        // placed in a group.
                        if (busCycleTask == null)
                        {
                            moduleWithErrors = devSlice;
                            return false;
                        }
                        guidTaskOfModule = busCycleTask.MetaObject.ObjectGuid;
                    }

                    int iGroup = -1;

                    // find the index for the group
                    for (int i = 0; i < groups.Count; i++)
                    {
                        // Sizes are added only to the group the slice belongs to. A guid that
                        // matches no group, such as an existing non-task object, fails the slice.
                        if (groups[i].taskObject.MetaObject.ObjectGuid == guidTaskOfModule)
                        {
                            iGroup = i;
                            // add input size if needed to list
                            AddSizeOfInputsAndOutputsOfModuleForGroup(conSlice, groups[i]);
                            break;
                        }
                    }

                    if (iGroup < 0)
                    {
                        moduleWithErrors = devSlice;
                        return false;
                    }

                    int iGroupReaded = -1;
                    // On the slice, parameter 400104 holds the group index. A value that does not
                    // parse reads as 0, because Int32.TryParse resets its out value, so it counts
                    // as group 0.
                    Int32.TryParse(paraGroup.Value, out iGroupReaded);

                    // group changed?
                    if (iGroupReaded != iGroup)
                    {
                        // Changes possible --> create iterator
                        using (IIoModuleEditorHelper helper = ((conSlice as IConnector5)
                                                        as IConnector9).CreateModuleIterator().Current.CreateEditorHelper())
                        {
                            // copy settings into all drive/container modules
                            IConnector docConnectorSlice = helper.GetConnector(true);
                            // As with the container, the value is set through the editor helper's
                            // connector and saved only when the index changed.
                            paraGroup = docConnectorSlice.HostParameterSet.GetParameter(400104L);
                            paraGroup.Value = iGroup.ToString();

                            // persist information within the drive module, we are going to store previously set paramters within the module
                            helper.Save(true, null);
                        }
                    }
                }
                catch
                {
                    // The exception itself is dropped; only the slice is reported.
                    moduleWithErrors = devSlice;
                    return false;
                }

            }

            return true;
        }

        /// <summary>
        /// Parameter ids 1000 to 1999 count as inputs and 2000 to 2999 as outputs. Their bit sizes
        /// are summed, rounded up to whole bytes for this slice, and then added to the group.
        /// </summary>
        private static void AddSizeOfInputsAndOutputsOfModuleForGroup(IConnector conSlice, GroupDef groups)
        {
            int iSummedInputs = 0;
            int iSummedOutputs = 0;

            // parameter are sorted, loop break possible,...
            foreach (IParameter para in conSlice.HostParameterSet)
            {
                // variables have a Id > 1000
                if (para.Id >= 1000 &&
                    para.Id < 2000)
                {
                    iSummedInputs += Common.GetBitSizeOfBaseType(para.BaseType);
                }
                else if (para.Id >= 2000 &&
                    para.Id < 3000)
                {
                    iSummedOutputs += Common.GetBitSizeOfBaseType(para.BaseType);
                }
            }

            // convert into byte
            groups.sizeInBytesOfInputs += iSummedInputs / 8;
            // Example: inputs of 1, 1, 1 and 16 bits give 19 bits, so 19 / 8 = 2, plus 1 for the
            // remainder, adds 3 bytes. Rounding is per slice, so two slices of one bit each add 2
            // bytes.
            if ((iSummedInputs % 8) != 0)
                groups.sizeInBytesOfInputs++;

            groups.sizeInBytesOfOutputs += iSummedOutputs / 8;
            if ((iSummedOutputs % 8) != 0)
                groups.sizeInBytesOfOutputs++;
        }

    }
}
