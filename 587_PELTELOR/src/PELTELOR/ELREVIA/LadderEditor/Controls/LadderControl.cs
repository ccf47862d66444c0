/*
 * Draws a ladder layout tree in a custom-painted, scrollable, zoomable control and turns mouse,
 * keyboard and wheel input into selection changes, hover tooltips, inline text edits, go-to
 * commands and zooming. Painting runs a paint visitor over the layout under the zoom transform,
 * then draws the overlay buttons in plain control coordinates. Selection is a dictionary from
 * layout element to absolute layout position plus a separate primary element; SetSelectedPaths
 * resolves ladder paths to elements through the layout service and feeds them into
 * ModifySelectedItems, which raises SelectedElementsChanged. SetDataModelAndLayout must supply the
 * model and layout before painting or path resolution finds anything, and AdaptOnlineMode creates
 * or disposes inline monitoring as the online state and visibility change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ELREVIA.LadderEditor.Indication;
using PELTELOR.ELREVIA.LadderEditor.Monitoring;
using PELTELOR.ELREVIA.LadderEditor.Paint;
using PELTELOR.ELREVIA.LadderEditor.Util;
using Constants = PELTELOR.ELREVIA.LadderEditor.Util.Constants;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Layout;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes;
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ELREVIA.LadderEditor.Controls
{
    public class LadderControl : LadderControlBase
    {
        // Contains the primary element
        private Tuple<ILayoutElementBase, PointF> _primaryElement;

        /// <summary>
        /// Maps key data to the ladder paths to select next; ProcessCmdKey consults it whenever the
        /// inline editor is not active, using whatever editor id
        /// ReInitializeKeyboardSelectionHandler set last.
        /// </summary>
        private readonly KeyboardSelectionHandler _keyboardSelectionHandler;

        #region Initialization
        internal LadderEditor LadderEditor { get; private set; }
        internal InlineEditor InlineEditor { get; private set; }
        /// <summary>
        /// Network ids collected by the paint visitor during the last paint; starts empty and is
        /// replaced on every OnPaint.
        /// </summary>
        private string[] _visibleNWs = new string[] { };
        /// <summary>
        /// Control-coordinate area of the element whose tooltip is showing. Empty means no tooltip
        /// is tied to an area; OnMouseMove hides the tooltip once the pointer is outside this
        /// rectangle.
        /// </summary>
        private RectangleF _toolTipRectangle = Rectangle.Empty;
        /// <summary>
        /// The style flags make the control paint everything itself in WM_PAINT with double
        /// buffering, so no separate background erase happens. The selection dictionary is created
        /// before any code path that can raise selection events.
        /// </summary>
        public LadderControl(LadderEditor ladderEditor)
        {
            InitializeComponent();

            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);

            _selectedElements = new Dictionary<ILayoutElementBase, PointF>();

            // create inline editor
            InlineEditor = new InlineEditor(this);

            LadderEditor = ladderEditor;

            _keyboardSelectionHandler = new KeyboardSelectionHandler();

            // setup dummy control for notifying when the focus leaves the control
            _focusControl = new Control(this, "__focuscontrol__") { Visible = false };
            // Records the display rectangle around inline edits so RestoreEditArea can scroll back
            // to it.
            _focusState = new InlineEditState();

            _controlExtensionsHandler = new ControlExtensionsHandler();
            _controlExtensionsHandler.ZoomHandler = new ZoomHandler(this);
            // Computes the zoom matrices once here so coordinate conversions such as
            // PointFToControl have valid values before the first paint; the out result is
            // discarded.
            _controlExtensionsHandler.ZoomHandler.UpdateMatrices(out var _);

            // The editor's message indication controller is shared, so hover tooltips read the
            // same indications the editor holds.
            _controlExtensionsHandler.MessageIndicationController = ladderEditor.MessageIndicationController;

        }

        public void ReInitializeKeyboardSelectionHandler()
        {
            // Copies the editor's current id into the keyboard handler; keyboard navigation uses
            // whichever id was set by the most recent call.
            _keyboardSelectionHandler.SetEditorId(LadderEditor._editorId);
        }
        /// <summary>
        /// Stays null while not online or not visible; AdaptOnlineMode is what creates and disposes
        /// it.
        /// </summary>
        internal override InlineMonitoring InlineMonitoring { get; set; } = null;

        internal TextMeasurementService Tms { get; private set; }
        internal void UpdateTextMeasurementService(TextMeasurementService tms)
        {
            Tms = tms;
        }

        /// <summary>
        /// Replacing the model and layout recomputes the scroll range and repaints. The selection
        /// dictionary is not cleared here, so its entries keep referring to elements of the
        /// previous layout until the selection is changed.
        /// </summary>
        public void SetDataModelAndLayout(LadderDataModel dataModel, ILayoutElementBase layout)
        {
            _dataModel = dataModel;
            _layout = layout;
            UpdateAutoScroll();
            Invalidate();
        }

        #endregion

        #region Paint functions

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // set the matrix for the graphics object
            ZoomHandler.UpdateMatrices(out var _);
            // Runs after the matrices are refreshed so the scroll range reflects the current zoom
            // factor.
            UpdateAutoScroll();

            // The previous transform is saved and restored after the visitor finishes, so the zoom
            // and option buttons below are drawn unscaled at fixed control positions.
            var oldMatrix = e.Graphics.Transform;
            e.Graphics.Transform = ZoomHandler.MatrixTransformMatrix;

            using (var paintVisitor = new PaintVisitor(_dataModel, e.Graphics, Font, AutoScrollPosition, Size, this))
            {
                _layout?.Accept(paintVisitor);

                // Connection paths are scheduled for late painting ordered by the x coordinate of
                // their first point, so paths further left are scheduled first; a path that also
                // appears in ParallelPaths is flagged as parallel.
                paintVisitor.PaintedPaths.Sort((p1, p2) => p1.PathPoints.First().X.CompareTo(p2.PathPoints.First().X));
                paintVisitor.ParallelPaths.Sort((p1, p2) => p1.PathPoints.First().X.CompareTo(p2.PathPoints.First().X));
                foreach (var path in paintVisitor.PaintedPaths)
                {
                    bool isParallel = paintVisitor.ParallelPaths.Contains(path);
                    paintVisitor.ScheduleLatePaint(path, isParallel);
                }

                // Read while the visitor is still alive, before the using block disposes it.
                _visibleNWs = paintVisitor.GetCurrentlyVisibleNetworks();
            }
            e.Graphics.Transform = oldMatrix;

            if (ZoomHandler.ZoomButtonVisible)
            {
                ZoomHandler.PaintZoomButton(e);
            }

            if (_controlExtensionsHandler.OptionButtonVisible)
            {
                _controlExtensionsHandler.PaintOptionButton(e);
            }
        }

        #endregion

        #region hovering behavior

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            UpdatedHoveredElement(e);

            // The rectangle may just have been set by ProcessMouseHover inside
            // UpdatedHoveredElement; when the pointer lies outside it, or no tooltip area exists,
            // the tooltip is hidden and the area forgotten.
            if (_toolTipRectangle.IsEmpty || !_toolTipRectangle.Contains(e.X, e.Y))
            {
                LadderEditor.HideTooltip();
                _toolTipRectangle = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Overlay buttons take precedence: a click on the zoom or option button is consumed and
        /// leaves the selection alone. Otherwise the selection is updated for any mouse button
        /// before the right-click context menu opens, so menu commands act on the clicked element.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            var clickPoint = new Point(e.X, e.Y);
            if (ZoomHandler.ZoomButtonBounds.Contains(clickPoint))
            {
                ZoomHandler.ShowZoomContextMenu(clickPoint);
                return;
            }

            if (_controlExtensionsHandler.OptionButtonBounds.Contains(clickPoint))
            {
                _controlExtensionsHandler.OpenOptionsPage();
                return;
            }

            // Also returns the hit's absolute layout coordinates, which are stored as the
            // element's position in the selection.
            var clickedElement = GetElementFromMousePosition(e, true, out var absolutePositionX, out var absolutePositionY);

            UpdateMouseSelection(clickedElement, absolutePositionX, absolutePositionY);

            if (e.Button == MouseButtons.Right)
            {
                // Show context menu
                APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, this, clickPoint);
            }

            // A multi-click with exactly one selected element first tries inline text editing;
            // only when no text edit starts does it fall back to the go-to commands.
            if (e.Button == MouseButtons.Left && e.Clicks > 1)
            {
                var selectedElements = SelectedElements();
                if (selectedElements.Count() == 1)
                {
                    // Converts the absolute layout position back to control coordinates: adding
                    // AutoScrollPosition, which is zero or negative when scrolled, gives the
                    // scrolled position, then the zoom matrix maps it. Example: absolute X 300
                    // with scroll X -100 gives 200 before zooming.
                    var relativeLocation = ZoomHandler.PointFToControl(new PointF(absolutePositionX + AutoScrollPosition.X, absolutePositionY + AutoScrollPosition.Y));
                    // The null character means the editor opens without an initial typed
                    // character.
                    EnterInlineTextEdit(clickedElement, '\0', relativeLocation, out bool isEditingText);
                    if (!isEditingText)
                    {
                        MouseDown_HandleGOTOCommands(selectedElements[0]);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on blocks; any other element returns without doing anything. Requires the host
        /// command manager to implement ICommandManager2. Online the go-to-instance command is
        /// tried, offline the go-to-definition command.
        /// </summary>
        private void MouseDown_HandleGOTOCommands(ILayoutElementBase selectedElement)
        {
            if (!(APEnvironment.Engine.CommandManager is ICommandManager2 cmdMgr2))
            {
                return;
            }

            if (selectedElement?.Path == null)
            {
                return;
            }

            var elementPath = selectedElement.Path;
            var dataModel = LadderEditor.GetImplementationObject(false).IdentificationModel;
            var blockWithInst = Common.GetBlockAtPath(elementPath, dataModel, out var isInstancePath);
            ILadderPath blockInstancePath = null;
            if (blockWithInst != null)
            {
                // An instance path is chosen only when the clicked path points into an instance
                // and the instance has a non-empty expression; the ExtendedBlockName part of that
                // instance is then selected for the command.
                if (isInstancePath && blockWithInst.Instance.Expression != string.Empty)
                {
                    blockInstancePath = dataModel.GetPath(blockWithInst.Instance).WithPart(LadderPathPart.ExtendedBlockName);
                }

                // A click on the whole block moves the selection to its block-name part before the
                // command runs, so the command operates on the block name.
                if (elementPath.Part == LadderPathPart.WholeElement) // which part clicked
                {
                    var blockNamePathToSelect = elementPath.WithPart(LadderPathPart.BlockName);
                    var selectionpaths = new[] { blockNamePathToSelect };
                    SetSelectedPaths(selectionpaths, false, false);
                }
            }
            else // if element isn't a block, e.g. a contact, we can't GoTo, so we don't show anything and return
            {
                return;
            }

            if (LadderEditor.IsOnline)
            {
                MouseDown_TriggerGoToInstance(cmdMgr2, blockInstancePath);
            }
            else
            {
                MouseDown_TriggerGoToDefinition(cmdMgr2);
            }
        }

        private void MouseDown_TriggerGoToDefinition(ICommandManager2 cmdMgr2)
        {
            if (cmdMgr2.GetCommand(Constants.GUID_GOTODEFINITIONCOMMAND) != null)
            {
                cmdMgr2.ExecuteStandardCommand(Constants.GUID_GOTODEFINITIONCOMMAND, false);
            }
        }

        /// <summary>
        /// If the command exists and is visible, the instance path (when there is one) is selected
        /// first and the command executed; if it exists but is not visible, go-to-definition is
        /// used instead; if it does not exist at all, nothing happens.
        /// </summary>
        private void MouseDown_TriggerGoToInstance(ICommandManager2 cmdMgr2, ILadderPath blockInstancePath)
        {
            var goToInstanceCommand = cmdMgr2.GetCommand(Constants.GUID_GOTOINSTANCECOMMAND);
            if (goToInstanceCommand != null)
            {
                if (goToInstanceCommand.IsVisible(true))
                {
                    if (blockInstancePath != null)
                    {
                        var selectionpaths = new[] { blockInstancePath };
                        SetSelectedPaths(selectionpaths, false, false);
                    }

                    cmdMgr2.ExecuteStandardCommand(Constants.GUID_GOTOINSTANCECOMMAND, false);
                }
                else
                {
                    MouseDown_TriggerGoToDefinition(cmdMgr2);
                }
            }
        }

        private void UpdateMouseSelection(ILayoutElementBase element, float absX, float absY)
        {
            // Taking focus here lets the following key presses reach OnKeyPress and ProcessCmdKey.
            Focus();
            if (element != null)
            {
                var elementIsRoot = element.Path.Part == LadderPathPart.WholeElement && element.Path.ElementPath.Length == 0;
                var elementIsParameter = element.Path.Part == LadderPathPart.ParameterName || element.Path.Part == LadderPathPart.ParameterType;
                var elementIsInstruction = element.Path.Part == LadderPathPart.BlockInstruction;

                // Specific parts other than parameters and instructions, the root element (whole
                // element with an empty element path) and elements marked as bookmark destinations
                // are selectable directly; other whole elements and instructions clear the
                // selection.
                if ((element.Path.Part != LadderPathPart.WholeElement && !elementIsParameter && !elementIsInstruction) || elementIsRoot || element.RenderingAttributes.ContainsKey(GraphicalElement.DestinedBookmark))
                {
                    // True only when the element is already selected and the part-free selection
                    // holds more than one path. Passed as multiSelection, it keeps the rest of an
                    // existing multi-selection instead of clearing it when the user clicks inside
                    // it.
                    var wasSelectedBeforeClick = _selectedElements.ContainsKey(element) && GetSelectedElementPaths(true).Length > 1;
                    var absolutePosition = new PointF(absX, absY);
                    ModifySelectedItems(element, absolutePosition, wasSelectedBeforeClick);
                }
                else if (elementIsParameter)
                {
                    // Select the network
                    var networkPath = element.Path.WithoutPart().GetParent().WithPart(LadderPathPart.BlockName);
                    var selectionPath = new[] { networkPath };

                    // Holding Ctrl keeps the current selection and adds the parent's block-name
                    // part to it.
                    SetSelectedPaths(selectionPath, false, ModifierKeys.HasFlag(Keys.Control));
                }
                else
                {
                    ClearSelectedItems();
                }
            }
            else
            {
                ClearSelectedItems();
            }

            Invalidate();
        }

        public event EventHandler<LayoutElementEventArgs> HoveredElementChanged;
        public event EventHandler<LayoutElementCollectionEventArgs> SelectedElementsChanged;

        internal void ClearSelectedItems()
        {
            _selectedElements.Clear();
            // The event carries an empty array; _primaryElement is left unchanged.
            SelectedElementsChanged?.Invoke(this, new LayoutElementCollectionEventArgs(new ILayoutElementBase[0]));
        }

        // Called from mousehover evenets to check if the mouse is over a new element to publish or close the tooltip
        internal void UpdatedHoveredElement(MouseEventArgs e)
        {
            var hoveredElement = GetElementFromMousePosition(e, false, out var absolutePositionX, out var absolutePositionY);

            // Cursor, HoveredElementChanged and the repaint only happen when the hovered element
            // changes, but the tooltip logic below runs on every mouse move.
            if (_hoveredElement != hoveredElement)
            {
                _hoveredElement = hoveredElement;
                Cursor = _hoveredElement != null ? Cursors.Hand : Cursors.Arrow;

                HoveredElementChanged?.Invoke(this, new LayoutElementEventArgs(hoveredElement));
                Invalidate();
            }

            ProcessMouseHover(hoveredElement, e);
        }

        /// <summary>
        /// Picks the tooltip by priority: message indications for the element's position id unless
        /// the part is an insert marker, then the non-normalized-network hint when offline on a
        /// network number, then symbol info for operands (replaced by a monitoring tooltip when one
        /// exists), and finally the special-part texts. Any exception is swallowed and nothing is
        /// shown.
        /// </summary>
        private void ProcessMouseHover(ILayoutElementBase element, MouseEventArgs e)
        {
            var tooltipToShow = false;
            try
            {
                var elementPath = element?.Path?.WithoutPart();
                // When the element or its path is null this falls back to WholeElement, but the
                // null check right below returns before it is used.
                var specificPartIsClicked = element?.Path?.Part ?? LadderPathPart.WholeElement; // if multiple Paths refer to the same object, we decide what to GoTo by specific part that is clicked

                if (element == null || elementPath == null)
                {
                    return;
                }

                var tooltip = string.Empty;
                var ladderImplObject = LadderEditor.GetImplementationObject(false);
                // Indications are looked up by the position id of the object at the part-free
                // path, so every part of the same object shares its indications.
                var layoutObject = ladderImplObject.IdentificationModel.GetObject(elementPath); // of element with path without part
                var layoutObjectId = ladderImplObject.IdentificationModel.GetPositionId(layoutObject);


                var indications = _controlExtensionsHandler?.MessageIndicationController?.GetMessageIndications(
                    messageIndication => { return messageIndication.ItemId == layoutObjectId; }
                );

                if (!IsPartWithNoIndication(specificPartIsClicked) && indications != null && indications.Any())
                {
                    tooltip = GetIndicationMessage(indications, element.Path.Part == LadderPathPart.LabelName);
                    tooltipToShow = true;
                }
                else if (specificPartIsClicked == LadderPathPart.NetworkNumber && !LadderEditor.IsOnline && AnalysisIndicationHelper.HasAnalysisObjection(LadderEditor.ProjectHandle, LadderEditor.ObjectGuid, layoutObjectId))
                {
                    tooltip = Resource.ToolTipNetworkNonNormalized;
                    tooltipToShow = true;
                }
                else
                {
                    if (layoutObject is Operand)
                    {
                        tooltip = APEnvironment.SymbolInformationService.BuildSymbolInfoTooltip((layoutObject as Operand).Expression, new Locus(LadderEditor.ProjectHandle, LadderEditor.ObjectGuid));
                        tooltipToShow = true;

                        var monitoringInfoTooltip = GetMonitoringInfoToolTip(elementPath, specificPartIsClicked);

                        if (!string.IsNullOrEmpty(monitoringInfoTooltip))
                        {
                            tooltip = monitoringInfoTooltip;
                        }
                    }
                    else
                    {
                        tooltip = GetSpecialPartToolTip(elementPath, specificPartIsClicked, element, ladderImplObject.IdentificationModel, ref tooltipToShow);
                    }
                }
                var clickedElement = GetElementFromMousePosition(e, true, out var absolutePositionX, out var absolutePositionY);
                // Example at a zoom that leaves coordinates unchanged: element at absolute (120,
                // 40), scroll (-20, 0), size 60 by 20 gives the rectangle (100, 40, 60, 20), and
                // the tooltip is placed at x 160, y 60 + 16 = 76.
                _toolTipRectangle = ZoomHandler.RectangleFToControl(new RectangleF(absolutePositionX + AutoScrollPosition.X, absolutePositionY + AutoScrollPosition.Y, clickedElement.Width, clickedElement.Height));

                LadderEditor.ShowTooltip(tooltip, (int)_toolTipRectangle.Right, (int)_toolTipRectangle.Bottom + 16);
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                // This also runs after the early return and after a swallowed exception, so in
                // those cases the rectangle is emptied and the next mouse move hides the tooltip.
                if (!tooltipToShow)
                {
                    _toolTipRectangle = Rectangle.Empty;
                }
            }
        }
        /// <summary>
        /// Insert-marker parts never get indication tooltips; they fall through to
        /// GetSpecialPartToolTip, which gives them their insert texts.
        /// </summary>
        private bool IsPartWithNoIndication(LadderPathPart part)
        {
            if (part == LadderPathPart.FirstNextBlock || part == LadderPathPart.FirstBlockOfNetwork)
                return true;
            return false;
        }
        /// <summary>
        /// Returns a tooltip only for the value part or the whole element of a watched item, and
        /// only while inline monitoring exists. The full value hint is included only when the box
        /// shows a shortened value; otherwise the result is an empty string.
        /// </summary>
        private string GetMonitoringInfoToolTip(ILadderPath path, LadderPathPart part)
        {
            WatchBox box = null;
            if (part == LadderPathPart.InlineMonitoringValue ||
                 part == LadderPathPart.WholeElement)
            {
                box = InlineMonitoring?.GetWatchBox(path.WithPart(LadderPathPart.InlineMonitoringValue));
                    }

            if (box != null)
            {
                string tip = APEnvironment.CreateToolTipService().CreateWatchBoxToolTip(box.OnlineVarRef, box.VarRef, box.IsShortened() ? box.FullMonitoringValueHint() : null);
                if (!string.IsNullOrEmpty(tip))
            {
                    return tip;
            }
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks insert-below, insert-above, the editor's end path and then parameters, in that
        /// order. showTooltip is set to true only when a text is chosen; otherwise it is left as
        /// passed in and an empty string is returned.
        /// </summary>
        private string GetSpecialPartToolTip(ILadderPath path, LadderPathPart part, ILayoutElementBase element, IIdentificationModel identModel, ref bool showTooltip)
        {
            if (part == LadderPathPart.FirstNextBlock)
            {
                showTooltip = true;
                return Resource.ToolTipInsertBelow;
            }
            else if (part == LadderPathPart.FirstBlockOfNetwork)
            {
                showTooltip = true;
                return Resource.ToolTipInsertAbove;
            }
            else if (((ILadderPath)element.Path).Equals(LadderEditor.EndPath))
            {
                showTooltip = true;
                return Resource.ToolTipInsertModelLast;
            }
            else if (part == LadderPathPart.ParameterName || part == LadderPathPart.ParameterType)
            {
                showTooltip = true;
                return APEnvironment.SymbolInformationService.BuildToolTipForParameter(path, identModel, new Locus(LadderEditor.ProjectHandle, LadderEditor.ObjectGuid));
            }
            return string.Empty;
        }

        private string GetIndicationMessage(IEnumerable<MessageIndication> messageIndications, bool isJumpLabel)
        {
            var tooltip = string.Empty;
            // For jump labels only messages with the one prefix and number tested below are kept;
            // if none match, the label gets no indication tooltip at all.
            if (isJumpLabel)
            {
                var hasInputError = messageIndications.Where((MessageIndication p) => { return p.Message is IMessage4 mi && mi.Prefix == "C" && mi.Number == 118; });

                if (!hasInputError.Any())
                {
                    return string.Empty;
                }

                messageIndications = hasInputError;
            }

            // The helper picks which messages to show; each chosen text goes on its own line of
            // the tooltip.
            MessageIndicationPaintHelper.GetMessagesToIndicate(messageIndications, out var indications, out var _, out var _, out var _, out var _);

            var text = new System.Text.StringBuilder();

            foreach (var msgInd in indications)
            {
                text.AppendLine(msgInd.Text);
            }
            tooltip = text.ToString();

            return tooltip;
        }

        #endregion

        #region Selected elements functions

        /// <summary>
        /// From the keyboard, no modifier selects only this element (unless multiSelection), Shift
        /// adds it, and Ctrl alone leaves the dictionary unchanged. From the mouse, updateCurrent
        /// or Ctrl toggles the element, otherwise it becomes the only selection. In every case it
        /// becomes the primary element and the event is raised with the whole selection; a single
        /// selection that clears first raises the event twice, first empty.
        /// </summary>
        private void ModifySelectedItems(ILayoutElementBase element, PointF absPosition, bool multiSelection, bool moveByKeyboard = false, bool updateCurrent = false)
        {
            void SelectSingleElement()
            {
                if (!multiSelection)
            {
                ClearSelectedItems();
            }

                _selectedElements[element] = absPosition;
            }

            void AddToCurrentSelection()
            {
                _selectedElements[element] = absPosition;
            }

            var ctrlKeyPressed = ModifierKeys.HasFlag(Keys.Control);
            var shiftKeyPressed = ModifierKeys.HasFlag(Keys.Shift);

            // keyboard navigation - ctrl and shift may be used for advanced keyboard navigation in few places
            if (moveByKeyboard)
            {
                if (!ctrlKeyPressed && !shiftKeyPressed)
                {
                    SelectSingleElement();
                }
                else if (shiftKeyPressed)
                {
                    AddToCurrentSelection();
                }
            }
            else
            {
                // this is used to add element to selection when functionality for ladder painting is picked and user goes with mouse over the element/series of them
                if (updateCurrent)
                {
                    AddOrRemoveFromSelection(element, absPosition);
                }
                else
                {
                    // There is still ctrl pressed
                    if (ctrlKeyPressed)
                    {
                        AddOrRemoveFromSelection(element, absPosition);
                    }
                    else
                    {
                        SelectSingleElement();
                    }
                }
            }

            _primaryElement = new Tuple<ILayoutElementBase, PointF>(element, absPosition);
            SelectedElementsChanged?.Invoke(this, new LayoutElementCollectionEventArgs(SelectedElements()));
        }

        /// <summary>
        /// Toggling off also removes every other selected entry whose path equals this element's
        /// path; with two element objects sharing path P, deselecting one removes both. The matches
        /// are copied into a list first because the query reads _selectedElements lazily, and
        /// removing while it is enumerated would fail.
        /// </summary>
        private void AddOrRemoveFromSelection(ILayoutElementBase element, PointF absPosition)
        {
            // remove it from the visible selection
            if (_selectedElements.ContainsKey(element))
            {
                _selectedElements.Remove(element);

                // unselect all the other children
                var childElements = _selectedElements.Where(ele => { return element.Path.Equals(ele.Key.Path); }).Select(ele => ele.Key);
                if (childElements.Any())
                {
                    var childList = new List<ILayoutElementBase>();
                    childList.AddRange(childElements);

                    for (var i = childList.Count - 1; i >= 0; i--)
                    {
                        var ele = childList[i];
                        if (_selectedElements.ContainsKey(ele))
                        {
                            _selectedElements.Remove(ele);
                        }
                    }
                }
            }
            // otherwise add it
            else
            {
                _selectedElements[element] = absPosition;
            }
        }


        /// <summary>
        /// Returns a new array, so callers can keep it while the selection changes.
        /// </summary>
        internal override ILayoutElementBase[] SelectedElements()
        {
            return _selectedElements.Keys.ToArray();
        }

        internal override ILayoutElementBase PrimarySelectedElement(out PointF locationInfo)
        {
            // With no primary element the location is PointF.Empty and the result is null.
            locationInfo = _primaryElement != null ? _primaryElement.Item2 : PointF.Empty;
            return _primaryElement?.Item1;
        }

        /// <summary>
        /// Maps each path to its special selection path where one exists, resolves the paths to
        /// layout elements, and selects only the elements whose path matches exactly. If nothing
        /// could be selected, the previous selection is put back. Example: a Block path with the
        /// WholeElement part is replaced by its BlockName path before resolution.
        /// </summary>
        internal void SetSelectedPaths(IEnumerable<ILadderPath> pathsToSelect, bool fromKBNavigation = false, bool keepCurrentSelection = false)
        {
            // toggling the positional markers doesn't count as a "user selection"
            var togglingMarkers = !fromKBNavigation && pathsToSelect.Count() == 1 && _selectedElements.Count == 1;

            if (togglingMarkers)
            {
                var mayBeMarkerOn = pathsToSelect.First();
                if (mayBeMarkerOn == null)
                {
                    return;
                }

                pathsToSelect = MaybeOverwriteSelection(pathsToSelect, mayBeMarkerOn);
            }

            // Save correctly selected elements
            var tempSelectedElements = new Dictionary<ILayoutElementBase, PointF>(_selectedElements);
            if (!keepCurrentSelection)
            {
                ClearSelectedItems();
            }

            // pathsToSelect stays a lazy query, so this filter and the replacement below are
            // re-evaluated on each later enumeration.
            pathsToSelect = pathsToSelect.Where(currentPath => currentPath != null);

            var specialPathsToSelect = new List<ILadderPath>();
            foreach (var path in pathsToSelect)
            {
                MaybeGetSpecialSelectionPathAndAddToList(LadderEditor.GetImplementationObject(false), specialPathsToSelect, path);
            }

            if (specialPathsToSelect.Any())
            {
                pathsToSelect = pathsToSelect
                    .Where(currentPath => !specialPathsToSelect.Contains(currentPath))
                    .Concat(specialPathsToSelect);
            }

            // Resolve the elements
            var found = APEnvironment.LayoutService.Find(_layout, pathsToSelect.ToArray(), false, out var positions);

            foreach (var element in found)
            {
                // find the absolute position of the elements
                if (pathsToSelect.Where(currentPath => element.Path.Equals(currentPath)).Any() &&
                    positions.TryGetValue(element, out var fPair))
                {
                    // multiSelection is true for several paths so each one does not clear the
                    // previous, and fromKBNavigation makes the modifier keys follow the keyboard
                    // rules.
                    ModifySelectedItems(element, new PointF(fPair.X, fPair.Y), pathsToSelect.Count() > 1 | keepCurrentSelection, fromKBNavigation);
                }
            }

            // an attempt has been made to select with KB and the found selection is empty, so you select what was selected before
            if (!_selectedElements.Any())
            {
                // The previous entries are re-added directly, so no SelectedElementsChanged is
                // raised for the restore and _primaryElement is left as ModifySelectedItems last
                // set it.
                foreach (var element in tempSelectedElements)
                {
                    _selectedElements.Add(element.Key, element.Value);
                }
            }

            UpdateSelectionFocus();
            Invalidate();
        }

        /// <summary>
        /// Needs at least one selected element, which the caller guarantees. Example: with
        /// P.BlockName selected, a new path P with the WholeElement part is replaced by
        /// P.BlockName, so clicking the whole element keeps the inner part selected.
        /// </summary>
        private IEnumerable<ILadderPath> MaybeOverwriteSelection(IEnumerable<ILadderPath> pathsToSelect, ILadderPath singleNewSelectionPath)
        {
            var currentSelectionPath = _selectedElements.First().Key.Path;

            // compare new path from a marker with already selected elements

            // a) if the element is the same as already selected - clear marker,
            if (singleNewSelectionPath != null &&
                singleNewSelectionPath.ElementPath.Equals(currentSelectionPath.ElementPath))
            {
                // select e.g. inner block for condition or special output
                if (singleNewSelectionPath.Part == LadderPathPart.WholeElement
                    && currentSelectionPath.Part != LadderPathPart.WholeElement)
                {
                    pathsToSelect = new[] { currentSelectionPath };
                }
            }

            return pathsToSelect;
        }

        internal void SetSelectedElement(ILayoutElementBase elementToSelect)
        {
            // Goes through SetSelectedPaths, so the same special-path mapping and the same
            // fallback to the previous selection apply; an element without a path is ignored.
            if (elementToSelect.Path != null)
            {
                SetSelectedPaths(new[] { elementToSelect.Path }, false, false);
            }
        }
        internal override bool GetEditorStateShowPositionMarkerForPath(ILadderPath path)
        {
            if (LadderEditor.ShowPositionMarkers(path))
            {
                return true;
            }

            return false;
        }
        internal override bool GetEditorStateShowBookmarksForPath(ILadderPath path)
        {
            // Only network-level paths, whose element path is empty, can carry a bookmark; the
            // bookmark is found through the network's position id, and any failure counts as no
            // bookmark.
            if (path == null || path.ElementPath.Length != 0)
            {
                return false;
            }

            try
            {
                var dataModel = LadderEditor.GetImplementationObject(false).IdentificationModel;
                var element = dataModel.GetObject(path.WithoutPart());
                var networkPositionId = dataModel.GetPositionId(element);

                return APEnvironment.BookmarkMgr.GetBookmark(LadderEditor.ProjectHandle, LadderEditor.ObjectGuid, networkPositionId) != null;
            }
            catch
            {
                return false;
            }
        }

        internal override ILayoutElementBase HoveredElement => _hoveredElement;

        #endregion

        #region Keyboard behavior
        /// <summary>
        /// Ctrl toggles the primary element through the updateCurrent route and returns. Space or
        /// Enter opens the inline editor, first preparing a watch box value when the primary
        /// element is a monitoring value; a letter or digit opens it with that character. Other
        /// keys do nothing here.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            var selectedElement = PrimarySelectedElement(out var absolutePosition);

            var ctrlKey = ModifierKeys.HasFlag(Keys.Control);

            // ctrl is used to find and mark items
            if (ctrlKey)
            {
                if (selectedElement != null)
                {
                    ModifySelectedItems(selectedElement, absolutePosition, true, false, true);
                }
                Invalidate();
                return;
            }

            // Same conversion from absolute layout position to control coordinates as in the
            // double-click path of OnMouseDown.
            var editLocation = ZoomHandler.PointFToControl(new PointF(absolutePosition.X + AutoScrollPosition.X, absolutePosition.Y + AutoScrollPosition.Y));

            // inline-editing mode
            if (e.KeyChar == ' ' || e.KeyChar == '\r') // spacebar or return
            {
                if (selectedElement?.Path != null)
                {
                    MaybePrepareVariable(selectedElement.Path);
                }

                // open editor
                EnterInlineTextEdit(selectedElement, '\0', editLocation, out _);
            }
            else if (char.IsLetterOrDigit(e.KeyChar))
            {
                // open editor, save the key that was pressed to be inserted
                EnterInlineTextEdit(selectedElement, e.KeyChar, editLocation, out _);
            }
        }

        /// <summary>
        /// Acts only when the path is a monitoring value, inline monitoring exists, and the path
        /// equals the primary element's path.
        /// </summary>
        private void MaybePrepareVariable(ILadderPath elementPath)
        {
            if (elementPath.Part != LadderPathPart.InlineMonitoringValue)
            {
                return;
            }

            if (InlineMonitoring == null)
            {
                return;
            }

            var selectedElement = PrimarySelectedElement(out var _);

            if (!((ILadderPath)selectedElement.Path).Equals(elementPath))
            {
                return;
            }

            InlineMonitoring.GetWatchBox(selectedElement)?.PrepareValue();
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            // Focus moves to the editor for every key while not editing inline, even when
            // navigation then fails; a successful navigation consumes the key by returning true,
            // otherwise default processing runs.
            if (!InlineEditor.IsActive)
            {
                LadderEditor.Focus();
                var navigatedPaths = _keyboardSelectionHandler.Navigate(LadderEditor, _layout, PrimarySelectedElement(out _), keyData, out var success, out var keepCurrentSelection);
                if (success && navigatedPaths != null && navigatedPaths.Length > 0)
                {
                    SetSelectedPaths(navigatedPaths, true, keepCurrentSelection);
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }


        /// <summary>
        /// Without the flag it returns the distinct full paths. With it, whole elements are kept,
        /// ExtendedBlockName parts become their enclosing in or out variable, segment and
        /// structured-text definition parts and block-name parts become their part-free paths, and
        /// all other parts are dropped. Example: P.BlockName yields P, while a network number part
        /// yields nothing.
        /// </summary>
        internal ILadderPath[] GetSelectedElementPaths(bool selectionWithoutParts)
        {
            if (!selectionWithoutParts)
            {
                return SelectedElements().Select(ele => ele.Path).Distinct().ToArray();
            }
            else
            {
                // Get all the root items
                var rootPaths = SelectedElements().Where(ele => ele.Path.Part == LadderPathPart.WholeElement)
                                                  .Select(ele => ele.Path);
                // Get all inOutVars
                var inOutPaths = SelectedElements().Where(ele => ele.Path.Part == LadderPathPart.ExtendedBlockName)
                                .Select(ele => ele.Path);

                var implObj = LadderEditor.GetImplementationObject(false);
                var inOutVars = new List<ILadderPath>();

                foreach (var operandPath in inOutPaths)
                {
                    MaybeAddInOutVarOfOperandToList(implObj, inOutVars, operandPath);
                }

                // Get all the sourceStructuredTexts of StructuredTextSegments
                var structTextPaths = new List<ILadderPath>();
                foreach (var path in SelectedElements().Where(ele => ele.Path.Part == LadderPathPart.Segment ||
                                                          ele.Path.Part == LadderPathPart.Definition_StructuredText)
                                                .Select(ele => ele.Path))
                {
                    structTextPaths.Add(path.WithoutPart());
                }

                // Get all the no-outvar results of blockInstances
                var instancePaths = SelectedElements().Where(ele => ele.Path.Part == LadderPathPart.BlockName || ele.Path.Part == LadderPathPart.WholeBlockWithoutOutputs)
                                                .Select(ele => ele.Path.WithoutPart()).ToArray();

                return rootPaths.Concat(inOutVars).Concat(structTextPaths).Concat(instancePaths).Distinct().ToArray();
            }
        }

        /// <summary>
        /// Checks two places: the parent of the operand (the contact case) and the operand element
        /// itself (the coil case). Both can be added; the caller's Distinct removes duplicates.
        /// </summary>
        private void MaybeAddInOutVarOfOperandToList(ILadderImplementationObject implObj, List<ILadderPath> inOutVarsToSelect, ILadderPath operandPath)
        {
            // Check for operand contact
            var operandContactpath = operandPath.WithoutPart();
            var inOutOfOperandPath = operandContactpath.GetParent();

            var possibleInOutOfOperand = implObj.IdentificationModel.GetObject(inOutOfOperandPath);
            if (possibleInOutOfOperand != null)
            {
                var inOut = (possibleInOutOfOperand as InVariable);
                var outIn = (possibleInOutOfOperand as OutVariable);

                if (inOut != null || outIn != null)
                {
                    inOutVarsToSelect.Add(inOutOfOperandPath);
                }
            }

            // Check for operand coil
            var possibleInOutOfOperandCoil = implObj.IdentificationModel.GetObject(operandContactpath);
            if (possibleInOutOfOperandCoil != null)
            {
                var inOutCoil = (possibleInOutOfOperandCoil as InVariable);
                var outInCoil = (possibleInOutOfOperandCoil as OutVariable);

                if (inOutCoil != null || outInCoil != null)
                {
                    inOutVarsToSelect.Add(operandContactpath);
                }
            }
        }

        /// <summary>
        /// In or out variables map to the ExtendedBlockName of their descendant at index 0, and
        /// blocks to their block name, whatever part was given. Operands and parallel open or close
        /// elements are mapped only when the path has the WholeElement part. Unknown objects add
        /// nothing.
        /// </summary>
        private void MaybeGetSpecialSelectionPathAndAddToList(ILadderImplementationObject implObj, List<ILadderPath> pathsToSelect, ILadderPath pathToCheck)
        {
            var objectFromModel = implObj.IdentificationModel.GetObject(pathToCheck);

            if (objectFromModel == null)
            {
                return;
            }

            if (objectFromModel is InVariable || objectFromModel is OutVariable)
            {
                pathsToSelect.Add(pathToCheck.Descend(new ushort[] { 0 }).WithPart(LadderPathPart.ExtendedBlockName));
                return;
            }

            if (objectFromModel is StructuredTextBlock || objectFromModel is Block)
            {
                pathsToSelect.Add(pathToCheck.WithPart(LadderPathPart.BlockName));
                return;
            }

            if (pathToCheck.Part == LadderPathPart.WholeElement)
            {
                if (objectFromModel is Operand)
                {
                    pathsToSelect.Add(pathToCheck.WithPart(LadderPathPart.ExtendedBlockName));
                    return;
                }

                if (objectFromModel is ParallelOpen || objectFromModel is ParallelClosed)
                {
                    pathsToSelect.Add(pathToCheck.WithPart(LadderPathPart.ParallelSplitJunction));
                }
            }
        }
        #endregion

        #region Online mode display

        /// <summary>
        /// Offline (empty application guid) or when the editor is hidden, existing monitoring is
        /// torn down. Online and visible with no monitoring yet, it is created and the two visitors
        /// run, the second fed the contact, coil and EN/ENO paths the first collected. When
        /// monitoring already exists, nothing is done.
        /// </summary>
        internal void AdaptOnlineMode(IIdentificationModel identmodel)
        {
            if (LadderEditor.OnlineState.OnlineApplication == Guid.Empty || !LadderEditor.State.Visible)
            {
                if (InlineMonitoring != null)
                {
                    // Unsubscribing before disposal keeps the disposed monitoring object from
                    // calling back into this control.
                    InlineMonitoring.Changed -= OnInlineMonitoringChanged;
                    InlineMonitoring.Dispose();
                    InlineMonitoring = null;
                }
            }
            else
            {
                if (InlineMonitoring == null)
                {
                    InlineMonitoring = new InlineMonitoring(LadderEditor.OnlineState, _dataModel, identmodel, new Locus(LadderEditor.ProjectHandle, LadderEditor.ObjectGuid));
                    InlineMonitoring.Changed += OnInlineMonitoringChanged;

                    using (var vis = new MonitoringPrepareVisitor(_dataModel, this, AutoScrollPosition, InlineMonitoring.WatchExpressions))
                    {
                        _layout?.Accept(vis);

                        using (var nVis = new MonitoringItemsVisitor(AutoScrollPosition, this, vis.MonitoringContactsAndCoilPaths, vis.MonitoringENENOPaths))
                        {
                            _layout?.Accept(nVis);
                        }
                    }
                }
            }
        }

        private void OnInlineMonitoringChanged(object sender, InlineMonitoringEventArgs e)
        {
            // Value changes only need a repaint; the watch lines are kept.
            DoInvalidate(false);
        }
        #endregion

        #region Event handling

        /// <summary>
        /// An open inline editor is closed on scroll, and watch lines are re-initialized before
        /// repainting.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            if (InlineEditor.IsActive)
            {
                InlineEditor.ExitTextEditMode(false);
            }

            DoInvalidate(true);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            DoInvalidate(true);
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The wheel is ignored completely while inline editing.
            if (InlineEditor.IsActive)
            {
                return;
            }

            if ((ModifierKeys & Keys.Control) != 0)
            {
                // Ctrl zooms instead of scrolling and then updates the selection focus for the new
                // scale.
                var zoomDirection = ZoomHandler.GetZoomDirection(e);
                ZoomHandler.ZoomByMouseWheel(zoomDirection);
                UpdateSelectionFocus();
            }
            else if (VScroll && (ModifierKeys & Keys.Shift) != 0)
            {
                //disable vertical scrolling, if the shift key is pressed, so  the horizontal scrolling can be used
                VScroll = false;
                base.OnMouseWheel(e);
                // VScroll is switched back on at once, so the vertical scrollbar stays for later
                // input.
                VScroll = true;
            }
            else
            {
                base.OnMouseWheel(e);
            }

            DoInvalidate(true);
        }

        /// <summary>
        /// Runs in addition to the multi-click branch of OnMouseDown. A double click on a
        /// monitoring value prepares that value; offline, a double click on the number of a network
        /// with an analysis objection normalizes that network.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnDoubleClick(e);
            var element = GetElementFromMousePosition(e, true, out var _, out var _);

            var elementPath = element?.Path.WithoutPart();
            var partOfElementClicked = element?.Path.Part ?? LadderPathPart.WholeElement;

            // Prepare the value of a watch box
            if (partOfElementClicked == LadderPathPart.InlineMonitoringValue && InlineMonitoring != null)
            {
                InlineMonitoring.GetWatchBox(element)?.PrepareValue();
                return;
            }

            // Normalize the network if it has an analysis objection
            if (partOfElementClicked == LadderPathPart.NetworkNumber && !LadderEditor.IsOnline && elementPath != null)
            {
                var ladderImplObject = LadderEditor.GetImplementationObject(false);
                var layoutObject = ladderImplObject.IdentificationModel.GetObject(elementPath); // of element with path without part
                var layoutObjectId = ladderImplObject.IdentificationModel.GetPositionId(layoutObject);

                if (AnalysisIndicationHelper.HasAnalysisObjection(LadderEditor.ProjectHandle, LadderEditor.ObjectGuid, layoutObjectId))
                {
                    Actions.PerformNetworkNormalization(LadderEditor.ProjectHandle, LadderEditor.ObjectGuid, elementPath);
                }
            }
        }

        /// <summary>
        /// Watch lines are re-initialized only when requested and only while monitoring exists; the
        /// repaint always happens.
        /// </summary>
        private void DoInvalidate(bool releaseWatchlines)
        {
            if (InlineMonitoring != null)
            {
                if (releaseWatchlines)
                    InlineMonitoring.ReInitWatchLines();
            }

            Invalidate();
        }

        #endregion

        #region Inline Edit Logic

        private void EnterInlineTextEdit(ILayoutElementBase element, char immediateCharacter, PointF editLocation, out bool isEditingText)
        {
            // Disarmed during entry so a RestoreEditArea call made meanwhile does nothing;
            // afterwards the current display rectangle is recorded and restore is armed, even when
            // no text edit started.
            _focusState.ShouldRestore = false;

            isEditingText = InlineEditor.EnterTextEditMode(element, immediateCharacter, editLocation);

            _focusState.CurrentDisplayRectangle = DisplayRectangle;
            _focusState.ShouldRestore = true;
        }

        internal void RestoreEditArea()
        {
            // One-shot: scrolls back to the rectangle recorded when the edit began, then disarms.
            if (_focusState.ShouldRestore)
            {
                SetDisplayRectLocation(_focusState.CurrentDisplayRectangle.X, _focusState.CurrentDisplayRectangle.Y);
                _focusState.ShouldRestore = false;
            }
        }

        internal string[] GetVisibleNetworkIDs()
        {
            // Returns the array from the last paint itself, not a copy.
            return _visibleNWs;
        }

        #endregion

        /// <summary>
        /// Returns an image for a block.
        /// </summary>
        /// <param name="path">The path to the block.</param>
        /// <returns></returns>
        internal override Image GetBlockImage(ILadderPath path, bool outCommented)
        {
            // Null is returned for a null path, a non-block object, a missing image or any
            // failure. The image is copied into a new Bitmap because an image read with
            // Image.FromStream relies on its stream, which is disposed right after.
            Image blockImageContent = null;
            try
            {
                if (path == null)
                {
                    return null;
                }

                var ladderVarsModel = LadderEditor.GetImplementationObject(false);
                if (ladderVarsModel.IdentificationModel.GetObject(path) is Block block)
                {
                    var imageContent = APEnvironment.SymbolInformationService.GetBlockImage(block.BlockType, outCommented, new Locus(LadderEditor.ProjectHandle, LadderEditor.ObjectGuid));

                    if (imageContent != null)
                    {
                        using (var memory = new System.IO.MemoryStream(imageContent.Content))
                        {
                            using (var image = Image.FromStream(memory))
                            {
                                blockImageContent = new Bitmap(image);
                            }
                        }
                    }
                }
            }
            catch
            {
                blockImageContent = null;
            }

            return blockImageContent;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LadderControl));
            SuspendLayout();
            // 
            // LadderControl
            // 
            AllowDrop = true;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            DoubleBuffered = true;
            Name = "LadderControl";
            ResumeLayout(false);
        }

        #endregion
    }
}
