/*
 * Draws the higher-priority alarm column, whose cell value is the ID string of another alarm in
 * the same table. The ID is resolved by a linear search over the model's nodes. A found alarm is
 * drawn through TabularComboBox.DrawAlarm, using the measured widths of its ID and details. An ID
 * that cannot be resolved is drawn as the ReferencedAlarmNotFound_Error text. An empty ID draws
 * nothing and is not a problem; non-string values and unresolved IDs are flagged as problems.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Editor;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer
{
    internal sealed class HigherPrioAlarmTreeTableViewRenderer : ProblemIndicatingTreeTableViewRenderer
    {
        private AlarmTreeTableModel _tableModel;
        
        internal HigherPrioAlarmTreeTableViewRenderer(AlarmTreeTableModel tableModel, int iMinWidth)
            : base(iMinWidth,false)
        {
            _tableModel = tableModel;
        }

        protected override bool ExistsProblem(TreeTableViewNode node, int nColumnIndex)
        {
            // Non-string cell values count as problems.
            bool returnValue = true;

            if (node.CellValues[nColumnIndex] is string)
            {
                string stAlarmID = (string)node.CellValues[nColumnIndex];
                // An empty ID means no higher-priority alarm is selected, which is allowed.
                if (string.Empty == stAlarmID)
                    returnValue = false;
                else
                    returnValue = null == FindAlarm(stAlarmID);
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
                    string stHigherPrioAlarmID = node.CellValues[nColumnIndex] as string;

                    // Null or empty IDs draw nothing at all, not even the problem indicator.
                    if (!string.IsNullOrEmpty(stHigherPrioAlarmID)) 
                    {
                        Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
                        using (Brush brush = GetForeColorBrush(node, nColumnIndex))
                        {
                            IAlarm alarm = FindAlarm(stHigherPrioAlarmID);
                            if (alarm == null)
                            {
                                string stText = ConvertToString(stHigherPrioAlarmID);
                                stText = GetTruncatedText(stText, bounds.Width, treeTableView.Font);
                                g.DrawString(stText, treeTableView.Font, brush, bounds.Left, bounds.Top);
                            }
                            else
                            {
                                // Both widths are measured so DrawAlarm can lay out the ID and the
                                // details side by side.
                                int iIDWidth = TextRenderer.MeasureText(alarm.ID, treeTableView.Font).Width;

                                // Watch out: ObservationType could be null at this time
                                int iColWidth = 0;
                                // If Details throws IncompleteConfigurationException, the detail
                                // width stays 0 and drawing goes on.
                                try
                                {
                                    iColWidth = TextRenderer.MeasureText(alarm.ObservationType.Details, treeTableView.Font).Width;
                                }
                                catch (IncompleteConfigurationException)
                                {
                                    // Not really a problem in this case...
                                }
                                TabularComboBox.DrawAlarm(alarm, g, bounds, brush, treeTableView.Font, iIDWidth, iColWidth);
                            }
                        }

                        DrawCellProblemIndicating (node, nColumnIndex, g);
                    }
                }
            }
        }

        protected override string ConvertToString(object value)
        {
            string stHigherPrioAlarmID = value as string;

            if (null == stHigherPrioAlarmID) 
            {
                return string.Empty;
            }

            // An unresolved ID is inserted into the localized error text, so the user sees which
            // ID is missing.
            if (null == FindAlarm(stHigherPrioAlarmID)) 
            {
                return string.Format(Strings.ReferencedAlarmNotFound_Error, stHigherPrioAlarmID);
            }

            return stHigherPrioAlarmID;
        }

        /// <summary>
        /// Returns the first node whose alarm ID equals the given ID, compared with string.Equals,
        /// which is case-sensitive; empty rows are skipped. Painting and ExistsProblem both call
        /// it, so each call scans every row.
        /// </summary>
        private IAlarm FindAlarm(string stID) 
        {
            IAlarm alarm = null;
            AlarmTreeTableNode [] nodes = _tableModel.Nodes;
            bool bContinue = true;
            for (int i = 0; bContinue && i < nodes.Length; i++) 
            {
                IAlarm a = nodes[i].Alarm;
                if (null != a && stID.Equals(a.ID)) 
                {
                    bContinue = false;
                    alarm = a;
                }
            }
            return alarm;
        }
    }
}
