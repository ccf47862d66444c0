/*
 * Shows an analog value in a grid cell as a scaled physical number and lets the user type a new
 * number, which is scaled back to a raw 16-bit integer and written. Two parameter values drive it.
 * The raw value supplies the number. The signal function value selects, through GetScaling, the
 * raw range and offset, the physical range and offset and the rounding digits. That one scaling
 * feeds the display in GetValueString, the limits that ValidateField checks while the text box
 * changes, and the reverse conversion that WriteValue runs when Return is pressed. New values
 * arrive through SetParameterValue, and UpdateCell repaints the text and the background colour.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Drawing;
using System.Collections.ObjectModel;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages
{
    using System.Collections.ObjectModel;
    /// <summary>
    /// Implements IParameterResultNotification so it can pass itself to StartWrite, but
    /// NotifyFinished does nothing, so write results are not reported here.
    /// </summary>
    internal class AnalogValueGridValueProvider : IGridValueProvider, IParameterResultNotification
    {
        private readonly ITracing tracing;
        private readonly TextBox editTextBox;
        private readonly System.Drawing.Font editFont;
        private readonly System.Drawing.Font originalFont;
        /// <summary>
        /// Inclusive lower limit for typed values. It is recomputed from GetScaling in the
        /// constructor and whenever a new signal function value arrives.
        /// </summary>
        private double minValue;
        /// <summary>
        /// Inclusive upper limit, equal to the physical range plus the physical offset, so it
        /// always moves together with minValue.
        /// </summary>
        private double maxValue;
        /// <summary>
        /// Accepts digits, at most one current-culture decimal separator and at most two fractional
        /// digits, with an optional leading '-' so values below zero can be typed.
        /// </summary>
        private static readonly Regex RegXForFloatValue =
            new Regex("^-?[0-9]*[" + Regex.Escape(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) + "]?[0-9]?[0-9]?$");
        /// <summary>
        /// Fixed at construction, with index 0 holding the raw value and index 1 the signal
        /// function value. SetParameterValue routes incoming values by these entries, so routing
        /// still works after SetError nulls the two fields below.
        /// </summary>
        private readonly ReadOnlyCollection<IParameterValue> parameters;
        /// <summary>
        /// Text shown in the cell in place of the value while HasError is set. It stays empty until
        /// SetError supplies one.
        /// </summary>
        private string lastErrorText = "";
        private IParameterValue parameterRawValue;
        private IParameterValue parameterSignalFunction;
        /// <summary>
        /// May be null. UpdateCell then treats the execution level as Online.
        /// </summary>
        private IActionManager actionManager;

        public AnalogValueGridValueProvider(DataGridViewCell cell, IParameterValue parameterRawValue, IParameterValue parameterSignalFunction)
        {
            // Injection fills the [Dependency] ParameterManager property that WriteValue uses for
            // creating and writing values. It runs only once SystemManager is initialized.
            if(SystemManager.IsInitialized) SystemManager.InjectServices(this);
            actionManager = SystemManager.GetService<IActionManager>();

            tracing = SystemManager.GetTracing(this);
            this.Cell = cell;
            this.parameterRawValue = parameterRawValue;
            this.parameterSignalFunction = parameterSignalFunction;
            double rangeRaw;
            double offsetRaw;
            int digits;
            // The range and offset outputs become maxValue and minValue; the offset is then added
            // to maxValue. For a physical range of 16 with offset 4 this gives min 4 and max 20.
            GetScaling(out rangeRaw, out offsetRaw, out this.maxValue, out this.minValue, out digits);
            this.maxValue += this.minValue;
            // The order matters: SetParameterValue treats index 0 as the raw value and index 1 as
            // the signal function value.
            var l = new System.Collections.Generic.List<IParameterValue>(2) { parameterRawValue, parameterSignalFunction };
            this.parameters = l.AsReadOnly();

            this.editTextBox = new TextBox();
            this.editTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editTextBox.Tag = cell;
            // Caps the typed text at eight characters, sign and separator included. KeyPress also
            // compares against this length before resetting the font.
            this.editTextBox.MaxLength = 8;
            this.editTextBox.BackColor = ModuleGridControl.OnlineWriteableBackColor;
            this.editTextBox.TextChanged += editTextBox_TextChanged;
            this.editTextBox.KeyPress += editTextBox_KeyPress;
            this.editTextBox.PreviewKeyDown += editTextBox_PreviewKeyDown;
            this.editTextBox.Validating += editTextBox_Validating;
            // Kept so KeyPress can restore the normal look after ChangeToErrorFont has swapped in
            // the italic font.
            this.originalFont = this.editTextBox.Font;
            // Italic font that, together with red text, marks input that ValidateField rejected.
            this.editFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));               
        }

        [Dependency]
        public IParameterManager ParameterManager { get; set; }
      
        public DataGridViewCell Cell { get; private set; }

        public bool HasError { get; protected set; }

        /// <summary>
        /// Clearing both fields makes GetValueString return an empty string and sends GetScaling
        /// into its catch path. The cell shows lastErrorText only after the next UpdateCell,
        /// because this method does not repaint.
        /// </summary>
        public virtual void SetError(string errorText)
        {
            this.HasError = true;
            this.lastErrorText = errorText;
            this.parameterRawValue = null;
            this.parameterSignalFunction = null;
        }
        public bool IsOnline { get; set; }
        public void UpdateCell()
        {
            // Without an action manager the cell is coloured as if the system were online.
            var executionLevel = ActionManagerExecutionLevel.Online;
            if (this.actionManager != null)
            {
                executionLevel = actionManager.ExecutionLevel;
            }
            this.Cell.Value = this.HasError ? this.lastErrorText : this.GetValueString();
            if (this.HasError)
            {
                this.Cell.Style.BackColor = this.Cell.ReadOnly ? ModuleGridControl.OnlineErrorReadonlyBackColor : ModuleGridControl.OnlineErrorWriteableBackColor;
            }
            else if (executionLevel != ActionManagerExecutionLevel.Online)
            {
                this.Cell.Style.BackColor = this.IsOnline ? ModuleGridControl.OnlineReadonlyBackColor : ModuleGridControl.OfflineReadonlyBackColor;
            }
            else if (this.IsOnline)
            {
                this.Cell.Style.BackColor = this.Cell.ReadOnly ? ModuleGridControl.OnlineReadonlyBackColor : ModuleGridControl.OnlineWriteableBackColor;
            }
            else
            {
                this.Cell.Style.BackColor = this.Cell.ReadOnly ? ModuleGridControl.OfflineReadonlyBackColor : ModuleGridControl.OfflineWriteableBackColor;
            }
        }
        public void BeginEdit()
        {
            // Starts the text box from the cell's current text, which is the scaled value or, in
            // the error state, the error text. Setting Text raises TextChanged, so non-numeric
            // error text is shown in the error font at once.
            this.editTextBox.Text = this.Cell.Value.ToString();
            if (this.HasError)
            {
                this.editTextBox.BackColor = ModuleGridControl.OnlineErrorWriteableBackColor;
            }
            else if (this.IsOnline)
            {
                this.editTextBox.BackColor = ModuleGridControl.OnlineWriteableBackColor;
            }
            else
            {
                this.editTextBox.BackColor = ModuleGridControl.OfflineWriteableBackColor;
            }
            // Clearing first leaves this text box as the only control in the editing panel. The
            // same text box, with its handlers still attached, is reused on every edit.
            this.Cell.DataGridView.EditingPanel.Controls.Clear();
            this.Cell.DataGridView.EditingPanel.Controls.Add(this.editTextBox);
        }
        /// <summary>
        /// Nothing is detached or written on end of edit. Values are written only from
        /// PreviewKeyDown on Return.
        /// </summary>
        public void EndEdit()
        {
        }
        public void SetFocus()
        {
        }
        public ReadOnlyCollection<IParameterValue> Parameters { get { return this.parameters; } }
        /// <summary>
        /// A null value or a value without a parameter marks the cell as faulty and repaints it.
        /// Values are routed by the parameters given at construction, so later values are
        /// accepted even after SetError. A raw value update does not repaint, but a signal
        /// function update reloads the limits and repaints.
        /// </summary>
        public void SetParameterValue(IParameterValue onlineValue)
        {
            // A null value, a value without a parameter or a missing raw entry marks the cell
            // faulty. If SetError was never called, lastErrorText is empty and the cell goes blank
            // in error colours.
            if (onlineValue == null || onlineValue.Parameter == null || this.parameters[0] == null)
            {
                this.HasError = true;
                this.UpdateCell();
            }
            else
            {
                // The error flag is cleared before routing, so a value that matches neither
                // parameter still clears it, without repainting.
                this.HasError = false;
                // Matching is done on the Parameter object, not on the value instance, so any new
                // value for the same parameter replaces the stored one.
                if (onlineValue.Parameter == this.parameters[0].Parameter) 
                {
                    this.parameterRawValue = onlineValue;
                }
                else if (this.parameters[1] != null && onlineValue.Parameter == this.parameters[1].Parameter)
                {
                    this.parameterSignalFunction = onlineValue;
                    double rangeRaw;
                    double offsetRaw;
                    int digits;
                    // Recomputes the limits exactly as the constructor does. A changed signal
                    // function value can therefore move both the display scaling and the accepted
                    // input range.
                    GetScaling(out rangeRaw, out offsetRaw,out this.maxValue,out this.minValue,out digits);
                    this.maxValue += this.minValue;
                    this.UpdateCell();
                }
            }
        }

        private void editTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // On failure, cancelling keeps focus in the text box and the text is cleared. The
            // empty text passes ValidateField, so the next attempt to leave succeeds without
            // writing anything.
            if (!this.ValidateField())
            {
                ChangeToErrorFont();
                e.Cancel = true;
                editTextBox.Clear();
                editTextBox.Focus();
            }
        }

        private void editTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPress fires before the character is inserted, so the error look is cleared here
            // and TextChanged reapplies it if the new text is still invalid. At full length no
            // character can be added, so the look is kept.
            if (editTextBox.Text.Length != editTextBox.MaxLength)
            {
                this.editTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
                this.editTextBox.Font = this.originalFont;
            }
            // Allows digits, the culture decimal separator, '.', '-', Backspace and Enter. Other
            // characters are swallowed; final checking is left to ValidateField.
            var valide = e.KeyChar >= '0' && e.KeyChar <= '9';
            if (!valide)
            {
                if (e.KeyChar != NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[0]
                    && e.KeyChar != (char)Keys.Back
                    && e.KeyChar != (char)Keys.Enter
                    && e.KeyChar != '.'
                    && e.KeyChar != '-')
                {
                    e.Handled = true;
                    return;
                }
            }
            // Return is also handled in PreviewKeyDown, which runs earlier for the same key and
            // does the writing. Here it only refreshes the error look.
            if (e.KeyChar == (char)Keys.Enter)
            {
                if (!this.ValidateField())
                {
                    ChangeToErrorFont();
                } 
            } 
        }

        private void editTextBox_TextChanged(object sender, EventArgs e)
        {
            // Runs on every change, including the text set in BeginEdit and the Clear in the
            // Validating handler. It only ever applies the error look and never removes it.
            if (!this.ValidateField())
            {
                ChangeToErrorFont();
            }
        }

        private void editTextBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Return is the only path that reaches WriteValue. Invalid text keeps the error look
            // and writes nothing.
            if (e.KeyCode == Keys.Return)
            {
                if (!this.ValidateField())
                {
                    ChangeToErrorFont();
                    return;
                }
                this.WriteValue(this.editTextBox.Text);
            }
            
        }

        private void WriteValue(string newValue)
        {
            // Empty text passes ValidateField but is skipped here, so confirming an empty box
            // writes nothing.
            if (string.IsNullOrEmpty(newValue))
            {
                return;
            }
            // Parsed with the engineering regional settings rather than the current culture.
            var shortValue= Convert.ToDouble(newValue, Lanrovel.Engineering.CultureSettings.RegionalSettings);
            double rangeRaw;
            double offsetRaw;
            int digits;
            // Reverses GetValueString, and writes only when a scaling is known. Worked example
            // with signal function value "48": input 12 is rounded to 2 digits (12), minus offset
            // 4 gives 8, times 27648 gives 221184, divided by 16 gives 13824, plus raw offset 0
            // gives 13824.
            if (GetScaling(out rangeRaw, out offsetRaw, out double rangePhysical, out double offsetPhysical, out digits))
            {
                shortValue = Math.Round(shortValue, digits);
                shortValue -= offsetPhysical;
                shortValue *= rangeRaw;
                shortValue /= rangePhysical;
                shortValue += offsetRaw;
                // Math.Round without a mode rounds halves to the even integer, so 2.5 becomes 2
                // and 3.5 becomes 4.
                shortValue = Math.Round(shortValue);
                var val = Convert.ToInt16(shortValue);
                // The new raw value is stored locally through SetParameterValue, which matches it
                // to index 0 and does not repaint. The write is then started with this provider as
                // the notification target.
                var value = this.ParameterManager.CreateParameterValue(this.parameterRawValue.Parameter, val);
                this.SetParameterValue(value);
                this.ParameterManager.StartWrite(this, value);
            }
        }

        private void ChangeToErrorFont()
        {
            this.editTextBox.ForeColor = System.Drawing.Color.Red;
            this.editTextBox.Font = this.editFont;
        }

        private bool ValidateField()
        {
            // The pattern rejects wrong shapes such as three fractional digits or a second
            // separator. A '.' that passes KeyPress fails here wherever the culture separator is
            // different. A lone "-" matches the pattern but fails TryParse below.
            if (!RegXForFloatValue.IsMatch(editTextBox.Text))
            {
                return false; 
            }
            if (!string.IsNullOrEmpty(editTextBox.Text))
            {
                double value;
                if (!double.TryParse(editTextBox.Text, out value))
                {
                    return false;
                }
                // The bounds are inclusive. With signal function value "48" the limits are 4 and
                // 20, so 20 passes and 20.5 fails.
                if (value < minValue || value > maxValue)
                {
                    return false;
                }   
            } 
            return true;
        }

        private string GetValueString()
        {
            try
            {
                // No raw value, or a raw value without content, shows an empty cell.
                if (this.parameterRawValue == null || this.parameterRawValue.Value == null)
                {
                    return "";
                }
                var value = Convert.ToDouble(this.parameterRawValue.Value);
                double rangeRaw;
                double offsetRaw;
                int digits;
                // Without a known scaling the raw number is shown unscaled.
                if (!this.GetScaling(out rangeRaw, out offsetRaw, out double rangePhysical, out double offsetPhysical, out digits))
                {
                    return value.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
                }
                // Worked example with signal function value "80": raw 0 minus raw offset -2000
                // gives 2000, times 1050 gives 2100000, divided by 10500 gives 200, plus offset
                // -200 gives 0, rounded to 0 digits gives "0". Raw 8500 gives 850.
                value -= offsetRaw;
                value *= rangePhysical;
                value /= rangeRaw;
                value += offsetPhysical;
                value = Math.Round(value, digits); 
                return value.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
            }
            catch
            {
                // Any conversion or scaling failure shows an empty cell rather than throwing into
                // the grid.
                return "";
            }
        }

        /// <summary>
        /// Maps the text of the signal function value to five numbers and returns true only for the
        /// listed texts. The display is then computed as (raw - rangeRaw's offset) * range /
        /// rangeRaw + offset, rounded to the given digits, and WriteValue applies the inverse.
        /// Several texts share one set of numbers.
        /// </summary>
        private bool GetScaling(out double rangeRaw, out double offsetRaw, out double range, out double offset, out int digits)
        {
            try
            {
                // A missing signal function value, or one without a Value, throws here and is
                // handled by the catch below. This always happens after SetError has nulled the
                // field.
                switch (this.parameterSignalFunction.Value.ToString())
                {
                    // When both offsets are 0, as here, display and raw value are simply
                    // proportional: raw 27648 shows 10, raw 13824 shows 5.
                    case "16":
                        rangeRaw = 27648;
                        offsetRaw = 0;
                        range = 10;
                        offset = 0;
                        digits = 2;
                        return true;
                    case "32":
                        rangeRaw = 16384;
                        offsetRaw = 0;
                        range = 10;
                        offset = 0;
                        digits = 2;
                        return true;
                    case "48":
                        rangeRaw = 27648;
                        offsetRaw = 0;
                        range = 16;
                        offset = 4;
                        digits = 2;
                        return true;
                    case "49":
                        rangeRaw = 27648;
                        offsetRaw = 0;
                        range = 20;
                        offset = 0;
                        digits = 2;
                        return true;
                    case "64":
                        rangeRaw = 16384;
                        offsetRaw = 0;
                        range = 16;
                        offset = 4;
                        digits = 2;
                        return true;
                    case "65":
                        rangeRaw = 16384;
                        offsetRaw = 0;
                        range = 20;
                        offset = 0;
                        digits = 2;
                        return true;
                    // All six texts share these numbers. The ratio 1050/10500 shows one tenth of
                    // the raw value after the -2000 shift, with no decimals, giving limits of -200
                    // to 850.
                    case "80":
                    case "81":
                    case "88":
                    case "89":
                    case "96":
                    case "97":
                        rangeRaw = 10500;
                        offsetRaw = -2000;
                        range = 1050;
                        offset = -200;
                        digits = 0;
                        return true; 
                    case "82":
                    case "83":
                    case "90":
                    case "91":
                    case "98":
                    case "99":
                        rangeRaw = 3100;
                        offsetRaw = -600;
                        range = 310;
                        offset = -60;
                        digits = 0;
                        return true;
                    case "112":
                    case "128":
                        rangeRaw = 32767;
                        offsetRaw = 0;
                        range = 60;
                        offset = 0;
                        digits = 2;
                        return true;

                    case "113":
                    case "129":
                        rangeRaw = 32767;
                        offsetRaw = 0;
                        range = 600;
                        offset = 0;
                        digits = 2;
                        return true;
                    case "114":
                    case "130":
                        rangeRaw = 32767;
                        offsetRaw = 0;
                        range = 3000;
                        offset = 0;
                        digits = 2;
                        return true;
                    case "115":
                        rangeRaw = 32767;
                        offsetRaw = 0;
                        range = 6000;
                        offset = 0;
                        digits = 2;
                        return true;


                    case "144":
                    case "160":
                        rangeRaw = 6000;
                        offsetRaw = 0;
                        range = 60;
                        offset = 0;
                        digits = 2;
                        return true;  
                    case "145":
                    case "161":
                        rangeRaw = 6000;
                        offsetRaw = 0;
                        range = 600;
                        offset = 0;
                        digits = 2;
                        return true;
                    case "146":
                    case "162":
                        rangeRaw = 30000;
                        offsetRaw = 0;
                        range = 3000;
                        offset = 0;
                        digits = 2;
                        return true;

                    // Worked example: raw 1234 plus 2100 gives 3334, times 1410 divided by 14100
                    // gives 333.4, minus 210 gives 123.4, shown with one digit. Limits are -210 to
                    // 1200.
                    case "176":
                    case "192":
                        rangeRaw = 14100;
                        offsetRaw = -2100;
                        range = 1410;
                        offset = -210;
                        digits = 1;
                        return true;
                    case "177":
                    case "193":
                        rangeRaw = 16420;
                        offsetRaw = -2700;
                        range = 1642;
                        offset = -270;
                        digits = 1;
                        return true;
                    case "178":
                    case "194":
                        rangeRaw = 15700;
                        offsetRaw = -2700;
                        range = 1570;
                        offset = -270;
                        digits = 1;
                        return true;
                    case "179":
                    case "180":
                    case "195":
                    case "196":
                        rangeRaw = 18190;
                        offsetRaw = -500;
                        range = 1819;
                        offset = -50;
                        digits = 1;
                        return true;
                    case "181":
                    case "197":
                        rangeRaw = 6700;
                        offsetRaw = -2700;
                        range = 670;
                        offset = -270;
                        digits = 1;
                        return true;
                    case "182":
                    case "198":
                        rangeRaw = 18200;
                        offsetRaw = 0;
                        range = 1820;
                        offset = 0;
                        digits = 1;
                        return true;
                    case "183":
                        rangeRaw = 23150;
                        offsetRaw = 0;
                        range = 2315;
                        offset = 0;
                        digits = 1;
                        return true;
                    case "184":
                    case "200":
                        rangeRaw = 12700;
                        offsetRaw = -2700;
                        range = 1270;
                        offset = -270;
                        digits = 1;
                        return true;   
                    case "185":
                    case "201":
                        rangeRaw = 11000;
                        offsetRaw = -2000;
                        range = 1100;
                        offset = -200;
                        digits = 1;
                        return true;
                    case "199":
                        rangeRaw = 23150;
                        offsetRaw = 0;
                        range = 2315;
                        offset = 0;
                        digits = 1;
                        return true;


                    // Unknown texts get identity scaling but return false. GetValueString then
                    // shows the raw value, WriteValue writes nothing, and the limits become 0 to
                    // 1.
                    default:
                        rangeRaw = 1;
                        offsetRaw = 0;
                        range = 1;
                        offset = 0;
                        digits = 0;
                        return false;
                }
            }
            catch (Exception ex)
            {
                // The exception is traced, and the same identity values as the default case are
                // returned, with the same 0 to 1 limits.
                tracing.Exception(ex);
                rangeRaw = 1;
                offsetRaw = 0;
                range = 1;
                offset = 0;
                digits = 0;                
                return false;
            }
        }

        /// <summary>
        /// Write results, failures included, are ignored here.
        /// </summary>
        public void NotifyFinished(IParameterResult result)
        {
        } 
    }
}
