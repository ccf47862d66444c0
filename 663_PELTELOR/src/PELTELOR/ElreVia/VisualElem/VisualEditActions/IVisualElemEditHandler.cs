/*
 * Mouse and keyboard hooks for editing a visual element. The mouse handlers return undoable
 * actions and can set bProcessed by reference. The key handlers also receive the mouse position,
 * and GetCursor can update the cursor state by reference.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem.VisualEditActions
{
    /// <summary>
    /// Handles mouse and keyboard input while editing a visual element.
    /// </summary>
    interface IVisualElemEditHandler
    {
        bool IsClickedToModify(int x, int y);

        Cursor GetCursor(int x, int y, ref CursorState csState);

        IUndoableAction[] HandleMouseDown(int x, int y, ref bool bProcessed);

        IUndoableAction[] HandleMouseMove(int x, int y, ref bool bProcessed);

        IUndoableAction[] HandleMouseUp(int x, int y, ref bool bProcessed);

        bool HandleKeyDown(Keys key, Keys modifiers, int iMouseX, int iMouseY);

        bool HandleKeyUp(Keys key, Keys modifiers, int iMouseX, int iMouseY);

        void DoAdditionalPainting(Graphics graphics);
    }
}
