using System;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Refactoring.RemoveVariable
{
    /// <summary>
    /// Removes one variable from a signature. It has no reconfiguration and no work in the
    /// execution hooks; references are found through precompile ids.
    /// </summary>
    [DebuggerDisplay("{ToolTip}")]
    internal class RemoveVariableOperation
        : IRefactoringRemoveVariableOperation
    {
        private string _reason;
        public ISignature Signature { get; private set; }
        public string Name { get; private set; }
        protected string QualifiedSignatureName { get; private set; }
        protected string QualifiedVariableName { get; private set; }
        protected string ObjectPath { get; private set; }
        public IVariable Variable { get; private set; }

        public string Reason
        {
            // A null reason falls back to the generated Description.
            get { return _reason ?? Description; }
            private set { _reason = value; }
        }

        public string Description
        {
            get
            {
                return string.Format(Properties.Resources.RemoveVariableExplanation, VariableType, Name, QualifiedSignatureName);
            }
        }

        internal string VariableType
        {
            get
            {
                // Order matters: in-out is tested before input and output, so a variable carrying
                // several of these flags reports in-out.
                if (Variable.HasFlag(VarFlag.InOut)) return Properties.Resources.RemoveVariableTypeInOut;
                if (Variable.HasFlag(VarFlag.Input)) return Properties.Resources.RemoveVariableTypeInput;
                if (Variable.HasFlag(VarFlag.Output)) return Properties.Resources.RemoveVariableTypeOutput;
                return Properties.Resources.RemoveVariableTypeOther;
            }
        }

        //CR_REFACT_VAR_RemOpBase
        /// <summary>
        /// </summary>
        /// <param name="signature">signature of operation owner</param>
        /// <param name="variable">affected variable</param>
        /// <param name="stReason">optional reason for displaying in change list. If null, "Standard" explanation based on variable is displayed.</param>
        /// <param name="acknowledged">flag for <see cref="IsPreconfigured"/> (preconfiguration may be preset)</param>
        internal RemoveVariableOperation(ISignature signature, IVariable variable, string stReason, bool acknowledged)
        {
            if (signature == null)
                throw new ArgumentNullException("signature");
            if (variable == null)
                throw new ArgumentNullException("variable");
            Signature = signature;
            Variable = variable;
            Reason = stReason;
            // OrgName is used for both names, e.g. "App.FB_A" and "xIn" give QualifiedVariableName
            // "App.FB_A.xIn".
            Name = Variable.OrgName;
            QualifiedSignatureName = APEnvironment.CrossReferenceService.GetQualifiedNameOfSignature(Signature);
            QualifiedVariableName = QualifiedSignatureName + "." + Variable.OrgName;
            ObjectPath = Common.GetObjectPath(Signature);
            // Starts from the preset; ShowPreconfigurationDialog overwrites it.
            IsPreconfigured = acknowledged;
        }

        /// <summary>
        /// Returns "true" if values have been entered by the user. Otherwise it returns "false".
        /// </summary>
        public bool IsPreconfigured { get; private set; }

        /// <summary>
        /// Displays the preconfiguration dialog in order for the user to enter required values.
        /// If values are valid, the check box gets checked. Otherwise it remains unchecked.
        /// </summary>
        /// <param name="parent">Parent window.</param>
        /// <returns>DialogResult.OK, if entries are valid. Otherwise DialogResult.Cancel</returns>
        public DialogResult ShowPreconfigurationDialog(IWin32Window parent)
        {
            using (var dlg = new PreConfigRemoveVariableDialog())
            {
                dlg.Initialize(Variable.OrgName, Variable.Type.ToString(), Signature.Name);
                var result = dlg.ShowDialog(parent);
                // Any result but OK, including closing the window, sets this to false, even if it
                // was true before.
                IsPreconfigured = (result == DialogResult.OK);
                return result;
            }
        }

        /// <summary>
        /// No header panel is offered.
        /// </summary>
        Control IRefactoringOperation.HeaderPanel { get { return null; } }

        /// <summary>
        /// This operation does not implement a reconfiguration dialog. So this property <br/>
        /// always returns <c>false</c>) 
        /// <br/><br/>
        /// </summary>
        /// <remarks>Normally returns "true" if values have been entered by the user (like: Rename operations). Otherwise it returns "false".</remarks>
        public bool IsReconfigurable
        {
            get { return false; }
        }

        /// <summary>This operation does not implement a reconfiguration dialog. So this method is a no operation.</summary>
        ///<remarks>Displays the reconfiguration dialog in order for the user to enter required values (like: Rename operations)
        ///If values are valid or reconfiguraton is not allowed, this operation is a no operation. Otherwise (values are invalid), throws an exception.</remarks>
        public void ShowReconfigurationDialog(IWin32Window parent)
        {
        }

        /// <summary>This operation does not implement a reconfiguration dialog. So this event is meaningless.</summary>
        public event EventHandler ConfigurationUpdated { add { } remove { } }

        public void Dispose()
        {
        }

        /// <summary>
        /// Nothing to do before the refactoring is performed.
        /// </summary>
        public virtual void OnRefactoringPerforming(object sender, RefactoringExecutionEventArgs args)
        {
        }

        /// <summary>
        /// No further action needed. Declaration is already removed.
        /// </summary>
        public virtual void OnRefactoringPerformed(object sender, RefactoringExecutionEventArgs args)
        {
        }

        /// <summary>
        /// Nothing to do when the refactoring is committed.
        /// </summary>
        public virtual void OnRefactoringCommitted(object sender, RefactoringCommittedEventArgs args)
        {

        }

        /// <summary>
        /// No changes have been made, nothing (more) has to be done. The refactoring process will terminate.
        /// </summary>
        public virtual void OnRefactoringAborted(object sender, RefactoringAbortedEventArgs args)
        {
        }

        public void FindCrossReferences(out ICrossRefCollection crossRefs)
        {
            // The casts throw InvalidCastException if Signature or Variable lacks the extended
            // interface. References are looked up by id, not by name.
            int nOwnerID = ((ISignature6)Signature).PrecompileId;
            int nVarID = ((IVariable4)Variable).PrecompileId;
            var result = APEnvironment.PrecompileCrossReferenceService.GetVariableCrossReferences(nOwnerID, nVarID);
            crossRefs = Common.Helper.CreateCrossRefCollection(result, this);
        }

        public string ToolTip
        {
            get
            {
                return String.Format(Properties.Resources.RemoveVariableToolTip, VariableType, Name, QualifiedSignatureName, ObjectPath);
            }
        }

        public bool Conflicts(IRefactoringOperation other)
        {
            // Multi operations decide conflicts themselves, so the question is delegated to them.
            if (other is IMultiRefactoringOperation)
                return other.Conflicts(this);

            var lm = other as IRefactoringRenameVariableOperation;
            // Both comparisons are by reference, since the operands are interface typed. Only a
            // rename of this very variable in this very signature conflicts.
            if (lm != null && lm.Signature == Signature && lm.Variable == Variable)
                return true;
            return false;
        }
    }
}
