/*
 * A text box that shows an unsigned value and tracks the user's edits to it. Setting Value
 * rewrites Text under the programaticChange flag so that OnTextChanged ignores the write, then
 * checks the text against LowerLimit and UpperLimit. Typing marks the value as changed, shows it
 * in an italic font and the changed color, and raises ValueChanged. Return confirms a valid entry
 * and raises ValueConfirmed, or cancels an invalid one. Escape, or leaving the box with pending
 * edits, restores the stored Value and raises EditCanceled. AppliedDeviceState and IsEditable
 * decide the background color and the read-only state.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.Communication.CANopen
{
    using Lanrovel.Engineering;
    using Lanrovel.Gui.Common;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class ValueTextBoxControl : TextBox
    {
        private bool isValueChanged;
        Color defaultForeColor = Color.Empty;

        /// <summary>
        /// True only while the Value setter writes Text, so that this write is not counted as a
        /// user edit.
        /// </summary>
        bool programaticChange;
        uint value;

        DeviceState deviceState;
        /// <summary>
        /// Both limits start at 0, so until they are set only "0" passes validation.
        /// </summary>
        int lowerLimit, upperLimit;
        bool isEditable;

        Font defaultFont, editFont;

        public ValueTextBoxControl()
        {
            Text = "0";
            // Clears the field directly, so a change flag raised by the Text assignment above is
            // reset without raising ValueChanged.
            isValueChanged = false;
            IsValueValid = true;
            IsEditable = true;
        }

 
        public uint Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
                programaticChange = true;
                Text = string.Format(CultureSettings.RegionalSettings, "{0}", value);
                programaticChange = false;

                // Validates even programmatic values. For example, with limits 0..100, setting
                // Value = 200 leaves IsValueValid false and shows the invalid color.
                ValidateInput();
            }
        }

        [System.ComponentModel.Category("Appearance"), System.ComponentModel.DefaultValue(DeviceState.Unknown)]
        public DeviceState AppliedDeviceState
        {
            get
            {
                return deviceState;
            }
            set
            {
                deviceState = value;
                SetBackColor();
            }
        }

        [System.ComponentModel.Category("Behavior"), System.ComponentModel.DefaultValue("")]
        public int LowerLimit
        {
            get
            {
                return lowerLimit;
            }
            set
            {
                lowerLimit = value;
            }
        }

        [System.ComponentModel.Category("Behavior"), System.ComponentModel.DefaultValue("")]
        public int UpperLimit
        {
            get
            {
                return upperLimit;
            }
            set
            {
                upperLimit = value;
            }
        }

        /// <summary>
        /// Error takes precedence and returns before ReadOnly is touched. Otherwise ReadOnly
        /// follows IsEditable, and the color depends on whether the device is offline.
        /// </summary>
        void SetBackColor()
        {
            if (AppliedDeviceState == DeviceState.Error)
            {
                BackColor = Colors.ReadError;
                return;
            }

            if (IsEditable)
            {
                ReadOnly = false;
                if (AppliedDeviceState == DeviceState.Offline)
                {
                    BackColor = Colors.OfflineValue;
                }
                else
                {
                    BackColor = Colors.DeviceValue;
                }
            }
            else
            {
                ReadOnly = true;
                if (AppliedDeviceState == DeviceState.Offline)
                {
                    BackColor = Colors.OfflineReadOnlyValue;
                }
                else
                {
                    BackColor = Colors.DeviceReadOnlyValue;
                }
            }
        }

        [System.ComponentModel.Category("Appearance"), System.ComponentModel.DefaultValue(true)]
        public bool IsEditable
        {
            get
            {
                return isEditable;
            }
            set
            {
                isEditable = value;
                SetBackColor();
            }
        }


        /// <summary>
        /// The range check is inclusive and works on int. With limits 1..10, "10" is valid while
        /// "11" and "abc" are not. A value above int.MaxValue fails to parse and is therefore
        /// invalid.
        /// </summary>
        void ValidateInput()
        {
            int intValue;

            if (int.TryParse(Text, out intValue))
            {
                if (intValue >= lowerLimit && intValue <= upperLimit)
                    IsValueValid = true;
                else
                    IsValueValid = false;
            }
            else
            {
                IsValueValid = false;
            }
            SetFont();
            SetForeColor();
        }

        void SetForeColor()
        {
            // The first ForeColor seen is kept as the normal color and is restored when the text
            // is neither invalid nor changed.
            if (defaultForeColor.IsEmpty)
            {
                defaultForeColor = ForeColor;
            }
            if (!IsValueValid)
            {
                this.ForeColor = Colors.EditInvalid;
            }
            else if (IsValueChanged)
            {
                this.ForeColor = Colors.EditChanged;
            }
            else
            {
                ForeColor = defaultForeColor;
            }
        }

        void SetFont()
        {
            if (defaultFont == null)
            {
                defaultFont = Font;
            }

            // The italic edit font is built once, from the font in use at the first call.
            if (editFont == null)
            {
                editFont = new Font(Font.FontFamily, Font.Size, FontStyle.Italic);
            }

            if (IsValueChanged)
            {
                Font = editFont;
            }
            else
            {
                Font = defaultFont;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Returns before the base call, so TextChanged subscribers are not notified of
            // programmatic writes.
            if (programaticChange)
                return;

            // The setter raises ValueChanged on every user edit, not only on the first one.
            IsValueChanged = true;

            ValidateInput();

            base.OnTextChanged(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                //Restore old value
                CancelEdit();
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand,
                            Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            // The base handler still runs after the edit is confirmed or canceled.
            if (e.KeyCode == Keys.Return)
            {
                if (IsValueValid)
                    ConfirmEdit();
                else
                    CancelEdit();
            }

            base.OnPreviewKeyDown(e);
        }

        void ConfirmEdit()
        {
            // Goes through the Value setter, which rewrites Text without marking it changed and
            // validates it again.
            Value = Convert.ToUInt32(Text);

            if (ValueConfirmed != null)
            {
                ValueConfirmed(this, new EventArgs());
            }
            //Value has been confirmed, no longer shown as changed
            isValueChanged = false;
            SetForeColor();
            SetFont();
        }

        /// <summary>
        /// ShowLastValue sets Text without the programaticChange guard.
        /// </summary>
        public void CancelEdit()
        {
            //Show value stored in device again
            ShowLastValue();

            // If the text differed, OnTextChanged has just marked the value changed and raised
            // ValueChanged. These lines undo that.
            isValueChanged = false;
            IsValueValid = true;
            SetForeColor();
            SetFont();

            if (EditCanceled != null)
            {
                EditCanceled(this, new EventArgs());
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);

            // Pending edits are discarded when focus leaves the box; they are not applied.
            if (IsValueChanged)
            {
                CancelEdit();
            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool IsValueChanged
        {
            get
            {
                return isValueChanged;
            }
            // Private, so only user typing sets it through here. ValueChanged fires only when the
            // flag becomes true.
            private set
            {
                isValueChanged = value;
                if (isValueChanged && ValueChanged != null)
                {
                    ValueChanged(this, new EventArgs());
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool IsValueValid { get; private set; }

        public void ShowLastValue()
        {
            // Restores the stored value and reapplies the background color for the current device
            // state.
            Text = Value.ToString();

            SetBackColor();
        }

        public event EventHandler<EventArgs> ValueChanged;
        public event EventHandler<EventArgs> ValueConfirmed;
        public event EventHandler<EventArgs> EditCanceled;
    }
}
