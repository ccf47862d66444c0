/*
 * Handles mouse-down, mouse-move and mouse-up on the editor canvas: starting a modification or an
 * in-place edit, dragging the selected elements, rubber-band area selection, and snapping dragged
 * elements to snap lines. During a drag, each move computes an offset from the last drag point in
 * _dragInfo and adjusts it to the grid. The offset goes to the object-drag path, which moves the
 * selection once the offset passes DRAG_OFFSET, or otherwise to the area-drag path. Snapping state
 * lives in shared fields (_lineSnappedDirHor/_lineSnappedDirVer, _snapOutPrevX/_snapOutPrevY,
 * _slRender, _slContainer, _snapStartDone) and is cleared by SnapReset. On mouse-up the
 * accumulated move becomes undoable move actions, or the dragged area becomes the new selection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualEditor.OfflinePainting;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Visualization editor.
    /// </summary>
    public partial class VisualEditor : UserControl, IVisualEditor3
    {
        #region Mouse Handling
        /// <summary>
        /// Looks for a modifiable element under the point, by id when the list implements
        /// IVisualElemList5 and by index otherwise. Returns true when the press is consumed: a
        /// target was found, even if GetObjectToModify then yields null, which clears _veModify and
        /// resets the cursor. Returns false when nothing at the point can be modified.
        /// </summary>
        private bool StartModificationOnMouseDown(MessageType mtType, Point mouseOnCanvas, bool bShift, bool bControl)
        {
            int nModifyId;
            var lX = CurrentVisualElemList as IVisualElemList5;
            if (lX != null)
            {
                nModifyId = lX.FindToModifyId(mouseOnCanvas.X, mouseOnCanvas.Y);
            }
            else
            {
                nModifyId = CurrentVisualElemList.FindToModify(mouseOnCanvas.X, mouseOnCanvas.Y);
            }

            if (nModifyId >= 0)
            {
                // The modify state is captured before GetObjectToModify so that a switch from
                // not-modifying to modifying can be detected below.
                bool bWasModify = IsObjectModifyDone;
                if (GetObjectToModify() == null)
                {
                    _veModify = null;
                    SetCurrentCursor(-1, -1, bShift, bControl);
                    return true;
                }

                if (lX != null)
                {
                    _veModify = FindElementById(nModifyId);
                }
                else
                {
                    _veModify = CurrentVisualElemList.GetVisualElemToModify(nModifyId);
                }

                // Only when this call newly started a modification is the element list asked for
                // the cursor at the mouse position.
                if (!bWasModify && IsObjectModifyDone)
                {
                    CursorState nState = CursorState.ARROW;
                    CurrentVisualElemList.GetCursor(mouseOnCanvas.X, mouseOnCanvas.Y, ref nState);
                }

                // ObjectDragActivity acts only on START or MOVE, so setting IDLE keeps the
                // following mouse moves from treating this gesture as an object move.
                _dragInfo.ObjectDrag = DragType.IDLE;
                _veModify.GetModifyPoint(out _nModifyPoint, out _pElemPoint);
                // The modify point is fetched before re-dispatching, and HandleMouse takes control
                // coordinates, hence the conversion from canvas coordinates.
                HandleMouse(mtType, PointToControl(mouseOnCanvas));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds an editable element under the point, with its area returned through the ref
        /// rectangle. Acts only with neither Shift nor Control held, and returns true when the
        /// press was turned into an edit.
        /// </summary>
        private bool StartEditOnMouseDown(Point mouseOnCanvas, bool bShift, bool bControl)
        {
            int nEditId;
            Rectangle area = Rectangle.Empty;
            var lX = CurrentVisualElemList as IVisualElemList5;
            if (lX != null)
            {
                nEditId = lX.FindToEditId(mouseOnCanvas.X, mouseOnCanvas.Y, ref area);
            }
            else
            {
                nEditId = CurrentVisualElemList.FindToEdit(mouseOnCanvas.X, mouseOnCanvas.Y, ref area);
            }

            if (nEditId >= 0 && !bShift && !bControl)
            {
                if (lX != null)
                {
                    _veEdit = FindElementById(nEditId);
                }
                else
                {
                    _veEdit = CurrentVisualElemList.GetVisualElemToModify(nEditId);
                }
                
                // The previous selection is cleared so that the edit target ends up selected on
                // its own.
                SelectAll(false);
                // A non-installed element is reported as a missing-element warning and _veEdit is
                // cleared, yet point selection, OpenEdit, the property view refresh and the
                // repaint still run.
                if (Utilities.IsElementInstalled(_veEdit.TypeName))
                {
                    _veEdit.Selected = true;
                    if (_veEdit is IVisualElem15)
                        ((IVisualElem15)_veEdit).FirstSelected = true;
                }
                else
                {
                    _missingElementsReporting.ReportMissing(_veEdit.ElementName, _metaObject.ProjectHandle, _metaObject.ObjectGuid, Severity.Warning);
                    _veEdit = null;
                }

                // Shift and Control are both false in this branch, so this is a plain point
                // selection.
                CurrentVisualElemList.Select(this, mouseOnCanvas.X, mouseOnCanvas.Y, bShift, bControl);
                this.OpenEdit();
                UpdatePropertyView();
                this.Invalidate();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Brings the property view forward and rebuilds _elemsBeforeMove from the current
        /// selection. It only ever clears bValidSelection: with exactly one GroupBox selected, the
        /// selection counts as invalid unless the mouse is on that box's drag symbol.
        /// </summary>
        private void ElaborateSelected(Point mouseOnCanvas, ref bool bValidSelection)
        {
            IPropertyViewEx3 pv = this.AssurePropertyViewShown() as IPropertyViewEx3;
            pv?.CheckEditorViewInFront();
            _elemsBeforeMove.Clear();

            IVisualElem[] iSel = this.CurrentVisualElemList.SelectedElements;

            foreach (IVisualElem elem in iSel)
            {
                this.ElaborateSelectedElem(elem);
            }

            // The element name is compared exactly and case-sensitively.
            if (iSel.Length == 1 && iSel[0].ElementName.Equals("GroupBox"))
            {
                this.ElaborateSelectedElemGroupBox(iSel[0], mouseOnCanvas, ref bValidSelection);
            }
        }

        /// <summary>
        /// Marks the element as selected in the web-based editor when one exists, and reports it if
        /// its type is not installed. Its pre-move rectangle is stored only under the device image
        /// limit, so _elemsBeforeMove then holds one rectangle per selected element in selection
        /// order, which ObjectDragReset relies on by index.
        /// </summary>
        private void ElaborateSelectedElem(IVisualElem elem)
        {
            Rectangle elemRect = Rectangle.Empty;

            this.WebBasedEditorIf?.PaintElementSelection(elem);
            if (!Utilities.IsElementInstalled(elem.TypeName))
            {
                this._missingElementsReporting.ReportMissing(elem.ElementName, this._metaObject.ProjectHandle, this._metaObject.ObjectGuid, Severity.Warning);
            }
            if (this._offlineRenderer.IsDeviceImageLimit)
            {
                elem.GetRect(ref elemRect, false, false);
                this._elemsBeforeMove.Add(elemRect);
            }
        }

        /// <summary>
        /// Builds the GroupBox drag-symbol hit box, a square of DRAGGING_SYMBOL_WIDTH_AND_HIGHT
        /// shifted 10 right and 8 up from the box origin. For example, a box at (100,50) gives a
        /// symbol box starting at (110,42). Elements that are not IVisualElem15 leave
        /// bValidSelection untouched.
        /// </summary>
        private void ElaborateSelectedElemGroupBox(IVisualElem elem, Point mouseOnCanvas, ref bool bValidSelection)
        {
            Rectangle elemRect = Rectangle.Empty;
            var elemGroup = elem as IVisualElem15;
            if (elemGroup != null)
            {
                elemGroup.GetRect(ref elemRect, true, true, true);
                elemRect.Width = DRAGGING_SYMBOL_WIDTH_AND_HIGHT;
                elemRect.Height = DRAGGING_SYMBOL_WIDTH_AND_HIGHT;
                elemRect.X += 10;
                elemRect.Y += (-8);
                if (!elemRect.Contains(mouseOnCanvas))
                {
                    bValidSelection = false;
                }
            }
        }

        /// <summary>
        /// Offsets are measured from the last drag point (XDrag/YDrag), and the grid adjustment
        /// runs only for a nonzero offset. A true result from the object path ends handling, with
        /// no area drag and no auto-scroll.
        /// </summary>
        private bool HM_ElemNotMod_MouseMove(MessageType mtType, Point mouseOnCanvas, bool bShift, bool bControl)
        {
            if (_dragInfo.DuringDragOperation)
            {
                int xOff, yOff;
                xOff = mouseOnCanvas.X - _dragInfo.XDrag;
                yOff = mouseOnCanvas.Y - _dragInfo.YDrag;
                if (xOff != 0 || yOff != 0)
                    GetGridOffset(ref xOff, ref yOff);

                if (ObjectDragActivity(mtType, mouseOnCanvas, xOff, yOff, bShift, bControl))
                    return true;
                AreaDragActivity(mouseOnCanvas);
            }

            // Auto-scroll runs only while a drag is still in progress after the move has been
            // processed.
            if (_dragInfo.DuringDragOperation)
            {
                MaybePerformAutoScroll(PointToControl(mouseOnCanvas));
            }

            return false;
        }

        /// <summary>
        /// Runs the object-drag state machine: START changes to MOVE once either offset exceeds
        /// DRAG_OFFSET in absolute value. Returns true to stop the caller when there is no object
        /// to modify (the drag is reset), or during MOVE when the meta object is absent or not
        /// modifiable.
        /// </summary>
        private bool ObjectDragActivity(MessageType mtType, Point mouseOnCanvas, int xOff, int yOff, bool bShift, bool bControl)
        {
            // Snapping is initialised at most once per gesture, guarded by _snapStartDone.
            ObjectDragActivity_Start(mouseOnCanvas);
            if (_dragInfo.ObjectDrag == DragType.START && (Math.Abs(xOff) > DRAG_OFFSET || Math.Abs(yOff) > DRAG_OFFSET))
            {
                bool bWasModified = IsObjectModifyDone;
                _dragInfo.ObjectDrag = DragType.MOVE;
                if (GetObjectToModify() == null)
                {
                    SetCurrentCursor(-1, -1, bShift, bControl);
                    _dragInfo.ResetDrag();
                    return true;
                }

                // If the move itself began the modification, snapping is restarted from the drag
                // start point stored in _mouseOnCanvasStart.
                if (!bWasModified && IsObjectModifyDone)
                {
                    ObjectDragActivity_StartSnap(_mouseOnCanvasStart);
                }
                // On an axis that holds a snap line, CheckForExitSnap applies any release movement
                // itself and zeroes that axis's offset, so the first move below only carries free
                // axes.
                CheckForExitSnap(mtType, mouseOnCanvas, bShift, bControl, ref xOff, ref yOff);

                ObjectDragStart(mtType, mouseOnCanvas, xOff, yOff, bShift);
                return false;
            }
            if (_dragInfo.ObjectDrag == DragType.MOVE)
            {
                if (_metaObject == null || !_metaObject.IsToModify)
                {
                    return true;
                }

                ObjectDragActivity_Move(mtType, mouseOnCanvas, xOff, yOff, bShift, bControl);
            }
            return false;
        }

        /// <summary>
        /// _snapStartDone is cleared only by SnapReset, so this start step runs once until the snap
        /// state is reset.
        /// </summary>
        private void ObjectDragActivity_Start(Point mouseOnCanvas)
        {
            if (_dragInfo.ObjectDrag == DragType.START && !_snapStartDone)
            {
                _snapStartDone = true;
                _mouseOnCanvasStart = mouseOnCanvas;
                ObjectDragActivity_StartSnap(_mouseOnCanvasStart);
                this.PerformSnapActivity(SnapActivityType.LineElab, mouseOnCanvas);
            }
        }

        /// <summary>
        /// Clears the previous snap visuals, then starts and checks snapping at the given point; if
        /// the check reports a snap, the snapped lines are recorded.
        /// </summary>
        private void ObjectDragActivity_StartSnap(Point mousePos)
        {
            SnapLineHelper.SnapLineVisualElement.Clear();
            this.PerformSnapActivity(SnapActivityType.SnapStart, mousePos, out _);
            if (this.PerformSnapActivity(SnapActivityType.SnapCheck, mousePos, out _))
            {
                this.AfterSnappingPerformed(mousePos);
            }
        }

        /// <summary>
        /// Exits from held snaps are handled first. When SnapMove snaps and a new or changed line
        /// is captured, the system pointer is shifted by the container's offsets and each nonzero
        /// snap offset replaces the drag offset for its axis. When there is no snap but an approach
        /// direction is reported, the snap state is partly reset, which re-bases the drag point.
        /// The move is then applied and the snap lines rebuilt.
        /// </summary>
        private void ObjectDragActivity_Move(MessageType mtType, Point mouseOnCanvas, int xOff, int yOff, bool bShift, bool bControl)
        {
            CheckForExitSnap(mtType, mouseOnCanvas, bShift, bControl, ref xOff, ref yOff);
            if (this.PerformSnapActivity(SnapActivityType.SnapMove, mouseOnCanvas, out SnapLineApproachDirections direction))
            {
                if (SnapLineContainer != null && this.AfterSnappingPerformed(mouseOnCanvas))
                {
                    MoveCursor(SnapLineContainer.OffsetDirHorizontal, SnapLineContainer.OffsetDirVertical);
                    if (SnapLineContainer.OffsetDirHorizontal != 0)
                    {
                        xOff = SnapLineContainer.OffsetDirHorizontal;
                    }

                    if (SnapLineContainer.OffsetDirVertical != 0)
                    {
                        yOff = SnapLineContainer.OffsetDirVertical;
                    }
                }
            }
            else if (direction != SnapLineApproachDirections.None)
            {
                this.SnapReset(mouseOnCanvas, false, false);
            }

            this.ObjectDragMove(mtType, mouseOnCanvas, xOff, yOff, bShift, bControl);
            this.PerformSnapActivity(SnapActivityType.LineElab, mouseOnCanvas, out SnapLineApproachDirections _);
        }

        /// <summary>
        /// Only axes that currently hold a snap line are checked, and only while a container
        /// exists.
        /// </summary>
        private void CheckForExitSnap(MessageType mtType, Point mouseOnCanvas, bool bShift, bool bControl, ref int xOff, ref int yOff)
        {
            if (SnapLineContainer != null)
            {
                if (_lineSnappedDirHor != null)
                {
                    CheckForExitSnap_H(mtType, mouseOnCanvas, bShift, bControl, ref xOff);
                }

                if (_lineSnappedDirVer != null)
                {
                    CheckForExitSnap_V(mtType, mouseOnCanvas, bShift, bControl, ref yOff);
                }
            }
        }

        /// <summary>
        /// Two exit rules are measured from _snapOutPrevX. With SnapInSensArea, moving farther than
        /// GetDistForNewSnapInArea while the container reports more in the snapping area releases
        /// the snap with a one-pixel nudge in the movement direction. Moving beyond
        /// SnapsSnappingDistance releases it with the full distance: with _snapOutPrevX 200, mouse
        /// X 212 and distance 10, xOff 12 is applied.
        /// </summary>
        private void CheckForExitSnap_H(MessageType mtType, Point mouseOnCanvas, bool bShift, bool bControl, ref int xOff)
        {
            if (_lineSnappedDirHor != null && OptionHelper.SnapInSensArea)
            {
                int mth = this.GetDistForNewSnapInArea();
                if (Math.Abs(mouseOnCanvas.X - _snapOutPrevX) > mth &&
                    SnapLineContainer.IsMoreInSnappingArea(true))
                {
                    xOff = mouseOnCanvas.X - _snapOutPrevX > 0 ? 1 : -1;
                    this.CheckForExitSnap_H_Out(mtType, mouseOnCanvas, bShift, bControl, xOff);
                }
            }
            // The first exit clears _lineSnappedDirHor, so this second exit cannot also fire in
            // the same call.
            if (_lineSnappedDirHor != null && Math.Abs(mouseOnCanvas.X - _snapOutPrevX) > OptionHelper.SnapsSnappingDistance)
            {
                xOff = mouseOnCanvas.X - _snapOutPrevX;
                this.CheckForExitSnap_H_Out(mtType, mouseOnCanvas, bShift, bControl, xOff);

            }
            // xOff is always zeroed on return, so the caller adds no further horizontal movement;
            // any release movement has already been applied above.
            xOff = 0;
        }

        /// <summary>
        /// The held line is dropped before the move, then the helper is told the horizontal axis
        /// snapped out.
        /// </summary>
        private void CheckForExitSnap_H_Out(MessageType mtType, Point mouseOnCanvas, bool bShift, bool bControl, int xOff)
        {
            _lineSnappedDirHor = null;
            ObjectDragMove(mtType, mouseOnCanvas, xOff, 0, bShift, bControl);
            this.SnapLineHelper.SnappedOutDone(true, true);
        }

        /// <summary>
        /// Vertical counterpart of CheckForExitSnap_H, using _snapOutPrevY and yOff with the same
        /// two exit rules, and yOff always zeroed on return.
        /// </summary>
        private void CheckForExitSnap_V(MessageType mtType, Point mouseOnCanvas, bool bShift, bool bControl, ref int yOff)
        {
            if (_lineSnappedDirVer != null && OptionHelper.SnapInSensArea)
            {
                int mth = GetDistForNewSnapInArea();
                if (Math.Abs(mouseOnCanvas.Y - _snapOutPrevY) > mth &&
                    SnapLineContainer.IsMoreInSnappingArea(false))
                {
                    yOff = mouseOnCanvas.Y - _snapOutPrevY > 0 ? 1 : -1;
                    this.CheckForExitSnap_V_Out(mtType, mouseOnCanvas, bShift, bControl, yOff);
                }
            }
            if (_lineSnappedDirVer != null && Math.Abs(mouseOnCanvas.Y - _snapOutPrevY) > OptionHelper.SnapsSnappingDistance)
            {
                yOff = mouseOnCanvas.Y - _snapOutPrevY;
                this.CheckForExitSnap_V_Out(mtType, mouseOnCanvas, bShift, bControl, yOff);

            }
            yOff = 0;
        }

        /// <summary>
        /// Drops the vertical line, moves only along Y, then notifies the helper for the vertical
        /// axis.
        /// </summary>
        private void CheckForExitSnap_V_Out(MessageType mtType, Point mouseOnCanvas, bool bShift, bool bControl, int yOff)
        {
            _lineSnappedDirVer = null;
            ObjectDragMove(mtType, mouseOnCanvas, 0, yOff, bShift, bControl);
            this.SnapLineHelper.SnappedOutDone(false, true);
        }

        /// <summary>
        /// Both axes are always evaluated before the SnapReset activity runs. Returns true if
        /// either axis captured a new or different line.
        /// </summary>
        private bool AfterSnappingPerformed(Point mouseOnCanvas)
        {
            bool bResult = false;
            this.AfterSnappingPerformed_Hor(mouseOnCanvas, ref bResult);
            this.AfterSnappingPerformed_Ver(mouseOnCanvas, ref bResult);
            this.PerformSnapActivity(SnapActivityType.SnapReset, mouseOnCanvas, out SnapLineApproachDirections _);
            return bResult;
        }

        /// <summary>
        /// Captures the container's horizontal line when none is held, or replaces a held line that
        /// IsLineEqualHorizontalDir reports as different. _snapOutPrevX becomes the snapped X, e.g.
        /// mouse 195 plus offset 5 gives 200. If the container line is null in the replace branch,
        /// the held line becomes null and ret is left unchanged.
        /// </summary>
        private void AfterSnappingPerformed_Hor(Point mouseOnCanvas, ref bool ret)
        {
            if (_lineSnappedDirHor == null && SnapLineContainer?.SnapLineDirHorizontal != null)
            {
                _lineSnappedDirHor = SnapLineContainer?.SnapLineDirHorizontal;
                if (_lineSnappedDirHor != null)
                {
                    _snapOutPrevX = mouseOnCanvas.X + SnapLineContainer.OffsetDirHorizontal;
                    ret = true;
                }
            }
            else if (_lineSnappedDirHor != null && !_lineSnappedDirHor.IsLineEqualHorizontalDir(SnapLineContainer?.SnapLineDirHorizontal))
            {
                _lineSnappedDirHor = SnapLineContainer?.SnapLineDirHorizontal;
                if (_lineSnappedDirHor != null)
                {
                    _snapOutPrevX = mouseOnCanvas.X + SnapLineContainer.OffsetDirHorizontal;
                    ret = true;
                }
            }
        }

        /// <summary>
        /// Vertical counterpart of AfterSnappingPerformed_Hor, storing the snapped Y in
        /// _snapOutPrevY.
        /// </summary>
        private void AfterSnappingPerformed_Ver(Point mouseOnCanvas, ref bool ret)
        {
            if (_lineSnappedDirVer == null && SnapLineContainer?.SnapLineDirVertical != null)
            {
                _lineSnappedDirVer = SnapLineContainer?.SnapLineDirVertical;
                if (_lineSnappedDirVer != null)
                {
                    _snapOutPrevY = mouseOnCanvas.Y + SnapLineContainer.OffsetDirVertical;
                    ret = true;
                }
            }
            else if (_lineSnappedDirVer != null && !_lineSnappedDirVer.IsLineEqualVerticalDir(SnapLineContainer?.SnapLineDirVertical))
            {
                _lineSnappedDirVer = SnapLineContainer?.SnapLineDirVertical;
                if (_lineSnappedDirVer != null)
                {
                    _snapOutPrevY = mouseOnCanvas.Y + SnapLineContainer.OffsetDirVertical;
                    ret = true;
                }
            }
        }

        /// <summary>
        /// Shifts the system pointer by the given amounts from its current screen position.
        /// </summary>
        private void MoveCursor(int xOff, int yOff)
        {
            Cursor.Position = new Point(Cursor.Position.X + xOff, Cursor.Position.Y + yOff);
        }

        /// <summary>
        /// The first move after an area-drag start begins the rectangle; later moves extend it.
        /// </summary>
        private void AreaDragActivity(Point mouseOnCanvas)
        {
            if (_dragInfo.AreaDrag == DragType.START)
            {
                _dragInfo.StartMoveAreaDrag(mouseOnCanvas.X, mouseOnCanvas.Y);
            }
            else if (_dragInfo.AreaDrag == DragType.MOVE)
            {
                _dragInfo.MoveAreaDrag(mouseOnCanvas.X, mouseOnCanvas.Y);
            }
        }

        /// <summary>
        /// Applies the first drag offset to the selection and adds it to the drag totals. The
        /// status bar shows the origin of the element under the mouse, or the mouse point when
        /// there is none, looked up by id when IVisualElemList5 is available.
        /// </summary>
        private void ObjectDragStart(MessageType mtType, Point mouseOnCanvas, int xOff, int yOff, bool bShift)
        {
            Rectangle statusRect = Rectangle.Empty;
            this.OffsetSelectionInElementList(xOff, yOff, bShift, mtType);
            _dragInfo.IncrementObjectDrag(xOff, yOff);
            int nElemId;
            var lX = CurrentVisualElemList as IVisualElemList5;
            if (lX != null)
            {
                nElemId = lX.FindElementId(mouseOnCanvas.X, mouseOnCanvas.Y);
            }
            else
            {
                nElemId = CurrentVisualElemList.FindElement(mouseOnCanvas.X, mouseOnCanvas.Y);
            }

            if (nElemId < 0)
            {
                statusRect.X = mouseOnCanvas.X;
                statusRect.Y = mouseOnCanvas.Y;
            }
            else if (lX != null)
            {
                FindElementById(nElemId).GetRect(ref statusRect, false, false);
            }
            else
            {
                CurrentVisualElemList.GetVisualElem(nElemId).GetRect(ref statusRect, false, false);
            }
            this.UpdateStatusByPos(statusRect.X, statusRect.Y, nElemId);
        }

        /// <summary>
        /// Moves the selection only for a nonzero offset; the status lookup here always uses the
        /// index-based FindElement/GetVisualElem. The cursor and ungroup info are updated even when
        /// nothing moved.
        /// </summary>
        private void ObjectDragMove(MessageType mtType, Point mouseOnCanvas, int xOff, int yOff, bool bShift, bool bControl)
        {
            if (xOff != 0 || yOff != 0)
            {
                this.OffsetSelectionInElementList(xOff, yOff, bShift, mtType);
                _dragInfo.IncrementObjectDrag(xOff, yOff);
                Rectangle statusRect = Rectangle.Empty;
                int nElemId = CurrentVisualElemList.FindElement(mouseOnCanvas.X, mouseOnCanvas.Y);
                if (nElemId < 0)
                {
                    statusRect.X = mouseOnCanvas.X;
                    statusRect.Y = mouseOnCanvas.Y;
                }
                else
                {
                    CurrentVisualElemList.GetVisualElem(nElemId).GetRect(ref statusRect, false, false);
                }
                this.UpdateStatusByPos(statusRect.Left, statusRect.Top, nElemId);
            }
            this.SetCursorAndUngroupInfo(mouseOnCanvas.X, mouseOnCanvas.Y, bShift, bControl);
        }

        /// <summary>
        /// A non-null _slRender means snap lines are drawn, so a repaint is needed even without a
        /// move or area selection. Offsets come from the last drag point and are dropped when
        /// SnapReset reports it released a held snap line.
        /// </summary>
        private void HM_ElemNotMod_MouseUp(MessageType mtType, Point mouseOnCanvas, bool bShift)
        {
            bool bselect = false;
            bool bSnapInvalidState = false;
            if (_slRender != null)
            {
                bSnapInvalidState = true;
            }
            int xOff = mouseOnCanvas.X - _dragInfo.XDrag;
            int yOff = mouseOnCanvas.Y - _dragInfo.YDrag;

            if (SnapReset(mouseOnCanvas, true, true))
            {
                xOff = yOff = 0;
            }

            if (_dragInfo.ObjectDrag == DragType.MOVE)
            {
                this.ObjectDragReset(mtType, mouseOnCanvas, xOff, yOff, bShift);
                bselect = true;
            }
            
            if (_dragInfo.AreaDrag == DragType.MOVE)
            {
                this.AreaDragReset(mouseOnCanvas, bShift);
                bselect = true;
            }
            // Drag state is reset and the web-based editor told no drag is active, whether or not
            // anything moved.
            _dragInfo.ResetDrag();
            this.WebBasedEditorIf?.SetMouseDragInformation(0);
            if (bselect)
            {
                this.UpdatePropertyView();
            }
            // Invalidate and Update together force an immediate repaint, for example to clear the
            // drawn snap lines.
            if (bselect || bSnapInvalidState)
            {
                this.Invalidate();
                this.Update();
            }
        }

        /// <summary>
        /// Releases any held snap lines and returns true if one was held. Outside mouse-up, the
        /// drag reference point is re-based to the current mouse so later offsets start from here.
        /// The web-based editor's snap lines are removed unless this is a mouse-up with
        /// SnapsForceVisible. A full reset also drops the container, the dummy element and the last
        /// start type, so the SnapLineContainer getter creates a new container.
        /// </summary>
        private bool SnapReset(Point mouseOnCanvas, bool full, bool isMouseUp)
        {
            bool ret = false;
            if (_lineSnappedDirHor != null)
            {
                _lineSnappedDirHor = null;
                if (!isMouseUp)
                {
                    _dragInfo.SetDrag(mouseOnCanvas.X, mouseOnCanvas.Y);
                }
                ret = true;
                this.SnapLineHelper.SnappedOutDone(true, false);
            }
            if (_lineSnappedDirVer != null)
            {
                _lineSnappedDirVer = null;
                if (!isMouseUp)
                {
                    _dragInfo.SetDrag(mouseOnCanvas.X, mouseOnCanvas.Y);
                }
                ret = true;
                this.SnapLineHelper.SnappedOutDone(false, false);
            }
            _slRender = null;
            if (!(isMouseUp && OptionHelper.SnapsForceVisible))
            {
                this.HandleSnapInWebBasedEditor(_slRender);
            }
            _snapStartDone = false;
            if (full)
            {
                _slContainer = null;
                _visDummyElem = null;
                _lastStartType = SnapActivityType.None;
            }

            return ret;
        }

        /// <summary>
        /// Grid-adjusts the final offset, applies it to the selection, then sets the end point to
        /// the drag point plus the offset. For example, XStart 100, XDrag 140 and xOff 5 give a
        /// move from 100 to 145. One MoveVisualElemAction per selected element is built from the
        /// drag start to that point and run through PerformUndoActions.
        /// </summary>
        private void ObjectDragReset(MessageType mtType, Point mouseOnCanvas, int xOff, int yOff, bool bShift)
        {
            _dragInfo.ObjectDrag = DragType.IDLE;
            GetGridOffset(ref xOff, ref yOff);
            OffsetSelectionInElementList(xOff, yOff, bShift, mtType);

            mouseOnCanvas.X = _dragInfo.XDrag + xOff;
            mouseOnCanvas.Y = _dragInfo.YDrag + yOff;

            Point newStartPoint = mouseOnCanvas;
            IVisualElem[] iSelectedElements = CurrentVisualElemList.SelectedElements;
            IUndoableAction[] undoArray = new IUndoableAction[iSelectedElements.Length];

            for (int i = 0; i < iSelectedElements.Length; i++)
            {
                var element = iSelectedElements[i];
                // Under the device image limit with one stored rectangle per element, each
                // element's offset from the start is passed through
                // CheckHorizontalMoving/CheckVerticalMoving against its pre-move rectangle and
                // DeviceImageSize.
                if (this._offlineRenderer.IsDeviceImageLimit && _elemsBeforeMove.Count == iSelectedElements.Length)
                {
                    xOff = CheckHorizontalMoving(mouseOnCanvas.X - _dragInfo.XStart, _elemsBeforeMove[i], _offlineRenderer.DeviceImageSize);
                    yOff = CheckVerticalMoving(mouseOnCanvas.Y - _dragInfo.YStart, _elemsBeforeMove[i], _offlineRenderer.DeviceImageSize);
                    newStartPoint.X = _dragInfo.XStart + xOff;
                    newStartPoint.Y = _dragInfo.YStart + yOff;
                }
                MoveVisualElemAction moveAction = new MoveVisualElemAction(this, FindElementId(element),
                    new Point(_dragInfo.XStart, _dragInfo.YStart), newStartPoint);

                undoArray[i] = moveAction;
            }
            this.PerformUndoActions(undoArray, false);
            this.GroupOrUngroupIfNecessary(bShift);
        }

        /// <summary>
        /// Finalizes the rubber band, selects the elements in the rectangle with Shift passed on,
        /// reports missing types and repaints the selection in the web-based editor.
        /// </summary>
        private void AreaDragReset(Point mouseOnCanvas, bool bShift)
        {
            _dragInfo.FinishAreaDrag(mouseOnCanvas.X, mouseOnCanvas.Y);
            Rectangle selRect = _dragInfo.SelectionRect;
            CurrentVisualElemList.SelectRect(ref selRect, bShift);

            CheckSelectionForInstalledElements();
            this.WebBasedEditorIf?.PaintSelectedElements(CurrentVisualElemList.SelectedElements);
        }
        #endregion

        #region Editor Drawing
        /// <summary>
        /// Created lazily and stays null while there is no current visual meta object, which is why
        /// callers use null checks; a full SnapReset discards it.
        /// </summary>
        private SnapLinesContainer SnapLineContainer
        {
            get
            {
                if (_slContainer == null && CurrentVisualMetaObject != null)
                {
                    _slContainer = new SnapLinesContainer(this.SnapLineHelper);
                }

                return _slContainer;
            }
        }

        /// <summary>
        /// Created lazily on first use around _offlineRenderer and kept for the editor's lifetime,
        /// as nothing here resets it.
        /// </summary>
        private SnapLinesHelper SnapLineHelper
        {
            get
            {
                if (_slHelper == null)
                {
                    _slHelper = new SnapLinesHelper(_offlineRenderer);
                }

                return _slHelper;
            }
        }

        /// <summary>
        /// These activities count as snap starts in addition to SnapStart.
        /// </summary>
        private bool IsStartAsPointActivity(SnapActivityType activity)
        {
            return activity == SnapActivityType.SnapStartAsEdge ||
                   activity == SnapActivityType.SnapStartAsDragDrop ||
                   activity == SnapActivityType.SnapStartAsDragResize;
        }

        /// <summary>
        /// Overload with no forced approach direction that discards the direction result.
        /// </summary>
        private bool PerformSnapActivity(SnapActivityType activity, Point mousePos)
        {
            return PerformSnapActivity(activity, mousePos, SnapLineApproachDirections.None, out _);
        }

        /// <summary>
        /// Overload with no forced approach direction that returns the direction result.
        /// </summary>
        private bool PerformSnapActivity(SnapActivityType activity, Point mousePos, out SnapLineApproachDirections direction)
        {
            return PerformSnapActivity(activity, mousePos, SnapLineApproachDirections.None, out direction);
        }

        /// <summary>
        /// Does nothing and returns false, with direction None, when snaps are hidden or snapping
        /// is stopped by key. Start activities record _lastStartType, bind the current list and
        /// container to the helper and reset its state; only drag-drop and drag-resize starts pass
        /// the dummy element. LineElab adds distance lines, stores the render in _slRender and
        /// forwards it to the web-based editor.
        /// </summary>
        private bool PerformSnapActivity(SnapActivityType activity, Point mousePos, SnapLineApproachDirections dirToForce, out SnapLineApproachDirections direction)
        {
            bool ret = false;
            direction = SnapLineApproachDirections.None;
            var lineHelper = this.SnapLineHelper;
            if (Utilities.isSnapsVisible() && !this.IsSnappingStopByKey(activity, mousePos))
            {
                IVisualElem visDummyElem = null;
                if (activity == SnapActivityType.SnapStart || IsStartAsPointActivity(activity))
                {
                    _lastStartType = activity;
                    lineHelper.VisualElemList = CurrentVisualElemList;
                    lineHelper.SlContainer = SnapLineContainer;
                    this.DoResetForStart();
                    if (activity == SnapActivityType.SnapStartAsDragDrop || activity == SnapActivityType.SnapStartAsDragResize)
                    {
                        visDummyElem = _visDummyElem;
                    }
                }

                ret = lineHelper.DoActivity(activity, mousePos, visDummyElem, HM_ElemMod_Snapping_GetEdge(), dirToForce, out direction);

                if (activity == SnapActivityType.LineElab)
                {
                    lineHelper.AddDistanceLines(SnapLineContainer?.DistanceLinesHorizontal, SnapLineContainer?.DistanceLinesVertical);
                    _slRender = lineHelper.Render;
                    this.HandleSnapInWebBasedEditor(_slRender);
                }
            }

            return ret;
        }

        /// <summary>
        /// Does nothing without a web-based editor; otherwise it draws the render's lines with the
        /// configured colours and draw type, or removes the lines when render is null.
        /// </summary>
        private void HandleSnapInWebBasedEditor(SnapLinesRender render)
        {
            if (WebBasedEditorIf != null)
            {
                if (render != null)
                {
                    this.GetSnapLinesColor(out Color colDist, out Color col, out SnapLineDrawType type);
                    WebBasedEditorIf.SnapLinesRender(render.Lines, colDist, col, type);
                }
                else
                {
                    WebBasedEditorIf.SnapLinesRemove();
                }
            }
        }
        #endregion
    }
}
