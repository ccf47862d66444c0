/*
 * Builds the input assistant's result as one flat list of qualified entries, for example
 * "fb.axis[].pos" or "pMotor^.speed". The base class calls Accept for each signature, and Accept
 * chooses between a property item, a generated item, or a signature item together with its
 * variables. AddVariables walks the variables of an accepted signature. AddComponents and
 * AddComponentsOfSignature call each other to descend through user-defined, array, pointer and
 * reference types, adding "." for members, "[]" for array elements and "^" for dereferences. They
 * share Selector, _iasScope, _signCurrent and _iapccTopLevel with the base class, and every item
 * goes through AddResult. A set of visited signatures and a combined depth and size limit keep the
 * recursion bounded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// Collects all content as flat list (including all sub signatures)
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502")]
    internal class FlatSignatureCollector : SignatureCollector
    {
        /// <summary>
        /// Both limits must be exceeded together before expansion stops, so shallow types always
        /// expand and deep ones stop only once the list is already large.
        /// </summary>
        private static readonly int nMAXDEPTH = 6;
        private static readonly int nCRITICAL_LIMIT = 200000;

        #region Constructor

        /// <summary>
        /// Creates a new instance of FlatSignatureCollector class. 
        /// </summary>
        /// <param name="selector">Selector to be used</param>
        /// <param name="iasScope">Scope to be used</param>
        /// <param name="bSort">true if items shall be sorted</param>
        public FlatSignatureCollector(ISelector selector, InputAssistantScope iasScope, bool bSort)
            : base(selector, iasScope, bSort)
        {
        }

        #endregion
        #region SignatureCollector overrides

        /// <summary>
        /// Check if specified preCompileContext matches requirements of current collector
        /// </summary>
        /// <param name="iapcc">the preCompile context</param>
        /// <returns>true if preCompile context matches current requirements</returns>
        protected override bool Accept(IAPreCompileContext iapcc)
        {
            // Every precompile context is accepted, so filtering happens only in the per-signature
            // overload.
            return true;
        }

        protected override bool Accept(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier)
        {
            IPreCompileContext pcc = iapcc.PCC;

            if (Selector.GetFlag(SelectorFlags.InstanceCalls))
            {
                // In instance-call mode, the signature currently being edited, if its POU type has
                // a THIS pointer, also offers THIS^ and its members. This happens before and
                // independently of CheckSignature.
                if ((object)signature == (object)_signCurrent && HasThisPointer(signature.POUType))
                {
                    HandleThisPointer(signature, signParent, pcc);
                }
            }
            if (CheckSignature(pcc, signature, signParent))
            {
                // The final argument to IsTopLevel is true here but false in AddVariables, so the
                // same signature can be judged differently for its own entry and for its
                // variables.
                bool bIsTopLevel = _iasScope.IsTopLevel(pcc, signature, _signCurrent, true);

                if (Operator.Method == signature.POUType ||
                    Operator.Function == signature.POUType ||
                    Operator.Action == signature.POUType)
                {
                    // For structured-type categories, methods, functions and actions are never top
                    // level. They borrow the parent's name when no qualifier is given: method
                    // "Start" in FB "Motor" becomes "Motor.Start".
                    if (Selector.Category is StructuredTypesInputAssistantCategory)
                    {
                        bIsTopLevel = false;
                        if (string.IsNullOrEmpty(stQualifier) && signParent != null)
                        {
                            stQualifier = signParent.OrgName;
                        }
                    }
                }

                if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                {
                    // Property accessors carry the property name behind a prefix: "__getSpeed" and
                    // "__setSpeed" both reduce to "Speed". That name is then looked up in the
                    // parent object.
                    string stOrgName = signature.OrgName.Replace("__get", "");
                    stOrgName = stOrgName.Replace("__set", "");

                    IIdentifierInfo[] aInfo = pcc.GetIdentifierInfo(signature.ParentObjectGuid, stOrgName);
                    // Only a single, unambiguous match that is itself a property variable and is
                    // not hidden in the input assistant produces an entry. Every other outcome
                    // rejects the signature.
                    if (aInfo != null && aInfo.Length == 1)
                    {
                        IVariable var = aInfo[0].Variable;
                        if (var != null && var.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                        {
                            if (!VisibilityUtil.IsHiddenVariable(signature, var, GUIHidingFlags.HideInInputAssistant))
                            {
                                ISVNode node = _iasScope.GetSVNode(signature, signParent);
                                if (node == null)
                                {
                                    return false;
                                }
                                // A node with no parent yields no property item and rejects the
                                // signature.
                                if (node.Parent == null)
                                {
                                    return false;
                                }
                                string stQual = string.Empty;
                                if (!bIsTopLevel)
                                {
                                    // When not top level, the qualifier is prefixed: qualifier
                                    // "Motor" and property "Speed" give "Motor.Speed". An empty
                                    // qualifier leaves just "Speed".
                                    stQual = (stQualifier.Length > 0) ? (stQualifier + "." + stOrgName) : stOrgName;
                                }
                                else
                                {
                                    stQual = stOrgName;
                                }
                                // When the selector asks for variables, the property contributes
                                // its variables instead of a property item.
                                if (Selector.variableCallback != null)
                                {
                                    AddVariables(pcc, signature, stQual);
                                    return true;
                                }

                                bool bIsTransitionProp = signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION);
                                PropertyInputAssistantItem property = new PropertyInputAssistantItem(_iasScope, _iapccTopLevel, signParent, node, stQual, stQual, true, bIsTransitionProp);
                                AddResult(property);
                                return true;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                else
                if (signature.HasAttribute("generated_intellisense_item") && Selector.subSignatureCallback == null)
                {
                    if (Common.Check(signature))
                    {
                        string stQual = string.Empty;
                        if (!bIsTopLevel)
                        {
                            stQual = (stQualifier.Length > 0) ? (stQualifier + "." + signature.OrgName) : signature.OrgName;
                        }
                        else
                        {
                            stQual = signature.OrgName;
                        }

                        IGeneratedCodeInputAssistantItemProvider outProvider;
                        SignatureInputAssistantItem item = CreateGeneratedItem(signature, true, stQual, stQual, out outProvider);
                        AddResult(item);
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (Common.Check(signature))
                    {
                        string stQual = string.Empty;
                        if (!bIsTopLevel)
                        {
                            stQual = (stQualifier.Length > 0) ? (stQualifier + "." + signature.OrgName) : signature.OrgName;
                        }
                        else
                        {
                            stQual = signature.OrgName;
                        }
                        // With a variable callback, the signature's variables are listed. The
                        // signature itself is added only when signatures are selectable, and the
                        // signature is accepted either way.
                        if (Selector.variableCallback != null)
                        {
                            AddVariables(pcc, signature, stQual);
                            if (Selector.GetFlag(SelectorFlags.SignaturesSelectable))
                            {
                                SignatureInputAssistantItem sigitem = new SignatureInputAssistantItem(_iasScope, _iapccTopLevel, signature, null, stQual, stQual, true);
                                AddResult(sigitem);
                            }
                            return true;
                        }
                        SignatureInputAssistantItem item = new SignatureInputAssistantItem(_iasScope, _iapccTopLevel, signature, null, stQual, stQual, true);
                        AddResult(item);

                        return true;
                    }
                    return false;
                }

            }
            return false;
        }

        /// <summary>
        /// Handle THIS pointer
        /// </summary>
        /// <param name="signature"></param>
        /// <param name="signParent"></param>
        /// <param name="pcc"></param>
        private void HandleThisPointer(ISignature signature, ISignature signParent, IPreCompileContext pcc)
        {
            // For a method or action, the parent, typically the enclosing block, supplies the
            // members reached through THIS^. With no parent, the signature itself is used.
            ISignature s = (signParent == null) ? signature : signParent;
            HashSet<ISignature> hsRecursionCheck = new HashSet<ISignature>();
            // The components are added first, under the qualifier "THIS^", followed by the
            // generated THIS^ item itself.
            AddComponentsOfSignature(s, pcc, "THIS^", s, null, hsRecursionCheck, 0);

            IGeneratedCodeInputAssistantItemProvider outProvider;
            SignatureInputAssistantItem item = CreateGeneratedItem(s, true, "THIS^", "THIS^", out outProvider);
            AddResult(item);
        }

        #endregion

        #region AddVariables method

        /// <summary>
        /// Add all variables to the result
        /// </summary>
        /// <param name="pcc">the preCompile context</param>
        /// <param name="signature">the signature</param>
        /// <param name="stQualifier">the qualifier string</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void AddVariables(IPreCompileContext pcc, ISignature signature, string stQualifier)
        {
            // Callers reach this method only when Selector.variableCallback is set, which is why
            // the callback is invoked below without a null check.
            IVariable2[] aVariables = _iasScope.GetAllVariables(signature, pcc.ApplicationGuid);
            if (aVariables != null && aVariables.Length > 0)
            {
                bool bTopLevel = _iasScope.IsTopLevel(pcc, signature, _signCurrent, false);
                bool bIsIOConfigGVL = Common.IsIOConfigGVL(signature);

                HashSet<ISignature> hsRecursionCheck = new HashSet<ISignature>();
                foreach (IVariable var in aVariables)
                {
                    IType type = var.Type;
                    if (type != null)
                    {
                        // Each variable starts its expansion with an empty visited set, so one
                        // variable's type does not block the same type under a sibling variable.
                        hsRecursionCheck.Clear();

                        if (!Selector.variableCallback(pcc, signature, var, signature))
                        {
                            continue;
                        }

                        string stQual = var.OrgName;
                        // Top-level variables are shown bare. Otherwise they are prefixed, for
                        // example "Motor" + "." + "speed" gives "Motor.speed".
                        if (!bTopLevel)
                        {
                            stQual = stQualifier + "." + var.OrgName;
                        }

                        bool bPropertyWithAccess = false;
                        // #12857 - hide implicit variables of properties if one of their access methods is hidden
                        if (bTopLevel && var.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                        {
                            var subSigs = _iasScope.GetAllSubSignatures(signature, pcc);
                            if (subSigs != null && subSigs.Any())
                            {
                                foreach (var subSig in subSigs)
                                {
                                    // The implicit variable of a property is matched to its
                                    // accessor by prefix: "Speed" matches "__getSpeed" or
                                    // "__setSpeed". Only the first matching accessor is examined.
                                    // The variable is skipped when that accessor is hidden or has
                                    // intellisense disabled and Common.IsDerived holds for it and
                                    // this signature.
                                    if (subSig.OrgName == "__get" + var.OrgName || subSig.OrgName == "__set" + var.OrgName)
                                    {
                                        bPropertyWithAccess = (subSig.GetFlag(SignatureFlag.HideInInputAssistant) ||
                                            subSig.GetFlag(SignatureFlag.DisableIntellisense)) &&
                                            Common.IsDerived(pcc, subSig, signature);
                                        break;
                                    }
                                }
                                if (bPropertyWithAccess)
                                {
                                    continue;
                                }
                            }
                        }

                        // A hidden variable has its type's components expanded under the parent
                        // qualifier, and the remaining variables of this signature are still
                        // processed.
                        if (var.GetFlag(VarFlag.Hidden))
                        {
                            // A hidden variable gets no entry of its own. Its members are added
                            // under the parent's qualifier, stQualifier rather than stQual, so
                            // they read as direct members of the signature.
                            AddComponents(pcc, var.Type, stQualifier, signature, null, hsRecursionCheck, 0);
                            continue;
                        }

                        bool bIsStructured = Common.IsStructured(type);
                        bool bIsAllowedType = IsAllowedType(pcc, var.Type, Selector);

                        if (Selector.GetFlag(SelectorFlags.InstanceCalls))
                        {
                            // In instance-call mode, only structured types whose instances are
                            // callable stay in the list.
                            if (!bIsStructured)
                            {
                                continue;
                            }

                            bool bHasSubSignatures = false;
                            if (!IsCallable(pcc, type, Selector, null, out bHasSubSignatures))
                            {
                                continue;
                            }

                            // Arrays, pointers, references, types with sub-signatures, and the
                            // SubSignaturesOnly flag all suppress the variable's own entry. Only
                            // the components reachable through it are added.
                            if (type.Class == TypeClass.Array ||
                                type.Class == TypeClass.Pointer ||
                                type.Class == TypeClass.Reference ||
                                bHasSubSignatures ||
                                Selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                            {
                                AddComponents(pcc, type, stQual, signature, null, hsRecursionCheck, 0);
                                continue;
                            }
                        }

                        // The item is built even when its type is not allowed, because its Icon is
                        // still handed to the component expansion below.
                        VariableInputAssistantItem item = new VariableInputAssistantItem(_iapccTopLevel, var, stQual, stQual, true, signature, Selector, false);
                        if (bIsAllowedType)
                        {
                            // Only variables of an IO configuration GVL get their origin looked up
                            // from their source position.
                            if (bIsIOConfigGVL)
                            {
                                // search for the origin
                                item.Origin = Common.FindOriginBySourcePosition(pcc, var);
                            }
                            AddResult(item);
                        }

                        if (bIsStructured)
                        {
                            AddComponents(pcc, type, stQual, signature, item.Icon, hsRecursionCheck, 0);
                        }

                    }
                }
            }
        }

        #endregion
        #region AddComponentsOfSignature method

        /// <summary>
        /// Add all components of specified signature to the result list
        /// </summary>
        /// <param name="sign">the signature</param>
        /// <param name="pccFound">the precompile context</param>
        /// <param name="stQualifier">the qualifier</param>
        /// <param name="signTopLevel">the top level signature</param>
        /// <param name="icon">the icon of the parent variable</param>
        /// <param name="hsRecursionCheck">recursion check hash set</param>
        /// <param name="nDepth">the current deep of the recursion</param>
        private void AddComponentsOfSignature(ISignature sign, IPreCompileContext pccFound, string stQualifier, ISignature signTopLevel, Icon icon, HashSet<ISignature> hsRecursionCheck, int nDepth)
        {
            // Private signatures and signatures already on the current path are skipped, which
            // cuts cycles such as a block that contains a pointer to its own type.
            if (sign != null && !sign.GetFlag(SignatureFlag.IsPrivate)
                && !hsRecursionCheck.Contains(sign))
            {
                // The signature is marked as visited before the limit check, so an aborted
                // signature is not revisited on this path.
                hsRecursionCheck.Add(sign);
                if (nDepth > nMAXDEPTH && _resultListUnsorted.Count > nCRITICAL_LIMIT)
                {
                    return;
                }
                nDepth++;

                if (Selector.GetFlag(SelectorFlags.InstanceCalls))
                {
                    LDictionary<string, ISignature> aSignatures = new LDictionary<string, ISignature>();

                    // In instance-call mode, programs, function blocks and interfaces list their
                    // callable sub-signatures as "qualifier.name" entries.
                    if (sign.POUType == Operator.Program ||
                        sign.POUType == Operator.FB ||
                        sign.POUType == Operator.Interface)
                    {
                        IEnumerable<ISignature> allSubSigns = _iasScope.GetAllSubSignatures(sign, pccFound);
                        if (allSubSigns != null && allSubSigns.Any())
                        {
                            foreach (ISignature el in allSubSigns)
                            {
                                bool pass = Selector.subSignatureCallback != null ?
                                    Selector.subSignatureCallback.Invoke(pccFound, sign, el) :
                                    true;

                                if (!pass) continue;

                                string stOrg = string.Empty;
                                // A sub-signature is dropped only when it has intellisense
                                // disabled and also comes from a library, meaning a non-empty
                                // LibraryPath.
                                if (!el.GetFlag(SignatureFlag.DisableIntellisense) || string.IsNullOrEmpty(el.LibraryPath))
                                {
                                    if (!el.GetFlag(SignatureFlag.ImplicitGeneratedVariable) && !el.GetFlag(SignatureFlag.HideInInputAssistant))
                                    {
                                        if (el.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                                        {
                                            stOrg = el.OrgName.Replace("__get", "");
                                            stOrg = stOrg.Replace("__set", "");
                                        }
                                        else
                                        {
                                            stOrg = el.OrgName;
                                        }
                                        // Names are deduplicated and the first sub-signature wins,
                                        // so a property's getter and setter give a single "Speed"
                                        // entry.
                                        if (!aSignatures.ContainsKey(stOrg))
                                        {
                                            aSignatures[stOrg] = el;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    foreach (string stOrg in aSignatures.Keys)
                    {
                        string stQual = stQualifier + "." + stOrg;

                        ISignature conv = null;
                        if (aSignatures.ContainsKey(stOrg))
                        {
                            conv = aSignatures[stOrg];
                        }
                        ISignatureInputAssistantItem item = new SignatureInputAssistantItem(_iasScope, _iapccTopLevel, conv, signTopLevel, stQual, stQual, true);
                        AddResult(item);
                    }
                }

                // For each variable, loopCheck is refilled with the ancestors in hsRecursionCheck.
                // Siblings therefore share the path above them but not each other's visits.
                HashSet<ISignature> loopCheck = new HashSet<ISignature>();
                // Get all variables
                IVariable2[] aVariables = _iasScope.GetAllVariables(sign, pccFound.ApplicationGuid);
                if (aVariables != null && aVariables.Length > 0)
                {
                    bool bIsIOConfigGVL = Common.IsIOConfigGVL(sign);

                    foreach (IVariable var in aVariables)
                    {
                        IType type = var.Type;
                        if (type != null)
                        {
                            // Here a missing variable callback means every variable is accepted.
                            // This differs from AddVariables, which relies on the callback being
                            // present.
                            if (Selector.variableCallback == null || Selector.variableCallback.Invoke(pccFound, sign, var, signTopLevel))
                            {
                                loopCheck.Clear();
                                loopCheck.AddRange(hsRecursionCheck);

                                string stQual = stQualifier + "." + var.OrgName;

                                // As in AddVariables, the members of a hidden variable are added
                                // under the parent's qualifier instead of their own.
                                if (var.GetFlag(VarFlag.Hidden))
                                {
                                    AddComponents(pccFound, type, stQualifier, signTopLevel, icon, loopCheck, nDepth);
                                    continue;
                                }

                                bool bIsStructured = Common.IsStructured(type);
                                bool bIsAllowedType = IsAllowedType(pccFound, var.Type, Selector);

                                if (Selector.GetFlag(SelectorFlags.InstanceCalls))
                                {
                                    if (!bIsStructured)
                                    {
                                        continue;
                                    }

                                    bool bHasSubSignatures = false;
                                    if (!IsCallable(pccFound, type, Selector, null, out bHasSubSignatures))
                                    {
                                        continue;
                                    }

                                    // Arrays, pointers, types with sub-signatures and
                                    // SubSignaturesOnly only expand into their components and get
                                    // no entry of their own. Reference types are not among these
                                    // cases.
                                    if (type.Class == TypeClass.Array ||
                                        type.Class == TypeClass.Pointer ||
                                        bHasSubSignatures ||
                                        Selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                                    {
                                        AddComponents(pccFound, type, stQual, signTopLevel, null, loopCheck, nDepth);
                                        continue;
                                    }
                                }

                                // The variable item is attributed to signTopLevel, not to the
                                // nested signature, so every nested entry belongs to the outermost
                                // signature of this walk.
                                VariableInputAssistantItem item = new VariableInputAssistantItem(_iapccTopLevel, var, stQual, stQual, true, signTopLevel, Selector, false);
                                if (bIsAllowedType)
                                {
                                    if (bIsIOConfigGVL)
                                    {
                                        // search for the origin
                                        item.Origin = Common.FindOriginBySourcePosition(pccFound, var);
                                    }
                                    AddResult(item);
                                }

                                if (bIsStructured)
                                {
                                    // The icon passed down is the one received from the caller,
                                    // not the icon of this variable's item.
                                    AddComponents(pccFound, type, stQual, signTopLevel, icon, loopCheck, nDepth);
                                }

                            }
                        }
                    }
                }
            }
        }

        #endregion
        #region AddComponents method

        /// <summary>
        /// Add all components of the specified type to the result list
        /// </summary>
        /// <param name="pcc">the precompile context</param>
        /// <param name="type">the type</param>
        /// <param name="stQualifier">the qualifier</param>
        /// <param name="signTopLevel">the top level signature</param>
        /// <param name="icon">the icon of the parent variable</param>
        /// <param name="hsRecursionCheck">the hash set used to check for recursions</param>
        /// <param name="nDepth">the current deep of the recursion</param>
        private void AddComponents(IPreCompileContext pcc, IType type, string stQualifier, ISignature signTopLevel, Icon icon, HashSet<ISignature> hsRecursionCheck, int nDepth)
        {
            // For example, depth 7 with 200001 collected results stops here, while depth 7 with
            // 100 results keeps expanding.
            if (nDepth > nMAXDEPTH && _resultListUnsorted.Count > nCRITICAL_LIMIT)
            {
                return;
            }
            nDepth++;

            // Only user-defined, array, pointer and reference types have components. Every other
            // type class adds nothing.
            switch (type.Class)
            {

                case TypeClass.UserDefined:
                    IUserdefType userdef = type as IUserdefType;
                    if (userdef != null)
                    {
                        IPreCompileContext pccFound = null;
                        ISignature sign = _iasScope.FindSignature(pcc, userdef, out pccFound);
                        // The minus one undoes the increment above, because
                        // AddComponentsOfSignature counts its own level. A user-defined type
                        // therefore adds one level, not two.
                        AddComponentsOfSignature(sign, pccFound, stQualifier, signTopLevel, icon, hsRecursionCheck, nDepth - 1);
                    }
                    break;

                case TypeClass.Array:
                    IArrayType arrayType = type as IArrayType;
                    // Arrays are expanded only when their element type is structured. The element
                    // is addressed by appending "[]", for example "axes" becomes "axes[]", and its
                    // members then become "axes[].pos".
                    if (arrayType != null &&
                        Common.IsStructured(arrayType.Base))
                    {
                        bool bAllowed = IsAllowedType(pcc, arrayType.Base, Selector);
                        if (Selector.GetFlag(SelectorFlags.InstanceCalls))
                        {
                            bool bHasSubSignatures = false;
                            // In instance-call mode, a non-callable element type ends the
                            // expansion entirely. An element that is itself an array or pointer,
                            // or that has sub-signatures, still recurses but gets no access item.
                            if (!IsCallable(pcc, arrayType.Base, Selector, null, out bHasSubSignatures))
                            {
                                return;
                            }

                            if (arrayType.Base.Class == TypeClass.Array ||
                                arrayType.Base.Class == TypeClass.Pointer ||
                                bHasSubSignatures ||
                                Selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                            {
                                bAllowed = false;
                            }
                        }
                        string stQual = stQualifier + "[]";
                        if (bAllowed)
                        {
                            AccessInputAssistantItem item = new AccessInputAssistantItem(_iapccTopLevel, arrayType.Base, stQual, stQual, true, false, signTopLevel, icon, Selector, _iasScope);
                            AddResult(item);
                        }
                        AddComponents(pcc, arrayType.Base, stQual, signTopLevel, icon, hsRecursionCheck, nDepth);
                    }
                    break;

                case TypeClass.Pointer:
                    IPointerType ptrType = type as IPointerType;
                    if (ptrType != null)
                    {
                        // Only structured target types are expanded. The dereference is appended
                        // as "^", so "pMotor" gives "pMotor^" and then "pMotor^.speed".
                        bool bAllowed = IsAllowedType(pcc, ptrType.Base, Selector);
                        if (Common.IsStructured(ptrType.Base))
                        {
                            if (Selector.GetFlag(SelectorFlags.InstanceCalls))
                            {
                                bool bHasSubSignatures = false;
                                if (!IsCallable(pcc, ptrType.Base, Selector, null, out bHasSubSignatures))
                                {
                                    return;
                                }

                                if (ptrType.Base.Class == TypeClass.Array ||
                                    ptrType.Base.Class == TypeClass.Pointer ||
                                    bHasSubSignatures ||
                                    Selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                                {
                                    bAllowed = false;
                                }
                            }
                            string stQual = stQualifier + "^";
                            if (bAllowed)
                            {
                                AccessInputAssistantItem item = new AccessInputAssistantItem(_iapccTopLevel, ptrType.Base, stQual, stQual, true, false, signTopLevel, icon, Selector, _iasScope);
                                AddResult(item);
                            }
                            AddComponents(pcc, ptrType.Base, stQual, signTopLevel, icon, hsRecursionCheck, nDepth);
                        }
                    }
                    break;

                case TypeClass.Reference:
                    IReferenceType refType = type as IReferenceType;
                    if (refType != null)
                    {

                        // References use the same "^" qualifier and the same rules as pointers, so
                        // a reference and a pointer to one type produce identical entries.
                        bool bAllowed = IsAllowedType(pcc, refType.Base, Selector);
                        if (Common.IsStructured(refType.Base))
                        {
                            if (Selector.GetFlag(SelectorFlags.InstanceCalls))
                            {
                                bool bHasSubSignatures = false;
                                if (!IsCallable(pcc, refType.Base, Selector, null, out bHasSubSignatures))
                                {
                                    return;
                                }

                                if (refType.Base.Class == TypeClass.Array ||
                                    refType.Base.Class == TypeClass.Pointer ||
                                    bHasSubSignatures ||
                                    Selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                                {
                                    bAllowed = false;
                                }
                            }
                            string stQual = stQualifier + "^";
                            if (bAllowed)
                            {
                                AccessInputAssistantItem item = new AccessInputAssistantItem(_iapccTopLevel, refType.Base, stQual, stQual, true, false, signTopLevel, icon, Selector, _iasScope);
                                AddResult(item);
                            }
                            AddComponents(pcc, refType.Base, stQual, signTopLevel, icon, hsRecursionCheck, nDepth);
                        }
                    }
                    break;
            }
        }

        #endregion

    }
}
