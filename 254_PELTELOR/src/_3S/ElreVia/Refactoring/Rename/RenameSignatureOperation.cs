/*
 * Renames the object behind a signature. The old name comes from the signature's original name,
 * with a "__get" prefix dropped for transitions. Cross references are gathered by a forward search
 * within the application. When the refactoring is performed, the object manager renames the
 * signature's object in the destination project. A nested checker validates the new name against
 * identifier rules and the signatures found in the precompile context. When the signature is its
 * own message object, it also checks rename permission, the object's own name rule and uniqueness
 * among siblings. Conflicts are detected by signature identity, and the default-selection flag is
 * fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring.Properties;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.Refactoring.Rename
{
    /// <summary>
    /// Renaming signature refactoring operation.
    /// </summary>
    [DebuggerDisplay("{ToolTip}")]
    internal sealed class RenameSignatureOperation :
        AbstractRenameOperationWithApplication, 
        IRefactoringRenameSignatureOperation, 
        IRefactoringOperation2,
        IRefactoringOperationSupportsSelectedByDefault
    {
        /// <summary>
        /// Set only in the constructor and exposed through SelectedByDefault.
        /// </summary>
        bool _bSelectedByDefault;

        public RenameSignatureOperation(ISignature signature, string stReason,
            string newName, bool bSelectedByDefault) :
            base(signature, GetOriginalName(signature), stReason, newName,
                APEnvironment.CrossReferenceService.GetQualifiedNameOfSignature(signature))
        {
            if (signature is null)
                throw new ArgumentNullException(nameof(signature));
            this.Signature = signature;
            _bSelectedByDefault = bSelectedByDefault;
        }

        /// <summary>
        /// Does this operation want to be selected by default?
        /// </summary>
        public bool SelectedByDefault => _bSelectedByDefault;

        /// <summary>
        /// Example: a signature with the "transition" attribute and OrgName "__getT1" yields "T1".
        /// The prefix test ignores case, so "__GETT1" also yields "T1". Without the attribute,
        /// OrgName is returned as it stands.
        /// </summary>
        private static string GetOriginalName(ISignature signature)
        {
            // for transitions
            if (signature.HasAttribute("transition") && signature.OrgName.StartsWith("__get", StringComparison.OrdinalIgnoreCase)) 
                return signature.OrgName.Substring(5); // substring of origname starting after __get ->  will give us the console name of the transition
            return signature.OrgName;
        }

        #region // // // // // // // // // superclass interface implementation // // // // // // // // //

        #region IRefactoringRenameOperation Members

        /// <summary>
        /// Unlike variable renames, this looks only forward from the signature, passing no
        /// variable.
        /// </summary>
        public override void FindCrossReferences(out ICrossRefCollection crossrefs)
        {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0))
            {
                var results = APEnvironment.CrossReferenceService.GetCrossReferenceNodesWithinApplication(
                    Signature,
                    null,
                    NewName,
                    CrossRefSearchType.ForwardSearch,
                    XREF_OCCURENCE,
                    XREF_MATCH_TYPE,
                    GuidApplication);

                crossrefs = Common.Helper.CreateCrossRefCollection(results, this);
            }
            else
            {
                FindCrossReferencesLegacy(out crossrefs);
            }
        }

        /// <summary>
        /// Name-based lookup for older compilers. Every node is kept except a value write located
        /// in another object.
        /// </summary>
        void FindCrossReferencesLegacy(out ICrossRefCollection crossRefs)
        {
            IList<ICrossReferenceNode> all = APEnvironment.CrossReferenceService
                 .GetCrossReferenceNodesWithinApplication(
                     OldName,
                     NewName,
                     Signature.ObjectGuid,
                     CrossRefSearchType.ForwardSearch,
                     XREF_OCCURENCE,
                     XREF_MATCH_TYPE,
                     GuidApplication);

            LList<ICrossReferenceNode> filtered = new LList<ICrossReferenceNode>();

            // Example: a ValueWrite node in some other object is skipped, while a read anywhere,
            // or a write inside the signature's own object, is kept.
            foreach (ICrossReferenceNode node in all)
            {
                // ignore writings to this signature (actually we should allow them (at least with transitions), but we still don't know how (unresolved issue))
                if ((node.AccessInfo.Access & AccessType.ValueWrite) != 0 && Signature.ObjectGuid != node.ObjectGuid)
                    continue;

                filtered.Add(node);
            }

            crossRefs = Common.Helper.CreateCrossRefCollection(filtered, 
                this);
        }

        #endregion

        protected override PreConfigRenameDialog CreatePreConfigurationDialog()
        {
            var result = new PreConfigRenameDialog();
            NameChecker nc = new NameChecker(this);
            // The checker resolves its object and precompile context once, here, rather than on
            // each keystroke's check.
            result.Initialize(OldName, NewName, nc.CheckNewName);
            return result;
        }

        /// <summary>
        /// ObjectPath is the signature's object path, because the constructor always passes a
        /// non-null signature.
        /// </summary>
        public override string ToolTip =>
            String.Format(Resources.RenameSignatureToolTip, QualifiedName, ObjectPath, NewName);

        #region NameChecker

        /// <summary>
        /// Holds the message object only when the signature is its own message object. Otherwise
        /// _mo stays null and the object-level checks are skipped.
        /// </summary>
        class NameChecker
        {
            readonly IMetaObject _mo;
            readonly IPreCompileContext _context;

            internal NameChecker(RenameSignatureOperation operation)
            {
                var primary = APEnvironment.Engine.Projects.PrimaryProject;
                if (operation.Signature.ObjectGuid == operation.Signature.MessageGuid
                    && primary != null
                    && APEnvironment.ObjectMgr.ExistsObject(primary.Handle, operation.Signature.MessageGuid))
                {
                    _mo = APEnvironment.ObjectMgr.GetObjectToRead(primary.Handle, operation.Signature.MessageGuid);
                }

                // Only the out context is used; the return value is discarded. The context may be
                // null, which CheckNewName tolerates.
                Common.FindSignature(operation.Signature.ObjectGuid, out IPreCompileContext context);
                _context = context;
            }

            public string CheckNewName(string stNewName)
            {
                try
                {
                    if (!Common.IsValidIecIdentifier(stNewName))
                        return string.Format(Resources.TheNameX0IsInvalid, stNewName);

                    // might be, that we have no context anymore

                    if (!(_context is null))
                    {
                        // Any signature reachable under the new name counts as a clash; only the
                        // first one is named in the message.
                        var sigs = _context.FindSignature(stNewName);
                        if (!(sigs is null) && sigs.Length > 0)
                            return string.Format(Resources.TheNameConflictsWithTheExistingSignatureX0, sigs[0].Name);
                    }

                    if (!(_mo is null))
                    {
                        // An object that cannot be renamed is refused whatever the proposed name.
                        // The message prefers the localized display name when the object provides
                        // one.
                        if (!_mo.Object.CanRename)
                        {
                            string displayName = _mo.Name;
                            if (_mo.Object is IHasLocalizedDisplayName)
                                displayName = (_mo.Object as IHasLocalizedDisplayName).LocalizedDisplayName;

                            string fullName = APEnvironment.ObjectMgr.GetDottedFullName(_mo.ProjectHandle, _mo.ObjectGuid);
                            return string.Format(Resources.TheObjectX0X1CannotBeRenamed, displayName, fullName);
                        }

                        if (!_mo.Object.CheckName(stNewName))
                            return string.Format(Resources.TheNameX0IsInvalid, stNewName);


                        Guid oldObject;
                        // A returned name that differs from stNewName (ordinal comparison) is
                        // treated as a clash with a sibling under the same parent and namespace.
                        // The clashing object's guid is read from oldObject.
                        string unique = APEnvironment.ObjectMgr.GetUniqueName(_mo.ProjectHandle, _mo.ParentObjectGuid, _mo.Namespace, stNewName, out oldObject);

                        if (stNewName != unique)
                        {
                            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(_mo.ProjectHandle, oldObject);
                            string displayName = mo.Name;
                            if (mo.Object is IHasLocalizedDisplayName)
                                displayName = (mo.Object as IHasLocalizedDisplayName).LocalizedDisplayName;

                            string fullName = APEnvironment.ObjectMgr.GetDottedFullName(_mo.ProjectHandle, oldObject);
                            return string.Format(Resources.TheNameConflictsWithExistingObjectX0, displayName, fullName);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions become the validation message rather than escaping the callback.
                    return ex.Message;
                }
                // An empty string signals that the name was accepted.
                return string.Empty;
            }
        }

        #endregion

        #endregion

        #region IRefactoringOperation Members

        /// <exclude/>
        public override void OnRefactoringPerforming(object sender, RefactoringExecutionEventArgs args)
        {
            base.OnRefactoringPerforming(sender, args);

            // Nothing to do if the signature's object does not exist in the destination project.
            if (!APEnvironment.ObjectMgr.ExistsObject(args.DestinationProject, Signature.ObjectGuid))
            {
                return;
            }

            // Compared ignoring case. If the stored name no longer equals OldName, this step is
            // skipped, so the object is not renamed a second time.
            if (!APEnvironment.ObjectMgr.GetMetaObjectStub(args.DestinationProject, Signature.ObjectGuid).Name.Equals(OldName, StringComparison.OrdinalIgnoreCase))
            {
                // MetaObject has already been renamed, perhaps by another operation
                return;
            }

            // this is a bad hack to not perform renaming if another IRenameLanguageModelProvidingObjectOperation is chosen to be performed
            foreach (IRefactoringRenameLanguageModelProvidingObjectOperation renameLanguageModelProvidingObjectOperation in args.Operation.SelectedSubOperations.OfType<IRefactoringRenameLanguageModelProvidingObjectOperation>())
            {
                // A selected sub-operation for the same object guid owns the rename, so this
                // operation leaves the object untouched.
                if (renameLanguageModelProvidingObjectOperation.ObjectGuid == Signature.ObjectGuid)
                {
                    return;
                }
            }

            try
            {
                APEnvironment.ObjectMgr.RenameObject(args.DestinationProject, Signature.ObjectGuid, NewName);
            }
            catch (Exception ex)
            {
                // The exception is recorded on args against the signature's object guid instead of
                // propagating out of this handler.
                args.MarkAsFailure(Signature.ObjectGuid, ex);
            }
        }

        #endregion

        #region IRefactoringOperation2 Members

        /// <exclude/>
        public override bool Conflicts(IRefactoringOperation other)
        {
            // The multi-operation decides, receiving this operation as its argument.
            if (other is IMultiRefactoringOperation)
                return other.Conflicts(this);

            var signatureRenameOther = other as IRefactoringRenameSignatureOperation;
            if (signatureRenameOther != null)
            {
                // Interface operands compare by reference. Two renames of the same signature
                // instance conflict whatever new names they carry.
                if (signatureRenameOther.Signature == Signature)
                {
                    return true;
                }
            }

            return false;
        }

        /// <exclude/>
        public bool IsAffectedBy(ICrossReferenceNode additionalNode, ICrossReferenceNode baseNode,
                                 IRefactoringOperation causativeOperation)
        {
            // Nodes lacking identifier info or a resolved signature are never affected. Otherwise
            // the node's signature is compared by reference with this one.
            var info = additionalNode.IdentifierInfo;
            if (info is null)
                return false;
            var si = info.Signature;
            if (si is null)
                return false;
            return si == Signature;
        }

        #endregion
    }
}
