/*
 * An input-assistant category for structured types that delegates item storage and selection state
 * to an InputAssistantCategoryBase. The constructor sets the selector flags and registers
 * CollectorCallback as the signature filter. CollectorCallback accepts data types, interfaces,
 * aspects and HP objects by default. Once POUTypes is assigned it accepts only the listed POU
 * types, and CallbackSignature can veto any accepted signature.
 */
namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.InputAssistant;

    [TypeGuid("{4AB2883E-BB1C-481b-99D3-6358597AE9CF}")]
    public class StructuredTypesInputAssistantCategory : IStructuredTypesInputAssistantCategory, IInputAssistantCategory2, IInputAssistantCategory, IBuidInInputAssistantCategory
    {
        /// <summary>
        /// Holds the selector flags, current signature and collected items; AssistantScope, IsEmpty
        /// and GetItems forward to it.
        /// </summary>
        private InputAssistantCategoryBase _siacBase;

        public InputAssistantScope AssistantScope { get { return _siacBase.AssistantScope;  } set { _siacBase.AssistantScope = value; } }

        #region Fields
        private string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StructuredTypesInputAssistantCategory");

        /// <summary>
        /// HPType is set by default, so signatures flagged HP pass the filter in CollectorCallback.
        /// </summary>
        private CategoryFlags _cfFlags = CategoryFlags.TypesCategory | CategoryFlags.StructuredTypesCategory | CategoryFlags.FunctionCategory | CategoryFlags.HPType;
        #endregion

        #region Properties
        public string Name
        {
            get { return this.m_stName; }
            set { this.m_stName = value; }
        }
        #endregion

        public bool EnableStructuredView
        {
            get { return true; }
        }

        public bool Sorted
        {
            get { return true; }
        }

        #region IStructuredTypesInputAssistantCategory
        private AcceptSignatureEventHandler _callback;

        private Operator[] _opPOUTypes;

        private bool _bWithProperties;
        /// <summary>
        /// Any function, function block or program entry turns TopLevelSignaturesOnly off, and a
        /// function block entry admits properties. Neither change is undone by a later assignment
        /// without those types.
        /// </summary>
        public Operator[] POUTypes
        {
            set
            {
                _opPOUTypes = value;
                foreach (var pt in _opPOUTypes)
                {
                    switch (pt)
                    {
                        case Operator.FunctionDeclaration:
                        case Operator.FunctionBlockDeclaration:
                        case Operator.ProgramDeclaration:
                            {
                                _siacBase.SetFlag(SelectorFlags.TopLevelSignaturesOnly, false);
                                break;
                            }
                        default:
                            break;
                    }

                    if (pt == Operator.FunctionBlockDeclaration)
                        _bWithProperties = true;
                }
            }
        }

        /// <summary>
        /// Extra veto consulted after a signature's type matches; null accepts every match.
        /// </summary>
        public AcceptSignatureEventHandler CallbackSignature
        {
            set { this._callback = value; }
        }
        #endregion

        #region Construction
        public StructuredTypesInputAssistantCategory()
        {
            _siacBase = new InputAssistantCategoryBase(this);
            _siacBase.typesToExclude = Common.TypesToExclude;
            // Defaults list only top-level signatures and leave out the signature currently being
            // edited.
            _siacBase.SetFlag(SelectorFlags.TopLevelSignaturesOnly, true);
            _siacBase.SetFlag(SelectorFlags.IgnoreCurrentSignature, true);
            _siacBase.callbackSignature = new AcceptSignatureEventHandler(CollectorCallback);
            _siacBase.callbackVariable = null;
            _siacBase.callbackSubSignature = null;
        }
        #endregion

        #region GetFlag
        /// <summary>
        /// Gets i.e. checks flag.
        /// </summary>
        /// <param name="cfFlag">Flag delimiter.</param>
        /// <returns>Indicates whether given flag is set.</returns>
        public bool GetFlag(CategoryFlags cfFlag)
        {
            // True only when every bit of cfFlag is set, e.g. TypesCategory|HPType needs both.
            return (this._cfFlags & cfFlag) == cfFlag;
        }
        #endregion

        #region SetFlag
        /// <summary>
        /// Sets i.e. (un-)checks flag.
        /// </summary>
        /// <param name="cfFlag">Flag delimiter.</param>
        /// <param name="bSetTrue">Indicates whether flag shall be set (if true) or unset.</param>
        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
        {
            if (bSetTrue)
            {
                this._cfFlags |= cfFlag;
            }
            else
            {
                // Clears exactly the bits of cfFlag and leaves the others.
                this._cfFlags &= ~cfFlag;
            }
        }
        #endregion

        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            return _siacBase.IsEmpty(nProjectHandle, objectGuid);
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return _siacBase.GetItems(bStructuredView, nProjectHandle, objectGuid);
        }

        /// <summary>
        /// The current signature is always rejected by guid. With POUTypes, properties are rejected
        /// unless a function block type was listed. External signatures are compared by their
        /// alias-resolved type, and the first match returns the callback's verdict. Without
        /// POUTypes, HP signatures need the HPType flag.
        /// </summary>
        private bool CollectorCallback(
            IPreCompileContext pcc,
            ISignature signature,
            ISignature signParent,
            ISignature dummy)
        {
            if ((_siacBase.SignCurrent != null) && (signature.ObjectGuid == _siacBase.SignCurrent.ObjectGuid))
                return false;

            if (_opPOUTypes != null)
            {
                if (!_bWithProperties && signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                    return false;

                foreach (var op in _opPOUTypes)
                {
                    var pou_type = signature.POUType;

                    if (signature.GetFlag(SignatureFlag.EXTERNAL))
                        pou_type = Common.ResolveAliasType(AssistantScope, pcc, signature);

                    if (op == pou_type)
                    {
                        return (_callback == null) || _callback(pcc, signature, signParent, _siacBase.SignCurrent);
                    }
                }

                return false;
            }

            if (!GetFlag(CategoryFlags.HPType) && signature.GetFlag(SignatureFlag.HP))
                return false;

            switch (signature.POUType)
            {
                case Operator.DataType:
                case Operator.InterfaceDeclaration:
                case Operator.AspectDeclaration:
                    return ((_callback == null) || _callback(pcc, signature, signParent, _siacBase.SignCurrent));
                // Plain objects are listed only when they are HP signatures.
                case Operator.Object:
                    return signature.GetFlag(SignatureFlag.HP) && (_callback == null || _callback(pcc, signature, signParent, _siacBase.SignCurrent));
            }

            return false;
        }
    }
}
