using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Linq;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Export object of a "Task configuration" (without its task children)
    /// </summary>
    internal class ResourceIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        private readonly string _stResourceType;
        private readonly string _stDocumentation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceIecXchangeExportObject" /> class with task objects contained in ISO IEC 61131-3 structure - children are created automatically.
        /// </summary>
        /// <param name="parent">The parent export object.</param>
        /// <param name="node">The correlating export tool tree node</param>
        /// <param name="applicationObject">The application object.</param>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        internal ResourceIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, IApplicationObject applicationObject)
            : base(parent, node)
        {
            _stResourceType = "Application";

            // For internal use only.
            Name = applicationObject?.MetaObject?.Name;

            // The name is the application path followed by the application name. For
            // IApplicationObject4, ApplicationName replaces the meta object name before the path
            // is prefixed.
            if (applicationObject is not IApplicationObject4 appObj4)
            {
                // Don't override with the same again.
                Name = GetApplicationPath(applicationObject) + Name;
            }
            else
            {
                // Here we need the path too to be unique.
                Name = appObj4.ApplicationName;
                Name = GetApplicationPath(applicationObject) + Name;
            }

            IMetaObject metaObj = applicationObject?.MetaObject;
            if (metaObj != null)
            {
                IApplicationInfoObjectProperty pApplicationInfoObjectProperty = metaObj.GetProperty(GUID_APPLICATIONINFOPROPERTY) as IApplicationInfoObjectProperty;
                if (pApplicationInfoObjectProperty != null)
                {
                    // Author:
                    string field = pApplicationInfoObjectProperty.GetValue("Author") as string;
                    // Only non-empty fields are added, each on its own line and ending in a comma.
                    if (field != null && !string.IsNullOrEmpty(field))
                    {
                        _stDocumentation += Environment.NewLine + "Author: \"" + field + "\",";
                    }

                    // Version:
                    field = pApplicationInfoObjectProperty.GetValue("Version") as string;
                    if (field != null && !string.IsNullOrEmpty(field))
                    {
                        _stDocumentation += Environment.NewLine + "Version: \"" + field + "\",";
                    }

                    // Description:
                    field = pApplicationInfoObjectProperty.GetValue("Description") as string;
                    if (field != null && !string.IsNullOrEmpty(field))
                    {
                        _stDocumentation += Environment.NewLine + "Description: \"" + field + "\",";
                    }

                    // Clear last ",".
                    _stDocumentation = (_stDocumentation ?? string.Empty).Trim(',').Trim();
                }
                else
                {
                    _stDocumentation = string.Empty;
                }
            }
            else
            {
                _stDocumentation = string.Empty;
            }

            // With DoNotCreateChildren set, Children is not assigned by this constructor.
            if (DoNotCreateChildren)
            {
                return;
            }

            // Create the object (task) children and assign them.
            LList<IIecXchangeExportObject> lstChildren = null;
            // Only global variable lists and task configurations become children. Other node
            // types, and nodes whose stub cannot be resolved, are skipped.
            foreach (ExportTTNode childTreeNode in node.Children)
            {
                IMetaObjectStub metaChild = APEnvironment.ObjectMgr.GetMetaObjectStub(childTreeNode.ProjectHandle, childTreeNode.ObjectGuid);

                if (metaChild == null)
                {
                    continue;
                }

                if (typeof(IGVLObject).IsAssignableFrom(metaChild.ObjectType))
                {
                    IIecXchangeExportObject objChild = CreateObject(this, childTreeNode);

                    // CreateObject may yield null, and such nodes are left out.
                    if (objChild != null)
                    {
                        // The list is created only when something is added, so Children stays null
                        // rather than empty when no child qualifies.
                        lstChildren ??= new LList<IIecXchangeExportObject>();
                        lstChildren.Add(objChild);
                    }
                }
                else if (typeof(ITaskConfigObject).IsAssignableFrom(metaChild.ObjectType))
                {
                    IMetaObjectStub metaChildTCO = APEnvironment.ObjectMgr.GetMetaObjectStub(childTreeNode.ProjectHandle, childTreeNode.ObjectGuid);
                    if (typeof(ITaskConfigObject).IsAssignableFrom(metaChildTCO.ObjectType))
                    {
                        // process subchildren
                        foreach (ExportTTNode subChild in childTreeNode.Children)
                        {
                            // The children of a task configuration node are tasks. A node whose
                            // object is not an ITaskObject is skipped.
                            ITaskObject subObj = APEnvironment.ObjectMgr.GetObjectToRead(subChild.ProjectHandle, subChild.ObjectGuid).Object as ITaskObject;
                            if (subObj != null)
                            {
                                IIecXchangeExportObject subChildExport = new TaskIecXchangeExportObject(this, subChild, subObj); // Create a task export node
                                lstChildren ??= new LList<IIecXchangeExportObject>();
                                lstChildren.Add(subChildExport);

                                if (childTreeNode.HasChildren) // Create the program instances of the task
                                {
                                    // The program instances object reads the POU nodes under the
                                    // same task node and turns the checked ones into
                                    // ProgramInstance elements.
                                    IIecXchangeExportObject procObject = new ProgramInstancesIecXchangeExportObject(this, subChild, subObj);
                                    lstChildren.Add(procObject);
                                }
                            }
                        }
                    }
                }
            }

            Children = lstChildren?.ToArray();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceIecXchangeExportObject" /> class for a pool where children (tcos) are given from outside.
        /// </summary>
        /// <param name="parent">The parent export object.</param>
        /// <param name="node">The correlating export tool tree node</param>
        /// <param name="stPoolName">Name of the pool.</param>
        /// <param name="children">The children.</param>
        internal ResourceIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, string stPoolName, IIecXchangeExportObject[] children)
            : base(parent, node)
        {
            // There is no pool in the IEC 61131-3 norm. Therefor we just create a resource type.
            _stResourceType = POOL_TYPE;
            // A pool gets no documentation. _stDocumentation stays null, which the IsNullOrEmpty
            // check in Export handles.
            Name = stPoolName;
            Children = children;
        }

        /// <summary>
        /// Gets the <see cref="IecXchangeObjectType">type</see> of this IecXchange export object.
        /// </summary>
        /// <value>The type of this export object.</value>
        public override IecXchangeObjectType Type
        {
            get
            {
                return IecXchangeObjectType.Resource;
            }
        }

        /// <summary>
        /// Exports the object.
        /// </summary>
        /// <param name="elem">The element to add this object to in an XML file.</param>
        /// <param name="settings">The export settings.</param>
        /// <param name="reporter">The <see cref="IIecXchangeReporter" /> instance used to report warnings and errors</param>
        [SuppressMessage("Critical Code Smell", "S3776:Refactor this method to reduce its Cognitive Complexity", Justification = "<Pending>")]
        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            HasBeenExported = true;
            if (!MarkedForExport)
            {
                return;
            }

            // A pool has no Resource element, so its content is written directly into the parent
            // element.
            XElement resElem = elem;

            // Pools do not exist in ISO IEC 61131-3.
            if (_stResourceType != POOL_TYPE)
            {
                resElem = new XElement(
                    IecXchangeNamespaces.NS_DEFAULT + "Resource",
                    new XAttribute("name", Name),
                    new XAttribute("resourceTypeName", _stResourceType));
                elem.Add(resElem);
            }

            // add documentation
            if (!string.IsNullOrEmpty(_stDocumentation))
            {
                XElement docuElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Documentation",
                    new XAttribute(IecXchangeNamespaces.NS_XSI + "type", "SimpleText"),
                    new XCData(_stDocumentation));
                resElem.Add(docuElem);
            }

            // Not for pool.
            if (_stResourceType != POOL_TYPE)
            {
                XElement usingElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "UsingDirective",
                    new XAttribute(IecXchangeNamespaces.NS_XSI + "type", "AccessSpecifiers"),
                    new XText("internal"));
                resElem.Add(usingElem);
            }

            // add task configuration and GVL
            if (Descendents == null)
            {
                return;
            }

            // Three passes fix the output order (all GVLs, then all tasks, then all program
            // instances) whatever the order in Descendents. Because unmarked descendants are never
            // called, their HasBeenExported stays unset.
            foreach (AbstractIecXchangeExportObject gvl in Descendents.OfType<AbstractIecXchangeExportObject>())
            {
                if (gvl.Type == IecXchangeObjectType.GlobalVariableList && gvl.MarkedForExport)
                    gvl.Export(resElem, settings, reporter);
            }

            foreach (AbstractIecXchangeExportObject task in Descendents.OfType<AbstractIecXchangeExportObject>())
            {
                if (task.Type == IecXchangeObjectType.TaskConfiguration && task.MarkedForExport)
                    task.Export(resElem, settings, reporter);
            }

            foreach (AbstractIecXchangeExportObject task in Descendents.OfType<AbstractIecXchangeExportObject>())
            {
                if (task.Type == IecXchangeObjectType.ProgramInstances && task.MarkedForExport)
                    task.Export(resElem, settings, reporter);
            }
        }

        /// <summary>
        /// Key of the application info property read from the application's meta object.
        /// </summary>
        private static readonly Guid GUID_APPLICATIONINFOPROPERTY = new Guid("{86B3EDF4-9DCC-4f07-85B0-CCB2D559C8B0}");
    }
}
