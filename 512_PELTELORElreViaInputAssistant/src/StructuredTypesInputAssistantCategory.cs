using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Built-in input assistant category for structured types
    /// </summary>
    [TypeGuid("{4AB2883E-BB1C-481b-99D3-6358597AE9CF}")]
    public class StructuredTypesInputAssistantCategory : IStructuredTypesInputAssistantCategory
    {
        public StructuredTypesInputAssistantCategory()
        {
            _siacBase = new InputAssistantCategoryBase(this);
            _siacBase.typesToExclude = Common.TypesToExclude;
            _siacBase.SetFlag(SelectorFlags.TopLevelSignaturesOnly, true);
            _siacBase.SetFlag(SelectorFlags.IgnoreCurrentSignature, true);
            _siacBase.callbackSignature = new AcceptSignatureEventHandler(CollectorCallback);
            _siacBase.callbackVariable = null;
            _siacBase.callbackSubSignature = null;
        }

        InputAssistantCategoryBase _siacBase;
        private string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StructuredTypesInputAssistantCategory");
        CategoryFlags _cfFlags = CategoryFlags.UseExternalDeclarationsOnly | CategoryFlags.Picture_Type | CategoryFlags.DisableValueCompletion | CategoryFlags.ShowPragmas;
        #region IInputAssistantCategory2
        /// <summary>
        /// Scope for symbol information search
        /// </summary>
        public InputAssistantScope AssistantScope
        {
            get { return _siacBase.AssistantScope; }
            set { _siacBase.AssistantScope = value; }
        }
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
            if (bSetTrue)
            {
                _cfFlags |= cfFlag;
            }
            else
            {
                _cfFlags &= ~cfFlag;
            }
        }

        #region IUHSymbolCategory

        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            return _siacBase.IsEmpty(nProjectHandle, objectGuid);
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return _siacBase.GetItems(bStructuredView, nProjectHandle, objectGuid);
        }

        private Operator[] _opPOUTypes;
        /// <summary>
        /// Set by POUTypes when the list holds Operator.property; otherwise signatures carrying the
        /// property attribute are rejected in the explicit-list branch.
        /// </summary>
        bool _bWithProperties;
        /// <summary>
        /// Set POU types that have to be shown
        /// </summary>
        public Operator[] POUTypes
        {
            set
            {
                _opPOUTypes = value;
                // Both effects of this loop only switch things on: a later list without actions,
                // methods or properties neither sets TopLevelSignaturesOnly again nor resets
                // _bWithProperties.
                foreach (Operator op in _opPOUTypes)
                {
                    if (op == Operator.action ||
                        op == Operator.method ||
                        op == Operator.property)
                        _siacBase.SetFlag(SelectorFlags.TopLevelSignaturesOnly, false);
                    if (op == Operator.property)
                        _bWithProperties = true;
                }
            }
        }

        AcceptSignatureEventHandler _callback;
        public AcceptSignatureEventHandler CallbackSignature
        {
            set { _callback = value; }
        }

        /// <summary>
        /// Signature callback (called for each signature)
        /// </summary>
        private bool CollectorCallback(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature dummy)
        {
            if ((_siacBase.SignCurrent != null) && Common.ReferToSameObject(signature, _siacBase.SignCurrent))	// skip touched (current) POU
                return false;

            if (_opPOUTypes != null)
            {
                if (!_bWithProperties && signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))	// no properties!
                    return false;
                foreach (Operator opType in _opPOUTypes)
                {
                    // Alias signatures are compared by the type Common.ResolveAliasType returns
                    // rather than their own POU type, so an alias resolving to Operator.structure
                    // matches a list containing structure.
                    Operator opTypeToCheck = signature.POUType;
                    if (signature.GetFlag(SignatureFlag.IsAlias))
                        opTypeToCheck = Common.ResolveAliasType(AssistantScope, pcc, signature);
                    if (opType == opTypeToCheck)
                        return _callback == null || _callback(pcc, signature, signParent, _siacBase.SignCurrent);
                }
            }
            else
            {
                // pragmas
                if (!GetFlag(CategoryFlags.ShowPragmas) && signature.GetFlag(SignatureFlag.IsPragma))
                    return false;
                switch (signature.POUType)
                {
                    case Operator.functionBlock:
                    case Operator.structure:
                    case Operator._interface:
                        return _callback == null || _callback(pcc, signature, signParent, _siacBase.SignCurrent);
                    case Operator.type:
                        return signature.GetFlag(SignatureFlag.IsPragma) && (_callback == null || _callback(pcc, signature, signParent, _siacBase.SignCurrent));
                    default:
                        return false;
                }
            }
            // Reached only when no entry of the explicit list matches.
            return false;
        }
        #endregion
        #endregion
    }
}
