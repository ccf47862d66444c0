using System.Windows.Forms;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    /// The grid of the parameter list. Enter outside an edit is handed to the KeyDown handlers,
    /// which open the parameter editor, instead of moving the current cell to the next row.
    /// </summary>
    public class CustomDataGridView : DataGridView
    {
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Return && !this.IsCurrentCellInEditMode)
            {
                KeyEventArgs e = new KeyEventArgs(keyData);
                this.OnKeyDown(e);
                if (e.Handled)
                {
                    return true;
                }
            }

            return base.ProcessDialogKey(keyData);
        }
    }
}
