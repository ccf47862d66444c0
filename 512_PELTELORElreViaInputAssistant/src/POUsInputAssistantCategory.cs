/*
 * Decides which POUs an input assistant lists for the object being edited. The constructor gives a
 * shared InputAssistantCategoryBase the common exclusion list and CollectorCallback. IsEmpty and
 * GetItems only delegate to that helper, which invokes CollectorCallback per signature.
 * CollectorCallback first drops the current POU and its parent. It then either matches the list
 * given through POUTypes or applies built-in rules for functions, programs, actions and methods,
 * and anything it keeps is finally offered to the optional CallbackSignature delegate, which can
 * still veto it.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Built-in context signature category for POUs
    /// </summary>
    [TypeGuid("{D21A3FC9-711A-4446-BC4F-AFDB13D4D084}")]
    public class POUsInputAssistantCategory : IPOUsInputAssistantCategory
    {
        public POUsInputAssistantCategory()
        {
            _siacBase = new InputAssistantCategoryBase(this);
            _siacBase.typesToExclude = Common.TypesToExclude;
            _siacBase.callbackSignature = new AcceptSignatureEventHandler(CollectorCallback);
            _siacBase.callbackVariable = null;
            _siacBase.callbackSubSignature = null;
        }

        InputAssistantCategoryBase _siacBase;
        private string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "POUsInputAssistantCategory");
        /// <summary>
        /// Default category flags; GetFlag is true only when every bit of its argument is set here,
        /// so UseExternalDeclarationsOnly | Picture_POU gives true while adding any unset flag
        /// gives false.
        /// </summary>
        CategoryFlags _cfFlags = CategoryFlags.UseExternalDeclarationsOnly | CategoryFlags.Picture_POU | CategoryFlags.DisableValueCompletion;
        #region IInputAssistantCategory2
        /// <summary>
        /// Scope for symbol information search
        /// </summary>
        public InputAssistantScope AssistantScope
        {
            get { return _siacBase.AssistantScope; }
            set { _siacBase.AssistantScope = value; }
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

        /// <summary>
        /// Selector flags are not stored in this class; the base helper keeps its own, which
        /// POUTypes sets directly, so this answers false for every flag and SetFlag below ignores
        /// its arguments.
        /// </summary>
        public bool GetFlag(SelectorFlags sfFlag)
        {
            return false;
        }

        public void SetFlag(SelectorFlags sfFlag, bool bSetTrue)
        {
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

        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            return _siacBase.IsEmpty(nProjectHandle, objectGuid);
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return _siacBase.GetItems(bStructuredView, nProjectHandle, objectGuid);
        }

        /// <summary>
        /// Optional external veto; when null, every signature that passes the built-in rules is
        /// accepted.
        /// </summary>
        AcceptSignatureEventHandler _callback;
        public AcceptSignatureEventHandler CallbackSignature
        {
            set { _callback = value; }
        }

        private Operator[] _opPOUTypes;
        /// <summary>
        /// Set POU types that have to be shown
        /// </summary>
        public Operator[] POUTypes
        {
            set
            {
                _opPOUTypes = value;
                // Starts with top-level signatures only and clears the flag if any listed type is
                // an action, method or property: {function, program} leaves it set, {function,
                // method} clears it in the loop.
                _siacBase.SetFlag(SelectorFlags.TopLevelSignaturesOnly, true);
                foreach (Operator op in _opPOUTypes)
                {
                    if (op == Operator.action ||
                        op == Operator.method ||
                        op == Operator.property)
                        _siacBase.SetFlag(SelectorFlags.TopLevelSignaturesOnly, false);
                }
            }
        }

        /// <summary>
        /// Signature callback (called for each signature)
        /// </summary>
        private bool CollectorCallback(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature dummy)
        {
            if ((_siacBase.SignCurrent != null) && Common.ReferToSameObject(signature, _siacBase.SignCurrent))	// skip touched (current) POU
                return false;
            // Also skips the signature whose object is the current POU's parent object, so a POU
            // never lists its own container.
            if ((_siacBase.SignCurrent != null) && (_siacBase.SignCurrent.ParentObjectGuid == signature.ObjectGuid))
                return false;

            // With an explicit list only the POU type is compared; the property, scope and privacy
            // rules of the other branch do not apply, and a type not in the list falls through to
            // the final false.
            if (_opPOUTypes != null)
            {
                foreach (Operator opType in _opPOUTypes)
                    if (opType == signature.POUType)
                        return _callback == null || _callback(pcc, signature, signParent, _siacBase.SignCurrent);
            }
            else
            {
                switch (signature.POUType)
                {
                    case Operator.action:
                    case Operator.method:
                        if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))	// no properties!
                            return false;
                        // An action or method is kept when it is top level for the current POU in
                        // the assistant scope or a callable child method; it is then dropped only
                        // if it is both private and inherited, so a private one that is not
                        // inherited still passes.
                        if (AssistantScope.IsTopLevel(pcc, signature, _siacBase.SignCurrent, true) || Common.IsCallableChildMethod(signature, _siacBase.SignCurrent))
                        {
                            // exclude inherited methods or actions that are marked as private
                            if (!signature.GetFlag(SignatureFlag.IsPrivate) || !AssistantScope.IsInherited(pcc, signature, _siacBase.SignCurrent))
                                goto case Operator.function;
                        }
                        else
                        {
                            // Actions and methods failing those tests still appear when their
                            // parent signature is a program.
                            if (signParent != null && signParent.POUType == Operator.program)
                                goto case Operator.function;
                        }
                        break;
                    case Operator.function:
                    case Operator.program:
                        // Functions, programs and accepted actions or methods end here; the
                        // external delegate gets the current signature, not the unused fourth
                        // parameter.
                        return _callback == null || _callback(pcc, signature, signParent, _siacBase.SignCurrent);
                }
            }
            return false;
        }
        #endregion
    }
}
