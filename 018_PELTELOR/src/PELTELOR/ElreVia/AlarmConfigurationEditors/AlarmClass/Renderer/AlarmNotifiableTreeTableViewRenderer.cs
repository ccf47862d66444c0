/*
 * Sizes and draws tree table cells that hold alarm notifiables. The preferred width comes, in
 * order, from a width the base class has stored for the cell, from the fixed width given to the
 * constructor when the cell has no name, or from measuring the name text. Drawing shows the
 * notifiable's icon, when it has one, followed by its name. A cell without a notifiable gets a
 * grey hint text instead. GetPreferredWidth returns 0 for a null node or a node with no view,
 * while DrawCell throws in those cases.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Renderer
{
    /// <summary>
    /// Renderer for a column whose cell values are IAlarmNotifiable objects; any other cell value
    /// is treated as a nameless cell.
    /// </summary>
    internal sealed class AlarmNotifiableTreeTableViewRenderer : ColumnWidthPreservingTreeTableRenderer
    {
        #region Members
        /// <summary>
        /// Fallback width for cells without a name; a negative value turns the fallback off, so
        /// such cells are measured like any other.
        /// </summary>
        int _iPreferredWidth;
        #endregion

        #region Construction
        internal AlarmNotifiableTreeTableViewRenderer(int iPreferredWidth)
            : base(false)
        {
            _iPreferredWidth = iPreferredWidth;
        }
        #endregion

        #region ITreeTableViewRenderer Members

        /// <param name="node">the node to be queried for the preferred width</param>
        /// <param name="nColumnIndex">the column index (0 .. {@link TreeTableModel#getColumnCount} - 1) of the value whose preferred width to get</param>
        /// <param name="g">the graphics being used to determine the font height</param>
        /// <returns>the preferred width for the cell identified by {@code node} and {@code nColumnIndex}</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "int is the correct return type for this method.")]
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (null != node)
            {
                // A width the base class has stored for this cell takes priority over both the
                // fallback and measuring.
                if (IsStoredColumnWidthAvailable(node, nColumnIndex))
                {
                    return base.GetPreferredWidth(node, nColumnIndex, g);
                }

                string strName = null;
                // When the cell holds no IAlarmNotifiable, strName stays null and the cell counts
                // as nameless.
                IAlarmNotifiable notifiable = node.CellValues[nColumnIndex] as IAlarmNotifiable;
                if (null != notifiable)
                {
                    strName = notifiable.Name;
                }

                // Example: with a fallback of 150 and an empty name the result is 150; with a
                // fallback of -1 the code goes on to measure the empty name.
                if (String.IsNullOrEmpty(strName) && 0 <= _iPreferredWidth)
                {
                    return _iPreferredWidth;
                }

                TreeTableView view = node.View;
                if (null != view)
                {
                    StringFormat stringFormat = GetStringFormat(view, nColumnIndex);
                    // Measures with the view's font in the style the base class reports for this
                    // cell, and disposes the temporary font afterwards.
                    using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                    {
                        Size stringSize = TextRenderer.MeasureText(strName, font);
                        // Adds 2 pixels of padding, so text measured at 80 pixels wide gives 82.
                        int iPreferredWidth = stringSize.Width + 2;
                        return iPreferredWidth;
                    }
                }
            }
            // Reached when the node is null or is not attached to a view.
            return 0;
        }
        /// <param name="node">the node to be drawn in the cell</param>
        /// <param name="nColumnIndex">the column of the cell being drawn</param>
        /// <param name="g">the graphics context for the drawing</param>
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
            TreeTableView ttView = node.View;
            if (null == ttView)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            IAlarmNotifiable notifiable = node.CellValues[nColumnIndex] as IAlarmNotifiable;
            // Text and icon are placed inside the content portion of the cell, not its full
            // bounds.
            Rectangle rc = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
            if (null == notifiable)
            {
                // A row without a notifiable shows the "add new notification action" hint, cut to
                // the cell width and drawn in dark grey.
                SolidBrush foreColorBrush = new SolidBrush(Color.DarkGray);
                string strDisplayString = ProblemIndicatingTreeTableViewRenderer.GetTruncatedText(Strings.AddNewNotificationActionHint_Text, rc.Width, ttView.Font);
                g.DrawString(strDisplayString, ttView.Font, foreColorBrush, rc.Left, rc.Top);
                return;
            }

            Icon icon = AlarmNotificationTreeTableModel.DetermineIcon(notifiable);
            SolidBrush foreColorBrush2 = new SolidBrush(ttView.ForeColor);
            // Notifiables that have no icon get their name drawn at the left edge.
            if (null == icon)
            {
                
                g.DrawString(notifiable.Name, ttView.Font, foreColorBrush2, rc.Left, rc.Top);
                return;
            }
            g.DrawIcon(icon, rc.Left, rc.Top);
            // The name is shifted right by the icon's width so that it starts just after the icon.
            g.DrawString(notifiable.Name, ttView.Font, foreColorBrush2, rc.Left + icon.Size.Width, rc.Top);
        }

        #endregion

    }
}
