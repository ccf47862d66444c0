using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.GraphControl.Implementation;

namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    /// <summary>
    /// Coordinates property user control
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "These goes against the design of this class.")]
    public class CoordinatesProperty : UserControl, IPropertyControl
    {
        #region Property control common functionality

        /// <summary>
        /// Gets or sets a value indicating whether this instance has error.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has error; otherwise, <c>false</c>.
        /// </value>
        public bool HasError { get; set; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets the name of the property control.
        /// </summary>
        /// <value>
        /// The name of the property control.
        /// </value>
        public string PropertyControlName { get; set; }

        /// <summary>
        /// Set a unit for the X property.
        /// </summary>
        /// <param name="value">Unit value</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:ReviewSqlQueriesForSecurityVulnerabilities", Justification = "We format a message, we don't do anything bad here.")]
        public void SetXUnit(string value)
        {
            // Both X boxes, start and end, show the same unit. The end X unit goes into the label
            // named OtherUnitOfMeasurementYLabel.
            ThisUnitOfMeasurementXLabel.Text = string.Format(CultureInfo.CurrentCulture, " ({0})", value);
            OtherUnitOfMeasurementYLabel.Text = string.Format(CultureInfo.CurrentCulture, " ({0})", value);
        }

        /// <summary>
        /// Set a unit for the Y property.
        /// </summary>
        /// <param name="value">Unit value</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:ReviewSqlQueriesForSecurityVulnerabilities", Justification = "We format a message, we don't do anything bad here.")]
        public void SetYUnit(string value)
        {
            // The end Y unit goes into the label named OtherUnitOfMeasurementXLabel.
            OtherUnitOfMeasurementXLabel.Text = string.Format(CultureInfo.CurrentCulture, " ({0})", value);
            ThisUnitOfMeasurementYLabel.Text = string.Format(CultureInfo.CurrentCulture, " ({0})", value);
        }

        #endregion

        #region Public Variables

        /// <summary>
        /// True only while a StartX, StartY, EndX or EndY setter runs. It keeps those assignments
        /// from raising PropertyChanged.
        /// </summary>
        private bool isTextBoxChange = false;

        /// <summary>
        /// Control lifetime holder.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The error provider for input validation.
        /// </summary>
        private System.Windows.Forms.ErrorProvider inputValidation;

        /// <summary>
        /// Tooltip for single control.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTip;

        /// <summary>
        /// Label for unit of measurement of "this" on Y axis, i.e. the start point
        /// </summary>
        private System.Windows.Forms.Label ThisUnitOfMeasurementYLabel;

        /// <summary>
        /// Label for the unit of measurement of the end X value.
        /// </summary>
        private System.Windows.Forms.Label OtherUnitOfMeasurementYLabel;

        // TextBoxes to accept input into the property
        private TextBox StartXTextBox;
        private TextBox StartYTextBox;
        private TextBox EndXTextBox;
        private TextBox EndYTextBox;

        // Labels to show unit of measurement
        private System.Windows.Forms.Label ThisUnitOfMeasurementXLabel;
        private System.Windows.Forms.Label OtherUnitOfMeasurementXLabel;

        // Caption labels
        private System.Windows.Forms.Label StartXLabel;
        private System.Windows.Forms.Label InfoLabel;
        private System.Windows.Forms.Label CoordinatesLabel;
        private System.Windows.Forms.Label StartYLabel;
        private System.Windows.Forms.Label EndXLabel;
        private System.Windows.Forms.Label EndYLabel;

        /// <summary>
        /// Property changed event.
        /// </summary>
        private EventHandler<CustomPropertyChangedEventArgs> propertyChanged;

        /// <summary>
        /// Start X value.
        /// </summary>
        private string startX;

        /// <summary>
        /// Start Y value.
        /// </summary>
        private string startY;

        /// <summary>
        /// End X value.
        /// </summary>
        private string endX;

        /// <summary>
        /// End Y value.
        /// </summary>
        private string endY;

        /// <summary>
        /// Escape key entered.
        /// </summary>
        private bool escapeKeyEntered;

        /// <summary>
        /// Whether an invalid entry is reverted to the last value.
        /// </summary>
        private bool cancelByEscapeKeyEntered;

        /// <summary>
        /// XRange in minimum.
        /// </summary>
        private string xRangeMin;

        /// <summary>
        /// XRange in maximum.
        /// </summary>
        private string xRangeMax;

        /// <summary>
        /// YRange in minimum.
        /// </summary>
        private string yRangeMin;

        /// <summary>
        /// YRange in maximum.
        /// </summary>
        private string yRangeMax;

        /// <summary>
        /// Gets or sets A text box that holds StartX value.
        /// </summary>
        public string StartX
        {
            get
            {
                return this.startX;
            }

            set
            {
                // The event is held back here because this setter also runs after the host has
                // accepted or rejected a value. Reporting that write would send the value to the
                // host a second time.
                isTextBoxChange = true;
                this.startX = value;
                StartXTextBox.Text = this.startX;
                // Tag holds the last accepted value. The Validating handler compares against it to
                // detect a user edit and copies it back to revert one. Values should not be null,
                // since those handlers call Tag.ToString().
                StartXTextBox.Tag = this.startX;
                // Repaints the box at once so the new value is visible before the error marker is
                // cleared.
                StartXTextBox.Update();
                // Setting a value always clears the error shown for this field, because the
                // message passed is empty.
                this.InputValidation(this.StartXTextBox, string.Empty, this.ThisUnitOfMeasurementXLabel);
                isTextBoxChange = false;
            }
        }

        /// <summary>
        /// Gets or sets A text box that holds StartY value.
        /// </summary>
        public string StartY
        {
            get
            {
                return this.startY;
            }

            set
            {
                isTextBoxChange = true;
                this.startY = value;
                this.StartYTextBox.Text = this.startY;
                this.StartYTextBox.Tag = this.startY;
                this.StartYTextBox.Update();
                this.InputValidation(this.StartYTextBox, string.Empty, this.ThisUnitOfMeasurementYLabel);
                isTextBoxChange = false;
            }
        }

        /// <summary>
        /// Gets or sets A text box that holds EndX value.
        /// </summary>
        public string EndX
        {
            get
            {
                return this.endX;
            }

            set
            {
                isTextBoxChange = true;
                this.endX = value;
                this.EndXTextBox.Text = this.endX;
                this.EndXTextBox.Tag = this.endX;
                this.EndXTextBox.Update();
                // The EndX error marker sits on OtherUnitOfMeasurementYLabel. SetXUnit writes the
                // X unit into that label, so it is the one beside the end X box.
                this.InputValidation(this.EndXTextBox, string.Empty, this.OtherUnitOfMeasurementYLabel);
                isTextBoxChange = false;
            }
        }

        /// <summary>
        /// Gets or sets A text box that holds EndY value.
        /// </summary>
        public string EndY
        {
            get
            {
                return this.endY;
            }

            set
            {
                isTextBoxChange = true;
                this.endY = value;
                this.EndYTextBox.Text = this.endY;
                this.EndYTextBox.Tag = this.endY;
                this.EndYTextBox.Update();
                // The EndY error marker sits on OtherUnitOfMeasurementXLabel, the label SetYUnit
                // fills with the Y unit.
                this.InputValidation(this.EndYTextBox, string.Empty, this.OtherUnitOfMeasurementXLabel);
                isTextBoxChange = false;
            }
        }

        /// <summary>
        /// Gets or sets valur of XRange min limit.
        /// </summary>
        public string XRangeMin
        {
            get
            {
                return this.xRangeMin;
            }

            set
            {
                this.xRangeMin = value;
            }
        }

        /// <summary>
        /// Gets or sets valur of XRange max limit.
        /// </summary>
        public string XRangeMax
        {
            get
            {
                return this.xRangeMax;
            }

            set
            {
                this.xRangeMax = value;
            }
        }

        /// <summary>
        /// Gets or sets value of YRange min limit.
        /// </summary>
        public string YRangeMin
        {
            get
            {
                return this.yRangeMin;
            }

            set
            {
                this.yRangeMin = value;
            }
        }

        /// <summary>
        /// Gets or sets value of YRange max limit.
        /// </summary>
        public string YRangeMax
        {
            get
            {
                return this.yRangeMax;
            }

            set
            {
                this.yRangeMax = value;
            }
        }

        /// <summary>
        /// Event is fired when the value of property changed.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> PropertyChanged
        {
            add { this.propertyChanged += value; }
            remove { this.propertyChanged -= value; }
        }

        /// <summary>
        /// Reports one edited coordinate to the host, tagged with PropertyControlName and the
        /// parameter it belongs to.
        /// </summary>
        private void OraginalvaluesinCoordinates(PositionParameter parameter, string value)
        {
            // The property setters set isTextBoxChange, so writing a value from code never reports
            // it back to the host. Only edits made by the user do.
            if (this.propertyChanged != null && !this.isTextBoxChange)
            {
                // The Validating handlers read HasError and ErrorMessage right after this call
                // returns. A host handler must therefore set them on this control before
                // returning, or the value counts as accepted.
                this.propertyChanged(
                    this,
                    new CustomPropertyChangedEventArgs(
                    this.PropertyControlName,
                    new CoordinatesPropertyEventArgs
                    {
                        Parameter = parameter,
                        Value = value
                    }));
            }
        }

        /// <summary>
        /// Shows the error message next to the unit label and focuses the text box on error.
        /// </summary>
        /// <param name="textBox">Validated text box.</param>
        /// <param name="message">Error message, empty if none.</param>
        /// <param name="unitLabel">Label the error is shown at.</param>
        private void InputValidation(TextBox textBox, string message, System.Windows.Forms.Label unitLabel)
        {
            // An empty message removes the error icon from the label.
            this.inputValidation.SetError(unitLabel, message);
            // Only a real error takes the focus back to the box and selects its text, so the user
            // can retype the value straight away.
            if (!string.IsNullOrEmpty(message))
            {
                textBox.Focus();
                textBox.SelectAll();
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="CoordinatesProperty"/> class.
        /// </summary>
        public CoordinatesProperty()
        {
            // Set before the controls exist so the first validation reverts a rejected value by
            // default.
            this.cancelByEscapeKeyEntered = true;
            // The controls must be created first, because InitializeToDefault goes through setters
            // that write to the text boxes.
            this.InitializeComponent();

            // The setters run while isTextBoxChange is true, so the defaults are not reported to
            // the host.
            this.InitializeToDefault();
        }
        #endregion

        #region UI - TextBox events

        /// <summary>
        /// Set alignment for the textboxes.
        /// </summary>
        /// <param name="numberAlignment">Alignment value to set to timing textboxes.</param>
        /// <param name="textAlignment">Alignment value to set to text textboxes.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
        public void Initialize(HorizontalAlignment numberAlignment, HorizontalAlignment textAlignment)
        {
            this.StartXTextBox.MaxLength = PropertySettings.TextBoxMaxLength;
            this.StartYTextBox.MaxLength = PropertySettings.TextBoxMaxLength;
            this.EndXTextBox.MaxLength = PropertySettings.TextBoxMaxLength;
            this.EndYTextBox.MaxLength = PropertySettings.TextBoxMaxLength;

            this.StartXTextBox.TextAlign = numberAlignment;
            this.StartYTextBox.TextAlign = numberAlignment;
            this.EndXTextBox.TextAlign = numberAlignment;
            this.EndYTextBox.TextAlign = numberAlignment;
        }

        /// <summary>
        /// Initialize a control by default value.
        /// </summary>
        private void InitializeToDefault()
        {
            this.StartX = CoordinatesPropertyGlobals.DefaultValue;
            this.StartXTextBox.Tag = CoordinatesPropertyGlobals.DefaultValue;

            this.StartY = CoordinatesPropertyGlobals.DefaultValue;
            this.StartYTextBox.Tag = CoordinatesPropertyGlobals.DefaultValue;

            this.EndX = CoordinatesPropertyGlobals.DefaultValue;
            this.EndXTextBox.Tag = CoordinatesPropertyGlobals.DefaultValue;

            this.EndY = CoordinatesPropertyGlobals.DefaultValue;
            this.EndYTextBox.Tag = CoordinatesPropertyGlobals.DefaultValue;

            // The range values are only stored here and are not used to check input in this class.
            this.XRangeMin = CoordinatesPropertyGlobals.DefaultValue;
            this.XRangeMax = CoordinatesPropertyGlobals.DefaultValue;
            this.YRangeMin = CoordinatesPropertyGlobals.DefaultValue;
            this.YRangeMax = CoordinatesPropertyGlobals.DefaultValue;
        }

        /// <summary>
        /// Called when [validating] is 
        /// called.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnValidatingStartXTimingTextBox(object sender, CancelEventArgs e)
        {
            // These are cleared before the host is asked, so an error from an earlier field cannot
            // carry over to this one.
            this.HasError = false;
            this.ErrorMessage = string.Empty;

            // check if user has changed StartX time value.
            if (!this.StartXTextBox.Text.Equals(this.StartXTextBox.Tag.ToString()))
            {
                if (this.escapeKeyEntered)
                {
                    // On Escape the edit is dropped without telling the host.
                    this.StartXTextBox.Text = this.StartXTextBox.Tag.ToString();
                    this.escapeKeyEntered = false;
                    this.InputValidation(this.StartXTextBox, this.ErrorMessage, this.ThisUnitOfMeasurementXLabel);
                    return;
                }

                this.OraginalvaluesinCoordinates(PositionParameter.StartX, this.StartXTextBox.Text);
                if (!this.HasError)
                {
                    // Once the value is accepted, the setter stores it, updates Tag and clears the
                    // marker, all without raising the event again.
                    this.StartX = this.StartXTextBox.Text;
                }
                else
                {
                    // After Escape or a focus change, a rejected value is reverted. After Tab it
                    // is kept, and the error below moves the focus back to the box.
                    if (this.cancelByEscapeKeyEntered)
                    {
                        this.StartX = this.StartXTextBox.Tag.ToString();
                    }
                }
            }

            // Reset after every validation, so keeping rejected text applies to a single Tab only.
            this.cancelByEscapeKeyEntered = true;
            this.escapeKeyEntered = false;

            // set error
            this.InputValidation(this.StartXTextBox, this.ErrorMessage, this.ThisUnitOfMeasurementXLabel);
        }

        /// <summary>
        /// Called when [validating] is 
        /// called.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnValidatingStartYTextBox(object sender, CancelEventArgs e)
        {
            this.HasError = false;
            this.ErrorMessage = string.Empty;

            // check if user has changed StartY time value.
            if (!this.StartYTextBox.Text.Equals(this.StartYTextBox.Tag.ToString()))
            {
                if (this.escapeKeyEntered)
                {
                    this.StartYTextBox.Text = this.StartYTextBox.Tag.ToString();
                    this.escapeKeyEntered = false;
                    this.InputValidation(this.StartYTextBox, this.ErrorMessage, this.ThisUnitOfMeasurementYLabel);
                    return;
                }

                this.OraginalvaluesinCoordinates(PositionParameter.StartY, this.StartYTextBox.Text);
                if (!this.HasError)
                {
                    this.StartY = this.StartYTextBox.Text;
                }
                else
                {
                    if (this.cancelByEscapeKeyEntered)
                    {
                        this.StartY = this.StartYTextBox.Tag.ToString();
                    }
                }
            }

            this.cancelByEscapeKeyEntered = true;
            this.escapeKeyEntered = false;

            // set error
            this.InputValidation(this.StartYTextBox, this.ErrorMessage, this.ThisUnitOfMeasurementYLabel);
        }

        /// <summary>
        /// Called when [validating] is 
        /// called.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnValidatingEndXTimingTextBox(object sender, CancelEventArgs e)
        {
            this.HasError = false;
            this.ErrorMessage = string.Empty;

            // check if user has changed EndX time value.
            if (!this.EndXTextBox.Text.Equals(this.EndXTextBox.Tag.ToString()))
            {
                if (this.escapeKeyEntered)
                {
                    this.EndXTextBox.Text = this.EndXTextBox.Tag.ToString();
                    this.escapeKeyEntered = false;
                    this.InputValidation(this.EndXTextBox, this.ErrorMessage, this.OtherUnitOfMeasurementYLabel);
                    return;
                }

                this.OraginalvaluesinCoordinates(PositionParameter.EndX, this.EndXTextBox.Text);
                if (!this.HasError)
                {
                    this.EndX = this.EndXTextBox.Text;
                }
                else
                {
                    if (this.cancelByEscapeKeyEntered)
                    {
                        this.EndX = this.EndXTextBox.Tag.ToString();
                    }
                }
            }

            this.cancelByEscapeKeyEntered = true;
            this.escapeKeyEntered = false;

            // set error
            this.InputValidation(this.EndXTextBox, this.ErrorMessage, this.OtherUnitOfMeasurementYLabel);
        }

        /// <summary>
        /// Called when [validating] is 
        /// called.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnValidatingEndYTextBox(object sender, CancelEventArgs e)
        {
            this.HasError = false;
            this.ErrorMessage = string.Empty;

            // check if user has changed EndY time value.
            if (!this.EndYTextBox.Text.Equals(this.EndYTextBox.Tag.ToString()))
            {
                if (this.escapeKeyEntered)
                {
                    this.EndYTextBox.Text = this.EndYTextBox.Tag.ToString();
                    this.escapeKeyEntered = false;
                    this.InputValidation(this.EndYTextBox, this.ErrorMessage, this.OtherUnitOfMeasurementXLabel);
                    return;
                }

                this.OraginalvaluesinCoordinates(PositionParameter.EndY, this.EndYTextBox.Text);
                if (!this.HasError)
                {
                    this.EndY = this.EndYTextBox.Text;
                }
                else
                {
                    if (this.cancelByEscapeKeyEntered)
                    {
                        this.EndY = this.EndYTextBox.Tag.ToString();
                    }
                }
            }

            this.cancelByEscapeKeyEntered = true;
            this.escapeKeyEntered = false;

            // set error
            this.InputValidation(this.EndYTextBox, this.ErrorMessage, this.OtherUnitOfMeasurementXLabel);
        }
        /// <summary>
        /// Called when [escape key down] is 
        /// called.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnKeyDownEndXTimingTextBox(object sender, KeyEventArgs e)
        {
            // One handler serves all four text boxes, so these flags are shared and apply to
            // whichever box is validated next.
            if (e.KeyCode == Keys.Tab)
            {
                // Tab clears the revert flag, so if the host rejects the value, the entered text
                // stays in the box for correction instead of being replaced by the last accepted
                // value.
                this.cancelByEscapeKeyEntered = false;
                this.escapeKeyEntered = false;
                this.CoordinatesLabel.Focus();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Moving focus to the caption label makes the text box raise Validating. The
                // Validating handler then sees this flag and restores the text from Tag. The flag
                // is cleared once that validation has run.
                this.escapeKeyEntered = true;
                this.CoordinatesLabel.Focus();
            }

        }

        /// <summary>
        /// Sets the read-only state of the text boxes.
        /// </summary>
        /// <param name="readOnly">Sets ReadOnly property.</param>
        /// <param name="isStartXReadOnly">Indicates X is readonly.</param>
        /// <param name="isEndXReadOnly">Indicates X is readonly.</param>
        public void ReadOnlyCoordinatesProperty(bool readOnly, bool isStartXReadOnly, bool isEndXReadOnly)
        {
            // The readOnly argument applies to all four boxes. The per-axis flags are used only
            // when readOnly is false. Example: readOnly false with isStartXReadOnly true locks
            // only start X.
            this.StartXTextBox.ReadOnly = readOnly;
            this.StartYTextBox.ReadOnly = readOnly;
            this.EndXTextBox.ReadOnly = readOnly;
            this.EndYTextBox.ReadOnly = readOnly;

            if (!readOnly)
            {
                this.StartXTextBox.ReadOnly = isStartXReadOnly;
                this.EndXTextBox.ReadOnly = isEndXReadOnly;
            }

            // A read-only box is taken out of the tab order, so Tab moves through editable fields
            // only.
            this.StartXTextBox.TabStop = !this.StartXTextBox.ReadOnly;
            this.StartYTextBox.TabStop = !this.StartYTextBox.ReadOnly;
            this.EndXTextBox.TabStop = !this.EndXTextBox.ReadOnly;
            this.EndYTextBox.TabStop = !this.EndYTextBox.ReadOnly;
        }
        /// <summary>
        /// Method that is called when [mouse hover startx text box].
        /// </summary>
        /// <param name="sender">Object instance.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMouseHoverStartXTextBox(object sender, EventArgs e)
        {
            // The tooltip shows the full current text, which helps when it is wider than the box.
            this.toolTip.SetToolTip(this.StartXTextBox, this.StartXTextBox.Text);
        }

        /// <summary>
        /// Method that is called when [mouse leave startx text box].
        /// </summary>
        /// <param name="sender">Object instance.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMouseLeaveStartXTextBox(object sender, EventArgs e)
        {
            this.toolTip.RemoveAll();
        }

        /// <summary>
        /// Method that is called when [mouse hover startY text box].
        /// </summary>
        /// <param name="sender">Object instance.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMouseHoverStartYTextBox(object sender, EventArgs e)
        {
            this.toolTip.SetToolTip(this.StartYTextBox, this.StartYTextBox.Text);
        }

        /// <summary>
        /// Method that is called when [mouse leave startY text box].
        /// </summary>
        /// <param name="sender">Object instance.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMouseLeaveStartYTextBox(object sender, EventArgs e)
        {
            this.toolTip.RemoveAll();
        }

        /// <summary>
        /// Method that is called when [mouse hover endX text box].
        /// </summary>
        /// <param name="sender">Object instance.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMouseHoverEndXTextBox(object sender, EventArgs e)
        {
            this.toolTip.SetToolTip(this.EndXTextBox, this.EndXTextBox.Text);
        }

        /// <summary>
        /// Method that is called when [mouse leave endX text box].
        /// </summary>
        /// <param name="sender">Object instance.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMouseLeaveEndXTextBox(object sender, EventArgs e)
        {
            this.toolTip.RemoveAll();
        }

        /// <summary>
        /// Method that is called when [mouse hover endY text box].
        /// </summary>
        /// <param name="sender">Object instance.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMouseHoverEndYTextBox(object sender, EventArgs e)
        {
            this.toolTip.SetToolTip(this.EndYTextBox, this.EndYTextBox.Text);
        }

        /// <summary>
        /// Method that is called when [mouse leave endY text box].
        /// </summary>
        /// <param name="sender">Object instance.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMouseLeaveEndYTextBox(object sender, EventArgs e)
        {
            this.toolTip.RemoveAll();
        }
        private void OnTextChangedStartXTextBox(object sender, EventArgs e)
        {
            // Any edit removes the tooltip so it never shows text that has since changed. The next
            // hover sets it again.
            this.toolTip.RemoveAll();
        }


        private void OnTextChangedStartYTextBox(object sender, EventArgs e)
        {
            this.toolTip.RemoveAll();
        }

        private void OnTextChangedEndXTextBox(object sender, EventArgs e)
        {
            this.toolTip.RemoveAll();
        }

        private void OnTextChangedEndYTextBox(object sender, EventArgs e)
        {
            this.toolTip.RemoveAll();
        }
        #endregion

        /// <summary>
        /// Clean up the resources.
        /// </summary>
        /// <param name="disposing">True if this needs to be called.</param>
        protected override void Dispose(bool disposing)
        {
            // The ErrorProvider and ToolTip were created with the components container, so
            // disposing the container disposes them too.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Method that initializes all of the components.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CoordinatesProperty));
            this.StartXTextBox = new System.Windows.Forms.TextBox();
            this.StartYTextBox = new System.Windows.Forms.TextBox();
            this.EndXTextBox = new System.Windows.Forms.TextBox();
            this.EndYTextBox = new System.Windows.Forms.TextBox();
            this.inputValidation = new System.Windows.Forms.ErrorProvider(this.components);
            this.ThisUnitOfMeasurementXLabel = new System.Windows.Forms.Label();
            this.ThisUnitOfMeasurementYLabel = new System.Windows.Forms.Label();
            this.OtherUnitOfMeasurementYLabel = new System.Windows.Forms.Label();
            this.OtherUnitOfMeasurementXLabel = new System.Windows.Forms.Label();
            this.StartXLabel = new System.Windows.Forms.Label();
            this.InfoLabel = new System.Windows.Forms.Label();
            this.CoordinatesLabel = new System.Windows.Forms.Label();
            this.StartYLabel = new System.Windows.Forms.Label();
            this.EndXLabel = new System.Windows.Forms.Label();
            this.EndYLabel = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.inputValidation)).BeginInit();
            this.SuspendLayout();
            // 
            // StartXTextBox
            // 
            resources.ApplyResources(this.StartXTextBox, "StartXTextBox");
            this.StartXTextBox.Name = "StartXTextBox";
            this.StartXTextBox.TextChanged += new System.EventHandler(this.OnTextChangedStartXTextBox);
            this.StartXTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDownEndXTimingTextBox);
            this.StartXTextBox.MouseLeave += new System.EventHandler(this.OnMouseLeaveStartXTextBox);
            this.StartXTextBox.MouseHover += new System.EventHandler(this.OnMouseHoverStartXTextBox);
            this.StartXTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidatingStartXTimingTextBox);
            // 
            // StartYTextBox
            // 
            resources.ApplyResources(this.StartYTextBox, "StartYTextBox");
            this.StartYTextBox.Name = "StartYTextBox";
            this.StartYTextBox.TextChanged += new System.EventHandler(this.OnTextChangedStartYTextBox);
            this.StartYTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDownEndXTimingTextBox);
            this.StartYTextBox.MouseLeave += new System.EventHandler(this.OnMouseLeaveStartYTextBox);
            this.StartYTextBox.MouseHover += new System.EventHandler(this.OnMouseHoverStartYTextBox);
            this.StartYTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidatingStartYTextBox);
            // 
            // EndXTextBox
            // 
            resources.ApplyResources(this.EndXTextBox, "EndXTextBox");
            this.EndXTextBox.Name = "EndXTextBox";
            this.EndXTextBox.TextChanged += new System.EventHandler(this.OnTextChangedEndXTextBox);
            this.EndXTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDownEndXTimingTextBox);
            this.EndXTextBox.MouseLeave += new System.EventHandler(this.OnMouseLeaveEndXTextBox);
            this.EndXTextBox.MouseHover += new System.EventHandler(this.OnMouseHoverEndXTextBox);
            this.EndXTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidatingEndXTimingTextBox);
            // 
            // EndYTextBox
            // 
            resources.ApplyResources(this.EndYTextBox, "EndYTextBox");
            this.EndYTextBox.Name = "EndYTextBox";
            this.EndYTextBox.TextChanged += new System.EventHandler(this.OnTextChangedEndYTextBox);
            this.EndYTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDownEndXTimingTextBox);
            this.EndYTextBox.MouseLeave += new System.EventHandler(this.OnMouseLeaveEndYTextBox);
            this.EndYTextBox.MouseHover += new System.EventHandler(this.OnMouseHoverEndYTextBox);
            this.EndYTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidatingEndYTextBox);
            // 
            // inputValidation
            // 
            this.inputValidation.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.inputValidation.ContainerControl = this;
            // 
            // ThisUnitOfMeasurementXLabel
            // 
            resources.ApplyResources(this.ThisUnitOfMeasurementXLabel, "ThisUnitOfMeasurementXLabel");
            this.ThisUnitOfMeasurementXLabel.Name = "ThisUnitOfMeasurementXLabel";
            // 
            // ThisUnitOfMeasurementYLabel
            // 
            resources.ApplyResources(this.ThisUnitOfMeasurementYLabel, "ThisUnitOfMeasurementYLabel");
            this.ThisUnitOfMeasurementYLabel.Name = "ThisUnitOfMeasurementYLabel";
            // 
            // OtherUnitOfMeasurementYLabel
            // 
            resources.ApplyResources(this.OtherUnitOfMeasurementYLabel, "OtherUnitOfMeasurementYLabel");
            this.OtherUnitOfMeasurementYLabel.Name = "OtherUnitOfMeasurementYLabel";
            // 
            // OtherUnitOfMeasurementXLabel
            // 
            resources.ApplyResources(this.OtherUnitOfMeasurementXLabel, "OtherUnitOfMeasurementXLabel");
            this.OtherUnitOfMeasurementXLabel.Name = "OtherUnitOfMeasurementXLabel";
            // 
            // StartXLabel
            // 
            resources.ApplyResources(this.StartXLabel, "StartXLabel");
            this.StartXLabel.Name = "StartXLabel";
            // 
            // InfoLabel
            // 
            resources.ApplyResources(this.InfoLabel, "InfoLabel");
            this.InfoLabel.Name = "InfoLabel";
            // 
            // CoordinatesLabel
            // 
            resources.ApplyResources(this.CoordinatesLabel, "CoordinatesLabel");
            this.CoordinatesLabel.Name = "CoordinatesLabel";
            // 
            // StartYLabel
            // 
            resources.ApplyResources(this.StartYLabel, "StartYLabel");
            this.StartYLabel.Name = "StartYLabel";
            // 
            // EndXLabel
            // 
            resources.ApplyResources(this.EndXLabel, "EndXLabel");
            this.EndXLabel.Name = "EndXLabel";
            // 
            // EndYLabel
            // 
            resources.ApplyResources(this.EndYLabel, "EndYLabel");
            this.EndYLabel.Name = "EndYLabel";
            // 
            // CoordinatesProperty
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.EndYLabel);
            this.Controls.Add(this.EndXLabel);
            this.Controls.Add(this.StartYLabel);
            this.Controls.Add(this.CoordinatesLabel);
            this.Controls.Add(this.StartXLabel);
            this.Controls.Add(this.InfoLabel);
            this.Controls.Add(this.OtherUnitOfMeasurementXLabel);
            this.Controls.Add(this.OtherUnitOfMeasurementYLabel);
            this.Controls.Add(this.ThisUnitOfMeasurementYLabel);
            this.Controls.Add(this.ThisUnitOfMeasurementXLabel);
            this.Controls.Add(this.EndYTextBox);
            this.Controls.Add(this.EndXTextBox);
            this.Controls.Add(this.StartYTextBox);
            this.Controls.Add(this.StartXTextBox);
            this.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.Name = "CoordinatesProperty";
            ((System.ComponentModel.ISupportInitialize)(this.inputValidation)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
