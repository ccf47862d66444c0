/*
 * Exports an interface as an Interface element carrying its base type, methods, attributes, build
 * property and documentation. Child objects are created in the constructor. Export writes only
 * method children, through ExportDescendents. Children that are interface properties are reported
 * as unsupported.
 */
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InterfaceObject;

namespace ELREVIA.IecXchange
{
    internal class InterfaceIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        private readonly IInterfaceObject _interfaceObject;

        internal InterfaceIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, IInterfaceObject interfaceObject)
            : base(parent, node)
        {
            _interfaceObject = interfaceObject;
            // Children must exist before Export, because methods and properties are found through
            // Descendents.
            Children = CreateChildObjects(node);
        }

        public override IecXchangeObjectType Type
        {
            get
            {
                return IecXchangeObjectType.Interface;
            }
        }

        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            HasBeenExported = true;
            if (!MarkedForExport)
            {
                return;
            }

            ISignature signature = FindSignature(ObjectGuid);
            IBuildProperty buildProperty = _interfaceObject.MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;

            // exclude from build POUs can still have a signature
            if (signature == null && IsExcludedFromBuild(_interfaceObject.MetaObject))
            {
                signature = CreateSignature(_interfaceObject.MetaObject);
            }

            if (signature == null)
            {
                reporter.ReportError(ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
                return;
            }

            XElement interfaceElement = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Interface",
                new XAttribute("name", Name));
            // Attached before the content is added, so methods and later children are written
            // straight into the element that is already in the output.
            elem.Add(interfaceElement);

            if (settings.ExportFolderStructure)
            {
                interfaceElement.SetAttributeValue("objectId", _interfaceObject.MetaObject.ObjectGuid.ToString());
            }

            // Extends
            ISignature2 signature2 = signature as ISignature2;

            // Only when the signature offers ISignature2 with a base expression; its text becomes
            // the TypeName of Extends.
            if (signature2 != null && signature2.BaseExpression != null)
            {
                interfaceElement.Add(new XElement(IecXchangeNamespaces.NS_DEFAULT + "Extends",
                    new XElement(IecXchangeNamespaces.NS_DEFAULT + "TypeName", signature2.BaseExpression.ToString())));
            }

            // Methods
            ExportDescendents(interfaceElement, string.Empty, IecXchangeObjectType.Method, settings, reporter);

            // report not supported Interface features
            foreach (AbstractIecXchangeExportObject child in Descendents.OfType<AbstractIecXchangeExportObject>())
            {
                // Properties marked for export get a warning on their own object GUID and are not
                // written.
                if (child.Type == IecXchangeObjectType.InterfaceProperty && child.MarkedForExport)
                {
                    reporter.ReportWarning(child.ProjectHandle, child.ObjectGuid, string.Format(Resources.ExportWarning_NotSupportedByNorm, "Interface-Properties", child.Name));
                }
            }

            // Attributes and build property come after the methods, and documentation is added
            // last.
            ExportAttributesNoAddData(interfaceElement, signature);
            ExportBuildProperty(interfaceElement, buildProperty);

            // Comment
            ISignature3 signature3 = signature as ISignature3;
            if (signature3 != null && !string.IsNullOrEmpty(signature3.Comment))
            {
                ExportDocumentation(interfaceElement, signature3.Comment);
            }
        }
    }
}
