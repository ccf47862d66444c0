namespace Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Globalization;
    using Gui.Common;
    using Engineering.Parameter.Contracts.Model;

    /// <summary>
    /// Linear integer value control class.
    /// </summary>
    public partial class LinearIntegerValueControl : UserControl
    {
        /// <summary>
        /// Initial Value.
        /// </summary>
        private int initialValue;

        /// <summary>
        /// Initial Text.
        /// </summary>
        private string initialText;

        /// <summary>
        /// Text is valid value.
        /// </summary>
        private bool textIsValidValue;

        /// <summary>
        /// Text is changed.
        /// </summary>
        private bool textIsChanged;

        /// <summary>
        /// Own change.
        /// </summary>
        private bool ownChange;

        /// <summary>
        /// Default font.
        /// </summary>
        private Font defaultFont = null;

        /// <summary>
        /// Edit font.
        /// </summary>
        private Font editFont = null;

        /// <summary>
        /// The limits cover the full int range until Initialize reads an ILinearValue option. Until
        /// then any parsable integer is valid.
        /// </summary>
        private int lowLimit = int.MinValue;

        private int highLimit = int.MaxValue;

        /// <summary>
        /// Color.Empty marks that the text box colour has not been captured yet.
        /// </summary>
        private Color defaultForeColor = Color.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearIntegerValueControl" /> class.
        /// </summary>
        public LinearIntegerValueControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the current value.
        /// </summary>
        public int CurrentValue { get; private set; }

        /// <summary>
        /// Initializes the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void Initialize(IParameter parameter)
        {
            // Only a colon after the first character splits the name. "P1:Speed" shows "Speed",
            // while ":Speed" is shown unchanged.
            int indexColon = parameter.DisplayName.IndexOf(":", StringComparison.OrdinalIgnoreCase);
            if (0 < indexColon)
            {
                this.labelName.Text = parameter.DisplayName.Substring(indexColon + 1);
            }
            else
            {
                this.labelName.Text = parameter.DisplayName;
            }

            if (!string.IsNullOrEmpty(parameter.Unit))
            {
                this.labelUnit.Text = parameter.Unit;
            }
            else
            {
                this.labelUnit.Text = string.Empty;
            }

            // Without an ILinearValue option, the limits and the initial value are left as they
            // were.
            var option = parameter.Option as ILinearValue;
            if (null == option)
            {
                return;
            }

            // Convert.ToInt32 throws if a value is not convertible or does not fit in an int.
            this.lowLimit = Convert.ToInt32(option.LowLimit.Value, CultureInfo.InvariantCulture);
            this.highLimit = Convert.ToInt32(option.HighLimit.Value, CultureInfo.InvariantCulture);
            SetInitialValue(Convert.ToInt32(parameter.DefaultValue.Value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Sets the initial value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetInitialValue(int value)
        {
            this.initialValue = value;
            this.initialText = this.initialValue.ToString(CultureInfo.InvariantCulture);
            // Assigning Text raises TextChanged, which validates and raises TextBoxChanged.
            // initialText is set first so that pass sees the text as unchanged. The flags below
            // are reset afterwards either way.
            this.textBox.Text = this.initialText;
            this.textIsChanged = false;
            this.textIsValidValue = true;
            this.SetFont();
            this.SetForeColor();
        }

        private void SetForeColor()
        {
            // Captured on the first call, before any colour is assigned, so it holds the text
            // box's own colour for restoring later.
            if (defaultForeColor.IsEmpty) {
                defaultForeColor = textBox.ForeColor;
            }

            // Invalid takes priority over changed, so changed text that is invalid shows the
            // invalid colour.
            if (!this.textIsValidValue)
            {
                this.textBox.ForeColor = Colors.EditInvalid;
            }
            else if (this.textIsChanged)
            {
                this.textBox.ForeColor = Colors.EditChanged;
            }
            else
            {
                this.textBox.ForeColor = defaultForeColor;
            }
        }

        private void SetFont()
        {
            if (null == this.defaultFont)
            {
                this.defaultFont = this.textBox.Font;
            }

            if (null == this.editFont)
            {
                // Built on the first call, while the text box still has its default font. This
                // control owns it and disposes it in Dispose.
                this.editFont = new Font(this.textBox.Font.FontFamily, this.textBox.Font.Size, FontStyle.Italic);
            }

            if (this.textIsChanged)
            {
                this.textBox.Font = this.editFont;
            }
            else
            {
                this.textBox.Font = this.defaultFont;
            }
        }

        /// <summary>
        /// text box was changed. Event if text is changed or the text changed to valid / invalid.
        /// In the event handler is TextIsValidValue. If it is true the content of textbox results in a valid data. Data can be retrieved from CurrentValue.
        /// If it is false the content of textbox is not valid for a value.
        /// </summary>
        public event EventHandler<TextBoxChangedEventArgs> TextBoxChanged;

        /// <summary>
        /// Occurs when text box was changed.
        /// </summary>
        protected virtual void OnTextBoxChanged()
        {
            if (this.TextBoxChanged != null)
            {
                var eventArgs = new TextBoxChangedEventArgs {TextIsValidValue = this.textIsValidValue};
                this.TextBoxChanged(this, eventArgs);
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the textBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            // CancelEdit and ConfirmEdit set ownChange around their own Text writes, so those
            // writes skip validation and raise no TextBoxChanged.
            if (this.ownChange)
            {
                return;
            }

            // CheckText must run first, because colour, font and the event all read the flags it
            // sets.
            this.CheckText();
            this.SetForeColor();
            this.SetFont();
            this.OnTextBoxChanged();
        }

        /// <summary>
        /// Checks the text.
        /// </summary>
        private void CheckText()
        {
            // This compares the text, not the value. With initial text "7", typing "007" counts as
            // changed although it parses to 7.
            this.textIsChanged = !string.Equals(this.initialText, this.textBox.Text);
            var currentValue = 0;
            // NumberStyles.Integer accepts surrounding white space and a leading sign, so " -5 "
            // gives -5. "1,000", decimals and values outside the int range fail.
            if (!int.TryParse(this.textBox.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out currentValue))
            {
                this.textIsValidValue = false;
                return;
            }

            // Both limits are inclusive. On any failure CurrentValue keeps the last valid value.
            if (currentValue < this.lowLimit)
            {
                this.textIsValidValue = false;
                return;
            }

            if (currentValue > this.highLimit)
            {
                this.textIsValidValue = false;
                return;
            }

            this.CurrentValue = currentValue;
            this.textIsValidValue = true;
        }

        /// <summary>
        /// Handles the KeyDown event of the textBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.CancelEdit();
            }
            else if (e.KeyCode == Keys.Return)
            {
                // Return commits a valid value and reverts an invalid one, the same as leaving the
                // box.
                this.CheckText();
                if (this.textIsValidValue)
                {
                    this.ConfirmEdit();
                }
                else
                {
                    this.CancelEdit();
                }
            }
        }


        /// <summary>
        /// Handles the PreviewKeyDown event of the textBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.PreviewKeyDownEventArgs"/> instance containing the event data.</param>
        private void textBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
        }

        /// <summary>
        /// Cancel change of value.
        /// </summary>
        private void CancelEdit()
        {
            this.CurrentValue = this.initialValue;
            this.ownChange = true;
            this.textBox.Text = this.initialValue.ToString(CultureInfo.InvariantCulture);
            this.ownChange = false;
            this.textIsChanged = false;
            this.textIsValidValue = true;
            this.SetForeColor();
            this.SetFont();
        }

        /// <summary>
        /// Confirm change of value.
        /// </summary>
        private void ConfirmEdit()
        {
            this.ownChange = true;
            // Rewrites the text in invariant form, so "+007" becomes "7". textIsValidValue stays
            // true from the CheckText that preceded this call.
            this.textBox.Text = this.CurrentValue.ToString(CultureInfo.InvariantCulture);
            this.ownChange = false;
            // From here on, Escape reverts to the confirmed value instead of the one passed to
            // SetInitialValue.
            this.initialValue = this.CurrentValue;
            this.textIsChanged = false;
            this.SetForeColor();
            this.SetFont();
        }

        /// <summary>
        /// Handles the Leave event of the textBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void textBox_Leave(object sender, EventArgs e)
        {
            this.CheckText();
            if (this.textIsValidValue)
            {
                this.ConfirmEdit();
            }
            else
            {
                this.CancelEdit();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null)) {
                // Only editFont is disposed here. defaultFont is the text box's own font.
                if (this.editFont != null) {
                    this.editFont.Dispose();
                    this.editFont = null;
                }
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
