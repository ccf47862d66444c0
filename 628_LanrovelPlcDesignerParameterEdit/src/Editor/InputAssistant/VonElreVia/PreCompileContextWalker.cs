/*
 * Collects input-assistant items for a derived provider by walking every relevant precompile
 * context of the scope, then each context's signatures and, where allowed, their sub-signatures,
 * and asking the derived Accept overloads at each level whether to go on. The constructor ties the
 * walker to its selector and resolves the signature of the selector's object, which the walk later
 * uses to decide what is top level and when a rejected signature is still followed. Walk must run
 * before AddAlias, because alias sub-signature items are built with the top-level context stored
 * during the walk. IsAllowedType and IsCallable classify types against the selector's type classes
 * and flags. AddAlias and FillVariableComponents use them to add child items for struct members,
 * array elements, pointer targets and reference targets, and two static helpers resolve a project
 * handle from a library id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;


namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    // Item providers will derive from this class and will implement the abstract methods
    public abstract class PreCompileContextWalker
    {
        // Provider classes will be passed a selector which defines how the provider, and the walker,
        // should behave
        private ISelector _selector;

        // Each provider will create a number of InputAssistantItems and place them in the
        // appropriate location within its RootElement
        protected ISignature _signCurrent;

        // The walker has access to the IAS scope
        protected InputAssistantScope _iasScope;

        // The precompile context at the top level
        protected IAPreCompileContext _iapccTopLevel = null;

        // Provides access to the selector
        protected ISelector Selector
        {
            get { return _selector; }
        }

        // abstract methods implemented by derived classes
        // Accept is called for every pcc at the top level
        protected abstract bool Accept(IAPreCompileContext iapcc);

        // Accept is called for every signature encountered.
        // If Accept returns true, IAItems will be created for intellisense or
        // auto-in propositions.
        protected abstract bool Accept(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier);

        // constructor method
        public PreCompileContextWalker(ISelector selector, InputAssistantScope iasScope)
        {
            // Stores the selector and registers this walker on it before anything else. The
            // reference case of FillVariableComponents calls back through Selector.Walker, so that
            // link must be in place before any item is filled.
            _selector = selector;
            _selector.Walker = this;
            _iasScope = iasScope;
            // If the object guid equals Guid.Empty, _signCurrent stays null. The per-signature
            // Walk then returns whenever Accept rejects a signature other than the selector's
            // object, and null is passed to IsTopLevel.
            if (_selector.objectGuid != Guid.Empty)
            {
                _signCurrent = iasScope.GetSignature(_selector.objectGuid);
            }
        }

        // Called in case one shall only determine if there are items to be created. In this 
        // case the providers are called for all precompile context until an item is found.
        public virtual bool HasItems()
        {
            // The base version always reports items, so with SelectorFlags.TestIfEmpty set, an
            // unmodified walker stops before walking anything. Derived providers override this to
            // report whether items have been produced so far, which lets each loop stop at the
            // first item found.
            return true;
        }

        // a function generic to all providers
        public void Walk()
        {
            // Contexts are visited in the order the scope's dictionary yields them, and each one
            // overwrites _iapccTopLevel inside the private Walk.
            foreach (IAPreCompileContext iapcc in _iasScope.RelevantPreCompileContexts.Values)
            {
                // Any exception thrown while walking one context is caught and dropped, so the
                // remaining contexts are still walked.
                try
                {
                    // if SelectorFlags.TestIfEmpty, then test if this walker has any items
                    if (Selector.GetFlag(SelectorFlags.TestIfEmpty) == true)
                    {
                        // call derived class method if there are items
                        if (HasItems() == true)
                        {
                            // Returns from the whole walk rather than skipping this context,
                            // because once one item exists the emptiness test is answered.
                            return;
                        }
                    }
                    Walk(iapcc);
                }
                catch
                {

                }
            }
        }

        // another function generic to all providers
        private void Walk(IAPreCompileContext iapcc)
        {
            // Set before Accept so that derived Accept overloads and AddAlias, which builds
            // signature items against the top-level context, see the context currently being
            // walked, even if that context is then rejected.
            _iapccTopLevel = iapcc;
            // call derived class Accept for top level
            if (Accept(iapcc) == false)
            {
                // A false result from the top-level Accept skips every signature of this context.
                return;
            }
            // Looked up once per context. It becomes the first part of qualified names only when
            // structuring names are requested below.
            string stAppName = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetApplicationNameByGuid(iapcc.PCC.ApplicationGuid);


            foreach (ISignature sign in iapcc.PCC.AllSignatures)
            {
                // Each signature is handled in its own try block, so a failure in one signature
                // does not stop the others of this context.
                try
                {
                    // if SelectorFlags.TestIfEmpty, then test if this walker has any items
                    if (Selector.GetFlag(SelectorFlags.TestIfEmpty) == true)
                    {
                        // call derived class method if there are items
                        if (HasItems() == true)
                        {
                            // Leaves only this context's signature loop. The loop in Walk() then
                            // checks the flag again at its next iteration and returns.
                            break;
                        }
                    }

                    // A signature without a node in the scope is walked only when it carries the
                    // generated_intellisense_item attribute. It is then walked with an empty
                    // qualifier, whatever the structuring-name flags say.
                    if (_iasScope.GetSVNode(sign, null) == null)
                    {
                        // only process generated dynamic signatures
                        if (sign.HasAttribute("generated_intellisense_item"))
                        {
                            Walk(iapcc, sign, null, string.Empty);
                        }
                    }
                    else
                    {
                        // The qualifier starts empty. It becomes the application name only when
                        // the selector or its category asks for structuring names and the name is
                        // neither null nor empty. For example, an application named App makes a
                        // non-top-level signature GVL qualify its children as App.GVL.
                        string stQualifier = String.Empty;

                        // The first qualifier is the application name
                        // If the flag decides it, we start here in the right way
                        if (Selector.GetFlag(SelectorFlags.UseStructuringNames) == true ||
                            Selector.Category.GetFlag(CategoryFlags.UseStructuringNames) == true)
                        {
                            if (string.IsNullOrEmpty(stAppName) == false)
                            {
                                stQualifier = stAppName;
                            }
                        }
                        // signParent is null here, which is what lets case 2 below walk this
                        // signature's children.
                        Walk(iapcc, sign, null, stQualifier);
                    }
                }
                catch
                {

                }
            }
        }

        // the walk method called by Walk above
        public void Walk(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier)
        {
            // call derived classes Accept only if attributes say so
            if (Accept(iapcc, signature, signParent, stQualifier) == false &&
                signature.ObjectGuid != Selector.objectGuid)
            {
                // Reached when Accept rejected the signature and the signature is not the
                // selector's own object. The walk still goes on when this signature is the parent
                // of the currently edited one. In every other case, including when no current
                // signature was resolved, the signature and its children are dropped.
                if (_signCurrent == null)
                {
                    return;
                }
                if (_signCurrent.ParentObjectGuid != signature.ObjectGuid)
                {
                    return;
                }
            }

            // Case 1: the currently edited signature is walked as top level
            bool bIsTopLevel = false;
            // bIsTopLevel also suppresses the qualifier for the children and, in the child filter
            // below, enables skipping of derived external or library-managed members. bDoWalk
            // decides whether the children are visited at all.
            bool bDoWalk = false;
            // Case 1 applies when the category shows both global variable list constants and
            // variables. Then only the currently edited signature opens its children, and every
            // other signature gets no child walk.
            if (Selector.Category.GetFlag(CategoryFlags.DisplayGlobalVariableListConstants) == true &&
                Selector.Category.GetFlag(CategoryFlags.DisplayVariables) == true)
            {
                if (signature == _signCurrent)
                {
                    bDoWalk = true;
                    bIsTopLevel = true;
                    // now take the param type
                    if (signParent != null)
                    {
                        // The current signature is replaced by its parent, so the children walked
                        // are those of the parent, marked as top level. signParent becomes null
                        // because the parent is now the walked signature.
                        signature = signParent;
                        signParent = null;
                    }
                }
            }
            else
            {
                // case 2: Normal operation
                //
                // get if this signature is top level
                bIsTopLevel = _iasScope.IsTopLevel(iapcc.PCC, signature, _signCurrent, true);

                // the children of this signature must be walked if ...
                // ... it is the top level variable call
                // ... or if it is not, it is not a sub signature
                // ... or if the walker shall be used for display of the sub signatures of the top level signature
                // ... and then only if we are not in change action, so no parent node is given
                bDoWalk = signParent == null && (bIsTopLevel || Selector.GetFlag(SelectorFlags.TopLevelSignaturesOnly) == false);
            }

            // In case 2, bDoWalk requires signParent to be null, and the recursive call below
            // always passes the walked signature as parent. So children are visited for at most
            // one level below a signature started from the context loop; deeper sub-signatures
            // only reach Accept.
            if (bDoWalk == true)
            {
                // get subsignatures
                IEnumerable<ISignature> subSignatures = _iasScope.GetAllSubSignatures(signature, iapcc.PCC);
                // GetAllSubSignatures may return null or an empty sequence, and both leave the
                // signature with no children walked.
                if (subSignatures != null)
                {
                    if (subSignatures.Any())
                    {
                        // Qualifier for the children: empty for a top-level signature; otherwise
                        // the signature's OrgName, prefixed by the incoming qualifier and a dot
                        // when that qualifier is not empty. For example, qualifier App and
                        // signature GVL give App.GVL, while an empty qualifier gives just GVL.
                        string stSignQualifier = string.Empty;
                        if (bIsTopLevel == false)
                        {
                            if (stQualifier.Length == 0)
                            {
                                stSignQualifier = signature.OrgName;
                            }
                            else
                            {
                                stSignQualifier = stQualifier + "." + signature.OrgName;
                            }
                        }
                        foreach (ISignature subSignature in subSignatures)
                        {
                            // Each child is handled in its own try block, so one failing child
                            // does not stop its siblings.
                            try
                            {
                                // if SelectorFlags.TestIfEmpty, then test if this walker has any items
                                if (Selector.GetFlag(SelectorFlags.TestIfEmpty) == true)
                                {
                                    // call derived class method if there are items
                                    if (HasItems() == true)
                                    {
                                        // Returns from this signature's child loop; callers
                                        // further up check the flag again at their next iteration.
                                        return;
                                    }
                                }

                                // A child is skipped only when all three conditions hold: the
                                // walked signature is top level, the child is an external
                                // definition or library managed, and Common.IsDerived reports it
                                // as derived. Otherwise the child is walked with this signature as
                                // its parent.
                                if (!bIsTopLevel || (!subSignature.GetFlag(SignatureFlag.EXTERN_DEFINITION) && !subSignature.GetFlag(SignatureFlag.LIBRARY_MANAGED)) || !Common.IsDerived(iapcc.PCC, subSignature, signature))
                                {
                                    Walk(iapcc, subSignature, signature, stSignQualifier);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        // If the top type of variableParam is among the allowed types, return true.
        public bool IsAllowedType(IPreCompileContext pcc, IType type, ISelector selector)
        {
            // Checks the type against the type classes of the selector passed in, not this
            // walker's Selector. A null type or a null class list means every type is allowed, and
            // the method returns true.
            TypeClass[] tcTypes = selector.typeClasses;
            // Do nothing if no classes are specified
            if (type != null && tcTypes != null)
            {
                TypeClass tcType = type.Class;
                {
                    // An array matches either because its own class is listed or, failing that,
                    // through its element type. An array whose Base is null falls through to the
                    // class loop below, where it can no longer match, so the result is false.
                    if (tcType == TypeClass.TypeArray)
                    {
                        IType typeBase = ((IArrayType)type).Base;
                        foreach (TypeClass tc in tcTypes)
                        {
                            if (tc == tcType)
                            {
                                return true;
                            }
                        }
                        // if not found: check if Base type is allowed
                        if (typeBase != null)
                        {
                            return IsAllowedType(pcc, typeBase, selector);
                        }
                    }
                    // Pointer and reference types are judged only by their target type. Their own
                    // class is checked in the loop below only when Base is null.
                    if (tcType == TypeClass.TypePointer)
                    {
                        IType typeBase = ((IPointerType)type).Base;
                        if (typeBase != null)
                        {
                            // recursion
                            return IsAllowedType(pcc, typeBase, selector);
                        }
                    }
                    if (tcType == TypeClass.TypeReference)
                    {
                        IType typeBase = ((IReferenceType)type).Base;
                        if (typeBase != null)
                        {
                            // recursion
                            return IsAllowedType(pcc, typeBase, selector);
                        }
                    }
                    // A user-defined type whose signature is a type definition with exactly one
                    // variable is judged by that variable's type. That type is looked up in the
                    // context where the signature was found. Any other user-defined type goes on
                    // to the class loop.
                    if (tcType == TypeClass.TypeUserdef)
                    {
                        IPreCompileContext iapcc = null;
                        ISignature signature = _iasScope.FindSignature(pcc, type, out iapcc);
                        // a structure is signature TYPE and has no IOType: first element decides
                        if (signature != null && iapcc != null)
                        {
                            if (signature.GetFlag(SignatureFlag.TYPE_DEFINITION))
                            {
                                IVariable[] aVariables = signature.All;
                                if (aVariables != null)
                                {
                                    if (aVariables.Length == 1)
                                    {
                                        if (aVariables[0].Type != null)
                                        {
                                            // recursion
                                            return IsAllowedType(iapcc, aVariables[0].Type, selector);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Entries are scanned in order, and a direct class match returns true at once.
                    // For a user-defined type, a POUInstance entry ends the scan: it returns true
                    // only when the found signature carries the interface method flag and false
                    // otherwise, so entries after it are not examined.
                    foreach (TypeClass tc in tcTypes)
                    {
                        if (tc == tcType)
                        {
                            return true;
                        }
                        // special for program type
                        if (tc == TypeClass.POUInstance && tcType == TypeClass.TypeUserdef)
                        {
                            IPreCompileContext iapcc = null;
                            ISignature signature = _iasScope.FindSignature(pcc, type, out iapcc);
                            if (signature != null && signature.GetFlag(SignatureFlag.INTERFACE_METHOD) == true)
                            {
                                return true;
                            }
                            // Reached when the scan meets POUInstance for a user-defined type
                            // whose signature is missing or is not flagged as an interface method.
                            return false;
                        }
                    }
                }
                // No listed class matched, so the type is rejected.
                return false;
            }
            // If no type, everything allowed
            return true;
        }

        // Check if the given type is callable.
        // If not callable, the selector could allow callable sub signatures
        public bool IsCallable(IPreCompileContext pcc, IType type, ISelector selector, HashSet<ISignature> hsRecursionCheck, out bool bInterface)
        {
            // bInterface is reset first and is set only for method-call signatures. It can stay
            // true even when the method returns false because SubSignaturesOnly found no
            // sub-signatures. A null context or null type yields false.
            bInterface = false;
            if (pcc != null && type != null)
            {
                // Arrays of callable types are callable!
                if (type.Class == TypeClass.TypeArray)
                {
                    // Arrays, pointers and references delegate to their element or target type and
                    // pass the recursion set and bInterface through unchanged.
                    IArrayType arrayType = type as IArrayType;
                    return IsCallable(pcc, arrayType.Base, selector, hsRecursionCheck, out bInterface);
                }
                // Pointers of callable types are callable!
                if (type.Class == TypeClass.TypePointer)
                {
                    IPointerType ptrType = type as IPointerType;
                    return IsCallable(pcc, ptrType.Base, selector, hsRecursionCheck, out bInterface);
                }
                // References of callable types are callable!
                if (type.Class == TypeClass.TypeReference)
                {
                    IReferenceType refType = type as IReferenceType;
                    return IsCallable(pcc, refType.Base, selector, hsRecursionCheck, out bInterface);
                }
                // Only pou's are checked at the moment, may be sfc step
                IPreCompileContext iapcc = null;
                ISignature signature = _iasScope.FindSignature(pcc, type, out iapcc);
                // A type for which the scope finds no signature is not callable.
                if (signature == null)
                {
                    return false;
                }
                // A struct is callable if any of its members is callable. The recursion set holds
                // every struct already entered during this check, so a struct that contains
                // itself, directly or through other structs, yields false on its second visit
                // instead of recursing without end.
                if (signature.POUType == Operator.OP_STRUCT)
                {
                    // watch for recursion!
                    if (hsRecursionCheck == null)
                    {
                        hsRecursionCheck = new HashSet<ISignature>();
                    }
                    if (hsRecursionCheck.Contains(signature))
                    {
                        return false;
                    }
                    // The set is never cleared during one check and is shared by all members, so a
                    // struct reached a second time through sibling members also counts as not
                    // callable on that visit.
                    hsRecursionCheck.Add(signature);
                    // struct with at least one callable variable is callable
                    foreach (IVariable var in signature.All)
                    {
                        bool bInterfaceMethod = false;
                        // The members' bInterface results are discarded, so a struct always
                        // reports bInterface as false.
                        if (IsCallable(pcc, var.Type, selector, hsRecursionCheck, out bInterfaceMethod) == true)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                // A signature flagged as an interface method is reported as not callable before
                // its POU type is looked at.
                if (signature.GetFlag(SignatureFlag.INTERFACE_METHOD))
                {
                    return false;
                }
                // Only function calls and method calls can be callable; any other POU type returns
                // false below. With SubSignaturesOnly set, they are callable only when the scope
                // finds sub-signatures accepted by the selector's sub-signature callback.
                if (signature.POUType == Operator.OP_FUNCTIONCALL || signature.POUType == Operator.OP_METHODCALL)
                {
                    if (signature.POUType == Operator.OP_METHODCALL)
                    {
                        // Method calls set bInterface, which AddAlias and FillVariableComponents
                        // use to clear the allowed-type flag of the item they build.
                        bInterface = true;
                    }
                    // into structured arrangement it must have callable sub signatures
                    if (selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                    {
                        if (_iasScope.HasSubSignatures(pcc, signature, selector.subSignatureCallback) == true)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns the handle of the project whose id equals the library id, ignoring case. A null
        /// or empty id, or an id with no matching project, falls back to the primary project's
        /// handle. -1 is returned only when there is no primary project either.
        /// </summary>
        public static int GetProjectHandle(string stLibraryId)
        {
            // get the project handle for a given library id
            if (stLibraryId != null && (stLibraryId.Equals(string.Empty) == false))
            {
                // Project lookup works per library id
                int iHandle = GetProjectByLibraryId(stLibraryId);
                if (iHandle < 0)
                {
                    // Nothing found, the primary project will be provided
                    if (APEnvironment.Engine.Projects.PrimaryProject == null)
                    {
                        return -1;
                    }
                    return APEnvironment.Engine.Projects.PrimaryProject.Handle;
                }
                return iHandle;
            }
            // Library id not known
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return -1;
            }
            return APEnvironment.Engine.Projects.PrimaryProject.Handle;
        }

        /// <summary>
        /// Scans the engine's projects in order, comparing ids with ordinal case-insensitive
        /// comparison, so MyLib and MYLIB match. The first match wins, and -1 means no project has
        /// that id.
        /// </summary>
        public static int GetProjectByLibraryId(string stLibraryId)
        {
            foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
            {
                if (string.Compare(proj.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return proj.Handle;
                }
            }
            return -1;
        }

        /// <summary>
        /// Adds child items to item for a variable flagged as an alias, according to its type: an
        /// element item for arrays of structured types, member and sub-signature items for
        /// user-defined types, and a target item for pointers to structured types. Other type
        /// classes and non-alias variables add nothing. nDepth counts nested alias hops from
        /// FillVariableComponents, which starts at 0, and the method stops above 5, so at most six
        /// levels are expanded.
        /// </summary>
        public void AddAlias(InputAssistantItemBase item, IVariable variableParam,
            IAPreCompileContext iapcc, ISignature signTopLevel, bool bDynamic, ISelector selector, int nDepth)
        {
            if (nDepth > 5)
            {
                // do not enter cycle
                return;
            }
            if (variableParam.GetFlag(VarFlag.ALIAS))
            {
                IType type = variableParam.Type;
                if (type != null)
                {
                    TypeClass tc = type.Class;
                    {
                        // handle array
                        if (tc == TypeClass.TypeArray)
                        {
                            IArrayType typeArray = type as IArrayType;
                            if (typeArray != null && typeArray.Base != null)
                            {
                                if (Common.IsStructured(typeArray.Base))
                                {
                                    // Element names append [] to both names of the parent item;
                                    // for example, x and GVL.x become x[] and GVL.x[].
                                    string stNameArray = item.Name + "[]";
                                    string stQualifiedNameArray = item.QualifiedName + "[]";
                                    // Judged by the element type, because the access item stands
                                    // for an element of the array.
                                    bool bAllowedTypeArray = IsAllowedType(iapcc.PCC, typeArray.Base, selector);

                                    // if selector.InstanceCalls, element must be callable
                                    if (selector.GetFlag(SelectorFlags.InstanceCalls) == true)
                                    {
                                        bool bInterface = false;
                                        // With InstanceCalls, a non-callable element type ends the
                                        // whole method, and no array item is added.
                                        if (IsCallable(iapcc.PCC, typeArray.Base, selector, null, out bInterface) == false)
                                        {
                                            return;
                                        }
                                        // The item is still added, but is not marked as an allowed
                                        // type when the element is itself an array or pointer,
                                        // when IsCallable reported a method call, or when only
                                        // sub-signatures are wanted.
                                        if ((((typeArray.Base.Class == TypeClass.TypeArray) || (typeArray.Base.Class == TypeClass.TypePointer)) | bInterface) || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                                        {
                                            bAllowedTypeArray = false;
                                        }
                                    }
                                    // The element item reuses the parent item's icon and the
                                    // walker's scope; the element's own children are not filled by
                                    // this method.
                                    AccessInputAssistantItem iaiArray = new AccessInputAssistantItem(iapcc, typeArray.Base,
                                        stNameArray, stQualifiedNameArray, bAllowedTypeArray /**/, true, signTopLevel,
                                        item.Icon, selector, _iasScope);
                                    item.AddItem(iaiArray);
                                }
                            }
                        }
                        // handle struct
                        if (tc == TypeClass.TypeUserdef)
                        {
                            IUserdefType typeDef = type as IUserdefType;

                            IPreCompileContext iapccForVariable = null;
                            // The struct's signature may belong to another precompile context,
                            // which is returned in iapccForVariable and used for the member
                            // lookups below.
                            ISignature signStruct = _iasScope.FindSignature(iapcc.PCC, typeDef,
                                out iapccForVariable);
                            if (signStruct != null)
                            {
                                // when instance, then the variables have to be callable too

                                #region CALLABLE SUBSIGNATURES
                                if (selector.GetFlag(SelectorFlags.InstanceCalls) == true)
                                {
                                    // Sub-signatures of the struct become signature items only for
                                    // instance calls, after filtering by the selector's
                                    // sub-signature callback.
                                    IEnumerable<ISignature> subSigns = _iasScope.GetAllSubSignatures(signStruct, iapccForVariable);
                                    if (subSigns != null)
                                    {
                                        if (subSigns.Any())
                                        {
                                            // Keyed by the stripped name, so that a pair of
                                            // property accessors produces a single item.
                                            LDictionary<string, ISignature> dicsignGettersOrNormal = new LDictionary<string, ISignature>();
                                            foreach (ISignature subSign in subSigns)
                                            {
                                                if (selector.subSignatureCallback != null)
                                                {
                                                    if (selector.subSignatureCallback.Invoke(iapccForVariable, signStruct, subSign) == false)
                                                    {
                                                        continue;
                                                    }
                                                }

                                                // For properties, every occurrence of __get and
                                                // __set is removed from the name. So Speed__get and
                                                // Speed__set both map to Speed, and only the first
                                                // one found is kept.
                                                string stName = string.Empty;
                                                if (subSign.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) == true)
                                                {
                                                    stName = subSign.OrgName.Replace("__get", "");
                                                    stName = stName.Replace("__set", "");
                                                }
                                                else
                                                {
                                                    stName = subSign.OrgName;
                                                }

                                                if (dicsignGettersOrNormal.ContainsKey(stName) == false)
                                                {
                                                    dicsignGettersOrNormal[stName] = subSign;
                                                    string stQualifiedName = item.QualifiedName + "." + stName;
                                                    // Built with _iapccTopLevel, the context stored by
                                                    // the private Walk, so this needs a walk to have set
                                                    // it. The qualified name is the item's qualified
                                                    // name, a dot, and the stripped name.
                                                    SignatureInputAssistantItem iai = new SignatureInputAssistantItem(
                                                                    _iasScope,
                                                                    _iapccTopLevel,
                                                                    subSign,
                                                                    signTopLevel,
                                                                    stName,
                                                                    stQualifiedName,
                                                                    true);
                                                    item.AddItem(iai);
                                                }
                                            }
                                        }
                                    }
                                }
                                #endregion

                                #region VARIABLES
                                // Members are fetched for the application of the struct's own
                                // context.
                                IVariable2[] variables = _iasScope.GetAllVariables(signStruct, iapccForVariable.ApplicationGuid);
                                if (variables != null)
                                {
                                    // if variable origins and shown via alias is no longer collected, walk problems in origins of external variables (GVL's) occur again #34119
                                    bool bCollectOrigin = Common.IsIOConfigGVL(signStruct);
                                    // Members without a type are skipped, and the selector's
                                    // variable callback may drop any member before an item is
                                    // made.
                                    foreach (IVariable varStructElement in variables)
                                    {
                                        IType typeElement = varStructElement.Type;
                                        if (typeElement == null)
                                        {
                                            continue;
                                        }
                                        // continue: the name of the element is ok.
                                        if (selector.variableCallback != null)
                                        {
                                            if (selector.variableCallback.Invoke(iapccForVariable, signStruct, varStructElement, signTopLevel) == false)
                                            {
                                                // Do not include this variable
                                                continue;
                                            }
                                        }
                                        if (varStructElement.GetFlag(VarFlag.ALIAS))
                                        {
                                            // recursion deals properly with qualified names
                                            AddAlias(item, varStructElement, iapcc, signTopLevel, bDynamic, selector, ++nDepth);
                                            // An alias member hands the expansion to a nested
                                            // AddAlias one level deeper and then returns, so
                                            // members after it in this struct get no items here.
                                            // The nested call adds to the same parent item, which
                                            // keeps qualified names rooted at that item.
                                            return;
                                        }

                                        // Member items are named by OrgName and qualified by the
                                        // parent item's qualified name and a dot; for example,
                                        // GVL.s and member a give GVL.s.a.
                                        string stVariableQualifiedName = item.QualifiedName + "." + varStructElement.OrgName;
                                        string stVariableName = varStructElement.OrgName;

                                        bool bStructuredElement = Common.IsStructured(varStructElement.Type);
                                        bool bAllowedTypeElement = IsAllowedType(iapccForVariable, varStructElement.Type, selector);

                                        // if selector.InstanceCalls, element must be callable
                                        if (selector.GetFlag(SelectorFlags.InstanceCalls) == true)
                                        {
                                            // With InstanceCalls, only structured and callable
                                            // members are offered. The allowed flag is cleared for
                                            // arrays, pointers, method calls or SubSignaturesOnly,
                                            // as for array elements above.
                                            if (bStructuredElement == false)
                                            {
                                                continue;
                                            }
                                            bool bInterface = false;
                                            if (IsCallable(iapccForVariable, typeElement, selector, null, out bInterface) == false)
                                            {
                                                continue;
                                            }
                                            if ((((typeElement.Class == TypeClass.TypeArray) || (typeElement.Class == TypeClass.TypePointer)) | bInterface) || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                                            {
                                                bAllowedTypeElement = false;
                                            }
                                        }

                                        // Here the dynamic flag is passed unchanged rather than
                                        // combined with whether the member is structured, and the
                                        // item gets the outer context iapcc rather than the
                                        // struct's context.
                                        VariableInputAssistantItem viaiArray = new VariableInputAssistantItem(iapcc, varStructElement,
                                            stVariableName, stVariableQualifiedName, bAllowedTypeElement /**/, signTopLevel, selector, bDynamic);


                                        // add items found to root
                                        if (bCollectOrigin)
                                        {
                                            // Applies only to IO configuration global variable
                                            // lists, as decided by bCollectOrigin; the origin is
                                            // looked up from the member's source position in the
                                            // struct's own context.
                                            viaiArray.Origin = Common.FindOriginBySourcePosition(iapccForVariable, varStructElement);
                                        }
                                        item.AddItem(viaiArray);
                                    }
                                }
                                #endregion

                            }
                        }
                        // handle pointer
                        if (tc == TypeClass.TypePointer)
                        {
                            // A pointer with a null target, or with an unstructured target, adds
                            // nothing.
                            IPointerType typePointer = type as IPointerType;
                            if (typePointer != null && typePointer.Base != null)
                            {
                                if (Common.IsStructured(typePointer.Base))
                                {
                                    // Pointer targets are named by appending ^; for example, p and
                                    // GVL.p become p^ and GVL.p^.
                                    string stNamePointer = item.Name + "^";
                                    string stQualifiedNamePointer = item.QualifiedName + "^";
                                    bool bAllowedTypePointer = IsAllowedType(iapcc.PCC, typePointer.Base, selector);

                                    #region CALLABLE SUBSIGNATURES
                                    // if selector.InstanceCalls, element must be callable
                                    if (selector.GetFlag(SelectorFlags.InstanceCalls) == true)
                                    {
                                        bool bInterface = false;
                                        // A non-callable target ends the method without adding the
                                        // pointer item.
                                        if (IsCallable(iapcc.PCC, typePointer.Base, selector, null, out bInterface) == false)
                                        {
                                            return;
                                        }
                                        if ((((typePointer.Base.Class == TypeClass.TypeArray) || (typePointer.Base.Class == TypeClass.TypePointer)) | bInterface) || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                                        {
                                            bAllowedTypePointer = false;
                                        }
                                    }
                                    #endregion

                                    #region VARIABLES
                                    // Built like the array element item, but with the pointer's
                                    // target type.
                                    AccessInputAssistantItem iaiPointer = new AccessInputAssistantItem(iapcc, typePointer.Base,
                                        stNamePointer, stQualifiedNamePointer, bAllowedTypePointer /**/, true, signTopLevel,
                                        item.Icon, selector, _iasScope);
                                    item.AddItem(iaiPointer);
                                    #endregion

                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Adds the children of one variable's type below item. A user-defined type gets member
        /// items and, for instance calls, sub-signature items. Arrays and pointers of structured
        /// types get one element or target item, and a reference gets the children of the
        /// referenced type directly. type must not be null, since its class is read at once; any
        /// other type class adds nothing.
        /// </summary>
        public void FillVariableComponents(InputAssistantItemBase item, IType type, IAPreCompileContext iapcc, bool bDynamic, ISignature signTopLevel, ISelector selector)
        {
            TypeClass tc = type.Class;
            switch (tc)
            {
                case TypeClass.TypeUserdef:
                    IUserdefType typeDef = type as IUserdefType;
                    if (typeDef == null)
                    {
                        break;
                    }

                    // Struct
                    IPreCompileContext iapccForSignatureUserDef = null;
                    // The signature may live in another context, whose IAPreCompileContext is
                    // required. A missing signature, an interface method or a missing context ends
                    // the case with no items.
                    ISignature signUserDef = _iasScope.FindSignature(
                        iapcc.PCC,
                        typeDef,
                        out iapccForSignatureUserDef);
                    if (signUserDef == null)
                    {
                        break;
                    }
                    if (signUserDef.GetFlag(SignatureFlag.INTERFACE_METHOD))
                    {
                        break;
                    }
                    IAPreCompileContext iapccSignUserDef = _iasScope.FindIAPCC(iapccForSignatureUserDef);

                    if (iapccSignUserDef == null)
                    {
                        break;
                    }
                    // Sub-signatures are gathered with respect to the application of the context
                    // being filled.
                    IEnumerable<ISignature> subSigns = _iasScope.GetAllSubSignatures(signUserDef, iapccForSignatureUserDef, iapcc.PCC.ApplicationGuid);


                    // The name map is built even without InstanceCalls, because the member loop
                    // below keeps a property variable only when a sub-signature with the same
                    // stripped name passed the filters.
                    LDictionary<string, ISignature> dicsignGettersOrNormal = new LDictionary<string, ISignature>();

                    if (subSigns != null)
                    {
                        if (subSigns.Any())
                        {
                            foreach (ISignature subSign in subSigns)
                            {
                                if (selector.subSignatureCallback != null)
                                {
                                    if (selector.subSignatureCallback.Invoke(iapccForSignatureUserDef, signUserDef, subSign) == false)
                                    {
                                        continue;
                                    }
                                }
                                // Has to be filtered September 2008 #17454
                                if (subSign.GetFlag(SignatureFlag.EXTERN_DEFINITION) && string.IsNullOrEmpty(subSign.LibraryPath) == false)
                                {
                                    // External definitions that carry a library path are left out,
                                    // as are library-managed signatures and program calls.
                                    continue;
                                }
                                // Handling of library methods september 2008
                                if (subSign.GetFlag(SignatureFlag.LIBRARY_MANAGED) || subSign.GetFlag(SignatureFlag.PROGRAM_CALL))
                                {
                                    continue;
                                }
                                // Property accessor names lose every __get and __set occurrence,
                                // and the first sub-signature per name wins, so a getter and
                                // setter yield a single entry.
                                string stSubName = string.Empty;
                                if (subSign.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) == true)
                                {
                                    stSubName = subSign.OrgName.Replace("__get", "");
                                    stSubName = stSubName.Replace("__set", "");
                                }
                                else
                                {
                                    stSubName = subSign.OrgName;
                                }

                                if (dicsignGettersOrNormal.ContainsKey(stSubName) == false)
                                {
                                    dicsignGettersOrNormal[stSubName] = subSign;
                                }

                            }
                            // Only instance calls turn the named sub-signatures into items. Each
                            // is qualified as the item's qualified name, a dot and the key, and is
                            // built against the struct's own context.
                            if (selector.GetFlag(SelectorFlags.InstanceCalls) == true)
                            {
                                foreach (string key in dicsignGettersOrNormal.Keys)
                                {
                                    ISignature subSign = null;
                                    if (dicsignGettersOrNormal.ContainsKey(key))
                                    {
                                        subSign = dicsignGettersOrNormal[key];
                                    }

                                    // Hides properties if accessor shall be hidden
                                    if (VisibilityUtil.IsHiddenSignature(subSign, GUIHidingFlags.ACCESSOR))
                                    {
                                        continue;
                                    }

                                    string stSubQualifiedName = item.QualifiedName + "." + key;
                                    SignatureInputAssistantItem iai = new SignatureInputAssistantItem(
                                        _iasScope,
                                        iapccSignUserDef,
                                        subSign,
                                        signTopLevel,
                                        key,
                                        stSubQualifiedName,
                                        true);
                                    item.AddItem(iai);
                                }
                            }
                        }
                    }

                    #region VARIABLES
                    // Members are read for the application of the context being filled. An empty
                    // array ends the case; null skips only the member loop and then also reaches
                    // the break.
                    IVariable2[] variablesUserDef = _iasScope.GetAllVariables(signUserDef, iapcc.PCC.ApplicationGuid);
                    if (variablesUserDef != null)
                    {
                        if (variablesUserDef.Length == 0)
                        {
                            break;
                        }

                        foreach (IVariable varStruct in variablesUserDef)
                        {
                            IType typeStructElement = varStruct.Type;
                            if (typeStructElement == null)
                            {
                                continue;
                            }
                            // continue: the name of the element is ok.
                            if (selector.variableCallback != null)
                            {
                                if (selector.variableCallback.Invoke(iapccForSignatureUserDef, signUserDef, varStruct, signTopLevel) == false)
                                {
                                    // Do not include this variable

                                    continue;
                                }
                            }
                            if (varStruct.GetFlag(VarFlag.ALIAS))
                            {
                                // An alias member is expanded by AddAlias, starting at depth 0,
                                // into this same item. The loop then ends, so later members get no
                                // items from this call.
                                AddAlias(item, varStruct, iapccSignUserDef, signTopLevel, bDynamic, selector, 0); // => QualifiedName of the struct
                                break;
                            }
                            // this finds the name only
                            if (varStruct.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                            {
                                // A property variable is kept only if a sub-signature with its
                                // name is in the map, which means it passed the callback and
                                // library filters above.
                                if (dicsignGettersOrNormal.ContainsKey(varStruct.OrgName) == false)
                                {
                                    continue;
                                }
                            }

                            // Qualified as the item's qualified name, a dot and OrgName; for
                            // example, GVL.s and member a give GVL.s.a.
                            string stVariableQualifiedName = item.QualifiedName + "." + varStruct.OrgName;
                            string stVariableName = varStruct.OrgName;

                            bool bStructuredElement = Common.IsStructured(varStruct.Type);
                            bool bAllowedTypeElement = IsAllowedType(iapccForSignatureUserDef, varStruct.Type, selector);

                            // if selector.InstanceCalls, element must be callable
                            if (selector.GetFlag(SelectorFlags.InstanceCalls) == true)
                            {
                                // With InstanceCalls, non-structured or non-callable members are
                                // skipped, and the allowed flag is cleared for array or pointer
                                // members, method calls or SubSignaturesOnly.
                                if (bStructuredElement == false)
                                {
                                    continue;
                                }
                                bool bInterface = false;
                                if (IsCallable(iapccForSignatureUserDef, typeStructElement, selector, null, out bInterface) == false)
                                {
                                    continue;
                                }
                                if ((((typeStructElement.Class == TypeClass.TypeArray) || (typeStructElement.Class == TypeClass.TypePointer)) | bInterface) || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                                {
                                    bAllowedTypeElement = false;
                                }
                            }

                            // The member's item is dynamic only when the caller asked for dynamic
                            // items and the member is structured.
                            bool bDynamicDim = bDynamic & bStructuredElement;
                            VariableInputAssistantItem iaiVariable = new VariableInputAssistantItem(
                                iapccSignUserDef,
                                varStruct,
                                stVariableName, 
                                stVariableQualifiedName, 
                                bAllowedTypeElement, 
                                signTopLevel, 
                                selector,
                                bDynamicDim);

                            // add items found to root
                            item.AddItem(iaiVariable);
                        }
                    }
                    #endregion
                    break;
                // Arrays add a single access item for the element, and only when the element type
                // is structured.
                case TypeClass.TypeArray:
                    IArrayType typeArray = type as IArrayType;
                    if (typeArray == null || typeArray.Base == null)
                    {
                        break;
                    }
                    // Fill only structured arrays
                    if (Common.IsStructured(typeArray.Base) == false)
                    {
                        break;
                    }
                    // Fill this array 
                    string stName = item.Name + "[]";
                    string stQualifiedName = item.QualifiedName + "[]";
                    // The allowed flag is computed on the element type. With InstanceCalls, a
                    // non-callable element adds nothing, and the flag is cleared in the same cases
                    // as for struct members.
                    bool bAllowedType = IsAllowedType(iapcc.PCC, typeArray.Base, selector);

                    // if selector.InstanceCalls, element must be callable
                    if (selector.GetFlag(SelectorFlags.InstanceCalls) == true)
                    {
                        bool bInterface = false;
                        if (IsCallable(iapcc.PCC, typeArray.Base, selector, null, out bInterface) == false)
                        {
                            break;
                        }
                        if ((((typeArray.Base.Class == TypeClass.TypeArray) || (typeArray.Base.Class == TypeClass.TypePointer)) | bInterface) || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                        {
                            bAllowedType = false;
                        }
                    }
                    AccessInputAssistantItem iaiArray = new AccessInputAssistantItem(iapcc, typeArray.Base, stName, stQualifiedName,
                        bAllowedType /**/, true, signTopLevel, item.Icon, selector, _iasScope);

                    item.AddItem(iaiArray);
                    break;
                case TypeClass.TypePointer:
                    IPointerType typePointer = type as IPointerType;
                    if (typePointer == null || typePointer.Base == null)
                    {
                        break;
                    }
                    // Fill only structured pointers
                    if (Common.IsStructured(typePointer.Base) == false)
                    {
                        break;
                    }
                    // Fill this Pointer
                    stName = item.Name + "^";
                    // Reuses stName, stQualifiedName and bAllowedType declared in the array case,
                    // since they share one switch scope. The pointer target gets the ^ suffix; for
                    // example, p becomes p^.
                    stQualifiedName = item.QualifiedName + "^";
                    bAllowedType = IsAllowedType(iapcc.PCC, typePointer.Base, selector);
                    // if selector.InstanceCalls, block is not correct
                    if (selector.GetFlag(SelectorFlags.InstanceCalls) == true)
                    {
                        bool bInterface = false;
                        if (IsCallable(iapcc.PCC, typePointer.Base, selector, null, out bInterface) == false)
                        {
                            break;
                        }
                        if ((((typePointer.Base.Class == TypeClass.TypeArray) || (typePointer.Base.Class == TypeClass.TypePointer)) | bInterface) || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                        {
                            bAllowedType = false;
                        }
                    }
                    AccessInputAssistantItem iaiPointer = new AccessInputAssistantItem(iapcc, typePointer.Base, stName, stQualifiedName,
                        bAllowedType /**/, true, signTopLevel, item.Icon, selector, _iasScope);

                    item.AddItem(iaiPointer);
                    break;
                case TypeClass.TypeReference:
                    // A reference adds no item of its own. After the same structured and callable
                    // checks as for pointers, the children of its target type are added directly
                    // under item, with item's names.
                    IReferenceType typeReference = type as IReferenceType;
                    if (typeReference == null || typeReference.Base == null)
                    {
                        break;
                    }
                    // Fill only structured references
                    if (Common.IsStructured(typeReference.Base) == false)
                    {
                        break;
                    }
                    // Fill this reference
                    bAllowedType = IsAllowedType(iapcc.PCC, typeReference.Base, selector);
                    // if selector.InstanceCalls, block is not correct
                    if (selector.GetFlag(SelectorFlags.InstanceCalls) == true)
                    {
                        bool bInterface = false;
                        if (IsCallable(iapcc.PCC, typeReference.Base, selector, null, out bInterface) == false)
                        {
                            break;
                        }
                        if ((((typeReference.Base.Class == TypeClass.TypeArray) || (typeReference.Base.Class == TypeClass.TypePointer)) | bInterface) || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                        {
                            bAllowedType = false;
                        }
                    }
                    // Dispatches through Selector.Walker, which the constructor set to this
                    // walker, and passes the walker's own Selector as the selector.
                    Selector.Walker.FillVariableComponents(item, typeReference.Base, iapcc, bDynamic, signTopLevel, Selector);
                    break;
            }
        }
    }
}
