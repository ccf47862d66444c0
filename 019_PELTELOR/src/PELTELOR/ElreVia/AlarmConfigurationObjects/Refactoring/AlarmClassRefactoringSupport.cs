/*
 * Applies external refactoring operations (renames, variable removal, addition and reordering) to
 * the notification actions of an alarm class. Supports declares which operation types the
 * refactoring service may route here. Perform splits the cross references by position, decodes
 * each node's editor position into a subelement and row, and hands the node to the matching
 * notification action or its executable. A per-position key ensures that each position is changed
 * at most once. Rows flagged for deletion by a remove operation are collected first and deleted
 * only after all nodes are handled.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring {
    [TypeGuid("{1A1B50C5-D33B-4F1B-ADD3-95683C0E486B}")]
    public class AlarmClassRefactoringSupport : ISupportExternalRefactoring {
        /// <summary>
        /// Returns true only for alarm class objects with no embedded object types, and only for
        /// one of the five listed operation types. Any other combination returns false.
        /// </summary>
        public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes) {
            if(typeof(AbstractAlarmClassObject).IsAssignableFrom(objectType)) {
                if(embeddedObjectTypes == null || embeddedObjectTypes.Length == 0) {
                    // check for important operations
                    return (typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation) ||
                        typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation) ||
                        typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation) ||
                        typeof(IRefactoringAddVariableOperation).IsAssignableFrom(operation) ||
                        typeof(IRefactoringReorderVariablesOperation).IsAssignableFrom(operation));
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true if at least one handler reported a change. If the refactoring helper is not
        /// an IRefactoringHelper3, nothing is done and false is returned.
        /// </summary>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences) {
            // Used as a set of combined position keys; a key is added only after a handler
            // succeeds, so a later candidate for the same position is skipped.
            Dictionary<long, object> alreadyRefactored = new Dictionary<long, object>();
            // Grouping by position ID lets each node be processed together with the others that
            // share its position.
            IDictionary<long, ICrossRefCollection> splitCrossRefs = crossReferences.SplitByPositionId();
            AbstractAlarmClassObject aco = mo.Object as AbstractAlarmClassObject;

            bool result = false;
            IRefactoringHelper3 iHelper = APEnvironment.RefactoringService.Helper as IRefactoringHelper3;
            if(iHelper != null) {
                // Used as a set of notification action rows to delete once all cross references
                // have been processed; the dictionary keeps duplicate rows out.
                Dictionary<int, object> indicesToBeRemoved = new Dictionary<int, object>();

                foreach(ICrossRefCollection icrc in splitCrossRefs.Values) {
                    if(icrc != null) {
                        foreach(ICrossReferenceNode _node in icrc) {
                            // Wraps the single node with its operation so that remove and generic
                            // handlers receive only this node, not the whole group.
                            ICrossRefCollection _singleNodeCrossRefColl = iHelper.CreateCrossRefCollection(new ICrossReferenceNode[] { _node }, icrc[_node]);
                            // decode position
                            long key = ElreVia.Utilities.PositionHelper.CombinePosition(_node.Position, _node.PositionOffset);
                            // Default for nodes whose position decodes to no subelement; such
                            // nodes match no switch case and are left untouched.
                            EmbeddedSubelement editorSubelement = EmbeddedSubelement.NoSubelement;
                            // row is the notification action index. row2 is only filled for the
                            // additional parameter structure, where a second decoding also yields
                            // a column.
                            int row = 0, row2 = 0;
                            int column = 0;
                            byte offset = 0;
                            ((IEditorPositionCalculator)CodeGeneration.Utils.EditorPositionCalculator).DetermineEditorPosition((EditorPosition)_node.Position, out editorSubelement, out row, out offset);

                            // Only positions inside the additional parameter structure need the
                            // longer decoding to obtain the notification action row in row2.
                            if(EmbeddedSubelement.AdditionalParameterStructure == editorSubelement) {
                                CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition((EditorPosition)_node.Position, out editorSubelement, out row2, out column, out offset);
                            }

                            // A rename is offered first to the action's executable and then to the
                            // action itself with the decoded offset. The second try happens only
                            // if the first did not succeed for this key.
                            IRefactoringRenameOperation renOp = icrc[_node] as IRefactoringRenameOperation;
                            if(renOp != null) {
                                ISupportsRefactoringRenameOperation obj = null;
                                switch(editorSubelement) {
                                    case EmbeddedSubelement.AlarmNotificationActions:
                                        IAlarmNotificationAction ana = aco.NotificationActions[row];
                                        obj = ana.Executable as ISupportsRefactoringRenameOperation;
                                        // The key is recorded only when Rename returns true, so a
                                        // failed attempt still lets the action below try the same
                                        // node.
                                        if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                            if(obj.Rename(renOp, _node)) {
                                                result = true;
                                                alreadyRefactored.Add(key, null);
                                            }
                                        }
                                        obj = ana as ISupportsRefactoringRenameOperation;
                                        if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                            if(obj.Rename(renOp, _node, offset)) {
                                                result = true;
                                                alreadyRefactored.Add(key, null);
                                            }
                                        }
                                        break;

                                    // Parameters belong to the executable of the action at row2,
                                    // so only that executable is asked to rename.
                                    case EmbeddedSubelement.AdditionalParameterStructure:
                                        obj = aco.NotificationActions[row2].Executable as ISupportsRefactoringRenameOperation;
                                        if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                            if(obj.Rename(renOp, _node)) {
                                                result = true;
                                                alreadyRefactored.Add(key, null);
                                            }
                                        }
                                        break;
                                }
                            }

                            // A remove handler may set remove to ask that the whole notification
                            // action row be deleted; only the executable's request is honoured
                            // here.
                            if(icrc[_node] is IRefactoringRemoveVariableOperation) {
                                bool remove = false;
                                ISupportsRefactoringRemoveOperation obj = null;
                                switch(editorSubelement) {
                                    case EmbeddedSubelement.AlarmNotificationActions:
                                        IAlarmNotificationAction ana = aco.NotificationActions[row];
                                        obj = ana.Executable as ISupportsRefactoringRemoveOperation;
                                        if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                            // A successful removal whose out flag asks for
                                            // deletion queues the row instead of deleting it at
                                            // once, so row indices used by later nodes stay valid.
                                            if(obj.Remove(iHelper, refactoringEvent, _singleNodeCrossRefColl, mo.ObjectGuid, _node, out remove)) {
                                                result = true;
                                                alreadyRefactored.Add(key, null);
                                                if(remove) {
                                                    if(!indicesToBeRemoved.ContainsKey(row)) {
                                                        indicesToBeRemoved.Add(row, null);
                                                    }
                                                }
                                            }
                                        }
                                        // The action itself may also handle the removal, but its
                                        // remove flag is not used to queue the row.
                                        obj = ana as ISupportsRefactoringRemoveOperation;
                                        if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                            if(obj.Remove(iHelper, refactoringEvent, _singleNodeCrossRefColl, mo.ObjectGuid, _node, out remove)) {
                                                result = true;
                                                alreadyRefactored.Add(key, null);
                                            }
                                        }
                                        break;

                                    // Removal inside the parameter structure goes only to the
                                    // executable at row2 and never deletes a row.
                                    case EmbeddedSubelement.AdditionalParameterStructure:
                                        obj = aco.NotificationActions[row2].Executable as ISupportsRefactoringRemoveOperation;
                                        if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                            if(obj.Remove(iHelper, refactoringEvent, _singleNodeCrossRefColl, mo.ObjectGuid, _node, out remove)) {
                                                result = true;
                                                alreadyRefactored.Add(key, null);
                                            }
                                        }
                                        break;
                                }
                            }

                            // Add and reorder share the generic Refactor call, tried on the
                            // executable first and then on the action, in the same order as
                            // rename.
                            if((icrc[_node] is IRefactoringAddVariableOperation) || (icrc[_node] is IRefactoringReorderVariablesOperation)) {
                                ISupportsGenericRefactoringOperation obj = null;
                                switch(editorSubelement) {
                                    case EmbeddedSubelement.AlarmNotificationActions:
                                        IAlarmNotificationAction ana = aco.NotificationActions[row];
                                        obj = ana.Executable as ISupportsGenericRefactoringOperation;
                                        if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                            if(obj.Refactor(iHelper, refactoringEvent, _singleNodeCrossRefColl, mo.ObjectGuid, _node)) {
                                                result = true;
                                                alreadyRefactored.Add(key, null);
                                            }
                                        }
                                        obj = ana as ISupportsGenericRefactoringOperation;
                                        if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                            if(obj.Refactor(iHelper, refactoringEvent, _singleNodeCrossRefColl, mo.ObjectGuid, _node)) {
                                                result = true;
                                                alreadyRefactored.Add(key, null);
                                            }
                                        }
                                        break;

                                    case EmbeddedSubelement.AdditionalParameterStructure:
                                        obj = aco.NotificationActions[row2].Executable as ISupportsGenericRefactoringOperation;
                                        if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                            if(obj.Refactor(iHelper, refactoringEvent, _singleNodeCrossRefColl, mo.ObjectGuid, _node)) {
                                                result = true;
                                                alreadyRefactored.Add(key, null);
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }

                // Deletion happens only after every node is processed, because the loop above
                // indexes NotificationActions by row.
                if(0 < indicesToBeRemoved.Count) {
                    List<int> rowIndex = new List<int>();
                    rowIndex.AddRange(indicesToBeRemoved.Keys);
                    // Sorting and then walking backwards deletes the highest index first. For rows
                    // {1, 3}, row 3 is removed before row 1; in ascending order, removing 1 would
                    // shift the old row 3 to index 2.
                    rowIndex.Sort();
                    int[] rowIndices = rowIndex.ToArray();
                    for(int i = (rowIndices.Length - 1); i >= 0; --i) {
                        aco.RemoveNotificationActionAt(rowIndices[i]);
                    }
                }
            }

            // True if any rename, remove or generic refactor reported success, even if no row was
            // deleted.
            return result;
        }
    }
}
