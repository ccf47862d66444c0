using System;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring.Properties;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.Refactoring.Rename
{
    /// <summary>
    /// Base class for rename refactorings.
    /// </summary>
    /// <remarks>This abstract class contains some functionality which was shared by both
    /// variable- and signature-renaming operations. Deriving from this class and overriding
    /// the necessary methods of <see cref="IRefactoringOperation"/>,
    /// <see cref="IRefactoringRenameOperation"/> and the NameChecker the real functionality
    /// is reached.</remarks>
    internal abstract class AbstractRenameOperation : IRefactoringRenameOperation
    {
        /// <summary>
        /// Cross references are searched in the language model, in structured text and in comments,
        /// so a rename also reaches mentions inside comment text.
        /// </summary>
        internal const CrossRefOccurence XREF_OCCURENCE = CrossRefOccurence.LanguageModel
                                                          | CrossRefOccurence.StPart
                                                          | CrossRefOccurence.WithComments;
        
        /// <summary>
        /// Same occurrence set as XREF_OCCURENCE but without the language model source; nothing in
        /// these files uses it.
        /// </summary>
        internal const CrossRefOccurence XREF_OCCURENCE_NOLMM = CrossRefOccurence.StPart | CrossRefOccurence.WithComments;

        /// <summary>
        /// Matching is exact but case-insensitive, so "Foo" and "FOO" count as the same identifier,
        /// as they do in IEC structured text.
        /// </summary>
        internal const CrossReferenceMatchType XREF_MATCH_TYPE = CrossReferenceMatchType.ExactMatch
                                                                 | CrossReferenceMatchType.IgnoreCase;

        private string _reason;

        #region framework implementation

        /// <summary>
        /// The Tool-Tip in the Refactoring-Tree.
        /// </summary>
        public abstract string ToolTip
        {
            get;
        }

        /// <summary>
        /// Factory method for the pre-configuration dialog.
        /// </summary>
        /// <returns>A pre-cofiguration dialog initialized to this operation.</returns>
        protected abstract PreConfigRenameDialog CreatePreConfigurationDialog();

        /// <summary>
        /// Find the cross references for the double referenced "old" name,
        /// throughout the whole application.
        /// </summary>
        /// <param name="crossrefs">An IList for the cross references.</param>
        /// <remarks>Double referenced means, that you should consider names after
        /// renaming might clash with existing declarations, you should mention
        /// this cross-references as well.</remarks>
        public abstract void FindCrossReferences(out ICrossRefCollection crossrefs);

        /// <summary>
        /// Checks whether this operation conflicts with another operation.
        /// </summary>
        /// <param name="other">The other operation.</param>
        /// <returns>True if both operations conflict.</returns>
        public abstract bool Conflicts(IRefactoringOperation other);

        #endregion

        /// <summary>
        ///     Ctor.
        /// </summary>
        /// <param name="signature">
        ///     The signature of the function block containing the identifier to be renamed.
        ///     May be null, in which case rename is local to a library.
        /// </param>
        /// <param name="stOldName">The name of the identifier to be renamed.</param>
        /// <param name="stReason">A user-friendly description of why the rename is performed.</param>
        /// <param name="newName">The new name for the identifier.</param>
        /// <param name="stQualifiedName">The qualified name of the identifier to be renamed.</param>
        protected AbstractRenameOperation(ISignature signature, string stOldName, string stReason,
                                          string newName, string stQualifiedName)
        {
            Signature = signature;
            OldName = stOldName;
            _reason = stReason;
            NewName = newName;
            QualifiedName = stQualifiedName;
            // Without a signature there is no object to take a path from, so the qualified name
            // stands in for the object path shown in tooltips and descriptions.
            if (!(signature is null))
                ObjectPath = Common.GetObjectPath(signature);
            else
                ObjectPath = stQualifiedName;
        }


        #region IRefactoringRenameOperation Members

        /// <summary>
        /// The signature of the function block containing the identifier to be renamed. May be null, if rename is
        /// local to a library.
        /// </summary>
        public ISignature Signature
        {
            get;
            protected set;
        }

        /// <summary>
        /// The name of the identifier to be renamed.
        /// </summary>
        public string OldName
        {
            get;
            private set;
        }

        /// <summary>
        /// A user-friendly description of why the rename is performed.
        /// </summary>
        public string Reason
        {
            get
            {
                // If no reason was given, the generated description is shown, so Reason never
                // returns null even when the constructor got a null reason.
                return _reason ?? Description;
            }
            private set { _reason = value; }
        }

        /// <summary>
        /// The new name for the identifier.
        /// </summary>
        public string NewName
        {
            get;
            private set;
        }

        /// <summary>The qualified name of the identifier to be renamed (for descriptions).</summary>
        protected string QualifiedName
        {
            get;
            private set;
        }

        /// <summary>The object path of the identifier to be renamed (for descriptions).</summary>
        protected string ObjectPath
        {
            get;
            private set;
        }

        #endregion

        #region IRefactoringOperation Members

        /// <summary>
        /// A string used to describe the refactoring in the user interface.
        /// </summary>
        public string Description
        {
            get
            {
                return String.Format(Resources.RenameExplanation, QualifiedName, NewName);
            }
        }

        #endregion

        #region preconfigurable

        /// <summary>
        /// Indicated whether this operation was configured using a pre-configuration dialog. If not, this
        /// operation should be used as a selection criterion for the refactoring UI.
        /// </summary>
        public bool IsPreconfigured
        {
            // An empty or null new name means the user has not chosen a target yet; the operation
            // then only serves as a selection criterion.
            get { return !String.IsNullOrEmpty(NewName); }
        }

        /// <summary>
        /// Show a dialog to pre-configure this operation. This method returns a value that indicates whether
        /// the dialog completed successfully.
        /// </summary>
        /// <param name="parent">The parent window. May be null.</param>
        /// <returns>A value indicating whether the dialog was successfully completed.</returns>
        public DialogResult ShowPreconfigurationDialog(IWin32Window parent)
        {
            // A fresh dialog is built for each call and disposed here; subclasses must return a
            // new instance from CreatePreConfigurationDialog every time.
            using (PreConfigRenameDialog dialog = CreatePreConfigurationDialog())
            {
                DialogResult result = dialog.ShowDialog(parent);
                // Listeners are notified only when the name actually changed; pressing OK on an
                // unchanged name raises no event.
                if (result == DialogResult.OK && dialog.NewName != NewName)
                {
                    NewName = dialog.NewName;
                    OnConfigurationUpdated(EventArgs.Empty);
                    // The dialog validator must reject an empty name, otherwise this assertion
                    // fires after an OK result.
                    Trace.Assert(IsPreconfigured);
                }
                return result;
            }
        }
        #endregion


        #region reconfigurable

        /// <summary>
        /// Rename operations supply no header panel; the refactoring UI receives null.
        /// </summary>
        Control IRefactoringOperation.HeaderPanel
        {
            get { return null; }
        }

        /// <summary>
        /// Indicated whether this operation can be reconfigured using a re-configuration dialog. This should
        /// not be the case for rename refactorings as their configuration is not finished and honed after
        /// the dialog, but before.
        /// </summary>
        public bool IsReconfigurable
        {
            // Renames are fully configured in the pre-configuration dialog before cross references
            // are searched, so there is nothing to adjust afterwards.
            get { return false; }
        }

        /// <summary>
        /// Show a dialog to re-configure this operation. As is not possible in rename refactorings,
        /// this method does nothing.
        /// </summary>
        /// <param name="parent">The parent window used for pop-up dialogs.</param>
        public void ShowReconfigurationDialog(IWin32Window parent)
        {
        }

        /// <summary>
        /// Event that is raised ones after all configurations have been updated and
        /// re-validated successfully.
        /// </summary>
        public event EventHandler ConfigurationUpdated;

        private void OnConfigurationUpdated(EventArgs args)
        {
            ConfigurationUpdated?.Invoke(this, args);
        }


        #endregion

        #region IDisposable Members

        /// <summary>
        /// As this operation holds no unmanaged resources there is nothing to do.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        /// <summary>
        /// This method does not do anything. Particularily it does not change any objects.
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="args">An object containing additional information about the event.</param>
        /// <remarks>This method is called before any of the changes proposed by operations
        /// are applied, when the chosen changes are applied.</remarks>
        public virtual void OnRefactoringPerforming(object sender, RefactoringExecutionEventArgs args)
        {
        }

        /// <summary>
        /// This methods does not do anything. We do not have a virtual member signature but a
        /// virtual members implementation real world applications need.
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="args">An object containing additional information about the event.</param>
        /// <remarks>This method is called after any of the changes proposed by operations
        /// has been performed, when the chosen changes have been performed.</remarks>
        public virtual void OnRefactoringPerformed(object sender, RefactoringExecutionEventArgs args)
        {
        }


        /// <summary>
        /// This methods does not do anything. We do not have a virtual member signature but a
        /// virtual member implementation real world applications need.
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="args">An object containing additonal information about the event.</param>
        public virtual void OnRefactoringCommitted(object sender, RefactoringCommittedEventArgs args)
        {
        }

        /// <summary>
        /// This method does nothing. We do not have a virtual method signature but a virtual method
        /// implementation real world application need.
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="args">An object containing additional information about the event.</param>
        public virtual void OnRefactoringAborted(object sender, RefactoringAbortedEventArgs args)
        {
        }
    }
}
