/*
 * Lists watchable variables of programs and type signatures, acting as its own selector instead of
 * using the shared base helper. IsEmpty and GetItems each build a fresh InputAssistantScope for
 * the given project and object, look up the current signature, set selector flags and hand this
 * object to Common.CollectSignatures. That routine reaches back through signatureCallback and
 * variableCallback, whose collectors reject items from another application, items failing
 * Common.Check and unwanted kinds. The scope and current signature are fields overwritten by every
 * such call and passed on to the optional external delegates.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Built-in input assistant category for watch variables
    /// </summary>
    [TypeGuid("{5E0439CE-2CCA-4606-ABDD-05A9527695A2}")]
    public class WatchVariablesInputAssistantCategory : IWatchVariablesInputAssistantCategory2, ISelector
    {
        public WatchVariablesInputAssistantCategory()
        {
            // Objects implementing IPlcLogicObject or IFolderObject are excluded; the list is
            // exposed through typesToExclude.
            _typesToExclude = new List<Type>();
            _typesToExclude.Add(typeof(IPlcLogicObject));
            _typesToExclude.Add(typeof(PELTELOR.ElreVia.Core.Objects.IFolderObject));
        }

        #region ISelector

        private string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WatchVariablesInputAssistantCategory");
        CategoryFlags _cfFlags = CategoryFlags.UseExternalDeclarationsOnly | CategoryFlags.ShowConstants | CategoryFlags.Picture_Variable_Local;
        /// <summary>
        /// Defaults ask for a structured view of top-level signatures with structuring names;
        /// GetItems overwrites StructuredView and TestIfEmpty on each call.
        /// </summary>
        SelectorFlags _sfFlags = SelectorFlags.StructuredView | SelectorFlags.TopLevelSignaturesOnly | SelectorFlags.UseStructuringNames;

        /// <summary>
        /// Context of the application in which the command shall be executed (inside one PLC)
        /// </summary>
        Guid _guidApplication = Guid.Empty;
        /// <summary>
        /// Guid.Empty means no restriction: a signature is dropped only when this and the context's
        /// ApplicationGuid are both set and differ, so with this set to A, contexts with Guid.Empty
        /// or A pass and one with B is rejected.
        /// </summary>
        public Guid ApplicationGuid
        {
            get { return _guidApplication; }
            set { _guidApplication = value; }
        }

        /// <summary>
        /// Enclosing category
        /// </summary>
        public IInputAssistantCategory2 Category
        {
            get { return this; }      // a selector is its own category
        }

        /// <summary>
        /// Get a flag
        /// </summary>
        public bool GetFlag(SelectorFlags sfFlag)
        {
            return (_sfFlags & sfFlag) == sfFlag;
        }

        /// <summary>
        /// Set a flag
        /// </summary>
        public void SetFlag(SelectorFlags sfFlag, bool bSetTrue)
        {
            if (bSetTrue)
            {
                _sfFlags |= sfFlag;
            }
            else
            {
                _sfFlags &= ~sfFlag;
            }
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
        #endregion

        #region IInputAssistantCategory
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
        #endregion

        #region IInputAssistantCategory2
        private InputAssistantScope _assistantScope;
        /// <summary>
        /// Scope for symbol information search
        /// </summary>
        public InputAssistantScope AssistantScope
        {
            get { return _assistantScope; }
            set { _assistantScope = value; }
        }

        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            // Replaces the scope and current signature from any earlier call, so the callbacks
            // judge against the object last asked about.
            _assistantScope = new InputAssistantScope(nProjectHandle, objectGuid);
            _signCurrent = _assistantScope.GetSignature(nProjectHandle, objectGuid);

            // TestIfEmpty stays set after this returns; GetItems clears it again before
            // collecting.
            SetFlag(SelectorFlags.TestIfEmpty, true);
            IInputAssistantItem[] items = Common.CollectSignatures(this, false, _assistantScope);
            return items.Length == 0;
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            _assistantScope = new InputAssistantScope(nProjectHandle, objectGuid);
            _signCurrent = _assistantScope.GetSignature(nProjectHandle, objectGuid);

            // The argument overrides the stored StructuredView flag, and the collection call then
            // receives the same value.
            SetFlag(SelectorFlags.StructuredView, bStructuredView);
            SetFlag(SelectorFlags.TestIfEmpty, false);

            if (GetFlag(SelectorFlags.StructuredView))
                return Common.CollectSignatures(this, true, _assistantScope);
            return Common.CollectSignatures(this, false, _assistantScope);
        }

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
        #endregion

        /// <summary>
        /// Signature callback (called for each signature)
        /// </summary>
        private bool CollectorCallbackSignature(IPreCompileContext pcc, ISignature signature, ISignature signParent)
        {
            // The application check runs before the signature is validated, so a mismatch returns
            // false even for a null signature.
            if (pcc == null)
                throw new ArgumentNullException("pcc");
            if (_guidApplication != Guid.Empty && pcc.ApplicationGuid != Guid.Empty &&
                _guidApplication != pcc.ApplicationGuid)
                return false;
            if (signature == null)
                throw new ArgumentNullException("signature");
            // A signature is dropped when its parent, if any, or the signature itself fails
            // Common.Check.
            if (signParent != null)
            {
                if (!Common.Check(signParent))
                    return false;
            }
            if (!Common.Check(signature))
                return false;

            switch (signature.POUType)
            {
                case Operator.program:
                case Operator.type:
                    {
                        if (signature.GetFlag(SignatureFlag.IsPragma)) // pragmas
                            return false;
                        return _callbackSignature == null || _callbackSignature(pcc, signature, signParent, _signCurrent);
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Variable callback (called for each variable)
        /// </summary>
        private bool CollectorCallbackVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
        {
            if (pcc == null)
                throw new ArgumentNullException("pcc");
            if (signature == null)
                throw new ArgumentNullException("signature");
            if (variable == null)
                throw new ArgumentNullException("variable");
            // Common.Check receives the signature cast with as to ISignature6, which is null when
            // the object does not implement that interface.
            if (!Common.Check(signature as ISignature6, variable, null))
                return false;
            // Rejections follow in order: properties, non-internal variables of functions, then
            // property-attribute variables unless also marked for monitoring; the rest go to the
            // external delegate with the current signature.
            if (variable.GetFlag(VarFlag.IsProperty))
                return false;
            if ((signature.POUType == Operator.function) && !variable.GetFlag(VarFlag.IsInternal))
                return false;
            if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) && !(variable.HasAttribute(CompileAttributes.ATTRIBUTE_MONITORING)))
                return false;
            return _callbackVariable == null || _callbackVariable(pcc, signature, variable, signTopLevel, _signCurrent);
        }
        #region Common.CollectSignaturesCallbacks
        public Common.CollectSignaturesCallback signatureCallback
        {
            // Each read returns a new delegate bound to this instance, which is how
            // Common.CollectSignatures reaches the private collectors.
            get { return new Common.CollectSignaturesCallback(this.CollectorCallbackSignature); }
        }
        public Common.CollectVariablesCallback variableCallback
        {
            get { return new Common.CollectVariablesCallback(this.CollectorCallbackVariable); }
        }
        public Common.CollectSubSignaturesCallback subSignatureCallback
        {
            get { return null; }
        }
        public int nProjectHandle
        {
            // The primary project's handle, regardless of the handle last given to IsEmpty or
            // GetItems; objectGuid likewise returns Guid.Empty.
            get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; }
        }

        public Guid objectGuid
        {
            get { return Guid.Empty; }
        }

        public PreCompileContextWalker Walker { set { _walker = value; } get { return _walker; } }
        private PreCompileContextWalker _walker;

        public List<Type> typesToExclude { get { return _typesToExclude; } }
        private List<Type> _typesToExclude;

        public TypeClass[] typeClasses { get { return null; } }
        /// <summary>
        /// Current signature from the latest IsEmpty or GetItems call, null before either runs, and
        /// passed as last argument to both external delegates.
        /// </summary>
        private ISignature _signCurrent;
        #endregion
    }
}
