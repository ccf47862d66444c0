/*
 * Builds the flat list of input-assistant entries, in which every entry's display text is a full
 * dotted path. Accept filters each signature it is given and turns it into property, generated,
 * signature or variable items. AddVariables lists the variables of a signature.
 * AddComponentsOfSignature and AddComponents call each other to expand structured members,
 * appending ".", "[]" or "^" to the qualifier as they step into POU members, array elements or
 * pointer and reference targets. Both recursive methods share a depth counter and a set of
 * signatures already visited on the current path, and every item is passed to AddResult.
 * VariableInfo reports a variable's declaration scope, and SVNode carries a name, an object GUID
 * and a parent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.WatchList;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Most branches depend on the Selector: InstanceCalls restricts listings to structured,
    /// callable members and adds methods and properties, while variableCallback and
    /// subSignatureCallback filter variables and sub-signatures when they are set.
    /// </summary>
    internal class FlatSignatureCollector : SignatureCollector
    {
        /// <summary>
        /// Depth limit for the member walk; it ends recursion only together with nCRITICAL_LIMIT,
        /// because both limits must be exceeded at the same time.
        /// </summary>
        private static readonly int nMAXDEPTH = 6;       // maximum recursion depth. 
        /// <summary>
        /// Number of entries in _resultListUnsorted above which a walk deeper than nMAXDEPTH stops;
        /// e.g. depth 7 with 150000 items continues, while depth 7 with 200001 items returns.
        /// </summary>
        private static readonly int nCRITICAL_LIMIT = 200000;       // maximum unsorted items -> check for cancel


        /// <summary>
        /// Passes the selector, scope and sort flag unchanged to the base collector.
        /// </summary>
        public FlatSignatureCollector(ISelector selector, InputAssistantScope iasScope, bool bSort) : base(selector, iasScope, bSort) { }

        /// <summary>
        /// No context is rejected here; all filtering is left to the per-signature overload below.
        /// </summary>
        protected override bool Accept(IAPreCompileContext iapcc) { return true; }

        /// <summary>
        /// Decides which items one signature yields, building the display text from stQualifier and
        /// the signature's name; true means the signature was handled here, and every rejected path
        /// returns false.
        /// </summary>
        protected override bool Accept(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier)
        {
            IPreCompileContext pcc = iapcc.PCC;

            // When instance calls are listed for the POU being edited, THIS^ and its members are
            // added first; the signature itself still goes through the checks below.
            if (Selector.GetFlag(SelectorFlags.InstanceCalls) && signature == _signCurrent && HasThisPointer(signature.POUType))
            {
                HandleThisPointer(signature, signParent, pcc);
            }

            if (CheckSignature(pcc, signature, signParent))
            {
                // A top-level name is written without any qualifier; note that this call passes
                // true as its last argument, while AddVariables passes false.
                bool bIsTopLevel = _iasScope.IsTopLevel(pcc, signature, _signCurrent, true);

                // Actions and property accessors under the structured-types category are always
                // written qualified, falling back to the parent's name when no qualifier was
                // given; e.g. an action Reset of Motor with an empty qualifier becomes
                // Motor.Reset.
                if (POUType.ACTION == signature.POUType || POUType.PROP_GET == signature.POUType || POUType.PROP_SET == signature.POUType)
                {
                    if (Selector.Category is StructuredTypesInputAssistantCategory)
                    {
                        bIsTopLevel = false;
                        if (string.IsNullOrEmpty(stQualifier) && null != signParent)
                            stQualifier = signParent.OrgName; // in flat mode: use parent node name instead of optional SFC library entry name -> writes parent name into text
                    }
                }
                // Accessors marked as properties are merged by name: removing "__get" and "__set"
                // maps both __getSpeed and __setSpeed to Speed.
                if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                {
                    // add property
                    string stPropName = signature.OrgName.Replace("__get", "");
                    stPropName = stPropName.Replace("__set", "");
                    // Exactly one identifier of that name must exist in the parent object; no
                    // match or more than one match rejects the signature.
                    IIdentifierInfo[] ai = pcc.GetIdentifierInfo(signature.ParentObjectGuid, stPropName);
                    if (null == ai || 1 != ai.Length)
                        return false;
                    IVariable var = ai[0].Variable;
                    // The matching variable must itself carry the property attribute and must not
                    // be hidden from Intellisense for this signature.
                    if (null == var || !var.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) || VisibilityUtil.IsHiddenVariable(signature, var, GUIHidingFlags.Intellisense))
                        return false;

                    // The item needs the structured-view node and that node's parent; if either is
                    // missing, no item is created.
                    ISVNode svnode = _iasScope.GetSVNode(signature, signParent);
                    if (null == svnode)
                        return false;
                    if (null == svnode.Parent)
                        return false;

                    string stTemp = string.Empty;
                    // e.g. qualifier Lib gives Lib.Speed and an empty qualifier gives Speed; at
                    // top level the result is always Speed.
                    if (bIsTopLevel)
                        stTemp = stPropName;
                    else
                        stTemp = stQualifier.Length > 0 ? stQualifier + "." + stPropName : stPropName;       // (stQualifier.Length > 0): check, if there is a qualifier (e.g. library name). If there is no qualifier -> do not use '.'

                    // With a variable callback, the accessor's variables are listed under the
                    // property name and no property item is added.
                    if (null != Selector.variableCallback)
                    {
                        // create only one item for get and set 
                        AddVariables(pcc, signature, stTemp);
                        return true;
                    }

                    // The transition attribute is passed through to the property item unchanged.
                    bool bIsTransition = signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION);
                    PropertyInputAssistantItem item = new PropertyInputAssistantItem(_iasScope, _iapccTopLevel, signParent, svnode, stTemp, stTemp, true, bIsTransition);
                    AddResult(item);

                    return true;
                }

                // "generated" code signature
                if (signature.HasAttribute("generated_intellisense_item") && null == Selector.subSignatureCallback)
                {
                    if (Common.Check(signature))
                    {
                        // compare with SignatureCollector.Accept()
                        string stTemp = string.Empty;
                        if (bIsTopLevel)
                            stTemp = signature.OrgName;
                        else
                            stTemp = stQualifier.Length > 0 ? stQualifier.ToString() + "." + signature.OrgName : signature.OrgName;       // (stQualifier.Length > 0): check, if there is a qualifier (e.g. library name). If there is no qualifier -> do not use '.'

                        IGeneratedCodeInputAssistantItemProvider provider;
                        // The provider output is not used; only the created item is added.
                        SignatureInputAssistantItem item = CreateGeneratedItem(signature, true, stTemp, stTemp, out provider);

                        AddResult(item);

                        return true;
                    }

                    return false;
                }
                else if (Common.Check(signature))       // filter!!
                {
                    string stTemp = string.Empty;
                    if (bIsTopLevel)
                        stTemp = signature.OrgName;
                    else
                        stTemp = stQualifier.Length > 0 ? stQualifier.ToString() + "." + signature.OrgName : signature.OrgName;       // (stQualifier.Length > 0): check, if there is a qualifier (e.g. library name). If there is no qualifier -> do not use '.'

                    // With a variable callback, the signature's variables are listed under stTemp,
                    // and the signature itself is added only when SignaturesSelectable is set.
                    if (null != Selector.variableCallback)        // is PropertySelector or ...?
                    {
                        AddVariables(pcc, signature, stTemp);

                        if (Selector.GetFlag(SelectorFlags.SignaturesSelectable))
                        {
                            SignatureInputAssistantItem itemSignature = new SignatureInputAssistantItem(_iasScope, _iapccTopLevel, signature, null, stTemp, stTemp, true);
                            AddResult(itemSignature);
                        }

                        return true;
                    }

                    // normal signature;
                    SignatureInputAssistantItem item = new SignatureInputAssistantItem(_iasScope, _iapccTopLevel, signature, null, stTemp, stTemp, true);
                    AddResult(item);

                    return true;
                }

                return false;       // continue search
            }

            return false;       // continue search
        }

        /// <summary>
        /// Lists the members of the parent signature, or of the signature itself when there is no
        /// parent, under the qualifier THIS^ (e.g. a method Start of a function block appears as
        /// THIS^.Start). It then adds one item for THIS^ itself; a fresh visited set keeps this
        /// walk apart from other listings.
        /// </summary>
        private void HandleThisPointer(ISignature signature, ISignature signParent, IPreCompileContext pcc)
        {
            ISignature signCurrentPouOrParent = signParent ?? signature;
            HashSet<ISignature> hsRecursionCheck = new HashSet<ISignature>();  // don't create twice!
            AddComponentsOfSignature(signCurrentPouOrParent, pcc, "THIS^", signCurrentPouOrParent, null, hsRecursionCheck, 0);
            IGeneratedCodeInputAssistantItemProvider provider;
            SignatureInputAssistantItem item = CreateGeneratedItem(signCurrentPouOrParent, true, "THIS^", "THIS^", out provider);

            AddResult(item);
        }

        // if stQualifier.Length == 0 -> no qualifer written (avoid trailing '.')
        private void AddVariables(IPreCompileContext pcc, ISignature signature, string stQualifier)
        {
            // Every variable goes through Selector.variableCallback without a null check, because
            // Accept calls this method only when that callback is set; accepted variables get
            // their bare name at top level and stQualifier.name otherwise.
            IVariable2[] av = _iasScope.GetAllVariables(signature, pcc.ApplicationGuid);
            // A null or empty variable array means there is nothing to list.
            if (null == av || 0 == av.Length)
                return;

            bool bIsTopLevel = _iasScope.IsTopLevel(pcc, signature, _signCurrent, false);

            // the flag 'SignaturesSelectable' is currently not regarded here

            bool bCheckIOConfigGvl = Common.IsIOConfigGVL(signature);

            // The set is cleared for each variable, so every top-level variable starts its member
            // walk with an empty path and may revisit types already seen under a sibling.
            HashSet<ISignature> hsRecursionCheck = new HashSet<ISignature>();  // don't create twice!

            foreach (IVariable val in av)
            {
                IType type = val.Type;
                // A variable without a type is skipped. The variables after it are still
                // listed.
                if (null == type)
                    continue;

                hsRecursionCheck.Clear();

                // Only variables accepted by the callback are listed; the signature is passed both
                // as owner and as top-level signature.
                if (Selector.variableCallback(pcc, signature, val, signature))  // e.g. PropertySelector
                {
                    string stTemp = val.OrgName;
                    if (!bIsTopLevel)
                        stTemp = stQualifier + "." + val.OrgName;

                    bool isPropertyDerivedFromInterface = false;

                    // At top level, a property variable is skipped when its accessor is public and
                    // derived; only the first sub-signature named __get or __set plus the
                    // variable's name decides, e.g. __getSpeed for Speed.
                    if (bIsTopLevel && val.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                    {
                        // find original property implementation
                        IEnumerable<ISignature> pous = _iasScope.GetAllSubSignatures(signature, pcc);
                        if (null != pous && pous.Any())
                            foreach (ISignature signMethod in pous)
                            {
                                if (signMethod.OrgName == "__get" + val.OrgName || signMethod.OrgName == "__set" + val.OrgName)
                                {
                                    isPropertyDerivedFromInterface = (signMethod.GetFlag(SignatureFlag.AccessPuBl) || signMethod.GetFlag(SignatureFlag.AccessPuEb))
                                                                        && Common.IsDerived(pcc, signMethod, signature);
                                    break;
                                }
                            }

                        if (isPropertyDerivedFromInterface)
                            continue;       // handled via signature -> SignatureInputAssistantItem
                    }

                    // An in-out variable is never listed itself; its type is expanded under the
                    // outer qualifier without the variable's name, e.g. qualifier P and a
                    // pointer-to-structure type give the access item P^.
                    if (val.GetFlag(VarFlag.InOut))         // "references can have structured type"
                    {
                        AddComponents(pcc, val.Type, stQualifier, signature, null, hsRecursionCheck, 0);
                        // After a VAR_IN_OUT variable is expanded the loop goes on with the
                        // variables after it.
                        continue;      // add the root node also for top level
                    }

                    bool bIsStructured = Common.IsStructured(type);
                    bool isAllowedType = IsAllowedType(pcc, val.Type, Selector);
                    // Under InstanceCalls only structured variables remain, and a failed
                    // IsCallable check drops one entirely; arrays, pointers, references and
                    // callable types, or all types when SubSignaturesOnly is set, are expanded
                    // without being listed.
                    if (Selector.GetFlag(SelectorFlags.InstanceCalls))        // !["InstanceCalls"]
                    {
                        if (!bIsStructured)
                            continue;

                        bool isCallable = false;
                        if (!IsCallable(pcc, type, Selector, null, out isCallable))
                            continue;       // skip this branch

                        if (((type.Class == TypeClass.ARRAY || type.Class == TypeClass.POINTER || type.Class == TypeClass.REFERENCE) || isCallable || Selector.GetFlag(SelectorFlags.SubSignaturesOnly)))
                        {
                            AddComponents(pcc, type, stTemp, signature, null, hsRecursionCheck, 0);
                            continue;
                        }
                    }

                    // The item is created even when its type is not allowed, because its Icon is
                    // still handed to the member expansion below.
                    VariableInputAssistantItem itemVar = new VariableInputAssistantItem(_iapccTopLevel, val, stTemp, stTemp, true, signature, Selector, false);
                    if (isAllowedType)
                    {
                        if (bCheckIOConfigGvl)
                        {
                            // For IO-configuration global lists, the item's origin is looked up
                            // from the variable's source position.
                            itemVar.Origin = Common.FindOriginBySourcePosition(pcc, val);
                        }
                        AddResult(itemVar);
                    }

                    // Members of a structured variable follow under its name, e.g. a structure
                    // variable stData gives stData.x for its member x when x is listed.
                    if (bIsStructured)
                    {
                        AddComponents(pcc, type, stTemp, signature, itemVar.Icon, hsRecursionCheck, 0);
                    }
                }
            }
        }

        // add all components of sign (used only for initial component of current signature (and its VarInOut variables)
        private void AddComponentsOfSignature(ISignature sign, IPreCompileContext pccFound, string stQualifier, ISignature signTopLevel, Icon icon, HashSet<ISignature> hsRecursionCheck, int nDepth)
        {
            // Lists the methods, properties and variables of sign under stQualifier and recurses
            // into structured members; a null signature or one flagged NotDownloadable yields
            // nothing.
            if (null == sign)
                return;
            if (sign.GetFlag(SignatureFlag.NotDownloadable))
                return;

            // sign is recorded in the set for the current path, so a type that contains itself,
            // directly or through members, is walked only once along that path.
            if (hsRecursionCheck.Contains(sign))
                return;
            hsRecursionCheck.Add(sign);

            // nDepth counts nesting; e.g. when called with 2, this method passes 3 to
            // AddComponents for its members.
            if (nDepth > nMAXDEPTH && _resultListUnsorted.Count > nCRITICAL_LIMIT)
                return;
            ++nDepth;

            if (Selector.GetFlag(SelectorFlags.InstanceCalls))        // is instance type, e.g. not GLOBALs?
            {
                #region process methods and properties

                // Sub-signatures are keyed by their stripped name, so a property's getter and
                // setter give one entry and the first signature with a given name wins; methods
                // with a library path and signatures flagged FB_IsProperty or FB_HasPropSet are
                // left out.
                LDictionary<string, ISignature> dicMethodInfos = new LDictionary<string, ISignature>();

                // Only function blocks, interfaces and structures contribute methods; for any
                // other POU type the dictionary stays empty and the loop below adds nothing.
                if (sign.POUType == POUType.FB || sign.POUType == POUType.INTERFACE || sign.POUType == POUType.STRUCT)
                {
                    IEnumerable<ISignature> pous = _iasScope.GetAllSubSignatures(sign, pccFound);
                    if (null != pous && pous.Any())

                        foreach (ISignature signMethod in pous)
                        {
                            // When subSignatureCallback is set, it can drop any method or property
                            // before a name is built for it.
                            if (null != Selector.subSignatureCallback && !Selector.subSignatureCallback(pccFound, sign, signMethod))     // filter methods and properties
                                continue;

                            string stPouName = string.Empty;

                            if (signMethod.GetFlag(SignatureFlag.FB_IsMethod) && !string.IsNullOrEmpty(signMethod.LibraryPath))
                                continue;

                            if (signMethod.GetFlag(SignatureFlag.FB_IsProperty) || signMethod.GetFlag(SignatureFlag.FB_HasPropSet))
                                continue;


                            if (signMethod.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                            {
                                // replace "__get", "__set"
                                stPouName = signMethod.OrgName.Replace("__get", "");
                                stPouName = stPouName.Replace("__set", "");
                            }
                            else
                                stPouName = signMethod.OrgName;

                            if (dicMethodInfos.ContainsKey(stPouName))
                                continue;       // e.g. for properties
                            dicMethodInfos[stPouName] = signMethod;
                        }

                }

                // e.g. stQualifier THIS^ and a method Start give the item THIS^.Start, tied to
                // signTopLevel.
                foreach (string stPouName in dicMethodInfos.Keys)       //   dicMethodInfos has been checked: only one method or one property
                {
                    // the flag 'SignaturesSelectable' is currently not regarded here

                    string name = stQualifier + "." + stPouName;

                    ISignature sign2 = null;
                    if (dicMethodInfos.ContainsKey(stPouName))
                    {
                        sign2 = dicMethodInfos[stPouName];
                    }

                    SignatureInputAssistantItem item = new SignatureInputAssistantItem(_iasScope, _iapccTopLevel, sign2, signTopLevel, name, name, true);
                    AddResult(item);
                }
                #endregion
            }

            // temporary variables, mainly from structured type
            HashSet<ISignature> hsRecursionCheck2 = new HashSet<ISignature>();
            IVariable2[] av = _iasScope.GetAllVariables(sign, pccFound.ApplicationGuid);
            if (null != av && 0 < av.Length)
            {
                bool bCheckIOConfigGvl = Common.IsIOConfigGVL(sign);
                foreach (IVariable val in av)
                {
                    IType type = val.Type;
                    if (null == type)
                        continue;

                    // Unlike in AddVariables, the variable callback is optional here; when it is
                    // set, it also receives signTopLevel.
                    if (null != Selector.variableCallback && !Selector.variableCallback(pccFound, sign, val, signTopLevel))
                        continue;

                    // The set is refilled from the current path for each variable, so sibling
                    // members never block each other while ancestors on the path still do.
                    hsRecursionCheck2.Clear();
                    hsRecursionCheck2.AddRange(hsRecursionCheck);

                    // Member names extend the qualifier, e.g. qualifier Motor and member stData
                    // give Motor.stData.
                    string stTemp = stQualifier + "." + val.OrgName;

                    // In-out members expand their type under the current qualifier rather than
                    // stTemp, and the icon is passed down unchanged.
                    if (val.GetFlag(VarFlag.InOut))
                    {
                        AddComponents(pccFound, type, stQualifier, signTopLevel, icon, hsRecursionCheck2, nDepth);
                        continue;      // add the root node also for VAR_IN_OUT
                    }

                    bool isStructured = Common.IsStructured(type);
                    bool isAllowedType = IsAllowedType(pccFound, val.Type, Selector);

                    // This is the same InstanceCalls filter as in AddVariables, except that
                    // reference types are not in the expand-only list here.
                    if (Selector.GetFlag(SelectorFlags.InstanceCalls))      // ["InstanceCalls"]
                    {
                        if (!isStructured)      // for instance calls only structured variables are allowed
                            continue;

                        bool isCallable = false;
                        if (!IsCallable(pccFound, type, Selector, null, out isCallable))
                            continue;       // skip this branch

                        if (((type.Class == TypeClass.ARRAY || type.Class == TypeClass.POINTER) || isCallable || Selector.GetFlag(SelectorFlags.SubSignaturesOnly)))
                        {
                            // This walks the member's own type under the longer qualifier. Only
                            // the shared depth and path set bound this recursion.
                            AddComponents(pccFound, type, stTemp, signTopLevel, null, hsRecursionCheck2, nDepth);     // the node was different
                            continue;
                        }
                    }

                    // add variable
                    {
                        // The item is built even when it is not listed; here the icon passed to
                        // deeper members is the one received, not the item's own.
                        VariableInputAssistantItem itemVar = new VariableInputAssistantItem(_iapccTopLevel, val, stTemp, stTemp, true, signTopLevel, Selector, false);
                        if (isAllowedType)
                        {
                            if (bCheckIOConfigGvl)
                            {
                                itemVar.Origin = Common.FindOriginBySourcePosition(pccFound, val);
                            }
                            AddResult(itemVar);
                        }

                        // add components
                        if (isStructured)
                        {
                            AddComponents(pccFound, type, stTemp, signTopLevel, icon, hsRecursionCheck2, nDepth);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// used recursively by AddComponentsOfSignature()...
        /// </summary>
        private void AddComponents(IPreCompileContext pcc, IType type, string stQualifier, ISignature signTopLevel, Icon icon, HashSet<ISignature> hsRecursionCheck, int nDepth)
        {
            // Expands a type by one level. User-defined types continue in
            // AddComponentsOfSignature, arrays append [] and pointers or references append ^ to
            // the qualifier. Only structured element or target types are followed, and fundamental
            // types add nothing.
            if (nDepth > nMAXDEPTH && _resultListUnsorted.Count > nCRITICAL_LIMIT)
                return;
            ++nDepth;


            TypeClass typeClass = type.Class;

            switch (typeClass)
            {
                case TypeClass.USERDEFINED:
                    {
                        IUserdefType ut = type as IUserdefType;
                        if (null == ut)
                            return;
                        IPreCompileContext pccFound = null;
                        // FindSignature also returns the context in which the type was found, and
                        // the members are resolved in that context.
                        ISignature sign = _iasScope.FindSignature(pcc, ut, out pccFound);
                        // nDepth was raised above and is lowered again here, so the step into
                        // AddComponentsOfSignature adds no level of its own; e.g. entered with 2,
                        // it passes 2 and the members see 3.
                        AddComponentsOfSignature(sign, pccFound, stQualifier, signTopLevel, icon, hsRecursionCheck, --nDepth);
                        return;
                    }

                case TypeClass.ARRAY:
                    {
                        IArrayType at = type as IArrayType;
                        if (null == at)
                            return;

                        // Arrays of fundamental types add nothing; e.g. a structured array arr
                        // under Motor yields Motor.arr[] and then its element members under that
                        // name.
                        if (Common.IsStructured(at.Base))
                        {
                            bool isAllowedType = IsAllowedType(pcc, at.Base, Selector);
                            // Under InstanceCalls, a failed IsCallable check ends this branch; an
                            // element that is an array, a pointer or callable, or any element when
                            // SubSignaturesOnly is set, is not listed but is still expanded.
                            if (Selector.GetFlag(SelectorFlags.InstanceCalls))        // ["InstanceCalls"]
                            {
                                bool isCallable = false;
                                if (!IsCallable(pcc, at.Base, Selector, null, out isCallable))
                                    return;   // skip this branch

                                if (((at.Base.Class == TypeClass.ARRAY || at.Base.Class == TypeClass.POINTER) || isCallable || Selector.GetFlag(SelectorFlags.SubSignaturesOnly)))
                                {
                                    isAllowedType = false;  // only continue with next level
                                }
                            }

                            string stTemp = stQualifier + "[]";
                            if (isAllowedType)
                            {
                                AccessInputAssistantItem item = new AccessInputAssistantItem(_iapccTopLevel, at.Base, stTemp, stTemp, true, false, signTopLevel, icon, Selector, _iasScope);
                                AddResult(item);
                            }

                            AddComponents(pcc, at.Base, stTemp, signTopLevel, icon, hsRecursionCheck, nDepth);
                        }
                        return;
                    }

                case TypeClass.POINTER:
                    {
                        IPointerType pt = type as IPointerType;
                        if (null == pt)
                            return;

                        // Unlike in the array case, allowance is computed before the structured
                        // check; a pointer to a fundamental type still adds nothing.
                        bool isAllowedType = IsAllowedType(pcc, pt.Base, Selector);
                        if (Common.IsStructured(pt.Base))
                        {
                            if (Selector.GetFlag(SelectorFlags.InstanceCalls))        // ["InstanceCalls"]
                            {
                                bool isCallable = false;
                                if (!IsCallable(pcc, pt.Base, Selector, null, out isCallable))
                                    return;       // skip this branch

                                if (((pt.Base.Class == TypeClass.ARRAY || pt.Base.Class == TypeClass.POINTER) || isCallable || Selector.GetFlag(SelectorFlags.SubSignaturesOnly)))
                                {
                                    isAllowedType = false;  // only continue with next level
                                }
                            }

                            // e.g. a pointer pData under Motor gives Motor.pData^, and the members
                            // of its target follow under that name.
                            string stTemp = stQualifier + "^";
                            if (isAllowedType)
                            {
                                AccessInputAssistantItem item = new AccessInputAssistantItem(_iapccTopLevel, pt.Base, stTemp, stTemp, true, false, signTopLevel, icon, Selector, _iasScope);
                                AddResult(item);
                            }

                            AddComponents(pcc, pt.Base, stTemp, signTopLevel, icon, hsRecursionCheck, nDepth);
                        }
                        return;
                    }

                case TypeClass.REFERENCE:
                    {
                        IReferenceType rt = type as IReferenceType;
                        if (null == rt)
                            return;

                        bool isAllowedType = IsAllowedType(pcc, rt.Base, Selector);
                        if (Common.IsStructured(rt.Base))       // "references can have structured type"
                        {
                            if (Selector.GetFlag(SelectorFlags.InstanceCalls))        // ["InstanceCalls"]
                            {
                                bool isCallable = false;
                                if (!IsCallable(pcc, rt.Base, Selector, null, out isCallable))
                                    return;       // skip this branch

                                if (((rt.Base.Class == TypeClass.ARRAY || rt.Base.Class == TypeClass.POINTER) || isCallable || Selector.GetFlag(SelectorFlags.SubSignaturesOnly)))
                                {
                                    isAllowedType = false;  // only continue with next level
                                }
                            }

                            // References are treated like pointers and also use ^, so a reference
                            // and a pointer to the same type produce the same text.
                            string stTemp = stQualifier + "^";
                            if (isAllowedType)
                            {
                                AccessInputAssistantItem item = new AccessInputAssistantItem(_iapccTopLevel, rt.Base, stTemp, stTemp, true, false, signTopLevel, icon, Selector, _iasScope);
                                AddResult(item);
                            }

                            AddComponents(pcc, rt.Base, stTemp, signTopLevel, icon, hsRecursionCheck, nDepth);
                        }

                        return;
                    }

                default:        // in the case of a fundamental type there is nothing to do
                    return;
            }
        }

    }

    #region VariableInfo
    /// <summary>
    /// Pairs a variable with the name it was inherited from; the debugger shows the variable name
    /// followed by that name in parentheses, e.g. nCount (FB_Base).
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay}")]
    class VariableInfo
    {
        public readonly IVariable Variable;
        public readonly string InheritedFrom;

        internal VariableInfo(IVariable variable, string stInheritedFrom)
        {
            this.Variable = variable;
            this.InheritedFrom = stInheritedFrom;
        }

        /// <summary>
        /// Scope flags are tested in a fixed order (External, Static, Input, Output,
        /// RetainPersistent, otherwise Local), so a variable flagged both Input and Output counts
        /// as Input.
        /// </summary>
        internal VarFlag GetVariableScope()
        {
            VarFlag eScope;
            if (Variable.GetFlag(VarFlag.External))
                eScope = VarFlag.External;
            else if (Variable.GetFlag(VarFlag.Static))
                eScope = VarFlag.Static;
            else if (Variable.GetFlag(VarFlag.Input))
                eScope = VarFlag.Input;
            else if (Variable.GetFlag(VarFlag.Output))
                eScope = VarFlag.Output;
            else if (Variable.GetFlag(VarFlag.RetainPersistent))
                eScope = VarFlag.RetainPersistent;
            else
                eScope = VarFlag.Local;

            // For variable-length arrays, the declared scope from the type info replaces the flag
            // result, but only when the type info implements IVarLenArrayTypeInfo2; otherwise the
            // flag result stays.
            if (Variable.HasAttribute(CompileAttributes.ATTRIBUTE_VARIABLE_LENGTH_ARRAY))
            {
                if (APEnvironment.LMServiceProvider.CreatorService.TypeInfo is IVarLenArrayTypeInfo2 vlaTypeInfo2)
                {
                    eScope = vlaTypeInfo2.GetOriginalVariableDeclarationScope(Variable);
                }
            }

            return eScope;
        }

        string DebuggerDisplay
        {
            get
            {
                LStringBuilder sb = new LStringBuilder();
                sb.Append(Variable.OrgName);

                // A null or empty InheritedFrom shows the bare variable name.
                if (!string.IsNullOrEmpty(this.InheritedFrom))
                    sb.Append(" (" + InheritedFrom + ")");

                return sb.ToString();
            }
        }
    }
    #endregion

    /// <summary>
    /// Holds only a name, an object GUID and a parent node; apart from these, its members return
    /// constant values or do nothing.
    /// </summary>
    public class SVNode : ISVNode, IComparable
    {
        #region constructor
        /// <summary>
        /// The parent can be replaced later through SetParent.
        /// </summary>
        public SVNode(string stName, Guid objectGuid, SVNode svNodeParent)
        {
            _stName = stName;
            _objectGuid = objectGuid;
            _parent = svNodeParent;
        }
        #endregion

        #region operation
        public void AddChild(SVNode svNode)
        {
        }
        #endregion

        #region propertys
        public ISVNode[] Children
        {
            get
            {
                return null;
            }
        }

        public int ChildCount
        {
            get
            {
                return -1;
            }
        }

        public ISVNode GetChild(int nIndex)
        {
            return null;
        }

        public int CompareTo(object obj)
        {
            return 0;
        }

        public override bool Equals(object obj)
        {
            return false;
        }

        public override int GetHashCode()
        {
            // The hash depends only on the object GUID.
            return _objectGuid.GetHashCode();
        }

        public PELTELOR.ElreVia.Core.StructuredView.IStructuredView StructuredView
        {
            get
            {
                return null;
            }
        }

        public int ProjectHandle
        {
            get
            {
                return -1;
            }
        }

        public Guid ObjectGuid
        {
            get
            {
                return _objectGuid;
            }
        }

        public ISVNode Parent
        {
            get
            {
                return _parent;
            }
        }

        public void SetParent(SVNode parent)
        {
            _parent = parent;
        }

        public string Name
        {
            get
            {
                return _stName;
            }
        }

        public Type ObjectType
        {
            get
            {
                return null;
            }
        }

        public bool IsFolder
        {
            get
            {
                return false;
            }
        }

        public void AddObject(Guid objectGuid, IObject obj, string stName, int nIndex)
        {
        }

        public void AddObject(Guid objectGuid, IObject obj, string stName, int nIndex, out Guid resultObjectGuid)
        {
            resultObjectGuid = Guid.Empty;
        }

        public int Index
        {
            get
            {
                return -1;
            }
        }

        public bool OrderedSubObjects
        {
            get
            {
                return false;
            }
        }

        public void ExportObject(out byte[] metaObjectData, out byte[] objectData)
        {
            metaObjectData = null;
            objectData = null;
        }

        public void Remove()
        {
        }

        public void Rename(string stNewName)
        {                
        }

        public IMetaObjectStub GetMetaObjectStub()
        {
            return null;
        }

        public IMetaObject GetObjectToRead()
        {
            return null;
        }

        public IMetaObject GetObjectToModify()
        {
            return null;
        }

        public void MoveObject(ISVNode newParentNode, int nNewIndex)
        {
        }

        public void RenameObject(string stNewName)
        {            
        }

        /// <summary>
        /// Returns the bare name; the names of parent nodes are not included.
        /// </summary>
        public string GetFullName()
        {
            return _stName;
        }

        public void CopyToStream(Stream stream)
        {            
        }

        public bool CanPasteFromStream(Stream stream)
        {
            return false;
        }

        public void PasteFromStream(Stream stream)
        {            
        }
        #endregion

        #region data
        /// <summary>
        /// Set by the constructor and never changed afterwards; only the parent can be replaced.
        /// </summary>
        private Guid _objectGuid;
        private SVNode _parent;
        private string _stName = string.Empty;
        #endregion
    }

}
