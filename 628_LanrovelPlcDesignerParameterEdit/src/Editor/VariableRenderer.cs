/*
 * Measures and draws cells holding CellVariableData as an icon followed by the name in the data's
 * colour. When Bold is set, the text up to and including the last backslash uses the regular font
 * and the rest is bold. GetPreferredWidth, GetEditableArea and DrawCell all lay out the icon first
 * and the text after it. GetStringRepresentation returns the plain name, or an empty string for
 * any other cell value.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor;

internal class VariableRenderer : ITreeTableViewRenderer
{
    internal static readonly VariableRenderer Singleton = new VariableRenderer();

    /// <summary>
    /// Text is kept on one line, centred vertically, and ends with an ellipsis when it overflows.
    /// Trailing spaces are measured so that the widths of the regular and bold parts add up
    /// correctly.
    /// </summary>
    private static readonly StringFormat STRING_FORMAT = new StringFormat(StringFormat.GenericDefault)
    {
        Alignment = StringAlignment.Near,
        FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap,
        HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None,
        LineAlignment = StringAlignment.Center,
        Trimming = StringTrimming.EllipsisCharacter,
    };

    #region ITreeTableViewRenderer Members

    /// <inheritdoc/>
    public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
        // Sanity Checks
        if (node == null)
        {
            throw new ArgumentNullException("node");
        }
        if (g == null)
        {
            throw new ArgumentNullException("g");
        }

        TreeTableView view = node.View
                             ?? throw new ArgumentException("The node is not associated with a view.");

        // Get the data that we'll print (icon & text)
        CellVariableData curData = (CellVariableData)node.CellValues[nColumnIndex];

        // Account for icon
        int iWidth = curData.Icon.Width + 4;

        // Account for text
        int iLastBreak = curData.Bold ? curData.Name.LastIndexOf('\\') : -1;

        // For a bold "Lib\Var", the last backslash is at index 3. "Lib\" is measured in the
        // regular font and "Var" in bold. A name with no backslash, or one that is not bold, gets
        // -1 here and is measured whole in bold.
        if (iLastBreak >= 0)
        {
            string strNonBoldText = curData.Name.Substring(0, iLastBreak + 1);
            SizeF curSizeStart = g.MeasureString(strNonBoldText, view.Font, -1, STRING_FORMAT);
            iWidth += (int)curSizeStart.Width;
        }

        // Measure the rest
        using (Font boldFont = new Font(view.Font, FontStyle.Bold))
        {
            // A disposable bold font is built from the view's font and released once the
            // measurement is done.
            string strBoldText = iLastBreak < 0 ? curData.Name : curData.Name.Substring(iLastBreak + 1);
            SizeF curSizeEnd = g.MeasureString(strBoldText, boldFont, -1, STRING_FORMAT);
            iWidth += (int)curSizeEnd.Width;
        }

        return iWidth;
    }

    /// <inheritdoc/>
    public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
        // Sanity check
        if (node == null)
        {
            throw new ArgumentNullException("node");
        }

        // Get the data that we'll print (icon & text)
        CellVariableData curData = (CellVariableData)node.CellValues[nColumnIndex];

        Rectangle rcCurCell = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);

        // The editable area starts after the icon plus a 4-pixel gap, so the edit box does not
        // cover the icon.
        rcCurCell.X += curData.Icon.Width + 4;
        rcCurCell.Width -= curData.Icon.Width + 4;

        return rcCurCell;
    }

    /// <inheritdoc/>
    public void DrawCell(TreeTableViewNode? node, int nColumnIndex, Graphics g)
    {
        // Sanity Checks
        if (node == null)
        {
            throw new ArgumentNullException("node");
        }
        if (g == null)
        {
            throw new ArgumentNullException("g");
        }

        TreeTableView view = node.View
                             ?? throw new ArgumentException("The node is not associated with a view.");

        // Get the data that we'll print (icon & text)
        var data = node.CellValues[nColumnIndex] as CellVariableData;

        Rectangle cellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);

        if (data != null)
        {
            // The icon sits 3 pixels from the left edge and is centred vertically: a 16-pixel icon
            // in a 20-pixel-high cell is placed 2 pixels below the top.
            Rectangle rIcon = new Rectangle(
                cellBounds.Left + 3,
                cellBounds.Top + ((cellBounds.Height - data.Icon.Height) / 2),
                data.Icon.Width,
                data.Icon.Height);

            g.DrawIcon(data.Icon, rIcon);
            // The text area then begins 6 pixels past the icon's width.
            cellBounds.X += data.Icon.Width + 6;
            cellBounds.Width -= data.Icon.Width + 6;

            using Brush brush = new SolidBrush(data.Color);
            // Without Bold, the index points at the last character, so the whole name is drawn in
            // the regular font. With Bold, the index is the last backslash, or -1 if there is
            // none, in which case the whole name is drawn in bold. An empty name yields -1 and,
            // without Bold, draws no text.
            int iLastBackslash = data.Bold ? data.Name.LastIndexOf('\\') : data.Name.Length - 1;

            if (iLastBackslash >= 0)
            {
                string textNormal = data.Name.Substring(0, iLastBackslash + 1);
                g.DrawString(textNormal, view.Font, brush, cellBounds, STRING_FORMAT);
                // The regular part is measured with the same format it was drawn with. The
                // remaining bounds then move right by that width so the bold part starts
                // immediately after it.
                var textSize = g.MeasureString(textNormal, view.Font, -1, STRING_FORMAT);
                int iTextWidth = (int)textSize.Width;
                cellBounds.X += iTextWidth;
                cellBounds.Width -= iTextWidth;
            }

            if (data.Bold)
            {
                using (Font boldFont = new Font(view.Font, FontStyle.Bold))
                {
                    string textBold = iLastBackslash < 0 ? data.Name : data.Name.Substring(iLastBackslash + 1);
                    g.DrawString(textBold, boldFont, brush, cellBounds, STRING_FORMAT);
                }
            }
        }
    }

    /// <inheritdoc/>
    public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
    {
        // Sanity check
        if (node == null)
        {
            throw new ArgumentNullException("node");
        }

        // A value of any other type, or null, gives an empty string instead of an exception.
        CellVariableData cellVarData = node.CellValues[nColumnIndex] as CellVariableData;

        if (cellVarData == null)
        {
            return string.Empty;
        }

        return cellVarData.Name;
    }

    #endregion ITreeTableViewRenderer Members
}
