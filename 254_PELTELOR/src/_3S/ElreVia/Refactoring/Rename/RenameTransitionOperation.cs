/*
 * Renames a transition of a POU. The base keeps the POU signature as Signature and the transition
 * name as OldName. Its qualified name is the POU's qualified name followed by "." and the
 * transition name. The transition's own signature is kept in Transition. Cross references are
 * built from three lookups appended into one list: one inside the transition, one for the name as
 * declared in the POU signature, and one for the name as declared inside the transition. When the
 * refactoring is performed, the transition's object is renamed in the destination project if it
 * exists there. A conflict is reported only for a signature rename of the same transition with the
 * same old name, and IsAffectedBy always answers false.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring.Properties;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.Refactoring.Rename
{
    /// <summary>
    ///     Refactoring operation class responsible for renaming transitions
    /// </summary>
    internal sealed class RenameTransitionOperation :
        AbstractRenameVariableOrPropertyOperation,
        IRefactoringRenameTransitionOperation,
        IRefactoringOperation2
    {
        /// <summary>
        /// Example: if the POU's qualified name is "App.Prg" and stTransition is "T1", the
        /// qualified name becomes "App.Prg.T1".
        /// </summary>
        public RenameTransitionOperation(ISignature pouSignature, string stTransition,
            ISignature trans, string stReason, string newName)
            : base(pouSignature, stTransition, stReason, newName, APEnvironment.CrossReferenceService.GetQualifiedNameOfSignature(pouSignature) + "." + stTransition)
        {
            // Set only here. The base constructor has already required pouSignature to be
            // non-null.
            Transition = trans;
        }

        #region // // // // // // // // // overwritten methods // // // // // // // // //

        #region IRefactoringOperation Members

        /// <summary>
        /// Reuses the variable tooltip format, passing old name, qualified name, object path and
        /// new name.
        /// </summary>
        public override string ToolTip => String.Format(Resources.RenameVariableToolTip, OldName, QualifiedName, ObjectPath, NewName);

        public override bool Conflicts(IRefactoringOperation other)
        {
            if (other is IMultiRefactoringOperation)
                return other.Conflicts(this);

            var signatureRenameOther = other as IRefactoringRenameSignatureOperation;
            // Conflicts only with a signature rename of the transition's own signature object
            // whose old name matches this one.
            if (signatureRenameOther != null && signatureRenameOther.Signature == Transition
                && signatureRenameOther.OldName == OldName)
            {
                // A signature rename built on a transition signature whose OrgName is "__getT1"
                // carries OldName "T1", because its GetOriginalName strips the prefix. That lets
                // the ordinal, case-sensitive comparison above match this operation's OldName.
                return true;
            }

            return false;
        }

        public bool IsAffectedBy(ICrossReferenceNode additionalNode, ICrossReferenceNode baseNode, IRefactoringOperation causativeOperation)
        {
            // No cross-reference node is ever treated as affected by another operation.
            return false;
        }

        public override void OnRefactoringPerforming(object sender, RefactoringExecutionEventArgs args)
        {
            base.OnRefactoringPerforming(sender, args);
            // Unlike the signature rename, no current-name comparison happens first. The rename
            // runs whenever the transition's object exists in the destination project.
            if (APEnvironment.ObjectMgr.ExistsObject(args.DestinationProject, Transition.ObjectGuid))
            {
                try
                {
                    APEnvironment.ObjectMgr.RenameObject(args.DestinationProject, Transition.ObjectGuid, NewName);
                } catch (Exception ex)
                {
                    // Exceptions are caught and recorded on args against the POU signature's
                    // object guid instead of propagating.
                    args.MarkAsFailure(Signature.ObjectGuid, ex);
                }
            }
        }

        #endregion

        #region //AbstractRenameOperation members

        /// <summary>
        /// The three lookups are appended in order, without removing duplicates. First a forward
        /// search inside the transition with no variable, then all references to the declaration in
        /// the POU signature, then all references to the declaration inside the transition.
        /// </summary>
        public override void FindCrossReferences(out ICrossRefCollection crossRefs)
        {
            LList<ICrossReferenceNode> list = new LList<ICrossReferenceNode>();

            // local renaming
            list.AddRange(APEnvironment.CrossReferenceService.GetCrossReferenceNodesWithinApplication(Transition,
                                                                                       null,
                                                                                       NewName,
                                                                                       CrossRefSearchType.ForwardSearch,
                                                                                       XREF_OCCURENCE,
                                                                                       XREF_MATCH_TYPE,
                                                                                       GuidApplication));

            // renaming of transition reference
            IVariable refSignature = Signature[OldName];
            list.AddRange(APEnvironment.CrossReferenceService.GetCrossReferenceNodesWithinApplication(Signature,
                                                                                       refSignature,
                                                                                       NewName,
                                                                                       CrossRefSearchType.AllSearch,
                                                                                       XREF_OCCURENCE,
                                                                                       XREF_MATCH_TYPE,
                                                                                       GuidApplication));

            // renaming of references of the transition
            IVariable refTransition = Transition[OldName];
            list.AddRange(APEnvironment.CrossReferenceService.GetCrossReferenceNodesWithinApplication(Transition,
                                                                                       refTransition,
                                                                                       NewName,
                                                                                       CrossRefSearchType.AllSearch,
                                                                                       XREF_OCCURENCE,
                                                                                       XREF_MATCH_TYPE,
                                                                                       GuidApplication));

            // The combined list keeps the order of the three lookups above.
            crossRefs = Common.Helper.CreateCrossRefCollection(list, this);
        }

        #endregion

        #endregion

        #region IRefactoringRenameTransitionOperation Members

        /// <summary>
        /// Assigned only by the constructor.
        /// </summary>
        public ISignature Transition
        {
            get; private set;
        }

        #endregion
    }
}
