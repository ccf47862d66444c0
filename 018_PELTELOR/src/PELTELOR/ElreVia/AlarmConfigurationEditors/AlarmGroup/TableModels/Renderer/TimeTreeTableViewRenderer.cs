/*
 * Draws time columns, such as minimum pending time and off-delay time, whose cell values are
 * duration strings. Rows whose observation type in column 1 is Digital or EventObservation show
 * the not-available text with the problem brush and never report a problem; the node's IsEditable
 * makes these columns read-only for the same types. For other rows the string is drawn truncated
 * and flagged when it is neither empty nor a valid duration according to IECValueChecker.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Editor;
using VisuUtilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer
{
    internal sealed class TimeTreeTableViewRenderer : ProblemIndicatingTreeTableViewRenderer
    {
        private readonly IECValueChecker _valueChecker = new IECValueChecker(APEnvironment.LanguageModelMgr);

        internal TimeTreeTableViewRenderer(int iMinWidth): base(iMinWidth, false)
        {
        }

        private bool IsSupported(TreeTableViewNode node)
        {
            // The observation type is always read from column 1, whichever column is drawn; a row
            // without one is treated as supported.
            IObservationType type = node.CellValues[1] as IObservationType;
            if (type != null)
            {
                if (ObservationType.Digital == type.Type || ObservationType.EventObservation == type.Type)
                {
                    return false;
                }
            }
            return true;
        }

        protected override bool ExistsProblem(TreeTableViewNode node, int nColumnIndex)
        {
            if (!IsSupported(node))
            {
                return false;
            }
            bool returnValue = true;

            // Non-string values count as problems; an empty string means no time is set.
            if (node.CellValues[nColumnIndex] is string)
            {
                string stMinTime = (string)node.CellValues[nColumnIndex];
                if (string.Empty == stMinTime)
                    returnValue = false;
                else
                {
                    returnValue = !_valueChecker.IsValidDuration(stMinTime);
                }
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
                    string stMinTime = null;
                    Brush brush = null;
                    if (IsSupported(node))
                    {
                        stMinTime = node.CellValues[nColumnIndex] as string;
                        brush = GetForeColorBrush(node, nColumnIndex);
                    }
                    else
                    {
                        stMinTime = Strings.NotAvailable_Text;
                        brush = ProblemIndicatingBrush;
                    }
                    // A non-string value in a supported row leaves the text null, so nothing is
                    // drawn, but the brush is still disposed below.
                    if (stMinTime != null)
                    {
                        Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
                        string text = GetTruncatedText(stMinTime, bounds.Width, treeTableView.Font);
                        g.DrawString(text, treeTableView.Font, brush, bounds.Left, bounds.Top);

                        DrawCellProblemIndicating(node, nColumnIndex, g);
                    }
                    brush.Dispose();
                }
            }
        }
        
        protected override string ConvertToString(object value)
        {
            string stMinTime = value as string;

            if (null == stMinTime) 
            {
                return string.Empty;
            }

            return stMinTime;
        }
    }
}
