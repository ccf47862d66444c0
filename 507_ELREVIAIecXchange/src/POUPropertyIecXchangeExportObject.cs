/*
 * Builds the XML "Property" element for a property of a POU. The constructor builds Children from
 * the export tree node. Export reads the property's signature from its parent POU. It writes an
 * Interface element with the return type, attributes and documentation, then one accessor element
 * for each child of an accessor type, then the build property. Export first sets HasBeenExported,
 * then returns early when the object is not marked for export. While bNotImplementedYet is set,
 * Export reports a not-supported warning and writes nothing.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Export object of a property of a POU
    /// </summary>
    internal class POUPropertyIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        /// <summary>
        /// Property object whose meta object GUID is written as the objectId attribute when the
        /// settings ask for the folder structure.
        /// </summary>
        private readonly IPropertyObject _propertyObject;

        /// <summary>
        /// While true, CanBeExported returns false and Export stops after its warning, before any
        /// signature lookup. The field is internal, so other code in this assembly can change it.
        /// </summary>
        internal bool bNotImplementedYet = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="POUPropertyIecXchangeExportObject" /> class.
        /// </summary>
        /// <param name="parent">The parent export object.</param>
        /// <param name="node">The correlating export tool tree node</param>
        /// <param name="propertyObject">The <see cref="IPropertyObject"/> this export object is related to.</param>
        internal POUPropertyIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, IPropertyObject propertyObject)
            : base(parent, node)
        {
            _propertyObject = propertyObject;
            // Export later walks these Children and writes one accessor element for each child
            // whose object type is a property accessor or an interface property accessor.
            Children = CreateChildObjects(node);
        }

        /// <summary>
        /// Gets the <see cref="IecXchangeObjectType">type</see> of this IecXchange export object.
        /// </summary>
        /// <value>The type of this export object.</value>
        public override IecXchangeObjectType Type
        {
            get
            {
                return IecXchangeObjectType.Property;
            }
        }

        /// <summary>
        /// Determines whether this instance can be exported.
        /// </summary>
        /// <param name="reason">The string which is filled with the reason.</param>
        /// <returns>A value indicating whether this instance can exported.</returns>
        internal override bool CanBeExported(out string reason)
        {
            // The reason text is set in every case, so it also holds the not-supported message
            // when the method returns true.
            reason = string.Format(Resources.ExportWarning_NotSupportedByNorm, "Properties", Name);

            return !bNotImplementedYet;
        }

        /// <summary>
        /// Exports the object.
        /// </summary>
        /// <param name="elem">The element to add this object to in an XML file.</param>
        /// <param name="settings">The export settings.</param>
        /// <param name="reporter">The <see cref="IIecXchangeReporter" /> instance used to report warnings and errors</param>
        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            // This is set before the MarkedForExport check, so it is true even for an object that
            // writes nothing.
            HasBeenExported = true;
            if (!MarkedForExport)
            {
                return;
            }

            if (bNotImplementedYet)
            {
                reporter.ReportWarning(ProjectHandle, ObjectGuid, string.Format(Resources.ExportWarning_NotSupportedByNorm, "Properties", Name));
                return;
            }

            // The property's signature belongs to the parent POU, so it is looked up by the
            // parent's GUID and not by the property's own GUID.
            Guid objParentGUID = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid).ParentObjectGuid;
            ISignature sign = FindSignature(objParentGUID);

            IMetaObject metaParent = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, objParentGUID);
            // A signature is built from the parent's meta object only when none was found and the
            // parent is excluded from build. Any other missing signature ends the export with an
            // error.
            if (sign == null && IsExcludedFromBuild(metaParent))
            {
                sign = CreateSignature(metaParent);
            }

            if (sign == null)
            {
                reporter.ReportError(ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
                return;
            }

            // The property shows up in the parent signature as a variable with the property's
            // name. Its type becomes the ReturnType and its comment becomes the documentation.
            var variable = sign[Name];

            if (variable == null)
            {
                reporter.ReportError(ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
                return;
            }

            // These sub-object GUIDs are read here and passed to the access modifier comparison
            // after the interface is written.
            List<Guid> lstSubObjectGuids = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid).SubObjectGuids.ToList();

            XElement propElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Property", new XAttribute("name", Name));
            elem.Add(propElem);
            if (settings.ExportFolderStructure)
            {
                propElem.SetAttributeValue("objectId", _propertyObject.MetaObject.ObjectGuid.ToString());
            }

            // create interface
            XElement interfaceElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Interface");
            propElem.Add(interfaceElem);
            // The return type is written with the variable's attributes, and a plain copy of those
            // attributes follows on the next line.
            ExportPPXDataType(interfaceElem, "ReturnType", variable.Type, GetAttributesDict(variable), ProjectHandle, ObjectGuid, reporter);
            ExportAttributesNoAddData(interfaceElem, variable);

            if (!string.IsNullOrEmpty(variable.Comment))
            {
                ExportDocumentation(interfaceElem, variable.Comment);
            }

            ExportAccessModifiersProperty(interfaceElem, lstSubObjectGuids);

            // A child of any type other than the two accessor kinds is skipped without a warning.
            foreach (IIecXchangeExportObject expChild in Children)
            {
                IMetaObjectStub metaChild = APEnvironment.ObjectMgr.GetMetaObjectStub(expChild.ProjectHandle, expChild.ObjectGuid);
                if (typeof(IPropertyAccessorObject).IsAssignableFrom(metaChild.ObjectType))
                {
                    // A regular accessor gets a full element with its implementation body and its
                    // own build property.
                    IPropertyAccessorObject propertyAccessor = APEnvironment.ObjectMgr.GetObjectToRead(metaChild.ProjectHandle, metaChild.ObjectGuid).Object as IPropertyAccessorObject;
                    ExportAccessor(propElem, propertyAccessor, metaChild.ObjectGuid, Name, settings, reporter);
                }
                else if (typeof(IInterfacePropertyAccessorObject).IsAssignableFrom(metaChild.ObjectType))
                {
                    IInterfacePropertyAccessorObject interfacePropertyAccessor = APEnvironment.ObjectMgr.GetObjectToRead(metaChild.ProjectHandle, metaChild.ObjectGuid).Object as IInterfacePropertyAccessorObject;
                    // An interface accessor has no implementation, so only its element and build
                    // property are written.
                    ExportInterfaceAccessor(propElem, interfacePropertyAccessor, settings);
                }
            }

            // export BuildProperty
            IBuildProperty pBuildProperty = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid).GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
            ExportBuildProperty(propElem, pBuildProperty);
        }

        /// <summary>
        /// Exports a property accessor
        /// </summary>
        /// <param name="elem">The parent XML element</param>
        /// <param name="accessorObject">The accessor object</param>
        /// <param name="accessorObjectGuid">The object GUID of the accessor object</param>
        /// <param name="stPropertyName">The property name</param>
        /// <param name="settings">The export settings</param>
        /// <param name="reporter">The reporter</param>
        private void ExportAccessor(XElement elem, IPropertyAccessorObject accessorObject, Guid accessorObjectGuid, string stPropertyName, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            // The accessor has its own signature, looked up by the accessor's GUID, with the same
            // excluded-from-build fallback that Export uses for the parent.
            ISignature sign = FindSignature(accessorObjectGuid);
            IMetaObject metaAccessorObject = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, accessorObjectGuid);
            IBuildProperty buildProperty = metaAccessorObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
            if (sign == null && IsExcludedFromBuild(metaAccessorObject))
            {
                sign = CreateSignature(metaAccessorObject);
            }

            if (sign == null)
            {
                // The error is reported against the property's ObjectGuid, not against the
                // accessor's GUID.
                reporter.ReportError(ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
                return;
            }

            // IsGetAccessor picks the element name. A get accessor yields GetAccessor, and
            // anything else yields SetAccessor.
            XElement accessorElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + (accessorObject.IsGetAccessor ? "GetAccessor" : "SetAccessor"));
            elem.Add(accessorElem);

            // The body comes from the accessor's Implementation, using the project handle of the
            // property.
            ExportBody(accessorElem, ProjectHandle, accessorObjectGuid, accessorObject.Implementation, reporter);

            ExportBuildProperty(accessorElem, buildProperty);
        }

        private void ExportInterfaceAccessor(XElement elem, IInterfacePropertyAccessorObject accessorObject, IIecXchangeExportSettings settings)
        {
            XElement accessorElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + (accessorObject.IsGetAccessor ? "GetAccessor" : "SetAccessor"));
            elem.Add(accessorElem);
            // With no meta object, the accessor element stays empty and no build property is read.
            if (accessorObject.MetaObject != null)
            {
                IBuildProperty buildProperty = accessorObject.MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
                ExportBuildProperty(accessorElem, buildProperty);
            }
        }

        private void ExportAccessModifiersProperty(XElement elem, List<Guid> subObjectGuids)
        {
            // The loop compares the access flags of the signatures found among the sub-objects.
            // Sub-objects without a signature are passed over.
            bool bDifferent = false;
            SignatureFlag previousFlag = 0;

            for (int i = 0; i < subObjectGuids.Count; i++)
            {
                ISignature signAccessor = FindSignature(subObjectGuids[i]);

                if (signAccessor != null)
                {
                    // get public/private flag of accessor
                    SignatureFlag currentFlag = BuildAccessModifierFlag(signAccessor);

                    if (i == 0)
                    {
                        // first signature - nothing to compare yet
                        previousFlag = currentFlag;
                    }
                    else if (currentFlag != previousFlag)
                    {
                        // accessor modifiers differ from each other
                        previousFlag = currentFlag;
                        bDifferent = true;
                    }
                }
            }

            if (bDifferent)
            {
                // child accessors are different -> don't put it on the property
                return;
            }
        }

        /// <summary>
        /// Merges the five access flags into one value, so two signatures compare equal only when
        /// they carry exactly the same set of flags. For example, a public and internal signature
        /// yields FlAccessPublic | FlAccessInternal.
        /// </summary>
        private static SignatureFlag BuildAccessModifierFlag(ISignature sign)
        {
            // Starts at 0, so a signature with none of the five flags gives 0.
            SignatureFlag flag = 0;

            if (sign.GetFlag(SignatureFlag.FlAccessPrivate))
            {
                flag |= SignatureFlag.FlAccessPrivate;
            }
            if (sign.GetFlag(SignatureFlag.FlAccessPublic))
            {
                flag |= SignatureFlag.FlAccessPublic;
            }
            if (sign.GetFlag(SignatureFlag.FlAccessProtected))
            {
                flag |= SignatureFlag.FlAccessProtected;
            }
            if (sign.GetFlag(SignatureFlag.FlAccessInternal))
            {
                flag |= SignatureFlag.FlAccessInternal;
            }
            if (sign.GetFlag(SignatureFlag.FlAccessProtectedInternal))
            {
                flag |= SignatureFlag.FlAccessProtectedInternal;
            }

            return flag;
        }
    }
}
