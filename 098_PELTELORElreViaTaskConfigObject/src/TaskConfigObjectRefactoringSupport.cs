/*
 * Carries a rename of a called function's signature into the system events of a task
 * configuration. Supports accepts only rename-signature operations on a TaskConfigObject with no
 * embedded types. Perform walks the cross references grouped by position, decodes each position
 * into a system event index with SysEvent.DetermineSysEventPosition, and replaces
 * FunctionToCallName where it equals the old name.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Parser;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    [Core.Components.TypeGuidAttribute("{44444444-2bc7-4c16-bd08-855087f6031c}")]
    public class TaskConfigObjectRefactoringSupport : ISupportExternalRefactoring
    {
        public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes)
        {
            if (typeof(TaskConfigObject).IsAssignableFrom(objectType) && (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0))
            {
                return typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation);
            }

            return false;
        }

        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
        {
            bool bSomethingRenamed = false;

            IDictionary<long, ICrossRefCollection> allCrossRefCollections = crossReferences.SplitByPositionId();
            // The meta object must hold a TaskConfigObject, otherwise this cast throws.
            TaskConfigObject tco = (TaskConfigObject)mo.Object;

            foreach (ICrossRefCollection crossRefCollection in allCrossRefCollections.Values)
            {
                // The non-short-circuit |= runs PerformRename for every group, even after an
                // earlier group has renamed something.
                bSomethingRenamed |= PerformRename(tco, crossRefCollection);
            }
            return bSomethingRenamed;
        }

        private static bool PerformRename(TaskConfigObject tco, ICrossRefCollection crossRefs)
        {
            if (crossRefs == null)
                return false;

            bool bRenamed = false;
            foreach (ICrossReferenceNode crossRef in crossRefs)
            {
                long lPos = PositionHelper.CombinePosition(crossRef.Position, crossRef.PositionOffset);

                short sPosition;
                object crossRefObject = crossRefs[crossRef];
                // Nodes whose stored value is not a rename-signature operation, or whose position
                // lacks the system event mask, are skipped.
                if (crossRefObject is IRefactoringRenameSignatureOperation renameOp
                    && SysEvent.DetermineSysEventPosition(lPos, out sPosition))
                {
                    // the sys event position
                    List<ISysEvent> lstSysevents = tco.SystemEventList;
                    // Rejects a decoded index of -1 or one past the list, such as index 3 in a
                    // list of three events.
                    if (sPosition >= 0 && lstSysevents.Count > sPosition)
                    {
                        ISysEvent sysevent = lstSysevents[sPosition];
                        // Exact, case-sensitive match on the old name; events calling another
                        // function stay unchanged.
                        if (sysevent.FunctionToCallName == renameOp.OldName)
                        {
                            sysevent.FunctionToCallName = renameOp.NewName;
                            bRenamed = true;
                        }
                    }
                }
            }
            return bRenamed;
        }
    }
}
