using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Renderer for <see cref="RootNode"/>
    /// </summary>
    internal class RootNodeTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Model of the Database
        /// </summary>
        private readonly HierachicalPropertiesEditorModel _model;

        /// <summary>
        /// Initializes a new instance of the <see cref="RootNodeTreeTableViewRenderer"/> class
        /// </summary>
        /// <param name="model">Model of the Database</param>
        /// <param name="xReadOnly">Is true if the text-entry is not editable</param>
        private RootNodeTreeTableViewRenderer(HierachicalPropertiesEditorModel model, bool xReadOnly)
            : base(false, xReadOnly)
        {
            _model = model;
        }

        /// <summary>
        /// Creates a new instance of <see cref="RootNodeTreeTableViewRenderer"/>.
        /// Its checks also if text from the TextList, when the <see cref="TextEntry"/> is a TextReference.
        /// </summary>
        /// <param name="model">Model of the Database</param>
        /// <param name="textId">TextId of the TextEntry</param>
        /// <returns>An instance of <see cref="RootNodeTreeTableViewRenderer"/></returns>
        internal static RootNodeTreeTableViewRenderer CreateRootNodeRenderer(HierachicalPropertiesEditorModel model, string textId)
        {
            // Without a usable base entry the row stays editable.
            bool xReadOnly = false;
            if (model.BaseEditorAvailable)
            {
                // Read-only when the text can be loaded from the text list.
                xReadOnly = HierarchicalPropertiesEditorUtilities.CanLoadTextFromTextList(model.ProjectHandle, textId);
            }
            return new RootNodeTreeTableViewRenderer(model, xReadOnly);
        }

        /// <inheritedoc/>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Tested")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Tested")]
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            if (ShowPlaceholderText(node, nColumnIndex))
            {
                return new SolidBrush(Color.Gray);
            }
            return base.GetForeColorBrush(node, nColumnIndex);
        }

        /// <summary>
        /// Gets whether the Node for this column is readOnly for the user.
        /// </summary>
        /// <param name="nColumnIndex">index of the Column</param>
        /// <returns>Is true if the column is readonly for the user</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Tested")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Tested")]
        private bool IsEditable(int nColumnIndex)
        {
            if (_model != null)
            {
                EditorColumns column = _model.GetLogicalColumn(nColumnIndex);
                // Only value text and description id are editable; with no model every column
                // counts as read-only.
                return (column == EditorColumns.ValueText || column == EditorColumns.DescriptionID);
            }
            return false;
        }

        /// <summary>
        /// Gets whether the Object for this node is empty or not.
        /// This is needed to display the placeholder for the description field
        /// </summary>
        /// <returns>Is true if there is currently no Value in the fields value or id</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Tested")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Tested")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Tested")]
        private bool ShowPlaceholderText(TreeTableViewNode node, int nColumnIndex)
        {
            if (IsEditable(nColumnIndex) && _model != null)
            {
                IHasPlaceholderTexts textEntry = node.View.GetModelNode(node) as IHasPlaceholderTexts;
                // The model node decides per column whether a placeholder is shown; nodes without
                // placeholders never show one.
                return (textEntry != null && textEntry.IsPlaceholderDisplayed(nColumnIndex));
            }
            return false;
        }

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

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Tested")]
        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            return new SolidBrush(Color.LightGray);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Tested")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Tested")]
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            using (Brush brush = GetBackColorBrush(node, nColumnIndex))
            {
                Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Border);
                // The lines are drawn before the fill covers the same bounds.
                Pen pen = new Pen(Color.LightGray, 1);
                g.DrawLine(pen, bounds.Location, new Point(bounds.Right, bounds.Y));
                g.DrawLine(pen, new Point(bounds.Left, bounds.Bottom), new Point(bounds.Right, bounds.Bottom));
                // Fills the full border bounds, unlike description rows.
                g.FillRectangle(brush, bounds);
            }
            // The text is drawn last, above the fill.
            base.DrawCell(node, nColumnIndex, g);
        }
    }
}
