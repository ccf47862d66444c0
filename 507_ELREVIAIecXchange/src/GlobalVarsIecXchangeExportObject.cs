/*
 * Exports a global variable list as a GlobalVars, ConfigVars or AccessVars element. The
 * constructor reads the list's signature. For config and access lists it moves the object under
 * the enclosing configuration, skipping folders on the way. Export groups the list's variables by
 * their VarListAttributes and warns once when these differ. It then hands everything to
 * ExportVarList with the element name chosen by POUType.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.IecXchange
{
    internal class GlobalVarsIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        private readonly IGVLObject _gvlObject;
        /// <summary>
        /// Set only when the list exposes non-null network variable properties; Export then adds an
        /// NVLSender comment as a custom element.
        /// </summary>
        private readonly INetVarProperties _nvlProps;

        public bool IsAccessVar { get; private set; }

        public bool IsConfigVar { get; private set; }

        public GlobalVarsIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, IGVLObject gvlObject)
            : base(parent, node)
        {
            _gvlObject = gvlObject;


            //NetVarProperties
            IGVLObject2 gvlObject2 = _gvlObject as IGVLObject2;
            if (gvlObject2 != null)
            {
                INetVarProperties props = gvlObject2.NetVarProperties;
                if (props != null)
                {
                    _nvlProps = props;
                }
            }

            ISignature signature = FindSignature(ObjectGuid);
            if (signature == null)
            {
                return;
            }
            // Without a signature both flags stay false and the object stays under its original
            // parent.
            IsAccessVar = signature.POUType == Operator.AccessVar;
            IsConfigVar = signature.POUType == Operator.ConfigVar;

            // An access list moves only when its nearest non-folder parent is a resource and that
            // resource's nearest non-folder parent is a configuration. It is then reparented and
            // registered in the configuration's AccessVars.
            if (signature.POUType == Operator.AccessVar)
            {
                IIecXchangeExportObject resource = ParentSkippingFolder(this) as ResourceIecXchangeExportObject;
                if (resource != null && ParentSkippingFolder(resource) != null)
                {
                    ConfigurationIecXchangeExportObject configuration = ParentSkippingFolder(resource) as ConfigurationIecXchangeExportObject;
                    if (configuration != null)
                    {
                        Parent = configuration;
                        configuration.AccessVars.Add(this);
                        HasMovedToDifferentLocation = true;
                    }
                }
            }
            // Same move for config lists, registering in ConfigVars, so both kinds end up exported
            // at the configuration level rather than the resource level.
            if (signature.POUType == Operator.ConfigVar)
            {
                IIecXchangeExportObject resource = ParentSkippingFolder(this) as ResourceIecXchangeExportObject;
                if (resource != null)
                {
                    ConfigurationIecXchangeExportObject configuration = ParentSkippingFolder(resource) as ConfigurationIecXchangeExportObject;
                    if (configuration != null)
                    {
                        Parent = configuration;
                        configuration.ConfigVars.Add(this);
                        HasMovedToDifferentLocation = true;
                    }
                }
            }
        }

        public override IecXchangeObjectType Type
        {
            get
            {
                return IecXchangeObjectType.GlobalVars;
            }
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            HasBeenExported = true;

            if (!MarkedForExport)
            {
                return;
            }

            ISignature signature = FindSignature(ObjectGuid);
            IBuildProperty buildProperty = _gvlObject.MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;

            // exclude from build POUs can still have a signature
            if (signature == null && IsExcludedFromBuild(_gvlObject.MetaObject))
            {
                signature = CreateSignature(_gvlObject.MetaObject);
            }

            if (signature == null)
            {
                reporter.ReportError(ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
                return;
            }


            VarListAttributes varListAttributes = null;
            bool bVarAttributesMixed = false;
            LList<IVariable> allVariables = new LList<IVariable>();
            LDictionary<VarListAttributes, LList<IVariable>> attributeToVarMap = null;
            // The first kept variable's attributes become the reference set. Each variable is also
            // grouped by its own attributes, so attribute sets X, X, Y give two groups and a
            // single warning.
            foreach (IVariable var in signature.All)
            {
                // Variables whose original name contains a double underscore are left out of both
                // the full list and the groups.
                if (var.OrgName.Contains("__"))
                {
                    continue;
                }

                // Compared with Equals and used as a dictionary key, so grouping depends on
                // VarListAttributes equality.
                VarListAttributes attributes = new VarListAttributes(var);
                if (varListAttributes == null)
                {
                    varListAttributes = new VarListAttributes(var);
                    attributeToVarMap = new LDictionary<VarListAttributes, LList<IVariable>>();
                }
                else if (!bVarAttributesMixed && !attributes.Equals(varListAttributes))
                {
                    reporter.ReportWarning(ProjectHandle, ObjectGuid, Resources.ExportWarning_MixedVariableAttributesInGlobalVarList);
                    bVarAttributesMixed = true;
                }
                allVariables.Add(var);

                LList<IVariable> varList;
                // Creates each group on first sight of an attribute set and then appends to it,
                // keeping the order the signature lists the variables in.
                if (!attributeToVarMap.TryGetValue(attributes, out varList))
                {
                    varList = new LList<IVariable>();
                    attributeToVarMap[attributes] = varList;
                }

                varList.Add(var);
            }
            // With no kept variables the map stays null and a default attribute set named
            // GlobalVars is used.
            if (varListAttributes == null)
            {
                varListAttributes = new VarListAttributes("GlobalVars");
            }

            // Presence of the SIL2EVL property on the object's metadata is enough to set the flag;
            // its value is not read.
            if (_gvlObject.MetaObject.GetProperty(GUID_SIL2EVLOBJECT_PROPERTY) != null)
            {
                varListAttributes.SIL2EVL = true;
            }

            string comment = null;
            ISignature3 signature2 = signature as ISignature3;
            if (signature2 != null && !string.IsNullOrEmpty(signature2.Comment))
            {
                comment = signature2.Comment;
            }

            // The custom elements are passed to ExportVarList as an array, empty when the list has
            // no network variable properties.
            LList<XObject> lCustomElements = new LList<XObject>();
            if (_nvlProps != null)
            {
                lCustomElements.Add(new XComment("NVLSender"));
            }

            // Only the element name differs between the three calls; all other arguments are the
            // same.
            if (signature.POUType == Operator.ConfigVar)
            {
                ExportVarList(elem, attributeToVarMap, varListAttributes, "ConfigVars", allVariables, comment,
                    ProjectHandle, ObjectGuid, signature, Children, buildProperty, _gvlObject.Interface, settings, reporter, lCustomElements.ToArray());
            }
            else if (signature.POUType == Operator.AccessVar)
            {
                ExportVarList(elem, attributeToVarMap, varListAttributes, "AccessVars", allVariables, comment,
                    ProjectHandle, ObjectGuid, signature, Children, buildProperty, _gvlObject.Interface, settings, reporter, lCustomElements.ToArray());
            }
            else
            {
                ExportVarList(elem, attributeToVarMap, varListAttributes, "GlobalVars", allVariables, comment,
                    ProjectHandle, ObjectGuid, signature, Children, buildProperty, _gvlObject.Interface, settings, reporter, lCustomElements.ToArray());
            }
        }

        internal bool HasMovedToDifferentLocation { get; set; }

        /// <summary>
        /// Walks up recursively through Folder parents and returns the first non-folder ancestor,
        /// or null when there is no parent.
        /// </summary>
        private static IIecXchangeExportObject ParentSkippingFolder(IIecXchangeExportObject me)
        {
            IIecXchangeExportObject retVal = null;
            if (me == null || me.Parent == null)
            {
                return retVal;
            }

            if (me.Parent.Type == IecXchangeObjectType.Folder)
            {
                return ParentSkippingFolder(me.Parent);
            }

            return me.Parent;
        }
    }
}
