/*
 * Draws message columns, whose cells hold an ITextListRowAdapter for a text-list row. The row's
 * Default text is drawn truncated to the cell width. A fallback text is passed along for
 * truncation: the please-enter text, the text-list-not-found error when the text list is
 * unavailable, or nothing for optional columns. For text with a line break, only the first line is
 * drawn, a linefeed bitmap is placed at the right edge, and NeedsTooltip asks for a tooltip.
 * ExistsProblem flags a missing adapter, a row that does not exist, or empty text in a mandatory
 * column.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer
{
    internal sealed class MessageTreeTableViewRenderer : ProblemIndicatingTreeTableViewRenderer, ITreeTableViewRenderer2
    {
        private const string LINEFEED = "\r\n";
        /// <summary>
        /// Loaded once by the static constructor; its width is kept free at the cell's right edge
        /// when a line break is shown.
        /// </summary>
        private static readonly Bitmap LINEFEED_BITMAP;
        private static readonly int LINEFEED_BITMAP_WIDTH;

        private IAlarmGroupObjectModel _alarmGroupObjectModel;
        /// <summary>
        /// If this flag is set the cell is optional.
        /// </summary>
        private bool _bOptional = false;

        internal MessageTreeTableViewRenderer(int iMinWidth, IAlarmGroupObjectModel alarmGroupObjectModel, bool bOptional)
            : base(iMinWidth, false)
        {
            _alarmGroupObjectModel = alarmGroupObjectModel;
            _bOptional = bOptional;
        }

        static MessageTreeTableViewRenderer()
        {
            LINEFEED_BITMAP = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(MessageTreeTableViewRenderer), "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.Linefeed.png");
            LINEFEED_BITMAP_WIDTH = LINEFEED_BITMAP.Size.Width;
        }

        protected override bool ExistsProblem(TreeTableViewNode node, int nColumnIndex) 
        {
            // We show problem indication, if no ITextListRowAdapter is available in the cell's value,
            // the text list row does not exist or the text of a mandatory cell is empty...
            ITextListRowAdapter textListRowAdapter = node.CellValues[nColumnIndex] as ITextListRowAdapter;

            if (null == textListRowAdapter)
            {
                return true;
            }
            
            if (TextListRowState.NotExisting == textListRowAdapter.State)
            {
                return true;
            }

            // An existing row with empty Default text is a problem only when the column is not
            // optional.
            return string.IsNullOrEmpty(textListRowAdapter.Default) && !_bOptional;
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g) 
        {
            if (null != node && null != g) 
            {
                TreeTableView treeTableView = node.View;
                
                if (null != treeTableView)
                {
                    ITextListRowAdapter textListRowAdapter = node.CellValues[nColumnIndex] as ITextListRowAdapter;
                    
                    if (null != textListRowAdapter) 
                    {
                        Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
                        using (Brush brush = base.GetForeColorBrush(node, nColumnIndex))
                        {
                            // Later assignments win: optional beats text-list-not-found, which
                            // beats please-enter.
                            string stDesiredText = Strings.PleaseEnterText_Text;
                            if (!_alarmGroupObjectModel.TextListAdapter.Available)
                            {
                                stDesiredText = Strings.TextListNotFound2_Error;
                            }
                            if (_bOptional)
                            {
                                stDesiredText = string.Empty;
                            }
                            string text = GetTruncatedText(treeTableView, node, nColumnIndex, bounds.Width, stDesiredText);
                            int iPos = -1;
                            if (!string.IsNullOrEmpty(text))
                            {
                                iPos = text.IndexOf(LINEFEED);
                            }
                            // For multi-line text, only the part before the first CRLF is drawn,
                            // e.g. "Pump\r\nstopped" becomes "Pump" plus the bitmap. This branch
                            // does not draw the problem indicator.
                            if (0 <= iPos)
                            {
                                if (!string.IsNullOrEmpty(text))
                                {
                                    text = text.Substring(0, iPos);
                                    // The width is reduced by the bitmap's width so the truncated
                                    // text does not run under the bitmap.
                                    int iWidth = bounds.Width - LINEFEED_BITMAP_WIDTH;
                                    text = GetTruncatedText(treeTableView, node, nColumnIndex, iWidth, text, null);
                                    g.DrawString(text, treeTableView.Font, brush, bounds.Left, bounds.Top);
                                    DrawIconRightJustified(LINEFEED_BITMAP, node, nColumnIndex, g);
                                }
                            }
                            else
                            {
                                g.DrawString(text, treeTableView.Font, brush, bounds.Left, bounds.Top);
                                DrawCellProblemIndicating (node, nColumnIndex, g);
                            }
                        }
                    }
                }
            }
        }

        protected override string ConvertToString(object value)
        {
            ITextListRowAdapter textListRowAdapter = value as ITextListRowAdapter;

            if (null == textListRowAdapter) 
            {
                return base.ConvertToString(value);
            }
            
            return textListRowAdapter.Default;
        }

        // für report exports - the text in the spectific culture...
        public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            object value = node.CellValues[nColumnIndex];
            // Null values defer to the base renderer; adapters give their Default text through
            // ConvertToString.
            if (value == null) 
                return base.GetStringRepresentation(node, nColumnIndex);

            return ConvertToString(value);
        }


        /// <summary>
        /// A tooltip is asked for only when the full text contains CRLF, which is when the cell
        /// shows just its first line.
        /// </summary>
        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            return GetStringRepresentation(node, nColumnIndex).Contains(LINEFEED);
        }
    }
}
