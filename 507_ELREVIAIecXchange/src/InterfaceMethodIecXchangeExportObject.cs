/*
 * Exports an interface method as a Method element with an optional ResultType, its parameters and
 * a build property. The element is attached to the parent's element before it is filled. Outputs
 * are split so that the one named after the method supplies the result type, while the rest are
 * passed on as extra parameters.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;

namespace ELREVIA.IecXchange
{
    internal class InterfaceMethodIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        private readonly IInterfaceMethodObject _methodObject;

        internal InterfaceMethodIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, IInterfaceMethodObject methodObject)
            : base(parent, node)
        {
            _methodObject = methodObject;
        }

        public override IecXchangeObjectType Type
        {
            get
            {
                return IecXchangeObjectType.Method;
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
            IBuildProperty buildProperty = _methodObject.MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;

            // exclude from build POUs can still have a signature
            if (signature == null && IsExcludedFromBuild(_methodObject.MetaObject))
            {
                signature = CreateSignature(_methodObject.MetaObject);
            }

            if (signature == null)
            {
                reporter.ReportError(ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
                return;
            }

            XElement methodElement = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Method",
                new XAttribute("name", Name));
            elem.Add(methodElement);

            XElement returnTypeElement = new XElement(IecXchangeNamespaces.NS_DEFAULT + "ResultType");
            List<IVariable> returnVars = new List<IVariable>();

            // For a method Get with outputs Get and x, Get's type goes into ResultType and x is
            // passed on as an extra parameter.
            foreach (IVariable varEntry in signature.Outputs)
            {
                // Name comparison is exact and case-sensitive, so an output differing only in case
                // is treated as a parameter.
                if (varEntry.OrgName == signature.OrgName)
                {
                    ExportPPXDataType(returnTypeElement, "TypeName", varEntry.Type, GetAttributesDict(varEntry), 0, System.Guid.Empty, reporter);
                }
                else
                {
                    returnVars.Add(varEntry);
                }
            }

            // ResultType is added only when a type was written into it, so a method with no
            // matching output has none.
            if (returnTypeElement.HasElements)
            {
                methodElement.Add(returnTypeElement);
            }

            // Uses the signature's own GUID and appends the remaining outputs after the
            // signature's parameters.
            ExportParameters(methodElement, ProjectHandle, signature.ObjectGuid, settings, reporter, signature, returnVars.ToArray());

            if (settings.ExportFolderStructure)
            {
                methodElement.SetAttributeValue("objectId", _methodObject.MetaObject.ObjectGuid.ToString());
            }

            ExportBuildProperty(methodElement, buildProperty);
        }
    }
}
