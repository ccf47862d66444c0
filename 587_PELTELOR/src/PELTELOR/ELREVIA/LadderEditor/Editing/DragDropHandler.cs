using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ELREVIA.LadderEditor.Controls;
using PELTELOR.ELREVIA.LadderEditor.Editing.Toolbox;
using PELTELOR.ELREVIA.LadderObject.Identification;

namespace PELTELOR.ELREVIA.LadderEditor.Editing
{
    /// <summary>
    /// Drops toolbox items into the ladder control: while an item is dragged over the control, the element under the
    /// mouse tells where it would go, and the editor (InsertItemByCommand, test only) whether it can go there; the drop
    /// inserts it. Declared by no part, written from the editor's calls.
    /// </summary>
    internal sealed class DragDropHandler
    {
        private LadderEditor _editor;
        private LadderControl _control;
        private ToolboxHandler _toolboxHandler;
        private ItemType _draggedItem = ItemType.None;

        /// <summary>Whether a toolbox item is being dragged over the control.</summary>
        internal bool IsWithinDragDrop { get; private set; }

        internal void Initialize(LadderEditor editor, LadderControl control, ToolboxHandler toolboxHandler)
        {
            _editor = editor;
            _control = control;
            _toolboxHandler = toolboxHandler;
            control.AllowDrop = true;
            control.DragEnter += OnDragEnter;
            control.DragOver += OnDragOver;
            control.DragLeave += (sender, e) => EndDrag();
            control.DragDrop += OnDragDrop;
        }

        /// <summary>Whether the dragged item can be dropped at the path.</summary>
        internal bool CheckForValidOperationAtPath(ILadderPath path)
        {
            return _draggedItem != ItemType.None && path != null && _editor.InsertItemByCommand(_draggedItem, path, true, true);
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            _draggedItem = _toolboxHandler.ToolBoxItemFromDataObject(e.Data);
            IsWithinDragDrop = _draggedItem != ItemType.None;
            _control.Invalidate();
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effect = CheckForValidOperationAtPath(PathAt(e)) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void OnDragDrop(object sender, DragEventArgs e)
        {
            ILadderPath path = PathAt(e);
            if (CheckForValidOperationAtPath(path))
            {
                _editor.InsertItemByCommand(_draggedItem, path, false, true);
            }
            EndDrag();
        }

        private void EndDrag()
        {
            _draggedItem = ItemType.None;
            IsWithinDragDrop = false;
            _control.Invalidate();
        }

        private ILadderPath PathAt(DragEventArgs e)
        {
            Point client = _control.PointToClient(new Point(e.X, e.Y));
            var mouse = new MouseEventArgs(MouseButtons.None, 0, client.X, client.Y, 0);
            return _control.GetElementFromMousePosition(mouse, false, out float _, out float _)?.Path;
        }
    }
}
