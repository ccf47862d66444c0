/*
 * Edits a GradientView cell through a modal GradientEditorDialog rather than an in-place control.
 * BeginEdit copies the cell's gradient, decides whether the dialog offers transparency, ends the
 * cell's in-place edit and shows the dialog. On OK it returns a panel whose Tag carries the edited
 * gradient, and AcceptEdit later returns that Tag as the new value. The explicit interface members
 * cast the interface node to TreeTableViewNode and forward to the public methods.
 */
namespace PELTELOR.ElreVia.PropertyView.Editors
{
    using System;
    using PELTELOR.ElreVia.PropertyView.Controls;
    using PELTELOR.ElreVia.PropertyView2;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;

    public class GradientEditor : ITreeTableViewEditor
    {

		// 633's tree-table view calls editors with its interface node type.
		Control ITreeTableViewEditor.BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) { return BeginEdit((TreeTableViewNode)node, nColumnIndex, cImmediate, ref bEditComplete); }
		/// <summary>
		/// As with the BeginEdit forwarder, a node that is not a TreeTableViewNode makes these
		/// casts throw InvalidCastException.
		/// </summary>
		object ITreeTableViewEditor.AcceptEdit(ITreeTableViewNode node, Control control) { return AcceptEdit((TreeTableViewNode)node, control); }
		bool ITreeTableViewEditor.OneClickEdit(ITreeTableViewNode node, int nColumnIndex) { return OneClickEdit((TreeTableViewNode)node, nColumnIndex); }
        public GradientEditor()
        {
        }

        /// <summary>
        /// True forces the dialog's transparency option on; false leaves the choice to the colors
        /// of the edited gradient.
        /// </summary>
        public GradientEditor(bool bUseTransparency)
        {
            _bUseTransparency = bUseTransparency;
        }

        #region ITreeTableViewEditor Implementation	
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            TreeTableView view = node.ViewImpl;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            NodeIndexCellData nodeCellData = new NodeIndexCellData(node, nColumnIndex);
            // The cell value must be a GradientView, otherwise the cast throws.
            GradientView value = (GradientView) node.CellValues[nColumnIndex];

            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);

            // The returned control is this panel at the cell's bounds, holding a zero-size text
            // box; after OK it carries the result in Tag.
            Panel resultParentControl = new Panel();
            TextBox textBox = new TextBox();
            resultParentControl.Bounds = bounds;
            textBox.Size = new Size(0, 0);
            resultParentControl.Controls.Add(textBox);

            // Built field by field, so the dialog edits its own GradientView object rather than
            // the one stored in the cell.
            GradientView editorValue = new GradientView(value.Color_1, value.Color_2, value.Angle, value.Center, value.GradientType, value.UseTwoColors, value.Brightness, value.Color_Brightness, value.NamedColors);

            bool useTransparency = _bUseTransparency;

            // Check for transparency
            if (!useTransparency)
                useTransparency = CheckColorsForTransparency(editorValue);

            // Editor dialog
            GradientEditorDialog gradientEditorDialog = new GradientEditorDialog(editorValue, useTransparency);

            if (nodeCellData.Node.View == null)
                throw new ArgumentException("The node is not associated with a view.");

            // The model node is looked up only to require that one exists.
            if (view.GetModelNode(nodeCellData.Node) == null)
                throw new ArgumentException("The node is not associated to a model node.");

            // The in-place edit of this column ends before the modal dialog opens.
            nodeCellData.Node.EndEdit(nodeCellData.ColumnIndex, true);

            // Display editor dialog
            if (gradientEditorDialog.ShowDialog() == DialogResult.OK)
                resultParentControl.Tag = gradientEditorDialog.Gradient;
            else
                return null;

            // Reached only after OK; on cancel, null was returned and bEditComplete was left
            // unchanged.
            bEditComplete = true;
            return resultParentControl;
        }

        /// <summary>
        /// Returns the gradient that BeginEdit stored in Tag, or null when there is no control or
        /// no Tag.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control != null && control.Tag != null)
            {
                return control.Tag;
            }
            return null;
        }

        /// <summary>
        /// Converts an object to a string.
        /// </summary>
        /// <param name="value">Object to be converted.</param>
        /// <returns>String value upon success, null upon failure.</returns>
        protected virtual string ConvertToString(object value)
        {
            // ConvertToString without a culture argument formats with the current culture, unlike
            // the invariant text box editor.
            if (value != null)
            {
                TypeConverter typeConverter = TypeDescriptor.GetConverter(value);
                if (typeConverter != null)
                    if (typeConverter.CanConvertTo(typeof(string)))
                        return typeConverter.ConvertToString(value);
            }

            return null;
        }

        /// <summary>
        /// Converts a string to an object.
        /// </summary>
        /// <param name="stText">String to be converted.</param>
        /// <param name="type">Type of the object to be converted to.</param>
        /// <returns>Object value upon success, null upon failure.</returns>
        protected virtual object ConvertFromString(string stText, Type type)
        {
            if (stText != null)
            {
                // Uses the converter of the target type; text it cannot parse makes
                // ConvertFromString throw rather than return null.
                TypeConverter typeConverter = TypeDescriptor.GetConverter(type);
                if (typeConverter != null)
                    if (typeConverter.CanConvertFrom(typeof(string)))
                        return typeConverter.ConvertFromString(stText);
            }

            return null;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // Every cell handled by this editor starts editing on a single click.
            return true;
        }

        /// <summary>
        /// Check for transparency.
        /// </summary>
        private bool CheckColorsForTransparency(GradientView editorValue)
        {
            Color _color;

            // A color counts as transparent when its alpha is below 255; Color_1 is checked first,
            // then only the second color in use: Color_2 when UseTwoColors is 0, Color_Brightness
            // otherwise.
            _color = editorValue.Color_1.Color.Value;
            if (_color.A < 0xFF)
                return true;

            if (editorValue.UseTwoColors == 0)
            {
                _color = editorValue.Color_2.Color.Value;
                if (_color.A < 0xFF)
                    return true;
            } else
            {
                _color = editorValue.Color_Brightness.Color.Value;
                if (_color.A < 0xFF)
                    return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Set only by the constructor; it stays false with the parameterless one.
        /// </summary>
        private readonly bool _bUseTransparency;
    }
}
