/*
 * Provides two lookups: the bus task GUID a device reports through its generic extension
 * interface, and the cycle of a task in the primary project. The cycle comes from the task
 * configuration's checker when it can evaluate the interval. Otherwise it comes from the task's
 * Interval text for cyclic tasks, or from its Priority for event tasks.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal static class TaskUtil
    {
        /// <summary>
        /// Calls the device's GetBusTask function with an empty Input element and parses the output
        /// root element's text as a GUID; XmlConvert throws if the text is not one. Devices lacking
        /// the function give Guid.Empty.
        /// </summary>
        internal static Guid GetBusTask(IDeviceObject2 device)
        {
            if (device is IGenericInterfaceExtensionProvider
                && (device as IGenericInterfaceExtensionProvider).IsFunctionAvailable("GetBusTask"))
            {
                XmlDocument xmlInput = new XmlDocument();
                xmlInput.AppendChild(xmlInput.CreateElement("Input"));
                XmlDocument xmlOutput = (device as IGenericInterfaceExtensionProvider).CallFunction("GetBusTask", xmlInput);
                Guid guid = XmlConvert.ToGuid(xmlOutput.DocumentElement.InnerText);
                return guid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Returns true with lDuration set for checker-evaluated intervals and for cyclic and event
        /// tasks; any other kind returns false with eType set to that kind, and a missing project
        /// or task returns false with Cycle and 0.
        /// </summary>
        internal static bool GetTaskCycleTime(Guid taskGuid, out KindOfTask eType, out long lDuration)
        {
            lDuration = 0;
            eType = KindOfTask.Cycle;

            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
            {
                return false;
            }
            int projectHandle = primaryProject.Handle;

            IConverterFromIEC iecConverter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, taskGuid))
            {
                TypeClass cls;
                Object ConstValue;
                IMetaObject taskPouList = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, taskGuid);
                if (taskPouList != null && taskPouList.Object is ITaskObject)
                {
                    ITaskObject task = taskPouList.Object as ITaskObject;
                    IMetaObject taskList = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, taskPouList.ParentObjectGuid);
                    if (taskList != null && taskList.Object is ITaskConfigObject)
                    {
                        ITaskChecker4 taskChecker = (taskList.Object as ITaskConfigObject).Checker as ITaskChecker4;
                        TimeSpan ts;
                        string sCause;
                        // When the checker evaluates the interval, its value wins and eType stays
                        // Cycle whatever the task's kind.
                        if (taskChecker != null && taskChecker.HasKnownInterval(task) &&
                            taskChecker.EvaluateTaskInterval(task, out ts, out sCause))
                        {
                            // Convert from 100ns to us ticks
                            lDuration = ts.Ticks / 10;
                            // Example: 10 ms is 100000 ticks of 100 ns, giving lDuration 10000.
                            return true;
                        }
                    }

                    eType = task.KindOf;
                    if (task.KindOf == KindOfTask.Event)
                    {
                        // For event tasks lDuration carries the parsed Priority rather than a
                        // time; unparsable text leaves 0.
                        long.TryParse(task.Priority, out lDuration);
                        return true;
                    }
                    else if (task.KindOf == KindOfTask.Cycle)
                    {
                        try
                        {
                            // T# literals go through GetDuration and are scaled by 1000; plain
                            // numbers are read as integer constants and scaled by 1000 only when
                            // IntervalUnit is "ms".
                            if (task.Interval.ToLowerInvariant().StartsWith("t#"))
                            {
                                lDuration = iecConverter.GetDuration(task.Interval)*1000;
                            }
                            else
                            {
                                iecConverter.GetInteger(task.Interval, out ConstValue, out cls);
                                lDuration = Convert.ToInt64(ConstValue);
                                if (task.IntervalUnit == "ms")
                                {
                                    lDuration = lDuration * 1000;
                                }
                            }
                        }
                        catch
                        {
                        }
                        // Conversion errors are swallowed and true is still returned; lDuration
                        // stays 0 if conversion failed before it was assigned.
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
