using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System.Drawing;

namespace PELTELOR.ElreVia.BrowserCommands
{
    /// <summary>
    /// Command for navigation to a function block instance in online mode. 
    /// Cursor needs to be on the corresponding variable in the editor. The corresponding variable
    /// can have extension and subscript expressions.
    /// </summary>
    [TypeGuid("{017B821E-E365-4BB6-9585-E45BA4D33DBA}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_goto_instance.htm")]
    public class GoToInstanceCommand : AbstractGoToCommand, IStandardCommand
    {
        #region IBatchableCommand implementation
        /// <summary>
        /// Path of the batch command, in order: category first, then command word.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "browse", "gotoinstance" };

        /// <summary>
        /// Gets the command to be used in batch mode.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }
        #endregion

        public string Name
        {
            get
            {
               return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToInstanceCommandName");
            }
        }

        public override string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToInstanceCommandDescription");
            }
        }
        /// <summary>
        /// Determines if selection is valid
        /// </summary>
        /// <returns></returns>
        protected override bool CurrentSelectionIsValid()
        {
            // Filled by GetSelection from the cursor position in the active editor. The
            // expression, the signature id or the selected text may come back unset.
            string textSelected;
            IExpression6 exp;
            Guid signatureId;
            IPreCompileContext contextSelected;

            GetSelection(out exp, out textSelected, out signatureId, out contextSelected);

            // Without a reference context the signature id cannot be resolved, so the selection
            // counts as invalid.
            ICompileContext iec = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(ActiveApplication);

            ISignature signatureOfSelection = iec != null ? iec.GetSignature(signatureId) : null;

            if (iec == null || signatureOfSelection == null || exp == null)
                return false;

            // eventually add missing dynamic information
            exp = TypifySelection(signatureOfSelection, exp);

            if (exp.Type == null)
                return false;

            // local variable on stack must not be used for navigation
            if (SelectionIsOnStack(signatureOfSelection, exp))
                return false;

            // The type must be IUserdefType2 here, because only a user-defined type carries the
            // SignatureId read below.
            if (!(exp.Type is IUserdefType2))
                return false;

            // The type's SignatureId points to the signature of the instance's type, not of the
            // POU containing the selection.
            int signatureIdOfInstance = ((IUserdefType)exp.Type).SignatureId;
            ISignature7 signature = iec.GetSignatureById(signatureIdOfInstance) as ISignature7;
            if (signature == null)
                return false;

            // pointing to function or FB within library is not allowed, because GoTo of may
            // open an editor, and this is no possibility in the case of compiled library
            if (SelectionIsCompiledLib(signature))
                return false;

            // Either a direct function block instance or an interface variable is accepted. The
            // instance behind an interface is resolved only later, online.
            return SelectionIsFunctionBlockInstance(signature, exp) || SelectionIsInterfaceVariable(signature);
        }

        /// <summary>
        /// Check if selection is a function block instance.
        /// </summary>
        /// <param name="SignatureOfSelection">signature of expression located by cursor</param>
        /// <param name="Exp">identifier indicated by the cursor</param>
        /// <returns>true if selection is valid</returns>
        private bool SelectionIsFunctionBlockInstance(ISignature SignatureOfSelection, IExpression6 Exp)
        {
            // An interface type also passes the IUserdefType2 check above. This class test keeps
            // only plain user-defined types.
            if (Exp.Type.Class != TypeClass.Userdef)
                return false;
            return SignatureOfSelection.POUType == Operator.FunctionBlock;
        }

        private bool SelectionIsInterfaceVariable( ISignature signatureOfSelection)
        {
            return signatureOfSelection.GetFlag(SignatureFlag.MemberIsInterface);
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.BrowserCommands.Resources.GoToInstanceSmall.ico");
            }
        }

        #region IBatchExecutableCommand implementation
        public void ExecuteBatch(string[] arguments)
        {
            ISignature7 signatureOfSelection;
            string stLastFoundCompleteInstancePath;
            // The editor opens only when the instance path is already known. For an interface
            // variable the opening is deferred to OnReferencedInstanceAvailable.
            if (ExecuteBatchWithoutOpen(arguments, out signatureOfSelection, out stLastFoundCompleteInstancePath))
                OpenEditorOfSignature(signatureOfSelection, stLastFoundCompleteInstancePath, false);
        }

        public bool ExecuteBatchWithoutOpen(string[] arguments, out ISignature7 signatureOfSelection, 
                                            out string stLastFoundCompleteInstancePath)
        {
            signatureOfSelection = null;
            stLastFoundCompleteInstancePath = null;

            // This check rejects arguments that do not match BatchCommand.
            if (!ExecuteBatchPreprocessingChecks(BatchCommand, arguments))
                return false;

            IExpression6 exp;
            string textSelected;
            Guid signatureId;
            IPreCompileContext contextSelected;
            stLastFoundCompleteInstancePath = null;
            GetSelection(out exp, out textSelected, out signatureId, 
                    out contextSelected, out stLastFoundCompleteInstancePath);

            // Both the signature id and the selected text are needed to resolve the variable; an
            // empty Guid means no selection.
            if (signatureId == Guid.Empty || textSelected == null)
                return false;

            ICompileContext iec = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(ActiveApplication);
            if (iec == null)
                return false;

            ISignature signatureOfSelection1 = iec.GetSignature(signatureId);

            // eventually add missing dynamic information
            exp = TypifySelection(signatureOfSelection1, exp);
            // Only user-defined types lead to an instance. Pointers and elementary types return
            // false.
            if (exp.Type == null || !(exp.Type is IUserdefType2))
                return false;

            int signatureIdOfInstance = ((IUserdefType)exp.Type).SignatureId;
            signatureOfSelection = iec.GetSignatureById(signatureIdOfInstance) as ISignature7;
            // For an interface variable, false means the caller must not open the editor yet; the
            // callback opens it once the referenced instance is known. When registration fails,
            // the call returns true and the signature's own path is used.
            if (SelectionIsInterfaceVariable(signatureOfSelection) && 
                RegisterInterfaceMonitoringVarref(textSelected, signatureOfSelection1, signatureId,
                                                OnReferencedInstanceAvailable))
                return false;
            return true;
        }
        #endregion

        /// <summary>
        /// Called asynchronously once monitoring delivers the interface value. Every exit path
        /// except the temporary-watch one releases the monitoring var refs.
        /// </summary>
        private void OnReferencedInstanceAvailable(IOnlineVarRef varRef)
        {
            UInt64 objectID = 0;
            bool bIsSingletone = false;

            // ASSUMPTION: if no interfaceVarRef is used then monitoring was started with one of the other VarRefs
            // and these ones do not have the necessary interface. In this case the value of the OnlineVarRef could not be read.
            IInterfaceOnlineVarRef ifaceVarRef = varRef as IInterfaceOnlineVarRef;

            // The call fills _signInstance and objectID by reference. _signInstance is read later
            // by both OnReferencedInstanceAvailable and OnOnlineVarRefTempVarChanged.
            if (ifaceVarRef == null
                || !((IReferencingOnlineVarRef)ifaceVarRef).DetermineInstanceSignatureIfPossible(true, ref bIsSingletone, ref objectID, ref _signInstance))
            {
                ReleaseInterfaceMonitoringVarrefs();
                return;
            }

            string stOnlineFunctionBlockInstancePath = ifaceVarRef.StaticInstancePath;

            EInterfaceOnlineVarRefState state = ifaceVarRef.InterfaceOnlineVarRefState;
            // With InfoInterface the instance behind the interface cannot be shown, so an error is
            // reported instead of navigating.
            if (EInterfaceOnlineVarRefState.InfoInterface == state)
            {
                string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToInstanceHiddenInstance");
                APEnvironment.MessageService.Error(message, "GoToInstanceHiddenInstance");
                ReleaseInterfaceMonitoringVarrefs();
                return;
            }

            // InterfaceAssignExpression used -> stOnlineFunctionBlockInstancePath can be null if no assign was done
            if (String.IsNullOrEmpty(stOnlineFunctionBlockInstancePath))
            {
                // With no static path yet, a temporary watch on the object id waits for the
                // assignment. The var refs stay registered, and OnOnlineVarRefTempVarChanged
                // completes the navigation.
                RegisterTemporaryWatchVarOnlineVarRef(varRef, objectID);
                return;
            }

            string qualifiedApplicationName = QualifiedApplicationName;
            // The instance path is prefixed with the application name when one exists. For
            // example, "PLC.App" and "Main.fb1" give "PLC.App.Main.fb1".
            if (!String.IsNullOrEmpty(qualifiedApplicationName))
                stOnlineFunctionBlockInstancePath = qualifiedApplicationName + "." + stOnlineFunctionBlockInstancePath;

            OpenEditorOfSignature(_signInstance as ISignature7, stOnlineFunctionBlockInstancePath, false);
            ReleaseInterfaceMonitoringVarrefs();
        }

        /// <summary>
        /// notification for change in temporary watch for interface variable
        /// </summary>
        protected override void OnOnlineVarRefTempVarChanged(IOnlineVarRef onlineVarRef)
        {
            // A watched value of zero means the interface is still unassigned, so navigation waits
            // for a later change.
            if (onlineVarRef.State == VarRefState.Ok &&
                Convert.ToUInt64(onlineVarRef.Value) != 0)
            {
                OpenEditorOfSignature(_signInstance as ISignature7,
                    ((IReferencedInstanceWatchVarDescription)_dynamicInterfaceInstanceWatchVarDescription).FullyQualifiedWatchExpression, true);

                ReleaseInterfaceMonitoringVarrefs();
            }
        }
    }
}
