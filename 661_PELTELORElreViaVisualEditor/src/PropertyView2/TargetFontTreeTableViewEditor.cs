/*
 * Edits a font-and-color cell of a property tree through a modal dialog instead of an in-place
 * control. BeginEdit loads the cell's current ColorFontView into a new dialog and ends the
 * in-place edit. It then shows the dialog and, on OK, writes the dialog's pixel-based value to the
 * model node. It always returns null, and AcceptEdit also returns null, so the tree never collects
 * a value from a control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.VisualEditor.PropertyViewCommon;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
	public class TargetFontTreeTableViewEditor : ITreeTableViewEditor
	{
		private readonly IVisualTargetFonts _fonts;

		private readonly Color[] _colors;

		public TargetFontTreeTableViewEditor(IVisualTargetFonts fonts, Color[] colors)
		{
			_fonts = fonts;
			_colors = colors;
		}

        public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (node.View == null)
                throw new ArgumentException("The node is not associated with a view.");

            TargetFontDialog _targetFontDialog = new TargetFontDialog(_fonts, _colors);

            // Get all the values from the node.
            NodeIndexCellData data = new NodeIndexCellData(node, nColumnIndex);

            ITreeTableView view = data.Node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            ITreeTableNode modelNode = view.GetModelNode(data.Node);
            if (modelNode == null)
                throw new ArgumentException("The node is not associated to a model node.");


            // The cell value must be a ColorFontView; any other type makes this cast throw
            // InvalidCastException.
            _targetFontDialog.ColorFontView = (ColorFontView)data.Node.CellValues[data.ColumnIndex];

            // The in-place edit is ended before the dialog opens. The model is changed only
            // through SetValue, and only when the dialog returns OK.
            data.Node.EndEdit(data.ColumnIndex, true);

            if (_targetFontDialog.ShowDialog(view) == DialogResult.OK)
            {
                modelNode.SetValue(data.ColumnIndex, _targetFontDialog.ColorFontViewInPixels);
            }

            return null;
        }

        public object AcceptEdit(ITreeTableViewNode node, Control control)
		{
			return null;
		}

		/// <summary>
		/// Editing starts with a single click.
		/// </summary>
		public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}
	}
}
