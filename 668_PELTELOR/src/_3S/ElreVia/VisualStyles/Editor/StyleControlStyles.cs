/*
 * Shows the style entries of a style model in a tree-table view and turns user edits (copy, cut,
 * paste, delete, create child or sibling, move up or down, switch view type, rename, value
 * changes) into undoable actions that the parent control executes and records. SetModel installs a
 * fresh StyleControlStylesModel in the view, subscribes to its entry-modified, node-renamed and
 * reloaded events, and loads the style model into it. Most edits run inside CompoundModification,
 * which suspends view updates and opens a compound action on the parent, so one user step undoes
 * as a unit. Rebuilds, resorts and focus changes are not applied at once: they are recorded in
 * fields and applied by ExecuteOptionalDeferredActions. Focus and selection changes are queued on
 * the primary thread. The set of required style entry names drives the warnings shown before
 * deleting or renaming entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualStyles.Resources;
using IWin32Window = System.Windows.Forms.IWin32Window;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElemRepository;
using System.Text;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    public partial class StyleControlStyles : UserControl, IStyleModelDisplayControl, IStyleModelDisplayControlNotifyInformationalProfileChange
    {
        /// <summary>
        /// Clipboard format name. CopyToClipboard writes under it, and both the paste availability
        /// check and PasteFromClipboard read from it; the payload is the byte array produced by the
        /// binary archive writer.
        /// </summary>
        private const string CLIPBOARD_DATA_KEY = "StyleEntries";

        /// <summary>
        /// Owner that executes every undoable action, opens and closes compound actions and holds
        /// the undo history that OnModelReloaded clears.
        /// </summary>
        private StyleControl _parentControl;
        /// <summary>
        /// Style model being shown. It is null after SetModel(null) and also when SetModel receives
        /// a model of any other type, because of the `as` cast.
        /// </summary>
        private StyleModel _model;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="parent">parent control. must not be null</param>
        public StyleControlStyles(StyleControl parent)
        {
            // Checked before InitializeComponent, so a null parent fails before any child control
            // is created.
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }
            _parentControl = parent;
            // Creates _ttv with Model set to null, so the following SetModel call finds no
            // previous tree model to detach.
            InitializeComponent();
            // Installs an empty StyleControlStylesModel, so StylesModel is non-null from here on
            // even before a real model is set.
            SetModel(null);
        }

        /// <summary>
        /// Disposes the tree model assigned to _ttv when the window handle is destroyed. The model
        /// stays assigned to _ttv afterwards, and the handle can be destroyed before the control
        /// itself is disposed.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // model needs to be disposed otherwise it
            // cannot be reused a second time, because
            // it somehow stores state from its destruction
            if (_ttv.Model != null && _ttv.Model is IDisposable)
            {
                ((IDisposable)_ttv.Model).Dispose();
            }
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Returns the parent control
        /// </summary>
        public IHostControl ParentControl
        {
            get
            {
                return _parentControl;
            }
        }

        /// <summary>
        /// Sets the model to display
        /// </summary>
        /// <param name="model"></param>
        public void SetModel(IHostContentModel model)
        {
            // The whole model swap runs between BeginUpdate and EndUpdate, and EndUpdate sits in
            // finally so the view resumes drawing even if loading throws.
            try
            {
                _ttv.BeginUpdate();
                // Selection is stored only when a previous model exists, because
                // StoreSelectedNodes reads _model.OptionalFilePath and saves under the old model's
                // path.
                if (_model != null)
                {
                    // store the last selected nodes because we set a new model 
                    StoreSelectedNodes();
                }
                // From here on _model refers to the new model; the hint visibility and the
                // required names below are derived from it.
                _model = model as StyleModel;
                AdjustBaseResolutionHintVisibility();

                // Required names are recomputed before the tree is filled, so delete and rename
                // prompts reflect the new model's informational profile.
                RefillRequiredStyleEntries();

                // The old tree model is unsubscribed and disposed before its replacement is
                // assigned, so its events no longer reach this control.
                DetachFromModel(_ttv.Model as StyleControlStylesModel);
                // A new tree model is created on every call, including SetModel(null), which
                // leaves an empty tree.
                StyleControlStylesModel newModel = new StyleControlStylesModel();
                _ttv.Model = newModel;
                AttachToModel(newModel);
                if (_model != null)
                {
                    // Loads with the view type last chosen in ChangeModelViewType, which stores it
                    // in EditorOptions.
                    StylesModel.Load(_model, EditorOptions.LastUsedStylesViewType);
                    // Restoring must follow Load because the stored selection is found again by
                    // node path and type in the freshly built tree.
                    TryRestoreSelectedNodes();
                }
            }
            finally
            {
                _ttv.EndUpdate();
            }
        }

        /// <summary>
        /// Query whether the command is available
        /// </summary>
        /// <param name="commandGuid">Command Guid</param>
        /// <returns>command is available</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Copy and sort order are tested before the ReadOnly check, so they stay available on
            // a read-only model; every command tested after it is unavailable when the model is
            // read-only.
            if (commandGuid == Guids.EditCopy)
            {
                // Only selected nodes carrying a style entry count; a selection made only of
                // category or virtual nodes disables copy.
                return SelectedStyleEntryNodes.Count > 0;
            }
            else if (commandGuid == Guids.StylesSortOrder)
            {
                return true;
            }
            else if (_model.ReadOnly)
            {
                return false;
            }
            else if (commandGuid == Guids.StyleCreateChildEntry)
            {
                return CanCreateChild;
            }
            else if (commandGuid == Guids.StyleCreateSiblingEntry)
            {
                return CanCreateSibling;
            }
            else if (commandGuid == Guids.StyleMoveDown)
            {
                // Moving is offered only in the Flat view; in the other views this returns false
                // at once.
                if (StylesModel.ModelType != StyleControlStylesModelType.Flat)
                {
                    return false;
                }
                // True as soon as any one block can move. When none can, control falls through to
                // the final return false.
                foreach (TTVNodeBlock nodeBlock in SelectedStyleNodeBlocks)
                {
                    if (nodeBlock.CanMoveDown)
                    {
                        return true;
                    }
                }
            }
            else if (commandGuid == Guids.StyleMoveUp)
            {
                if (StylesModel.ModelType != StyleControlStylesModelType.Flat)
                {
                    return false;
                }
                foreach (TTVNodeBlock nodeBlock in SelectedStyleNodeBlocks)
                {
                    if (nodeBlock.CanMoveUp)
                    {
                        return true;
                    }
                }
            }
            else if (commandGuid == Guids.EditDelete)
            {
                return CanDelete;
            }
            else if (commandGuid == Guids.EditCut)
            {
                // Cut needs both conditions: something to copy and something that CanDelete
                // accepts.
                return SelectedStyleEntryNodes.Count > 0 && CanDelete;
            }
            else if (commandGuid == Guids.EditPaste)
            {
                // Availability depends only on the presence of a byte array under the key; the
                // archive is not read until PasteFromClipboard.
                IDataObject dataObject = Clipboard.GetDataObject();
                return dataObject != null && dataObject.GetDataPresent(CLIPBOARD_DATA_KEY) && dataObject.GetData(CLIPBOARD_DATA_KEY) is byte[];
            }
            // Reached for unknown commands and for move commands where no selected block can move.
            return false;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="commandGuid">Command Guid</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Availability is not checked again here. CreateChildEntry and CreateSiblingEntry, for
            // example, read SelectedNodes[0] directly, so callers query CanExecuteStandardCommand
            // first.
            if (commandGuid == Guids.EditDelete)
            {
                DeleteSelection();
            }
            else if (commandGuid == Guids.StyleCreateChildEntry)
            {
                CreateChildEntry();
            }
            else if (commandGuid == Guids.StyleCreateSiblingEntry)
            {
                CreateSiblingEntry();
            }
            else if (commandGuid == Guids.StyleMoveDown)
            {
                MoveSelectedNodesDown();
            }
            else if (commandGuid == Guids.StyleMoveUp)
            {
                MoveSelectedNodesUp();
            }
            else if (commandGuid == Guids.EditCopy)
            {
                CopyToClipboard();
            }
            else if (commandGuid == Guids.EditPaste)
            {
                PasteFromClipboard();
            }
            else if (commandGuid == Guids.EditCut)
            {
                CutToClipboard();
            }
            else if (commandGuid == Guids.StylesSortOrder)
            {
                // Cycles the tree through its three view types and stores the choice.
                ChangeModelViewType();
            }
        }

        /// <summary>
        /// True if at least one selected style node has something that can be deleted. A node is
        /// skipped only when its ContainsOnlyBaseChildren check holds and it is either virtual (no
        /// entry) or holds a base entry. Any other node makes the result true. Example: selecting
        /// one base leaf and one own entry yields true, and selecting only base leaves yields
        /// false.
        /// </summary>
        private bool CanDelete
        {
            get
            {
                IList<StyleControlStylesNode> nodes = SelectedStyleNodes;
                // With an empty selection of style nodes, delete and cut are disabled.
                if (nodes.Count == 0)
                {
                    return false;
                }
                foreach (StyleControlStylesNode node in nodes)
                {
                    if (node.StyleEntry == null)
                    {
                        if (node.ContainsOnlyBaseChildren())
                        {
                            continue;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else if (node.StyleEntry.FromBaseStyle && node.ContainsOnlyBaseChildren())
                    {
                        continue;
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Shows the hint button only when a model is set and its data model reports a base
        /// resolution error.
        /// </summary>
        private void AdjustBaseResolutionHintVisibility()
        {
            if (_model == null)
            {
                _baseResoutionFailedHint.Visible = false;
            }
            else
            {
                _baseResoutionFailedHint.Visible = _model.DataModel.BaseResolutionError;
            }
            // Forces a layout pass so the tree view's arrangement follows the changed visibility
            // of the hint button.
            PerformLayout();
        }

        /// <summary>
        /// Shared rule for both create commands. It holds when exactly one style node is selected,
        /// or when no style node is selected and the only selected node is a category node.
        /// Example: one category node gives 0 style nodes and 1 node, so true; two style nodes give
        /// false.
        /// </summary>
        private bool CanCreateHelp
        {
            get
            {
                int nSelectedStyleEntryCount = SelectedStyleNodes.Count;
                var nodes = SelectedNodes;
                return nSelectedStyleEntryCount == 1
                    || (nSelectedStyleEntryCount == 0 && nodes.Count == 1 && nodes[0] is StyleControlStylesCategoryNode);
            }
        }

        private bool CanCreateChild
        {
            get
            {
                // Child entries need a hierarchy to hang under, so they are created only in the
                // Hierarchical view; sibling creation works in every view.
                if (StylesModel.ModelType != StyleControlStylesModelType.Hierarchical)
                {
                    return false;
                }
                return CanCreateHelp;
            }
        }

        private bool CanCreateSibling
        {
            get
            {
                return CanCreateHelp;
            }
        }

        /// <summary>
        /// Copies first so the clipboard holds the entries before they are removed. If the user
        /// declines the required-entry prompt in DeleteSelection, the clipboard is still filled but
        /// nothing is deleted.
        /// </summary>
        private void CutToClipboard()
        {
            CopyToClipboard();
            DeleteSelection();
        }

        private void PasteFromClipboard()
        {
            ClipboardStyleEntries entries;

            // A null data object or data that is not a byte array leaves clipboardInfo null, and
            // the paste then does nothing.
            IDataObject dataObject = Clipboard.GetDataObject();
            byte[] clipboardInfo = null;
            clipboardInfo = dataObject != null ? dataObject.GetData(CLIPBOARD_DATA_KEY) as byte[] : null;
            if (clipboardInfo != null)
            {
                ChunkedMemoryStream stream = new ChunkedMemoryStream(clipboardInfo);
                IArchiveReader archiveReader = APEnvironment.CreateBinaryArchiveReader();
                archiveReader.Initialize(stream);
                // The archive must contain a ClipboardStyleEntries object; anything else fails
                // this cast before any modification begins.
                entries = (ClipboardStyleEntries)archiveReader.Load();

                // All inserts, renames and the selection actions form one compound action, so the
                // whole paste undoes in one step.
                CompoundModification(delegate ()
                {
                    long predecessorNodeId;
                    long predecessorEntryId;
                    // The paste target is the focused node. Both ids are -1 when nothing is
                    // focused, and the entry id is -1 when the focused node has no style entry.
                    GetPastePositions(out predecessorNodeId, out predecessorEntryId);

                    // AREA is only a placeholder: with no focused node every entry goes to its
                    // category anyway, because predecessorNodeId is -1.
                    VisualizationStyleEntryType expectedPredecessorType = VisualizationStyleEntryType.AREA;
                    if (predecessorNodeId != -1)
                    {
                        expectedPredecessorType = StyleControlStylesModel.DeriveNodeType(StylesModel.FindNodeByNodeId(predecessorNodeId));
                    }

                    // record current selection in order to not loose this state, if we need to reload the complete model
                    PerformUndoAction(new StyleEntryCaptureSelectionAndFocusUndoAction(this, true));

                    List<long> newlyInsertedNodeIds = new List<long>();

                    // Every entry uses the same predecessor, and the list is walked from last to
                    // first. When each insert lands directly after predecessor P, clipboard
                    // entries A, B, C give P,C then P,B,C then P,A,B,C, which is the original
                    // order.
                    foreach (ClipboardStyleEntry temp in Fun.Reversed(entries.Entries))
                    {
                        StyleDataEntry newEntry = temp.CreateEntry();

                        long nodeNameOfEntry = predecessorNodeId;
                        long referencedEntryId = predecessorEntryId;
                        // An entry whose type differs from the focused node's type, or any entry
                        // when nothing is focused, goes under its own category node with no
                        // reference entry.
                        if (-1 == predecessorNodeId || expectedPredecessorType != newEntry.Type)
                        {
                            nodeNameOfEntry = GetCategoryNodeId(newEntry.Type);
                            referencedEntryId = -1;
                        }

                        // Looked up before insertion, because the inserted entry gets a uniquified
                        // name and is renamed back to this base name afterwards.
                        StyleDataEntry eps = FindBaseEntryWithName(newEntry.Name);

                        // Only a long result is treated as the new node id; any other result
                        // leaves the entry out of the later selection and out of base hiding.
                        object inserted = InsertEntryFromData(newEntry, nodeNameOfEntry, referencedEntryId);
                        if (inserted != null && inserted is long)
                        {
                            long lInsertedNewNodeId = (long)inserted;
                            newlyInsertedNodeIds.Add(lInsertedNewNodeId);
                            if (eps != null)
                            {
                                StyleControlStylesNode node = StylesModel.FindNodeByNodeId(lInsertedNewNodeId) as StyleControlStylesNode;
                                // The pasted entry replaces the base entry of the same name. The
                                // base entry is linked to it and removed, and the pasted entry
                                // takes the base name. Example: with base "X", a pasted "X" is
                                // first inserted under a uniquified name and then renamed to "X".
                                HideBaseStyleEntryAndRenameToBaseName(eps, node.StyleEntry.Id);
                            }
                        }
                    }

                    // after reload of model execute deferred selection
                    if (newlyInsertedNodeIds.Count > 0)
                    {
                        // Selects all inserted nodes, with the first inserted one as focus;
                        // because of the reversed walk, that is the last clipboard entry.
                        PerformUndoAction(new StyleEntrySelectExplicitNodesAction(this, newlyInsertedNodeIds, newlyInsertedNodeIds[0]));
                    }
                });
            }
        }

        /// <summary>
        /// Returns the node under which an entry with this name belongs, creating missing virtual
        /// parent nodes through undoable actions. Outside the Hierarchical view, and for names
        /// without the separator, it returns the category node for the entry type.
        /// </summary>
        private StyleControlNodeBase AssureVirtualParentNodes(StyleDataEntry newEntryTemplate)
        {
            StyleControlNodeBase predecessor = GetCategoryNode(newEntryTemplate.Type);
            if (StyleControlStylesModelType.Hierarchical == StylesModel.ModelType)
            {
                // Token prefixes are walked for all tokens except the last. Example: tokens a, b,
                // c (TokenCount 3) check path "a", then "a" + separator + "b", and return the node
                // for the second path.
                if (newEntryTemplate.Name.Contains(StyleControlStylesModel.TOKEN_SEPARATOR.ToString()))
                {
                    TokenizedEntry tkns = new TokenizedEntry(newEntryTemplate);
                    int i;
                    string strPath = tkns.GetToken(0);
                    for (i = 0; i < tkns.TokenCount - 1; ++i)
                    {
                        StyleControlNodeBase newNode = StylesModel.FindNodeByPathAndType(strPath, newEntryTemplate.Type);
                        if (newNode == null)
                        {
                            // A missing level is created under the current predecessor, named by
                            // token i; the cast requires the action to return a
                            // StyleControlStylesNode.
                            newNode = (StyleControlStylesNode)PerformUndoAction(new InsertVirtualNodeAction(this, predecessor.NodeId, tkns.GetToken(i)));
                        }
                        predecessor = newNode;
                        // Extends the path by the next token so the following iteration looks one
                        // level deeper.
                        strPath = strPath + StyleControlStylesModel.TOKEN_SEPARATOR + tkns.GetToken(i + 1);
                    }
                }
            }
            return predecessor;
        }

        /// <summary>
        /// Inserts a copy of the template with a uniquified name. In the Hierarchical view, a
        /// separated name becomes a child of its deepest virtual parent and predecessorNodeId is
        /// not used; in every other case it becomes a sibling placed relative to predecessorNodeId.
        /// The result is whatever the parent control returns for the action, and callers treat a
        /// long as the new node id.
        /// </summary>
        private object InsertEntryFromData(StyleDataEntry newEntryTemplate, long predecessorNodeId, long predecessorEntryId)
        {
            if (StyleControlStylesModelType.Hierarchical == StylesModel.ModelType)
            {
                if (newEntryTemplate.Name.Contains(StyleControlStylesModel.TOKEN_SEPARATOR.ToString()))
                {
                    // create virtual node parents as neccessary
                    StyleControlNodeBase predecessor = AssureVirtualParentNodes(newEntryTemplate);

                    return PerformUndoAction(new InsertChildStyleEntryAction(this, predecessorEntryId, predecessor.NodeId,
                    UniquifyName(newEntryTemplate.Name), newEntryTemplate.Type, newEntryTemplate.Value, newEntryTemplate.Comment, newEntryTemplate.Attributes));
                }
            }
            return PerformUndoAction(new InsertSiblingStyleEntryAction(this, predecessorEntryId, predecessorNodeId,
                UniquifyName(newEntryTemplate.Name), newEntryTemplate.Type, newEntryTemplate.Value, newEntryTemplate.Comment, newEntryTemplate.Attributes));
        }

        /// <summary>
        /// Scans only the sentinel's direct children. It returns the category whose type matches;
        /// otherwise the last category node seen; or null when there is none. Example: with
        /// category nodes X and Y and no match, it returns Y.
        /// </summary>
        private StyleControlStylesCategoryNode GetCategoryNode(VisualizationStyleEntryType type)
        {
            StyleControlStylesCategoryNode catLast = null;
            for (int i = 0; i < StylesModel.Sentinel.ChildCount; ++i)
            {
                StyleControlStylesCategoryNode node = StylesModel.Sentinel.GetChild(i) as StyleControlStylesCategoryNode;
                if (node != null)
                {
                    if (node.CategoryType == type)
                    {
                        return node;
                    }
                    catLast = node;
                }
            }
            return catLast;
        }

        internal long GetCategoryNodeId(VisualizationStyleEntryType type)
        {
            // Dereferences the result, so it throws when the sentinel has no category node at all.
            return GetCategoryNode(type).NodeId;
        }

        /// <summary>
        /// Both ids are -1 when nothing is focused. With a category or virtual node focused, nodeId
        /// is set and entryId is -1.
        /// </summary>
        private void GetPastePositions(out long nodeId, out long entryId)
        {
            StyleControlNodeBase node;
            int columnIndex;
            if (GetFocusedNode(out node, out columnIndex))
            {
                nodeId = node.NodeId;
                StyleControlStylesNode entry = node as StyleControlStylesNode;
                entryId = (null != entry && null != entry.StyleEntry) ? entry.StyleEntry.Id : -1;
                return;
            }
            nodeId = -1;
            entryId = -1;
        }

        /// <summary>
        /// Serializes the entries of the selected style nodes in selection order; category and
        /// virtual nodes contribute nothing, and base entries are included.
        /// </summary>
        private void CopyToClipboard()
        {
            List<StyleDataEntry> entries = new List<StyleDataEntry>();
            foreach (var node in SelectedStyleNodes)
            {
                if (node.StyleEntry != null)
                {
                    entries.Add(node.StyleEntry);
                }
            }
            ChunkedMemoryStream stream = new ChunkedMemoryStream();
            IArchiveWriter archiveWriter = APEnvironment.CreateBinaryArchiveWriter();
            archiveWriter.Initialize(stream, Encoding.UTF8);
            archiveWriter.Save(new ClipboardStyleEntries(entries));
            // The stream is closed before ToArray; the bytes are then stored as a DataObject under
            // CLIPBOARD_DATA_KEY, which is the format PasteFromClipboard reads back.
            stream.Close();
            Clipboard.SetDataObject(new DataObject(CLIPBOARD_DATA_KEY, stream.ToArray()));
        }

        /// <summary>
        /// Every edit goes through the parent so it enters its undo history and any open compound
        /// action; the action's result is passed back unchanged.
        /// </summary>
        private object PerformUndoAction(IUndoableAction action)
        {
            return _parentControl.PerformUndoAction(action);
        }

        /// <summary>
        /// Public so that code outside this control can batch view updates.
        /// </summary>
        public void BeginUpdate()
        {
            _ttv.BeginUpdate();
        }

        public void EndUpdate()
        {
            _ttv.EndUpdate();
        }

        // not nice: this should either be done in PerformUndoAction or via a mechanism similar to InformationalProfileChanged
        public void ExecuteOptionalDeferredActions()
        {
            // Returns early when nothing is pending, so the view is not suspended at all.
            if (!_bRebuildModel && !_bResortModel && null == _deferredFocus)
            {
                return;
            }

            try
            {
                BeginUpdate();

                // Rebuild and resort exclude each other; with both flags set, only RebuildModel
                // runs.
                if (_bRebuildModel)
                {
                    StylesModel.RebuildModel();
                }
                else if (_bResortModel)
                {
                    StylesModel.SortModel();
                }
                // Focus is applied after the rebuild or resort, so the target is looked up in the
                // final tree when the queued call runs.
                if (null != _deferredFocus)
                {
                    DelayFocusNode(_deferredFocus);
                }
            }
            finally
            {
                // Flags are cleared in finally, so a rebuild that throws is not attempted again on
                // the next call.
                _bResortModel = false;
                _bRebuildModel = false;
                _deferredFocus = null;
                EndUpdate();
            }
        }
        /// <summary>
        /// Set through TriggerRebuildModel and consumed by ExecuteOptionalDeferredActions.
        /// </summary>
        private bool _bRebuildModel = false;
        /// <summary>
        /// Set through TriggerResortModel and consumed by ExecuteOptionalDeferredActions, where a
        /// pending rebuild takes precedence over it.
        /// </summary>
        private bool _bResortModel = false;
        /// <summary>
        /// Filled by RefillRequiredStyleEntries. The comparison ignores case, matching the
        /// case-insensitive name checks in ValidateNewStyleEntryName and FindBaseEntryWithName.
        /// </summary>
        private HashSet<string> _requiredStyleEntryNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Only the latest request is kept: each Refresh or Focus method call overwrites it.
        /// </summary>
        private DeferredFocus _deferredFocus = null;

        /// <summary>
        /// Queues DelayedFocusNode on the primary thread instead of focusing now, so the node is
        /// looked up by id only when the queued call runs.
        /// </summary>
        private void DelayFocusNode(DeferredFocus focus)
        {
            (APEnvironment.Engine).InvokeInPrimaryThread(
                    new DelayFocusDelegate(DelayedFocusNode), new object[] { focus }, true);
        }

        /// <summary>
        /// Moves every movable block up by one row in one compound action. The selection and focus
        /// are captured first so undo restores them. Within a block, nodes are processed top to
        /// bottom. Example: rows 3 and 4 move to 2 and 3, and row 3 moves first so row 4 can take
        /// its place.
        /// </summary>
        private void MoveSelectedNodesUp()
        {
            CompoundModification(delegate ()
            {
                PerformUndoAction(new StyleEntryCaptureSelectionAndFocusUndoAction(this, false));
                foreach (TTVNodeBlock nodeBlock in SelectedStyleNodeBlocks)
                {
                    // Blocks that cannot move are skipped, while the other blocks still move.
                    if (nodeBlock.CanMoveUp)
                    {
                        foreach (StyleControlStylesNode node in nodeBlock)
                        {
                            StyleDataEntry entryToMove = node.StyleEntry;

                            StyleControlStylesNode aboveNode = NodeAbove(node) as StyleControlStylesNode;
                            // A base entry directly above cannot simply be reordered, so the move
                            // is expressed by changing the moving entry's displayAfter attribute.
                            if (aboveNode.StyleEntry.FromBaseStyle)
                            {
                                // above can only be base style, if we have a reference to the node above node above
                                StyleControlStylesNode aboveAboveNode = NodeAbove(aboveNode) as StyleControlStylesNode;
                                string newAttributes;
                                // if above base style is additionally annotated with displayAfter as referred from entryToMove we recalculate our displayAfter
                                if (aboveAboveNode.StyleEntry.FromBaseStyle)
                                {
                                    // When two base entries lie above, the moving entry is
                                    // anchored after the upper one by its name.
                                    newAttributes = aboveAboveNode.Name;
                                }
                                else
                                {
                                    // if we add the new displayAfter = name of parent base style hierarchical sorting already works
                                    if (!StyleAttributesHelper.ContainsDisplayAfterAttribute(aboveAboveNode.StyleEntry.Attributes, out newAttributes))
                                    {
                                        Trace.Assert(false);    // base style does not contain explicit displayAfter, shouldn't happen: bug in system
                                    }
                                }
                                // The view index is aboveNode's current position, which is the
                                // slot the entry takes.
                                PerformUndoAction(new MoveStyleEntryByAttributeChangeAction(this, entryToMove.Id, newAttributes, node.Parent.GetIndex(aboveNode)));
                            }
                            else
                            {
                                // this also works if entryToMove assumes Parent's name 
                                int indexOfNewPredecessorWithinParent = aboveNode.Parent.GetIndex(aboveNode);
                                string newAttributes;
                                string entryToMoveDisplayAfterAttributes;
                                // Records whether the moving entry already has its own
                                // displayAfter value, and what that value is, to avoid a redundant
                                // attribute change.
                                bool containsExplicitAttribute = StyleAttributesHelper.ContainsDisplayAfterAttribute(entryToMove.Attributes, out entryToMoveDisplayAfterAttributes);

                                // The moving entry adopts the displayAfter of the entry above
                                // unless it already has exactly that value, so both stay anchored
                                // to the same base entry.
                                if (StyleAttributesHelper.ContainsDisplayAfterAttribute(aboveNode.StyleEntry.Attributes, out newAttributes))
                                {
                                    if ((!containsExplicitAttribute || entryToMoveDisplayAfterAttributes != newAttributes))
                                    {
                                        // Attribute changed? We do not have to update attribute at node above: Because the above node has already
                                        // remembered its displayAfter attribute while moving the node above and because the base entries do not have
                                        // display after attributes which need to be adjusted
                                        PerformUndoAction(new MoveStyleEntryByAttributeChangeAction(this, entryToMove.Id, newAttributes, node.Parent.GetIndex(aboveNode)));
                                    }
                                }
                                // Reorders the data: the entry moves to the data index of the
                                // entry above, and to that entry's view position.
                                PerformUndoAction(new MoveStyleEntryAction(this, node.StyleEntry.Id, DataModel.GetEntryIndexById(aboveNode.StyleEntry.Id), indexOfNewPredecessorWithinParent));
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Mirror of MoveSelectedNodesUp. Each block is walked bottom to top, so the lowest node
        /// moves first into the free row below. Example: rows 2 and 3 move to 3 and 4.
        /// </summary>
        private void MoveSelectedNodesDown()
        {
            CompoundModification(delegate ()
            {
                PerformUndoAction(new StyleEntryCaptureSelectionAndFocusUndoAction(this, false));
                foreach (TTVNodeBlock nodeBlock in SelectedStyleNodeBlocks)
                {
                    if (nodeBlock.CanMoveDown)
                    {
                        foreach (StyleControlStylesNode node in Fun.Reversed(nodeBlock))
                        {
                            StyleDataEntry entryToMove = node.StyleEntry;

                            StyleControlStylesNode belowNode = NodeBelow(node) as StyleControlStylesNode;
                            // A base entry below cannot be jumped by reordering, so the entry is
                            // anchored after it by name and placed one row further down in the
                            // view.
                            if (belowNode.StyleEntry.FromBaseStyle)
                            {
                                // we forbid to insert something directly above a base style entry, so we replace it by setting attribute displayAfter above our predecessor
                                PerformUndoAction(new MoveStyleEntryByAttributeChangeAction(this, entryToMove.Id, belowNode.StyleEntry.Name, node.Parent.GetIndex(node) + 1));
                            }
                            else
                            {
                                // this also works if entryToMove assumes Parent's name 
                                int indexOfNewPredecessorWithinParent = belowNode.Parent.GetIndex(belowNode);
                                string entryToMoveDisplayAfterAttributes;
                                string belowNodeDisplayAfterAttributes;
                                bool entryToMoveContainsExplicitDisplayAfterAttribute = StyleAttributesHelper.ContainsDisplayAfterAttribute(entryToMove.Attributes, out entryToMoveDisplayAfterAttributes);
                                // When the entry below has no displayAfter but the moving entry
                                // does, the attribute is cleared (null) so the entry is no longer
                                // pinned after a base entry.
                                if (!StyleAttributesHelper.ContainsDisplayAfterAttribute(belowNode.StyleEntry.Attributes, out belowNodeDisplayAfterAttributes))
                                {
                                    if (entryToMoveContainsExplicitDisplayAfterAttribute)
                                    {
                                        PerformUndoAction(new MoveStyleEntryByAttributeChangeAction(this, entryToMove.Id, null, indexOfNewPredecessorWithinParent));
                                    }
                                }
                                // Reorders the data to the index of the entry below and the view
                                // position it held.
                                PerformUndoAction(new MoveStyleEntryAction(this, entryToMove.Id, DataModel.GetEntryIndexById(belowNode.StyleEntry.Id), indexOfNewPredecessorWithinParent));
                            }
                        }
                    }
                }
            });
        }

        private StyleControlNodeBase NodeAbove(StyleControlStylesNode node)
        {
            return NodeBeneath(node, -1);
        }

        private StyleControlNodeBase NodeBelow(StyleControlStylesNode node)
        {
            return NodeBeneath(node, 1);
        }

        /// <summary>
        /// Returns the sibling at the given offset within the same parent, or null outside the
        /// parent's range. Example: index 0 with offset -1 gives null. The move methods dereference
        /// the result, relying on CanMoveUp and CanMoveDown having confirmed the neighbour.
        /// </summary>
        private StyleControlNodeBase NodeBeneath(StyleControlStylesNode node, int offset)
        {
            int i = node.Parent.GetIndex(node);
            if (i + offset < 0 || i + offset >= node.Parent.ChildCount)
            {
                return null;
            }
            return node.Parent.GetChild(i + offset) as StyleControlNodeBase;
        }

        private void CreateSiblingEntry()
        {
            // Uses only the first selected node; CanCreateHelp limits the command to a single
            // suitable selection.
            StyleControlNodeBase baseNode = SelectedNodes[0];
            StyleControlStylesCategoryNode catNode = baseNode as StyleControlStylesCategoryNode;
            if (catNode != null)
            {
                // For a category node, a sibling is the same as a new child of the category.
                AddNewEntry(catNode);
            }
            else
            {
                CompoundModification(delegate ()
                {
                    StyleControlStylesNode node = baseNode as StyleControlStylesNode;
                    // For a virtual node, the predecessor is the last entry found among its
                    // descendants.
                    StyleDataEntry newEntryPredecessor = GetNewEntryPredecessor(node);

                    string newEntryName = GetNewSiblingEntryName(node);
                    VisualizationStyleEntryType newEntryType = StyleControlStylesModel.DeriveNodeType(node);

                    // Validation throws before any undo action is performed, so a duplicate or
                    // invalid name leaves the model unchanged.
                    ValidateNewStyleEntryName(newEntryName, newEntryType, false);
                    PerformUndoAction(new StyleEntryCaptureSelectionAndFocusUndoAction(this, true));
                    // The new entry carries displayAfter set to the predecessor's name, so it
                    // stays after that entry.
                    PerformUndoAction(new InsertSiblingStyleEntryAction(this, newEntryPredecessor.Id, node.NodeId, newEntryName, newEntryType, null, string.Empty, StyleAttributesHelper.AddAttribute(string.Empty, "displayAfter=" + newEntryPredecessor.Name)));
                });
            }
        }

        /// <summary>
        /// Same flow as CreateSiblingEntry, but the name comes from GetNewChildEntryName and the
        /// entry is inserted as a child with no attributes.
        /// </summary>
        private void CreateChildEntry()
        {
            StyleControlNodeBase baseNode = SelectedNodes[0];
            StyleControlStylesCategoryNode catNode = baseNode as StyleControlStylesCategoryNode;
            if (catNode != null)
            {
                AddNewEntry(catNode);
            }
            else
            {
                CompoundModification(delegate ()
                {
                    StyleControlStylesNode node = baseNode as StyleControlStylesNode;
                    StyleDataEntry newEntryPredecessor = GetNewEntryPredecessor(node);

                    string newEntryName = GetNewChildEntryName(node);
                    VisualizationStyleEntryType newEntryType = StyleControlStylesModel.DeriveNodeType(node);

                    ValidateNewStyleEntryName(newEntryName, newEntryType, false);
                    PerformUndoAction(new StyleEntryCaptureSelectionAndFocusUndoAction(this, true));
                    PerformUndoAction(new InsertChildStyleEntryAction(this, newEntryPredecessor.Id, node.NodeId, newEntryName, newEntryType, null, string.Empty, string.Empty));
                });
            }
        }

        /// <summary>
        /// Inserts a uniquified default name as a child of the category with no reference entry
        /// (-1).
        /// </summary>
        private void AddNewEntry(StyleControlStylesCategoryNode catNode)
        {
            CompoundModification(delegate ()
            {
                string newEntryName = UniquifyName(Strings.New);
                ValidateNewStyleEntryName(newEntryName, catNode.CategoryType, false);
                PerformUndoAction(new StyleEntryCaptureSelectionAndFocusUndoAction(this, true));
                PerformUndoAction(new InsertChildStyleEntryAction(this, -1, catNode.NodeId, newEntryName, catNode.CategoryType, null, string.Empty, string.Empty));
            });
        }

        /// <summary>
        /// Suggests a child name. A node without children gets its entry name plus separator plus
        /// node name; for example entry "A"+sep+"B" with node name "B" gives "A"+sep+"B"+sep+"B". A
        /// node with children starts from the last child's entry name, or from its path when that
        /// child is virtual. In both cases the name is uniquified.
        /// </summary>
        private string GetNewChildEntryName(StyleControlStylesNode parentNode)
        {
            if (0 == parentNode.ChildCount)
            {
                return UniquifyName(parentNode.StyleEntry.Name + StyleControlStylesModel.TOKEN_SEPARATOR + parentNode.Name);
            }
            else
            {
                StyleControlStylesNode lastChild = (StyleControlStylesNode)parentNode.GetChild(parentNode.ChildCount - 1);
                return UniquifyName(lastChild.StyleEntry != null ? lastChild.StyleEntry.Name : StyleControlStylesModel.GetNodePath(lastChild));
            }
        }

        /// <summary>
        /// Collects every entry name, base entries included, plus the paths of all virtual nodes,
        /// so the result collides with neither.
        /// </summary>
        private string UniquifyName(string stBaseName)
        {
            HashSet<string> existingNames = new HashSet<string>();
            foreach (var entry in DataModel.Entries)
            {
                existingNames.Add(entry.Name);
            }
            for (int i = 0; i < StylesModel.Sentinel.ChildCount; ++i)
            {
                AddVirtualNodeNames(StylesModel.Sentinel.GetChild(i), existingNames);
            }
            //create unique name
            return Utilities.UniquifyName(stBaseName, existingNames);
        }

        /// <summary>
        /// Walks the whole subtree. Only virtual nodes add their path, since nodes with entries are
        /// already covered by the entry names.
        /// </summary>
        private void AddVirtualNodeNames(ITreeTableNode root, HashSet<string> set)
        {
            StyleControlStylesNode node = root as StyleControlStylesNode;
            if (node != null && node.StyleEntry == null)
            {
                set.Add(StyleControlStylesModel.GetNodePath(node));
            }

            for (int i = 0; i < root.ChildCount; ++i)
            {
                AddVirtualNodeNames(root.GetChild(i), set);
            }
        }

        /// <summary>
        /// A new sibling starts from the previous node's full path, which UniquifyName then makes
        /// distinct.
        /// </summary>
        private string GetNewSiblingEntryName(StyleControlStylesNode previousNode)
        {
            return UniquifyName(StyleControlStylesModel.GetNodePath(previousNode));
        }

        /// <summary>
        /// A node with an entry is its own predecessor. A virtual node uses its last entry-bearing
        /// descendant, which is null when the subtree holds no entry.
        /// </summary>
        private StyleDataEntry GetNewEntryPredecessor(StyleControlStylesNode node)
        {
            if (node.StyleEntry != null)
            {
                return node.StyleEntry;
            }
            else
            {
                StyleControlStylesNode predecessorNode = FindLastEntryChild(node);
                return predecessorNode.StyleEntry;
            }
        }

        /// <summary>
        /// Returns the bottom-most entry in the subtree, checking each child's descendants before
        /// the child itself. Example: children [e1, v{e2, e3}] returns e3, and a subtree without
        /// entries returns null.
        /// </summary>
        private StyleControlStylesNode FindLastEntryChild(ITreeTableNode node)
        {
            // iterate children in reverse order and return the first child found
            // that has a non null styleEntry but before check deeper children
            for (int i = node.ChildCount - 1; i >= 0; i--)
            {
                ITreeTableNode child = node.GetChild(i);
                StyleControlStylesNode container = FindLastEntryChild(child);
                if (container != null)
                {
                    return container;
                }
                container = child as StyleControlStylesNode;
                if (null != container && container.StyleEntry != null)
                {
                    return container;
                }
            }
            return null;
        }

        private void DeleteSelection()
        {
            // Contains the selected nodes and all their descendants, deepest first, without
            // duplicates.
            IEnumerable<StyleControlStylesNode> nodesToDelete = CollectAllChildNodesDepthFirst(SelectedStyleNodes);
            
            // collect list of names of required style entries which are deleted to show a warning
            // which depletes required style entries (style entries which are necessary by non style
            // elements (CD-5276)
            List<string> requiredStyleEntriesThatWillBeAffected = new List<string>();
            foreach (var node in nodesToDelete)
            {
                if (node.StyleEntry != null)
                {
                    // Linked entries are not counted because deleting them brings their base entry
                    // back under the same name.
                    if (_requiredStyleEntryNames.Contains(node.StyleEntry.Name) && node.StyleEntry.LinkedEntryFromBase == null)
                    {
                        requiredStyleEntriesThatWillBeAffected.Add(node.StyleEntry.Name);
                    }
                }
            }

            if (requiredStyleEntriesThatWillBeAffected.Count > 0)
            {
                StringBuilder stNotRequiredEntries = new StringBuilder();
                foreach (string requiredStyle in requiredStyleEntriesThatWillBeAffected)
                {
                    // One bullet line per name; at most 10 lines reach the prompt.
                    stNotRequiredEntries.AppendLine(string.Format("  \u2022 {0}", requiredStyle));
                }
                string askForDelete = string.Format(Strings.DeletingRequiredStyleEntries_Prompt,
                        Utilities.LimitNumberOfLines(stNotRequiredEntries, 10));
                
                // No is the default, and answering No returns before any change is made.
                if (APEnvironment.MessageService.Prompt(askForDelete, PromptChoice.YesNo, PromptResult.No, "VisualStyles_DeleteRequiredStyleEntries_Prompt") == PromptResult.No)
                {
                    return;
                }
            }

            CompoundModification(delegate ()
            {
                // Selection is captured inside the compound action so undo restores it together
                // with the deletions.
                PerformUndoAction(new StyleEntryCaptureSelectionAndFocusUndoAction(this, true));                
                // Holds tuples of (linked base entry, own entry id, predecessor id found for the
                // base entry); they are handled after the removal loop.
                List<Tuple<StyleDataEntry, long, long>> testa2BasesToReplaceWithKnownBaseEntries = new List<Tuple<StyleDataEntry, long, long>>(); 
                foreach (var node in nodesToDelete)
                {
                    if (node.StyleEntry != null)
                    {
                        // Base entries are left in place, and the continue also skips the node
                        // removal below, so their nodes stay too.
                        if (node.StyleEntry.FromBaseStyle)
                        {
                            continue;
                        }
                        else if (node.StyleEntry.LinkedEntryFromBase != null)
                        {
                            // The base entry's position is worked out now, before any base entry
                            // is put back.
                            long styleEntryReferencedId = DataModel.FindOriginalExistingPredecessorId(node.StyleEntry.LinkedEntryFromBase);
                            testa2BasesToReplaceWithKnownBaseEntries.Add(new Tuple<StyleDataEntry, long, long>(node.StyleEntry.LinkedEntryFromBase, node.StyleEntry.Id, styleEntryReferencedId));
                        }
                        else
                        {
                            // A plain own entry is removed outright.
                            PerformUndoAction(new RemoveStyleEntryAction(this, node.StyleEntry.Id));
                        }
                    }
                    // Nodes come deepest first, so a parent is reached after all its children. The
                    // node itself is removed only if it has no children at that point.
                    if (node.ChildCount == 0)
                    {
                        PerformUndoAction(new RemoveStyleNodeAction(this, node.NodeId));
                    }
                }
                // Replacements are processed from the last collected entry to the first.
                testa2BasesToReplaceWithKnownBaseEntries.Reverse();
                foreach (Tuple<StyleDataEntry, long, long> tripel in testa2BasesToReplaceWithKnownBaseEntries)
                {
                    StyleDataEntry testa2;
                    long known;
                    long predNodeId;
                    testa2 = tripel.Item1;
                    known = tripel.Item2;
                    predNodeId = tripel.Item3;
                    // Ensures the virtual parents for the base entry's name, re-adds the base
                    // entry after its predecessor, then unlinks the own entry before removing it.
                    StyleControlNodeBase predecessorNode = AssureVirtualParentNodes(testa2);
                    PerformUndoAction(new AddStyleEntryAndNodeAction(this, testa2, predNodeId, predecessorNode.NodeId));
                    PerformUndoAction(new StyleEntryUnlinkBaseAction(this, known));
                    PerformUndoAction(new RemoveStyleEntryAction(this, known));
                }
            });
        }

        /// <summary>
        /// Collects each node's subtree in post-order, skipping nodes already collected, then sorts
        /// deepest first, keeping collection order within equal depth. Example: selecting child c1
        /// and then its parent P (children c1, c2) collects c1, c2, P; the sort keeps c1, c2 at
        /// depth d+1 ahead of P at depth d.
        /// </summary>
        private IEnumerable<StyleControlStylesNode> CollectAllChildNodesDepthFirst(IEnumerable<StyleControlStylesNode> nodes)
        {
            HashSet<long> nodeIdsVisisted = new HashSet<long>();
            List<StyleControlStylesNode> retVal = new List<StyleControlStylesNode>();
            foreach (var node in nodes)
            {
                if (!nodeIdsVisisted.Contains(node.NodeId))
                {
                    CollectChildNodesOnce(node, retVal, nodeIdsVisisted);
                }
            }

            // Each node is paired with its collection position, so the sort keeps that order for
            // equal depths.
            List<Tuple<StyleControlStylesNode, int>> sorted = new List<Tuple<StyleControlStylesNode, int>>();
            for (int i = 0; i < retVal.Count; i++)
            {
                sorted.Add(new Tuple<StyleControlStylesNode, int>(retVal[i], i));
            }

            sorted.Sort(CompareNodesByDepthAndIndex);
            retVal.Clear();
            foreach (var node in sorted)
            {
                retVal.Add(node.Item1);
            }
            return retVal;
        }

        int CompareNodesByDepthAndIndex(Tuple<StyleControlStylesNode, int> nodeInfo1, Tuple<StyleControlStylesNode, int> nodeInfo2)
        {
            // A positive result places nodeInfo1 after nodeInfo2 when nodeInfo1 is shallower, so
            // deeper nodes sort first.
            int result = NodeDepth(nodeInfo2.Item1) - NodeDepth(nodeInfo1.Item1);
            if (0 != result)
            {
                return result;
            }
            // Equal depths fall back to collection order.
            return nodeInfo1.Item2 - nodeInfo2.Item2;
        }

        private int NodeDepth(ITreeTableNode node)
        {
            // Counts the node itself, so a node without parent has depth 1.
            int nDepth = 1;
            while (null != node.Parent)
            {
                node = node.Parent;
                ++nDepth;
            }
            return nDepth;
        }

        /// <summary>
        /// Post-order: children are added before the node. The visited set is checked for children
        /// here and for top-level nodes in CollectAllChildNodesDepthFirst.
        /// </summary>
        private void CollectChildNodesOnce(StyleControlStylesNode node, List<StyleControlStylesNode> list, HashSet<long> nodeIdsVisited)
        {
            for (int i = 0; i < node.ChildCount; ++i)
            {
                StyleControlStylesNode childNode = node.GetChild(i) as StyleControlStylesNode;
                if (childNode != null && !nodeIdsVisited.Contains(childNode.NodeId))
                {
                    CollectChildNodesOnce(childNode, list, nodeIdsVisited);
                }
            }
            list.Add(node);
            nodeIdsVisited.Add(node.NodeId);
        }

        /// <summary>
        /// does everything in compound undoable modification
        /// </summary>
        /// <param name="callback">contains the modifications</param>
        private void CompoundModification(VoidDelegate callback)
        {
            // Begin is called inside try, so EndCompoundModification runs even when Begin or the
            // callback throws. If the callback throws partway, the actions performed so far remain
            // inside the closed compound action.
            try
            {
                BeginCompoundModifcation();

                callback();
            }
            finally
            {
                EndCompoundModification();
            }
        }

        /// <summary>
        /// This property contains the currently selected nodes. If more than one line is selected (eg using shift or ctrl) then
        /// the style nodes are returned in the order in which they where selected (eg with ctrl-click).
        /// </summary>
        internal IList<StyleControlStylesNode> SelectedStyleNodes
        {
            get
            {
                // Category nodes are left out because of the type filter.
                return GetSelectedNodes<StyleControlStylesNode>(null);
            }
        }

        internal IList<StyleControlNodeBase> SelectedNodes
        {
            get
            {
                // Includes category nodes as well as style nodes, in the view's selection order.
                return GetSelectedNodes<StyleControlNodeBase>(null);
            }
        }

        internal IList<StyleControlNodeBase> SelectedStyleEntryNodes
        {
            get
            {
                // Only style nodes carrying an entry; this is the count the copy and cut checks
                // use.
                return GetSelectedNodes<StyleControlNodeBase>(delegate (StyleControlNodeBase node)
                {
                    StyleControlStylesNode styleNode = node as StyleControlStylesNode;
                    return styleNode != null && styleNode.StyleEntry != null;
                });
            }
        }

        internal bool GetFocusedNode(out StyleControlNodeBase node, out int columnIndex)
        {
            // columnIndex is written by the view even when the method then returns false.
            TreeTableViewNode focusedViewNode = _ttv.GetFocusedNode(out columnIndex);
            if (null != focusedViewNode)
            {
                // A focused view node that maps to a model node of another type counts as no
                // focus.
                node = _ttv.GetModelNode(focusedViewNode) as StyleControlNodeBase;
                if (node != null)
                {
                    return true;
                }
            }

            node = null;
            return false;
        }

        private IList<T> GetSelectedNodes<T>(Predicate<T> optPredicate) where T : StyleControlNodeBase
        {
            // The order follows _ttv.SelectedNodes; nodes of another type, and nodes rejected by
            // the predicate, are skipped.
            List<T> selectedNode = new List<T>();
            foreach (TreeTableViewNode viewNode in _ttv.SelectedNodes)
            {
                T tempNode = _ttv.GetModelNode(viewNode) as T;
                if (tempNode != null)
                {
                    if (optPredicate == null || optPredicate(tempNode))
                    {
                        selectedNode.Add(tempNode);
                    }
                }
            }
            return selectedNode;
        }

        private IEnumerable<TTVNodeBlock> SelectedStyleNodeBlocks
        {
            get
            {
                // Groups selected style nodes into runs of adjacent rows. The nodes are sorted by
                // category and index, and a new block starts on a category change or a gap.
                // Example: indexes 2, 3 and 5 in one category give blocks [2, 3] and [5].
                List<StyleControlStylesNode> selectedNodes = new List<StyleControlStylesNode>(SelectedStyleNodes);
                List<CategorizedStylesNode> sortedNodes = selectedNodes.ConvertAll<CategorizedStylesNode>(delegate (StyleControlStylesNode node)
                {
                    return new CategorizedStylesNode(node);
                });
                sortedNodes.Sort();
                CategorizedStylesNode prevIndex = null;
                List<TTVNodeBlock> retVal = new List<TTVNodeBlock>();
                foreach (var sortednode in sortedNodes)
                {
                    // A gap means an index more than one above the previous one; equal indexes
                    // stay in the same block.
                    if ((prevIndex == null) || (sortednode.Category != prevIndex.Category) || (sortednode.Index > (prevIndex.Index + 1)))
                    {
                        retVal.Add(new TTVNodeBlock());
                    }
                    prevIndex = sortednode;
                    retVal[retVal.Count - 1].Add(sortednode.Node);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Stores a focus target as an id rather than a node reference, so it can be applied after
        /// the tree has been refreshed or rebuilt.
        /// </summary>
        private class DeferredFocus
        {
            private long _id;
            private bool _isEntryId;
            private int _columnIndex;
            private bool _selectOnlyFocusedNode;

            private DeferredFocus(long id, bool isEntryId, int columnIndex, bool selectOnlyFocusedNode)
            {
                _id = id;
                _isEntryId = isEntryId;
                _columnIndex = columnIndex;
                _selectOnlyFocusedNode = selectOnlyFocusedNode;
            }

            /// <summary>
            /// Resolves the target either by entry id or by node id, as chosen by the factory
            /// method used.
            /// </summary>
            private ITreeTableNode GetNode(StyleControlStylesModel model)
            {
                if (_isEntryId)
                {
                    return model.FindNodeByEntryId(_id);
                }
                else
                {
                    return model.FindNodeByNodeId(_id);
                }
            }

            /// <summary>
            /// Used where the node itself is known, for example when restoring a stored focus.
            /// </summary>
            internal static DeferredFocus FromNodeId(long lNodeId, int nColumnIndex, bool selectOnlyFocusedNode)
            {
                return new DeferredFocus(lNodeId, false, nColumnIndex, selectOnlyFocusedNode);
            }

            /// <summary>
            /// Used after an entry changed, where only the entry id is known.
            /// </summary>
            internal static DeferredFocus FromEntryId(long lId, int nColumnIndex, bool selectOnlyFocusedNode)
            {
                return new DeferredFocus(lId, true, nColumnIndex, selectOnlyFocusedNode);
            }

            /// <summary>
            /// Does nothing if the id no longer resolves. With _selectOnlyFocusedNode set, the
            /// selection is replaced by the target node; otherwise the selection stays and only
            /// focus moves.
            /// </summary>
            internal void Execute(StyleControlStyles control)
            {
                ITreeTableNode node = GetNode(control.StylesModel);
                if (node != null)
                {
                    if (_selectOnlyFocusedNode)
                    {
                        control._ttv.DeselectAll();
                    }
                    TreeTableViewNode viewNode = control._ttv.GetViewNode(node);
                    if (_selectOnlyFocusedNode)
                    {
                        viewNode.Selected = true;
                    }
                    viewNode.EnsureVisible(_columnIndex);
                    viewNode.Focus(_columnIndex);
                    // Also gives keyboard focus to the tree control itself, not just the focused
                    // row.
                    control._ttv.Focus();
                }
            }
        }

        /// <summary>
        /// Sort key for grouping a selection into blocks. The category name and index are captured
        /// once at construction, so later moves do not change them.
        /// </summary>
        private class CategorizedStylesNode : IComparable<CategorizedStylesNode>
        {
            private int _index;
            private string _category;
            private StyleControlStylesNode _node;

            public CategorizedStylesNode(StyleControlStylesNode node)
            {
                // Requires the node's parent to be a category node; otherwise the Category read
                // below fails.
                StyleControlStylesCategoryNode catNode = node.Parent as StyleControlStylesCategoryNode;
                _node = node;
                _category = catNode.Category;
                _index = _node.Parent.GetIndex(_node);
            }

            public string Category
            {
                get
                {
                    return _category;
                }
            }

            public StyleControlStylesNode Node
            {
                get
                {
                    return _node;
                }
            }

            public int Index
            {
                get
                {
                    return _index;
                }
            }

            /// <summary>
            /// Orders by category string, then by row index; a null other sorts first.
            /// </summary>
            public int CompareTo(CategorizedStylesNode other)
            {
                if (other == null)
                {
                    return 1;
                }
                int nResult = _category.CompareTo(other._category);
                if (nResult != 0)
                {
                    return nResult;
                }
                return _index - other._index;
            }
        }

        /// <summary>
        /// Run of adjacent selected rows in one category, used by the move commands. Its move flags
        /// are computed on first query and then cached.
        /// </summary>
        private class TTVNodeBlock : IEnumerable<StyleControlStylesNode>
        {
            private List<StyleControlStylesNode> _nodes = new List<StyleControlStylesNode>();
            private bool _canMoveDetermined = false;
            private bool _canMoveDown = false;
            private bool _canMoveUp = false;

            internal void Add(StyleControlStylesNode node)
            {
                _nodes.Add(node);
            }

            internal bool CanMoveDown
            {
                get
                {
                    DetermineMoveDirections();
                    return _canMoveDown;
                }
            }

            internal bool CanMoveUp
            {
                get
                {
                    DetermineMoveDirections();
                    return _canMoveUp;
                }
            }

            /// <summary>
            /// Computed once: later changes in the tree do not update a block's cached flags.
            /// </summary>
            private void DetermineMoveDirections()
            {
                if (_canMoveDetermined)
                {
                    return;
                }
                // An empty block leaves both directions false.
                if (_nodes.Count > 0)
                {
                    int nPos = FirstNode.Parent.GetIndex(FirstNode);
                    // Up is allowed when the block has no base entry and its first row is at index
                    // 2 or more, or at index 1 with an own entry at index 0. Example: index 1
                    // below a base entry gives false.
                    _canMoveUp = !ContainsBaseStyleEntries() && (nPos > 1 || ((nPos > 0) && IsExplicitStyleEntry(FirstNode.Parent, nPos - 1)));
                    // Down is allowed when the block has no base entry and its last row is not the
                    // parent's last child.
                    _canMoveDown = !ContainsBaseStyleEntries() && (LastNode.Parent.GetIndex(LastNode) < LastNode.Parent.ChildCount - 1);
                }
                _canMoveDetermined = true;
            }

            private bool IsExplicitStyleEntry(ITreeTableNode parent, int index)
            {
                // True only for a child that carries an entry not from the base style.
                return parent.GetChild(index) is StyleControlStylesNode styleNode && styleNode.StyleEntry != null && !styleNode.StyleEntry.FromBaseStyle;
            }

            private bool ContainsBaseStyleEntries()
            {
                foreach (var node in _nodes)
                {
                    if (null != node.StyleEntry && node.StyleEntry.FromBaseStyle)
                    {
                        return true;
                    }
                }
                return false;
            }

            private StyleControlStylesNode FirstNode
            {
                get
                {
                    return _nodes[0];
                }
            }

            private StyleControlStylesNode LastNode
            {
                get
                {
                    return _nodes[_nodes.Count - 1];
                }
            }

            #region IEnumerable<StyleControlStylesNode> Members

            public IEnumerator<StyleControlStylesNode> GetEnumerator()
            {
                return _nodes.GetEnumerator();
            }

            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _nodes.GetEnumerator();
            }

            #endregion
        }

        /// <summary>
        /// Delegate type for passing DelayedFocusNode to InvokeInPrimaryThread with its argument in
        /// an object array.
        /// </summary>
        private delegate void DelayFocusDelegate(DeferredFocus focus);

        private void DelayedFocusNode(DeferredFocus focus)
        {
            focus.Execute(this);
        }

        private delegate void DelayedSelectionDelegate(IEnumerable<long> nodeIdsToSelect);

        /// <summary>
        /// Replaces the whole selection with the given nodes; ids that no longer resolve, or have
        /// no view node, are skipped.
        /// </summary>
        private void DelayedSelectNodes(IEnumerable<long> nodeIdsToSelect)
        {
            try
            {
                _ttv.BeginUpdate();
                _ttv.DeselectAll();
                foreach (long lNodeId in nodeIdsToSelect)
                {
                    StyleControlNodeBase modelNode = StylesModel.FindNodeByNodeId(lNodeId);
                    if (modelNode != null)
                    {
                        TreeTableViewNode node = _ttv.GetViewNode(modelNode);
                        if (node != null)
                        {
                            node.Selected = true;
                        }
                    }
                }
            }
            finally
            {
                _ttv.EndUpdate();
            }
        }

        /// <summary>
        /// Paired with DetachFromModel in SetModel; each tree model is subscribed once, when it is
        /// installed.
        /// </summary>
        private void AttachToModel(StyleControlStylesModel model)
        {
            if (model != null)
            {
                model.EntryModified += OnModelEntryModified;
                model.NodeRenamed += OnNodeRenamed;
                model.ModelReloaded += OnModelReloaded;
            }
        }

        private void OnModelReloaded(object sender, EventArgs e)
        {
            // Each reload of the tree model clears the parent's whole undo history.
            _parentControl.ClearUndoHistory();
        }

        private void OnNodeRenamed(object sender, StyleControlStylesNodeRenamedEventArgs e)
        {
            // Collects only descendants carrying entries; the renamed node itself is handled
            // separately.
            var allChildrenRecursive = AllStyleEntryChildrenRecursive(e.Node);
            // Maps old to new names, ignoring case. Two entries with the same old name would fail
            // on the Add in the validation step.
            Dictionary<string, string> oldName2NewName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            bool virtualBecameReal = false;
            // it is important to check everything before to do change anything which cannot be undone for sure, like adding/removing style entries
            ValidateStyleEntryNameBeforeRenaming(e.Node, e.NewName, e.TokenIndex, ref virtualBecameReal, oldName2NewName);
            foreach (StyleControlStylesNode childNode in allChildrenRecursive)
            {
                ValidateStyleEntryNameBeforeRenaming(childNode, e.NewName, e.TokenIndex, ref virtualBecameReal, oldName2NewName);
            }

            // Returns when the user declines the required-entry prompt, again before any change.
            if (AccidentallyRenamedRequiredEntry(oldName2NewName))
            {
                return;
            }

            try
            {
                BeginCompoundModifcation();

                // The rebuild request is made part of the compound action, so undo and redo repeat
                // it.
                if (virtualBecameReal)
                {
                    // if a node becomes from virtual to real this could potentially mess up the order of style nodes, because now we use the new knowledge about
                    // which entries are base and which are not.
                    PerformUndoAction(new TriggerRebuildModelUndoAction(this));
                }

                // Only the node the user renamed gets focus; descendants are renamed without it.
                DoRenameNode(e.Node, e.NewName, e.TokenIndex, true);

                foreach (StyleControlStylesNode node in allChildrenRecursive)
                {
                    DoRenameNode(node, e.NewName, e.TokenIndex, false);
                }
            }
            finally
            {
                EndCompoundModification();
            }
        }

        /// <summary>
        /// Checks, whether an already existing style entry on which entries might depend is renamed, which's
        /// name shouldn't be changed based on the required style entries information.
        /// </summary>
        /// <param name="oldNames2newNames"></param>
        /// <returns></returns>
        private bool AccidentallyRenamedRequiredEntry(Dictionary<string, string> oldNames2newNames)
        {
            // A required old name is flagged only if no renamed entry takes that name. Example:
            // {A→B} with A required flags A, while {A→B, C→A} does not.
            List<string> orgRequiredEntriesAccidentallyRenamed = new List<string>();

            foreach (string stOldName in oldNames2newNames.Keys)
            {
                if (_requiredStyleEntryNames.Contains(stOldName) && !oldNames2newNames.ContainsValue(stOldName))
                {
                    orgRequiredEntriesAccidentallyRenamed.Add(stOldName);
                }
            }

            if (orgRequiredEntriesAccidentallyRenamed.Count > 0)
            {
                StringBuilder stNotRequiredEntries = new StringBuilder();
                foreach (string requiredStyle in orgRequiredEntriesAccidentallyRenamed)
                {
                    stNotRequiredEntries.AppendLine(string.Format("  \u2022 {0}", requiredStyle));
                }
                string changePrompt = string.Format(Strings.RenamingRequiredStyleEntries_Prompt, Utilities.LimitNumberOfLines(stNotRequiredEntries, 10));
                if (APEnvironment.MessageService.Prompt(changePrompt, PromptChoice.YesNo, PromptResult.No, "VisualStyles_RenameRequiredStyleEntries_Prompt") == PromptResult.No)
                {
                    // True means the caller aborts the rename.
                    return true;
                }
            }

            return false;
        }

        private void ValidateStyleEntryNameBeforeRenaming(StyleControlStylesNode node, string newName, int tokenIndex, ref bool virtualBecameReal,
                                                          Dictionary<string, string> old2NewName)
        {
            // Virtual nodes are not checked here; their renaming is validated only through their
            // descendants.
            if (node.StyleEntry != null)
            {
                // Replaces the token at tokenIndex of the entry name with the new text to form the
                // entry's new full name.
                TokenBasedRenamer renamer = new TokenBasedRenamer(node.StyleEntry.Name, tokenIndex);
                string styleEntryName = renamer.Rename(newName);

                old2NewName.Add(node.StyleEntry.Name, styleEntryName);

                // Passing true ignores base entries, so a name may be taken from a base entry;
                // DoRenameNode then hides that base entry.
                ValidateNewStyleEntryName(styleEntryName, node.StyleEntry.Type, true);

                // Looks for an existing node that already has the new name and type.
                StyleControlNodeBase existingNodeWithNewName = StylesModel.FindNodeByPathAndType(styleEntryName, node.StyleEntry.Type);
                if (null != existingNodeWithNewName)
                {
                    StyleControlStylesNode existingStylesNodeWithNewName = existingNodeWithNewName as StyleControlStylesNode;
                    if (existingStylesNodeWithNewName == null || existingStylesNodeWithNewName.StyleEntry == null
                        || !existingStylesNodeWithNewName.StyleEntry.FromBaseStyle)
                    {
                        // a virtual node with no entry became a not virtual node. now the model order might change
                        // according to the base style order
                        virtualBecameReal = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gathers, in pre-order, the descendants of the node that carry an entry; the node itself
        /// is not included.
        /// </summary>
        private IEnumerable<StyleControlStylesNode> AllStyleEntryChildrenRecursive(ITreeTableNode node)
        {
            List<StyleControlStylesNode> list = new List<StyleControlStylesNode>();
            for (int i = 0; i < node.ChildCount; ++i)
            {
                FillAllChildrenRecursive(node.GetChild(i), list);
            }
            return list;
        }

        private void FillAllChildrenRecursive(ITreeTableNode node, List<StyleControlStylesNode> list)
        {
            StyleControlStylesNode styleNode = node as StyleControlStylesNode;
            if (styleNode != null && styleNode.StyleEntry != null)
            {
                list.Add(styleNode);
            }
            for (int i = 0; i < node.ChildCount; ++i)
            {
                FillAllChildrenRecursive(node.GetChild(i), list);
            }
        }

        private void DoRenameNode(StyleControlStylesNode node, string newName, int tokenIndex, bool doFocus)
        {
            // For an entry node both the entry and the node are renamed; a virtual node only
            // changes its own name.
            if (node.StyleEntry != null)
            {
                if (node.StyleEntry.FromBaseStyle)
                {
                    return; // base style entries cannot be renamed
                }

                // Reads the current entry from the data model by id instead of using the node's
                // copy.
                StyleDataEntry entry = DataModel.GetEntryById(node.StyleEntry.Id);
                TokenBasedRenamer renamer = new TokenBasedRenamer(entry.Name, tokenIndex);

                string orgEntryName = entry.Name;
                string newEntryName = renamer.Rename(newName);

                // Old token value, kept so the node rename can be undone.
                string newName_value = renamer.GetValue();
                string newName_newValue = newName;

                try
                {
                    // Nested compound action, so this entry's unlinking, hiding and renaming undo
                    // together.
                    _parentControl.BeginCompoundAction();
                    ValidateNewStyleEntryName(newEntryName, entry.Type, true);

                    if (null != node.StyleEntry.LinkedEntryFromBase)
                    {
                        // if we are renaming a style entry which is linked to an entry from base and we change the name,
                        // we add the base entry to the tree view and unlink the entry from its base.
                        long previousId = DataModel.FindOriginalExistingPredecessorId(node.StyleEntry.LinkedEntryFromBase);
                        PerformUndoAction(new AddStyleEntryAndNodeAction(this, node.StyleEntry.LinkedEntryFromBase, previousId, node._Parent.NodeId));
                        PerformUndoAction(new StyleEntryUnlinkBaseAction(this, node.StyleEntry.Id));
                    }

                    // A base entry that already has the target name is looked up so it can be
                    // hidden behind the renamed entry.
                    StyleDataEntry alreadExistingEntryWithNewName = FindBaseEntryWithName(newEntryName);
                    if (null != alreadExistingEntryWithNewName)
                    {
                        // if we are renaming a style entry you cannot see in the tree view because of the fact
                        // that there is already an entry from base with that name, we move the entry from base by
                        // removing the node one entry after the entry we are renaming (which is linked to base via
                        // the LinkedEntryFromBase member), we remove that node and remove the entry from base.
                        // this way, the hierarchy sorting is correctly displayed as a consquenec of the renaming
                        // if neccessary the entry which used to be based clones the base entry
                        HideBaseStyleEntry(alreadExistingEntryWithNewName, node.StyleEntry.Id);
                    }

                    // to have one atomic event raised, the entry has to be renamed not indirectly by replacing one node
                    PerformUndoAction(new AssignStyleEntryNameAction(this, node.StyleEntry.Id, newEntryName, orgEntryName, ContainsMixedBaseAndOwnChildNodes(node), doFocus));
                    PerformUndoAction(new AssignNodeNameAction(this, node.NodeId, tokenIndex, newName_newValue, newName_value, doFocus));
                }
                finally
                {
                    _parentControl.EndCompoundAction();
                }
            }
            else
            {
                // tokenIndex -1 is passed because a virtual node has no entry name whose token
                // could be replaced.
                PerformUndoAction(new AssignNodeNameAction(this, node.NodeId, -1, newName, node.Name, doFocus));
                if (ContainsMixedBaseAndOwnChildNodes(node))
                {
                    // if a node contains not only base or only own entries, it should be replaced by two ones, one for base and one for own entries
                    // this will also trigger a new selection and a refresh of the tree view besides the rebuild
                    PerformUndoAction(new TriggerRebuildModelUndoAction(this));
                }
            }
        }

        /// <summary>
        /// The replacing entry takes the hidden base entry's exact name, and its node takes the
        /// removed base node's name. Used by paste and by edits of base entries.
        /// </summary>
        private void HideBaseStyleEntryAndRenameToBaseName(StyleDataEntry existingBaseEntry, long replacingStyleEntryId)
        {
            string newName;
            HideBaseStyleEntry(existingBaseEntry, replacingStyleEntryId, out newName);
            StyleControlStylesNode node = StylesModel.FindNodeByEntryId(replacingStyleEntryId);
            // to have one atomic event raised, the entry has to be renamed not indirectly by replacing one node
            PerformUndoAction(new AssignStyleEntryNameAction(this, replacingStyleEntryId, existingBaseEntry.Name,
                DataModel.GetEntryById(replacingStyleEntryId).Name, false, false));
            PerformUndoAction(new AssignNodeNameAction(this, node.NodeId, node.TokenIndex, newName, node.Name, false));
        }

        private void HideBaseStyleEntry(StyleDataEntry existingBaseEntry, long replacingStyleEntryId)
        {
            string newName;
            HideBaseStyleEntry(existingBaseEntry, replacingStyleEntryId, out newName);
        }

        /// <summary>
        /// Order matters: the base node is looked up while the base entry still exists. It is then
        /// linked to the replacing entry, the entry is removed, and the node name is captured
        /// before the node is removed.
        /// </summary>
        private void HideBaseStyleEntry(StyleDataEntry existingBaseEntry, long replacingStyleEntryId, out string orgNodeName)
        {
            // here we remove the node which contains the base style entry
            StyleControlStylesNode nodeOfBaseStyleEntry = StylesModel.FindNodeByEntryId(existingBaseEntry.Id);
            PerformUndoAction(new StyleEntryLinkWithBaseAction(this, existingBaseEntry.Id, replacingStyleEntryId));
            PerformUndoAction(new RemoveStyleEntryAction(this, existingBaseEntry.Id));
            orgNodeName = nodeOfBaseStyleEntry.Name;
            PerformUndoAction(new RemoveStyleNodeAction(this, nodeOfBaseStyleEntry.NodeId));
        }

        /// <summary>
        /// True when some node in the subtree has direct children of both kinds, own entries and
        /// base entries. Example: children [base e1, own e2] give true; [base e1, virtual{own e2}]
        /// give false, because each level holds only one kind.
        /// </summary>
        private bool ContainsMixedBaseAndOwnChildNodes(ITreeTableNode node)
        {
            bool containsOwnEntries = false;
            bool containsBaseEntries = false;
            for (int i = 0; i < node.ChildCount; ++i)
            {
                if (ContainsMixedBaseAndOwnChildNodes(node.GetChild(i)))
                {
                    return true;
                }
                StyleControlStylesNode styleNode = node.GetChild(i) as StyleControlStylesNode;
                if (styleNode != null && styleNode.StyleEntry != null)
                {
                    if (styleNode.StyleEntry.FromBaseStyle)
                    {
                        containsBaseEntries = true;
                    }
                    else
                    {
                        containsOwnEntries = true;
                    }
                }
            }
            return containsOwnEntries && containsBaseEntries;
        }

        private void ValidateNewStyleEntryName(string stNewValueComplete, VisualizationStyleEntryType type, bool ignoreParents)
        {
            // Compares names case-insensitively. With ignoreParents set, base entries are exempt,
            // so a name may match a base entry.
            StyleDataEntry found = Fun.Find(delegate (StyleDataEntry temp)
                {
                    return (!ignoreParents || !temp.FromBaseStyle) && temp.Name.Equals(stNewValueComplete, StringComparison.OrdinalIgnoreCase);
                }, _model.DataModel.Entries);
            if (found != null)
            {
                // Duplicates are reported before the general name check below.
                throw new ArgumentException(string.Format(Strings.DuplicatedStyleEntries, stNewValueComplete));
            }
            // The name format check for the entry type runs only after the duplicate check passed.
            Utilities.ValidateStyleNameOrThrow(stNewValueComplete, type);
        }

        private StyleDataEntry FindBaseEntryWithName(string name)
        {
            // Returns the first base entry whose name matches without regard to case, or null.
            return Fun.Find(delegate (StyleDataEntry temp)
                {
                    return temp.FromBaseStyle && temp.Name.Equals(name, StringComparison.OrdinalIgnoreCase);
                }, _model.DataModel.Entries);
        }

        private void OnBeginCompoundModification(object sender, EventArgs e)
        {
            BeginCompoundModifcation();
        }

        private void OnEndCompoundModification(object sender, EventArgs e)
        {
            EndCompoundModification();
        }

        //a refresh is done regulary since hole nodes can be changed
        private void ChangeModelViewType()
        {
            // Selection is stored by path and type before the switch and restored in finally, so
            // it survives the tree rebuild even if the switch throws.
            try
            {
                this.Cursor = Cursors.WaitCursor;

                _ttv.BeginUpdate();
                StoreSelectedNodes();
                // Cycles Hierarchical → FlatAlphabetical → Flat → Hierarchical.
                switch (StylesModel.ModelType)
                {
                    case StyleControlStylesModelType.Hierarchical:
                        StylesModel.ModelType = StyleControlStylesModelType.FlatAlphabetical;
                        break;
                    case StyleControlStylesModelType.FlatAlphabetical:
                        StylesModel.ModelType = StyleControlStylesModelType.Flat;
                        break;
                    case StyleControlStylesModelType.Flat:
                        StylesModel.ModelType = StyleControlStylesModelType.Hierarchical;
                        break;
                }
                // Remembered for the next SetModel, which loads with this view type.
                EditorOptions.LastUsedStylesViewType = StylesModel.ModelType;
            }
            finally
            {
                TryRestoreSelectedNodes();
                _ttv.EndUpdate();
                // The wait cursor is reset in finally, so an exception cannot leave it showing.
                this.Cursor = Cursors.Default;
            }
        }

        private void TryRestoreSelectedNodes()
        {
            // Every exception is swallowed, so a failed restore cannot break SetModel or a view
            // switch.
            try
            {
                _ttv.BeginUpdate();
                // Selections are stored per file path, so models without a path have nothing to
                // restore.
                if (_model.OptionalFilePath != null)
                {
                    _ttv.DeselectAll();
                    foreach (SelectionEntry entry in EditorOptions.GetSelectedEntries(_model.OptionalFilePath))
                    {
                        // Stored entries whose path and type no longer match a node are skipped.
                        StyleControlNodeBase nodeToSelect = StylesModel.FindNodeByPathAndType(entry.Path, entry.Type);
                        if (nodeToSelect != null)
                        {
                            _ttv.GetViewNode(nodeToSelect).Selected = true;
                        }
                    }
                    FocusEntry focusEntry = EditorOptions.GetFocusedEntry(_model.OptionalFilePath);
                    // A column index of -1 marks a stored focus that must not be applied.
                    if (null != focusEntry && -1 != focusEntry.ColumnIndex)
                    {
                        StyleControlNodeBase nodeToFocus = StylesModel.FindNodeByPathAndType(focusEntry.Path, focusEntry.Type);
                        if (nodeToFocus != null)
                        {
                            // Focus is queued on the primary thread and does not change the
                            // selection just restored.
                            DelayFocusNode(DeferredFocus.FromNodeId(nodeToFocus.NodeId, focusEntry.ColumnIndex, false));
                        }
                    }
                }
            }
            catch
            {
                // ignore it
            }
            finally
            {
                _ttv.EndUpdate();
            }
        }

        private void StoreSelectedNodes()
        {
            // assume same node may be at different elrevia positions with different types due to old bug
            // if we later restore the selection the node would appear to be two different nodes
            // this is why we also store the type of the selected node as unter condition
            if (_model.OptionalFilePath != null)
            {
                // Only style nodes are stored; selected category nodes are not remembered.
                List<SelectionEntry> entries = new List<SelectionEntry>();
                foreach (StyleControlStylesNode node in SelectedStyleNodes)
                {
                    entries.Add(new SelectionEntry(StyleControlStylesModel.GetNodePath(node), StyleControlStylesModel.DeriveNodeType(node)));
                }
                EditorOptions.SetSelectedEntries(_model.OptionalFilePath, entries);

                StyleControlNodeBase node2;
                int nColumnIndex;
                // Focus is stored only for a style node with a real column; otherwise any focus
                // entry stored earlier for this path stays as it was.
                if (GetFocusedNode(out node2, out nColumnIndex) && -1 != nColumnIndex)
                {
                    StyleControlStylesNode styleEntry = node2 as StyleControlStylesNode;
                    if (null != styleEntry)
                    {
                        FocusEntry focusEntry = new FocusEntry(StyleControlStylesModel.GetNodePath(styleEntry), StyleControlStylesModel.DeriveNodeType(styleEntry), nColumnIndex);
                        EditorOptions.SetFocusedEntry(_model.OptionalFilePath, focusEntry);
                    }
                }
            }
        }

        private void EndCompoundModification()
        {
            // Reverses the begin order: the compound action closes first, then the view resumes
            // drawing.
            _parentControl.EndCompoundAction();
            _ttv.EndUpdate();
        }

        private void BeginCompoundModifcation()
        {
            // The view stops drawing before the compound action opens, and resumes only after it
            // closes.
            _ttv.BeginUpdate();
            _parentControl.BeginCompoundAction();
        }

        /// <summary>
        /// Base entries are never changed in place. A copy with the change applied is inserted into
        /// the category, then the base entry is hidden behind it and the copy takes its name.
        /// Example: editing the comment of base "X" inserts a uniquified copy with the new comment,
        /// links and removes X, then renames the copy to "X".
        /// </summary>
        private void BaseStyleEntryModified(StyleDataEntry modifiedEntry, StyleEntryModifedEventArgs e)
        {
            CompoundModification(delegate ()
            {
                // we have to create another one, because we cannot just delete entries from a base
                long category = GetCategoryNodeId(modifiedEntry.Type);

                // everything should be kept as is, except for the modified stuff
                StyleDataEntry updatedEntry = new StyleDataEntry(modifiedEntry.Name, modifiedEntry.Type, modifiedEntry.Value,
                    modifiedEntry.Comment, modifiedEntry.Attributes, -1);
                // Applies exactly one modification; every other property is copied from the base
                // entry.
                switch (e.Modification)
                {
                    case StyleEntryModificationType.Comment:
                        updatedEntry.Comment = (string)e.Value;
                        break;
                    case StyleEntryModificationType.Type:
                        updatedEntry.Type = (VisualizationStyleEntryType)e.Value;
                        break;
                    case StyleEntryModificationType.Value:
                        updatedEntry.Value = e.Value;
                        break;
                    case StyleEntryModificationType.Attributes:
                        updatedEntry.Attributes = (string)e.Value;
                        break;
                    default:
                        // Throws inside the compound action; CompoundModification still closes it.
                        throw new InvalidOperationException("Unexpected modification: " + e.Modification.ToString());
                }

                // Inserted as a sibling relative to the category node with no reference entry; the
                // cast requires the insert to return a node id.
                long newNodeId = (long)InsertEntryFromData(updatedEntry, category, -1);

                long newEntryId = (((StylesModel.FindNodeByNodeId(newNodeId) as StyleControlStylesNode).StyleEntry.Id));
                HideBaseStyleEntryAndRenameToBaseName(modifiedEntry, newEntryId);
            });
        }

        private void OnModelEntryModified(object sender, StyleEntryModifedEventArgs e)
        {
            StyleDataEntry modifiedEntry = DataModel.GetEntryById(e.EntryId);
            // Changes to base entries take the copy-and-hide path and end here.
            if (modifiedEntry.FromBaseStyle)
            {
                BaseStyleEntryModified(modifiedEntry, e);
                return;
            }

            IUndoableAction action;
            // Each own-entry change becomes one undo action holding both the new value and the
            // current one.
            switch (e.Modification)
            {
                case StyleEntryModificationType.Comment:
                    action = new AssignStyleEntryCommentAction(this, e.EntryId, (string)e.Value, modifiedEntry.Comment);
                    break;
                case StyleEntryModificationType.Type:
                    action = new AssignStyleEntryTypeAction(this, e.EntryId, (VisualizationStyleEntryType)e.Value, modifiedEntry.Type);
                    break;
                case StyleEntryModificationType.Value:
                    action = new AssignStyleEntryValueAction(this, e.EntryId, e.Value, modifiedEntry.Value);
                    break;
                case StyleEntryModificationType.Attributes:
                    action = new AssignStyleEntryAttributesAction(this, e.EntryId, (string)e.Value, modifiedEntry.Attributes);
                    break;
                default:
                    throw new InvalidOperationException("Unexpected modification: " + e.Modification.ToString());
            }

            PerformUndoAction(action);
        }

        private void DetachFromModel(StyleControlStylesModel model)
        {
            if (model != null)
            {
                model.EntryModified -= OnModelEntryModified;
                model.NodeRenamed -= OnNodeRenamed;
                model.ModelReloaded -= OnModelReloaded;
                // Disposes the model after unsubscribing, so a detached model raises no further
                // events into this control.
                model.Dispose();
            }
        }


        private void RefillRequiredStyleEntries()
        {
            // Cleared first, so the set stays empty when there is no model or no informational
            // profile.
            _requiredStyleEntryNames.Clear();

            if (_model == null || _model.InformationalVisuProfile == null)
            {
                return;
            }

            foreach (var rve in _model.InformationalVisuProfile.Content.Elements)
            {
                // Only elements implementing IVisualElementIdentification6 contribute names.
                if (rve is IVisualElementIdentification6 visuElem)
                {
                    StyleEntriesVisualElementAttributesEvaluator styleEntriesReferenced
                        = new StyleEntriesVisualElementAttributesEvaluator();
                    styleEntriesReferenced.Initialize(visuElem);

                    foreach (var requiredEntry in styleEntriesReferenced.AllRequiredStyleEntries())
                    {
                        _requiredStyleEntryNames.Add(requiredEntry.StyleEntryName);
                    }
                }
            }
        }

        internal void RefreshNodeByEntryId(long lId, int nColumnIndex, bool bDoFocus)
        {
            // The node is refreshed at once; focus waits for ExecuteOptionalDeferredActions, and
            // then the node becomes the only selected one.
            StylesModel.RefreshNodeByEntryId(lId);
            if (bDoFocus)
            {
                _deferredFocus = DeferredFocus.FromEntryId(lId, nColumnIndex, true);
            }
        }

        internal void RefreshNodeByNodeId(long lNodeId, int nColumnIndex, bool bDoFocus)
        {
            // Same as RefreshNodeByEntryId, but the node is identified by node id.
            StylesModel.RefreshNodeByNodeId(lNodeId);
            if (bDoFocus)
            {
                _deferredFocus = DeferredFocus.FromNodeId(lNodeId, nColumnIndex, true);
            }
        }

        internal void FocusNodeByNodeId(long nodeId, int columnIndex)
        {
            // Moves focus without changing the selection, once deferred actions run.
            _deferredFocus = DeferredFocus.FromNodeId(nodeId, columnIndex, false);
        }

        internal void FocusAndSelectNodeByNodeId(long nodeId, int columnIndex)
        {
            // Moves focus and makes this node the only selected one, once deferred actions run.
            _deferredFocus = DeferredFocus.FromNodeId(nodeId, columnIndex, true);
        }

        /// <summary>
        /// The ids are copied into a new list when the call is made, so later changes to the
        /// caller's sequence do not affect the queued selection.
        /// </summary>
        internal void SelectNodesByNodeId(IEnumerable<long> nodeIdsToSelect)
        {
            (APEnvironment.Engine).InvokeInPrimaryThread(
                new DelayedSelectionDelegate(DelayedSelectNodes), new object[] { new List<long>(nodeIdsToSelect) }, true);
        }

        internal StyleControlStylesModel StylesModel
        {
            get
            {
                // SetModel always assigns a StyleControlStylesModel, so this cast holds after
                // construction.
                return (StyleControlStylesModel)_ttv.Model;
            }
        }

        private StyleDataModel DataModel
        {
            get
            {
                // Requires a model to be set; with _model null this throws.
                return _model.DataModel;
            }
        }

        internal void TriggerRebuildModel()
        {
            // Only marks the rebuild; ExecuteOptionalDeferredActions performs it.
            _bRebuildModel = true;
        }

        internal void TriggerResortModel()
        {
            // Only marks the resort; it is skipped if a rebuild is pending too.
            _bResortModel = true;
        }

        public void OnInformationalProfileChanged()
        {
            try
            {
                _ttv.BeginUpdate();
                // Required names are recomputed first so the node refresh shows the new state.
                RefillRequiredStyleEntries();
                // simply update all since it is undecided on which nodes the entries are currently used 
                StylesModel.RefreshAllNodes();
            }
            finally
            {
                _ttv.EndUpdate();
            }
        }
    }
}
