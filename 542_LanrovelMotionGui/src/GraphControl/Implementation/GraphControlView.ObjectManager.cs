/*
 * Keeps the graph view's selection, cursor, keyboard-shortcut, colour, tooltip and segment
 * bookkeeping. Graphical objects and segments are found by a UniqueId built from an integer ID and
 * a sub-index. Selection is kept in removedGraphicalObjects and selectedSegments. Every selection
 * change also switches the object's CurveState between static and selected, so the selection and
 * the drawing stay in step. The cursor is set in two steps: SetCursor records the winning priority
 * in activeCursorPriority, and ApplyCursor later turns it into the control's cursor. Shortcuts are
 * stored in a two-level dictionary, keyed first by modifier and then by key code.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Collections.ObjectModel;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.Properties;
namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    internal partial class GraphControlView : UserControl, IGraphControl, IControl, IGraphControlState, IGraphControlEvents, ITappetControl
    {
        #region IGraphicalObjectManager Members

        /// <summary>
        /// Converts the ID and sub-index into the dictionary key. Returns null, rather than
        /// throwing, when no object is registered under that key.
        /// </summary>
        public IGraphicalObject GetGraphicalObject(int iID, byte cSubIndex)
        {
            UniqueId uniqueId = UniqueIdConversion.ConvertToUniqueId(iID, cSubIndex);
            if (graphicalObjects.ContainsKey(uniqueId))
                return graphicalObjects[uniqueId];
            return null;
        }

        public bool DeleteGraphicalObject(int iID)
        {
            return false;
        }

        /// <summary>
        /// Returns the live removedGraphicalObjects dictionary, which the selection methods below
        /// fill and clear. Callers therefore see later changes, and anything they change affects
        /// the selection directly.
        /// </summary>
        public Dictionary<UniqueId, IGraphicalObject> SelectedGraphicalObjects
        {
            get
            {
                return removedGraphicalObjects;
            }
        }

        /// <summary>
        /// Follows the event's MovementStarted flag, so the background panel traces only while a
        /// scale movement is in progress.
        /// </summary>
        private void OnScaleMovementChanged(object sender, ScaleMovementEventArgs e)
        {
            backgroundPanel.TraceEnabled = e.MovementStarted;
        }

        /// <summary>
        /// Replaces the whole selection. Every object selected so far is switched back to static
        /// and dropped before the new set is built.
        /// </summary>
        public void SelectSimilarGraphicalObjects(int[] iIDs, byte cSubIndex)
        {
            foreach (IGraphicalObject grphObj in removedGraphicalObjects.Values)
                grphObj.CurveState.SwitchToStatic(grphObj);
            removedGraphicalObjects.Clear();
            // A null or empty array leaves nothing selected.
            if ((iIDs != null) && (iIDs.Length != 0))
            {
                for (int i = 0; i < iIDs.Length; i++)
                {
                    UniqueId uniqueId = UniqueIdConversion.ConvertToUniqueId(iIDs[i], cSubIndex);
                    // IDs with no registered object are skipped without error. A repeated ID just
                    // overwrites the same key, so it is selected only once.
                    if (graphicalObjects.ContainsKey(uniqueId))
                    {
                        IGraphicalObject grphObj = graphicalObjects[uniqueId];
                        removedGraphicalObjects[uniqueId] = grphObj;
                        grphObj.CurveState.SwitchToSelected(grphObj);
                    }
                }
            }
        }

        /// <summary>
        /// Makes the inner control points of each selected object visible and leaves the first and
        /// last ones as they are. For example, with 5 points only indices 1 to 3 are shown.
        /// </summary>
        public void CheckAndShowPositionControlPoints()
        {
            if ((removedGraphicalObjects == null) || (removedGraphicalObjects.Count < 0))
                return;
            foreach (IGraphicalObject objects in this.removedGraphicalObjects.Values)
            {
                // Objects that lack a control-point container capability are skipped.
                IControlPointContainer locModule = ((IGraphicalElement)objects).GetCapabilityModule<IControlPointContainer>();
                if (locModule == null)
                    continue;
                int PointsCollection = locModule.ControlPoints.Count;
                if (PointsCollection <= 0)
                    continue;
                // With one or two points this loop does not run, so nothing changes.
                for (int i = 1; i < PointsCollection - 1; i++)
                {
                    locModule.ControlPoints[i].Visible = true;
                }
            }
        }

        /// <summary>
        /// When bNotDeSelectAnother is true, the existing selection is cleared first, so selecting
        /// leaves at most this object selected. When it is false, the object is added to or removed
        /// from the current selection without touching the others.
        /// </summary>
        public void SelectGraphicalObject(int iID, byte cSubIndex, bool bSelect, bool bNotDeSelectAnother)
        {
            if (bNotDeSelectAnother)
            {
                foreach (IGraphicalObject grphObj in removedGraphicalObjects.Values)
                    grphObj.CurveState.SwitchToStatic(grphObj);
                removedGraphicalObjects.Clear();
            }
            UniqueId uniqueId = UniqueIdConversion.ConvertToUniqueId(iID, cSubIndex);
            if (graphicalObjects.ContainsKey(uniqueId))
            {
                IGraphicalObject grphObj = graphicalObjects[uniqueId];
                if (bSelect)
                {
                    removedGraphicalObjects[uniqueId] = grphObj;
                    grphObj.CurveState.SwitchToSelected(grphObj);
                }
                else
                {
                    // Deselecting always removes the object from the selection. Unless its curve
                    // is Forbidden, the object is also recorded in LastSelectedGraphicalObjects
                    // and switched to static. A forbidden curve keeps its current state and is not
                    // recorded.
                    if (removedGraphicalObjects.ContainsKey(uniqueId))
                        removedGraphicalObjects.Remove(uniqueId);
                    if (grphObj.CurveState.CurveStatus != CurveStatus.Forbidden)
                    {
                        if (LastSelectedGraphicalObjects.ContainsKey(uniqueId))
                            LastSelectedGraphicalObjects[uniqueId] = grphObj;
                        else
                            LastSelectedGraphicalObjects.Add(uniqueId, grphObj);
                        grphObj.CurveState.SwitchToStatic(grphObj);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when exactly one object is selected. It then moves the selected control point
        /// of SingleSelectedGraphicalObject to the given location.
        /// </summary>
        public void ChangeSelectedGraphicalObjectControlPoint(int iID, PointF location)
        {
            if (removedGraphicalObjects.Count == 1)
                ((IGraphicalElement)this.SingleSelectedGraphicalObject).GetCapabilityModule<IControlPointContainer>().SelectedControlPoint.Location = location;
        }
        public SelectionType SelectionType
        {
            get
            {
                // Maps the selection count to Zero, Single or Many. A null dictionary also counts
                // as Zero.
                if (removedGraphicalObjects == null)
                    return SelectionType.Zero;
                else if (removedGraphicalObjects.Count == 1)
                    return SelectionType.Single;
                else if (removedGraphicalObjects.Count > 1)
                    return SelectionType.Many;
                else
                    return SelectionType.Zero;
            }
        }

        public ReadOnlyCollection<UniqueId> SelectedGraphicalObjectIds
        {
            get
            {
                // Copies the keys into a new array, so the returned read-only collection does not
                // follow later selection changes. The order is the dictionary's enumeration order.
                UniqueId[] uniqueIds = new UniqueId[removedGraphicalObjects.Count];
                int i = 0;
                foreach (KeyValuePair<UniqueId, IGraphicalObject> kvp in removedGraphicalObjects)
                {
                    uniqueIds[i] = kvp.Key;
                    i += 1;
                }
                return new ReadOnlyCollection<UniqueId>(uniqueIds);
            }


        }
        /// <summary>
        /// Passes the graph panel's transform through. CreateSegment hands this transform to every
        /// new segment.
        /// </summary>
        public NativeTransform ReferenceNativeTransform
        {
            get { return graphPanel.ReferenceNativeTransform; }
        }
        #endregion

        #region ICursorManager Members

        /// <summary>
        /// Records a cursor request only if it outranks the current one, where the lower enum value
        /// wins. Returns true when activeCursorPriority changed. In read-only mode every request is
        /// turned into ReadOnlyMode and reported as accepted.
        /// </summary>
        public bool SetCursor(PriorityCursor pCursor)
        {
            if ((IsInReadOnlyMode) && (pCursor != PriorityCursor.ReadOnlyMode))
            {
                activeCursorPriority = PriorityCursor.ReadOnlyMode;
                return true;
            }
            // A ReadOnlyMode request always wins, whatever the current priority is.
            if (pCursor != PriorityCursor.ReadOnlyMode)
            {
                // A request equal to or above the active value is rejected, and the method returns
                // false.
                if (pCursor < activeCursorPriority)
                {
                    activeCursorPriority = pCursor;
                    return true;
                }
            }
            else
            {
                activeCursorPriority = PriorityCursor.ReadOnlyMode;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Sets both the control's Cursor and Cursor.Current, so the new cursor shows at once
        /// rather than only after the mouse moves.
        /// </summary>
        public void ApplyCursor()
        {
            PriorityCursor cursorType = activeCursorPriority;
            // Unselect and Active share dragCursor. A value with no case here leaves the cursor
            // unchanged.
            switch (cursorType)
            {
                case PriorityCursor.Remove:
                    Cursor = Cursors.Cross;
                    Cursor.Current = Cursors.Cross;
                    break;
                case PriorityCursor.Pre:
                    Cursor = moveCursor;
                    Cursor.Current = moveCursor;
                    break;
                case PriorityCursor.Add:
                    Cursor = Cursors.Hand;
                    Cursor.Current = Cursors.Hand;
                    break;
                case PriorityCursor.Selected:
                    Cursor = resizeCursor;
                    Cursor.Current = resizeCursor;
                    break;
                case PriorityCursor.Unselect:
                    Cursor = dragCursor;
                    Cursor.Current = dragCursor;
                    break;
                case PriorityCursor.Unselected:
                    Cursor = penCursor;
                    Cursor.Current = penCursor;
                    break;
                case PriorityCursor.Active:
                    Cursor = dragCursor;
                    Cursor.Current = dragCursor;
                    break;
                case PriorityCursor.Standard:
                    Cursor = moveCursor2;
                    Cursor.Current = moveCursor2;
                    break;
                case PriorityCursor.ReadOnlyMode:
                    Cursor = Cursors.Default;
                    Cursor.Current = Cursors.Default;
                    break;
            }
        }
        #endregion

        #region IGraphKeyboardInterface Members

        /// <summary>
        /// Maps the public modifier enum to a Keys flag before registering the action. A modifier
        /// other than Alt, Control or Shift is stored under Keys.None.
        /// </summary>
        public void AddShortcutKeyAction(string strAction, ModifierShortcutKeys mMSKey, Keys cKey)
        {
            Keys mKey = ToModifierKey(mMSKey);
            AddShortcutKey(mKey, cKey, strAction);
        }
        #endregion

        #region IGraph Members
        /// <summary>
        /// Clears the suspension flag. Only when the panel is Running or Suspending does it repaint
        /// at once, so changes made while suspended appear. Nothing happens when graphPanel is
        /// null.
        /// </summary>
        public void ResumeUpdate()
        {
            if (graphPanel != null)
            {
                IsUpdationSuspended = false;
                if (graphPanel.Mode == NativeMode.Running || graphPanel.Mode == NativeMode.Suspending)
                    InvalidateAndUpdateControl(true);
            }
        }

        /// <summary>
        /// Only sets IsUpdationSuspended. No redraw is started here, and nothing happens when
        /// graphPanel is null.
        /// </summary>
        public void SuspendUpdate()
        {
            if (graphPanel != null)
            {
                IsUpdationSuspended = true;
            }
        }

        #endregion

        #region IGraphKeyboardInterface Members + suspend
        /// <summary>
        /// The first action registered for a combination wins: a combination that is already
        /// present is ignored, and so is a Keys.None key code.
        /// </summary>
        private void AddShortcutKey(Keys StyleKeys, Keys KeyCodePressed, string strAction)
        {
            if (keyboardShortcuts.ContainsKey(StyleKeys))
            {
                if ((KeyCodePressed != Keys.None) && (!keyboardShortcuts[StyleKeys].ContainsKey(KeyCodePressed)))
                    keyboardShortcuts[StyleKeys].Add(KeyCodePressed, strAction);
            }
            else
            {
                // Creates the inner dictionary for a new modifier and then calls itself once,
                // which now takes the first branch. For Keys.None the empty inner dictionary is
                // still created.
                keyboardShortcuts.Add(StyleKeys, new Dictionary<Keys, string>());
                AddShortcutKey(StyleKeys, KeyCodePressed, strAction);
            }
        }

        private bool ContainsShortcutKey(Keys StyleKeys, Keys KeyCodePressed)
        {
            if (keyboardShortcuts.ContainsKey(StyleKeys))
                return keyboardShortcuts[StyleKeys].ContainsKey(KeyCodePressed);
            return false;
        }

        /// <summary>
        /// Throws KeyNotFoundException when the modifier or the key code is missing, so call
        /// ContainsShortcutKey first.
        /// </summary>
        private string GetShortcutKeyText(Keys StyleKeys, Keys KeyCodePressed)
        {
            return keyboardShortcuts[StyleKeys][KeyCodePressed];
        }

        private static Keys ToModifierKey(ModifierShortcutKeys mMSKey)
        {
            Keys mKey = Keys.None;
            if (mMSKey == ModifierShortcutKeys.Alt)
                mKey = Keys.Alt;
            else if (mMSKey == ModifierShortcutKeys.Control)
                mKey = Keys.Control;
            else if (mMSKey == ModifierShortcutKeys.Shift)
                mKey = Keys.Shift;
            return mKey;
        }
        #endregion

        /// <summary>
        /// Returns the colour at the given index, or black when the list is null or too short. For
        /// example, with three colours, index 3 falls back to black.
        /// </summary>
        public Color GetPrimaryColor(byte ubNumberOfColors)
        {
            if ((primaryColors != null) && (primaryColors.Count > ubNumberOfColors))
                return primaryColors[ubNumberOfColors];
            return Color.Black;
        }

        /// <summary>
        /// Falls back to WhiteSmoke, not black, when the index is out of range.
        /// </summary>
        public Color GetSecondaryColor(byte ubNumberOfColors)
        {
            if ((secondaryColors != null) && (secondaryColors.Count > ubNumberOfColors))
                return secondaryColors[ubNumberOfColors];
            return Color.WhiteSmoke;
        }

        /// <summary>
        /// Reads from accentColors and falls back to WhiteSmoke when the index is out of range.
        /// </summary>
        public Color GetTertiaryColor(byte ubNumberOfColors)
        {
            if ((accentColors != null) && (accentColors.Count > ubNumberOfColors))
                return accentColors[ubNumberOfColors];
            return Color.WhiteSmoke;
        }

        /// <summary>
        /// Positions 1 and 2 each have their own resource text. Position 0 and every value above 2
        /// share the default text.
        /// </summary>
        public static string GetSubIdLabel(byte ubPositionInList)
        {
            switch (ubPositionInList)
            {
                case 1:
                    return Resources.TextResource01;
                case 2:
                    return Resources.TextResource14;
                default:
                    return Resources.TextResource28;
            }
        }
        #region Graphical Object Space Movement

        /// <summary>
        /// Moves the line with no tooltips and passes isTooltipFixed as true.
        /// </summary>
        public void SetReferenceLinePosition(PointF position)
        {
            SetReferenceLinePosition(position, null, true);
        }

        public void SetReferenceLinePosition(PointF position, ToolTipData[] tooltips, bool isTooltipFixed)
        {
            // The point is encoded by ScalingStrategy first, so both the tooltip and
            // ReferenceLinePosition receive the encoded point.
            position = ScalingStrategy.EncodePoint(position);
            // Tooltips are shown only when the mouse is over the control or AutoReferenceMode is
            // on, and only if at least one entry is given. The line position is updated in every
            // case.
            if (IsMouseOnControl || AutoReferenceMode)
            {
                if (tooltips != null && tooltips.Length >= 1)
                    graphPanel.UpdateToolTip(position, ToolTipPriority.Low, tooltips, isTooltipFixed);
            }
            ReferenceLinePosition = new PointF(position.X, position.Y);
        }

        public void SetFunctionPointPosition(PointF position)
        {
            SetFunctionPointPosition(position, null);
        }

        /// <summary>
        /// The position goes to the panel as given, and the tooltip is always fixed. It is shown
        /// only while the mouse is over the control, and no position is stored.
        /// </summary>
        public void SetFunctionPointPosition(PointF position, ToolTipData[] tooltips)
        {
            if (IsMouseOnControl)
            {
                if (tooltips != null && tooltips.Length >= 1)
                    graphPanel.UpdateToolTip(position, ToolTipPriority.Low, tooltips, true);
            }
        }

        public void UpdateToolTip(PointF position, ToolTipPriority toolTipPriority)
        {
            UpdateToolTip(position, toolTipPriority, null);
        }


        /// <summary>
        /// Shows non-fixed tooltips. A null or empty array makes the call do nothing.
        /// </summary>
        public void UpdateToolTip(PointF position, ToolTipPriority toolTipPriority, ToolTipData[] tooltips)
        {
            if (tooltips != null && tooltips.Length >= 1)
            {
                graphPanel.UpdateToolTip(position, toolTipPriority, tooltips, false);
            }
        }
        #endregion

        /// <summary>
        /// Stores the visibility for the sub-ID and mirrors it on the matching check box. Only
        /// sub-IDs below gridLineVisibility.Count are accepted, and only 0, 1 and 2 have a check
        /// box.
        /// </summary>
        public void ShowAllObjectsWithSubId(byte ubSubId, bool show)
        {
            if (gridLineVisibility.Count > ubSubId)
            {
                // isInitialized stays true only while the check boxes are being set. The finally
                // block resets it even if a setter throws.
                isInitialized = true;
                try
                {
                    gridLineVisibility[ubSubId] = show;

                    switch (ubSubId)
                    {
                        case 0:
                            showSubIdCheckBox0.Checked = show;
                            break;
                        case 1:
                            gridCheckBox.Checked = show;
                            break;
                        case 2:
                            approximationCheckBox.Checked = show;
                            break;
                    }
                }
                finally
                {
                    isInitialized = false;
                }
            }
        }

        /// <summary>
        /// Apply moves the selected y scale with true, and reset moves it with false. Any other
        /// sender moves nothing but still raises ScaleChanged.
        /// </summary>
        internal void OnButtonClick(object sender, EventArgs e)
        {
            if (sender == applyButton)
            {
                yScale.MoveSelectedScale(true);
            }
            else if (sender == resetButton)
            {
                yScale.MoveSelectedScale(false);
            }
            RaiseScaleChanged(e);
        }

        /// <summary>
        /// Segments always use sub-index 0. If the ID is already registered, the existing segment
        /// is returned and the other arguments are ignored.
        /// </summary>
        public ISegment CreateSegment(int ID, float fStarPoint, float fEndPoint, Operabilities operability, Color gColor, Color mColor)
        {
            ISegment segment = null;
            UniqueId uniqueId = UniqueIdConversion.ConvertToUniqueId(ID, 0);
            if (segments.ContainsKey(uniqueId))
                return segments[uniqueId];
            else
                segment = new CurveSegment(uniqueId, this, fStarPoint, fEndPoint, ReferenceNativeTransform, XScale, YScale, gColor, mColor);
            // The bitwise test checks the Move flag alone, so Move combined with other flags still
            // gets a ControlPointManager wired to the updating and updated events.
            if (segment != null && (((int)operability) & ((int)Operabilities.Move)) == ((int)Operabilities.Move))
            {
                segment.Operations.Add(new ControlPointManager(
                    this,
                    this,
                    new FireDelegateUpdating(RaiseObjectsUpdating),
                    new FireDelegateUpdated(RaiseObjectsUpdated)
                    ));
            }

            // Registers the new segment, so later calls with the same ID return this instance.
            segments[uniqueId] = segment;
            return segment;
        }

        public void DeleteSegment(int ID)
        {
            // The ID must be registered, because segments is read by key without a check. The
            // segment is kept in LastSegments before it is removed from segments.
            UniqueId uniqueId = UniqueIdConversion.ConvertToUniqueId(ID, 0);
            if (selectedSegments.ContainsKey(uniqueId))
                selectedSegments.Remove(uniqueId);
            this.LastSegments[uniqueId] = segments[uniqueId];
            segments.Remove(uniqueId);
        }

        /// <summary>
        /// Only one segment can be selected at a time. Unknown IDs are ignored.
        /// </summary>
        public void SelectSegment(int ID, bool bSelect)
        {
            UniqueId uniqueId = UniqueIdConversion.ConvertToUniqueId(ID, 0);
            if (!segments.ContainsKey(uniqueId))
                return;
            ISegment iSegment = segments[uniqueId];
            if (bSelect)
            {
                // Selecting first switches every previously selected segment back to static and
                // clears the set.
                foreach (ISegment prevSegment in selectedSegments.Values)
                    prevSegment.CurveState.SwitchToStatic(prevSegment);
                selectedSegments.Clear();
                selectedSegments[uniqueId] = iSegment;
                iSegment.CurveState.SwitchToSelected(iSegment);
            }
            else
            {
                // Deselecting always removes the segment from the selection. A Forbidden segment
                // keeps its state and is not recorded in LastSegments.
                if (selectedSegments.ContainsKey(uniqueId))
                    selectedSegments.Remove(uniqueId);
                if (iSegment.CurveState.CurveStatus != CurveStatus.Forbidden)
                {
                    LastSegments[uniqueId] = iSegment;
                    iSegment.CurveState.SwitchToStatic(iSegment);
                }
            }
        }

        public void ChangeSegmentColor(int ID, bool bColor)
        {
            // Unknown IDs are ignored and leave every colour unchanged.
            UniqueId uniqueId = UniqueIdConversion.ConvertToUniqueId(ID, 0);
            if (segments.ContainsKey(uniqueId))
                segments[uniqueId].ChangeSegmentColor(bColor);
        }

        public ISegment GetSegment(int ID)
        {
            // Returns null, rather than throwing, for an unknown ID.
            UniqueId uniqueId = UniqueIdConversion.ConvertToUniqueId(ID, 0);
            if (segments.ContainsKey(uniqueId))
                return segments[uniqueId];
            return null;
        }

        public bool ContainSegment(int ID)
        {
            UniqueId uniqueId = UniqueIdConversion.ConvertToUniqueId(ID, 0);
            return segments.ContainsKey(uniqueId);
        }

        public void SetBoundary(int ID, float fStartPoint, float fEndPoint)
        {
            // Both ContainSegment and this lookup convert the ID with sub-index 0, so the check
            // matches the key that is used. Unknown IDs are ignored.
            UniqueId uniqueId = UniqueIdConversion.ConvertToUniqueId(ID, 0);
            if (ContainSegment(ID))
                segments[uniqueId].SetSegmentBoundry(fStartPoint, fEndPoint);
        }


    }
}
