/*
 * A refactoring operation that renames a project object, identified by project handle and object
 * GUID, rather than a language element. The base class gets a null signature. The
 * pre-configuration dialog receives CheckNewName as its validator; that method returns an error
 * text, or an empty string when the name is acceptable. On execution the object is renamed in the
 * destination project, and a failure is recorded on the event arguments. FindCrossReferences
 * gathers declaration and read references within the project; if there are none, it creates one
 * for the object itself so the result is never empty.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Refactoring.Rename
{
    using System.Collections.Generic;
    using System.Diagnostics;

    [DebuggerDisplay("{ToolTip}")]
    internal sealed class RenameObjectOperation : 
        AbstractRenameOperation
            , IRefactoringRenameLanguageModelProvidingObjectOperation
    {
        //CR_REFACT_DNP
        public int ProjectHandle { get; private set; }
        public Guid ObjectGuid { get; private set; }
        public IMetaObjectStub MetaObjectStub { get; private set; }

        /// <summary>
        /// The meta-object stub is fetched once, at construction; CheckNewName later uses its
        /// object type and embedded types to pick the extra name checkers.
        /// </summary>
        internal RenameObjectOperation(int nProjectHandle, Guid objectGuid, string stOldName, string stReason, string stNewName, string stQualifiedName) :
            base(null, stOldName, stReason, stNewName, stQualifiedName)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            MetaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
        }

        //~CR_REFACT_DNP

        //CR_REFACT_CPoD
        /// <summary>Just create a PreConfigRenameDialog and give it some initial input.</summary>
        protected override PreConfigRenameDialog CreatePreConfigurationDialog()
        {
            var dlg = new PreConfigRenameDialog();
            // Passes the current old and new names and hands over CheckNewName as the validation
            // callback.
            dlg.Initialize(OldName, NewName, CheckNewName);
            return dlg;
        }
        //~CR_REFACT_CPoD
        //CR_REFACT_COU
        public override bool Conflicts(IRefactoringOperation other)
        {
            // A multi-operation decides conflicts itself, so the check is delegated to it with
            // this operation as the argument.
            if (other is IMultiRefactoringOperation)
                return other.Conflicts(this);

            var lm = other as IRefactoringRenameLanguageModelProvidingObjectOperation;
            // Two object-rename operations conflict when they target the same GUID in the same
            // project, whatever their new names.
            if (lm != null && lm.ObjectGuid == ObjectGuid && lm.ProjectHandle == ProjectHandle)
                return true;

            return false;
        }
        //~CR_REFACT_COU
        //CR_REFACT_AEP
        public override void OnRefactoringPerforming(object sender, RefactoringExecutionEventArgs args)
        {
            base.OnRefactoringPerforming(sender, args);

            try
            {
                // The rename is applied to the destination project from the event arguments, not
                // to the ProjectHandle captured at construction.
                APEnvironment.ObjectMgr.RenameObject(args.DestinationProject, ObjectGuid, NewName);
            }
            catch (Exception e)
            {
                // The failure is recorded against the object GUID instead of being thrown, so the
                // refactoring process can handle it.
                args.MarkAsFailure(ObjectGuid, e);
                return;
            }
        }

        //~CR_REFACT_AEP
        //CR_REFACT_BR
        private string CheckNewName(string stNewName)
        {
            // Checks run in a fixed order: the object must be renamable, the name must be
            // syntactically valid, the name must be unique among siblings, then the registered
            // checkers run. The first failure's message is returned. Any exception also becomes
            // the returned message, so a failed lookup makes the name invalid.
            try
            {
                var metaObj = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
                if (!metaObj.Object.CanRename)
                {   //BR_RENOBJ_CHKFOD - Check for fixed object
                    var stName = metaObj.Name;
                    // The localized display name is preferred over the raw name in the message,
                    // when the object provides one.
                    if (metaObj.Object is IHasLocalizedDisplayName)
                        stName = (metaObj.Object as IHasLocalizedDisplayName).LocalizedDisplayName;
                    var stPath = APEnvironment.ObjectMgr.GetDottedFullName(metaObj.ProjectHandle, metaObj.ObjectGuid);
                    return string.Format(Properties.Resources.TheObjectX0X1CannotBeRenamed, stName, stPath);
                }
                if (!metaObj.Object.CheckName(stNewName))
                {   //BR_RENOBJ_CHKNAM - Check name
                    return string.Format(ElreVia.Refactoring.Properties.Resources.TheNameX0IsInvalid, stNewName);
                }

                Guid objectGuid;
                // GetUniqueName returns the requested name unchanged when it is free. Any other
                // result means a clash, and its out parameter then gives the GUID of the object
                // already holding the name. For example, renaming to "Foo" next to an existing
                // sibling "Foo" returns a different string, so the conflict message names that
                // sibling.
                if (stNewName != APEnvironment.ObjectMgr.GetUniqueName(metaObj.ProjectHandle, metaObj.ParentObjectGuid, 
                    metaObj.Namespace, stNewName, out objectGuid))
                {   //BR_REN_OBJ_CHKUNQ - Check if a unique name is used
                    var metaObjConflict = APEnvironment.ObjectMgr.GetObjectToRead(metaObj.ProjectHandle, objectGuid);
                    var stName = metaObjConflict.Name;
                    if (metaObjConflict.Object is IHasLocalizedDisplayName)
                        stName = (metaObjConflict.Object as IHasLocalizedDisplayName).LocalizedDisplayName;
                    var stPath = APEnvironment.ObjectMgr.GetDottedFullName(metaObjConflict.ProjectHandle, objectGuid);
                    return string.Format(Properties.Resources.TheNameConflictsWithExistingObjectX0, stName, stPath);
                }

                // BR_RefactoringLanguageModelProvidingObjectNameChecker
                foreach (var refactoringLanguageModelProvidingObjectNameChecker in
                    APEnvironment.RefactoringLanguageModelProvidingObjectNameCheckers)
                {
                    // A checker runs only if it supports this object's type together with its
                    // embedded object types.
                    if (refactoringLanguageModelProvidingObjectNameChecker.Supports(
                        this.MetaObjectStub.ObjectType, this.MetaObjectStub.EmbeddedObjectTypes))
                    {
                        var stResult =
                            refactoringLanguageModelProvidingObjectNameChecker.CheckNewName(this, stNewName);

                        // The first checker that reports a non-empty message decides the result;
                        // the later checkers are skipped.
                        if (!string.IsNullOrEmpty(stResult))
                        {
                            return stResult;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
            // An empty string is the valid result, not null.
            return string.Empty;
        }

        //~CR_REFACT_BR
        //CR_REFACT_EL
        /// <inheritdoc/>
        public override string ToolTip
        {
            get
            {
                return String.Format(Properties.Resources.RenameObjectToolTip, OldName, ObjectPath, NewName);
            }
        }
        //~CR_REFACT_EL
        //CR_REFACT_A2RE
        public override void FindCrossReferences(out ICrossRefCollection crossrefs)
        {
            // Searches within the project for declarations and reads, matching both the old and
            // the new name.
            IList<ICrossReferenceNode> crossReferences = APEnvironment.CrossReferenceService.GetCrossReferenceNodesWithinProject(OldName, NewName, ObjectGuid, CrossRefSearchType.Objects, CrossRefOccurence.Declaration | CrossRefOccurence.Read, CrossReferenceMatchType.Both);
            // If nothing is found, one declaration node under the new name is created for the
            // object itself, at position 0 with a null source argument.
            if (crossReferences == null || crossReferences.Count == 0)
            {
                //We creale a fake cross reference for the object itself
                Core.LanguageModel.ISourcePosition sourcePosition = APEnvironment.CrossReferenceService.CreateSourcePosition(ProjectHandle, ObjectGuid, 0, null, 0);
                Core.LanguageModel.IAccessInfo2 accessInfo = APEnvironment.CrossReferenceService.CreateAccessInfo(sourcePosition, Core.LanguageModel.AccessFlag.Declaration, Guid.Empty, ObjectGuid);
                ICrossReferenceNode node = APEnvironment.CrossReferenceService.CreateNode(NewName, accessInfo, CrossRefSearchType.Objects, CrossRefOccurence.Declaration, CrossReferenceMatchType.NameMatch);
                crossReferences = new ICrossReferenceNode[] { node };
            }
            // The collection is linked to this operation, so each entry can be traced back to it.
            crossrefs = Common.Helper.CreateCrossRefCollection(crossReferences, this);

        }
    }
}
