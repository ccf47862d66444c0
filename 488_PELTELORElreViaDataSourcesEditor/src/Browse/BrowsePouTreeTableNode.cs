/*
 * Builds one level of a browse tree for a structured variable or POU and turns its checked
 * children into mapping types and member mappings of a data source object. The constructors pass
 * the browse signature to UpdateSignature, which either routes a flat dotted result to a nested
 * node or creates and refreshes one child node per sub-variable through GetOrCreateNode, keyed by
 * name in _variables. After browsing, AfterUpdateSignature and UpdateVisibility walk the tree
 * depth first. Type generation starts in ProcessDataTypes, which collects the configured children,
 * builds a type key string, handles base types first and then calls GetOrAddMapping and
 * FillStructureMappings. All nodes of one generation run share the TypeGenerationInfo tables, so a
 * type registered by one node is found and reused by later nodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Utilities;
using CheckState = System.Windows.Forms.CheckState;
using ILanguageModelManager16 = PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager16;
using IArrayType = PELTELOR.ElreVia.Core.LanguageModel.IArrayType;

namespace PELTELOR.ElreVia.DataSourcesEditor.Browse
{
    /// <summary>
    /// Specialized node which represents a POU-declared variable.
    /// </summary>
    internal class BrowsePouTreeTableNode : AbstractBrowsePouContainerTreeTableNode
    {
        /// <summary>The variables contained in this node</summary>
        protected readonly LDictionary<string, AbstractBrowseTreeTableNode> _variables = new LDictionary<string, AbstractBrowseTreeTableNode>(Common.CommonStringComparer);
        /// <summary>
        /// Set to true at the end of ProcessDataTypeWithBaseHandling and exposed through
        /// TypeCreated; nothing in this class sets it back to false.
        /// </summary>
        private bool _bTypeCreated;

        /// <summary>
        /// The signature this node was built from; the code casts it to IBrowseVariable in many
        /// places, so it has to implement both interfaces.
        /// </summary>
        internal readonly IBrowseSignature Signature;

        /// <summary>
        /// Passed by reference to GetOrCreateNode, which sets it to true whenever a new child node
        /// is created; this class never clears it.
        /// </summary>
        protected bool _bChangedDuringLastUpdate;

        /// <summary>Hashtable mapping a structured mapping type to a list of derived variables.</summary>
        private Dictionary<IMappingTypeStructured, List<IBrowseVariable>> _htDerivedTypes = new Dictionary<IMappingTypeStructured, List<IBrowseVariable>>();

        /// <summary>Constructor</summary>
        internal BrowsePouTreeTableNode(SignatureType sigType, IBrowseSignature sign, AbstractBrowsePouContainerTreeTableNode parent, bool bArrayType, Hashtable htTypesReferencedByNode)
            : base(parent, sign.Name, bArrayType, htTypesReferencedByNode)
        {
            // The explicit cast throws InvalidCastException when the signature is not also an
            // IBrowseVariable, so construction fails before any child is built.
            TypeId = ((IBrowseVariable)sign).Type;
            Signature = sign;
            // UpdateSignature is virtual, so an override in a derived class runs here, before that
            // class's own constructor body has run.
            UpdateSignature(sigType, sign, htTypesReferencedByNode);
        }

        /// <summary>Constructor</summary>
        internal BrowsePouTreeTableNode(SignatureType sigType, IBrowseSignature sign, AbstractBrowsePouContainerTreeTableNode parent, CheckState checkState, bool bArrayType, Hashtable htTypesReferencedByNode)
            : base(parent, sign.Name, bArrayType, htTypesReferencedByNode)
        {
            TypeId = ((IBrowseVariable)sign).Type;
            Signature = sign;
            UpdateSignature(sigType, sign, htTypesReferencedByNode);
            // A signature that came from the provider is applied a second time as FromObject, so
            // the child nodes get both kinds of update from the same data.
            if (sigType == SignatureType.FromProvider)
                UpdateSignature(SignatureType.FromObject, sign, htTypesReferencedByNode);
            // The check state is assigned only after the child nodes exist, so it is not applied
            // to an empty node.
            CheckState = checkState;
        }

        /// <summary>Return true for editable cells</summary>
        public override bool IsEditable(int nColumnIndex)
        {
            // Every column is read-only for this node, matching SetValue, which ignores all input.
            return false;
        }

        #region implementation of TreeTableNode

        /// <summary>
        /// The same signature icon is returned for every POU node, whatever its content.
        /// </summary>
        internal override Icon Icon
        {
            get { return CommonIcons.SmallSignatureIcon; }
        }

        /// <summary>
        /// Column 0 carries a symbol wrapper for this node, column 2 the type text; column 1 and
        /// all other indices give an empty string.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return new BrowseSymbolData(this);
                case 2:
                    // For example, an alias "MyAlias" and a TypeId "INT" give "MyAlias: INT";
                    // without an alias a null TypeId shows as an empty string.
                    if (string.IsNullOrEmpty(AliasType))
                        return TypeId ?? "";
                    else
                        return string.Format("{0}: {1}", AliasType, TypeId);
                default:
                    return "";
            }
        }

        /// <summary>
        /// Values are never written back, since IsEditable returns false for every column.
        /// </summary>
        public override void SetValue(int nColumnIndex, object value)
        {
            // do nothing.
        }
        #endregion

        #region private methods
        /// <summary>
        /// Linear search over all children of the given node using the default, case-sensitive
        /// string comparison, unlike the comparer of _variables; it returns null both when no name
        /// matches and when the match is a POU node rather than a leaf.
        /// </summary>
        private BrowseVariableTreeTableNode FindVariableNode(BrowsePouTreeTableNode node, IBrowseSignature sign)
        {
            foreach (AbstractBrowseTreeTableNode child in node.AllChildren)
            {
                if (child.Name.Equals(sign.Name))
                    return child as BrowseVariableTreeTableNode;
            }
            return null;
        }

        /// <summary>
        /// Only an existing leaf is refreshed; if no leaf has that name the result is dropped
        /// without creating a node.
        /// </summary>
        private void HandleBrowseVariableTreeTableNode(SignatureType sigType, BrowsePouTreeTableNode node, IBrowseSignature sign)
        {
            BrowseVariableTreeTableNode bvtn = FindVariableNode(node, sign);
            if (bvtn != null)
            {
                // The as-cast gives null when the signature is not a browse variable, and that
                // null is passed on to UpdateSig.
                bvtn.UpdateSig(sign as IBrowseVariable, sigType);
            }
        }

        /// <summary>
        /// Handles a browse result that carries a qualified name instead of nested variables,
        /// passing it to the child POU node named by the first segment.
        /// </summary>
        private void HandleUnstructuredBrowseResult(SignatureType sigType, IBrowseSignature sign, Hashtable htTypesReferencedByNode)
        {
            string name = sign.Name;
            // Splitting on dots gives one entry per level, e.g. "PLC_PRG.m_spI" becomes "PLC_PRG"
            // and "m_spI".
            string[] sarNames = name.Split(new char[] { '.' });

            //  Case: array member (array of struct or FB or ...) e.g. PLC_PRG.arrVariable[1, 4].Member2
            //  Split(...) -> "PLC_PRG","arrVariable","[1","4].Member2",
            if (sarNames.Length == 1 && name.IndexOf('[') > 0)
            {
                // Only names with no dot and a '[' after the first character get here; "arr[3]"
                // splits into "arr" and "3]".
                sarNames = name.Split(new char[] { '[' });
                // Restores the bracket removed by the split, so the second part of "arr[3]"
                // becomes "[3]" and the index is kept in the name handed on.
                sarNames[1] = sarNames[1].Insert(0, "[");
            }
            // Case: Variable has a prefix, e.g. PLC_PRG.m_spI
            if (sarNames.Length > 1)
            {

                // Results whose first segment is not a known POU child are dropped; no node is
                // created for them.
                BrowsePouTreeTableNode fbNode;
                // find the correct BrowsePouTreeTableNode, possibly FB
                if (POUChildren.TryGetValue(sarNames[0], out fbNode))
                {
                    // With three or more segments only the first one is removed, e.g.
                    // "PLC_PRG.structVar.SubLevel.variable2" becomes
                    // "structVar.SubLevel.variable2"; with two segments the second one is used as
                    // it is.
                    string newName;
                    // Structured variable with more than 1 level of nesting e.g. PLC_PRG.structVar.SubLevel.variable2
                    if (sarNames.Length > 2)
                        newName = name.Substring(name.IndexOf('.') + 1);
                    else
                        newName = sarNames[1];
                    // the prefix is removed...
                    sign.Name = newName;

                    // if what remains is a variable, ...
                    if (newName.IndexOf('.') < 0 && newName.IndexOf('[') < 0)
                    {
                        // ... update its signature
                        HandleBrowseVariableTreeTableNode(sigType, fbNode, sign);
                    }
                    else
                    {
                        // something is sinus wrong, give the result to that node 
                        fbNode.UpdateSignature(sigType, sign, htTypesReferencedByNode);
                    }
                }
            }
                // just the variable without prefix.
            // Very unlikely, but who knows...
            else
            {
                // The name has no dot prefix, so the leaf is looked up among this node's own
                // children.
                HandleBrowseVariableTreeTableNode(sigType, this, sign);
            }
        }
        #endregion

        /// <summary>Update the signature.</summary>
        internal virtual void UpdateSignature(SignatureType sigType, IBrowseSignature sign, Hashtable htTypesReferencedByNode)
        {
            // When the base class reports the result as not structured, the qualified-name path
            // above handles it; each nested level removes one more segment until a plain leaf name
            // remains.
            if (!BrowseResultWasStructured(sigType, sign, true))
            {
                HandleUnstructuredBrowseResult(sigType, sign, htTypesReferencedByNode);
                return;
            }

            // Loop through all sub variables...
            if (sign.VariableCount > 0)
            {
                // Each sub-variable gets its own child node, either created or refreshed by
                // GetOrCreateNode; a signature with no variables leaves the tree unchanged.
                foreach (IBrowseVariable browseVar in sign.Variables)
                {
                    // The as-cast yields null for a plain variable, and GetOrCreateNode then
                    // builds a leaf instead of a nested POU node.
                    IBrowseSignature varSignature = browseVar as IBrowseSignature;
                    GetOrCreateNode(sigType, browseVar, varSignature, ref _bChangedDuringLastUpdate, htTypesReferencedByNode);
                }
            }
        }

        /// <summary>After the signature was updated, this is called for all variables in the tree.</summary>
        internal override void AfterUpdateSignature()
        {
            // Update child nodes that depend on the signature.
            foreach (AbstractBrowseTreeTableNode child in _variables.Values)
            {
                // Nested POU nodes are refreshed recursively before this node synchronizes its
                // visible children, so each level sees its children's final state; children of
                // other kinds are skipped.
                if (child is BrowseVariableTreeTableNode)
                    ((BrowseVariableTreeTableNode)child).AfterSigUpdate();

                else if (child is BrowsePouTreeTableNode)
                    ((BrowsePouTreeTableNode)child).AfterUpdateSignature();
            }

            // also synchronize the visible children...
            SynchronizeVisibleChildren();
        }

        /// <summary>Return whether this POU was added from an implicit condition and has live children.</summary>
        internal override bool IsImplicitlyChecked
        {
            // True when any direct leaf was added implicitly or any nested POU node reports the
            // same recursively; an empty node gives false.
            get
            {
                bool bEnabled = false;
                // The loop does not stop at the first hit, so every child, and through the
                // recursion every nested node, is visited on each read.
                foreach (AbstractBrowseTreeTableNode abttn in _variables.Values)
                {
                    if (abttn is BrowseVariableTreeTableNode)
                    {
                        if (((BrowseVariableTreeTableNode)abttn).ImplicitlyAdded)
                            bEnabled = true;
                    }
                    else if (abttn is BrowsePouTreeTableNode)
                    {
                        if (((BrowsePouTreeTableNode)abttn).IsImplicitlyChecked)
                            bEnabled = true;
                    }
                }
                return bEnabled;
            }
        }

        /// <summary>Get the complete externaltype name including its checked children.
        /// For example: "MyUserType3#pwiLocal#\r\nINT\r\nUSERDEF\r\n#1#1#pwoUser#..."</summary>
        internal string GetTypeCodeWithChilds(IBrowseVariable sig, string stThisDataType, string stBaseDataType, List<IBrowseVariable> configuredVariables, IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo, bool bChecked, bool bUseTypeToGenerate)
        {
            // The key starts with the original type name, or else with the variable type cut at
            // its first '#', e.g. "MyType#2" becomes "MyType"; a '#' at position 0 is not cut.
            string stTypeName = sig.OriginalType;
            if (string.IsNullOrEmpty(stTypeName))
            {
                stTypeName = sig.Type;
                if (stTypeName.IndexOf('#') > 0)
                    stTypeName = stTypeName.Substring(0, stTypeName.IndexOf('#'));
            }
            // The matched node is declared outside the loop and not reset, so once any configured
            // variable has matched a leaf, the mapping step below also runs for every later
            // variable in the list.
            AbstractBrowseTreeTableNode node = null;
            // Also kept across iterations; it holds the last array element's type code so that
            // code can be written back after GetOrAddMapping has changed it.
            string stTypeCode = string.Empty;

            // Each configured variable adds one segment to the key, in list order, so the same
            // variables in a different order give a different key.
            foreach (IBrowseVariable iVarSign in configuredVariables)
            {
                foreach (AbstractBrowseTreeTableNode abttn in _variables.Values)
                {
                    // Leaves are matched by reference to the browse variable, not by name.
                    if (abttn is BrowseVariableTreeTableNode && ((BrowseVariableTreeTableNode)abttn).BrowseVariable == iVarSign)
                    {
                        node = abttn;
                        ((BrowseVariableTreeTableNode) node).ProcessDataTypes(dso, typeGenerationInfo, bChecked);
                        // When the leaf has a POU node of its own, that node's type code and type
                        // to generate are copied to both this node's variable and the configured
                        // variable; without one the search simply stops.
                        var bptn = ((BrowseVariableTreeTableNode)node).OptionalPOUNode;
                        if (bptn == null) break;
                        var iSig = bptn.Signature as IBrowseVariable;
                        sig.TypeCode = iSig.TypeCode;
                        sig.TypeToGenerate = iSig.TypeToGenerate;
                        iVarSign.TypeCode = iSig.TypeCode;
                        iVarSign.TypeToGenerate = iSig.TypeToGenerate;
                        break;
                    }
                }
                
                // Plain scalars that are not enums are generated with their declared type as it
                // is.
                if (iVarSign.IsScalar && !iVarSign.IsEnumType)
                {
                    iVarSign.TypeToGenerate = iVarSign.Type;
                }

                // Anything still without a type to generate is completed from the shared
                // generation info.
                if (string.IsNullOrEmpty(iVarSign.TypeToGenerate))
                    Utilities.FillVariableInfo(iVarSign, typeGenerationInfo);

                // For array elements, when a mapping of their type code was renamed, for example
                // from "MyStruct" to "MyStruct#1", the suffix of this node's type is rewritten, so
                // "ARRAY [0..3] OF MyStruct" becomes "ARRAY [0..3] OF MyStruct#1".
                if (iVarSign.Name.Contains("["))
                {
                    stTypeCode = iVarSign.TypeCode;
                    IMappingTypeBase oldMapping = null;
                    if (typeGenerationInfo.type2Mapping.TryGetValue(stTypeCode, out oldMapping))
                    {
                        var bSig = Signature as IBrowseVariable;
                        if (bSig.Type.EndsWith(oldMapping.OriginalRemoteType) && !oldMapping.OriginalRemoteType.Equals(oldMapping.Name))
                        {
                            bSig.Type = bSig.Type.Replace(oldMapping.OriginalRemoteType, oldMapping.Name);
                        }
                    }
                }

                string stTypeToGenerate = iVarSign.TypeToGenerate;
                // The created flag from GetOrAddMapping is not used here.
                bool bDummy = false;

                // A user-defined element of an array type is named after the text following "OF"
                // and one more character, e.g. "ARRAY [1..2] OF MyStruct" gives "MyStruct".
                if (stTypeToGenerate.Equals("USERDEF") && sig.Type.Contains("ARRAY") && sig.Type.Contains("OF"))
                    stTypeToGenerate = sig.Type.Substring(sig.Type.IndexOf("OF") + 3);

                // Enums are registered under their type code rather than the type to generate.
                if (iVarSign.IsScalar || node != null)
                {
                    if(iVarSign.IsEnumType)
                        stTypeToGenerate = iVarSign.TypeCode;
                    // Besides registering a mapping, this call overwrites the variable's TypeCode
                    // with the array-checked type name.
                    GetOrAddMapping(dso, iVarSign, iVarSign.Type, string.Empty, Utilities.CheckArraySyntax(stTypeToGenerate), stTypeToGenerate, typeGenerationInfo, this, out bDummy);
                }

                // Each segment has the form "#name#type#access"; for example a base "MyType" and a
                // variable "a" of type "INT" whose access right converts to 1 give
                // "MyType#a#INT#1".
                if (bUseTypeToGenerate)
                    stTypeName += "#" + iVarSign.Name + "#" + (string.IsNullOrEmpty(iVarSign.TypeToGenerate) ? iVarSign.Type : iVarSign.TypeToGenerate) + "#" + ((int)iVarSign.AccessRight).ToString();
                else
                    stTypeName += "#" + iVarSign.Name + "#" + iVarSign.TypeToGenerate + "#" + ((int)iVarSign.AccessRight).ToString();


                // Puts back the array element's type code that GetOrAddMapping replaced above.
                if (iVarSign.Name.Contains("[") && !string.IsNullOrEmpty(stTypeCode))
                {
                    iVarSign.TypeCode = stTypeCode;
                }

            }

            // The result serves as a type code, so two nodes with equal names, types and access
            // rights produce the same key and end up sharing one mapping type.
            return stTypeName;
        }

        /// <summary>Process data types of this node.</summary>
        internal override void ProcessDataTypes(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo, bool bChecked)
        {
            // The check state is raised, and stays raised, when the caller asks for it, when a
            // child was added implicitly, or when this node is hidden under a checked parent POU
            // node.
            if (bChecked)
                CheckState = CheckState.Checked;
            if (IsImplicitlyChecked)
                CheckState = CheckState.Checked;
            if (Parent != null && !IsVisible && Parent is BrowsePouTreeTableNode && ((BrowsePouTreeTableNode)Parent).CheckState == CheckState.Checked)
                CheckState = CheckState.Checked;

            // An unchecked node generates no types for itself or its subtree.
            if (CheckState == CheckState.Unchecked)
                return;

            base.ProcessDataTypes(dso, typeGenerationInfo, bChecked);

            IBrowseVariable sig = Signature as IBrowseVariable;

            // A structure with no configured children gets no mapping type from this method.
            List<IBrowseVariable> configuredVariables = new List<IBrowseVariable>();

            WriteConfiguredChildrenToList(Signature, configuredVariables, true);
            if (configuredVariables.Count > 0)
            {
                // The node's own variable type is the starting data type; no base name and no
                // resolved data type are known yet.
                ProcessDataTypeWithBaseHandling(configuredVariables, sig.Type, string.Empty, null, dso, typeGenerationInfo, bChecked);
            }
        }

        /// <summary>
        /// Recursive: when the structure derives from a base, the base type's mapping is built
        /// first with only the variables it declares, then this level is built with the rest.
        /// </summary>
        internal void ProcessDataTypeWithBaseHandling(List<IBrowseVariable> allConfiguredVariables, string stThisDataType, string stBaseDataType, IDataType type, IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo, bool bChecked)
        {
            IBrowseVariable sig = Signature as IBrowseVariable;

            string stBaseTypeName = string.Empty;

            // Without a base type all configured variables belong to this level and no base name
            // is used.
            var configuredVariablesThisPou = allConfiguredVariables;
            List<IBrowseVariable> configuredVariablesBase = null;
            IDataType baseType = null;

            if (HasBaseSignature(Signature, stThisDataType, type, allConfiguredVariables,
                    out stBaseTypeName, out baseType, out configuredVariablesThisPou, out configuredVariablesBase))
            {
                // The base level uses its own name for both arguments; if it derives further, the
                // same step repeats up the chain, so the deepest base is created first.
                ProcessDataTypeWithBaseHandling(configuredVariablesBase, stBaseTypeName, stBaseTypeName, baseType, dso, typeGenerationInfo, bChecked);
            }

            // The key is computed with the short layout first.
            string stName = Utilities.CheckArraySyntax(GetTypeCodeWithChilds(sig, stThisDataType, stBaseTypeName, configuredVariablesThisPou, dso, typeGenerationInfo, bChecked, false));

            // if we already have a mapping type with that name but with different layout (bUseTypeToGenerate), try again with this option!
            IMappingTypeBase foundMapping;
            // A mapping with the same key from another data source means the layouts could clash,
            // so the key is rebuilt using the layout that falls back to the declared type.
            if (typeGenerationInfo.type2MappingOtherDataSource.TryGetValue(stName, out foundMapping))
                stName = Utilities.CheckArraySyntax(GetTypeCodeWithChilds(sig, stThisDataType, stBaseTypeName, configuredVariablesThisPou, dso, typeGenerationInfo, bChecked, true));

            // always create a mapping for structures, even if they do not contain any variables right now.

            bool bCreated = false;
            // For structures the key string itself serves as the type code, so equal keys lead to
            // the same mapping type.
            IMappingTypeBase typeDS = GetOrAddMapping(dso, sig, stThisDataType, stBaseTypeName, stName, string.Empty, typeGenerationInfo, this, out bCreated);

            // The first variable list seen for each structured mapping is remembered;
            // FillStructureMappings later uses it, so a derived type receives only its own members
            // and not those of its base.
            if (typeDS is IMappingTypeStructured && !_htDerivedTypes.ContainsKey(typeDS as IMappingTypeStructured))
            {
                _htDerivedTypes.Add(typeDS as IMappingTypeStructured, configuredVariablesThisPou);
            }

            // Only a newly created structure renames the variable's type and is filled here; a
            // reused mapping keeps its existing members.
            if (bCreated && typeDS is IMappingTypeStructured)
            {
                sig.Type = typeDS.Name;
                IMappingTypeStructured dsStruct = typeDS as IMappingTypeStructured;
                FillStructureMappings(dso, typeGenerationInfo, dsStruct);
            }

            // mark the node; this means the node will not look for the type anymore.
            _bTypeCreated = true;
        }

        /// <summary>
        /// True if the node already created DataSourceType (tree part of it), False otherwise. Nodes still to
        /// create those will be remembered in the list <see cref="TypeGenerationInfo.htBrowsePouNodes"/>.
        /// Type creation in other nodes will remove the type from that list (see
        /// <see cref="GetOrAddMapping"/>).
        /// </summary>
        internal override bool TypeCreated
        {
            get { return _bTypeCreated; }
        }

        /// <summary>
        /// Returns true only when the structure names a base type and that base can be resolved; it
        /// then splits the configured variables into those declared along the base chain and the
        /// rest, keeping their order.
        /// </summary>
        private bool HasBaseSignature(IBrowseSignature signature, string stThisType, IDataType thisType, List<IBrowseVariable> configuredVariables,
            out string stBaseTypeName, out IDataType baseType, out List<IBrowseVariable> configuredVariablesThisPou, out List<IBrowseVariable> configuredVariablesBase)
        {
            IBrowseVariable sig = Signature as IBrowseVariable;
            
            IStructuredType2 bst = null;
            // Without an explicit data type the variable's own structured type is used; on
            // recursion the base data type passed in is used instead.
            if (thisType == null)
                bst = sig.StructuredType as IStructuredType2;
            else
                bst = thisType as IStructuredType2;

            stBaseTypeName = string.Empty;
            configuredVariablesThisPou = configuredVariables;
            configuredVariablesBase = null;
            baseType = null;

            if (bst != null && (!string.IsNullOrEmpty(bst.BaseTypeName)))
            {

                if (thisType == null)
                {
                    // The data type is looked up by exact name among the signature's data types;
                    // if several match, the last one wins.
                    foreach (IDataType dt in Signature.DataTypes)
                    {
                        if (dt.Name.Equals(stThisType))
                            thisType = dt;
                    }
                }

                // from here on, thisType is still possibly undefined...
                if (thisType != null && thisType is IStructuredType2 && ((IStructuredType2)thisType).BaseType != null)
                {
                    // For example, with members a and b in the base and c in the derived type,
                    // configured [a, c] gives base [a] and this level [c].
                    configuredVariablesBase = new List<IBrowseVariable>();
                    AddVariablesToBase(((IStructuredType2)thisType).BaseType, configuredVariables, configuredVariablesBase);
                    configuredVariablesThisPou = new List<IBrowseVariable>();
                    foreach (IBrowseVariable bv in configuredVariables)
                    {
                        if (!configuredVariablesBase.Contains(bv))
                            configuredVariablesThisPou.Add(bv);
                    }
                    stBaseTypeName = bst.BaseTypeName;
                    baseType = ((IStructuredType2)thisType).BaseType;
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Walks the whole base chain recursively, adding each configured variable whose name
        /// equals a member name of the current base, and never adding the same variable twice.
        /// </summary>
        private void AddVariablesToBase(IDataType baseType, List<IBrowseVariable> configuredVariables, List<IBrowseVariable> configuredVariablesBase)
        {
            IStructuredType2 st = baseType as IStructuredType2;
            foreach (IVariable v in ((IStructuredType)st).Members)
            {
                foreach (IBrowseVariable bv in configuredVariables)
                {
                    if (bv.Name.Equals(v.Name) && !configuredVariablesBase.Contains(bv))
                        configuredVariablesBase.Add(bv);
                }
            }
            IDataType nextBase = st.BaseType;
            if (nextBase != null)
            {
                AddVariablesToBase(nextBase, configuredVariables, configuredVariablesBase);
            }
        }

        /// <summary>Process any variables in the tree.</summary>
        internal override void ProcessToplevel(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo)
        {
            // Unchecked nodes do not write their subtree to the object.
            if (CheckState == CheckState.Unchecked)
                return;

            WriteConfiguredChildrenToObject(dso, typeGenerationInfo);
        }

        /// <summary>
        /// Returns false when there is no last browse result, or when the browsed type is found and
        /// at least one member matches with no matched member changed; it returns true when the
        /// type is missing, when no member matches, or when a matched member differs.
        /// </summary>
        private bool IsEditedType(IDataSourceObject dso, IMappingTypeStructured structuredMapping)
        {
            IVariablesAndDataTypes vad = dso.LastBrowseResult;
            if (vad == null)
                return false;
            IEnumerable<IDataType>  browsedTypes = vad.DataTypes;
            var typeFoundForTypeName = false;
            bool foundMember = false;

            foreach (IDataType browsedType in browsedTypes)
            {
                // A browsed type matches on either the mapping name or its original remote type;
                // only the first match is examined because of the break below.
                if (browsedType.Name.Equals(structuredMapping.Name) || browsedType.Name.Equals(structuredMapping.OriginalRemoteType))
                {
                    if (browsedType is IStructuredType)
                    {
                        foreach (IVariable member in ((IStructuredType)browsedType).Members)
                        {
                            IMappingInstanceBase foundMapping = null;
                            foreach (IMappingInstanceBase currentMember in structuredMapping.Mappings.Mappings)
                            {
                                if (currentMember.RemoteVariableName.Equals(member.Name))
                                {
                                    foundMapping = currentMember;
                                    break;
                                }
                            }

                            if (foundMapping != null)
                            {
                                foundMember = true;

                                if (IsEditedVariable(member, foundMapping))
                                    return true;
                            }
                        }
                    }
                    typeFoundForTypeName = true;
                    break;
                }
            }

            // if the type was found but not members, that means they 
            // were removed in the tree, therefore we have an edited type
            if (typeFoundForTypeName && foundMember)
                return false;
            // type was not found
            return true;
        }

        /// <summary>
        /// A member counts as edited when it has no type, when its array-checked type name differs
        /// from the mapping type name, when the names differ, or when the mapping uses a different
        /// local name.
        /// </summary>
        private bool IsEditedVariable(IVariable variable, IMappingInstanceBase mappingInstance)
        {
            if (variable.Type == null)
                return true;

            string sVariableType = Utilities.CheckArraySyntax(variable.Type.Name);

            if (!sVariableType.Equals(mappingInstance.MappingTypeName))
                return true;

            if (!variable.Name.Equals(mappingInstance.RemoteVariableName))
                return true;

            if (!mappingInstance.LocalVariableName.Equals(mappingInstance.RemoteVariableName))
                return true;

            return false;
        }

        /// <summary>Add or remove a variable to the list of mappings of the structured mapping type.</summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be fixed with COMM-267")]
        protected void AddRemoveBrowseVariable(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo, IBrowseVariable variable, IMappingTypeStructured structuredMapping, bool bRemove)
        {
            // Pointer and reference variables never get a member mapping, whether adding or
            // removing.
            if (variable.TypeCode == "POINTER" || variable.TypeCode == "REFERENCE")
                return;

            // A variable without a resolvable type code is silently skipped on removal but makes
            // an add fail with an exception.
            string stTypeCode = Utilities.TryGetTypeCodeOfVariable(variable, typeGenerationInfo);
            if (stTypeCode == null)
            {
                if (bRemove)
                    return;
                throw new Exception(string.Format("Internal Error: Cannot add variable without type {0}.", variable));
            }

            // A type code that already has a mapping type in this run means a structured member
            // such as a function block or struct.
            if (typeGenerationInfo.type2Mapping.ContainsKey(stTypeCode))
            {
                // Structured type such as a function block or struct
                IMappingTypeBase mappingTypeBase = null;
                // The variable's own type code is preferred; the resolved code is used only for
                // removal, so an add whose own code is unknown finds no mapping type and adds
                // nothing.
                if (typeGenerationInfo.type2Mapping.ContainsKey(variable.TypeCode))
                    mappingTypeBase = typeGenerationInfo.type2Mapping[variable.TypeCode];
                else if (bRemove)
                    mappingTypeBase = typeGenerationInfo.type2Mapping[stTypeCode];

                // The index counts the position of the existing member with the same remote name,
                // so a replacement can be put back in the same place.
                IMappingInstanceBase foundMapping = null;
                int index = 0;
                foreach (IMappingInstanceBase member in structuredMapping.Mappings.Mappings)
                {
                    if (member.RemoteVariableName.Equals(variable.Name))
                    {
                        foundMapping = member;
                        break;
                    }
                    ++index;
                }
                bool bDifferentMapping = false;
                if (foundMapping != null)
                {
                    IMappingTypeBase foundMappingBase = dso.Mapping.GetMappingTypeByName(foundMapping.MappingTypeName);
                    // A member whose local name was changed counts as different, and so does a
                    // structured member whose type was edited in the data source.
                    if (!foundMapping.LocalVariableName.Equals(foundMapping.RemoteVariableName))
                        bDifferentMapping = true;

                    if (foundMappingBase != null && foundMappingBase is IMappingTypeStructured)
                    {
                        IMappingTypeStructured mtsFoundMappingBase = foundMappingBase as IMappingTypeStructured;
                        bDifferentMapping = bDifferentMapping || IsEditedType(dso, mtsFoundMappingBase);
                    }
                }
                if (mappingTypeBase != null)
                {
                    // An implicitly added variable gets the flag value 3, which the inline note
                    // describes as Implicit plus Generated; all other variables get no flags.
                    EMappingInstanceFlags flags = 0;
                    if (variable.ImplicitlyAdded)
                        flags = (EMappingInstanceFlags)3; //Implicit + Generated
                    // The candidate instance uses the variable name as both local and remote name;
                    // the containment check below decides whether it is removed or added.
                    IMappingInstanceBase mib = dso.Factory.CreateMappingInstanceMember(mappingTypeBase.Name, variable.Name, variable.Name, variable.AccessRight, variable.MaximalAccessRight, flags);
                    IMappingInstanceBase temp = null;

                    if (bRemove)
                    {
                        if (ContainsMappingInstance(structuredMapping.Mappings, mib, out temp))
                        {
                            // remove the mapping instance
                            structuredMapping.Mappings.RemoveMappingById(temp.Id);
                        }
                    }
                    else if (!ContainsMappingInstance(structuredMapping.Mappings, mib, out temp))
                    {
                        // An unedited existing member is replaced at its old index to keep the
                        // member order; an edited one is kept and the new member is appended after
                        // the others.
                        if (foundMapping != null && !bDifferentMapping)
                        {
                            structuredMapping.Mappings.RemoveMappingById(foundMapping.Id);
                            structuredMapping.Mappings.InsertMapping(mib, index);
                        }
                        else
                        {
                            structuredMapping.Mappings.AddMapping(mib);
                        }
                    }
                }
            }
            else
            {
                // A "simple" type such as array (which is always special and can only be edited in the ANY_STRING case),
                // a simple variable, a special variable which resolves to one, enum, ...
                IMappingInstanceBase mib = dso.Factory.CreateMappingInstanceMember(stTypeCode, variable.Name, variable.Name, variable.AccessRight, variable.MaximalAccessRight);

                // Simple members are added only when missing and removed only when present, so
                // repeated calls leave the mapping unchanged.
                IMappingInstanceBase temp = null;

                if (bRemove)
                {
                    if (ContainsMappingInstance(structuredMapping.Mappings, mib, out temp))
                    {
                        // remove the mapping instance
                        structuredMapping.Mappings.RemoveMappingById(temp.Id);
                    }
                }
                else if (!ContainsMappingInstance(structuredMapping.Mappings, mib, out temp))
                {
                    // if necessary add it
                    structuredMapping.Mappings.AddMapping(mib);
                }
            }
        }

        /// <summary>
        /// Fill the structure mapping with references to the mappings added to the DataSourceObject.
        /// </summary>
        internal void FillStructureMappings(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo, IMappingTypeStructured structuredMapping)
        {
           // only add children when the check state of the parent is not "unchecked"
            if (CheckState == CheckState.Unchecked)
                return;

            IBrowseSignature sig = Signature;
            List<IBrowseVariable> configuredVariables = new List<IBrowseVariable>();
            // The remembered list from ProcessDataTypeWithBaseHandling replaces this freshly
            // collected one when it exists, so derived types keep only their own level's
            // variables.
            WriteConfiguredChildrenToList(sig, configuredVariables, typeGenerationInfo.FillObjectStructured);
            if (_htDerivedTypes.ContainsKey(structuredMapping))
                configuredVariables = _htDerivedTypes[structuredMapping];

            // Equal counts are taken to mean every child is configured, so the removal pass runs
            // only when the counts differ.
            if (configuredVariables.Count != _variables.Count)
            {
                foreach (AbstractBrowseTreeTableNode nextChild in _variables.Values)
                {
                    if (nextChild is BrowseVariableTreeTableNode)
                    {
                        // Leaves and nested POU nodes that are not in the configured list have
                        // their member mapping removed from the structure.
                        if (!configuredVariables.Contains(((BrowseVariableTreeTableNode)nextChild).BrowseVariable))
                            AddRemoveBrowseVariable(dso, typeGenerationInfo, ((BrowseVariableTreeTableNode)nextChild).BrowseVariable, structuredMapping, true);
                    }
                    else if (nextChild is BrowsePouTreeTableNode)
                    {
                        IBrowseVariable iSig = (nextChild as BrowsePouTreeTableNode).Signature as IBrowseVariable;

                        if (!configuredVariables.Contains(iSig))
                            AddRemoveBrowseVariable(dso, typeGenerationInfo, iSig, structuredMapping, true);
                    }
                }
            }

            // Every configured variable is then added, or replaced at its old index; ones already
            // present stay unchanged.
            foreach (IBrowseVariable iSig in configuredVariables)
                AddRemoveBrowseVariable(dso, typeGenerationInfo, iSig, structuredMapping, false);
        }

        internal void WriteConfiguredChildrenToList(IBrowseSignature sig, IList<IBrowseVariable> sigVariables, bool bFillObjectStructured)
        {
            // Bracketed names mark this signature as an array element, whose nested POU children
            // are always listed.
            bool isContainedInArray = sig.Name.Contains("[") && sig.Name.Contains("]");
            bool arrayOfStructContained = ((IBrowseVariable)sig).IsArrayType;
            List<string> varList = new List<string>();
            bool visibleChildren = false;
            // For an array type with more child nodes than the signature now has variables, only
            // children whose names appear among the signature's variables are considered; all
            // other child nodes are skipped.
            if (arrayOfStructContained && this._variables.Count > sig.Variables.Count)
            {
                foreach (IBrowseVariable variable in sig.Variables)
                {
                    varList.Add(variable.Name);
                }
                visibleChildren = true;
            }
            foreach (AbstractBrowseTreeTableNode next in _variables.Values)
            {
                if(visibleChildren && !varList.Contains(next.Name))
                {
                    continue;
                }

                // Leaves decide for themselves whether they are configured; a nested POU node is
                // listed when it is not unchecked, when structured filling is off, or when this
                // signature is an array element.
                if (next is BrowseVariableTreeTableNode)
                    ((BrowseVariableTreeTableNode)next).WriteToListIfConfigured(sigVariables, sig);
                else if (next is BrowsePouTreeTableNode)
                {
                    if (next.CheckState != CheckState.Unchecked || !bFillObjectStructured || isContainedInArray)
                        sigVariables.Add((next as BrowsePouTreeTableNode).Signature as IBrowseVariable);
                }
            }
        }

        /// <summary>
        /// Leaves write themselves to the object, and nested POU nodes go through ProcessToplevel,
        /// so unchecked subtrees are skipped at every level.
        /// </summary>
        internal void WriteConfiguredChildrenToObject(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo)
        {
            foreach (AbstractBrowseTreeTableNode next in _variables.Values)
            {
                if (next is BrowseVariableTreeTableNode)
                    ((BrowseVariableTreeTableNode)next).WriteToObjectIfConfigured(dso, typeGenerationInfo);
                else if (next is BrowsePouTreeTableNode)
                    (next as BrowsePouTreeTableNode).ProcessToplevel(dso, typeGenerationInfo);
            }
        }

        /// <summary>Return true when the type name is already in use.</summary>
        private bool IsTypeNameAlreadyUsed(TypeGenerationInfo typeGenerationInfo, string stTypeToGenerate)
        {
            // Both the raw name and its form with '#' replaced by '_' are checked in the generated
            // types and in the project names; for example "MyType#1" is also checked as
            // "MyType_1".
            return typeGenerationInfo.htMappingTypesToGenerate.ContainsKey(stTypeToGenerate)
                   || typeGenerationInfo.htMappingTypesToGenerate.ContainsKey(stTypeToGenerate.Replace("#", "_"))
                   || typeGenerationInfo.dutPouGvlNamesOfProject.ContainsKey(stTypeToGenerate)
                   || typeGenerationInfo.dutPouGvlNamesOfProject.ContainsKey(stTypeToGenerate.Replace("#", "_"));
        }

        /// <summary>
        /// Try to find an existing DataSourceType mapping, or create and add it to the CreateDataSourceObject object.
        /// </summary>
        /// <param name="dso">The CreateDataSourceObject.</param>
        /// <param name="browseVar">The (resolved) browsed variable of the instance (NOT the mapping type, even if the variable is a struct!).</param>
        /// <param name="stThisDataType">The derived data type name. Must not be null for structured mappings.</param>
        /// <param name="stBaseDataType">The base data type name. Must not be null, but may be empty for structured mappings.</param>
        /// <param name="stTypeCode">The type code.</param>
        /// <param name="stOptionalType">The optional type of the variable, if available.</param>
        /// <param name="typeGenerationInfo">Information collection of this TypeGeneration run.</param>
        /// <param name="node">The currently visited node in the tree. Its purpose: Tell it that the mapping type has been created, so that
        /// it must not do so anymore if it contains children which otherwise would create the same type. See
        /// <see cref="TypeGenerationInfo.htBrowsePouNodes"/> for a description which nodes are processed.</param>
        /// <param name="bCreated">True: A new mapping type was created and should be added to the DataSourceObject.</param>
        /// <returns>The old existing type or a newly created type. Check bCreated to find out if the type was newly created.</returns>
        internal IMappingTypeBase GetOrAddMapping(IDataSourceObject dso, IBrowseVariable browseVar, string stThisDataType, string stBaseDataType, string stTypeCode, string stOptionalType, TypeGenerationInfo typeGenerationInfo, BrowsePouTreeTableNode node, out bool bCreated)
        {
            // The type code is written to the variable before anything else, so every path,
            // including the early returns, leaves the given code on it unless changed below.
            browseVar.TypeCode = stTypeCode;
            bCreated = false;
            // Without a type code no mapping is made, and the variable's declared type serves as
            // both type code and type to generate.
            if (string.IsNullOrEmpty(stTypeCode))
            {
                browseVar.TypeToGenerate = browseVar.Type;
                browseVar.TypeCode = browseVar.Type;
                return null;
            }

            IMappingTypeBase retType;
            // Codes without '#' are plain type names; an existing mapping type with that name is
            // returned as it is, with no bookkeeping and with bCreated false.
            if (!(stTypeCode.Contains("#")))
            {
                retType = dso.Mapping.GetMappingTypeByName(stTypeCode);
                if (retType != null)
                    return retType;
            }
            // For enums, any existing mapping type under this data type name is removed so that it
            // is generated anew below.
            if (browseVar.IsEnumType)
            {
                retType = dso.Mapping.GetMappingTypeByName(stThisDataType);
                if (retType != null)
                    dso.Mapping.RemoveMappingTypeById(retType.Id);
            }
            // try to find the type in the already known mapping types of this data source object; also look for 
            // already new-created types in this typeGenerationInfo (htTypesToGenerate)
            if (!typeGenerationInfo.type2Mapping.TryGetValue(stTypeCode, out retType))
            {
                // More stuff: One of the hard parts.
                // a) If this is a variable which has a special type (among others, e.g. string),
                // the Remote type is the real type (DINT) but the LocalType is that special type
                // (which cannot be mapped)
                // b) The derived type

                // get the local type (not mapped) from the BrowseResult
                // this is another hard part: There are two basic cases
                // 1) If we do not have a derived structured type, the mapping type shall be named after the
                // variable type
                // 2) if we have a derived type, the mapping type shall be named after the original type
                // we store it in stThisDataType...
                string stLocalType = Utilities.CheckArraySyntax(stThisDataType);
                string stRemoteType = stLocalType;

                // Only arrays whose element type is scalar are marked, which later skips the
                // free-name probing; for other element types the variable's declared type becomes
                // the local name and the original data type stays the remote name.
                bool hasArray = false;
                if (stLocalType.StartsWith("ARRAY"))
                {
                    // The array type is parsed only when the language model manager offers the
                    // builder interface; otherwise an ARRAY name is handled like any other name.
                    if (APEnvironment.LanguageModelMgr is ILanguageModelManager16)
                    {
                        var typeBuilder = ((ILanguageModelManager16)APEnvironment.LanguageModelMgr).CreateLanguageModelBuilder();
                        var pouArrayType = typeBuilder.ParseType(stLocalType);
                        if (pouArrayType != null && pouArrayType is IArrayType)
                        {
                            var array = pouArrayType as IArrayType;
                            if (array.Base != null && array.Base.GetType() != null && ScalarClass.IsScalarType(array.Base.ToString()))
                            {
                                hasArray = true;
                            }
                            else if (!string.IsNullOrEmpty(browseVar.Type))
                            {
                                stLocalType = browseVar.Type;
                                stRemoteType = stThisDataType;
                            }
                        }
                    }
                }

                // A non-scalar, non-enum optional type is simply used as the type to generate;
                // nothing is created and null is returned with bCreated false.
                if (!string.IsNullOrEmpty(stOptionalType) && !ScalarClass.IsScalarType(stOptionalType) && !browseVar.IsEnumType)
                {
                    browseVar.TypeToGenerate = stOptionalType;
                    return null;
                }

                int nDoppelgangerIndex = 1;
                bool bFirst = false;
                
                if (!hasArray)
                {
                    // Probe for a free name; the suffix is built from the local type name, so
                    // "MyType" taken becomes "MyType#1", then "MyType#2", and so on. bFirst
                    // records that a rename happened.
                    string stLocalTypeBase = stLocalType;
                    while (IsTypeNameAlreadyUsed(typeGenerationInfo, stLocalType))
                    {
                        stLocalType = string.Format("{0}#{1}", stLocalTypeBase, nDoppelgangerIndex++);
                        bFirst = true;
                    }
                }

                // The possibly renamed local name becomes the type to generate; enums also take it
                // as their type.
                browseVar.TypeToGenerate = stLocalType;
                if (browseVar.IsEnumType)
                {
                    browseVar.Type = stLocalType;
                }
                bool bIsStructured;
                // The name itself is returned unchanged; the flag is true for every name that is
                // not a scalar type.
                string stMappingInfo = CreateMappingInfo(stLocalType, out bIsStructured);

                bool bSameRemoteTypeCodePresent = false;
                IMappingTypeBase oldMappingType = null;
                
                // Mappings from before this run are matched case-insensitively on the type code
                // and on the remote or original remote name; the first match for a remote name
                // reserves it, so a second node with the same remote name does not get the reuse
                // flag.
                foreach (string key in typeGenerationInfo.type2MappingBefore.Keys)
                {

                    if (string.Equals(key, stTypeCode, StringComparison.OrdinalIgnoreCase))
                    {
                        IMappingTypeBase value = typeGenerationInfo.type2MappingBefore[key];
                        if (string.Equals(value.RemoteType, stRemoteType, StringComparison.OrdinalIgnoreCase)
                            || string.Equals(value.OriginalRemoteType, stRemoteType, StringComparison.OrdinalIgnoreCase))
                        {
                            oldMappingType = value;
                            if (typeGenerationInfo.htMappingTypesToGenerateByRemoteName.ContainsKey(stRemoteType))
                                break;
                            bSameRemoteTypeCodePresent = true;
                            // The table only records which remote names are taken; the stored
                            // value is always null.
                            typeGenerationInfo.htMappingTypesToGenerateByRemoteName.Add(stRemoteType, null);
                            break;
                        }
                    }
                }

                string stTypeCodeWithDoppelgangerChange = string.Empty;
                // After a rename, a previous mapping is looked for under the renamed code; e.g.
                // remote "MyType", local "MyType#1" and code "MyType#a#INT#1" give
                // "MyType#1#a#INT#1", and a match reuses it and clears the rename flag.
                if (bFirst && stTypeCode.StartsWith(stRemoteType))
                {
                    stTypeCodeWithDoppelgangerChange = stTypeCode.Replace(stRemoteType, stLocalType);

                    foreach (var key in typeGenerationInfo.type2MappingBefore.Values)
                    {
                        var typeCode = string.Empty;
                        if (key is IMappingTypeStructured)
                        {
                            typeCode = Utilities.GenerateTypeCodeOfMappingTypeStructured(key as IMappingTypeStructured);
                        }
                        if (typeCode.Equals(stTypeCodeWithDoppelgangerChange) && key.RemoteType == stLocalType)
                        {
                            oldMappingType = key;
                            bFirst = false;
                            if (typeGenerationInfo.htMappingTypesToGenerateByRemoteName.ContainsKey(stLocalType))
                                break;
                            bSameRemoteTypeCodePresent = true;
                            typeGenerationInfo.htMappingTypesToGenerateByRemoteName.Add(stLocalType, null);
                            break;
                        }
                    }
                }

                // As a last resort, any mapping of the data source with the same original remote
                // name is taken as the old type, and its remote name is reserved if it is still
                // free.
                if (oldMappingType == null)
                {
                    oldMappingType = dso.Mapping.GetMappingTypeByOriginalRemoteName(stRemoteType);
                    if (oldMappingType != null && !typeGenerationInfo.htMappingTypesToGenerateByRemoteName.ContainsKey(stRemoteType))
                    {
                        bSameRemoteTypeCodePresent = true;
                        typeGenerationInfo.htMappingTypesToGenerateByRemoteName.Add(stRemoteType, null);
                    }
                }
                // A new mapping type is created even when an old one was found; below it is either
                // added or discarded in favour of the old type.
                retType = Utilities.CreateMappingType(dso, browseVar, stThisDataType, stBaseDataType, bIsStructured, stMappingInfo, stLocalType, stRemoteType);
                bCreated = true;

                // to be safe: the guid may be used in other MappingType- or MappingInstance structures that we no
                // longer know - regenerate the guid of the local name! Bug: DPWDWP-18897
                while (dso.Mapping.ToplevelMappings.GetMappingById(retType.Id) != null || dso.Mapping.GetMappingTypeById(retType.Id) != null)
                {
                    retType = Utilities.CreateMappingType(dso, browseVar, stThisDataType, stBaseDataType, bIsStructured, stMappingInfo, stLocalType, stRemoteType);
                }
                
                // The first mapping registered under a local name stays in the table; later ones
                // do not replace it.
                if (!typeGenerationInfo.htMappingTypesToGenerate.ContainsKey(stLocalType))
                {
                    typeGenerationInfo.htMappingTypesToGenerate.Add(stLocalType, retType);
                }

                // types added to the mapping type list...
                if (oldMappingType == null)
                {
                    // With no old type the new one is added, a rename is recorded from the remote
                    // to the local name, and this node is recorded as the owner of the local name.
                    dso.Mapping.AddMappingType(retType);
                    if (bFirst && !typeGenerationInfo.renamedMappingTypes.ContainsKey(stRemoteType))
                        typeGenerationInfo.renamedMappingTypes.Add(stRemoteType, stLocalType);

                    if (!typeGenerationInfo.htBrowsePouNodes.ContainsKey(stLocalType))
                        typeGenerationInfo.htBrowsePouNodes.Add(stLocalType, node);
                }
                    // or the mapping type already exists
                else
                {
                    // Only structured old types get a generated code here; for all others the code
                    // stays empty and will not match the key.
                    string retTypeCode = string.Empty;
                    if (oldMappingType is IMappingTypeStructured)
                    {
                        retTypeCode = Utilities.GenerateTypeCodeOfMappingTypeStructured(oldMappingType as IMappingTypeStructured);
                    }

                    // The non-short-circuit operator evaluates both sides; an old type with the
                    // same generated code and a reserved remote name is reused unchanged.
                    if (string.Equals(retTypeCode, stTypeCode, StringComparison.OrdinalIgnoreCase) & bSameRemoteTypeCodePresent)
                    {
                        retType = oldMappingType;
                        if (bFirst && !typeGenerationInfo.renamedMappingTypes.ContainsKey(stRemoteType))
                            typeGenerationInfo.renamedMappingTypes.Add(stRemoteType, stLocalType);
                    }
                    else if (typeGenerationInfo.type2MappingBefore.ContainsKey(retTypeCode))
                    {
                        // An old type reserved in this run is pruned of members that are no longer
                        // configured and then renamed to the local name; runtime structures
                        // created onto an existing type keep their old local type.
                        if (bSameRemoteTypeCodePresent)
                        {
                            CheckOldMappingTypeAgainstCurrentConfiguration(oldMappingType);
                            retType = oldMappingType;
                            retType.Name = stLocalType;
                            //special case for Runtime structures
                            if(retType is IMappingTypeStructured && (retType as IMappingTypeStructured).MapCreateType == MapCreateType.CreateToExisting)
                            {
                                retType.LocalType = oldMappingType.LocalType;
                            }
                            else
                            {
                                retType.LocalType = stLocalType;
                            }
                            retType.RemoteType = stLocalType;
                            if (bFirst && !typeGenerationInfo.renamedMappingTypes.ContainsKey(stRemoteType))
                                typeGenerationInfo.renamedMappingTypes.Add(stRemoteType, stLocalType);
                        }
                        else
                        {
                            // Otherwise the new type replaces any mapping type of the same name,
                            // and the variable is retargeted to it.
                            if (!typeGenerationInfo.htBrowsePouNodes.ContainsKey(retType.Name))
                                typeGenerationInfo.htBrowsePouNodes.Add(retType.Name, node);
                            var mappingType = dso.Mapping.GetMappingTypeByName(retType.Name);
                            if (mappingType != null)
                                dso.Mapping.RemoveMappingTypeById(mappingType.Id);

                            dso.Mapping.AddMappingType(retType);
                            browseVar.Type = retType.Name;
                            browseVar.TypeCode = retType.Name;
                        }
                    }
                    else
                    {
                        // An old code unknown to the previous run means the new type is added
                        // alongside, and the variable is retargeted to it.
                        if (!typeGenerationInfo.htBrowsePouNodes.ContainsKey(retType.Name))
                            typeGenerationInfo.htBrowsePouNodes.Add(retType.Name, node);
                        dso.Mapping.AddMappingType(retType);
                        browseVar.Type = retType.Name;
                        browseVar.TypeCode = retType.Name;
                    }

                    // The old type's name is also recorded with this node, so later nodes treat it
                    // as already generated.
                    if (!typeGenerationInfo.htBrowsePouNodes.ContainsKey(oldMappingType.Name))
                        typeGenerationInfo.htBrowsePouNodes.Add(oldMappingType.Name, node);
                }
                // The type code was absent when this branch began, so it is added here, and the
                // local name is added too unless already present; later calls with either key take
                // the reuse branch.
                typeGenerationInfo.type2Mapping.Add(stTypeCode, retType);
                if (!typeGenerationInfo.type2Mapping.ContainsKey(stLocalType))
                    typeGenerationInfo.type2Mapping.Add(stLocalType, retType);
            }
            else
            {
                // this happens when some esoteric structured type appears a second time and its
                // node should not have processed types...

                browseVar.Type = retType.Name;
                // A type code seen earlier in this run is reused, and the variable is retargeted
                // to the existing mapping name.
                browseVar.TypeToGenerate = retType.Name;
                // Bugz: DPWD-3643 That one took really long...
                if (dso.Mapping.GetMappingTypeByName(retType.Name) == null && retType is ICloneable)
                {
                    // When that mapping is no longer in the data source and can be cloned, a
                    // structured or enumeration copy is added back, and a structure's members are
                    // copied as new instances without flags.
                    if (retType is IMappingTypeStructured || retType is IMappingTypeEnumeration)
                    {
                        string oldRemoteName = string.Empty;
                        IMappingTypeStructured stRetType = retType as IMappingTypeStructured;
                        if(stRetType != null)
                        {
                            oldRemoteName = stRetType.OriginalRemoteType;
                            // The original remote name is preferred, and the current remote name
                            // is used when it is empty.
                            if(string.IsNullOrEmpty(oldRemoteName)) oldRemoteName = stRetType.RemoteType;
                        }

                        IMappingTypeBase mappingTypeToAdd = Utilities.CloneMappingType(dso, retType, oldRemoteName);
                        IMappingTypeStructured theStructure = retType as IMappingTypeStructured;
                        if (theStructure != null)
                        {
                            IMappingTypeStructured targetStructure = mappingTypeToAdd as IMappingTypeStructured;
                            if (targetStructure != null)
                            {
                                foreach (IMappingInstanceBase mapping in theStructure.Mappings.Mappings)
                                    targetStructure.Mappings.AddMapping(dso.Factory.CreateMappingInstanceMember(mapping.MappingTypeName, mapping.LocalVariableName, mapping.RemoteVariableName, mapping.AccessRight, mapping.MaximalAccessRight));
                            }
                        }
                        dso.Mapping.AddMappingType(mappingTypeToAdd);
                    }
                }
            }

            return retType;
        }

        /// <summary>
        /// Removes members of an existing structured mapping whose remote name, compared
        /// case-insensitively, matches no configured variable; an empty configuration removes
        /// nothing.
        /// </summary>
        private void CheckOldMappingTypeAgainstCurrentConfiguration(IMappingTypeBase mappingTypeExisting)
        {
            //Remove instances that have been deleted in the browsed type
            List<IBrowseVariable> configuredVariables = new List<IBrowseVariable>();
            // Removals are collected first and applied after the loop, so the member list is not
            // changed while it is being enumerated.
            List<IMappingInstanceBase> instancesToBeRemoved = new List<IMappingInstanceBase>();
            WriteConfiguredChildrenToList(Signature, configuredVariables, true);

            var mappingTypeExistingAsStruct = mappingTypeExisting as IMappingTypeStructured;
            if (mappingTypeExistingAsStruct != null && configuredVariables.Count > 0)
            {
                foreach (IMappingInstanceBase currMappingInstance in mappingTypeExistingAsStruct.Mappings.Mappings)
                {
                    bool bIsContained = false;
                    foreach (IBrowseVariable currVariableInPou in configuredVariables)
                    {
                        if (String.Equals(currVariableInPou.Name, currMappingInstance.RemoteVariableName, StringComparison.OrdinalIgnoreCase))
                        {
                            bIsContained = true;
                        }
                    }
                    if (!bIsContained) instancesToBeRemoved.Add(currMappingInstance);
                }
            }
            foreach (IMappingInstanceBase instanceToBeRemoved in instancesToBeRemoved)
            {
                mappingTypeExistingAsStruct.Mappings.RemoveMappingById(instanceToBeRemoved.Id);
            }            
        }

        /// <summary>
        /// The name is always returned unchanged; only the flag varies, set to true for every
        /// non-scalar name.
        /// </summary>
        private string CreateMappingInfo(string remoteType, out bool structured)
        {
            structured = false;
            if (ScalarClass.IsScalarType(remoteType))
                return remoteType;
            structured = true;
            return remoteType;
        }

        /// <summary>
        /// Returns the existing child after refreshing it, or a new one: a nested POU node for a
        /// non-element variable with sub-variables, a leaf for readable variables, or null with
        /// nothing stored otherwise.
        /// </summary>
        protected AbstractBrowseTreeTableNode GetOrCreateNode(SignatureType sigType, IBrowseVariable variable, IBrowseSignature varSignature, ref bool bCreated, Hashtable htTypesReferencedByNode)
        {
            AbstractBrowseTreeTableNode child;
            if (!_variables.TryGetValue(variable.Name, out child))
            {
                // The flag is set for every missing name, even when no node ends up being stored.
                bCreated = true;
                if (!variable.IsArrayMember && varSignature != null && varSignature.VariableCount > 0)
                {
                    string name = varSignature.Name;

                    BrowsePouTreeTableNode bptn;
                    // An existing POU child with the same signature name is reused, so one nested
                    // node can be reached from both POUChildren and _variables.
                    if (!POUChildren.TryGetValue(name, out bptn))
                    {
                        // Array types with more elements than the lazy node's limit get a node
                        // that creates its children on demand.
                        if (variable.IsArrayType && varSignature.VariableCount > BrowsePouTreeTableNodeLazyChildren.MAX_CHILD_COUNT)
                        {
                            bptn = new BrowsePouTreeTableNodeLazyChildren(sigType, varSignature, this, varSignature.VariableCount, htTypesReferencedByNode);
                        }
                        else
                        {
                            bptn = new BrowsePouTreeTableNode(sigType, varSignature, this, false, htTypesReferencedByNode);
                        }
                        POUChildren.Add(name, bptn);
                    }
                    child = bptn;
                }
                else if(variable.MaximalAccessRight == BrowseAccess.ReadWrite|| variable.MaximalAccessRight == BrowseAccess.Read)
                {
                    // Only variables whose maximal access is read or read-write become leaves;
                    // others get no node.
                    child = new BrowseVariableTreeTableNode(this, variable, htTypesReferencedByNode);
                    ((BrowseVariableTreeTableNode)child).UpdateSig(variable, sigType);
                }
                if (child != null)
                {
                    // Children are stored under the variable name using the common string
                    // comparer, so a later browse result with the same name updates this node
                    // instead of adding another.
                    _variables[variable.Name] = child;
                }
            }
            else if (child is BrowseVariableTreeTableNode)
                ((BrowseVariableTreeTableNode)child).UpdateSig(variable, sigType);

            else if (child is BrowsePouTreeTableNode)
                ((BrowsePouTreeTableNode)child).UpdateSignature(sigType, variable as IBrowseSignature, htTypesReferencedByNode);

            return child;
        }

        /// <summary>Return true when the POU has variables in the tree.</summary>
        internal override bool IsVisible
        {
            // A POU node is shown only while it has children.
            get
            {
                return HasChildren;
            }
        }

        /// <summary>Update the POU icon and change its visibility if needed.</summary>
        internal override void UpdateVisibility()
        {
            // Nested POU nodes update first, so this node synchronizes against their final
            // visibility.
            foreach (BrowsePouTreeTableNode child in POUChildren.Values)
            {
                child.UpdateVisibility();
            }

            // also synchronize the visible children...
            SynchronizeVisibleChildren();
        }

        /// <summary>Return a list of children which may be visible or not.</summary>
        internal override IEnumerable<AbstractBrowseTreeTableNode> AllChildren
        {
            // Returns every child node, visible or not, which the name lookup of FindVariableNode
            // also relies on.
            get
            {
                return _variables.Values;
            }
        }
    }
}
