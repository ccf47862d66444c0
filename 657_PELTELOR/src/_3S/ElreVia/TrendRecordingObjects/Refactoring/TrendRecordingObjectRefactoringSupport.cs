using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TrendRecordingObjects.Download;
using ITraceMgrVariable = PELTELOR.ElreVia.VisualElem.ITraceMgrVariable;
using CrossReferenceMatchType = PELTELOR.ElreVia.Core.LanguageModel.CrossReferenceMatchType;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Refactoring
{
    /// <summary>
    /// This class manages the dependencies between TrendRecording object and ElreVia' refactoring mechanism.
    /// Service Provider: translates refactoring requests into calls to better known services in the trend recording object and its kin.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{EAD42843-513C-4123-9F25-6F1FC792D364}")]
    public class TrendRecordingObjectRefactoringSupport : ISupportExternalRefactoring
    {
        private readonly Dictionary<long, List<KeyValuePair<int, int>>> m_splicesByPosition = new Dictionary<long, List<KeyValuePair<int, int>>>();

        #region Implementation of ISupportExternalRefactoring

        /// <summary>
        /// Checks, if the external refactoring support class supports the given refactoring operation
        /// on the given object with its embedded objects.
        /// </summary>
        /// <param name="operation">Type to determine the existence of a refactoring operation.; IRefactoringOperation.</param>
        /// <param name="objectType">Type to the object which is to be refactored.; IMetaObject.</param>
        /// <param name="embeddedObjectTypes">Array of types to the embedded object types; can be null.</param>
        /// <returns>true, if an external refactoring is supported; false otherwise</returns>
        public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes)
        {
            // Only trend recording objects are handled; every other object type is left to other
            // refactoring providers.
            if (typeof(TrendRecordingObject).IsAssignableFrom(objectType))
            {
                // Refactoring is only claimed when no embedded object types are involved; a
                // non-empty array makes this class decline.
                if (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0)
                {
                    return typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation)
                        || typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation)
                        || typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation);
                }
            }

            return false;
        }

        /// <summary>
        /// Refactoring of the TrendRecording object
        /// </summary>
        /// <param name="refactoringEvent">Arguments to describe the requested refactoring operation</param>
        /// <param name="mo">Meta object for the visu object to change</param>
        /// <param name="crossReferences">The information about positions to refactor</param>
        /// <returns>True is something has changed, else false</returns>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
        {
            // Cross references are grouped by position id, but one position can still show up in
            // several groups, hence the set of processed positions below.
            IDictionary<long, ICrossRefCollection> cr = crossReferences.SplitByPositionId();
            TrendRecordingObject trendRecordingObject = mo.Object as TrendRecordingObject;
            var modified = false;
            var alreadyProcessedPositions = new HashSet<long>();
            var variableIndicesToRemove = new List<int>();
            m_splicesByPosition.Clear();

            foreach (ICrossRefCollection refCol in cr.Values)
            {
                if (refCol != null)
                {
                    foreach (ICrossReferenceNode node in refCol)
                    {
                        // Position and offset are combined into one key, so two hits in the same
                        // expression at different offsets are both processed, while a repeated hit
                        // is applied only once.
                        long substitutedHitPosition = PositionHelper.CombinePosition(node.Position, node.PositionOffset);
                        // Applying the same rename twice would splice the new name in again at an
                        // offset that no longer matches the text, so duplicates are skipped.
                        if (alreadyProcessedPositions.Contains(substitutedHitPosition))
                            continue;

                        alreadyProcessedPositions.Add(substitutedHitPosition);

                        int index;
                        // The editor position says which part of the object was hit (variable,
                        // record condition, POU condition or slowdown factor); index receives the
                        // variable index within the packet, or -1 when that does not apply.
                        EEditorPosition eEditorPosition = APEnvironment.EditorPositionCalculator
                                .DetermineEditorPosition((EEditorPosition)node.Position, out index);

                        // A node may carry a rename or a remove operation; each cast is tried
                        // separately and a node that is neither is ignored apart from being marked
                        // as processed.
                        IRefactoringRenameOperation op = refCol[node] as IRefactoringRenameOperation;
                        if (op != null)
                        {
                            // The modified flag is passed in and returned, so once any node
                            // changes the object the result stays true.
                            modified = PerformRenameRefactoring(trendRecordingObject, modified, node, index, eEditorPosition, op);
                        }

                        IRefactoringRemoveVariableOperation itemInCollOperation = refCol[node] as IRefactoringRemoveVariableOperation;
                        if (itemInCollOperation != null)
                        {
                            if (eEditorPosition == EEditorPosition.Var)
                            {
                                if (!variableIndicesToRemove.Contains(index))
                                    variableIndicesToRemove.Add(index);
                            }
                            else
                                modified = PerformRemoveRefactoring(trendRecordingObject, modified, index, eEditorPosition);
                        }
                    }
                }
            }

            variableIndicesToRemove.Sort();
            for (int i = variableIndicesToRemove.Count - 1; i >= 0; i--)
                modified = PerformRemoveRefactoring(trendRecordingObject, modified, variableIndicesToRemove[i], EEditorPosition.Var);

            return modified;
        }


        /// <summary>
        /// Refactoring algorithm
        /// </summary>
        /// <param name="trendRecordingObject">Trend recording manager object instance</param>
        /// <param name="bModified">true, if modifications have been applied; false otherwise</param>
        /// <param name="node">Cross reference node</param>
        /// <param name="iVariableIndex">Index in the list of components of the trend recording object; -1, if this does not apply.</param>
        /// <param name="eEditorPosition">Target editor position.</param>
        /// <param name="renameOperation">Refactoring operation to rename variables</param>
        /// <returns>True, if changes have been performed to the data of the trend recording object; false otherwise</returns>
        private bool PerformRenameRefactoring(TrendRecordingObject trendRecordingObject, bool bModified,
            ICrossReferenceNode node, int iVariableIndex, EEditorPosition eEditorPosition,
            IRefactoringRenameOperation renameOperation)
        {
            // Positions not listed here are left unchanged and keep the incoming modified flag.
            switch (eEditorPosition)
            {
            case EEditorPosition.Var:
            case EEditorPosition.IO:
                ITraceMgrVariable[] variables = trendRecordingObject.Packet.Variables;
                // An index outside the variable array (including -1) means the reference no longer
                // matches a variable, so nothing is changed.
                if (0 > iVariableIndex || variables.Length <= iVariableIndex)
                    break;

                // Var means the reference is in the variable name itself; IO means it is in that
                // variable's record condition.
                if (eEditorPosition == EEditorPosition.Var)
                {
                    string stName = variables[iVariableIndex].VariableName;
                    stName = Replace(stName, renameOperation, node);
                    variables[iVariableIndex].VariableName = stName;
                    bModified = true;
                    break;
                }

                // Only variables implementing ITraceMgrVariable8 have a record condition; for
                // others the IO reference is ignored.
                ITraceMgrVariable8 traceMgrVariable8 = variables[iVariableIndex] as ITraceMgrVariable8;
                if (traceMgrVariable8 == null)
                    break;

                string expression = traceMgrVariable8.RecordCondition;
                expression = Replace(expression, renameOperation, node);
                traceMgrVariable8.RecordCondition = expression;
                bModified = true;
                break;

            case EEditorPosition.Pou:
                string stPouCondition = trendRecordingObject.Packet.Condition;
                stPouCondition = Replace(stPouCondition, renameOperation, node);
                trendRecordingObject.Packet.Condition = stPouCondition;
                bModified = true;
                break;

            case EEditorPosition.ConditionalMeasurement_SlowdownFactor:
                // The slowdown factor is an expression string, so a renamed identifier inside it
                // is rewritten in place.
                trendRecordingObject.MeasureSlowdownFactor = Replace(trendRecordingObject.MeasureSlowdownFactor, renameOperation, node);
                bModified = true;
                break;
            }
            return bModified;
        }

        /// <summary>
        /// Handles the deletion of variables, POUs (condition) or conditional measurement
        /// </summary>
        /// <param name="trendRecordingObject">Packet to work with</param>
        /// <param name="bModified">Modified state</param>
        /// <param name="iVariableIndex">Index of trace variable</param>
        /// <param name="eEditorPosition">Location for reference</param>
        /// <returns>True, if changes have been performed to the data of the trend recording object; false otherwise</returns>
        private static bool PerformRemoveRefactoring(TrendRecordingObject trendRecordingObject, bool bModified, int iVariableIndex, EEditorPosition eEditorPosition)
        {
            // Only Var, Pou and the slowdown factor are handled; removing a variable referenced
            // from an IO record condition changes nothing here.
            switch (eEditorPosition)
            {
            case EEditorPosition.Var:
                ITraceMgrVariable[] variables = trendRecordingObject.Packet.Variables;
                // An out-of-range index leaves the variable list untouched.
                if (0 > iVariableIndex || variables.Length <= iVariableIndex)
                    break;

                // The array is copied into a list so one entry can be removed, then a new, shorter
                // array is assigned back, e.g. 4 variables with index 1 leave 3 in their old
                // order.
                var trendDataListVariables = new List<ITraceMgrVariable>();
                trendDataListVariables.AddRange(variables);
                trendDataListVariables.RemoveAt(iVariableIndex);
                trendRecordingObject.Packet.Variables = trendDataListVariables.ToArray();
                bModified = true;
                break;

            case EEditorPosition.Pou:
                // A removed POU reference empties the whole condition rather than editing it.
                trendRecordingObject.Packet.Condition = string.Empty;
                bModified = true;
                break;

            case EEditorPosition.ConditionalMeasurement_SlowdownFactor:
                trendRecordingObject.MeasureSlowdownFactor = string.Empty;
                bModified = true;
                break;
            }

            return bModified;
        }

        /// <summary>
        /// Splices the new name over the old one at the node's offset. Example: "a.x &gt; 5",
        /// offset 2, old "x", new "yy" gives "a.yy &gt; 5". Only VariableRead matches are
        /// rewritten; any other match type returns the expression unchanged.
        /// </summary>
        private string Replace(string stExpression, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            if (CrossReferenceMatchType.VariableRead == node.MatchType)
            {
                int iOldNameLength = renameOperation.OldName.Length;
                int iOffset = (int)node.PositionOffset;
                List<KeyValuePair<int, int>> splices;
                if (!m_splicesByPosition.TryGetValue((long)node.Position, out splices))
                {
                    splices = new List<KeyValuePair<int, int>>();
                    m_splicesByPosition[(long)node.Position] = splices;
                }
                int iShift = 0;
                foreach (KeyValuePair<int, int> splice in splices)
                {
                    if (splice.Key < iOffset)
                        iShift += splice.Value;
                }
                splices.Add(new KeyValuePair<int, int>(iOffset, renameOperation.NewName.Length - iOldNameLength));
                return stExpression.Substring(0, iOffset + iShift) + renameOperation.NewName + stExpression.Substring(iOffset + iShift + iOldNameLength);
            }
            return stExpression;
        }

        #endregion
    }
}
