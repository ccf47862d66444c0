using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
	/// <summary>
    /// Renderer for the nodes <see cref="DescriptionNode"/>
	/// </summary>
	internal class DescriptionNodeTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
        /// <summary>
        /// Model of the Database
        /// </summary>
		private readonly HierachicalPropertiesEditorModel _model;
		/// <summary>
		/// Shared by callers of the same model; a new instance is made when a different model
		/// is passed.
		/// </summary>
		private static DescriptionNodeTreeTableViewRenderer _renderer;

        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptionNodeTreeTableViewRenderer"/> class
        /// </summary>
        /// <param name="model">Model of the Database</param>
		private DescriptionNodeTreeTableViewRenderer(HierachicalPropertiesEditorModel model) :
			base(false, true)
		{
			_model = model;
		}
        /// <summary>
        /// gets singleton-instance of the renderer
        /// </summary>
        /// <returns>singleton-instance of the renderer</returns>
		internal static ITreeTableViewRenderer GetSingletonRenderer(HierachicalPropertiesEditorModel model)
		{
			if( _renderer == null || _renderer._model != model)
			{
				_renderer = new DescriptionNodeTreeTableViewRenderer(model) ;
			}
			return _renderer;
		}

        /// <inheritedoc/>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Tested")]
        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // A new brush on every call; DrawCell disposes the one it takes.
            return new SolidBrush(Color.FromArgb(230,230,230));
                
        }

        /// <summary>
        /// Gets whether the Node for this column is readOnly for the user.
        /// </summary>
        /// <param name="nColumnIndex">index of the Column</param>
        /// <returns>Is true if the column is readonly for the user</returns>
        private bool IsEditable(int nColumnIndex)
	    {
            // Default value and description id are the only editable columns of a description row.
            EditorColumns column = _model.GetLogicalColumn(nColumnIndex);
            if (column == EditorColumns.DefaultValue || column == EditorColumns.DescriptionID)
            {
                return true;
            }
	        return false;
	    }

        /// <inheritedoc/>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Tested")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Tested")]
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            using (Brush brush = GetBackColorBrush(node, nColumnIndex))
            {
                Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Border);
                // Only read-only cells get the grey fill; it spans from 1 pixel in on the left to
                // 2 pixels in on the right, keeping the grid lines.
                if (!IsEditable(nColumnIndex))
                {
                    Rectangle innerRectangle = Rectangle.FromLTRB(bounds.Left + 1, bounds.Top, bounds.Right - 2, bounds.Bottom);
                    g.FillRectangle(brush, innerRectangle);
                }
            }
            // The base draws the text after the fill so the fill does not cover it.
            base.DrawCell(node, nColumnIndex, g);

            using (Pen pen = new Pen(Color.LightGray, 1))
            {
                Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Border);
                // A light grey line along the top edge separates description rows.
                g.DrawLine(pen, bounds.Location, new Point(bounds.Right, bounds.Y));
            }
        }

        /// <summary>
        /// gets the Brush, for the Foreground Color
        /// </summary>
        /// <param name="node">the Node of the cell</param>
        /// <param name="nColumnIndex">column-Index of the Cell</param>
        /// <returns>The ForeColor-Brush</returns>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            if (ShowPlaceholderText(node, nColumnIndex))
            {
                return new SolidBrush(Color.Gray);
            }
            return base.GetForeColorBrush(node, nColumnIndex);
        }

        /// <inheritdoc/>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Tested")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Tested")]
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            if (ShowPlaceholderText(node, nColumnIndex))
            {
                return FontStyle.Italic;
            }
            return base.GetFontStyle(node, nColumnIndex);
        }

        /// <summary>
        /// Gets whether the Object for this node is empty or not.
        /// This is needed to display the placeholder for the description field
        /// </summary>
        /// <param name="node">The Node of the cell</param>
        /// <param name="nColumnIndex">The column-Index of the cell</param>
        /// <returns>Is true if there is currently no Value in the fields value or id</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Tested")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Tested")]
        private bool NoValueSet(TreeTableViewNode node, int nColumnIndex)
        {
            // The cast throws if the row's model node is not a description node.
            DescriptionNode dn = (DescriptionNode)node.View.GetModelNode(node);
            EditorColumns column = _model.GetLogicalColumn(nColumnIndex);
            if ((column == EditorColumns.DefaultValue && String.IsNullOrEmpty(dn.DefaultValue)) ||
                (column == EditorColumns.DescriptionID && String.IsNullOrEmpty(dn.DescriptionId)))
            {
                return true;
            }
            return false;
        }

        /// <inheritdoc/>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Tested")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Tested")]
	    private bool ShowPlaceholderText(TreeTableViewNode node, int nColumnIndex)
	    {
            // Placeholder styling applies only to an editable column whose value is null or empty.
            return IsEditable(nColumnIndex) && NoValueSet(node, nColumnIndex);
	    }
    }
}
