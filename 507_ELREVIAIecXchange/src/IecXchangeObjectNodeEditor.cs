/*
 * Edits the text of column 0 cells in a text box while keeping the rest of the cell data.
 * BeginEdit fills the control with the current text and stores the cell's IecXchangeObjectNodeData
 * in Tag. AcceptEdit then builds a new data object from the edited text and copies the image,
 * check state and checkability from that Tag.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.IecXchange
{
    /* Editor for import object nodes in the tree view */
    class IecXchangeObjectNodeEditor : TextBoxTreeTableViewEditor
    {
        public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            // The cell value is expected to be the IecXchangeObjectNodeData that column 0 nodes
            // return.
            IecXchangeObjectNodeData data = node.CellValues[nColumnIndex] as IecXchangeObjectNodeData;
            Control ctrl = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
            ctrl.Text = data.Text;
            // AcceptEdit relies on this Tag to recover the image and flags.
            ctrl.Tag = data;
            return ctrl;
        }

        public override object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }

            if (control.Tag == null || !(control.Tag is IecXchangeObjectNodeData))
            {
                throw new ArgumentException("Control does not have a valid tag.", nameof(control));
            }

            IecXchangeObjectNodeData oldValue = (IecXchangeObjectNodeData)control.Tag;

            // Both branches copy the old check state, so the only thing that changes is the text.
            if (oldValue.Checked == false)
            {
                return new IecXchangeObjectNodeData(oldValue.Image, control.Text, false, oldValue.Checkable);
            }
            else
            {
                return new IecXchangeObjectNodeData(oldValue.Image, control.Text, true, oldValue.Checkable);
            }
        }

        // Not an actual singleton, just shared
        public static readonly IecXchangeObjectNodeEditor Singleton = new IecXchangeObjectNodeEditor();
    }
}
