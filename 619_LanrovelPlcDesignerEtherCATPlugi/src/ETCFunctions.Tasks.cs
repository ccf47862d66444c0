/*
 * Holds two pre-compile steps for EtherCAT masters. SetCompatibilityMappingFlag sets each master
 * connector's compatibility mapping parameter to TRUE by opening the master device for
 * modification and handing it back. VerifyEtherCatHasHighPriorityTask compares the master's bus
 * cycle task with the project's highest priority task and adds a compiler error when they differ.
 * Both return quietly when an input or service they need is missing.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin
{
    namespace EtherCatMasterFile
    {
        // The task check of VerifyEtherCAT (step 3.5) and the masters' compatibility flag.
        internal abstract partial class ETCFunctions
        {
            /// <summary>
            /// Before compiling, each EtherCAT master gets its compatibility mapping flag set, so the
            /// master file is generated with the compatible process data mapping.
            /// </summary>
            public static void SetCompatibilityMappingFlag(List<IConnector5> connectorsMaster)
            {
                if (connectorsMaster == null)
                {
                    return;
                }
                foreach (IConnector5 conMaster in connectorsMaster)
                {
                    // A connector without the parameter, or with it already TRUE in any letter
                    // case, is skipped, so repeated compiles leave the project untouched.
                    IParameter flag = conMaster.HostParameterSet.GetParameter(ETCHelper.PARAM_ID_ETC_MASTER_COMPATIBILITY_FLAG_MAPPING);
                    if (flag == null || string.Equals(flag.Value, "TRUE", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    IMetaObject metaObject = null;
                    bool isModified = false;
                    try
                    {
                        // The flag read from conMaster is only a read view; the value has to be
                        // written through a modifiable copy of the owning device.
                        IDeviceObject master = conMaster.GetDeviceObject();
                        metaObject = APEnvironment.ObjectMgr.GetObjectToModify(master.MetaObject.ProjectHandle, master.MetaObject.ObjectGuid);
                        // Matching on ConnectorId finds the same connector inside the modifiable
                        // copy, and only that connector's parameter is changed.
                        foreach (IConnector connector in ((IDeviceObject)metaObject.Object).Connectors)
                        {
                            IParameter flagToModify = connector.ConnectorId == conMaster.ConnectorId
                                ? connector.HostParameterSet.GetParameter(ETCHelper.PARAM_ID_ETC_MASTER_COMPATIBILITY_FLAG_MAPPING)
                                : null;
                            if (flagToModify != null)
                            {
                                flagToModify.Value = "TRUE";
                                isModified = true;
                            }
                        }
                    }
                    finally
                    {
                        // Handing the object back in finally runs on every path once it was
                        // opened, including an exception; isModified reports whether any flag was
                        // written.
                        if (metaObject != null)
                        {
                            APEnvironment.ObjectMgr.SetObject(metaObject, isModified, null);
                        }
                    }
                }
            }

            /// <summary>
            /// The master's bus cycle task has to be the task of highest priority of the project,
            /// else the master's initialization may not succeed: a compiler error is added.
            /// </summary>
            private static void VerifyEtherCatHasHighPriorityTask(IDeviceObject plcDeviceObject, Guid guidApplication, IConnector5 conMaster, IMessageCategory categoryCompiler)
            {
                // Without the utilities plug-in the null-conditional gives null and the check is
                // skipped.
                var tasks = APEnvironment.LanrovelUtilities?.Tasks;
                // Only IConnector9 connectors are checked, because GetBusCycleTask needs that
                // interface.
                if (tasks == null || plcDeviceObject == null || !(conMaster is IConnector9 connector9))
                {
                    return;
                }
                ITaskObject busCycleTask = tasks.GetBusCycleTask(connector9);
                var project = APEnvironment.Engine.Projects.GetProjectByHandle(plcDeviceObject.MetaObject.ProjectHandle);
                ITaskObject highestPriorityTask = project == null ? null : tasks.GetHighestPriorityTask(project);
                // The tasks are compared by object guid. If the bus cycle task is task A and the
                // highest priority task is task B, the error is added. If either task cannot be
                // determined, no message is added.
                if (busCycleTask == null || highestPriorityTask == null ||
                    busCycleTask.MetaObject.ObjectGuid == highestPriorityTask.MetaObject.ObjectGuid)
                {
                    return;
                }
                // Without a category, a mismatch is detected but not reported.
                if (categoryCompiler != null)
                {
                    APEnvironment.MessageStorage.AddMessage(categoryCompiler,
                        APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(Properties.Resources.EtherCatMasterTaskNotHighPriority, Severity.Error, guidApplication));
                }
            }
        }
    }
}
