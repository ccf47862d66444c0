using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
    /// <summary>
    /// Represents an digital counter value provider for a grid cell
    /// </summary>
    internal class MultiplyContentGridvalueProvider : BaseGridValueProvider, IParameterResultNotification
    {
        // Regex for checking whether the string is in a valid numeric format or not
        private static readonly Regex regXForFloatValue = new Regex("^[0-9]*[.]?[0-9]?$");

        /// <summary>
        /// Holds the cell as its Tag until Shift+Insert overwrites the Tag with the current text,
        /// so the Tag is not a reliable route back to the cell.
        /// </summary>
        private readonly TextBox counterTextBox;
        private readonly Font editFont;
        private readonly double valueToBeMultiplied;
        private readonly Font originalFont;
        private readonly int minCellValue;
        private readonly long maxCellValue;
        private readonly long maxCodeValue;

        private bool isShiftInsertPressed;

        private string previousSelection = string.Empty;

        /// <summary>
        /// Initializes a new instance of the MultiplyContentGridvalueProvider class
        /// </summary>
        public MultiplyContentGridvalueProvider(DataGridViewCell cell, IParameterValue parameter, double valueToBeMultiplied, int minCellValue, long maxCellValue, long maxCodeValue)
            : base(cell, parameter)
        {
            this.minCellValue = minCellValue;
            this.maxCellValue = maxCellValue;
            this.maxCodeValue = maxCodeValue;
            this.valueToBeMultiplied = valueToBeMultiplied;
            // MaxLength of 8 limits the typed text, so a maxCellValue needing more than eight
            // characters cannot be entered.
            this.counterTextBox = new TextBox
            {
                Dock = DockStyle.Fill,
                Tag = cell,
                MaxLength = 8,
                BackColor = ModuleGridControl.OnlineWriteableBackColor
            };
            this.originalFont = counterTextBox.Font;
            // Italic font shown together with red text when the entry fails validation;
            // originalFont restores the normal look.
            this.editFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
        }

        /// <summary>
        /// Begins an editing operation on a cell.
        /// </summary>
        public override void BeginEdit()
        {
            int indexOf = 0;
            // The text box starts from the cell's display value, which is already scaled by
            // valueToBeMultiplied, not the raw parameter value.
            this.counterTextBox.Text = Convert.ToString(this.Cell.Value);
            // The editing panel holds only this text box, so index 0 below always refers to it.
            this.Cell.DataGridView.EditingPanel.Controls.Clear();
            this.Cell.DataGridView.EditingPanel.Controls.Add(this.counterTextBox);
            if (this.Cell.DataGridView.EditingPanel.Controls[indexOf] is TextBox)
            {
                this.Cell.DataGridView.EditingPanel.Controls[indexOf].Focus();
                (this.Cell.DataGridView.EditingPanel.Controls[indexOf] as TextBox).SelectAll();
            }

            // Handlers are attached on every BeginEdit and detached in EndEdit; skipping EndEdit
            // would attach them twice on the next edit.
            this.counterTextBox.TextChanged += this.counterTextBox_TextChanged;
            this.counterTextBox.KeyPress += this.counterTextBox_KeyPress;
            this.counterTextBox.PreviewKeyDown += this.counterTextBox_PreviewKeyDown;
            this.counterTextBox.Validating += this.counterTextBox_Validating;
            // Baseline for IsValueChanged; WriteValue does nothing while the text still equals
            // this snapshot.
            this.previousSelection = this.counterTextBox.Text;
        }

        /// <summary>
        /// Handles the end edit operation for a TextBox
        /// </summary>
        public override void EndEdit()
        {
            if (this.Cell != null)
            {
                // CancelEdit runs before the handlers are removed, so grid events raised by it can
                // still reach this provider.
                this.Cell.DataGridView.CancelEdit();
            }

            this.counterTextBox.TextChanged -= this.counterTextBox_TextChanged;
            this.counterTextBox.KeyPress -= this.counterTextBox_KeyPress;
            this.counterTextBox.PreviewKeyDown -= this.counterTextBox_PreviewKeyDown;
            this.counterTextBox.Validating -= this.counterTextBox_Validating;
        }

        /// <summary>
        /// Gets a value indicating whether the cell value has changed.
        /// </summary>
        /// <value>
        /// <c>true</c> if [is value changed]; otherwise, <c>false</c>.
        /// </value>
        public bool IsValueChanged => this.previousSelection != this.counterTextBox.Text;

        /// <summary>
        ///  Handles the pre view key event for counter text box.
        /// </summary>
        private void counterTextBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // If escape key is pressed then discharge the changes.
            if (e.KeyCode == Keys.Escape)
            {
                Cell.DataGridView.CancelEdit();
                Cell.DataGridView.EndEdit();
            }
            else if (e.Shift && e.KeyCode == Keys.Insert)
            {
                // Shift+Insert is a paste; the text before it is saved so the TextChanged handler
                // can put it back and throw the pasted content away.
                isShiftInsertPressed = true;
                counterTextBox.Tag = counterTextBox.Text;
            }

            // If enter key is pressed then validate and commit the changes to the respective parameters and end the editing session.
            else if (e.KeyCode == Keys.Return)
            {
                // Enter writes only a value that passes validation; an invalid entry gets the
                // error look and the edit still ends.
                if (!ValidateCounterField())
                {
                    ChangeToErrorFont();
                }
                else
                {
                    WriteValue(counterTextBox.Text);
                }

                Cell.DataGridView.EndEdit();
            }
        }

        /// <summary>
        /// Handles the counterTextBox_Validating event. Validates the entered counter value.Further, commits the changes to the respective parameters based on the validation status.
        /// </summary>
        private void counterTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Validates the value of the parameter Counter and changes the textbox font and restores the old value if its found invalid
            if (!ValidateCounterField())
            {
                ChangeToErrorFont();
                // Cancelling keeps focus in the text box, and the invalid entry is cleared so the
                // user starts over.
                e.Cancel = true;
                counterTextBox.Clear();
                counterTextBox.Focus();
                return;
            }

            WriteValue(counterTextBox.Text);
            this.Cell.DataGridView.EndEdit();
        }

        /// <summary>
        /// Handle key event for text box validation.
        /// </summary>
        private void counterTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Typing resets the error look unless the box is already full; a full box keeps its
            // current look.
            if (counterTextBox.Text.Length != counterTextBox.MaxLength)
            {
                counterTextBox.ForeColor = SystemColors.WindowText;
                counterTextBox.Font = originalFont;
            }

            // If other than numbers, backspace, enter key and dot are entered, then change the font to error font and stop writing the value
            if (e.KeyChar < '0' || e.KeyChar > '9')
            {
                // '\b' -> escape sequence for backspace, '\r' -> escape sequence for Enter and '.' -> character for dot
                if (e.KeyChar != '\b' && e.KeyChar != '\r' && e.KeyChar != '.')
                {
                    // Validate the entered data and according to input fonts and color will get changed.
                    if (!ValidateCounterField())
                    {
                        ChangeToErrorFont();
                    }

                    e.Handled = true;
                    return;
                }
            }

            if (e.KeyChar == '\r')
            {
                if (!ValidateCounterField())
                {
                    ChangeToErrorFont();
                }
            }
        }

        /// <summary>
        /// Handles the text change event for counter text box.
        /// </summary>
        private void counterTextBox_TextChanged(object sender, EventArgs e)
        {
            // The flag is cleared before Text is set, because setting Text raises this event again
            // and would otherwise loop.
            if (isShiftInsertPressed)
            {
                isShiftInsertPressed = false;
                counterTextBox.Text = Convert.ToString(counterTextBox.Tag);
                counterTextBox.Select(counterTextBox.TextLength, 0);
            }
            else if (!ValidateCounterField())
            {
                ChangeToErrorFont();
            }
        }

        /// <summary>
        /// Gets the parameter's value as a string.
        /// </summary>
        /// <param name="parameterValue">The IParameterValue object which contains a value to be converted to string.</param>
        /// <returns>A converted string from the given parameter value.</returns>
        protected override string GetValueString(IParameterValue parameterValue)
        {
            // An invalid parameter is shown as empty text and flagged with an empty error message.
            if (parameterValue != null && !parameterValue.IsValid)
            {
                SetError(string.Empty);
                return string.Empty;
            }

            if (parameterValue != null)
            {
                // Falls back to the parameter's default when no value is stored. Example: raw 25
                // with factor 0.5 displays 13, since Math.Round rounds 12.5 to the even 12? No:
                // 12.5 rounds to 12 under the default banker's rounding.
                return Convert.ToString(Math.Round(Convert.ToDouble((parameterValue.Value != null) ? parameterValue.Value : parameterValue.Parameter.DefaultValue.Value) * valueToBeMultiplied, 0));
            }

            return "0";
        }

        /// <summary>
        /// Changes the under lying textbox colour and fonts ( if the value is incorrect )
        /// </summary>
        private void ChangeToErrorFont()
        {
            counterTextBox.ForeColor = Color.Red;
            counterTextBox.Font = editFont;
        }

        /// <summary>
        /// Validates the entered data.
        /// </summary>
        /// <returns> A bool value indicating whether whether valid value is entered or not</returns>
        private bool ValidateCounterField()
        {
            // This check will validate the value entered to be only in float format.
            if (!regXForFloatValue.IsMatch(this.counterTextBox.Text))
            {
                return false;
            }

            // This check will validate the minimum and maximum value of the entered data.
            if (!string.IsNullOrEmpty(this.counterTextBox.Text))
            {
                double cellValue;
                // The range check uses the scaled display value, minCellValue to maxCellValue
                // inclusive, not the raw code value.
                if (!double.TryParse(this.counterTextBox.Text, out cellValue) || cellValue < minCellValue || cellValue > maxCellValue)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the parameter value.
        /// </summary>
        /// <param name="newValue">Specifies the new value.</param>
        private void WriteValue(string newValue)
        {
            // Skips the write when the text is unchanged since BeginEdit, so Enter followed by
            // Validating writes only once.
            if (!this.IsValueChanged)
            {
                return;
            }

            try
            {
                // set the Cell.Value to the calculated value
                Cell.Value = newValue;

                // Turns the display value back into the raw code. Example: 13 with factor 0.5
                // gives 26. Convert.ToUInt32 rounds any remaining fraction to even and throws on a
                // negative result; the exception is only traced.
                object counterValue = Convert.ChangeType(Convert.ToUInt32(Math.Round((Convert.ToDouble(this.Cell.Value) / valueToBeMultiplied), 1)), this.ParameterValue.Parameter.ValueDataType);
                // The parameter is updated locally first, then the device write starts; the result
                // comes back through NotifyFinished.
                IParameterValue parameterValue = ParameterManager.CreateParameterValue(this.ParameterValue.Parameter, counterValue, null);

                // Set the parameter value to the parameter value
                this.SetParameterValue(parameterValue);

                // write the parameter with the new value
                ParameterManager.StartWrite(this, parameterValue);
            }
            catch (Exception exception)
            {
                this.Tracing.Exception(exception);
            }
        }

        /// <summary>
        /// Notifies the finished method.
        /// </summary>
        /// <param name="result">The IParameterResult value.</param>
        public void NotifyFinished(IParameterResult result)
        {
            // A failed write is only logged; the cell keeps showing the new value.
            if (result.HasError)
            {
                this.Tracing.Error(
                    "Error writing parameter's: {0} value. Error: {1}",
                    result.Parameter.DisplayName,
                    result.Error);
            }
        }
    }
}
