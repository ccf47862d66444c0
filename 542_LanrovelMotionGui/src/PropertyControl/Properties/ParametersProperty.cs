using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Lanrovel.Motion.Gui.GraphControl.Implementation;

using NLog;

using ToolTip = System.Windows.Forms.ToolTip;

namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    /// <summary>
    ///     Parameters property control. This control displays two edit
    ///     fields.
    /// </summary>
    public class ParametersProperty : UserControl, IPropertyControl
    {
        #region private fields

        /// <summary>
        ///     Factor between the parameter values and the track bar
        ///     positions.
        /// </summary>
        private const double TRACK_BAR_PRECISION = 1000.0;

        /// <summary>
        ///     Boolean value indicating whether the original value is
        ///     restored when invalid input has been detected.
        /// </summary>
        private bool _resetOnError;

        /// <summary>
        ///     Boolean value indicating that the controls
        ///     <see cref="_textBoxLambda" /> and
        ///     <see cref="_textBoxSection" /> are in escape (restore
        ///     original value) mode or not.
        /// </summary>
        private bool _isEscapeMode;

        /// <summary>
        ///     Boolean value indicating that the property changed event
        ///     is suppressed while values are set programmatically.
        /// </summary>
        private bool _suppressPropertyChanged;

        /// <summary>
        ///     Property control name.
        /// </summary>
        private string _propertyControlName;

        /// <summary>
        ///     Boolean value indicating if invalid input has been
        ///     detected.
        /// </summary>
        private bool _hasError;

        /// <summary>
        ///     String value containing possible information explaining
        ///     invalid input detection.
        /// </summary>
        private string _errorMessage;

        /// <summary>
        ///     Property changed event.
        /// </summary>
        private EventHandler<CustomPropertyChangedEventArgs> _propertyChanged;

        /// <summary>
        ///     Container
        /// </summary>
        private IContainer _components;

        /// <summary>
        ///     Label lambda.
        /// </summary>
        private System.Windows.Forms.Label _labelLambda;

        /// <summary>
        ///     Label section.
        /// </summary>
        private System.Windows.Forms.Label _labelSection;

        /// <summary>
        ///     Track bar lambda.
        /// </summary>
        private TrackBar _trackBarLambda;

        /// <summary>
        ///     Track bar section.
        /// </summary>
        private TrackBar _trackBarSection;

        /// <summary>
        ///     Lambda parameters text box.
        /// </summary>
        private TextBox _textBoxLambda;

        /// <summary>
        ///     Section parameters text box.
        /// </summary>
        private TextBox _textBoxSection;

        /// <summary>
        ///     Error provider.
        /// </summary>
        private ErrorProvider _errorProvider;

        /// <summary>
        ///     Tool tip.
        /// </summary>
        private ToolTip _toolTip;

        #endregion

        #region public methods

        /// <summary>
        ///     Constructor.
        /// </summary>
        public ParametersProperty()
        {
            // Starts true so the first Validating pass resets bad input. Escape clears it for one
            // pass, and each Validating handler sets it back to true at its end.
            this._resetOnError = true;
            // The name travels with every change event, so the host can tell which property
            // control raised it.
            this._propertyControlName = ParametersPropertyStrings.PROPERTY_CONTROL_NAME;
            this.InitializeComponent();
        }

        /// <summary>
        ///     Property control name.
        /// </summary>
        public string PropertyControlName
        {
            get { return this._propertyControlName; }
        }

        /// <summary>
        ///     Sets the parameters property value.
        /// </summary>
        /// <param name="fLambda">Lambda value.</param>
        /// <param name="fSection">Section value.</param>
        /// <param name="isSectionVisible">is section visble</param>
        /// <param name="strLambda">lambda string</param>
        /// <param name="strSection">section string</param>
        public void SetParametersProperty(string strLambda, double fLambda, string strSection, double fSection, bool isSectionVisible)
        {
            this.SetLambdaParameter(strLambda);
            this.SetLambdaTrackBar(fLambda);
            if (isSectionVisible)
            {
                // The size change is applied only on a real switch from hidden to shown, so
                // repeated calls with the same visibility leave the layout alone.
                if (!this._trackBarSection.Visible && !this._textBoxSection.Visible)
                {
                    this._trackBarSection.Visible = true;
                    this._textBoxSection.Visible = true;
                    // The height is 66 with the section row shown and 44 without it. The parent is
                    // kept 8 pixels taller, so Parent must not be null when visibility switches.
                    this.Height = 66;
                    this.Parent.Height = this.Height + 8;
                }
                // The section values are written only while the row is visible. When it is hidden,
                // strSection and fSection are ignored and the old section text stays in place.
                this.SetSectionParameter(strSection);
                this.SetSectionTrackBar(fSection);
            }
            else
            {
                // Both controls must be visible before they are hidden together, which mirrors the
                // check in the branch above.
                if (this._trackBarSection.Visible && this._textBoxSection.Visible)
                {
                    this._trackBarSection.Visible = false;
                    this._textBoxSection.Visible = false;
                    this.Height = 44;
                    this.Parent.Height = this.Height + 8;
                }
            }
        }

        /// <summary>
        /// Applies to both rows, the section row included, despite the name. Read-only text boxes
        /// and disabled track bars block editing but still display values.
        /// </summary>
        public void SetLambdaParamsReadOnly(bool readOnly)
        {
            this._textBoxLambda.ReadOnly = readOnly;
            this._trackBarLambda.Enabled = readOnly ? false : true;
            this._textBoxSection.ReadOnly = readOnly;
            this._trackBarSection.Enabled = readOnly ? false : true;
        }

        /// <summary>
        ///     Boolean value indicating if invalid input has been
        ///     detected.
        /// </summary>
        public bool HasError
        {
            get { return this._hasError; }
            set { this._hasError = value; }
        }

        /// <summary>
        ///     String value containing possible information explaining
        ///     invalid input detection.
        /// </summary>
        public string ErrorMessage
        {
            get { return this._errorMessage; }
            set { this._errorMessage = value; }
        }

        /// <summary>
        ///     Initializes the user control to behave as right to left
        ///     if a language needs it.
        /// </summary>
        /// <param name="numberAlignment">
        ///     Content alignment for number
        ///     controls.
        /// </param>
        /// <param name="textAlignment">
        ///     Content alignment for text controls.
        /// </param>
        public void Initialize(HorizontalAlignment numberAlignment, HorizontalAlignment textAlignment)
        {
            this._textBoxLambda.MaxLength = PropertySettings.TextBoxMaxLength;
            this._textBoxSection.MaxLength = PropertySettings.TextBoxMaxLength;
            this._textBoxLambda.TextAlign = numberAlignment;
            this._textBoxSection.TextAlign = numberAlignment;
        }


        /// <summary>
        ///     Data changed event.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> PropertyChanged
        {
            add { this._propertyChanged += value; }
            remove { this._propertyChanged -= value; }
        }

        #endregion

        #region private methods

        /// <summary>
        ///     Sets the lambda parameter.
        /// </summary>
        /// <param name="value">Lambda value.</param>
        private void SetLambdaParameter(string value)
        {
            // Suppression stops a programmatic update from being reported as a user edit to the
            // host.
            this._suppressPropertyChanged = true;
            this._textBoxLambda.Text = value;
            this._textBoxLambda.Update();
            // The Tag holds the last accepted text. Validating compares against it to detect
            // edits, and Escape or a rejected entry restores it.
            this._textBoxLambda.Tag = value;
            // Passing an empty message clears any error icon without moving focus.
            this.SetError(this._textBoxLambda, "");
            this._suppressPropertyChanged = false;
        }

        /// <summary>
        ///     Sets the lambda track bar.
        /// </summary>
        /// <param name="value">Lambda track bar value.</param>
        private void SetLambdaTrackBar(double value)
        {
            // The range 0..100000 with precision 1000 covers parameter values 0.0 to 100.0. The
            // range is reset on every call.
            this._trackBarLambda.Minimum = 0;
            this._trackBarLambda.Maximum = 100000;
            // A NaN value leaves the track bar where it was and does not touch the text.
            if ((double.IsNaN(value)))
            {
                return;
            }
            // The product is kept as a double until after clamping, so large values such as 1e12
            // clamp to Maximum and never overflow the int cast. For example, 2.5 becomes 2500.
            double tmp = (value * TRACK_BAR_PRECISION);

            if (tmp < this._trackBarLambda.Minimum)
            {
                this._trackBarLambda.Value = this._trackBarLambda.Minimum;
            }
            else if (tmp > this._trackBarLambda.Maximum)
            {
                this._trackBarLambda.Value = this._trackBarLambda.Maximum;
            }
            else
            {
                // The cast truncates toward zero, so 0.0015 becomes position 1.
                this._trackBarLambda.Value = (int)tmp;
            }
        }

        /// <summary>
        ///     Sets the section parameters.
        /// </summary>
        /// <param name="value">Section value.</param>
        private void SetSectionParameter(string value)
        {
            this._suppressPropertyChanged = true;
            this._textBoxSection.Text = value;
            this._textBoxSection.Update();
            this._textBoxSection.Tag = value;
            this.SetError(this._textBoxSection, "");
            this._suppressPropertyChanged = false;
        }

        /// <summary>
        ///     Sets the section track bar.
        /// </summary>
        /// <param name="value">Section track bar value.</param>
        private void SetSectionTrackBar(double value)
        {
            this._trackBarSection.Minimum = 0;
            this._trackBarSection.Maximum = 100000;
            if ((double.IsNaN(value)))
            {
                return;
            }
            // Unlike the lambda path, this casts before clamping. Values above int.MaxValue /
            // 1000, about 2.1 million, do not give a reliable clamp.
            int tmp = (int)(value * TRACK_BAR_PRECISION);
            if (tmp < this._trackBarSection.Minimum)
            {
                this._trackBarSection.Value = this._trackBarSection.Minimum;
            }
            else if (tmp > this._trackBarSection.Maximum)
            {
                this._trackBarSection.Value = this._trackBarSection.Maximum;
            }
            else
            {
                this._trackBarSection.Value = tmp;
            }
        }


        /// <summary>
        ///     Sets the error information at the given text box.
        /// </summary>
        /// <param name="textBox">Text box control.</param>
        /// <param name="errorMessage">Error information.</param>
        private void SetError(TextBox textBox, string errorMessage)
        {
            this._errorProvider.SetError(textBox, errorMessage);
            // Focus and selection move only when there is a real message, so the user lands on the
            // offending entry ready to retype.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                textBox.Focus();
                textBox.SelectAll();
            }
        }

        /// <summary>
        ///     Raising the property control event handler for data changed.
        /// </summary>
        /// <param name="parameter">Parameters field.</param>
        /// <param name="value">New parameter value.</param>
        private void OnPropertyChanged(ParametersField parameter, string value)
        {
            // Nothing is raised with no subscribers or while values are being set
            // programmatically.
            if (this._propertyChanged != null && !this._suppressPropertyChanged)
            {
                ParametersPropertyEventArgs args = new ParametersPropertyEventArgs()
                {
                    Parameter = parameter,
                    Value = value
                };
                // The host may set HasError and ErrorMessage on this control inside the handler.
                // The Validating handlers read both right after this call returns.
                this._propertyChanged(this, new CustomPropertyChangedEventArgs(this._propertyControlName, args));
            }
        }

        /// <summary>
        ///     Handles the Validating event of the _textBoxLambda. Lambda
        ///     validation will be executed and the track bar will be updated.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CancelEventArgs" /> instance
        ///     containing the event data.</param>
        private void TextBoxLambda_Validating(object sender, CancelEventArgs e)
        {
            // The error state is cleared before raising the event, so only the host's answer to
            // this edit counts.
            this.HasError = false;
            this.ErrorMessage = string.Empty;
            // Unchanged text raises no event. Tag must already have been set through
            // SetParametersProperty, or this line throws.
            if (!this._textBoxLambda.Text.Equals(this._textBoxLambda.Tag.ToString()))
            {
                // Escape discards the edit and restores the last accepted text without notifying
                // the host.
                if (this._isEscapeMode)
                {
                    this._textBoxLambda.Text = this._textBoxLambda.Tag.ToString();
                    this.SetError(this._textBoxLambda, this.ErrorMessage);
                    this._isEscapeMode = false;
                    this._resetOnError = true;
                    return;
                }
                this.OnPropertyChanged(ParametersField.LAMBDA, this._textBoxLambda.Text);

                // Text the host accepted becomes the new baseline for Escape and for later
                // comparisons.
                if (!this.HasError)
                {
                    this._textBoxLambda.Tag = this._textBoxLambda.Text;
                }
                else
                {
                    // On a rejected entry the old text comes back and the message is dropped, so
                    // no error icon shows. With reset disabled, the bad text and message stay
                    // visible.
                    if (this._resetOnError)
                    {
                        this._textBoxLambda.Text = this._textBoxLambda.Tag.ToString();
                        this.ErrorMessage = string.Empty;
                    }
                }
            }
            this._resetOnError = true;
            this._isEscapeMode = false;
            // Shows the host's message, or clears the icon, and focuses the box when there is an
            // error.
            this.SetError(this._textBoxLambda, this.ErrorMessage);
        }

        /// <summary>
        ///     Handles the Validating event of the _textBoxSection.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CancelEventArgs" /> instance
        ///     containing the event data.</param>
        private void TextBoxSection_Validating(object sender, CancelEventArgs e)
        {
            this.HasError = false;
            this.ErrorMessage = string.Empty;
            // Follows the same accept, reject and Escape rules as the lambda box, for the section
            // field.
            if (!this._textBoxSection.Text.Equals(this._textBoxSection.Tag.ToString()))
            {
                if (this._isEscapeMode)
                {
                    this._textBoxSection.Text = this._textBoxSection.Tag.ToString();
                    this.SetError(this._textBoxSection, this.ErrorMessage);
                    this._isEscapeMode = false;
                    this._resetOnError = true;
                    return;
                }
                this.OnPropertyChanged(ParametersField.SECTION, this._textBoxSection.Text);
                if (!this.HasError)
                {
                    this._textBoxSection.Tag = this._textBoxSection.Text;
                }
                else
                {
                    if (this._resetOnError)
                    {
                        this._textBoxSection.Text = this._textBoxSection.Tag.ToString();
                        this.ErrorMessage = string.Empty;
                    }
                }
            }
            this._resetOnError = true;
            this._isEscapeMode = false;
            this.SetError(this._textBoxSection, this.ErrorMessage);
        }

        /// <summary>
        ///     Handles the Scroll event of the _trackBarLambda.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance
        ///     containing the event data.</param>
        private void TrackBarLambda_Scroll(object sender, EventArgs e)
        {
            // Converts the position back to a value. For example, position 2500 becomes 2.5,
            // formatted in the current culture for the host.
            double tmpLambda = (this._trackBarLambda.Value / TRACK_BAR_PRECISION);
            this.OnPropertyChanged(ParametersField.LAMBDA, tmpLambda.ToString(CultureInfo.CurrentCulture));
        }

        /// <summary>
        ///     Handles the Scroll event of the _trackBarSection.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance
        ///     containing the event data.</param>
        private void TrackBarSection_Scroll(object sender, EventArgs e)
        {
            double tmpSection = (this._trackBarSection.Value / TRACK_BAR_PRECISION);
            this.OnPropertyChanged(ParametersField.SECTION, tmpSection.ToString(CultureInfo.CurrentCulture));
        }

        /// <summary>
        ///     Handles the MouseLeave event of the textboxes. The tool-tip
        ///     information will be removed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance
        ///     containing the event data.</param>
        private void TextBox_MouseLeave(object sender, EventArgs e)
        {
            // RemoveAll clears the tips for every control, so both boxes lose their tips.
            this._toolTip.RemoveAll();
        }


        /// <summary>
        ///     Handles the MouseLeave event of the track bars. The tool-tip
        ///     information will be removed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance
        ///     containing the event data.</param>
        private void TrackBar_MouseLeave(object sender, EventArgs e)
        {
            this._toolTip.RemoveAll();
        }

        /// <summary>
        ///     Handles the TextChanged event of the two textboxes. The tool tip
        ///     information will be removed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance
        ///     containing the event data.</param>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            // A stale tip would show old text after an edit, so it is cleared here and set again
            // on the next hover.
            this._toolTip.RemoveAll();
        }

        /// <summary>
        ///     Handles the KeyDown event of the two text boxes.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs" /> instance
        ///     containing the event data.</param>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Both keys move focus to the label so the active box loses focus and Validating runs.
            // Escape marks the pass to discard the edit.
            if (e.KeyCode == Keys.Escape)
            {
                this._resetOnError = false;
                this._isEscapeMode = true;
                // The lambda label is the focus target for both boxes, so it must stay able to
                // take focus.
                this._labelLambda.Focus();
            }
            else if (e.KeyCode == Keys.Return)
            {
                // Return leaves _resetOnError as it is, which every validation sets back to true,
                // so a rejected entry is reset.
                this._isEscapeMode = false;
                this._labelLambda.Focus();
            }
        }

        /// <summary>
        ///     Handles the MouseHover event of the
        ///     <see cref="_textBoxLambda" />. The tool tip information for
        ///     the text box will be displayed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance
        ///     containing the event data.</param>
        private void TextBoxLambda_MouseHover(object sender, EventArgs e)
        {
            this._toolTip.SetToolTip(this._textBoxLambda, this._textBoxLambda.Text);
        }

        /// <summary>
        ///     Handles the MouseHover event of the
        ///     <see cref="_textBoxSection" />
        ///     . The tool tip information for the text
        ///     box will be displayed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance
        ///     containing the event data.</param>
        private void TextBoxSection_MouseHover(object sender, EventArgs e)
        {
            this._toolTip.SetToolTip(this._textBoxSection, this._textBoxSection.Text);
        }

        /// <summary>
        ///     Handles the MouseUp event of the
        ///     <see cref="_trackBarLambda" />. If the right mouse
        ///     button has been clicked then the track bars to set it to 0
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs" /> instance
        ///     containing the event data.</param>
        private void TrackBarLambda_MouseUp(object sender, MouseEventArgs e)
        {
            // A right-click resets the value to zero and reports it, bypassing the Scroll event.
            if (e.Button == MouseButtons.Right)
            {
                this._trackBarLambda.Value = 0;
                // The zero is sent as text in the current culture, like the slider values.
                this.OnPropertyChanged(ParametersField.LAMBDA, 0.0f.ToString(CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        ///     Handles the MouseUp event of the
        ///     <see cref="_trackBarSection" />. If the right mouse
        ///     button has been clicked then the track bars to set it to 0
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs" /> instance
        ///     containing the event data.</param>
        private void TrackBarSection_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this._trackBarSection.Value = 0;
                this.OnPropertyChanged(ParametersField.SECTION, 0.0f.ToString(CultureInfo.CurrentCulture));
            }
        }


        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        ///     true if managed resources should be disposed;
        ///     otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The error provider and tool tip belong to the container, so disposing it releases
            // both.
            if (disposing && this._components != null)
            {
                this._components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._components = new System.ComponentModel.Container();

            ComponentResourceManager resources = new ComponentResourceManager(typeof(ParametersProperty));
            this._labelLambda = new System.Windows.Forms.Label();
            this._labelSection = new System.Windows.Forms.Label();
            this._trackBarLambda = new TrackBar();
            this._trackBarSection = new TrackBar();
            this._textBoxLambda = new TextBox();
            this._textBoxSection = new TextBox();
            this._errorProvider = new ErrorProvider(this._components);
            this._toolTip = new ToolTip(this._components);
            (this._trackBarLambda).BeginInit();
            (this._trackBarSection).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this._errorProvider).BeginInit();
            this.SuspendLayout();
            // _labelLambda
            resources.ApplyResources(this._labelLambda, "_labelLambda");
            this._labelLambda.Name = "_labelLambda";
            // _labelSection
            resources.ApplyResources(this._labelSection, "_labelSection");
            this._labelSection.Name = "_labelSection";
            // _trackBarLambda
            resources.ApplyResources(this._trackBarLambda, "_trackBarLambda");
            this._trackBarLambda.Name = "_trackBarLambda";
            this._trackBarLambda.TickStyle = TickStyle.None;
            this._trackBarLambda.Scroll += new EventHandler(this.TrackBarLambda_Scroll);
            this._trackBarLambda.MouseLeave += new EventHandler(this.TrackBar_MouseLeave);
            this._trackBarLambda.MouseUp += new MouseEventHandler(this.TrackBarLambda_MouseUp);
            // _trackBarSection
            resources.ApplyResources(this._trackBarSection, "_trackBarSection");
            this._trackBarSection.Name = "_trackBarSection";
            this._trackBarSection.TickStyle = TickStyle.None;
            this._trackBarSection.Scroll += new EventHandler(this.TrackBarSection_Scroll);
            this._trackBarSection.MouseLeave += new EventHandler(this.TrackBar_MouseLeave);
            this._trackBarSection.MouseUp += new MouseEventHandler(this.TrackBarSection_MouseUp);
            // _textBoxLambda
            resources.ApplyResources(this._textBoxLambda, "_textBoxLambda");
            this._textBoxLambda.Name = "_textBoxLambda";
            this._textBoxLambda.TextChanged += new EventHandler(this.TextBox_TextChanged);
            this._textBoxLambda.KeyDown += new KeyEventHandler(this.TextBox_KeyDown);
            this._textBoxLambda.MouseLeave += new EventHandler(this.TextBox_MouseLeave);
            this._textBoxLambda.MouseHover += new EventHandler(this.TextBoxLambda_MouseHover);
            this._textBoxLambda.Validating += new CancelEventHandler(this.TextBoxLambda_Validating);
            // _textBoxSection
            resources.ApplyResources(this._textBoxSection, "_textBoxSection");
            this._textBoxSection.Name = "_textBoxSection";
            this._textBoxSection.TextChanged += new EventHandler(this.TextBox_TextChanged);
            this._textBoxSection.KeyDown += new KeyEventHandler(this.TextBox_KeyDown);
            this._textBoxSection.MouseLeave += new EventHandler(this.TextBox_MouseLeave);
            this._textBoxSection.MouseHover += new EventHandler(this.TextBoxSection_MouseHover);
            this._textBoxSection.Validating += new CancelEventHandler(this.TextBoxSection_Validating);
            // _errorProvider
            this._errorProvider.ContainerControl = this;
            // ParametersProperty
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._textBoxSection);
            this.Controls.Add(this._textBoxLambda);
            this.Controls.Add(this._trackBarSection);
            this.Controls.Add(this._trackBarLambda);
            this.Controls.Add(this._labelSection);
            this.Controls.Add(this._labelLambda);
            this.Name = "ParametersProperty";
            (this._trackBarLambda).EndInit();
            (this._trackBarSection).EndInit();
            ((System.ComponentModel.ISupportInitialize)this._errorProvider).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
