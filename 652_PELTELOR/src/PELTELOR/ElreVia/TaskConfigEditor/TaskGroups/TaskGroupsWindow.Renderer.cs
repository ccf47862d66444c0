/*
 * Draws cells of the task groups tree table. TaskGroupTreeTableViewRenderer handles task rows: it
 * looks up the model node behind each view node, paints a task icon, then writes the task name in
 * column 0 or the priority in column 2. It substitutes the localized display name for hidden tasks
 * and grays their text; rows whose model node is not a TaskNode fall back to the base label
 * renderer. ComboBoxTreeTableViewRenderer shows EditableComboBoxValue cells as text, bold when the
 * value is not a default. A value outside the offered items is painted red, followed by a gray
 * "(invalid value)" note and a problem icon at the right edge.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectCompare;

using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskGroups
{
    internal sealed class TaskGroupTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Shared instance exposed through Renderer, so one renderer object serves every cell
        /// assigned to it.
        /// </summary>
        private static ITreeTableViewRenderer s_renderer = new TaskGroupTreeTableViewRenderer();
        private static Brush s_brushInvisible = new SolidBrush(Color.White);

        public TaskGroupTreeTableViewRenderer() : base(false)
        {
        }

        public static ITreeTableViewRenderer Renderer
        {
            get { return s_renderer; }
        }

        /// <summary>
        /// Node and graphics must be non-null and the node must belong to a view; otherwise an
        /// exception is thrown before anything is drawn.
        /// </summary>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {            
            if (null == node)
            {
                throw new ArgumentNullException("node");
            }
            if (null == g)
            {
                throw new ArgumentNullException("g");
            }

            TreeTableView view = node.View;
            if(view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            TaskNode taskNode = view.GetModelNode(node) as TaskNode;
            if (taskNode == null)
            {
                 // maybe TaskGroupNode was not in Model
                base.DrawCell(node, nColumnIndex, g);
                return;
            }

            ITaskObject5 obj = taskNode.Task;

            // Cell area without the label and plus/minus portion; both the icon and the text are
            // placed inside it.
            Rectangle rectangleOfCell = node.GetBounds(nColumnIndex, CellBoundsPortion.MinusLabelAndPM);

            // get task icon
            Icon iconTask = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.TaskConfigEditor.Resources.Task.ico");
            Size iconSize = iconTask.Size;
            int nIconTopoffset = 0;
            // Centers the icon vertically when it is shorter than the cell. Example: a 16-pixel
            // icon in a 20-pixel cell gets a top offset of (20 - 16) / 2 = 2, while a taller icon
            // is drawn from the top edge.
            if (iconSize.Height < rectangleOfCell.Height)
            {
                nIconTopoffset = (rectangleOfCell.Height - iconSize.Height) / 2;
            }
            g.DrawIcon(iconTask, rectangleOfCell.Left, rectangleOfCell.Top + nIconTopoffset);

            string stDisplay;
            // Column 0 shows the task name and column 2 the priority; every other column gets an
            // empty string, though the icon is still drawn there.
            switch (nColumnIndex)
            {
                case 0:
                    stDisplay = taskNode.TaskName;
                    break;
                case 2:
                    stDisplay = obj.Priority;
                    break;
                default:
                    stDisplay = string.Empty;
                    break;
            }

            // For a hidden task that can supply a localized name, that name replaces the text in
            // every column, the priority column included.
            if (obj is IHiddenObject)
            {
                IHasLocalizedDisplayName localizable = obj as IHasLocalizedDisplayName;
                if (localizable != null)
                {
                    stDisplay = localizable.LocalizedDisplayName;
                }
            }

            StringFormat sf = GetStringFormat(view, nColumnIndex);

            // indent column: make text start next to task icon
            rectangleOfCell.X += iconTask.Size.Width + 4;
            // reduce width to avoid overlapping into next column
            rectangleOfCell.Width -= 2;            

            // The text area was shifted right by the icon width plus 4 (20 pixels for a 16-pixel
            // icon) and narrowed by 2, so this fill leaves the icon visible. Brushes and the font
            // are created per call and disposed here.
            using (Brush backColorBrush = GetBackColorBrush(node, nColumnIndex))
            {
                g.FillRectangle(backColorBrush, rectangleOfCell);
            }

            using (var fontBrush = GetForeColorBrush(node, nColumnIndex))
            {
                using (var font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                {
                    g.DrawString(stDisplay, font, fontBrush, rectangleOfCell, sf);
                }
            }
        }

        /// <summary>
        /// Hidden tasks with a localized name convert to that name and other tasks to their Name;
        /// non-task values go to the base conversion.
        /// </summary>
        protected override string ConvertToString(object value)
        {
            var taskObj = value as ITaskObject5;
            if (taskObj == null)
            {
                return base.ConvertToString(value);
            }

            // take care of localized display name
            if (taskObj is IHiddenObject)
            {
                var localizable = taskObj as IHasLocalizedDisplayName;
                if (localizable != null)
                {
                    return localizable.LocalizedDisplayName;
                }
            }

            return taskObj.Name;
        }

        #region overrides

        /// <summary>
        /// Tests the task object in column 0 of the row, not the cell being drawn, so a hidden task
        /// is grayed across all of its columns.
        /// </summary>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            var taskObj = node.CellValues[0] as ITaskObject5;
            // make text gray for hidden task
            if (taskObj is IHiddenObject)
            {
                return new SolidBrush(Color.DarkGray);
            }

            return base.GetForeColorBrush(node, nColumnIndex);
        }
        #endregion
    }

    /// <summary>
    /// Renderer for EditableComboBoxValue cells, the display counterpart of
    /// ComboBoxTreeTableViewEditor.
    /// </summary>
    public class ComboBoxTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public ComboBoxTreeTableViewRenderer()
            : base(false)
        {
        }

        #region ITreeTableViewRenderer Member

        /// <summary>
        /// Returns the EditableComboBoxValue text of the cell, or an empty string for any other
        /// cell value.
        /// </summary>
        public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (null == node)
            {
                throw new ArgumentNullException("node");
            }
            return ConvertToString(node.CellValues[nColumnIndex]);
        }

        #endregion

        protected override string ConvertToString(object value)
        {
            var editable = value as EditableComboBoxValue;
            if (editable == null)
            {
                return string.Empty;
            }

            return editable.Text;
        }

        /// <summary>
        /// Bold marks combo values whose IsDefaultValue is false; every other cell stays regular.
        /// </summary>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            var editable = node.CellValues[nColumnIndex] as EditableComboBoxValue;
            FontStyle fontStyle = FontStyle.Regular;
            if (editable != null && !editable.IsDefaultValue)
            {
                fontStyle |= FontStyle.Bold;
            }
            return fontStyle;
        }

        /// <summary>
        /// Red replaces the base color only for combo values whose item is not among the offered
        /// items; DrawCell then uses this brush for the value text.
        /// </summary>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            var editable = node.CellValues[nColumnIndex] as EditableComboBoxValue;

            Brush brush = base.GetForeColorBrush(node, nColumnIndex);
            if (editable != null && !editable.Valid)
            {
                brush = new SolidBrush(Color.Red);
            }

            return brush;
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            var editable = node.CellValues[nColumnIndex] as EditableComboBoxValue;
            // Non-combo cells and valid combo values take the normal label drawing; only invalid
            // values get the custom layout below.
            if ((editable != null && editable.Valid) || editable == null)
            {
                base.DrawCell(node, nColumnIndex, g);
                return;
            }

            TreeTableView view = node.View;
            Rectangle rectangleOfCell = node.GetBounds(nColumnIndex, CellBoundsPortion.MinusLabelAndPM);
            string stDisplay = editable.ToString();

            StringFormat sf = GetStringFormat(view, nColumnIndex);

            // Insets the text 3 pixels from the left edge of the cell area.
            rectangleOfCell.X += 3;
            rectangleOfCell.Width -= 3;

            using (Brush backColorBrush = GetBackColorBrush(node, nColumnIndex))
            {
                g.FillRectangle(backColorBrush, rectangleOfCell);
            }
            // Copy of the text area that is moved past the drawn value text, so the note starts
            // right after it.
            Rectangle rectangle = new Rectangle(rectangleOfCell.X, rectangleOfCell.Y, rectangleOfCell.Width, rectangleOfCell.Height);
            using (Brush fontBrush = GetForeColorBrush(node, nColumnIndex))
            {
                using (var font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                {
                    g.DrawString(stDisplay, font, fontBrush, rectangleOfCell, sf);
                    // Example: a value text measured at 50 pixels wide moves the note rectangle 54
                    // pixels right and narrows it by 54.
                    var stringSize = g.MeasureString(stDisplay, font);
                    rectangle.X += (int)stringSize.Width + 4;
                    rectangle.Width -= (int)stringSize.Width + 4;
                }
            }

            using (Brush fontBrush = new SolidBrush(Color.LightGray))
            {
                using (var font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                {
                    g.DrawString("(invalid value)", font, fontBrush, rectangle, sf);
                }
            }

            // The problem icon goes at the right end of the cell, over any text that reaches that
            // far, and is vertically centered the same way as the task icon.
            Icon iconProblem = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.TaskConfigEditor.Resources.Problem.ico");
            Size iconSize = iconProblem.Size;
            int nIconTopoffset = 0;
            if (iconSize.Height < rectangleOfCell.Height)
            {
                nIconTopoffset = (rectangleOfCell.Height - iconSize.Height) / 2;
            }
            g.DrawIcon(iconProblem, rectangleOfCell.Left + (rectangleOfCell.Width - iconProblem.Size.Width), rectangleOfCell.Top + nIconTopoffset);
        }
    }
}
