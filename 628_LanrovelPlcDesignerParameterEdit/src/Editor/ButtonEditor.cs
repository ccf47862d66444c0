/*
 * Handles edits in a button column without showing an editor: the cell's string is copied into an
 * invisible zero-sized text box, editing is marked complete at once, and AcceptEdit returns that
 * same text.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor;

internal class ButtonEditor : ITreeTableViewEditor
{
    internal static readonly ButtonEditor Singleton = new ButtonEditor();

    public Control? BeginEdit(TreeTableViewNode? node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
        // A null node gives no control at all, while an empty or non-string cell value still gives
        // a box with empty text.
        if (node == null)
        {
            return null;
        }

        TextBox editTextBox = new()
        {
            Bounds = Rectangle.Empty
        };

        if (node.CellValues[nColumnIndex] is string displayText && !string.IsNullOrEmpty(displayText))
        {
            editTextBox.Text = displayText;
        }

        bEditComplete = true;
        return editTextBox;
    }

    public object? AcceptEdit(TreeTableViewNode? node, Control control) => ((TextBox)control).Text;

    public bool OneClickEdit(TreeTableViewNode? node, int nColumnIndex) => node is { Selected: true };
}
