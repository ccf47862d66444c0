using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.Properties;

namespace Lanrovel.Motion.Gui.TableControl.Implementation.Data
{
    /// <summary>
    /// This class will have the action's shortcut keys and its details 
    /// and check whether it contains and which action and if it contains doing the action accordingly
    /// </summary>
    internal class ShortcutGrid : DataGridView
    {
        /// <summary>
        /// The Windows key-down message; other messages except system key-down pass straight to the
        /// base handler.
        /// </summary>
        private const int WM_KEYDOWN = 0x100; // If the event is kept down

        /// <summary>
        /// The Windows system key-down message, sent for key presses with Alt held.
        /// </summary>
        private const int WM_SYSKEYDOWN = 0x104;

        /// <summary>
        /// Outer key is the modifier combination, inner key is the plain key, value is the action
        /// name; e.g. Control then S maps to one action.
        /// </summary>
        private readonly Dictionary<Keys, Dictionary<Keys, string>> dicShortcuts; // This shortcut dictionary contains actionshortcuts with its details (outer one: modifierkeys || inner one: realkeys and name)

        /// <summary>
        /// Occurs when a registered shortcut is pressed
        /// </summary>
        public event EventHandler<ActionNameEventArgs> ActionRequested; // this one raises the event to trigger with all infos..

        /// <summary>
        /// Initializes a new instance of the <see cref="ShortcutGrid"/> class.
        /// </summary>
        public ShortcutGrid()
        {
            this.dicShortcuts = new Dictionary<Keys, Dictionary<Keys, string>>(); // pairs of key and Value
        }

        /// <summary>
        /// Adds action with all settings
        /// </summary>
        /// <param name="actionName">The action name to be added</param>
        /// <param name="modifiers">The modifier keys to be added</param>
        /// <param name="key">The key to be added</param>
        public void AddShortcut(string actionName, ModifierShortcutKeys modifiers, Keys key)
        {
            // Modifier values with no case in Map become Keys.None, so the shortcut fires on the
            // plain key alone.
            Keys modifierKey = Map(modifiers);
            this.AddShortcut(modifierKey, key, actionName);
        }

        /// <summary>
        /// Gets this grid as a control
        /// </summary>
        public Control AsControl
        {
            get { return this; }
        }

        /// <summary>
        /// Processes the command key.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="keyData">The key data.</param>
        /// <returns><c>true</c> if the specified message has processed command key; otherwise, <c>false</c>.</returns>
        protected override bool ProcessCmdKey(ref Message message, Keys keyData)
        {
            if (message.Msg == WM_KEYDOWN || message.Msg == WM_SYSKEYDOWN) // if either of the action key with modifier or only action key is pressed
            {
                // WParam carries only the key code; the modifiers are read separately from
                // ModifierKeys.
                Keys key = (Keys)(int)message.WParam;

                // ModifierKeys must match the registered combination exactly, so Ctrl+Shift+S does
                // not trigger a Ctrl+S shortcut.
                if (this.ContainsShortcut(ModifierKeys, key)) // check if ModifierKeys/Realkeys are inside the dictionary
                {
                    string actionName = this.GetAction(ModifierKeys, key); // get action name by this object
                    this.OnActionRequested(new ActionNameEventArgs() { ActionName = actionName }); // trigger event
                    // Returning true consumes the key so the grid does not also handle it.
                    return true;
                }
            }

            return base.ProcessCmdKey(ref message, keyData);  // means no action was found
        }

        /// <summary>
        /// Determines whether the specified modifiers contains shortcut.
        /// </summary>
        /// <param name="modifiers">The modifiers.</param>
        /// <param name="key">The key.</param>
        /// <returns><c>true</c> if the specified modifiers contains shortcut; otherwise, <c>false</c>.</returns>
        private bool ContainsShortcut(Keys modifiers, Keys key)
        {
            // if the ModifierKeys is a key of the Dictionary AND
            // the pressed Key is a key of the ModifierKeys's dictionary
            if (this.dicShortcuts.ContainsKey(modifiers))
            {
                // Both levels must match; a registered modifier with a different key falls through
                // to the grid.
                return this.dicShortcuts[modifiers].ContainsKey(key);
            }

            return false;
        }

        /// <summary>
        /// Gets the action.
        /// </summary>
        /// <param name="modifiers">The modifiers.</param>
        /// <param name="key">The key.</param>
        /// <returns>A <see cref="string"/> value representation `if the action is found`</returns>
        private string GetAction(Keys modifiers, Keys key)
        {
            // get the Value which is an View of an action by the pressedKey and modifier pattern
            return this.dicShortcuts[modifiers][key];
        }

