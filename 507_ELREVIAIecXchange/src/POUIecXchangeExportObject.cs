/*
 * Writes one program organization unit into the exchange XML tree. Export resolves a signature for
 * the object, picks the element name from the signature's POU type (FunctionBlock, Class,
 * Function, Program or Interface), appends that element to the caller's element and hands it to a
 * kind-specific routine that emits inheritance, parameters, variable lists, body and child
 * members. Child methods, properties, actions and transitions are found among Descendents by their
 * export type and write themselves into the same POU element through their own Export. Afterwards
 * any descendant still marked but not yet exported is reported as a warning and flagged as
 * exported.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Linq;
using System;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.POUObject;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Export node for a single POU; name, GUID, project handle and the export marks are inherited,
    /// while the wrapped POU object supplies the meta object and the implementation.
    /// </summary>
    internal class POUIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        /// <summary>
        /// Source of the meta object, used for the signature fallback, build property and SIL2
        /// property, and of the implementation written into MainBody.
        /// </summary>
        private readonly IPOUObject _pouObject;

        public POUIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, IPOUObject pouObject) : base(parent, node)
        {
            _pouObject = pouObject;
            // Child export objects are created from the tree node at construction time, before
            // Export can run.
            Children = CreateChildObjects(node);
        }

        public override IecXchangeObjectType Type
        {
            get
            {
                return IecXchangeObjectType.IecPou;
            }
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Method's readability is very good and would not improve with splitting it up.")]
        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            // Set before the MarkedForExport check, so the object counts as visited even when it
            // writes nothing.
            HasBeenExported = true;
            if (!MarkedForExport)
            {
                return;
            }

            // When no signature is found, one is built from the meta object, but only if the
            // object is excluded from build; any other missing signature ends the export with an
            // error and no element.
            ISignature signature = FindSignature(ObjectGuid);
            if (signature == null && IsExcludedFromBuild(_pouObject.MetaObject))
            {
                signature = CreateSignature(_pouObject.MetaObject);
            }
            if (signature == null)
            {
                reporter.ReportError(ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
                return;
            }

            XElement pouElem;
            switch (signature.POUType)
            {
                case Operator.DefinitionFunctionBlock:
                    pouElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "FunctionBlock", new XAttribute("name", Name));
                    // Each modifier attribute is added only when its flag is set, so its value is
                    // always "true"; an absent attribute means false.
                    if (signature.GetFlag(SignatureFlag.altf2Abstract))
                    {
                        pouElem.Add(new XAttribute("abstract", signature.GetFlag(SignatureFlag.altf2Abstract).ToString().ToLower()));
                    }
                    if (signature.GetFlag(SignatureFlag.altf4Final))
                    {
                        pouElem.Add(new XAttribute("final", signature.GetFlag(SignatureFlag.altf4Final).ToString().ToLower()));
                    }
                    if (signature.GetFlag(SignatureFlag.altf6Internal))
                    {
                        pouElem.Add(new XAttribute("internal", signature.GetFlag(SignatureFlag.altf6Internal).ToString().ToLower()));
                    }
                    // The element is attached to the parent before ExportFunctionBlock fills it,
                    // so the POU keeps its place among its siblings.
                    elem.Add(pouElem);
                    ExportFunctionBlock(pouElem, settings, reporter, signature);

                    // Marked descendants that the kind-specific routine did not export get a
                    // warning naming this POU; for example a property below a Class is never
                    // exported, because ExportClass only exports methods.
                    if (Descendents.Any(d => !d.HasBeenExported && d.MarkedForExport))
                    {
                        foreach (IIecXchangeExportObject expObj in Descendents.Where(d => !d.HasBeenExported && d.MarkedForExport))
                        {
                            reporter.ReportWarning(expObj.ProjectHandle, expObj.ObjectGuid, string.Format(Resources.ExportWarning_CouldNotBeExportedBelow, expObj.Type, expObj.Name, "FunctionBlock", Name));
                            // Flagging the leftover as exported means any later HasBeenExported
                            // check treats it as done.
                            expObj.HasBeenExported = true;
                        }
                    }

                    break;

                // A Class takes the same abstract, final and internal attributes as a
                // FunctionBlock.
                case Operator.DefinitionClass:
                    pouElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Class", new XAttribute("name", Name));
                    if (signature.GetFlag(SignatureFlag.altf2Abstract))
                    {
                        pouElem.Add(new XAttribute("abstract", signature.GetFlag(SignatureFlag.altf2Abstract).ToString().ToLower()));
                    }
                    if (signature.GetFlag(SignatureFlag.altf4Final))
                    {
                        pouElem.Add(new XAttribute("final", signature.GetFlag(SignatureFlag.altf4Final).ToString().ToLower()));
                    }
                    if (signature.GetFlag(SignatureFlag.altf6Internal))
                    {
                        pouElem.Add(new XAttribute("internal", signature.GetFlag(SignatureFlag.altf6Internal).ToString().ToLower()));
                    }
                    elem.Add(pouElem);
                    ExportClass(pouElem, settings, reporter, signature);

                    if (Descendents.Any(d => !d.HasBeenExported && d.MarkedForExport))
                    {
                        foreach (IIecXchangeExportObject expObj in Descendents.Where(d => !d.HasBeenExported && d.MarkedForExport))
                        {
                            reporter.ReportWarning(expObj.ProjectHandle, expObj.ObjectGuid, string.Format(Resources.ExportWarning_CouldNotBeExportedBelow, expObj.Type, expObj.Name, "Class", Name));
                            expObj.HasBeenExported = true;
                        }
                    }

                    break;

                // A Function can only carry the internal attribute; abstract and final are not
                // written for it.
                case Operator.DefinitionFunction:
                    pouElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Function", new XAttribute("name", Name));
                    if (signature.GetFlag(SignatureFlag.altf6Internal))
                    {
                        pouElem.Add(new XAttribute("internal", signature.GetFlag(SignatureFlag.altf6Internal).ToString().ToLower()));
                    }
                    elem.Add(pouElem);
                    ExportFunction(pouElem, settings, reporter, signature);

                    if (Descendents.Any(d => !d.HasBeenExported && d.MarkedForExport))
                    {
                        foreach (IIecXchangeExportObject expObj in Descendents.Where(d => !d.HasBeenExported && d.MarkedForExport))
                        {
                            reporter.ReportWarning(expObj.ProjectHandle, expObj.ObjectGuid, string.Format(Resources.ExportWarning_CouldNotBeExportedBelow, expObj.Type, expObj.Name, "Function", Name));
                            expObj.HasBeenExported = true;
                        }
                    }

                    break;

                // Program and Interface elements carry only the name attribute.
                case Operator.DefinitionProgram:
                    pouElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Program", new XAttribute("name", Name));
                    elem.Add(pouElem);
                    ExportProgram(pouElem, settings, reporter, signature);

                    if (Descendents.Any(d => !d.HasBeenExported && d.MarkedForExport))
                    {
                        foreach (IIecXchangeExportObject expObj in Descendents.Where(d => !d.HasBeenExported && d.MarkedForExport))
                        {
                            reporter.ReportWarning(expObj.ProjectHandle, expObj.ObjectGuid, string.Format(Resources.ExportWarning_CouldNotBeExportedBelow, expObj.Type, expObj.Name, "Program", Name));
                            expObj.HasBeenExported = true;
                        }
                    }

                    break;

                case Operator.DefinitionInterface:
                    pouElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Interface", new XAttribute("name", Name));
                    elem.Add(pouElem);
                    ExportInterface(pouElem, settings, reporter, signature);

                    if (Descendents.Any(d => !d.HasBeenExported && d.MarkedForExport))
                    {
                        foreach (IIecXchangeExportObject expObj in Descendents.Where(d => !d.HasBeenExported && d.MarkedForExport))
                        {
                            reporter.ReportWarning(expObj.ProjectHandle, expObj.ObjectGuid, string.Format(Resources.ExportWarning_CouldNotBeExportedBelow, expObj.Type, expObj.Name, "Interface", Name));
                            expObj.HasBeenExported = true;
                        }
                    }

                    break;

                // Any other POU type is reported with the same missing-signature error, and
                // nothing is appended to the parent.
                default:
                    reporter.ReportError(ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
                    return;
            }
        }

        /// <summary>
        /// Builds the MainBody element: the implementation if there is one, then the build
        /// property, then whatever each registered object property provider adds.
        /// </summary>
        private void ExportMainBody(XElement elemPou, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            IBuildProperty buildProperty = _pouObject.MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
            IObjectProperty sil2NonsafePrgProperty = _pouObject.MetaObject.GetProperty(GUID_SIL2NONSAFEPRG_PROPERTY);
            
            XElement body = new XElement(IecXchangeNamespaces.NS_DEFAULT + "MainBody");
            elemPou.Add(body);
            // Without an implementation the MainBody holds only the build property and provider
            // output.
            if (_pouObject.Implementation != null)
            {
                ExportBody(body, ProjectHandle, ObjectGuid, _pouObject.Implementation, reporter);
            }
            ExportBuildProperty(body, buildProperty);
            foreach (IIecXchangeObjectPropertyProvider provider in APEnvironment.ObjectPropertyProviders)
            {
                // Each provider gets the converted body element, so whatever it writes ends up in
                // the element that ConvertToXmlElement returns; its content is copied back into body.
                var convertedBody = ConversionHelper.ConvertToXmlElement(body);
                provider.ExportProperties(convertedBody, _pouObject);
                XElement mergedBody = ConversionHelper.ConvertToXElement(convertedBody);
                // ReplaceAll drops the current attributes and nodes first, so after each round the
                // body is exactly what the provider left, and the next provider starts from that.
                body.ReplaceAll(mergedBody.Attributes(), mergedBody.Nodes());
            }
        }

        /// <summary>
        /// A Class gets extends, implements, external and local variables and its methods; no
        /// parameters, temporaries, body, properties or actions are written for it.
        /// </summary>
        private void ExportClass(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter, ISignature sign)
        {
            ExportExtends(elem, sign);
            ExportImplements(elem, sign);
            // The first variable of a list supplies the VarListAttributes for the whole list.
            if (sign.Externals != null && sign.Externals.Length > 0)
            {
                ExportVarList(elem, new VarListAttributes(sign.Externals[0]), "ExternalVars", sign.Externals, "", ProjectHandle, sign.ObjectGuid, null, settings, reporter);
            }
            if (sign.Locals != null && sign.Locals.Length > 0)
            {
                ExportVarList(elem, new VarListAttributes(sign.Locals[0]), "Vars", sign.Locals, "", ProjectHandle, sign.ObjectGuid, null, settings, reporter);
            }
            ExportMethods(elem, settings, reporter);
        }

        /// <summary>
        /// A Program gets parameters, external, local and temporary variables, its MainBody, then
        /// actions and transitions; methods and properties are not exported here.
        /// </summary>
        private void ExportProgram(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter, ISignature sign)
        {
            // All outputs go to the parameters, since a Program has no result value.
            ExportParameters(elem, ProjectHandle, sign.ObjectGuid, settings, reporter, sign, sign.Outputs);
            if (HasVariables(sign.Externals))
            {
                ExportVarList(elem, new VarListAttributes(sign.Externals[0]), "ExternalVars", sign.Externals, "", ProjectHandle, sign.ObjectGuid, null, settings, reporter);
            }
            if (HasVariables(sign.Locals))
            {
                ExportVarList(elem, new VarListAttributes(sign.Locals[0]), "Vars", sign.Locals, "", ProjectHandle, sign.ObjectGuid, null, settings, reporter);
            }
            if (HasVariables(sign.Temps))
            {
                ExportVarList(elem, new VarListAttributes(sign.Temps[0]), "TempVars", sign.Temps, "", ProjectHandle, sign.ObjectGuid, null, settings, reporter);
            }
            ExportMainBody(elem, settings, reporter);
            ExportActions(elem, settings, reporter);
            ExportTransitions(elem, settings, reporter);
        }

        /// <summary>
        /// The order of the calls below is the order of the child elements in the FunctionBlock:
        /// Extends, Implements, parameters, variable lists, methods, MainBody, properties, actions,
        /// transitions.
        /// </summary>
        private void ExportFunctionBlock(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter, ISignature sign)
        {
            ExportExtends(elem, sign);
            ExportImplements(elem, sign);
            ExportParameters(elem, ProjectHandle, sign.ObjectGuid, settings, reporter, sign, sign.Outputs);
            if (HasVariables(sign.Externals))
            {
                ExportVarList(elem, new VarListAttributes(sign.Externals[0]), "ExternalVars", sign.Externals, "", ProjectHandle, sign.ObjectGuid, null, settings, reporter);
            }
            if (HasVariables(sign.Locals))
            {
                ExportVarList(elem, new VarListAttributes(sign.Locals[0]), "Vars", sign.Locals, "", ProjectHandle, sign.ObjectGuid, null, settings, reporter);
            }
            if (HasVariables(sign.Temps))
            {
                ExportVarList(elem, new VarListAttributes(sign.Temps[0]), "TempVars", sign.Temps, "", ProjectHandle, sign.ObjectGuid, null, settings, reporter);
            }
            ExportMethods(elem, settings, reporter);
            ExportMainBody(elem, settings, reporter);
            ExportProperties(elem, settings, reporter);
            ExportActions(elem, settings, reporter);
            ExportTransitions(elem, settings, reporter);
        }

        /// <summary>
        /// A Function gets a ResultType, its parameters, external variables, one combined temporary
        /// list and its MainBody.
        /// </summary>
        private void ExportFunction(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter, ISignature sign)
        {
            // ResultType is always attached, even when no output matches the function name.
            XElement returnTypeElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "ResultType");
            elem.Add(returnTypeElem);
            var remainingOutputVariables = new System.Collections.Generic.List<IVariable>();
            // The return value is the output whose name equals the function's name; for a function
            // Add with outputs Add and Carry, Add fills ResultType and only Carry is passed on as
            // a parameter.
            foreach (IVariable var in sign.Outputs)
            {
                if (var.OrgName == sign.OrgName)
                {
                    ExportPPXDataType(returnTypeElem, "TypeName", var.Type, GetAttributesDict(var), 0, Guid.Empty, reporter);
                }
                else
                {
                    remainingOutputVariables.Add(var);
                }
            }
            ExportParameters(elem, ProjectHandle, sign.ObjectGuid, settings, reporter, sign, remainingOutputVariables.ToArray());
            if (sign.Externals != null && sign.Externals.Length > 0)
            {
                ExportVarList(elem, new VarListAttributes(sign.Externals[0]), "ExternalVars", sign.Externals, "", ProjectHandle, sign.ObjectGuid, null, settings, reporter);
            }
            // Locals and temps are written as one TempVars list; with 2 locals and 3 temps the
            // array holds the locals at indexes 0 to 1 and the temps at 2 to 4.
            IVariable[] variables = null;
            if (HasVariables(sign.Locals))
            {
                variables = sign.Locals;
            }
            if (HasVariables(sign.Temps))
            {
                if (variables != null)
                {
                    // The merged array is only built when both lists are non-empty; otherwise the
                    // single non-empty list is used as it is.
                    variables = new IVariable[sign.Locals.Length + sign.Temps.Length];
                    sign.Locals.CopyTo(variables, 0);
                    sign.Temps.CopyTo(variables, sign.Locals.Length);
                }
                else
                {
                    variables = sign.Temps;
                }
            }
            // The null check comes first because variables stays null when both lists are empty.
            if (variables != null && HasVariables(variables))
            {
                ExportVarList(elem, new VarListAttributes(variables[0]), "TempVars", variables, "", ProjectHandle, sign.ObjectGuid, null, settings, reporter);
            }
            ExportMainBody(elem, settings, reporter);
        }

        /// <summary>
        /// Extends is written only for ISignature2 signatures with a base expression, using the
        /// expression's text as the type name.
        /// </summary>
        private void ExportExtends(XElement elem, ISignature sign)
        {
            if (sign is ISignature2 sig2 && sig2.BaseExpression != null)
            {
                elem.Add(new XElement(IecXchangeNamespaces.NS_DEFAULT + "Extends", new XElement(IecXchangeNamespaces.NS_DEFAULT + "TypeName", new XText(sig2.BaseExpression.ToString()))));
            }
        }

        /// <summary>
        /// Writes one TypeName per implemented interface under a single Implements element; without
        /// interfaces no Implements element appears.
        /// </summary>
        private void ExportImplements(XElement elem, ISignature sign)
        {
            if (!(sign is ISignature2 sig2))
            {
                return;
            }
            if (sig2.InterfaceExpressions == null || sig2.InterfaceExpressions.Length == 0)
            {
                return;
            }
            XElement implementsElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Implements");
            elem.Add(implementsElem);
            foreach (IExpression expr in sig2.InterfaceExpressions)
            {
                implementsElem.Add(new XElement(IecXchangeNamespaces.NS_DEFAULT + "TypeName", new XText(expr.ToString())));
            }
        }

        /// <summary>
        /// Methods are exported in Descendents order; since each method's Export sets its own
        /// HasBeenExported, the leftover warning in Export skips them.
        /// </summary>
        private void ExportMethods(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            foreach (IIecXchangeExportObject node in Descendents)
            {
                POUMethodIecXchangeExportObject meth = node as POUMethodIecXchangeExportObject;
                if (meth != null)
                {
                    meth.Export(elem, settings, reporter);
                }
            }
        }

        /// <summary>
        /// Transitions are exported in Descendents order, each into the given POU element.
        /// </summary>
        private void ExportTransitions(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            foreach (IIecXchangeExportObject node in Descendents)
            {
                TransitionIecXchangeExportObject trans = node as TransitionIecXchangeExportObject;
                if (trans != null)
                {
                    trans.Export(elem, settings, reporter);
                }
            }
        }

        /// <summary>
        /// Actions are exported in Descendents order, each into the given POU element.
        /// </summary>
        private void ExportActions(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            foreach (IIecXchangeExportObject node in Descendents)
            {
                ActionIecXchangeExportObject act = node as ActionIecXchangeExportObject;
                if (act != null)
                {
                    act.Export(elem, settings, reporter);
                }
            }
        }

        /// <summary>
        /// Properties are exported in Descendents order; only ExportFunctionBlock calls this, so
        /// properties of other POU kinds end up in the leftover warning when marked.
        /// </summary>
        private void ExportProperties(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            foreach (IIecXchangeExportObject node in Descendents)
            {
                POUPropertyIecXchangeExportObject prop = node as POUPropertyIecXchangeExportObject;
                if (prop != null)
                {
                    prop.Export(elem, settings, reporter);
                }
            }
        }

        /// <summary>
        /// An Interface gets only its Extends element and its methods.
        /// </summary>
        private void ExportInterface(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter, ISignature sign)
        {
            ExportExtends(elem, sign);
            ExportMethods(elem, settings, reporter);
        }
    }
}
