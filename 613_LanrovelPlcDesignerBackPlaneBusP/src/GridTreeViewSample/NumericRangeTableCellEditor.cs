/*
 * Provides a text-box editor for numeric table cells that checks every change against a PLC base
 * type and a minimum and maximum. BeginEdit builds a ValidatedTextbox whose inner text box carries
 * the cell in its Tag, so the TextChanged and KeyPress handlers can reach the cell and its bounds.
 * Each change runs ValidateInput, which shows or clears an error icon. Enter or Tab ends the edit
 * only for valid text. AcceptEdit returns the value in the configured format when it is valid and
 * the raw text otherwise.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using System.Windows.Forms;

namespace GridTreeViewSample
{
    public class NumericRangeTableCellEditor : ITableCellEditor
    {
        /// <summary>
        /// The limits are stored as boxed decimals and converted to the comparison type in
        /// ValidateInput.
        /// </summary>
        private object _decMinimum;
        private object _decMaximum;
        private int _nDecimalPlaces;
        private bool _bHexadecimal;
        private string _stringFormat;
        private string _baseType;
        /// <summary>
        /// Holds the cell text from when the latest BeginEdit on this instance ran; each new edit
        /// overwrites it.
        /// </summary>
        public string OldValue;
        public bool OneClickEdit => false;

        public NumericRangeTableCellEditor(string baseType, decimal decMinimum, decimal decMaximum, decimal decIncrement, int nDecimalPlaces, bool bHexadecimal, string stringFormat)
        {
            _decMinimum = decMinimum;
            _decMaximum = decMaximum;
            _nDecimalPlaces = nDecimalPlaces;
            _bHexadecimal = bHexadecimal;
            _stringFormat = stringFormat;
            _baseType = baseType;

        }

        public Control BeginEdit(TableView tableView, int nRow, int nColumn, ref bool bEditComplete)
        {

            TableCell tableCell = tableView.Cells[nRow, nColumn];
            // Null if the cell value is null; the check below then returns no editor.
            OldValue = tableCell.Value?.ToString();
            TableColumnHeader tableColumnHeader = tableView.Columns[nColumn];

            if (tableCell != null && tableCell.Value != null)
            {
                Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.ValidatedTextbox EditControl = new Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.ValidatedTextbox();
                EditControl.textBox.Tag = tableCell;
                EditControl.textBox.BackColor = tableCell.BackColor;
                EditControl.textBox.Font = (tableCell.Font != null) ? tableCell.Font : tableView.Font;
                EditControl.textBox.ForeColor = tableCell.ForeColor;
                EditControl.textBox.Multiline = false;
                EditControl.textBox.BorderStyle = BorderStyle.Fixed3D;
                // The cast requires the cell value to be a string; any other type throws
                // InvalidCastException here.
                EditControl.textBox.Text = (string) tableCell.Value;
                EditControl.textBox.TextAlign = tableColumnHeader.TextAlign;
                // The handlers are attached to a fresh text box on each BeginEdit, so they never
                // pile up on one control.
                EditControl.textBox.KeyPress += new KeyPressEventHandler(KeyPressed);
                EditControl.textBox.TextChanged += new EventHandler(OnTextChanged);
                EditControl.textBox.ScrollBars = ScrollBars.None;
                // Selecting all the text lets the first keystroke replace the old value.
                EditControl.textBox.SelectAll();
                return EditControl;
            }
            return null;
        }


        void OnTextChanged(object sender, EventArgs e)
        {
            TextBox edit = (TextBox)sender;
            if (!ValidateInput(edit.Text))
            {
                // While the input is invalid, the text box is narrowed by the error icon's width
                // so the icon fits inside the cell. The message shows the configured minimum and
                // maximum.
                edit.Width = ((TableCell)edit.Tag).Bounds.Width - ((Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.ValidatedTextbox)edit.Parent).errorProvider.Icon.Width;
                ((Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.ValidatedTextbox)edit.Parent).errorProvider.SetError(edit, string.Format(Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Properties.Resources.ParameterLimits, _decMinimum, _decMaximum));
            }
            else
            {
                // Valid text restores the full cell width and removes the icon.
                edit.Width = ((TableCell)edit.Tag).Bounds.Width;
                ((Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.ValidatedTextbox)edit.Parent).errorProvider.Clear();
            }
        }

        /// <summary>
        /// Enter or Tab ends the edit; EndEdit is reached only when the text validated.
        /// </summary>
        void KeyPressed(object sender, KeyPressEventArgs e)
        {
            // Enter reaches KeyPress as a carriage return, '\r'.
            if (e.KeyChar  == '\r' || e.KeyChar == '\t')
            {
                /// Beende den Editiervorgang
                TableCell cell = ((TextBox)sender).Tag as TableCell;

                if (ValidateInput(((TextBox)sender).Text))
                {
                    cell.TableView.EndEdit(false);
                }
            }
        }

        public object AcceptEdit(TableView tableView, int nRow, int nColumn, Control control)
        {
           
            // Fetch data from editing control of its subcell
            Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.ValidatedTextbox edit = (Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.ValidatedTextbox)control;
            try
            {
                // This first conversion only screens out non-numeric text: it throws, the catch
                // swallows the exception, and the raw text is returned.
                Convert.ToDecimal(edit.Text);
                if (ValidateInput(edit.Text))
                {
                    decimal d = Convert.ToDecimal(edit.Text);
                    // Valid input is stored as text, so the cell keeps a string value, which
                    // BeginEdit's cast needs on the next edit.
                    return d.ToString(_stringFormat);
                }
            }
            catch
            {
            }
            // Numeric but invalid text also comes back unchanged, so the result is always a
            // string.
            return edit.Text;
        }

        #region Validation Functions

        private bool ValidateInput(string text)
        {
            bool rc = false;
            // Empty text is checked as "0", including the exact-match test below, so an empty box
            // passes only when 0 is in range and formats as "0".
            if (text == "")
            {
                text = "0";
            }
            try
            {
                object value = ConvertTo(text, _baseType);
                if (value != null)
                {
                    if ((_decMinimum != null) && (_decMaximum != null))
                    {
                        // Each branch compares in a type wide enough for its values: REAL and
                        // LREAL as double, BYTE, WORD and DWORD as UInt32, INT and DINT as Int32.
                        if (value is double || value is float)
                        {
                            if ((Convert.ToDouble(value) <= Convert.ToDouble(_decMaximum)) && (Convert.ToDouble(value) >= Convert.ToDouble(_decMinimum)))
                            {
                                // This check and the two like it below require the parsed value,
                                // formatted with _stringFormat, to equal the typed text exactly.
                                // With format "F2", text "1.5" parses but formats as "1.50" and is
                                // rejected; leading zeros, plus signs and spaces fail the same
                                // way. Parsing and formatting both follow the current culture.
                                if (Convert.ToDouble(value.ToString()).ToString(_stringFormat) == text)
                                {
                                    rc = true;
                                }
                            }
                        }
                        else if(value is byte || value is ushort || value is uint)
                        {
                            if ((Convert.ToUInt32(value) <= Convert.ToUInt32(_decMaximum)) && (Convert.ToUInt32(value) >= Convert.ToUInt32(_decMinimum)))
                            {
                                if (Convert.ToUInt32(value.ToString()).ToString(_stringFormat) == text)
                                {
                                    rc = true;
                                }
                            }
                        }
                        else if( value is short || value is int)
                        {
                            if ((Convert.ToInt32(value) <= Convert.ToInt32(_decMaximum)) && (Convert.ToInt32(value) >= Convert.ToInt32(_decMinimum)))
                            {
                                if (Convert.ToInt32(value.ToString()).ToString(_stringFormat) == text)
                                {
                                    rc = true;
                                }
                            }
                        } 
                        else
                        {
                            // Values of other types reach this branch, so only their conversion
                            // range applies, not the configured limits.
                            rc = true;
                        }
                    }
                    else
                    {
                        rc = true;
                    }
                }
                else
                {
                    rc = false;
                }
            }
            catch
            {
                rc = false;
            }
            return rc;
        }

        /// <summary>
        /// Uses the same base-type mapping as Common.ConvertTo.
        /// </summary>
        private object ConvertTo(object value, string baseType)
        {
            // Convert to the given datatype in the parameter "baseType". E.g ConvertTo("65535", "WORD") will return the ushort value "65535". If the cast wasn't successful null will be returned.
            try
            {
                switch (baseType)
                {
                    case "BYTE":
                        {
                            return Convert.ToByte(value);
                        }
                    case "WORD":
                        {
                            return Convert.ToUInt16(value);
                        }
                    case "INT":
                        {
                            return Convert.ToInt16(value);
                        }
                    case "DINT":
                        {
                            return Convert.ToInt32(value);
                        }
                    case "DWORD":
                        {
                            return Convert.ToUInt32(value);
                        }
                    case "LREAL":
                        {
                            return Convert.ToDouble(value);
                        }
                    case "REAL":
                        {
                            return Convert.ToSingle(value);
                        }
                }
            }
            catch
            {
                return null;
            }
            // An unlisted base type returns the text itself, a string, which ValidateInput accepts
            // through its last branch.
            return value;
        }

        #endregion
    }
}