        /// <summary>
        /// Raises the <see cref="ActionRequested"/> event.
        /// </summary>
        /// <param name="args">The <see cref="ActionNameEventArgs"/> instance containing the event data.</param>
        private void OnActionRequested(ActionNameEventArgs args)
        {
            // trigger the event if someone is subscribed
            if (this.ActionRequested != null)
            {
                this.ActionRequested(this, args);
            }
        }

        /// <summary>
        /// Maps the specified key
        /// </summary>
        /// <param name="key">The modifier key to be mapped to Keys enumeration</param>
        /// <returns>The mapped Key enumeration entry</returns>
        private static Keys Map(ModifierShortcutKeys key)
        {
            Keys mapped = Keys.None;

            switch (key)
            {
                case ModifierShortcutKeys.Control:
                    mapped = Keys.Control;
                    break;

                case ModifierShortcutKeys.Alt:
                    mapped = Keys.Alt;
                    break;

                case ModifierShortcutKeys.Shift:
                    mapped = Keys.Shift;
                    break;

                case ModifierShortcutKeys.AltGr:
                    // AltGr is reported by Windows as Ctrl plus Alt, so it shares its entry with a
                    // Ctrl+Alt shortcut.
                    mapped = Keys.Alt | Keys.Control;
                    break;
            }

            return mapped;
        }

        /// <summary>
        /// Adds the shortcut.
        /// </summary>
        /// <param name="modifierKey">The modifier key.</param>
        /// <param name="key">The key.</param>
        /// <param name="actionName">Name of the action.</param>
        private void AddShortcut(Keys modifierKey, Keys key, string actionName)
        {
            // if the ModifierKey already exists
            if (this.dicShortcuts.ContainsKey(modifierKey))
            {
                // then check if the realkey exists too or if the realkey is None(just for modifierkeys like ctrl..)
                if (key != Keys.None && !this.dicShortcuts[modifierKey].ContainsKey(key))
                {
                    // just add it as a key value pair (realkey|actionname)
                    this.dicShortcuts[modifierKey].Add(key, actionName);
                }
            }
            else
            {
                // if the modifierKey does not exists then add the modifierKey and add the dictionary (realkey|actionname)
                this.dicShortcuts.Add(modifierKey, new Dictionary<Keys, string>());
                // Recurses once; the modifier now exists, so the first branch adds the key.
                this.AddShortcut(modifierKey, key, actionName);
            }
        }

        /// <summary>
        /// Shows the toggle image or hides the text of a grouped cell whose value repeats the one above.
        /// </summary>
        /// <param name="e">Datagridview-Cell-Format Event-Args instance</param>
        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);

            // The first row has no row above to compare with, so it only gets the selection
            // colours.
            if (e.RowIndex == 0)
            {
                if (e.ColumnIndex == 2 || e.ColumnIndex == 1)
                {
                    if (this.SelectionMode == DataGridViewSelectionMode.FullRowSelect)
                    {
                        // Selected cells in columns 1 and 2 keep their normal colours so full-row
                        // selection does not highlight the grouped columns.
                        e.CellStyle.SelectionBackColor = e.CellStyle.BackColor;
                        e.CellStyle.SelectionForeColor = e.CellStyle.ForeColor;
                    }
                }
            }

            // Only columns 1 and 2 from the second row on are grouped.
            if (e.RowIndex <= 0 || (e.ColumnIndex != 2 && e.ColumnIndex != 1))
            {
                return;
            }

            // Column 1 is decided by the value in column 2, so both columns group on the same
            // data.
            if (e.ColumnIndex == 1 && this.AreEqual(e.RowIndex, e.ColumnIndex + 1))
            {
                e.Value = Resources.ImageResource01;
                e.FormattingApplied = true;
            }

            // A repeated value in column 2 is blanked so only the first row of a group shows the
            // text.
            if (e.ColumnIndex == 2 && this.AreEqual(e.RowIndex, e.ColumnIndex))
            {
                e.Value = string.Empty;
                e.FormattingApplied = true;
            }

