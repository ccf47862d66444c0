/*
 * Writes one interface property as a Property element. It holds an Interface child with the
 * property's result type and attributes, then one element per get or set accessor, then the build
 * flags. The property's variable is taken from the signature of the object that owns the property,
 * so export ends with a signature error when that signature or the variable is absent. As
 * initialised, the bNotImplementedYet flag makes CanBeExported return false and makes Export stop
 * at a not-supported warning, so the XML path runs only once that flag is cleared.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.IecXchange
{
    internal class InterfacePropertyIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        readonly IInterfacePropertyObject _propertyObject;
        /// <summary>
        /// Starts true; CanBeExported returns its negation, and while it is set Export reports a
        /// warning and writes nothing.
        /// </summary>
        internal bool bNotImplementedYet = true;

        internal InterfacePropertyIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, IInterfacePropertyObject propertyObject) : base(parent, node)
        {
            _propertyObject = propertyObject;

            // Child objects are built from the tree node at construction, so they exist before any
            // Export call.
            Children = CreateChildObjects(node);
        }

        public override IecXchangeObjectType Type
        {
            get { return IecXchangeObjectType.InterfaceProperty; }
        }

        internal override bool CanBeExported(out string reason)
        {
            // The reason text is filled in on every call, even when the result is true, so it is
            // meaningful only when false is returned.
            reason = String.Format(Resources.ExportWarning_NotSupportedByNorm, "Properties", this.Name);
            return !bNotImplementedYet; 
        }

        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            // Set before the checks, so the object counts as handled even when it is unmarked or
            // stops at a warning or error.
            HasBeenExported = true;
            
            if (!MarkedForExport)
                return;

            if (bNotImplementedYet)
            {
                reporter.ReportWarning(ProjectHandle, ObjectGuid, string.Format(Resources.ExportWarning_NotSupportedByNorm, "Properties", this.Name));
                return;
            }

            // The signature belongs to the parent object of the property, found through the
            // property's own stub.
            var guid = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid).ParentObjectGuid;
            ISignature signature = FindSignature(guid);
            var metaObjectParent = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, guid);
            // A parent excluded from build may have no signature to find, so one is created from
            // the parent's meta object instead.
            if (signature == null && IsExcludedFromBuild(metaObjectParent))
                signature = CreateSignature(metaObjectParent);

            if (signature == null)
            {
                reporter.ReportError(ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
                return;
            }

            // The property appears in the parent's signature as a variable with the property's
            // name; that variable's type becomes the ResultType below.
            IVariable propertyVariable = signature[Name];

            if (propertyVariable == null)
            {
                reporter.ReportError(ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
                return;
            }

            XElement elemProperty = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Property",
                                                                new XAttribute("name", Name));
            elem.Add(elemProperty);

            if (settings.ExportFolderStructure)
                elem.SetAttributeValue("objectId", this._propertyObject.MetaObject.ObjectGuid.ToString());
            

            XElement elemInterface = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Interface");         
            elemProperty.Add(elemInterface);

            ExportPPXDataType(elemInterface, "ResultType", propertyVariable.Type , GetAttributesDict(propertyVariable), ProjectHandle, ObjectGuid, reporter);

            ExportAttributesNoAddData(elemInterface, propertyVariable);


            // iterate accessors
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, this.ObjectGuid);
            // Sub-objects are checked by stub type first, so only accessor objects are loaded;
            // each match adds a GetAccessor or SetAccessor element under the Property element, in
            // sub-object order.
            foreach (var childGuid in stub.SubObjectGuids)
            {
                
                IMetaObjectStub stubChild = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, childGuid);

                if (typeof(IInterfacePropertyAccessorObject).IsAssignableFrom(stubChild.ObjectType))
                {

                    IInterfacePropertyAccessorObject accessorObject = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, stubChild.ObjectGuid).Object as IInterfacePropertyAccessorObject;

                    ExportAccessor(elemProperty, accessorObject, settings);
                }
                
            }
            
            // ================================
            //   export build flags
            // ================================

            IBuildProperty bpObject = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid).GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
            ExportBuildProperty(elemProperty, bpObject);

        }

        /// <summary>
        /// Adds an empty GetAccessor or SetAccessor element, chosen by IsGetAccessor, and fills in
        /// build flags only when the accessor has a meta object to read them from.
        /// </summary>
        private void ExportAccessor(XElement elem, IInterfacePropertyAccessorObject accessorObject, IIecXchangeExportSettings settings)
        {
            XElement elemAccessor = new XElement(IecXchangeNamespaces.NS_DEFAULT + (accessorObject.IsGetAccessor ? "GetAccessor" : "SetAccessor"));

            elem.Add(elemAccessor);

            // ================================
            //   export build flags
            // ================================

            if(accessorObject.MetaObject != null)
            {
                IBuildProperty bpObject = accessorObject.MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
                ExportBuildProperty(elemAccessor, bpObject);
            }


        }
    }
}
