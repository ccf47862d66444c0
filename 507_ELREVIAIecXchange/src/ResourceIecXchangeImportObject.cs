/*
 * Imports a resource, or a namespace treated as one, as an application object and collects the
 * objects that belong beneath it. One constructor reads a Resource element with its global
 * variable lists, tasks and the types of an associated namespace; the other builds the resource
 * from a namespace element alone. Children can be added afterwards through AddGvlChildObject and
 * AddResourceChildObject. When the parent is a device, Import places the application under a PLC
 * logic object, finding or creating one first. CompareTo orders resources and configurations by
 * their position among their parents' children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.DeviceObject;

namespace ELREVIA.IecXchange
{
    internal class ResourceIecXchangeImportObject : AbstractIecXchangeImportObject, IComparable<IIecXchangeImportObject>
    {
        private static readonly IObjectFactory s_objectFactory =
            APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}"));

        /// <summary>
        /// Each Add method replaces this with a new, longer array, and Children returns this array
        /// itself rather than a copy.
        /// </summary>
        private IIecXchangeImportObject[] _children;

        internal ResourceIecXchangeImportObject(IIecXchangeImportObject parent, XElement rootElement, IIecXchangeReporter reporter, XElement namespaceElement)
            : base(parent, rootElement)
        {
            // The namespace comes from the document root, not from the resource element.
            XNamespace ns = rootElement.Document.Root.GetDefaultNamespace();
            string resName = GetName(rootElement, false);
            Name = resName;
            // For a path-form name only the last segment is kept, and only when that segment is
            // not empty; otherwise the full name stays.
            if (HierarchyPath.IsPathString(resName, out string[] pathItems) && !string.IsNullOrEmpty(pathItems[pathItems.Length -1]))
            {
                Name = pathItems[pathItems.Length - 1];
            }
            List<IIecXchangeImportObject> childrenList = new List<IIecXchangeImportObject>();
            // Every task receives the full list of program instances in the resource.
            List<XElement> programInstancesList = rootElement.Elements(ns + "ProgramInstance").ToList();
            foreach (XElement gvlElement in rootElement.Elements(ns + "GlobalVars").ToList())
            {
                GlobalVarsIecXchangeImportObject gvlObject = new GlobalVarsIecXchangeImportObject(this, gvlElement, "GVL");
                childrenList.Add(gvlObject);
            }
            foreach (XElement taskElement in rootElement.Elements(ns + "Task").ToList())
            {
                TaskIecXchangeImportObject taskObject = new TaskIecXchangeImportObject(this, taskElement, programInstancesList);
                childrenList.Add(taskObject);
            }
            // Children are ordered as global variable lists, tasks, namespace types, then
            // additional-data objects from the resource element and then from the namespace
            // element.
            childrenList.AddRange(GetAssociatedTypes(namespaceElement, reporter));
            // The parent, not this object, is passed when reading additional-data objects.
            childrenList.AddRange(GetObjectsFromAddData(parent, rootElement, reporter));
            childrenList.AddRange(GetObjectsFromAddData(parent, namespaceElement, reporter));
            _children = childrenList.ToArray();
        }

        internal ResourceIecXchangeImportObject(IIecXchangeImportObject parent, XElement namespaceElement, IIecXchangeReporter reporter)
            : base(parent, null)
        {
            Name = GetName(namespaceElement, false);
            if (HierarchyPath.IsPathString(Name, out string[] pathItems) && !string.IsNullOrEmpty(pathItems[pathItems.Length - 1]))
            {
                Name = pathItems[pathItems.Length - 1];
            }
            List<IIecXchangeImportObject> childrenList = new List<IIecXchangeImportObject>(GetAssociatedTypes(namespaceElement, reporter));
            childrenList.AddRange(GetObjectsFromAddData(parent, namespaceElement, reporter));
            _children = childrenList.ToArray();
        }

        private List<IIecXchangeImportObject> GetAssociatedTypes(XElement namespaceElement, IIecXchangeReporter reporter)
        {
            List<IIecXchangeImportObject> childrenList = new List<IIecXchangeImportObject>();
            // A null namespace element yields an empty list.
            if (namespaceElement != null)
            {
                List<IIecXchangeImportObject> typesList = IecXchangeFile.GetAllTypes(namespaceElement, this, reporter);
                childrenList.AddRange(typesList);
            }

            return childrenList;
        }

        public override IIecXchangeImportObject[] Children
        {
            get { return _children; }
        }

        public override IecXchangeObjectType Type
        {
            get { return IecXchangeObjectType.Resource; }
        }

        public override string Name { get; protected set; }

        public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IIecXchangeReporter reporter)
        {
            // Nothing is created when there is no parent object in the project.
            if (parentObjectGuid == Guid.Empty)
                return Guid.Empty;

            if (Parent.Type == IecXchangeObjectType.Device)
            {
                // If no PLC logic object can be found or created, this becomes Guid.Empty, and
                // that value is passed on to AddObject.
                parentObjectGuid = GetOrCreatePlcLogicObject(nProjectHandle, parentObjectGuid, reporter);
            }
            IApplicationObject resource = APEnvironment.CreateApplicationObject();
            return AddObject(nProjectHandle, parentObjectGuid, Name, resource, new IObjectProperty[0], reporter);
        }

        internal void AddGvlChildObject(GlobalVarsIecXchangeImportObject gvlImportObject)
        {
            _children = _children.Append(gvlImportObject).ToArray();
        }

        internal void AddResourceChildObject(ResourceIecXchangeImportObject resourceImportObject)
        {
            _children = _children.Append(resourceImportObject).ToArray();
        }

        private static readonly Guid s_PlcLogicObjectGuid = new Guid(@"{40b404f9-e5dc-42c6-907f-c89f4a517386}");
        private static readonly Guid s_plcLogicObjectFactoryGuid = new Guid(@"{8ceeba4e-ac7a-4fbd-9415-bfb2d98668ab}");
        /// <summary>
        /// Resolution order: a missing parent gives Guid.Empty; a parent that is itself PLC logic
        /// is returned; a non-device gives Guid.Empty; the first existing sub-object that is PLC
        /// logic is returned; otherwise the device is changed and a new PLC logic object is added
        /// under it.
        /// </summary>
        private Guid GetOrCreatePlcLogicObject(int projectHandle, Guid parentObjectGuid, IIecXchangeReporter reporter)
        {
            Guid plcLogicGuid = Guid.Empty;
            if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, parentObjectGuid))
            {
                return Guid.Empty;
            }
            IMetaObjectStub deviceMetaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, parentObjectGuid);
            if (typeof(PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject).IsAssignableFrom(deviceMetaObjectStub.ObjectType))
                return parentObjectGuid;
            if (!typeof(IDeviceObject).IsAssignableFrom(deviceMetaObjectStub.ObjectType))
                return Guid.Empty;

            foreach (Guid plcLogicCandidateGuid in deviceMetaObjectStub.SubObjectGuids.Where(x => APEnvironment.ObjectMgr.ExistsObject(projectHandle, x)))
            {
                IMetaObjectStub plcLogicCandidateMetaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, plcLogicCandidateGuid);
                if (typeof(PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject).IsAssignableFrom(plcLogicCandidateMetaObjectStub.ObjectType))
                {
                    return plcLogicCandidateGuid;
                }
            }

            IMetaObject toModify = null;
            try
            {
                toModify = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, parentObjectGuid);
                if (toModify.Object is IDeviceObject2 deviceObjectToModify)
                {
                    // The device's functional child types are replaced by a single entry, the PLC
                    // logic type guid, before the new object is added.
                    deviceObjectToModify.FunctionalChildrenTypeGuids = new[] { s_PlcLogicObjectGuid };
                }
                APEnvironment.ObjectMgr.SetObject(toModify, true, null);
            }
            catch(Exception e)
            {
                // A failed update is reported as a warning against the device and stops creation.
                reporter.ReportWarning(projectHandle, parentObjectGuid, string.Format(Resources.ImportError_ObjectCreationFailed, GetElementPos(RootElement), e.Message));
                return Guid.Empty;
            }
            finally
            {
                // Releases the device with SetObject(false) if it is still open for modification
                // after the commit or a failure.
                if (toModify != null && toModify.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(toModify, false, null);
            }

            IObjectFactory objFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(s_plcLogicObjectFactoryGuid);
            // When the factory is not found, no object is created and Guid.Empty is returned.
            if (objFactory != null)
            {
                IObject plcLogic = objFactory.Create();
                plcLogicGuid = AddObject(projectHandle, parentObjectGuid, "PLC Logic", plcLogic, reporter);
            }
            return plcLogicGuid;
        }

        protected override IObjectFactory ObjectFactory
        {
            get { return s_objectFactory; }
        }

        /// <summary>
        /// Against a configuration or another resource, the result is the difference of their
        /// indexes among their parents' children. Example: this at index 3 and other at index 1
        /// give 2, so this sorts after. Other kinds of object fall back to the base comparison.
        /// </summary>
        public override int CompareTo(IIecXchangeImportObject other)
        {
            if (other is ConfigurationIecXchangeImportObject)
            {
                return GetIndex(this) - GetIndex(other);
            }
            else if (other is ResourceIecXchangeImportObject)
            {
                return GetIndex(this) - GetIndex(other);
            }
            return base.CompareTo(other);
        }

        /// <summary>
        /// An object without a parent counts as index 0, and one not found in its parent's children
        /// gives -1.
        /// </summary>
        int GetIndex(IIecXchangeImportObject importObject)
        {
            if (importObject.Parent != null)
                return Array.IndexOf(importObject.Parent.Children, importObject);
            else
                return 0;
        }
    }
}
