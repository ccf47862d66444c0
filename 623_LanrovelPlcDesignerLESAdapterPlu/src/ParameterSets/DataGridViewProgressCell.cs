/*
 * Draws a grid cell whose value is a ProgressInfo. The normal cell background is painted without
 * text, then one of two fills goes on top: a red fill over the whole cell when the progress
 * reports an error, or a highlight-colored bar starting at the left edge whose width
 * ProgressInfo.Scale derives from the cell width.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets;
public class DataGridViewProgressCell : DataGridViewTextBoxCell
{
    public DataGridViewProgressCell()
    {
    }

    public override Type ValueType
    {
        get
        {
            return typeof(ProgressInfo);
        }
    }

    protected override void Paint(System.Drawing.Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
    {
        // String.Empty is passed as the formatted value so the base cell paints background and
        // selection but no text under the bar.
        base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, String.Empty, errorText, cellStyle, advancedBorderStyle, paintParts);
        ProgressInfo progressInfo = value as ProgressInfo;
        if (progressInfo == null)
        {
            // Returning here also skips the PaintBorder call below, so such cells keep only what
            // the base call drew.
            return;
        }
        if (progressInfo.Error)
        {
            using (SolidBrush brush = new SolidBrush(Color.Red))
            {
                graphics.FillRectangle(brush, cellBounds.X, cellBounds.Y, cellBounds.Width, cellBounds.Height);
            }
        }
        else
        {
            using (SolidBrush brush = new SolidBrush(SystemColors.Highlight))
            {
                graphics.FillRectangle(brush, cellBounds.X, cellBounds.Y, progressInfo.Scale(cellBounds.Width), cellBounds.Height);
            }
        }
        // Draw the border.
        base.PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
    }
}
