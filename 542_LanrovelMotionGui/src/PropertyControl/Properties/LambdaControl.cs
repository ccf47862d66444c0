/*
 * Lets the user edit a lambda value as text or with a track bar, and reports each change as a
 * CustomPropertyChangedEventArgs named "Lambda" through PropertyChanged. The text box's Tag holds
 * the last accepted text. Validation compares against that Tag, raises the event, and then either
 * commits or reverts the new text, depending on HasError and on how editing ended. Enter and
 * Escape set flags that the following validation reads. Owners seed values through
 * SetTxtPosionOfPoint and SetTbrPositionOfPoint, and neither raises the event.
 */
namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;

    using Lanrovel.Motion.Gui.GraphControl.Implementation;

    public class LambdaControl : UserControl, IPropertyControl
    {
        /// <summary>
        /// True only while SetTxtPosionOfPoint runs, so InvokeLambdaPropertyChange stays silent
        /// during a programmatic update.
        /// </summary>
        private bool cancelSetValue;

        /// <summary>
        /// False after Enter or Escape and true otherwise, so a rejected edit that ended by a plain
        /// loss of focus is reverted rather than left for correction.
        /// </summary>
        private bool isCancelEditing;

        /// <summary>
        /// Set by Escape so that the next validation restores the last accepted text without
        /// raising the event.
        /// </summary>
        private bool cancelValidate;

        private bool hasError;

        private string errorMessage;

        private System.ComponentModel.IContainer components;

        private ErrorProvider errProvider;

        private TextBox txtPositionOfPoint;

        private Label txtPositionText;

        private TrackBar tbrPositionOfPoint;

        private ToolTip toolTip;

        /// <summary>
        /// Cleared at the start of each validation; because it is public, a PropertyChanged handler
        /// can set it, together with ErrorMessage, to reject the value.
        /// </summary>
        public bool HasError
        {
            get => hasError;

            set => hasError = value;
        }

        public string ErrorMessage
        {
            get => errorMessage;

            set => errorMessage = value;
        }

        public LambdaControl()
        {
            isCancelEditing = true;

            this.InitializeComponent();

            this.CollaborateWithEvents();
        }

        /// <summary>
        /// Runs after InitializeComponent, so the Name set here replaces the one assigned there.
        /// </summary>
        private void CollaborateWithEvents()
        {
            this.txtPositionOfPoint.KeyDown += this.OnKeyDown;
            this.txtPositionOfPoint.Validating += this.OnValidating;
            this.txtPositionOfPoint.MaxLength = PropertySettings.TextBoxMaxLength;
            this.Name = "testPosition";
        }

        public event EventHandler<CustomPropertyChangedEventArgs> PropertyChanged;

        /// <summary>
        /// Passes the text on unparsed; nothing fires when there are no subscribers or a
        /// programmatic set is in progress.
        /// </summary>
        public void InvokeLambdaPropertyChange(string value)
        {
            if (this.PropertyChanged != null && !this.cancelSetValue)
            {
                this.PropertyChanged(
                    this,
                    new CustomPropertyChangedEventArgs(
                        "Lambda",
                        new LambdaPropertyEventArgs { Value = value }));
            }
        }

        private void OnValidating(object sender, System.ComponentModel.CancelEventArgs a)
        {
            var text = sender as TextBox;
            if (text == null)
            {
                return;
            }

            this.HasError = false;
            this.ErrorMessage = string.Empty;

            // Unchanged text skips straight to resetting the flags and clearing the error.
            if (!text.Text.Equals(text.Tag.ToString()))
            {
                // Escape path: puts back the accepted text; ErrorMessage was just emptied, so the
                // error indicator is cleared.
                if (this.cancelValidate)
                {
                    text.Text = text.Tag.ToString();
                    this.ShowErrorMessage(text, this.ErrorMessage);
                    this.cancelValidate = false;
                    this.isCancelEditing = true;
                    return;
                }

                this.InvokeLambdaPropertyChange(text.Text);

                // The new text becomes the accepted baseline only if no handler flagged an error.
                if (!this.HasError)
                {
                    text.Tag = text.Text;
                }
                else
                {
                    // After a plain loss of focus the rejected text is reverted quietly; after
                    // Enter it stays, and ShowErrorMessage below shows the message, refocuses the
                    // box and selects the text for correction.
                    if (this.isCancelEditing)
                    {
                        text.Text = text.Tag.ToString();
                        this.ErrorMessage = string.Empty;
                    }
                }
            }

            // Restores the defaults so the next validation treats focus loss as the ordinary case.
            this.isCancelEditing = true;
            this.cancelValidate = false;
            this.ShowErrorMessage(text, this.ErrorMessage);
        }

        /// <summary>
        /// A null or empty message clears the provider's error without moving focus.
        /// </summary>
        private void ShowErrorMessage(TextBox sender, string value)
        {
            this.errProvider.SetError(sender, value);
            if (!string.IsNullOrEmpty(value))
            {
                sender.Focus();
                sender.SelectAll();
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs a)
        {
            // Both keys request focus on the label so the text box leaves editing; the flags tell
            // OnValidating which key ended it.
            if (a.KeyCode == Keys.Enter)
            {
                this.isCancelEditing = false;
                this.cancelValidate = false;
                this.txtPositionText.Focus();
                return;
            }

            if (a.KeyCode == Keys.Escape)
            {
                this.isCancelEditing = false;
                this.cancelValidate = true;
                this.txtPositionText.Focus();
            }
        }

        /// <summary>
        /// Updates Text and Tag together, so the new value is already the accepted baseline and the
        /// next validation sees no change.
        /// </summary>
        public void SetTxtPosionOfPoint(string value)
        {
            this.cancelSetValue = true;
            this.txtPositionOfPoint.Text = value;
            this.txtPositionOfPoint.Update();
            this.txtPositionOfPoint.Tag = value;
            this.ShowErrorMessage(this.txtPositionOfPoint, string.Empty);
            this.cancelSetValue = false;
        }

        /// <summary>
        /// Expects a fraction from 0.01 to 1: 0.5 becomes 50 and 0.257 truncates to 25; a result
        /// outside 1 to 100 makes TrackBar.Value throw.
        /// </summary>
        public void SetTbrPositionOfPoint(float value)
        {
            this.tbrPositionOfPoint.Minimum = 1;
            this.tbrPositionOfPoint.Maximum = 100;

            var cmparaValue = value * 100;
            this.tbrPositionOfPoint.Value = (int)cmparaValue;
            this.tbrPositionOfPoint.Tag = (int)(100 * value);
        }

        /// <summary>
        /// Wired to Scroll, so it fires only on user movement; position 37 is sent as 0.37,
        /// formatted with the current culture's decimal separator.
        /// </summary>
        private void OnValueChanged(object sender, EventArgs a)
        {
            var currentValue = this.tbrPositionOfPoint.Value / (float)100;
            this.InvokeLambdaPropertyChange(currentValue.ToString(CultureInfo.CurrentCulture));

            this.tbrPositionOfPoint.Tag = this.tbrPositionOfPoint.Value;
        }

        /// <summary>
        /// Right-click resets to the midpoint; setting Value from code raises no Scroll, so the 0.5
        /// change is raised here explicitly.
        /// </summary>
        private void OnMouseUp(object sender, MouseEventArgs a)
        {
            if (a.Button == MouseButtons.Right)
            {
                this.tbrPositionOfPoint.Value = 50;
                this.InvokeLambdaPropertyChange(0.5f.ToString(CultureInfo.CurrentCulture));
                this.tbrPositionOfPoint.Tag = this.tbrPositionOfPoint.Value;
            }
        }

        public void Initialize(HorizontalAlignment numberAlignment, HorizontalAlignment textAlignment)
        {
            this.txtPositionOfPoint.TextAlign = numberAlignment;
        }

        private void TxtPositionOfPointTextChanged(object sender, EventArgs e)
        {
            this.toolTip.RemoveAll();
        }

        /// <summary>
        /// Shows the whole text as a tooltip while hovering; typing or leaving the box removes it
        /// again.
        /// </summary>
        private void OnMouseHover(object sender, EventArgs e)
        {
            this.toolTip.SetToolTip(this.txtPositionOfPoint, this.txtPositionOfPoint.Text);
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            this.toolTip.RemoveAll();
        }

        /// <summary>
        /// The container disposed here owns the error provider and the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LambdaControl));
            this.errProvider = new ErrorProvider(this.components);
            this.tbrPositionOfPoint = new TrackBar();
            this.txtPositionText = new Label();
            this.txtPositionOfPoint = new TextBox();
            this.toolTip = new ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)this.errProvider).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.tbrPositionOfPoint).BeginInit();
            this.SuspendLayout();

            this.errProvider.ContainerControl = this;

            resources.ApplyResources(this.tbrPositionOfPoint, "tbrPositionOfPoint");
            this.tbrPositionOfPoint.Name = "tbrPositionOfPoint";
            this.tbrPositionOfPoint.TickStyle = TickStyle.None;
            this.tbrPositionOfPoint.Scroll += this.OnValueChanged;
            this.tbrPositionOfPoint.MouseUp += this.OnMouseUp;

            resources.ApplyResources(this.txtPositionText, "txtPositionText");
            this.txtPositionText.Name = "txtPositionText";

            resources.ApplyResources(this.txtPositionOfPoint, "txtPositionOfPoint");
            this.txtPositionOfPoint.Name = "txtPositionOfPoint";
            this.txtPositionOfPoint.TextChanged += this.TxtPositionOfPointTextChanged;
            this.txtPositionOfPoint.MouseLeave += this.OnMouseLeave;
            this.txtPositionOfPoint.MouseHover += this.OnMouseHover;

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.txtPositionOfPoint);
            this.Controls.Add(this.txtPositionText);
            this.Controls.Add(this.tbrPositionOfPoint);
            this.Name = "LambdaControl";
            ((System.ComponentModel.ISupportInitialize)this.errProvider).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.tbrPositionOfPoint).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
