/*
 * Two input-assistant categories that decide which signatures and variables the variable picker
 * lists. VariablesInputAssistantCategory wraps an InputAssistantCategoryBase and installs its own
 * collector methods as the base's callbacks, so GetItems and IsEmpty are forwarded to the base,
 * which calls back into CollectorCallbackSignature and CollectorCallbackVariable. Those methods
 * apply the current Filter, the category flags and any caller-supplied callbacks. Changing the
 * filter clears the base's items. VariablesInputAssistantCategoryBase is an abstract selector that
 * passes itself to Common.CollectVariableCategory and accepts variables in its Callback by scope
 * and by kind: variables, constants or enums.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin;
using System;

namespace _3S.ElreVia.InputAssistant
{
    /// <summary>
    /// Inputassistant Category for the Resource Editor.
    /// </summary>
    [TypeGuid("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}")]
    public class VariablesInputAssistantCategory : IVariablesInputAssistantCategory2, IBuidInInputAssistantCategory, IRegisterAdditionalInputAssistantItemsProvider
    {
        #region IInputAssistantCategory ---------------------------------------------------
        //Name
        private string m_stName = "Lanrovel VariablesCategory";
        public string Name
        {
            get { return m_stName; }
            set { m_stName = value; }
        }
        //EnableStructuredView
        public bool EnableStructuredView
        {
            // Constant true: the EnableStructuredView bit held in _cfFlags is not consulted here.
            get { return true; }
        }
        //Sorted
        public bool Sorted
        {
            // Constant true, whatever the Sorted bit in _cfFlags says.
            get { return true; }
        }
        #endregion IInputAssistantCategory ------------------------------------------------

        #region IVariablesInputAssistantCategory -------------------------------------------
        //typeClasses
        public TypeClass[] typeClasses
        {
            // Write-only; the value is kept on the base, not in this class.
            set { _siacBase.typeClasses = value; }
        }
        //callbackSignature
        public AcceptSignatureEventHandler CallbackSignature
        {
            // A null handler means no extra veto: in the signature collector, any signature that
            // passes the built-in checks is accepted.
            set { _callbackSignature = value; }
        }
        //callbackVariable
        public AcceptVariableEventHandler CallbackVariable
        {
            // When null, the variable collector falls back to Common.CheckAccess for variables
            // outside global lists and top-level signatures.
            set { _callbackVariable = value; }
        }
        #endregion IVariablesInputAssistantCategory ----------------------------------------

        #region IBuidInInputAssistantCategory ----------------------------------------------
        //AssistantScope
        public InputAssistantScope AssistantScope
        {
            // The scope lives on the base, and both collectors and CheckFilter call IsTopLevel on
            // this value.
            get { return _siacBase.AssistantScope; }
            set { _siacBase.AssistantScope = value; }
        }
        #endregion IBuidInInputAssistantCategory -------------------------------------------

        #region private Members ------------------------------------------------------------
        //Category Flags
        private CategoryFlags _cfFlags = CategoryFlags.Locals
                                         | CategoryFlags.Constants
                                         | CategoryFlags.Globals
                                         | CategoryFlags.EnableStructuredView
                                         | CategoryFlags.Sorted
                                         | CategoryFlags.Programs
                                         | CategoryFlags.FunctionBlocks;
        //Constructor, Inputassistant category for the Lanrovel Interface "IVariablesInputAssistantCategory"
        public VariablesInputAssistantCategory()
        {
            //Create InputAssistantCategoryBase
            _siacBase = new InputAssistantCategoryBase(this);

            // Override typesToExclude to show user function blocks
            _siacBase.typesToExclude = Common.TypesToExclude;

            //Assign Callbackfunctions
            _siacBase.callbackSignature = CollectorCallbackSignature;
            // Method groups are handed over, so the base invokes these private methods during
            // collection and they see this instance's filter and flags.
            _siacBase.callbackVariable = CollectorCallbackVariable;
            // No sub-signature callback is installed.
            _siacBase.callbackSubSignature = null;
        }
        //Method to get the flags
        public bool GetFlag(CategoryFlags cfFlag) { return ((_cfFlags & cfFlag) == cfFlag); }
        //Method to set the flags
        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
        {
            // SignaturesSelectable is mirrored into the base's SelectorFlags, since the base does
            // the selection; the bit is still stored locally below as well.
            if (cfFlag == CategoryFlags.SignaturesSelectable)
                _siacBase.SetFlag(SelectorFlags.SignaturesSelectable, bSetTrue);


            // Only the given bits change. Because GetFlag requires every bit of its argument,
            // GetFlag(Locals | Constants) is true only when both are set.
            if (bSetTrue) _cfFlags |= cfFlag;
            else _cfFlags &= ~cfFlag;
        }
        //Set Filter
        public void SetFilter(Filter filter)
        {
            // Setting the same filter again keeps the existing items; only a real change clears
            // them.
            if (_filter != filter)
            {
                _filter = filter;
                _siacBase.ClearItems();
            }
        }
        //IsEmpty
        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            // Forwarded; the base decides emptiness through the installed collectors.
            return _siacBase.IsEmpty(nProjectHandle, objectGuid);
        }
        //GetItems
        public IInputAssistantItem[] GetItems(Boolean bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            // The base walks the project and calls the collector callbacks for each signature and
            // variable it meets.
            return _siacBase.GetItems(bStructuredView, nProjectHandle, objectGuid);
        }
        //Callback Function to collect Signatures
        private Boolean CollectorCallbackSignature(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature dummy)
        {
            // The filter runs first, so a rejected signature never reaches the external callback.
            if (!CheckFilter(pcc, signature))//Apply filter
                return false;

            switch (signature.POUType)
            {
                // Global variable lists and programs are accepted whenever the external callback
                // agrees or is absent; the current signature is passed as the last argument.
                case Operator.GlobalVars:
                case Operator.Program:
                    return _callbackSignature == null || _callbackSignature(pcc, signature, signParent, _siacBase.SignCurrent); //Show global variables

                case Operator.FunctionBlock://Show instance variables
                case Operator.Interface:
                case Operator.Struct:
                case Operator.Union:
                    // A block, interface, struct or union is shown only when it is the current
                    // object itself or the parent of the current object. For example, while
                    // editing a method of an FB, SignCurrent.ParentObjectGuid equals that FB's
                    // ObjectGuid, so the FB is accepted.
                    if (_siacBase.SignCurrent != null && ((signature.ObjectGuid == _siacBase.SignCurrent.ObjectGuid) || (_siacBase.SignCurrent.ParentObjectGuid == signature.ObjectGuid)))
                        return _callbackSignature == null || _callbackSignature(pcc, signature, signParent, _siacBase.SignCurrent);

                    return false;

                case Operator.Method://Show variables of other POUs
                case Operator.Function:
                    // Methods and functions that share the current object's parent are rejected
                    // before any other check.
                    if (Common.IsBrother(_siacBase.SignCurrent, signature))
                        return false;// Brother not allowed (Brother means module with the same parent as the current one)

                    // Besides a non-null current signature, the signature must be top-level for
                    // the scope (last argument false) and pass the external callback if one is
                    // set.
                    return _siacBase.SignCurrent != null && (AssistantScope.IsTopLevel(pcc, signature, _siacBase.SignCurrent, false) && (_callbackSignature == null || _callbackSignature(pcc, signature, signParent, _siacBase.SignCurrent)));

                default:
                    // Any other POU type is rejected.
                    return false;
            }
        }
        //Callback Function to collect Variables
        private Boolean CollectorCallbackVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature dummy)
        {


            //Important: There are different input assistant categories with different flags ... def.: VariablesInputAssistantCategory
            if (!CheckFilter(variable))//Apply filter
                return false;

            //Don't show constants
            if (!GetFlag(CategoryFlags.Constants))
                if (variable.GetFlag(VarFlag.CONSTANT) || variable.GetFlag(VarFlag.ENUM))
                    return false;

            //Don't show locals
            if (!GetFlag(CategoryFlags.Locals))
                if (variable.GetFlag(VarFlag.CONSTANT) || variable.GetFlag(VarFlag.ENUM))
                    return false;

            //Global variables and top level declarations are always shown
            if (signature.POUType == Operator.GlobalVars || AssistantScope.IsTopLevel(pcc, signature, _siacBase.SignCurrent, false))
                return _callbackVariable == null || _callbackVariable(pcc, signature, variable, signTopLevel, _siacBase.SignCurrent); //Show global variables

            //Check the Access
            return _callbackVariable != null ? _callbackVariable(pcc, signature, variable, signTopLevel, _siacBase.SignCurrent) : (Common.CheckAccess(signature, variable, false));
        }
        //Apply filter for signatures
        private Boolean CheckFilter(IPreCompileContext pcc, ISignature signature)
        {
            // Signature-level half of the filter; CollectorCallbackVariable applies the
            // variable-level half.
            switch (_filter)
            {
                case Filter.None:
                    return true;

                //VAR_INPUT, APPLY FILTERS
                case Filter.VAR_INPUT:
                case Filter.VAR_OUTPUT:
                case Filter.VAR_IN_OUT:

                    // For the parameter filters, only signatures that are top-level relative to
                    // the current one pass; here IsTopLevel is called with true, unlike the false
                    // used in the collectors.
                    return AssistantScope.IsTopLevel(pcc, signature, _siacBase.SignCurrent, true);

                //Blocks: only global variable lists
                case Filter.Blocks:
                    // Only global variable lists pass; the variable half then keeps just FB
                    // instances.
                    return signature.POUType == Operator.GlobalVars;

                //CASE Global Config :IOCONFIG_GLOBALS_MAPPING
                case Filter.IOConfigGlobalsMapping:
                    // Exact, case-sensitive name comparison against the list name.
                    return signature.Name == "IOCONFIG_GLOBALS_MAPPING";

                //CASE Global Config : IOCONFIG_GLOBALS
                case Filter.IOConfigGlobals:
                    return signature.Name == "IOCONFIG_GLOBALS";

                //Others
                default:
                    // HardwareParameters and VAR_INPUT_and_VAR_OUTPUT land here, so every
                    // signature passes and those filters act on variables only.
                    return true;
            }
        }
        //Apply filter for variables
        private Boolean CheckFilter(IVariable variable)
        {
            // A variable is shown only when this check and the signature check both accept.
            switch (_filter)
            {
                //None
                case Filter.None:
                // Unlisted filters are grouped with None and let every variable through.
                default:
                    return true;

                //Variable of VAR_INPUT
                case Filter.VAR_INPUT:
                    // Only variables carrying the VAR_INPUT flag pass.
                    return variable.GetFlag(VarFlag.VAR_INPUT);

                //Function block instances
                case Filter.Blocks:
                    // Only function block instances pass, paired with the global-lists-only
                    // signature filter.
                    return variable.GetFlag(VarFlag.FB_INSTANCE);

                //Variable of VAR_OUTPUT
                case Filter.VAR_OUTPUT:
                    // Only variables carrying the VAR_OUTPUT flag pass.
                    return variable.GetFlag(VarFlag.VAR_OUTPUT);

                //Variable of VAR_IN_OUT
                case Filter.VAR_IN_OUT:
                    // Only variables carrying the VAR_IN_OUT flag pass.
                    return variable.GetFlag(VarFlag.VAR_IN_OUT);

                //Show if CONSTANT or ENUM flags are set
                case Filter.VAR_INPUT_and_VAR_OUTPUT:
                    return variable.GetFlag(VarFlag.CONSTANT) || variable.GetFlag(VarFlag.ENUM);

                //CASE Global Config :IOCONFIG_GLOBALS_MAPPING
                case Filter.IOConfigGlobalsMapping:
                    // Every variable passes, since the signature filter has already limited the
                    // search to the named list.
                    return true;

                //CASE Global Config : IOCONFIG_GLOBALS
                case Filter.IOConfigGlobals:
                    // Same as above: the list name was checked at signature level.
                    return true;

                //HardwareParameters: Variables bound to hardware (have an address)
                case Filter.HardwareParameters:
                    // A variable passes only when it has an address.
                    return (variable.Address != null);
            }
        }
        // Implement Interface
        public void SetProvider(IAdditionalInputAssistantItemsProvider provider)
        {
            // The provider is stored on the base, which owns item collection.
            _siacBase.SetProvider(provider);
        }
        //Base implementation of the category
        private InputAssistantCategoryBase _siacBase;
        //Callbacks
        private AcceptSignatureEventHandler _callbackSignature;
        /// <summary>
        /// Both callbacks stay null until set through the properties above, and null changes the
        /// collectors' behaviour.
        /// </summary>
        private AcceptVariableEventHandler _callbackVariable;
        //Filter
        private Filter _filter;
        #endregion private Members ---------------------------------------------------------
    }

    /// <summary>
    /// Build-In-Type input assistant. Abstract base class for variables-observer
    /// </summary>
    public abstract class VariablesInputAssistantCategoryBase : IInputAssistantCategory2, ISelector
    {
        #region public enums ---------------------------------------------------------------
        /// <summary>
        /// Callback accepts a variable only when its ENUM and CONSTANT flags map to the kind chosen
        /// at construction.
        /// </summary>
        public enum KindOf
        {
            Variables = 0,
            Constants,
            Enums
        }
        /// <summary>
        /// Picks which signatures Callback accepts: the current object, global lists, or global
        /// lists and programs.
        /// </summary>
        public enum Scope
        {
            Local = 0,
            Global,
            Any
        }
        #endregion

        #region public properties ----------------------------------------------------------
        /// <summary>
        /// Implement ISelector Interface
        /// </summary>
        public IInputAssistantCategory2 Category
        {
            // The category and the selector are the same object.
            get { return this; }
        }
        /// <summary>
        /// Implement ISelector Interface
        /// </summary>
        public PreCompileContextWalker Walker
        {
            // Only stored; this class does not use it itself.
            get { return _walker; }
            set { _walker = value; }
        }
        #endregion public properties -------------------------------------------------------

        #region Lanrovel.Category.Implementation of IInputAssistantCategory -------------------
        /// <summary>
        /// Fixed values; these are not tied to any flags.
        /// </summary>
        public bool EnableStructuredView => true;
        public bool Sorted => true;
        public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }
        #endregion Lanrovel.Category.Implementation of IInputAssistantCategory ----------------

        #region Lanrovel.Category.Implementation of ISelector ---------------------------------
        /// <summary>
        /// Only the variable callback is supplied, so signatures are not filtered by this class.
        /// </summary>
        public bool EnableWithArguments => true;
        public Common.CollectSignaturesCallback signatureCallback => null;
        public Common.CollectVariablesCallback variableCallback => Callback;
        public Common.CollectSubSignaturesCallback subSignatureCallback => null;
        /// <summary>
        /// Both are filled in by GetItems; until then they hold -1 and Guid.Empty.
        /// </summary>
        public int nProjectHandle => _nProjectHandle;
        public Guid objectGuid => _objectGuid;
        /// <summary>
        /// No type exclusions and no type-class restriction apply.
        /// </summary>
        public System.Collections.Generic.List<Type> typesToExclude => null;
        public TypeClass[] typeClasses => null;
        #endregion Lanrovel.Category.Implementation of ISelector ------------------------------

        #region construction and destruction -----------------------------------------------
        protected VariablesInputAssistantCategoryBase(Scope scope, KindOf kindOf, bool bIncludeDevAppQualifier)
        {
            // The display name is looked up under the runtime type name, so each subclass gets its
            // own resource string.
            _stName = Lanrovel.PlcDesigner.ParameterEditor.Plugin.APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), GetType().Name);
            _scope = scope;
            _kindOf = kindOf;
            _bIncludeDevAppQualifier = bIncludeDevAppQualifier;
        }
        #endregion

        #region public methodes ------------------------------------------------------------
        /// <summary>
        /// IInputAssistantCategory Interface related.
        /// </summary>
        public IInputAssistantItem[] GetItems(bool bStructuredView,
                                              int nProjectHandle,
                                              Guid objectGuid)
        {
            // The handle and object are recorded before collecting, because Callback compares
            // against objectGuid while the collection runs.
            SetFlag(SelectorFlags.StructuredView, bStructuredView);
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            InputAssistantScope ias = new InputAssistantScope(nProjectHandle, objectGuid);
            // The collector reads the callbacks, flags and object from this selector.
            return Common.CollectVariableCategory(this, ias);
        }

        /// <summary>
        /// ISelector related.
        /// </summary>
        public bool GetFlag(SelectorFlags sfFlag) { return ((_sfFlags & sfFlag) == sfFlag); }
        /// <summary>
        /// ISelector related.
        /// </summary>
        public void SetFlag(SelectorFlags sfFlag, bool bSetTrue)
        {
            // Only the given bits change; the other selector flags are left as they were.
            if (bSetTrue) _sfFlags |= sfFlag;
            else _sfFlags &= ~sfFlag;
        }
        /// <summary>
        /// IInputAssistantCategory2 related.
        /// </summary>
        public bool GetFlag(CategoryFlags cfFlag) { return false; }
        /// <summary>
        /// IInputAssistantCategory2 related.
        /// </summary>
        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
        /// <summary>
        /// Implement IInputAssistantCategory2 Interface.
        /// </summary>
        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            // Never reports empty, so the category is offered without a trial collection.
            return false;
        }
        #endregion public methodes ---------------------------------------------------------

        #region private methodes -----------------------------------------------------------
        private bool Callback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
        {
            // A null signature throws instead of returning false.
            if (signature == null)
                throw new ArgumentNullException("signature");

            if (!Common.Check(signature))
                return false;

            // Local accepts only the object from the last GetItems call, Global accepts only
            // global lists, and Any accepts global lists and programs.
            switch (_scope)
            {
                case Scope.Local:
                    if (signature.ObjectGuid != objectGuid)
                        return false;
                    break;

                case Scope.Global:
                    if (signature.POUType != Operator.GlobalVars)
                        return false;
                    break;

                default:
                    if (signature.POUType != Operator.GlobalVars && signature.POUType != Operator.Program)
                        return false;
                    break;
            }

            // A null variable means only the signature is being checked, and a signature that
            // passed the scope test is accepted.
            if (variable == null)
                return true;
            // Hidden variables are dropped. After that, ENUM is tested before CONSTANT, so a
            // variable with both flags counts only for Enums, and one with neither counts for
            // Variables.
            if (VisibilityUtil.IsHiddenVariable(signature, variable, GUIHidingFlags.All))
            {
                return false;
            }
            //Enums
            if (variable.GetFlag(VarFlag.ENUM))
                return _kindOf == KindOf.Enums;

            //Constants
            if (variable.GetFlag(VarFlag.CONSTANT))
                return _kindOf == KindOf.Constants;

            //Variables
            return _kindOf == KindOf.Variables;
        }
        #endregion private methodes --------------------------------------------------------

        #region private members ------------------------------------------------------------
        private string _stName;
        private KindOf _kindOf;
        private Scope _scope;
        private bool _bIncludeDevAppQualifier;
        private SelectorFlags _sfFlags;
        private PreCompileContextWalker _walker;
        private int _nProjectHandle = -1;
        private Guid _objectGuid = Guid.Empty;
        #endregion private Members ---------------------------------------------------------
    }

}
