/*
 * Writes project objects into PLCopen XML: data types, unions, POUs, interfaces, device
 * configurations and actions each become one XML element through their own Export override. Each
 * export object takes a project handle and object GUID, looks up the object's compiled signature,
 * and reports an error instead of writing anything when no signature can be found or built.
 * Vendor-specific extras go into a single addData element per object. A bool passed by ref through
 * every helper records whether that element is already open, so it is opened at most once and
 * closed once at the end. Configurations build their child export objects in a fixed sort order
 * and write them either inline or nested inside addData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;

using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.PLCopenXML
{
    #region DataTypePLCopenXMLExportObject

    /// <summary>
    /// Exports a user-defined data type as a dataType element. It has no child export objects and
    /// does not need a parent object to be exported.
    /// </summary>
    class DataTypePLCopenXMLExportObject : AbstractPLCopenXMLExportObject
    {
        IDUTObject _dutObject;

        internal DataTypePLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, IDUTObject dutObject)
            : base(parent, nProjectHandle, objectGuid)
        {
            _dutObject = dutObject;
        }
        public override IPLCopenXMLExportObject[] Children
        {
            get { return null; }
        }
        public override PLCopenXMLObjectType Type
        {
            get { return PLCopenXMLObjectType.DUT; }
        }
        public override bool RequiresParentObject
        {
            get { return false; }
        }

        /// <summary>
        /// Steps run in a fixed order: signature lookup, baseType and initial value, then every
        /// addData block, then documentation after addData is closed. Writing any addData block
        /// after the close would produce a second addData element.
        /// </summary>
        internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
        {
            ISignature signature = FindSignature(ObjectGuid);
            IBuildProperty propBuild = _dutObject.MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
            // Objects excluded from build may have no compiled signature, so one is built from the
            // meta object. Other objects without a signature fall through to the error below.
            if (signature == null && IsExcludedFromBuild(_dutObject.MetaObject))
                signature = CreateSignature(_dutObject.MetaObject);
            // On error nothing is written, not even the start element, so the surrounding document
            // stays well formed.
            if (signature == null)
            {
                reporter.ReportError(ProjectHandle, ObjectGuid, PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ExportError_SignatureMissing);
                return;
            }
            writer.WriteStartElement("dataType");
            writer.WriteAttributeString("name", Name);

            IExpression value;
            IList<KeyValuePair<string, string>> comments;
            // Besides writing the base type, this returns the initial value expression (null when
            // there is none) and a list of name/comment pairs that are filled for enumeration
            // values.
            ExportPPXDataType(writer, "baseType", ProjectHandle, ObjectGuid, signature, reporter, out value, out comments);
            if (value != null)
                ExportPPXValue(writer, "initialValue", value);

            // Stays true from the moment any helper opens addData; each later helper then only
            // appends data children and the element is closed once at the end.
            bool bPPXAddDataWritten = false;

            // Only ISignature2 carries a base expression; when present, addData is opened here
            // unconditionally because nothing has opened it yet at this point.
            if (signature is ISignature2 && ((ISignature2)signature).BaseExpression != null)
            {
                bPPXAddDataWritten = true;
                writer.WriteStartElement("addData");
                writer.WriteStartElement("data");
                writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/datatypeinheritance");
                writer.WriteAttributeString("handleUnknown", "implementation");
                writer.WriteStartElement("Inheritance");
                writer.WriteElementString("Extends", ((ISignature2)signature).BaseExpression.ToString());
                writer.WriteEndElement(); // Inheritance
                writer.WriteEndElement(); // data
            }

            // Each pair becomes an EnumValue with its name and an xhtml Documentation node, e.g. a
            // pair with key Red and text "stop state" yields Name Red and the text inside xhtml.
            if (comments != null && comments.Count > 0)
            {
                // The inheritance block may already have opened addData, so it is only opened here
                // when it is still closed.
                if (!bPPXAddDataWritten)
                {
                    writer.WriteStartElement("addData");
                    bPPXAddDataWritten = true;
                }
                writer.WriteStartElement("data");
                writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/enumvaluedocumentation");
                writer.WriteAttributeString("handleUnknown", "implementation");
                writer.WriteStartElement("EnumValueDocumentation");
                foreach (KeyValuePair<string, string> pair in comments)
                {
                    writer.WriteStartElement("EnumValue");
                    writer.WriteElementString("Name", pair.Key);
                    writer.WriteStartElement("Documentation");
                    writer.WriteStartElement("xhtml");
                    writer.WriteAttributeString("xmlns", "http://www.w3.org/1999/xhtml");
                    // WriteString escapes markup characters, so the comment text is stored as
                    // plain text inside the xhtml node, not as parsed markup.
                    writer.WriteString(pair.Value);
                    writer.WriteEndElement(); // xhtml
                    writer.WriteEndElement();// Documentation
                    writer.WriteEndElement();// EnumValue
                }
                writer.WriteEndElement(); // EnumValueDocumentation
                writer.WriteEndElement(); // data
            }

            // export attributes
            ExportAttributes(writer, signature, ref bPPXAddDataWritten);

            // export build properties
            ExportBuildProperty(writer, propBuild, ref bPPXAddDataWritten);

            // export plain text
            if (settings.ExportDeclarationsAsPlainText)
                ExportInterfaceAsPlainText(writer, _dutObject.Interface, ref bPPXAddDataWritten);

            // The object GUID is only written when the folder structure is exported, so an import
            // can restore the object's place in the project tree.
            if (settings.ExportFolderStructure)
                ExportObjectId(writer, _dutObject.MetaObject.ObjectGuid, ref bPPXAddDataWritten);

            // now add optional add data provided by customer
            ExportCustomerAddData(writer, ref bPPXAddDataWritten, _dutObject, PLCopenXMLObjectType.DUT, reporter);

            // Closes the addData opened by whichever helper wrote first; when no helper wrote
            // anything, no addData element exists.
            if (bPPXAddDataWritten)
                writer.WriteEndElement(); // addData
            
            // Documentation is written after addData, and only for ISignature3 signatures with a
            // non-empty comment.
            if (signature is ISignature3 && !String.IsNullOrEmpty(((ISignature3)signature).Comment))
                ExportDocumentation(writer, ((ISignature3)signature).Comment);

            writer.WriteEndElement(); // </dataType>
        }
    }

    #endregion

    #region UnionPLCopenXMLExportObject

    /// <summary>
    /// Exports a union data type as a union element with its member variables, using the same
    /// signature fallback and addData handling as the data type export.
    /// </summary>
    class UnionPLCopenXMLExportObject : AbstractPLCopenXMLExportObject
    {
        IDUTObject _dutObject;

        internal UnionPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, IDUTObject dutObject)
            : base(parent, nProjectHandle, objectGuid)
        {
            _dutObject = dutObject;
        }

        public override IPLCopenXMLExportObject[] Children
        {
            get { return null; }
        }
        public override PLCopenXMLObjectType Type
        {
            get { return PLCopenXMLObjectType.Union; }
        }
        public override bool RequiresParentObject
        {
            get { return false; }
        }

        internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
        {
            ISignature signature = FindSignature(ObjectGuid);
            IBuildProperty propBuild = _dutObject.MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
            if (signature == null && IsExcludedFromBuild(_dutObject.MetaObject))
                signature = CreateSignature(_dutObject.MetaObject);
            if (signature == null)
            {
                reporter.ReportError(ProjectHandle, ObjectGuid, PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ExportError_SignatureMissing);
                return;
            }
            writer.WriteStartElement("union");
            writer.WriteAttributeString("name", Name);

            // Members whose original name contains a double underscore are left out, e.g. a member
            // named a__b is skipped while aValue is exported.
            LList<IVariable> vars = new LList<IVariable>();
            foreach (IVariable var in signature.All)
            {
                if (!var.OrgName.Contains("__"))
                    vars.Add(var);
            }
            ExportVariables(writer, ProjectHandle, ObjectGuid, vars, reporter);

            // export attributes
            bool bPPXAddDataWritten = false;
            ExportAttributes(writer, signature, ref bPPXAddDataWritten);

            // export build properties
            ExportBuildProperty(writer, propBuild, ref bPPXAddDataWritten);

            // export plain text
            if (settings.ExportDeclarationsAsPlainText)
                ExportInterfaceAsPlainText(writer, _dutObject.Interface, ref bPPXAddDataWritten);

            if (settings.ExportFolderStructure)
                ExportObjectId(writer, _dutObject.MetaObject.ObjectGuid, ref bPPXAddDataWritten);

            // export customer optional add data
            ExportCustomerAddData(writer, ref bPPXAddDataWritten, _dutObject, PLCopenXMLObjectType.Union, reporter);

            if (bPPXAddDataWritten)
                writer.WriteEndElement(); // addData

            if (signature is ISignature3 && !String.IsNullOrEmpty(((ISignature3)signature).Comment))
                ExportDocumentation(writer, ((ISignature3)signature).Comment);

            writer.WriteEndElement(); // </union>
        }
    }

    #endregion

    #region POUPLCopenXMLExportObject

    /// <summary>
    /// Exports a program, function or function block as a pou element. Its actions, transitions,
    /// methods and properties are child export objects written from within this element.
    /// </summary>
    class POUPLCopenXMLExportObject : AbstractPLCopenXMLExportObject
    {
        IPLCopenXMLExportObject[] _children;
        IPOUObject _pouObject;

        internal POUPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, IPOUObject pouObject)
            : base(parent, nProjectHandle, objectGuid)
        {
            // Child export objects are created once in the constructor, so Children returns the
            // same array on every call.
            _children = CreateChildObjects(nProjectHandle, objectGuid);
            _pouObject = pouObject;
        }
        public override IPLCopenXMLExportObject[] Children
        {
            get { return _children; }
        }
        public override PLCopenXMLObjectType Type
        {
            get { return PLCopenXMLObjectType.POU; }
        }
        public override bool RequiresParentObject
        {
            get { return false; }
        }

        internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
        {
            ISignature signature = FindSignature(ObjectGuid);
            IBuildProperty propBuild = _pouObject.MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
            IObjectProperty propSIL2 = _pouObject.MetaObject.GetProperty(GUID_SIL2NONSAFEPRG_PROPERTY);
            if (signature == null && IsExcludedFromBuild(_pouObject.MetaObject))
                signature = CreateSignature(_pouObject.MetaObject);
            if (signature == null)
            {
                reporter.ReportError(ProjectHandle, ObjectGuid, PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ExportError_SignatureMissing);
                return;
            }
            writer.WriteStartElement("pou");
            writer.WriteAttributeString("name", Name);

            // Only these three POU types get a pouType attribute; any other type leaves the
            // attribute out.
            switch (signature.POUType)
            {
                case Operator.Function:
                    writer.WriteAttributeString("pouType", "function");
                    break;
                case Operator.FunctionBlock:
                    writer.WriteAttributeString("pouType", "functionBlock");
                    break;
                case Operator.Program:
                    writer.WriteAttributeString("pouType", "program");
                    break;
            }

            // export interface (if any)
            ExportInterface(writer, ProjectHandle, ObjectGuid, _pouObject.Interface, signature, signature.Name, settings, reporter, true);
            // export children (if any)
            ExportChildren(writer, "actions", PLCopenXMLObjectType.Action, settings, reporter);
            // Actions and transitions are written as plain PLCopen elements before the body, while
            // methods and properties go into addData after the body.
            ExportChildren(writer, "transitions", PLCopenXMLObjectType.Transition, settings, reporter);

            // export body (if any)
            if (_pouObject.Implementation != null)
                ExportBody(writer, ProjectHandle, ObjectGuid, _pouObject.Implementation, reporter);

            // The flag is declared only after the body because every following block lives inside
            // the single addData element that follows the body.
            bool bPPXAddDataWritten = false;

            // export methods
            ExportChildrenEx(writer, "http://www.3s-software.com/plcopenxml/method", PLCopenXMLObjectType.Method, settings, reporter, ref bPPXAddDataWritten);
            // export properties
            ExportChildrenEx(writer, "http://www.3s-software.com/plcopenxml/property", PLCopenXMLObjectType.Property, settings, reporter, ref bPPXAddDataWritten);


            // export build properties
            ExportBuildProperty(writer, propBuild, ref bPPXAddDataWritten);


            // export sil2 non safe property
            ExportSIL2NonSafePRGObjectProperty(writer, propBuild, propSIL2, ref bPPXAddDataWritten);


            // Every registered property provider may add its own data children and shares the same
            // flag, so a provider that opens addData prevents a second one.
            foreach (IPLCopenXMLObjectPropertyProvider propProvider in APEnvironment.ObjectPropertyProviders)
            {
                propProvider.ExportProperties(writer, _pouObject, ref bPPXAddDataWritten);
            }

            // export plain text
            if (settings.ExportDeclarationsAsPlainText)
                ExportInterfaceAsPlainText(writer, _pouObject.Interface, ref bPPXAddDataWritten);

            if (settings.ExportFolderStructure)
                ExportObjectId(writer, _pouObject.MetaObject.ObjectGuid, ref bPPXAddDataWritten);

            // The POU object is read through IPOUObject3 to get its check function kind; a kind of
            // None writes nothing.
            CheckFunctionSelection eKindOfCheckFunction = (_pouObject as IPOUObject3).KindOfCheckFunction;
            if (eKindOfCheckFunction != CheckFunctionSelection.None)
                ExportCheckFunction(writer, eKindOfCheckFunction, ref bPPXAddDataWritten);

            // export customer optional add data
            ExportCustomerAddData(writer, ref bPPXAddDataWritten, _pouObject, PLCopenXMLObjectType.POU, reporter);

            if (bPPXAddDataWritten)
                writer.WriteEndElement(); // addData

            writer.WriteEndElement(); // </pou>
        }

        /// <summary>
        /// Writes the check function kind as its own data block, opening addData first if no
        /// earlier block did.
        /// </summary>
        private void ExportCheckFunction(XmlWriter writer, CheckFunctionSelection chfs, ref bool bPPXAddDataWritten)
        {
            if (!bPPXAddDataWritten)
            {
                writer.WriteStartElement("addData");
                bPPXAddDataWritten = true;
            }
            writer.WriteStartElement("data");
            writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/checkfunction");
            writer.WriteAttributeString("handleUnknown", "discard");
            writer.WriteStartElement("CheckFunction");
            // The enum value is written by its member name as returned by ToString.
            writer.WriteValue(chfs.ToString());
            writer.WriteEndElement(); // CheckFunction
            writer.WriteEndElement(); // data
        }
    }

    #endregion

    #region InterfacePLCopenXMLExportObject

    /// <summary>
    /// Exports an interface as an Interface element. Its methods and properties are written as
    /// direct child elements rather than inside addData.
    /// </summary>
    class InterfacePLCopenXMLExportObject : AbstractPLCopenXMLExportObject
    {
        IPLCopenXMLExportObject[] _children;
        IInterfaceObject _interfaceObject;

        internal InterfacePLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, IInterfaceObject interfaceObject)
            : base(parent, nProjectHandle, objectGuid)
        {
            _children = CreateChildObjects(nProjectHandle, objectGuid);
            _interfaceObject = interfaceObject;
        }
        public override IPLCopenXMLExportObject[] Children
        {
            get { return _children; }
        }
        public override PLCopenXMLObjectType Type
        {
            get { return PLCopenXMLObjectType.Interface; }
        }
        public override bool RequiresParentObject
        {
            get { return false; }
        }

        internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
        {
            ISignature signature = FindSignature(ObjectGuid);
            IBuildProperty propBuild = _interfaceObject.MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
            if (signature == null && IsExcludedFromBuild(_interfaceObject.MetaObject))
                signature = CreateSignature(_interfaceObject.MetaObject);
            if (signature == null)
            {
                reporter.ReportError(ProjectHandle, ObjectGuid, PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ExportError_SignatureMissing);
                return;
            }
            writer.WriteStartElement("Interface");
            writer.WriteAttributeString("name", Name);

            // Here the object GUID is an attribute of the element itself, not a data block inside
            // addData as for the other object kinds.
            if (settings.ExportFolderStructure)
                writer.WriteAttributeString("ObjectId", _interfaceObject.MetaObject.ObjectGuid.ToString());

            // export methods
            ExportChildren(writer, "Methods", PLCopenXMLObjectType.Method, settings, reporter);
            // export properties
            ExportChildren(writer, "Properties", PLCopenXMLObjectType.Property, settings, reporter);

            // The base interface is written as a direct Inheritance element, without an addData
            // wrapper.
            if (signature is ISignature2 && ((ISignature2)signature).BaseExpression != null)
            {
                writer.WriteStartElement("Inheritance");
                writer.WriteElementString("Extends", ((ISignature2)signature).BaseExpression.ToString());
                writer.WriteEndElement(); // Inheritance
            }

            // export attributes
            ExportAttributesNoAddData(writer, signature);

            // export build properties
            ExportBuildProperty(writer, propBuild);

            // export plain text
            if (settings.ExportDeclarationsAsPlainText)
                ExportInterfaceAsPlainText(writer, _interfaceObject.Interface);


            // export documentation
            if (signature is ISignature3 && !String.IsNullOrEmpty(((ISignature3)signature).Comment))
                ExportDocumentation(writer, ((ISignature3)signature).Comment);

            // These helpers do not use addData for this element kind, so the flag starts false and
            // only customer data can open addData, after the documentation.
            bool bPPXAddDataWritten = false;
            // now add optional add data provided by customer
            ExportCustomerAddData(writer, ref bPPXAddDataWritten, _interfaceObject, PLCopenXMLObjectType.Interface, reporter);

            if (bPPXAddDataWritten)
                writer.WriteEndElement(); // addData

            writer.WriteEndElement(); // </Interface>
        }
    }

    #endregion

    #region ConfigurationPLCopenXMLExportObject

    /// <summary>
    /// Exports a device or an explicit connector as a configuration element. Child objects of
    /// device type become nested configurations inside addData; all others are written inline.
    /// </summary>
    class ConfigurationPLCopenXMLExportObject : AbstractPLCopenXMLExportObject
    {
        IPLCopenXMLExportObject[] _children;
        IDeviceObject _deviceObject;
        /// <summary>
        /// Exactly one of _deviceObject and _econ is set, depending on which constructor was used;
        /// Export branches on this.
        /// </summary>
        IExplicitConnector _econ;

        internal ConfigurationPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, IDeviceObject deviceObject)
            : base(parent, nProjectHandle, objectGuid)
        {
            _deviceObject = deviceObject;
            _children = GetChildren(nProjectHandle, objectGuid);
        }

        /// <summary>
        /// Builds a configuration for an explicit connector instead of a device; children are
        /// collected the same way.
        /// </summary>
        internal ConfigurationPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, IExplicitConnector econ)
            : base(parent, nProjectHandle, objectGuid)
        {
            _econ = econ;
            _children = GetChildren(nProjectHandle, objectGuid);
        }

        /// <summary>
        /// Collects export objects for the device's sub-objects in a stable order. Sub-objects of a
        /// PLC logic object are lifted one level up, so their export objects become direct children
        /// of this configuration.
        /// </summary>
        private IPLCopenXMLExportObject[] GetChildren(int nProjectHandle, Guid objectGuid)
        {
            LList<IPLCopenXMLExportObject> content = null;
            IMetaObjectStub deviceStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);

            LList<IMetaObjectStub> subOBjectStubs = new LList<IMetaObjectStub>();
            foreach (Guid guid in deviceStub.SubObjectGuids)
            {
                IMetaObjectStub subOBjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(deviceStub.ProjectHandle, guid);
                subOBjectStubs.Add(subOBjectStub);
            }
            // Sub-objects not implementing IOrderedSubObjects get index -1 and sort first by name;
            // ordered ones follow by their Index. For example, unordered B and A with ordered
            // indexes 3 and 1 give A, B, 1, 3.
            subOBjectStubs.Sort(delegate(IMetaObjectStub mos1, IMetaObjectStub mos2)
            {
                int index1 = typeof(IOrderedSubObjects).IsAssignableFrom(mos1.ObjectType) ? mos1.Index : -1;
                int index2 = typeof(IOrderedSubObjects).IsAssignableFrom(mos2.ObjectType) ? mos2.Index : -1;
                if (index1 < 0 && index2 < 0)
                    return mos1.Name.CompareTo(mos2.Name);
                else if (index1 >= 0 && index2 >= 0)
                    return index1 - index2;
                else if (index1 >= 0)
                    return 1;
                return -1;
            }
                   );

            foreach (IMetaObjectStub mos in subOBjectStubs)
            {
                Guid childGuid = mos.ObjectGuid;
                // CreateObject returns null for object kinds that are not exported, and those are
                // skipped.
                IPLCopenXMLExportObject obj = AbstractPLCopenXMLExportObject.CreateObject(this, deviceStub.ProjectHandle, childGuid);
                if (obj != null)
                {
                    if (content == null)
                        content = new LList<IPLCopenXMLExportObject>();
                    content.Add(obj);
                }
                // The PLC logic object may itself yield an export object above; its sub-objects
                // are still added directly to this configuration.
                if (typeof(PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject).IsAssignableFrom(mos.ObjectType))
                {
                    foreach (Guid guidChild in mos.SubObjectGuids)
                    {
                        IPLCopenXMLExportObject objChild = AbstractPLCopenXMLExportObject.CreateObject(this, deviceStub.ProjectHandle, guidChild);
                        if (objChild != null)
                        {
                            if (content == null)
                                content = new LList<IPLCopenXMLExportObject>();
                            content.Add(objChild);
                        }
                    }
                }
            }
            // Returns null rather than an empty array when no sub-object produced an export
            // object, and callers check for null.
            return content == null ? null : content.ToArray();
        }


        public override IPLCopenXMLExportObject[] Children
        {
            get { return _children; }
        }
        public override PLCopenXMLObjectType Type
        {
            get { return PLCopenXMLObjectType.Device; }
        }
        public override bool RequiresParentObject
        {
            get { return false; }
        }
        internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
        {
            writer.WriteStartElement("configuration");
            writer.WriteAttributeString("name", Name);

            // export children like task configuration and resources
            if (_children != null)
            {
                // Non-device children such as task configuration and resources are written inline,
                // and only when they are marked for export.
                foreach (AbstractPLCopenXMLExportObject child in _children)
                {
                    if (child.Type != PLCopenXMLObjectType.Device && child.MarkedForExport)
                        child.Export(writer, settings, reporter);
                }
            }

            // addData is always opened here because the device or connector data block is always
            // written, so the flag starts true.
            bool bPPXAddDataWritten = true;
            writer.WriteStartElement("addData");

            // export device informations as addData
            writer.WriteStartElement("data");
            if (_deviceObject != null)
            {
                // A missing device description aborts the export with an exception, except for
                // slot devices without an inner device object, which count as virtual modules.
                if (!CheckDevdescInstalled(_deviceObject.DeviceIdentification))
                {
                    bool bIsVirtualModule = false;
                    if (_deviceObject is ISlotDeviceObject)
                        bIsVirtualModule = ((_deviceObject as ISlotDeviceObject).GetDeviceObject() == null);
                    if (!bIsVirtualModule)
                        throw new Exception("No devdesc installed for '" + _deviceObject.MetaObject.Name + "'");
                }
                // Devices with a non-empty dtmProgID still export, but a warning is reported for
                // them.
                if (_deviceObject.Attributes["dtmProgID"] != null && _deviceObject.Attributes["dtmProgID"] != string.Empty)
                {
                    string strMessage = String.Format(PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ExportWarning_DtmsNotSupported, _deviceObject.MetaObject.Name);
                    reporter.ReportWarning(_deviceObject.MetaObject.ProjectHandle, _deviceObject.MetaObject.ObjectGuid, strMessage);
                }
                writer.WriteAttributeString("name", "Device");
                writer.WriteAttributeString("handleUnknown", "discard");
                // The device's own content is written by an exporter created for the "PLCopen"
                // format, inside the data element opened above.
                IDeviceExporterFactory devExpFactory = APEnvironment.CreatePLCopenDeviceExporterFactory();
                Debug.Assert(devExpFactory != null);
                IDeviceExporter devExport = devExpFactory.CreateExporter("PLCopen");
                devExport.Export(writer, _deviceObject);
            }
            else if (_econ != null)
            {
                // For a connector, only its connector ID is stored.
                writer.WriteAttributeString("name", "ExplicitConnector");
                writer.WriteAttributeString("handleUnknown", "discard");
                writer.WriteStartElement("ExplicitConnector");
                writer.WriteAttributeString("connectorID", _econ.ConnectorId.ToString());
                writer.WriteEndElement(); // ExplicitConnector
            }
            writer.WriteEndElement(); // data (inner)

            // export task config and resource declaration as addData
            if (_children != null && _children.Length > 0)
            {
                // Written whenever there are any children, even if none of them is a device; child
                // devices become nested configuration elements here.
                writer.WriteStartElement("data");
                writer.WriteAttributeString("name", "configurations");
                writer.WriteAttributeString("handleUnknown", "discard");
                writer.WriteStartElement("configurations");
                foreach (AbstractPLCopenXMLExportObject child in _children)
                {
                    if (child.Type == PLCopenXMLObjectType.Device && child.MarkedForExport)
                        child.Export(writer, settings, reporter);
                }
                writer.WriteEndElement(); // configurations
                writer.WriteEndElement(); // data (outer)
            }

            if (settings.ExportFolderStructure)
                ExportObjectId(writer, ObjectGuid, ref bPPXAddDataWritten);

            // now add optional add data provided by customer
            ExportCustomerAddData(writer, ref bPPXAddDataWritten, (IObject)_deviceObject ?? (IObject)_econ, PLCopenXMLObjectType.Device, reporter);

            // Always true at this point, since addData was opened unconditionally above.
            if (bPPXAddDataWritten)
                writer.WriteEndElement(); // addData

            writer.WriteEndElement(); // </configuration>
        }

        /// <summary>
        /// A device description counts as installed when the device repository finds a device for
        /// the identification.
        /// </summary>
        private bool CheckDevdescInstalled(IDeviceIdentification deviceID)
        {
            IRepositorySource repSource;
            return APEnvironment.DeviceRepository.GetDevice(deviceID, out repSource) != null;
        }

        /// <summary>
        /// Orders configurations by the Index of their meta object stubs, both looked up in this
        /// object's project; e.g. indexes 2 and 5 give -3, so this one sorts first.
        /// </summary>
        internal int CompareTo(ConfigurationPLCopenXMLExportObject config)
        {
            IMetaObjectStub mosDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(this.ProjectHandle, this.ObjectGuid);
            IMetaObjectStub mosOther = APEnvironment.ObjectMgr.GetMetaObjectStub(this.ProjectHandle, config.ObjectGuid);
            return mosDevice.Index - mosOther.Index;
        }
    }

    #endregion

    #region ActionPLCopenXMLExportObject

    /// <summary>
    /// Exports an action as an action element that holds its body plus build, duplication mode,
    /// provider, folder and customer data in addData.
    /// </summary>
    class ActionPLCopenXMLExportObject : AbstractPLCopenXMLExportObject
    {
        IActionObject _actionObject;
        internal ActionPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, IActionObject actionObject)
            : base(parent, nProjectHandle, objectGuid)
        {
            _actionObject = actionObject;
        }
        public override IPLCopenXMLExportObject[] Children
        {
            get { return null; }
        }
        public override PLCopenXMLObjectType Type
        {
            get { return PLCopenXMLObjectType.Action; }
        }
        /// <summary>
        /// An action is only exported within its parent POU's element.
        /// </summary>
        public override bool RequiresParentObject
        {
            get { return true; }
        }

        internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
        {
            writer.WriteStartElement("action");
            writer.WriteAttributeString("name", Name);

            // export body
            ExportBody(writer, ProjectHandle, ObjectGuid, _actionObject.Implementation, reporter);

            // export build properties
            IBuildProperty propBuild = _actionObject.MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
            bool bPPXAddDataWritten = false;
            ExportBuildProperty(writer, propBuild, ref bPPXAddDataWritten);

            // The duplication mode property is looked up through the GUID returned by the override
            // below and only written when present.
            IActionObjectDuplicationModeProperty actionObjDupMode = _actionObject.MetaObject.GetProperty(DuplicationModeProperty) as IActionObjectDuplicationModeProperty;
            if (actionObjDupMode != null)
                ExportDuplicationModeProperty(writer, actionObjDupMode.Deep, ref bPPXAddDataWritten);

            foreach (IPLCopenXMLObjectPropertyProvider propProvider in APEnvironment.ObjectPropertyProviders)
            {
                propProvider.ExportProperties(writer, _actionObject, ref bPPXAddDataWritten);
            }


            if (settings.ExportFolderStructure)
                ExportObjectId(writer, _actionObject.MetaObject.ObjectGuid, ref bPPXAddDataWritten);

            // now add optional add data provided by customer
            ExportCustomerAddData(writer, ref bPPXAddDataWritten, _actionObject, PLCopenXMLObjectType.Action, reporter);

            if (bPPXAddDataWritten)
                writer.WriteEndElement(); // addData
            
            writer.WriteEndElement(); // </action>
        }

        /// <summary>
        /// Selects the GUID under which the duplication mode property of an action is stored in the
        /// meta object.
        /// </summary>
        protected override Guid DuplicationModeProperty
        {
            get { return GUID_ACTION_DUPLICATION_MODE_PROPERTY; }
        }
        protected readonly static Guid GUID_ACTION_DUPLICATION_MODE_PROPERTY = new Guid("{6A58C9AE-B0E2-4127-8D9C-CBFC36A09580}");

    }

    #endregion
}
