/*
 * Builds a tree of input-assistant items from the signatures the base collector offers to the
 * per-signature Accept overload. A signature with a solution-view node becomes a property or
 * signature item, hung under structuring items made from that node's ancestors. A signature
 * without a node is listed only when it carries the generated-intellisense attribute. Every item
 * finally reaches InsertItemToRoot, which adds it to the results directly or, for library code,
 * under one namespace item per library path. _items keeps each node's item unique across calls.
 * HandleThisPointer clears _signCurrent while it runs and restores it afterwards.
 */
namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.PlcLogicObject;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Filtering and result storage come from SignatureCollector; this subclass only decides where
    /// each accepted signature is placed in the tree.
    /// </summary>
    internal class StructuredSignatureCollector : SignatureCollector
    {
        #region CollectionItems

        /// <summary>
        /// Keyed by project handle plus object guid, so structuring, signature and property items
        /// for one node are created once. Later calls find and reuse them through this map.
        /// </summary>
        private LDictionary<IntPlusGuid, IInputAssistantItem>
            _items = new LDictionary<IntPlusGuid, IInputAssistantItem>();

        /// <summary>
        /// One NamespaceInputAssistantItem per library path; InsertItemToRoot adds it to the
        /// results only when it first creates it.
        /// </summary>
        private LDictionary<string, IInputAssistantItem>
            _namespaceItems = new LDictionary<string, IInputAssistantItem>();

        #endregion

        public StructuredSignatureCollector(ISelector selector, InputAssistantScope iasScope, bool bSort)
            : base(selector, iasScope, bSort)
        {
        }

        /// <summary>
        /// Every pre-compile context is accepted; all selection happens in the per-signature
        /// overload below.
        /// </summary>
        protected override bool Accept(IAPreCompileContext iapcc)
        {
            return true;
        }

        /// <summary>
        /// Returns true only when the signature had a solution-view node and was passed to
        /// InsertPropertyItem or InsertSignatureItem, even if those return null. Generated items
        /// are added but still yield false.
        /// </summary>
        protected override bool Accept(
            IAPreCompileContext iapcc, 
            ISignature signature, 
            ISignature signParent, 
            string stQualifier)
        {
            // With InstanceCalls, the signature being edited gets a THIS^ entry first, provided
            // its POU type has a THIS pointer. This happens before and independently of
            // CheckSignature.
            if (Selector.GetFlag(SelectorFlags.InstanceCalls))
            {
                if (((Object)signature == (Object)_signCurrent) && HasThisPointer(signature.POUType))
                {
                    HandleThisPointer(iapcc, signature, signParent);
                }
            }

            var pcc = iapcc.PCC;

            if (CheckSignature(pcc, signature, signParent))
            {
                var svNode = _iasScope.GetSVNode(signature, signParent);

                // Without a solution-view node, only signatures marked as generated intellisense
                // items are listed. They are rejected outright when a sub-signature callback is
                // set.
                if (svNode == null)
                {
                    if (signature.HasAttribute("generated_intellisense_item") == true)
                    {
                        if (Selector.subSignatureCallback != null)
                            return false;

                        IGeneratedCodeInputAssistantItemProvider generatedCodeInputAssistantItemProvider = null;
                        bool bSelectable = Selector != null ? Selector.GetFlag(SelectorFlags.SignaturesSelectable) : true;
                        var newItem = CreateGeneratedItem(signature, bSelectable, signature.OrgName, signature.OrgName, out generatedCodeInputAssistantItemProvider);
                        InsertItemToRoot(iapcc, newItem);

                        AddComponents(iapcc, signature, stQualifier, ref generatedCodeInputAssistantItemProvider, newItem);
                    }
                }
                else
                {
                    var svNodeParent = svNode.Parent;
                    // When the signature belongs to another parent object than the signature it
                    // was reached through, it is grouped under that signature's node instead of
                    // its own node's parent.
                    if ((signParent != null) &&
                        (signature.ParentObjectGuid != Guid.Empty) &&
                        (signature.ParentObjectGuid != signParent.ObjectGuid))
                    {
                        svNodeParent = _iasScope.GetSVNode(signParent, signParent);
                    }

                    // Property accessors get a PropertyInputAssistantItem named after the
                    // property; all other signatures get a plain signature item.
                    if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) == true)
                    {
                        InsertPropertyItem(iapcc, signature, signParent, svNode, svNodeParent, stQualifier);
                    }
                    else
                    {
                        InsertSignatureItem(iapcc, signature, svNode, svNodeParent, stQualifier);
                    }

                    return true;
                }
            }

            return false;
        }
        
        #region this
        /// <summary>
        /// Adds a THIS^ item for signParent, or for the signature itself when there is no parent,
        /// with its variables and sub-signatures as children. _signCurrent is null while
        /// InsertVariables runs, so its IsTopLevel check is made without a current signature.
        /// </summary>
        private void HandleThisPointer(
            IAPreCompileContext iapcc,
            ISignature signature,
            ISignature signParent)
        {
            var parent = signParent ?? signature;
            var saveCurrentSignature = _signCurrent;
            _signCurrent = null;

            IGeneratedCodeInputAssistantItemProvider generatedCodeInputAssistantItemProvider;
            var thisItem = CreateGeneratedItem(parent, true, "THIS^", "THIS^", out generatedCodeInputAssistantItemProvider);
            InsertItemToRoot(iapcc, thisItem);

            // accessQualifiedOnly is true, so each variable is qualified as "THIS^.<name>"
            // whatever its top-level status.
            if (Selector.variableCallback != null)
                InsertVariables(thisItem, iapcc, parent, "THIS^", generatedCodeInputAssistantItemProvider, true);

            var allSubSignatures = _iasScope.GetAllSubSignatures(parent, iapcc.PCC);
            if (allSubSignatures != null && allSubSignatures.Any())
            {
                foreach (var subSignature in allSubSignatures)
                {
                    // Sub-signatures show their plain name but insert "THIS^." plus that name,
                    // e.g. "THIS^.Reset".
                    var subItem = CreateGeneratedItem(subSignature, true, "THIS^." + subSignature.OrgName, subSignature.OrgName, out generatedCodeInputAssistantItemProvider);
                    thisItem.AddItem(subItem);
                }
            }

            _signCurrent = saveCurrentSignature;
        }
        #endregion

        /// <summary>
        /// Variables are added first, then sub-signatures. The ref provider is overwritten by each
        /// CreateGeneratedItem call, so after the loop the caller's variable holds the provider of
        /// the last sub-signature.
        /// </summary>
        private void AddComponents(
            IAPreCompileContext iapcc,
            ISignature signature,
            string stQualifier,
            ref IGeneratedCodeInputAssistantItemProvider generatedCodeInputAssistantItemProvider,
            SignatureInputAssistantItem item)
        {
            if (Selector.variableCallback != null)
                InsertVariables(item, iapcc, signature, stQualifier, generatedCodeInputAssistantItemProvider, false);

            // Under TopLevelSignaturesOnly a non-top-level signature keeps its variables but gets
            // no sub-signature children.
            if ((Selector.GetFlag(SelectorFlags.TopLevelSignaturesOnly) == true) && (_iasScope.IsTopLevel(iapcc.PCC, signature, _signCurrent, true) != true))
                return;

            var allSubSignatures = _iasScope.GetAllSubSignatures(signature, iapcc.PCC);
            if (allSubSignatures != null && allSubSignatures.Any())
            {
                foreach (var subSignature in allSubSignatures)
                {
                    var subItem = CreateGeneratedItem(subSignature, true, subSignature.OrgName, subSignature.OrgName, out generatedCodeInputAssistantItemProvider);
                    item.AddItem(subItem);
                }
            }
        }

        #region InsertPropertyItem
        /// <summary>
        /// Builds the item for a property accessor signature, or returns null when the property is
        /// missing, ambiguous, hidden or skipped. The accessor name minus "__get"/"__set" gives the
        /// property name, e.g. "__getSpeed" gives "Speed". Replace removes every occurrence, not
        /// just a prefix.
        /// </summary>
        private InputAssistantItemBase InsertPropertyItem(
            IAPreCompileContext iapcc,
            ISignature signature,
            ISignature signParent,
            ISVNode svNode,
            ISVNode svNodeParent,
            string stQualifier)
        {
            Debug.Assert(svNode != null);
            Debug.Assert(signature != null);
            Debug.Assert(stQualifier != null);

            var pcc = iapcc.PCC;
            var fpName = signature.OrgName.Replace("__get", "");
            fpName = fpName.Replace("__set", "");
            var ids = pcc.GetIdentifierInfo(signature.ParentObjectGuid, fpName);
            // Exactly one identifier must match in the parent object; none or several matches give
            // null.
            if ((ids != null) && (ids.Length == 1))
            {

                var iv = ids[0].Variable;
                if (iv != null &&
                    iv.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) == true &&
                    (VisibilityUtil.IsHiddenVariable(signature, iv, GUIHidingFlags.AllCommon) == false))
                {
                    // For library signatures, a property whose sub-signatures include both a
                    // "__get" and a "__set" method is skipped, returning null. Names compare
                    // case-insensitively, and the scan stops once two matches are counted.
                    if (!string.IsNullOrEmpty(signature.LibraryPath))
                    {
                        var subSignatures = pcc.GetSubSignatures(signature.ObjectGuid);
                        var getName = "__get" + iv.OrgName;
                        var setName = "__set" + iv.OrgName;
                        var bGetAccessor = false;
                        var bSetAccessor = false;
                        var n = 0;
                        foreach (var subSignature in subSignatures)
                        {
                            if (String.Equals(subSignature.OrgName, getName, StringComparison.OrdinalIgnoreCase))
                            {
                                if (subSignature.GetFlag(SignatureFlag.METHOD))
                                {
                                    bGetAccessor = true;
                                    ++n;
                                }
                            }
                            else if (String.Equals(subSignature.OrgName, setName, StringComparison.OrdinalIgnoreCase))
                            {
                                if (subSignature.GetFlag(SignatureFlag.METHOD))
                                {
                                    bSetAccessor = true;
                                    ++n;
                                }
                            }
                            if (n >= 2)
                                break;
                        }

                        if (bGetAccessor && bSetAccessor)
                        {
                            return null;
                        }
                    }

                    // A transition property is named and placed by its own node; any other
                    // property by the parent node, so it shows under the owner's name.
                    var bIsTransitionProperty = signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION);
                    var propertyItemGuid = new IntPlusGuid(svNode.ProjectHandle, svNode.ObjectGuid);
                    ISVNode svNodeToPass = null;
                    svNodeToPass = (!bIsTransitionProperty) ? svNodeParent : svNode;

                    Debug.Assert(svNodeToPass != null);
                    var stName = svNodeToPass.Name;
                    var stQualified = (stQualifier.Length > 0) ? (stQualifier + '.' + stName) : stName;
                    var propertyItem = new PropertyInputAssistantItem(
                        _iasScope,
                        _iapccTopLevel,
                        signature,
                        svNodeToPass,
                        stName,
                        stQualified,
                        true,
                        bIsTransitionProperty);
                    var svItemGuid = new IntPlusGuid(svNodeToPass.ProjectHandle, svNodeToPass.ObjectGuid);
                    // An item already registered for the chosen node is returned instead of the
                    // new one.
                    if (_items.ContainsKey(svItemGuid))
                        return _items[svItemGuid] as InputAssistantItemBase;

                    // With a variable callback, a property whose variables are all filtered out is
                    // dropped.
                    if (Selector.variableCallback != null)
                    {
                        InsertVariables(propertyItem, iapcc, signature, stQualifier, null, false);
                        if (propertyItem.ItemCount == 0)
                            return null;
                    }

                    // A non-top-level property with a parent node is nested under the structuring
                    // chain. Otherwise it goes to the root, unless IgnoreCurrentSignature is set
                    // and this is the current signature.
                    if (_iasScope.IsTopLevel(pcc, signature, _signCurrent, true) != true &&
                        svNodeToPass.Parent != null)
                    {
                        var itemParent = InsertStructuringItem(iapcc, svNodeToPass.Parent);
                        _items[propertyItemGuid] = propertyItem;
                        itemParent.AddItem(propertyItem);
                    }
                    else if (Selector.GetFlag(SelectorFlags.IgnoreCurrentSignature) != true || (_signCurrent != signature))
                        InsertItemToRoot(iapcc, propertyItem);

                    return propertyItem;
                }
                else
                    return null;
            }
            return null;
        }

        /// <summary>
        /// Indicates whether the provided object is a node you could structure
        /// your generated items under or not.
        /// </summary>
        /// <remarks>
        /// If not all node will be structured under their parent node.
        /// </remarks>
        /// <example>
        /// The method is useful to restrict structuring to folder and library
        /// objects and will therefore avoid overload of unnecessary structuring
        /// overhead
        /// </example>
        /// <param name="svNode"></param>
        /// <returns>bool - returns true if the node is accepted else false</returns>
        private bool IsStructuringNode(ISVNode svNode)
        {
            // Folders always structure their children.
            if (svNode.IsFolder)
                return true;

            var moStub = svNode.GetMetaObjectStub();
            // Nodes without a meta-object stub cannot be type-checked and are accepted.
            if (moStub == null)
                return true;

            if (Selector.typesToExclude != null)
            {
                foreach (var t in Selector.typesToExclude)
                {
                    // In a structured-types category device objects skip this exclusion test, so
                    // they stay structuring nodes even when an excluded type matches them.
                    if ((Selector.Category.GetFlag(CategoryFlags.StructuredTypesCategory) == true) &&
                        (typeof(IDeviceObject).IsAssignableFrom(moStub.ObjectType)))
                    {
                    }
                    else if (t.IsAssignableFrom(moStub.ObjectType))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Creates a signature item and places it under structuring items or at the root. Returns
        /// null when TestIfEmpty already has items or when the variable filter leaves the item
        /// empty.
        /// </summary>
        private InputAssistantItemBase InsertSignatureItem(
            IAPreCompileContext iapcc, 
            ISignature signature, 
            ISVNode svNode,
            ISVNode svNodeParent,
            string stQualifier)
        {
            Debug.Assert(svNode != null);
            Debug.Assert(signature != null);
            Debug.Assert(stQualifier != null);

            var svItemGuid = new IntPlusGuid(svNode.ProjectHandle, svNode.ObjectGuid);

            var stName = signature.OrgName;
            var stQualified = (stQualifier.Length > 0) ? (stQualifier + '.' + stName) : stName;

            // The item is selectable when no variable callback is set or SignaturesSelectable is
            // on.
            var canBeSelected = Selector.variableCallback == null || Selector.GetFlag(SelectorFlags.SignaturesSelectable);
            var signatureItem = new SignatureInputAssistantItem(_iasScope, _iapccTopLevel, signature, null, stName, stQualified, canBeSelected);

            // With TestIfEmpty the only question is whether anything exists, so once the collector
            // has items nothing further is built.
            var fSelectFirstChildOnly = Selector.GetFlag(SelectorFlags.TestIfEmpty) &&
                                        HasItems();
            if (fSelectFirstChildOnly)
                return null;

            var pcc = iapcc.PCC;

            if (Selector.variableCallback != null)
            {
                InsertVariables(signatureItem, iapcc, signature, stQualifier, null, false);
                if (signatureItem.ItemCount == 0)
                    return null;
            }

            // IO-configuration GVLs are not structured by default. With structuring names or the
            // hardware assistant they are, but one level higher when the parent is a PLC logic
            // object, and the item is then not registered in _items.
            var bHideSignature = Common.IsIOConfigGVL(signature);
            var bInsertItem = true;

            if (bHideSignature)
            {
                if (Selector.GetFlag(SelectorFlags.UseStructuringNames) ||
                    Selector.Category.GetFlag(CategoryFlags.HardwareAssistant))
                {
                    if ((svNodeParent != null) &&
                        typeof(IPlcLogicObject).IsAssignableFrom(svNodeParent.ObjectType))
                    {
                        svNodeParent = svNodeParent.Parent;
                    }

                    bHideSignature = false;
                    bInsertItem = false;
                }
            }

            // A structured item may also be added at the root when it is top level and has a
            // parent object, so it can appear twice. Items that are not structured fall through to
            // the root branch, subject to IgnoreCurrentSignature.
            if (svNodeParent != null && !bHideSignature)
            {
                var itemParent = InsertStructuringItem(iapcc, svNodeParent);

                if (bInsertItem)
                    _items[svItemGuid] = signatureItem;

                itemParent.AddItem(signatureItem);

                if (_iasScope.IsTopLevel(pcc, signature, _signCurrent, true) &&
                   (signature.ParentObjectGuid != Guid.Empty))
                    InsertItemToRoot(iapcc, signatureItem);
            }
            else if (Selector.GetFlag(SelectorFlags.IgnoreCurrentSignature) != true || (_signCurrent != signature))
            {
                InsertItemToRoot(iapcc, signatureItem);
            }

            return signatureItem;


        }

        #region InsertVariables
        /// <summary>
        /// Turns each typed variable of the signature that passes variableCallback into a
        /// VariableInputAssistantItem. Items go to the root when the signature is top level,
        /// otherwise under the given item.
        /// </summary>
        private void InsertVariables(
            InputAssistantItemBase item,
            IAPreCompileContext iapcc,
            ISignature signature,
            string stQualifier,
            IGeneratedCodeInputAssistantItemProvider generatedCodeInputAssistantItemProvider,
            bool accessQualifiedOnly)
        {
            var pcc = iapcc.PCC;

            var bInsertRoot = _iasScope.IsTopLevel(pcc, signature, _signCurrent, false);

            var vars = _iasScope.GetAllVariables(signature, pcc.ApplicationGuid);

            var bIsIOGvl = Common.IsIOConfigGVL(signature);

            if ((vars == null) || (vars.Length == 0))
                return;

            foreach (var iv in vars)
            {
                var tp = iv.Type;
                if (tp == null)
                    continue;

                if (!Selector.variableCallback(iapcc.PCC, signature, iv, signature))
                    continue;

                var stVarName = iv.OrgName;

                // At the root, a property variable is skipped when its first matching
                // "__get"/"__set" sub-signature is a VTABLE or METHOD entry and Common.IsDerived
                // holds for it. Only that first match is checked.
                if (bInsertRoot && (iv.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) == true))
                {
                    bool bCOPropertyAccessor = false;

                    var subSignatures = _iasScope.GetAllSubSignatures(signature, pcc);
                    if ((subSignatures != null) && subSignatures.Any())
                    {
                        foreach (var subSignature in subSignatures)
                        {
                            if (subSignature.OrgName == "__get" + stVarName ||
                                subSignature.OrgName == "__set" + stVarName)
                            {
                                bCOPropertyAccessor = 
                                    ((subSignature.GetFlag(SignatureFlag.VTABLE) ||
                                    subSignature.GetFlag(SignatureFlag.METHOD)) &&
                                    Common.IsDerived(pcc, subSignature, signature));

                                break;
                            }
                        }
                    }
                    if (bCOPropertyAccessor)
                        continue;
                }

                // Qualified text, traced for qualifier "A", signature "GVL", variable "x".
                // Qualified-only mode gives "A.x". At the root it is just "x". Otherwise it is
                // "A.GVL.x", or "A.x" when the signature has "unqualified-access". With an empty
                // qualifier these become "GVL.x" and "x".
                var stQualified = (!accessQualifiedOnly) 
                    ? ((!bInsertRoot)
                        ? ((!signature.HasAttribute("unqualified-access")) ? 
                            ((stQualifier.Length > 0) ? (stQualifier + "." + signature.OrgName + "." + stVarName) : (signature.OrgName + "." + stVarName)) : 
                            ((stQualifier.Length > 0) ? (stQualifier + "." + stVarName) : stVarName))
                        : stVarName) 
                    : (stQualifier + "." + stVarName);                    
                var isStructuredType = Common.IsStructured(iv.Type);
                var canBeSelected = IsAllowedType(pcc, iv.Type, Selector);
                // For instance calls only callable structured types are listed. Interfaces, method
                // pointers or SubSignaturesOnly keep the entry but make it unselectable.
                if (Selector.GetFlag(SelectorFlags.InstanceCalls) != false)
                {
                    if (!isStructuredType)
                        continue;

                    bool bIsConstant;
                    if (!IsCallable(pcc, tp, Selector, null, out bIsConstant))
                        continue;

                    if ((tp.Class == TypeClass.INTERFACE) || // just pointer
                        (tp.Class == TypeClass.METHODPOINTER) || // just pointer
                        Selector.GetFlag(SelectorFlags.SubSignaturesOnly)
                        ) 
                        canBeSelected = false;
                }

                var variableItem = new VariableInputAssistantItem(_iapccTopLevel, iv, stVarName, stQualified, canBeSelected, signature, Selector, isStructuredType);
                // Variables of an IO-configuration GVL carry an origin found from their source
                // position.
                if (bIsIOGvl)
                    variableItem.Origin = Common.FindOriginBySourcePosition(pcc, iv);

                // A generated-code provider can supply an icon and documentation. The
                // IGeneratedCodeInputAssistantItemProvider2 text is set last, so when non-empty it
                // replaces the HTML documentation.
                if (generatedCodeInputAssistantItemProvider != null)
                {
                    var generatedCodeInputAssistantItemProvider2 = generatedCodeInputAssistantItemProvider as IGeneratedCodeInputAssistantItemProvider2;

                    Icon itemIcon = generatedCodeInputAssistantItemProvider.GetEmbeddedItemIcon(stVarName, signature.OrgName);

                    if (itemIcon != null)
                        variableItem.SetIcon(itemIcon);

                    var strDocu = generatedCodeInputAssistantItemProvider.GetEmbeddedItemHtmlDocumentation(stVarName, signature.OrgName);
                    if (!string.IsNullOrEmpty(strDocu))
                        variableItem.SetDocumentation(strDocu);

                    if (generatedCodeInputAssistantItemProvider2 != null)
                    {
                        string itemDocumentation = generatedCodeInputAssistantItemProvider2.GetEmbeddedItemDocumentation(stVarName, signature.OrgName);
                        if (!string.IsNullOrEmpty(itemDocumentation))
                            variableItem.SetDocumentation(itemDocumentation);
                    }
                }

                if (bInsertRoot)
                {
                    InsertItemToRoot(iapcc, variableItem);
                }
                else
                {
                    item.AddItem(variableItem);
                }
            }
        }
        #endregion

        /// <summary>
        /// Inserts a single input assistant item
        /// </summary>
        /// <param name="iapcc"></param>
        /// <param name="svNode"></param>
        /// <returns>InputAssistantItemBase</returns>
        private InputAssistantItemBase InsertStructuringItem(IAPreCompileContext iapcc, ISVNode svNode)
        {
            // Returns the memoized item for the node or creates one. It is registered in _items
            // before its parent is resolved, and the walk up skips ancestors that
            // IsStructuringNode rejects. E.g. node C under excluded B under folder A: C's item is
            // added under A's item, and A's under its own chain or the root.
            Debug.Assert(svNode != null);

            var pcc = iapcc.PCC;

            var itemGuid = new IntPlusGuid(svNode.ProjectHandle, svNode.ObjectGuid);
            if (_items.ContainsKey(itemGuid))
                return _items[itemGuid] as InputAssistantItemBase;

            var item = new StructuringInputAssistantItem(iapcc, _iasScope, svNode, !string.IsNullOrEmpty(pcc.LibraryPath));
            _items[itemGuid] = item;


            var structuringNode = svNode.Parent;
            while (structuringNode != null)
            {
                if (IsStructuringNode(structuringNode))
                    break;

                structuringNode = structuringNode.Parent;
            }

            if (structuringNode != null)
                InsertStructuringItem(iapcc, structuringNode).AddItem(item);
            else
                InsertItemToRoot(iapcc, item);

            return item;
        }

        /// <summary>
        /// Inserts a stucturing or item node to the collectors root.
        /// </summary>
        /// <param name="iapcc"></param>
        /// <param name="item"></param>
        private void InsertItemToRoot(IAPreCompileContext iapcc, IInputAssistantItem item)
        {
            // Final placement of every item. Outside a library the item is added to the results
            // directly. In a library it is nested under that library's namespace item.
            var pcc = iapcc.PCC;

            Debug.Assert(pcc != null);
            Debug.Assert(item != null);

            if (string.IsNullOrEmpty(pcc.LibraryPath))
            {
                var bAccept = true;

                var s = item as SignatureInputAssistantItem;
                // The structured-types category does not list programs, function blocks or
                // functions at the root.
                if (s != null &&
                    Selector.Category is StructuredTypesInputAssistantCategory)
                {
                    bAccept =
                        (Operator.ProgramDeclaration != s.Signature.POUType) &&
                        (Operator.FunctionBlockDeclaration != s.Signature.POUType) &&
                        (Operator.FunctionDeclaration != s.Signature.POUType);
                }

                if (bAccept == true)
                {
                    AddResult(item);
                }
            }
            else
            {
                // signature references a variable from a library section.
                // Thus we need to create a qualfied input in the style
                // <LibraryName>.<Operator>.<EntryName>
                var ns = _iasScope.GetNamespaceOfLibrary(pcc);

                InputAssistantItemBase nl = null;

                if (_namespaceItems.ContainsKey(pcc.LibraryPath))
                    nl = _namespaceItems[pcc.LibraryPath] as InputAssistantItemBase;

                if (nl == null)
                {
                    nl = new NamespaceInputAssistantItem(iapcc, ns);
                    AddResult(nl);
                    _namespaceItems[pcc.LibraryPath] = nl;
                    Debug.Assert(nl != null);
                }

                nl.AddItem(item);
            }
        }
        #endregion
    }
}
