/*
 * Chooses which variables, and which signatures holding them, an input assistant offers for the
 * object being edited. A shared InputAssistantCategoryBase receives two callbacks:
 * CollectorCallbackSignature judges each signature and CollectorCallbackVariable each variable.
 * Both first run the item through the CheckFilter overload for the current Filter. SetFilter and
 * SetFlag also push state into the helper, clearing its items when the filter changes and
 * mirroring OutputVariablesSelectableToo onto SignaturesSelectable. After the built-in checks, the
 * optional external delegates decide, receiving the current signature as their last argument.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Built-in input assistant category for variables
    /// </summary>
    [TypeGuid("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}")]
    public class VariablesInputAssistantCategory : IVariablesInputAssistantCategory2, IRegisterAdditionalInputAssistantItemsProvider
    {
        public VariablesInputAssistantCategory()
        {
            _siacBase = new InputAssistantCategoryBase(this);
            _siacBase.typesToExclude = Common.TypesToExclude;
            _siacBase.callbackSignature = new AcceptSignatureEventHandler(this.CollectorCallbackSignature);
            _siacBase.callbackVariable = new AcceptVariableEventHandler(this.CollectorCallbackVariable);
            _siacBase.callbackSubSignature = null;
        }

        InputAssistantCategoryBase _siacBase;
        string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VariablesCategory");
        CategoryFlags _cfFlags = CategoryFlags.StructuredView | CategoryFlags.Picture_Variable_Local | CategoryFlags.UseExternalDeclarationsOnly | CategoryFlags.ShowPragmas | CategoryFlags.InternalVariables;
        /// <summary>
        /// Scope for symbol information search
        /// </summary>
        public InputAssistantScope AssistantScope
        {
            get { return _siacBase.AssistantScope; }
            set { _siacBase.AssistantScope = value; }
        }
        #region IInputAssistantCategory2

        public string Name
        {
            get { return m_stName; }
            set { m_stName = value; }
        }
        public bool EnableStructuredView
        {
            get { return true; }
        }
        public bool Sorted
        {
            get { return true; }
        }
        /// <summary>
        /// Get a flag
        /// </summary>
        public bool GetFlag(CategoryFlags cfFlag)
        {
            return (_cfFlags & cfFlag) == cfFlag;
        }

        /// <summary>
        /// Sets a flag
        /// </summary>
        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
        {
            // OutputVariablesSelectableToo is copied to the helper's SignaturesSelectable selector
            // flag as well as stored here, so both follow bSetTrue in either direction.
            if (cfFlag == CategoryFlags.OutputVariablesSelectableToo)
                _siacBase.SetFlag(SelectorFlags.SignaturesSelectable, bSetTrue);
            if (bSetTrue)
            {
                _cfFlags |= cfFlag;
            }
            else
            {
                _cfFlags &= ~cfFlag;
            }
        }

        private Filter _filter;
        public void SetFilter(Filter filter)
        {
            // Items are cleared only on a real change; setting the same filter again keeps what
            // the helper already holds.
            if (_filter != filter)
            {
                _filter = filter;
                _siacBase.ClearItems();
            }
        }

        public bool IsEmpty(int nProjectHandle, System.Guid objectGuid)
        {
            return _siacBase.IsEmpty(nProjectHandle, objectGuid);
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, System.Guid objectGuid)
        {
            return _siacBase.GetItems(bStructuredView, nProjectHandle, objectGuid);
        }

        /// <summary>
        /// Type classes
        /// </summary>
        public TypeClass[] typeClasses
        {
            set
            {
                _siacBase.typeClasses = value;
            }
        }

        /// <summary>
        /// Null delegates here and below mean the built-in checks alone decide.
        /// </summary>
        AcceptSignatureEventHandler _callbackSignature;
        public AcceptSignatureEventHandler CallbackSignature
        {
            set { _callbackSignature = value; }
        }

        AcceptVariableEventHandler _callbackVariable;
        public AcceptVariableEventHandler CallbackVariable
        {
            set { _callbackVariable = value; }
        }

        /// <summary>
        /// Signature callback (called for each signature, e.g. functions and function blocks)
        /// </summary>
        private bool CollectorCallbackSignature(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature dummy)
        {
            if (!CheckFilter(pcc, signature))
                return false;
            // Programs and types are accepted whenever the signature filter let them through.
            switch (signature.POUType)
            {
                case Operator.program:
                case Operator.type:
                    return _callbackSignature == null || _callbackSignature(pcc, signature, signParent, _siacBase.SignCurrent);
                case Operator.function:
                case Operator.functionBlock:
                case Operator._interface:
                    {
                        // Functions, function blocks and interfaces appear only as the current POU
                        // itself or as the object owning it; with no current signature they are
                        // all rejected.
                        if (_siacBase.SignCurrent != null)
                        {
                            if (Common.ReferToSameObject(signature, _siacBase.SignCurrent) || _siacBase.SignCurrent.ParentObjectGuid == signature.ObjectGuid)
                                return _callbackSignature == null || _callbackSignature(pcc, signature, signParent, _siacBase.SignCurrent);
                        }
                        return false;
                    }
                case Operator.action:
                case Operator.method:
                    {
                        // Actions and methods that Common.IsBrother pairs with the current POU are
                        // skipped; others need a current signature and must be top level in the
                        // assistant scope before the external delegate is asked.
                        if (Common.IsBrother(_siacBase.SignCurrent, signature))
                            return false;
                        return _siacBase.SignCurrent != null && AssistantScope.IsTopLevel(pcc, signature, _siacBase.SignCurrent, false) && (_callbackSignature == null || _callbackSignature(pcc, signature, signParent, _siacBase.SignCurrent));
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Variable callback (called for each variable)
        /// </summary>
        private bool CollectorCallbackVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature dummy)
        {
            if (!CheckFilter(variable))
                return false;
            // pragmas
            if (!GetFlag(CategoryFlags.ShowPragmas) && variable.GetFlag(VarFlag.IsPragma))
                return false;

            if (!GetFlag(CategoryFlags.InternalVariables))
            {
                if (variable.GetFlag(VarFlag.IsConnection) || variable.GetFlag(VarFlag.IsPragma))
                    return false;
            }
            // Variables of type signatures or of top-level signatures need only the external
            // delegate's approval, or none when it is null.
            if ((signature.POUType == Operator.type) || AssistantScope.IsTopLevel(pcc, signature, _siacBase.SignCurrent, false))
                return (_callbackVariable == null || _callbackVariable(pcc, signature, variable, signTopLevel, _siacBase.SignCurrent));

            // For any other signature an external delegate decides alone; without one,
            // Common.CheckAccess with false settles whether the variable is offered.
            if (_callbackVariable != null)
                return _callbackVariable(pcc, signature, variable, signTopLevel, _siacBase.SignCurrent);
            else
            {
                if (!Common.CheckAccess(signature, variable, false))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Signature-level filter: Input, Output and InOut keep only signatures top level in the
        /// scope, tested with true unlike the callbacks' false. Const keeps only type signatures,
        /// and the two IO filters each keep one list by exact name; all others pass.
        /// </summary>
        private bool CheckFilter(IPreCompileContext pcc, ISignature signature)
        {
            switch (_filter)
            {
                case Filter.None:
                    return true;
                case Filter.Input:
                case Filter.Output:
                case Filter.InOut:
                    { 
                        if (AssistantScope.IsTopLevel(pcc, signature, _siacBase.SignCurrent, true))
                            return true;
                        return false;
                    }
                case Filter.Const:
                    {
                        if (signature.POUType == Operator.type)
                            return true;
                        return false;
                    }
                case Filter.IOMapping:
                    {
                        if (signature.Name == "IOCONFIG_GLOBALS_MAPPING")
                            return true;
                        return false;
                    }
                case Filter.IOParameters:
                    {
                        if (signature.Name == "IOCONFIG_GLOBALS")
                            return true;
                        return false;
                    }
                case Filter.FB:
                case Filter.Picture:
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Variable-level filter by flag: Input needs IsInput, Output IsOutput, InOut IsReference,
        /// Const Constant, Picture a non-null Address; IO filters pass every variable because the
        /// signature filter already narrowed them to one list.
        /// </summary>
        private bool CheckFilter(IVariable variable)
        {
            switch (_filter)
            {
                case Filter.None:
                    return true;
                case Filter.Input:
                    if (variable.GetFlag(VarFlag.IsInput))
                        return true;
                    return false;
                case Filter.Const:
                    if (variable.GetFlag(VarFlag.Constant))
                        return true;
                    return false;
                case Filter.Output:
                    if (variable.GetFlag(VarFlag.IsOutput))
                        return true;
                    return false;
                case Filter.InOut:
                    if (variable.GetFlag(VarFlag.IsReference))
                        return true;
                    return false;
                case Filter.IOMapping:
                case Filter.IOParameters:
                    return true;
                case Filter.FB:
                    if (variable.GetFlag(VarFlag.IsConnection) || variable.GetFlag(VarFlag.IsPragma))
                        return true;
                    return false;
                case Filter.Picture:
                    if (variable.Address != null)
                        return true;
                    return false;
                default:
                    return true;
            }
        }

        #endregion

        public void SetProvider(IAdditionalInputAssistantItemsProvider provider)
        {
            _siacBase.SetProvider(provider);
        }
    }
}
