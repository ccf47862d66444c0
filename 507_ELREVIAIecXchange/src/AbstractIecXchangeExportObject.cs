/*
 * Builds a tree of export objects from the project tree and writes each object as XML elements for
 * an exchange document. CreateObject looks at each project object's runtime type and picks an
 * exporter subclass, or returns null for kinds that are left out. CreateChildObjects applies
 * CreateObject to every child node, so null results drop out of the tree. MarkedForExport keeps
 * the selection consistent by pushing unmarking down to descendants and marking up to ancestors.
 * Shared static helpers turn signatures, types, initial values, variable lists, attributes, bodies
 * and build properties into XElements under an element the caller supplies, and report unsupported
 * constructs to the reporter instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.ExternalFileObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.WorkspaceObject;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Base for every exporter. It holds the identity read from the project (name, project handle,
    /// GUID, icon, index), the parent and child links, and the export mark. Subclasses call its
    /// static helpers from their Export override.
    /// </summary>
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "<Pending>")]
    abstract class AbstractIecXchangeExportObject : IIecXchangeExportObject
    {
        internal const string POOL_TYPE = "POOL";

        /// <summary>
        /// Backing field for MarkedForExport. The constructor writes it directly, so the first
        /// value does not start the up and down propagation in the setter.
        /// </summary>
        private bool _bMarkedForExport = false;
        /// <summary>
        /// Stays null until Children is assigned. Descendents and MarkedForExport treat null as
        /// having no children.
        /// </summary>
        private IIecXchangeExportObject[] _children = null;

        /// <summary>
        /// Kind of the concrete exporter. ExportDescendents filters on it, and CreateObject checks
        /// the parent's kind before exporting properties.
        /// </summary>
        public abstract IecXchangeObjectType Type { get; }
        /// <summary>
        /// Each subclass writes itself under elem. ExportDescendents calls this on matching marked
        /// descendants.
        /// </summary>
        internal abstract void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter);

        internal bool DoNotCreateChildren { get; set; }

        /// <summary>
        /// Without a node the object is synthetic: empty name, the parent's project handle (0 with
        /// no parent), an empty GUID, and marked for export. With a node, identity and the first
        /// mark come from the node. For a non-empty GUID, the name, icon and index are then
        /// refreshed from the project's metadata stub.
        /// </summary>
        private protected AbstractIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node)
        {
            Parent = parent;
            // Default icon. It stays in place when the GUID is empty, no stub is found or the
            // lookup throws.
            Icon = Resources.UnknownObjectType;

            if (node == null)
            {
                Name = string.Empty;
                ProjectHandle = parent != null ? parent.ProjectHandle : 0;
                ObjectGuid = Guid.Empty;
                _bMarkedForExport = true;
            }
            else
            {
                Name = node.Name;
                ProjectHandle = node.ProjectHandle;
                ObjectGuid = node.ObjectGuid;
                _bMarkedForExport = node.Checked;
            }

            // An empty GUID has nothing to look up, so the icon stays the unknown-type icon and
            // Index keeps its default of 0.
            if (ObjectGuid == Guid.Empty)
            {
                return;
            }


            // Any exception during the lookup is swallowed, so construction never fails here.
            // Values set before the failure are kept.
            try
            {
                IMetaObjectStub mos = null;

                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);


                // With no stub the node's name and the default icon are kept, and Index stays 0.
                if (mos == null)
                {
                    return;
                }

                // Only objects implementing IOrderedSubObjects carry a meaningful position. All
                // other objects get -1.
                if (typeof(IOrderedSubObjects).IsAssignableFrom(mos.ObjectType))
                {
                    Index = mos.Index;
                }
                else
                {
                    Index = -1;
                }

                // The stub's name replaces the node's name. Icon becomes null if the engine or its
                // frame is missing.
                Name = mos.Name;
                Icon = APEnvironment.Engine?.Frame?.GetIconForObject(mos, false);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Also written by the Children setter of the parent, which points each assigned child back
        /// at itself.
        /// </summary>
        public IIecXchangeExportObject Parent { get; set; }

        public IIecXchangeExportObject[] Children
        {
            get
            {
                return _children;
            }
            // Assigning an array sets every child's Parent to this object, so marking a child can
            // reach this object. A null array clears the children but leaves the former children's
            // Parent untouched.
            set
            {
                if (value != null)
                {
                    foreach (IIecXchangeExportObject child in value)
                    {
                        child.Parent = this;
                    }
                }

                _children = value;
            }
        }

        /// <summary>
        /// Built lazily each time it is read. It yields all direct children first, then each
        /// child's own descendants in turn. For A with children B and C, where B has child D, the
        /// result is B, C, D.
        /// </summary>
        public IEnumerable<IIecXchangeExportObject> Descendents
        {
            get
            {
                if (Children != null)
                {
                    return Children.Concat(Children.SelectMany(c => c.Descendents));
                }

                // With no children an empty list is returned, never null, so callers can enumerate
                // without a check.
                IEnumerable<IIecXchangeExportObject> children = new List<IIecXchangeExportObject>();
                return children;
            }
        }

        public string Name { get; internal set; }

        /// <summary>
        /// Unmarking recurses into every child, so the whole subtree is cleared. Marking only walks
        /// up to the root, so children keep their own marks. For root R with child P and grandchild
        /// Q, setting Q to true marks P and R, and setting R to false clears P and Q.
        /// </summary>
        public bool MarkedForExport
        {
            get
            {
                return _bMarkedForExport;
            }

            set
            {
                // A child that is already unmarked still recurses into its own children, so the
                // clearing always reaches the leaves.
                if (!value && Children != null)
                {
                    foreach(IIecXchangeExportObject child in Children)
                    {
                        child.MarkedForExport = value;
                    }
                }

                // If this IIecXchangeExportObject is marked then all direct and indirect parents must be marked too.
                if (value && Parent != null)
                {
                    Parent.MarkedForExport = value;
                }

                _bMarkedForExport = value;
            }
        }

        /// <summary>
        /// Plain flag with no logic attached here; callers set and read it.
        /// </summary>
        public bool HasBeenExported { get; set; }

        public int ProjectHandle { get; internal set; }

        public Guid ObjectGuid { get; internal set; }

        public Icon Icon { get; internal set; }

        /// <summary>
        /// Position among ordered siblings, or -1 for unordered objects. The constructor sets it
        /// when a stub is found.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// By default every object can be exported and the reason is empty. Subclasses override
        /// this to refuse and explain why.
        /// </summary>
        internal virtual bool CanBeExported(out string reason)
        {
            reason = string.Empty;
            return true;
        }

        /// <summary>
        /// Wraps a bare project-structure node in an ExportTTNode that has no parent node, then
        /// dispatches to the main factory. The export parent is still passed through unchanged.
        /// </summary>
        static internal AbstractIecXchangeExportObject CreateObject(IIecXchangeExportObject parent, IPSNode psNode)
        {
            return CreateObject(parent, new ExportTTNode(parent: null, psNode: psNode));
        }

        /// <summary>
        /// Maps the project object's runtime type to an exporter subclass. The checks run in order
        /// and the first match wins, so an object implementing several interfaces gets the earliest
        /// branch. A null result means the object is left out, and CreateChildObjects drops it.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        static internal AbstractIecXchangeExportObject CreateObject(IIecXchangeExportObject parent, ExportTTNode node)
        {
            // The object must exist. The assert only fires in debug builds, and a null object
            // would fail at the first type test.
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(node.ProjectHandle, node.ObjectGuid);
            Debug.Assert(metaObject != null);

            // A union is told apart from other data types only by the IsUnion flag on its
            // signature. The signature comes from a precompile context, or is parsed from the
            // language model when no context has it. Without any signature the DUT is exported as
            // a plain data type.
            if (metaObject.Object is IDUTObject)
            {
                ISignature signature = FindSignature(node.ObjectGuid);
                if (signature == null)
                {
                    signature = CreateSignature(metaObject);
                }

                if (signature != null)
                {
                    if (signature.GetFlag(SignatureFlag.IsUnion))
                    {
                        return new UnionIecXchangeExportObject(parent, node, metaObject.Object as IDUTObject);
                    }
                }

                return new DataTypeIecXchangeExportObject(parent, node, metaObject.Object as IDUTObject);
            }
            else if (metaObject.Object is IPOUObject)
            {
                return new POUIecXchangeExportObject(parent, node, metaObject.Object as IPOUObject);
            }
            else if (metaObject.Object is IActionObject)
            {
                return new ActionIecXchangeExportObject(parent, node, metaObject.Object as IActionObject);
            }
            else if (metaObject.Object is ITransitionObject)
            {
                return new TransitionIecXchangeExportObject(parent, node, metaObject.Object as ITransitionObject);
            }
            else if (metaObject.Object is IDeviceObject)
            {
                return new ConfigurationIecXchangeExportObject(parent, node, metaObject.Object as IDeviceObject);
            }
            else if (metaObject.Object is IApplicationObject application && !(metaObject.Object is IHiddenObject) && !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(metaObject.Object)))
            {
                // Reached only for applications that are neither IHiddenObject nor hidden by any
                // registered adorner. Hidden applications go on to the later checks.
                return new ResourceIecXchangeExportObject(parent, node, application);
            }
            else if (metaObject.Object is IGVLObject)
            {
                GlobalVarsIecXchangeExportObject gvlObject = new GlobalVarsIecXchangeExportObject(parent, node, metaObject.Object as IGVLObject);

                // A GVL that reports it has moved to a different location produces no export
                // object here.
                if (gvlObject.HasMovedToDifferentLocation)
                {
                    return null;
                }
                return gvlObject;
            }
            else if (metaObject.Object is ITaskConfigObject)
            {
                // Task configurations are left out. The next branch handles individual ITaskObject
                // instances.
                return null;
            }
            else if (metaObject.Object is ITaskObject)
            {
                return new TaskIecXchangeExportObject(parent, node, metaObject.Object as ITaskObject);
            }
            else if (metaObject.Object is IPOUMethodObject)
            {
                return new POUMethodIecXchangeExportObject(parent, node, metaObject.Object as IPOUMethodObject);
            }
            else if (metaObject.Object is IInterfaceMethodObject)
            {
                return new InterfaceMethodIecXchangeExportObject(parent, node, metaObject.Object as IInterfaceMethodObject);
            }
            else if (metaObject.Object is IPropertyObject && parent != null && parent.Type == IecXchangeObjectType.POU)
            {
                // Properties are exported only under a POU or a Method parent. With another
                // parent, or none, an IPropertyObject goes on to the later checks.
                return new POUPropertyIecXchangeExportObject(parent, node, metaObject.Object as IPropertyObject);
            }
            else if (metaObject.Object is IPropertyObject && parent != null && parent.Type == IecXchangeObjectType.Method)
            {
                return new POUPropertyIecXchangeExportObject(parent, node, metaObject.Object as IPropertyObject);
            }
            else if (metaObject.Object is IInterfacePropertyObject && parent != null && parent.Type == IecXchangeObjectType.Interface)
            {
                // Interface properties need an Interface parent. This branch comes before the
                // plain IInterfaceObject test.
                return new InterfacePropertyIecXchangeExportObject(parent, node, metaObject.Object as IInterfacePropertyObject);
            }
            else if (metaObject.Object is IInterfaceObject)
            {
                return new InterfaceIecXchangeExportObject(parent, node, metaObject.Object as IInterfaceObject);
            }
            else if (metaObject.Object is ILibManObject)
            {
                return new LibrariesIecXchangeExportObject(parent, node, metaObject.Object as ILibManObject);
            }
            else if (metaObject.Object is IProjectInfoObject)
            {
                return new ProjectInfoIecXchangeExportObject(parent, node, metaObject.Object as IProjectInfoObject);
            }
            else if (metaObject.Object is INVLObject)
            {
                return new NVLReceiverIecXchangeExportObject(parent, node, metaObject.Object as INVLObject);
            }
            else if (metaObject.Object is IExternalFileObject)
            {
                return new ExternalFileIecXchangeExportObject(parent, node, metaObject.Object as IExternalFileObject);
            }
            else if (metaObject.Object is IPlcLogicObject)
            {
                // PLC logic, workspace and both property-accessor kinds are left out and create no
                // export object.
                return null;
            }
            else if (metaObject.Object is IWorkspaceObject)
            {
                return null;
            }
            else if (metaObject.Object is IPropertyAccessorObject)
            {
                return null;
            }
            else if (metaObject.Object is IInterfacePropertyAccessorObject)
            {
                return null;
            }
            else if (metaObject.Object is IFolderObject)
            {
                // Folders carry only node identity and no project object of their own.
                return new FolderIecXchangeExportObject(parent, node);
            }
            else
            {
                // Any type not matched above becomes a generic exporter built from the meta
                // object.
                return new CustomIecXchangeExportObject(parent, node, metaObject);
            }
        }

        /// <summary>
        /// Builds an exporter for each child node in order, with this object as parent, and drops
        /// null results. The list is allocated only when the first child is kept. When every child
        /// was dropped, or there were none, an empty array is returned rather than null.
        /// </summary>
        protected IIecXchangeExportObject[] CreateChildObjects(ExportTTNode node)
        {
            LList<IIecXchangeExportObject> children = null;

            foreach (ExportTTNode childExportTTNode in node.Children)
            {
                IIecXchangeExportObject child = CreateObject(this, childExportTTNode);
                if (child == null)
                {
                    continue;
                }

                if (children == null)
                {
                    children = new LList<IIecXchangeExportObject>();
                }

                children.Add(child);
            }

            if (children == null)
            {
                return new IIecXchangeExportObject[0];
            }
            return children.ToArray();
        }

        /// <summary>
        /// Looks the signature up in the precompile contexts first, and only parses the object's
        /// language model when no context has it. Returns null if both fail.
        /// </summary>
        protected static ISignature FindOrCreateSignature(int projectHandle, Guid objectGuid)
        {
            ISignature signature = FindSignature(objectGuid);
            if (signature == null)
            {
                signature = CreateSignature(APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid));
            }
            return signature;
        }

        /// <summary>
        /// Parses the object's language-model XML, then the interface text inside it, to produce a
        /// signature. Only the first child node of the language-model root is looked at, because
        /// every branch of the switch returns. Objects without a language model, malformed XML, a
        /// missing root element, or a missing name or interface all give null, since any exception
        /// is caught.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        protected static ISignature CreateSignature(IMetaObject mo)
        {
            if (!(mo.Object is ILanguageModelProvider llmp))
            {
                return null;
            }

            ISignature signature = null;
            // The language model is an XML string. LoadXml throws on malformed text, and the catch
            // below turns that into null.
            string languageModel = llmp.GetLanguageModel();
            XmlDocument document = new XmlDocument();
            try
            {
                document.LoadXml(languageModel);

                foreach (XmlNode subNode in document["language-model"].ChildNodes)
                {
                    switch (subNode.Name)
                    {
                        // pou, method, action and data-type share one path. The interface text is
                        // scanned and parsed as a declaration interface. The name attribute must
                        // exist but is not used.
                        case "pou":
                        case "method":
                        case "action":
                        case "data-type":
                            {
                                XmlAttribute nameAttr = subNode.Attributes["name"];
                                XmlNode interfaceNode = subNode["interface"];

                                if (nameAttr == null || interfaceNode == null)
                                {
                                    return null;
                                }

                                string body = interfaceNode.InnerText;
                                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(body, true, false, true, false);
                                // If the created parser does not implement IParser3, the signature
                                // stays null and null is returned.
                                IParser3 parser3 = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser3;
                                if (parser3 != null)
                                {
                                    signature = parser3.ParseInterface();
                                }

                                return signature;
                            }
                        // A global-interface node is parsed as a global variable list named after
                        // its name attribute.
                        case "global-interface":
                            {
                                XmlAttribute nameAttr = subNode.Attributes["name"];
                                XmlNode interfaceNode = subNode["interface"];

                                if (nameAttr == null || interfaceNode == null)
                                {
                                    return null;
                                }

                                string body = interfaceNode.InnerText;
                                string name = nameAttr.InnerText;
                                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(body, true, false, true, false);
                                IParser3 parser3 = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser3;
                                if (parser3 != null)
                                {
                                    signature = parser3.ParseGlobalVarlist(name);
                                }
                                return signature;
                            }
                        // Any other first child gives null, even if a supported node follows it.
                        default:
                            return null;
                    }
                }
            }
            catch
            {
                return null;
            }
            // Reached when the language-model element has no child nodes at all.
            return null;
        }

        /// <summary>
        /// Writes a user data type from its signature. Only enumerations and records produce
        /// content; any other POU type leaves the target element empty. With stElementName the
        /// content goes into a new child of that name, otherwise onto elem itself. Both out values
        /// are set to null at the start.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        [SuppressMessage("Major Code Smell", "S107:Methods should not have too many parameters", Justification = "<Pending>")]
        protected static void ExportPPXDataType(XElement elem, string stElementName, int nProjectHandle,  Guid objectGuid, ISignature signature, IIecXchangeReporter reporter, out IExpression initialValue, out IList<KeyValuePair<string, string>> enumValueDocumentation)
        {
            initialValue = null;
            enumValueDocumentation = null;

            XElement elemTemp = elem;
            if (!string.IsNullOrEmpty(stElementName))
            {
                XElement elem2 = new XElement(IecXchangeNamespaces.NS_DEFAULT + stElementName);
                elem.Add(elem2);
                elemTemp = elem2; // elem2 will be filled with the correct data below.
            }

            if (signature.POUType == Operator.ENUM)
            {
                // An enum with no values only raises a warning. A named child element, if one was
                // created, stays empty and gets no xsi:type.
                if (signature.All == null || signature.All.Length == 0)
                {
                    reporter.ReportWarning(nProjectHandle, objectGuid, Resources.ExportError_EmptyEnum);
                    return;
                }

                // If at least one enumerator has an explicit value, the list uses the named-value
                // form. Then every enumerator gets a value attribute, empty for those without one.
                // For (RED := 1, GREEN), RED gets value 1 and GREEN gets an empty value.
                bool bNamedValue = signature.All.ToList().Exists(v => v.Initial != null);
                if (bNamedValue)
                {
                    elemTemp.SetAttributeValue(IecXchangeNamespaces.NS_XSI + "type", "EnumTypeWithNamedValueSpec");
                }
                else
                {
                    elemTemp.SetAttributeValue(IecXchangeNamespaces.NS_XSI + "type", "EnumTypeSpec");
                }

                ICompiledType baseType = null;
                foreach (IVariable v in signature.All)
                {
                    // The declared spelling (OrgName) is written, not the normalized name.
                    XElement enumerator = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Enumerator",
                            new XAttribute("name", v.OrgName));

                    if (bNamedValue)
                    {
                        if (v.Initial != null)
                        {
                            enumerator.SetAttributeValue("value", v.Initial.ToString());
                        }
                        else
                        {
                            enumerator.SetAttributeValue("value", "");
                        }
                    }

                    // Take the baseType of the first Enumerator (all enumerator types are equal)
                    if (baseType == null)
                    {
                        // baseType comes from the first enumerator whose type implements
                        // IEnumType2. Once it is set, later enumerators are not looked at.
                        if (v.Type is IEnumType2 type2)
                        {
                            baseType = type2.BaseType;
                        }
                    }

                    elemTemp.Add(enumerator);
                }

                // BaseType is written only in the named-value form, and only if some enumerator's
                // type supplied one.
                if (bNamedValue && baseType != null)
                {
                    elemTemp.Add(new XElement(IecXchangeNamespaces.NS_DEFAULT + "BaseType",new XText(baseType.ToString())));
                }
            }
            else if (signature.POUType == Operator.RECORD)
            {
                // A record with a single unnamed member is an alias of another type. It is written
                // as a directly derived type naming that member's type.
                if (signature.All != null && signature.All.Length == 1 && string.IsNullOrEmpty(signature.All[0].Name))
                {
                    elemTemp.SetAttributeValue(IecXchangeNamespaces.NS_XSI + "type", "DirectlyDerivedTypeSpec");

                    elemTemp.Add(new XElement(IecXchangeNamespaces.NS_DEFAULT + "BaseType",
                            new XElement(IecXchangeNamespaces.NS_DEFAULT + "TypeName",
                                new XText(signature.All[0].Type.ToString()))));
                }
                else
                {
                    // Each member becomes a Member element holding, in order: its optional
                    // address, a TypeRef type, its initial value, its attributes, and its comment
                    // as an XML comment.
                    elemTemp.SetAttributeValue(IecXchangeNamespaces.NS_XSI + "type", "StructTypeSpec");

                    foreach (IVariable member in signature.All)
                    {
                        XElement xeMember = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Member",
                            new XAttribute("name", member.OrgName));
                        elemTemp.Add(xeMember);

                        if (member.Address != null)
                        {
                            xeMember.SetAttributeValue("address", member.Address.ToString());
                        }

                        XElement xeType = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Type",
                            new XAttribute(IecXchangeNamespaces.NS_XSI + "type", "TypeRef"));
                        xeMember.Add(xeType);
                        // The member type goes through the IType overload together with the
                        // member's attributes, which that overload needs for variable-length
                        // arrays and the ANY type.
                        ExportPPXDataType(xeType, "TypeName", member.Type,
                                          GetAttributesDict(member), nProjectHandle, objectGuid, reporter);

                        if (member.Initial != null)
                        {
                            ExportPPXValue(xeMember, "InitialValue", member.Initial);
                        }

                        ExportAttributes(xeMember, member);

                        if (!string.IsNullOrEmpty(member.Comment))
                        {
                            ExportDocumentation(xeMember, member.Comment);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one type reference. Most types get a child named stElementName, with spaces
        /// turned into underscores, so "Type Name" becomes "Type_Name". Arrays, references, and
        /// pointers marked variable_length_array get an InstantlyDefinedType element with the
        /// matching xsi:type instead. The switch then fills the element: elementary types and ANY
        /// classes by keyword, composite types by nested elements, and anything else by the type's
        /// text.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        protected static void ExportPPXDataType(XElement elem, string stElementName, IType type, Dictionary<string, string> dictAttributes, int nProjectHandle, Guid objectGuid, IIecXchangeReporter reporter)
        {
            // typeClass is switched from POINTER to ARRAY below, so that a variable-length array
            // pointer is written by the ARRAY case. With an empty element name this switch does
            // not happen, and such a pointer reaches the POINTER case.
            TypeClass typeClass = type.Class;

            XElement elemTemp = elem;
            if (!string.IsNullOrEmpty(stElementName.Trim()))
            {
                if (stElementName.Contains(" "))
                {
                    stElementName = stElementName.Replace(" ", "_");
                }

                XElement elem2;
                if (type.Class == TypeClass.ARRAY)
                {
                    elem2 = new XElement(IecXchangeNamespaces.NS_DEFAULT + "InstantlyDefinedType",
                                              new XAttribute(IecXchangeNamespaces.NS_XSI + "type", "ArrayTypeSpec"));
                }
                else if (type.Class == TypeClass.POINTER && dictAttributes.ContainsKey("variable_length_array"))
                {
                    elem2 = new XElement(IecXchangeNamespaces.NS_DEFAULT + "InstantlyDefinedType",
                                              new XAttribute(IecXchangeNamespaces.NS_XSI + "type", "ArrayTypeSpec"));
                    typeClass = TypeClass.ARRAY;
                }
                else if (type.Class == TypeClass.REFERENCE)
                {
                    elem2 = new XElement(IecXchangeNamespaces.NS_DEFAULT + "InstantlyDefinedType",
                                              new XAttribute(IecXchangeNamespaces.NS_XSI + "type", "ReferenceTypeSpec"));
                }
                else
                {
                    // Elementary and derived types get a plain element named after stElementName,
                    // whose text the switch then fills in.
                    elem2 = new XElement(IecXchangeNamespaces.NS_DEFAULT + stElementName);
                }

                elem.Add(elem2);
                elemTemp = elem2;
            }

            switch (typeClass)
            {
                // ANY classes are written without the underscore, for example ANY_INT as ANYINT.
                case TypeClass.ANY:
                    {
                        elemTemp.Value = "ANY";
                        break;
                    }
                case TypeClass.ANY_BIT:
                    {
                        elemTemp.Value = "ANYBIT";
                        break;
                    }
                case TypeClass.ANY_DATE:
                    {
                        elemTemp.Value = "ANYDATE";
                        break;
                    }
                case TypeClass.ANY_INT:
                    {
                        elemTemp.Value = "ANYINT";
                        break;
                    }
                case TypeClass.ANY_NUM:
                    {
                        elemTemp.Value = "ANYNUM";
                        break;
                    }
                case TypeClass.ANY_REAL:
                    {
                        elemTemp.Value = "ANYREAL";
                        break;
                    }
                case TypeClass.ANY_STRING:
                    {
                        elemTemp.Value = "ANYSTRING";
                        break;
                    }
                case TypeClass.BIT:
                    {
                        elemTemp.Value = "BIT";
                        break;
                    }
                case TypeClass.BOOL:
                    {
                        elemTemp.Value = "BOOL";
                        break;
                    }
                case TypeClass.BYTE:
                    {
                        elemTemp.Value = "BYTE";
                        break;
                    }
                case TypeClass.WORD:
                    {
                        elemTemp.Value = "WORD";
                        break;
                    }
                case TypeClass.DWORD:
                    {
                        elemTemp.Value = "DWORD";
                        break;
                    }
                case TypeClass.LWORD:
                    {
                        elemTemp.Value = "LWORD";
                        break;
                    }
                case TypeClass.SINT:
                    {
                        elemTemp.Value = "SINT";
                        break;
                    }
                case TypeClass.INT:
                    {
                        elemTemp.Value = "INT";
                        break;
                    }
                case TypeClass.DINT:
                    {
                        elemTemp.Value = "DINT";
                        break;
                    }
                case TypeClass.LINT:
                    {
                        elemTemp.Value = "LINT";
                        break;
                    }
                case TypeClass.USINT:
                    {
                        elemTemp.Value = "USINT";
                        break;
                    }
                case TypeClass.UINT:
                    {
                        elemTemp.Value = "UINT";
                        break;
                    }
                case TypeClass.UDINT:
                    {
                        elemTemp.Value = "UDINT";
                        break;
                    }
                case TypeClass.ULINT:
                    {
                        elemTemp.Value = "ULINT";
                        break;
                    }
                case TypeClass.REAL:
                    {
                        elemTemp.Value = "REAL";
                        break;
                    }
                case TypeClass.LREAL:
                    {
                        elemTemp.Value = "LREAL";
                        break;
                    }
                case TypeClass.TIME:
                    {
                        elemTemp.Value = "TIME";
                        break;
                    }
                case TypeClass.DATE:
                    {
                        elemTemp.Value = "DATE";
                        break;
                    }
                case TypeClass.DT:
                    {
                        elemTemp.Value = "DT";
                        break;
                    }
                case TypeClass.TOD:
                    {
                        elemTemp.Value = "TOD";
                        break;
                    }
                case TypeClass.LTIME:
                    {
                        elemTemp.Value = "LTIME";
                        break;
                    }
                case TypeClass.LDATE:
                    {
                        elemTemp.Value = "LDATE";
                        break;
                    }
                case TypeClass.LDT:
                    {
                        elemTemp.Value = "LDT";
                        break;
                    }
                case TypeClass.LTOD:
                    {
                        elemTemp.Value = "LTOD";
                        break;
                    }
                // A length expression is appended in brackets, giving STRING[80]. Without one, the
                // plain keyword is written.
                case TypeClass.STRING:
                    {
                        if (((IStringType)type).LengthExpression != null)
                        {
                            elemTemp.Value = $"STRING[{((IStringType)type).LengthExpression}]";
                        }
                        else
                        {
                            elemTemp.Value = "STRING";
                        }
                        break;
                    }
                case TypeClass.WSTRING:
                    {
                        if (((IWStringType)type).LengthExpression != null)
                        {
                            elemTemp.Value = $"WSTRING[{((IWStringType)type).LengthExpression}]";
                        }
                        else
                        {
                            elemTemp.Value = "WSTRING";
                        }
                        break;
                    }
                // The element type goes into BaseType. For a regular array each dimension gets a
                // DimensionSpec numbered from 0. ARRAY[1..10, 0..2] OF INT yields dimension 0 with
                // range 1..10 and dimension 1 with range 0..2.
                case TypeClass.ARRAY:
                    {
                        XElement elem3 = new XElement(IecXchangeNamespaces.NS_DEFAULT + "BaseType");
                        elemTemp.Add(elem3);

                        // type.Class, not typeClass, tells a remapped variable-length pointer
                        // apart here. Its pointed-to type becomes the element type, and a single
                        // dimension 0 is flagged VariableLength.
                        if (type.Class == TypeClass.POINTER && dictAttributes.ContainsKey("variable_length_array"))
                        {
                            ExportPPXDataType(elem3, "TypeName", ((IPointerType)type).Base, new Dictionary<string, string>(), nProjectHandle, objectGuid, reporter);

                            XElement dsVariable = new XElement(IecXchangeNamespaces.NS_DEFAULT + "DimensionSpec",
                                                            new XAttribute("dimensionNumber", "0"),
                                                            new XElement(IecXchangeNamespaces.NS_DEFAULT + "VariableLength", "true"));
                            elemTemp.Add(dsVariable);
                        }
                        else
                        {
                            // Nested element types get an empty attribute dictionary, so the
                            // pointer and ANY-type checks only ever use the outer variable's
                            // attributes.
                            ExportPPXDataType(elem3, "TypeName", ((IArrayType)type).Base, new Dictionary<string, string>(), nProjectHandle, objectGuid, reporter);

                            int nCounter = 0;
                            foreach (IArrayDimension dimension in ((IArrayType)type).Dimensions)
                            {
                                XElement dimSpec = new XElement(IecXchangeNamespaces.NS_DEFAULT + "DimensionSpec",
                                                            new XAttribute("dimensionNumber", nCounter.ToString()));
                                elemTemp.Add(dimSpec);

                                XElement indexRange = new XElement(IecXchangeNamespaces.NS_DEFAULT + "IndexRange",
                                                            new XAttribute("lower", dimension.LowerBorder.ToString()),
                                                            new XAttribute("upper", dimension.UpperBorder.ToString()));

                                dimSpec.Add(indexRange);

                                nCounter++;
                            }
                        }

                        break;
                    }
                // The range bounds come from the subrange type. The base type element is named by
                // the base type's text, falling back to DINT when none is given. INT(0..100) gives
                // Range 0..100 with BaseType INT.
                case TypeClass.SUBRANGE:
                    {
                        XElement elem3 = new XElement(IecXchangeNamespaces.NS_DEFAULT + "SubrangeSigned");
                        elemTemp.Add(elem3);

                        XElement range = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Range");
                        elem3.Add(range);

                        range.SetAttributeValue("lower", ((ISubrangeType)type).LowerBorder.ToString());
                        range.SetAttributeValue("upper", ((ISubrangeType)type).UpperBorder.ToString());

                        XElement baseType = new XElement(IecXchangeNamespaces.NS_DEFAULT + "BaseType");
                        elem3.Add(baseType);
                        
                        if (type is ISubrangeType2 type2 && type2.BaseType != null)
                        {
                            baseType.Add(new XElement(IecXchangeNamespaces.NS_DEFAULT + type2.BaseType.ToString(), string.Empty));
                        }
                        else
                        {
                            baseType.Add(new XElement(IecXchangeNamespaces.NS_DEFAULT + "DINT", string.Empty));
                        }

                        break;
                    }
                // Plain pointers cannot be represented. Only a warning is reported, and the
                // element is left empty.
                case TypeClass.POINTER:
                    {
                        reporter.ReportWarning(nProjectHandle, objectGuid, string.Format(Resources.ExportWarning_InvalidDataType, "Pointer", $"POINTER TO {((IPointerType)type).Base}"));
                        break;
                    }
                // The referenced type is written recursively into ReferenceTo.
                case TypeClass.REFERENCE:
                    {
                        XElement elem3 = new XElement(IecXchangeNamespaces.NS_DEFAULT + "ReferenceTo");
                        elemTemp.Add(elem3);

                        ExportPPXDataType(elem3, "TypeName", ((IReferenceType)type).Base, new Dictionary<string, string>(), nProjectHandle, objectGuid, reporter);
                        break;
                    }
                default:
                    {
                        // The system ANY type takes its text from the anytypeclass attribute, so
                        // that key must be in dictAttributes. Other derived types, and classes not
                        // listed above, are written as the type's text.
                        if (type.Class == TypeClass.DERIVED && type.ToString() == "__SYSTEM.AnyType")
                        {
                            elemTemp.Value = dictAttributes["anytypeclass"];
                        }
                        else
                        {
                            elemTemp.Add(new XText(type.ToString()));
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Writes an initial-value expression as an ArrayValue, StructValue or SimpleValue,
        /// recursing into nested values. With a null or empty stElementName the value is added
        /// directly to elem.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        protected static void ExportPPXValue(XElement elem, string stElementName, IExpression expression)
        {
            XElement elemTemp = elem;
            if (!string.IsNullOrEmpty(stElementName))
            {
                XElement elem2 = new XElement(IecXchangeNamespaces.NS_DEFAULT + stElementName);
                elem.Add(elem2);
                elemTemp = elem2; // elem2 will be filled with the correct data below.
            }

            // Handle Array Initializations
            if (expression is IArrayInitialization ai)
            {
                XElement valueArray = new XElement(IecXchangeNamespaces.NS_DEFAULT + "ArrayValue");
                elemTemp.Add(valueArray);

                foreach (IExpression initValue in ai.InitValues)
                {
                    // A repeated initializer such as 3(0) becomes one Value with repetitionValue 3
                    // wrapping the repeated value, while ordinary entries get their own Value
                    // wrapper. [3(0), 5] therefore gives two Value elements.
                    if (initValue is IMultipleIndexInitialization mii)
                    {
                        XElement repValue = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Value", new XAttribute("repetitionValue", mii.Number.ToString()));
                        valueArray.Add(repValue);

                        // A null element name makes the nested value go straight into the
                        // repetition wrapper.
                        ExportPPXValue(repValue, null, mii.Value);
                    }
                    else
                    {
                        ExportPPXValue(valueArray, "Value", initValue);
                    }
                }
            }
            // Handle Struct Initializations
            else if (expression is IStructureInitialization si)
            {
                XElement valueStruct = new XElement(IecXchangeNamespaces.NS_DEFAULT + "StructValue");
                elemTemp.Add(valueStruct);

                foreach (IAssignmentExpression ae in si.CompoInits)
                {
                    // Each component assignment becomes a Value named by its left side. (a := 1)
                    // gives member "a" holding SimpleValue 1.
                    XElement value = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Value", new XAttribute("member", ae.LValue.ToString()));
                    valueStruct.Add(value);

                    ExportPPXValue(value, null, ae.RValue);
                }
            }
            // Handle SimpleValue
            else
            {
                // Any other expression is written as its text, after the quote stripping below.
                string string_value = expression.ToString();
                // One leading and one trailing quote are removed, both as the entity "&quot;" (6
                // characters) and as a plain '"'. For example "abc" becomes abc. Single quotes
                // stay.
                if (string_value.StartsWith("&quot;"))
                {
                    string_value = string_value.Substring(6);
                }
                if (string_value.EndsWith("&quot;"))
                {
                    string_value = string_value.Substring(0, (string_value.Length - 6));
                }
                if (string_value.StartsWith("\""))
                {
                    string_value = string_value.Substring(1);
                }
                if (string_value.EndsWith("\""))
                {
                    string_value = string_value.Substring(0, (string_value.Length - 1));
                }
                elemTemp.Add(new XElement(IecXchangeNamespaces.NS_DEFAULT + "SimpleValue",
                    new XAttribute("value", string_value)));
            }
        }

        /// <summary>
        /// Documentation is attached as an XML comment, not as an element. Null or empty text adds
        /// nothing.
        /// </summary>
        protected static void ExportDocumentation(XElement elem, string stDocumentation)
        {
            if (!string.IsNullOrEmpty(stDocumentation))
            {
                XComment docuComment = new XComment(stDocumentation);
                elem.Add(docuComment);
            }
        }

        /// <summary>
        /// Writes an Interface element for a POU-like signature. Variables are filtered first, then
        /// grouped into runs of consecutive variables with equal VarListAttributes. Inputs a and b,
        /// a local c, and another input d give three runs. The function result type is written
        /// first, then each run through ExportVarList.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        [SuppressMessage("Major Code Smell", "S107:Methods should not have too many parameters", Justification = "<Pending>")]
        protected static void ExportInterface(XElement elem, int nProjectHandle, Guid objectGuid, IVarDeclObject varDeclObject, ISignature signature, string stName, IIecXchangeExportSettings settings, IIecXchangeReporter reporter, bool writeAccessModifier = true)
        {
            List<KeyValuePair<VarListAttributes, List<IVariable>>> varLists = new List<KeyValuePair<VarListAttributes, List<IVariable>>>();
            IType resultType = null;

            foreach (IVariable variable in signature.All)
            {
                // Names containing a double underscore are skipped.
                if (variable.OrgName.Contains("__"))
                {
                    continue;
                }

                // For functions, and invalid signatures, the variable named like the function
                // (compared ignoring case) is the return value. With the Result flag it supplies
                // the result type; without it, it is still left out.
                if ((signature.POUType == Operator.FUNC || signature.POUType == Operator.INVALID_SIGNATURE) && variable.GetFlag(VarFlag.Result) && string.Equals(variable.Name, stName, StringComparison.OrdinalIgnoreCase))
                {
                    resultType = variable.Type;
                    continue;
                }
                else if ((signature.POUType == Operator.FUNC || signature.POUType == Operator.INVALID_SIGNATURE) && string.Equals(variable.Name, stName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Property backing variables, SFC variables and property accessors are not part of
                // the exported interface.
                if (variable.HasAttribute("property") || variable.HasAttribute("sfc-variable") || variable.HasFlag(VarFlag.PROPERTY_ACCESSOR))
                {
                    continue;
                }

                // Variables whose VarListAttributes are equal share one list.
                VarListAttributes attrs = new VarListAttributes(variable);

                List<IVariable> set;
                // Only the last group is compared. A variable matching an earlier, non-adjacent
                // group starts a new group, so declaration order is kept.
                if (varLists.Count > 0)
                {
                    if (varLists.Last().Key.Equals(attrs))
                    {
                        set = varLists.Last().Value;
                    }
                    else
                    {
                        set = new List<IVariable>();
                        varLists.Add(new KeyValuePair<VarListAttributes, List<IVariable>>(attrs, set));
                    }
                }
                else
                {
                    set = new List<IVariable>();
                    varLists.Add(new KeyValuePair<VarListAttributes, List<IVariable>>(attrs, set));
                }

                set.Add(variable);
            }

            // The Interface element holds the result type and all variable lists.
            XElement interfaceElement = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Interface");
            elem.Add(interfaceElement);
            if (resultType != null)
            {
                // The result type is written with an empty attribute dictionary, so
                // variable-length and ANY-type handling never applies to it.
                ExportPPXDataType(interfaceElement, "ResultType", resultType,
                                                    new Dictionary<string, string>(), nProjectHandle, objectGuid,
                                                    reporter);
            }

            foreach (KeyValuePair<VarListAttributes, List<IVariable>> varList in varLists)
            {
                // The list name is null, so ExportVarList sets no list attributes and adds each
                // variable directly under the Interface element. The null signature also means no
                // globalId is written.
                ExportVarList(interfaceElement, varList.Key, null, varList.Value,
                              null, nProjectHandle, objectGuid, varDeclObject, settings, reporter);
            }
        }

        /// <summary>
        /// Shorter form for callers that have no scopes, signature, children, build property or
        /// leading children. All of these are passed as null.
        /// </summary>
        [SuppressMessage("Major Code Smell", "S107:Methods should not have too many parameters", Justification = "<Pending>")]
        public static void ExportVarList(XElement elem, VarListAttributes attrs, string stVarListName, IList<IVariable> varList, string stDocumentation, int nProjectHandle, Guid objGuid, IVarDeclObject varDeclObject, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            ExportVarList(elem, null, attrs, stVarListName, varList, stDocumentation, nProjectHandle, objGuid, null, null, null, varDeclObject, settings, reporter);
        }

        /// <summary>
        /// Writes one variable list. The list name decides which XML features apply and which
        /// element receives the variables: a new element, a reused GlobalVars sibling, or elem
        /// itself when no name is given. Each variable is then written with its name, list
        /// position, type, initial value, address and comment.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Keep everything closely related in one place")]
        [SuppressMessage("Major Code Smell", "S107:Methods should not have too many parameters", Justification = "<Pending>")]
        public static void ExportVarList(XElement elem, LDictionary<VarListAttributes, LList<IVariable>> allScopes, VarListAttributes attrs, string stVarListName, IList<IVariable> varList, string stDocumentation, int nProjectHandle, Guid objectGuid, ISignature signature, IIecXchangeExportObject[] children, IBuildProperty buildProperty, IVarDeclObject varDeclObject, IIecXchangeExportSettings settings, IIecXchangeReporter reporter, XObject[] xoLeadingChildren = null)
        {
            // Each flag checks whether the list name appears between asterisks in a fixed set.
            // "Vars" matches "*Vars*", but "InputVars" does not turn on the access specifier. A
            // null or empty name becomes "**" and clears every flag.
            bool bUseVarListForPOU = "*ExternalVars*TempVars*GlobalVars*Vars*".Contains("*" + stVarListName + "*");
            bool bUseClobalVarAttributes = "*InputVars*OutputVars*GlobalVars*Vars*".Contains("*" + stVarListName + "*");
            bool bUsePersitentAttribute = "*InputVars*OutputVars*GlobalVars*Vars*".Contains("*" + stVarListName + "*");
            bool bUseOrderWithinParamSet = "*InputVars*OutputVars*InoutVars*".Contains("*" + stVarListName + "*");
            bool bUseAccessSpecifier = "*Vars*".Contains("*" + stVarListName + "*");
            // Addresses go only into Vars and ConfigVars lists. AccessVars switch to instance
            // paths, and ConfigVars to project paths.
            bool bUseAddress = "*Vars*ConfigVars*".Contains("*" + stVarListName + "*");
            bool bUseInstancePath = "*AccessVars*".Contains("*" + stVarListName + "*");
            bool bUseProjectPath = "*ConfigVars*".Contains("*" + stVarListName + "*");

            XElement elementVarList = elem;
            string instancePathPrefix = string.Empty;
            if (!string.IsNullOrEmpty(stVarListName))
            {
                // GlobalVars needs a non-null signature. Its name prefixes every variable, so GVL
                // G with variable x gives the name G.x, and an existing sibling list with a
                // matching flag may be reused.
                if (stVarListName == "GlobalVars")
                {
                    Dictionary<string, string> dictAttrs = new Dictionary<string, string>();
                    foreach (string stVarListAttr in signature.Attributes)
                    {
                        dictAttrs.Add(stVarListAttr, signature.GetAttributeValue(stVarListAttr));
                    }

                    instancePathPrefix = signature.OrgName + ".";
                    elementVarList = TryGetExistingVarList(elem, attrs);
                    if(elementVarList == null)
                    {
                        elementVarList = new XElement(IecXchangeNamespaces.NS_DEFAULT + stVarListName);
                    }

                    // A task-local GVL is marked only by an XML comment that holds the attribute's
                    // value.
                    string sTaskLocalGVL = signature.GetAttributeValue("task_local_gvl");
                    if(sTaskLocalGVL != null)
                    {
                        elementVarList.Add(new XComment("TaskLocalGVL: '" + sTaskLocalGVL + "'"));
                    }
                }
                else
                {
                    // Every other named list always gets a fresh element.
                    elementVarList = new XElement(IecXchangeNamespaces.NS_DEFAULT + stVarListName);
                }
            }

            // Only a new list element that has no parent yet is added to elem.
            if (elementVarList != elem && elementVarList.Parent == null)
            {
                // A reused GlobalVars element stays where it is, and elem is never added to
                // itself.
                elem.Add(elementVarList);
            }

            // Any non-empty scope on a plain Vars list is written as private.
            if (bUseAccessSpecifier && !string.IsNullOrEmpty(attrs.Scope))
            {
                elementVarList.SetAttributeValue("accessSpecifier", "private");
            }

            // Constant applies to external, temp, global and plain lists. Retain applies to input,
            // output, global and plain lists, and the persistent flag is written as
            // non_retain="true" on those same lists.
            if (bUseVarListForPOU && attrs.Constant)
            {
                elementVarList.SetAttributeValue("constant", "true");
            }

            if (bUseClobalVarAttributes && attrs.Retain)
            {
                elementVarList.SetAttributeValue("retain", "true");
            }

            if (bUsePersitentAttribute && attrs.Persistent)
            {
                elementVarList.SetAttributeValue("non_retain", "true");
            }

            // Leading children are added before any variable in the list.
            if (xoLeadingChildren != null)
            {
                foreach (XObject xo in xoLeadingChildren)
                {
                    elementVarList.Add(xo);
                }
            }

            // globalId is the device/application/GVL path from GetPathDeviceApplicationObject. It
            // is written only when a signature and a GUID are both present and the path is not
            // empty.
            if (signature != null && objectGuid != Guid.Empty)
            {
                string globalId = GetPathDeviceApplicationObject(nProjectHandle, objectGuid);
                if (!string.IsNullOrEmpty(globalId))
                {
                    elementVarList.SetAttributeValue("globalId", globalId);
                }
            }

            // Counts only the variables actually written, starting from 0, in input, output and
            // in-out lists.
            int nOrderWithinParamSet = 0;
            foreach (IVariable variable in varList)
            {
                if (variable.OrgName.Contains("__"))
                {
                    continue;
                }

                if (variable.HasAttribute("property"))
                {
                    continue;
                }

                // Pointers are reported and skipped unless they stand for a variable-length array,
                // which ExportPPXDataType writes as an array.
                if (variable.Type.Class == TypeClass.POINTER &&
                    !variable.HasAttribute("variable_length_array"))
                {
                    reporter.ReportWarning(nProjectHandle, objectGuid,
                                           string.Format(Resources.ExportWarning_NotSupportedByNorm, "Pointers",
                                                         variable.OrgName));
                    continue;
                }

                // The element is AccessVariable for AccessVars, ConfigVariable for ConfigVars, and
                // Variable otherwise. Access and config variables carry their name in
                // instancePathAndName.
                string variableString = "Variable";
                variableString = bUseInstancePath ? "AccessVariable" : variableString;
                variableString = bUseProjectPath ? "ConfigVariable" : variableString;

                XElement xeVariable = new XElement(IecXchangeNamespaces.NS_DEFAULT + variableString);
                if (bUseInstancePath || bUseProjectPath)
                {
                    xeVariable.SetAttributeValue("instancePathAndName", instancePathPrefix + variable.OrgName);
                }
                else
                {
                    xeVariable.SetAttributeValue("name", instancePathPrefix + variable.OrgName);
                }

                elementVarList.Add(xeVariable);

                if (bUseOrderWithinParamSet)
                {
                    xeVariable.SetAttributeValue("orderWithinParamSet", nOrderWithinParamSet.ToString());
                    nOrderWithinParamSet += 1;
                }

                XElement xeType = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Type");
                xeVariable.Add(xeType);
                ExportPPXDataType(xeType, "TypeName", variable.Type,
                                  GetAttributesDict(variable), nProjectHandle, objectGuid, reporter);

                // For text declarations, the source from the variable's start to the end of its
                // initializer is scanned for a REF= token, which only raises a warning; the
                // initial value is exported either way. The scan is skipped when either offset is
                // not above 0, or when the initializer reaches the document's end.
                if (variable.Initial != null && varDeclObject is ITextVarDeclObject)
                {
                    int nOffset = Helper.GetPositionInDocument((varDeclObject as ITextVarDeclObject).TextDocument, variable.SourcePosition, out int _);
                    int nInitialOffset = Helper.GetPositionInDocument((varDeclObject as ITextVarDeclObject).TextDocument, variable.Initial.Position, out int nInitialLength);
                    if(nOffset > 0 
                    && nInitialOffset > 0 && nInitialOffset + nInitialLength < (varDeclObject as ITextVarDeclObject).TextDocument.Length)
                    {
                        // The length is the initializer's end minus the variable's offset. Offsets
                        // 100 and 120 with an initializer of length 5 give 25 characters.
                        string line = (varDeclObject as ITextVarDeclObject).TextDocument.GetText(nOffset, (nInitialOffset + nInitialLength) - nOffset);
                        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(line, false, false, false, false);
                        IToken token;
                        TokenType tokenType;
                        // Tokens are read until END. Only identifier tokens whose text is exactly
                        // REF= count.
                        while (TokenType.END != (tokenType = scanner.GetNext(out token)))
                        {
                            if (TokenType.IDENTIFIER == tokenType && scanner.GetTokenText(token) == "REF=")
                            {
                                reporter.ReportWarning(nProjectHandle, objectGuid,
                                                       string.Format(Resources.ExportWarning_AssignmentNotSupported,
                                                                     "REF=", variable.Name));
                                // One warning per variable is enough, so the scan stops at the
                                // first hit.
                                break;
                            }
                        }
                    }

                    ExportPPXValue(xeVariable, "InitialValue", variable.Initial);
                }
                else
                {
                    // Non-text declaration objects export the initial value without the scan.
                    // Between the two branches, every non-null initial value is exported.
                    if (variable.Initial != null && !(varDeclObject is ITextVarDeclObject))
                    {
                        ExportPPXValue(xeVariable, "InitialValue", variable.Initial);
                    }
                }

                // An incomplete address gets notYetFixed, except in config lists, and keeps only
                // its location. A complete address also gets its components joined by dots (1 and
                // 2 give "1.2") and its size.
                if (bUseAddress && variable.Address != null)
                {
                    XElement xeAddress = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Address");
                    xeVariable.Add(xeAddress);
                    if (!bUseProjectPath && variable.Address.Incomplete)
                    {
                        xeAddress.SetAttributeValue("notYetFixed", "true");
                    }

                    if (!string.IsNullOrEmpty(variable.Address.Location.ToString()))
                    {
                        // Export locations "%N" and "%O" as "%M" and "%Q".
                        string locationChar = variable.Address.Location.ToString().Substring(0, 1);
                        locationChar = locationChar == "N" ? "M" : locationChar;
                        locationChar = locationChar == "O" ? "Q" : locationChar;
                        xeAddress.SetAttributeValue("location", locationChar);
                        if (!variable.Address.Incomplete)
                        {
                            xeAddress.SetAttributeValue("address", string.Join(".", variable.Address.Components));
                        }
                    }

                    if(!string.IsNullOrEmpty(variable.Address.Size.ToString()) 
                        && !variable.Address.Incomplete)
                    {
                        xeAddress.SetAttributeValue("size", variable.Address.Size.ToString());
                    }
                }

                // The variable's comment is placed inside its Type element.
                if (!string.IsNullOrEmpty(variable.Comment))
                {
                    ExportDocumentation(xeType, variable.Comment);
                }
            }

            // List documentation is added after all variables.
            ExportDocumentation(elementVarList, stDocumentation);
        }

        /// <summary>
        /// Builds a dotted path by walking parent GUIDs. A device ends the walk with "Name.", an
        /// application adds "Name.", PLC logic adds nothing, and a GVL adds its name without a dot.
        /// For GVL G under application App under PLC logic under device Dev, the result is
        /// "Dev.App.G". An empty GUID, a missing stub or any other object type adds an empty string
        /// and stops the walk.
        /// </summary>
        private static string GetPathDeviceApplicationObject(int nProjectHandle, Guid objectGuid)
        {
            if (objectGuid == Guid.Empty)
            {
                return string.Empty;
            }

            IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            if (metaObject == null)
            {
                return string.Empty;
            }

            var parentguid = metaObject.ParentObjectGuid;
            var t = metaObject.ObjectType;

            if (typeof(IGVLObject).IsAssignableFrom(t))
            {
                return GetPathDeviceApplicationObject(nProjectHandle, parentguid) + metaObject.Name;
            }
            else if (typeof(IApplicationObject).IsAssignableFrom(t))
            {
                return GetPathDeviceApplicationObject(nProjectHandle, parentguid) + metaObject.Name + ".";
            }
            else if (typeof(IPlcLogicObject).IsAssignableFrom(t))
            {
                return GetPathDeviceApplicationObject(nProjectHandle, parentguid);
            }
            else if (typeof(IDeviceObject).IsAssignableFrom(t))
            {
                return metaObject.Name + ".";
            }
            return string.Empty;
        }

        /// <summary>
        /// Looks among the GlobalVars children of elem's parent for one whose constant, retain or
        /// non_retain attribute is "true" while attrs has the same flag, and returns the first
        /// match. With no parent, or when attrs has none of the three flags, it returns null and
        /// the caller creates a new list.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Keep everything closely related in one place")]
        private static XElement TryGetExistingVarList(XElement elem, VarListAttributes attrs)
        {
            if (elem?.Parent == null)
            {
                return null;
            }

            IEnumerable<XElement> elementsGvl = elem.Parent.Elements("GlobalVars");
            foreach (XElement gvl in elementsGvl)
            {
                foreach (XAttribute attr in gvl.Attributes())
                {
                    if (attrs.Constant && attr.Name == "constant" && attr.Value == "true")
                    {
                        return gvl;
                    }

                    if (attrs.Retain && attr.Name == "retain" && attr.Value == "true")
                    {
                        return gvl;
                    }

                    if (attrs.Persistent && attr.Name == "non_retain" && attr.Value == "true")
                    {
                        return gvl;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Writes inputs, in-outs and outputs, in that order, into one Parameters element created
        /// for the first non-empty group. When all three are empty nothing is added. Each group
        /// takes its list attributes from its first variable, and the outputs come from the caller
        /// rather than from the signature.
        /// </summary>
        protected static void ExportParameters(XElement elem, int nProjectHandle, Guid objectGuid, IIecXchangeExportSettings settings, IIecXchangeReporter reporter, ISignature sign, IVariable[] outputVars)
        {
            XElement parameters = null;

            if (sign.Inputs != null && sign.Inputs.Length != 0)
            {
                parameters = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Parameters");
                elem.Add(parameters);
                // No declaration object is passed, so initial values are exported without the REF=
                // scan.
                ExportVarList(parameters, new VarListAttributes(sign.Inputs[0]), "InputVars", sign.Inputs, "", nProjectHandle, objectGuid, null, settings, reporter);
            }

            if (sign.InOuts != null && sign.InOuts.Length != 0)
            {
                if (parameters == null)
                {
                    parameters = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Parameters");
                    elem.Add(parameters);
                }

                ExportVarList(parameters, new VarListAttributes(sign.InOuts[0]), "InoutVars", sign.InOuts, "", nProjectHandle, objectGuid, null, settings, reporter);
            }

            if (outputVars != null && outputVars.Length != 0)
            {
                if (parameters == null)
                {
                    parameters = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Parameters");
                    elem.Add(parameters);
                }

                ExportVarList(parameters, new VarListAttributes(outputVars[0]), "OutputVars", outputVars, "", nProjectHandle, objectGuid, null, settings, reporter);
            }
        }

        /// <summary>
        /// Simpler per-variable writer. It does not filter internal, property or pointer variables.
        /// The address is written as text in an attribute, the type as the text of a child named
        /// Type, and the initial value under initialValue.
        /// </summary>
        protected static void ExportVariables(XElement elem, int nProjectHandle, Guid objectGuid, IList<IVariable> varList, IIecXchangeReporter reporter)
        {
            foreach (IVariable variable in varList)
            {
                XElement xeVariable = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Variable",
                    new XAttribute("name", variable.OrgName));
                elem.Add(xeVariable);

                if (variable.Address != null)
                {
                    xeVariable.SetAttributeValue("address", variable.Address.ToString());
                }
                ExportPPXDataType(xeVariable, "Type", variable.Type,
                                  GetAttributesDict(variable), nProjectHandle, objectGuid, reporter);

                if (variable.Initial != null)
                {
                    ExportPPXValue(xeVariable, "initialValue", variable.Initial);
                }

                // Attributes are written after the type and initial value, and the comment comes
                // last.
                ExportAttributes(xeVariable, variable);

                if (!string.IsNullOrEmpty(variable.Comment))
                {
                    ExportDocumentation(xeVariable, variable.Comment);
                }
            }
        }

        /// <summary>
        /// Exports every marked descendant at any depth, not only direct children, whose Type
        /// equals the given type, in Descendents order. The wrapper named stElementName is created
        /// at the first match only, so no empty wrapper appears. With an empty name, matches are
        /// exported directly into elem.
        /// </summary>
        protected void ExportDescendents(XElement elem, string stElementName, IecXchangeObjectType type, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            if (Descendents == null)
            {
                return;
            }

            XElement elementNode = null;
            if (string.IsNullOrEmpty(stElementName))
            {
                elementNode = elem;
            }

            foreach (AbstractIecXchangeExportObject childExportObject in Descendents.OfType<AbstractIecXchangeExportObject>())
            {
                if (childExportObject.Type == type && childExportObject.MarkedForExport)
                {
                    if (elementNode == null)
                    {
                        elementNode = new XElement(IecXchangeNamespaces.NS_DEFAULT + stElementName);
                        elem.Add(elementNode);
                    }

                    childExportObject.Export(elementNode, settings, reporter);
                }
            }
        }

        /// <summary>
        /// Adds BodyContent and hands it to the first registered body exporter that accepts this
        /// object. If none accepts, none is registered, or the chosen one returns false, a
        /// placeholder ST body is written and a warning is reported.
        /// </summary>
        protected static void ExportBody(XElement elem, int nProjectHandle, Guid objectGuid, IImplementationObject implObj, IIecXchangeReporter reporter)
        {
            XElement bodyContent = new XElement(IecXchangeNamespaces.NS_DEFAULT + "BodyContent");
            elem.Add(bodyContent);

            IIecXchangeBodyExporter bodyExporter = APEnvironment.BodyExporters?.FirstOrDefault(exp => exp.CanExportBody(nProjectHandle, objectGuid, implObj));

            // A null exporter gives a null result, which is not true, so it takes the same
            // fallback as an exporter that returned false.
            if (bodyExporter?.ExportBody(bodyContent, nProjectHandle, objectGuid, implObj, reporter) != true)
            {
                ExportEmptySTBody(bodyContent);
                reporter.ReportWarning(nProjectHandle, objectGuid, Resources.ExportWarning_ImplementationLanguageNotSupported);
            }
        }

        /// <summary>
        /// Sets xsi:type ST on elem and adds a fixed CDATA comment as the ST text.
        /// </summary>
        internal static void ExportEmptySTBody(XElement elem)
        {
            elem.SetAttributeValue(IecXchangeNamespaces.NS_XSI + "type", "ST");

            elem.Add(new XElement(IecXchangeNamespaces.NS_DEFAULT + "ST",
                new XCData("(* An implementation does not exist for this POU or there is no BodyExporter for this type of export yet. *)")));
        }
        
        /// <summary>
        /// Uses the local exclusion flag when the property implements IBuildProperty3, and the
        /// general flag otherwise.
        /// </summary>
        protected static bool IsExcludedFromBuildLocal(IBuildProperty buip)
        {
            if (buip is IBuildProperty3 buildProp3)
            {
                return buildProp3.ExcludeFromBuildLocal;
            }
            return buip.ExcludeFromBuild;
        }

        /// <summary>
        /// Decided by the language model manager from the object's project handle and GUID.
        /// </summary>
        protected static bool IsExcludedFromBuild(IMetaObject metaObject)
        {
            return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }

        /// <summary>
        /// Writes BuildProperties with one "true" element for each set flag, plus the compiler
        /// defines text. The early return applies only to an IBuildProperty2 with no flag set and
        /// no defines; a property that is not IBuildProperty2 always gets the BuildProperties
        /// element.
        /// </summary>
        protected static void ExportBuildProperty(XElement elem, IBuildProperty buip)
        {
            if (buip == null)
            {
                return;
            }

            if (!IsExcludedFromBuildLocal(buip) && !buip.External && !buip.EnableSystemCall &&
                (buip is IBuildProperty2 buildProp2
                 && !buildProp2.LinkAlways && string.IsNullOrEmpty(buip.CompilerDefines)))
            {
                return;
            }

            XElement buildProperties = new XElement(IecXchangeNamespaces.NS_DEFAULT + "BuildProperties");
            elem.Add(buildProperties);

            if (IsExcludedFromBuildLocal(buip))
            {
                XElement excludeFromBuild = new XElement(IecXchangeNamespaces.NS_DEFAULT + "ExcludeFromBuild");
                buildProperties.Add(excludeFromBuild);
                excludeFromBuild.Value = "true";
            }

            if (buip.External)
            {
                XElement externalImplementation = new XElement(IecXchangeNamespaces.NS_DEFAULT + "ExternalImplementation");
                buildProperties.Add(externalImplementation);
                externalImplementation.Value = "true";
            }

            if (buip.EnableSystemCall)
            {
                XElement enableSystemCall = new XElement(IecXchangeNamespaces.NS_DEFAULT + "EnableSystemCall");
                buildProperties.Add(enableSystemCall);
                enableSystemCall.Value = "true";
            }

            if (buip is IBuildProperty2 buip2 && buip2.LinkAlways)
            {
                XElement linkAlways = new XElement(IecXchangeNamespaces.NS_DEFAULT + "LinkAlways");
                buildProperties.Add(linkAlways);
                linkAlways.Value = "true";
            }

            if (!string.IsNullOrEmpty(buip.CompilerDefines))
            {
                XElement compilerDefines = new XElement(IecXchangeNamespaces.NS_DEFAULT + "CompilerDefines");
                buildProperties.Add(compilerDefines);
                compilerDefines.Value = buip.CompilerDefines;
            }
        }

        /// <summary>
        /// Copies the variable's attributes into a dictionary, created only when there is at least
        /// one, and passes it on. A null variable or attribute list passes null.
        /// </summary>
        protected static void ExportAttributes(XElement elem, IVariable variable)
        {
            LDictionary<string, string> dictAttributes = null;

            if (variable != null && variable.Attributes != null)
            {
                foreach (string stAttribute in variable.Attributes)
                {
                    if (dictAttributes == null)
                    {
                        dictAttributes = new LDictionary<string, string>();
                    }
                    dictAttributes[stAttribute] = variable.GetAttributeValue(stAttribute);
                }
            }
            ExportAttributes(elem, dictAttributes);
        }

        /// <summary>
        /// Same collection as the IVariable overload, taken from the signature's attributes.
        /// </summary>
        internal static void ExportAttributes(XElement elem, ISignature signature)
        {
            LDictionary<string, string> dictAttributes = null;

            if (signature != null && signature.Attributes != null)
            {
                foreach (string stAttribute in signature.Attributes)
                {
                    if (dictAttributes == null)
                    {
                        dictAttributes = new LDictionary<string, string>();
                    }
                    dictAttributes[stAttribute] = signature.GetAttributeValue(stAttribute);
                }
            }
            ExportAttributes(elem, dictAttributes);
        }

        private static void ExportAttributes(XElement elem, IDictionary<string, string> attributes)
        {
            if (attributes == null)
            {
                return;
            }

            attributes.Remove(CompileAttributes.ATTRIBUTE_DOCUCOMMENT);
            attributes.Remove(CompileAttributes.ATTRIBUTE_COMMENT);
            attributes.Remove(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG);
            attributes.Remove(CompileAttributes.ATTRIBUTE_POU_FLAG); 
            attributes.Remove(CompileAttributes.ATTRIBUTE_PROPERTY);
            attributes.Remove(CompileAttributes.ATTRIBUTE_IGNORE_DUPLICATE);
            attributes.Remove(CompileAttributes.ATTRIBUTE_IMPLICIT_CODE);
            attributes.Remove(CompileAttributes.ATTRIBUTE_LINK_ID);
            attributes.Remove("Checksum_Type");
            attributes.Remove("checksum_override");
            attributes.Remove("authentification");
            attributes.Remove("vfinitonly");
            attributes.Remove("dummy");
            attributes.Remove("checksumoninit_override");
        }

        /// <summary>
        /// Collects attributes the same way and hands them to the writing overload below. A later
        /// value overwrites an earlier one under the same name.
        /// </summary>
        internal static void ExportAttributesNoAddData(XElement elem, IVariable variable)
        {
            LDictionary<string, string> dictAttributes = null;

            if (variable != null && variable.Attributes != null)
            {
                foreach (string stAttribute in variable.Attributes)
                {
                    if (dictAttributes == null)
                    {
                        dictAttributes = new LDictionary<string, string>();
                    }
                    dictAttributes[stAttribute] = variable.GetAttributeValue(stAttribute);
                }
            }
            ExportAttributesNoAddData(elem, dictAttributes);
        }

        internal static void ExportAttributesNoAddData(XElement elem, ISignature signature)
        {
            LDictionary<string, string> dictAttributes = null;

            if (signature != null && signature.Attributes != null)
            {
                foreach (string stAttribute in signature.Attributes)
                {
                    if (dictAttributes == null)
                    {
                        dictAttributes = new LDictionary<string, string>();
                    }
                    dictAttributes[stAttribute] = signature.GetAttributeValue(stAttribute);
                }
            }
            ExportAttributesNoAddData(elem, dictAttributes);
        }

        /// <summary>
        /// Removes compiler-internal attributes (comments, flags, property, set/get markers and
        /// others), then writes each remaining one as an Attribute element. The value attribute is
        /// left out when the value is null. {monitoring: call} gives Attribute name="monitoring"
        /// value="call". When nothing remains, no Attributes element is added.
        /// </summary>
        private static void ExportAttributesNoAddData(XElement elem, IDictionary<string, string> attributes)
        {
            if (attributes == null)
            {
                return;
            }

            attributes.Remove(CompileAttributes.ATTRIBUTE_DOCUCOMMENT);
            attributes.Remove(CompileAttributes.ATTRIBUTE_COMMENT);
            attributes.Remove(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG);
            attributes.Remove(CompileAttributes.ATTRIBUTE_POU_FLAG);
            attributes.Remove(CompileAttributes.ATTRIBUTE_PROPERTY);
            attributes.Remove(CompileAttributes.ATTRIBUTE_IGNORE_DUPLICATE);
            attributes.Remove(CompileAttributes.ATTRIBUTE_IMPLICIT_CODE);
            attributes.Remove(CompileAttributes.ATTRIBUTE_LINK_ID);
            attributes.Remove(CompileAttributes.ATTRIBUTE_MESSAGE_GUID);
            attributes.Remove(CompileAttributes.ATTRIBUTE_SET);
            attributes.Remove(CompileAttributes.ATTRIBUTE_GET);

            if (attributes.Count > 0)
            {
                XElement attributesElement = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Attributes");
                elem.Add(attributesElement);
                foreach (var attr in attributes)
                {
                    XElement attrElement =
                        new XElement(IecXchangeNamespaces.NS_DEFAULT + "Attribute",
                                     new XAttribute("name", attr.Key));
                    attributesElement.Add(attrElement);
                    if (attr.Value != null)
                    {
                        attrElement.SetAttributeValue("value", attr.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Asks each precompile context in turn and returns the first signature found for the GUID,
        /// or null. The lazy query stops at the first hit.
        /// </summary>
        protected static ISignature FindSignature(Guid objectGuid)
        {
            return APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, false).Select(pcc => pcc.GetSignature(objectGuid)).FirstOrDefault(sign => sign != null);
        }

        /// <summary>
        /// Empty GUID by default. Subclasses may override it.
        /// </summary>
        protected virtual Guid DuplicationModeProperty => Guid.Empty;

        /// <summary>
        /// Same parameters as the full ExportVarList, minus the documentation and leading-children
        /// arguments.
        /// </summary>
        [SuppressMessage("Major Code Smell", "S107:Methods should not have too many parameters", Justification = "<Pending>")]
        public delegate void AddDataCollector(
            XElement elem,
            LDictionary<VarListAttributes, LList<IVariable>> allScopes,
            VarListAttributes attrs,
            string stVarListName,
            IList<IVariable> varList,
            int nProjectHandle,
            Guid objectGuid,
            ISignature signature,
            IIecXchangeExportObject[] children,
            IBuildProperty buildProperty,
            IVarDeclObject varDeclObject,
            IIecXchangeExportSettings settings,
            IIecXchangeReporter reporter);

        protected static readonly Guid GUID_BUILDPROPERTY = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");

        protected static readonly Guid GUID_SIL2NONSAFEPRG_PROPERTY = new Guid("{659f0db8-8ca1-4ff8-b10b-78f7051a8139}");
        protected static readonly Guid GUID_SIL2EVLOBJECT_PROPERTY = new Guid("{0FC3AA33-C9BF-436A-B5E4-FCD0CCB10D58}");

        /// <summary>
        /// Copies attributes into a new dictionary with Add, so attribute names must be unique or
        /// Add throws. ExportPPXDataType reads variable_length_array and anytypeclass from this
        /// dictionary.
        /// </summary>
        protected static Dictionary<string, string> GetAttributesDict(IVariable variable)
        {
            Dictionary<string, string> dictAttributes = new Dictionary<string, string>();

            foreach (string stAttribute in variable.Attributes)
            {
                dictAttributes.Add(stAttribute, variable.GetAttributeValue(stAttribute));
            }

            return dictAttributes;
        }

        /// <summary>
        /// Signature counterpart, with the same uniqueness rule.
        /// </summary>
        protected static Dictionary<string, string> GetAttributesDict(ISignature signature)
        {
            Dictionary<string, string> dictAttributes = new Dictionary<string, string>();

            foreach (string stAttribute in signature.Attributes)
            {
                dictAttributes.Add(stAttribute, signature.GetAttributeValue(stAttribute));
            }

            return dictAttributes;
        }

        protected static bool HasVariables(IVariable[] vars)
        {
            return vars != null && vars.Length != 0;
        }

        /// <summary>
        /// Flattens folders recursively and keeps order: [A, Folder(B, Folder(C)), D] becomes [A,
        /// B, C, D]. Folders never appear in the result, and null input gives an empty sequence.
        /// The result is a chain of lazy Concat and Append calls, evaluated when it is enumerated.
        /// </summary>
        protected static IEnumerable<IIecXchangeExportObject> StripFolderFromChildren(IEnumerable<IIecXchangeExportObject> children)
        {
            IEnumerable<IIecXchangeExportObject> logicalizedChildren = new LList<IIecXchangeExportObject>();
            if(children == null)
            {
                return logicalizedChildren;
            }

            foreach (IIecXchangeExportObject child in children)
            {
                if (child.Type == IecXchangeObjectType.Folder) // If the Child is a Folder: Search the children of the folder for infinity childs
                {
                    IEnumerable<IIecXchangeExportObject> stripedChildren = StripFolderFromChildren(child.Children);
                    if (stripedChildren != null)
                    {
                        logicalizedChildren = logicalizedChildren.Concat(stripedChildren);
                    }

                }
                else
                {
                    logicalizedChildren = logicalizedChildren.Append(child);
                }
            }

            return logicalizedChildren;
        }

        /// <summary>
        /// ExportTTNode counterpart. Folders are recognised by PSNode.IsFolder, and nodes without a
        /// PSNode are dropped together with their subtrees.
        /// </summary>
        protected static IEnumerable<ExportTTNode> StripFolderFromChildren(IEnumerable<ExportTTNode> children)
        {
            IEnumerable<ExportTTNode> logicalizedChildren = new LList<ExportTTNode>();
            if (children == null)
            {
                return logicalizedChildren;
            }

            foreach (var child in children)
            {
                if (child.PSNode != null)
                {
                    if (child.PSNode.IsFolder)
                    {
                        IEnumerable<ExportTTNode> stripedChildren = StripFolderFromChildren(child.Children);
                        if (stripedChildren != null)
                        {
                            logicalizedChildren = logicalizedChildren.Concat(stripedChildren);
                        }
                    }
                    else
                    {
                        logicalizedChildren = logicalizedChildren.Append(child);
                    }
                }
            }

            return logicalizedChildren;
        }

        /// <summary>
        /// Returns the dotted path of the applications above appObj, without appObj itself. A
        /// top-level application gives an empty string, and one below a top-level "Main" gives
        /// "Main.". For IApplicationObject4 parents the application name is used instead of the
        /// object name.
        /// </summary>
        protected static string GetApplicationPath(IApplicationObject appObj)
        {
            if (appObj.ParentApplicationGuid == Guid.Empty)
            {
                return string.Empty;
            }

            IMetaObject moApp = APEnvironment.ObjectMgr.GetObjectToRead(appObj.MetaObject.ProjectHandle, appObj.ParentApplicationGuid);
            string stName = moApp.Name;
            string stPath = String.Empty;
            // An IApplicationObject4 parent is checked first so that its ApplicationName wins.
            // Other application objects keep the meta object's name.
            if (moApp.Object is IApplicationObject4 objApp2)
            {
                stName = objApp2.ApplicationName;
                stPath = GetApplicationPath(objApp2);
            }
            else if (moApp.Object is IApplicationObject objApp)
            {
                stPath = GetApplicationPath(objApp);
            }
            return stPath + stName + ".";
        }
    }
}
