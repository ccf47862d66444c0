/*
 * Renames the start visualization stored in a remote target visualization client's view settings
 * when a rename refactoring reaches that object. Supports accepts only such client objects that
 * have no embedded object types, and only signature, variable or language-model-providing-object
 * renames. Perform walks the cross references grouped by position id and keeps only rename nodes
 * whose combined position equals the StartVisu view value. For those, it writes the operation's
 * new name into the view settings.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject.Refactoring
{
    [TypeGuid("{3A8A04E6-4125-4B8B-91E9-C721569D993F}")]
    public class RemoteTargetVisualizationObjectRefactoringSupport : AbstractRefactoringSupport, ISupportExternalRefactoring
    {
        #region ISupportExternalRefactoring Members

        public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes)
        {
            // Any object type assignable to the client object type qualifies; every other type
            // falls through to false.
            if (typeof(RemoteTargetVisualizationClientObject).IsAssignableFrom(objectType))
            {
                // Null and an empty array are treated alike; a client type with any embedded
                // object types is rejected.
                if (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0)
                    return (typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation) ||
                        typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation) ||
                        typeof(IRefactoringRenameLanguageModelProvidingObjectOperation).IsAssignableFrom(operation));               
            }

            return false;
        }

        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
        {
            bool bChanged = false;
            // Only the keys matter here: a combined position that has already been renamed is
            // skipped if a second node carries it, and the values stay null.
            Dictionary<long, Object> idsUsed = new Dictionary<long, Object>();
           
            IDictionary<long, ICrossRefCollection>  crossRefBySourceId = crossReferences.SplitByPositionId();

            RemoteTargetVisualizationClientObject tRemoteVisuClient = mo.Object as RemoteTargetVisualizationClientObject;
            if (tRemoteVisuClient != null)
            {
                foreach (ICrossRefCollection refCollection in crossRefBySourceId.Values)
                {
                    if (refCollection == null)
                    {
                        continue;
                    }

                    foreach (ICrossReferenceNode node in refCollection)
                    {
                        // The collection maps each node to its refactoring operation; nodes whose
                        // operation is not a rename are ignored.
                        IRefactoringRenameOperation operation = refCollection[node] as IRefactoringRenameOperation;
                        if (operation == null)
                            continue;

                        // Position and offset are merged into one key and compared with the view
                        // enumeration, so only the StartVisu slot gets through.
                        long lCombinedPos = PositionHelper.CombinePosition(node.Position, node.PositionOffset);
                        if (lCombinedPos != (long)RemoteTargetVisualizationHelper.RemoteTargetView.StartVisu ||
                            idsUsed.ContainsKey(lCombinedPos))
                            continue;

                        IRemoteTargetVisualizationViewSettings viewSettings = tRemoteVisuClient.ViewSettings;
                        if (viewSettings == null)
                            continue;

                        // The filter above lets only StartVisu reach this switch, so it has a
                        // single case.
                        switch ((RemoteTargetVisualizationHelper.RemoteTargetView)lCombinedPos)
                        {
                            case RemoteTargetVisualizationHelper.RemoteTargetView.StartVisu:
                                viewSettings.StartVisu = operation.NewName;
                                bChanged = true;
                                idsUsed.Add(lCombinedPos, null);
                                break;

                        }
                    }
                }
            }
            // True once at least one StartVisu rename has been written.
            return bChanged;
        }
        #endregion
    }
}
