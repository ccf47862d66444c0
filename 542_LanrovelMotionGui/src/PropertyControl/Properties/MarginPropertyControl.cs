/*
 * Shows and edits a margin's start and end velocity, acceleration and jerk, its start and end X/Y
 * positions, and a lock state for each start/end derivative. The host fills the boxes through
 * SetMarginProperty and the unit setters. Each box keeps its last accepted text in Tag, and on
 * Validating a changed value is sent out through PropertyChanged, wrapped in
 * CustomPropertyChangedEventArgs. Subscribers reject a value during that call by setting HasError
 * and ErrorMessage. Flags set in the KeyDown handler for Enter, for Escape, or neither then decide
 * whether a rejected entry stays on screen with an error icon, is reverted silently, or is thrown
 * away. Lock buttons raise the toggled state but leave their own image for the host's next
 * SetMarginProperty call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.GraphControl.Implementation;
using Lanrovel.Motion.Gui.Properties;

namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    /// <summary>
    /// A WinForms user control that implements IPropertyControl. Its PropertyChanged event is the
    /// only way edits leave the control, and HasError/ErrorMessage are the only way a verdict comes
    /// back in.
    /// </summary>
    public class MarginPropertyControl : System.Windows.Forms.UserControl, IPropertyControl
    {
        /// <summary>
        /// Define whether the textbox control is in error or clear.
        /// </summary>
        private bool isError;

        /// <summary>
        /// Error Message 
        /// </summary>
        private string errorMessage;

        /// <summary>
        /// Property Control Name
        /// </summary>
        private string propertyControl_Name;

        /// <summary>
        /// Re Enter Value
        /// </summary>
        private bool isRevalidate;

        /// <summary>
        /// Validation Change
        /// </summary>
        private bool isAllowRevalidate;

        /// <summary>
        /// Backing delegate for the PropertyChanged event. It is null while nothing is subscribed,
        /// and each OnPropertyChanged overload checks for that before raising.
        /// </summary>
        private System.EventHandler<CustomPropertyChangedEventArgs> propertyChanged;

        /// <summary>
        /// Container that owns the error provider and both tooltips, because they are constructed
        /// with it. Dispose releases them through it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelEndVelocity;
        private System.Windows.Forms.TextBox textBoxEndVelocity;
        private System.Windows.Forms.Label labelEndVelocityUnit;
        private System.Windows.Forms.TextBox textBoxEndAcceleration;
        private System.Windows.Forms.Label labelEndAcceleration;
        private System.Windows.Forms.Label labelEndJerk;
        private System.Windows.Forms.TextBox textBoxEndJerk;
        private System.Windows.Forms.Label labelEndAccelerationUnit;
        private System.Windows.Forms.Label labelEndJerkUnit;
        /// <summary>
        /// Error icons are attached to the unit labels beside each box, not to the boxes
        /// themselves. ShowMarginPropertyError sets and clears them.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Button buttonEndJerk;
        private System.Windows.Forms.Button buttonEndAcceleration;
        private System.Windows.Forms.Button buttonEndVelocity;
        private System.Windows.Forms.ToolTip toolTip;
        /// <summary>
        /// Shared tooltip that every text box uses to show its full current text on hover.
        /// RemoveAll on it also drops the tooltips the designer assigned to labels and buttons.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTipStartVelocity;
        private System.Windows.Forms.Button buttonStartJerk;
        private System.Windows.Forms.Button buttonStartAcceleration;
        private System.Windows.Forms.Button buttonStartVelocity;
        private System.Windows.Forms.TextBox textBoxStartJerk;
        private System.Windows.Forms.Label labelStartJerk;
        private System.Windows.Forms.TextBox textBoxStartAcceleration;
        private System.Windows.Forms.Label labelStartAcceleration;
        private System.Windows.Forms.Label labelStartVelocity;
        private System.Windows.Forms.TextBox textBoxStartVelocity;
        private System.Windows.Forms.Label labelStartAccelerationUnit;
        private System.Windows.Forms.Label labelStartJerkUnit;
        private System.Windows.Forms.Label labelStartVelocityUnit;
        private System.Windows.Forms.Label labelStartHeader;
        private System.Windows.Forms.Label labelEndHeader;
        private System.Windows.Forms.TextBox textBoxStartX;
        private System.Windows.Forms.Label labelStartXCaption;
        private System.Windows.Forms.TextBox textBoxStartY;
        private System.Windows.Forms.Label labelStartYCaption;
        private System.Windows.Forms.TextBox textBoxEndY;
        private System.Windows.Forms.Label labelEndYCaption;
        private System.Windows.Forms.TextBox textBoxEndX;
        private System.Windows.Forms.Label labelEndXCaption;
        private System.Windows.Forms.Label labelStartY;
        private System.Windows.Forms.Label labelStartX;
        private System.Windows.Forms.Label labelEndY;
        private System.Windows.Forms.Label labelEndX;

        /// <summary>
        /// Gets or sets a value indicating whether this property control has an error.
        /// </summary>
        /// <value><c>true</c> if this instance has error; otherwise, <c>false</c>.</value>
        public bool HasError
        {
            // Read back by each Validating handler right after raising PropertyChanged. A
            // subscriber signals rejection by setting it to true during that synchronous call.
            get { return isError; }
            set { isError = value; }
        }

        /// <summary>
        /// Gets or sets gThe error message.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage
        {
            // Set by a subscriber alongside HasError. ShowMarginPropertyError only shows it when
            // it is non-empty, and it is cleared whenever a rejected value is reverted.
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        /// <summary>
        /// Gets Name of property control.
        /// </summary>
        public string PropertyControlName
        {
            // The same name is passed as the first argument of every
            // CustomPropertyChangedEventArgs this control raises.
            get { return (propertyControl_Name); }
        }

        /// <summary>
        /// Initializes a new instance of the MarginPropertyControl class.
        /// </summary>
        public MarginPropertyControl()
        {
            //Initialize property with value//
            propertyControl_Name = "MarginControl";
            // Starting true means a value rejected after a plain focus change is reverted
            // silently. Only the Enter key clears it, and that keeps the rejected text and its
            // error on screen.
            isAllowRevalidate = true;
            // Must run before Initialize or any setter, because it creates every control those
            // methods touch.
            InitializeComponent();
        }

        /// <summary>
        /// Initialize default text from configuration file.
        /// </summary>
        /// <param name="numberAlignment"></param>
        /// <param name="textAlignment"></param>
        public void Initialize(HorizontalAlignment numberAlignment, HorizontalAlignment textAlignment)
        {
            // All ten boxes share one length limit from PropertySettings, which caps what a user
            // can type, not what SetMarginProperty can assign.
            this.textBoxEndJerk.MaxLength =                           PropertySettings.TextBoxMaxLength;
            this.textBoxStartVelocity.MaxLength =                     PropertySettings.TextBoxMaxLength;
            this.textBoxStartAcceleration.MaxLength =                 PropertySettings.TextBoxMaxLength;
            this.textBoxEndAcceleration.MaxLength =                   PropertySettings.TextBoxMaxLength;
            this.textBoxStartJerk.MaxLength =                         PropertySettings.TextBoxMaxLength;
            this.textBoxEndVelocity.MaxLength =                       PropertySettings.TextBoxMaxLength;
            this.textBoxStartX.MaxLength =                            PropertySettings.TextBoxMaxLength;
            this.textBoxStartY.MaxLength =                            PropertySettings.TextBoxMaxLength;
            this.textBoxEndX.MaxLength =                              PropertySettings.TextBoxMaxLength;
            this.textBoxEndY.MaxLength =                              PropertySettings.TextBoxMaxLength;

            // Only numberAlignment is applied, and it goes to every box, margin and position
            // alike, since all of them hold numbers.
            this.textBoxStartVelocity.TextAlign =               numberAlignment;
            this.textBoxEndVelocity.TextAlign =                 numberAlignment;
            this.textBoxStartAcceleration.TextAlign =           numberAlignment;
            this.textBoxEndAcceleration.TextAlign =             numberAlignment;
            this.textBoxStartJerk.TextAlign =                   numberAlignment;
            this.textBoxEndJerk.TextAlign =                     numberAlignment;
            this.textBoxStartX.TextAlign =                      numberAlignment;
            this.textBoxStartY.TextAlign =                      numberAlignment;
            this.textBoxEndX.TextAlign =                        numberAlignment;
            this.textBoxEndY.TextAlign =                        numberAlignment;
        }

       /// <summary>
        /// Set X Unit of position panel
        /// </summary>
        /// <param name="value"></param>
        public void SetXUnit(String value)
        {
            // The X unit labels also serve as the error anchors for the StartX and EndX boxes, so
            // an error icon appears next to the unit text.
            this.labelEndX.Text = value;
            this.labelStartX.Text = value;
        }

        /// <summary>
        /// Set Y Unit of position panel
        /// </summary>
        /// <param name="value"></param>
        public void SetYUnit(String value)
        {
            // The Y unit labels are likewise where errors for the StartY and EndY boxes are shown.
            this.labelEndY.Text = value;
            this.labelStartY.Text = value;
        }

        /// <summary>
        /// Sets the velocity unit.
        /// </summary>
        /// <param name="value">The unit</param>
        public void SetVelocityUnit(String value)
        {
            // Both the start and end unit labels receive the same text. The start and end values
            // of one derivative therefore always share a unit.
            this.labelStartVelocityUnit.Text = value;
            this.labelEndVelocityUnit.Text = value;
        }
        /// <summary>
        /// Sets the acceleration unit.
        /// </summary>
        /// <param name="value">The unit</param>
        public void SetAccelerationUnit(String value)
        {
            // Both acceleration unit labels are updated together, and they also anchor the
            // acceleration error icons.
            this.labelStartAccelerationUnit.Text = value;
            this.labelEndAccelerationUnit.Text = value;
        }
        /// <summary>
        /// Sets the jerk unit.
        /// </summary>
        /// <param name="value">The unit</param>
        public void SetJerkUnit(String value)
        {
            // Both jerk unit labels are updated together, and they also anchor the jerk error
            // icons.
            this.labelStartJerkUnit.Text = value;
            this.labelEndJerkUnit.Text = value;
        }

        /// <summary>
        /// Marigin value change
        /// </summary>
        private void OnPropertyChanged(MarginProperty margin_Parameter, String value)
        {
            // Raising is skipped when there are no subscribers. HasError then keeps the false
            // value the caller set, so the edit counts as accepted.
            if (this.propertyChanged != null)
            {
                // The specific argument names which margin value changed and its raw text. Parsing
                // and range checks are left to the subscriber.
                MarginPropertyEventArgs MarginPropertyEventArgs = new MarginPropertyEventArgs();
                MarginPropertyEventArgs.Parameter = margin_Parameter;
                MarginPropertyEventArgs.Value = value;

                CustomPropertyChangedEventArgs newargs = new CustomPropertyChangedEventArgs(this.propertyControl_Name, MarginPropertyEventArgs);
                // Raised synchronously on the UI thread. The calling Validating handler relies on
                // this, because it reads HasError immediately afterwards.
                this.propertyChanged(this, newargs);
            }
        }

        /// <summary>
        /// Position value change
        /// </summary>
        /// <param name="position_Parameter"></param>
        /// <param name="value"></param>
        private void OnPropertyChanged(PositionParameter position_Parameter, String value)
        {
            if (this.propertyChanged != null)
            {
                // Position edits use their own argument type, so subscribers can tell a position
                // change from a margin value change by the payload inside
                // CustomPropertyChangedEventArgs.
                MarginPositionPropertyEventArgs PositionPropertyEventArgs = new MarginPositionPropertyEventArgs();
                PositionPropertyEventArgs.Parameter = position_Parameter;
                PositionPropertyEventArgs.Value = value;

                CustomPropertyChangedEventArgs newargs = new CustomPropertyChangedEventArgs(this.propertyControl_Name, PositionPropertyEventArgs);
                this.propertyChanged(this, newargs);
            }
        }

        /// <summary>
        /// Margin change
        /// </summary>
        /// <param name="degreeOfDerivation"></param>
        /// <param name="value"></param>
        private void OnPropertyChanged(MarginType type, Byte degreeOfDerivation, Boolean value)
        {
            // Used only by the lock buttons. The result of this event is not checked, and the
            // button image changes only when the host calls SetMarginProperty again.
            if (this.propertyChanged != null)
            {
                // DegreeOfDerivation is 1, 2 or 3 for the velocity, acceleration and jerk buttons
                // respectively. Margin tells start from end.
                MarginPropertyLockedEventArgs MarginLockedEventArgs = new MarginPropertyLockedEventArgs();
                MarginLockedEventArgs.Margin = type;
                MarginLockedEventArgs.DegreeOfDerivation = degreeOfDerivation;
                MarginLockedEventArgs.Value = value;

                CustomPropertyChangedEventArgs newargs = new CustomPropertyChangedEventArgs(this.propertyControl_Name, MarginLockedEventArgs);
                this.propertyChanged(this, newargs);
            }
        }
        private void OnPropertyChanged(object sender, EventArgs e) { }

        /// <summary>
        /// Sets the property value for given Margin parameter.
        /// </summary>
        /// <param name="property">The property</param>
        /// <param name="isReadOnly">The read only</param>
        /// <param name="value">The value</param>
        public void SetMarginProperty(MarginProperty property, Boolean visible, Boolean isReadOnly, String value, Boolean isLocked, Boolean isLockEnable)
        {
            // Each case updates one text box, its caption, its unit label and its lock button
            // together. A value outside the six listed cases changes nothing.
            switch (property)
            {
                case MarginProperty.VelocityStart:
                    // ShowMarginControl also stamps Tag with the new text, so setting a value from
                    // code never looks like a user edit when the box next validates.
                    ShowMarginControl(this.textBoxStartVelocity, visible, isReadOnly, value, this.buttonStartVelocity, isLocked);
                    // The caption, unit label and lock button follow the box's visibility, so a
                    // hidden value leaves no stray labels or buttons.
                    this.labelStartVelocity.Visible = this.labelStartVelocityUnit.Visible = this.buttonStartVelocity.Visible = visible;
                    // Whether the button can be clicked is set apart from isLocked. A button can
                    // therefore show a locked image while being disabled.
                    this.buttonStartVelocity.Enabled = isLockEnable;
                    break;

                case MarginProperty.VelocityEnd:
                    ShowMarginControl(this.textBoxEndVelocity, visible, isReadOnly, value, this.buttonEndVelocity, isLocked);
                    this.labelEndVelocity.Visible = this.labelEndVelocityUnit.Visible = this.buttonEndVelocity.Visible = visible;
                    this.buttonEndVelocity.Enabled = isLockEnable;
                    break;

                case MarginProperty.AccelerationStart:
                    ShowMarginControl(this.textBoxStartAcceleration, visible, isReadOnly, value, this.buttonStartAcceleration, isLocked);
                    this.labelStartAcceleration.Visible = this.labelStartAccelerationUnit.Visible = this.buttonStartAcceleration.Visible = visible;
                    this.buttonStartAcceleration.Enabled = isLockEnable;
                    break;

                case MarginProperty.AccelerationEnd:
                    ShowMarginControl(this.textBoxEndAcceleration, visible, isReadOnly, value, this.buttonEndAcceleration, isLocked);
                    this.labelEndAcceleration.Visible = this.labelEndAccelerationUnit.Visible = this.buttonEndAcceleration.Visible = visible;
                    this.buttonEndAcceleration.Enabled = isLockEnable;
                    break;

                case MarginProperty.JerkStart:
                    ShowMarginControl(this.textBoxStartJerk, visible, isReadOnly, value, this.buttonStartJerk, isLocked);
                    this.labelStartJerk.Visible = this.labelStartJerkUnit.Visible = this.buttonStartJerk.Visible = visible;
                    this.buttonStartJerk.Enabled = isLockEnable;
                    break;

                case MarginProperty.JerkEnd:
                    ShowMarginControl(this.textBoxEndJerk, visible, isReadOnly, value, this.buttonEndJerk, isLocked);
                    this.labelEndJerk.Visible = this.labelEndJerkUnit.Visible = this.buttonEndJerk.Visible = visible;
                    this.buttonEndJerk.Enabled = isLockEnable;
                    break;
            }
        }

        /// <summary>
        /// Sets the property value for given position property.
        /// </summary>
        /// <param name="property">The property</param>
        /// <param name="isReadOnly">The read only</param>
        /// <param name="value">The value</param>
        public void SetMarginProperty(PositionParameter property, Boolean isReadOnly, String value)
        {
            // Position boxes never change visibility here, only their read-only state and text. A
            // value outside the four cases is ignored.
            switch (property)
            {
                case PositionParameter.StartX:
                    ShowPositionControl(this.textBoxStartX, isReadOnly, value);
                    break;
                case PositionParameter.StartY:
                    ShowPositionControl(this.textBoxStartY, isReadOnly, value);
                    break;
                case PositionParameter.EndX:
                    ShowPositionControl(this.textBoxEndX, isReadOnly, value);
                    break;
                case PositionParameter.EndY:
                    ShowPositionControl(this.textBoxEndY, isReadOnly, value);
                    break;
            }
        }

        /// <summary>
        /// Sets the property value for given Position  parameter.
        /// </summary>
        /// <param name="property">The property</param>
        /// <param name="isReadOnly">The read only</param>
        public void ReadOnlyPosition(PositionParameter property, Boolean isReadOnly)
        {
            // Changes only the ReadOnly state. Text and Tag are left alone, so no change is raised
            // later.
            switch (property)
            {
                case PositionParameter.StartX:
                    this.textBoxStartX.ReadOnly = isReadOnly;
                    break;
                case PositionParameter.StartY:
                    this.textBoxStartY.ReadOnly = isReadOnly;
                    break;
                case PositionParameter.EndX:
                    this.textBoxEndX.ReadOnly = isReadOnly;
                    break;
                case PositionParameter.EndY:
                    this.textBoxEndY.ReadOnly = isReadOnly;
                    break;
            }
        }

        /// <summary>
        /// Makes the Textboxes readOnly or not.
        /// </summary>
        /// <param name="isReadOnly">The is read only</param>
        public void ReadOnlyMargin(Boolean readOnlyStartVelocity, Boolean readOnlyEndVelocity, Boolean readOnlyStartAccln,
                                      Boolean readOnlyEndAccln, Boolean readOnlyStartJerk, Boolean readOnlyEndJerk)
        {
            // Each of the six margin boxes gets its own flag in one call. Visibility and lock
            // buttons are untouched.
            this.textBoxStartVelocity.ReadOnly = readOnlyStartVelocity;
            this.textBoxEndVelocity.ReadOnly = readOnlyEndVelocity;
            this.textBoxStartAcceleration.ReadOnly = readOnlyStartAccln;
            this.textBoxEndAcceleration.ReadOnly = readOnlyEndAccln;
            this.textBoxStartJerk.ReadOnly = readOnlyStartJerk;
            this.textBoxEndJerk.ReadOnly = readOnlyEndJerk;
        }

        /// <summary>
        /// Shared by the six margin cases of SetMarginProperty. The button's Tag becomes the lock
        /// state that its Click handler later reads and inverts.
        /// </summary>
        private static void ShowMarginControl(System.Windows.Forms.TextBox textBox, Boolean visible, Boolean isReadOnly, String value, System.Windows.Forms.Button button, Boolean isLocked)
        {
            textBox.Visible = visible;
            textBox.ReadOnly = isReadOnly;
            textBox.Text = value;
            // Repaints the box at once, so the new value shows even if the caller keeps the UI
            // thread busy afterwards.
            textBox.Update();
            // Tag is the "last accepted" baseline that every Validating handler compares against.
            // It must be set before the user edits the box, or Tag.ToString() has nothing to read.
            textBox.Tag = textBox.Text;

            // Stored as a boxed bool, so the Click handlers can read it back with Boolean.Parse on
            // its string form ("True" or "False").
            button.Tag = isLocked;
            // ImageResource15 is shown when locked and ImageResource27 when unlocked. The designer
            // starts every lock button on ImageResource15.
            button.Image = isLocked ? Resources.ImageResource15 : Resources.ImageResource27;
        }

        /// <summary>
        /// Same as ShowMarginControl without visibility or a lock button. Tag is again synced so
        /// the assigned text is treated as already accepted.
        /// </summary>
        private static void ShowPositionControl(System.Windows.Forms.TextBox textBox, Boolean isReadOnly, String value)
        {
            textBox.ReadOnly = isReadOnly;
            textBox.Text = value;
            textBox.Update();
            textBox.Tag = textBox.Text;
        }

        /// <summary>
        /// An empty or null message clears the icon on labelError. A non-empty one also puts focus
        /// back in the box and selects its text so the user can retype it at once.
        /// </summary>
        private void ShowMarginPropertyError(System.Windows.Forms.TextBox textBox, String errorMessage, Label labelError)
        {
            errorProvider.SetError(labelError, errorMessage);
            if(!String.IsNullOrEmpty(errorMessage))
            {
                textBox.Focus();
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// Handles the Validating event of the controls control.
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The <see cref="CancelEventArgs"/> instance containing the event data</param>
        private void textBoxStartVelocity_Validating(Object sender, CancelEventArgs e)
        {
            // Cleared first so a HasError left over from an earlier check cannot reject this edit.
            // Only a subscriber setting it during the event below counts.
            HasError = false;
            ErrorMessage = String.Empty;

            // Text equal to the Tag baseline means nothing was edited. The event is then skipped
            // and the code below only resets the flags and clears any error icon.
            if (!this.textBoxStartVelocity.Text.Equals(this.textBoxStartVelocity.Tag.ToString()))
            {
                // Set by Escape: the edit is discarded by restoring the Tag text.
                // ShowMarginPropertyError is called with the just-cleared ErrorMessage, which
                // removes any icon, and the flags go back to their defaults.
                if (isRevalidate)
                {
                    this.textBoxStartVelocity.Text = this.textBoxStartVelocity.Tag.ToString();
                    ShowMarginPropertyError(this.textBoxStartVelocity, ErrorMessage, this.labelStartVelocityUnit);
                    isRevalidate = false;
                    this.isAllowRevalidate = true;
                    return;
                }

                // Example: Tag is "10", the user types "abc" and presses Enter. A subscriber sets
                // HasError true and ErrorMessage to its text. Because Enter cleared
                // isAllowRevalidate, "abc" stays, Tag stays "10", and the message is shown with
                // focus back in the box.
                this.OnPropertyChanged(MarginProperty.VelocityStart, this.textBoxStartVelocity.Text);
                if (!HasError)
                {
                    // An accepted value becomes the new baseline, so leaving the box again without
                    // editing raises nothing.
                    this.textBoxStartVelocity.Tag = this.textBoxStartVelocity.Text;
                }
                else
                {
                    // True unless Enter was pressed. A value rejected after a plain focus change
                    // is put back to the Tag text and its message dropped, so no icon appears.
                    if (isAllowRevalidate)
                    {
                        this.textBoxStartVelocity.Text = this.textBoxStartVelocity.Tag.ToString();
                        ErrorMessage = String.Empty;
                    }
                }
            }

            // The flags are reset on every path, so each Enter or Escape affects only the one
            // validation that follows it.
            this.isAllowRevalidate = true;
            isRevalidate = false;
            // Runs last so the icon matches the final outcome: it is cleared after acceptance or
            // revert, and shown only when a rejected Enter entry is kept.
            this.ShowMarginPropertyError(this.textBoxStartVelocity, ErrorMessage, this.labelStartVelocityUnit);
        }

        /// <summary>
        /// Same flow as the start-velocity handler, raising VelocityEnd and anchoring errors on the
        /// end velocity unit label.
        /// </summary>
        private void textBoxEndVelocity_Validating(Object sender, CancelEventArgs e)
        {
            HasError = false;
            ErrorMessage = String.Empty;

            // Comparing against the Tag baseline keeps repeated focus changes from raising the
            // same value twice.
            if (!this.textBoxEndVelocity.Text.Equals(this.textBoxEndVelocity.Tag.ToString()))
            {
                if (isRevalidate)
                {
                    this.textBoxEndVelocity.Text = this.textBoxEndVelocity.Tag.ToString();
                    ShowMarginPropertyError(this.textBoxEndVelocity, ErrorMessage, this.labelEndVelocityUnit);
                    isRevalidate = false;
                    this.isAllowRevalidate = true;
                    return;
                }

                // The subscriber's verdict is read back from HasError immediately after this
                // synchronous call.
                this.OnPropertyChanged(MarginProperty.VelocityEnd, this.textBoxEndVelocity.Text);
                if (!HasError)
                {
                    this.textBoxEndVelocity.Tag = this.textBoxEndVelocity.Text;
                }
                else
                {
                    if (isAllowRevalidate)
                    {
                        // A rejected value is reverted only when Enter was not pressed. With
                        // Enter, the rejected text and its error stay visible.
                        this.textBoxEndVelocity.Text = this.textBoxEndVelocity.Tag.ToString();
                        ErrorMessage = String.Empty;
                    }
                }
            }

            this.isAllowRevalidate = true;
            isRevalidate = false;
            this.ShowMarginPropertyError(this.textBoxEndVelocity, ErrorMessage, this.labelEndVelocityUnit);
        }

        /// <summary>
        /// Same flow as the start-velocity handler, raising AccelerationStart and anchoring errors
        /// on the start acceleration unit label.
        /// </summary>
        private void textBoxStartAcceleration_Validating(Object sender, CancelEventArgs e)
        {
            HasError = false;
            ErrorMessage = String.Empty;

            if (!this.textBoxStartAcceleration.Text.Equals(this.textBoxStartAcceleration.Tag.ToString()))
            {
                if (isRevalidate)
                {
                    this.textBoxStartAcceleration.Text = this.textBoxStartAcceleration.Tag.ToString();
                    ShowMarginPropertyError(this.textBoxStartAcceleration, ErrorMessage, this.labelStartAccelerationUnit);
                    isRevalidate = false;
                    this.isAllowRevalidate = true;
                    return;
                }

                // The raw text goes out unparsed. Any number rules are applied by the subscriber,
                // which reports back through HasError.
                this.OnPropertyChanged(MarginProperty.AccelerationStart, this.textBoxStartAcceleration.Text);
                if (!HasError)
                {
                    this.textBoxStartAcceleration.Tag = this.textBoxStartAcceleration.Text;
                }
                else
                {
                    if (isAllowRevalidate)
                    {
                        this.textBoxStartAcceleration.Text = this.textBoxStartAcceleration.Tag.ToString();
                        ErrorMessage = String.Empty;
                    }
                }
            }

            this.isAllowRevalidate = true;
            isRevalidate = false;
            this.ShowMarginPropertyError(this.textBoxStartAcceleration, ErrorMessage, this.labelStartAccelerationUnit);
        }

        /// <summary>
        /// Same flow as the start-velocity handler, raising AccelerationEnd and anchoring errors on
        /// the end acceleration unit label.
        /// </summary>
        private void textBoxEndAcceleration_Validating(Object sender, CancelEventArgs e)
        {
            HasError = false;
            ErrorMessage = String.Empty;

            if (!this.textBoxEndAcceleration.Text.Equals(this.textBoxEndAcceleration.Tag.ToString()))
            {
                if (isRevalidate)
                {
                    this.textBoxEndAcceleration.Text = this.textBoxEndAcceleration.Tag.ToString();
                    ShowMarginPropertyError(this.textBoxEndAcceleration, ErrorMessage, this.labelEndAccelerationUnit);
                    isRevalidate = false;
                    this.isAllowRevalidate = true;
                    return;
                }

                // Only reached when the text differs from Tag and Escape was not pressed.
                this.OnPropertyChanged(MarginProperty.AccelerationEnd, this.textBoxEndAcceleration.Text);
                if (!HasError)
                {
                    this.textBoxEndAcceleration.Tag = this.textBoxEndAcceleration.Text;
                }
                else
                {
                    if (isAllowRevalidate)
                    {
                        this.textBoxEndAcceleration.Text = this.textBoxEndAcceleration.Tag.ToString();
                        ErrorMessage = String.Empty;
                    }
                }
            }

            this.isAllowRevalidate = true;
            isRevalidate = false;
            this.ShowMarginPropertyError(this.textBoxEndAcceleration, ErrorMessage, this.labelEndAccelerationUnit);
        }

        /// <summary>
        /// Same flow as the start-velocity handler, raising JerkStart and anchoring errors on the
        /// start jerk unit label.
        /// </summary>
        private void textBoxStartJerk_Validating(Object sender, CancelEventArgs e)
        {
            HasError = false;
            ErrorMessage = String.Empty;

            if (!this.textBoxStartJerk.Text.Equals(this.textBoxStartJerk.Tag.ToString()))
            {
                if (isRevalidate)
                {
                    this.textBoxStartJerk.Text = this.textBoxStartJerk.Tag.ToString();
                    ShowMarginPropertyError(this.textBoxStartJerk, ErrorMessage, this.labelStartJerkUnit);
                    isRevalidate = false;
                    this.isAllowRevalidate = true;
                    return;
                }

                // On acceptance the new text becomes Tag. On rejection the Enter flag decides
                // whether it is kept or reverted.
                this.OnPropertyChanged(MarginProperty.JerkStart, this.textBoxStartJerk.Text);
                if (!HasError)
                {
                    this.textBoxStartJerk.Tag = this.textBoxStartJerk.Text;
                }
                else
                {
                    if (isAllowRevalidate)
                    {
                        this.textBoxStartJerk.Text = this.textBoxStartJerk.Tag.ToString();
                        ErrorMessage = String.Empty;
                    }
                }
            }

            this.isAllowRevalidate = true;
            isRevalidate = false;
            this.ShowMarginPropertyError(this.textBoxStartJerk, ErrorMessage, this.labelStartJerkUnit);
        }

        /// <summary>
        /// Same flow as the start-velocity handler, raising JerkEnd and anchoring errors on the end
        /// jerk unit label.
        /// </summary>
        private void textBoxEndJerk_Validating(Object sender, CancelEventArgs e)
        {
            HasError = false;
            ErrorMessage = String.Empty;

            if (!this.textBoxEndJerk.Text.Equals(this.textBoxEndJerk.Tag.ToString()))
            {
                if (isRevalidate)
                {
                    this.textBoxEndJerk.Text = this.textBoxEndJerk.Tag.ToString();
                    ShowMarginPropertyError(this.textBoxEndJerk, ErrorMessage, this.labelEndJerkUnit);
                    isRevalidate = false;
                    this.isAllowRevalidate = true;
                    return;
                }

                // Raised only for a real edit that was not cancelled with Escape.
                this.OnPropertyChanged(MarginProperty.JerkEnd, this.textBoxEndJerk.Text);
                if (!HasError)
                {
                    this.textBoxEndJerk.Tag = this.textBoxEndJerk.Text;
                }
                else
                {
                    if (isAllowRevalidate)
                    {
                        this.textBoxEndJerk.Text = this.textBoxEndJerk.Tag.ToString();
                        ErrorMessage = String.Empty;
                    }
                }
            }

            this.isAllowRevalidate = true;
            isRevalidate = false;
            this.ShowMarginPropertyError(this.textBoxEndJerk, ErrorMessage, this.labelEndJerkUnit);
        }

        /// <summary>
        /// Position variant of the same flow. It calls the PositionParameter overload, so
        /// subscribers receive MarginPositionPropertyEventArgs, and errors attach to the X unit
        /// label.
        /// </summary>
        private void textBoxStartX_Validating(Object sender, CancelEventArgs e)
        {
            HasError = false;
            ErrorMessage = String.Empty;

            if (!this.textBoxStartX.Text.Equals(this.textBoxStartX.Tag.ToString()))
            {
                if (isRevalidate)
                {
                    this.textBoxStartX.Text = this.textBoxStartX.Tag.ToString();
                    ShowMarginPropertyError(this.textBoxStartX, ErrorMessage, this.labelStartX);
                    isRevalidate = false;
                    this.isAllowRevalidate = true;
                    return;
                }

                // StartX is sent with the box's raw text. The accept, revert and keep rules match
                // the margin handlers.
                this.OnPropertyChanged(PositionParameter.StartX, this.textBoxStartX.Text);
                if (!HasError)
                {
                    this.textBoxStartX.Tag = this.textBoxStartX.Text;
                }
                else
                {
                    if (isAllowRevalidate)
                    {
                        this.textBoxStartX.Text = this.textBoxStartX.Tag.ToString();
                        ErrorMessage = String.Empty;
                    }
                }
            }

            this.isAllowRevalidate = true;
            isRevalidate = false;
            this.ShowMarginPropertyError(this.textBoxStartX, ErrorMessage, this.labelStartX);
        }

        /// <summary>
        /// Same position flow for StartY, with errors shown next to the start Y unit label.
        /// </summary>
        private void textBoxStartY_Validating(Object sender, CancelEventArgs e)
        {
            HasError = false;
            ErrorMessage = String.Empty;

            if (!this.textBoxStartY.Text.Equals(this.textBoxStartY.Tag.ToString()))
            {
                if (isRevalidate)
                {
                    this.textBoxStartY.Text = this.textBoxStartY.Tag.ToString();
                    ShowMarginPropertyError(this.textBoxStartY, ErrorMessage, this.labelStartY);
                    isRevalidate = false;
                    this.isAllowRevalidate = true;
                    return;
                }

                this.OnPropertyChanged(PositionParameter.StartY, this.textBoxStartY.Text);
                if (!HasError)
                {
                    this.textBoxStartY.Tag = this.textBoxStartY.Text;
                }
                else
                {
                    if (isAllowRevalidate)
                    {
                        this.textBoxStartY.Text = this.textBoxStartY.Tag.ToString();
                        ErrorMessage = String.Empty;
                    }
                }
            }

            this.isAllowRevalidate = true;
            isRevalidate = false;
            this.ShowMarginPropertyError(this.textBoxStartY, ErrorMessage, this.labelStartY);
        }

        /// <summary>
        /// Same position flow for EndX, with errors shown next to the end X unit label.
        /// </summary>
        private void textBoxEndX_Validating(Object sender, CancelEventArgs e)
        {
            HasError = false;
            ErrorMessage = String.Empty;

            if (!this.textBoxEndX.Text.Equals(this.textBoxEndX.Tag.ToString()))
            {
                if (isRevalidate)
                {
                    this.textBoxEndX.Text = this.textBoxEndX.Tag.ToString();
                    ShowMarginPropertyError(this.textBoxEndX, ErrorMessage, this.labelEndX);
                    isRevalidate = false;
                    this.isAllowRevalidate = true;
                    return;
                }

                this.OnPropertyChanged(PositionParameter.EndX, this.textBoxEndX.Text);
                if (!HasError)
                {
                    this.textBoxEndX.Tag = this.textBoxEndX.Text;
                }
                else
                {
                    if (isAllowRevalidate)
                    {
                        this.textBoxEndX.Text = this.textBoxEndX.Tag.ToString();
                        ErrorMessage = String.Empty;
                    }
                }
            }

            this.isAllowRevalidate = true;
            isRevalidate = false;
            this.ShowMarginPropertyError(this.textBoxEndX, ErrorMessage, this.labelEndX);
        }

        /// <summary>
        /// Same position flow for EndY, with errors shown next to the end Y unit label.
        /// </summary>
        private void textBoxEndY_Validating(Object sender, CancelEventArgs e)
        {
            HasError = false;
            ErrorMessage = String.Empty;

            if (!this.textBoxEndY.Text.Equals(this.textBoxEndY.Tag.ToString()))
            {
                if (isRevalidate)
                {
                    this.textBoxEndY.Text = this.textBoxEndY.Tag.ToString();
                    ShowMarginPropertyError(this.textBoxEndY, ErrorMessage, this.labelEndY);
                    isRevalidate = false;
                    this.isAllowRevalidate = true;
                    return;
                }

                this.OnPropertyChanged(PositionParameter.EndY, this.textBoxEndY.Text);
                if (!HasError)
                {
                    this.textBoxEndY.Tag = this.textBoxEndY.Text;
                }
                else
                {
                    if (isAllowRevalidate)
                    {
                        this.textBoxEndY.Text = this.textBoxEndY.Tag.ToString();
                        ErrorMessage = String.Empty;
                    }
                }
            }

            this.isAllowRevalidate = true;
            isRevalidate = false;
            this.ShowMarginPropertyError(this.textBoxEndY, ErrorMessage, this.labelEndY);
        }

        /// <summary>
        /// Shared KeyDown handler for all ten boxes. It only sets flags and asks focus to move to
        /// labelStartAcceleration, and the box's own Validating handler does the rest.
        /// </summary>
        private void textBoxGridFormat_KeyDown(Object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                HasError = false;
                // Enter: clearing isAllowRevalidate means a value the subscriber rejects stays in
                // the box with its error shown instead of being reverted.
                this.isAllowRevalidate = false;
                isRevalidate = false;
                labelStartAcceleration.Focus();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape: setting isRevalidate makes the next Validating pass restore the Tag text
                // without raising any change.
                HasError = false;
                this.isAllowRevalidate = false;
                isRevalidate = true;
                labelStartAcceleration.Focus();
            }
        }

        /// <summary>
        /// Occurs when a margin or position value or a lock state is changed.
        /// </summary>
        public event System.EventHandler<CustomPropertyChangedEventArgs> PropertyChanged
        {
            // Adds a handler without a lock. The combined delegate is installed only if the field
            // still holds the value it was built from, and otherwise the loop rebuilds it from the
            // newer value and retries.
            add
            {
                System.EventHandler<CustomPropertyChangedEventArgs> handler = this.propertyChanged;
                System.EventHandler<CustomPropertyChangedEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    System.EventHandler<CustomPropertyChangedEventArgs> value2 = (System.EventHandler<CustomPropertyChangedEventArgs>)System.Delegate.Combine(handler2, value);
                    // CompareExchange returns what the field held. Getting back anything other
                    // than handler2 means another add or remove got in first.
                    handler = System.Threading.Interlocked.CompareExchange<System.EventHandler<CustomPropertyChangedEventArgs>>(ref this.propertyChanged, value2, handler2);
                }
                while ((System.Object)handler != (System.Object)handler2);
            }

            // Mirror of add: Delegate.Remove builds the reduced list, and the same
            // compare-and-retry loop installs it.
            remove
            {
                System.EventHandler<CustomPropertyChangedEventArgs> handler = this.propertyChanged;
                System.EventHandler<CustomPropertyChangedEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    System.EventHandler<CustomPropertyChangedEventArgs> value2 = (System.EventHandler<CustomPropertyChangedEventArgs>)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<System.EventHandler<CustomPropertyChangedEventArgs>>(ref this.propertyChanged, value2, handler2);
                }
                while ((System.Object)handler != (System.Object)handler2);
            }
        }

        /// <summary>
        /// The button's Tag, set by ShowMarginControl, holds the current lock state. The request
        /// sent is its inverse, with degree 1 for velocity. The button's own Tag and image are left
        /// unchanged here.
        /// </summary>
        private void StartVelocityLock_Click(System.Object sender, System.EventArgs e)
        {
            // This requires SetMarginProperty to have run for this button, so that Tag holds a
            // bool whose text Boolean.Parse accepts.
            bool isLocked = !Boolean.Parse((sender as System.Windows.Forms.Button).Tag.ToString());
            OnPropertyChanged(MarginType.Start, 1, isLocked);
        }

        /// <summary>
        /// Same toggle request for the start acceleration lock, degree 2.
        /// </summary>
        private void StartAccelerationLock_Click(System.Object sender, System.EventArgs e)
        {
            bool isLocked = !Boolean.Parse((sender as System.Windows.Forms.Button).Tag.ToString());
            OnPropertyChanged(MarginType.Start, 2, isLocked);
        }

        /// <summary>
        /// Same toggle request for the start jerk lock, degree 3.
        /// </summary>
        private void StartJerkLock_Click(System.Object sender, System.EventArgs e)
        {
            bool isLocked = !Boolean.Parse((sender as System.Windows.Forms.Button).Tag.ToString());
            OnPropertyChanged(MarginType.Start, 3, isLocked);
        }

        /// <summary>
        /// Same toggle request for the end velocity lock, degree 1 with MarginType.End.
        /// </summary>
        private void EndVelocityLock_Click(System.Object sender, System.EventArgs e)
        {
            bool isLocked = !Boolean.Parse((sender as System.Windows.Forms.Button).Tag.ToString());
            OnPropertyChanged(MarginType.End, 1, isLocked);
        }

        /// <summary>
        /// Same toggle request for the end acceleration lock, degree 2 with MarginType.End.
        /// </summary>
        private void EndAccelerationLock_Click(System.Object sender, System.EventArgs e)
        {
            bool isLocked = !Boolean.Parse((sender as System.Windows.Forms.Button).Tag.ToString());
            OnPropertyChanged(MarginType.End, 2, isLocked);
        }

        /// <summary>
        /// Same toggle request for the end jerk lock, degree 3 with MarginType.End.
        /// </summary>
        private void EndJerkLock_Click(System.Object sender, System.EventArgs e)
        {
            bool isLocked = !Boolean.Parse((sender as System.Windows.Forms.Button).Tag.ToString());
            OnPropertyChanged(MarginType.End, 3, isLocked);
        }

        private void textBoxStartVelocity_TextChanged(Object sender, EventArgs e)
        {
            // Any typing clears the shared hover tooltip so it never shows text that is out of
            // date. The next hover sets it again from the current text.
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxEndVelocity_TextChanged(Object sender, EventArgs e)
        {
            // As above, for the end velocity box. All boxes clear the same shared tooltip.
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxStartAcceleration_TextChanged(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxEndAcceleration_TextChanged(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxStartJerk_TextChanged(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxEndJerk_TextChanged(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.RemoveAll();
        }
        /// <summary>
        /// Position boxes share the same tooltip and clear it on every change.
        /// </summary>
        private void textBoxStartX_TextChanged(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxStartY_TextChanged(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxEndX_TextChanged(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxEndY_TextChanged(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxStartVelocity_MouseLeave(Object sender, EventArgs e)
        {
            // Leaving the box with the mouse removes the hover tooltip, along with every other
            // tooltip held by the shared instance.
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxStartVelocity_MouseHover(Object sender, EventArgs e)
        {
            // Shows the full text on hover, which helps when a value is longer than the box is
            // wide.
            this.toolTipStartVelocity.SetToolTip(this.textBoxStartVelocity, this.textBoxStartVelocity.Text);
        }
        private void textBoxStartAcceleration_MouseLeave(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxStartAcceleration_MouseHover(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.SetToolTip(this.textBoxStartAcceleration, this.textBoxStartAcceleration.Text);
        }
        private void textBoxEndVelocity_MouseHover(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.SetToolTip(this.textBoxEndVelocity, this.textBoxEndVelocity.Text);
        }
        private void textBoxEndVelocity_MouseLeave(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxEndAcceleration_MouseHover(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.SetToolTip(this.textBoxEndAcceleration, this.textBoxEndAcceleration.Text);
        }
        private void textBoxEndAcceleration_MouseLeave(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxEndJerk_MouseHover(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.SetToolTip(this.textBoxEndJerk, this.textBoxEndJerk.Text);
        }
        private void textBoxEndJerk_MouseLeave(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxStartJerk_MouseHover(Object sender, EventArgs e)
        {
            // Uses the same shared tooltip and shows the start jerk text.
            this.toolTipStartVelocity.SetToolTip(this.textBoxStartJerk, this.textBoxStartJerk.Text);
        }
        private void textBoxStartX_MouseLeave(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxStartX_MouseHover(Object sender, EventArgs e)
        {
            // Hover tooltips for the position boxes work the same way as for the margin boxes.
            this.toolTipStartVelocity.SetToolTip(this.textBoxStartX, this.textBoxStartX.Text);
        }
        private void textBoxStartY_MouseLeave(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxStartY_MouseHover(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.SetToolTip(this.textBoxStartY, this.textBoxStartY.Text);
        }
        private void textBoxEndX_MouseLeave(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxEndX_MouseHover(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.SetToolTip(this.textBoxEndX, this.textBoxEndX.Text);
        }
        private void textBoxEndY_MouseLeave(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.RemoveAll();
        }
        private void textBoxEndY_MouseHover(Object sender, EventArgs e)
        {
            this.toolTipStartVelocity.SetToolTip(this.textBoxEndY, this.textBoxEndY.Text);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the error provider and both tooltips, so disposing it releases
            // them. Child controls are disposed by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Always called, so the base class can release its own resources even when disposing
            // is false.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MarginPropertyControl));
            this.labelEndVelocity = new System.Windows.Forms.Label();
            this.textBoxEndVelocity = new System.Windows.Forms.TextBox();
            this.labelEndVelocityUnit = new System.Windows.Forms.Label();
            this.textBoxEndAcceleration = new System.Windows.Forms.TextBox();
            this.labelEndAcceleration = new System.Windows.Forms.Label();
            this.labelEndJerk = new System.Windows.Forms.Label();
            this.textBoxEndJerk = new System.Windows.Forms.TextBox();
            this.labelEndAccelerationUnit = new System.Windows.Forms.Label();
            this.labelEndJerkUnit = new System.Windows.Forms.Label();
            this.buttonEndJerk = new System.Windows.Forms.Button();
            this.buttonEndAcceleration = new System.Windows.Forms.Button();
            this.buttonEndVelocity = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.buttonStartVelocity = new System.Windows.Forms.Button();
            this.buttonStartAcceleration = new System.Windows.Forms.Button();
            this.buttonStartJerk = new System.Windows.Forms.Button();
            this.textBoxStartJerk = new System.Windows.Forms.TextBox();
            this.labelStartJerk = new System.Windows.Forms.Label();
            this.textBoxStartAcceleration = new System.Windows.Forms.TextBox();
            this.labelStartAcceleration = new System.Windows.Forms.Label();
            this.labelStartVelocity = new System.Windows.Forms.Label();
            this.textBoxStartVelocity = new System.Windows.Forms.TextBox();
            this.labelStartAccelerationUnit = new System.Windows.Forms.Label();
            this.labelStartJerkUnit = new System.Windows.Forms.Label();
            this.labelStartVelocityUnit = new System.Windows.Forms.Label();
            this.labelStartHeader = new System.Windows.Forms.Label();
            this.labelEndHeader = new System.Windows.Forms.Label();
            this.textBoxStartX = new System.Windows.Forms.TextBox();
            this.labelStartXCaption = new System.Windows.Forms.Label();
            this.textBoxStartY = new System.Windows.Forms.TextBox();
            this.labelStartYCaption = new System.Windows.Forms.Label();
            this.textBoxEndY = new System.Windows.Forms.TextBox();
            this.labelEndYCaption = new System.Windows.Forms.Label();
            this.textBoxEndX = new System.Windows.Forms.TextBox();
            this.labelEndXCaption = new System.Windows.Forms.Label();
            this.labelStartX = new System.Windows.Forms.Label();
            this.labelStartY = new System.Windows.Forms.Label();
            this.labelEndY = new System.Windows.Forms.Label();
            this.labelEndX = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipStartVelocity = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // labelEndVelocity
            // 
            resources.ApplyResources(this.labelEndVelocity, StringLiterals.GetString(24482));
            this.errorProvider.SetError(this.labelEndVelocity, resources.GetString(StringLiterals.GetString(24455)));
            this.labelEndVelocity.ForeColor = Color.Brown;
            this.errorProvider.SetIconAlignment(this.labelEndVelocity, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(24413)));
            this.errorProvider.SetIconPadding(this.labelEndVelocity, (int)resources.GetObject(StringLiterals.GetString(24331)));
            this.labelEndVelocity.Name = StringLiterals.GetString(24482);
            this.toolTipStartVelocity.SetToolTip(this.labelEndVelocity, resources.GetString(StringLiterals.GetString(20673)));
            this.toolTip.SetToolTip(this.labelEndVelocity, resources.GetString(StringLiterals.GetString(21214)));
            // 
            // textBoxEndVelocity
            // 
            resources.ApplyResources(this.textBoxEndVelocity, StringLiterals.GetString(21122));
            this.errorProvider.SetError(this.textBoxEndVelocity, resources.GetString(StringLiterals.GetString(21269)));
            this.errorProvider.SetIconAlignment(this.textBoxEndVelocity, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(21759)));
            this.errorProvider.SetIconPadding(this.textBoxEndVelocity, (int)resources.GetObject(StringLiterals.GetString(21876)));
            this.textBoxEndVelocity.Name = StringLiterals.GetString(21122);
            this.toolTipStartVelocity.SetToolTip(this.textBoxEndVelocity, resources.GetString(StringLiterals.GetString(21840)));
            this.toolTip.SetToolTip(this.textBoxEndVelocity, resources.GetString(StringLiterals.GetString(21788)));
            this.textBoxEndVelocity.TextChanged += new System.EventHandler(this.textBoxEndVelocity_TextChanged);
            this.textBoxEndVelocity.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxGridFormat_KeyDown);
            this.textBoxEndVelocity.Leave += new System.EventHandler(this.OnPropertyChanged);
            this.textBoxEndVelocity.MouseLeave += new System.EventHandler(this.textBoxEndVelocity_MouseLeave);
            this.textBoxEndVelocity.MouseHover += new System.EventHandler(this.textBoxEndVelocity_MouseHover);
            this.textBoxEndVelocity.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxEndVelocity_Validating);
            // 
            // labelEndVelocityUnit
            // 
            resources.ApplyResources(this.labelEndVelocityUnit, StringLiterals.GetString(18938));
            this.errorProvider.SetError(this.labelEndVelocityUnit, resources.GetString(StringLiterals.GetString(18863)));
            this.errorProvider.SetIconAlignment(this.labelEndVelocityUnit, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(20406)));
            this.errorProvider.SetIconPadding(this.labelEndVelocityUnit, (int)resources.GetObject(StringLiterals.GetString(20327)));
            this.labelEndVelocityUnit.Name = StringLiterals.GetString(18938);
            this.toolTipStartVelocity.SetToolTip(this.labelEndVelocityUnit, resources.GetString(StringLiterals.GetString(20316)));
            this.toolTip.SetToolTip(this.labelEndVelocityUnit, resources.GetString(StringLiterals.GetString(20245)));
            // 
            // textBoxEndAcceleration
            // 
            resources.ApplyResources(this.textBoxEndAcceleration, StringLiterals.GetString(17126));
            this.errorProvider.SetError(this.textBoxEndAcceleration, resources.GetString(StringLiterals.GetString(17130)));
            this.errorProvider.SetIconAlignment(this.textBoxEndAcceleration, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(17092)));
            this.errorProvider.SetIconPadding(this.textBoxEndAcceleration, (int)resources.GetObject(StringLiterals.GetString(17118)));
            this.textBoxEndAcceleration.Name = StringLiterals.GetString(17126);
            this.toolTipStartVelocity.SetToolTip(this.textBoxEndAcceleration, resources.GetString(StringLiterals.GetString(17078)));
            this.toolTip.SetToolTip(this.textBoxEndAcceleration, resources.GetString(StringLiterals.GetString(17026)));
            this.textBoxEndAcceleration.TextChanged += new System.EventHandler(this.textBoxEndAcceleration_TextChanged);
            this.textBoxEndAcceleration.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxGridFormat_KeyDown);
            this.textBoxEndAcceleration.MouseLeave += new System.EventHandler(this.textBoxEndAcceleration_MouseLeave);
            this.textBoxEndAcceleration.MouseHover += new System.EventHandler(this.textBoxEndAcceleration_MouseHover);
            this.textBoxEndAcceleration.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxEndAcceleration_Validating);
            // 
            // labelEndAcceleration
            // 
            resources.ApplyResources(this.labelEndAcceleration, StringLiterals.GetString(17055));
            this.errorProvider.SetError(this.labelEndAcceleration, resources.GetString(StringLiterals.GetString(16995)));
            this.labelEndAcceleration.ForeColor = Color.Green;
            this.errorProvider.SetIconAlignment(this.labelEndAcceleration, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(17021)));
            this.errorProvider.SetIconPadding(this.labelEndAcceleration, (int)resources.GetObject(StringLiterals.GetString(16983)));
            this.labelEndAcceleration.Name = StringLiterals.GetString(17055);
            this.toolTipStartVelocity.SetToolTip(this.labelEndAcceleration, resources.GetString(StringLiterals.GetString(16943)));
            this.toolTip.SetToolTip(this.labelEndAcceleration, resources.GetString(StringLiterals.GetString(16911)));
            // 
            // labelEndJerk
            // 
            resources.ApplyResources(this.labelEndJerk, StringLiterals.GetString(17346));
            this.errorProvider.SetError(this.labelEndJerk, resources.GetString(StringLiterals.GetString(17325)));
            this.labelEndJerk.ForeColor = Color.FromArgb(IntLiterals.GetInt(57), IntLiterals.GetInt(58), IntLiterals.GetInt(59));
            this.errorProvider.SetIconAlignment(this.labelEndJerk, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(17336)));
            this.errorProvider.SetIconPadding(this.labelEndJerk, (int)resources.GetObject(StringLiterals.GetString(17299)));
            this.labelEndJerk.Name = StringLiterals.GetString(17346);
            this.toolTipStartVelocity.SetToolTip(this.labelEndJerk, resources.GetString(StringLiterals.GetString(17220)));
            this.toolTip.SetToolTip(this.labelEndJerk, resources.GetString(StringLiterals.GetString(17836)));
            // 
            // textBoxEndJerk
            // 
            resources.ApplyResources(this.textBoxEndJerk, StringLiterals.GetString(17850));
            this.errorProvider.SetError(this.textBoxEndJerk, resources.GetString(StringLiterals.GetString(17812)));
            this.errorProvider.SetIconAlignment(this.textBoxEndJerk, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(17772)));
            this.errorProvider.SetIconPadding(this.textBoxEndJerk, (int)resources.GetObject(StringLiterals.GetString(17740)));
            this.textBoxEndJerk.Name = StringLiterals.GetString(17850);
            this.toolTipStartVelocity.SetToolTip(this.textBoxEndJerk, resources.GetString(StringLiterals.GetString(17698)));
            this.toolTip.SetToolTip(this.textBoxEndJerk, resources.GetString(StringLiterals.GetString(17668)));
            this.textBoxEndJerk.TextChanged += new System.EventHandler(this.textBoxEndJerk_TextChanged);
            this.textBoxEndJerk.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxGridFormat_KeyDown);
            this.textBoxEndJerk.Leave += new System.EventHandler(this.OnPropertyChanged);
            this.textBoxEndJerk.MouseLeave += new System.EventHandler(this.textBoxEndJerk_MouseLeave);
            this.textBoxEndJerk.MouseHover += new System.EventHandler(this.textBoxEndJerk_MouseHover);
            this.textBoxEndJerk.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxEndJerk_Validating);
            // 
            // labelEndAccelerationUnit
            // 
            resources.ApplyResources(this.labelEndAccelerationUnit, StringLiterals.GetString(17682));
            this.errorProvider.SetError(this.labelEndAccelerationUnit, resources.GetString(StringLiterals.GetString(18146)));
            this.errorProvider.SetIconAlignment(this.labelEndAccelerationUnit, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(18168)));
            this.errorProvider.SetIconPadding(this.labelEndAccelerationUnit, (int)resources.GetObject(StringLiterals.GetString(18083)));
            this.labelEndAccelerationUnit.Name = StringLiterals.GetString(17682);
            this.toolTipStartVelocity.SetToolTip(this.labelEndAccelerationUnit, resources.GetString(StringLiterals.GetString(18040)));
            this.toolTip.SetToolTip(this.labelEndAccelerationUnit, resources.GetString(StringLiterals.GetString(17974)));
            // 
            // labelEndJerkUnit
            // 
            resources.ApplyResources(this.labelEndJerkUnit, StringLiterals.GetString(17930));
            this.errorProvider.SetError(this.labelEndJerkUnit, resources.GetString(StringLiterals.GetString(18406)));
            this.errorProvider.SetIconAlignment(this.labelEndJerkUnit, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(18424)));
            this.errorProvider.SetIconPadding(this.labelEndJerkUnit, (int)resources.GetObject(StringLiterals.GetString(18299)));
            this.labelEndJerkUnit.Name = StringLiterals.GetString(17930);
            this.toolTipStartVelocity.SetToolTip(this.labelEndJerkUnit, resources.GetString(StringLiterals.GetString(18267)));
            this.toolTip.SetToolTip(this.labelEndJerkUnit, resources.GetString(StringLiterals.GetString(18239)));
            // 
            // buttonEndJerk
            // 
            resources.ApplyResources(this.buttonEndJerk, StringLiterals.GetString(18206));
            this.buttonEndJerk.BackColor = SystemColors.Control;
            this.errorProvider.SetError(this.buttonEndJerk, resources.GetString(StringLiterals.GetString(30952)));
            this.buttonEndJerk.FlatAppearance.BorderColor = SystemColors.Control;
            this.buttonEndJerk.FlatAppearance.BorderSize = 0;
            this.buttonEndJerk.FlatAppearance.CheckedBackColor = SystemColors.Control;
            this.buttonEndJerk.FlatAppearance.MouseDownBackColor = SystemColors.Control;
            this.buttonEndJerk.FlatAppearance.MouseOverBackColor = SystemColors.Control;
            this.errorProvider.SetIconAlignment(this.buttonEndJerk, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(30914)));
            this.errorProvider.SetIconPadding(this.buttonEndJerk, (int)resources.GetObject(StringLiterals.GetString(30855)));
            this.buttonEndJerk.Image = Resources.ImageResource15;
            this.buttonEndJerk.Name = StringLiterals.GetString(18206);
            this.toolTip.SetToolTip(this.buttonEndJerk, resources.GetString(StringLiterals.GetString(30821)));
            this.toolTipStartVelocity.SetToolTip(this.buttonEndJerk, resources.GetString(StringLiterals.GetString(30847)));
            this.buttonEndJerk.UseVisualStyleBackColor = false;
            this.buttonEndJerk.Click += new System.EventHandler(this.EndJerkLock_Click);
            // 
            // buttonEndAcceleration
            // 
            resources.ApplyResources(this.buttonEndAcceleration, StringLiterals.GetString(30802));
            this.buttonEndAcceleration.BackColor = SystemColors.Control;
            this.errorProvider.SetError(this.buttonEndAcceleration, resources.GetString(StringLiterals.GetString(30772)));
            this.buttonEndAcceleration.FlatAppearance.BorderColor = SystemColors.Control;
            this.buttonEndAcceleration.FlatAppearance.BorderSize = 0;
            this.buttonEndAcceleration.FlatAppearance.CheckedBackColor = SystemColors.Control;
            this.buttonEndAcceleration.FlatAppearance.MouseDownBackColor = SystemColors.Control;
            this.buttonEndAcceleration.FlatAppearance.MouseOverBackColor = SystemColors.Control;
            this.errorProvider.SetIconAlignment(this.buttonEndAcceleration, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(30740)));
            this.errorProvider.SetIconPadding(this.buttonEndAcceleration, (int)resources.GetObject(StringLiterals.GetString(31228)));
            this.buttonEndAcceleration.Image = Resources.ImageResource15;
            this.buttonEndAcceleration.Name = StringLiterals.GetString(30802);
            this.toolTip.SetToolTip(this.buttonEndAcceleration, resources.GetString(StringLiterals.GetString(31151)));
            this.toolTipStartVelocity.SetToolTip(this.buttonEndAcceleration, resources.GetString(StringLiterals.GetString(31124)));
            this.buttonEndAcceleration.UseVisualStyleBackColor = false;
            this.buttonEndAcceleration.Click += new System.EventHandler(this.EndAccelerationLock_Click);
            // 
            // buttonEndVelocity
            // 
            resources.ApplyResources(this.buttonEndVelocity, StringLiterals.GetString(31082));
            this.buttonEndVelocity.BackColor = SystemColors.Control;
            this.errorProvider.SetError(this.buttonEndVelocity, resources.GetString(StringLiterals.GetString(31021)));
            this.buttonEndVelocity.FlatAppearance.BorderColor = SystemColors.Control;
            this.buttonEndVelocity.FlatAppearance.BorderSize = 0;
            this.buttonEndVelocity.FlatAppearance.CheckedBackColor = SystemColors.Control;
            this.buttonEndVelocity.FlatAppearance.MouseDownBackColor = SystemColors.Control;
            this.buttonEndVelocity.FlatAppearance.MouseOverBackColor = SystemColors.Control;
            this.errorProvider.SetIconAlignment(this.buttonEndVelocity, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(30988)));
            this.errorProvider.SetIconPadding(this.buttonEndVelocity, (int)resources.GetObject(StringLiterals.GetString(31459)));
            this.buttonEndVelocity.Image = Resources.ImageResource15;
            this.buttonEndVelocity.Name = StringLiterals.GetString(31082);
            this.toolTip.SetToolTip(this.buttonEndVelocity, resources.GetString(StringLiterals.GetString(31432)));
            this.toolTipStartVelocity.SetToolTip(this.buttonEndVelocity, resources.GetString(StringLiterals.GetString(31393)));
            this.buttonEndVelocity.UseVisualStyleBackColor = false;
            this.buttonEndVelocity.Click += new System.EventHandler(this.EndVelocityLock_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            resources.ApplyResources(this.errorProvider, StringLiterals.GetString(31363));
            // 
            // buttonStartVelocity
            // 
            resources.ApplyResources(this.buttonStartVelocity, StringLiterals.GetString(31377));
            this.buttonStartVelocity.BackColor = SystemColors.Control;
            this.errorProvider.SetError(this.buttonStartVelocity, resources.GetString(StringLiterals.GetString(31337)));
            this.buttonStartVelocity.FlatAppearance.BorderColor = SystemColors.Control;
            this.buttonStartVelocity.FlatAppearance.BorderSize = 0;
            this.buttonStartVelocity.FlatAppearance.CheckedBackColor = SystemColors.Control;
            this.buttonStartVelocity.FlatAppearance.MouseDownBackColor = SystemColors.Control;
            this.buttonStartVelocity.FlatAppearance.MouseOverBackColor = SystemColors.Control;
            this.errorProvider.SetIconAlignment(this.buttonStartVelocity, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(31303)));
            this.errorProvider.SetIconPadding(this.buttonStartVelocity, (int)resources.GetObject(StringLiterals.GetString(31277)));
            this.buttonStartVelocity.Image = Resources.ImageResource15;
            this.buttonStartVelocity.Name = StringLiterals.GetString(31377);
            this.toolTip.SetToolTip(this.buttonStartVelocity, resources.GetString(StringLiterals.GetString(31241)));
            this.toolTipStartVelocity.SetToolTip(this.buttonStartVelocity, resources.GetString(StringLiterals.GetString(31713)));
            this.buttonStartVelocity.UseVisualStyleBackColor = false;
            this.buttonStartVelocity.Click += new System.EventHandler(this.StartVelocityLock_Click);
            // 
            // buttonStartAcceleration
            // 
            resources.ApplyResources(this.buttonStartAcceleration, StringLiterals.GetString(31682));
            this.buttonStartAcceleration.BackColor = SystemColors.Control;
            this.errorProvider.SetError(this.buttonStartAcceleration, resources.GetString(StringLiterals.GetString(31710)));
            this.buttonStartAcceleration.FlatAppearance.BorderColor = SystemColors.Control;
            this.buttonStartAcceleration.FlatAppearance.BorderSize = 0;
            this.buttonStartAcceleration.FlatAppearance.CheckedBackColor = SystemColors.Control;
            this.buttonStartAcceleration.FlatAppearance.MouseDownBackColor = SystemColors.Control;
            this.buttonStartAcceleration.FlatAppearance.MouseOverBackColor = SystemColors.Control;
            this.errorProvider.SetIconAlignment(this.buttonStartAcceleration, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(31674)));
            this.errorProvider.SetIconPadding(this.buttonStartAcceleration, (int)resources.GetObject(StringLiterals.GetString(31588)));
            this.buttonStartAcceleration.Image = Resources.ImageResource15;
            this.buttonStartAcceleration.Name = StringLiterals.GetString(31682);
            this.toolTip.SetToolTip(this.buttonStartAcceleration, resources.GetString(StringLiterals.GetString(31566)));
            this.toolTipStartVelocity.SetToolTip(this.buttonStartAcceleration, resources.GetString(StringLiterals.GetString(31522)));
            this.buttonStartAcceleration.UseVisualStyleBackColor = false;
            this.buttonStartAcceleration.Click += new System.EventHandler(this.StartAccelerationLock_Click);
            // 
            // buttonStartJerk
            // 
            resources.ApplyResources(this.buttonStartJerk, StringLiterals.GetString(31497));
            this.buttonStartJerk.BackColor = SystemColors.Control;
            this.errorProvider.SetError(this.buttonStartJerk, resources.GetString(StringLiterals.GetString(31517)));
            this.buttonStartJerk.FlatAppearance.BorderColor = SystemColors.Control;
            this.buttonStartJerk.FlatAppearance.BorderSize = 0;
            this.buttonStartJerk.FlatAppearance.CheckedBackColor = SystemColors.Control;
            this.buttonStartJerk.FlatAppearance.MouseDownBackColor = SystemColors.Control;
            this.buttonStartJerk.FlatAppearance.MouseOverBackColor = SystemColors.Control;
            this.errorProvider.SetIconAlignment(this.buttonStartJerk, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(31985)));
            this.errorProvider.SetIconPadding(this.buttonStartJerk, (int)resources.GetObject(StringLiterals.GetString(31947)));
            this.buttonStartJerk.Image = Resources.ImageResource15;
            this.buttonStartJerk.Name = StringLiterals.GetString(31497);
            this.toolTip.SetToolTip(this.buttonStartJerk, resources.GetString(StringLiterals.GetString(31925)));
            this.toolTipStartVelocity.SetToolTip(this.buttonStartJerk, resources.GetString(StringLiterals.GetString(31873)));
            this.buttonStartJerk.UseVisualStyleBackColor = false;
            this.buttonStartJerk.Click += new System.EventHandler(this.StartJerkLock_Click);
            // 
            // textBoxStartJerk
            // 
            resources.ApplyResources(this.textBoxStartJerk, StringLiterals.GetString(31840));
            this.errorProvider.SetError(this.textBoxStartJerk, resources.GetString(StringLiterals.GetString(31860)));
            this.errorProvider.SetIconAlignment(this.textBoxStartJerk, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(31814)));
            this.errorProvider.SetIconPadding(this.textBoxStartJerk, (int)resources.GetObject(StringLiterals.GetString(31832)));
            this.textBoxStartJerk.Name = StringLiterals.GetString(31840);
            this.toolTipStartVelocity.SetToolTip(this.textBoxStartJerk, resources.GetString(StringLiterals.GetString(31802)));
            this.toolTip.SetToolTip(this.textBoxStartJerk, resources.GetString(StringLiterals.GetString(31768)));
            this.textBoxStartJerk.TextChanged += new System.EventHandler(this.textBoxStartJerk_TextChanged);
            this.textBoxStartJerk.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxGridFormat_KeyDown);
            this.textBoxStartJerk.Leave += new System.EventHandler(this.OnPropertyChanged);
            this.textBoxStartJerk.MouseHover += new System.EventHandler(this.textBoxStartJerk_MouseHover);
            this.textBoxStartJerk.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxStartJerk_Validating);
            // 
            // labelStartJerk
            // 
            resources.ApplyResources(this.labelStartJerk, StringLiterals.GetString(32250));
            this.errorProvider.SetError(this.labelStartJerk, resources.GetString(StringLiterals.GetString(32219)));
            this.labelStartJerk.ForeColor = Color.FromArgb(IntLiterals.GetInt(57), IntLiterals.GetInt(58), IntLiterals.GetInt(59));
            this.errorProvider.SetIconAlignment(this.labelStartJerk, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(32128)));
            this.errorProvider.SetIconPadding(this.labelStartJerk, (int)resources.GetObject(StringLiterals.GetString(32111)));
            this.labelStartJerk.Name = StringLiterals.GetString(32250);
            this.toolTipStartVelocity.SetToolTip(this.labelStartJerk, resources.GetString(StringLiterals.GetString(32454)));
            this.toolTip.SetToolTip(this.labelStartJerk, resources.GetString(StringLiterals.GetString(32426)));
            // 
            // textBoxStartAcceleration
            // 
            resources.ApplyResources(this.textBoxStartAcceleration, StringLiterals.GetString(32357));
            this.errorProvider.SetError(this.textBoxStartAcceleration, resources.GetString(StringLiterals.GetString(32322)));
            this.errorProvider.SetIconAlignment(this.textBoxStartAcceleration, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(32299)));
            this.errorProvider.SetIconPadding(this.textBoxStartAcceleration, (int)resources.GetObject(StringLiterals.GetString(32730)));
            this.textBoxStartAcceleration.Name = StringLiterals.GetString(32357);
            this.toolTipStartVelocity.SetToolTip(this.textBoxStartAcceleration, resources.GetString(StringLiterals.GetString(32646)));
            this.toolTip.SetToolTip(this.textBoxStartAcceleration, resources.GetString(StringLiterals.GetString(32657)));
            this.textBoxStartAcceleration.TextChanged += new System.EventHandler(this.textBoxStartAcceleration_TextChanged);
            this.textBoxStartAcceleration.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxGridFormat_KeyDown);
            this.textBoxStartAcceleration.Leave += new System.EventHandler(this.OnPropertyChanged);
            this.textBoxStartAcceleration.MouseLeave += new System.EventHandler(this.textBoxStartAcceleration_MouseLeave);
            this.textBoxStartAcceleration.MouseHover += new System.EventHandler(this.textBoxStartAcceleration_MouseHover);
            this.textBoxStartAcceleration.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxStartAcceleration_Validating);
            // 
            // labelStartAcceleration
            // 
            resources.ApplyResources(this.labelStartAcceleration, StringLiterals.GetString(32589));
            this.errorProvider.SetError(this.labelStartAcceleration, resources.GetString(StringLiterals.GetString(32607)));
            this.labelStartAcceleration.ForeColor = Color.Green;
            this.errorProvider.SetIconAlignment(this.labelStartAcceleration, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(32552)));
            this.errorProvider.SetIconPadding(this.labelStartAcceleration, (int)resources.GetObject(StringLiterals.GetString(32513)));
            this.labelStartAcceleration.Name = StringLiterals.GetString(32589);
            this.toolTipStartVelocity.SetToolTip(this.labelStartAcceleration, resources.GetString(StringLiterals.GetString(28909)));
            this.toolTip.SetToolTip(this.labelStartAcceleration, resources.GetString(StringLiterals.GetString(28885)));
            // 
            // labelStartVelocity
            // 
            resources.ApplyResources(this.labelStartVelocity, StringLiterals.GetString(28833));
            this.errorProvider.SetError(this.labelStartVelocity, resources.GetString(StringLiterals.GetString(28849)));
            this.labelStartVelocity.ForeColor = Color.Brown;
            this.errorProvider.SetIconAlignment(this.labelStartVelocity, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(28815)));
            this.errorProvider.SetIconPadding(this.labelStartVelocity, (int)resources.GetObject(StringLiterals.GetString(28760)));
            this.labelStartVelocity.Name = StringLiterals.GetString(28833);
            this.toolTipStartVelocity.SetToolTip(this.labelStartVelocity, resources.GetString(StringLiterals.GetString(29160)));
            this.toolTip.SetToolTip(this.labelStartVelocity, resources.GetString(StringLiterals.GetString(29148)));
            // 
            // textBoxStartVelocity
            // 
            resources.ApplyResources(this.textBoxStartVelocity, StringLiterals.GetString(29085));
            this.errorProvider.SetError(this.textBoxStartVelocity, resources.GetString(StringLiterals.GetString(28999)));
            this.errorProvider.SetIconAlignment(this.textBoxStartVelocity, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(28931)));
            this.errorProvider.SetIconPadding(this.textBoxStartVelocity, (int)resources.GetObject(StringLiterals.GetString(29417)));
            this.textBoxStartVelocity.Name = StringLiterals.GetString(29085);
            this.toolTipStartVelocity.SetToolTip(this.textBoxStartVelocity, resources.GetString(StringLiterals.GetString(29365)));
            this.toolTip.SetToolTip(this.textBoxStartVelocity, resources.GetString(StringLiterals.GetString(29301)));
            this.textBoxStartVelocity.TextChanged += new System.EventHandler(this.textBoxStartVelocity_TextChanged);
            this.textBoxStartVelocity.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxGridFormat_KeyDown);
            this.textBoxStartVelocity.Leave += new System.EventHandler(this.OnPropertyChanged);
            this.textBoxStartVelocity.MouseLeave += new System.EventHandler(this.textBoxStartVelocity_MouseLeave);
            this.textBoxStartVelocity.MouseHover += new System.EventHandler(this.textBoxStartVelocity_MouseHover);
            this.textBoxStartVelocity.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxStartVelocity_Validating);
            // 
            // labelStartAccelerationUnit
            // 
            resources.ApplyResources(this.labelStartAccelerationUnit, StringLiterals.GetString(29279));
            this.errorProvider.SetError(this.labelStartAccelerationUnit, resources.GetString(StringLiterals.GetString(29205)));
            this.errorProvider.SetIconAlignment(this.labelStartAccelerationUnit, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(29695)));
            this.errorProvider.SetIconPadding(this.labelStartAccelerationUnit, (int)resources.GetObject(StringLiterals.GetString(29629)));
            this.labelStartAccelerationUnit.Name = StringLiterals.GetString(29279);
            this.toolTipStartVelocity.SetToolTip(this.labelStartAccelerationUnit, resources.GetString(StringLiterals.GetString(29584)));
            this.toolTip.SetToolTip(this.labelStartAccelerationUnit, resources.GetString(StringLiterals.GetString(29551)));
            // 
            // labelStartJerkUnit
            // 
            resources.ApplyResources(this.labelStartJerkUnit, StringLiterals.GetString(29521));
            this.errorProvider.SetError(this.labelStartJerkUnit, resources.GetString(StringLiterals.GetString(29501)));
            this.errorProvider.SetIconAlignment(this.labelStartJerkUnit, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(29941)));
            this.errorProvider.SetIconPadding(this.labelStartJerkUnit, (int)resources.GetObject(StringLiterals.GetString(29899)));
            this.labelStartJerkUnit.Name = StringLiterals.GetString(29521);
            this.toolTipStartVelocity.SetToolTip(this.labelStartJerkUnit, resources.GetString(StringLiterals.GetString(29871)));
            this.toolTip.SetToolTip(this.labelStartJerkUnit, resources.GetString(StringLiterals.GetString(29831)));
            // 
            // labelStartVelocityUnit
            // 
            resources.ApplyResources(this.labelStartVelocityUnit, StringLiterals.GetString(29848));
            this.errorProvider.SetError(this.labelStartVelocityUnit, resources.GetString(StringLiterals.GetString(29812)));
            this.errorProvider.SetIconAlignment(this.labelStartVelocityUnit, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(29774)));
            this.errorProvider.SetIconPadding(this.labelStartVelocityUnit, (int)resources.GetObject(StringLiterals.GetString(29736)));
            this.labelStartVelocityUnit.Name = StringLiterals.GetString(29848);
            this.toolTipStartVelocity.SetToolTip(this.labelStartVelocityUnit, resources.GetString(StringLiterals.GetString(29704)));
            this.toolTip.SetToolTip(this.labelStartVelocityUnit, resources.GetString(StringLiterals.GetString(30188)));
            // 
            // labelStartHeader
            // 
            resources.ApplyResources(this.labelStartHeader, StringLiterals.GetString(30145));
            this.errorProvider.SetError(this.labelStartHeader, resources.GetString(StringLiterals.GetString(30153)));
            this.errorProvider.SetIconAlignment(this.labelStartHeader, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(30175)));
            this.errorProvider.SetIconPadding(this.labelStartHeader, (int)resources.GetObject(StringLiterals.GetString(30133)));
            this.labelStartHeader.Name = StringLiterals.GetString(30145);
            this.toolTipStartVelocity.SetToolTip(this.labelStartHeader, resources.GetString(StringLiterals.GetString(30081)));
            this.toolTip.SetToolTip(this.labelStartHeader, resources.GetString(StringLiterals.GetString(30097)));
            // 
            // labelEndHeader
            // 
            resources.ApplyResources(this.labelEndHeader, StringLiterals.GetString(30050));
            this.errorProvider.SetError(this.labelEndHeader, resources.GetString(StringLiterals.GetString(30059)));
            this.errorProvider.SetIconAlignment(this.labelEndHeader, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(30074)));
            this.errorProvider.SetIconPadding(this.labelEndHeader, (int)resources.GetObject(StringLiterals.GetString(30033)));
            this.labelEndHeader.Name = StringLiterals.GetString(30050);
            this.toolTipStartVelocity.SetToolTip(this.labelEndHeader, resources.GetString(StringLiterals.GetString(29998)));
            this.toolTip.SetToolTip(this.labelEndHeader, resources.GetString(StringLiterals.GetString(30015)));
            // 
            // textBoxStartX
            // 
            resources.ApplyResources(this.textBoxStartX, StringLiterals.GetString(29961));
            this.errorProvider.SetError(this.textBoxStartX, resources.GetString(StringLiterals.GetString(29971)));
            this.errorProvider.SetIconAlignment(this.textBoxStartX, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(30435)));
            this.errorProvider.SetIconPadding(this.textBoxStartX, (int)resources.GetObject(StringLiterals.GetString(30459)));
            this.textBoxStartX.Name = StringLiterals.GetString(29961);
            this.toolTipStartVelocity.SetToolTip(this.textBoxStartX, resources.GetString(StringLiterals.GetString(30417)));
            this.toolTip.SetToolTip(this.textBoxStartX, resources.GetString(StringLiterals.GetString(30371)));
            this.textBoxStartX.TextChanged += new System.EventHandler(this.textBoxStartX_TextChanged);
            this.textBoxStartX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxGridFormat_KeyDown);
            this.textBoxStartX.MouseLeave += new System.EventHandler(this.textBoxStartX_MouseLeave);
            this.textBoxStartX.MouseHover += new System.EventHandler(this.textBoxStartX_MouseHover);
            this.textBoxStartX.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxStartX_Validating);
            // 
            // labelStartXCaption
            // 
            resources.ApplyResources(this.labelStartXCaption, StringLiterals.GetString(30398));
            this.errorProvider.SetError(this.labelStartXCaption, resources.GetString(StringLiterals.GetString(30336)));
            this.errorProvider.SetIconAlignment(this.labelStartXCaption, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(30352)));
            this.errorProvider.SetIconPadding(this.labelStartXCaption, (int)resources.GetObject(StringLiterals.GetString(30312)));
            this.labelStartXCaption.Name = StringLiterals.GetString(30398);
            this.toolTipStartVelocity.SetToolTip(this.labelStartXCaption, resources.GetString(StringLiterals.GetString(30278)));
            this.toolTip.SetToolTip(this.labelStartXCaption, resources.GetString(StringLiterals.GetString(30288)));
            // 
            // textBoxStartY
            // 
            resources.ApplyResources(this.textBoxStartY, StringLiterals.GetString(30243));
            this.errorProvider.SetError(this.textBoxStartY, resources.GetString(StringLiterals.GetString(30261)));
            this.errorProvider.SetIconAlignment(this.textBoxStartY, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(30213)));
            this.errorProvider.SetIconPadding(this.textBoxStartY, (int)resources.GetObject(StringLiterals.GetString(30237)));
            this.textBoxStartY.Name = StringLiterals.GetString(30243);
            this.toolTipStartVelocity.SetToolTip(this.textBoxStartY, resources.GetString(StringLiterals.GetString(30699)));
            this.toolTip.SetToolTip(this.textBoxStartY, resources.GetString(StringLiterals.GetString(30661)));
            this.textBoxStartY.TextChanged += new System.EventHandler(this.textBoxStartY_TextChanged);
            this.textBoxStartY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxGridFormat_KeyDown);
            this.textBoxStartY.MouseLeave += new System.EventHandler(this.textBoxStartY_MouseLeave);
            this.textBoxStartY.MouseHover += new System.EventHandler(this.textBoxStartY_MouseHover);
            this.textBoxStartY.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxStartY_Validating);
            // 
            // labelStartYCaption
            // 
            resources.ApplyResources(this.labelStartYCaption, StringLiterals.GetString(30672));
            this.errorProvider.SetError(this.labelStartYCaption, resources.GetString(StringLiterals.GetString(30682)));
            this.errorProvider.SetIconAlignment(this.labelStartYCaption, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(30634)));
            this.errorProvider.SetIconPadding(this.labelStartYCaption, (int)resources.GetObject(StringLiterals.GetString(30594)));
            this.labelStartYCaption.Name = StringLiterals.GetString(30672);
            this.toolTipStartVelocity.SetToolTip(this.labelStartYCaption, resources.GetString(StringLiterals.GetString(30616)));
            this.toolTip.SetToolTip(this.labelStartYCaption, resources.GetString(StringLiterals.GetString(30570)));
            // 
            // textBoxEndY
            // 
            resources.ApplyResources(this.textBoxEndY, StringLiterals.GetString(30533));
            this.errorProvider.SetError(this.textBoxEndY, resources.GetString(StringLiterals.GetString(30541)));
            this.errorProvider.SetIconAlignment(this.textBoxEndY, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(30547)));
            this.errorProvider.SetIconPadding(this.textBoxEndY, (int)resources.GetObject(StringLiterals.GetString(30505)));
            this.textBoxEndY.Name = StringLiterals.GetString(30533);
            this.toolTipStartVelocity.SetToolTip(this.textBoxEndY, resources.GetString(StringLiterals.GetString(30469)));
            this.toolTip.SetToolTip(this.textBoxEndY, resources.GetString(StringLiterals.GetString(30485)));
            this.textBoxEndY.TextChanged += new System.EventHandler(this.textBoxEndY_TextChanged);
            this.textBoxEndY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxGridFormat_KeyDown);
            this.textBoxEndY.MouseLeave += new System.EventHandler(this.textBoxEndY_MouseLeave);
            this.textBoxEndY.MouseHover += new System.EventHandler(this.textBoxEndY_MouseHover);
            this.textBoxEndY.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxEndY_Validating);
            // 
            // labelEndYCaption
            // 
            resources.ApplyResources(this.labelEndYCaption, StringLiterals.GetString(26854));
            this.errorProvider.SetError(this.labelEndYCaption, resources.GetString(StringLiterals.GetString(26862)));
            this.errorProvider.SetIconAlignment(this.labelEndYCaption, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(26876)));
            this.errorProvider.SetIconPadding(this.labelEndYCaption, (int)resources.GetObject(StringLiterals.GetString(26826)));
            this.labelEndYCaption.Name = StringLiterals.GetString(26854);
            this.toolTipStartVelocity.SetToolTip(this.labelEndYCaption, resources.GetString(StringLiterals.GetString(26790)));
            this.toolTip.SetToolTip(this.labelEndYCaption, resources.GetString(StringLiterals.GetString(26806)));
            // 
            // textBoxEndX
            // 
            resources.ApplyResources(this.textBoxEndX, StringLiterals.GetString(26759));
            this.errorProvider.SetError(this.textBoxEndX, resources.GetString(StringLiterals.GetString(26767)));
            this.errorProvider.SetIconAlignment(this.textBoxEndX, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(26781)));
            this.errorProvider.SetIconPadding(this.textBoxEndX, (int)resources.GetObject(StringLiterals.GetString(26731)));
            this.textBoxEndX.Name = StringLiterals.GetString(26759);
            this.toolTipStartVelocity.SetToolTip(this.textBoxEndX, resources.GetString(StringLiterals.GetString(26695)));
            this.toolTip.SetToolTip(this.textBoxEndX, resources.GetString(StringLiterals.GetString(26711)));
            this.textBoxEndX.TextChanged += new System.EventHandler(this.textBoxEndX_TextChanged);
            this.textBoxEndX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxGridFormat_KeyDown);
            this.textBoxEndX.MouseLeave += new System.EventHandler(this.textBoxEndX_MouseLeave);
            this.textBoxEndX.MouseHover += new System.EventHandler(this.textBoxEndX_MouseHover);
            this.textBoxEndX.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxEndX_Validating);
            // 
            // labelEndXCaption
            // 
            resources.ApplyResources(this.labelEndXCaption, StringLiterals.GetString(26656));
            this.errorProvider.SetError(this.labelEndXCaption, resources.GetString(StringLiterals.GetString(26664)));
            this.errorProvider.SetIconAlignment(this.labelEndXCaption, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(26686)));
            this.errorProvider.SetIconPadding(this.labelEndXCaption, (int)resources.GetObject(StringLiterals.GetString(26644)));
            this.labelEndXCaption.Name = StringLiterals.GetString(26656);
            this.toolTipStartVelocity.SetToolTip(this.labelEndXCaption, resources.GetString(StringLiterals.GetString(27104)));
            this.toolTip.SetToolTip(this.labelEndXCaption, resources.GetString(StringLiterals.GetString(27120)));
            // 
            // labelStartX
            // 
            resources.ApplyResources(this.labelStartX, StringLiterals.GetString(27073));
            this.errorProvider.SetError(this.labelStartX, resources.GetString(StringLiterals.GetString(27094)));
            this.errorProvider.SetIconAlignment(this.labelStartX, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(27041)));
            this.errorProvider.SetIconPadding(this.labelStartX, (int)resources.GetObject(StringLiterals.GetString(27012)));
            this.labelStartX.Name = StringLiterals.GetString(27073);
            this.toolTipStartVelocity.SetToolTip(this.labelStartX, resources.GetString(StringLiterals.GetString(27037)));
            this.toolTip.SetToolTip(this.labelStartX, resources.GetString(StringLiterals.GetString(26986)));
            // 
            // labelStartY
            // 
            resources.ApplyResources(this.labelStartY, StringLiterals.GetString(26944));
            this.errorProvider.SetError(this.labelStartY, resources.GetString(StringLiterals.GetString(26965)));
            this.errorProvider.SetIconAlignment(this.labelStartY, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(26912)));
            this.errorProvider.SetIconPadding(this.labelStartY, (int)resources.GetObject(StringLiterals.GetString(26939)));
            this.labelStartY.Name = StringLiterals.GetString(26944);
            this.toolTipStartVelocity.SetToolTip(this.labelStartY, resources.GetString(StringLiterals.GetString(26908)));
            this.toolTip.SetToolTip(this.labelStartY, resources.GetString(StringLiterals.GetString(27369)));
            // 
            // labelEndY
            // 
            resources.ApplyResources(this.labelEndY, StringLiterals.GetString(27335));
            this.errorProvider.SetError(this.labelEndY, resources.GetString(StringLiterals.GetString(27349)));
            this.errorProvider.SetIconAlignment(this.labelEndY, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(27297)));
            this.errorProvider.SetIconPadding(this.labelEndY, (int)resources.GetObject(StringLiterals.GetString(27269)));
            this.labelEndY.Name = StringLiterals.GetString(27335);
            this.toolTipStartVelocity.SetToolTip(this.labelEndY, resources.GetString(StringLiterals.GetString(27295)));
            this.toolTip.SetToolTip(this.labelEndY, resources.GetString(StringLiterals.GetString(27253)));
            // 
            // labelEndX
            // 
            resources.ApplyResources(this.labelEndX, StringLiterals.GetString(27212));
            this.errorProvider.SetError(this.labelEndX, resources.GetString(StringLiterals.GetString(27218)));
            this.errorProvider.SetIconAlignment(this.labelEndX, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(27182)));
            this.errorProvider.SetIconPadding(this.labelEndX, (int)resources.GetObject(StringLiterals.GetString(27138)));
            this.labelEndX.Name = StringLiterals.GetString(27212);
            this.toolTipStartVelocity.SetToolTip(this.labelEndX, resources.GetString(StringLiterals.GetString(27620)));
            this.toolTip.SetToolTip(this.labelEndX, resources.GetString(StringLiterals.GetString(27634)));
            // 
            // MarginPropertyControl
            // 
            resources.ApplyResources(this, StringLiterals.GetString(27593));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelEndX);
            this.Controls.Add(this.labelEndY);
            this.Controls.Add(this.labelStartY);
            this.Controls.Add(this.labelStartX);
            this.Controls.Add(this.textBoxEndY);
            this.Controls.Add(this.labelEndYCaption);
            this.Controls.Add(this.textBoxEndX);
            this.Controls.Add(this.labelEndXCaption);
            this.Controls.Add(this.textBoxStartY);
            this.Controls.Add(this.labelStartYCaption);
            this.Controls.Add(this.textBoxStartX);
            this.Controls.Add(this.labelStartXCaption);
            this.Controls.Add(this.labelEndHeader);
            this.Controls.Add(this.labelStartHeader);
            this.Controls.Add(this.buttonEndJerk);
            this.Controls.Add(this.buttonStartJerk);
            this.Controls.Add(this.buttonEndAcceleration);
            this.Controls.Add(this.buttonStartAcceleration);
            this.Controls.Add(this.buttonEndVelocity);
            this.Controls.Add(this.textBoxEndJerk);
            this.Controls.Add(this.buttonStartVelocity);
            this.Controls.Add(this.labelEndJerk);
            this.Controls.Add(this.textBoxStartVelocity);
            this.Controls.Add(this.labelEndAcceleration);
            this.Controls.Add(this.textBoxStartJerk);
            this.Controls.Add(this.textBoxEndAcceleration);
            this.Controls.Add(this.textBoxEndVelocity);
            this.Controls.Add(this.labelStartVelocityUnit);
            this.Controls.Add(this.labelEndVelocity);
            this.Controls.Add(this.labelStartJerk);
            this.Controls.Add(this.labelEndAccelerationUnit);
            this.Controls.Add(this.labelStartJerkUnit);
            this.Controls.Add(this.labelEndJerkUnit);
            this.Controls.Add(this.textBoxStartAcceleration);
            this.Controls.Add(this.labelEndVelocityUnit);
            this.Controls.Add(this.labelStartAccelerationUnit);
            this.Controls.Add(this.labelStartAcceleration);
            this.Controls.Add(this.labelStartVelocity);
            this.errorProvider.SetError(this, resources.GetString(StringLiterals.GetString(27607)));
            this.errorProvider.SetIconAlignment(this, (ErrorIconAlignment)resources.GetObject(StringLiterals.GetString(27611)));
            this.errorProvider.SetIconPadding(this, (int)resources.GetObject(StringLiterals.GetString(27575)));
            this.Name = StringLiterals.GetString(27521);
            this.toolTipStartVelocity.SetToolTip(this, resources.GetString(StringLiterals.GetString(27551)));
            this.toolTip.SetToolTip(this, resources.GetString(StringLiterals.GetString(27501)));
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
