/*
 * Imports one task element into a project. It finds or creates a task configuration under the
 * given parent and builds a task object from the element's interval, single and priority
 * attributes. It also takes every task call whose associatedTaskName equals this task's name, then
 * adds the task beneath that configuration. GetTaskConfigGuid checks the parent itself, then its
 * direct sub-objects, and only then creates a new configuration named "Task Configuration".
 * HandleTaskCall runs once per matching call and writes to the same task object each time, so
 * later calls overwrite settings made by earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Implementation of a ELREVIA task object
    /// Wraps a ELREVIA task import object
    /// </summary>
    internal class TaskIecXchangeImportObject : AbstractIecXchangeImportObject
    {
        /// <summary>
        /// Task call elements handed in by the creator; Import uses only those whose
        /// associatedTaskName matches Name, so other entries in the list are ignored.
        /// </summary>
        private readonly List<XElement> _taskInstances;
        internal TaskIecXchangeImportObject(IIecXchangeImportObject parent, XElement rootElement, List<XElement> taskInstances)
            : base(parent, rootElement)
        {
            Name = GetName(rootElement, true);
            _taskInstances = taskInstances;
        }

         #region IIecXchangeImportObject implementation

        public override IIecXchangeImportObject[] Children => new IIecXchangeImportObject[0];

        public override IecXchangeObjectType Type => IecXchangeObjectType.TaskObject;

        public override string Name { get; protected set; }

        /// <summary>
        /// Returns Guid.Empty without creating a task when no task configuration can be found or
        /// created.
        /// </summary>
        public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IIecXchangeReporter reporter)
        {
            Guid taskConfigGuid = GetTaskConfigGuid(nProjectHandle, parentObjectGuid, reporter);
            if (taskConfigGuid == Guid.Empty)
                return Guid.Empty;

            ITaskObject taskObj = APEnvironment.CreateTaskObject();

            // Read once and passed unchanged to every matching call; a missing attribute becomes
            // null.
            string taskCycle = RootElement.Attribute("interval")?.Value;
            string taskSingle = RootElement.Attribute("single")?.Value;
            string taskPriority = RootElement.Attribute("priority")?.Value;
            
            foreach (XElement task in _taskInstances)
            {
                string taskName = task.Attribute("associatedTaskName")?.Value;
                // Calls without the attribute never match, even when Name is empty.
                if (!string.IsNullOrEmpty(taskName) && taskName == Name)
                {
                    HandleTaskCall(task, taskCycle, taskSingle, taskPriority, reporter, ref taskObj);
                }
            }

            // The task is added under the configuration, not under parentObjectGuid, which may be
            // the configuration's owner.
            return AddObject(nProjectHandle, taskConfigGuid, Name, taskObj, reporter);
        }

        protected override IObjectFactory ObjectFactory => s_objectFactory;

        #endregion IIecXchangeImportObject implementation

        #region private implementation

        private static readonly IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{EBBE0F73-C9FF-42e3-9DF9-113EF094F267}"));

        /// <summary>
        /// taskObject is passed by ref, but only its members are set here; the reference itself is
        /// not replaced.
        /// </summary>
        private void HandleTaskCall(XElement taskCall, string interval, string single, string priority, IIecXchangeReporter reporter, ref ITaskObject taskObject)
        {
            string typeName = taskCall.Attribute("typeName")?.Value;
            // A missing typeName is reported as an error, and the method still goes on with the
            // remaining steps.
            if (string.IsNullOrEmpty(typeName))
                reporter.ReportError(string.Format(Resources.ImportError_AttributeMissingInElement,
                                                   "typeName",
                                                   GetElementPos(taskCall)));
            
            string evOrder = taskCall.Attribute("evaluationOrder")?.Value;
            if (!string.IsNullOrEmpty(evOrder))
                taskObject.Priority = evOrder;

            // Applied after evaluationOrder, so when both are present the priority attribute wins;
            // e.g. evaluationOrder 3 and priority 1 leave Priority at 1.
            if(!string.IsNullOrEmpty(priority))
                taskObject.Priority = priority;
            
            // Interval takes precedence: with both interval and single set, the task becomes
            // cyclic and Event is left unset.
            if (!string.IsNullOrEmpty(interval))
            {
                taskObject.Interval = interval;
                taskObject.KindOf = KindOfTask.Cyclic;
            }
            else if(!string.IsNullOrEmpty(single))
            {
                taskObject.Event = single;
                taskObject.KindOf = KindOfTask.Event;
            }

            // Only a non-null POU is added; each matching call can add one.
            IPouObject pouObject = taskObject.CreatePOU(typeName);
            if (pouObject != null)
                taskObject.POUs.Add(pouObject);
        }
        
        /// <summary>
        /// The search goes only one level deep (the parent itself, then its direct sub-objects) and
        /// takes the first configuration found.
        /// </summary>
        private Guid GetTaskConfigGuid(int nProjectHandle, Guid parentObjectGuid, IIecXchangeReporter reporter)
        {
            Guid taskConfigGuid = Guid.Empty;

            IMetaObjectStub parentObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parentObjectGuid);
            
            if (typeof(ITaskConfigObject).IsAssignableFrom(parentObjectStub.ObjectType))
            {
                taskConfigGuid = parentObjectGuid;
            }
            else
            {
                // Check if current sub nodes contain the task config object
                foreach (Guid subObjGuid in parentObjectStub.SubObjectGuids)
                {
                    IMetaObjectStub subObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subObjGuid);
                    if (typeof(ITaskConfigObject).IsAssignableFrom(subObjStub.ObjectType))
                    {
                        taskConfigGuid = subObjGuid;
                        break;
                    }
                }
            }

            // If task config is missing, create it
            if (taskConfigGuid == Guid.Empty)
            {
                // A creation failure is reported against the parent and yields Guid.Empty, which
                // makes Import stop without adding a task.
                try
                {
                    ITaskConfigObject taskConfigObject = APEnvironment.CreateTaskConfigObject();

                    taskConfigGuid = AddObject(nProjectHandle, parentObjectGuid, "Task Configuration", taskConfigObject, reporter);
                }
                catch (Exception ex)
                {
                    reporter.ReportError(nProjectHandle, parentObjectGuid,
                                         string.Format(Resources.ImportError_ObjectCreationFailed,
                                                       GetElementPos(RootElement), ex.Message));
                    return Guid.Empty;
                }
            }

            return taskConfigGuid;
        }

        #endregion private implementation
    }
}
