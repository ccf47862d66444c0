/*
 * Builds and filters the task variable-usage table for an application. DetermineVariableUsage
 * reads the compile context, skips work when both checksums are unchanged, and visits the
 * variables of each own POU. It merges the read/write access per task into one node per variable
 * key. The resulting list is filtered by three ANDed conditions and pushed to the model through
 * Refill. View events (selection, task visibility, filters) update the shared model and filter
 * state, then refill the table and, where tasks change, rebuild the context menu.
 */
#pragma warning disable 1591

namespace PELTELOR.ElreVia.TaskConfigEditor.VariableUsage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.CrossReferenceView;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.Utilities;

    using TestAutomation;

    internal class VariableUsageController : IVariableUsageViewListener, IVariableUsageProcessingLogicTestAutomationSupport
    {
        /// <summary>
        /// View type GUID that is passed to OpenView to get the cross-reference view.
        /// </summary>
        private static readonly Guid GUID_CROSSREFERENCEVIEW = new Guid("{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}");

        private IEnumerable<VariableUsageNode> _selectedNodes;

        private bool _bFilterVariableUsedInMultipleTasks;
        private bool _bFilterVariableWrittenInMultipleTasks;
        private string _stTextualFilter;

        private readonly VariableUsageModel _model;
        private readonly IVariableUsageModelListener _modelListener;
        /// <summary>
        /// uint.MaxValue marks "nothing cached yet", so the first real checksums never match it.
        /// </summary>
        private uint _uiCheckSumCode = uint.MaxValue;
        private uint _uiCheckSumData = uint.MaxValue;

        internal VariableUsageController(IVariableUsageModelListener modelListener)
        {
            _modelListener = modelListener;

            _model = new VariableUsageModel();
            // Cross references and Copy stay disabled until NodeSelectionChanged reports a
            // selection.
            _modelListener.SetTableModel(_model);

            _modelListener.SetEnabled(EEditorPosition.ShowCrossReferences, false);
            _modelListener.SetEnabled(EEditorPosition.Copy, false);
        }

        public void DetermineVariableUsage(Guid gdApplication)
        {
            ICompileContext10 ctx = APEnvironment.LanguageModelMgr.GetCompileContext(gdApplication) as ICompileContext10;

            // Without a compile context, everything is cleared, the incomplete hint is shown and
            // the checksums are reset, so the next valid context is processed in full.
            if (ctx == null)
            {
                _model.Tasks = Array.Empty<ITaskInfo>();
                _model.VisibleTasks.Clear();
                _model.VariableUsages.Clear();

                _uiCheckSumCode = uint.MaxValue;
                _uiCheckSumData = uint.MaxValue;

                _modelListener.SetVisible(EEditorPosition.IncompleteHint, true);
                _modelListener.CreateContextMenu(Array.Empty<TaskContextMenuDescription>());
                _model.Refill(Array.Empty<VariableUsageNode>());

                return;
            }

            _modelListener.SetVisible(EEditorPosition.IncompleteHint, false);

            // A zero checksum never counts as a match. A context that reports 0 is therefore
            // rescanned on every call.
            if (ctx.CheckSumCode != 0 && ctx.CheckSumData != 0 && ctx.CheckSumCode == _uiCheckSumCode && ctx.CheckSumData == _uiCheckSumData)
            {
                return;
            }

            _uiCheckSumCode = ctx.CheckSumCode;
            _uiCheckSumData = ctx.CheckSumData;

            // Tasks are compared by name and order. Only when they differ are all indices made
            // visible again, so the user's visibility choices survive a rebuild with the same
            // tasks.
            if (!TasksEqual(_model.Tasks, ctx.AllTasks))
            {
                _model.Tasks = ctx.AllTasks;
                _model.VisibleTasks.Clear();

                for (int i = 0; i < _model.Tasks.Length; i++)
                {
                    _model.VisibleTasks.Add(i);
                }
            }

            _model.VariableUsages.Clear();

            // Keyed by the 64-bit variable key, so a variable seen from several POUs ends up in
            // one node that gathers every task.
            LDictionary<ulong, VariableUsageNode> htNodes = new LDictionary<ulong, VariableUsageNode>();

            foreach (ISignature signature in ctx.AllSignatures)
            {
                // Only signatures with an empty library path are scanned. The hiding check uses
                // the complement of the three named flags as its mask.
                if (string.IsNullOrEmpty(signature.LibraryPath) && !APEnvironment.LanguageModelMgr.IsHiddenSignature(signature, (GUIHidingFlags)(~(GUIHidingFlags.HF_CAN_ENTER_VAR | GUIHidingFlags.HF_VISIBLE_IN_DECLARATION | GUIHidingFlags.HF_PROPERTY))))
                {
                    ICompiledPOU pou = ctx.GetCompiledPOUById(signature.Id);

                    if (pou != null)
                    {
                        // Each task ID from the reference list is narrowed to a byte, which is the
                        // key type of the TaskDeployment entries.
                        byte[] abyTaskIds = Array.ConvertAll(signature.TaskReferenceList, nTaskId => (byte)nTaskId);

                        IScope scope = ctx.CreateIScope(signature.Id);

                        VariableVisitor visitor = new VariableVisitor();
                        ((ICompileUtilities6)APEnvironment.LanguageModelUtilities.CompileUtils).VisitAllVariables(visitor, pou.ParseTree);

                        CollectVariables(htNodes, abyTaskIds, scope, visitor);
                    }
                }
            }

            _model.VariableUsages.AddRange(htNodes.Values);

            RefillUsingFilter();
            CreateContextMenu();
        }

        public void NodeSelectionChanged(IEnumerable<VariableUsageNode> nodes)
        {
            _selectedNodes = nodes;

            // Copy is enabled for any selection, while cross references need exactly one node. The
            // sequence is enumerated twice here.
            _modelListener.SetEnabled(EEditorPosition.Copy, nodes.Any());
            _modelListener.SetEnabled(EEditorPosition.ShowCrossReferences, 1 == nodes.Count());
        }

        public void Copy()
        {
            _model.CopySelectedNodesIntoClipboard(_selectedNodes);
        }

        public void ShowCrossReferences()
        {
            VariableUsageNode node = GetSelectedNode();

            if (node == null)
            {
                return;
            }

            // If the opened view is not an ICrossReferenceView, nothing is searched.
            ICrossReferenceView view = APEnvironment.Engine.Frame.OpenView(GUID_CROSSREFERENCEVIEW, null) as ICrossReferenceView;

            view?.PerformSearchForSymbol(node.VariableName);
        }

        public void TaskVisibilityChanged(int nTaskId, bool bVisible)
        {
            if (!bVisible)
            {
                _model.VisibleTasks.Add(nTaskId);
            }
            else
            {
                _model.VisibleTasks.Remove(nTaskId);
            }

            RefillUsingFilter();
            // The context menu is rebuilt so that its entries reflect the updated VisibleTasks.
            CreateContextMenu();
        }

        public void SortByColumn(int nWhichColumn)
        {
            _model.SortByColumn(nWhichColumn);
        }

        public void FilterVariableUsedInMultipleTasksChanged(bool bFilterActive)
        {
            _modelListener.ShowFilterVariableUsedInMultipleTasks(bFilterActive);
            _bFilterVariableUsedInMultipleTasks = bFilterActive;

            RefillUsingFilter();
        }

        public void FilterVariableWrittenInMultipleTasksChanged(bool bFilterActive)
        {
            _modelListener.ShowFilterVariableWrittenInMultipleTasks(bFilterActive);
            _bFilterVariableWrittenInMultipleTasks = bFilterActive;

            RefillUsingFilter();
        }

        public void TextualFilterChanged(string stTextualFilter)
        {
            _modelListener.ShowTextualFilter(stTextualFilter);
            // Stored in upper case so that MatchesTextualFilter can compare case-insensitively
            // with Contains. The model receives the text as typed.
            _stTextualFilter = stTextualFilter.ToUpperInvariant();

            _model.ApplyFilter(stTextualFilter);

            RefillUsingFilter();
        }

        private void CollectVariables(LDictionary<ulong, VariableUsageNode> htNodes, byte[] byTaskIds, IScope scopeLocal, VariableVisitor visitor)
        {
            Int64Union uid = Int64Union.Empty();

            foreach (ulong key in visitor.Variables.Keys)
            {
                // The 64-bit key is split into two ints: m_int0 selects the signature in the
                // scope, and m_int1 selects the variable within that signature.
                uid.m_ulong = key;

                ISignature signature = scopeLocal[uid.m_int0];

                if (signature != null)
                {
                    IVariable variable = signature[uid.m_int1];

                    if (variable != null)
                    {
                        // Keeps only variables that have the local flag and are neither constant
                        // nor hardware.
                        if (variable.GetFlag(VarFlag.VFLG_LOCAL) && !variable.GetFlag(VarFlag.VFLG_CONSTANT) && !variable.GetFlag(VarFlag.VFLG_HARDWARE))
                        {
                            VariableUsageNode node;

                            if (!htNodes.TryGetValue(key, out node))
                            {
                                node = new VariableUsageNode(_model, signature, variable);
                                htNodes[key] = node;
                            }

                            bool bRead = false;
                            bool bWrite = false;

                            AccessFlag eFlags = visitor.Variables[key];

                            if ((eFlags & AccessFlag.AF_READ) == AccessFlag.AF_READ)
                            {
                                bRead = true;
                            }

                            // A variable counts as written if all bits of AF_WRITE or all bits of
                            // AF_READ_WRITE are set. Read requires all bits of AF_READ.
                            if ((eFlags & AccessFlag.AF_WRITE) == AccessFlag.AF_WRITE || (eFlags & AccessFlag.AF_READ_WRITE) == AccessFlag.AF_READ_WRITE)
                            {
                                bWrite = true;
                            }

                            DetermineReadWriteAccess(byTaskIds, node, bRead, bWrite);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first access for a task creates its deployment. Later accesses only set flags and
        /// never clear them. For example, if POU A reads a variable in task 2 and POU B writes it
        /// there, the deployment becomes "rw".
        /// </summary>
        private static void DetermineReadWriteAccess(byte[] byTaskIds, VariableUsageNode node, bool bRead, bool bWrite)
        {
            Dictionary<byte, TaskDeployment> dicTaskIds = node.TaskIds;

            foreach (byte byTaskId in byTaskIds)
            {
                if (!dicTaskIds.ContainsKey(byTaskId))
                {
                    dicTaskIds[byTaskId] = new TaskDeployment(byTaskId, bRead, bWrite);
                }
                else
                {
                    if (bRead)
                    {
                        dicTaskIds[byTaskId].Read = true;
                    }

                    if (bWrite)
                    {
                        dicTaskIds[byTaskId].Write = true;
                    }
                }
            }
        }

        /// <summary>
        /// Null on either side counts as different, so the first real task list always resets
        /// visibility.
        /// </summary>
        private static bool TasksEqual(ITaskInfo[] tasks1, ITaskInfo[] tasks2)
        {
            if (tasks1 == null || tasks2 == null)
            {
                return false;
            }

            if (tasks1.Length != tasks2.Length)
            {
                return false;
            }

            for (int i = 0; i < tasks1.Length; i++)
            {
                if (tasks1[i].TaskName != tasks2[i].TaskName)
                {
                    return false;
                }
            }

            return true;
        }

        private VariableUsageNode GetSelectedNode()
        {
            if (_selectedNodes == null)
            {
                return null;
            }

            VariableUsageNode[] arrNodes = _selectedNodes.ToArray();

            if (1 != arrNodes.Length)
            {
                return null;
            }

            return arrNodes[0];
        }

        private void CreateContextMenu()
        {
            List<TaskContextMenuDescription> contextMenuDescriptions = new List<TaskContextMenuDescription>();

            for (int i = 0; i < _model.Tasks.Length; i++)
            {
                // Index is the task's position in the model's task array, which is also what the
                // visibility set holds.
                contextMenuDescriptions.Add(new TaskContextMenuDescription { Index = i, Name = _model.Tasks[i].TaskName, Visible = _model.IsTaskVisible(i) });
            }

            _modelListener.CreateContextMenu(contextMenuDescriptions);
        }

        private void RefillUsingFilter()
        {
            IEnumerable<VariableUsageNode> nodesToDisplay = DetermineNodesToDisplayUsingFilter();

            _model.Refill(nodesToDisplay);
        }

        /// <summary>
        /// Enumerated lazily, so the filters are evaluated when Refill consumes the sequence.
        /// </summary>
        private IEnumerable<VariableUsageNode> DetermineNodesToDisplayUsingFilter()
        {
            foreach (VariableUsageNode node in _model.VariableUsages)
            {
                bool bMatch = MatchesFilterVariableUsedInMultipleTasks(node) &&
                              MatchesFilterVariableWrittenInMultipleTasks(node) &&
                              MatchesTextualFilter(node);

                if (bMatch)
                {
                    yield return node;
                }
            }
        }

        private bool MatchesTextualFilter(VariableUsageNode node)
        {
            if (string.IsNullOrEmpty(_stTextualFilter))
            {
                return true;
            }

            // An empty or null filter matches every node.
            return node.VariableName.ToUpperInvariant().Contains(_stTextualFilter);
        }

        private bool MatchesFilterVariableWrittenInMultipleTasks(VariableUsageNode node)
        {
            if (!_bFilterVariableWrittenInMultipleTasks)
            {
                return true;
            }

            // Only visible tasks count, and at least two must write. For example, a write in task
            // 0 and a read in task 1 gives a count of 1, so the node is hidden.
            return 1 < node.TaskIds.Select(x => x.Value)
                        .Where(taskDepl => _model.IsTaskVisible(taskDepl.TaskId))
                        .Where(taskDepl => taskDepl.Write)
                        .Count();
        }

        private bool MatchesFilterVariableUsedInMultipleTasks(VariableUsageNode node)
        {
            if (!_bFilterVariableUsedInMultipleTasks)
            {
                return true;
            }

            // Counts visible tasks with any access. In the same example, a write in task 0 and a
            // read in task 1 give 2, so the node is shown.
            return 1 < node.TaskIds.Select(x => x.Value)
                        .Where(taskDepl => _model.IsTaskVisible(taskDepl.TaskId))
                        .Where(taskDepl => taskDepl.Read || taskDepl.Write)
                        .Count();
        }
    }
}
