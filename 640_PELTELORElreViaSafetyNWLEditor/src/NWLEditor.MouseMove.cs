/*
 * Handles pointer hover, drag start and several editor events for a control that shows networks of
 * NWL items as graphic cells. Mouse moves over the graphics control choose a tooltip for the
 * hovered cell, using its kind, its online monitoring value, message indications or operand
 * details. The same handler starts a drag when the left button moves a selected draggable cell
 * outside _dragLimitRect, and mouse up clears that rectangle again. DragAndDrop packs the
 * selection into a DataObject under a named format and runs DoDragDrop inside one compound undo
 * action, deleting the source selection after a Move. Focus loss, compiler version changes,
 * resizes and selection changes end pending text edits, invalidate cached state or lay out the
 * networks again.
 */
#region Using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Linq;
using System.Security.Cryptography;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.Utilities;
using Attribute = System.Attribute;
using Thread = System.Threading.Thread;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Safety;

#endregion
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public partial class NWLEditor : UserControl, IHasToolBoxItems2, IHasBookmarks, IPrintableEx, INotifyOnVisibilityChanged, IHasAssociatedOnlineHelpTopic, IEditorBasedFindReplace, ISupportsMultiSelection, ISafetyNWLEditor2, ISafetyNWLEditor, IHasOnlineMode3
    {
        /// <summary>
        /// Compared with the selection's TypeOfFocusedElement in DragAndDrop; a focused box is
        /// dragged as "DragNWLBox", and an operand under an assignment as "DragNWLOutput", only
        /// when the two match.
        /// </summary>
        private const long DragElementTypeCode = 105553116266496L;

        #region Methods

        /// <summary>
        /// Rebuilds the display of one network from the given implementation object while keeping
        /// the text selection. The selection is read before the rebuild and set again afterwards,
        /// because the rebuild replaces the cells that held it. The Graphics object comes from the
        /// graphics control and is disposed by the using block.
        /// </summary>
        internal void UpdateNetwork(INWLImplementationObject implObjDisplay, int nNetwork)
        {
            long position;
            int length;
            GetSelection(out position, out length);
            using (Graphics g = _gfxEdControl.CreateGraphics())
            {
                UpdateEditorContent(implObjDisplay, null, _gfxEdControl, nNetwork, 
                    NetworkOperation.None, _xWindowWidth, 32768, g, false, false);
            }
            // Puts back the position and length captured before UpdateEditorContent ran.
            Select(position, length);  // #51629
        }

        #endregion

        #region IHasOnlineMode2 implementation

        /// <summary>
        /// Both help lookups hand the request to the adapter and return its result unchanged.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            var strReturn = _adapter.GetOnlineHelpKeyword();
            return strReturn;
        }

        public string GetOnlineHelpUrl()
        {
            var strReturn = _adapter.GetOnlineHelpUrl();
            return strReturn;
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Finishes or leaves open the edit of the focused text cell and removes any tooltip. A
        /// cell with prepared auto text ends with EndEdit(true), except while the language model is
        /// updating. An ST snippet cell in edit mode is left editing unless _bDuringResize is set.
        /// During a resize it falls through to EndEdit(false), like every other text cell. If the
        /// focused cell is not an NWLTextCell, only the tooltip is removed.
        /// </summary>
        public void GeneralActionsBeforeCommand()
        {
            if (_gfxEdControl != null)
            {
                var text = _gfxEdControl.FocusedCell as NWLTextCell;
                RemoveToolTip();
                if (text != null)
                {
                    if (text.AutoTextPrepared)
                    {
                        if (!MessageIndicationController.DuringUpdateLanguageModel)
                            // after update language model, the auto text cell will create an undo action. This would cause a wrong undo action!
                            text.EndEdit(true);
                    }
                    else if (text is NWLSTSnippetCell && text.IsInEditMode && !_bDuringResize)  // check for PTS - resize prohibited 
                    {
                    }
                    else
                    {
                        text.EndEdit(false);
                    }
                }
            }
        }

        /// <summary>
        /// Moves focus to the graphics control and clears its ActiveControl, so no child control
        /// keeps the keyboard focus after a click.
        /// </summary>
        void OnGfxEdControlClick(object sender, EventArgs e)
        {
            _gfxEdControl.Focus();
            _gfxEdControl.ActiveControl = null;
        }

        /// <summary>
        /// Marks the generated FBD and IL of each network that implements INetworkWithIL as
        /// invalid. Networks without IL are untouched. The editor content is invalidated even when
        /// no implementation object exists.
        /// </summary>
        void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
        {
            var implementationObject = GetImplementationObject(false);
            if (implementationObject != null)
            {
                foreach (INetwork network in implementationObject.NetworkList)
                {
                    if (network is INetworkWithIL networkWithIL)
                    {
                        networkWithIL.FBDValid = false;
                        networkWithIL.ILValid = false;
                    }
                }
            }

            InvalidateEditorContent(true);
        }

        /// <summary>
        /// Runs on every pointer move. The canvas point is used only for CanBeginDrag.
        /// _dragLimitRect is tested in control coordinates (e.X, e.Y). OnControlMouseUp empties the
        /// rectangle, so no further drag starts until it is set again.
        /// </summary>
        private void OnControlMouseMove(object sender, MouseEventArgs e)
        {
            var pt = _gfxEdControl.PointToCanvas(new Point(e.X, e.Y));
            GfxCell cell = _gfxEdControl.HoveredCell;

            if (e.Button == MouseButtons.Left)
            {
                if (cell != null && cell.Selected && cell is INWLDragCell cellDrag 
                    && cellDrag.CanBeginDrag(pt) && _dragLimitRect != Rectangle.Empty && !_dragLimitRect.Contains(e.X, e.Y))
                    DragAndDrop(cell);
            }

            // don't display tooltips if hovering over the network cell, they will cover the details
            if (cell is NWLNetworkCell)
                cell = null;

            // The tooltip is rebuilt only when the hovered cell changes. If the pointer stays on
            // the same cell, the existing tooltip only moves with the pointer. The old cell is
            // invalidated so it repaints without its hover look. The new cell is invalidated and
            // updated so it repaints at once.
            if (cell != _cellLastHover)
            {
                if (_cellLastHover != null)
                {
                    RemoveToolTip();
                    _cellLastHover.Invalidate();
                    _cellLastHover = null;
                }
                if (cell != null)
                {
                    _cellLastHover = cell;
                    cell.Invalidate();
                    cell.Update();
                    RemoveToolTip();
                }
                // From here _cellLastHover equals cell, because it was just set to it or cleared.
                // The first matching branch decides the tooltip. For example, a connector cell
                // that is both a start point and a possible end point shows only the start-point
                // hint.
                if (_cellLastHover != null)
                {
                    // The tooltip for an unselectable text cell whose Tag holds a string. When
                    // BuildToolTipForParameter returns nothing, it falls back to "Text :
                    // annotation", for example "IN1 : speed limit". If the cell text is empty as
                    // well, an empty tooltip is shown.
                    if (_cellLastHover is NWLUnselectableTextCell && _cellLastHover.Tag is string annotation)
                    {
                        var strToolTip = BuildToolTipForParameter(_cellLastHover as NWLUnselectableTextCell);
                        if (string.IsNullOrEmpty(strToolTip) && !string.IsNullOrEmpty(_cellLastHover.Text))
                            strToolTip = _cellLastHover.Text + " : " + annotation;
                        ShowToolTip(strToolTip, e.X, e.Y + 22);
                    }
                    else if (_cellLastHover is NWLInformationCell)
                    {
                        ShowToolTip(_cellLastHover.Text, e.X, e.Y + 22);
                    }
                    else if (_cellLastHover is AbstractNWLConnectorCell && (_cellLastHover as AbstractNWLConnectorCell).StartPoint)
                    {
                        ShowToolTip(Safety.Strings.HintStartPointDefined, e.X, e.Y + 22);
                    }
                    else if (_cellLastHover is AbstractNWLConnectorCell && (_cellLastHover as AbstractNWLConnectorCell).PossibleEndPoint)
                    {
                        ShowToolTip(Safety.Strings.HintSelectEndBranchPosition, e.X, e.Y + 22);
                    }
                    else if (_cellLastHover is NWLDropTargetConnectorCell)
                    {
                        ShowToolTip(Safety.Strings.HintHelpCell, e.X, e.Y + 22);
                    }
                    else if (_cellLastHover is NWLBoxConnectorCell && OnlineState.InstancePath == null )
                    {
                        // The wiring hint appears only while no instance path is set. Unlike the
                        // other tooltips, it is placed at the pointer without the 22-pixel
                        // downward offset.
                        ShowToolTip(Safety.Strings.HintDnDWiring, e.X, e.Y);
                    }
                    else if (_cellLastHover is IHasOnlineValue)
                    {
                        // A shortened monitoring cell shows its full formatted value. A cell that
                        // only shows "reached" gets no new tooltip. Any other online value gets
                        // the tooltip built by BuildOnlineTooltip.
                        if (_cellLastHover is NWLMonitoringTextCell && (_cellLastHover as NWLMonitoringTextCell).Shortened)
                        {
                            if ((_cellLastHover as IHasOnlineValue).Online is NWLVarRefOnlineValue onlineValue)
                            {
                                var online = onlineValue.OnlineVarRef;
                                if (online?.Expression != null)
                                {
                                    // GetTextDisplay takes isHex by reference, but its result is
                                    // not used for the tooltip.
                                    bool isHex = false;
                                    string strVal = Common.GetTextDisplay(online.Value, online.Expression.Type,
                                        (_cellLastHover as IHasOnlineValue).Online,
                                        ConverterTable.Singleton.GetConverter(online, _onlineState.OnlineApplication), ref isHex);
                                    ShowToolTip(strVal, e.X, e.Y + 22);
                                }
                            }
                        }
                        else if (_cellLastHover is NWLMonitoringTextCell && (_cellLastHover as NWLMonitoringTextCell).ReachedOnly)
                        {
                        }
                        else if ((_cellLastHover as IHasOnlineValue).Online is NWLVarRefOnlineValue onlineValue)
                        {
                            ShowToolTip(BuildOnlineTooltip(onlineValue.VarRef, onlineValue.OnlineVarRef), e.X, e.Y + 22);
                        }
                    }
                    else if (_cellLastHover is IHasRelatedMonitoringCell && (_cellLastHover as IHasRelatedMonitoringCell).MonitoringCell != null)
                    {
                        // A cell with a related monitoring cell shows that cell's online value.
                        // This happens only when the value is an NWLVarRefOnlineValue.
                        if ((_cellLastHover as IHasRelatedMonitoringCell).MonitoringCell != null)
                        {
                            if (((IHasOnlineValue)(_cellLastHover as IHasRelatedMonitoringCell).MonitoringCell).Online != null)
                            {
                                if (((IHasOnlineValue)(_cellLastHover as IHasRelatedMonitoringCell).MonitoringCell).Online is NWLVarRefOnlineValue onlineValue)
                                    ShowToolTip(BuildOnlineTooltip(onlineValue.VarRef, onlineValue.OnlineVarRef), e.X, e.Y + 22);
                            }
                        }
                    }
                    else
                    if (_cellLastHover.Tag is long && _cellLastHover.TopLevelParent is NWLNetworkCell)
                    {
                        // look for corresponding INWLItem
                        var implementationObject = GetImplementationObject(false);
                        // This branch handles cells whose long Tag encodes an NWL item position
                        // inside a network cell. Without an implementation object, no lookup is
                        // possible and the tooltip is removed.
                        if (implementationObject == null)
                            RemoveToolTip();
                        else
                        {
                            var networkCell = cell.TopLevelParent as NWLNetworkCell;
                            // Network cell numbers start at 1 and the network list starts at 0, so
                            // network cell 3 reads network index 2. The item id is taken from the
                            // long Tag by NWLElementPosition.GetItemId.
                            var network = implementationObject.GetNetwork(networkCell.Number - 1);
                            var inwlItem = network.GetItemById(NWLElementPosition.GetItemId((long) cell.Tag));

                            // operand or treeoperand?
                            IOperand operand = inwlItem as IOperand;
                            if (operand == null && inwlItem is IBoxTreeOperand)
                                operand = (inwlItem as IBoxTreeOperand).Operand;
                            var operand5 = operand as IOperand5;

                            var address = string.Empty;

                            // add messages
                            if(inwlItem != null)
                            {
                                // Message indications are searched in three steps, and the first
                                // non-empty result wins. The first step matches code indications
                                // with this network number and exact tag. The second matches any
                                // indication with the tag, in any network. The third, for ST
                                // snippets only, matches position indications within the positions
                                // the snippet covers.
                                var messageIndications = MessageIndicationController.GetMessageIndications(
                                    mi => mi.Via == MessageIndication.ViaCode && mi.NetworkNumber == networkCell.Number
                                                                           && mi.ItemId == (long)cell.Tag);

                                // if no indication is found, try to find one by the item id of the hovered cell
                                if (!messageIndications.Any())
                                    messageIndications = MessageIndicationController.GetMessageIndications(
                                    mi => mi.ItemId == (long)_cellLastHover.Tag);

                                // search for a sniplet - it is possible that a sniplet can contain multiple errors and that more than one is displayed
                                if (!messageIndications.Any() && cell is NWLSTSnippetCell)
                                {
                                    var associatedPositions = NWLSTSnippetCell.CellAffectedPositions(cell as NWLSTSnippetCell);
                                    if (associatedPositions != null)
                                    {
                                        messageIndications = MessageIndicationController.GetMessageIndications(
                                            mi => mi.Via == MessageIndication.ViaPosition
                                                      && mi.NetworkNumber == networkCell.Number
                                                      && associatedPositions.Contains(mi.Position));
                                    }
                                }

                                // Each indication becomes one line of the tooltip. The return
                                // skips the operand details below, so errors hide the operand
                                // tooltip.
                                if (messageIndications.Any())
                                {
                                    var toolTipText = new StringBuilder();
                                    foreach (var indication in messageIndications)
                                        toolTipText.AppendLine(indication.Text);
                                    ShowToolTip(toolTipText.ToString(), e.X, e.Y + 22);
                                    return;
                                }
                            }

                            // Jump and return operands get no details. The text is built as "expr
                            // AT address: type (*symbol comment*)" followed by the comment on a
                            // new line in quotes. For example, expression " x ", address "%IX0.0"
                            // and declared type BOOL give "x AT %IX0.0: BOOL".
                            if (operand != null && !string.IsNullOrEmpty(operand.OperandExpr) && !operand.Flags.Jump && !operand.Flags.Return)
                            {
                                address = operand.OperandExpr.Trim();

                                // retrieve type information from IEC-declaration or similar
                                var strType = string.Empty;
                                // The type comes from the variable declaration found through the
                                // precompile context. When there is no context or no variable is
                                // found, strType stays empty and no type is appended.
                                IPreCompileContext preContext = GetPrecompileContext();
                                if(preContext != null)
                                {
                                    var var = Common.FindVariableByExpressionText(this.ObjectGuid, preContext, address);
                                    if (var != null && var.Type != null)
                                        strType = var.Type.ToString();
                                }
             
                                // parse the operand expression
                                var scanner = APEnvironment.LanguageModelMgr.CreateScanner(operand.OperandExpr.Trim(), false, false, false, false);
                                Debug.Assert(scanner != null);
                                var parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
                                Debug.Assert(parser != null);
                                var expression = parser.ParseExpression();
                                // A parsed expression that IsAllowedExpression rejects clears the
                                // text, so an empty tooltip is shown. If parsing returns null, the
                                // details are still appended.
                                if(expression != null && !IsAllowedExpression(expression))
                                {
                                    address = string.Empty;
                                }
                                else
                                {
                                    // When the operand implements IOperand5, its TheAddress and
                                    // TheSymbolComment are used instead of Address and
                                    // SymbolComment.
                                    if (!string.IsNullOrEmpty(operand5 != null ? operand5.TheAddress : operand.Address))
                                    {
                                        address = address + " AT " + (operand5 != null ? operand5.TheAddress : operand.Address);
                                    }
                                    // The type is appended only when the operand carries a type
                                    // and the declaration lookup found one. The text shown is the
                                    // looked-up strType, not operand.Type.
                                    if (!string.IsNullOrEmpty(operand.Type) && strType != string.Empty)
                                    {
                                        address = address + ": " + strType;
                                    }
                                    if (!string.IsNullOrEmpty(operand5 != null ? operand5.TheSymbolComment : operand.SymbolComment))
                                    {
                                        address = address + " (*" + (operand5 != null ? operand5.TheSymbolComment : operand.SymbolComment) + "*)";
                                    }
                                    if (!string.IsNullOrEmpty(operand.Comment))
                                    {
                                        address = address + "\r\n\"" + operand.Comment + "\"";
                                    }
                                }
                                // With s_bShowCellRects set, the cell rectangle is appended after
                                // a blank line, for example "bounds = {left=10, top=20, right=50,
                                // bottom=30}".
                                if (s_bShowCellRects)
                                {
                                    var strBounds = "bounds = {left=";
                                    strBounds += cell.Left.ToString() + ", top=";
                                    strBounds += cell.Top.ToString() + ", right=";
                                    strBounds += cell.Right.ToString() + ", bottom=";
                                    strBounds += cell.Bottom.ToString() + "}";
                                    address = address + "\r\n\r\n" + strBounds;
                                }

                                ShowToolTip(address, e.X, e.Y + 22);
                            }
                            else if (s_bShowCellRects && !(cell is NWLNetworkCell))
                            {
                                var strBounds = "bounds = {left=";
                                strBounds += cell.Left.ToString() + ", top=";
                                strBounds += cell.Top.ToString() + ", right=";
                                strBounds += cell.Right.ToString() + ", bottom=";
                                strBounds += cell.Bottom.ToString() + "}";
                                // For cells without a usable operand, the debug bounds are shown
                                // alone. Network cells are left out.
                                ShowToolTip(strBounds, e.X, e.Y + 22);
                            }
                            else if(inwlItem is IBoxTreeTerminator)
                            {
                                // A box tree terminator shows the fixed text "TRUE".
                                ShowToolTip("TRUE", e.X, e.Y + 22);
                            }
                            else
                            {
                                RemoveToolTip();
                            }
                        }
                    }
                    else if (_cellLastHover is NWLMonitoringTextCell)
                    {
                        // An IL accumulator cell with a variable reference shows the Accu label
                        // followed by that reference. Other monitoring cells in this branch keep
                        // no tooltip, because it was already removed above.
                        var monitoringCell = _cellLastHover as NWLMonitoringTextCell;
                        if (monitoringCell.ILAccu && monitoringCell.Online != null && monitoringCell.Online.VarRef != null)
                        {
                            string strAccu = Safety.Strings.Accu + ":\r\n";
                            strAccu += monitoringCell.Online.VarRef.ToString();
                            ShowToolTip(strAccu, e.X, e.Y + 22);
                        }
                    }
                }
                else
                    RemoveToolTip();
            }
            else
            {
                // Same cell as before: the open tooltip follows the pointer, 22 pixels below it.
                if (cell != null)
                    NewToolTipPos(e.X, e.Y + 22);
            }
        }
        /// <summary>
        /// Builds drag data from the current selection and runs the drag. s_guidBeginDragObj and
        /// DraggedCell record the source while the drag runs. selCopyDelete holds the source
        /// selection, so it can be deleted after a Move. Formats used: "DragNWLTree" for tree
        /// ranges and box trees, "DragNWLBox" with editor selection data, "DragNWLOutput" for
        /// assigned outputs, and "DragNWLNetworks" when whole networks are selected. A text cell on
        /// an operand sends expression or selection text instead.
        /// </summary>
        private void DragAndDrop(GfxCell cell)
        {
            var implementationObject = GetImplementationObject(false);
            if (implementationObject != null)
            {
                s_guidBeginDragObj = ObjectGuid;
                DraggedCell = cell;
                var selCopyDelete = GetSelectionAsArgument(new LList<string>(), false);
                var cs = new NWLCurrentSelection(selCopyDelete, 0, implementationObject, false);
                var data = default(IDataObject);
                bool bCellIsText = cell is NWLTextCell;

                if (cs.CurrentNetwork != null)      // if we are in a network
                {
                    if (cs.WorkObject != null)
                    {
                        // Several selected items are dragged as one tree range. This does not
                        // apply while a text cell is hovered, because then only that text is
                        // dragged. A range that spans whole networks produces no data, so nothing
                        // is dragged.
                        if (cs.SelectedItems.Length > 1 && !bCellIsText)    // often operand and operator are selectd simultaneously. If edit mode, only drag the text
                        {
                            var rc = new RangeCreator(cs);
                            if (rc.NetworkRange != null)
                            {
                                // ranges spanning more than one network are not dragged
                            }
                            else if (rc.TreeRange != null)
                            {
                                data = new DataObject("DragNWLTree", rc.TreeRange);
                            }
                        }
                        else if (data == null)
                        {
                            if (cs.WorkObject is IBoxTree)
                            {
                                if (cs.WorkObject is IBoxTreeBox && cs.TypeOfFocusedElement == DragElementTypeCode)
                                {
                                    data = new DataObject("DragNWLBox", cs.WorkObject);
                                    // The box drag also carries the editor selection string, so a
                                    // target can read the source project, object and text range.
                                    data.SetData("AP_EditorSelectionData", CreateEditorSelectionDataObjectString());
                                }
                                else
                                {
                                    data = new DataObject("DragNWLTree", cs.WorkObject);
                                }
                            }
                            else if (cs.WorkObject is IOperand)
                            {
                                if (cell is NWLTextCell)        // in edit mode, allow drag and drop of the text only
                                {
                                    // Online, the text is sent as "instancePath.text", for example
                                    // "App.Prg.x", but only when it resolves to a declared
                                    // variable. Otherwise data stays null and no drag starts.
                                    // Offline, the selection string is sent. Both text drags
                                    // return right away, without the compound undo action or the
                                    // delete after a move.
                                    if (OnlineState.OnlineApplication != Guid.Empty)
                                    {
                                        var preContext = GetPrecompileContext();
                                        if (preContext != null)
                                        {
                                            var var = Common.FindVariableByExpressionText(ObjectGuid, preContext, cell.Text);
                                            if (var != null)
                                            {
                                                var strContent = string.Format("{0}.{1}", OnlineState.InstancePath, cell.Text);
                                                data = new DataObject("AP_EditorExpressionData", strContent);
                                                _gfxEdControl.DoDragDrop(data, DragDropEffects.All);
                                                return;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        data = new DataObject("AP_EditorSelectionData", CreateEditorSelectionDataObjectString());
                                        _gfxEdControl.DoDragDrop(data, DragDropEffects.All);
                                        return;
                                    }
                                }
                                else if (cs.Parent is IBoxTreeAssign 
                                           && cs.TypeOfFocusedElement == DragElementTypeCode)
                                    data = new DataObject("DragNWLOutput", cs.WorkObject);
                            }
                        }
                    }
                    else
                    {
                        // create an implementation object containing all selected networks
                        var networkObject = (INWLImplementationObject)_adapter.CreateNWLImplementationObject();
                        // When no single work object is focused, the selected networks are copied
                        // into a new implementation object. They are copied in the editor's
                        // network order, not the order of the selection.
                        foreach (INetwork network in implementationObject.NetworkList)
                            for (int i = cs.SelectedItems.Length - 1; i >= 0; i--)
                                if (network.Id == cs.SelectedItems[i].Id)
                                    _adapter.AppendNetworkWithoutUpdate(networkObject, network);
                        data = new DataObject("DragNWLNetworks", networkObject.NetworkList);
                    }
                }
                if (data != null)
                {
                    try
                    {
                        // Grouping the drop and the source delete into one compound action makes a
                        // Move undo as one step. DoDragDrop blocks until the drop ends.
                        _undoMgr.BeginCompoundAction(string.Empty);

                        var effects = _gfxEdControl.DoDragDrop(data, DragDropEffects.All);
                        // On a Move, the selection after the drop is saved first. Then the source
                        // selection is restored and deleted, and the inserted selection is
                        // restored. Dragged box connectors are not deleted, so FBD wiring drags
                        // copy them.
                        if (effects == DragDropEffects.Move && !(DraggedCell is NWLBoxConnectorCell))          // don't delete copied connectors in FBD
                        {
                            var selCopyInsert = GetSelectionAsArgument(new LList<string>(), false);
                            RestoreSelection(selCopyDelete);
                            ExecuteStandardCommand(Common.GUID_EDITDELETE);
                            RestoreSelection(selCopyInsert);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // The finally block runs whether the drag ends normally or with an
                        // exception. It closes the undo group, ends the control update, and clears
                        // the drag source and _bKeepInputOperand.
                        _undoMgr.EndCompoundAction();
                        _gfxEdControl.EndUpdate();
                        DraggedCell = null;
                        _bKeepInputOperand = false;
                    }
                }
            }
        }
        /// <summary>
        /// Joins six semicolon-separated fields: project handle, object GUID, selection position,
        /// selection length, online application and instance path. A null instance path is written
        /// as "(null)", for example "1;&lt;guid&gt;;120;5;&lt;guid&gt;;(null)".
        /// </summary>
        string CreateEditorSelectionDataObjectString()
        {
            long position;
            int length;
            GetSelection(out position, out length);
            
            var str = string.Format("{0};{1};{2};{3};{4};{5}", 
                ProjectHandle, ObjectGuid, position, length, _onlineState.OnlineApplication,
                _onlineState.InstancePath ?? "(null)");
            return str;
        }
        /// <summary>
        /// The pending edit is ended through BeginInvoke. The call is queued on the control's
        /// thread and runs after the current focus event has been handled.
        /// </summary>
        void OnLeaveFocus(object sender, EventArgs e)
        {
            MethodInvoker del = GeneralActionsBeforeCommand;
            BeginInvoke(del);
        }
        /// <summary>
        /// Dropping both cached selection objects makes the next access compute the selection
        /// again.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            _curSel = null;
            _cachedSelection = null;
        }
        /// <summary>
        /// Releasing the button empties the drag rectangle, so later moves cannot start a drag.
        /// </summary>
        private void OnControlMouseUp(object sender, MouseEventArgs e)
        {
            _dragLimitRect = Rectangle.Empty;
        }

        /// <summary>
        /// Runs only once the handle exists, the control is visible and the view is open. Networks
        /// are laid out again only for LD, or for FBD when network line breaks are enabled, because
        /// their layout depends on window width. _bViewportChanged and the online state of ST
        /// snippets are refreshed on every qualifying resize.
        /// </summary>
        void OnSizeChanged(object sender, EventArgs e)
        {
            if (!IsHandleCreated || !_bVisible || !_bViewOpened)
                return;

            var implementationObject = GetImplementationObject(false);
            if (implementationObject != null &&
                (implementationObject.DefaultViewMode == "Ld" ||
                 implementationObject.DefaultViewMode == "Fbd" && Options.Singleton.NetworkLinebreaksFBD))
            {
                // The usable width is the control's right edge minus a vertical scrollbar, with a
                // minimum of 500. For example, Right 420 minus a 17-pixel scrollbar gives 403,
                // which is raised to 500.
                int xWindowWidthNew = _gfxEdControl.Right - SystemInformation.VerticalScrollBarWidth;
                if (xWindowWidthNew < 500)
                    xWindowWidthNew = 500;

                if (_xWindowWidth != xWindowWidthNew)
                {
                    string[] selBefore = GetSelectionAsArgument(new LList<string>(), false);
                    // _bDuringResize makes GeneralActionsBeforeCommand end an open ST snippet edit
                    // too, before the content is rebuilt. The selection saved before the rebuild
                    // is restored after it. A deferred selection, if any, is then applied and
                    // reset, and the visible network range is reset to -1.
                    _bDuringResize = true;
                    GeneralActionsBeforeCommand();
                    UpdateEditorContent(-1, -1, NetworkOperation.InsertAsText);
                    RestoreSelection(selBefore);
                    _bUpdate = false;
                    if (_nPositionDeferred != -1)
                        Select(_nPositionDeferred, _nLengthDeferred);
                    _nPositionDeferred = -1;
                    _nLengthDeferred = -1;
                    _nVisibleNetworkFirst = -1;
                    _nVisibleNetworkLast = -1;
                }
                _bDuringResize = false;
            }
            _bViewportChanged = true;
            _adapter.ApplyOnlineStateForSTSnippets(_onlineState, _bVisible);
        }
        #endregion

        /// <summary>
        /// Walks up the parent chain from the editor's object until it reaches an object whose type
        /// implements IApplicationObject. It returns that application's precompile context. If the
        /// chain ends at Guid.Empty without finding an application, Guid.Empty is passed to
        /// GetPrecompileContext.
        /// </summary>
        private IPreCompileContext GetPrecompileContext()
        {
            Guid guidApp = Guid.Empty;
            Guid guidWork = Editor.ObjectGuid;
            while (guidWork != Guid.Empty)
            {
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(Editor.ProjectHandle, guidWork);
                Debug.Assert(stub != null);
                if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
                {
                    guidApp = guidWork;
                    break;
                }
                guidWork = stub.ParentObjectGuid;
            }
            var preContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApp);
            return preContext;
        }
    }
}
