/*
 * Walks the precompile contexts of an input-assistant scope and offers each context, and then its
 * signatures, to abstract Accept filters that derived classes supply. Accepted signatures are
 * expanded into their sub-signatures, and a dotted qualifier is built as the walk goes deeper. The
 * constructor registers the walker on its selector and resolves the selector's current signature,
 * which then decides what counts as top level. IsAllowedType and IsCallable classify a type
 * against the selector's type classes and flags, looking through arrays, pointers, references and
 * aliases. AddAlias and FillVariableComponents use those checks to add access, signature and
 * variable child items under an input-assistant item. When the selector has TestIfEmpty, every
 * loop stops as soon as HasItems reports true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Derived classes implement both Accept overloads. The first decides whether a whole context
    /// is visited. The second is asked for each signature, together with its parent and the
    /// qualifier built so far.
    /// </summary>
    public abstract class PreCompileContextWalker
    {
        /// <summary>
        /// Assigned once in the constructor. Its Walker property points back at this instance, and
        /// FillVariableComponents dispatches reference types through that property.
        /// </summary>
        private ISelector _selector;
        /// <summary>
        /// Stays null when the selector's objectGuid is Guid.Empty. When set, it lets its parent
        /// signature pass the walk filter and steers the top-level tests.
        /// </summary>
        protected ISignature _signCurrent = null;
        protected InputAssistantScope _iasScope;
        /// <summary>
        /// Overwritten by the private Walk at the start of each context. AddAlias builds signature
        /// items with this field, so they get the context walked most recently rather than the
        /// context passed to AddAlias.
        /// </summary>
        protected IAPreCompileContext _iapccTopLevel;
        protected abstract bool Accept(IAPreCompileContext iapcc);
        protected abstract bool Accept(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier);

        /// <summary>
        /// The selector's Walker is set before anything else. The current signature is looked up by
        /// the selector's project handle and object guid only when that guid is not empty.
        /// </summary>
        public PreCompileContextWalker(ISelector selector, InputAssistantScope iasScope)
        {
            _selector = selector;
            _selector.Walker = this;
            _iasScope = iasScope;
            if(_selector.objectGuid != Guid.Empty)
                _signCurrent = iasScope.GetSignature(_selector.nProjectHandle, _selector.objectGuid);
        }

        protected ISelector Selector
        {
            get { return _selector; }
        }
		
		/// <summary>
		/// With this default, a selector that has TestIfEmpty makes Walk return before any context
		/// is visited. Derived classes override it to report whether they have gathered anything
		/// yet.
		/// </summary>
		public virtual bool HasItems()
		{
			return true;
		}
        
        /// <summary>
        /// Visits every relevant context in the scope. An exception while walking one context is
        /// caught, and the loop goes on with the next context.
        /// </summary>
        public void Walk()
        {
            foreach (IAPreCompileContext iapcc in _iasScope.RelevantPreCompileContexts.Values)
            {
                try
                {
				    // The test runs again before each context, so an emptiness check ends as soon
				    // as a single item exists.
				    if(Selector.GetFlag(SelectorFlags.TestIfEmpty))
					{
						if(HasItems())
						{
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

        /// <summary>
        /// Records the context as top level and then asks the context-level Accept. Only if that
        /// passes are its signatures walked, each one with no parent.
        /// </summary>
        private void Walk(IAPreCompileContext iapcc)
        {

            _iapccTopLevel = iapcc;
            if (this.Accept(iapcc))
            {
                // The application name is looked up once per context. It is used only as the
                // starting qualifier below.
                string stAppName = APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(iapcc.PCC.ApplicationGuid, false);
                
                foreach (ISignature signature in iapcc.PCC.AllSignatures)
                {
                    try
                    {
						if(Selector.GetFlag(SelectorFlags.TestIfEmpty))
						{
							if(HasItems())
							{
								// This break ends only this context's signature loop. The outer
								// Walk then returns at its own TestIfEmpty check.
								break;
							}
						}
                        // A signature without a node here is walked only when it carries the
                        // generated_intellisense_item attribute. It then starts with an empty
                        // qualifier, never the application name, and all other such signatures are
                        // skipped.
                        if (_iasScope.GetSVNode(signature) == null)
                            //else it is a library outside the solution
                        {
                            if (signature.HasAttribute("generated_intellisense_item") == true)
                            {
                                Walk(iapcc, signature, null, string.Empty);
                            }
                            continue;
                        }

                        // The qualifier starts as the application name when UseStructuringNames or
                        // the Applications category flag is set and the name is not empty. For
                        // example, an application "App1" gives "App1", which the nested Walk then
                        // extends.
                        string stQualifier = string.Empty;
                        if (Selector.GetFlag(SelectorFlags.UseStructuringNames) || Selector.Category.GetFlag(CategoryFlags.Applications))
                            if (!string.IsNullOrEmpty(stAppName))
                                stQualifier = stAppName;
                        Walk(iapcc, signature, null, stQualifier);
                    }
                    catch
                    {
                    }
                }
            }
        }

        //Internal use only. Used to recursivley use the AllSignatures of 'signature'
        public void Walk(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier)
        {
            // Besides Accept, a signature passes when its guid equals the selector's objectGuid,
            // or when it is the parent of the current signature. Because && binds tighter than ||,
            // that last test applies only when _signCurrent is not null.
            if (this.Accept(iapcc, signature, signParent, stQualifier) || (signature.ObjectGuid == Selector.objectGuid) || _signCurrent != null && _signCurrent.ParentObjectGuid == signature.ObjectGuid)
            {
                bool bIsTopLevel = false;
                bool bWalk = false;
                // When the category has both HasVariables and HasGVLOnes, only the current
                // signature itself is expanded, and it is treated as top level. If it was reached
                // with a parent, that parent is expanded instead, so the members of the enclosing
                // signature are listed.
                if (Selector.Category.GetFlag(CategoryFlags.HasVariables) && Selector.Category.GetFlag(CategoryFlags.HasGVLOnes))
                {
                    if (signature == _signCurrent)
                    {
                        bWalk = true;
                        bIsTopLevel = true;
                        if (signParent != null)
                        {
                            signature = signParent;
                            signParent = null;
                        }
                    }
                }
                else
                {
                    // Otherwise only signatures that have no parent are expanded, meaning those
                    // coming straight from a context's signature list. When TopLevelSignaturesOnly
                    // is set, they must also be top level. Sub-signatures are still offered to
                    // Accept, but because they have a parent they are not expanded further.
                    bIsTopLevel = _iasScope.IsTopLevel(iapcc.PCC, signature, _signCurrent, true);
                    bWalk = (signParent == null &&
                        (bIsTopLevel || !Selector.GetFlag(SelectorFlags.TopLevelSignaturesOnly)));
                }
                
                if (bWalk)
                {
                    IEnumerable<ISignature> signs = _iasScope.GetAllSubSignatures(signature, iapcc.PCC);
                    if (signs != null && signs.Any())
                    {
                        // A top-level signature resets the qualifier. Any other signature appends
                        // its OrgName. For example, qualifier "App1" with OrgName "Sig1" gives
                        // "App1.Sig1", and an empty qualifier gives "Sig1".
                        if (bIsTopLevel)
                            stQualifier = "";
                        else
                            if (stQualifier.Length == 0)
                                stQualifier = signature.OrgName;
                            else
                                stQualifier = stQualifier + "." + signature.OrgName;

                        foreach (ISignature sub in signs)
                        {
                            try
                            {
							    if(Selector.GetFlag(SelectorFlags.TestIfEmpty))
							    {
									if(HasItems())
									{
								    	return;
									}
							    }
                                //Hide private members of base FB's in derived FB's
                                if(bIsTopLevel && sub.GetFlag(SignatureFlag.Private) && Common.IsDerived(iapcc.PCC, sub, signature))
                                {
                                    continue;
                                }
                                // Each remaining sub-signature goes back through this method, with
                                // the expanded signature as its parent and the extended qualifier.
                                Walk(iapcc, sub, signature, stQualifier);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns true when the type or the selector's typeClasses is null. Wrapper types are
        /// judged by what they wrap. For example, with classes [UserDefined], an array of pointers
        /// to a user-defined type fails at the array and the pointer, but its final base matches,
        /// so the result is true.
        /// </summary>
        public bool IsAllowedType(IPreCompileContext pcc, IType type, ISelector selector)
        {
            TypeClass[] classes = selector.typeClasses;
            if (type == null || classes == null) 
                return true;
	        	
	        TypeClass c = type.Class;

            // An array is allowed outright when Array is in the list. Only if it is not in the
            // list does the element type decide.
            if (c == TypeClass.Array)
	        {
	            //Test ARRAY_OF_BASE (perhaps can be found by FindVariable)
	            IType typeBase = (type as IArrayType).Base;
	            foreach (TypeClass cl in classes)
                    if (cl == c)
                        return true;
	            if (typeBase != null)
	                return IsAllowedType(pcc, typeBase, selector);
            }
	
            // A pointer or reference with a base is judged only by its base. Only when the base is
            // null does the pointer's or reference's own class reach the loop below.
            if (c == TypeClass.Pointer) 
	        { 
	            IType typeBase = (type as IPointerType).Base;
	            if (typeBase != null)
	                return IsAllowedType(pcc, typeBase, selector);
            }

            if (c == TypeClass.Reference) 
	        { 
	            IType typeBase = (type as IReferenceType).Base;
	            if (typeBase != null)
	                return IsAllowedType(pcc, typeBase, selector);
            }

            if (c == TypeClass.UserDefined) 
	        { 
	            IPreCompileContext iapccFrom;
	            ISignature signature = this._iasScope.FindSignature(pcc, type, out iapccFrom);
	            // An alias whose signature has exactly one variable is judged by that variable's
	            // type, checked in the context where the alias was found. Any other user-defined
	            // type falls through to the class loop.
	            if (signature != null && iapccFrom != null && signature.GetFlag(SignatureFlag.Alias))
	            {
	                IVariable[] variables = signature.All;
    	            if (variables != null && variables.Length == 1 && variables[0].Type != null)
	                    return IsAllowedType(iapccFrom, variables[0].Type, selector);
	            }
            }

            foreach (TypeClass cl in classes)
            {
                if (cl == c)
                    return true;
					
                // Entries are checked in order, and this entry settles any user-defined type at
                // once. With [FunctionOrFBOrClassOrActionOrMethodOrProg, UserDefined], an enum
                // type gives false. With the two entries swapped, the exact UserDefined match
                // gives true first.
                if (cl == TypeClass.FunctionOrFBOrClassOrActionOrMethodOrProg && c == TypeClass.UserDefined) 
                { 
                    IPreCompileContext iapccFrom;
                    ISignature signature = this._iasScope.FindSignature(pcc, type, out iapccFrom);
                    if (signature == null || signature.GetFlag(SignatureFlag.Enum))
                        return false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the type, after arrays, pointers and references are unwrapped, resolves to a
        /// Call or Interface signature, or to a struct with at least one callable member. A null
        /// context or null type gives false, and so does a wrapper whose base is null, through that
        /// same test.
        /// </summary>
        public bool IsCallable(IPreCompileContext pcc, IType type, ISelector selector, HashSet<ISignature> hsRecursionCheck, out bool bInterface)
        { 
            bInterface = false;
            if (pcc == null || type == null)
                return false;
	
            if (type.Class == TypeClass.Array)
	        {
	            IArrayType arrayType = type as IArrayType;
	            return IsCallable(pcc, arrayType.Base, selector, hsRecursionCheck, out bInterface);
	        }

	        if (type.Class == TypeClass.Pointer)
	        {
	            IPointerType pointerType = type as IPointerType;
	            return IsCallable(pcc, pointerType.Base, selector, hsRecursionCheck, out bInterface);
	        }
            
            if (type.Class == TypeClass.Reference)
            {
                IReferenceType referenceType = type as IReferenceType;
                return IsCallable(pcc, referenceType.Base, selector, hsRecursionCheck, out bInterface);
            }
            
            IPreCompileContext iapccFrom;
            ISignature signature = this._iasScope.FindSignature(pcc, type, out iapccFrom);
            if (signature == null)
                return false;

            // The recursion set is created on first need and shared with nested calls. Entries are
            // never removed, so a struct met again anywhere in the search counts as not callable,
            // which ends cycles of structs containing each other. bInterface stays false for a
            // struct, even when a member is an interface.
            if (signature.POUType == Operator.Struct) //struct-types inside a struct-var; may occur by recursive complex struct-types
            {
                if (hsRecursionCheck == null)
                    hsRecursionCheck = new HashSet<ISignature>();
                if (hsRecursionCheck.Contains(signature))
                    return false;

                hsRecursionCheck.Add(signature);

                foreach (IVariable var in signature.All)
                {
                    bool bInterfaceSub = false;
                    if (IsCallable(pcc, var.Type, selector, hsRecursionCheck, out bInterfaceSub))
                        return true;
                }
                return false;
            }

            if (signature.GetFlag(SignatureFlag.Enum))
                return false;

            if (signature.POUType == Operator.Call || signature.POUType == Operator.Interface)
            {
                if (signature.POUType == Operator.Interface)
                    bInterface = true;
                // With SubSignaturesOnly, a Call or Interface counts only when HasSubSignatures
                // accepts it through the selector's callback. If it does not, the method ends with
                // false.
                if (selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                {
                    if (_iasScope.HasSubSignatures(pcc, signature, selector.subSignatureCallback))
                        return true;
                }
                else 
                {
                    return true;
                }
            }
            
            return false;
        }

    	/// <summary>
    	/// A null or empty library id, or an id that matches no project, falls back to the primary
    	/// project's handle. The result is -1 only when there is no primary project.
    	/// </summary>
    	public static int GetProjectHandle(string stLibraryId)
		{
			if(stLibraryId == null || stLibraryId == string.Empty)
			{
				if(APEnvironment.Engine.Projects.PrimaryProject == null)
					return -1;
				return APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
			int nProjectHandle = GetProjectByLibraryId(stLibraryId);
			if(nProjectHandle < 0)
			{
				if(APEnvironment.Engine.Projects.PrimaryProject == null)
					return -1;
				return APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
			return nProjectHandle;
		
		}

        /// <summary>
        /// Compares ids ordinally and ignoring case, and returns the handle of the first project
        /// that matches. Returns -1 when none matches.
        /// </summary>
        public static int GetProjectByLibraryId(string stLibraryId)
        {
            IProject[] aProjects = APEnvironment.Engine.Projects.Projects;
            foreach(IProject proj in aProjects)
            {
                if(string.Compare(proj.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0)
                    return proj.Handle;
            }
            return - 1;
        }

        /// <summary>
        /// Adds children to item for a variable flagged CloneAlias; any other variable is ignored.
        /// An array or pointer whose base is structured gets a single access child. A user-defined
        /// type gets signature children (with InstanceCalls) and variable children, and a nested
        /// alias is followed with nDepth plus one.
        /// </summary>
        public void AddAlias(InputAssistantItemBase item
                                   , IVariable variableParam
                                   , IAPreCompileContext iapcc
                                   , ISignature signTopLevel
                                   , bool bDynamic
                                   , ISelector selector, int nDepth)
        {
            // Callers in this file start at 0 and each nested alias adds 1. So depths 0 through 5
            // are processed, and a call at depth 6 returns at once.
            if (nDepth > 5) //verybad, not allowed anyway (because of compileattribute 'verysevere')
                return;
            
            if (variableParam.GetFlag(VarFlag.CloneAlias) == false)
                return;
            IType typeParameter = variableParam.Type;   //might be boxed-typing
            if (typeParameter == null)
                return;

            TypeClass c = typeParameter.Class;

            if (c == TypeClass.Array)
            {
                IArrayType arrayType = typeParameter as IArrayType;
                if(arrayType == null || arrayType.Base == null)
                    return;
                
                if (!Common.IsStructured(arrayType.Base))
                    return;

                // For an item named "arr" with qualified name "Prg.arr", the child is named
                // "arr[]" and qualified "Prg.arr[]".
                string stPathOnly = item.Name + "[]";
                string stQualifiedName = item.QualifiedName + "[]";
                bool bAllowed = IsAllowedType(iapcc.PCC, arrayType.Base, selector); 
                // With InstanceCalls, nothing is added unless the base is callable. The child is
                // still added but not allowed when the base is itself an array or pointer, when it
                // resolved to an interface, or when SubSignaturesOnly is set.
                if (selector.GetFlag(SelectorFlags.InstanceCalls))
                {
                    bool bDummy = false;
                    if(!IsCallable(iapcc.PCC, arrayType.Base, selector, null, out bDummy))
                        return;
                    if (((arrayType.Base.Class == TypeClass.Array || arrayType.Base.Class == TypeClass.Pointer) || bDummy) | selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                        bAllowed = false;
                }
                AccessInputAssistantItem sub = new AccessInputAssistantItem(iapcc, arrayType.Base, stPathOnly, stQualifiedName, bAllowed, true, signTopLevel, item.Icon, selector, _iasScope);
                item.AddItem(sub);
                return;
            }
            
            if (c == TypeClass.Pointer)
            {
                IPointerType pointerType = typeParameter as IPointerType;
                if(pointerType == null || pointerType.Base == null)
                    return;
                
                if (!Common.IsStructured(pointerType.Base))
                    return;

                // Same as the array branch, but with "^" appended to both names.
                string stPathOnly = item.Name + "^";
                string stQualifiedName = item.QualifiedName + "^";
                bool bAllowed = IsAllowedType(iapcc.PCC, pointerType.Base, selector); 
                if (selector.GetFlag(SelectorFlags.InstanceCalls))
                {
                    bool bDummy = false;
                    if(IsCallable(iapcc.PCC, pointerType.Base, selector, null, out bDummy) == false)
                        return;
                    if (((pointerType.Base.Class == TypeClass.Array || pointerType.Base.Class == TypeClass.Pointer) || bDummy) | selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                        bAllowed = false;
                }
                AccessInputAssistantItem sub = new AccessInputAssistantItem(iapcc, pointerType.Base, stPathOnly, stQualifiedName, bAllowed, true, signTopLevel, item.Icon, selector, _iasScope);
                item.AddItem(sub);
                return;
            }

            // A user-defined type that cannot be resolved to a signature adds nothing.
            if (c == TypeClass.UserDefined)
            {
                IUserdefType userdefType = typeParameter as IUserdefType;

                IPreCompileContext iapccFrom = null;
                ISignature signature = this._iasScope.FindSignature(iapcc.PCC, userdefType, out iapccFrom);
                if (signature == null)
                    return;

                //FB-instance
                if (selector.GetFlag(SelectorFlags.InstanceCalls))
                {
                    IEnumerable<ISignature> signs = this._iasScope.GetAllSubSignatures(signature, iapccFrom);
                    if (signs != null && signs.Any())
                    { 
                        // Keyed by display name. "__get" and "__set" are stripped from property
                        // names, so for example "X__get" and "X__set" both become "X", and only
                        // the first sub-signature under a name is kept.
                        LDictionary<string, ISignature> del = new LDictionary<string, ISignature>();

                        foreach (ISignature sub in signs)
                        {
                            if (selector.subSignatureCallback != null && ! selector.subSignatureCallback(iapccFrom, signature, sub))
                                continue;

                            string stName = string.Empty;
                            if (sub.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                            {
                                stName = sub.OrgName.Replace("__get", "");
                                stName = stName.Replace("__set", "");
                            }
                            else
                            {
                                stName = sub.OrgName;
                            }

                            if (del.ContainsKey(stName))
                                continue;

                            del[stName] = sub;
                            string stQualifiedName = item.QualifiedName + "." + stName;

                            // Built with _iapccTopLevel, which is the context last walked, not the
                            // iapcc argument.
                            ISignatureInputAssistantItem subItem = new SignatureInputAssistantItem(this._iasScope, _iapccTopLevel, sub, signTopLevel, stName, stQualifiedName, true);
                            item.AddItem(subItem);
                        }
                    }
                }

                //Add variables of FB
                IVariable2[] variables = this._iasScope.GetAllVariables(signature, iapccFrom.ApplicationGuid);
                // Variables are fetched for the application of the context where the signature was
                // found. If there are none, the method ends after any signature children.
                if (variables == null || variables.Length == 0)
                    return;

                // For an IO config GVL signature, each variable child also gets an Origin taken
                // from the variable's source position.
                bool bIsIOConfigGVL = Common.IsIOConfigGVL(signature);

                foreach (IVariable var in variables)
                {
                    IType typeVar = var.Type;
                    if (typeVar == null)
                        continue;

                    // The selector's variable callback can veto single variables. It is given the
                    // found context, the signature, the variable and the top-level signature.
                    if (selector.variableCallback != null && ! selector.variableCallback(iapccFrom, signature, var, signTopLevel))
                        continue;

                    //type resolution
                    if (var.GetFlag(VarFlag.CloneAlias))
                    {
                        AddAlias(item
                                , var
                               , iapcc
                               , signTopLevel
                               , bDynamic
                               , selector, nDepth + 1);
                        // Returning here also ends the loop. Any variables that come after the
                        // first CloneAlias variable are never added.
                        return; //only one alias allowed
                    }
                    else
                    {
                        //simply use 'var'
                        string stQualifiedName = item.QualifiedName + "." + var.OrgName;
                        string stPathOnly = var.OrgName;
                        bool bCanHaveChildren = Common.IsStructured(var.Type);
                        // Same allowed and callable rules as the array branch. In addition, with
                        // InstanceCalls, variables whose type is not structured are skipped.
                        bool bAllowed = IsAllowedType(iapccFrom, var.Type, selector);
                        
                        if (selector.GetFlag(SelectorFlags.InstanceCalls))
                        {
                            if (!bCanHaveChildren)
                                continue;
                            bool bDummy = false;
                            if (!this.IsCallable(iapccFrom, typeVar, selector, null, out bDummy))
                                continue;
                            if (((typeVar.Class == TypeClass.Array || typeVar.Class == TypeClass.Pointer) || bDummy) | selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                                bAllowed = false;

                        }
                        
                        // The child gets the caller's context and bDynamic unchanged.
                        // FillVariableComponents instead narrows bDynamic to structured variables.
                        VariableInputAssistantItem subItem = new VariableInputAssistantItem(iapcc, var, stPathOnly, stQualifiedName, bAllowed, signTopLevel, selector, bDynamic);
                        if (bIsIOConfigGVL)
                        {
                            subItem.Origin = Common.FindOriginBySourcePosition(iapccFrom, var);
                        }
                        item.AddItem(subItem);
                    }
                }
                
                return;
            }
        }

        /// <summary>
        /// Adds the children of a value of the given type under item. A user-defined type gives its
        /// public sub-signatures (with InstanceCalls) and its variables. An array or pointer with a
        /// structured base gives one access child. A reference is expanded as its base type. Any
        /// other type class adds nothing.
        /// </summary>
        public void FillVariableComponents(InputAssistantItemBase item, IType type, IAPreCompileContext iapcc, bool bDynamic, ISignature signTopLevel, ISelector selector)
        {
            IPreCompileContext iapccFrom;
            ISignature signature = null;
            IAPreCompileContext iapccFound;
            IReferenceType referenceType;
            var typeClass = type.Class;
            switch (typeClass)
            {
                case TypeClass.UserDefined:
                    IUserdefType userDefType = type as IUserdefType;
                    if (userDefType == null)
                        return;
                    iapccFrom = null;
                    signature = this._iasScope.FindSignature(iapcc.PCC, userDefType, out iapccFrom);
                    if (signature == null)
                        return;

                    // An enum has no members to list.
                    if (signature.GetFlag(SignatureFlag.Enum))
                        return;

                    // If the found context has no input-assistant wrapper in the scope, nothing is
                    // added. The children below are created with that wrapper.
                    iapccFound = this._iasScope.FindIAPCC(iapccFrom);
                    if (iapccFound == null)
                        return;
                    
                    // Sub-signatures are collected even without InstanceCalls. The name table
                    // built from them also decides, further down, which property variables are
                    // shown.
                    IEnumerable<ISignature> signs = this._iasScope.GetAllSubSignatures(signature, iapccFrom, iapcc.PCC.ApplicationGuid);
                    LDictionary<string, ISignature> del = new LDictionary<string, ISignature>();
                    if (signs != null && signs.Any())
                    {
                        foreach (ISignature sub in signs)
                        {
                            if (selector.subSignatureCallback != null && ! selector.subSignatureCallback(iapccFrom, signature, sub))
                                continue;
                            
                            // Skipped here are hidden members that come from a library, meaning
                            // those with a non-empty LibraryPath, and all private or protected
                            // members.
                            if (sub.GetFlag(SignatureFlag.HiddenMemeber) && !string.IsNullOrEmpty(sub.LibraryPath))
                                continue;
                            if (sub.GetFlag(SignatureFlag.Private) || sub.GetFlag(SignatureFlag.Protected))
                                continue;

                            string stName = string.Empty;
                            if (sub.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                            {
                                stName = sub.OrgName.Replace("__get", "");
                                stName = stName.Replace("__set", "");
                            }
                            else
                            {
                                stName = sub.OrgName;
                            }

                            // Same name folding as in AddAlias: a getter and a setter share one
                            // entry, and the first one is kept.
                            if (del.ContainsKey(stName))
                                continue;

                            del[stName] = sub;
                        }
                    }
                    if (selector.GetFlag(SelectorFlags.InstanceCalls))
                    {
                        foreach (string stName in del.Keys)
                        {
                            ISignature subSignature = null;
                            if (del.ContainsKey(stName))
                                subSignature = del[stName];

                            // Signatures that the PropertiesAsVariables hiding rule reports as
                            // hidden get no signature child.
                            if (VisibilityUtil.IsHiddenSignature(subSignature, GUIHidingFlags.PropertiesAsVariables))
                                continue;

                            string stQualifiedName = item.QualifiedName + "." + stName;

                            ISignatureInputAssistantItem subItem = new SignatureInputAssistantItem(this._iasScope, iapccFound, subSignature, signTopLevel, stName, stQualifiedName, true);
                            item.AddItem(subItem);
                        }
                    }

                    // Variables are fetched for the caller's application guid, not for the
                    // application of the context where the signature was found.
                    IVariable2[] variables = this._iasScope.GetAllVariables(signature, iapcc.PCC.ApplicationGuid);
                    if (variables == null || variables.Length == 0)
                        return;
                    
                    foreach (IVariable var in variables)
                    {
                        IType typeVar = var.Type; //boxed typing will be resolved within FindVariable
                        if (typeVar == null)
                            continue;
                        
                        if (selector.variableCallback != null && ! selector.variableCallback(iapccFrom, signature, var, signTopLevel))
                            continue;
                             
                        if (var.GetFlag(VarFlag.CloneAlias))
                        {
                            // An alias restarts AddAlias at depth 0, using the found context's
                            // wrapper.
                            AddAlias(item
                                   , var
                                   , iapccFound
                                   , signTopLevel
                                   , bDynamic
                                   , selector, 0);
                            return; //only one alias allowed
                        }
                        else
                        {
                            //simply use 'var'
                            if (var.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) && !del.ContainsKey(var.OrgName))
                                continue;

                            // A variable with the property attribute gets this far only when a
                            // sub-signature of that name passed the filters above. So a private,
                            // protected or vetoed accessor also hides its variable.
                            string stQualifiedName = item.QualifiedName + "." + var.OrgName;
                            string stPathOnly = var.OrgName;
                            bool bCanHaveChildren = Common.IsStructured(var.Type);
                            bool bAllowed = IsAllowedType(iapccFrom, var.Type, selector);

                            if (selector.GetFlag(SelectorFlags.InstanceCalls))
                            {

                                if (!bCanHaveChildren)
                                    continue;
                                bool bDummy = false;
                                if (!IsCallable(iapccFrom, typeVar, selector, null, out bDummy))
                                    continue;
                                if (((typeVar.Class == TypeClass.Array || typeVar.Class == TypeClass.Pointer) || bDummy) | selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                                    bAllowed = false;
                            }

                            // A child stays dynamic only when the parent is dynamic and the
                            // child's type is structured.
                            bool bDynamicSub = (bDynamic & bCanHaveChildren);
                            IVariableInputAssistantItem subItem = new VariableInputAssistantItem(iapccFound, var, stPathOnly, stQualifiedName, bAllowed, signTopLevel, selector, bDynamicSub);
                            item.AddItem(subItem);
                        }
                    }
                    
                    return;

                // Same handling as the array branch of AddAlias: one child named with "[]"
                // appended, filtered by the same allowed and callable rules.
                case TypeClass.Array:
                {
                    IArrayType arrayType = type as IArrayType;
                    if(arrayType == null || arrayType.Base == null)
                        return;

                    if (!Common.IsStructured(arrayType.Base))
                        return;

                    string stPathOnly = item.Name + "[]";
                    string stQualifiedName = item.QualifiedName + "[]";
                    bool bAllowed = IsAllowedType(iapcc.PCC, arrayType.Base, selector); 
                                       
                    if (selector.GetFlag(SelectorFlags.InstanceCalls))
                    {
                        bool bDummy = false;
                        if(!IsCallable(iapcc.PCC, arrayType.Base, selector, null, out bDummy))
                            return;
                        if (((arrayType.Base.Class == TypeClass.Array || arrayType.Base.Class == TypeClass.Pointer) || bDummy) | selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                            bAllowed = false;
                    }
                    AccessInputAssistantItem sub = new AccessInputAssistantItem(iapcc, arrayType.Base, stPathOnly, stQualifiedName, bAllowed, true, signTopLevel, item.Icon, selector, _iasScope);
                    item.AddItem(sub);
                    return;
                }

                // Same handling as the pointer branch of AddAlias, with "^" appended to both
                // names.
                case TypeClass.Pointer:
                    IPointerType pointerType = type as IPointerType;
                    if(pointerType == null || pointerType.Base == null)
                        return;
                    
                    if (!Common.IsStructured(pointerType.Base))
                        return;

                    string stPathOnly2 = item.Name + "^";
                    string stQualifiedName2 = item.QualifiedName + "^";
                    bool bAllowed2 = IsAllowedType(iapcc.PCC, pointerType.Base, selector); 
                    if (selector.GetFlag(SelectorFlags.InstanceCalls))
                    {
                        bool bDummy = false;
                        if(IsCallable(iapcc.PCC, pointerType.Base, selector, null, out bDummy) == false)
                            return;
                        if (((pointerType.Base.Class == TypeClass.Array || pointerType.Base.Class == TypeClass.Pointer) || bDummy) | selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                            bAllowed2 = false;
                    }
                    AccessInputAssistantItem sub2 = new AccessInputAssistantItem(iapcc, pointerType.Base, stPathOnly2, stQualifiedName2, bAllowed2, true, signTopLevel, item.Icon, selector, _iasScope);
                    item.AddItem(sub2);
                    return;
                // No child is made for the reference itself. With InstanceCalls, an uncallable
                // base stops here; otherwise the base type's children go straight under item.
                case TypeClass.Reference:
                    referenceType = type as IReferenceType;
                    if(referenceType == null || referenceType.Base == null)
                        return;
                    
                    if (!Common.IsStructured(referenceType.Base))
                        return;

                    if (selector.GetFlag(SelectorFlags.InstanceCalls))
                    {
                        bool bDummy = false;
                        if(IsCallable(iapcc.PCC, referenceType.Base, selector, null, out bDummy) == false)
                            return;
                    }
                    // Dispatches through the walker registered on this walker's own Selector, and
                    // passes that selector instead of the selector parameter.
                    Selector.Walker.FillVariableComponents(item, referenceType.Base, iapcc, bDynamic, signTopLevel, Selector);
                    return;
            }
        }
    }
}
