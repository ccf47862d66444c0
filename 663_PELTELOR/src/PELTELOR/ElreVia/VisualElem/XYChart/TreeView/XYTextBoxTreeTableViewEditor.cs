using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElem.XYChart.TreeView
{
    /// <summary>
    /// Shared editor; editing shows only the name, without the axis suffix.
    /// </summary>
    internal sealed class XYTextBoxTreeTableViewEditor : TextBoxTreeTableViewEditor
    {
	    private static XYTextBoxTreeTableViewEditor _instance = null;

	    public static XYTextBoxTreeTableViewEditor GetInstance()
	    {
		    if(_instance == null)
			    _instance = new XYTextBoxTreeTableViewEditor();
		    return _instance;
	    }

        /// <summary>
        /// Replaces the shared instance with a new one.
        /// </summary>
        internal static void Reset()
        {
            _instance = new XYTextBoxTreeTableViewEditor();
        }

		/// <summary>
		/// Begins editing the control for the value at the specified node and column
		/// </summary>
		/// <param name="node">The node for which to modify the value</param>
		/// <param name="nColumnIndex">The colomn for which to modify the value</param>
		/// <param name="cImmediate">The first KeyPress, if needed to transfer</param>
		/// <param name="bEditComplete">If set to true, no more edit is necessary</param>
		/// <returns>The control used for editing the value.</returns>
		public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
		    Control control = base.BeginEdit (node, nColumnIndex, cImmediate, ref bEditComplete);

			if(control is TextBox)
			{
                XYLabelTreeTableData labelData = node.CellValues[nColumnIndex] as XYLabelTreeTableData;
				if(labelData != null)
				{
					TextBox textBox = (TextBox) control;
                    // The suffix is left out so that it does not become part of the new name.
                    textBox.Text = labelData.Text;
					if (textBox.Text == null)
						textBox.Text = string.Empty;
				}
			}

			// Throws NullReferenceException if the base editor returns null.
			control.Focus();
			return control;
		}

		/// <summary>
		/// Accepts the changes (after editing) for a node's cell value
		/// </summary>
		/// <param name="node">The node for which to modify the value</param>
		/// <param name="control">The control that was created when editing was started</param>
		/// <remarks>Call node.SetCellValue here. Also, any support data in the node is recommended to be updated.</remarks>
		public override object AcceptEdit(TreeTableViewNode node, Control control)
		{
            string stText = string.Empty;

			if (control is TextBox)
			{
                stText = ((TextBox)control).Text;
			}
			// Only Text matters to the nodes' SetValue; colour and error state are not set here.
			return new XYLabelTreeTableData(stText, false);
		}

    }
}
