/*
 * Connects a generic network-list (box tree) graphical editor to safety-specific objects. The
 * editor calls through the many adapter interfaces, and each call either forwards to the safety
 * implementation object, the POU editor extension or the environment's object manager, or returns
 * a fixed answer. Initialize must run first, because nearly every member reads the editor, POU
 * editor, provider, project handle and object GUID it stores. Online, GoingOnline takes a
 * monitoring manager, RegisterVarRef and StoreVarRef fill an id table, ReconnectMonitoringEvent
 * subscribes cycle events, and each completed cycle pushes stored references back into the editor.
 * SafetySpecificUpdate compares the new and old network lists and sets flags and deletion counts
 * on each network, which CreateNetworkCell then turns into cell removals, insertions and reuse.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.OnlineUI;
    using PELTELOR.ElreVia.Safety;
    using PELTELOR.ElreVia.Safety.NWLObject;
    using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
    using PELTELOR.ElreVia.SafetyNWLEditor.Test;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Runtime.InteropServices;


    /// <summary>
    /// One object implements all adapter interfaces, so the editor can query each feature through a
    /// single reference; many members have empty bodies or return a constant, and for those hooks
    /// the safety editor does no work.
    /// </summary>
    internal class Adapter : IAdapter, IAdapterSafetyObjectType, IAdapterObjectUpdateEvents, IAdapterInputAssistant,
        IAdapterColors, IAdapterSafetyOperand, IAdapterAutodeclare, IAdapterUpdate, IAdapterExceptions,
        IAdapterDebugBehavior, IAdapterAppearance, IAdapterOnlineHelp, IAdapterStandardCommands,
        IAdapterEditBehavior, IAdapterClipboardFormat, IAdapterMonitoring2, IAdapterMonitoring,
        IAdapterVisibility, IAdapterSafetyChange, IAdapterEditorState, IAdapterCommands, IAdapterSTSnippets,
        IAdapterUpdateSpecificBehavior, IAdapterPaint, IAdapterBoxes, IAdapterToggleNetworkComment,
        IAdapterEnlargeDropTarget, IAdapterSymbolUpdate, IAdapterVanguard, IAdapterNetworkChange
    {
        #region Initialization

        /// <summary>
        /// The hosting editor, used for selection, the undo manager, drop-target state, network
        /// normalization and applying monitor values; it is null until Initialize runs.
        /// </summary>
        private NWLEditor _editor;
        private PELTELOR.ElreVia.Safety.ISafetyPOUEditorExtension _pouEditor;
        private PELTELOR.ElreVia.Safety.ISafetyNWLImplementationObjectProvider _implObjProvider;
        /// <summary>
        /// Project handle and object GUID are copied from the POU editor once in Initialize and
        /// never refreshed; every ImplementationObject access and every direct object-manager read
        /// in this class uses this pair.
        /// </summary>
        private int _nProjectHandle;
        private Guid _guidObj;
        /// <summary>
        /// Null while offline; GoingOnline sets it and GoingOffline clears it, and StoreVarRef,
        /// RegisterVarRef and the cycle handler check it before any monitoring work.
        /// </summary>
        private ISafetyMonitoringManager _monitoringMgr = null;
        /// <summary>
        /// Maps each monitored variable reference to the id the monitoring manager returned when it
        /// was registered; on the standard monitoring path MonitorValueToDisplay reads it by
        /// indexer, so such a reference must have been stored here before its value is displayed.
        /// </summary>
        private Dictionary<IOnlineVarRef6, long> _onlineVarRefToUiId = new Dictionary<IOnlineVarRef6, long>();
        /// <summary>
        /// Flow-monitored references that have no manager id; each one is refreshed on every
        /// completed cycle and the list is emptied by StopMonitoring and ClearTablesAndUnregister.
        /// </summary>
        private List<IOnlineVarRef> _complexVarRefs = new List<IOnlineVarRef>();
        public Adapter()
        { }

        /// <summary>
        /// The two object parameters are cast explicitly, so an object of the wrong type throws
        /// InvalidCastException here rather than later; the project handle and GUID can only be
        /// read after the POU editor cast succeeds.
        /// </summary>
        public void Initialize(PELTELOR.ElreVia.SafetyNWLEditor.NWLEditor editor, object pouEditor, object implObjProvider)
        {
            _editor = editor;
            _pouEditor = (PELTELOR.ElreVia.Safety.ISafetyPOUEditorExtension)pouEditor;
            _implObjProvider = (PELTELOR.ElreVia.Safety.ISafetyNWLImplementationObjectProvider)implObjProvider;
            _nProjectHandle = _pouEditor.ProjectHandle;
            _guidObj = _pouEditor.ObjectGuid;
        }

        /// <summary>
        /// Fetched anew on every access rather than cached, so the result reflects the current
        /// stored object; it is null once the object no longer exists, and the read-only object is
        /// handed to the provider to extract the NWL implementation.
        /// </summary>
        private PELTELOR.ElreVia.Safety.ISafetyNWLImplementationObject ImplementationObject
        {
            get
            {
                if (!APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _guidObj))
                    return null;
                IObject obj = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _guidObj).Object;
                System.Diagnostics.Debug.Assert(obj != null);
                return _implObjProvider.GetSafetyNWLImplementationObject(obj);
            }
        }

        #endregion

        #region IAdapter-Members

        public object CreateNWLImplementationObject()
        {
            return APEnvironment.CreateSafetyNWLImplementationObject();
        }

        /// <summary>
        /// With bToModify the POU editor must hand back an object that really is open for
        /// modification, otherwise null is returned; in both modes the object must be a safety POU
        /// whose implementation is a safety NWL implementation, or ArgumentException is thrown.
        /// </summary>
        public object GetImplementationObject(bool bToModify)
        {
            IMetaObject aoResult = null;
            if (bToModify)
                aoResult = _pouEditor.GetObjectToModify();
            else
                aoResult = _pouEditor.GetObjectToRead();

            if ((bToModify && ((aoResult == null) || !aoResult.IsToModify)))
                return null;

            ISafetyPOUObject pou = aoResult.Object as ISafetyPOUObject;
            if (pou != null)
            {
                ISafetyNWLImplementationObject impl = pou.Implementation as ISafetyNWLImplementationObject;
                if (impl != null)
                    return impl;
            }
            throw new ArgumentException("Wrong type.");
        }

        /// <summary>
        /// The bCommit flag does not influence anything here; saving amounts to running the
        /// editor's general pre-command actions.
        /// </summary>
        public void Save(bool bCommit)
        {
            _editor.GeneralActionsBeforeCommand();
        }

        #endregion

        #region IAdapterSafetyObjectType-Members

        /// <summary>
        /// Each of the three owner-kind properties returns false when the object has vanished, so
        /// callers get a plain boolean instead of a null check.
        /// </summary>
        public bool IsSafetyBasicPOUObject
        {
            get
            {
                ISafetyNWLImplementationObject implObj = ImplementationObject;
                return (implObj != null) ? implObj.IsOwnerSafetyBasicPOUObject() : false;
            }
        }

        public bool IsSafetyExtendedPOUObject
        {
            get
            {
                ISafetyNWLImplementationObject implObj = ImplementationObject;
                return (implObj != null) ? implObj.IsOwnerSafetyExtendedPOUObject() : false;
            }
        }

        public bool IsSafetyExternalPOUObject
        {
            get
            {
                ISafetyNWLImplementationObject implObj = ImplementationObject;
                return (implObj != null) ? implObj.IsOwnerSafetyExternalPOUObject() : false;
            }
        }

        #endregion

        #region IAdapterObjectUpdateEvents

        public void AttachObjectUpdateEvents()
        {
        }

        public void DetachObjectUpdateEvents()
        {
        }

        #endregion

        #region IAdapterInputAssistant

        [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public Operator[] InputAssistantTypes
        {
            // The input assistant offers only these two operator categories; a new array is built
            // on each read, so callers may change it without affecting later reads.
            get { return new Operator[]{Operator.CALL, Operator.nationalLibrary}; }
        }

        public PELTELOR.ElreVia.InputAssistant.IFBDImplementationKeywordsInputAssistantCategory InputAssistantKeywordsCategory
        {
            get { return new InputAssistantCategorySafetyOperators(); }
        }

        public PELTELOR.ElreVia.InputAssistant.IConversionOperatorsInputAssistantCategory InputAssistantConversionOperatorsCategory
        {
            get { return new InputAssistantCategorySafetyConversionOperators(); }
        }

        public bool InputAssistantEnableWithNamespace
        {
            get { return false; }
        }

        public bool InputAssistantAddPOUsCategory
        {
            get { return false; }
        }

        public bool InputAssistantShowAddressColumn
        {
            get { return false; }
        }

        public bool InputAssistantSeparateLocalAndGlobalVars
        {
            get { return true; }
        }

        public PELTELOR.ElreVia.InputAssistant.AcceptSignatureEventHandler InputAssistantCallbackSignatureOnlyLocal
        {
            get { return new PELTELOR.ElreVia.InputAssistant.AcceptSignatureEventHandler(OnInputAssistantSignatureAcceptOnlyLocal); }
        }

        public PELTELOR.ElreVia.InputAssistant.AcceptVariableEventHandler InputAssistantCallbackVariableOnlyLocal
        {
            get { return new PELTELOR.ElreVia.InputAssistant.AcceptVariableEventHandler(OnInputAssistantVariableAcceptOnlyLocal); }
        }

        public PELTELOR.ElreVia.InputAssistant.AcceptSignatureEventHandler InputAssistantCallbackSignatureOnlyGlobal
        {
            get { return new PELTELOR.ElreVia.InputAssistant.AcceptSignatureEventHandler(OnInputAssistantSignatureAcceptOnlyGlobal); }
        }

        public bool InputAssistantUseKeywordsInVariables
        {
            get { return false; }
        }

        /// <summary>
        /// The button stays visible unless the OEM customization defines the flag; the stored value
        /// is cast to bool, so a value of another type throws an InvalidCastException to the
        /// caller.
        /// </summary>
        public bool HideInputAssistantButton
        {
            get
            {
                bool bHide = false;
                if (APEnvironment.Engine.OEMCustomization.HasValue(
                    NWLEditor.CSTCATEGORY_SAFETYEDITOR, "NoHelpButtonInFBD"))
                    bHide = (bool)APEnvironment.Engine.OEMCustomization.GetValue(
                        NWLEditor.CSTCATEGORY_SAFETYEDITOR, "NoHelpButtonInFBD");
                return bHide;
            }
        }

        /// <summary>
        /// Local filter: a signature passes only when it belongs to the object currently being
        /// edited, that is, its GUID equals signCurrent's. Variables and every other POU type are
        /// rejected outright. Example: a CALL signature of another POU has a different GUID and
        /// returns false, while the same CALL type on the current POU returns true. A null
        /// signCurrent rejects everything.
        /// </summary>
        internal bool OnInputAssistantSignatureAcceptOnlyLocal(
            IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature signCurrent)
        {
            PELTELOR.ElreVia.Core.LanguageModel.Operator poutype = signature.POUType;
            switch (poutype)
            {
                case PELTELOR.ElreVia.Core.LanguageModel.Operator.Variable:
                    return false;
                case PELTELOR.ElreVia.Core.LanguageModel.Operator.Box:
                    if ((signCurrent != null) && (signature.ObjectGuid == signCurrent.ObjectGuid))
                        return true;
                    return false;
                case PELTELOR.ElreVia.Core.LanguageModel.Operator.CALL:
                case PELTELOR.ElreVia.Core.LanguageModel.Operator.nationalLibrary:
                case PELTELOR.ElreVia.Core.LanguageModel.Operator.standardLibrary:
                    if ((signCurrent != null) && (signature.ObjectGuid == signCurrent.ObjectGuid))
                        return true;
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Every variable is accepted here; local filtering is done only at signature level.
        /// </summary>
        internal bool OnInputAssistantVariableAcceptOnlyLocal(IPreCompileContext pcc, ISignature signature,
            IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {
            return true;
        }

        /// <summary>
        /// Global filter in two stages. First, a signature whose owner exists and is neither a
        /// safety code object nor a logical device below one is rejected. Then only Variable
        /// signatures remain, and they pass only when the safety checker allows external
        /// declarations for the code class of the current signature; for functions the signature
        /// must also carry the global_init_slot attribute.
        /// </summary>
        internal bool OnInputAssistantSignatureAcceptOnlyGlobal(
            IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature signCurrent)
        {
            try
            {
                // Any exception while looking up the owner is swallowed, so a failed lookup skips
                // the owner check instead of rejecting the signature.
                IMetaObjectStub mosOwner = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, signature.ObjectGuid);
                if ((mosOwner != null) && !(typeof(PELTELOR.ElreVia.Safety.ISafetyCodeObject).IsAssignableFrom(mosOwner.ObjectType)))
                    if (!IsSafetyDevice(mosOwner))
                        return false;
            }
            catch
            {
            }

            // The edited object itself is expected to exist; this stub is checked only by the
            // debug assertion.
            IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _guidObj);
            System.Diagnostics.Debug.Assert(metaObj != null);

            if (signature.POUType != PELTELOR.ElreVia.Core.LanguageModel.Operator.Variable)
                return false;

            // The current signature's POU type, not the candidate's, decides the code class; for
            // example a current CALL in an extended POU maps to ExtendedCode.
            PELTELOR.ElreVia.SafetyChecker.CodeChecker.CodeClass sigCC = SignatureCodeClass(signCurrent.POUType);
            bool bGlobalVarsAllowed = APEnvironment.SafetyCheckerService.SomeExternalDeclarationsAllowed(sigCC);
            // Example: current Box in a non-extended POU gives CodeClass.Function; if the checker
            // allows external declarations for it, only signatures with global_init_slot are
            // accepted, otherwise all are rejected.
            if (bGlobalVarsAllowed && sigCC == CodeClass.Function)
                return signature.HasAttribute("global_init_slot");
            return bGlobalVarsAllowed;
        }

        /// <summary>
        /// Only logical devices qualify; the parent chain is then walked upward until a safety code
        /// object is found (true), the parent GUID is empty, or the parent no longer exists
        /// (false). Exceptions during the walk also give false.
        /// </summary>
        private static bool IsSafetyDevice(IMetaObjectStub mos)
        {
            if ((mos == null) || (!typeof(PELTELOR.ElreVia.DeviceObject.ILogicalDevice).IsAssignableFrom(mos.ObjectType)))
                return false;
            try
            {
                while ((mos != null) && Guid.Empty != mos.ParentObjectGuid)
                {
                    if (!APEnvironment.ObjectMgr.ExistsObject(mos.ProjectHandle, mos.ParentObjectGuid))
                        break;

                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                    if (typeof(PELTELOR.ElreVia.Safety.ISafetyCodeObject).IsAssignableFrom(mos.ObjectType))
                        return true;
                }
            }
            catch (Exception) { }

            return false;
        }

        /// <summary>
        /// Maps a POU type to a checker code class using the owner kind of the edited POU: Box
        /// gives SafetyFunctionBlock in an extended POU, otherwise Function; CALL gives
        /// SafetyProgram for an external POU, ExtendedCode for an extended one, otherwise
        /// NormalCode; any other type gives None. The object is read from the object manager on
        /// each call.
        /// </summary>
        internal PELTELOR.ElreVia.SafetyChecker.CodeChecker.CodeClass SignatureCodeClass(PELTELOR.ElreVia.Core.LanguageModel.Operator poutype)
        {
            ISafetyPOUObject spou = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _guidObj).Object as PELTELOR.ElreVia.Safety.ISafetyPOUObject;
            System.Diagnostics.Debug.Assert(spou != null);
            ISafetyNWLImplementationObject snwlimpl = spou.Implementation as PELTELOR.ElreVia.Safety.ISafetyNWLImplementationObject;
            System.Diagnostics.Debug.Assert(snwlimpl != null);

            switch (poutype)
            {
                case Operator.Box:
                    return snwlimpl.IsOwnerSafetyExtendedPOUObject() ? CodeClass.SafetyFunctionBlock : CodeClass.Function;
                case Operator.CALL:
                    return snwlimpl.IsOwnerSafetyExternalPOUObject() ? CodeClass.SafetyProgram : (snwlimpl.IsOwnerSafetyExtendedPOUObject() ? CodeClass.ExtendedCode : CodeClass.NormalCode);
                default:
                    return CodeClass.None;
            }
        }
        #endregion

        #region IAdapterColors

        /// <summary>
        /// Edit-state colors come from the shared safety color table, so the editor's added,
        /// changed, deleted and inserted markings match the other safety editors.
        /// </summary>
        public System.Drawing.Color ColorAdded
        {
            get { return APEnvironment.SafetyColors.Colors.SafetyColorEditAdded; }
        }

        public System.Drawing.Color ColorChanged
        {
            get { return APEnvironment.SafetyColors.Colors.SafetyColorEditChanged; }
        }

        public System.Drawing.Color ColorDeleted
        {
            get { return APEnvironment.SafetyColors.Colors.SafetyColorEditDeleted; }
        }

        public System.Drawing.Color ColorInserted
        {
            get { return APEnvironment.SafetyColors.Colors.SafetyColorEditInserted; }
        }

        #endregion

        #region IAdapterSafetyOperand

        /// <summary>
        /// The operand must implement the safety operand interface, because the flag is only
        /// available there.
        /// </summary>
        public void SetOperandEmptyPin(PELTELOR.ElreVia.Safety.NWLObject.IOperand iop, bool value)
        {
            (iop as PELTELOR.ElreVia.Safety.ISafetyOperand).EmptyPin = value;
        }

        /// <summary>
        /// Maintains empty-pin flags. For a box, each operand input is cleared when the box
        /// instance has a null expression; otherwise an input whose expression is exactly the empty
        /// string is marked empty and others are left as they were. For an assignment, an operand
        /// on the right side is always cleared. Any other item kind is left untouched.
        /// </summary>
        public void CheckOperandEmptyPins(PELTELOR.ElreVia.Safety.NWLObject.INWLItem item)
        {
            if (item is PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeBox)
            {
                PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeBox ibtb = item as PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeBox;
                foreach (PELTELOR.ElreVia.Safety.NWLObject.IBoxTree ibt in ibtb.InputItemList)
                {
                    if (ibt is PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeOperand)
                    {
                        PELTELOR.ElreVia.Safety.NWLObject.IOperand iop = (ibt as PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeOperand).Operand;
                        // Example: a box whose instance expression is null clears every operand
                        // input, even one with an empty expression; with instance "fb1" an input
                        // with expression "" gets EmptyPin true.
                        if (ibtb.Instance.OperandExpr == null)
                        {
                            this.SetOperandEmptyPin(iop, false);
                        }
                        else
                        {
                            // A null operand expression is not equal to string.Empty, so it is not
                            // marked empty.
                            if (string.Empty == iop.OperandExpr)
                            {
                                this.SetOperandEmptyPin(iop, true);
                            }
                        }
                    }
                }
            }
            else if (item is PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeAssign)
            {
                PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeAssign ibta = item as PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeAssign;
                if (ibta.RValue is PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeOperand)
                {
                    PELTELOR.ElreVia.Safety.NWLObject.IOperand iop = (ibta.RValue as PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeOperand).Operand;
                    this.SetOperandEmptyPin(iop, false);
                }
            }
        }

        #endregion

        #region IAdapterAutodeclare

        /// <summary>
        /// A service supplied through the OEM customization key replaces the one built from the
        /// implementation object; the result is converted with as, so an object that is not an
        /// auto-declare service gives null.
        /// </summary>
        public PELTELOR.ElreVia.AutoDeclare.IAutoDeclareService CreateAutoDeclareService()
        {
            ISafetyAutoDeclareService serv = ImplementationObject.CreateSafetyAutoDeclareService();
            if (APEnvironment.Engine.OEMCustomization.HasValue(null, "SafetyOEMAutoDeclareService"))
            {
                serv = (ISafetyAutoDeclareService)APEnvironment.Engine.OEMCustomization.GetValue(null, "SafetyOEMAutoDeclareService");
            }
            else
            {
                serv = ImplementationObject.CreateSafetyAutoDeclareService();
            }
            PELTELOR.ElreVia.AutoDeclare.IAutoDeclareService ret = serv as PELTELOR.ElreVia.AutoDeclare.IAutoDeclareService;
            return ret;
        }

        /// <summary>
        /// The safety service receives the POU editor, the invocation flag, the preselected type
        /// and the expression; stContent is not passed on.
        /// </summary>
        public string InvokeAutoDeclare(PELTELOR.ElreVia.AutoDeclare.IAutoDeclareService service,
            string stContent, bool bInvokedByCommand, string stPreselectedType, string stExpression)
        {
            PELTELOR.ElreVia.Safety.ISafetyAutoDeclareService serv = service as PELTELOR.ElreVia.Safety.ISafetyAutoDeclareService;
            System.Diagnostics.Debug.Assert(serv != null);
            return serv.Invoke(_pouEditor, bInvokedByCommand, stPreselectedType, stExpression);
        }

        #endregion

        #region IAdapterUpdate

        /// <summary>
        /// The update members forward to the safety implementation object; the passed object must
        /// implement the safety NWL interface.
        /// </summary>
        public void SaveObjectCopy(PELTELOR.ElreVia.Safety.NWLObject.INWLImplementationObject implObj)
        {
            (implObj as PELTELOR.ElreVia.Safety.ISafetyNWLImplementationObject).SaveObjectCopy();
        }

        public void TriggerUpdate(PELTELOR.ElreVia.Safety.NWLObject.INWLImplementationObject implObj)
        {
            (implObj as PELTELOR.ElreVia.Safety.ISafetyNWLImplementationObject).TriggerUpdate();
        }

        public void AppendNetworkWithoutUpdate(PELTELOR.ElreVia.Safety.NWLObject.INWLImplementationObject implObj, PELTELOR.ElreVia.Safety.NWLObject.INetwork inw)
        {
            (implObj as PELTELOR.ElreVia.Safety.ISafetyNWLImplementationObject).AppendNetworkWithoutUpdate(inw);
        }

        public void InsertNetworkWithoutUpdate(PELTELOR.ElreVia.Safety.NWLObject.INWLImplementationObject implObj, int nIndex, PELTELOR.ElreVia.Safety.NWLObject.INetwork inw)
        {
            (implObj as PELTELOR.ElreVia.Safety.ISafetyNWLImplementationObject).InsertNetworkWithoutUpdate(nIndex, inw);
        }

        public void RemoveNetworkWithoutUpdate(PELTELOR.ElreVia.Safety.NWLObject.INWLImplementationObject implObj, int nIndex)
        {
            (implObj as PELTELOR.ElreVia.Safety.ISafetyNWLImplementationObject).RemoveNetworkWithoutUpdate(nIndex);
        }

        public void InvalidateFBD(INetworkWithIL inwil)
        {
        }

        public void InvalidateIL(INetworkWithIL inwil)
        {
        }

        #endregion

        #region IAdapterExceptions

        public void SaveItself(bool bCommit)
        {
        }

        /// <summary>
        /// The exception is returned, not thrown; the caller decides whether to raise it.
        /// </summary>
        public Exception EditorNotInitializedException()
        {
            return new SafetyException(PELTELOR.ElreVia.Safety.StringsSafety.InternalErrorOccured);
        }

        #endregion

        #region IAdapterDebugBehavior

        public Icon EditorIcon
        {
            get { return PELTELOR.ElreVia.SafetyNWLEditor.APEnvironment.SafetyColors.Icons.SafetyIconNWL; }
        }

        #endregion

        #region IAdapterAppearance

        #endregion

        #region IAdapterOnlineHelp


        /// <summary>
        /// Keyword found by the last GetOnlineHelpUrl call; reset to null at the start of every
        /// such call.
        /// </summary>
        string _stTemporaryOnlineHelpKeyword = null;

        public string GetOnlineHelpKeyword()
        {
            return _stTemporaryOnlineHelpKeyword;
        }

        /// <summary>
        /// Starts from the editor's default help topic. When the edited object yields a non-empty
        /// content string for the current selection, null is returned and the keyword becomes
        /// available through GetOnlineHelpKeyword, so the URL must be requested before the keyword.
        /// Any exception falls back to the default topic.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            long nPosition;
            int nLength;
            string stUrl = OnlineHelpTopics.CTRL_NWL_EDITOR;
            _stTemporaryOnlineHelpKeyword = null;
            _editor.GetSelection(out nPosition, out nLength);

            try
            {
                IMetaObject impro = _editor.GetObjectToRead();
                if (impro != null)
                {
                    _stTemporaryOnlineHelpKeyword = impro.Object.GetContentString
                                    (ref nPosition, ref nLength, true);
                    if (!string.IsNullOrEmpty(_stTemporaryOnlineHelpKeyword))
                    {
                        stUrl = null;
                        return stUrl;
                    }
                }
            }
            catch { }

            return stUrl;
        }
        #endregion

        #region IAdapterStandardCommands

        /// <summary>
        /// With a network selected, any of the five safety formats can be pasted into it; with no
        /// network selected only whole networks or network lists can be pasted.
        /// </summary>
        public bool CanPaste(NWLCurrentSelection curSel)
        {
            if (curSel.CurrentNetwork != null)
            {
                if (Common.IsFormatInClipboard(ClipboardTree)
                || Common.IsFormatInClipboard(ClipboardNetworkList)
                || Common.IsFormatInClipboard(ClipboardNetwork)
                || Common.IsFormatInClipboard(ClipboardTreeInLine)
                || Common.IsFormatInClipboard(ClipboardOperand))
                    return true;
            }
            else
            {
                if (Common.IsFormatInClipboard(ClipboardNetworkList)
                || Common.IsFormatInClipboard(ClipboardNetwork))
                    return true;
            }

            return false;
        }
        #endregion

        #region IAdapterEditBehavior

        /// <summary>
        /// Returns the index of the first input typed SAFEBOOL, or 0 when there is none. Example:
        /// input types [INT, SAFEBOOL, SAFEBOOL] give 1; [INT, INT] give 0.
        /// </summary>
        public int PreferableInput(PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeBox ibtb)
        {
            int nResult = 0;
            for (int i = 0; i < ibtb.InputParams.Types.Length; i++)
            {
                if (ibtb.InputParams.Types[i] == SafetyTypes.stSAFEBOOL)
                {
                    nResult = i;
                    break;
                }
            }
            return nResult;
        }

        /// <summary>
        /// Picks the first input that is not an empty operand; if every input is an empty operand,
        /// the first input of a safe type; failing both, 0. Example: inputs [empty operand, "x"]
        /// give 1; two empty operands with types [INT, SAFEINT] give 1, assuming SafetyTypes.IsSafe
        /// accepts SAFEINT.
        /// </summary>
        public int MainInput(PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeBox ibtb)
        {
            System.Diagnostics.Debug.Assert(ibtb != null);

            int nResult = -1;
            if (ibtb.InputItemList != null)
            {
                for (int i = 0; i < ibtb.InputItemList.Length; i++)
                {
                    System.Diagnostics.Debug.Assert(ibtb.InputItemList[i] != null, "Internal error: InputItems must not be null!");

                    // An input is skipped only when it is an operand item, reports IsOperand and
                    // has a null or empty expression; any box or assignment input counts as
                    // filled.
                    if ((ibtb.InputItemList[i] as PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeOperand) != null &&
                        (ibtb.InputItemList[i] as PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeOperand).IsOperand() &&
                        string.IsNullOrEmpty((ibtb.InputItemList[i] as PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeOperand).Operand.OperandExpr))
                    { }
                    else
                    {
                        nResult = i;
                        break;
                    }
                }

                if ((nResult < 0) && (ibtb.InputParams != null) && (ibtb.InputParams.Types != null))
                {
                    for (int i = 0; i < ibtb.InputParams.Types.Length; i++)
                    {
                        if (SafetyTypes.IsSafe(ibtb.InputParams.Types[i]))
                        {
                            nResult = i;
                            break;
                        }
                    }
                }
            }
            if (nResult < 0)
                nResult = 0;
            return nResult;
        }

        /// <summary>
        /// Always -1, so no box-specific smart delete takes place.
        /// </summary>
        public int SmartDelete(PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeBox ibtb)
        {
            int nResult = -1;
            return nResult;
        }
        #endregion

        #region IAdapterBoxes

        /// <summary>
        /// Both members assign the network's one Tree property, so any existing tree is replaced;
        /// the index is not used.
        /// </summary>
        public void AppendOrSetTree(NWLCurrentSelection curSel, IBoxTree ibt)
        {
            (curSel.CurrentNetwork as ISafetyNetwork).Tree = ibt;
        }

        public void ReplaceOrSetTree(NWLCurrentSelection curSel, int nIndex, IBoxTree ibt)
        {
            (curSel.CurrentNetwork as ISafetyNetwork).Tree = ibt;
        }

        /// <summary>
        /// The current tree becomes the new box's preferred input (first SAFEBOOL input, else 0)
        /// and the box becomes the root. Example: tree X and a box with input types [BOOL,
        /// SAFEBOOL] give a box with X at input 1. A box without inputs simply replaces the tree.
        /// </summary>
        public void AppendBoxToNetwork(NWLCurrentSelection curSel, IBoxTreeBox ibtb)
        {
            IBoxTree ibtCurrent = (curSel.CurrentNetwork as ISafetyNetwork).Tree;
            if (ibtb.InputItemList.Length != 0 && ibtCurrent != null)
                ibtb.SetInputTree(PreferableInput(ibtb), ibtCurrent);
            (curSel.CurrentNetwork as ISafetyNetwork).Tree = ibtb;
        }

        public IBoxTreeVisitor CreateTreeModificationProcessor(IModification2 modification, IBoxTree ibtToSkip)
        {
            return new BoxTreeChangeFlagSetter(modification, ibtToSkip);
        }

        public IBoxTreeVisitor CreateSafetySetter(ISignature signature, IPreCompileContext precom)
        {
            return new BoxTreeSafetySetter(signature, precom);
        }

        public void AcceptModificationProcessor(IBoxTree ibt, IBoxTreeVisitor processor)
        {
            ibt.Visit(processor);
        }

        public void InsertExecuteBox()
        {
        }

        public void RepairImplementation()
        {
        }

        /// <summary>
        /// Acts only for one specific kind of focused element, otherwise returns -1. A top-level
        /// assignment with a valid item index is removed from the network and the network id is
        /// returned; a nested one is replaced in its grandparent by its right-hand value, whose id
        /// is returned. The network is normalized in both cases.
        /// </summary>
        public long TrySpecificDelete(NWLCurrentSelection curSel)
        {
            long nResult = -1;
            if (curSel.TypeOfFocusedElement == 87960930222080L)
            {
                IBoxTreeAssign ibta = curSel.Parent as IBoxTreeAssign;
                if (curSel.ParentParent == null && curSel.IndexNetworkItem != -1)
                {
                    curSel.CurrentNetwork.RemoveNetworkItem(curSel.IndexNetworkItem);
                    nResult = curSel.CurrentNetwork.Id;
                }
                else if (curSel.ParentParent != null)
                {
                    curSel.ParentParent.SetInputTree(curSel.IndexInParentParent, ibta.RValue);
                    nResult = ibta.RValue.Id;
                }
                _editor.NormalizeNetwork(curSel.CurrentNetwork);
            }
            return nResult;
        }

        public void SetItemSafe(INWLItem item, bool bSafe)
        {
            (item as ISafetyNWLItem).Safe = bSafe;
        }

        public bool GetItemSafe(INWLItem item)
        {
            return (item as ISafetyNWLItem).Safe;
        }

        #endregion

        #region IAdapterClipboardFormat

        /// <summary>
        /// Clipboard format names for the safety editor; CanPaste checks the clipboard against
        /// these same strings.
        /// </summary>
        public string ClipboardNetworkList
        {
            get { return "NWL_SAFETY_NetworkList"; }
        }

        public string ClipboardNetwork
        {
            get { return "NWL_SAFETY_Network"; }
        }

        public string ClipboardTree
        {
            get { return "NWL_SAFETY_Tree"; }
        }

        public string ClipboardTreeInLine
        {
            get { return "NWL_SAFETY_TreeInline"; }
        }

        public string ClipboardOperand
        {
            get { return "NWL_SAFETY_Operand"; }
        }

        #endregion

        #region IAdapterMonitoring2

        /// <summary>
        /// The stored object must implement the safety user code interface, because the explicit
        /// cast throws otherwise.
        /// </summary>
        public bool InOnlineMode(OnlineState onlineState)
        {
            IObject pou = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _guidObj).Object;
            bool b = ((PELTELOR.ElreVia.Safety.ISafetyUserCodeObject)pou).EnterOnlineMode(onlineState);
            return b;
        }

        /// <summary>
        /// Only fetches the manager; event subscription is done separately through
        /// ReconnectMonitoringEvent.
        /// </summary>
        public void GoingOnline()
        {
            _monitoringMgr = ImplementationObject.GetMonitoringManager();
        }

        /// <summary>
        /// Monitoring is stopped first so the event handlers are detached and the tables emptied
        /// while the manager is still set.
        /// </summary>
        public void GoingOffline()
        {
            StopMonitoring();
            _monitoringMgr = null;
        }

        /// <summary>
        /// Passing true only unsubscribes; both tables are emptied so references from a previous
        /// session are not applied again.
        /// </summary>
        public void StopMonitoring()
        {
            ReconnectMonitoringEvent(true);
            _onlineVarRefToUiId.Clear();
            _complexVarRefs.Clear();
        }

        /// <summary>
        /// Unlike StopMonitoring this also clears all cells and the shared converter table, but the
        /// id table is kept.
        /// </summary>
        public void ClearTablesAndUnregister(GfxEdControl gfxEdControl)
        {
            gfxEdControl.Cells.Clear();
            ReconnectMonitoringEvent(true);
            _complexVarRefs.Clear();
            ConverterTable.Singleton.Clear();
        }

        /// <summary>
        /// Handlers are always removed before they are added, so repeated calls never attach the
        /// same handler twice; removing a delegate that is not attached is a no-op in C#. Both the
        /// normal and the flow cycle events go to the same handler.
        /// </summary>
        public void ReconnectMonitoringEvent(bool bDisconnectOnly)
        {
            ISafetyNWLImplementationObject impro = ImplementationObject;
            if (impro != null)
            {
                ISafetyApplicationObject3 appObj = ImplementationObject.FindParentSafetyAppObject() as ISafetyApplicationObject3;
                if (appObj != null)
                {
                    appObj.CycleCompleted -= new MonitoringCycleCompletedEventHandler(OnMonitoringCycleCompleted);
                    appObj.FlowCycleCompleted -= new MonitoringCycleCompletedEventHandler(OnMonitoringCycleCompleted);
                    if (!bDisconnectOnly)
                    {
                        appObj.CycleCompleted += new MonitoringCycleCompletedEventHandler(OnMonitoringCycleCompleted);
                        appObj.FlowCycleCompleted += new MonitoringCycleCompletedEventHandler(OnMonitoringCycleCompleted);
                    }
                }
            }
        }

        /// <summary>
        /// On each completed cycle every id-mapped reference is re-applied, but only while a
        /// manager is set; flow references are applied unconditionally.
        /// </summary>
        private void OnMonitoringCycleCompleted(object sender, MonitoringCycleCompletedEventArgs e)
        {
            foreach (KeyValuePair<IOnlineVarRef6, long> kvp in _onlineVarRefToUiId)
            {
                IOnlineVarRef6 ovr = kvp.Key;
                if (_monitoringMgr != null)
                    _editor.ApplyMonitorState(ovr, e.CurrentCycle);
            }

            foreach (IOnlineVarRef ovr in _complexVarRefs)
                _editor.ApplyMonitorState(ovr, e.CurrentCycle);
        }
        #endregion

        #region IAdapterMonitoring

        /// <summary>
        /// Returns the placeholder unless the reference state is Good. For a good reference, which
        /// value is shown depends on whether flow is enabled and which monitoring tags the
        /// expression carries; combinations that fit none of the three displayable cases also fall
        /// back to the placeholder.
        /// </summary>
        public string MonitorValueToDisplay(IOnlineVarRef onlineVarRef, GfxCell cell,
            IConverterToIEC converter, ulong ulCurrentCycle,
            ref bool bMonitoredValueShorten, bool flowEnabled)
        {
            string stMonitorString = string.Empty;
            switch (onlineVarRef.State)
            {
                case VarRefState.Good:
                    NWLMonitoringTextCell monText = cell as NWLMonitoringTextCell;
                    IMonitoringExpression3 me = null;
                    PELTELOR.ElreVia.SafetyEditor.ISafetyMonitoringTag tag = null;

                    ISafetyFlowTag flowtag = null;

                    if (onlineVarRef is IOnlineVarRef6)
                        me = ((IOnlineVarRef6)onlineVarRef).GetMonitoringExpression();
                    if (me != null)
                    {
                        tag = me.GetMonitoringExpressionTag(AppCommon.MONITORINGVALUETAG) as PELTELOR.ElreVia.SafetyEditor.ISafetyMonitoringTag;
                        flowtag = me.GetMonitoringExpressionTag(AppCommon.FLOWVALUETAG) as ISafetyFlowTag;
                    }

                    object value = null;
                    // Standard monitoring: flow off, a monitoring tag and no flow tag. The
                    // reference must be an IOnlineVarRef6 stored by StoreVarRef, because its id is
                    // read from the table by indexer.
                    if (flowEnabled == false && tag != null && flowtag == null)
                    {
                        // standard monitoring enabled and no flow calculations
                        // value is always correct
                        long nId = _onlineVarRefToUiId[(IOnlineVarRef6)onlineVarRef];
                        // Without a version-2 manager the value stays null and is compared to the
                        // placeholder as null.
                        ISafetyMonitoringManager2 sMonMgr2 = _monitoringMgr as ISafetyMonitoringManager2;
                        if (sMonMgr2 != null)
                            value = sMonMgr2.GetMonitoringValue(nId, ulCurrentCycle, tag, me.VarRef.AddressInfo);

                        // A value whose text equals the placeholder is shown as the placeholder
                        // itself rather than converted by type.
                        if (ImplementationObject.MonitoringPlaceHolder == (value == null ? null : value.ToString()))
                            stMonitorString = ImplementationObject.MonitoringPlaceHolder;
                        else
                        {
                            // When a test data manipulation manager is present, it may replace the
                            // incoming value before it is formatted.
                            if (TestHelper.DataManipulationManager != null)
                                value = TestHelper.DataManipulationManager.ManipulateIncomingObject(value, "ImplMonValue");

                            stMonitorString = Common.GetTextDisplay(value, onlineVarRef.Expression.Type,
                                monText.Online, converter, ref bMonitoredValueShorten);
                        }
                    }
                    else if (flowEnabled == true && flowtag != null && tag == null)
                    {
                        // flow tag display with flow enabled
                        stMonitorString = Common.GetTextDisplay(flowtag.Value, onlineVarRef.Expression.Type,
                            monText.Online, converter, ref bMonitoredValueShorten);

                    }
                    else if (flowEnabled == true && flowtag == null && tag == null)
                    {
                        // flow enabled without tags: display the plain value
                        if (onlineVarRef.Value != null)
                        {
                            // Flow without tags shows the reference's own value, or the
                            // placeholder if it has none yet.
                            stMonitorString = Common.GetTextDisplay(onlineVarRef.Value, onlineVarRef.Expression.Type,
                                monText.Online, converter, ref bMonitoredValueShorten);
                        }
                        else
                        {
                            stMonitorString = ImplementationObject.MonitoringPlaceHolder;
                        }
                    }
                    else
                    {
                        // nothing to display for sure
                        stMonitorString = ImplementationObject.MonitoringPlaceHolder;
                    }
                    break;

                default:
                    stMonitorString = ImplementationObject.MonitoringPlaceHolder;
                    break;
            }

            return stMonitorString;
        }

        //
        // Return Color for TRUE or Transpartent for no color
        //
        public Color GetBooleanLinesTrueMonitoringColor()
        {
            // Transparent means no color; a missing key or any exception, such as a stored value
            // that is not a Color, also gives Transparent.
            Color colTrans = Color.Transparent;
            try
            {
                if (APEnvironment.Engine.OEMCustomization.HasValue(null, "SafetyBooleanLinesTrueMonitoringColor"))
                {
                   Color col = (Color)APEnvironment.Engine.OEMCustomization.GetValue(null, "SafetyBooleanLinesTrueMonitoringColor");
                   return col;
                }
            }
            catch (System.Exception) { }

            return colTrans;
        }

        //
        // Return Color for FALSE or Transparent for no color
        //
        public Color GetBooleanLinesFalseMonitoringColor()
        {
            // Same pattern as the TRUE color, using the FALSE customization key.
            Color colTrans = Color.Transparent;
            try
            {
                if (APEnvironment.Engine.OEMCustomization.HasValue(null, "SafetyBooleanLinesFalseMonitoringColor"))
                {
                   Color col = (Color)APEnvironment.Engine.OEMCustomization.GetValue(null, "SafetyBooleanLinesFalseMonitoringColor");
                   return col;
                }
            }
            catch (System.Exception) { }

            return colTrans;
        }


        //
        // Return true or false for declaration monitoring
        //
        public bool GetNoDeclarationMonitoring()
        {
            // Defaults to false; a missing key or a stored value that is not a bool keeps the
            // default.
            bool bNoDeclarationsMonitoring = false;
            try
            {
                if (APEnvironment.Engine.OEMCustomization.HasValue(null, "SafetyNoDeclarationMonitoring"))
                {
                    bNoDeclarationsMonitoring = (bool)APEnvironment.Engine.OEMCustomization.GetValue(null, "SafetyNoDeclarationMonitoring");
                }
            }
            catch (System.Exception) { }

            return bNoDeclarationsMonitoring;
        }

        // Tricky: return true for boolean color markup in monitoring mode
        public bool ReplaceImplicitVarsWithExistingVars()
        {
            // True exactly when at least one boolean line color is customized, since both getters
            // return Transparent when no color is set.
            if (GetBooleanLinesFalseMonitoringColor() != Color.Transparent || GetBooleanLinesTrueMonitoringColor() != Color.Transparent)
                return true;
            else
                return false;
        }


        // BREAPOINT STUFF

        public void AttachBreakpointManagerEvents()
        {
        }

        public void DetachBreakpointManagerEvents()
        {
        }

        public void AttachOnlineManagerEvents()
        {
        }

        public void DetachOnlineManagerEvents()
        {
        }

        public void PickBreakpoints(OnlineState onlineState)
        {
        }

        public void ShowBreakpoint(INetwork inw)
        {
        }

        #region IAdapterVisibility

        /// <summary>
        /// The network cell's tag is set to the marker value -1.
        /// </summary>
        public void ShowImplicitReturnPosition(GfxCell cellNetwork)
        {
            System.Diagnostics.Debug.Assert(cellNetwork != null);
            cellNetwork.Tag = (long)(-1L);
        }

        public void ShowCurrentStatement()
        {
        }

        public bool AllowUpdate(bool bViewOpened)
        {
            return true;
        }

        /// <summary>
        /// Visibility changes are passed to the editor with the second argument always true.
        /// </summary>
        public void VisibilityChanged(bool bVisible)
        {
            _editor.ViewVisibilityChanged(bVisible, true);
        }

        #endregion


        #region IAdapterSafetyChange

        /// <summary>
        /// Sets Changed on every network of the current object; nothing happens once the object has
        /// vanished.
        /// </summary>
        public void MarkEverythingAsChanged()
        {
            ISafetyNWLImplementationObject _implObj = ImplementationObject;
            if (_implObj != null)
            {
                foreach (INetwork inw in _implObj.NetworkList)
                {
                    (inw as IModification2).Changed = true;
                }
            }
        }

        /// <summary>
        /// Resets every modification flag, header-change flag and deletion count on each network,
        /// then clears the flags inside its first tree with an eraser visitor. An exception stops
        /// the loop silently, so networks after the failing one keep their flags.
        /// </summary>
        public void ClearChangeMarkings()
        {
            try
            {
                ISafetyNWLImplementationObject _implObj = ImplementationObject;
                if (_implObj != null)
                {
                    foreach (INetwork inw in _implObj.NetworkList)
                    {
                        IModification2 imod = (inw as IModification2);
                        INetworkHeaderModification inhm = (inw as INetworkHeaderModification);

                        imod.Changed = false;

                        imod.Inserted = false;
                        imod.Accepted = false;
                        imod.Added = false;
                        imod.ChangedContents = false;
                        imod.Deleted = false;
                        imod.DeletedAfter = false;
                        imod.DeletedBefore = false;

                        inhm.TitleChanged = false;
                        inhm.CommentChanged = false;
                        inhm.LabelChanged = false;

                        ((IDeletedBeforeAfter)inw).DeletedNWsAfter = 0;
                        ((IDeletedBeforeAfter)inw).DeletedNWsBefore = 0;

                        IBoxTree ibStart = inw.GetTree(0);
                        if (ibStart != null)
                            ibStart.Visit(new BoxTreeChangeFlagEraser());
                    }
                }
            }
            catch (Exception) { }
        }

        #endregion

        #region IAdapterEditorState

        /// <summary>
        /// Always reports true; assignments are discarded.
        /// </summary>
        public bool AllLibrariesLoaded
        {
            get { return true; }
            set { }
        }

        #endregion

        #region IAdapterCommands

        public void ExecuteCommandNegate(params string[] args)
        {
        }

        public void ExecuteCommandSetReset(params string[] args)
        {
        }

        public void ExecuteCommandTrigger(params string[] args)
        {
        }

        public void ExecuteCommandInsertContact(params string[] args)
        {
        }

        public void ExecuteCommandInsertContactParallel(params string[] args)
        {
        }

        public void ExecuteCommandInsertILLine(params string[] args)
        {
        }

        #endregion

        #region IAdapterSTSnippets

        public void ApplyOnlineStateForSTSnippets(OnlineState onlineState, bool bVisible)
        {
        }

        /// <summary>
        /// Always reports that there is no selection, with position -1 and length 0.
        /// </summary>
        public bool GetSelectionInSTSnippets(out long nPosition, out int nLength)
        {
            nPosition = -1;
            nLength = 0;
            bool bResult = false;
            return bResult;
        }

        #endregion

        #region IAdapterUpdateSpecificBehavior

        /// <summary>
        /// Diffs the new network list against the old one by network Id, i walking the old list and
        /// j the new one. Matching ids get Changed from a tree and header comparison. A mismatch
        /// first searches old for the new id (the old networks skipped are deleted and their count
        /// becomes DeletedNWsBefore of the next matched network), then new for the old id (the new
        /// networks skipped are inserted), else treats the pair as an in-place replacement.
        /// Example: old [A,B,C], new [A,C,D] gives C DeletedNWsBefore 1 and D Inserted.
        /// </summary>
        public void SafetySpecificUpdate(PELTELOR.ElreVia.Controls.Controls.GfxEdControl gfxEdControl,
            PELTELOR.ElreVia.Safety.NWLObject.INetwork[] inwl,
            PELTELOR.ElreVia.Safety.NWLObject.INetwork[] inwlOld,
            int xNetworkWidth, int iHeight,
            bool bMarkEverythingAsChanged)
        {
            // Updates are suspended first; only the all-deleted branch ends the update here.
            _editor.PreventUpdate();
            // A single fake cell left by an earlier all-deleted update is removed before the real
            // cells are built.
            if(1 == gfxEdControl.Cells.Count && gfxEdControl.Cells[0] is FakeNWLNetworkCell)
                gfxEdControl.Cells.RemoveAt(0);
            // Every network was removed: the tables are cleared and one fake cell spanning the
            // network width records the old count as deleted after, so the removal is still shown.
            if (inwl.Length == 0 && inwlOld != null && inwlOld.Length != 0)
            {
                ClearTablesAndUnregister(gfxEdControl);
                #region For safety only, should not happen
                // The fake cell gets id -1, so it matches no real network id.
                FakeNWLNetworkCell fnncTemp = new FakeNWLNetworkCell(-1);
                fnncTemp.Bounds = new System.Drawing.Rectangle(0, 0, xNetworkWidth, iHeight);
                fnncTemp.DeletedNWsAfter = inwlOld.Length;
                gfxEdControl.Cells.Add(fnncTemp);
                gfxEdControl.EndUpdate();
                #endregion
            }
            else
            {
                // No old list means a fresh build: tables are cleared and no flags are computed.
                if (inwlOld == null)
                {
                    ClearTablesAndUnregister(gfxEdControl);
                }
                else
                {
                    // When everything is to be marked as changed, the per-network diff is skipped
                    // and the flags are left as they are.
                    if (!bMarkEverythingAsChanged)
                    {
                        // nDeletedCountDirect holds the number of old networks skipped since the
                        // last matched one, until it is written to the next network's
                        // DeletedNWsBefore.
                        int i = 0;
                        int nDeletedCountDirect = 0;
                        for (int j = 0; j < inwl.Length; )
                        {
                            IModification2 imod = (inwl[j] as IModification2);
                            INetworkHeaderModification inhm = (inwl[j] as INetworkHeaderModification);
                            IDeletedBeforeAfter idbaNw = (inwl[j] as IDeletedBeforeAfter);

                            if (i >= inwlOld.Length) //New:this whole branch:
                            //possible after new tree is added right before last network
                            //without this branch, index error index keeps out of array range -> next passes etc.,
                            //cells could'n be created on tree insertion
                            {
                                imod.Inserted = true;
                                imod.Changed = false;
                                imod.Accepted = false;
                                imod.Added = false;
                                imod.ChangedContents = false;
                                imod.Deleted = false;
                                imod.DeletedAfter = false;
                                imod.DeletedBefore = false;

                                idbaNw.DeletedNWsAfter = 0;
                                idbaNw.DeletedNWsBefore = nDeletedCountDirect;
                                nDeletedCountDirect = 0;
                                j++;
                            }
                            else
                                if (inwl[j].Id == inwlOld[i].Id)
                                {
                                    bool bTitleOrNwLabelChanged = false;
                                    // Changed is true when the first trees differ or the title,
                                    // comment or label changed; all other flags are reset.
                                    BoxTreeComparer btc = new BoxTreeComparer(inwl[j].GetTree(0), inwlOld[i].GetTree(0), false);
                                    inhm.TitleChanged = (inwl[j].Title != inwlOld[i].Title);
                                    inhm.CommentChanged = (inwl[j].Comment != inwlOld[i].Comment);
                                    inhm.LabelChanged = (inwl[j].Label != inwlOld[i].Label);
                                    bTitleOrNwLabelChanged = inhm.TitleChanged || inhm.CommentChanged || inhm.LabelChanged;
                                    imod.Changed = (!btc.Equal) || bTitleOrNwLabelChanged;

                                    imod.Inserted = false;
                                    imod.Accepted = false;
                                    imod.Added = false;
                                    imod.ChangedContents = false;
                                    imod.Deleted = false;
                                    imod.DeletedAfter = false;
                                    imod.DeletedBefore = false;

                                    idbaNw.DeletedNWsAfter = 0;
                                    idbaNw.DeletedNWsBefore = nDeletedCountDirect;
                                    nDeletedCountDirect = 0;
                                    j++;
                                    i++;
                                }
                                else
                                {
                                    // Search forward in the old list for the current new network's
                                    // id.
                                    int k = i;
                                    while ((k < inwlOld.Length) && inwlOld[k].Id != inwl[j].Id)
                                    {
                                        k++;
                                    }
                                    // Some implementations have been deleted
                                    if (k < inwlOld.Length)
                                    {
                                        // Example: old [A,B,C] at i=1 and new id C found at k=2
                                        // give one deleted network; i jumps to 2 and j stays, so
                                        // the next pass matches C and stores the count on it.
                                        nDeletedCountDirect = k - i;
                                        i = k;
                                    }
                                    else
                                    {
                                        // The new network is not in the old list, so search the
                                        // new list for the old network at i; finding it means the
                                        // new networks from j up to k were inserted.
                                        k = j;
                                        while ((k < inwl.Length) && inwl[k].Id != inwlOld[i].Id)
                                        {
                                            k++;
                                        }
                                        //Some nw has been inserted
                                        if (k < inwl.Length)
                                        {
                                            // Each inserted network is marked, and j stops at k,
                                            // where the next pass finds matching ids.
                                            while (j < k)
                                            {
                                                //NWinserted
                                                IModification2 imodinsert = (inwl[j] as IModification2);
                                                imodinsert.Inserted = true;
                                                imodinsert.Changed = false;
                                                imodinsert.Accepted = false;
                                                imodinsert.Added = false;
                                                imodinsert.ChangedContents = false;
                                                imodinsert.Deleted = false;
                                                imodinsert.DeletedAfter = false;
                                                imodinsert.DeletedBefore = false;

                                                idbaNw.DeletedNWsBefore = nDeletedCountDirect;
                                                nDeletedCountDirect = 0;
                                                idbaNw.DeletedNWsAfter = 0;
                                                j++;
                                            }
                                        }
                                        else
                                        {
                                            // Neither id occurs in the other list, so the two
                                            // networks are paired at the same position; Changed
                                            // comes from comparing their trees and both indices
                                            // advance.
                                            BoxTreeComparer btc = new BoxTreeComparer(
                                                (inwl[j] as ISafetyNetwork).Tree, (inwlOld[i] as ISafetyNetwork).Tree, false);
                                            imod.Changed = (!btc.Equal);

                                            imod.Inserted = false;
                                            imod.Accepted = false;
                                            imod.Added = false;
                                            imod.ChangedContents = false;
                                            imod.Deleted = false;
                                            imod.DeletedAfter = false;
                                            imod.DeletedBefore = false;

                                            idbaNw.DeletedNWsAfter = 0;
                                            idbaNw.DeletedNWsBefore = nDeletedCountDirect;
                                            nDeletedCountDirect = 0;
                                            j++;
                                            i++;
                                        }
                                    }
                                }
                        }
                        // Old networks left after the last match are counted on the last new
                        // network as deleted after it. Example: old [A,B], new [A] give A
                        // DeletedNWsAfter 1.
                        if ((i < inwlOld.Length) && (inwl.Length != 0))
                            (inwl[inwl.Length - 1] as IDeletedBeforeAfter).DeletedNWsAfter = inwlOld.Length - i;
                    }
                }
            }
        }

        /// <summary>
        /// Turns the flags set by SafetySpecificUpdate into cell changes at index i, which is both
        /// the network index and the cell index. Cells for networks deleted before it are removed
        /// first, a new cell is created for an inserted network or a fresh build, and cells deleted
        /// after it are removed. Null is returned when an existing unchanged cell was kept, moved
        /// and had its marks cleared; otherwise the cell is returned for rebuilding.
        /// </summary>
        public GfxCell CreateNetworkCell(PELTELOR.ElreVia.Controls.Controls.GfxEdControl gfxEdControl, PELTELOR.ElreVia.Safety.NWLObject.INetwork[] inwl,
            PELTELOR.ElreVia.Safety.NWLObject.INetwork[] inwlOld, int i, int iNetwork,
            PELTELOR.ElreVia.Safety.NWLObject.NetworkOperation nwop, int iHeight, int xNetworkWidth, ref int y)
        {
            // A new cell starts eight rows high; example: iHeight 20 gives an initial height of
            // 160.
            int nCellHeightFactor = 8;

            INetwork inw = inwl[i];
            NWLNetworkCell g = null;
            int iDeletedBefore;
            int iDeleteAfter;

            if (inwlOld != null)
            {
                // Removing at i repeatedly deletes the stale cells that now sit where this
                // network's cell must be; the count comes from DeletedNWsBefore.
                for (iDeletedBefore = (inw as IDeletedBeforeAfter).DeletedNWsBefore;
                    iDeletedBefore > 0; iDeletedBefore--)
                {
                    gfxEdControl.Cells.RemoveAt(i);
                }
            }
            // With no old list, or for an inserted network, a new cell is placed at i, or appended
            // when i is past the end.
            if ((inwlOld == null) || ((inw as IModification2).Inserted))
            {
                g = new NWLNetworkCell(inw.Id);
                g.Bounds = new System.Drawing.Rectangle(0, y, xNetworkWidth, iHeight * nCellHeightFactor);
                if (i < gfxEdControl.Cells.Count)
                    gfxEdControl.Cells.Insert(i, g);
                else
                    gfxEdControl.Cells.Add(g);
            }
            else
            {
                // Otherwise the cell already at i must be this network's cell, since deleted cells
                // before it were just removed.
                g = (NWLNetworkCell)(gfxEdControl.Cells[i]);
                g.Location = new System.Drawing.Point(0, y);
            }

            if (inwlOld != null)
            {
                // Stale cells after this one are removed at i + 1, DeletedNWsAfter times.
                for (iDeleteAfter = (inw as IDeletedBeforeAfter).DeletedNWsAfter;
                    iDeleteAfter > 0; iDeleteAfter--)
                {
                    gfxEdControl.Cells.RemoveAt(i + 1);
                }
            }
            // One extra row of vertical space marks deleted networks before this one.
            if ((inw as IDeletedBeforeAfter).DeletedNWsBefore > 0)
            {
                y += iHeight;
            }

            g.EmptyNetwork = ((inw as ISafetyNetwork).Tree == null);
            g.Number = i + 1;
            // The tag combines the network id with element position 0, the key FindCell compares
            // against.
            g.Tag = NWLElementPosition.Combine(inw.Id, (long)0);
            g.Changed = ((inw as IModification2).Changed);
            g.Inserted = (inw as IModification2).Inserted;
            g.DeletedNWsBefore = (inw as IDeletedBeforeAfter).DeletedNWsBefore;
            g.DeletedNWsAfter = (inw as IDeletedBeforeAfter).DeletedNWsAfter;

            // True when the network changed or has a non-empty label; such a cell's child cells
            // are cleared so they are rebuilt.
            bool bIsNonEmptyNWLabel = ((inw as IModification2).Changed || (inw.Label != null && inw.Label != ""));

            if (bIsNonEmptyNWLabel)
            {
                g.Cells.Clear();
            }
            else
            {
                // The out-commented state is compared with the old network at the same position; a
                // change forces a rebuild.
                if ((inwlOld != null) && (inwlOld.Length > i) &&
                    (inw.OutCommented != inwlOld[i].OutCommented))
                {
                    g.Cells.Clear();
                }
                else
                {
                    // An existing, unchanged cell is reused: it is moved to y, y advances by its
                    // height, edit marks on its child and text cells are cleared, and null is
                    // returned so the caller does not rebuild it.
                    if ((inwlOld != null) && !(inw as IModification2).Inserted)
                    {
                        g.Location = new System.Drawing.Point(0, y);
                        y = y + g.AbsoluteBounds.Height;

                        foreach (GfxCell cell in g.Cells)
                        {
                            IModificationCell ic = cell as IModificationCell;
                            if (ic != null)
                            {
                                ic.Inserted = false;
                                ic.Changed = false;
                                ic.Deleted = false;
                                ic.DeletedAfter = false;
                                ic.DeletedBefore = false;
                            }
                            foreach (GfxCell text in cell.Cells)
                            {
                                NWLTextCell ntext = text as NWLTextCell;
                                if (ntext != null)
                                {
                                    ntext.Inserted = false;
                                    ntext.Changed = false;
                                }
                            }
                        }
                        return null;
                    }
                }
            }

            // One extra row of vertical space marks deleted networks after this one; y is passed
            // by reference, so later cells are placed below it.
            if ((inw as IDeletedBeforeAfter).DeletedNWsAfter > 0)
            {
                y += iHeight;
            }
            return g;
        }

        /// <summary>
        /// Depth-first search: the cell itself is checked before its children, so the first cell
        /// whose long tag equals the id is returned, or null if none matches.
        /// </summary>
        public GfxCell FindCell(long nIdToFind, GfxCell cell)
        {
            if (cell != null)
            {
                if ((cell.Tag is long) && ((long)(cell.Tag) == nIdToFind))
                    return cell;
                GfxCellCollection gcc = cell.Cells;

                for (int i = 0; i < gcc.Count; i++)
                {
                    GfxCell cellResult = FindCell(nIdToFind, gcc[i]);
                    if (cellResult != null)
                        return cellResult;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns only the text before the first CRLF, or the whole string when there is none;
        /// null or empty input gives "". Example: "Start\r\nStop" gives "Start"; a lone "\n" does
        /// not split the text.
        /// </summary>
        public string BuildCommentString(string stSource, int iFixedOperandWidth, int iMaxLines)
        {
            string stResult = "";
            if(!string.IsNullOrEmpty(stSource))
            {
                string stNewLine = "\r\n";
                int nNewLinePos = stSource.IndexOf(stNewLine);
                if(nNewLinePos == -1)
                    nNewLinePos = stSource.Length;
                stResult = stSource.Substring(0, nNewLinePos);
            }
            return stResult;
        }

        #endregion

        #region IAdapterPaint

        public bool PaintBoxSafe(PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeBox ibtb)
        {
            // a box is painted safe if any output has a safe type or the box itself is marked safe
            string[] types = ibtb.OutputParams.Types;
            // Example: output types [SAFEBOOL, INT] give true if Common.IsSafeType accepts
            // SAFEBOOL; with no safe outputs the box's own Safe flag decides.
            bool bSafe = false;
            for (int i = 0; i < types.Length; i++)
            {
                if (Common.IsSafeType(types[i]))
                {
                    bSafe = true;
                    break;
                }
            }
            bSafe = bSafe || GetItemSafe(ibtb);
            return bSafe;
        }
        #endregion

        /// <summary>
        /// uiId stays -1 when there is no version-2 manager; StoreVarRef ignores -1, so such a
        /// reference never enters the id table.
        /// </summary>
        public void RegisterVarRef(IAddressInfo addrInfo, out long uiId)
        {
            uiId = -1;
            ISafetyMonitoringManager2 sMonMgr2 = _monitoringMgr as ISafetyMonitoringManager2;
            if (sMonMgr2 != null)
                sMonMgr2.RegisterVarRef(addrInfo, out uiId);
        }

        /// <summary>
        /// A reference is stored only while online with a valid id; storing it again overwrites the
        /// earlier id.
        /// </summary>
        public void StoreVarRef(IOnlineVarRef6 ovr, long uiId)
        {
            if (ovr != null && _monitoringMgr != null
                && _onlineVarRefToUiId != null && uiId != -1)
                _onlineVarRefToUiId[ovr] = uiId;
        }

        /// <summary>
        /// The list accepts duplicates, so a reference added twice is applied twice per cycle.
        /// </summary>
        public void StoreComplexFlowVarRef(IOnlineVarRef ovr)
        {
            if (ovr != null && _complexVarRefs != null)
                _complexVarRefs.Add(ovr);
        }

        public ISafetyMonitoringManager MonitoringMgr
        {
            get { return _monitoringMgr; }
        }

        /// <summary>
        /// The extensible-input hooks return false or do nothing, so no box is treated by these
        /// hooks as having extensible inputs.
        /// </summary>
        public bool IsIBoxTreeBox8(PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeBox ibtb)
        {
            bool bResult = false;
            return bResult;
        }

        public bool ContainsExtensibleInputs(PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeBox ibtb)
        {
            bool bResult = false;
            return bResult;
        }

        public void SetContainsExtensibleInputs(PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeBox ibtb, bool bValue)
        {
        }

        public bool IsIFlags3(PELTELOR.ElreVia.Safety.NWLObject.IFlags flags)
        {
            bool bResult = false;
            return bResult;
        }

        public bool FlagExtensible(PELTELOR.ElreVia.Safety.NWLObject.IFlags flags)
        {
            bool bResult = false;
            return bResult;
        }

        public void SetFlagExtensible(PELTELOR.ElreVia.Safety.NWLObject.IFlags flags, bool bValue)
        {
        }

        /// <summary>
        /// Compared after trimming and upper-casing; only the listed operator names and symbols
        /// count. Example: " and " becomes "AND" and gives true, while "XOR" gives false.
        /// </summary>
        public bool IsExtensibleBox(PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeBox ibtb)
        {
            bool bResult = false;
            if (ibtb != null)
            {
                String stType = ibtb.BoxType.ToUpperInvariant().Trim();
                bResult = ((stType == "AND") || (stType == "&") || (stType == "OR") || (stType == "|") ||
                    (stType == "ADD") || (stType == "+") || (stType == "MUL") || (stType == "*") ||
                    (stType == "MIN") || (stType == "MAX") || (stType == "MUX"));
            }
            return bResult;
        }

        public void SetIDGenerator(PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeBox ibtb, IUniqueIdGenerator gen)
        {
        }

        /// <summary>
        /// Snippet hooks return an empty string and ignore assignments.
        /// </summary>
        public string GetSnippetText(PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeBox ibtb)
        {
            string stResult = string.Empty;
            return stResult;
        }

        public void SetSnippetText(PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeBox ibtb, string stText)
        {
        }

        #region IAdapterToggleNetworkComment

        /// <summary>
        /// A single-network toggle delegates directly to the private helper with the given network.
        /// </summary>
        public void PerformToggleNetworkComment(NWLEditor editor, int iIndexNW,
            PELTELOR.ElreVia.Safety.NWLObject.INetwork curSelNetwork)
        {
            PerformSingleToggleNetworkComment(editor, iIndexNW, curSelNetwork);
        }

        /// <summary>
        /// Applies only when no work object is selected and a current network exists. Indices of
        /// networks whose id matches any selected item are collected in network order; with more
        /// than one, each is toggled inside a single compound undo action and true is returned. One
        /// match or none returns false without changes.
        /// </summary>
        public bool PerformToggleNetworkCommentForMultiSelect(
            NWLEditor editor,
            PELTELOR.ElreVia.Safety.NWLObject.INWLImplementationObject implObjDisplay,
            NWLCurrentSelection nwlcursel)
        {
            if (nwlcursel.WorkObject == null &&
                nwlcursel.IndexCurrentNetwork != -1)
            {
                PELTELOR.ElreVia.Utilities.LList<int> llSelectedNw = new PELTELOR.ElreVia.Utilities.LList<int>();
                INetwork[] inwl = implObjDisplay.NetworkList;
                int iCmpIndx = -1;

                for (int i = 0; i < inwl.Length; i++)
                {
                    INetwork inw = inwl[i];
                    for (int j = (nwlcursel.SelectedItems.Length - 1); j >= 0; j--)
                    {
                        if (inw.Id == nwlcursel.SelectedItems[j].Id)
                        {
                            if (iCmpIndx == -1)
                                iCmpIndx = i;
                            llSelectedNw.Add(i);
                        }
                    }
                }

                if (llSelectedNw.Count > 1)
                {
                    try
                    {
                        _editor.UndoManager.BeginCompoundAction("Toggle Network Comment (Multi)");
                        int iCurrentNwIndex = -1;
                        INetwork inwCurrent = null;
                        for (int i = 0; i < llSelectedNw.Count; i++)
                        {
                            iCurrentNwIndex = llSelectedNw[i];
                            inwCurrent = ((INWLImplementationObject)editor.GetImplementationObject(false)).GetNetwork(iCurrentNwIndex);
                            // When the network supports ICloneable, its clone is passed to the
                            // toggle instead of the network read from the implementation object.
                            ICloneable oclCurrentNetwork = inwCurrent as ICloneable;
                            if (oclCurrentNetwork != null)
                                inwCurrent = oclCurrentNetwork.Clone() as INetwork;
                            PerformSingleToggleNetworkComment(editor, iCurrentNwIndex, inwCurrent);
                        }
                    }
                    finally
                    {
                        _editor.UndoManager.EndCompoundAction();
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Snapshots the network before the change, flips its out-commented state, then runs and
        /// records two undoable actions, a network replacement and a comment toggle that carries
        /// the snapshot, inside one compound action; the finally block closes the compound action
        /// even if an action throws.
        /// </summary>
        private void PerformSingleToggleNetworkComment(NWLEditor editor, int iIndexNW, INetwork curSelNetwork)
        {
            INetwork inwOld = null;
            ICloneable oclCurrentNetwork = curSelNetwork as ICloneable;
            if (oclCurrentNetwork != null)
                inwOld = oclCurrentNetwork.Clone() as INetwork;

            // The flip happens before the compound action opens, so the replacement action already
            // receives the toggled network.
            curSelNetwork.OutCommented = !curSelNetwork.OutCommented;

            try
            {
                _editor.UndoManager.BeginCompoundAction("Toggle Network Comment (Single)");
                IUndoableAction uableReplaceNetwork = new ReplaceNetworkAction(editor, iIndexNW, curSelNetwork);
                uableReplaceNetwork.Redo();
                _editor.UndoManager.AddAction(uableReplaceNetwork);

                IUndoableAction uableToggleComment = new NetworkToggleCommentAction(editor, iIndexNW, curSelNetwork, inwOld);
                uableToggleComment.Redo();
                _editor.UndoManager.AddAction(uableToggleComment);
            }
            finally
            {
                _editor.UndoManager.EndCompoundAction();
            }
        }

        #endregion

        #region IAdapterEnlargeDropTarget

        /// <summary>
        /// Snaps a drop to the last highlighted target when it lies within twice the expansion
        /// width on both axes; the hit point is reset whenever it was set. Example: width 5, hit
        /// (100,50), drop (108,45): 8 and 5 are both at most 10, so the drop moves to (100,50).
        /// </summary>
        public Point ReassignDropPoint(Point origDropPoint)
        {
            if(_editor.LastHitPoint != Point.Empty)
            {
                if (Math.Abs(origDropPoint.X - _editor.LastHitPoint.X) <= _editor.ExpandDropTargeWidth * 2 &&
                    Math.Abs(origDropPoint.Y - _editor.LastHitPoint.Y) <= _editor.ExpandDropTargeWidth * 2)
                    origDropPoint = new Point(_editor.LastHitPoint.X, _editor.LastHitPoint.Y);
                ResetLastHitPoint();
            }
            return origDropPoint;
        }

        public void ResetLastHitPoint()
        {
            _editor.ResetLastHitPoint();
        }

        /// <summary>
        /// Widens the target rectangle by the editor's expansion width: Left and Right extend the
        /// right edge, Inside shifts left and widens by the same amount so the right edge is
        /// unchanged, Up and Down widen by half the width on each side. A hit stores the original
        /// rectangle's center for ReassignDropPoint. Example: (10,10,20,10), width 6, Up gives
        /// (7,10,26,10).
        /// </summary>
        public bool ContainsExpanded(Rectangle rect, Point p, Pos position)
        {
            Rectangle rectExpanded;
            switch (position)
            {
                case Pos.Left:
                    rectExpanded = new Rectangle(rect.X, rect.Y, rect.Width + _editor.ExpandDropTargeWidth, rect.Height);
                    break;
                case Pos.Right:
                    rectExpanded = new Rectangle(rect.X, rect.Y, rect.Width + _editor.ExpandDropTargeWidth, rect.Height);
                    break;
                case Pos.Inside:
                    rectExpanded = new Rectangle(rect.X - _editor.ExpandDropTargeWidth, rect.Y, rect.Width + _editor.ExpandDropTargeWidth, rect.Height);
                    break;
                case Pos.Up:
                case Pos.Down:
                    rectExpanded = new Rectangle(rect.X - _editor.ExpandDropTargeWidth / 2, rect.Y, rect.Width + _editor.ExpandDropTargeWidth, rect.Height);
                    break;
                default:
                    return false;
            }

            if (rectExpanded.Contains(p))
            {
                _editor.LastHitPoint = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Enlarges the painted triangle by the paint expansion width for Left, Right and Up only;
        /// other positions and a width of zero leave the points unchanged.
        /// </summary>
        public void ModifyTriangle(ref Point p0, ref Point p1, ref Point p2, Pos position)
        {
            if (NWLEditor.PaintExpandedDropTargetWidth > 0)
            {
                int nExpandValue = NWLEditor.PaintExpandedDropTargetWidth;

                switch (position)
                {
                    case Pos.Left:
                        p1.Y -= nExpandValue;
                        p2.Y += nExpandValue;
                        p1.X += nExpandValue + 1;
                        p2.X += nExpandValue + 1;
                        p0.X += 1;
                        break;

                    case Pos.Right:
                        p1.Y -= nExpandValue;
                        p2.Y += nExpandValue;
                        p0.X += nExpandValue;
                        break;

                    case Pos.Up:
                        p0.X -= nExpandValue / 2;
                        p0.Y += nExpandValue;
                        p2.X += nExpandValue / 2;
                        p2.Y += nExpandValue;
                        break;
                }
            }
        }

        /// <summary>
        /// Pushes three rhombus corners outward by the paint expansion width; p2 moves twice as far
        /// right, and p0 stays fixed.
        /// </summary>
        public void ModifyRhombus(ref Point p0, ref Point p1, ref Point p2, ref Point p3)
        {
            if (NWLEditor.PaintExpandedDropTargetWidth > 0)
            {
                int nExpandValue = NWLEditor.PaintExpandedDropTargetWidth;

                p1.X += nExpandValue;
                p1.Y -= nExpandValue;

                p2.X += nExpandValue * 2;
                p3.Y += nExpandValue;
                p3.X += nExpandValue;
            }
        }
        #endregion

        /// <summary>
        /// Symbol updates are skipped only while the focused cell is an instance text cell in edit
        /// mode with auto-text prepared, and never during a language-model update.
        /// </summary>
        public bool SkipUpdateSymbolsForCurrentSelection(GfxEdControl currentSelectedControl, bool bDuringLMUpdate)
        {
            if (currentSelectedControl != null)
            {
                NWLTextCell currentItem = currentSelectedControl.FocusedCell as NWLTextCell;
                if (currentItem is NWLTextCell &&
                    currentItem.AutoTextPrepared &&
                    !bDuringLMUpdate && currentItem.IsInstanceTextCell && currentItem.IsInEditMode)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The header flags set by SafetySpecificUpdate are copied to the text cell's Changed mark;
        /// a network without the header interface leaves the cell untouched.
        /// </summary>
        public void ProcessTitleChanged(INetwork inw, GfxCell text)
        {
            INetworkHeaderModification inhm = (inw as INetworkHeaderModification);

            if (inhm != null)
            {
                System.Diagnostics.Debug.Assert(text is NWLTextCell);
                (text as NWLTextCell).Changed = inhm.TitleChanged;
            }
        }

        public void ProcessCommentChanged(INetwork inw, GfxCell text)
        {
            INetworkHeaderModification inhm = (inw as INetworkHeaderModification);

            if (inhm != null)
            {
                System.Diagnostics.Debug.Assert(text is NWLTextCell);
                (text as NWLTextCell).Changed = inhm.CommentChanged;
            }
        }

        public void ProcessLabelChanged(INetwork inw, GfxCell textLabel)
        {
            INetworkHeaderModification inhm = (inw as INetworkHeaderModification);

            if (inhm != null)
            {
                System.Diagnostics.Debug.Assert(textLabel is NWLTextCell);
                (textLabel as NWLTextCell).Changed = inhm.LabelChanged;
                // A label that shows only ":" is blanked to a space.
                if (textLabel.Text == ":") textLabel.Text = " ";
            }
        }

        /// <summary>
        /// Reports the label-changed flag from the last diff, or false when the network lacks the
        /// header interface.
        /// </summary>
        public bool HandleLabelChanged(INetwork inw)
        {
            INetworkHeaderModification inhm = (inw as INetworkHeaderModification);
            if (inhm != null)
                return inhm.LabelChanged;
            return false;
        }

        #endregion
    }
}
