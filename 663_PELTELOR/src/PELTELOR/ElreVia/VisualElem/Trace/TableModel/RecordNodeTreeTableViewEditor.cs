/*
 * Edits the record node's name in a text box: BeginEdit fills the box from the cell's
 * TraceTreeData and remembers that value, and AcceptEdit wraps the edited text in a new
 * TraceTreeData, the value type that RecordNode.SetValue accepts.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Diagnostics;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.Trace.TableModel
{
    /// <summary>
    /// Editor for editing the value of a RecordNode.
    /// </summary>
    internal sealed class RecordNodeTreeTableViewEditor : TextBoxTreeTableViewEditor
    {
        #region Fields
        /// <summary>
        /// Remembered from BeginEdit for AcceptEdit; null when the edited cell does not hold
        /// TraceTreeData.
        /// </summary>
        TraceTreeData _traceTreeData;
        #endregion Fields

        /// <summary>
        /// see TextBoxTreeTableViewEditor
        /// </summary>
        public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            Control control = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
            _traceTreeData = node.CellValues[nColumnIndex] as TraceTreeData;
            if (control is TextBox && null != _traceTreeData)
            {
                TextBox tb = (TextBox)control;
                tb.Text = _traceTreeData.Text;

                // A null name shows as an empty text box.
                if (null == _traceTreeData.Text)
                {
                    tb.Text = String.Empty;
                }
            }
            return control;
        }

        /// <summary>
        /// see TextBoxTreeTableViewEditor
        /// </summary>
        public override object AcceptEdit(TreeTableViewNode node, Control control)
        {
            string newName = String.Empty;
            if (control is TextBox)
            {
                newName = ((TextBox)control).Text;
            }
            
            // Returns null when the edit began on a cell without TraceTreeData; a control that is
            // not a TextBox yields an empty name.
            if (null != _traceTreeData)
            {
                return new TraceTreeData(newName);
            }

            return null;
        }
    }
}