            if (this.SelectionMode == DataGridViewSelectionMode.FullRowSelect)
            {
                e.CellStyle.SelectionBackColor = e.CellStyle.BackColor;
                e.CellStyle.SelectionForeColor = e.CellStyle.ForeColor;
            }
        }

        /// <summary>
        /// Checks whether the Current and previous value is same.
        /// </summary>
        /// <param name="rowIndex">Row Index</param>
        /// <param name="columnIndex">Column Index</param>
        /// <returns>True if the values are same</returns>
        private bool AreEqual(int rowIndex, int columnIndex)
        {
            DataGridViewCell currentCell = this.Rows[rowIndex].Cells[columnIndex];
            // Callers must pass a row index of at least 1, as row 0 has no row above.
            DataGridViewCell cellAbove = this.Rows[rowIndex - 1].Cells[columnIndex];

            // Skips one hidden row only; with two hidden rows in a row, the check compares against
            // a hidden cell and reports no match.
            if (!cellAbove.Visible && rowIndex - 2 >= 0)
            {
                cellAbove = this.Rows[rowIndex - 2].Cells[columnIndex];
            }

            if (cellAbove.Visible)
            {
                // Equal references, including both null, count as equal; otherwise the ToString
                // texts are compared, so 5 and "5" match.
                if (currentCell.Value == cellAbove.Value ||
                    (currentCell.Value != null && cellAbove.Value != null && currentCell.Value.ToString() == cellAbove.Value.ToString()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether the current value is the same as the next visible value below it
        /// </summary>
        /// <param name="rowIndex">Row Index</param>
        /// <param name="columnIndex">Column Index</param>
        /// <returns>True if the values are the same</returns>
        private bool AreDifferent(int rowIndex, int columnIndex)
        {
            // The last row has nothing below it, so it always keeps its bottom border.
            if (rowIndex < this.Rows.Count - 1)
            {
                DataGridViewCell currentCell = this.Rows[rowIndex].Cells[columnIndex];
                DataGridViewCell cellBelow = this.Rows[rowIndex + 1].Cells[columnIndex];

                if (!cellBelow.Visible && this.Rows.Count > rowIndex + 2)
                {
                    cellBelow = this.Rows[rowIndex + 2].Cells[columnIndex];
                }

                if (cellBelow.Visible)
                {
                    if (currentCell.Value == cellBelow.Value ||
                        (currentCell.Value != null && cellBelow.Value != null && currentCell.Value.ToString() == cellBelow.Value.ToString()))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// To draw cell borders
        /// </summary>
        /// <param name="e">Datagridview-Cell-Paint Event-Args instance</param>
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);

            // Hide the bottom line between grouped cells holding the same value
            if (e.RowIndex == 0 && e.ColumnIndex == 2 && this.Rows[e.RowIndex].Visible)
            {
                // The bottom border is removed when the row below continues the group, so the
                // grouped rows read as one block.
                e.AdvancedBorderStyle.Bottom =
                    this.AreDifferent(e.RowIndex, e.ColumnIndex) == true ? DataGridViewAdvancedCellBorderStyle.None : this.AdvancedCellBorderStyle.Bottom;
            }

            if (e.RowIndex == 0 && e.ColumnIndex == 1 && this.Rows[e.RowIndex].Visible)
            {
                e.AdvancedBorderStyle.Bottom =
                    this.AreDifferent(e.RowIndex, e.ColumnIndex + 1) == true ? DataGridViewAdvancedCellBorderStyle.None : this.AdvancedCellBorderStyle.Bottom;
            }

            if (e.ColumnIndex == 1)
            {
                // Column 1 never draws a right border, so it merges visually with column 2.
                e.AdvancedBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.None;
            }

            if (e.RowIndex > 0 && e.ColumnIndex == 2)
            {
                e.AdvancedBorderStyle.Bottom =
                    this.AreDifferent(e.RowIndex, e.ColumnIndex) == true ? DataGridViewAdvancedCellBorderStyle.None : this.AdvancedCellBorderStyle.Bottom;
            }

            if (e.RowIndex > 0 && e.ColumnIndex == 1)
            {
                // Column 1 uses column 2's values, so both columns open and close their borders on
                // the same rows.
                e.AdvancedBorderStyle.Bottom =
                    this.AreDifferent(e.RowIndex, e.ColumnIndex + 1) == true ? DataGridViewAdvancedCellBorderStyle.None : this.AdvancedCellBorderStyle.Bottom;
            }
        }

        /// <summary>
        /// Sets the cell position.
        /// </summary>
        /// <param name="columnIndex">The column index.</param>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="selected">if set to <c>true</c> [selected].</param>
        /// <param name="oldSelected">if set to <c>true</c> [old selected].</param>
        /// <param name="checkCurrentCellAddressRequest">if set to <c>true</c> [check current cell address request].</param>
        /// <returns>Returns true if the cell position has been set successfully.</returns>
        protected override bool SetCurrentCellAddressCore(
        int columnIndex, int rowIndex, bool selected, bool oldSelected, bool checkCurrentCellAddressRequest)
        {
            // Negative indices clear or reset the current cell and go to the base handler
            // unchanged.
            if (rowIndex < 0 || columnIndex < 0)
            {
                return base.SetCurrentCellAddressCore(columnIndex, rowIndex, selected, oldSelected, checkCurrentCellAddressRequest);
            }

            DataGridViewCell cell = this.Rows[rowIndex].Cells[columnIndex];
            // The current cell moves only onto a visible cell that is already selected; any other
            // request is refused by returning false.
            if (cell.Visible && cell.Selected)
            {
                return base.SetCurrentCellAddressCore(columnIndex, rowIndex, selected, oldSelected, checkCurrentCellAddressRequest);
            }

            return false;
        }
    }
}
