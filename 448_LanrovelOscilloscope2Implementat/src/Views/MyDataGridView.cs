/*
 * A DataGridView subclass that changes how the grid handles some keys. Left and Right arrows
 * inside an editable combo box cell move the caret through its text instead of leaving the cell.
 * Up and Down are always raised as events, and Ctrl+A and Delete are raised only while a combo box
 * cell is being edited. If a subscriber leaves Cancel unset, the key is consumed. If it sets
 * Cancel, or nobody subscribes, the key falls through to normal grid handling.
 */
using System.Windows.Forms;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    internal class MyDataGridView : DataGridView
    {
        public event MyKeyPressEventHandler DownArrowKeyPressed;
        public event MyKeyPressEventHandler UpArrowKeyPressed;
        public event MyKeyPressEventHandler CtrlAPressed;
        public event MyKeyPressEventHandler DeletePressed;

        public delegate void MyKeyPressEventHandler(object sender, MyKeyPressEventArgs e);

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (e.KeyData == Keys.Left || e.KeyData == Keys.Right)
            {
                // The exact type comparison means a subclass of the combo box editing control is
                // not matched and keeps default arrow behaviour.
                if (EditingControl != null && EditingControl.GetType() == typeof(DataGridViewComboBoxEditingControl))
                {
                    var comboBox = (ComboBox)EditingControl;

                    if (comboBox.DropDownStyle ==
                        ComboBoxStyle
                        .DropDownList) // funktioniert laut https://stackoverflow.com/questions/7619959/datagridviewcomboboxcell-how-to-editingcontrolshowing-event-specifically-capt nur bei nicht editierbarer ComboBox
                        return base.ProcessDataGridViewKey(e);

                    // The length is read once here because the Select calls below reset it to
                    // zero.
                    var selectionLength = comboBox.SelectionLength;

                    switch (e.KeyData)
                    {
                        case Keys.Left:
                            {
                                // With the caret at 0 and a selection, the selection is collapsed
                                // and the key is consumed. For example, "12.5" fully selected
                                // (start 0, length 4) leaves the caret at 0. With the caret at 0
                                // and no selection, the key reaches the base handler, which can
                                // move to the previous cell.
                                if (comboBox.SelectionStart == 0 && selectionLength != 0)
                                {
                                    comboBox.Select(comboBox.SelectionStart, 0);
                                    return true;
                                }

                                // Inside the text, a selection is collapsed at its start.
                                // Otherwise the caret moves one character left.
                                if (comboBox.SelectionStart > 0)
                                {
                                    if (selectionLength != 0)
                                        comboBox.Select(comboBox.SelectionStart, 0);
                                    else
                                        comboBox.SelectionStart = comboBox.SelectionStart - 1;

                                    return true;
                                }

                                break;
                            }

                        case Keys.Right:
                            {
                                // At the end of the text, Right falls through to the base handler
                                // so the grid can leave the cell.
                                if (comboBox.SelectionStart < comboBox.Text.Length)
                                {
                                    if (selectionLength != 0)
                                    {
                                        // The caret jumps to the end of the selection, so start 1
                                        // with length 2 ends at 3. Select then clears the
                                        // selection length.
                                        comboBox.SelectionStart = comboBox.SelectionStart + selectionLength;
                                        comboBox.Select(comboBox.SelectionStart, 0);
                                    }
                                    else
                                    {
                                        comboBox.SelectionStart = comboBox.SelectionStart + 1;
                                    }

                                    return true;
                                }

                                break;
                            }
                    }
                }
            }

            return base.ProcessDataGridViewKey(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // This check does not depend on editing state, so a subscriber can take over Up and
            // Down even while no cell is being edited.
            if (keyData == Keys.Up)
            {
                if (UpArrowKeyPressed != null)
                {
                    var e = new MyKeyPressEventArgs();
                    UpArrowKeyPressed(this, e);
                    if (!e.Cancel) return true;
                }
            }
            else if (keyData == Keys.Down)
            {
                if (DownArrowKeyPressed != null)
                {
                    var e = new MyKeyPressEventArgs();
                    DownArrowKeyPressed(this, e);
                    if (!e.Cancel) return true;
                }
            }
            else if (EditingControl != null && EditingControl.GetType() == typeof(DataGridViewComboBoxEditingControl))
                if (keyData == (Keys.A | Keys.Control))
                {
                    if (CtrlAPressed != null)
                    {
                        var e = new MyKeyPressEventArgs();
                        CtrlAPressed(this, e);
                        if (!e.Cancel) return true;
                    }
                }
                else if (keyData == Keys.Delete)
                {
                    if (DeletePressed != null)
                    {
                        var e = new MyKeyPressEventArgs();
                        DeletePressed(this, e);
                        if (!e.Cancel) return true;
                    }
                }

            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
