  /*
   * Handles mouse input on the editor canvas for two situations: when an element is being modified
   * through one of its handles, and when no element is being modified. In the modify path, each
   * down, move and up message first goes to the element's own handler; snapping then adjusts the
   * mouse point; the element applies the change; and an undo action is recorded once the element
   * reports that the change is complete. Snapping relies on shared fields that must carry over
   * from mouse-down to mouse-up, so the down handler has to run before the move and up handlers:
   * the grabbed handle, the start offset, the last mouse position, the snapped lines and the
   * snap-out reference points. In the no-modify path, a mouse-down closes any open edit box, then
   * tries to start a modification, then an edit, then a selection. After a selection it starts
   * either an object drag or an area drag.
   */
  using System;
  using System.Drawing;
  using System.Drawing.Printing;
  using System.Windows.Forms;
  using PELTELOR.ElreVia.Core.Objects;

  namespace PELTELOR.ElreVia.VisualEditor
  {
    #region VisualEditor
    public partial class VisualEditor : UserControl, IVisualEditor3, IVisualEditorCopyPasteCounter
    {
      #region ElemMod
      /// <summary>
      /// HandleMouse - Element = modify
      /// </summary>
      /// <param name="mtType">Messagetype (d,m,u)</param>
      /// <param name="mouseOnCanvas">Mouse-position [canvas-logical-coordinates]</param>
      /// <param name="bShift">Shift was pressed</param>
      /// <param name="bControl">Control was pressed</param>
      private void HM_ElemMod(VisualElem.MessageType mtType, Point mouseOnCanvas, bool bShift, bool bControl)
      {
        // Normaly shouldn't be possible
        if (GetObjectToModify() == null)
        {
          // Clearing the element here ends the modification, so later messages no longer take this
          // path.
          _veModify = null;
          SetCurrentCursor(-1, -1, bShift, bControl);
          return;
        }
        // The position snapshot is taken only on mouse-down and before the element is looked up
        // again, so on release it holds the element's position at the start of the drag.
        if (mtType == VisualElem.MessageType.MouseDown)
          _lastPositionInfo = (_veModify as VisualElem.IVisualElemUndoRedo)?.CreatePositionInfoObject();

        // Looks the element up again in the current list by its identification; if it is not
        // found, this message is dropped and the property view is not updated.
        _veModify = FindElementByIdentification(_veModify.Identification);
        if (_veModify == null)
          return;

        Point pOldElemPoint = Point.Empty;
        // On release, the previous handle point is kept as the "before" point for the undo action,
        // and the fields are then refreshed from the element.
        if (mtType == VisualElem.MessageType.MouseUp)
        {
          pOldElemPoint = new Point(_pElemPoint.X, _pElemPoint.Y);
          _veModify.GetModifyPoint(out _nModifyPoint, out _pElemPoint);
        }

        // A true result from the element's own handler skips snapping, the standard element
        // handling and the undo recording for this message.
        if (HM_ElemMod_HandleMouse(mtType, mouseOnCanvas, bShift, bControl) == false)
        {

          bool bSnapDoRestart = false;
          bool bSnapDoInvalidate = false;
          // The mouse point is passed by reference, so snapping can shift it before the element
          // sees it; on mouse-up it is replaced by the last position stored in _pLast.
          HM_ElemMod_Snapping(mtType, null, ref mouseOnCanvas, ref bSnapDoRestart, ref bSnapDoInvalidate);

          // When the element reports the change as finished, an undo action is recorded and
          // _veModify is cleared.
          if (_veModify.HandleMouse(this, mtType, mouseOnCanvas.X, mouseOnCanvas.Y))
            HM_ElemMod_PerformAction(pOldElemPoint, bShift, bControl);

          // The last position, after snapping, is used on the next mouse-up and to hold an axis
          // steady while the element stays snapped to a line.
          _pLast = mouseOnCanvas;

          if (bSnapDoInvalidate)
            this.Invalidate();

          // A restart re-anchors snapping at the current, possibly corrected, point.
          if (bSnapDoRestart)
            PerformSnapActivity(OfflinePainting.SnapActivityType.SnapReStartAsPoint, mouseOnCanvas, out _);
        }
        else if (mtType == VisualElem.MessageType.MouseDown)
          WebBasedEditorIf?.SetMouseDragInformation(1);


        // Runs on every path that reaches this point, including the one where the element's own
        // handler took over.
        UpdatePropertyView();
      }

      /// <summary>
      /// Handle mouse at element to modify
      /// </summary>
      /// <param name="mtType">Messagetype (d,m,u)</param>
      /// <param name="mouseOnCanvas">Mouse-position [canvas-logical-coordinates]</param>
      /// <param name="bShift">Shift was pressed</param>
      /// <param name="bControl">Control was pressed</param>
      /// <returns>Should checks "Is edit point?", "Is modify point?" or "Is Movable by click?" be ignored?<br/></returns>
      private bool HM_ElemMod_HandleMouse(VisualElem.MessageType mtType, Point mouseOnCanvas, bool bShift, bool bControl)
      {
        // Elements without the IVisualElem8 interface always return false, so they go through the
        // standard path.
        bool bIgnoreCheck = false;
        if (_veModify is VisualElem.IVisualElem8 veModify8)
        {
          // The element can set bIgnoreCheck to take over the message, and can also return undo
          // actions of its own.
          IUndoableAction[] aUnDoActions = veModify8.HandleMouse(this, mtType, mouseOnCanvas.X, mouseOnCanvas.Y, ref bIgnoreCheck);
          if (bIgnoreCheck)
          {
            SetCurrentCursor(mouseOnCanvas.X, mouseOnCanvas.Y, bShift, bControl);
            UpdatePropertyView();
          }
          // Undo actions returned by the element are performed whether or not it took over the
          // message.
          if (aUnDoActions != null)
            PerformUndoActions(aUnDoActions, false);
        }
        return bIgnoreCheck;
      }
      /// <summary>
      /// Used both for modifying an existing element (elemByMouse null) and for an element being
      /// created by mouse drag (elemByMouse set); in the second case the new element is the one
      /// that snaps.
      /// </summary>
      private void HM_ElemMod_Snapping(VisualElem.MessageType mtType, CreateElementByMouse elemByMouse, ref Point mouseOnCanvas, ref bool doRestart, ref bool doInvalidate)
      {
        var elem = elemByMouse != null ? elemByMouse.Element : _veModify;
        // Snapping is skipped when snaps are hidden, when the element is named "Pie" or "Polygon",
        // or when the element lacks IVisualElem26.
        if (Utilities.isSnapsVisible() == false || IsSnappingAllowed(elem) == false || elem is VisualElem.IVisualElem26 elemModify == false) return;

        if (elemByMouse == null)
        {
          elemModify.GetModifyPointInfo(out var modifyPoint, out _);
          // Dragging a break point never snaps.
          if ((modifyPoint & VisualElem.ModifiablePoints.BreakPoint) != 0)
            return;
        }

        bool performActivity = true;

        if (mtType == VisualElem.MessageType.MouseDown)
        {
          HM_ElemMod_Snapping_Down(mouseOnCanvas, elem, elemByMouse != null);
        }
        else if (mtType == VisualElem.MessageType.MouseMove)
        {
          HM_ElemMod_Snapping_Move(elem, ref mouseOnCanvas, ref doRestart, ref doInvalidate);
        }
        else if (mtType == VisualElem.MessageType.MouseUp)
        {
          // On release, the point is reset to the last snapped position so that the element's
          // final handling uses it and not the raw cursor point; the snap state is reset and no
          // line elaboration runs.
          mouseOnCanvas = _pLast;
          SnapReset(mouseOnCanvas, true, true);
          this.Invalidate();
          performActivity = false;
        }

        if (performActivity)
          PerformSnapActivity(OfflinePainting.SnapActivityType.LineElab, mouseOnCanvas, out _);
      }
      /// <summary>
      /// Sets up the snap state at the start of a drag: which handle is held, where the snap point
      /// sits relative to the cursor, and from which directions snap lines may be approached.
      /// </summary>
      private void HM_ElemMod_Snapping_Down(Point mouseOnCanvas, VisualElem.IVisualElem elemModify, bool isElemByMouse)
      {
        VisualElem.IVisualElem26 modifyIf = elemModify as VisualElem.IVisualElem26;
        Point pointModify;
        OfflinePainting.SnapActivityType activityType = OfflinePainting.SnapActivityType.None,
          activityType2 = OfflinePainting.SnapActivityType.SnapCheck;

        // Removes the helper element and snap lines left from a previous drag before new ones are
        // set up.
        _visDummyElem = null;
        SnapLineHelper.SnapLineVisualElement.Clear();

        if (!isElemByMouse)
        {
          // The handle grabbed at mouse-down is stored both as the start handle and as the last
          // handle; the mirror step compares against both later.
          modifyIf.GetModifyPointInfo(out _modifiablePointLast, out pointModify);
          _modifiablePointStart = _modifiablePointLast;
          // When no handle is grabbed, activityType stays None and snapping does not start for
          // this drag.
          if (_modifiablePointLast != VisualElem.ModifiablePoints.None)
          {
            HM_ElemMod_Snapping_GetOffset(ref pointModify);
            activityType = OfflinePainting.SnapActivityType.SnapStartAsEdge;
            if (OptionHelper.SnapInSensArea)
              activityType2 = OfflinePainting.SnapActivityType.SnapCheck2;
          }
        }
        else
        {
          // While creating an element, the cursor itself is the snap point, so the offset computed
          // below is (0,0).
          pointModify = mouseOnCanvas;
          _modifiablePointStart = _modifiablePointLast = VisualElem.ModifiablePoints.None;
          activityType = OfflinePainting.SnapActivityType.SnapStartAsDragResize;
          _visDummyElem = _createElemByMouse.Element;
        }

        if (activityType != OfflinePainting.SnapActivityType.None)
        {
          // The offset is the handle point minus the cursor; for example, a handle at (101,51) and
          // a cursor at (98,52) give (3,-1). It is kept in _startOffset so the mirror step can
          // restore it.
          SnapLineHelper.OffsetElemAsPoint = _startOffset = new Point(pointModify.X - mouseOnCanvas.X, pointModify.Y - mouseOnCanvas.Y);
          SnapLineHelper.DirectionElemAsPoint = HM_ElemMod_Snapping_GetDirection();

          PerformSnapActivity(activityType, mouseOnCanvas);
          // The check runs after the start activity, and snapping is applied only if the check
          // reports a hit.
          if (PerformSnapActivity(activityType2, mouseOnCanvas))
            AfterSnappingPerformed(mouseOnCanvas);
        }
      }
      /// <summary>
      /// Moves the point by one pixel along each axis whose handle lies on the right or bottom
      /// side; for example, BottomRight at (100,50) becomes (101,51), while TopLeft is left as it
      /// is.
      /// </summary>
      private void HM_ElemMod_Snapping_GetOffset(ref Point point)
      {
        if ((_modifiablePointLast & VisualElem.ModifiablePoints.TopRight) != 0 ||
          (_modifiablePointLast & VisualElem.ModifiablePoints.BottomRight) != 0 ||
          (_modifiablePointLast & VisualElem.ModifiablePoints.EdgeRight) != 0)
          point.Offset(1, 0);

        if ((_modifiablePointLast & VisualElem.ModifiablePoints.BottomLeft) != 0 ||
          (_modifiablePointLast & VisualElem.ModifiablePoints.BottomRight) != 0 ||
          (_modifiablePointLast & VisualElem.ModifiablePoints.EdgeBottom) != 0)
          point.Offset(0, 1);
      }
      /// <summary>
      /// Turns the held handle into the sides from which snap lines may be approached; a corner
      /// gives two sides, so TopRight gives Top|Right, and flags from several handles are combined
      /// with OR.
      /// </summary>
      private OfflinePainting.SnapLineApproachDirections HM_ElemMod_Snapping_GetDirection()
      {
        OfflinePainting.SnapLineApproachDirections retVal = OfflinePainting.SnapLineApproachDirections.None;
        if ((_modifiablePointLast & VisualElem.ModifiablePoints.EdgeRight) != 0)
          retVal |= OfflinePainting.SnapLineApproachDirections.Right;
        if ((_modifiablePointLast & VisualElem.ModifiablePoints.EdgeLeft) != 0)
          retVal |= OfflinePainting.SnapLineApproachDirections.Left;
        if ((_modifiablePointLast & VisualElem.ModifiablePoints.EdgeTop) != 0)
          retVal |= OfflinePainting.SnapLineApproachDirections.Top;
        if ((_modifiablePointLast & VisualElem.ModifiablePoints.EdgeBottom) != 0)
          retVal |= OfflinePainting.SnapLineApproachDirections.Bottom;

        if ((_modifiablePointLast & VisualElem.ModifiablePoints.TopRight) != 0)
          retVal |= OfflinePainting.SnapLineApproachDirections.Top | OfflinePainting.SnapLineApproachDirections.Right;
        if ((_modifiablePointLast & VisualElem.ModifiablePoints.TopLeft) != 0)
          retVal |= OfflinePainting.SnapLineApproachDirections.Top | OfflinePainting.SnapLineApproachDirections.Left;
        if ((_modifiablePointLast & VisualElem.ModifiablePoints.BottomRight) != 0)
          retVal |= OfflinePainting.SnapLineApproachDirections.Bottom | OfflinePainting.SnapLineApproachDirections.Right;
        if ((_modifiablePointLast & VisualElem.ModifiablePoints.BottomLeft) != 0)
          retVal |= OfflinePainting.SnapLineApproachDirections.Bottom | OfflinePainting.SnapLineApproachDirections.Left;

        return retVal;
      }

      /// <summary>
      /// Uses the same mapping as the direction helper, but produces rectangle edge flags instead
      /// of approach directions.
      /// </summary>
      private OfflinePainting.SnapLineRectEdges HM_ElemMod_Snapping_GetEdge()
      {
        OfflinePainting.SnapLineRectEdges retVal = OfflinePainting.SnapLineRectEdges.None;
        if ((_modifiablePointLast & VisualElem.ModifiablePoints.EdgeRight) != 0)
          retVal |= OfflinePainting.SnapLineRectEdges.Right;
        if ((_modifiablePointLast & VisualElem.ModifiablePoints.EdgeLeft) != 0)
          retVal |= OfflinePainting.SnapLineRectEdges.Left;
        if ((_modifiablePointLast & VisualElem.ModifiablePoints.EdgeTop) != 0)
          retVal |= OfflinePainting.SnapLineRectEdges.Top;
        if ((_modifiablePointLast & VisualElem.ModifiablePoints.EdgeBottom) != 0)
          retVal |= OfflinePainting.SnapLineRectEdges.Bottom;

        if ((_modifiablePointLast & VisualElem.ModifiablePoints.TopRight) != 0)
          retVal |= OfflinePainting.SnapLineRectEdges.Top | OfflinePainting.SnapLineRectEdges.Right;
        if ((_modifiablePointLast & VisualElem.ModifiablePoints.TopLeft) != 0)
          retVal |= OfflinePainting.SnapLineRectEdges.Top | OfflinePainting.SnapLineRectEdges.Left;
        if ((_modifiablePointLast & VisualElem.ModifiablePoints.BottomRight) != 0)
          retVal |= OfflinePainting.SnapLineRectEdges.Bottom | OfflinePainting.SnapLineRectEdges.Right;
        if ((_modifiablePointLast & VisualElem.ModifiablePoints.BottomLeft) != 0)
          retVal |= OfflinePainting.SnapLineRectEdges.Bottom | OfflinePainting.SnapLineRectEdges.Left;

        return retVal;
      }

      /// <summary>
      /// Called on each mouse-move during snapping. dragPoint true skips the element rectangle and
      /// mirror steps, leaving only snapping out and the snap move.
      /// </summary>
      private void HM_ElemMod_Snapping_Move(VisualElem.IVisualElem elemModify, ref Point mouseOnCanvas, ref bool doRestart, ref bool doInvalidate, bool dragPoint = false)
      {
        if (dragPoint == false)
        {
          Rectangle origElemRect = new();
          // The element's current rectangle is passed to the snap helper as its reference
          // rectangle before any snapping work on this move.
          elemModify.GetRect(ref origElemRect, true, true);
          SnapLineHelper.OriginalElemRect = origElemRect;

          // The mirror step must run before snapping, because it may change the offset that
          // snapping uses.
          HM_ElemMod_Snapping_Mirror(elemModify);
        }

        // Releasing from a held line runs before looking for a new snap, so a released axis can
        // snap again in the same move.
        HM_ElemMod_Snapping_SnappingOut(ref mouseOnCanvas, ref doRestart, ref doInvalidate);

        HM_ElemMod_Snapping_Move_SnapMove(ref mouseOnCanvas, ref doRestart);
      }
      private void HM_ElemMod_Snapping_Move_SnapMove(ref Point mouseOnCanvas, ref bool doRestart)
      {
        // direction is filled in even when no snap happens and is then used to decide whether the
        // snap state is reset.
        if (PerformSnapActivity(OfflinePainting.SnapActivityType.SnapMove, mouseOnCanvas, out OfflinePainting.SnapLineApproachDirections direction))
        {
          // Get the cursor offset, if the resize is reset
          if (SnapLineContainer is object && AfterSnappingPerformed(mouseOnCanvas))
          {
            // move cursor and mouse-pointer, (deviation correction)
            MoveCursor(SnapLineContainer.OffsetDirHorizontal, SnapLineContainer.OffsetDirVertical);
            // For example, a horizontal offset of 3 moves the cursor and the mouse point from X
            // 120 to 123, so both land exactly on the snap line.
            if (SnapLineContainer.OffsetDirHorizontal != 0)
              mouseOnCanvas.X += SnapLineContainer.OffsetDirHorizontal;
            if (SnapLineContainer.OffsetDirVertical != 0)
              mouseOnCanvas.Y += SnapLineContainer.OffsetDirVertical;

            doRestart = true;
            // Runs the snap move again with the corrected point so the snap state matches where
            // the cursor now is.
            PerformSnapActivity(OfflinePainting.SnapActivityType.SnapMove, mouseOnCanvas, out _);
          }
        }
        else
        {
          HM_ElemMod_Snapping_Move_SnapMove_NotPerform(ref mouseOnCanvas, ref doRestart, direction);
        }
      }
      /// <summary>
      /// Runs when no snap happened but an approach direction was reported: the snap state is reset
      /// and the direction tracking starts again from the current point.
      /// </summary>
      private void HM_ElemMod_Snapping_Move_SnapMove_NotPerform(ref Point mouseOnCanvas, ref bool doRestart, OfflinePainting.SnapLineApproachDirections direction)
      {
        if (direction != OfflinePainting.SnapLineApproachDirections.None)
        {
          if (SnapReset(mouseOnCanvas, false, false))
            doRestart = true;
          _oldMouseX = mouseOnCanvas.X;
          _oldMouseY = mouseOnCanvas.Y;
          // Because the old position was just set to the current point, both stored directions
          // become 0, so the next move in either direction counts as a change in direction.
          _oldDirMouseX = Math.Sign(_oldMouseX - mouseOnCanvas.X);
          _oldDirMouseY = Math.Sign(_oldMouseY - mouseOnCanvas.Y);
        }
      }
      /// <summary>
      /// Keeps the snap offset in line with the handle when a resize drags past the opposite side
      /// and the element reports a different handle, for example BottomRight turning into
      /// BottomLeft.
      /// </summary>
      private void HM_ElemMod_Snapping_Mirror(VisualElem.IVisualElem elem)
      {
        VisualElem.IVisualElem26 modifyIf = elem as VisualElem.IVisualElem26;
        if (modifyIf != null)
        {
          modifyIf.GetModifyPointInfo(out VisualElem.ModifiablePoints ePointCurrent, out Point offsetCurrentModifyPoint);
          // Nothing happens while the handle is unchanged; the stored handle is updated only after
          // the offset has been adjusted.
          if (_modifiablePointLast != ePointCurrent)
          {
            // mirror is performed if the next edge/corner has not equal to the start, (origin-size-start-point)
            if (_modifiablePointStart != ePointCurrent)
            {
              // By default both axes shift by -1; for example, a drag that started at BottomRight
              // (+1,+1 from the offset step) and flips to TopLeft adds (-1,-1), giving a net
              // change of zero. EdgeRight and EdgeBottom shift by +1 on their axis, and the pairs
              // below replace the shift for flips along one side.
              int nOffsetX = -1, nOffsetY = -1;
              if (ePointCurrent == VisualElem.ModifiablePoints.EdgeRight)
                nOffsetX = 1;
              if (ePointCurrent == VisualElem.ModifiablePoints.EdgeBottom)
                nOffsetY = 1;

              // change orig., top-left/bottom-left
              if (_modifiablePointLast == VisualElem.ModifiablePoints.TopLeft && ePointCurrent == VisualElem.ModifiablePoints.BottomLeft)
              {
                nOffsetX = 0;
                nOffsetY = 1;
              }
              if (_modifiablePointLast == VisualElem.ModifiablePoints.BottomLeft && ePointCurrent == VisualElem.ModifiablePoints.TopLeft)
                nOffsetX = 0;

              // change orig., top-right/bottom-right
              if (_modifiablePointLast == VisualElem.ModifiablePoints.TopRight && ePointCurrent == VisualElem.ModifiablePoints.BottomRight)
                nOffsetX = 0;
              if (_modifiablePointLast == VisualElem.ModifiablePoints.BottomRight && ePointCurrent == VisualElem.ModifiablePoints.TopRight)
                nOffsetX = 0;

              // change orig., bottom-right/bottom-left
              if (_modifiablePointLast == VisualElem.ModifiablePoints.BottomRight && ePointCurrent == VisualElem.ModifiablePoints.BottomLeft)
                nOffsetY = 0;

              // change orig., bottom-left/bottom-right
              if (_modifiablePointLast == VisualElem.ModifiablePoints.BottomLeft && ePointCurrent == VisualElem.ModifiablePoints.BottomRight)
              {
                nOffsetX = 1;
                nOffsetY = 0;
              }

              // change orig., top-right/top-left
              if (_modifiablePointLast == VisualElem.ModifiablePoints.TopRight && ePointCurrent == VisualElem.ModifiablePoints.TopLeft)
                nOffsetY = 0;

              // change orig., top-left/top-right
              if (_modifiablePointLast == VisualElem.ModifiablePoints.TopLeft && ePointCurrent == VisualElem.ModifiablePoints.TopRight)
              {
                nOffsetX = 1;
                nOffsetY = 0;
              }

              // The adjustment adds to the offset currently stored in the helper, so repeated
              // flips build on one another until the handle returns to the start handle.
              SnapLineHelper.OffsetElemAsPoint = new Point(SnapLineHelper.OffsetElemAsPoint.X + nOffsetX, SnapLineHelper.OffsetElemAsPoint.Y + nOffsetY);
            }
            else
            {
              // Returning to the handle grabbed at mouse-down restores the offset exactly as it
              // was set on mouse-down.
              SnapLineHelper.OffsetElemAsPoint = new Point(_startOffset.X, _startOffset.Y);
            }

            _modifiablePointLast = ePointCurrent;
          }
        }
      }
      /// <summary>
      /// Each axis is handled only while a line is snapped on it; the snapped-line fields serve as
      /// the per-axis "snapped" state.
      /// </summary>
      private void HM_ElemMod_Snapping_SnappingOut(ref Point mouseOnCanvas, ref bool doRestart, ref bool doInvalidate)
      {
        if (SnapLineContainer is not null)
        {
          // horizontal snapping out
          if (_lineSnappedDirHor != null)
            HM_ElemMod_Snapping_SnappingOut_H(ref mouseOnCanvas, ref doRestart, ref doInvalidate);

          // vertical snapping out
          if (_lineSnappedDirVer != null)
            HM_ElemMod_Snapping_SnappingOut_V(ref mouseOnCanvas, ref doRestart, ref doInvalidate);
        }
      }
      /// <summary>
      /// While snapped horizontally, X is held at the last position until the cursor moves far
      /// enough from the snap-out reference point _snapOutPrevX; moving further releases the line.
      /// </summary>
      private void HM_ElemMod_Snapping_SnappingOut_H(ref Point mouseOnCanvas, ref bool doRestart, ref bool doInvalidate)
      {
        bool restOutFlag = false;
        if (OptionHelper.SnapInSensArea)
        {
          int distValue = GetDistForNewSnapInArea();
          // In sensitive-area mode a shorter distance is allowed; see GetDistForNewSnapInArea.
          if (Math.Abs(mouseOnCanvas.X - _snapOutPrevX) > distValue)
          {
            DetectChangeDir_H(ref mouseOnCanvas);
            if (SnapLineContainer.IsMoreInSnappingArea(true))
            {
              // Puts the point one pixel past the reference point on the side of the movement; for
              // example, with a reference of 200 and a mouse at 208, the correction is 201-208 =
              // -7, so X becomes 201 and the cursor moves 7 to the left.
              int nSnapedOut = (mouseOnCanvas.X - _snapOutPrevX) > 0 ? 1 : -1;
              nSnapedOut = (_snapOutPrevX + nSnapedOut) - mouseOnCanvas.X;
              mouseOnCanvas.X += nSnapedOut;
              MoveCursor(nSnapedOut, 0);
              HM_ElemMod_Snapping_SnappingOut_H_Out(ref doRestart);
              restOutFlag = true;
            }
          }
        }
        // Without that correction, the line is released once X is more than the snapping distance
        // away from the reference point, and the point itself is left unchanged.
        if (!restOutFlag && Math.Abs(mouseOnCanvas.X - _snapOutPrevX) > OptionHelper.SnapsSnappingDistance)
        {
          HM_ElemMod_Snapping_SnappingOut_H_Out(ref doRestart);
          restOutFlag = true;
        }
        // Still snapped: X is pinned to the last snapped X, and the canvas is redrawn.
        if (!restOutFlag)
        {
          mouseOnCanvas.X = _pLast.X;
          doInvalidate = true;
        }
        _oldMouseX = mouseOnCanvas.X;
      }
      /// <summary>
      /// Runs SnapCheck2 only when the horizontal direction of movement differs from the stored
      /// one; the sign is old minus new, so moving right from 100 to 105 gives -1, which maps to
      /// Left.
      /// </summary>
      private void DetectChangeDir_H(ref Point mouseOnCanvas)
      {
        if (_oldMouseX != mouseOnCanvas.X)
        {
          int newDir = Math.Sign(_oldMouseX - mouseOnCanvas.X);
          // Storing the new direction afterwards keeps a steady move in one direction from
          // triggering the check again.
          if (_oldDirMouseX != newDir)
          {
            OfflinePainting.SnapLineApproachDirections eDirection;
            switch (newDir)
            {
            case -1:
              eDirection = OfflinePainting.SnapLineApproachDirections.Left;
              break;
            case 1:
              eDirection = OfflinePainting.SnapLineApproachDirections.Right;
              break;
            default:// no change
                eDirection = OfflinePainting.SnapLineApproachDirections.Left | OfflinePainting.SnapLineApproachDirections.Right;
              break;
            }
            PerformSnapActivity(OfflinePainting.SnapActivityType.SnapCheck2, mouseOnCanvas, eDirection, out _);
            _oldDirMouseX = newDir;
          }
        }
      }
      /// <summary>
      /// Clears the horizontal snapped line, tells the helper the horizontal snap-out is done, and
      /// asks the caller to restart snapping.
      /// </summary>
      private void HM_ElemMod_Snapping_SnappingOut_H_Out(ref bool doRestart)
      {
        _lineSnappedDirHor = null;
        SnapLineHelper.SnappedOutDone(true, true);
        doRestart = true;
      }
      /// <summary>
      /// Same as the horizontal case, for Y; it uses _snapOutPrevY, _pLast.Y and the vertical
      /// snapped line.
      /// </summary>
      private void HM_ElemMod_Snapping_SnappingOut_V(ref Point mouseOnCanvas, ref bool doRestart, ref bool doInvalidate)
      {
        bool restOutFlag = false;
        if (OptionHelper.SnapInSensArea)
        {
          int distValue = GetDistForNewSnapInArea();
          if (Math.Abs(mouseOnCanvas.Y - _snapOutPrevY) > distValue)
          {
            DetectChangeDir_V(ref mouseOnCanvas);
            if (SnapLineContainer.IsMoreInSnappingArea(false))
            {
              // For example, with a reference of 50 and a mouse at 44, the correction is 49-44 =
              // 5, so Y becomes 49 and the cursor moves 5 down.
              int nSnapedOut = (mouseOnCanvas.Y - _snapOutPrevY) > 0 ? 1 : -1;
              nSnapedOut = (_snapOutPrevY + nSnapedOut) - mouseOnCanvas.Y;
              mouseOnCanvas.Y += nSnapedOut;
              MoveCursor(0, nSnapedOut);
              HM_ElemMod_Snapping_SnappingOut_V_Out(ref doRestart);
              restOutFlag = true;
            }
          }
        }
        if (!restOutFlag && Math.Abs(mouseOnCanvas.Y - _snapOutPrevY) > OptionHelper.SnapsSnappingDistance)
        {
          HM_ElemMod_Snapping_SnappingOut_V_Out(ref doRestart);
          restOutFlag = true;
        }
        if (!restOutFlag)
        {
          mouseOnCanvas.Y = _pLast.Y;
          doInvalidate = true;
        }
        _oldMouseY = mouseOnCanvas.Y;
      }
      /// <summary>
      /// Same as the horizontal check: moving down from 100 to 105 gives -1, which maps to Top, and
      /// moving up maps to Bottom.
      /// </summary>
      private void DetectChangeDir_V(ref Point mouseOnCanvas)
      {
        if (_oldMouseY != mouseOnCanvas.Y)
        {
          int newDir = Math.Sign(_oldMouseY - mouseOnCanvas.Y);
          if (_oldDirMouseY != newDir)
          {
            OfflinePainting.SnapLineApproachDirections eDirection;
            switch (newDir)
            {
            case -1:
              eDirection = OfflinePainting.SnapLineApproachDirections.Top;
              break;
            case 1:
              eDirection = OfflinePainting.SnapLineApproachDirections.Bottom;
              break;
            default:// no change
                eDirection = OfflinePainting.SnapLineApproachDirections.Top | OfflinePainting.SnapLineApproachDirections.Bottom;
              break;
            }
            PerformSnapActivity(OfflinePainting.SnapActivityType.SnapCheck2, mouseOnCanvas, eDirection, out _);
            _oldDirMouseY = newDir;
          }
        }
      }
      /// <summary>
      /// Clears the vertical snapped line, tells the helper the vertical snap-out is done, and asks
      /// the caller to restart snapping.
      /// </summary>
      private void HM_ElemMod_Snapping_SnappingOut_V_Out(ref bool doRestart)
      {
        _lineSnappedDirVer = null;
        SnapLineHelper.SnappedOutDone(false, true);
        doRestart = true;
      }
      /// <summary>
      /// The result is limited to at most 5: snapping distances up to 5 are returned as they are (3
      /// gives 3), those of 10 or more give 5, and 6 to 9 are halved with integer division (7 gives
      /// 3, 9 gives 4).
      /// </summary>
      private int GetDistForNewSnapInArea()
      {
        if (OptionHelper.SnapsSnappingDistance <= 5)
          return OptionHelper.SnapsSnappingDistance;
        else if (OptionHelper.SnapsSnappingDistance >= 10)
          return 5;
        return OptionHelper.SnapsSnappingDistance / 2;
      }
      /// <summary>
      /// Decided by element name only; any other name allows snapping.
      /// </summary>
      private bool IsSnappingAllowed(VisualElem.IVisualElem elem) => elem.ElementName != "Pie" && elem.ElementName != "Polygon";
      #endregion

      /// <summary>
      /// Perform the undoable action for the modified element
      /// </summary>
      /// <param name="pBefor">Element point before the modification</param>
      /// <param name="bShift">Shift was pressed</param>
      /// <param name="bControl">Control was pressed</param>
      private void HM_ElemMod_PerformAction(Point pBefor, bool bShift, bool bControl)
      {
        // Exactly one undo action is recorded for each finished modification.
        IUndoableAction[] aUnDoActions = new IUndoableAction[1];
        // Positions- or point-action
        object lastPositionInfo = ((_veModify as VisualElem.IVisualElemUndoRedo)?.CreatePositionInfoObject());
        // When the element supports position snapshots and one was taken at mouse-down, the undo
        // action stores the whole position before and after; otherwise it records a single handle
        // change.
        if (lastPositionInfo != null && _lastPositionInfo != null)
          aUnDoActions[0] = new ModifyVisualElemPositionAction(this, FindElementId(_veModify), _lastPositionInfo, lastPositionInfo);
        else
        {
          // Control selects Rotate and Control+Shift selects Shear; Shift alone keeps Bounce.
          PELTELOR.ElreVia.VisualElem.ModifyPointAction nModify = PELTELOR.ElreVia.VisualElem.ModifyPointAction.Bounce;
          if (bControl)
          {
            nModify = PELTELOR.ElreVia.VisualElem.ModifyPointAction.Rotate;
            if (bShift)
              nModify = PELTELOR.ElreVia.VisualElem.ModifyPointAction.Shear;
          }
          // pBefor is passed in two places; on mouse-up it is the handle point kept before the
          // refresh in HM_ElemMod.
          aUnDoActions[0] = new ModifyPointVisualElemAction(this, FindElementId(_veModify), pBefor, _pElemPoint, _nModifyPoint, pBefor, nModify, false);
        }

        PerformUndoActions(aUnDoActions, false);
        // Clearing the element here ends the modify mode after the action has been recorded.
        _veModify = null;
      }

      /// <summary>
      /// HandleMouse - Element = not modify
      /// </summary>
      /// <param name="mtType">Messagetype (d,m,u)</param>
      /// <param name="mouseOnCanvas">Mouse-position [canvas-logical-coordinates]</param>
      /// <param name="bShift">Shift was pressed</param>
      /// <param name="bControl">Control was pressed</param>
      private void HM_ElemNoMod(VisualElem.MessageType mtType, Point mouseOnCanvas, bool bShift, bool bControl)
      {
        // Cursor and status updates run for every message before it is routed; mouse-up is routed
        // without the Control flag.
        HM_ElemNotMod_DragIdle(mtType, mouseOnCanvas, bShift, bControl);
        switch (mtType)
        {
        case VisualElem.MessageType.MouseDown:
          HM_ElemNotMod_MouseDown(mtType, mouseOnCanvas, bShift, bControl);
          break;
        case VisualElem.MessageType.MouseMove:
          HM_ElemNotMod_MouseMove(mtType, mouseOnCanvas, bShift, bControl);
          break;
        case VisualElem.MessageType.MouseUp:
          HM_ElemNotMod_MouseUp(mtType, mouseOnCanvas, bShift);
          break;
        }
      }
      /// <summary>
      /// On a move with no object drag in progress, the status always follows the mouse, while the
      /// cursor shape is updated only when no area drag is running either.
      /// </summary>
      private void HM_ElemNotMod_DragIdle(VisualElem.MessageType mtType, Point mouseOnCanvas, bool bShift, bool bControl)
      {
        if (mtType == VisualElem.MessageType.MouseMove)
        {
          if (_dragInfo.ObjectDrag == DragType.IDLE)
          {
            if (_dragInfo.AreaDrag == DragType.IDLE)
              SetCurrentCursor(mouseOnCanvas.X, mouseOnCanvas.Y, bShift, bControl);
            UpdateStatusByPos(mouseOnCanvas.X, mouseOnCanvas.Y, -1);
          }
        }
      }
      /// <summary>
      /// Tries each action in turn, and the first that succeeds ends the handling with true:
      /// closing the edit box (which stops everything if it fails), starting a modification, then
      /// starting an edit. Only after that does it fall back to selection, which returns false; the
      /// caller does not use the result.
      /// </summary>
      private bool HM_ElemNotMod_MouseDown(VisualElem.MessageType mtType, Point mouseOnCanvas, bool bShift, bool bControl)
      {
        // can anyone release an other editbox?
        if (!CloseEdit())
          return true;

        if (StartModificationOnMouseDown(mtType, mouseOnCanvas, bShift, bControl))
          return true;
        if (StartEditOnMouseDown(mouseOnCanvas, bShift, bControl))
          return true;

        this.WebBasedEditorIf?.RemoveAllSelections();

        // Selection at the point uses Shift and Control as modifiers; the list update is raised
        // even when nothing changed.
        bool bChanged = CurrentVisualElemList.Select(this, mouseOnCanvas.X, mouseOnCanvas.Y, bShift, bControl);
        RaiseVisualElemListUpdate();

        // ElaborateSelected can clear bChanged, which turns an object drag into an area drag.
        if (bChanged)
          ElaborateSelected(mouseOnCanvas, ref bChanged);

        if (bChanged)
        {
          // A changed selection starts dragging the selected objects from this point; otherwise an
          // area drag starts from here.
          _dragInfo.StartDrag(mouseOnCanvas.X, mouseOnCanvas.Y);
          UpdateStatusByPos(mouseOnCanvas.X, mouseOnCanvas.Y, -1);
          this.WebBasedEditorIf?.SetMouseDragInformation(1);
        }
        else
          _dragInfo.StartAreaDrag(mouseOnCanvas.X, mouseOnCanvas.Y);

        UpdatePropertyView();

        return false;
      }
    }
    #endregion
  }
