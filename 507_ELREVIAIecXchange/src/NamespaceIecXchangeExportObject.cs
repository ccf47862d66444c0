/*
 * Groups exported objects under NamespaceDecl elements. Each application gets one, nested inside a
 * NamespaceDecl for its device when a device name is known; the pool instead writes its children
 * directly into the parent element. The first constructor derives the namespace and device names
 * and builds children from the project tree, turning nested application nodes into further
 * namespace objects; the second wraps an already built list of pool children. Export writes the
 * declarations and hands the innermost one to each marked child, leaving out global variable
 * lists, tasks and program instances.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.IecXchange
{
    internal class NamespaceIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        readonly IDeviceObject _deviceObject;
        readonly IApplicationObject _applicationObject;
        readonly bool _bChildApplication;

        readonly string _deviceName = string.Empty;

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        internal NamespaceIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, IDeviceObject deviceObject, IApplicationObject applicationObject) : base(parent, node)
        {
            // An unmarked node keeps the defaults: no name, an empty device name and no children;
            // Export also returns at once for it.
            if (!MarkedForExport)
                return;

            _deviceObject = deviceObject;
            _applicationObject = applicationObject;

            LList<IIecXchangeExportObject > children = null;

            // The namespace is the application's object name, replaced by ApplicationName when the
            // application implements IApplicationObject4.
            string stNamespace = (_applicationObject != null && _applicationObject.MetaObject != null) ? _applicationObject.MetaObject.Name : null;
            var applicationExt = _applicationObject as IApplicationObject4;
            if (applicationExt != null)
                stNamespace = applicationExt.ApplicationName;

            if (_deviceObject != null)
                _deviceName = _deviceObject.MetaObject != null ? _deviceObject.MetaObject.Name : null;

            // With no application the name becomes empty, and Export then writes a NamespaceDecl
            // whose name is empty.
            Name = stNamespace ?? "";

            foreach (ExportTTNode child in StripFolderFromChildren(node.Children))
            {
                // Folder levels are flattened away; nodes without a project node, task
                // configurations and global variable lists get no child object here.
                if (child.PSNode != null && !typeof(ITaskConfigObject).IsAssignableFrom(child.PSNode.ObjectType) &&
                                            !typeof(IGVLObject).IsAssignableFrom(child.PSNode.ObjectType))
                {
                    IIecXchangeExportObject childObject = null;
                    if (child.Type == "ApplicationObject")
                    {
                        IMetaObject metaObjectApplication = APEnvironment.ObjectMgr.GetObjectToRead(child.ProjectHandle, child.ObjectGuid);
                        if (metaObjectApplication != null)
                        {
                            IApplicationObject childApplicationObject = metaObjectApplication.Object as IApplicationObject;
                            if (childApplicationObject != null)
                            {
                                // A nested application becomes its own namespace object with no
                                // device, so its declaration goes directly inside this one's.
                                childObject = new NamespaceIecXchangeExportObject(this, child, null, childApplicationObject);
                            }
                        }
                    }

                    else
                        childObject = CreateObject(this, child);
                    if (childObject != null)
                    {
                        // The list is created only on first use, so Children stays null when no
                        // child qualifies, which Export checks for.
                        if (children == null)
                            children = new LList<IIecXchangeExportObject>();
                        children.Add(childObject);
                    }
                }
            }

            // check for child applications
            if (_applicationObject != null && ((IOnlineApplicationObject)_applicationObject).ParentApplicationGuid != Guid.Empty)
            {
                // An application whose parent application GUID is set counts as a child
                // application.
                _bChildApplication = true;
            }
            else
            {
                _bChildApplication = false;
            }

            
            Children = children?.ToArray();
        }

        internal NamespaceIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, string stPoolName, IIecXchangeExportObject[] children) : base(parent, node)
        {
            _deviceObject = null;
            _applicationObject = null;
    
            Name = stPoolName;

            // Global variables, tasks, program instances and project info are dropped from the
            // pool's children; all other children keep their order.
            LList<IIecXchangeExportObject> filteredObjects = new LList<IIecXchangeExportObject>();
            foreach (IIecXchangeExportObject child in children)
                if (!(child is GlobalVarsIecXchangeExportObject || child is TaskIecXchangeExportObject || child is ProgramInstancesIecXchangeExportObject || child is ProjectInfoIecXchangeExportObject))
                    filteredObjects.Add(child);

            Children = filteredObjects.ToArray();
        }

        public override IecXchangeObjectType Type
        {
            get { return IecXchangeObjectType.NamespaceDeclaration; }
        }

        [SuppressMessage("Critical Code Smell", "S3776:Refactor this method to reduce its Cognitive Complexity", Justification = "<Pending>")]
        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            HasBeenExported = true;

            if (!MarkedForExport)
                return;

            XElement elemInsertionPoint = elem;

            // The pool name skips the declaration, so pool children are written straight into the
            // given element.
            if(Name != "ELREVIA_POOLObjects")
            {
                XElement elemInsertionPointNamespaceDecl = elem;

                // Example: device Dev1 with application App gives NamespaceDecl Dev1 containing
                // NamespaceDecl App, and the children go inside App; a second application on Dev1
                // reuses the existing Dev1 declaration.
                if (!string.IsNullOrEmpty(_deviceName))
                    CreateNamespaceDeclForDevice(elem, ref elemInsertionPoint, ref elemInsertionPointNamespaceDecl);

                elemInsertionPoint = new XElement(IecXchangeNamespaces.NS_DEFAULT + "NamespaceDecl",
                                                    new XAttribute("name", Name));
                elemInsertionPointNamespaceDecl.Add(elemInsertionPoint);
            }

            if (Children == null)
                return;

            // Children are flattened through folders again, and only marked ones are exported,
            // each into the innermost declaration.
            foreach (AbstractIecXchangeExportObject child in StripFolderFromChildren(this.Children).OfType<AbstractIecXchangeExportObject>())
            {
                if (child.MarkedForExport)
                {
                    if (child.Type != IecXchangeObjectType.GlobalVariableList &&
                        child.Type != IecXchangeObjectType.Task &&
                        child.Type != IecXchangeObjectType.ProgramInstance)
                        child.Export(elemInsertionPoint, settings, reporter);
                }
            }
        }

        /// <summary>
        /// Looks among the direct NamespaceDecl children of elem for one whose name exactly matches
        /// the device name, and if none exists creates one under the insertion point, which the
        /// caller passes in as elem. Either way, the second ref parameter ends up pointing at the
        /// device declaration, where the caller then adds the application's declaration. The value
        /// left in the first ref parameter is overwritten by the caller right after.
        /// </summary>
        private void CreateNamespaceDeclForDevice(XElement elem, ref XElement elemNamespaceDecl, ref XElement elemNamespaceDeclInsertionPoint)
        {
            bool bFoundNamespaceDecl = false;

            var namespaceDecls = elem.Elements(IecXchangeNamespaces.NS_DEFAULT + "NamespaceDecl");
            if (namespaceDecls.Any())
            {
                foreach (XElement namespaceDecl in namespaceDecls)
                {
                    // Declarations without a name attribute, or with a blank one, are passed over.
                    if (!string.IsNullOrWhiteSpace(namespaceDecl.Attribute("name")?.Value))
                    {
                        if (namespaceDecl.Attribute("name").Value == _deviceName)
                        {
                            bFoundNamespaceDecl = true;
                            elemNamespaceDecl = namespaceDecl;
                            break;
                        }
                    }
                }
            }

            if (!bFoundNamespaceDecl)
            {
                elemNamespaceDecl = new XElement(IecXchangeNamespaces.NS_DEFAULT + "NamespaceDecl",
                                                        new XAttribute("name", _deviceName));
                elemNamespaceDeclInsertionPoint.Add(elemNamespaceDecl);
            }

            elemNamespaceDeclInsertionPoint = elemNamespaceDecl;
        }
    }
}
