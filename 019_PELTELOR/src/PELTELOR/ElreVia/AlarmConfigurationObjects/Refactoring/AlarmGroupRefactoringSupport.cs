/*
 * Applies external refactoring operations to alarm groups and alarm group templates. Supports
 * declares which operation types and object types this handler accepts. Perform splits the cross
 * references by position, decodes each node's editor position into a subelement and a row
 * identifier, and routes the node to the group itself, to an alarm, or to that alarm's observation
 * type. FindRow maps the row identifier to a list index by comparing it with the hash codes of the
 * alarm IDs. A per-position key makes sure each position is changed at most once.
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
    [TypeGuid("{C8FB61AE-C44B-4486-8B39-D4F8620535B7}")]
    public class AlarmGroupRefactoringSupport : ISupportExternalRefactoring {
        #region Implementation of ISupportExternalRefactoring

        /// <summary>
        /// Accepts AlarmGroupObject or AlarmGroupTemplateObject types with no embedded object
        /// types, and only the five listed operation types; everything else returns false.
        /// </summary>
        public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes) {
            if(typeof(AlarmGroupObject).IsAssignableFrom(objectType) || typeof(AlarmGroupTemplateObject).IsAssignableFrom(objectType)) {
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
        /// Returns true if any handler reported a change; returns false without doing anything when
        /// the refactoring helper is not an IRefactoringHelper3.
        /// </summary>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences) {
            // Holds the combined position keys already handled so that a second handler never
            // changes the same position again.
            Dictionary<long, object> alreadyRefactored = new Dictionary<long, object>();
            IDictionary<long, ICrossRefCollection> splitCrossRefs = crossReferences.SplitByPositionId();
            AbstractAlarmGroupObject alarmGroup = mo.Object as AbstractAlarmGroupObject;

            bool result = false;
            IRefactoringHelper3 iHelper = APEnvironment.RefactoringService.Helper as IRefactoringHelper3;
            if(iHelper != null) {
                foreach(ICrossRefCollection icrc in splitCrossRefs.Values) {
                    if(icrc != null) {
                        foreach(ICrossReferenceNode _node in icrc) {
                            ICrossRefCollection _singleNodeCrossRefColl = iHelper.CreateCrossRefCollection(new ICrossReferenceNode[] { _node }, icrc[_node]);
                            // decode position
                            long key = ElreVia.Utilities.PositionHelper.CombinePosition(_node.Position, _node.PositionOffset);
                            // The raw position is kept because remove and generic operations
                            // compare it directly with EditorPosition.AlarmGroupName, while rename
                            // switches on the decoded subelement.
                            EditorPosition epKey = (EditorPosition)_node.Position;
                            EmbeddedSubelement editorSubelement = EmbeddedSubelement.NoSubelement;
                            // iRowIdentifier is not a list index; FindRow converts it by matching
                            // it against alarm ID hash codes.
                            int iRowIdentifier;
                            byte element;
                            ((IEditorPositionCalculator)CodeGeneration.Utils.EditorPositionCalculator).DetermineEditorPosition(epKey, out editorSubelement, out iRowIdentifier, out element);

                            // Rename is tried on the group for positions without a subelement, and
                            // on an alarm and then its observation type for positions in the alarm
                            // table.
                            IRefactoringRenameOperation renOp = icrc[_node] as IRefactoringRenameOperation;
                            if(renOp != null) {
                                ISupportsRefactoringRenameOperation obj = null;

                                switch(editorSubelement) {
                                    case EmbeddedSubelement.NoSubelement:
                                        // alarm group name
                                        obj = alarmGroup as ISupportsRefactoringRenameOperation;
                                        // Unlike the alarm branch, the key is recorded whatever
                                        // Rename returns, so no other handler gets this position.
                                        if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                            result |= obj.Rename(renOp, _node);
                                            alreadyRefactored.Add(key, null);
                                        }
                                        break;

                                    case EmbeddedSubelement.Alarms:
                                        // A negative result means no alarm ID hashes to the
                                        // identifier, and the node is skipped.
                                        int alarmRowIndex = FindRow(iRowIdentifier, alarmGroup);
                                        if(0 <= alarmRowIndex) {
                                            IAlarm iAlarm = alarmGroup.Alarms[alarmRowIndex];
                                            // read variable
                                            obj = iAlarm as ISupportsRefactoringRenameOperation;
                                            if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                                // The alarm is passed the decoded element so it can
                                                // tell which of its fields the node refers to; the
                                                // key is recorded only on success.
                                                if(obj.Rename(renOp, _node, element)) {
                                                    alreadyRefactored.Add(key, null);
                                                    result = true;
                                                }
                                            }
                                            // The observation type is tried only if the alarm did
                                            // not already handle this key. Its key is then
                                            // recorded even when Rename returns false.
                                            obj = iAlarm.ObservationType as ISupportsRefactoringRenameOperation;
                                            if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                                result |= obj.Rename(renOp, _node);
                                                alreadyRefactored.Add(key, null);
                                            }
                                        }
                                        break;
                                }
                            }

                            // The remove flag set by handlers is not used here, so removing a
                            // variable never deletes an alarm row from the group.
                            if(icrc[_node] is IRefactoringRemoveVariableOperation) {
                                bool remove = false;
                                ISupportsRefactoringRemoveOperation obj = null;
                                // The group itself is targeted only when the raw position equals
                                // the alarm group name position.
                                if(epKey == EditorPosition.AlarmGroupName) {
                                    obj = alarmGroup as ISupportsRefactoringRemoveOperation;
                                    if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                        if(obj.Remove(iHelper, refactoringEvent, _singleNodeCrossRefColl, mo.ObjectGuid, _node, out remove)) {
                                            alreadyRefactored.Add(key, null);
                                            result = true;
                                        }
                                    }
                                } else if(editorSubelement == EmbeddedSubelement.Alarms) {
                                    int alarmRowIndex = FindRow(iRowIdentifier, alarmGroup);
                                    if(0 <= alarmRowIndex) {
                                        IAlarm iAlarm = alarmGroup.Alarms[alarmRowIndex];
                                        // read variable
                                        obj = iAlarm as ISupportsRefactoringRemoveOperation;
                                        if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                            if(obj.Remove(iHelper, refactoringEvent, _singleNodeCrossRefColl, mo.ObjectGuid, _node, out remove)) {
                                                alreadyRefactored.Add(key, null);
                                                result = true;
                                            }
                                        }
                                        // As with rename, the observation type runs only if the
                                        // alarm did not succeed, and it marks the key as done
                                        // regardless of its result.
                                        obj = iAlarm.ObservationType as ISupportsRefactoringRemoveOperation;
                                        if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                            result |= obj.Remove(iHelper, refactoringEvent, _singleNodeCrossRefColl, mo.ObjectGuid, _node, out remove);
                                            alreadyRefactored.Add(key, null);
                                        }
                                    }
                                }
                            }

                            // Add and reorder follow the same routing as removal: the group for
                            // the name position, otherwise the alarm and then its observation
                            // type.
                            if((icrc[_node] is IRefactoringAddVariableOperation) || (icrc[_node] is IRefactoringReorderVariablesOperation)) {
                                ISupportsGenericRefactoringOperation obj = null;
                                if(epKey == EditorPosition.AlarmGroupName) {
                                    obj = alarmGroup as ISupportsGenericRefactoringOperation;
                                    if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                        if(obj.Refactor(iHelper, refactoringEvent, _singleNodeCrossRefColl, mo.ObjectGuid, _node)) {
                                            alreadyRefactored.Add(key, null);
                                            result = true;
                                        }
                                    }
                                } else if(editorSubelement == EmbeddedSubelement.Alarms) {
                                    int alarmRowIndex = FindRow(iRowIdentifier, alarmGroup);
                                    if(0 <= alarmRowIndex) {
                                        IAlarm iAlarm = alarmGroup.Alarms[alarmRowIndex];
                                        obj = iAlarm as ISupportsGenericRefactoringOperation;
                                        if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                            if(obj.Refactor(iHelper, refactoringEvent, _singleNodeCrossRefColl, mo.ObjectGuid, _node)) {
                                                alreadyRefactored.Add(key, null);
                                                result = true;
                                            }
                                        }
                                        obj = iAlarm.ObservationType as ISupportsGenericRefactoringOperation;
                                        if(obj != null && !alreadyRefactored.ContainsKey(key)) {
                                            result |= obj.Refactor(iHelper, refactoringEvent, _singleNodeCrossRefColl, mo.ObjectGuid, _node);
                                            alreadyRefactored.Add(key, null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Remains false when no handler changed anything, including when every node's key was
            // already handled.
            return result;
        }

        /// <summary>
        /// Returns the position in AlarmsFast of the first alarm whose ID hash code equals
        /// iRowIdentifier, or -1 if none matches. Example: with IDs [null, A, B] and an identifier
        /// equal to B's hash code, the result is 2.
        /// </summary>
        private int FindRow(int iRowIdentifier, IAlarmGroupObject4 alarmGroupObject) {
            IEnumerable<IAlarm> enumerable = alarmGroupObject.AlarmsFast;
            int i = 0;
            foreach(IAlarm alarm in enumerable) {
                // Alarms without an ID never match, but the counter below still advances past
                // them, so later indices keep their list position.
                if(alarm.ID != null && iRowIdentifier == alarm.ID.GetHashCode()) {
                    return i;
                }

                i++;
            }
            // Also returned for an empty alarm list; every caller checks for a negative value
            // before indexing Alarms.
            return -1;
        }

        #endregion
    }
}
