// The state of a mouse drag in the visual editor (no part held it): written from its callers, the editor's mouse
// handling (VisualEditor.5/.6) and painting (VisualEditor.3).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// A drag of the selected elements (object drag) or of a selection rectangle (area drag): each goes from IDLE to
    /// START (mouse down) to MOVE (the mouse moved). The start point is where the mouse went down; the drag point is
    /// the point the elements were last moved to.
    /// </summary>
    internal class DragInformation
    {
        internal DragType ObjectDrag { get; set; } = DragType.IDLE;

        internal DragType AreaDrag { get; set; } = DragType.IDLE;

        internal int XStart { get; private set; }

        internal int YStart { get; private set; }

        internal int XDrag { get; private set; }

        internal int YDrag { get; private set; }

        /// <summary>The selection rectangle of an area drag (from the start point to the last point).</summary>
        internal Rectangle SelectionRect { get; private set; }

        internal bool DuringDragOperation
        {
            get { return ObjectDrag != DragType.IDLE || AreaDrag != DragType.IDLE; }
        }

        /// <summary>The mouse went down on a selected element.</summary>
        internal void StartDrag(int x, int y)
        {
            ObjectDrag = DragType.START;
            SetStart(x, y);
        }

        /// <summary>The mouse went down beside the elements.</summary>
        internal void StartAreaDrag(int x, int y)
        {
            AreaDrag = DragType.START;
            SetStart(x, y);
            SelectionRect = Rectangle.Empty;
        }

        internal void StartMoveAreaDrag(int x, int y)
        {
            AreaDrag = DragType.MOVE;
            MoveAreaDrag(x, y);
        }

        internal void MoveAreaDrag(int x, int y)
        {
            SelectionRect = Rectangle.FromLTRB(Math.Min(XStart, x), Math.Min(YStart, y), Math.Max(XStart, x), Math.Max(YStart, y));
        }

        internal void FinishAreaDrag(int x, int y)
        {
            MoveAreaDrag(x, y);
        }

        /// <summary>The elements were moved by the offset.</summary>
        internal void IncrementObjectDrag(int xOff, int yOff)
        {
            XDrag += xOff;
            YDrag += yOff;
        }

        internal void SetDrag(int x, int y)
        {
            XDrag = x;
            YDrag = y;
        }

        internal void ResetDrag()
        {
            ObjectDrag = DragType.IDLE;
            AreaDrag = DragType.IDLE;
            SelectionRect = Rectangle.Empty;
        }

        /// <summary>Draws the selection rectangle of a moving area drag: the white pen under the black one.</summary>
        internal void DrawSelectionRectangleIfNecessary(Graphics g, Pen penBlack, Pen penWhite)
        {
            if (AreaDrag != DragType.MOVE || SelectionRect.IsEmpty)
            {
                return;
            }
            g.DrawRectangle(penWhite, SelectionRect);
            g.DrawRectangle(penBlack, SelectionRect);
        }

        private void SetStart(int x, int y)
        {
            XStart = x;
            YStart = y;
            SetDrag(x, y);
        }
    }
}
