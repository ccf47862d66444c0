using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor;

/// <summary>
/// Editor For the Access Right Column
/// </summary>
internal class AccessRightEditor : ITreeTableViewEditor
{
    /// <summary>
    /// Gets a singleton instance of this class.
    /// </summary>
    internal static readonly AccessRightEditor Singleton = new AccessRightEditor();

    #region ITreeTableViewEditor Members

    /// <summary>
    /// Called when a cell was selected for editing.
    /// </summary>
    /// <param name="node">The node associated with the cell.</param>
    public Control? BeginEdit(TreeTableViewNode? node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
        // A zero-size text box only carries the new value, so nothing visible appears over the
        // cell.
        TextBox editTextBox = new()
        {
            Bounds = Rectangle.Empty
        };

        if (node != null)
        {
            var currentAccessRightText = node.CellValues[nColumnIndex] as string;

            // An empty or missing value stays empty and is never turned into a state.
            if (!string.IsNullOrEmpty(currentAccessRightText))
            {
                var nextState = this.GetNextAccess(currentAccessRightText);
                editTextBox.Text = nextState;
            }
        }

        // Because click immediately changes the state we pass on bEditComplete = true
        // this doesn't allow to use the space bar for changing the state
        bEditComplete = true;
        return editTextBox;
    }

    /// <summary>
    /// Called when an edit was completed.
    /// </summary>
    /// <param name="node">The node associated with the cell.</param>
    public object? AcceptEdit(TreeTableViewNode? node, Control control) => ((TextBox)control).Text;

    /// <summary>
    /// Only a click on an already selected row toggles, so a first click selects the row without
    /// changing the right.
    /// </summary>
    public bool OneClickEdit(TreeTableViewNode? node, int nColumnIndex) => node is { Selected: true };

    #endregion ITreeTableViewEditor Members

    /// <summary>
    /// Any value other than "ro", whatever its case, including unknown text, becomes "ro"; only
    /// "ro" turns into "rw".
    /// </summary>
    private string GetNextAccess(string currentAccess) => currentAccess.ToLower() == "ro" ? "rw" : "ro";
}
