/*
 * Decides which refactoring operations a unit conversion object takes part in, applies them, and
 * adds follow-on renames. Supports accepts rename and variable remove, add and reorder operations,
 * and only when the object is addressed as a whole. Perform groups the cross references by
 * position id and hands them to one of two visitors: the rename visitor when every node carries a
 * rename, otherwise the remove/add visitor. ProvideDependentRefactorings follows renamed
 * conversion variables in the primary project and adds a rename of each one's generated function
 * block signature to the new name plus "_Impl".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.UnitConversionObject.Refactoring
{
    /// <summary>
    /// Provides refactoring for creators of unit conversions
    /// </summary>
    [TypeGuid("{B411F518-8F78-41ED-8066-7BF6732993FC}")]
    public class ConversionSupportExternalRefactoring : ISupportExternalRefactoring, IProvideDependentRefactorings
    {
        #region ISupportExternalRefactoring Members

        /// <summary>
        /// A null or empty embedded-type array is needed; any other object type, or any embedded
        /// type, yields false.
        /// </summary>
        public bool Supports(System.Type operation, System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            if (objectType == typeof(UnitConversionObject))
            {
                if (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0)
                {
                    return typeof(IRefactoringRenameOperation).IsAssignableFrom(operation)
                        || typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation)
                        || typeof(IRefactoringAddVariableOperation).IsAssignableFrom(operation)
                        || typeof(IRefactoringReorderVariablesOperation).IsAssignableFrom(operation);
                }
            }
            return false;
        }

        /// <summary>
        /// Renames are written into the conversion texts at the referenced positions; the other operations are
        /// handed, node by node, to the object's own refactoring. True when the object changed.
        /// </summary>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
        {
            IUnitConversionObject convObj = (IUnitConversionObject)mo.Object;
            // Both visitors walk this position-keyed split rather than the flat collection.
            IDictionary<long, ICrossRefCollection> splittedByPosition = crossReferences.SplitByPositionId();
            // All is checked over every node of the collection; an empty collection also takes the
            // rename path, since All is then true.
            if (crossReferences.All(node => crossReferences[node] is IRefactoringRenameOperation))
            {
                RefactoringRenameVisitor renameVisitor = new RefactoringRenameVisitor(splittedByPosition, convObj);
                renameVisitor.Visit(convObj);
                return renameVisitor.Modified;
            }
            // The service helper is cast with as, so a helper that does not implement
            // IRefactoringHelper3 reaches the visitor as null.
            RefactoringRemoveOrAddVisitor visitor = new RefactoringRemoveOrAddVisitor(splittedByPosition, convObj, APEnvironment.RefactoringService.Helper as IRefactoringHelper3, refactoringEvent);
            visitor.Visit(convObj);
            return visitor.Modified;
        }

        #endregion

        #region IProvideDependentRefactorings Members

        public void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
        {
            // Guids of objects whose signatures are already being renamed in this refactoring, so
            // the loop below adds no second rename for the same block.
            HashSet<Guid> conversionFBsRenamed = new HashSet<Guid>();
            foreach (IRefactoringRenameSignatureOperation op in args.Operation.OfType<IRefactoringRenameSignatureOperation>())
            {
                conversionFBsRenamed.Add(op.Signature.ObjectGuid);
            }
            LList<IRefactoringRenameVariableOperation> renameConversionsOperations = new LList<IRefactoringRenameVariableOperation>();
            foreach (IRefactoringRenameVariableOperation conv in args.Operation.OfType<IRefactoringRenameVariableOperation>())
            {
                try
                {
                    // Variables coming from a library are skipped; only those declared in the
                    // project are followed.
                    if (!string.IsNullOrEmpty(conv.Signature.LibraryPath)) continue;
                    Guid messageGuid = conv.Signature.MessageGuid;

                    IMetaObjectStub stub;
                    // The owning object must exist in the primary project, otherwise the operation
                    // is passed over.
                    if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, conv.Signature.MessageGuid))
                        stub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, conv.Signature.MessageGuid);
                    else if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, messageGuid))
                        stub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, messageGuid);
                    else continue;

                    // Only renames of variables declared in a unit conversion object are kept for
                    // the next step.
                    if (stub.ObjectType.Equals(typeof(UnitConversionObject)))
                    {
                        renameConversionsOperations.Add(conv);
                    }
                }
                catch { }
            }

            foreach (IRefactoringRenameVariableOperation unitConversion in renameConversionsOperations)
            {
                // For example, renaming a conversion from "Temp" to "TempC" gives the generated
                // block the name "TempC_Impl".
                string newName = unitConversion.NewName + "_Impl";
                Guid smObjGuid = unitConversion.Signature.ObjectGuid;
                // The owning conversion object is read by the signature's object guid and cast
                // directly; its list is searched for the entry whose name equals the old name.
                foreach (IUnitConversionBase unitConversionBase in ((UnitConversionObject)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, smObjGuid).Object).ConversionList)
                {
                    if (unitConversionBase.ConversionName == unitConversion.OldName)
                    {
                        Guid conversionFBGuid = unitConversionBase.ConversionFBGuid;
                        // Either way the search ends at the first entry with a matching name.
                        if (conversionFBsRenamed.Contains(conversionFBGuid)) break;
                        IRefactoringRenameSignatureOperation op = APEnvironment.RefactoringService.Factories.CreateRenameSignatureOperation(conversionFBGuid, Strings.RefactoringRenameGeneratedSignature, newName);
                        args.AddOperation(op);
                        break;
                    }
                }
            }
        }

        #endregion
    }
}
