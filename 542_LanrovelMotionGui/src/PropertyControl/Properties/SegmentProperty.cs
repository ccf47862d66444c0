/*
 * Edits one X position as text plus a segment lock toggle, and reports both through
 * PropertyChanged. The text box Tag keeps the last accepted text. Validating runs on focus loss or
 * from Enter and Escape; when the text differs from Tag it raises a change, then keeps or reverts
 * the text based on HasError, which a subscriber can set during the event. SetXPostionValue must
 * run before any validation so that Tag is set.
 */
using Lanrovel.Motion.Gui.GraphControl.Implementation;
using Lanrovel.Motion.Gui.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    public partial class SegmentProperty : UserControl, IPropertyControl
    {
        /// <summary>
        /// Name sent with each PropertyChanged event; it is protected so a derived control can
        /// change it.
        /// </summary>
        protected string parameter = "SegmentProperty";

        /// <summary>
        /// True while SetXPostionValue writes text, so no PropertyChanged is raised for
        /// programmatic loads.
        /// </summary>
        private bool isLoading = false;

        /// <summary>
        /// True for a real focus loss, where rejected text is reverted; Enter clears it.
        /// </summary>
        private bool lostFocus = true;
        private bool reset = false;
        private bool hasError;
        private string errorMessage = string.Empty;

        public event EventHandler<CustomPropertyChangedEventArgs> PropertyChanged;

        public SegmentProperty()
        {
            lostFocus = true;
            InitializeComponent();
        }

        public bool HasError
        {
            get
            {
                return hasError;
            }
            set
            {
                hasError = value;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
            }
        }

        public void SetXUnit(string value)
        {
            labelXUnit.Text = string.Format(CultureInfo.CurrentCulture, Resources.PositionIdentifier, value);
        }

        public void Initialize(HorizontalAlignment numberAlignment, HorizontalAlignment textAlignment)
        {
            tbxXPostion.MaxLength = PropertySettings.TextBoxMaxLength;
            tbxXPostion.TextAlign = numberAlignment;
            isLoading = false;
        }

        public void SetXPostionValue(string xPostionValue)
        {
            isLoading = true;
            tbxXPostion.Text = xPostionValue;
            tbxXPostion.Update();
            // The accepted text becomes the baseline that Validating compares against.
            tbxXPostion.Tag = tbxXPostion.Text;
            isLoading = false;
        }

        public void SetLockSegment(bool locked)
        {
            // Tag holds the current lock state as a bool; lockPosition_Click reads it back.
            lockPosition.Tag = locked;
            lockPosition.Image = locked ? Resources.ImageResource14 : Resources.ImageResource26;
        }

        /// <summary>
        /// Cancel is never set, so leaving the box is not blocked even when the value is rejected.
        /// </summary>
        private void Control_Validating(object sender, CancelEventArgs e)
        {
            HasError = false;
            ErrorMessage = string.Empty;

            if (!tbxXPostion.Text.Equals(tbxXPostion.Tag.ToString()))
            {
                if (reset)
                {
                    tbxXPostion.Text = tbxXPostion.Tag.ToString();
                    ManageError(tbxXPostion, ErrorMessage, labelXUnit);
                    return;
                }
                else
                {
                    // A subscriber may set HasError and ErrorMessage while handling this event;
                    // both are read right after it returns.
                    OnPropertyChanged(tbxXPostion.Text);

                    // Accepted text becomes the new baseline. Rejected text stays on Enter so the
                    // error shows, but reverts on focus loss with the message cleared.
                    if (!HasError)
                        tbxXPostion.Tag = tbxXPostion.Text;
                    else if (lostFocus)
                    {
                        tbxXPostion.Text = tbxXPostion.Tag.ToString();
                        ErrorMessage = string.Empty;
                    }
                }
            }

            lostFocus = true;
            ManageError(tbxXPostion, ErrorMessage, labelXUnit);
        }

        public void SetXPostionReadOnly(bool isReadOnly)
        {
            tbxXPostion.ReadOnly = isReadOnly;
        }

        private void tbxPosition_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Validate now without reverting on error, so any error message shows and the text
                // is selected for editing.
                lostFocus = false;
                reset = false;

                Control_Validating(sender, new CancelEventArgs());
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Restoring the text first makes Validating find no change, so it only clears the
                // error icon.
                tbxXPostion.Text = tbxXPostion.Tag.ToString();
                // Reset error if possible
                HasError = false;
                lostFocus = false;
                reset = true;
                Control_Validating(sender, new CancelEventArgs());
                reset = false;
            }
        }

        private void tbxPosition_MouseHover(object sender, EventArgs e)
        {
            toolTip.SetToolTip(tbxXPostion, tbxXPostion.Text);
        }

        private void tbxPosition_MouseLeave(object sender, EventArgs e)
        {
            toolTip.RemoveAll();
        }

        private void OnPropertyChanged(string newValue)
        {
            // Prevent event calls during loading data
            if (PropertyChanged != null && !isLoading)
            {
                PropertyChanged(this, new CustomPropertyChangedEventArgs(parameter, new SegmentPropertyEventArgs { Value = newValue }));
            }
        }

        private void OnPropertyChanged(bool newValue)
        {
            // Prevent event calls during loading data
            if (PropertyChanged != null && !isLoading)
            {
                PropertyChanged(this, new CustomPropertyChangedEventArgs(parameter, new SegmentLockPropertyEventArgs { Locked = newValue }));
            }
        }

        /// <summary>
        /// The error icon is attached to the unit label. An empty message clears it; any other
        /// message refocuses the box and selects its text.
        /// </summary>
        private void ManageError(TextBox control, string message, Label label)
        {
            this.errorProvider.SetError(label, message);

            if (!string.IsNullOrEmpty(message))
            {
                control.Focus();
                control.SelectAll();
            }
        }

        private void lockPosition_Click(object sender, EventArgs e)
        {
            // Requests the opposite of the stored state, so a Tag of true sends false; only
            // SetLockSegment changes the image.
            bool isChecked = bool.Parse((sender as Button).Tag.ToString()) == false;

            OnPropertyChanged(isChecked);
        }
    }
}
