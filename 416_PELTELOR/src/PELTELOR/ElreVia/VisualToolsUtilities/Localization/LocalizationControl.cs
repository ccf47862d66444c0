/*
 * Shows localization entries, each a key with one text per language, in a tree-table view and
 * turns every edit into undoable actions that the host executes. Events from the view model (entry
 * added, text changed, key renamed) and the standard commands (copy, cut, paste, delete, add,
 * remove or rename a language) each run inside a compound modification. A compound modification
 * suspends view updates, shows a wait cursor and brackets a host compound action, so one user step
 * undoes as a unit. SetModel builds a fresh view model for each content model. Before the swap it
 * saves the selection and focus for the file path to the host options, and it restores them after
 * loading. Re-sorting and focus changes are queued as deferred requests and applied later by
 * ExecuteOptionalDeferredActions or posted to the primary thread.
 */
namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using ELREVIA.AuthZipArchive;
    using PELTELOR.ElreVia.Controls.Common;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;

    using PELTELOR.ElreVia.VisualToolsUtilities.Properties;

    /// <summary>
    /// Data reaches this control from _dataModel, the content being edited, and goes into the
    /// LocalizationControlModel held by _ttv. Every change goes out as an action passed to _parent,
    /// which also supplies the renderer, the per-file options and primary-thread invocation.
    /// </summary>
    public class LocalizationControl : UserControl, IHostModelDisplayControl, IHostModelDisplayControlBlockOperations
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards, because the constructor rejects a
        /// null parent.
        /// </summary>
        private IHostControl _parent;
        /// <summary>
        /// Null until the host calls SetModel with a content model, since the constructor passes
        /// null. Commands read its LocalizationDataModel and ReadOnly flag.
        /// </summary>
        private IHostContentModel _dataModel;

        /// <summary>
        /// Set by TriggerResortModel and checked by ExecuteOptionalDeferredActions, which then
        /// calls SortModel on the view model.
        /// </summary>
        private bool _bResortModel;
        /// <summary>
        /// Holds at most one pending focus request, and a newer request replaces an older one.
        /// ExecuteOptionalDeferredActions clears it after dispatching it.
        /// </summary>
        private DeferredFocus _deferredFocus;

        /// <summary>
        /// Copy writes the binary payload under this format name. Paste is enabled only when data
        /// under this name is present and is a byte array.
        /// </summary>
        private const string CLIPBOARD_DATA_KEY = "LocalizationEntries";

        private IContainer components;
        private TreeTableView _ttv;
        /// <summary>
        /// Made visible only while the content model reports BaseResolutionError; see
        /// AdjustBaseResolutionHintVisibility.
        /// </summary>
        private Button _baseResoutionFailedHint;

        /// <summary>
        /// The constructor calls SetModel(null) after InitializeComponent, so _ttv holds an empty
        /// LocalizationControlModel from the start and the cast in LocalizationModel succeeds
        /// before any content arrives.
        /// </summary>
        public LocalizationControl(IHostControl parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            _parent = parent;

            InitializeComponent();

            this.SetModel(null);
        }

        /// <summary>
        /// Subscribes the handlers to the view model's events. SetModel pairs it with
        /// DetachFromModel so that a replaced model no longer calls into this control. A null model
        /// is ignored, which covers the first SetModel call while _ttv.Model is still null.
        /// </summary>
        private void AttachToModel(LocalizationControlModel model)
        {
            if (model != null)
            {
                model.KeyModified += this.OnKeyModified;
                model.LocalizationModified += this.OnLocalizationModified;
                model.LocalizationAdded += this.OnLocalizationAdded;
                model.BeginCompoundAction += this.OnBeginCompoundAction;
                model.EndCompoundAction += this.OnEndCompoundAction;
            }
        }

        private void DetachFromModel(LocalizationControlModel model)
        {
            if (model != null)
            {
                model.KeyModified -= this.OnKeyModified;
                model.LocalizationModified -= this.OnLocalizationModified;
                model.LocalizationAdded -= this.OnLocalizationAdded;
                model.BeginCompoundAction -= this.OnBeginCompoundAction;
                model.EndCompoundAction -= this.OnEndCompoundAction;
            }
        }

        /// <summary>
        /// This handler and OnBeginCompoundAction let the view model bracket a run of its events,
        /// so the undo actions those handlers perform are grouped into one host compound action.
        /// </summary>
        private void OnEndCompoundAction(object sender, EventArgs e)
        {
            this.EndCompoundModification();
        }

        private void OnBeginCompoundAction(object sender, EventArgs e)
        {
            this.BeginCompoundModifcation();
        }

        /// <summary>
        /// When the key already exists, its node may hold only base texts; any explicit text there
        /// makes the addition a duplicate and throws. In that case each non-empty text is assigned
        /// at its language index and ClearEmptyNodeAction follows, all inside one compound. For
        /// example, texts [A, empty, C] give assignments at indexes 0 and 2 only. When the key is
        /// new, a single InsertLocalizationAction adds the whole entry.
        /// </summary>
        private void OnLocalizationAdded(object sender, LanguageLocalizationAddedEventArgs e)
        {
            LocalizationControlNode node = this.LocalizationModel.FindNodeByKey(e.Key);
            if (node != null)
            {
                if (!node.ContainsBaseOnlyTexts())
                {
                    throw new InvalidOperationException(String.Format(Resources.DuplicateTexts, e.Key));
                }

                this.CompoundModification(
                    () =>
                    {
                        for (int i = 0; i < e.LanguageTexts.Length; i++)
                        {
                            if (!e.LanguageTexts[i].Empty)
                            {
                                this.PerformUndoAction(new AssignLocalizationTextAction(this, e.Key, i, e.LanguageTexts[i].Text));
                            }
                        }

                        this.PerformUndoAction(new ClearEmptyNodeAction(this, e.LanguageTexts));
                    });
            }
            else
            {
                this.PerformUndoAction(new InsertLocalizationAction(this, e.Key, e.LanguageTexts, true));
            }
        }

        /// <summary>
        /// Produces one assignment action. It is grouped only if the model has raised
        /// BeginCompoundAction around it.
        /// </summary>
        private void OnLocalizationModified(object sender, LanguageLocalizationModifiedEventArgs e)
        {
            this.PerformUndoAction(new AssignLocalizationTextAction(this, e.Key, e.LanguageIndex, e.NewLocalization));
        }

        /// <summary>
        /// Moves an entry from OldKey to NewKey inside one compound. If the old node has base
        /// texts, the copy built here keeps only the base side: the first argument is string.Empty
        /// when BaseEmpty and null otherwise, and the base text is the second. That copy is
        /// inserted back under OldKey only at the end, after the old key has been vacated. A
        /// destination node that already exists must be base-only, or the rename throws. Otherwise
        /// the key itself is reassigned.
        /// </summary>
        private void OnKeyModified(object sender, LanguageKeyModifiedEventArgs e)
        {
            this.CompoundModification(
                () =>
                {
                    IUndoableActionGAC insertCopyAction = null;

                    LocalizationControlNode nodeOld = this.LocalizationModel.FindNodeByKey(e.OldKey);
                    Debug.Assert(nodeOld != null, "nodeOld != null");

                    if (nodeOld.ContainsBaseTexts())
                    {
                        var oldTexts = new List<LocalizationTextEntry>();
                        foreach (LocalizationTextEntry txt in nodeOld.LocalizationTexts)
                        {
                            oldTexts.Add(new LocalizationTextEntry(txt.BaseEmpty ? string.Empty : null, txt.BaseText));
                        }

                        insertCopyAction = new InsertLocalizationAction(this, e.OldKey, oldTexts.ToArray(), false);
                    }

                    LocalizationControlNode nodeDest = this.LocalizationModel.FindNodeByKey(e.NewKey);
                    if (nodeDest != null)
                    {
                        if (!nodeDest.ContainsBaseOnlyTexts())
                        {
                            throw new InvalidOperationException(String.Format(Resources.DuplicateTexts, e.NewKey));
                        }

                        // The old node's texts are indexed by position below, so both nodes and
                        // the document's language list must have the same length.
                        Debug.Assert(Fun.Count(nodeOld.LocalizationTexts) == Fun.Count(nodeDest.LocalizationTexts), "Fun.Count(nodeOld.LocalizationTexts) == Fun.Count(nodeDest.LocalizationTexts)");
                        Debug.Assert(Fun.Count(nodeOld.LocalizationTexts) == Fun.Count(_dataModel.LocalizationDataModel.Localization.GetAllLanguages()), "Fun.Count(nodeOld.LocalizationTexts) == Fun.Count(_dataModel.DataModel.Localization.GetAllLanguages())");
                        // The old entry is removed first. The loop then reads the texts from the
                        // nodeOld object captured before the removal and assigns each non-empty
                        // one to NewKey at the same language position j.
                        this.PerformUndoAction(new RemoveLocalizationAction(this, e.OldKey));
                        int j = 0;
                        foreach (LocalizationTextEntry txt in nodeOld.LocalizationTexts)
                        {
                            if (!txt.Empty)
                            {
                                this.PerformUndoAction(new AssignLocalizationTextAction(this, e.NewKey, j, txt.Text));
                            }

                            j++;
                        }
                    }
                    else
                    {
                        this.PerformUndoAction(new AssignLocalizationKeyAction(this, e.NewKey, e.OldKey));
                    }

                    if (insertCopyAction != null)
                    {
                        this.PerformUndoAction(insertCopyAction);
                    }
                });
        }

        /// <summary>
        /// The host both executes and records the action. Its return value is passed through
        /// unchanged; paste reads it as the key that was created.
        /// </summary>
        private object PerformUndoAction(IUndoableActionGAC action)
        {
            return _parent.PerformUndoAction(action);
        }

        #region IHostModelDisplayControl
        public IHostControl ParentControl
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// The order matters. Selection is stored while _dataModel and the view model still
        /// describe the old content. The model is then swapped, the old view model detached, and a
        /// new one built from the host renderer and attached before loading. The whole swap runs
        /// between BeginUpdate and EndUpdate, so the view redraws once. A null model leaves an
        /// empty view model and hides the hint.
        /// </summary>
        public void SetModel(IHostContentModel model)
        {
            try
            {
                _ttv.BeginUpdate();

                if (_dataModel != null)
                {
                    this.StoreSelectedNodes();
                }

                _dataModel = model;
                this.AdjustBaseResolutionHintVisibility();

                this.DetachFromModel(_ttv.Model as LocalizationControlModel);
                LocalizationControlModel newModel = new LocalizationControlModel(_parent.Renderer);
                _ttv.Model = newModel;
                this.AttachToModel(newModel);

                if (_dataModel != null)
                {
                    this.LocalizationModel.Load(_dataModel);
                    this.TryRestoreSelectedNodes();
                }
            }
            finally
            {
                _ttv.EndUpdate();
            }
        }

        /// <summary>
        /// _ttv.Model is always replaced through SetModel with a LocalizationControlModel, so the
        /// cast holds after construction.
        /// </summary>
        internal LocalizationControlModel LocalizationModel
        {
            get
            {
                Debug.Assert(_ttv.Model is LocalizationControlModel, "_ttv.Model is StyleControlLocalizationModel");
                return (LocalizationControlModel)_ttv.Model;
            }
        }

        /// <summary>
        /// The keys are copied into a new list before posting. The delayed call therefore sees a
        /// snapshot, not a sequence that may be lazy or that the caller may change before it runs.
        /// </summary>
        internal void SelectNodesByKeys(IEnumerable<string> keysToSelect)
        {
            this._parent.InvokeInPrimaryThread(new DelayedSelectionDelegate(this.DelayedSelectNodes), new object[] { new List<string>(keysToSelect) }, true);
        }

        private delegate void DelayedSelectionDelegate(IEnumerable<string> keysToSelect);

        /// <summary>
        /// Replaces the whole selection. A key with no model node, or whose node has no view node,
        /// is skipped silently.
        /// </summary>
        private void DelayedSelectNodes(IEnumerable<string> keysToSelect)
        {
            Debug.Assert(keysToSelect != null, "keysToSelect != null");

            try
            {
                _ttv.BeginUpdate();
                _ttv.DeselectAll();

                foreach (string key in keysToSelect)
                {
                    var node = this.LocalizationModel.FindNodeByKey(key);
                    if (node != null)
                    {
                        TreeTableViewNode viewNode = _ttv.GetViewNode(node);
                        if (viewNode != null)
                        {
                            viewNode.Selected = true;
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
        /// PerformLayout recomputes the layout whenever the button's visibility may have changed.
        /// </summary>
        private void AdjustBaseResolutionHintVisibility()
        {
            if (_dataModel != null)
            {
                _baseResoutionFailedHint.Visible = _dataModel.LocalizationDataModel.BaseResolutionError;
            }
            else
            {
                _baseResoutionFailedHint.Visible = false;
            }

            this.PerformLayout();
        }

        /// <summary>
        /// Returns true only when the view has a focused node and that node maps to a
        /// LocalizationControlNode. On false, node is null, and columnIndex keeps whatever value
        /// the view returned.
        /// </summary>
        internal bool GetFocusedNode(out LocalizationControlNode node, out int columnIndex)
        {
            TreeTableViewNode viewNode = _ttv.GetFocusedNode(out columnIndex);
            if (viewNode != null)
            {
                node = _ttv.GetModelNode(viewNode) as LocalizationControlNode;
                if (node != null)
                {
                    return true;
                }
            }

            node = null;
            return false;
        }

        /// <summary>
        /// Copy, cut and delete are disabled while a cell editor is open on the focused node and
        /// column.
        /// </summary>
        private bool HasNodeInEditMode()
        {
            int columnIndex;
            var viewNode = _ttv.GetFocusedNode(out columnIndex);
            return viewNode == null ? false : viewNode.IsEditing(columnIndex);
        }

        /// <summary>
        /// Only records the request; it takes effect when ExecuteOptionalDeferredActions runs.
        /// </summary>
        internal void FocusNodeByKey(string key, int focusedColumn)
        {
            _deferredFocus = new DeferredFocus(key, focusedColumn, false);
        }

        internal void TriggerResortModel()
        {
            _bResortModel = true;
        }

        /// <summary>
        /// Stored state is keyed by OptionalFilePath, so content without a path restores nothing.
        /// Stored keys whose nodes no longer exist are skipped. Focus is not applied here; it is
        /// posted through DelayFocusNode, and only if its key still resolves.
        /// </summary>
        private void TryRestoreSelectedNodes()
        {
            try
            {
                // do not update to combine delayed selectionchanged events
                _ttv.BeginUpdate();

                if (_dataModel.OptionalFilePath != null)
                {
                    foreach (string s in _parent.LocalizationOptions.GetSelectedLocalizations(_dataModel.OptionalFilePath))
                    {
                        LocalizationControlNode node = this.LocalizationModel.FindNodeByKey(s);
                        if (node != null)
                        {
                            _ttv.GetViewNode(node).Selected = true;
                        }
                    }

                    FocusLocalization focusedNode = _parent.LocalizationOptions.GetFocusedLocalization(_dataModel.OptionalFilePath);
                    if (focusedNode != null)
                    {
                        LocalizationControlNode node = this.LocalizationModel.FindNodeByKey(focusedNode.Key);
                        if (node != null)
                        {
                            this.DelayFocusNode(new DeferredFocus(focusedNode.Key, focusedNode.ColumnIndex, false));
                        }
                    }
                }
            }
            catch 
            {
                // stored selection data may be incompatible or corrupted; restoring the selection is optional
            }
            finally
            {
                _ttv.EndUpdate();
            }
        }

        /// <summary>
        /// Saves the keys of the selected nodes and the focused key and column under the file path.
        /// When nothing is focused it saves null and -1, so a stale focus is not restored later.
        /// </summary>
        private void StoreSelectedNodes()
        {
            if (_dataModel.OptionalFilePath != null)
            {
                var keysToStore = Fun.Map<LocalizationControlNode, string>(
                    node => node.Key,
                    this.SelectedLocalizationNodes);

                _parent.LocalizationOptions.SetSelectedLocalizations(_dataModel.OptionalFilePath, keysToStore);

                LocalizationControlNode node2;
                int columnIndex;
                if (this.GetFocusedNode(out node2, out columnIndex))
                {
                    _parent.LocalizationOptions.SetFocusedLocalization(_dataModel.OptionalFilePath, node2.Key, columnIndex);
                }
                else
                {
                    _parent.LocalizationOptions.SetFocusedLocalization(_dataModel.OptionalFilePath, null, -1);
                }
            }
        }
        #endregion IHostModelDisplayControl

        #region IHostModelDisplayControlExtensions

        /// <summary>
        /// Copy is checked before ReadOnly because it is the only command allowed on read-only
        /// content. Column 0 is the key column and language columns start at 1, so removing or
        /// renaming a language requires a focused column above 0. Paste checks only the format and
        /// type of the clipboard data, without parsing it. Unknown GUIDs return false.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == Guids.EditCopy)
            {
                return this.SelectedLocalizationNodes.Count > 0 && !this.HasNodeInEditMode();
            }

            if (_dataModel.ReadOnly)
            {
                // the only allowed operation above is copy, so this method should return false here.
                return false;
            }

            if (commandGuid == Guids.EditDelete)
            {
                return this.CanDelete;
            }

            if (commandGuid == Guids.EditCut)
            {
                return this.SelectedLocalizationNodes.Count > 0 && this.CanDelete;
            }

            if (commandGuid == Guids.LocalizationAddLanguage)
            {
                return true;
            }

            if (commandGuid == Guids.LocalizationRemoveLanguage || commandGuid == Guids.LocalizationRenameLanguage)
            {
                return this.GetFocusedColumnIndex() > 0;
            }

            if (commandGuid == Guids.EditPaste)
            {
                var dato = Clipboard.GetDataObject();
                return dato == null ? false : dato.GetDataPresent(CLIPBOARD_DATA_KEY) && dato.GetData(CLIPBOARD_DATA_KEY) is byte[];
            }

            return false;
        }

        /// <summary>
        /// True when at least one selected node has explicit texts. Base-only nodes are never
        /// deleted, so a selection made up only of base-only nodes disables Delete and Cut. For
        /// example, selecting one base-only node and one node with its own text gives true.
        /// </summary>
        private bool CanDelete
        {
            get
            {
                if (this.HasNodeInEditMode())
                {
                    return false;
                }

                foreach (LocalizationControlNode node in this.SelectedLocalizationNodes)
                {
                    if (!node.ContainsBaseOnlyTexts())
                    {
                        return true; // OK; can remove whole localization
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Dispatches by GUID without calling CanExecuteStandardCommand again; an unknown GUID does
        /// nothing.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == Guids.EditDelete)
            {
                this.DeleteSelection();
            }
            else if (commandGuid == Guids.LocalizationAddLanguage)
            {
                this.AddNewLanguage();
            }
            else if (commandGuid == Guids.LocalizationRemoveLanguage)
            {
                this.RemoveFocusedLanguage();
            }
            else if (commandGuid == Guids.LocalizationRenameLanguage)
            {
                this.RenameFocusedLanguage();
            }
            else if (commandGuid == Guids.EditCopy)
            {
                this.CopyToClipboard();
            }
            else if (commandGuid == Guids.EditPaste)
            {
                this.PasteFromClipboard();
            }
            else if (commandGuid == Guids.EditCut)
            {
                this.CutToClipboard();
            }
        }

        /// <summary>
        /// Every selected node is copied, but DeleteSelection then skips base-only nodes, so those
        /// stay in place after a cut.
        /// </summary>
        private void CutToClipboard()
        {
            this.CopyToClipboard();
            this.DeleteSelection();
        }

        /// <summary>
        /// Builds a map from language name to position in the document's language list, and i ends
        /// as the language count. Each clipboard entry gets a fresh all-empty array of that length,
        /// filled only at the positions of languages the document has. For example, with languages
        /// [en, de, fr] and an entry holding de and es, the array is [empty, de text, empty] and es
        /// is dropped. Keys are made unique before insertion. The created keys are then selected
        /// and the last one is focused.
        /// </summary>
        private void PasteFromClipboard()
        {
            IDataObject dato = Clipboard.GetDataObject();
            byte[] buffer = null;
            buffer = dato != null ? dato.GetData(CLIPBOARD_DATA_KEY) as byte[] : null;
            if (buffer != null)
            {
                ChunkedMemoryStream stream = new ChunkedMemoryStream(buffer);

                var clipLocalizations = ReadClipboardLocalizations(stream);

                Dictionary<string, int> defaultSorting = new Dictionary<string, int>();
                int i = 0;
                foreach (LocalizationLanguage lang in _dataModel.LocalizationDataModel.Localization.GetAllLanguages())
                {
                    defaultSorting.Add(lang.Language, i++);
                }

                LocalizationTextEntry[] allEmpty = LocalizationTextEntry.CreateArrayOfEmptyEntries(i);

                this.CompoundModification(
                    () =>
                    {
                        // Recorded before any insertion, so undoing the paste also brings back the
                        // selection and focus from before it.
                        this.PerformUndoAction(new LocalizationCaptureSelectionAndFocusUndoAction(this, true));

                        var createdKeys = new List<string>();

                        foreach (ClipboardLocalizationEntry entryClip in clipLocalizations.Entries)
                        {
                            var textsForInsert = LocalizationTextEntry.CloneArray(allEmpty);

                            foreach (var kvLang in entryClip.Language2Localizations)
                            {
                                int idx;
                                if (defaultSorting.TryGetValue(kvLang.Key, out idx))
                                {
                                    textsForInsert[idx] = new LocalizationTextEntry(kvLang.Value, null);
                                }
                            }

                            string insertCreatedKey = this.PerformUndoAction(new InsertLocalizationAction(this, UniquifyName(entryClip.Key), textsForInsert, false)) as string;
                            if (insertCreatedKey != null)
                            {
                                createdKeys.Add(insertCreatedKey);
                            }
                        }

                        if (createdKeys.Count > 0)
                        {
                            this.PerformUndoAction(new LocalizationSelectExplicitNodesAction(this, createdKeys, createdKeys[createdKeys.Count - 1]));
                        }
                    });
            }
        }

        /// <summary>
        /// Layout: an Int32 entry count, then for each entry the key as a length-prefixed
        /// BinaryWriter string, an Int32 pair count, and that many language and text pairs. A null
        /// text is written as an empty string. The writer is only flushed, and the stream is left
        /// to the caller.
        /// </summary>
        private static void WriteClipboardLocalizations(Stream stream, List<ClipboardLocalizationEntry> entries)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(entries.Count);
            foreach (ClipboardLocalizationEntry entry in entries)
            {
                var pairs = new List<KeyValuePair<string, string>>(entry.Language2Localizations);
                writer.Write(entry.Key);
                writer.Write(pairs.Count);
                foreach (var pair in pairs)
                {
                    writer.Write(pair.Key);
                    writer.Write(pair.Value ?? string.Empty);
                }
            }

            writer.Flush();
        }

        /// <summary>
        /// Reads fields in exactly the order WriteClipboardLocalizations writes them. If one entry
        /// repeats a language, the later text wins through the indexer. Truncated data makes the
        /// reader throw an end-of-stream exception.
        /// </summary>
        private static ClipboardLocalizations ReadClipboardLocalizations(Stream stream)
        {
            var reader = new BinaryReader(stream);
            var entries = new List<ClipboardLocalizationEntry>();
            int entryCount = reader.ReadInt32();
            for (int i = 0; i < entryCount; i++)
            {
                string key = reader.ReadString();
                var texts = new Dictionary<string, string>();
                int textCount = reader.ReadInt32();
                for (int j = 0; j < textCount; j++)
                {
                    string language = reader.ReadString();
                    texts[language] = reader.ReadString();
                }

                entries.Add(new ClipboardLocalizationEntry(key, texts));
            }

            return new ClipboardLocalizations(entries);
        }

        /// <summary>
        /// Returns the name unchanged when it is free. Otherwise it appends "_N", counting N up
        /// from 0 until the result is not in forbiddenNames. The doubled braces leave "{0}" in the
        /// format for the counter. For example, with forbidden names {A, A_0}, the name A becomes
        /// A_1.
        /// </summary>
        internal static string UniquifyName(string nameToUniquify, HashSet<string> forbiddenNames)
        {
            Debug.Assert(nameToUniquify != null, "nameToUniquify != null");
            Debug.Assert(forbiddenNames != null, "forbiddenNames != null");

            if (!forbiddenNames.Contains(nameToUniquify))
            {
                return nameToUniquify;
            }
            else
            {
                string format = string.Format("{0}_{{0}}", nameToUniquify);
                int pos = 0;
                string nameResult = string.Format(format, pos);

                while (forbiddenNames.Contains(nameResult))
                {
                    ++pos;
                    nameResult = string.Format(format, pos);
                }

                return nameResult;
            }
        }

        /// <summary>
        ///  this function should only be used for creating names that will be added later and not internaly.
        /// </summary>
        private string UniquifyName(string keyToUniquify)
        {
            Debug.Assert(keyToUniquify != null, "keyToUniquify != null");

            // Only the direct children of the model's sentinel are collected, so the new key is
            // compared against top-level keys.
            HashSet<string> currentUsedKeys = new HashSet<string>();
            for (int i = 0; i < this.LocalizationModel.Sentinel.ChildCount; ++i)
            {
                LocalizationControlNode node = this.LocalizationModel.Sentinel.GetChild(i) as LocalizationControlNode;
                currentUsedKeys.Add(node.Key);
            }

            return UniquifyName(keyToUniquify, currentUsedKeys);
        }

        /// <summary>
        /// For each selected node, each language contributes its EffectiveText unless the entry is
        /// missing or CompletelyEmpty. A language absent from the dictionary therefore stays empty
        /// when pasted.
        /// </summary>
        private void CopyToClipboard()
        {
            var clipboardEntries = new List<ClipboardLocalizationEntry>();

            foreach (var node in this.SelectedLocalizationNodes)
            {
                Dictionary<string, string> texts = new Dictionary<string, string>();

                foreach (LocalizationLanguage lang in _dataModel.LocalizationDataModel.Localization.GetAllLanguages())
                {
                    LocalizationTextEntry tx = lang.GetTextEntry(node.Key);
                    if (tx != null && !tx.CompletelyEmpty)
                    {
                        texts.Add(lang.Language, tx.EffectiveText);
                    }
                }

                clipboardEntries.Add(new ClipboardLocalizationEntry(node.Key, texts));
            }

            var stream = new ChunkedMemoryStream();

            WriteClipboardLocalizations(stream, clipboardEntries);

            // The stream is closed before ToArray is read. The bytes are placed on the clipboard
            // through Clipboard.SetDataObject without the copy flag, so they are not kept once the
            // application exits.
            stream.Close();

            Clipboard.SetDataObject(new DataObject(CLIPBOARD_DATA_KEY, stream.ToArray()));
        }

        /// <summary>
        /// Renaming is done in two steps: add a language under the new name, copied from the
        /// focused language, then remove the old one. The dialog's size and position are restored
        /// before it is shown and saved only when it is confirmed with OK. The capture made before
        /// the changes is recorded last. If a column was focused, its column is first set to the
        /// new language's index plus 1.
        /// </summary>
        private void RenameFocusedLanguage()
        {
            int columnIndex = this.GetFocusedColumnIndex();
            Debug.Assert(columnIndex > 0, "columnIndex > 0");

            LocalizationLanguage langFocused = this.GetLanguageByColumnIndex(columnIndex);
            Debug.Assert(langFocused != null, "langFocused != null");

            RenameLanguageDlg dlg = new RenameLanguageDlg(langFocused.Language, this.GetLanguageNames());
            var dlgGuidLanguage = new Guid("{19B2B804-AA3F-4DF7-AB54-5567960C5565}");
            DialogHelper.RestoreStateWithPosition(dlg, dlgGuidLanguage);

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                DialogHelper.StoreState(dlg, dlgGuidLanguage);

                this.CompoundModification(
                    () =>
                    {
                        LocalizationCaptureSelectionAndFocusUndoAction focusedNode = new LocalizationCaptureSelectionAndFocusUndoAction(this, false);

                        this.PerformUndoAction(new LocalizationCaptureSelectionAndFocusUndoAction(this, true));

                        this.PerformUndoAction(new AddLanguageAction(this, dlg.NewName, langFocused.Language));
                        this.PerformUndoAction(new RemoveLanguageAction(this, langFocused.Language));

                        if (focusedNode.FocusedColumn != -1)
                        {
                            focusedNode.FocusedColumn = this.GetLanguageIndex(dlg.NewName) + 1;
                        }

                        this.PerformUndoAction(focusedNode);
                    });
            }
        }

        /// <summary>
        /// The focused column is read before the compound starts, and language index = column - 1.
        /// After the removal, a focused column equal to ColumnCount points past the last column, so
        /// it moves one left. For example, a focus of 3 with a ColumnCount of 3 after the removal
        /// becomes 2.
        /// </summary>
        private void RemoveFocusedLanguage()
        {
            int columnIndex;
            LocalizationControlNode dummy;
            bool bValidFocus = this.GetFocusedNode(out dummy, out columnIndex);
            Debug.Assert(bValidFocus && dummy != null && columnIndex > 0, "bValidFocus && dummy != null && columnIndex > 0");

            this.CompoundModification(
                () =>
                {
                    LocalizationLanguage langFocused = this.GetLanguageByColumnIndex(columnIndex);
                    Debug.Assert(langFocused != null, "langFocused != null");

                    LocalizationCaptureSelectionAndFocusUndoAction focusActionToRestore = new LocalizationCaptureSelectionAndFocusUndoAction(this, false);

                    this.PerformUndoAction(new LocalizationCaptureSelectionAndFocusUndoAction(this, true));

                    this.PerformUndoAction(new RemoveLanguageAction(this, langFocused.Language));

                    if (focusActionToRestore.FocusedColumn == this.LocalizationModel.ColumnCount)
                    {
                        focusActionToRestore.FocusedColumn -= 1;
                    }

                    this.PerformUndoAction(focusActionToRestore);
                });
        }

        /// <summary>
        /// OptionalCopyFromExisting is passed through as the source language for the new column.
        /// When a column had focus, focus moves to the new language's column, which is its index
        /// plus 1 because column 0 holds the key.
        /// </summary>
        private void AddNewLanguage()
        {
            AddLanguageDlg dlg = new AddLanguageDlg(this.GetLanguageNames());
            var dlgGuidLangage = new Guid("{68BCA39F-8428-453E-8833-AA173B10196E}");
            DialogHelper.RestoreStateWithPosition(dlg, dlgGuidLangage);

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                DialogHelper.StoreState(dlg, dlgGuidLangage);

                this.CompoundModification(
                    () =>
                    {
                        LocalizationCaptureSelectionAndFocusUndoAction focusedNode = new LocalizationCaptureSelectionAndFocusUndoAction(this, false);
                        this.PerformUndoAction(new LocalizationCaptureSelectionAndFocusUndoAction(this, true));

                        this.PerformUndoAction(new AddLanguageAction(this, dlg.NewLanguageName, dlg.OptionalCopyFromExisting));

                        if (focusedNode.FocusedColumn != -1)
                        {
                            focusedNode.FocusedColumn = this.GetLanguageIndex(dlg.NewLanguageName) + 1;
                        }

                        this.PerformUndoAction(focusedNode);
                    });
            }
        }

        /// <summary>
        /// Zero-based position in GetAllLanguages. The matching view column is this value plus 1.
        /// </summary>
        private int GetLanguageIndex(string language)
        {
            int idx = Fun.FindFirstIdx((LocalizationLanguage lang) => lang.Language == language, _dataModel.LocalizationDataModel.Localization.GetAllLanguages());
            return idx;
        }

        /// <summary>
        /// Converts a view column to a language position by subtracting 1, so column 1 maps to the
        /// first language.
        /// </summary>
        private LocalizationLanguage GetLanguageByColumnIndex(int columnIndex)
        {
            LocalizationLanguage lang = Fun.Nth(columnIndex - 1, _dataModel.LocalizationDataModel.Localization.GetAllLanguages());
            Debug.Assert(lang != null, "lang != null");
            return lang;
        }

        /// <summary>
        /// Returns -1 when nothing is focused, which makes the column &gt; 0 checks in
        /// CanExecuteStandardCommand fail.
        /// </summary>
        private int GetFocusedColumnIndex()
        {
            LocalizationControlNode node;
            int columnIndex;
            if (this.GetFocusedNode(out node, out columnIndex))
            {
                return columnIndex;
            }

            return -1;
        }

        private IEnumerable<string> GetLanguageNames()
        {
            return Fun.Map((LocalizationLanguage lang) => lang.Language, _dataModel.LocalizationDataModel.Localization.GetAllLanguages());
        }

        /// <summary>
        /// Base-only nodes are skipped. A node with both explicit and base texts loses only its
        /// explicit texts, so the key stays with its base texts. A node without base texts is
        /// removed entirely. The first action captures selection and focus, so undo brings them
        /// back.
        /// </summary>
        private void DeleteSelection()
        {
            this.CompoundModification(
                () =>
            {
                this.PerformUndoAction(new LocalizationCaptureSelectionAndFocusUndoAction(this, true));

                foreach (LocalizationControlNode node in this.SelectedLocalizationNodes)
                {
                    if (!node.ContainsBaseOnlyTexts())
                    {
                        // the node is shared among two... so we need to only undo the text and not the key.
                        if (node.ContainsBaseTexts())
                        {
                            this.PerformUndoAction(new RemoveExplicitTextsAction(this, node.Key));
                        }
                        else
                        {
                            this.PerformUndoAction(new RemoveLocalizationAction(this, node.Key));
                        }
                    }
                }
            });
        }
        #endregion

        #region IHostModelDisplayControlBlockOperations
        /// <summary>
        /// BeginUpdate and EndUpdate forward to the view, so the host can batch redraws across
        /// several operations.
        /// </summary>
        public void BeginUpdate()
        {
            _ttv.BeginUpdate();
        }

        public void EndUpdate()
        {
            _ttv.EndUpdate();
        }

        /// <summary>
        /// Returns early when nothing is pending, which avoids an update bracket. Sorting runs
        /// before focusing, so the posted focus finds its node in the new order. _deferredFocus is
        /// cleared in the finally block even if sorting throws.
        /// </summary>
        public void ExecuteOptionalDeferredActions()
        {
            if (!_bResortModel && _deferredFocus == null)
            {
                return;
            }

            try
            {
                this.BeginUpdate();

                if (_bResortModel)
                {
                    this.LocalizationModel.SortModel();
                }

                if (_deferredFocus != null)
                {
                    this.DelayFocusNode(_deferredFocus);
                }
            }
            finally
            {
                _deferredFocus = null;
                this.EndUpdate();
            }
        }
        #endregion

        internal void RefreshNodeByKey(string key)
        {
            this.LocalizationModel.RefreshNodeByKey(key);
        }

        /// <summary>
        /// Unlike FocusNodeByKey, this request also reduces the selection to the focused node.
        /// </summary>
        internal void RefreshNodeByKeyAndFocus(string key, int columnIndex)
        {
            this.RefreshNodeByKey(key);
            _deferredFocus = new DeferredFocus(key, columnIndex, selectOnlyFocusedNode: true);
        }

        /// <summary>
        /// Builds a new list on every call from the view's selected nodes. Nodes that do not map to
        /// a LocalizationControlNode, or whose key is empty, are left out.
        /// </summary>
        internal ICollection<LocalizationControlNode> SelectedLocalizationNodes
        {
            get
            {
                List<LocalizationControlNode> nodesToRemove = new List<LocalizationControlNode>();
                foreach (TreeTableViewNode node in _ttv.SelectedNodes)
                {
                    LocalizationControlNode tNode = _ttv.GetModelNode(node) as LocalizationControlNode;
                    if (tNode != null && tNode.Key != string.Empty)
                    {
                        nodesToRemove.Add(tNode);
                    }
                }

                return nodesToRemove;
            }
        }

        /// <summary>
        /// Undoes BeginCompoundModifcation in reverse order. Each Begin must be matched by exactly
        /// one End, since each call adds or removes one view update level and one host compound
        /// level.
        /// </summary>
        private void EndCompoundModification()
        {
            _parent.EndCompoundAction();
            _ttv.EndUpdate();
            this.Cursor = Cursors.Default;
        }

        private void BeginCompoundModifcation()
        {
            this.Cursor = Cursors.WaitCursor;
            _ttv.BeginUpdate();
            _parent.BeginCompoundAction();
        }

        /// <summary>
        /// The finally block closes the host compound, resumes view updates and resets the cursor
        /// even when the callback throws, as it does on a duplicate key.
        /// </summary>
        private void CompoundModification(Action callback)
        {
            try
            {
                this.BeginCompoundModifcation();

                callback();
            }
            finally
            {
                this.EndCompoundModification();
            }
        }

        /// <summary>
        /// Posts the focus request to the host's primary thread instead of applying it at once.
        /// </summary>
        private void DelayFocusNode(DeferredFocus focus)
        {
            Debug.Assert(focus != null, "focus != null");
            _parent.InvokeInPrimaryThread(new DelayedFocusDelegate(this.DelayedFocusNode), new object[] { focus }, true);
        }

        private void DelayedFocusNode(DeferredFocus focus)
        {
            Debug.Assert(focus != null, "focus != null");
            focus.Execute(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The view's AutoRestoreSelection is off; this control restores selection itself through
        /// TryRestoreSelectedNodes and DeferredFocus. ApplyResources supplies the layout and text
        /// values from the control's resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LocalizationControl));
            this._ttv = new TreeTableView();
            this._baseResoutionFailedHint = new Button();
            this.SuspendLayout();
            // 
            // _ttv
            // 
            this._ttv.AllowColumnReorder = false;
            this._ttv.AutoRestoreSelection = false;
            this._ttv.BackColor = SystemColors.Window;
            this._ttv.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this._ttv, "_ttv");
            this._ttv.DoNotShrinkColumnsAutomatically = true;
            this._ttv.ForceFocusOnClick = false;
            this._ttv.GridLines = true;
            this._ttv.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._ttv.ImmediateEdit = true;
            this._ttv.Indent = 20;
            this._ttv.KeepColumnWidthsAdjusted = true;
            this._ttv.Model = null;
            this._ttv.MultiSelect = true;
            this._ttv.Name = "_ttv";
            this._ttv.NoSearchStrings = false;
            this._ttv.OnlyWhenFocused = false;
            this._ttv.OpenEditOnDblClk = true;
            this._ttv.ReadOnly = false;
            this._ttv.Scrollable = true;
            this._ttv.ShowLines = true;
            this._ttv.ShowPlusMinus = true;
            this._ttv.ShowRootLines = false;
            this._ttv.ToggleOnDblClk = false;
            // 
            // _baseResoutionFailedHint
            // 
            resources.ApplyResources(this._baseResoutionFailedHint, "_baseResoutionFailedHint");
            this._baseResoutionFailedHint.BackColor = SystemColors.Control;
            this._baseResoutionFailedHint.FlatAppearance.BorderSize = 0;
            this._baseResoutionFailedHint.FlatAppearance.MouseDownBackColor = SystemColors.Control;
            this._baseResoutionFailedHint.FlatAppearance.MouseOverBackColor = SystemColors.Control;
            this._baseResoutionFailedHint.Name = "_baseResoutionFailedHint";
            this._baseResoutionFailedHint.UseVisualStyleBackColor = false;
            // 
            // LocalizationControl
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this._ttv);
            this.Controls.Add(this._baseResoutionFailedHint);
            this.Name = "StyleControlLocalization";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private delegate void DelayedFocusDelegate(DeferredFocus focus);

        /// <summary>
        /// A focus request stored by key, not by node. Execute resolves the key when it runs, so
        /// the request still finds its entry after re-sorting or reloading, and does nothing if the
        /// key no longer exists.
        /// </summary>
        private class DeferredFocus
        {
            int _columnIndex;
            string _key;
            /// <summary>
            /// When true, Execute clears the selection and selects only the focused node; when
            /// false, the selection is left unchanged.
            /// </summary>
            bool _selectOnlyFocusedNode;

            internal DeferredFocus(string key, int columnIndex, bool selectOnlyFocusedNode)
            {
                Debug.Assert(key != null, "key != null");
                _key = key;
                _columnIndex = columnIndex;

                _selectOnlyFocusedNode = selectOnlyFocusedNode;
            }

            internal void Execute(LocalizationControl control)
            {
                Debug.Assert(control != null, "control != null");

                ITreeTableNode modelNode = control.LocalizationModel.FindNodeByKey(_key);
                if (modelNode != null)
                {
                    if (_selectOnlyFocusedNode)
                    {
                        control._ttv.DeselectAll();
                    }

                    TreeTableViewNode viewNode = control._ttv.GetViewNode(modelNode);
                    Debug.Assert(viewNode != null, "viewNode != null");
                    if (_selectOnlyFocusedNode)
                    {
                        viewNode.Selected = true;
                    }

                    // The column is scrolled into view before the cell is focused. The view itself
                    // then receives keyboard focus so the focused cell can be edited at once.
                    viewNode.EnsureVisible(_columnIndex);
                    viewNode.Focus(_columnIndex);
                    control._ttv.Focus();
                }
            }
        }
    }
}
