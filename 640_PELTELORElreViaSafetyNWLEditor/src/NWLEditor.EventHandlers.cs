/*
 * Handles the NWL editor's control, view, option and project events. Key presses on the focused
 * graphical cell become adapter commands, in-place edits or branch points. Committed cell text
 * becomes ChangeText calls, and pin group toggles rebuild the current network. Zoom and pin group
 * states are stored per object guid, and stale entries are pruned after transactions. Tooltips are
 * assembled for online variables and box parameters. Handlers share the focused cell of
 * _gfxEdControl, the _curSel selection and the _bInTextChange and _bSetSelectionOnText flags.
 */
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Devices;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.EngineWin;
using PELTELOR.ElreVia.Core.ApplicationObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    using PELTELOR.ElreVia.Online;

    public partial class NWLEditor :
        UserControl,
        IHasToolBoxItems2,
        IHasBookmarks,
        IPrintableEx,
        INotifyOnVisibilityChanged,
        IHasAssociatedOnlineHelpTopic,
        IEditorBasedFindReplace,
        ISupportsMultiSelection,
        ISafetyNWLEditor2
    {
        #region //----- Handler -----

        /// <summary>
        /// Dispatches the typed character by the kind of focused cell: contact cells map keys to
        /// adapter commands, text cells start editing, and connector cells set a branch point on
        /// space. In the contact path Handled is never set, so those keys still continue through
        /// normal key processing.
        /// </summary>
        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if (_gfxEdControl.FocusedCell is NWLContactCell)
            {
                NWLContactCell cell = _gfxEdControl.FocusedCell as NWLContactCell;
                // '/' is tested before the coil check, so it negates both coils and plain
                // contacts; pressing '/' on a coil calls ExecuteCommandNegate, never the set/reset
                // command.
                if (e.KeyChar == '/')
                {
                    // GeneralActionsBeforeCommand runs before every adapter command in this
                    // handler, always as the step just before the command call.
                    GeneralActionsBeforeCommand();
                    ((IAdapterCommands)_adapter).ExecuteCommandNegate(new string[2]);
                }
                else if (cell.Coil)
                {
                    // For coils, 'r'/'R', 's'/'S' and space each call ExecuteCommandSetReset with
                    // a different first argument string and a null second element; the letter keys
                    // are matched in both cases.
                    if (e.KeyChar == 'r' || e.KeyChar == 'R')
                    {
                        GeneralActionsBeforeCommand();
                        ((IAdapterCommands)_adapter).ExecuteCommandSetReset(new string[] { "3", null });
                    }
                    else if (e.KeyChar == 's' || e.KeyChar == 'S')
                    {
                        GeneralActionsBeforeCommand();
                        ((IAdapterCommands)_adapter).ExecuteCommandSetReset(new string[] { "2", null });
                    }
                    else if (e.KeyChar == ' ')
                    {
                        GeneralActionsBeforeCommand();
                        ((IAdapterCommands)_adapter).ExecuteCommandSetReset(new string[] { "0", null });
                    }
                }
                else if (!cell.Coil)
                {
                    // Non-coil contacts use the same key pattern, with 'p'/'P', 'n'/'N' and space
                    // calling ExecuteCommandTrigger, each with its own first argument string.
                    if (e.KeyChar == 'P' || e.KeyChar == 'p')
                    {
                        GeneralActionsBeforeCommand();
                        ((IAdapterCommands)_adapter).ExecuteCommandTrigger(new string[] { "2", null });
                    }
                    else if (e.KeyChar == 'N' || e.KeyChar == 'n')
                    {
                        GeneralActionsBeforeCommand();
                        ((IAdapterCommands)_adapter).ExecuteCommandTrigger(new string[] { "3", null });
                    }
                    else if (e.KeyChar == ' ')
                    {
                        GeneralActionsBeforeCommand();
                        ((IAdapterCommands)_adapter).ExecuteCommandTrigger(new string[] { "0", null });
                    }
                }
            }
            else if (_gfxEdControl.FocusedCell is NWLTextCell)
            {
                NWLTextCell cell = _gfxEdControl.FocusedCell as NWLTextCell;
                // Snippet cells ignore every key except Enter here, returning without setting
                // Handled; Enter falls through to the IL and editable checks below.
                if (cell is NWLSTSnippetCell && e.KeyChar != '\r')
                    return;
                else if (cell is NWLILTextCell)
                {
                    // IL text cells swallow every key press and never start an edit from here.
                    e.Handled = true;
                }
                else if (cell.Editable)
                {
                    // GeneralActionsBeforeCommand runs for any key on an editable cell, even a
                    // control character that ends up starting no edit.
                    GeneralActionsBeforeCommand();
                    if (e.KeyChar == '\r' || e.KeyChar == ' ')
                    {
                        // Enter or space re-focuses and selects the cell, then opens its editor
                        // without a starting character.
                        _gfxEdControl.FocusedCell = cell;
                        _gfxEdControl.FocusedCell.Selected = true;
                        cell.Focus();
                        cell.BeginEdit();
                    }
                    else if (Char.IsLetterOrDigit(e.KeyChar) || Char.IsPunctuation(e.KeyChar) || Char.IsSymbol(e.KeyChar))
                    {
                        // A printable character opens the editor seeded with that character, so
                        // the first keystroke becomes the first character of the new text.
                        cell.BeginEdit(e.KeyChar);
                    }
                    // Handled is set for every key reaching an editable cell, including keys that
                    // started nothing.
                    e.Handled = true;
                }
            }
            else if (_gfxEdControl.FocusedCell is AbstractNWLConnectorCell)
            {
                // In safety editor mode, connector cells consume every key and take no action.
                if (Ad.IsSafetyEditor)
                {
                    e.Handled = true;
                    return;
                }
                if (e.KeyChar == ' ')
                {
                    e.Handled = true;
                    // Space is always consumed here; when a start point is already selected and
                    // the focused connector cannot be an end point, no branch point is set.
                    if (_startPointSel != null && !((AbstractNWLConnectorCell)_gfxEdControl.FocusedCell).PossibleEndPoint)
                        return;
                    // The argument list starts with Pos.Down, GetSelectionAsArgument adds the
                    // current selection to it, and the resulting array goes to SetBranchPoint.
                    LList<String> lstIDs = new LList<String>();
                    lstIDs.Add(Pos.Down.ToString());
                    string[] lstStr = GetSelectionAsArgument(lstIDs, false);
                    SetBranchPoint(lstStr);
                }
            }
        }

        private void OnZoomFactorChanged(object sender, EventArgs e)
        {
            // The zoom factor is stored under this object's guid; OnTransactionCompleted later
            // removes such entries once their object no longer exists.
            float zoomFactor = _gfxEdControl.ZoomFactor;
            OptionsEditorView.SetZoomFactor(ObjectGuid, zoomFactor);
        }

        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            // Only acts once the handle exists and the editor is visible, so hidden editors ignore
            // option changes; only the four listed option subkeys trigger a rebuild.
            if (e.OptionKey != null && IsHandleCreated && _bVisible)
            {
                if (e.OptionKey.Name == Options.IEC_TEXTEDIT_SUB_KEY
                    || e.OptionKey.Name == OnlineOptionsHelper.SUB_KEY
                    || e.OptionKey.Name == Options.NWL_SUB_KEY
                    || e.OptionKey.Name == Options.SAFEFBD_SUB_KEY)
                {
                    // The selection is captured into the deferred position and length fields
                    // before attributes are updated and the content is invalidated.
                    GetSelection(out _nPositionDeferred, out _nLengthDeferred);
                    GeneralActionsBeforeCommand();
                    Attrs.Update();
                    InvalidateEditorContent(true);
                }
            }
        }

        private void OnFrameViewOpened(object sender, ViewEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }
            if (e.View == null)
            {
                throw new ArgumentException("e.View is null.");
            }
            // Only the first toolbox view seen is kept; later toolbox views are ignored while one
            // is stored.
            if (e.View is IToolBoxView && _toolBoxView == null)
            {
                _toolBoxView = (IToolBoxView)e.View;
            }
            // When the opened view is this editor's own view, it is marked opened and visible,
            // then its content is invalidated with false.
            if (e.View == _pouEditor)
            {
                _bViewOpened = _bVisible = true;
            }
            if (e.View == _pouEditor)
            {
                InvalidateEditorContent(false);
            }
        }

        private void OnFrameViewClosed(object sender, ViewEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }
            if (e.View == null)
            {
                throw new ArgumentException("e.View is null.");
            }
            // The toolbox reference is cleared only when the closed view is exactly the one
            // stored.
            if (e.View == _toolBoxView)
            {
                _toolBoxView = null;
            }
        }

        private void OnPaintOverlay(object sender, PaintEventArgs e)
        {
            // In edit mode, while the adapter reports that not all libraries are loaded, the
            // overlay paints white over Control.Bounds and draws the info text at (10, 7).
            if (View == NWLDisplayMode.Edit && !_adapter.AllLibrariesLoaded)
            {
                e.Graphics.FillRectangle(Brushes.White, Control.Bounds);
                e.Graphics.DrawString(Strings.NWLNotAllTypesLoadedInfoText, Font, Brushes.Blue, new Point(10, 7));
            }
        }

        private void OnScroll(object sender, ScrollEventArgs e)
        {
            // Only page-sized scrolls call OnUpdateTick at once, with null arguments; small steps
            // and thumb moves do not call it from here.
            if (e.Type == ScrollEventType.LargeDecrement || e.Type == ScrollEventType.LargeIncrement)
            {
                OnUpdateTick(null, null);
            }
        }

        /// <summary>
        /// Exposes the shared selection in _curSel, which can be null until something creates it,
        /// for example OnBoxPinGroupStateToggled.
        /// </summary>
        public NWLCurrentSelection NWLCurrentSelection => _curSel;

        /// <summary>
        /// Scans the transaction's changes in two passes. The first looks for a new version whose
        /// node embeds an INWLImplementationObject type and triggers pruning of stale per-object
        /// options. The second looks for any New, New_NewVersion or StateChanged change and
        /// invalidates the toolbox items.
        /// </summary>
        private void OnTransactionCompleted(object sender, PSChangedEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }
            if (e.Changes != null)
            {
                // Symbols are flagged for refresh only when symbol or operand comments are shown
                // and the change does not come from a language model update.
                if (!this.MessageIndicationController.DuringUpdateLanguageModel && (Options.Singleton.ShowSymbolComment || Options.Singleton.ShowOperandComment))
                    _bUpdateSymbols = true;

                bool bNewEmbeddedObject = false;
                foreach (var change in e.Changes)
                {
                    if (change.Action == PSChangeAction.New_NewVersion)
                    {
                        var types = change.AffectedNode.EmbeddedObjectTypes;
                        if (types != null)
                        {
                            // Types are scanned from last to first and the loop stops at the first
                            // match; the check at 256 then also stops the scan over changes.
                            for (int j = (types).Length - 1; j >= 0; j--)
                            {
                                if (typeof(INWLImplementationObject).IsAssignableFrom((types)[j]))
                                {
                                    bNewEmbeddedObject = true;
                                    break;
                                }
                            }
                            if (bNewEmbeddedObject) break;
                        }
                    }
                }

                bool bNewState = false;
                foreach (var change in e.Changes)
                {
                    if (change.Action == PSChangeAction.New
                        || change.Action == PSChangeAction.New_NewVersion || change.Action == PSChangeAction.StateChanged)
                    {
                        bNewState = true;
                        break;
                    }
                }

                if (bNewState)
                {
                    InvalidateToolBoxItems();
                }

                if (bNewEmbeddedObject)
                {
                    // Search and remove all box states (expanded or collapsed) no longer used
                    Guid[] guidsOfObjectsWithPinGroups = PinGroupStateOption.CollectAllObjectsWithPinGroups();
                    // Each stored pin group state is checked against the object manager for this
                    // project and dropped when its object is gone.
                    foreach (var g in guidsOfObjectsWithPinGroups)
                    {
                        if (!APEnvironment.ObjectMgr.ExistsObject(Editor.ProjectHandle, g))
                            PinGroupStateOption.RemoveObject(g);
                    }

                    // Search and remove all editor view options no longer used
                    guidsOfObjectsWithPinGroups = OptionsEditorView.CollectAllEditorViews();
                    // The same variable is reused for the editor view guids, which includes the
                    // zoom entries written by OnZoomFactorChanged.
                    foreach (var g in guidsOfObjectsWithPinGroups)
                    {
                        if (!APEnvironment.ObjectMgr.ExistsObject(Editor.ProjectHandle, g))
                            OptionsEditorView.RemoveObject(g);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the NWL according to the changed text.
        /// </summary>
        void OnTextChanged(object sender, GfxCellTextChangedEventArgs e)
        {
            // _bInTextChange is a re-entry guard: a text change raised while this handler runs
            // returns at once, and both exits below clear the flag.
            if (_bInTextChange)
                return;
            _bInTextChange = true;
            long nPosition;
            int nLength;
            // The selection start is saved before focus moves to the sender cell, so the caret
            // position can be restored with Select after the change.
            GetSelection(out nPosition, out nLength);
            _gfxEdControl.FocusedCell = sender as GfxCell;
            // The later Select runs only if this flag is still true after ChangeText, so code
            // reached from ChangeText can suppress the restore by clearing it.
            _bSetSelectionOnText = true;
            LList<string> lstIDs = new LList<string>();
            // The returned array is discarded; only the selection ids added to lstIDs are used.
            GetSelectionAsArgument(lstIDs, false);
            // For a snippet cell inside a box whose item resolves to an IBoxTreeBox, the arguments
            // become box type, the selection ids, then the text. For box type T, ids a and b and
            // text x, the result is T, a, b, x. Otherwise the text goes first.
            if (sender is NWLSTSnippetCell && (sender as NWLSTSnippetCell).Parent is NWLBoxCell)
            {
                var boxCell = (sender as GfxCell).Parent as NWLBoxCell;
                if (boxCell != null)
                {
                    var ibt = Common.FindItem(GetImplementationObject(false), boxCell.ItemId) as IBoxTreeBox;
                    if (ibt != null)
                    {
                        lstIDs.Insert(0, ibt.BoxType);
                        lstIDs.Add((sender as GfxCell).Text);
                    }
                    else
                        lstIDs.Insert(0, (sender as GfxCell).Text);
                }
                else
                    lstIDs.Insert(0, (sender as GfxCell).Text);
            }
            else
            {
                // A non-instance text cell whose text equals EXECUTEBOX_TYPE, ignoring case,
                // inserts an execute box instead of changing text; the selection is not restored
                // on this path.
                if (sender is NWLTextCell && !(sender as NWLTextCell).IsInstanceTextCell && (sender as NWLTextCell).Text.Equals(Common.EXECUTEBOX_TYPE, StringComparison.InvariantCultureIgnoreCase))
                {
                    _adapter.InsertExecuteBox();
                    this.MessageIndicationController.SetUpdateLanguageModelRequired();
                    _bInTextChange = false;
                    return;
                }
                // In every other case the new text is the first argument, followed by the
                // selection ids.
                lstIDs.Insert(0, (sender as GfxCell).Text);
            }

            ChangeText(lstIDs.ToArray(), false);
            if (_bSetSelectionOnText)
                Select(nPosition, -1);

            this.MessageIndicationController.SetUpdateLanguageModelRequired();
            _bInTextChange = false;
        }

        private void OnCellDoubleClick(object sender, EventArgs e)
        {
            // Runs go-to-definition in batch mode with no arguments. Nothing happens if the
            // command manager is not an ICommandManager2 or the command is not found.
            ICommandManager2 commandManager = APEnvironment.Engine.CommandManager as ICommandManager2;
            if (commandManager != null)
            {
                ICommand command = commandManager.GetCommand(Common.GUID_COMMAND_GOTODEFINITION);
                if (command != null)
                {
                    string[] Args = new string[0];
                    command.ExecuteBatch(Args);
                }
            }
        }

        /// <summary>
        /// Stores the new state of a toggled pin group and refreshes the current network.
        /// </summary>
        private void OnBoxPinGroupStateToggled(object sender, BoxPinGroupEventArgs e)
        {
            // The expanded flag is stored per object guid, box id and group name before the
            // network is rebuilt, so the rebuild can see the new state.
            PinGroupStateOption.SetExpanded(ObjectGuid, e.BoxId, e.Name, e.State == GroupState.Expanded);

            var implObj = GetImplementationObject(false);
            if (implObj != null)
            {
                // With no current selection yet, one is built from the current selection arguments
                // so that its network index is available.
                if (_curSel == null)
                {
                    string[] lstIDs = GetSelectionAsArgument(new LList<string>(), false);
                    _curSel = new NWLCurrentSelection(lstIDs, 0, implObj, false);
                }
                int nNwIndex = _curSel.IndexCurrentNetwork;
                // Only the current network is rebuilt; a Graphics object from the control is
                // created and disposed for this single call.
                using (Graphics g = _gfxEdControl.CreateGraphics())
                {
                    UpdateEditorContent(implObj, null, _gfxEdControl, nNwIndex, NetworkOperation.Normal, _xWindowWidth, 32768, g, false, false);
                }
            }

            // Runs even when no implementation object exists, so stale pin group entries are still
            // pruned.
            RefreshPinGroups(ObjectGuid);
        }

        private void RefreshPinGroups(Guid objGuid)
        {
            // Stored pin group states for boxes of objGuid that are not keys of _pinGroupsOfObject
            // are removed.
            var boxIds = PinGroupStateOption.GetAllBoxesWithPinGroups(objGuid);
            foreach (var boxid in boxIds)
            {
                if (!_pinGroupsOfObject.ContainsKey(boxid))
                    PinGroupStateOption.RemoveAllPinGroupsOfBox(objGuid, boxid);
            }
        }

        /// <summary>
        /// Cells whose long tag decodes to the IL statement's id or to its operand's id are
        /// selected or deselected; cells with non-long tags are skipped.
        /// </summary>
        private void SelectCellsOfILLine(NWLNetworkCell nwcell, IILStatement ilLine, bool bNewState)
        {
            foreach (var cell in nwcell.Cells)
            {
                if (cell.Tag is long)
                {
                    long itemId = NWLElementPosition.GetItemId((long)cell.Tag);
                    if (itemId == ilLine.Id || ilLine.Operand != null && itemId == ilLine.Operand.Id)
                        _gfxEdControl.SelectCell(cell, bNewState);
                }
            }
        }

        private void SelectContactsOfBoxTree(IBoxTree ibt, GfxCell cellParent)
        {
            // Matches cells whose tag equals the node id combined with a fixed constant, setting
            // Selected to true only and never clearing it.
            long tag = NWLElementPosition.Combine(ibt.Id, 105553116266496L);
            foreach (var cell in cellParent.Cells)
            {
                if ((cell.Tag is long) && ((long)cell.Tag == tag))
                    cell.Selected = true;
            }

            // Recursion descends into an assignment's RValue and into every input of a box; any
            // other node kind ends the descent.
            if (ibt is IBoxTreeAssign)
                SelectContactsOfBoxTree(((IBoxTreeAssign)ibt).RValue, cellParent);
            else if (ibt is IBoxTreeBox)
            {
                IBoxTree[] inputs = ((IBoxTreeBox)ibt).InputItemList;
                for (int i = 0; i < inputs.Length; i++)
                    SelectContactsOfBoxTree(inputs[i], cellParent);
            }
        }

        /// <summary>
        /// Returns null for complex address info or when there is no online expression. Otherwise
        /// it starts with the expression and type, then adds lines for forced, prepared, constant
        /// and enum raw values. Any exception is swallowed, and the text built up to that point is
        /// returned.
        /// </summary>
        private string BuildOnlineTooltip(IVarRef varRef, IOnlineVarRef onlineVarRef)
        {
            string strTip = null;
            if (!(varRef.AddressInfo is IComplexAddressInfo))
            {
                try
                {
                    if (onlineVarRef != null && onlineVarRef.Expression != null)
                    {
                        bool bPointer = false;
                        strTip = onlineVarRef.Expression.ToString() + ": " + onlineVarRef.Expression.Type.ToString();
                        if (onlineVarRef.Forced)
                        {
                            strTip += "\r\n" + Strings.Forced;
                        }
                        // The two unforce markers are tested before the general null check, so
                        // they show as named markers instead of a formatted value.
                        if (onlineVarRef.PreparedValue == PreparedValues.Unforce)
                        {
                            strTip += "\r\n" + Strings.Prepared + ": " + "<" + Strings.Unforce + ">";
                        }
                        else if (onlineVarRef.PreparedValue == PreparedValues.UnforceAndRestore)
                        {
                            strTip += "\r\n" + Strings.Prepared + ": " + "<" + Strings.UnforceAndRestore + ">";
                        }
                        else if (onlineVarRef.PreparedValue != null)
                        {
                            // Any other prepared value is formatted with the converter for this
                            // online application.
                            strTip += "\r\n" + Strings.Prepared + ": " + Common.GetTextDisplay(onlineVarRef.PreparedValue, onlineVarRef.Expression.Type, null, ConverterTable.Singleton.GetConverter(onlineVarRef, _onlineState.OnlineApplication), ref bPointer);
                        }

                        if (varRef != null)
                        {
                            if (varRef.GetFlag(VarRefFlag.Const))
                            {
                                strTip += "\r\n" + Strings.Constant;
                            }
                            else
                            {
                                // The enum line is added only when the online state is OK and the
                                // watch expression is an enum type with a base type.
                                if (onlineVarRef.State == VarRefState.OK
                                    && varRef != null
                                    && varRef.WatchExpression != null
                                    && varRef.WatchExpression.Type != null
                                    && varRef.WatchExpression.Type.Class == TypeClass.Enum
                                    && varRef.WatchExpression.Type.BaseType != null)
                                {
                                    long lngValue = 0;
                                    ulong ulngValue = 0;
                                    if (onlineVarRef.Value is string &&
                                        APEnvironment.LanguageModelMgr.CanConvertRaw(onlineVarRef.RawValue,
                                            varRef.WatchExpression.Type.BaseType, varRef.ApplicationGuid))
                                    {
                                        object baseTypeValue = APEnvironment.LanguageModelMgr.ConvertRaw(
                                            onlineVarRef.RawValue, varRef.WatchExpression.Type.BaseType,
                                            varRef.ApplicationGuid);
                                        // The converted base value is accepted if its text has a
                                        // minus sign and parses as long, or if it parses as ulong:
                                        // for example -1 passes the long test and 255 passes the
                                        // ulong test.
                                        if (baseTypeValue != null
                                            && ((baseTypeValue.ToString().Contains("-")
                                                 && long.TryParse(baseTypeValue.ToString(), out lngValue))
                                                || ulong.TryParse(baseTypeValue.ToString(), out ulngValue)))
                                        {
                                            if (strTip.Length > 0)
                                                strTip += Environment.NewLine;

                                            strTip += string.Format(Strings.EnumValueRepresentsRawValue,
                                                onlineVarRef.Value, baseTypeValue);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return strTip;
        }


        /// <summary>
        /// This method is called to get the comment of the parameter name and the initialization value of the parameter from the instance declaration.
        /// </summary>
        private string BuildToolTipForParameter(NWLUnselectableTextCell textCell)
        {
            // Null or empty parameter text gives an empty tooltip.
            if (textCell == null || string.IsNullOrEmpty(textCell.Text))
            {
                return string.Empty;
            }

            string strTip = string.Empty;

            var net = textCell.TopLevelParent as NWLNetworkCell;
            // The box id comes from the parent box cell's tag, only when a network cell is found,
            // or from the parent pin group's IdBox; -1 means no box and yields an empty tooltip.
            long boxId = -1;
            if (textCell.Parent is NWLBoxCell)
            {
                var boxCell = textCell.Parent as NWLBoxCell;
                if (boxCell.Tag is long && net != null)
                {
                    boxId = NWLElementPosition.GetItemId((long)boxCell.Tag);
                }
            }
            else if (textCell.Parent is NWLPinGroupCell)
            {
                boxId = (textCell.Parent as NWLPinGroupCell).PinGroup.IdBox;
            }

            if (boxId != -1)
            {
                var implObj = GetImplementationObject(false);
                // Without an implementation object, the current tooltip is removed and an empty
                // string is returned.
                if (implObj == null)
                {
                    RemoveToolTip();
                    return strTip;
                }

                // Network cells are numbered from 1 while GetNetwork takes an index from 0, so a
                // network cell numbered 3 reads network 2.
                var nw = implObj.GetNetwork(net.Number - 1);
                var box = nw.GetItemById(boxId);
                if (box is IBoxTreeBox box_)
                {
                    ISignature2 sig = null;
                    sig = Common.FindSignatureByBoxName(ProjectHandle, ObjectGuid, box_.BoxType, out Operator op, out Operator type, out Instance instance, false, false);
                    // When no signature is found, the box type is not an operator and the object
                    // is excluded from build, the lookup is retried with the last flag set to
                    // true.
                    if (sig == null && Common.GetOperator(box_.BoxType) == Operator.None && IsExcludedFromBuild)
                        sig = Common.FindSignatureByBoxName(ProjectHandle, ObjectGuid, box_.BoxType, out op, out type, out instance, false, true);
                    string strInitValue = string.Empty;
                    string strComment = string.Empty;
                    if (sig != null)
                    {
                        IVariable variable = null;
                        // The parameter is matched to the signature variables by OrgName, ignoring
                        // case, and the first match wins.
                        foreach (IVariable2 sigVar in APEnvironment.LanguageModelMgr.GetAllVariables(sig))
                        {
                            if (string.Equals(textCell.Text, sigVar.OrgName, StringComparison.OrdinalIgnoreCase))
                            {
                                variable = sigVar;
                                break;
                            }
                        }

                        if (variable != null)
                        {
                            var context = GetPrecompileContext();
                            // The comment comes from the item info of the precompile context; with
                            // no item info, nothing is added.
                            ItemInfo itemInfo = GetItemInfo(context, sig, variable);
                            if (itemInfo != null)
                                strComment = itemInfo.Info;
                            strTip += strComment;
                        }

                        // For function block calls, a non-empty instance initial value is appended
                        // on a new line after the comment.
                        if (op == Operator.CallFunctionBlock)
                        {
                            strInitValue = Common.GetInstanceInitialization(ObjectGuid, box_.Instance.OperandExpr, textCell.Text);
                            if (!String.IsNullOrEmpty(strInitValue))
                                strTip += "\r\n" + Strings.InitialValueInstance + " : " + strInitValue;
                        }

                    }
                }
            }
            return strTip;
        }


        #endregion

    }
}
