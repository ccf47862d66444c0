using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using Lanrovel.PlcDesigner.Common.Gui;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor;

public class TextBoxTreeTableEditorWithErrorHandling : TextBoxTreeTableViewEditor
{
    /// <summary>
    /// A single shared instance serves every cell that uses this editor.
    /// </summary>
    private static readonly ITreeTableViewEditor s_textBox = new TextBoxTreeTableEditorWithErrorHandling();

    /// <summary>
    /// Gets the only instance of this textbox editor class.
    /// </summary>
    public static new ITreeTableViewEditor TextBoxWithErrorHandling => s_textBox;

    /// <summary>
    /// Called when a cell was selected for editing.
    /// </summary>
    /// <param name="node">The node associated with the cell.</param>
    /// <param name="nModelColumnIndex">The column index of the cell.</param>
    /// <param name="cImmediate">A character for immediate editing.</param>
    /// <param name="bEditComplete">Should editing be completed immediately after BeginEdit(...) returns.</param>
    /// <returns>The control to be displayed for editing of the cell.</returns>
    public override Control BeginEdit(TreeTableViewNode? node, int nModelColumnIndex, char cImmediate, ref bool bEditComplete)
    {
        // Sanity check
        if (node == null)
        {
            throw new ArgumentNullException("node");
        }

        TreeTableView view = node.View
                             ?? throw new ArgumentException("The node is not associated with a view.");

        // The column index is a model index, used for both the cell value and the column
        // alignment.
        var val = node.CellValues[nModelColumnIndex];
        var tta = view.Columns2[nModelColumnIndex].TextAlign;

        TextBoxElreViaStyle edit = new TextBoxElreViaStyle
        {
            BackColor = view.BackColor,
            BorderStyle = BorderStyle.FixedSingle,
            Bounds = node.GetBounds(nModelColumnIndex, CellBoundsPortion.Editable),
            Font = view.Font,
            ForeColor = view.ForeColor,
            Text = cImmediate == '\0' ? this.ConvertToString(val) : cImmediate.ToString(),
            Tag = val?.GetType()
        };

        // Only nodes that supply limits get range checking; all others edit as plain text.
        if (node.View.GetModelNode(node) is IPeNodeWithErrorHandling withLimit)
        {
            if (withLimit.GetLimits(nModelColumnIndex, out var limitType, out var typeFull, out var typeType, out var text))
            {
                edit.InitWithCheck(limitType, typeFull, typeType, text, Helper.CultureInfoEnUs);// checks min and max
                // This must come after InitWithCheck, which can set the text with a unit suffix
                // such as % that would end the edit too early.
                edit.Text = text;//finaly display original value without postfix (e.g, without %) which would otherwise close editing (by TextWithLimitCheck.check_text)
            }
        }

        return edit;
    }
}
