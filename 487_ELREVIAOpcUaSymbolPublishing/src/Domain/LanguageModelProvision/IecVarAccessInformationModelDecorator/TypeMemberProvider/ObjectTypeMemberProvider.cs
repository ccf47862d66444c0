namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccessInformationModelDecorator.TypeMemberProvider
{
    using PELTELOR.ElreVia.Core.LanguageModel;
    using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
    using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
    using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using NodeClass = Opc.Ua.NodeClass;

    /// <summary>
    /// Provides access to exported type members by type name,
    /// considering the NsIdMapping attributes and AliasNames of placeholder/component nodes
    /// </summary>
    internal class ObjectTypeMemberProvider : IExportedTypeMemberProvider
    {
        #region Internal

        /// <summary>
        /// Creates <see cref="ObjectTypeMemberProvider"/>
        /// </summary>
        /// <param name="infoModel"><see cref="IInformationModel"/></param>
        /// <param name="asn">node/structure instance</param>
        /// <param name="typeSign">IEC-Signature of <paramref name="asn"/></param>
        internal ObjectTypeMemberProvider(IInformationModel infoModel, IAddressSpaceNode asn, ISignature typeSign)
        {
            this._infoModel = infoModel;
            this._typeSign = typeSign;
            this.ExportedTypeId = asn.NodeIdFormatted;
            this.ExportedTypeName = typeSign.OrgName;

            // Method nodes expose their members as input and output arguments rather than as
            // components, so they take a separate path; all other node classes are resolved
            // through the UA type's components.
            if (asn.NodeClassNumeric == (int)NodeClass.Method)
            {
                // Argument names are matched case-insensitively, and if an argument name occurs
                // more than once across the method's nodes, the later one overwrites the earlier.
                this._exportedMembers = this.MergeInOutArgumentsOfMethod(asn);
            }
            else
            {
                this._exportedMembers = SupportedUaComponentsByName(asn, this._typeSign, infoModel);
            }
        }

        #endregion

        #region IExportedTypeMemberProvider

        /// <summary>
        /// The <see cref="IAddressSpaceNode.NodeIdFormatted"/> of the type
        /// </summary>
        public string ExportedTypeId { get; }

        /// <summary>
        /// The name of the type
        /// </summary>
        public string ExportedTypeName { get; }

        /// <summary>
        /// The size in bytes
        /// </summary>
        public int ExportedTypeSize
        {
            get { return this._typeSign.Size; }
        }

        /// <summary>
        /// Provide the provider for a members of the exported type
        /// </summary>
        /// <param name="iecVar">IEC-Variable part of exported type</param>
        /// <param name="localVarScope">is required to find the base Tytpe</param>
        /// <param name="typeMemberProvider">if return is true the member provider is assigned</param>
        /// <returns>true if the member is exported, otherwise false</returns>
        public bool IsExported(IVariable iecVar, IScope5 localVarScope, out IExportedTypeMemberProvider typeMemberProvider)
        {
            // The lookup key is the UA-side name, which can differ from the IEC name through the
            // placeholder or member-name attributes.
            string memberUaName = MapIecNameToUaName(iecVar);
            // Subrange, enum and string members are unwrapped to their base type first, so the
            // user-defined check sees the underlying type.
            var memberBaseType = IecLanguageModelService.Instance.BaseTypeFor(iecVar.CompiledType);
            // The return value is ignored on purpose; for a type that is not user-defined,
            // memberSign stays null and that null is passed on to the member provider factory.
            IecLanguageModelService.Instance.IsUserDefType(memberBaseType, localVarScope, out ISignature memberSign);
            return this.IsExported(memberUaName, memberSign, out typeMemberProvider);
        }

        /// <summary>
        /// Provide the provider for a method of the exported type
        /// </summary>
        /// <param name="iecPou"></param>
        /// <param name="typeMemberProvider">if return is true the member provider is assigned</param>
        /// <returns>true if the method is exported, otherwise false</returns>
        public bool IsMethodExported(ISignature iecPou, out IExportedTypeMemberProvider typeMemberProvider)
        {
            string memberUaName = MapIecNameToUaName(iecPou, this._infoModel);
            return this.IsExported(memberUaName, iecPou, out typeMemberProvider);
        }

        /// <summary>
        /// Returns the name that is exported for an variable in type.
        /// The type provides a mapping rule for the name.
        /// </summary>
        /// <param name="iecVar">IEC-variable</param>
        /// <returns>name that is exported for the variable in type</returns>
        public string ExportedNameFor(IVariable iecVar)
        {
            // This returns the IEC name unchanged, not the UA name from MapIecNameToUaName, so any
            // mapping attributes on the variable are not reflected here.
            return iecVar.OrgName;
        }

        /// <summary>
        /// Relative offset in bytes of the variable in memory of the client struct
        /// </summary>
        /// <param name="iecVar">IEC-variable</param>
        /// <returns>relative offset in bytes of the variable in memory of the client struct</returns>
        public int GetClientMemoryOffset(IVariable iecVar)
        {
            return iecVar.DataLocation.Offset;
        }

        /// <summary>
        /// SymbolAccess for <paramref name="iecVar"/> based on the attribute 'opcua.mapping.member.accesslevel'
        /// </summary>
        /// <param name="iecVar">any <see cref="IVariable"/></param>
        /// <returns>correct <see cref="SymbolAccess"/> value</returns>
        public SymbolAccess GetSymbolAccessOf(IVariable iecVar)
        {
            return SymbolAccessOf(iecVar);
        }
        #endregion

        #region Private
        /// <summary>SymbolAccess for <paramref name="iecVar"/> based on the attribute 'opcua.mapping.member.accesslevel' if present, ReadWrite otherwise</summary>
        /// <param name="iecVar">any <see cref="IVariable"/></param>
        /// <returns>the <see cref="SymbolAccess"/></returns>
        internal static SymbolAccess SymbolAccessOf(IVariable iecVar)
        {
            string accesslevel = iecVar.GetAttributeValue("opcua.mapping.member.accesslevel");
            // A missing attribute means full access; an attribute that is present but yields no
            // known flag gives None, not ReadWrite.
            if (accesslevel == null) { return SymbolAccess.ReadWrite; }
            List<string> typeErrors = new List<string>();
            NodeAccessLevelType nalvl = APEnvironment.AttributeHandling.NodeAccessLevelFromString(accesslevel, typeErrors);
            SymbolAccess result = SymbolAccess.None;
            if (nalvl.HasFlag(NodeAccessLevelType.Read))
            {
                result |= SymbolAccess.Read;
                // Each recognised flag is cleared after use, so whatever is left over can be
                // reported as unsupported.
                nalvl &= ~NodeAccessLevelType.Read;
            }
            if (nalvl.HasFlag(NodeAccessLevelType.Write))
            {
                result |= SymbolAccess.Write;
                nalvl &= ~NodeAccessLevelType.Write;
            }
            if (nalvl != NodeAccessLevelType.None)
            {
                // Errors are collected only in this local list and are never returned or logged,
                // so an unknown level just drops silently to the flags that were recognised.
                typeErrors.Add(string.Format("Unsupported or unknown {0} '{1}'", nameof(SymbolAccess), nalvl));
            }
            return result;
        }

        private bool IsExported(string uaName, ISignature typeSign, out IExportedTypeMemberProvider typeMemberProvider)
        {
            typeMemberProvider = null;
            // The lookup uses the comparer of _exportedMembers, which is case-insensitive for both
            // construction paths.
            if (this._exportedMembers.TryGetValue(uaName, out IAddressSpaceNode memberNode))
            {
                typeMemberProvider = ExportedUaTypeMemberProviderFactory.Create(this._infoModel, memberNode, typeSign);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The name needed to find the corresponding UA node
        /// </summary>
        /// <param name="iecVar">IEC-variable</param>
        /// <returns>UA-name </returns>
        internal static string MapIecNameToUaName(IVariable iecVar)
        {
            if (iecVar == null)
            {
                return string.Empty;
            }
            string result = iecVar.OrgName;
            // The placeholder attribute takes priority; if both attributes are set, the
            // member-name attribute is ignored.
            if (iecVar.HasAttribute("opcua.mapping.member.placeholder"))
            {
                result = iecVar.GetAttributeValue("opcua.mapping.member.placeholder");
            }
            else if (iecVar.HasAttribute("opcua.mapping.member.name"))
            {
                result = iecVar.GetAttributeValue("opcua.mapping.member.name");
            }
            return result;
        }

        /// <summary>
        /// The name needed to find the corresponding UA node
        /// </summary>
        /// <param name="iecPou">IEC-variable</param>
        /// <param name="infoModel">provides the display name of a node by its node id</param>
        /// <returns>UA-name </returns>
        internal static string MapIecNameToUaName(ISignature iecPou, IInformationModel infoModel)
        {
            if (iecPou == null)
            {
                return string.Empty;
            }
            string result = iecPou.OrgName;
            string nodeId = IecLanguageModel.IecLanguageModelService.Instance.OpcUaTypeIdFor(iecPou, infoModel);
            if (!string.IsNullOrEmpty(nodeId))
            {
                // When a node id attribute is present but no node exists for it, the result is an
                // empty name, not OrgName, so the lookup then fails instead of falling back.
                result = infoModel.NodeForId(nodeId)?.DisplayName ?? string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Return a dictionary of <see cref="IAddressSpaceNode"/> which are the components of the given
        /// <paramref name="asn"/>,   which is the distributed <see cref="ISignature"/> or is a method node
        /// </summary>
        /// <param name="asn">an <see cref="IAddressSpaceNode"/> which is a method node</param>
        /// <returns>dictionary of <see cref="IMethodArgument"/>s which are the components of the given
        /// <paramref name="asn"/>, which is the distributed <see cref="ISignature"/> </returns>
        private IDictionary<string, IAddressSpaceNode> MergeInOutArgumentsOfMethod(IAddressSpaceNode asn)
        {
            // The method node's components are flattened first, and the arguments of each of them
            // are gathered into one dictionary.
            var methodNodes = ((INodeExpansionService)APEnvironment.NodeExpansionService).ComponentsOfTypeNodeFlat(this._infoModel, asn);
            PELTELOR.ElreVia.Utilities.LDictionary<string, IAddressSpaceNode> result = new PELTELOR.ElreVia.Utilities.LDictionary<string, IAddressSpaceNode>(StringComparer.InvariantCultureIgnoreCase);
            foreach (IAddressSpaceNode methodNode in methodNodes)
            {
                foreach (IMethodArgument argument in ((INodeExpansionService)APEnvironment.NodeExpansionService).ArgumentsOfMethod(this._infoModel, methodNode))
                {
                    // The value stored is the node of the argument's data type, not a node for the
                    // argument itself.
                    IAddressSpaceNode argNode = this._infoModel.NodeForId(argument.DataTypeIdFormatted);
                    result[argument.Name] = argNode;
                }
            }
            return result;
        }

        /// <summary>
        /// Provide dictionary of nodes which are valid components by Uam-name of the given
        /// <paramref name="asn"/>, which is according to <paramref name="typeSign"/> the based on an UA-type
        /// </summary>
        /// <param name="asn">any <see cref="IAddressSpaceNode"/></param>
        /// <param name="typeSign">of type which is provides the distributed <see cref="ISignature"/></param>
        /// <param name="infoModel">provide  get a valid component nodes</param>
        /// <returns>valid components of the <paramref name="asn"/></returns>
        internal static IDictionary<string, IAddressSpaceNode> SupportedUaComponentsByName(IAddressSpaceNode asn, ISignature typeSign, IInformationModel infoModel)
        {
            var uaComponentDict = new Dictionary<string, IAddressSpaceNode>();
            var typeNode = asn;
            // A VariableType node already is the type to expand; any other node class must map to
            // a known UA type through typeSign, or it is treated as having no members.
            if (asn.NodeClassNumeric != (int)NodeClass.VariableType)
            {
                var isKnowUaType = ExportedUaTypeMemberProviderFactory.IsKnownUaType(typeSign, infoModel, out typeNode);
                if (!isKnowUaType)
                {
                    return uaComponentDict;
                }
            }
            var uaComponentsFlat = ((INodeExpansionService)APEnvironment.NodeExpansionService).ComponentsOfTypeNodeFlat(infoModel, typeNode);
            // ToDictionary throws if two supported components share a display name, even when the
            // names differ only in case.
            uaComponentDict = uaComponentsFlat.Where(
                i => !APEnvironment.InformationModelService.IsUnsupportedFeature(infoModel, i)).
                ToDictionary(n => n.DisplayName,
                StringComparer.InvariantCultureIgnoreCase);

            // Object instances can carry components of their own that the type node does not
            // declare; these are added, but never in place of an entry that comes from the type.
            if (asn.NodeClassNumeric == (int)NodeClass.Object)
            {
                var components = APEnvironment.NodeExpansionService.ComponentsOfNode(infoModel, asn)
                    .Where(x => !APEnvironment.InformationModelService.IsUnsupportedFeature(infoModel, x));
                foreach (IAddressSpaceNode node in components.Where(y => !uaComponentDict.ContainsKey(y.DisplayName)))
                {
                    uaComponentDict.Add(node.DisplayName, node);/// adding of components without node id, which are not part of type node.
                }
            }
            return uaComponentDict;
        }


        #endregion

        #region FIELDS

        private readonly IDictionary<string, IAddressSpaceNode> _exportedMembers;
        private readonly IInformationModel _infoModel;
        private readonly ISignature _typeSign;
        #endregion
    }
}
