using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor.Resources;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    /// <summary>
    /// A renderer for the properties.
    /// </summary>
    public class ConfigNodeRenderer : ITreeTableViewRenderer
    {
        // string format
        private static readonly StringFormat    STRING_FORMAT;

        static ConfigNodeRenderer()
        {
            // always the same...
            STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic);
            STRING_FORMAT.Alignment     = StringAlignment.Near;
            // NoWrap and an ellipsis keep long values on one line within the cell.
            STRING_FORMAT.FormatFlags   = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            STRING_FORMAT.HotkeyPrefix  = System.Drawing.Text.HotkeyPrefix.None;
            STRING_FORMAT.LineAlignment = StringAlignment.Center;
            STRING_FORMAT.Trimming      = StringTrimming.EllipsisCharacter;
        }

        #region ITreeTableViewRenderer Members
        
        /// <summary>
        /// Returns the preferred column with for this renderer.
        /// </summary>
        /// <param name="node">the cell node</param>
        /// <param name="nColumnIndex">the column index</param>
        /// <param name="g">the graphics object to render into.</param>
        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (g == null)
                throw new ArgumentNullException("g");

            TreeTableView  view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            // Relies on every cell holding ConfigNodeData; any other value makes data null and
            // throws below.
            ConfigNodeData      data = node.CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;

            if (data.ConfigType == ConfigNodeType.MainNet)
            {
                // Interface rows have a fixed width of 200 pixels in the first column and report 0
                // in the setting column.
                if (nColumnIndex == Helper.COLUMN_INTERFACE)
                    return (200);
            }
            else if (nColumnIndex == Helper.COLUMN_INTERFACE)
            {
                using (Font font = new Font(view.Font, FontStyle.Regular))
                {
                    Size size = TextRenderer.MeasureText(data.ID, font);
                    // The extra 4 pixels match the left inset that DrawCell applies to the text.
                    return (size.Width + 4);
                }
            }
            else
            {
                using (Font font = new Font(view.Font, FontStyle.Regular))
                {
                    Size size = TextRenderer.MeasureText(data.Setting, font);
                    return (size.Width + 4);
                }
            }


            return (0);
        }

        /// <summary>
        /// Returns the area in which edits should be performed for a specific cell.
        /// </summary>
        /// <param name="node">the node for this renderer</param>
        /// <param name="g">the graphics object to render into</param>
        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            // The interface column returns an empty area, which keeps the in-place editor out of
            // it.
            if(nColumnIndex == Helper.COLUMN_INTERFACE)
                return (new Rectangle(0, 0, 0, 0));

            ConfigNodeData nodeConfig   = node.CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;
            if (nodeConfig.ConfigType != ConfigNodeType.Setting)
                return (new Rectangle(0, 0, 0, 0));

            Rectangle   area            = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
            // The 4-pixel inset lines the editor up with the drawn text.
            area.X      += 4;
            area.Width  -= 4;

            return (area);
        }

        /// <summary>
        /// Renders the value of the node into the specified graphics using
        /// the indicated bounds.
        /// </summary>
        /// <param name="node">the node for this renderer</param>
        /// <param name="nColumnIndex">the index 0 refering to the name of the channel and 1 refers to the value</param>
        /// <param name="g">the graphics object to render into</param>
        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (g == null)
                throw new ArgumentNullException("g");

            TreeTableView  view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            // Column 0 holds the same data as every other column, so the node type can be read
            // from it.
            ConfigNodeData      data = node.CellValues [0] as ConfigNodeData;


            // render the node value
            Rectangle           bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
            if (data != null)
            {
                if (nColumnIndex == Helper.COLUMN_INTERFACE)
                {
                     // we need the network icon
                     if (data.ConfigType != ConfigNodeType.Setting)
                     {
                         // Dummy and interface rows have an icon, drawn with a 2-pixel margin, and
                         // the text starts 6 pixels after it; this assumes the icon is not null.
                         Rectangle iconRectangle = new Rectangle(
                                                               bounds.Left + 2,
                                                               bounds.Top + 2,
                                                               data.NetworkIcon.Width,
                                                               data.NetworkIcon.Height);

                        g.DrawIcon(data.NetworkIcon, iconRectangle);
                        bounds.X        += data.NetworkIcon.Width + 6;
                        bounds.Width    -= data.NetworkIcon.Width + 6;

                        // set the text to bold
                        if (data.IsDummy == false)
                        {
                            using (Brush foreBrush = new SolidBrush(view.ForeColor))
                            using (Font font = new Font(view.Font, FontStyle.Bold))
                            {
                                g.DrawString(data.ID, font, foreBrush, bounds, STRING_FORMAT);
                            }
                        }
                        else
                        {
                            using (Brush foreBrush = new SolidBrush(Color.Gray))
                            using (Font font = new Font(view.Font, FontStyle.Regular))
                            {
                                g.DrawString(data.ID, font, foreBrush, bounds, STRING_FORMAT);
                            }
                        }

                     }
                     else
                     {
                        bounds.X += 4;
                        bounds.Width -= 4;

                        // just write the name...
                        using (Brush foreBrush = new SolidBrush(view.ForeColor))
                        using (Font font = new Font(view.Font, FontStyle.Regular))
                        {
                            g.DrawString(data.ID, font, foreBrush, bounds, STRING_FORMAT);
                        }
                     }
                }
                else
                {
                    bounds.X        += 4;
                    bounds.Width    -= 4;

                    // just write the setting...
                    using (Brush foreBrush = new SolidBrush(view.ForeColor))
                    using (Font font = new Font(view.Font, FontStyle.Regular))
                    {
                        g.DrawString(data.Setting, font, foreBrush, bounds, STRING_FORMAT);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the string representation of the node.
        /// This is used primarily for search and sort operations.
        /// </summary>
        /// <param name="node">the node for which to return a string</param>
        /// <param name="nColumnIndex">the column for which to return the value</param>
        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            // The value is taken from the requested column, which holds the same data as column 0.
            ConfigNodeData      data    = node.CellValues[nColumnIndex] as ConfigNodeData;
            if (nColumnIndex == Helper.COLUMN_INTERFACE)
                return (data.ID);
            else
                return (data.Setting);
        }
        #endregion
    }
}
