/*
 * Draws the alarm-class column from the IAlarmClassAdapter held in the cell. An icon is drawn only
 * when the class is available, followed by the name truncated to the cell width, then the problem
 * indicator. ExistsProblem flags any cell whose value is not an adapter or whose adapter is
 * unavailable. ConvertToString gives an adapter's Name as the cell's text.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer
{
    internal sealed class AlarmClassTreeTableViewRenderer : ProblemIndicatingTreeTableViewRenderer
    {
        internal AlarmClassTreeTableViewRenderer (int iMinWidth, bool bDisabled): base(iMinWidth, bDisabled)
        {
        }

        protected override bool ExistsProblem(TreeTableViewNode node, int nColumnIndex)
        {
            // Cell values that are not adapters, including null, count as problems.
            bool returnValue = true;

            IAlarmClassAdapter alarmClassAdpater = node.CellValues[nColumnIndex] as IAlarmClassAdapter;
            if (null != alarmClassAdpater) 
            {
                returnValue = !(alarmClassAdpater.Available);
            }

            return returnValue;
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (null != node && null != g) 
            {
                TreeTableView treeTableView = node.View;

                if (null != treeTableView)
                {
                    IAlarmClassAdapter alarmClassAdpater = node.CellValues[nColumnIndex] as IAlarmClassAdapter;

                    if (null != alarmClassAdpater) 
                    {
                        Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
                        Icon icon = null;
                        // No icon is drawn for unavailable classes, so the text then starts at the
                        // left edge.
                        if (!ExistsProblem(node, nColumnIndex))
                        {
                            icon = alarmClassAdpater.Icon;
                        }
                        using (Brush brush = GetForeColorBrush(node, nColumnIndex))
                        {
                            string stAlarmClassName = GetTruncatedText(treeTableView, node, nColumnIndex, bounds.Width);
                            if (null == icon)
                            {
                                g.DrawString(stAlarmClassName, treeTableView.Font, brush, bounds.Left, bounds.Top);
                            }
                            else
                            {
                                g.DrawIcon(icon, bounds.Left, bounds.Top);
                                // The text is shifted right by the icon's width so it does not
                                // overlap the icon.
                                g.DrawString(stAlarmClassName, treeTableView.Font, brush, bounds.Left + icon.Size.Width, bounds.Top);
                            }
                        }

                        // The problem indicator is drawn only for cells that hold an adapter.
                        DrawCellProblemIndicating (node, nColumnIndex, g);
                    }
                }
            }
        }

        protected override string ConvertToString(object value)
        {
            IAlarmClassAdapter alarmClassAdpater = value as IAlarmClassAdapter;

            if (null == alarmClassAdpater) 
            {
                return base.ConvertToString(value);
            }
            
            return alarmClassAdpater.Name;
        }
    }
}
