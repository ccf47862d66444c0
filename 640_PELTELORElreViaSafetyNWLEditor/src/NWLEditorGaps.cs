// Written from their callers (no part holds them): the editor control's members that its other pieces call and that
// none of them holds: the text change of the selected element, the drag handlers of the canvas, the neighbor lookup
// the canvas asks for, and the repaint of the whole content.
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    using System.Drawing;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Safety;
    using PELTELOR.ElreVia.Safety.NWLObject;
    using PELTELOR.ElreVia.ToolBox;

    public partial class NWLEditor
    {
        /// <summary>
        /// Sets the text of the selected element: stArguments holds the new text, then the selection's ids (as
        /// GetSelectionAsArgument gives them). The element's network is changed on a copy and replaced as one undoable
        /// action. False where the selection names no element that has a text.
        /// </summary>
        internal bool ChangeText(string[] stArguments, bool bAfterAutoDeclare)
        {
            if (stArguments == null || stArguments.Length < 2)
                return false;
            INWLImplementationObject implObj = GetImplementationObject(false);
            if (implObj == null)
                return false;
            NWLCurrentSelection selection = new NWLCurrentSelection(stArguments, 1, implObj, true);
            if (selection.IndexCurrentNetwork == -1 || selection.CurrentNetwork == null)
                return false;
            string stText = stArguments[0];
            object workObject = selection.WorkObject;
            if (workObject is IBoxTreeOperand)
                ((IBoxTreeOperand)workObject).Operand.OperandExpr = stText;
            else if (workObject is IOperand)
                ((IOperand)workObject).OperandExpr = stText;
            else if (workObject is IBoxTreeBox)
                ((IBoxTreeBox)workObject).BoxType = stText;
            else if (workObject is INetwork)
            {
                INetwork network = (INetwork)workObject;
                long lKind = selection.TypeOfFocusedElement;
                if (lKind == NWLElementPosition.Label)
                    network.Label = stText;
                else if (lKind == NWLElementPosition.Comment)
                    network.Comment = stText;
                else
                    network.Title = stText;
            }
            else
                return false;
            PerformAction(new ReplaceNetworkAction(this, selection.IndexCurrentNetwork, selection.CurrentNetwork));
            return true;
        }

        /// <summary>The editor leaves the neighbor of a cell to the canvas: it names none of its own.</summary>
        private GfxCell HandleNeighborCell(GfxCell cell, Keys keyDirection)
        {
            return null;
        }

        /// <summary>A drag over the canvas: a tool box item or text may be dropped where a drop cell accepts it.</summary>
        private void OnDragEnter(object sender, DragEventArgs e)
        {
            OnDragOver(sender, e);
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
            object dragData = Tools.ToolBoxItemFromDataObject(e.Data);
            if (dragData == null && e.Data.GetDataPresent(DataFormats.Text))
                dragData = e.Data.GetData(DataFormats.Text);
            if (dragData == null)
                return;
            Point ptCanvas = _gfxEdControl.PointToCanvas(_gfxEdControl.PointToClient(new Point(e.X, e.Y)));
            GfxCellCollection cellsBehind = _gfxEdControl.GetAllCellsAt(ptCanvas);
            for (int i = cellsBehind.Count - 1; i >= 0; i--)
            {
                INWLDropCell dropCell = cellsBehind[i] as INWLDropCell;
                if (dropCell == null)
                    continue;
                Pos pos = dropCell.GetDropPosition(dragData, ptCanvas);
                if (dropCell.AcceptDropAt(dragData, pos))
                    e.Effect = (e.AllowedEffect & DragDropEffects.Move) != 0 && !(dragData is IToolBoxItem) ? DragDropEffects.Move : DragDropEffects.Copy;
                return;
            }
        }

        private void OnDragLeave(object sender, System.EventArgs e)
        {
            _gfxEdControl.Invalidate();
        }

        /// <summary>Paints the whole content again, from the first network on.</summary>
        internal void UpdateEditorContent()
        {
            UpdateEditorContent(-1, -1, NetworkOperation.None);
        }
    }
}
