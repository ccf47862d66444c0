using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia;
// 512's input assistant is built now and names the same classes: these are 628's own copies.
using IAPreCompileContext = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia.IAPreCompileContext;
using InputAssistantScope = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia.InputAssistantScope;
using ISelector = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia.ISelector;
using SelectorFlags = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia.SelectorFlags;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant
{
    /// <summary>
    /// Implements the IInputAssistantItem interface for IA items
    /// </summary>
    internal class InputAssistantItem : IVariableInputAssistantItem, IInputAssistantItem, IInputAssistantItem2
    {
        #region Fields

        /// <summary>
        /// Indicates whether the children are filled initially or when the GetItems method is called.
        /// </summary>
        protected bool bDynamic;

        /// <summary>
        /// The pre compile context
        /// </summary>
        protected IAPreCompileContext iapcc;

        /// <summary>
        /// List of children
        /// </summary>
        private LSortedList<string, IInputAssistantItem> _items;

        /// <summary>
        /// Reference back to the ImputAssistantScope object that created this item
        /// </summary>
        private InputAssistantScope iasScope;

        /// <summary>
        /// Saves the signature as a topLevel parameter for fill children.
        /// </summary>
        private ISignature signTopLevel;

        /// <summary>
        /// The typeclass selected as a topLevel parameter for fill children.
        /// </summary>
        private TypeClass[] typeClasses;

        /// <summary>
        /// Type as string
        /// </summary>
        private string stType;

        /// <summary>
        /// Icon for InputAssistentItem
        /// </summary>
        private static System.Drawing.Icon _smallIcon;

        #endregion

        /// <summary>
        /// InputAssistant Items Constructor
        /// </summary>
        /// <param name="iasScope">The IA scope</param>
        /// <param name="iapcc">The precompile context</param>
        /// <param name="variable">The variable represented by the item</param>
        /// <param name="name">Accessname of the item</param>
        /// <param name="qualifiedName">Qualified accesspath/name of the item</param>
        /// <param name="bSelectable">If the item is selectable</param>
        /// <param name="signTopLevel">The topLevel signature</param>
        /// <param name="typeClasses">The selected type classes</param>
        /// <param name="bDynamic">If "Dynamic Build" is selected.</param>
        public InputAssistantItem(InputAssistantScope iasScope, IAPreCompileContext iapcc, IVariable variable, string name, string qualifiedName, bool bSelectable,
                                  ISignature signTopLevel, TypeClass[] typeClasses, bool bDynamic)
        {
            this.iasScope = iasScope;
            this.iapcc = iapcc;
            this.Variable = variable;
            this.signTopLevel = signTopLevel;
            this.bDynamic = bDynamic;
            this.typeClasses = typeClasses;

            Name = name;
            QualifiedName = qualifiedName;

            stType = GetTypeString(variable);
            Selectable = bSelectable;
        }

        /// <summary>
        /// Returns all items of type <see cref="IInputAssistantItem" /></list> of this item
        /// </summary>
        public IInputAssistantItem[] GetItems()
        {
            // Children are built on the first call only when the item is dynamic; a non-dynamic
            // item without added children returns an empty array, never null.
            if (_items == null && bDynamic)
            {
                FillChildren();
            }
            if (_items != null)
            {
                // A copy is returned, so callers can't change the child list; the order is the
                // sort order of the child names.
                var items = new IInputAssistantItem[_items.Count];
                _items.Values.CopyTo(items, 0);
                return items;
            }
            return new IInputAssistantItem[0];
        }

        /// <summary>
        /// Adds an item to the list of child items
        /// </summary>
        public void AddItem(IInputAssistantItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The list is created lazily, so an item that never gets a child keeps _items null and
            // a dynamic item still fills on demand.
            if (_items == null)
            {
                _items = new LSortedList<string, IInputAssistantItem>();
            }

            // Duplicate names are ignored: the first item added under a name is kept and later
            // ones are dropped without error.
            if (!_items.ContainsKey(item.Name))
            {
                _items.Add(item.Name, item);
            }
        }

        /// <summary>
        /// Icon of the item
        /// </summary>
        /// <value>The Icon to use for the represented object.</value>
        public System.Drawing.Icon Icon
        {
            get
            {
                // The icon is shared by all instances through a static field and loaded from the
                // resources on first use.
                if (_smallIcon == null)
                {
                    _smallIcon = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources.ResourcesEditor.Resources_VarSmall;
                }
                return _smallIcon;
            }
        }

        /// <summary>
        /// Name of the control item
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Qualified access path/name of the item
        /// </summary>
        public string QualifiedName { get; }

        /// <summary>
        /// Datatype of the item
        /// </summary>
        public string Type
        {
            get { return stType; }
        }

        /// <summary>
        /// Html documentation about the control item
        /// </summary>
        public string HtmlDocumentation { get; }

        /// <summary>
        /// Adds this item or the matching child items to the IntelliSense items.
        /// </summary>
        /// <param name="stAccessPath">The access path to resolve</param>
        /// <param name="items">The collected items, keyed by name</param>
        public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
        {
            // A null path adds nothing; an empty path or "." means the path is fully resolved and
            // this item itself is a candidate.
            if (stAccessPath == null)
            {
                return;
            }

            if (stAccessPath == string.Empty || stAccessPath == ".")
            {
                // The plain name wins when it is still free; only a clash leads to a qualified
                // key.
                if (!items.ContainsKey(Name))
                {
                    items[Name] = this;
                    return;
                }
                // Without a namespace or GVL prefix there is no way to tell this item from the
                // existing one, so it is dropped.
                if (string.IsNullOrEmpty(Namespace) && string.IsNullOrEmpty(GVLPrefix))
                {
                    return;
                }

                string uniqueName;
                // Example: namespace "Lib", prefix "GVL", name "x" gives "Lib.GVL.x"; with prefix
                // only it is "GVL.x".
                if (!string.IsNullOrEmpty(Namespace))
                {
                    uniqueName = Namespace + ".";
                    if (!string.IsNullOrEmpty(GVLPrefix))
                    {
                        uniqueName = uniqueName + GVLPrefix + ".";
                    }
                    uniqueName += Name;
                }
                else
                {
                    uniqueName = GVLPrefix + "." + Name;
                }

                string existingName = string.Empty;
                // Builds the qualified name of the item already under the plain name, so this item
                // is not added again when both qualify to the same text.
                var existingItem = items[Name] as IInputAssistantItem4;
                if (existingItem != null)
                {
                    existingName = existingItem.Namespace + ".";
                    var existingItem5 = existingItem as IInputAssistantItem5;
                    if (existingItem5 != null && !string.IsNullOrEmpty(existingItem5.GVLPrefix))
                    {
                        existingName += existingItem5.GVLPrefix + ".";
                    }
                    existingName += existingItem.Name;
                }

                // Added only if the qualified key is free and differs from the name of the
                // existing item.
                if (!items.ContainsKey(uniqueName) && uniqueName != existingName)
                {
                    items[uniqueName] = this;
                }
                return;
            }

            // Only the first path segment is matched against this item; the rest is passed on to
            // the children.
            string[] pathParts = stAccessPath.Split('.');
            // Index, dereference and empty-brackets marks are cut off the end, so "arr[]" or "p^"
            // still matches an item named "arr" or "p".
            string baseName = pathParts[0].TrimEnd('[', ']', '^');
            string remainingPath = ".";
            // Matching ignores case. Example: path "Motor.Speed" on item "motor" leaves "Speed"
            // for the children; path "Motor" alone leaves ".".
            if (pathParts[0].ToUpper() == Name.ToUpper())
            {
                if (pathParts.Length > 1)
                {
                    remainingPath = stAccessPath.Remove(0, pathParts[0].Length + 1);
                }
            }
            else if (Name.ToUpper() == baseName.ToUpper())
            {
                // When only the trimmed name matches, the whole path including the segment is
                // handed to the children unchanged.
                remainingPath = stAccessPath;
            }
            else
            {
                return;
            }

            // Calling GetItems here may build the children of a dynamic item, so the completion
            // walks down the type only as far as the path asks.
            foreach (IInputAssistantItem2 child in GetItems())
            {
                if (child != null)
                {
                    child.AddIntelliSenseItems(remainingPath, items);
                }
            }
        }

        /// <summary>
        /// Is the item selectable
        /// </summary>
        public System.Boolean Selectable { get; set; }

        /// <summary>
        /// The comment attached to the item
        /// </summary>
        public System.String Comment
        {
            get { return Variable.Comment; }
        }

        /// <summary>
        /// The declaration file of the item
        /// </summary>
        public System.String Origin { get; }

        /// <summary>
        /// The Variable that represents the item.
        /// </summary>
        public IVariable Variable { get; }

        /// <summary>
        /// The Precompile Context
        /// </summary>
        public PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext PreCompileContext { get; }

        /// <summary>
        /// The namespace this item is in
        /// </summary>
        public string Namespace { get; }

        /// <summary>
        /// Return the flag
        /// </summary>
        /// <param name="itemFlag">The flag type to check</param>
        /// <returns>true, if the item has this flag</returns>
        public bool GetFlag(ItemFlags itemFlag)
        {
            // Every flag is reported as set, whatever flag is asked for.
            return true;
        }

        /// <summary>
        /// The Global Variable List prefix of the declaration file
        /// </summary>
        public System.String GVLPrefix { get; }

        /// <summary>
        /// Get the address of the variable of this item
        /// </summary>
        public IDirectVariable Address { get; }

        /// <summary>
        /// Fill the childrenitems of this item.
        /// </summary>
        public void FillChildren()
        {
            // A variable without a resolved type gets no children.
            if (Variable.Type != null)
            {
                FillVariableComponents2(this, Variable.Type, iapcc, bDynamic, signTopLevel);
            }
        }

        /// <summary>
        /// An extended version of <see cref="InputAssistantItem.FillVariableComponents" /></list>, for variables.
        /// </summary>
        /// <param name="item">The parent item.</param>
        /// <param name="type">The IType of the item</param>
        /// <param name="iapcc">The precompile context</param>
        /// <param name="topLevel">The topLevel parameter</param>
        public void FillVariableComponents2(InputAssistantItem item, IType type, IAPreCompileContext iapcc,
                                            bool bDynamic, ISignature signTopLevel)
        {
            // Only UDTs produce child entries; arrays compute name and selectability but add no
            // child, and all other classes add nothing.
            TypeClass typeClass = type.Class;
            switch (typeClass)
            {
                case TypeClass.UDT:
                    var udt = type as IUserdefType;
                    if (udt != null)
                    {
                        IPreCompileContext pccUdt = null;
                        ISignature signUDT = iasScope.FindSignature(iapcc.PCC, udt, out pccUdt);
                        // Interfaces are skipped, and the UDT must have been found in a precompile
                        // context this scope knows.
                        if (signUDT != null && !signUDT.GetFlag(SignatureFlag.ITF) && iasScope.FindIAPCC(pccUdt) != null)
                        {
                            foreach (IVariable2 componentVariable in iasScope.GetAllVariables(signUDT, ((ICompileContextCommon)iapcc.PCC).ApplicationGuid))
                            {
                                if (componentVariable.Type != null)
                                {
                                    // Pointer and reference members are not listed, so the tree
                                    // cannot follow them.
                                    if ((componentVariable.Type != null) &&
                                        ((componentVariable.Type.Class == TypeClass.POINTER) ||
                                         (componentVariable.Type.Class == TypeClass.REFERENCE)))
                                    {
                                        continue; // no pointer in typedefs
                                    }

                                    // Property members are left out; only real data members become
                                    // children.
                                    if (!componentVariable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                                    {
                                        string qualifiedName = item.QualifiedName + "." + componentVariable.OrgName;
                                        String currentName = componentVariable.OrgName;

                                        // Selectability is checked in the UDT's own precompile
                                        // context, since the member type is declared there.
                                        bool selectable = IsAllowedType(iasScope, pccUdt, componentVariable.Type,
                                                                        typeClasses);

                                        bool allowDynamic = bDynamic;
                                        // A child stays dynamic only when its type can have
                                        // members itself, so simple members never try to fill
                                        // children.
                                        allowDynamic &= IsStructured(componentVariable.Type);

                                        IInputAssistantItem v = new InputAssistantItem(iasScope, iapcc, componentVariable, currentName, qualifiedName, selectable,
                                                                                       signTopLevel, typeClasses, allowDynamic);
                                        item.AddItem(v);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case TypeClass.ARRAY:
                    IArrayType _array = type as IArrayType;
                    if ((_array != null) && (_array.Base != null) && IsStructured(_array.Base))
                    {
                        string name = item.Name + "[]";
                        string qualifiedName = item.QualifiedName + "[]";
                        bool selectable = IsAllowedType(iasScope, iapcc.PCC, _array.Base, typeClasses);
                    }
                    break;
            }
        }

        /// <summary>
        /// Fills the Object with the necessary underlying items for the <see cref="IA" />
        /// </summary>
        /// <param name="iapcc">The <see cref="IAPreCompileContext" />.</param>
        /// <param name="type">The type of the variable.</param>
        public void FillVariableComponents(InputAssistantItem item, IType type, IAPreCompileContext iapcc,
                                           bool bDynamic, ISignature signTopLevel)
        {
            ISelector selector = null;
            TypeClass typeClass = type.Class;
            switch (typeClass)
            {
                case TypeClass.UDT:
                    var udt = type as IUserdefType;
                    if (udt != null)
                    {
                        IPreCompileContext pccUdt = null;
                        ISignature signUDT = iasScope.FindSignature(iapcc.PCC, udt, out pccUdt);
                        if (signUDT != null && !signUDT.GetFlag(SignatureFlag.ITF) && iasScope.FindIAPCC(pccUdt) != null)
                        {
                            IVariable2[] copycomponents = iasScope.GetAllVariables(signUDT, ((ICompileContextCommon)iapcc.PCC).ApplicationGuid);
                            if ((copycomponents != null) && (copycomponents.Length != 0))
                            {
                                // not documented: we can exclude the signature in order to crate cycle breaking
                                // recursion. VariableCallback returns false then.
                                foreach (IVariable2 componentVariable in copycomponents)
                                {
                                    IType type2 = componentVariable.Type;
                                    if (type2 != null && ((type2.Class == TypeClass.POINTER) ||
                                                          (type2.Class == TypeClass.REFERENCE)))
                                    {
                                        continue; // no pointer in typedefs
                                    }

                                    // The selector is always null in this method, so only the
                                    // null-type check can skip a member here.
                                    if ((type2 == null) || (selector != null) && (selector.variableCallback != null) &&
                                        !selector.variableCallback(pccUdt, signUDT, componentVariable, signTopLevel))
                                    {
                                        continue;
                                    }

                                    // group..
                                    if (componentVariable.GetFlag(VarFlag.UNION))
                                    {
                                        break;
                                    }

                                    // property component?
                                    if (componentVariable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                                    {
                                        continue;
                                    }

                                    string qualifiedName = item.QualifiedName + "." + componentVariable.OrgName;
                                    String currentName;

                                    // take name from struct declaration
                                    currentName = componentVariable.OrgName;

                                    var structured = IsStructured(componentVariable.Type);
                                    bool selectable = IsAllowedType(iasScope, pccUdt, componentVariable.Type,
                                                                    typeClasses);

                                    // Non-short-circuit AND; both values are already computed, so
                                    // the result matches &&.
                                    bool allowDynamic = bDynamic & structured;

                                    IVariableInputAssistantItem v = new InputAssistantItem(iasScope, iapcc, componentVariable, currentName, qualifiedName, selectable, signTopLevel, typeClasses, allowDynamic);
                                    item.AddItem(v);
                                }
                            }
                        }
                    }
                    break;
                case TypeClass.ARRAY:
                    IArrayType _array = type as IArrayType;
                    if ((_array != null) && (_array.Base != null) && IsStructured(_array.Base))
                    {
                        string name = item.Name + "[]";
                        string qualifiedName = item.QualifiedName + "[]";
                        bool selectable = IsAllowedType(iasScope, iapcc.PCC, _array.Base, typeClasses);

                        // With a null selector this block never runs and the selectable value from
                        // IsAllowedType is kept.
                        if (selector != null && selector.GetFlag(SelectorFlags.InstanceCalls))
                        {
                            bool bInterfaceSignature = false;
                            if (!IsCallable(iapcc.PCC, _array.Base, selector, null, out bInterfaceSignature))
                            {
                                break;
                            }

                            if (((_array.Base.Class == TypeClass.ARRAY) ||
                                 (_array.Base.Class == TypeClass.POINTER)) | bInterfaceSignature ||
                                selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                            {
                                selectable = false;
                            }
                        }

                        AccessInputAssistantItem v = new AccessInputAssistantItem(iapcc, _array.Base, name, qualifiedName,
                                                                                  selectable, true, signTopLevel, item.Icon,
                                                                                  selector, iasScope);
                    }
                    break;
            }
        }

        /// <summary>
        /// Determines whether the specified type is allowed.
        /// </summary>
        /// <returns><c>true</c> if the specified type is allowed; otherwise, <c>false</c>.</returns>
        public static bool IsAllowedType(InputAssistantScope iasScope, IPreCompileContext pcc, IType type,
                                         TypeClass[] typeClasses)
        {
            // A null type or null class list counts as allowed; the filter only restricts when
            // both are given.
            if (type != null && (typeClasses != null))
            {
                TypeClass typeClass = type.Class;

                // An array is allowed when ARRAY itself is in the list, else when its base type
                // is; nested arrays recurse down to the innermost base.
                if (typeClass == TypeClass.ARRAY)
                {
                    // handle arrays of simple type
                    IType arrayBaseType = (type as IArrayType).Base;
                    foreach (TypeClass allowedClass in typeClasses)
                    {
                        if (allowedClass == typeClass)
                        {
                            return true;
                        }
                    }

                    // analyse base type of arrays
                    if (arrayBaseType != null)
                    {
                        return IsAllowedType(iasScope, pcc, arrayBaseType, typeClasses);
                    }
                }

                // Pointers and references are never selectable, whatever the list holds.
                if (typeClass == TypeClass.POINTER)
                {
                    return false;
                }
                if (typeClass == TypeClass.REFERENCE)
                {
                    return false;
                }

                // A struct with exactly one member is judged by that member's type, so a wrapper
                // around an allowed type is allowed too.
                if (typeClass == TypeClass.UDT)
                {
                    ISignature signUDT;
                    IPreCompileContext pccUDT;
                    signUDT = iasScope.FindSignature(pcc, type, out pccUDT);
                    if (signUDT != null && (pccUDT != null) && signUDT.GetFlag(SignatureFlag.STRUCT))
                    {
                        IVariable[] components = signUDT.All;

                        if ((components != null) && components.Length == 1 && components[0].Type != null)
                        {
                            return IsAllowedType(iasScope, pccUDT, components[0].Type, typeClasses);
                        }
                    }
                }

                // A UDT found to be an interface counts as allowed when INTERFACE is listed;
                // otherwise the later entries are still tried.
                foreach (TypeClass allowedClass in typeClasses)
                {
                    if (allowedClass == typeClass)
                    {
                        return true;
                    }

                    // handle interfaces as UDT (handled above)
                    if ((allowedClass == TypeClass.INTERFACE) && (typeClass == TypeClass.UDT))
                    {
                        IPreCompileContext pccUDT = null;
                        ISignature signUDT = iasScope.FindSignature(pcc, type, out pccUDT);
                        if ((signUDT != null) && signUDT.GetFlag(SignatureFlag.ITF))
                        {
                            return true;
                        }
                        continue;
                    }
                }
                return false;
            }
            // Reached only when type or typeClasses is null.
            return true;
        }

        /// <summary>
        /// Determines whether the type is callable for the specified selector.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="selector">The selector.</param>
        /// <param name="hsRecursionCheck">For function blocks this is the hashset that contains the signature.</param>
        /// <param name="bInterface">Determins, if the entry is an interface</param>
        /// <returns>
        /// 	<c>true</c> if the specified type is callable; otherwise, <c>false</c>.
        /// </returns>
        public bool IsCallable(IPreCompileContext pcc, IType type, ISelector selector, HashSet<ISignature> hsRecursionCheck, out bool bInterface)
        {
            bInterface = false;
            if ((pcc != null) && (type != null))
            {
                // Arrays, pointers and references are judged by their base type, unwrapping as
                // many levels as there are.
                if (type.Class == TypeClass.ARRAY)
                {
                    IArrayType array = type as IArrayType;
                    return IsCallable(pcc, array.Base, selector, hsRecursionCheck, out bInterface);
                }
                if (type.Class == TypeClass.POINTER)
                {
                    IPointerType pointer = type as IPointerType;
                    return IsCallable(pcc, pointer.Base, selector, hsRecursionCheck, out bInterface);
                }
                if (type.Class == TypeClass.REFERENCE)
                {
                    IReferenceType reference = type as IReferenceType;
                    return IsCallable(pcc, reference.Base, selector, hsRecursionCheck, out bInterface);
                }

                IPreCompileContext pccSignature = null;
                ISignature signature = iasScope.FindSignature(pcc, type, out pccSignature);

                if (signature == null)
                {
                    return false; // invalid
                }
                // A union is callable when any member is; the set holds the unions already visited
                // so a cycle through them ends with false.
                if (signature.POUType == Operator.Union)
                {
                    if (hsRecursionCheck == null)
                    {
                        hsRecursionCheck = new HashSet<ISignature>();
                    }
                    if (hsRecursionCheck.Contains(signature))
                    {
                        // this is necessary for cyclic structures
                        return false;
                    }
                    hsRecursionCheck.Add(signature);
                    foreach (IVariable component in signature.All)
                    {
                        bool bComponentInterface = false;
                        // The member's interface flag is deliberately not passed up, so bInterface
                        // stays false for a union.
                        if (IsCallable(pcc, component.Type, selector, hsRecursionCheck, out bComponentInterface))
                        {
                            // do not return bInterface = bComponentInterface !
                            return true;
                        }
                    }

                    return false;
                }
                // A signature flagged as an interface is never callable here, before the POU type
                // is looked at.
                if (signature.GetFlag(SignatureFlag.ITF))
                {
                    return false;
                }
                if ((signature.POUType == Operator.FunctionBlock) ||
                    (signature.POUType == Operator.Interface))
                {
                    if (signature.POUType == Operator.Interface)
                    {
                        bInterface = true;
                    }

                    // With SubSignaturesOnly a function block or interface counts only if it has
                    // sub-signatures that the selector's callback accepts.
                    if (selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                    {
                        // look for subsignatures
                        if (iasScope.HasSubSignatures(pcc, signature, selector.subSignatureCallback))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                return false;
            }

            return false;
        }

		/// <summary>
		/// Pointers and references count as structured, as do UDTs and arrays whose base is
		/// structured.
		/// </summary>
		public static bool IsStructured(IType type)
		{
			if (type == null)
			{
				return false;
			}

			TypeClass typeClass = type.Class;
			switch (typeClass)
			{
				case TypeClass.POINTER:
				case TypeClass.REFERENCE:
				case TypeClass.UDT:
					return true;

				case TypeClass.ARRAY:
					var array = type as IArrayType;
					if (array == null)
					{
						return false;
					}
					// A null array base is not guarded here.
					return IsStructured(array.Base);

				default:
					return false;
			}
		}
	    public static string GetTypeString(IVariable variable)
	    {
	        if (variable != null && (variable.Type != null))
	        {
	            // BIT is named explicitly instead of using the type's own text.
	            if (variable.Type.Class == TypeClass.BIT)
	            {
	                return "BIT";
	            }

	            if (variable.Type.Class == TypeClass.REFERENCE)
	            {
	                if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
	                {
	                    return "REFERENCE TO " + variable.Type.ToString();
	                }
	                return variable.Type.ToString();
	            }
	            return variable.Type.ToString();
	        }
	        // A missing variable or type yields an empty type string, not null.
	        return string.Empty;
	    }
    }
}
