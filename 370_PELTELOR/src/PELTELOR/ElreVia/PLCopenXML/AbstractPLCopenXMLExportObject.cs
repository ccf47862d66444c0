/*
 * Builds PLCopenXML export objects for project objects and writes their XML through a shared set
 * of helpers. CreateObject reads an object and picks a concrete exporter class from the interface
 * the object implements. CreateChildObjects calls CreateObject for every sub-object, so a tree of
 * exporters forms in which each child points back to its parent. Subclasses implement Export and
 * call the static helpers here to write data types, values, variable lists, interfaces, bodies and
 * documentation. Many helpers share a ref bool that records whether an addData element is already
 * open: the first writer opens it, and the method that owns the flag must close it exactly once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PLCopenXML.Properties;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Views;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.PLCopenXML
{
    /// <summary>
    /// Base for all exporters: it holds the object's identity and metadata and the export flag, and
    /// offers the static writing helpers used by every subclass.
    /// </summary>
    abstract class AbstractPLCopenXMLExportObject : IPLCopenXMLExportObject
    {
        /// <summary>
        /// Exporter that created this one through CreateChildObjects; CreateObject reads its Type
        /// to decide how property objects are exported.
        /// </summary>
        private IPLCopenXMLExportObject _parent;
        /// <summary>
        /// Constructor arguments kept as given; the public ProjectHandle and ObjectGuid properties
        /// read them from the metadata stub instead.
        /// </summary>
        private int _nProjectHandle;
        private Guid _objectGuid;
        /// <summary>
        /// Metadata stub fetched once in the constructor; Name, ProjectHandle, ObjectGuid and Icon
        /// are all read through it.
        /// </summary>
        private IMetaObjectStub _mos;
        /// <summary>
        /// Position among ordered sibling objects, or -1 when the object type does not implement
        /// IOrderedSubObjects.
        /// </summary>
        private int _nIndex = -1;
        /// <summary>
        /// Set from outside; ExportChildren and ExportChildrenEx export only the children where
        /// this is true.
        /// </summary>
        private bool _bMarkedForExport = false;
        /// <summary>
        /// Name of the first registered factory for the object type; stays null when no factory is
        /// registered.
        /// </summary>
        private string _stTypeDisplayName = null;

        /// <summary>
        /// Exporters for the sub-objects; may be null, since CreateChildObjects returns null when
        /// no sub-object is exportable, and ExportChildren treats null as no children.
        /// </summary>
        public abstract IPLCopenXMLExportObject[] Children { get; }
        public abstract PLCopenXMLObjectType Type { get; }
        public abstract bool RequiresParentObject { get; }

        /// <summary>
        /// Writes this object's XML. ExportChildren and ExportChildrenEx call it on each marked
        /// child of the requested type.
        /// </summary>
        abstract internal void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter);

        /// <summary>
        /// Resolves the metadata stub right away, so the object must exist in the project when the
        /// exporter is built.
        /// </summary>
        internal AbstractPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid)
        {
            _parent = parent;
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            // Index is taken only for types that keep an explicit order among their siblings; for
            // every other type it stays -1.
            if (typeof(IOrderedSubObjects).IsAssignableFrom(_mos.ObjectType))
                _nIndex = _mos.Index;
            else
                _nIndex = -1;

            // Only the first factory counts; with a null or empty result the display name stays
            // null.
            IObjectFactory[] factories = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(_mos.ObjectType);
            if (factories != null && factories.Length > 0)
                _stTypeDisplayName = factories[0].Name;
        }

        public IPLCopenXMLExportObject Parent
        {
            get { return _parent; }
        }

        public string TypeDisplayName
        {
            get { return _stTypeDisplayName; }
        }

        public string Name
        {
            get { return _mos.Name; }
        }

        public int Index
        {
            get { return _nIndex; }
        }

        public int ProjectHandle
        {
            get { return _mos.ProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _mos.ObjectGuid; }
        }

        public bool MarkedForExport
        {
            get { return _bMarkedForExport; }
            set { _bMarkedForExport = value; }
        }

        /// <summary>
        /// Picks the exporter class from the object's runtime type. The branches are tested in
        /// order and the first match wins, so an object that implements ICustomPLCopenXMLObject
        /// always gets the custom exporter even if it also implements another listed interface.
        /// Returns null for any type not listed, and also for hidden applications and for property
        /// objects whose parent is not of a matching type. The parent is dereferenced only in the
        /// property branches, so it must be non-null when the object is a property.
        /// </summary>
        internal static AbstractPLCopenXMLExportObject CreateObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid)
        {
            // The assert is active only in debug builds; in other builds a null here fails at the
            // first type test.
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
            System.Diagnostics.Debug.Assert(metaObject != null);

            if (metaObject.Object is ICustomPLCopenXMLObject)
            {
                return new CustomerSpecificPLCopenXMLExportObject(parent, nProjectHandle, objectGuid, (ICustomPLCopenXMLObject)metaObject.Object);
            }
            else if (metaObject.Object is IDUTObject)
            {
                // A signature already held by a precompile context is preferred, and parsing the
                // object's language model is the fallback. A data type whose signature carries the
                // union flag is exported as a union; every other data type, including one without
                // any signature, is exported as a plain data type.
                ISignature sig = FindSignature(objectGuid) ?? CreateSignature(metaObject);
                if (sig != null && sig.GetFlag(SignatureFlag.SignUnion))
                    return new UnionPLCopenXMLExportObject(parent, nProjectHandle, objectGuid, (IDUTObject)metaObject.Object);
                return new DataTypePLCopenXMLExportObject(parent, nProjectHandle, objectGuid, (IDUTObject)metaObject.Object);
            }
            else if (metaObject.Object is IPOUObject)
            {
                return new POUPLCopenXMLExportObject(parent, nProjectHandle, objectGuid, (IPOUObject)metaObject.Object);
            }
            else if (metaObject.Object is IActionObject)
            {
                return new ActionPLCopenXMLExportObject(parent, nProjectHandle, objectGuid, (IActionObject)metaObject.Object);
            }
            else if (metaObject.Object is ITransitionObject)
            {
                return new TransitionPLCopenXMLExportObject(parent, nProjectHandle, objectGuid, (ITransitionObject)metaObject.Object);
            }
            else if (metaObject.Object is IDeviceObject)
            {
                return new ConfigurationPLCopenXMLExportObject(parent, nProjectHandle, objectGuid, (IDeviceObject)metaObject.Object);
            }
            else if (metaObject.Object is IExplicitConnector)
            {
                return new ConfigurationPLCopenXMLExportObject(parent, nProjectHandle, objectGuid, (IExplicitConnector)metaObject.Object);
            }
            else if (metaObject.Object is IApplicationObject && !(metaObject.Object is IHiddenObject) && !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(metaObject.Object)))
            {
                return new ResourcePLCopenXMLExportObject(parent, nProjectHandle, objectGuid, (IApplicationObject)metaObject.Object);
            }
            else if (metaObject.Object is IGVLObject)
            {
                return new GlobalVarsPLCopenXMLExportObject(parent, nProjectHandle, objectGuid, (IGVLObject)metaObject.Object);
            }
            else if (metaObject.Object is ITaskObject)
            {
                return new TaskPLCopenXMLExportObject(parent, nProjectHandle, objectGuid, (ITaskObject)metaObject.Object);
            }
            else if (metaObject.Object is IPOUMethodObject)
            {
                return new POUMethodPLCopenXMLExportObject(parent, nProjectHandle, objectGuid, (IPOUMethodObject)metaObject.Object);
            }
            else if (metaObject.Object is IInterfaceMethodObject)
            {
                return new InterfaceMethodPLCopenXMLExportObject(parent, nProjectHandle, objectGuid,
                    (IInterfaceMethodObject)metaObject.Object);
            }
            else if (metaObject.Object is IPropertyObject && parent.Type == PLCopenXMLObjectType.POU)
            {
                return new POUPropertyPLCopenXMLExportObject(parent, nProjectHandle, objectGuid,
                    (IPropertyObject)metaObject.Object);
            }
            else if (metaObject.Object is IPropertyObject && parent.Type == PLCopenXMLObjectType.POUMethod)
            {
                return new POUPropertyPLCopenXMLExportObject(parent, nProjectHandle, objectGuid,
                    (IPropertyObject)metaObject.Object);
            }
            else if (metaObject.Object is IInterfacePropertyObject && parent.Type == PLCopenXMLObjectType.Interface)
            {
                return new InterfacePropertyPLCopenXMLExportObject(parent, nProjectHandle, objectGuid,
                    (IInterfacePropertyObject)metaObject.Object);
            }
            else if (metaObject.Object is IInterfaceObject)
            {
                return new InterfacePLCopenXMLExportObject(parent, nProjectHandle, objectGuid, (IInterfaceObject)metaObject.Object);
            }
            else if (metaObject.Object is ILibManObject)
            {
                return new LibrariesPLCopenXMLExportObject(parent, nProjectHandle, objectGuid, (ILibManObject)metaObject.Object);
            }
            else if (metaObject.Object is IProjectInfoObject)
            {
                return new ProjectInfoPLCopenXMLExportObject(parent, nProjectHandle, objectGuid, (IProjectInfoObject)metaObject.Object);
            }
            // Null means no exporter exists for this object; CreateChildObjects drops such
            // children.
            return null;
        }

        /// <summary>
        /// Creates one exporter for each sub-object of the given object, in the order the stub
        /// lists them, with this exporter as parent. Sub-objects that CreateObject rejects are
        /// skipped. Example: four sub-objects of which one is unsupported give a three-element
        /// array. When none is accepted the result is null, not an empty array, and callers of
        /// Children must allow for that.
        /// </summary>
        protected IPLCopenXMLExportObject[] CreateChildObjects(int nProjectHandle, Guid objectGuid)
        {
            // Allocated lazily, so the null result for zero exportable children needs no separate
            // check.
            LList<IPLCopenXMLExportObject> list = null;

            IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            foreach (Guid g in parentStub.SubObjectGuids)
            {
                // The stub's own project handle is passed on, so children resolve in the same
                // project as the stub.
                IPLCopenXMLExportObject child = AbstractPLCopenXMLExportObject.CreateObject(this, parentStub.ProjectHandle, g);
                if (child != null)
                {
                    if (list == null)
                        list = new LList<IPLCopenXMLExportObject>();
                    list.Add(child);
                }
            }

            if (list == null)
                return null;
            return list.ToArray();
        }

        /// <summary>
        /// The icon is fetched anew from the engine's frame on each read and is not cached.
        /// </summary>
        internal Icon Icon
        {
            get { return APEnvironment.Engine.Frame.GetIconForObject(_mos, false); }
        }

        /// <summary>
        /// Builds a signature by parsing the language-model XML that the object supplies. Only the
        /// first child of the language-model root is examined, because the break after the switch
        /// ends the loop. Returns null when the object provides no language model, when that first
        /// child has an unrecognized name or lacks a name attribute or interface child, when the
        /// parser is not an IParser3, or when any step throws.
        /// </summary>
        protected static ISignature CreateSignature(IMetaObject mo)
        {
            ISignature sig = null;
            if (mo.Object is ILanguageModelProvider)
            {
                string str = ((ILanguageModelProvider)mo.Object).GetLanguageModel();
                XmlDocument doc = new XmlDocument();
                try
                {
                    doc.LoadXml(str);
                    // If the root element is absent, the indexer yields null and the loop throws;
                    // the catch below turns that into a null result.
                    foreach (XmlNode child in doc["language-model"].ChildNodes)
                    {
                        switch (child.Name)
                        {
                            // POUs, methods, actions and data types all carry their declaration
                            // text in the interface child and are parsed the same way, as an
                            // interface.
                            case "pou":
                            case "method":
                            case "action":
                            case "data-type":
                                {
                                    XmlAttribute name = child.Attributes["name"];
                                    XmlNode interf = child["interface"];
                                    if (name == null || interf == null)
                                        return null;
                                    string strInterface = interf.InnerText;
                                    string strName = name.InnerText;
                                    // The interface text is scanned and parsed by the language
                                    // model manager; the boolean arguments are passed through as
                                    // they stand.
                                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(strInterface, true, false, true, false);
                                    IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
                                    if (parser is IParser3)
                                        sig = ((IParser3)parser).ParseInterface();
                                    break;
                                }
                            // A global variable list is parsed with its name, which the interface
                            // parse does not need.
                            case "global-interface":
                                {
                                    XmlAttribute name = child.Attributes["name"];
                                    XmlNode interf = child["interface"];
                                    if (name == null || interf == null)
                                        return null;
                                    string strInterface = interf.InnerText;
                                    string strName = name.InnerText;
                                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(strInterface, true, false, true, false);
                                    IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
                                    if (parser is IParser3)
                                        sig = ((IParser3)parser).ParseGlobalVarlist(strName);
                                    break;
                                }
                            default:
                                return null;
                        }
                        // Ends the loop after the first child, so any further children of the root
                        // are never read.
                        break;
                    }
                }
                catch { return null; }
            }
            return sig;
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high",
            Justification = "The whole method shouldn't be rebuilt just for a small change.")]
        protected static void ExportCustomerAddData(XmlWriter writer, ref bool bAddDataWritten, IObject obj, PLCopenXMLObjectType objectType, IPLCopenXMLExportReporter reporter)
        {
            if (!bAddDataWritten)
            {
                writer.WriteStartElement("addData");
                bAddDataWritten = true;
            }
            // All providers' results are gathered first and written together at the end.
            LList<IData> addData = new LList<IData>();

            foreach (IPLCopenXMLAddDataProviderCommon addDataProvider in APEnvironment.AddDataProviders)
            {
                IData[] myAddData = null;
                switch (objectType)
                {
                    case PLCopenXMLObjectType.PropertyAccessor:
                        myAddData = addDataProvider.GetAddDataAccessor((IPropertyAccessorObject)obj, reporter);
                        break;
                    case PLCopenXMLObjectType.Action:
                        myAddData = addDataProvider.GetAddDataAction((IActionObject)obj, reporter);
                        break;
                    // Only device objects give configuration data; other configuration objects,
                    // such as explicit connectors, contribute nothing here.
                    case PLCopenXMLObjectType.Configuration:
                        if (obj is IDeviceObject)
                            myAddData = addDataProvider.GetAddDataConfiguration((IDeviceObject)obj, reporter);
                        break;
                    case PLCopenXMLObjectType.DataType:
                        myAddData = addDataProvider.GetAddDataDataType((IDUTObject)obj, reporter);
                        break;
                    case PLCopenXMLObjectType.Interface:
                        myAddData = addDataProvider.GetAddDataInterface((IInterfaceObject)obj, reporter);
                        break;
                    case PLCopenXMLObjectType.Libraries:
                        myAddData = addDataProvider.GetAddDataLibraries((ILibManObject)obj, reporter);
                        break;
                    // Methods are routed by runtime type, so a POU method and an interface method
                    // reach different provider calls.
                    case PLCopenXMLObjectType.Method:
                        if (obj is IPOUMethodObject)
                            myAddData = addDataProvider.GetAddDataPOUMethod((IPOUMethodObject)obj, reporter);
                        else if (obj is IInterfaceMethodObject)
                            myAddData = addDataProvider.GetAddDataInterfaceMethod((IInterfaceMethodObject)obj, reporter);
                        break;
                    case PLCopenXMLObjectType.POU:
                        myAddData = addDataProvider.GetAddDataPOU((IPOUObject)obj, reporter);
                        break;
                    // The interface-property test comes first; an object that passes both tests is
                    // treated as an interface property.
                    case PLCopenXMLObjectType.Property:
                        if (obj is IInterfacePropertyObject)
                            myAddData = addDataProvider.GetAddDataInterfaceProperty((IInterfacePropertyObject)obj, reporter);
                        else if (obj is IPropertyObject)
                            myAddData = addDataProvider.GetAddDataProperty((IPropertyObject)obj, reporter);
                        break;
                    case PLCopenXMLObjectType.Resource:
                        myAddData = addDataProvider.GetAddDataResource((IApplicationObject)obj, reporter);
                        break;
                    case PLCopenXMLObjectType.Task:
                        myAddData = addDataProvider.GetAddDataTask((ITaskObject)obj, reporter);
                        break;
                    case PLCopenXMLObjectType.Transition:
                        myAddData = addDataProvider.GetAddDataTransition((ITransitionObject)obj, reporter);
                        break;
                    case PLCopenXMLObjectType.Union:
                        myAddData = addDataProvider.GetAddDataUnion((IDUTObject)obj, reporter);
                        break;
                }

                // A provider may return null to contribute nothing; this check keeps AddRange from
                // receiving null.
                if (myAddData != null)
                    addData.AddRange(myAddData);
            }

            AbstractPLCopenXMLExportObject.WriteDataElements(writer, addData.ToArray(), ref bAddDataWritten);
        }

        /// <summary>
        /// Writes each item as a data element with its name and handleUnknown mode. Null or empty
        /// input returns before anything is written, leaving the flag untouched. Otherwise addData
        /// is opened if not yet open, even if every item turns out to have null content. The method
        /// never closes addData; the owner of the flag does.
        /// </summary>
        internal static void WriteDataElements(XmlWriter writer, IData[] addData, ref bool bAddDataWritten)
        {
            if (addData == null || addData.Length < 1)
                return;
            if (!bAddDataWritten)
            {
                writer.WriteStartElement("addData");
                bAddDataWritten = true;
            }
            foreach (IData d in addData)
            {
                // Items without content are dropped silently and give no empty data element.
                if (d.Content != null)
                {
                    writer.WriteStartElement("data");
                    writer.WriteAttributeString("name", d.Name);
                    // Preserve and Implementation get their own strings; every other HandleUnknown
                    // value is written as discard.
                    if (d.HandleUnknown == HandleUnknown.Preserve)
                        writer.WriteAttributeString("handleUnknown", "preserve");
                    else if (d.HandleUnknown == HandleUnknown.Implementation)
                        writer.WriteAttributeString("handleUnknown", "implementation");
                    else
                        writer.WriteAttributeString("handleUnknown", "discard");
                    // The stored XML node is copied into the output inside the data element.
                    d.Content.WriteTo(writer);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes the type definition for a data type signature; only enums and structs produce
        /// content, any other POU type writes at most the wrapper element. The out values let the
        /// caller place parts that belong outside this element: the initial value of an alias type
        /// and the documentation of enum values. With a null element name no wrapper is written,
        /// and the caller supplies the surrounding element.
        /// </summary>
        protected static void ExportPPXDataType(XmlWriter writer, string stElementName, int nProjectHandle, Guid objectGuid, ISignature signature, IPLCopenXMLExportReporter reporter, out IExpression initialValue, out IList<KeyValuePair<string, string>> enumValueDocumentation)
        {
            initialValue = null;
            enumValueDocumentation = null;
            if (stElementName != null)
                writer.WriteStartElement(stElementName);
            if (signature.POUType == Operator.Enum)
            {
                // An enum without values gives a warning and an empty wrapper; the wrapper is
                // closed here because the method returns early.
                if (signature.All == null || signature.All.Length == 0)
                {
                    reporter.ReportWarning(nProjectHandle, objectGuid, Resources.ExportError_EmptyEnum);
                    if (stElementName != null)
                        writer.WriteEndElement();
                    return;
                }
                // The list is created only for enums, so a caller sees null for every other kind
                // of type.
                enumValueDocumentation = new LList<KeyValuePair<string, string>>();
                ICompiledType baseType = null;
                writer.WriteStartElement("enum");
                writer.WriteStartElement("values");
                foreach (IVariable v in signature.All)
                {
                    writer.WriteStartElement("value");
                    writer.WriteAttributeString("name", v.OrgName);
                    // Values with no explicit initializer are written with a name only.
                    if (v.Initial != null)
                        writer.WriteAttributeString("value", v.Initial.ToString());
                    writer.WriteEndElement();
                    // The base type is taken from the first value whose type is an IEnumType2 and
                    // is not looked up again after that.
                    if (baseType == null && v.Type is IEnumType2)
                        baseType = ((IEnumType2)v.Type).BaseType;
                    if (!string.IsNullOrEmpty(v.Comment))
                        enumValueDocumentation.Add(new KeyValuePair<string, string>(v.OrgName, v.Comment));
                }
                writer.WriteEndElement();
                // An INT base type is left out, so only other base types appear in the output.
                if (baseType != null && baseType.Class != TypeClass.T_INT)
                    ExportPPXDataType(writer, "baseType", baseType, nProjectHandle, objectGuid, reporter);
                writer.WriteEndElement();
            }
            else if (signature.POUType == Operator.Struct)
            {
                // A struct signature holding exactly one unnamed variable is written as that
                // variable's type rather than as a struct, and its initializer goes back to the
                // caller through initialValue.
                if (signature.All != null && signature.All.Length == 1 && string.IsNullOrEmpty(signature.All[0].Name))
                {
                    ExportPPXDataType(writer, null, signature.All[0].Type, nProjectHandle, objectGuid, reporter);
                    initialValue = signature.All[0].Initial;
                }
                else
                {
                    writer.WriteStartElement("struct");
                    // Each member gets name, optional address, type, initial value, attributes,
                    // provider data and documentation, in that order; documentation follows the
                    // closed addData element.
                    foreach (IVariable var in signature.All)
                    {
                        writer.WriteStartElement("variable");
                        writer.WriteAttributeString("name", var.OrgName);
                        if (var.Address != null)
                            writer.WriteAttributeString("address", var.Address.ToString());
                        ExportPPXDataType(writer, "type", var.Type, nProjectHandle, objectGuid, reporter);
                        if (var.Initial != null)
                            ExportPPXValue(writer, "initialValue", var.Initial);
                        // One flag per member lets attributes and provider data share a single
                        // addData element.
                        bool bAddDataWritten = false;
                        AbstractPLCopenXMLExportObject.ExportAttributes(writer, var, ref bAddDataWritten);
                        LList<IData> addData = new LList<IData>();
                        foreach (IPLCopenXMLAddDataProviderCommon addDataProv in APEnvironment.AddDataProviders)
                        {
                            IData[] myAddData = addDataProv.GetAddDataVariable(nProjectHandle, objectGuid, var, reporter);
                            if (myAddData != null)
                                addData.AddRange(myAddData);
                        }
                        WriteDataElements(writer, addData.ToArray(), ref bAddDataWritten);
                        // Closes the addData element opened by ExportAttributes or
                        // WriteDataElements, neither of which ever closes it.
                        if (bAddDataWritten)
                            writer.WriteEndElement();
                        if (!string.IsNullOrEmpty(var.Comment))
                            ExportDocumentation(writer, var.Comment);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
            if (stElementName != null)
                writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one type reference. Elementary types become empty elements named after the type,
        /// except that date-and-time is written as DT. Arrays, pointers and subranges nest their
        /// base type by calling this method again. Example: an array with bounds 1 and 3 of pointer
        /// to INT gives array, dimension lower 1 upper 3, then baseType holding pointer, whose own
        /// baseType holds INT. Any class not listed, such as user types, becomes a derived element
        /// carrying the type name.
        /// </summary>
        protected static void ExportPPXDataType(XmlWriter writer, string stElementName, IType type, int nProjectHandle, Guid objectGuid, IPLCopenXMLExportReporter reporter)
        {
            if (stElementName != null)
                writer.WriteStartElement(stElementName);
            switch (type.Class)
            {
                case TypeClass.T_BOOL:
                    writer.WriteElementString("BOOL", string.Empty);
                    break;
                case TypeClass.T_BYTE:
                    writer.WriteElementString("BYTE", string.Empty);
                    break;
                case TypeClass.T_WORD:
                    writer.WriteElementString("WORD", string.Empty);
                    break;
                case TypeClass.T_DWORD:
                    writer.WriteElementString("DWORD", string.Empty);
                    break;
                case TypeClass.T_LWORD:
                    writer.WriteElementString("LWORD", string.Empty);
                    break;
                case TypeClass.T_SINT:
                    writer.WriteElementString("SINT", string.Empty);
                    break;
                case TypeClass.T_INT:
                    writer.WriteElementString("INT", string.Empty);
                    break;
                case TypeClass.T_DINT:
                    writer.WriteElementString("DINT", string.Empty);
                    break;
                case TypeClass.T_LINT:
                    writer.WriteElementString("LINT", string.Empty);
                    break;
                case TypeClass.T_USINT:
                    writer.WriteElementString("USINT", string.Empty);
                    break;
                case TypeClass.T_UINT:
                    writer.WriteElementString("UINT", string.Empty);
                    break;
                case TypeClass.T_UDINT:
                    writer.WriteElementString("UDINT", string.Empty);
                    break;
                case TypeClass.T_ULINT:
                    writer.WriteElementString("ULINT", string.Empty);
                    break;
                case TypeClass.T_REAL:
                    writer.WriteElementString("REAL", string.Empty);
                    break;
                case TypeClass.T_LREAL:
                    writer.WriteElementString("LREAL", string.Empty);
                    break;
                case TypeClass.T_TIME:
                    writer.WriteElementString("TIME", string.Empty);
                    break;
                case TypeClass.T_DATE:
                    writer.WriteElementString("DATE", string.Empty);
                    break;
                case TypeClass.T_DATETIME:
                    writer.WriteElementString("DT", string.Empty);
                    break;
                case TypeClass.T_TOD:
                    writer.WriteElementString("TOD", string.Empty);
                    break;
                // The length attribute appears only when a length expression exists; its text is
                // written as the expression prints, not evaluated.
                case TypeClass.T_STRING:
                    writer.WriteStartElement("string");
                    if (((IStringType)type).LengthExpression != null)
                        writer.WriteAttributeString("length", ((IStringType)type).LengthExpression.ToString());
                    writer.WriteEndElement();
                    break;
                case TypeClass.T_WSTRING:
                    writer.WriteStartElement("wstring");
                    if (((IWStringType)type).LengthExpression != null)
                        writer.WriteAttributeString("length", ((IWStringType)type).LengthExpression.ToString());
                    writer.WriteEndElement();
                    break;
                // Every dimension is written before the base type, in the order the array type
                // lists them.
                case TypeClass.T_ARRAY:
                    writer.WriteStartElement("array");
                    foreach (IArrayDimension d in ((IArrayType)type).Dimensions)
                    {
                        writer.WriteStartElement("dimension");
                        writer.WriteAttributeString("lower", d.LowerBorder.ToString());
                        writer.WriteAttributeString("upper", d.UpperBorder.ToString());
                        writer.WriteEndElement();
                    }
                    AbstractPLCopenXMLExportObject.ExportPPXDataType(writer, "baseType", ((IArrayType)type).Base, nProjectHandle, objectGuid, reporter);
                    writer.WriteEndElement();
                    break;
                // Subranges are always written as signed. When the type does not expose a base
                // type, DINT is assumed.
                case TypeClass.T_SUBRANGE:
                    writer.WriteStartElement("subrangeSigned");
                    writer.WriteStartElement("range");
                    writer.WriteAttributeString("lower", ((ISubrangeType)type).LowerBorder.ToString());
                    writer.WriteAttributeString("upper", ((ISubrangeType)type).UpperBorder.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("baseType");
                    if (type is ISubrangeType2 && ((ISubrangeType2)type).BaseType != null)
                        writer.WriteElementString(((ISubrangeType2)type).BaseType.ToString(), string.Empty);
                    else
                        writer.WriteElementString("DINT", string.Empty);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    break;
                case TypeClass.T_POINTER:
                    writer.WriteStartElement("pointer");
                    AbstractPLCopenXMLExportObject.ExportPPXDataType(writer, "baseType", ((IPointerType)type).Base, nProjectHandle, objectGuid, reporter);
                    writer.WriteEndElement();
                    break;
                case TypeClass.T_BIT:
                    writer.WriteStartElement("derived");
                    writer.WriteAttributeString("name", "BIT");
                    writer.WriteEndElement();
                    break;
                // With a compiler version lower than the one given to CompilerVersionGreaterEq the
                // name gets a REFERENCE TO prefix; with that version or newer it is the type text
                // alone.
                case TypeClass.T_REFERENCE:
                    writer.WriteStartElement("derived");
                    string prefix = string.Empty;
                    if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
                        prefix = "REFERENCE TO ";
                    else
                        prefix = string.Empty;
                    // String concatenation calls the type's ToString, so this is the same text
                    // used for other derived types.
                    writer.WriteAttributeString("name", prefix + type);
                    // Provider data for the referenced type goes inside the derived element, so
                    // addData is opened and closed within it.
                    LList<IData> addData0 = new LList<IData>();
                    foreach (IPLCopenXMLAddDataProviderCommon addDataProv in APEnvironment.AddDataProviders)
                    {
                        IData[] myAddData = addDataProv.GetAddDataDerived(nProjectHandle, objectGuid, type, reporter);
                        if (myAddData != null)
                            addData0.AddRange(myAddData);
                    }
                    bool bAddDataWritten0 = false;
                    AbstractPLCopenXMLExportObject.WriteDataElements(writer, addData0.ToArray(), ref bAddDataWritten0);
                    if (bAddDataWritten0)
                        writer.WriteEndElement();
                    writer.WriteEndElement();
                    break;
                // Any type class without its own case is written as a derived type named by its
                // printed form, with any provider data nested inside.
                default:
                    writer.WriteStartElement("derived");
                    writer.WriteAttributeString("name", type.ToString());
                    LList<IData> addData = new LList<IData>();
                    foreach (IPLCopenXMLAddDataProviderCommon addDataProv in APEnvironment.AddDataProviders)
                    {
                        IData[] myAddData = addDataProv.GetAddDataDerived(nProjectHandle, objectGuid, type, reporter);
                        if (myAddData != null)
                            addData.AddRange(myAddData);
                    }
                    bool bAddDataWritten = false;
                    AbstractPLCopenXMLExportObject.WriteDataElements(writer, addData.ToArray(), ref bAddDataWritten);
                    if (bAddDataWritten)
                        writer.WriteEndElement();
                    writer.WriteEndElement();
                    break;
            }
            if (stElementName != null)
                writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an initial value as PLCopen value elements. Array initializers give arrayValue
        /// with one value per entry; a repeated entry carries a repetitionValue and its single
        /// value, so an entry with count 3 and value 0 becomes a value with repetitionValue 3
        /// around a simpleValue of 0. Structure initializers give structValue with one value per
        /// assigned member. Anything else is a simpleValue holding the expression text. Nested
        /// calls pass a null element name because they have already opened the value element
        /// themselves.
        /// </summary>
        protected static void ExportPPXValue(XmlWriter xmlWriter, string stElementName, IExpression expression)
        {
            if (stElementName != null)
                xmlWriter.WriteStartElement(stElementName);
            if (expression is IArrayInitialization)
            {
                xmlWriter.WriteStartElement("arrayValue");
                foreach (IExpression exp in ((IArrayInitialization)expression).InitValues)
                {
                    if (exp is IMultipleIndexInitialization)
                    {
                        xmlWriter.WriteStartElement("value");
                        xmlWriter.WriteAttributeString("repetitionValue", ((IMultipleIndexInitialization)exp).Number.ToString());
                        AbstractPLCopenXMLExportObject.ExportPPXValue(xmlWriter, null, ((IMultipleIndexInitialization)exp).Value);
                        xmlWriter.WriteEndElement();
                    }
                    else
                        AbstractPLCopenXMLExportObject.ExportPPXValue(xmlWriter, "value", exp);
                }
                xmlWriter.WriteEndElement();
            }
            else if (expression is IStructureInitialization)
            {
                xmlWriter.WriteStartElement("structValue");
                foreach (IAssignmentExpression comp in ((IStructureInitialization)expression).CompoInits)
                {
                    xmlWriter.WriteStartElement("value");
                    xmlWriter.WriteAttributeString("member", comp.LValue.ToString());
                    AbstractPLCopenXMLExportObject.ExportPPXValue(xmlWriter, null, comp.RValue);
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteStartElement("simpleValue");
                xmlWriter.WriteAttributeString("value", expression.ToString());
                xmlWriter.WriteEndElement();
            }
            if (stElementName != null)
                xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Wraps the text in documentation and xhtml elements; the namespace is written as a plain
        /// xmlns attribute, and WriteString escapes the text.
        /// </summary>
        protected static void ExportDocumentation(XmlWriter xmlWriter, string stDocumentation)
        {
            xmlWriter.WriteStartElement("documentation");
            xmlWriter.WriteStartElement("xhtml");
            xmlWriter.WriteAttributeString("xmlns", "http://www.w3.org/1999/xhtml");
            xmlWriter.WriteString(stDocumentation);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high",
            Justification = "There are no unit tests, refactoring would be too risky.")]
        [SuppressMessage("Major Code Smell", "S107:Methods should not have too many parameters",
            Justification = "There are no unit tests, refactoring would be too risky.")]
        [SuppressMessage("Major Code Smell", "S5332:Using http protocol is insecure. Use https instead.",
            Justification = "It's just the namespace, not a real address")]
        protected static void ExportInterface(XmlWriter writer, int nProjectHandle, Guid objectGuid, IVarDeclObject varDeclObject, ISignature signature, 
            string stName, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter, bool writeAccessModifier = true)
        {
            List<KeyValuePair<VarListAttributes, List<IVariable>>> listVarLists = new List<KeyValuePair<VarListAttributes, List<IVariable>>>();
            IType returnType = null;
            foreach (IVariable v in signature.All)
            {
                // Names containing a double underscore are skipped entirely.
                if (v.OrgName.Contains("__"))
                    continue;
                // For programs and tasks, an output named like the object supplies the return type
                // instead of being listed as a variable; a non-output variable with that name is
                // dropped.
                if ((signature.POUType == Operator.Program || signature.POUType == Operator.Task) &&
                    v.GetFlag(VarFlag.Output) && string.Equals(v.Name, stName, StringComparison.OrdinalIgnoreCase))
                {
                    returnType = v.Type;
                    continue;
                }
                else if ((signature.POUType == Operator.Program || signature.POUType == Operator.Task) 
                    && string.Equals(v.Name, stName, StringComparison.OrdinalIgnoreCase)) 
                {
                    continue;
                }
                else if (v.HasAttribute("property") || v.HasAttribute("sfc-variable") || v.HasFlag(VarFlag.Disappeared))
                    continue;
                VarListAttributes vla = new VarListAttributes(v);
                List<IVariable> varlist;
                // Only the most recent list is compared, which is what keeps groups in declaration
                // order instead of merging all variables of one scope.
                if (listVarLists.Count > 0 && listVarLists.Last().Key.Equals(vla))
                    varlist = listVarLists.Last().Value;
                else
                {
                    varlist = new List<IVariable>();
                    listVarLists.Add(new KeyValuePair<VarListAttributes, List<IVariable>>(vla, varlist));
                }
                varlist.Add(v);
            }

            writer.WriteStartElement("interface");
            // The return type is written first, before any var list, because it belongs at the
            // head of the interface element.
            if (returnType != null)
                AbstractPLCopenXMLExportObject.ExportPPXDataType(writer, "returnType", returnType, nProjectHandle, objectGuid, reporter);
            // Generic lists are held back here and written later inside addData.
            foreach (KeyValuePair<VarListAttributes, List<IVariable>> attrListPair in listVarLists.Where(x => !x.Key.Scope.Equals("genericVars")))
                AbstractPLCopenXMLExportObject.ExportVarList(writer, attrListPair.Key, null, attrListPair.Value, null, nProjectHandle, objectGuid, varDeclObject, settings, reporter);
            bool bAddDataWritten = false;
            if (signature is ISignature2)
            {
                // Inheritance data is written only when there is a base expression or at least one
                // implemented interface.
                if (((ISignature2)signature).BaseExpression != null || (((ISignature2)signature).InterfaceExpressions != null && ((ISignature2)signature).InterfaceExpressions.Length > 0))
                {
                    bAddDataWritten = true;
                    writer.WriteStartElement("addData");
                    writer.WriteStartElement("data");
                    writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/pouinheritance");
                    writer.WriteAttributeString("handleUnknown", "implementation");
                    writer.WriteStartElement("Inheritance");
                    if (((ISignature2)signature).BaseExpression != null)
                    {
                        writer.WriteElementString("Extends", ((ISignature2)signature).BaseExpression.ToString());
                    }
                    if (((ISignature2)signature).InterfaceExpressions != null)
                    {
                        foreach (IExpression iface in ((ISignature2)signature).InterfaceExpressions)
                        {
                            writer.WriteElementString("Implements", iface.ToString());
                        }
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }

            // Generic variable lists are nested inside one data element under the shared addData
            // element.
            var generics = listVarLists.Where(x => x.Key.Scope.Equals("genericVars")).ToList();
            if (generics.Count > 0)
            {
                if (!bAddDataWritten)
                {
                    writer.WriteStartElement("addData");
                    bAddDataWritten = true;
                }
                writer.WriteStartElement("data");
                writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/genericVars");
                writer.WriteAttributeString("handleUnknown", "implementation");
                foreach (KeyValuePair<VarListAttributes, List<IVariable>> attrListPair in generics)
                    AbstractPLCopenXMLExportObject.ExportVarList(writer, attrListPair.Key, null, attrListPair.Value, null, nProjectHandle, objectGuid, varDeclObject, settings, reporter);
                writer.WriteEndElement();
            }

            // Access modifiers are written only when the caller allows it and at least one
            // modifier flag is set; each set flag becomes an attribute with the value true.
            if (writeAccessModifier && (signature.GetFlag(SignatureFlag.Final) || signature.GetFlag(SignatureFlag.Internal) || signature.GetFlag(SignatureFlag.Protected)
                || signature.GetFlag(SignatureFlag.Private) || signature.GetFlag(SignatureFlag.Abstract)))
            {
                if (!bAddDataWritten)
                {
                    writer.WriteStartElement("addData");
                    bAddDataWritten = true;
                }
                writer.WriteStartElement("data");
                writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/accessmodifiers");
                writer.WriteAttributeString("handleUnknown", "implementation");
                writer.WriteStartElement("AccessModifiers");
                if (signature.GetFlag(SignatureFlag.Final))
                    writer.WriteAttributeString("Final", "true");
                if (signature.GetFlag(SignatureFlag.Internal))
                    writer.WriteAttributeString("Internal", "true");
                if (signature.GetFlag(SignatureFlag.Protected))
                    writer.WriteAttributeString("Protected", "true");
                if (signature.GetFlag(SignatureFlag.Private))
                    writer.WriteAttributeString("Private", "true");
                if (signature.GetFlag(SignatureFlag.Abstract))
                    writer.WriteAttributeString("Abstract", "true");
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            AbstractPLCopenXMLExportObject.ExportAttributes(writer, signature, ref bAddDataWritten);
            LList<IData> addData = new LList<IData>();
            foreach (IPLCopenXMLAddDataProviderCommon addDataProv in APEnvironment.AddDataProviders)
            {
                IData[] myAddData = addDataProv.GetAddDataInterface(nProjectHandle, objectGuid, varDeclObject, reporter);
                if (myAddData != null)
                    addData.AddRange(myAddData);
            }
            AbstractPLCopenXMLExportObject.WriteDataElements(writer, addData.ToArray(), ref bAddDataWritten);
            // Single close for the addData element that any of the steps above may have opened.
            if (bAddDataWritten)
                writer.WriteEndElement();
            // The signature comment becomes documentation only for ISignature3 signatures whose
            // name does not start with __get or __set.
            if (signature is ISignature3 && !string.IsNullOrEmpty(((ISignature3)signature).Comment) &&
                !signature.OrgName.StartsWith("__get") && !signature.OrgName.StartsWith("__set"))
            {
                AbstractPLCopenXMLExportObject.ExportDocumentation(writer, ((ISignature3)signature).Comment);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Short form for callers without a scope dictionary, signature, child list, build property
        /// or add-data collector; each of these is passed on as null.
        /// </summary>
        protected static void ExportVarList(XmlWriter writer, VarListAttributes attrs, string stVarListName,
            IList<IVariable> varList, string stDocumentation, 
            int nProjectHandle, Guid objGuid, IVarDeclObject varDeclObject, IPLCopenXMLExportSettings settings,
            IPLCopenXMLExportReporter reporter)
        {
            AbstractPLCopenXMLExportObject.ExportVarList(writer, null, attrs, stVarListName, varList, stDocumentation,
                nProjectHandle, objGuid, null, null, null, varDeclObject, settings, null, reporter);
        }

        /// <summary>
        /// Hook with which a subclass adds its own data to a var list's addData element; it
        /// receives the shared flag by reference so it joins the same element.
        /// </summary>
        protected delegate void AddDataCollector(XmlWriter writer, LDictionary<VarListAttributes, LList<IVariable>> allScopes, VarListAttributes attrs, string stVarListName, IList<IVariable> varList, int nProjectHandle, Guid objectGuid, ISignature signature,
                IPLCopenXMLExportObject[] children, IBuildProperty buildProperty,
                IVarDeclObject varDeclObject, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter, ref bool bAddDataWritten);

        /// <summary>
        /// Key that decides which var list a variable belongs to. Equality covers Scope, Constant,
        /// Retain and Persistent only, so SIL2EVL neither splits lists nor enters the hash.
        /// </summary>
        protected class VarListAttributes
        {
            /// <summary>
            /// Also the element name of the var list; stays empty when no scope flag matches.
            /// </summary>
            internal readonly string Scope = string.Empty;
            internal readonly bool Constant;
            internal readonly bool Retain;
            internal readonly bool Persistent;
            /// <summary>
            /// Not readonly and not set by the constructors, so it is assigned by code that already
            /// holds an instance.
            /// </summary>
            internal bool SIL2EVL;

            /// <summary>
            /// Scope flags are tested in a fixed order and each later match overwrites the earlier
            /// one. A variable flagged both input and output ends up in outputVars, and the Final
            /// or Default flag turns any scope into genericVars.
            /// </summary>
            internal VarListAttributes(IVariable variable)
            {
                if (variable.GetFlag(VarFlag.Constant))
                    this.Constant = true;
                if (variable.GetFlag(VarFlag.External))
                    this.Scope = "externalVars";
                if (variable.GetFlag(VarFlag.InOut))
                    this.Scope = "inOutVars";
                if (variable.GetFlag(VarFlag.Input))
                    this.Scope = "inputVars";
                if (variable.GetFlag(VarFlag.Local))
                    this.Scope = "localVars";
                if (variable.GetFlag(VarFlag.Output))
                    this.Scope = "outputVars";
                // Persistent and PersistentRetain both set the same Persistent attribute.
                if (variable.GetFlag(VarFlag.Persistent) || variable.GetFlag(VarFlag.PersistentRetain))
                    this.Persistent = true;
                if (variable.GetFlag(VarFlag.Retain))
                    this.Retain = true;
                if (variable.GetFlag(VarFlag.Temp))
                    this.Scope = "tempVars";
                if (variable.GetFlag(VarFlag.Access))
                    this.Scope = "accessVars";
                if (variable.GetFlag(VarFlag.Global))
                    this.Scope = "globalVars";
                if (variable.GetFlag(VarFlag.GlobalToLocal))
                    this.Scope = "globalVars";
                if (variable.GetFlag(VarFlag.Final) || variable.GetFlag(VarFlag.Default))
                    this.Scope = "genericVars";
            }

            /// <summary>
            /// Builds a key with a given scope and all flags false.
            /// </summary>
            internal VarListAttributes(string stScope)
            {
                this.Scope = stScope;
            }
            public override bool Equals(object obj)
            {
                // Exact type comparison, so an instance of a derived class never equals a base
                // instance.
                if (obj == null || obj.GetType() != GetType())
                    return false;
                VarListAttributes other = (VarListAttributes)obj;
                return this.Scope == other.Scope && this.Constant == other.Constant && this.Retain == other.Retain && this.Persistent == other.Persistent;
            }

            public override int GetHashCode()
            {
                // Uses exactly the fields Equals compares, so equal keys give equal hashes.
                return this.Scope.GetHashCode() ^ this.Constant.GetHashCode() ^ this.Retain.GetHashCode() ^ this.Persistent.GetHashCode();
            }
        }

        /// <summary>
        /// Writes one var list element named after the scope, with its variables and a list-level
        /// addData block. Each variable gets its own addData for input assignments, attributes and
        /// provider data, closed before its documentation. The list-level block uses a separate
        /// flag and collects signature attributes, build properties, the declaration as plain text,
        /// the object id, collector output, provider data and the EVL marker before it is closed
        /// once.
        /// </summary>
        protected static void ExportVarList(XmlWriter writer, LDictionary<VarListAttributes, LList<IVariable>> allScopes, VarListAttributes attrs, string stVarListName, IList<IVariable> varList, string stDocumentation,
            int nProjectHandle, Guid objGuid, ISignature signature, IPLCopenXMLExportObject[] children, IBuildProperty buildProperty,
            IVarDeclObject varDeclObject, IPLCopenXMLExportSettings settings, AddDataCollector addDataFunc, IPLCopenXMLExportReporter reporter)
        {
            writer.WriteStartElement(attrs.Scope);
            if (!string.IsNullOrEmpty(stVarListName))
                writer.WriteAttributeString("name", stVarListName);
            if (attrs.Constant)
                writer.WriteAttributeString("constant", "true");
            if (attrs.Retain)
                writer.WriteAttributeString("retain", "true");
            if (attrs.Persistent)
                writer.WriteAttributeString("persistent", "true");

            foreach (IVariable var in varList)
            {
                // Variables carrying the property attribute are skipped here too, even if the
                // caller did not filter them.
                if (var.HasAttribute("property"))
                    continue;
                
                writer.WriteStartElement("variable");
                writer.WriteAttributeString("name", var.OrgName);
                if (var.Address != null)
                    writer.WriteAttributeString("address", var.Address.ToString());
                AbstractPLCopenXMLExportObject.ExportPPXDataType(writer, "type", var.Type, nProjectHandle, objGuid, reporter);
                // An initial value is written only when the declaration comes from a text
                // document; for any other declaration object it is left out.
                if (var.Initial != null && varDeclObject is ITextVarDeclObject)
                {
                    int nLengthInit, nLength;
                    // Source spans of the variable and of its initializer give the text from the
                    // start of the declaration to the end of the initial value.
                    int nStartInit = Helper.GetPositionInDocument(((ITextVarDeclObject)varDeclObject).TextDocument, var.SourcePosition, out nLengthInit);
                    int nStart = Helper.GetPositionInDocument(((ITextVarDeclObject)varDeclObject).TextDocument, ((IExprement)var.Initial).Position, out nLength);
                    // Scanning happens only when both positions are positive and the initializer
                    // ends inside the document; otherwise the check is skipped and the value is
                    // still exported.
                    if (nStartInit > 0 && nStart > 0 && (nStart + nLength) < ((ITextVarDeclObject)varDeclObject).TextDocument.Length)
                    {
                        string initialValueText = ((ITextVarDeclObject)varDeclObject).TextDocument.GetText(nStartInit, (nStart + nLength) - nStartInit);
                        IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(initialValueText, false, false, false, false);
                        IToken token;
                        TokenType tokenType;
                        // The first assignment token spelled REF= gives a warning and stops the
                        // scan; the value is written below in any case.
                        while ((tokenType = scan.GetNext(out token)) != TokenType.EOI)
                        {
                            if (tokenType == TokenType.ASSIGN)
                            {
                                string tokenText = scan.GetTokenText(token);
                                if (tokenText == "REF=")
                                {
                                    reporter.ReportWarning(nProjectHandle, objGuid, string.Format(Resources.ExportWarning_AssignmentNotSupported, "REF=", var.Name));
                                    break;
                                }
                            }
                        }
                    }
                    AbstractPLCopenXMLExportObject.ExportPPXValue(writer, "initialValue", var.Initial);
                }
                // Per-variable flag so the input assignments, attributes and provider data share
                // one addData element.
                bool bAddDataWritten = false;
                AbstractPLCopenXMLExportObject.ExportInputAssignments(writer, var, ref bAddDataWritten);
                AbstractPLCopenXMLExportObject.ExportAttributes(writer, var, ref bAddDataWritten);
                LList<IData> addData = new LList<IData>();
                foreach (IPLCopenXMLAddDataProviderCommon addDataProv in APEnvironment.AddDataProviders)
                {
                    IData[] myAddData = addDataProv.GetAddDataVariable(nProjectHandle, objGuid, var, reporter);
                    if (myAddData != null)
                        addData.AddRange(myAddData);
                }
                AbstractPLCopenXMLExportObject.WriteDataElements(writer, addData.ToArray(), ref bAddDataWritten);
                if (bAddDataWritten)
                    writer.WriteEndElement();
                if (!string.IsNullOrEmpty(var.Comment))
                    AbstractPLCopenXMLExportObject.ExportDocumentation(writer, var.Comment);
                writer.WriteEndElement();
            }
            // Separate flag for the list-level addData element, which follows all variable
            // elements.
            bool bAddDataWrittenLocal = false;
            if (signature != null)
                AbstractPLCopenXMLExportObject.ExportAttributes(writer, signature, ref bAddDataWrittenLocal);

            if (buildProperty != null)
                AbstractPLCopenXMLExportObject.ExportBuildProperty(writer, buildProperty, ref bAddDataWrittenLocal);

            if (varDeclObject != null && settings.ExportDeclarationsAsPlainText)
                AbstractPLCopenXMLExportObject.ExportInterfaceAsPlainText(writer, varDeclObject, ref bAddDataWrittenLocal);

            // The object id is written only for named lists and only when the folder structure
            // setting is on.
            if (!string.IsNullOrEmpty(stVarListName) && settings.ExportFolderStructure)
                AbstractPLCopenXMLExportObject.ExportObjectId(writer, objGuid, ref bAddDataWrittenLocal);

            if (addDataFunc != null)
                addDataFunc(writer, allScopes, attrs, stVarListName, varList, nProjectHandle, objGuid, signature, children, buildProperty, 
                    varDeclObject, settings, reporter, ref bAddDataWrittenLocal);

            bool bIsGVLObject = false;
            // The object is read on every call just to decide between global-list data and
            // per-list data.
            IMetaObject moObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objGuid);
            if (moObject.Object is IGVLObject)
                bIsGVLObject = true;

            LList<IData> addDataList = new LList<IData>();
            foreach (IPLCopenXMLAddDataProviderCommon addDataProv in APEnvironment.AddDataProviders)
            {
                IData[] myAddData;
                // A global variable list gets data for the whole object from each provider; any
                // other object gets data for this var list's scope and variables.
                if (bIsGVLObject)
                    myAddData = addDataProv.GetAddDataGlobalVars((IGVLObject)moObject.Object, reporter);
                else
                {
                    // The variables are copied into an array because the provider call takes one.
                    IVariable[] localVarList = new IVariable[varList.Count];
                    varList.CopyTo(localVarList, 0);
                    myAddData = addDataProv.GetAddDataVarList(attrs.Scope, nProjectHandle, objGuid, localVarList, reporter);
                }
                if (myAddData != null)
                    addDataList.AddRange(myAddData);
            }
            // Lists marked SIL2EVL get a built data element holding an IsEVL flag of true in the
            // PLCopen namespace.
            if (attrs.SIL2EVL)
            {
                XmlDocument document = new XmlDocument();
                XmlElement sil2objprops = document.CreateElement("SIL2ObjectProperties", "http://www.plcopen.org/xml/tc6_0200");
                XmlElement xmlElement = document.CreateElement("IsEVL", "http://www.plcopen.org/xml/tc6_0200");
                XmlText xmlText = document.CreateTextNode("true");
                xmlElement.AppendChild(xmlText);
                sil2objprops.AppendChild(xmlElement);
                document.AppendChild(sil2objprops);

                IData evlIData = new LocalData("http://www.3s-software.com/plcopenxml/sil2objectproperties", "implementation", document);
                addDataList.Add(evlIData);
            }

            // Provider data and the EVL marker are written after every other list-level entry,
            // inside the same addData element.
            AbstractPLCopenXMLExportObject.WriteDataElements(writer, addDataList.ToArray(), ref bAddDataWrittenLocal);
            if (bAddDataWrittenLocal)
                writer.WriteEndElement();

            // List documentation is written after addData and before the list element closes.
            if (!string.IsNullOrEmpty(stDocumentation))
                AbstractPLCopenXMLExportObject.ExportDocumentation(writer, stDocumentation);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes variable elements without a surrounding list. Unlike ExportVarList it keeps
        /// property variables, writes any initial value without a source check, and writes no input
        /// assignments.
        /// </summary>
        protected static void ExportVariables(XmlWriter writer, int nProjectHandle, Guid objectGuid, IList<IVariable> varList, IPLCopenXMLExportReporter reporter)
        {
            foreach (IVariable var in varList)
            {
                writer.WriteStartElement("variable");
                writer.WriteAttributeString("name", var.OrgName);
                if (var.Address != null)
                    writer.WriteAttributeString("address", var.Address.ToString());
                AbstractPLCopenXMLExportObject.ExportPPXDataType(writer, "type", var.Type, nProjectHandle, objectGuid, reporter);
                if (var.Initial != null)
                    AbstractPLCopenXMLExportObject.ExportPPXValue(writer, "initialValue", var.Initial);
                bool bAddDataWritten = false;
                AbstractPLCopenXMLExportObject.ExportAttributes(writer, var, ref bAddDataWritten);
                LList<IData> addData = new LList<IData>();
                foreach (IPLCopenXMLAddDataProviderCommon addDataProv in APEnvironment.AddDataProviders)
                {
                    IData[] myAddData = addDataProv.GetAddDataVariable(nProjectHandle, objectGuid, var, reporter);
                    if (myAddData != null)
                        addData.AddRange(myAddData);
                }
                AbstractPLCopenXMLExportObject.WriteDataElements(writer, addData.ToArray(), ref bAddDataWritten);
                if (bAddDataWritten)
                    writer.WriteEndElement();
                if (!string.IsNullOrEmpty(var.Comment))
                    AbstractPLCopenXMLExportObject.ExportDocumentation(writer, var.Comment);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes all marked children of one type inside one wrapper element, which is opened only
        /// for the first match, so no empty wrapper appears. The loop casts each child to the
        /// abstract class, so every child must derive from it.
        /// </summary>
        protected void ExportChildren(XmlWriter writer, string stElementName, PLCopenXMLObjectType type, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
        {
            bool bElementStarted = false;
            if (this.Children != null)
                foreach (AbstractPLCopenXMLExportObject child in this.Children)
                    if (child.Type == type && child.MarkedForExport)
                    {
                        if (!bElementStarted)
                        {
                            writer.WriteStartElement(stElementName);
                            bElementStarted = true;
                        }
                        child.Export(writer, settings, reporter);
                    }
            if (bElementStarted)
                writer.WriteEndElement();
        }

        /// <summary>
        /// Writes each marked child of one type inside its own data element with the given name,
        /// all under the shared addData element; the caller closes addData.
        /// </summary>
        protected void ExportChildrenEx(XmlWriter writer, string stPPXDataName, PLCopenXMLObjectType type, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter, ref bool bPPXAddDataWritten)
        {
            if (this.Children != null)
            {
                foreach (AbstractPLCopenXMLExportObject child in this.Children)
                {
                    if (child.Type == type && child.MarkedForExport)
                    {
                        if (!bPPXAddDataWritten)
                        {
                            writer.WriteStartElement("addData");
                            bPPXAddDataWritten = true;
                        }
                        writer.WriteStartElement("data");
                        writer.WriteAttributeString("name", stPPXDataName);
                        writer.WriteAttributeString("handleUnknown", "implementation");
                        child.Export(writer, settings, reporter);
                        writer.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the body element. The first registered body exporter that accepts the object
        /// writes the content. If none accepts it, or the chosen one reports failure, an empty ST
        /// body is written and a warning is reported. Provider data for the body follows inside the
        /// same body element.
        /// </summary>
        protected static void ExportBody(XmlWriter writer, int nProjectHandle, Guid objectGuid, IImplementationObject implObj, IPLCopenXMLExportReporter reporter)
        {
            writer.WriteStartElement("body");
            IPLCopenXMLBodyExporter bodyExporter = APEnvironment.BodyExporters.FirstOrDefault(exp => exp.CanExportBody(nProjectHandle, objectGuid, implObj));
            // A missing exporter makes the expression null, which is not true, so it falls back
            // the same way as a false result.
            if (bodyExporter?.ExportBody(writer, nProjectHandle, objectGuid, implObj, reporter) != true)
            {
                // we must not create an empty element, so we write an empty ST body
                ExportEmptySTBody(writer);
                reporter.ReportWarning(nProjectHandle, objectGuid, Resources.ExportWarning_ImplementationLanguageNotSupported);
            }

            LList<IData> addData = new LList<IData>();
            foreach (IPLCopenXMLAddDataProviderCommon addDataProv in APEnvironment.AddDataProviders)
            {
                IData[] myAddData = addDataProv.GetAddDataBody(nProjectHandle, objectGuid, implObj, reporter);
                if (myAddData != null)
                    addData.AddRange(myAddData);
            }
            bool bAddDataWritten = false;
            AbstractPLCopenXMLExportObject.WriteDataElements(writer, addData.ToArray(), ref bAddDataWritten);
            if (bAddDataWritten)
                writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the declaration text in an InterfaceAsPlainText element; declarations that are
        /// not text documents produce nothing.
        /// </summary>
        protected static void ExportInterfaceAsPlainText(XmlWriter writer, IVarDeclObject varDeclObject)
        {
            if (varDeclObject is ITextVarDeclObject)
            {
                writer.WriteStartElement("InterfaceAsPlainText");
                writer.WriteStartElement("xhtml");
                writer.WriteAttributeString("xmlns", "http://www.w3.org/1999/xhtml");
                writer.WriteString(((ITextVarDeclObject)varDeclObject).TextDocument.Text);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The data element, and addData if needed, are opened only for text declarations, so for
        /// any other kind the flag is left unchanged.
        /// </summary>
        protected static void ExportInterfaceAsPlainText(XmlWriter writer, IVarDeclObject varDeclObject, ref bool addDataWritten)
        {
            if (varDeclObject is ITextVarDeclObject)
            {
                if (!addDataWritten)
                {
                    writer.WriteStartElement("addData");
                    addDataWritten = true;
                }
                writer.WriteStartElement("data");
                writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/interfaceasplaintext");
                writer.WriteAttributeString("handleUnknown", "implementation");
                ExportInterfaceAsPlainText(writer, varDeclObject);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes an ST element holding an empty xhtml element.
        /// </summary>
        private static void ExportEmptySTBody(XmlWriter writer)
        {
            writer.WriteStartElement("ST");
            writer.WriteStartElement("xhtml");
            writer.WriteAttributeString("xmlns", "http://www.w3.org/1999/xhtml");
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// The object id is written with discard handling, so an importer that does not know this
        /// data drops it.
        /// </summary>
        protected static void ExportObjectId(XmlWriter writer, Guid objId, ref bool bPPXAddDataWritten)
        {
            if (!bPPXAddDataWritten)
            {
                writer.WriteStartElement("addData");
                bPPXAddDataWritten = true;
            }
            writer.WriteStartElement("data");
            writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/objectid");
            writer.WriteAttributeString("handleUnknown", "discard");
            writer.WriteStartElement("ObjectId");
            writer.WriteValue(objId.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Fixed identifiers available to subclasses through protected static access.
        /// </summary>
        protected static readonly Guid GUID_BUILDPROPERTY = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");
        protected static readonly Guid GUID_SIL2NONSAFEPRG_PROPERTY = new Guid("{659f0db8-8ca1-4ff8-b10b-78f7051a8139}");
        protected static readonly Guid GUID_SIL2EVLOBJECT_PROPERTY = new Guid("{0FC3AA33-C9BF-436A-B5E4-FCD0CCB10D58}");

        /// <summary>
        /// IBuildProperty3 provides a local exclusion flag, which is preferred; other
        /// implementations fall back to ExcludeFromBuild.
        /// </summary>
        protected static bool IsExcludedFromBuildLocal(IBuildProperty buip)
        {
            if (buip is IBuildProperty3)
                return ((IBuildProperty3)buip).ExcludeFromBuildLocal;
            return buip.ExcludeFromBuild;
        }

        /// <summary>
        /// Defers to the language model manager for this object's project and guid.
        /// </summary>
        protected static bool IsExcludedFromBuild(IMetaObject metaObject)
        {
            if (APEnvironment.LanguageModelMgr.IsExcludedFromBuild(metaObject.ProjectHandle, metaObject.ObjectGuid))
                return true;
            return false;
        }

        /// <summary>
        /// Writes build properties in a data element under addData. Nothing is written when the
        /// property is null or, for an IBuildProperty2, when every setting is at its default; an
        /// implementation that is not IBuildProperty2 always gets the element.
        /// </summary>
        protected static void ExportBuildProperty(XmlWriter writer, IBuildProperty buip, ref bool bPPXAddDataWritten)
        {
            if (buip == null)
                return;
            if (!AbstractPLCopenXMLExportObject.IsExcludedFromBuildLocal(buip) && !buip.External && !buip.EnableSystemCall &&
                    buip is IBuildProperty2 && !((IBuildProperty2)buip).LinkAlways && string.IsNullOrEmpty(buip.CompilerDefines))
                return;

            if (!bPPXAddDataWritten)
            {
                writer.WriteStartElement("addData");
                bPPXAddDataWritten = true;
            }
            writer.WriteStartElement("data");
            writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/buildproperties");
            writer.WriteAttributeString("handleUnknown", "implementation");
            ExportBuildProperty(writer, buip);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one child element per setting that differs from the default: flags as true, and
        /// the compiler defines as their text. It uses the same skip test as the wrapped form, so
        /// it also works when called on its own.
        /// </summary>
        protected static void ExportBuildProperty(XmlWriter writer, IBuildProperty buip)
        {
            if (buip == null)
                return;
            if (!AbstractPLCopenXMLExportObject.IsExcludedFromBuildLocal(buip) && !buip.External && !buip.EnableSystemCall &&
                    buip is IBuildProperty2 && !((IBuildProperty2)buip).LinkAlways && string.IsNullOrEmpty(buip.CompilerDefines))
                return;

            writer.WriteStartElement("BuildProperties");
            if (AbstractPLCopenXMLExportObject.IsExcludedFromBuildLocal(buip))
            {
                writer.WriteStartElement("ExcludeFromBuild");
                writer.WriteValue(true);
                writer.WriteEndElement();
            }
            if (buip.External)
            {
                writer.WriteStartElement("ExternalImplementation");
                writer.WriteValue(true);
                writer.WriteEndElement();
            }
            if (buip.EnableSystemCall)
            {
                writer.WriteStartElement("EnableSystemCall");
                writer.WriteValue(true);
                writer.WriteEndElement();
            }
            if (buip is IBuildProperty2 && ((IBuildProperty2)buip).LinkAlways)
            {
                writer.WriteStartElement("LinkAlways");
                writer.WriteValue(true);
                writer.WriteEndElement();
            }
            if (!string.IsNullOrEmpty(buip.CompilerDefines))
            {
                writer.WriteStartElement("CompilerDefines");
                writer.WriteValue(buip.CompilerDefines);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the non-safe program marker in a data element. Nothing happens when either
        /// argument is null or when the build property passes the same default test as
        /// ExportBuildProperty.
        /// </summary>
        protected static void ExportSIL2NonSafePRGObjectProperty(XmlWriter writer, IBuildProperty buip,
                IObjectProperty opSIL2NonSafePRG, ref bool bPPXAddDataWritten)
        {
            if (buip == null || opSIL2NonSafePRG == null)
                return;
            if (!AbstractPLCopenXMLExportObject.IsExcludedFromBuildLocal(buip) && !buip.External && !buip.EnableSystemCall &&
                    buip is IBuildProperty2 && !((IBuildProperty2)buip).LinkAlways && string.IsNullOrEmpty(buip.CompilerDefines))
                return;

            if (!bPPXAddDataWritten)
            {
                writer.WriteStartElement("addData");
                bPPXAddDataWritten = true;
            }
            writer.WriteStartElement("data");
            writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/sil2objectproperties");
            writer.WriteAttributeString("handleUnknown", "implementation");
            ExportSIL2NonSafePRGObjectProperty(writer, buip, opSIL2NonSafePRG);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes SIL2ObjectProperties, holding IsNonSafePRG only when the object property is
        /// present; a null build property or all-default build settings write nothing.
        /// </summary>
        protected static void ExportSIL2NonSafePRGObjectProperty(XmlWriter writer, IBuildProperty buip, IObjectProperty opSIL2NonSafePRG)
        {
            if (buip == null)
                return;
            if (!AbstractPLCopenXMLExportObject.IsExcludedFromBuildLocal(buip) && !buip.External && !buip.EnableSystemCall &&
                    buip is IBuildProperty2 && !((IBuildProperty2)buip).LinkAlways && string.IsNullOrEmpty(buip.CompilerDefines))
                return;

            writer.WriteStartElement("SIL2ObjectProperties");
            if (opSIL2NonSafePRG != null)
            {
                writer.WriteStartElement("IsNonSafePRG");
                writer.WriteValue(true);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the variable's input assignments as data under addData. Variables that are not
        /// IVariable3, or that have no assignments, leave the output and the flag untouched. Within
        /// each assignment, Name and Value are left out when that side is null or a null
        /// expression.
        /// </summary>
        protected static void ExportInputAssignments(XmlWriter writer, IVariable variable, ref bool bAddDataWritten)
        {
            IAssignmentExpression[] inputAssignments = (variable as IVariable3)?.InputAssignments;
            if (inputAssignments == null || inputAssignments.Length == 0)
                return;
            if (!bAddDataWritten)
            {
                writer.WriteStartElement("addData");
                bAddDataWritten = true;
            }
            writer.WriteStartElement("data");
            writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/inputassignments");
            writer.WriteAttributeString("handleUnknown", "implementation");
            writer.WriteStartElement("InputAssignments");
            foreach (IAssignmentExpression inputAssignment in inputAssignments)
            {
                writer.WriteStartElement("InputAssignment");
                if (inputAssignment.LValue != null && !(inputAssignment.LValue is INullExpression))
                    writer.WriteElementString("Name", inputAssignment.LValue.ToString());
                if (inputAssignment.RValue != null && !(inputAssignment.RValue is INullExpression))
                    writer.WriteElementString("Value", inputAssignment.RValue.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Copies the variable's attributes into a new dictionary, since the writer below removes
        /// entries from what it is given; a null variable or attribute list gives null and writes
        /// nothing.
        /// </summary>
        protected static void ExportAttributes(XmlWriter writer, IVariable variable, ref bool bAddDataWritten)
        {
            LDictionary<string, string> hAttributes = null;
            if (variable != null && variable.Attributes != null)
            {
                foreach (string s in variable.Attributes)
                {
                    if (hAttributes == null)
                        hAttributes = new LDictionary<string, string>();
                    hAttributes[s] = variable.GetAttributeValue(s);
                }
            }
            AbstractPLCopenXMLExportObject.ExportAttributes(writer, hAttributes, ref bAddDataWritten);
        }

        /// <summary>
        /// Same copy step as for variables, applied to a signature's attributes.
        /// </summary>
        internal static void ExportAttributes(XmlWriter writer, ISignature signature, ref bool bAddDataWritten)
        {
            LDictionary<string, string> hAttributes = null;
            if (signature != null && signature.Attributes != null)
            {
                foreach (string s in signature.Attributes)
                {
                    if (hAttributes == null)
                        hAttributes = new LDictionary<string, string>();
                    hAttributes[s] = signature.GetAttributeValue(s);
                }
            }
            AbstractPLCopenXMLExportObject.ExportAttributes(writer, hAttributes, ref bAddDataWritten);
        }

        /// <summary>
        /// Removes internal attributes, then writes the rest as Attribute elements in one data
        /// element under addData. If nothing is left, nothing is written and the flag stays as it
        /// was.
        /// </summary>
        private static void ExportAttributes(XmlWriter writer, IDictionary<string, string> attributes, ref bool bAddDataWritten)
        {
            if (attributes == null)
                return;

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

            if (attributes != null && attributes.Count > 0)
            {
                if (!bAddDataWritten)
                {
                    writer.WriteStartElement("addData");
                    bAddDataWritten = true;
                }
                writer.WriteStartElement("data");
                writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/attributes");
                writer.WriteAttributeString("handleUnknown", "implementation");
                writer.WriteStartElement("Attributes");
                foreach (KeyValuePair<string, string> kvAttr in attributes)
                {
                    writer.WriteStartElement("Attribute");
                    writer.WriteAttributeString("Name", kvAttr.Key);
                    // An attribute without a value is written with its name only.
                    if (kvAttr.Value != null)
                        writer.WriteAttributeString("Value", kvAttr.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes variable attributes as a bare Attributes element with no addData or data wrapper,
        /// for callers that place them themselves.
        /// </summary>
        internal static void ExportAttributesNoAddData(XmlWriter writer, IVariable variable)
        {
            LDictionary<string, string> hAttributes = null;
            if (variable != null && variable.Attributes != null)
            {
                foreach (string s in variable.Attributes)
                {
                    if (hAttributes == null)
                        hAttributes = new LDictionary<string, string>();
                    hAttributes[s] = variable.GetAttributeValue(s);
                }
            }
            AbstractPLCopenXMLExportObject.ExportAttributesNoAddData(writer, hAttributes);
        }

        /// <summary>
        /// Signature form of the bare attribute writer.
        /// </summary>
        internal static void ExportAttributesNoAddData(XmlWriter writer, ISignature signature)
        {
            LDictionary<string, string> hAttributes = null;
            if (signature != null && signature.Attributes != null)
            {
                foreach (string s in signature.Attributes)
                {
                    if (hAttributes == null)
                        hAttributes = new LDictionary<string, string>();
                    hAttributes[s] = signature.GetAttributeValue(s);
                }
            }
            AbstractPLCopenXMLExportObject.ExportAttributesNoAddData(writer, hAttributes);
        }

        /// <summary>
        /// Removes a different set of internal attributes from the addData form: message guid, set
        /// and get are removed as well, while the checksum and similar names removed there are
        /// kept.
        /// </summary>
        private static void ExportAttributesNoAddData(XmlWriter writer, IDictionary<string, string> attributes)
        {
            if (attributes == null)
                return;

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

            if (attributes != null && attributes.Count > 0)
            {
                writer.WriteStartElement("Attributes");
                foreach (KeyValuePair<string, string> kvAttr in attributes)
                {
                    writer.WriteStartElement("Attribute");
                    writer.WriteAttributeString("Name", kvAttr.Key);
                    if (kvAttr.Value != null)
                        writer.WriteAttributeString("Value", kvAttr.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Returns the first non-null signature found across all precompile contexts, or null when
        /// no context knows the object.
        /// </summary>
        protected static ISignature FindSignature(Guid objectGuid)
        {
            return APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, false)
                .Select(pcc => pcc.GetSignature(objectGuid))
                .FirstOrDefault(sign => sign != null);
        }

        /// <summary>
        /// Overridable by subclasses; the base class supplies the default Guid.
        /// </summary>
        protected virtual Guid DuplicationModeProperty => default(Guid);

        /// <summary>
        /// Writes the SFC embedded marker in a data element under addData, only when bEmbedded is
        /// true; otherwise both the output and the flag stay untouched.
        /// </summary>
        protected void ExportDuplicationModeProperty(XmlWriter writer, bool bEmbedded, ref bool bPPXAddDataWritten)
        {
            if (!bEmbedded)
                return;
            if (!bPPXAddDataWritten)
            {
                writer.WriteStartElement("addData");
                bPPXAddDataWritten = true;
            }
            writer.WriteStartElement("data");
            writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/sfc_embedded");
            writer.WriteAttributeString("handleUnknown", "implementation");
            this.ExportDuplicationModeProperty(writer, bEmbedded);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an SFCEmbedded element with the value true, or nothing when bEmbedded is false.
        /// </summary>
        protected void ExportDuplicationModeProperty(XmlWriter writer, bool bEmbedded)
        {
            if (!bEmbedded)
                return;
            writer.WriteStartElement("SFCEmbedded");
            writer.WriteAttributeString("value", "true");
            writer.WriteEndElement();
        }
    }
}
