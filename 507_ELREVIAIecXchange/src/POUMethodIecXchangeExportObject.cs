/*
 * Writes one method of a POU as a Method element inside the owning POU's element, which calls it
 * through ExportMethods. Export resolves the method's signature, with the same build-exclusion
 * fallback as the POU, derives access and modifier attributes from signature flags, separates the
 * return value from the other outputs and emits result type, parameters, temporary variables and
 * the body with its build property.
 */
using System.Xml.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;

namespace ELREVIA.IecXchange
{
    internal class POUMethodIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        private readonly IPOUMethodObject _methodObject;

        /// <summary>
        /// Unlike the POU node, no child export objects are created for a method.
        /// </summary>
        internal POUMethodIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, IPOUMethodObject methodObject) : base(parent, node)
        {
            _methodObject = methodObject;
        }

        public override IecXchangeObjectType Type
        {
            get
            {
                return IecXchangeObjectType.IecPouMethod;
            }
        }

        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            // Set before the mark check, so the owning POU's leftover warning never reports this
            // method.
            HasBeenExported = true;
            if (!MarkedForExport)
            {
                return;
            }

            ISignature sign = FindSignature(ObjectGuid);
            // Read before the signature check; it is written after the body content at the end.
            IBuildProperty buildProperty = _methodObject.MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;

            if (sign == null && IsExcludedFromBuild(_methodObject.MetaObject))
            {
                sign = CreateSignature(_methodObject.MetaObject);
            }
            if (sign == null)
            {
                reporter.ReportError(ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
                return;
            }

            // Later flags overwrite earlier ones, so internal beats protected, protected beats
            // private, and public is left only when none is set; a signature flagged private and
            // protected yields "protected".
            string accessSpecifier = "public";
            if (sign.GetFlag(SignatureFlag.POU_Is_Private))
            {
                accessSpecifier = "private";
            }
            if (sign.GetFlag(SignatureFlag.POU_Is_Protected))
            {
                accessSpecifier = "protected";
            }
            if (sign.GetFlag(SignatureFlag.altf6Internal))
            {
                accessSpecifier = "internal";
            }
            XElement methodElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Method", new XAttribute("name", Name), new XAttribute("accessSpecifier", accessSpecifier));
            if (sign.GetFlag(SignatureFlag.altf2Abstract))
            {
                methodElem.Add(new XAttribute("abstract", sign.GetFlag(SignatureFlag.altf2Abstract).ToString().ToLower()));
            }
            if (sign.GetFlag(SignatureFlag.altf4Final))
            {
                methodElem.Add(new XAttribute("final", sign.GetFlag(SignatureFlag.altf4Final).ToString().ToLower()));
            }
            elem.Add(methodElem);

            // ResultType:
            XElement returnTypeElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "ResultType");
            // The output named like the method becomes the result type; all other outputs are
            // exported as parameters.
            System.Collections.Generic.List<IVariable> remainingOutputVariables = new System.Collections.Generic.List<IVariable>();
            foreach (IVariable var in sign.Outputs)
            {
                if (var.OrgName == sign.OrgName)
                {
                    ExportPPXDataType(returnTypeElem, "TypeName", var.Type, GetAttributesDict(var), 0, System.Guid.Empty, reporter);
                }
                else
                {
                    remainingOutputVariables.Add(var);
                }
            }
            // Unlike a Function, a method without a matching output gets no ResultType element at
            // all.
            if (returnTypeElem.HasElements)
            {
                methodElem.Add(returnTypeElem);
            }

            ExportParameters(methodElem, ProjectHandle, sign.ObjectGuid, settings, reporter, sign, remainingOutputVariables.ToArray());
            if (HasVariables(sign.Temps))
            {
                ExportVarList(methodElem, new VarListAttributes(sign.Temps[0]), "TempVars", sign.Temps, "", ProjectHandle, sign.ObjectGuid, null, settings, reporter);
            }

            // Body:
            XElement bodyElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Body");
            methodElem.Add(bodyElem);
            ExportBody(bodyElem, ProjectHandle, ObjectGuid, _methodObject.Implementation, reporter);
            // The build property follows the implementation inside the Body element.
            ExportBuildProperty(bodyElem, buildProperty);
        }
    }
}
